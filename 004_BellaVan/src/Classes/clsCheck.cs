/*
 * Turns check transaction kinds into display labels and computes the amount-weighted average due
 * date of checks measured from a start date. The Rase_Check_Roz overloads return that average as a
 * day offset, and the Rase_Check_Date overloads add the offset to the start date. The list
 * versions weight each later-dated check by its amount, while the single-check versions reduce to
 * that check's own day count.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.Classes
{
    public class clsCheck
    {
        /// <summary>
        /// Any value with no matching case, including integers outside the enum, falls to the
        /// default unknown-check label.
        /// </summary>
        public string Check_Type_Name(int CheckRefrenceID)
        {
            switch ((EnumarationAccount.Check_Refrence)CheckRefrenceID)
            {
                case EnumarationAccount.Check_Refrence.Daryafte_Check_Az_Moshtari:
                    return "دریافت";
                case EnumarationAccount.Check_Refrence.Vagozarie_Cheke_Moshtari_Be_Digaran:
                    return "واگذاری چک مشتری";
                case EnumarationAccount.Check_Refrence.Be_Hesab_Gozashtane_ChekeMoshtari:
                    return "گذاشتن چک به حساب";
                case EnumarationAccount.Check_Refrence.Vosolie_Checke_Moshtari:
                    return "وصول چک";
                case EnumarationAccount.Check_Refrence.Bargashte_Checke_Moshtari_Az_Hesab:
                    return "برگشت چک از حساب";
                case EnumarationAccount.Check_Refrence.Bargashte_Checke_Moshtari_AzMoshtari:
                    return "برگشت چک";
                case EnumarationAccount.Check_Refrence.Odate_Checke_Bargashtie_Moshtari:
                    return "عودت چک";
                case EnumarationAccount.Check_Refrence.Pardakhte_Checke_Khodeman:
                    return "پرداخت چک خودمان";
                case EnumarationAccount.Check_Refrence.Pas_Shodane_Checke_Khodeman:
                    return "پاس شدن چک خودمان";
                case EnumarationAccount.Check_Refrence.Bargashte_Checke_Khodeman:
                    return "برگشت چک خودمان";
                case EnumarationAccount.Check_Refrence.Daryafte_Checke_Amani:
                    return "دریافت چک امانی";
                case EnumarationAccount.Check_Refrence.Pardakhte_Checke_Amani:
                    return "پرداخت چک امانی";
                case EnumarationAccount.Check_Refrence.Odate_Checke_Amani_BeSahebash:
                    return "عودت چک امانی به صاحبش";
                case EnumarationAccount.Check_Refrence.Pas_Gereftane_Checke_Amanie_Khodeman:
                    return "پس گرفتن چک امانی خودمان";
                default:
                    return "چک نا شناخته";
            }
        }

        public double Rase_Check_Roz(DateTime TarikheShoroeRas, List<TblCheck> ListeCheck)
        {
            double AmountDiff = 0, SumAmountDiffInDay = 0, SumAmount = 0;

            foreach (TblCheck itm in ListeCheck)
            {
                // Parsing the short date string drops the time of day from the start date, so a
                // check dated ten days later at midnight gives 10.0, while a time of day on
                // CheckDate leaves a fractional count.
                AmountDiff = (itm.CheckDate - DateTime.Parse(TarikheShoroeRas.ToShortDateString())).TotalDays;
                // Checks dated on or before the start day add nothing to either sum. Example: 100
                // due in 10 days and 300 due in 30 days give 1000 + 9000 = 10000, divided by 400,
                // for 25 days.
                if (AmountDiff > 0)
                {
                    SumAmount += itm.Amount;
                    SumAmountDiffInDay += (AmountDiff * itm.Amount);
                }
            }

            // Returning 0 when no later check with a nonzero amount exists keeps the division from
            // running on a zero total.
            if (SumAmountDiffInDay != 0)
            {
                double RaseRoz = SumAmountDiffInDay / SumAmount;
                return SumAmountDiffInDay != 0 ? RaseRoz : 0;
            }
            return 0;
        }

        public double Rase_Check_Roz(DateTime TarikheShoroeRas, TblCheck CheckProperty)
        {
            double AmountDiff = 0, SumAmountDiffInDay = 0, SumAmount = 0;

            AmountDiff = (CheckProperty.CheckDate - DateTime.Parse(TarikheShoroeRas.ToShortDateString())).TotalDays;
            if (AmountDiff > 0)
            {
                SumAmount += CheckProperty.Amount;
                SumAmountDiffInDay = (AmountDiff * CheckProperty.Amount);
            }
            try
            {
                // With one check the amount cancels, so the result is just the day count. A zero
                // amount yields NaN from 0/0 in double arithmetic, and the condition below turns
                // that into 0. It does the same for a gap of less than one whole day, because the
                // cast to long truncates it.
                double RaseRoz = SumAmountDiffInDay / SumAmount;
                return (long)AmountDiff > 0 && SumAmountDiffInDay != 0 ? RaseRoz : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public DateTime Rase_Check_Date(DateTime TarikheShoroeRas, TblCheck CheckProperty)
        {
            try
            {
                double RaseRoz = Rase_Check_Roz(TarikheShoroeRas, CheckProperty);
                // The offset is added to the start date as given, including its time of day, and a
                // zero offset returns the start date unchanged.
                return RaseRoz != 0 ? TarikheShoroeRas.AddDays(RaseRoz) : TarikheShoroeRas;
            }
            catch (Exception)
            {
                return TarikheShoroeRas;
            }
        }

        public DateTime? Rase_Check_Date(DateTime TarikheShoroeRas, List<TblCheck> CheckProperty)
        {
            double RaseRoz = Rase_Check_Roz(TarikheShoroeRas, CheckProperty);
            // Unlike the single-check overload, a list with no later-dated checks yields null
            // instead of the start date.
            return RaseRoz > 0 ? TarikheShoroeRas.AddDays(RaseRoz) : (DateTime?)null;
        }
    }
}
