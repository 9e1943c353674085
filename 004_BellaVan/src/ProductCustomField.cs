/*
 * Describes one custom field: its type, list options, invoice placement and repetition, and the
 * sections it shows in, plus the Persian labels and summaries the UI displays. Most properties are
 * plain storage. The computed properties read Sections as bit flags and combine ShowInInvoice,
 * InvoicePlace, InvoiceEditable and InvoiceRepeat to classify the field. The static name methods
 * feed InvoiceSummary, which builds a short description from the same flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan
{
    /// <summary>
    /// تعریف یک فیلد سفارشی به‌همراه بخش‌هایی که در آن‌ها نمایش داده می‌شود.
    /// </summary>
    public class ProductCustomField
    {
        public const int MaxSlots = 20;

        /// <summary>
        /// A new field starts with Sections set to ProductFieldSections.All and is editable on
        /// invoices. Any loader that fills only some properties keeps these defaults for the rest.
        /// </summary>
        public ProductCustomField()
        {
            Sections = ProductFieldSections.All;
            InvoiceEditable = true;
        }

        public int FieldID { get; set; }
        public string Caption { get; set; }
        public ProductFieldType FieldType { get; set; }
        public string ListItems { get; set; }
        public string TabKey { get; set; }
        public bool Required { get; set; }
        public bool IsActive { get; set; }
        public bool ShowInInvoice { get; set; }
        public string DefaultValue { get; set; }
        public int SortOrder { get; set; }
        public int PrintSlot { get; set; }
        public ProductFieldSections Sections { get; set; }
        public bool InvoiceEditable { get; set; }
        public InvoiceFieldPlace InvoicePlace { get; set; }
        public InvoiceFieldRepeat InvoiceRepeat { get; set; }

        public bool ShowInProductForm
        {
            // Each ShowIn* property tests one bit of Sections. For example, Sections = ProductForm
            // | InvoicePrint makes ShowInProductForm and ShowInPrint true and the other two false.
            get { return (Sections & ProductFieldSections.ProductForm) != 0; }
        }

        public bool ShowInPrint
        {
            get { return (Sections & ProductFieldSections.InvoicePrint) != 0; }
        }

        public bool ShowInReportBuilder
        {
            get { return (Sections & ProductFieldSections.ReportBuilder) != 0; }
        }

        public bool ShowInCustomerKardex
        {
            get { return (Sections & ProductFieldSections.CustomerKardex) != 0; }
        }

        public bool IsInvoiceRowField
        {
            // IsInvoiceRowField and IsInvoiceLevelField split invoice fields by place, so exactly
            // one is true when ShowInInvoice is set. Both are false when it is not.
            get { return ShowInInvoice && InvoicePlace == InvoiceFieldPlace.Rows; }
        }

        public bool IsInvoiceLevelField
        {
            get { return ShowInInvoice && InvoicePlace != InvoiceFieldPlace.Rows; }
        }

        public bool IsPerUnitField
        {
            // A row field counts as per-unit only if it is also editable and its repeat mode is
            // not OncePerRow. A read-only PerUnit1 field is therefore still treated as once per
            // row.
            get { return IsInvoiceRowField && InvoiceEditable && InvoiceRepeat != InvoiceFieldRepeat.OncePerRow; }
        }

        public string ItemKey
        {
            // The key is "cf:" plus the id, so FieldID 7 gives "cf:7". DeleteField removes layout
            // rows built from the same pattern.
            get { return "cf:" + FieldID; }
        }

        public string PrintName
        {
            // PrintSlot 3 gives "ProductField3". Zero or a negative slot means no print name and
            // returns an empty string.
            get { return PrintSlot <= 0 ? "" : "ProductField" + PrintSlot; }
        }

        public string[] Options()
        {
            // Options are taken one per line, and both CR and LF count as separators. For example,
            // "A\r\n  B \r\n\r\n" yields ["A", "B"]. A null ListItems yields an empty array.
            return (ListItems ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .ToArray();
        }

        public static string TypeName(ProductFieldType type)
        {
            // Any type not listed here falls to the plain-text label.
            switch (type)
            {
                case ProductFieldType.Number: return "عدد";
                case ProductFieldType.Amount: return "مبلغ";
                case ProductFieldType.Date: return "تاریخ";
                case ProductFieldType.YesNo: return "بله / خیر";
                case ProductFieldType.List: return "انتخاب از لیست";
                case ProductFieldType.MultiLine: return "متن چند سطری";
                default: return "متن";
            }
        }

        public bool IsNumeric
        {
            get { return FieldType == ProductFieldType.Number || FieldType == ProductFieldType.Amount; }
        }

        public static string PlaceName(InvoiceFieldPlace place)
        {
            switch (place)
            {
                case InvoiceFieldPlace.Header: return "هدر فاکتور";
                case InvoiceFieldPlace.Footer: return "فوتر فاکتور";
                // Rows and any other unlisted place fall to the item-list label.
                default: return "لیست کالاها";
            }
        }

        public static string RepeatName(InvoiceFieldRepeat repeat)
        {
            switch (repeat)
            {
                case InvoiceFieldRepeat.PerUnit1: return "به تعداد واحد اول (هر عدد یک مقدار، مثل سریال)";
                case InvoiceFieldRepeat.PerUnit2: return "به تعداد واحد دوم (هر عدد یک مقدار)";
                case InvoiceFieldRepeat.PerUnit3: return "به تعداد واحد سوم (هر عدد یک مقدار)";
                // OncePerRow and any other unlisted mode fall to the once-per-row label.
                default: return "یکبار برای هر ردیف کالا";
            }
        }

        public string InvoiceSummary()
        {
            // Fields not shown on invoices get an empty summary rather than a place name.
            if (!ShowInInvoice) return "";

            string text = PlaceName(InvoicePlace);
            if (InvoicePlace == InvoiceFieldPlace.Rows)
            {
                // Row fields also get a repeat suffix. A non-per-unit field, including a read-only
                // one, gets the per-row text. Per-unit fields get the first, second or third unit
                // text.
                if (!IsPerUnitField) text += "، هر ردیف";
                else if (InvoiceRepeat == InvoiceFieldRepeat.PerUnit1) text += "، به تعداد";
                else if (InvoiceRepeat == InvoiceFieldRepeat.PerUnit2) text += "، به تعداد واحد 2";
                else text += "، به تعداد واحد 3";
            }
            // The read-only note is added for any place. A read-only header field reads as the
            // header label followed by the display-only note.
            if (!InvoiceEditable) text += "، فقط نمایش";
            return text;
        }

        public string SectionsSummary()
        {
            var parts = new List<string>();
            if (ShowInProductForm) parts.Add("کالا");
            // ShowInInvoice is a separate bool, not a bit of Sections, so it is checked directly
            // here. The labels keep this fixed order. With no section set, the result is an em
            // dash instead of an empty string.
            if (ShowInInvoice) parts.Add("فاکتور");
            if (ShowInPrint) parts.Add("چاپ");
            if (ShowInReportBuilder) parts.Add("گزارش\u200Cساز");
            if (ShowInCustomerKardex) parts.Add("کاردکس اشخاص");
            return parts.Count != 0 ? string.Join("، ", parts) : "—";
        }
    }
}
