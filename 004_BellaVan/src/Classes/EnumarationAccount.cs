namespace BellaVan.Classes
{
    public class EnumarationAccount
    {
        /// <summary>
        /// Values start at 0, so the numbers in the comments below are one higher than each
        /// member's value.
        /// </summary>
        public enum NoeChek
        {
            //1- چک هان  دریافت سند از طرف مقابل   
            //2-  چک های پرداخت سند  
            //3-  گذاشتن چک در حساب 
            Daryaft = 0,
            PardakhtAsnadeMoshtari = 1,
            PardakhtAsnadeKhodeman = 2,
            GozashtaneChekBeHesab = 3
        }

        /// <summary>
        /// Values are implicit: Checke_IsExit is 0, Checke_NotExit 1 and Checke_All 2.
        /// </summary>
        public enum Check_Status
        {
            //1- چک هان  چک زنده  
            //2-  چک های پرداخت نشده  
            //3-  کل چک
            Checke_IsExit,
            Checke_NotExit,
            Checke_All,

        }
        /// <summary>
        /// Numbering starts at 1, so 0, the default of an unset field, matches no member.
        /// </summary>
        public enum Check_Refrence
        {
            // 1-دریافت چک از مشتری
            //2- واگذاری چک مشتری به دیگران 
            //3- به حساب گذاشتن چک مشتری
            //4- وصول چک مشتری از بانک
            //5- برگشت چک مشتری
            //6- بازگشت چک مشتری به مشتری
            //7- اودات چک برگشتی مشتری
            //8- پرداخت چک خودمان بجای بدهی به مشتری
            //9- پاس کردن چک خودمان بجای بدهی به مشتری
            //10- برگشت چک خودمان بجای بدهی بر میگردد به مشتری
            //11- دریافت چک امانی
            //12- پرداخت چک امانی
            //13- اودات چک امانی به صاحبش
            //14- پاس کردن چک امانی خودمان بجای بدهی
            //پاس کردن چک پرداختی مستقیم به حساب
            //اودات چک برگشتی مشتری به خود مشتری
            Daryafte_Check_Az_Moshtari = 1,
            Vagozarie_Cheke_Moshtari_Be_Digaran = 2,
            Be_Hesab_Gozashtane_ChekeMoshtari = 3,
            Vosolie_Checke_Moshtari = 4,
            Bargashte_Checke_Moshtari = 5,
            Bargashte_Checke_Moshtari_AzMoshtari = 6,
            Odate_Checke_Bargashtie_Moshtari = 7,
            Pardakhte_Checke_Khodeman = 8,
            Pas_Shodane_Checke_Khodeman = 9,
            Bargashte_Checke_Khodeman = 10,
            Daryafte_Checke_Amani = 11,
            Pardakhte_Checke_Amani = 12,
            Odate_Checke_Amani_BeSahebash = 13,
            Pas_Gereftane_Checke_Amanie_Khodeman = 14,
            Bargashte_Checke_Moshtari_Az_Hesab = 15,
            Odate_Checke_Bargashtie_Moshtari_Be_Moshtari = 16,
            // Other names the cheque screens use for the same statuses.
            بانک = Be_Hesab_Gozashtane_ChekeMoshtari, صندوق = Vagozarie_Cheke_Moshtari_Be_Digaran,
            پرداخت_چک_خودمان_ازطریق_بانک = Pardakhte_Checke_Khodeman, پاس_شد_چک_خودمان_در_بانک = Pas_Shodane_Checke_Khodeman,
        }
        /// <summary>
        /// TblCheckStatus.CheckStatus takes the Check_Refrence numbers; a cheque put to the bank
        /// account is 3.
        /// </summary>
        public enum TblCheckStatus_CheckStatus
        {
            Bankie_Taeed_Shode = Check_Refrence.Be_Hesab_Gozashtane_ChekeMoshtari,
        }
        /// <summary>
        /// Values are implicit: Checke_Moshtari is 0, Checke_Khodeman 1 and
        /// Checke_Khodeman_Moshtari 2.
        /// </summary>
        /// <summary>
        /// Cheque states the cheque entry checks: Normal is a customer's cheque type, and the four
        /// states are those a customer's cheque can be handed on or deposited from
        /// (clsCheckOperation.DepositableStatuses).
        /// </summary>
        public enum VaziateCheck
        {
            Normal = (int)Check_Type.Checke_Moshtari,
            SandoghTasfie = (int)Check_Refrence.Daryafte_Check_Az_Moshtari,
            Bargashti = (int)Check_Refrence.Bargashte_Checke_Moshtari,
            BazgahtBeMoshtari = (int)Check_Refrence.Bargashte_Checke_Moshtari_AzMoshtari,
            Vosool = (int)Check_Refrence.Bargashte_Checke_Moshtari_Az_Hesab
        }

        /// <summary>Reference of a cheque of our own that was issued.</summary>
        public enum KindReferenceCheck
        {
            HarjStatuse = (int)Check_Refrence.Pardakhte_Checke_Khodeman
        }

        public enum Check_Type
        {
            //1- چک هان خودمان
            //2-  چک های مشتری
            //3- هردو
            Checke_Moshtari,
            Checke_Khodeman,
            Checke_Khodeman_Moshtari,


        }
        public enum Document_Type
        {
            Save_Mode,
            Edit_Mode,
            Ok_Mode,
            View_Mode,
            Delete_Mode
        }
        /// <summary>
        /// Each member carries a fixed code that is neither sequential nor sorted. A new member
        /// without an explicit value takes the previous value plus one, so one added after
        /// Hazine_Amaliyati would get 86.
        /// </summary>
        public enum Main_cod
        {
            AnbarGardani = 1,
            JabeJaeeSerialYaKalaDarAnbar = 2,
            AsnadeDaryafti = 48,
            //Mohasebat
            Be_HesabGozashtane_ChekeMoshtari_DarJaryaneVosol = 34,
            //بہ حسائب گذاشتن چڪ مشتری در حال وصول م
            Pardakhte_ChekeKhodeman = 59,
            Daryafte_ChekeAmani = 12,
            Pardakhte_ChekeAmani = 13,
            //Frosh
            Forosh = 77,
            Kharid = 99,
            BargashtAz_Forosh = 18,
            BargashtAz_Kharid = 19,
            //Amani
            Foroshe_Amani = 20,
            Kharide_Amani = 21,
            Sandogh = 98,
            Bank = 92,
            Taraze_Eftetahie = 89,
            Taraze_Ekhtetamie = 90,
            Hazine = 95,
            Daramad_HaselAzEraeKhadamat = 78,
            Daraee_Sabet = 29,
            Daraee_Jari = 30,
            Takhfifat_BargashtAz_Forosh = 101,
            Takhfifat_BargashtAz_Kharid = 100,
            Takhfifate_Daryafti = 104,
            Takhfifate_Pardakhti = 103,
            Avarez_ArZesh_Afzodeh_Daryafti = 25,
            Avarez_ArZesh_Afzodeh_Pardakhti = 26,
            Hazine_Amaliyati = 85

        }

        /// <summary>
        /// Only Naghd has an explicit value. The rest count on from it, Bank 1 through
        /// WarizBeHesabeDigaran 9, so inserting a member shifts every later value.
        /// </summary>
        public enum PayReciptType
        {
            Naghd = 0,
            Bank,
            AsnadeKhodeman,
            AsnadeMoshtari,
            Bedehkar,
            Bestankar,
            AsnadeDaryaftiAzMoshtari,
            Takhfif,
            SanadeHesabdari,
            WarizBeHesabeDigaran,
        }
        /// <summary>
        /// Codes run from 8 to 17 without gaps, so 0, the default, matches no member.
        /// </summary>
        public enum AccountNoeSanad
        {
            Daryaft = 8,
            Pardakht = 9,
            SanadeHesabdari = 12,
            HazineKala = 13,
            GozashtaneCheckBeHesab = 14,
            BargashteCheck = 15,
            VosoleCheck = 16,
            PaseCheck = 17,
        }
    }
}
