/*
 * Plain data holders for two report results: a trial balance up to a closing date and a profit
 * statement over a date range. Each result holds lines with debit and creditor amounts, and each
 * line can list its own per-account items. Each constructor creates the collections, and their
 * setters are private, so code that fills a result adds to these lists rather than replacing them.
 * The results also store separate debit and creditor totals. Their difference shows whether the
 * two columns balance.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.Classes
{
    public class TwoColumnItem
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Balance { get; set; }
    }

    public class TwoColumnLine
    {
        public TwoColumnLine()
        {
            Items = new List<TwoColumnItem>();
        }

        public TwoColumnRow Row { get; set; }
        public string Title { get; set; }
        public decimal Debit { get; set; }
        public decimal Creditor { get; set; }
        /// <summary>
        /// Never null, because the constructor creates it, so callers can add items without a null
        /// check.
        /// </summary>
        public List<TwoColumnItem> Items { get; private set; }
    }

    public class TwoColumnTrialResult
    {
        public TwoColumnTrialResult()
        {
            Lines = new List<TwoColumnLine>();
            ProfitItems = new List<TwoColumnItem>();
            SalesWithoutPurchase = new List<SalesWithoutPurchaseItem>();
        }

        public DateTime To { get; set; }
        public CostMethod Method { get; set; }
        public DateTime? FirstDate { get; set; }
        /// <summary>
        /// Builds a Persian-calendar label for the report range. It starts from the "to" part, and
        /// adds a "from" part only when a first date is known.
        /// </summary>
        public string RangeText
        {
            get
            {
                string to = "تا " + clsPublic.ConvertEnglishDateToPersianDate(To);

                // With no first date the report covers everything up to To, so only the "to" part
                // is returned.
                if (!FirstDate.HasValue)
                {
                    return to;
                }

                return "از " + clsPublic.ConvertEnglishDateToPersianDate(FirstDate.Value) + " " + to;
            }
        }
        public List<TwoColumnLine> Lines { get; private set; }
        public decimal NetProfit { get; set; }
        public List<TwoColumnItem> ProfitItems { get; private set; }
        public decimal EndInventory { get; set; }
        public int BouncedCount { get; set; }
        public int InvoicesWithoutDocument { get; set; }
        public List<SalesWithoutPurchaseItem> SalesWithoutPurchase { get; private set; }

        public decimal TotalDebit { get; set; }
        public decimal TotalCreditor { get; set; }
        /// <summary>
        /// Derived rather than stored, so it always tracks the current totals. For example, debit
        /// 1500 and creditor 1200 give 300, and a balanced report gives 0.
        /// </summary>
        public decimal Difference { get { return (this.TotalDebit - this.TotalCreditor); } }
    }

    public class TwoColumnProfitLine
    {
        public TwoColumnProfitLine()
        {
            Items = new List<TwoColumnItem>();
        }

        public string Title { get; set; }
        public decimal Debit { get; set; }
        public decimal Creditor { get; set; }
        public bool Extra { get; set; }
        public List<TwoColumnItem> Items { get; private set; }
    }

    public class TwoColumnProfitResult
    {
        public TwoColumnProfitResult()
        {
            Lines = new List<TwoColumnProfitLine>();
            ProfitItems = new List<TwoColumnItem>();
            SalesWithoutPurchase = new List<SalesWithoutPurchaseItem>();
        }

        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public CostMethod Method { get; set; }
        /// <summary>
        /// Unlike the trial result, both ends of the range are always present here, so the label
        /// always has a "from" part and a "to" part.
        /// </summary>
        public string RangeText
        {
            get
            {
                return "از " + clsPublic.ConvertEnglishDateToPersianDate(From) + " تا " + clsPublic.ConvertEnglishDateToPersianDate(To);
            }
        }
        public List<TwoColumnProfitLine> Lines { get; private set; }
        public decimal PeriodProfit { get; set; }
        public decimal NetProfit { get; set; }
        public decimal GrossProfit { get; set; }
        public decimal BeginInventory { get; set; }
        public decimal EndInventory { get; set; }
        public List<TwoColumnItem> ProfitItems { get; private set; }
        public decimal TotalDebit { get; set; }
        public decimal TotalCreditor { get; set; }
        public decimal Difference { get { return (this.TotalDebit - this.TotalCreditor); } }
        public int InvoicesWithoutDocument { get; set; }
        public List<SalesWithoutPurchaseItem> SalesWithoutPurchase { get; private set; }
    }

    public class CostProductInfo
    {
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductSerial { get; set; }
    }
}
