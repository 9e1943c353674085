using System.Collections.Generic;

namespace BellaVan.Classes
{
    /// <summary>
    /// یک سطر از تراز آزمایشی درختی بر پایه چارت حساب‌ها.
    /// </summary>
    public class TrialBalanceLine
    {
        public string Code { get; set; }
        public string AccountName { get; set; }
        /// <summary>
        /// Depth is stored as given. This class does not relate it to Code.
        /// </summary>
        public int Depth { get; set; }
        public decimal OpeningDebit { get; set; }
        public decimal OpeningCreditor { get; set; }
        public decimal TurnoverDebit { get; set; }
        public decimal TurnoverCreditor { get; set; }
        public decimal BalanceDebit { get; set; }
        public decimal BalanceCreditor { get; set; }
        /// <summary>
        /// IsTotal only flags the line. This class computes nothing from the amounts.
        /// </summary>
        public bool IsTotal { get; set; }
    }

    /// <summary>
    /// یک سطر از صورت‌های مالی (سود و زیان یا ترازنامه).
    /// </summary>
    public class StatementLine
    {
        // LineType   : نوع سطر.
        // Title      : برچسب سطر.
        // Amount     : مبلغ سطر یا null.
        // Total      : جمع سطر یا null.
        // Indent     : میزان تورفتگی.
        public StatementLine(StatementLineType lineType, string title, decimal? amount = null, decimal? total = null, int indent = 0)
        {
            // Values are stored without checks, so Title may be null and Indent may be negative.
            LineType = lineType;
            Title = title;
            Amount = amount;
            Total = total;
            Indent = indent;
        }

        /// <summary>
        /// Amount and Total keep whatever the constructor received, so either may be null.
        /// </summary>
        public StatementLineType LineType { get; set; }
        public string Title { get; set; }
        public decimal? Amount { get; set; }
        public decimal? Total { get; set; }
        public int Indent { get; set; }
    }

    /// <summary>یک سطر از فهرست کالاهای فروش‌رفته بدون خرید.</summary>
    public class SalesWithoutPurchaseItem
    {
        public long ProductID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Quantity { get; set; }
    }

    /// <summary>نتیجه محاسبه صورت‌های مالی.</summary>
    public class FinancialStatementsResult
    {
        /// <summary>
        /// All four lists start empty, never null. Their setters are private, so callers fill them
        /// rather than replace them.
        /// </summary>
        public FinancialStatementsResult()
        {
            TrialBalance = new List<TrialBalanceLine>();
            ProfitAndLoss = new List<StatementLine>();
            BalanceSheet = new List<StatementLine>();
            SalesWithoutPurchase = new List<SalesWithoutPurchaseItem>();
        }
        public List<TrialBalanceLine> TrialBalance { get; private set; }
        /// <summary>فهرست سطرهای سود و زیان.</summary>
        public List<StatementLine> ProfitAndLoss { get; private set; }
        /// <summary>فهرست سطرهای ترازنامه.</summary>
        public List<StatementLine> BalanceSheet { get; private set; }
        public List<SalesWithoutPurchaseItem> SalesWithoutPurchase { get; private set; }
        public CostMethod Method { get; set; }
        public decimal NetProfit { get; set; }
        public decimal BeginInventory { get; set; }
        public decimal ComputedEndInventory { get; set; }
        public decimal EndInventory { get; set; }
        public int InvoicesWithoutDocument { get; set; }
        public decimal TrialBalanceDifference { get; set; }
        public decimal BalanceSheetDifference { get; set; }
    }
}
