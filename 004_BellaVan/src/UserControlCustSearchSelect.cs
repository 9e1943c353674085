/*
 * Holds the data rows shown when searching customers and the descriptors for grid columns. A
 * column is either fixed, reading its text from a row through Get, or custom, carrying a
 * ProductCustomField.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    // سطر داده برای جستجوی مشتری
    internal class CustSearchRow
    {
        public long CustomerID { get; set; }
        public long AccMainCod { get; set; }
        public long CustomerCod { get; set; }
        public string CustomerName { get; set; }
        public string CustomerMob { get; set; }
        public string CustomerTel { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerNationalCod { get; set; }
        public string CustomerPostalCod { get; set; }
        public string CustomerAliasName { get; set; }
        public string Email { get; set; }
        public string AccountNumber { get; set; }
        public string Description { get; set; }

        public long FullCode
        {
            get
            {
                long f;
                // Joins the digits of both codes, e.g. 12 and 345 give 12345. If the text
                // overflows long or will not parse, CustomerCod alone is returned.
                return long.TryParse(AccMainCod.ToString() + CustomerCod.ToString(), out f) ? f : CustomerCod;
            }
        }
    }

    // یک ستون قابل نمایش در گرید — ثابت یا سفارشی
    internal class CustSearchField
    {
        public string Caption;       // سرستون گرید
        public string ColumnName;    // clmName همان ستون
        public string SearchColumnName;
        public string FieldName;
        public Func<CustSearchRow, string> Get;
        public ProductCustomField Custom;

        public bool IsCustom { get { return Custom != null; } }
        /// <summary>
        /// These flags depend on exact, case-sensitive column names.
        /// </summary>
        public bool IsCode { get { return ColumnName == "clmCustomerCod"; } }
        public bool IsBalance { get { return ColumnName == "clmBalance"; } }
    }
}
