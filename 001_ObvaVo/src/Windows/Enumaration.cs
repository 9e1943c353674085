namespace ObvaVo.Windows
{
    public class Enumaration
    {
        public Enumaration()
        {
        }

        /// <summary>
        /// Numbers are assigned explicitly, so reordering or inserting members does not shift
        /// existing values. The message enums share one numbering range: 9–11 and 16–18 here, 12–14
        /// for send types.
        /// </summary>
        public enum Message_Send_Type
        {
            Send_Only = 12,
            Send_Group = 13,
            Send_Region = 14
        }
        public enum Message_Type
        {
            SendSms = 9,
            SendFax = 10,
            SenEmail = 11,
            ReceiveSMS = 16,
            ReceiveFax = 17,
            ReceiceEmail = 18
        }

        public enum Text_Input_Type
        {
            Text = 0,
            Currency = 1,
            Number = 2,
            Date = 3,
            Time = 4,
        }

        public enum Document_Type
        {
            Save_Mode = 0,
            Edit_Mode = 1,
            Ok_Mode = 2,
            View_Mode = 3,
            Delete_Mode = 4,
        }

        public enum UserControlType
        {
            Header = 0,
            Body = 1,
            Footer = 2,
        }

        public enum Input_Languege
        {
            Farsi = 0,
            English = 1
        }

        public enum FormType
        {
            DataEntry = 0,
            Report = 1,
        }

        /// <summary>
        /// There is no zero member, so default(Recycle) is not any named value. The same holds for
        /// enumSaveOrUpdate, Invoice_And_PayReceipt_Type and NoeGozareshe_Serial.
        /// </summary>
        public enum Recycle
        {
            Exist = 1,
            Edit = 2,
            Delete = 3,
        }

        public enum enumSaveOrUpdate
        {
            Save = 1,
            Update = 2,
        }

        public enum CustomerType
        {
            Nothing = 0,
            Customer = 1,
            Acc = 2,
            Bank = 3,
            AsnadeDaryafti = 4,
            AsnadePardakhti = 5,
            AsnadeDarJaryaneVosol = 6,
            Visitor = 7,
            Sandogh = 8,
        }

        public enum DiscountType
        {
            None = 0,
            Percent = 1,
            TomanOrRial = 2,
        }

        /// <summary>
        /// The values run 1–16 without gaps. A new type should take the next free number rather
        /// than reuse one.
        /// </summary>
        public enum Invoice_And_PayReceipt_Type
        {
            FactoreKharid = 1,
            FactoreForosh = 2,
            BargashtAzKharid = 3,
            BarGashtAzForosh = 4,
            KharideArzi = 5,
            PishFactor = 6,
            KharideAmani = 7,
            Daryaft = 8,
            Pardakht = 9,
            ForosheAmani = 10,
            FactoreForosheArzi = 11,
            SanadeHesabdari = 12,
            GozashtaneCheckBeHesab = 13,
            CheckeBargashti = 14,
            KhorojeEnteghalAzAnbar = 15,
            VorodEnteghalBeAnbar = 16,
        }

        public enum NoeGozareshe_Serial
        {
            SerialHayeMojod = 1,
            VorodOKhorojeSerial = 2,
            VorodeSerial = 3,
            KhorojeSerial = 4,
        }

    }
}
