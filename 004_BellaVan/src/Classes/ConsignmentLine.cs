/*
 * Holds one line of a consignment invoice. It derives the open quantity and its rounded
 * approximate value from the stored amounts, and picks the direction and title texts for the line
 * from SourceType.
 */
using System;

namespace BellaVan.Classes
{
    /// <summary>
    /// خط مانده یک فاکتور امانی.
    /// مانده مقدار (Quantity − Converted − Returned) است و مبلغ تقریبی از
    /// قیمت واحد تقریبی ردیف محاسبه می‌شود.
    /// </summary>
    public class ConsignmentLine
    {
        public long SourceInvoiceID { get; set; }
        public byte SourceType { get; set; }
        public long DocumentNumber { get; set; }
        public DateTime Date { get; set; }
        public long CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerMobile { get; set; }
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductSerial { get; set; }
        public int RepositoryID { get; set; }
        public decimal Quantity { get; set; }
        public decimal Converted { get; set; }
        public decimal Returned { get; set; }
        public decimal ApproxUnitPrice { get; set; }

        /// <summary>
        /// Nothing clamps this value. Quantity 10, Converted 7 and Returned 5 give −2, and the
        /// amount below turns negative too.
        /// </summary>
        public decimal Remaining => Quantity - Converted - Returned;
        /// <summary>
        /// Math.Round with no mode rounds halves to even. Remaining 5 at a unit price of 1234.5
        /// gives 6172.5, which rounds to 6172.
        /// </summary>
        public decimal ApproxRemainingAmount =>
            Math.Round(Remaining * ApproxUnitPrice, 0);
        /// <summary>
        /// Only SourceType 10 reads as our goods held by the person. Every other value, 0 included,
        /// gets the other label.
        /// </summary>
        public bool IsOurGoods => SourceType == 10;
        public string DirectionText => IsOurGoods ? "کالای ما نزد شخص" : "کالای شخص نزد ما";
        public string SourceTitle => Classes.clsConsignment.Title(SourceType);
    }
}
