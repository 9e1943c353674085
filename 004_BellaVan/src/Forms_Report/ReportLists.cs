/*
 * Builds the simple report lists for browsing, filtering, printing and export. Each public builder
 * wraps the query rows in a row class and creates a frmReportList with its columns. It also sets
 * the filter, colours, summary text, row double-click action and a print action. The print action
 * hands only the visible rows to a template report. Customer balances and costs share
 * CustomerTotalRow and the Customer_Total_Amount template. The product kardex recomputes physical
 * running balances before display, adds lazily computed cost-method columns and per-customer
 * custom field columns, and remembers the chosen cost methods in the current user's registry.
 */
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;
using BellaVan.Definition;
using BellaVan.Forms_Report;
using Telerik.WinControls.UI;
using Products = BellaVan.Forms_Report.ReportLists.ProductKardexRow;

namespace BellaVan.Forms_Report
{
    /// <summary>
    /// لیست های ساده: مرور، خروجی و چاپ.
    /// همه لیست های ساده اینجا ساخته می شوند، پس نگاشت و چاپ و خروجی هر لیست در یک مکان نگه داری می شود.
    /// </summary>
    public static class ReportLists
    {
        /// <summary>
        /// نمایش گزارش یا چاپ آن. در نمایش از پیش نمایش استیمول استفاده می شود.
        /// </summary>
        public static void Output(StiReport report, bool preview)
        {
            // preview is true for the on-screen list's preview command and false for direct
            // printing; Print(true) is called with its argument set to true.
            if (preview)
                report.Show();
            else
                report.Print(true);
        }

        /// <summary>
        /// مبلغ به شکل همیشگی گزارش ها، با جداکننده هزارگان.
        /// </summary>
        public static string Money(decimal value)
        {
            // Formatting follows the current culture. With comma grouping and a dot decimal,
            // 1234567.891 becomes "1,234,567.89" and 5.00 becomes "5", because "#,0.##" drops
            // trailing zero decimals and keeps at least one integer digit.
            return value.ToString("#,0.##", CultureInfo.CurrentCulture);
        }

        // -----------------------------------------------
        //  اشخاص
        // -----------------------------------------------

        /// <summary>
        /// کلیه اشخاصی که فقط خود اصلی هستند، نسخه های اضافی کنار می روند.
        /// </summary>
        public static List<CustomerTotalAmountResult> PersonTotals()
        {
            // Uses the shared application data context, so callers without their own context get
            // the same rows as the overload below.
            return PersonTotals(clsPublic.BellaVanRepositorydbmlDataContextInstance);
        }

        /// <summary>
        /// همان مانده، اما از بستر پایگاه داده ای که داده می شود.
        /// </summary>
        public static List<CustomerTotalAmountResult> PersonTotals(BellaVanRepositorydbmlDataContext db)
        {
            // The filter keeps rows whose account type is 1 and whose customer type is this person
            // code. It also drops any row whose CustomerJoinParentID is set, so merged duplicates
            // are not counted twice beside their main record.
            const byte person = 1; // TblCustomer.CustomerTypeCode برای شخصی
            return db.CustomerTotalAmount()
                .Where(ci => ci.CustomerAccType == 1 && ci.CustomerTypeCode == person
                             && ci.CustomerJoinParentID == null).ToList();
        }

        /// <summary>
        /// The member order matters. CustomerTotals casts the value to int as the initial filter
        /// index, and that index picks both the filter test and the print title. All, Debtors and
        /// Creditors map to 0, 1 and 2.
        /// </summary>
        public enum CustomerFilter
        {
            All,
            Debtors,
            Creditors
        }

        // بدهکار قرمز و بستانکار سبز.
        private static readonly Color DebtorColor = Color.FromArgb(185, 28, 28);
        private static readonly Color CreditorColor = Color.FromArgb(4, 120, 87);
        private static readonly Color SettledColor = Color.FromArgb(100, 116, 139);

        // ردیف های امانی رنگ جدایی می گیرند تا در کاردکس همیشه شناسایی شوند.
        private static readonly Color ConsignmentColor = Color.FromArgb(237, 229, 250);

        /// <summary>
        /// Read-only projection over one CustomerTotalAmount result, exposing the property names
        /// that the columns bind to by string. A null total is treated as 0 throughout.
        /// </summary>
        public class CustomerTotalRow
        {
            public CustomerTotalAmountResult Source { get; set; }
            public long Code { get { return Source.CustomerCod; } }
            public string Name { get { return Source.CustomerName; } }
            public string Mobile { get { return Source.CustomerMob; } }
            public string Tel { get { return Source.CustomerTel; } }
            public string Address { get { return Source.CustomerAddress; } }
            /// <summary>
            /// Amount is always non-negative, so a balance of -250 shows 250 here; the sign is kept
            /// in Balance and Signed.
            /// </summary>
            public decimal Amount { get { return System.Math.Abs(Source.CustomerTotalAmount.GetValueOrDefault()); } }
            public decimal Balance { get { return Source.CustomerTotalAmount.GetValueOrDefault(); } }
            /// <summary>
            /// The account kind is derived from the signed total through clsPublic.NoeHesab, the
            /// same call the summary uses for the net amount.
            /// </summary>
            public string Type { get { return clsPublic.NoeHesab(Source.CustomerTotalAmount.GetValueOrDefault()); } }
            public DateTime? LastInvoice { get { return Source.LastInvoiceDate; } }
            public DateTime? LastPayReceipt { get { return Source.LastPayAndReceiptDate; } }
            /// <summary>مانده با علامت، برای فیلتر کردن و دسته بندی بر حسب نوع.</summary>
            public decimal Signed { get { return Source.CustomerTotalAmount.GetValueOrDefault(); } }
        }

        /// <summary>
        /// مانده حساب اشخاص.
        /// </summary>
        public static Form CustomerTotals(List<CustomerTotalAmountResult> items, CustomerFilter filter)
        {
            // Every source row becomes a list row, and the filter only hides rows. Printing
            // therefore works on whatever the filter and grid leave visible.
            List<CustomerTotalRow> rows = items.Select(i => new CustomerTotalRow { Source = i }).ToList();
            frmReportList<CustomerTotalRow> list = new frmReportList<CustomerTotalRow>("مانده حساب اشخاص", rows);
            list.AddColumn("کد", "Code", 70, null, false, false, false);
            list.AddColumn("نام شخص", "Name", 100, null, true, true, false);
            list.AddColumn("موبایل", "Mobile", 110, null, false, false, false);
            list.AddColumn("تلفن", "Tel", 100, null, false, false, false);
            list.AddColumn("آدرس", "Address", 200, null, false, true, false);
            // The balance column shows the signed value with the same format as Money, so
            // creditors appear negative in the grid.
            list.AddColumn("مانده حساب", "Balance", 130, "#,0.##", false, false, true);
            list.AddColumn("نوع حساب", "Type", 80, null, false, false, true);
            list.AddColumn("آخرین فاکتور", "LastInvoice", 100, "d", false, false, false);
            list.AddColumn("آخرین دریافت/پرداخت", "LastPayReceipt", 120, "d", false, false, false);
            // The filter index selects the test: 1 keeps Signed > 0, 2 keeps Signed < 0, and any
            // other index keeps every row. The third argument is the starting index taken from the
            // enum.
            list.SetFilter(new[] { "کلیه اشخاص", "بدهکاران", "بستانکاران" },
                (r, i) => i == 1 ? r.Signed > 0 : i == 2 ? r.Signed < 0 : true, (int)filter);
            // Double-clicking a row opens that customer's statement, with the list form as owner
            // so the date dialog is shown over it.
            list.RowAction = r => ShowCustomerKardex(list, r.Source.customerId);
            list.SettingsKey = "CustomerTotals";
            list.RowColor = r => r.Signed > 0 ? DebtorColor : r.Signed < 0 ? CreditorColor : SettledColor;
            list.SummaryText = CustomerSummary;
            // i is the current filter index, so the printed title follows the same 0/1/2 order as
            // the filter captions. An index outside 0..2 would throw on the array lookup.
            list.PrintAction = (visible, i, preview) =>
                PrintCustomerTotals(visible, new[] { "مانده حساب کلیه اشخاص", "لیست بدهکاران", "لیست بستانکاران" }[i], preview);
            return list;
        }

        /// <summary>
        /// صورت حساب شخص که از ردیف اش باز می شود، پس از انتخاب بازه تاریخ.
        /// </summary>
        public static void ShowCustomerKardex(Form owner, long customerId)
        {
            // Id 0 means there is no customer to open, so no dialog is shown.
            if (customerId == 0)
                return;
            frmReportSelectDateAndCustomer pick = new frmReportSelectDateAndCustomer();
            // The dialog is owned by owner only when it is visible. Otherwise it opens without an
            // owner.
            DialogResult a = owner != null && owner.Visible ? pick.ShowDialog(owner) : pick.ShowDialog();
            if (a == DialogResult.Cancel)
                return;
            // Both dates come from the dialog's English_Date values and are passed on unchanged to
            // the statement.
            DateTime from = pick.dateInput1.English_Date;
            DateTime to = pick.dateInput2.English_Date;
            Frm_Panel.frm_Panel_Account_Report.OpenCustomerStatement(customerId, from, to, owner);
        }

        /// <summary>
        /// لیست هزینه ها.
        /// </summary>
        public static Form Costs(List<CustomerTotalAmountResult> items)
        {
            // Reuses the customer row and summary, but without a filter. The amount column shows
            // the absolute value, with debit or credit shown only by row colour and type.
            List<CustomerTotalRow> rows = items.Select(i => new CustomerTotalRow { Source = i }).ToList();
            frmReportList<CustomerTotalRow> list = new frmReportList<CustomerTotalRow>("لیست هزینه ها", rows);
            list.AddColumn("کد", "Code", 70, null, false, false, false);
            list.AddColumn("عنوان هزینه", "Name", 100, null, true, true, false);
            list.AddColumn("مبلغ", "Amount", 140, "#,0.##", false, false, true);
            list.AddColumn("نوع حساب", "Type", 80, null, false, false, true);
            list.AddColumn("آخرین فاکتور", "LastInvoice", 100, "d", false, false, false);
            list.AddColumn("آخرین دریافت/پرداخت", "LastPayReceipt", 120, "d", false, false, false);
            list.SettingsKey = "CostList";
            list.RowColor = r => r.Signed > 0 ? DebtorColor : r.Signed < 0 ? CreditorColor : SettledColor;
            list.SummaryText = CustomerSummary;
            list.PrintAction = (visible, i, preview) => PrintCustomerTotals(visible, "لیست هزینه ها", preview);
            return list;
        }

        /// <summary>
        /// Example: signed balances 100, -40 and 0 give a count of 3, debtors 100, creditors 40 and
        /// net 60. The net prints as its absolute value followed by NoeHesab(60). Zero rows count
        /// toward the total but toward neither sum.
        /// </summary>
        private static string CustomerSummary(List<CustomerTotalRow> rows)
        {
            decimal debtors = rows.Where(r => r.Signed > 0).Sum(r => r.Amount);
            decimal creditors = rows.Where(r => r.Signed < 0).Sum(r => r.Amount);
            decimal net = debtors - creditors;
            return "تعداد: " + rows.Count.ToString("#,0")
                + "      جمع بدهکاران: " + Money(debtors)
                + "      جمع بستانکاران: " + Money(creditors)
                + "      خالص: " + Money(System.Math.Abs(net)) + " " + clsPublic.NoeHesab(net);
        }

        /// <summary>
        /// همان قالب معمولی مرور، با همان ستون ها.
        /// </summary>
        private static void PrintCustomerTotals(List<CustomerTotalRow> visible, string title, bool preview)
        {
            // The template is loaded from the Reports folder under the startup path each time, so
            // a missing file fails at print time and not when the list opens.
            StiReport report = new StiReport();
            report.Load(Application.StartupPath + "\\Reports\\Customer_Total_Amount.mrt");
            // Only the underlying results of the visible rows are registered, in their visible
            // order, under the business object name CustomerTotalAmount.
            report.RegBusinessObject("CustomerTotalAmount", "CustomerTotalAmount",
                visible.Select(r => r.Source).ToList());
            // Titel and ReportDate are added as string variables in the Header category;
            // ReportDate is today's date in the short date format.
            report.Dictionary.Variables.Add(new StiVariable("Header", "Titel", typeof(string), title, false));
            report.Dictionary.Variables.Add(new StiVariable("Header", "ReportDate", typeof(string), DateTime.Now.ToShortDateString(), false));
            Output(report, preview);
        }

        /// <summary>
        /// برای هر ردیف نوع عملیات را از روی متن جدا می کند: نام عملکرد، فاصله، سپس متن اصلی.
        /// </summary>
        public class ProductKardexRow
        {
            /// <summary>
            /// Splits Operation into a type and a text. The first prefix in OperationPrefixes that
            /// the trimmed text starts with (ordinal) becomes the type, and the rest becomes the
            /// text. For example, "فروش به X" gives type "فروش به" and text "X". If no prefix
            /// matches, the type comes from RefrenceName and the full text is kept. Opening rows
            /// keep an empty type and the full text.
            /// </summary>
            public ProductKardexRow(sp_Report_ProductResult source, bool isConsignmentConversion = false)
            {
                Source = source;
                IsConsignmentConversion = isConsignmentConversion;
                string raw = source.Operation == null ? "" : source.Operation.Trim();
                OperationType = "";
                OperationText = raw;
                if (!IsOpening)
                {
                    string type = OperationPrefixes.FirstOrDefault(p => raw.StartsWith(p, System.StringComparison.Ordinal));
                    if (type != null)
                    {
                        OperationType = type.Trim();
                        OperationText = raw.Substring(type.Length).Trim();
                    }
                    else
                    {
                        OperationType = source.RefrenceName == null ? "" : source.RefrenceName.Trim();
                    }
                }
                // A consignment conversion overrides both fields and returns early, so its In and
                // Out quantities stay null. This matches its zero effect on the running balance in
                // ShowProductKardex.
                if (isConsignmentConversion)
                {
                    OperationType = "قطعی امانی";
                    OperationText = raw + " (" + clsDigits.Convert(source.Quantity1.ToString("#,0.##", CultureInfo.CurrentCulture))
                                    + " عدد، تسویه امانی)";
                    return;
                }
                // Quantities go either to the In or to the Out columns. A type that is neither
                // inflow nor outflow leaves all six null.
                if (IsInflow(source.InvoiceType))
                {
                    In1 = source.Quantity1;
                    In2 = source.Quantity2;
                    In3 = source.Quantity3;
                }
                else if (IsOutflow(source.InvoiceType))
                {
                    Out1 = source.Quantity1;
                    Out2 = source.Quantity2;
                    Out3 = source.Quantity3;
                }
            }

            /// <summary>
            /// Inflows are purchases, temporary purchases, both return types listed and the
            /// consignment sale-back return; the last one is checked in the default branch by
            /// comparing the numeric code.
            /// </summary>
            static bool IsInflow(int type)
            {
                switch ((ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)(byte)type)
                {
                    case ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_BUY:
                    case ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_Temp_BUY:
                    case ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_Return_SaleBack:
                    case ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_Return_BuyBack:
                        return true;
                    default:
                        return type == (byte)ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_Consignment_ReturnSaleBack;
                }
            }

            /// <summary>
            /// Outflows are sales, temporary sales, consignment sales and consignment buy-backs,
            /// plus the consignment buy-back return checked by numeric code.
            /// </summary>
            static bool IsOutflow(int type)
            {
                var t = (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)(byte)type;
                if (t == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_Sale ||
                    t == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_Temp_Sale ||
                    t == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_Consignment_Sale ||
                    t == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_Consignment_BuyBack)
                    return true;
                return type == (byte)ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.enumInvoice_Consignment_ReturnBuyBack;
            }

            /// <summary>
            /// Matching uses array order and stops at the first hit, so the order decides the
            /// result if one prefix ever starts another. Each prefix ends with a space, which the
            /// Trim calls in the constructor remove.
            /// </summary>
            static readonly string[] OperationPrefixes = { "صدور پیش فاکتور برای ", "مرجوع شد از ", "مرجوع شد به ", "خرید امانی از ", "فروش امانی به ", "برگشت امانی از ", "برگشت امانی به ", "خرید ارزی از ", "خرید از ", "فروش به " };

            public sp_Report_ProductResult Source { get; private set; }
            public long InvoiceID { get { return Source.InvoiceID; } }
            public string RefrenceName { get { return Source.RefrenceName; } }
            /// <summary>
            /// The opening row is recognised only by InvoiceID 0. UnitPrice, IsConsignment, MarkKey
            /// and the type filter all depend on this.
            /// </summary>
            public bool IsOpening { get { return Source.InvoiceID == 0; } }
            public bool IsConsignmentConversion { get; private set; }
            public bool IsConsignment { get { return !IsOpening && clsConsignment.IsConsignment((byte)Source.InvoiceType); } }
            public DateTime? Date { get { return Source.Date; } }
            public string DocumentNumber { get { return Source.DocumentNumber; } }
            public string OperationType { get; private set; }
            public string OperationText { get; private set; }
            public string RepositoryName { get { return Source.RepositoryName; } }
            public decimal? In1 { get; private set; }
            public decimal? In2 { get; private set; }
            public decimal? In3 { get; private set; }
            public decimal? Out1 { get; private set; }
            public decimal? Out2 { get; private set; }
            public decimal? Out3 { get; private set; }
            public decimal? UnitPrice { get { return IsOpening ? (decimal?)null : Source.UnitPrice; } }
            /// <summary>
            /// The balances are the TotalAmount values, which ShowProductKardex overwrites with
            /// physical running balances before building the list.
            /// </summary>
            public decimal? Balance1 { get { return Source.TotalAmount1; } }
            public decimal? Balance2 { get { return Source.TotalAmount2; } }
            public decimal? Balance3 { get { return Source.TotalAmount3; } }
        }

        /// <summary>
        /// کاردکس یک کالا. هم مرور است و هم چاپ، و هر دو از همین نگاشت با همین ستون ها می گذرند.
        /// </summary>
        public static Form ProductKardex(List<sp_Report_ProductResult> items, string title, long productId, DateTime dateFrom, DateTime dateTo, HashSet<long> consignmentConversions = null)
        {
            // A row is flagged as a consignment conversion only when its InvoiceID is in the given
            // set; a null set flags none.
            List<Products> rows = items.Select(i => new Products(i, consignmentConversions != null && consignmentConversions.Contains(i.InvoiceID))).ToList();
            frmReportList<Products> list = new frmReportList<Products>(title, rows);
            list.AddRowNumberColumn("ردیف", 55);
            list.AddColumn("تاریخ", "Date", 90, "d", false, false, false);
            list.AddColumn("شماره سند", "DocumentNumber", 90, null, false, false, false);
            list.AddColumn("نوع عملکرد", "OperationType", 110, null, false, false, false);
            list.AddColumn("شرح عملیات", "OperationText", 100, null, true, true, false);
            list.AddColumn("انبار", "RepositoryName", 110, null, false, false, false);
            list.AddColumn("ورود", "In1", 80, "#,0.##", false, false, false);
            list.AddColumn("خروج", "Out1", 80, "#,0.##", false, false, false);
            // Extra unit columns appear only when the option counts at least 2 or 3 units. With
            // UnitCount 1, only In1, Out1 and Balance1 are shown.
            if (clsOption.UnitCount >= 2)
            {
                list.AddColumn("ورود ۲", "In2", 80, "#,0.##", false, false, false);
                list.AddColumn("خروج ۲", "Out2", 80, "#,0.##", false, false, false);
            }
            if (clsOption.UnitCount >= 3)
            {
                list.AddColumn("ورود ۳", "In3", 80, "#,0.##", false, false, false);
                list.AddColumn("خروج ۳", "Out3", 80, "#,0.##", false, false, false);
            }
            list.AddColumn("قیمت واحد", "UnitPrice", 110, "#,0.##", false, false, false);
            // The cost columns are added here, so they sit between the unit price and the
            // balances.
            AddCostMethodColumns(list, productId, dateFrom, dateTo);
            list.AddColumn("مانده", "Balance1", 90, "#,0.##", false, false, false);
            if (clsOption.UnitCount >= 2)
                list.AddColumn("مانده ۲", "Balance2", 80, "#,0.##", false, false, false);
            if (clsOption.UnitCount >= 3)
                list.AddColumn("مانده ۳", "Balance3", 80, "#,0.##", false, false, false);
            // مانده صفر در ردیف های غیر از نقل از قبل علامت می خورد.
            list.SetZeroMark("Balance1", r => !r.IsOpening && r.Balance1 == 0);
            list.SettingsKey = "ProductKardex";
            AddCustomerFieldColumns(list, rows);
            // کلید پایدار هر ردیف برای علامت گذاری: ردیف فاکتور، فاکتور یا نقل از قبل.
            list.MarkKey = r => r.IsOpening ? "O" + productId
                : r.Source.InvoiceDetailsID != 0 ? "D" + r.Source.InvoiceDetailsID.ToString()
                : "I" + r.Source.InvoiceID + ":" + r.Source.Operation;
            // Consignment and conversion rows get the light purple background; others return null
            // and keep the grid default.
            list.RowBackColor = r => r.IsConsignment || r.IsConsignmentConversion ? ConsignmentColor : (Color?)null;
            list.RowAction = r => OpenKardexInvoice(list, r);
            // فهرست انتخابی: نوع عملیات هر ردیف همان نام فاکتورِ همانجاست.
            list.SetTypeFilter(r => r.IsOpening ? "نقل از قبل" : string.IsNullOrWhiteSpace(r.RefrenceName) ? "سایر" : r.RefrenceName.Trim());
            AddCostMethodMenu(list);
            // The explanation is appended only when at least one row in the list passed to
            // SummaryText is consignment-related, telling the user what the purple rows mean for
            // the balance.
            list.SummaryText = list2 => "تعداد ردیف: " + list2.Count.ToString("#,0")
                + (list2.Any(r => r.IsConsignment || r.IsConsignmentConversion) ? "      ردیف\u200Cهای بنفش امانی\u200Cاند: ورود و خروج امانی در مانده انبار می\u200Cآید؛ فاکتور قطعیِ امانی فقط مالکیت را عوض می\u200Cکند و مانده را تغییر نمی\u200Cدهد" : "");
            list.PrintAction = (v, n, preview) =>
            {
                StiReport report = new StiReport();
                report.Load(Application.StartupPath + "\\Reports\\Product_Report_1.mrt");
                // Each visible row's current mark is written into its source's StatementMark
                // before registration. This changes the shared source objects, and it lets the
                // template show the marks.
                report.RegBusinessObject("Report_Product", "Report_Product",
                    v.Select(r => { r.Source.StatementMark = list.MarkOf(r); return r.Source; }).ToList());
                // Synchronize builds the dictionary columns from the registered object before
                // StyleReport is given the field path Report_Product.StatementMark.
                report.Dictionary.Synchronize();
                clsGridMarks.StyleReport(report, "Report_Product.StatementMark");
                report.Dictionary.Variables.Add(new StiVariable("Header", "Titel", typeof(string), title, false));
                report.Dictionary.Variables.Add(new StiVariable("Header", "ReportDate", typeof(string), DateTime.Now.ToShortDateString(), false));
                Output(report, preview);
            };
            return list;
        }

        /// <summary>
        /// کاردکس کالا: انتخاب بازه تاریخ، محاسبه مانده فیزیکی هر ردیف و نمایش لیست.
        /// </summary>
        public static void ShowProductKardex(Form owner, long productId, string productName)
        {
            // Flow: pick dates, run sp_Report_Product, find which invoices are consignment
            // conversions, and replace the opening row's totals with the physical opening. Then
            // recompute every later running balance and show the list modelessly over owner.
            frmReportSelectDateAndCustomer pick = new frmReportSelectDateAndCustomer();
            DialogResult a = owner != null && owner.Visible ? pick.ShowDialog(owner) : pick.ShowDialog();
            if (a == DialogResult.Cancel)
                return;
            List<sp_Report_ProductResult> report = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_Report_Product(productId, pick.dateInput1.English_Date, pick.dateInput2.English_Date).ToList();
            // Only real invoices (InvoiceID > 0) are passed, so the opening row never counts as a
            // conversion.
            HashSet<long> consignmentConversions = Db.Read(db => clsConsignment.Conversions(db,
                report.Where(r => r.InvoiceID > 0).Select(r => r.InvoiceID)));
            // The opening row is expected first; if the first row has an invoice id, its totals
            // are kept as returned and used as the base of the running sum.
            if (report.Count > 0 && report[0].InvoiceID == 0)
            {
                // مانده فیزیکی نقل از قبل تا ابتدای بازه
                decimal[] opening = Db.Read(db => clsConsignment.PhysicalOpening(db, productId, pick.dateInput1.English_Date));
                report[0].TotalAmount1 = opening[0];
                report[0].TotalAmount2 = opening[1];
                report[0].TotalAmount3 = opening[2];
            }
            // Each balance is the previous row's balance plus sign times the quantity. For
            // example, opening 10, then +1 × 5 gives 15, then -1 × 3 gives 12. A sign of 0 leaves
            // the balance unchanged. The loop relies on the rows being in movement order.
            for (int i = 1; i < report.Count; i++)
            {
                // ورودی و خروج امانی هم تغییر واقعی مانده انبار است؛ فاکتور قطعیِ امانی فقط مالکیت را جابه\u200Cجا می\u200Cکند و مانده را تغییر نمی\u200Cدهد.
                int sign = clsConsignment.PhysicalSign((byte)report[i].InvoiceType, consignmentConversions.Contains(report[i].InvoiceID));
                report[i].TotalAmount1 = report[i - 1].TotalAmount1 + sign * report[i].Quantity1;
                report[i].TotalAmount2 = report[i - 1].TotalAmount2 + sign * report[i].Quantity2;
                report[i].TotalAmount3 = report[i - 1].TotalAmount3 + sign * report[i].Quantity3;
            }
            // The title embeds the product name and both dates; the same dates bound the
            // cost-method calculations.
            ProductKardex(report, "کاردکس " + productName + " از تاریخ : " + pick.dateInput1.English_Date.ToShortDateString()
                + " تا تاریخ : " + pick.dateInput2.English_Date.ToShortDateString(), productId,
                pick.dateInput1.English_Date, pick.dateInput2.English_Date, consignmentConversions).Show(owner);
        }

        static void OpenKardexInvoice(Form owner, Products row)
        {
            // Only rows that belong to a real invoice can be opened.
            if (row == null || row.IsOpening || row.Source.InvoiceID == 0)
                return;
            long invoiceId = row.Source.InvoiceID;
            string label = clsDigits.Convert((row.RefrenceName ?? "").Trim() + " شماره " + row.DocumentNumber);
            // Ask returns a nullable choice; null means the user made no choice, so nothing is
            // opened.
            var action = clsDocumentOpener.Ask(owner, clsDocumentOpener.InvoiceIcon(invoiceId), label);
            if (action != null)
                clsDocumentOpener.OpenInvoice(owner, invoiceId, action.Value, label);
        }

        // ---- انتخاب چندروشه قیمت خرید در منوی چک لیستی جدول ----

        /// <summary>کوتاه نام روش نمایشی ستون، خود نام در منو همان MethodName می ماند.</summary>
        static string CostMethodShortName(CostMethod method)
        {
            // Any method without its own case, including values added later, falls into the
            // default label.
            switch (method)
            {
                case CostMethod.Fifo: return "FIFO";
                case CostMethod.Lifo: return "LIFO";
                case CostMethod.WeightedAverage: return "میانگین موزون";
                case CostMethod.LastPurchase: return "آخرین قیمت خرید";
                default: return "نقطه به نقطه";
            }
        }

        /// <summary>
        /// For example, CostMethod.Fifo gives "Cost_Fifo". The same name is used to add the column
        /// and to show or hide it, so both calls must use this helper.
        /// </summary>
        static string CostColumnName(CostMethod method)
        {
            return "Cost_" + method.ToString();
        }

        /// <summary>
        /// The stored value is under the current user's hive, so each Windows user keeps a separate
        /// choice.
        /// </summary>
        const string CostMethodsRegistryPath = @"Software\NorroraSetting";
        const string CostMethodsValueName = "KardexCostMethods";

        /// <summary>
        /// آخرین انتخاب قیمت خرید کاربر، به تنظیمات ویندوز سپرده می شود تا بعد از باز کردن دوباره فرم هم به یاد بماند.
        /// </summary>
        static bool[] LoadCostMethodChoice()
        {
            // The array has one slot per entry of clsCostOfGoods.Methods, indexed by position. A
            // saved "0,2" sets slots 0 and 2. Unparsable or out-of-range parts are skipped, and a
            // missing key or value leaves every slot false.
            var state = new bool[clsCostOfGoods.Methods.Length];
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CostMethodsRegistryPath))
                {
                    var saved = key == null ? null : key.GetValue(CostMethodsValueName) as string;
                    if (!string.IsNullOrEmpty(saved))
                        foreach (var part in saved.Split(','))
                        {
                            int index;
                            if (int.TryParse(part, out index) && index >= 0 && index < state.Length)
                                state[index] = true;
                        }
                }
            }
            catch (Exception) { }
            return state;
        }

        /// <summary>
        /// Stores the positions of the true slots joined by commas. For example, {true, false,
        /// true} saves "0,2", and no selection saves an empty string. Errors while writing are
        /// ignored.
        /// </summary>
        static void SaveCostMethodChoice(bool[] state)
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CostMethodsRegistryPath))
                    key.SetValue(CostMethodsValueName, string.Join(",", Enumerable.Range(0, state.Length).Where(i => state[i]).Select(i => i.ToString()).ToArray()));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// برای هر روش قیمت خرید یک ستون محاسبه ای؛ قیمت هر روش فقط بار اول که لازم شود حساب و نگه داری می شود.
        /// </summary>
        static void AddCostMethodColumns(frmReportList<ReportLists.ProductKardexRow> list, long productId, DateTime dateFrom, DateTime dateTo)
        {
            // movements is loaded once, on the first cell that needs any method, and shared by
            // every method. cache keeps one unit-cost map per method. A method is calculated only
            // when one of its cells is first read, and its map is cached even after an error, so
            // it is not retried.
            List<CostMovement> movements = null;
            Dictionary<CostMethod, Dictionary<long, decimal>> cache = new Dictionary<CostMethod, Dictionary<long, decimal>>();
            Func<CostMethod, Dictionary<long, decimal>> costsOf = method =>
            {
                Dictionary<long, decimal> costs;
                if (cache.TryGetValue(method, out costs))
                    return costs;
                costs = new Dictionary<long, decimal>();
                try
                {
                    if (movements == null)
                        movements = clsCostOfGoods.LoadMovements(new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString), (DateTime?)dateTo, productId, 0);
                    // Adjustment lines and zero-quantity lines are skipped, which also avoids
                    // dividing by zero. Unit cost is FinalCost divided by Quantity, so 1200 over 4
                    // gives 300. Results are keyed by InvoiceDetailsID.
                    foreach (CostSaleLine line in new CostOfGoodsEngine(method).Calculate(movements, (DateTime?)dateFrom, (DateTime?)dateTo).Lines)
                        if (!line.IsAdjustment && line.Quantity != 0)
                            costs[line.Movement.InvoiceDetailsID] = line.FinalCost / line.Quantity;
                }
                catch (Exception exc)
                {
                    clsErrorLog.Write(exc, "قیمت خرید در کاردکس کالا");
                }
                cache[method] = costs;
                return costs;
            };
            foreach (CostMethod item in clsCostOfGoods.Methods)
            {
                // Each column's lambda keeps its own method so that the cell reads the map for
                // that column's method.
                CostMethod current = item;
                // فقط ردیف های فاکتوری قیمت می گیرند، بقیه خالی می مانند.
                list.AddComputedColumn("قیمت خرید (" + CostMethodShortName(current) + ")", CostColumnName(current),
                    row =>
                    {
                        decimal cost;
                        // Rows without a detail id, and details the engine returned no line for,
                        // show an empty cell.
                        return row.Source.InvoiceDetailsID != 0 && costsOf.Invoke(current).TryGetValue(row.Source.InvoiceDetailsID, out cost)
                            ? clsDigits.Convert(Money(cost)) : "";
                    }, 130);
            }
        }

        /// <summary>
        /// The menu is added only when clsAccess.CanSeeCost is true. Without it this method adds no
        /// menu and sets no LoadedAction.
        /// </summary>
        static void AddCostMethodMenu(frmReportList<ReportLists.ProductKardexRow> list)
        {
            if (!clsAccess.CanSeeCost)
                return;
            CostMethod[] methods = clsCostOfGoods.Methods;
            // The same state array is given to the menu and saved in its callback, and
            // LoadedAction reads it to apply the saved visibility once the form has loaded.
            bool[] state = LoadCostMethodChoice();
            list.AddCheckMenu("قیمت خرید", methods.Select(m => clsCostOfGoods.MethodName(m)).ToList(), state,
                (index, on) =>
                {
                    list.SetColumnVisible(CostColumnName(methods[index]), on);
                    SaveCostMethodChoice(state);
                });
            list.LoadedAction = () =>
            {
                for (int i = 0; i < methods.Length; i++)
                    list.SetColumnVisible(CostColumnName(methods[i]), state[i]);
            };
        }

        // ---- فیلدهای سفارشی اشخاص طرف فاکتور ردیف ----

        /// <summary>
        /// مقدار فیلدهای سفارشی اشخاصِ فاکتورهای این گزارش، یک بار برای کل لیست، نه یک پرسش برای هر ردیف.
        /// </summary>
        static void AddCustomerFieldColumns(frmReportList<Products> list, List<Products> items)
        {
            // Any failure reading the active fields is logged and no extra columns are added. With
            // no active fields there is nothing to add either.
            List<ProductCustomField> fields;
            try
            {
                fields = clsCustomerCustomization.ActiveFields();
            }
            catch (Exception exc)
            {
                clsErrorLog.Write(exc, "فیلدهای سفارشی اشخاص در کاردکس کالا");
                return;
            }
            if (fields.Count == 0)
                return;
            // customerValues caches field values per customer. customerOfInvoice maps invoice to
            // customer and is filled on the first cell read, for all invoices in the list at once.
            Dictionary<long, Dictionary<int, string>> customerValues = new Dictionary<long, Dictionary<int, string>>();
            Dictionary<long, long> customerOfInvoice = null;
            Func<Products, Dictionary<int, string>> valuesOf = row =>
            {
                try
                {
                    if (customerOfInvoice == null)
                    {
                        customerOfInvoice = new Dictionary<long, long>();
                        BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                        List<long> ids = items.Where(r => r.InvoiceID != 0).Select(r => r.InvoiceID).Distinct().ToList();
                        // Ids are queried in chunks of at most 1000 to keep each IN list small.
                        // For example, 2500 ids run three queries of 1000, 1000 and 500.
                        for (int offset = 0; offset < ids.Count; offset += 1000)
                        {
                            List<long> chunk = ids.Skip(offset).Take(1000).ToList();
                            foreach (var x in db.TblInvoices.Where(x => chunk.Contains(x.InvoiceID)).Select(x => new { x.InvoiceID, x.CustomerID }))
                                customerOfInvoice[x.InvoiceID] = x.CustomerID;
                        }
                    }
                    long customerId;
                    // Opening rows and invoices not found return null, and their cells stay empty.
                    if (!customerOfInvoice.TryGetValue(row.InvoiceID, out customerId))
                        return null;
                    Dictionary<int, string> values;
                    if (!customerValues.TryGetValue(customerId, out values))
                        customerValues[customerId] = values = clsCustomerCustomization.Values(customerId);
                    return values;
                }
                catch (Exception exc)
                {
                    clsErrorLog.Write(exc, "فیلدهای سفارشی اشخاص در کاردکس کالا");
                    return null;
                }
            };
            // One column per active field, keyed by the field id and captioned with a person
            // prefix. Each cell looks up the row's customer values by field id and formats the raw
            // text through clsProductCustomization.Display.
            foreach (ProductCustomField current in fields)
                list.AddExtraColumn("شخص: " + current.Caption, current.FieldID.ToString(),
                    row =>
                    {
                        Dictionary<int, string> values = valuesOf(row);
                        string text;
                        return values != null && values.TryGetValue(current.FieldID, out text)
                            ? clsDigits.Convert(clsProductCustomization.Display(current, text)) : "";
                    }, 110);
        }
    }
}
