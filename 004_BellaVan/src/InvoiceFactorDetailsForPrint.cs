/*
 * Holds one flat, print-ready invoice row: header, customer, product, quantity, amount, tax and
 * repository values side by side, plus twenty string slots for custom product fields. The type has
 * no logic apart from SetProductField, which lets a caller fill the custom slots by number in a
 * loop instead of naming each property.
 */
using System;

namespace BellaVan
{
    /// <summary>
    /// Every member is a public auto-property with no validation, so each value reaches the printed
    /// output exactly as it was set, and reference-type members stay null until assigned.
    /// </summary>
    public class InvoiceFactorDetailsForPrint
    {
        public string FactorType { get; set; }
        /// <summary>
        /// OperationDate and DeliveryDate are nullable, so a missing date stays null, unlike
        /// DateOfInstall further down.
        /// </summary>
        public DateTime? OperationDate { get; set; }
        public byte FactroRefrenceType { get; set; }
        public int RepositoryCod { get; set; }
        public long InvoiceID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerMob { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerSite { get; set; }
        public string PostalCod { get; set; }
        public string UnitName { get; set; }
        public string AliasName { get; set; }
        public string CustomerFaxNumber { get; set; }
        public string Description { get; set; }
        public string AccountNumber { get; set; }
        public string CustomerCod { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// The three quantities are decimal while the money amounts below are double, so combining
        /// them in arithmetic needs an explicit conversion.
        /// </summary>
        public decimal Quantity { get; set; }
        public decimal Quantity2 { get; set; }
        public decimal Quantity3 { get; set; }
        public double TotalAmount { get; set; }
        public string Seriales { get; set; }
        public string RepositoryName { get; set; }
        public double UnitPrice { get; set; }
        public string ProductModel { get; set; }
        public long ProductID { get; set; }
        public int ProductFactoryType { get; set; }
        public long RepositoryID { get; set; }
        public long ProductCod { get; set; }
        public string UnitName2 { get; set; }
        public string UnitName3 { get; set; }
        public double RowDiscountTotal { get; set; }
        public double TotalAmountAfterDiscount { get; set; }
        public double TaxAmount { get; set; }
        public double TaxCityAmount { get; set; }
        /// <summary>
        /// SumOfTaxs and TotalAmountAfterTaxAndDiscount are plain setters: nothing here adds
        /// TaxAmount and TaxCityAmount or applies the discount, so whoever fills the row must keep
        /// these totals consistent with their parts.
        /// </summary>
        public double SumOfTaxs { get; set; }
        public double TotalAmountAfterTaxAndDiscount { get; set; }
        public byte ProductType { get; set; }
        public long DocumentNumber { get; set; }
        public string NationalCod { get; set; }
        public string CustomerCodes { get; set; }
        public string Address { get; set; }
        public string Tel { get; set; }
        public string SalesManName { get; set; }
        public string RowDescription { get; set; }
        public string InstallerName { get; set; }
        /// <summary>
        /// The invoice-level discount amount and percent are decimal, unlike the double
        /// RowDiscountTotal.
        /// </summary>
        public decimal FactorDiscountAmount { get; set; }
        public decimal FactorDiscountPercent { get; set; }
        public long Transfer { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public long InvoiceDetailsID { get; set; }
        public string To_Repository_Name { get; set; }
        public int To_Repository_Cod { get; set; }
        public int To_Repository_Id { get; set; }
        /// <summary>
        /// DateOfInstall is a non-nullable DateTime, so a row that never sets it carries
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateOfInstall { get; set; }
        public byte IsDelivery { get; set; }
        public byte ReceiptAndOtherType { get; set; }
        //-----تعریفات سفارشی آیتم ها
        public string ProductExtraFields { get; set; }
        public string InvoiceHeaderFields { get; set; }
        public string InvoiceFooterFields { get; set; }
        public string InvoiceCustomFields { get; set; }
        //-----تعریفات سفارشی آیتم ها پایان
        public string ProductField1 { get; set; }
        public string ProductField2 { get; set; }
        public string ProductField3 { get; set; }
        public string ProductField4 { get; set; }
        public string ProductField5 { get; set; }
        public string ProductField6 { get; set; }
        public string ProductField7 { get; set; }
        public string ProductField8 { get; set; }
        public string ProductField9 { get; set; }
        public string ProductField10 { get; set; }
        public string ProductField11 { get; set; }
        public string ProductField12 { get; set; }
        public string ProductField13 { get; set; }
        public string ProductField14 { get; set; }
        public string ProductField15 { get; set; }
        public string ProductField16 { get; set; }
        public string ProductField17 { get; set; }
        public string ProductField18 { get; set; }
        public string ProductField19 { get; set; }
        public string ProductField20 { get; set; }

        // Sets ProductField1..20 by slot number; any other slot is ignored.
        public void SetProductField(int slot, string value)
        {
            // Slots are one-based: SetProductField(3, v) writes ProductField3, so a zero-based
            // index i must be passed as i + 1. A null value is stored as given, and a repeat call
            // for the same slot replaces the earlier value.
            switch (slot)
            {
                case 1: ProductField1 = value; break;
                case 2: ProductField2 = value; break;
                case 3: ProductField3 = value; break;
                case 4: ProductField4 = value; break;
                case 5: ProductField5 = value; break;
                case 6: ProductField6 = value; break;
                case 7: ProductField7 = value; break;
                case 8: ProductField8 = value; break;
                case 9: ProductField9 = value; break;
                case 10: ProductField10 = value; break;
                case 11: ProductField11 = value; break;
                case 12: ProductField12 = value; break;
                case 13: ProductField13 = value; break;
                case 14: ProductField14 = value; break;
                case 15: ProductField15 = value; break;
                case 16: ProductField16 = value; break;
                case 17: ProductField17 = value; break;
                case 18: ProductField18 = value; break;
                case 19: ProductField19 = value; break;
                case 20: ProductField20 = value; break;
            }
        }
    }
}
