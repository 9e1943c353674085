/*
 * Builds ad-hoc tabular reports over products, invoice lines, persons or accounts. The source
 * combo decides which columns the sidebar list offers: StandardColumns plus any custom fields.
 * RunReport loads a DataTable through Query and binds it to the Telerik grid, and
 * ApplyColumnLayout then copies the list's order and check marks onto the grid columns and
 * rebuilds the totals. Grouping, sorting and filtering are left to the grid, and CurrentView
 * copies what the grid shows for CSV export and Stimulsoft printing. Report definitions are saved
 * and reopened as key=value text. The shared _filling flag mutes the list and combo handlers while
 * the code refills those controls itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;

namespace BellaVan
{
    // Ad-hoc report builder: choose a source, its columns and (for invoices) the
    // date range and invoice types. Grouping, sorting and filtering happen in the
    // grid. Definitions are saved as key=value text; printing uses the current
    // grid view with a saved .mrt layout or a generated table layout.
    [MarkableReport]
    public class frmCustomReport : Form
    {
        /// <summary>
        /// Keys written to the definition's source= line; their order in SourceKeys must match the
        /// combo indexes 0 to 3, because OpenSaved maps a key back to an index with Array.IndexOf.
        /// </summary>
        private const string SourceProducts = "products";
        private const string SourceInvoices = "invoices";
        private const string SourcePersons = "persons";
        private const string SourceAccounts = "accounts";

        /// <summary>
        /// Last table loaded by RunReport, or null before the first run and after SourceChanged;
        /// export, print, status and ApplyColumnLayout all check it before touching the grid.
        /// </summary>
        private DataTable _table;
        /// <summary>
        /// Every column offered for the current source, standard ones first and then custom fields;
        /// lstColumns holds these same objects, but in the user's order.
        /// </summary>
        private List<ReportColumn> _columns = new List<ReportColumn>();
        /// <summary>
        /// Name of the saved report that is open, or empty for a new one; it feeds the CSV and .mrt
        /// file names and the print title, and it lets FillSaved reselect the entry.
        /// </summary>
        private string _reportName = "";
        /// <summary>
        /// Set while code refills lstColumns or cmbSaved, so that the ItemCheck and
        /// SelectedIndexChanged handlers do not relayout the grid or reopen a report halfway
        /// through the fill.
        /// </summary>
        private bool _filling;

        private readonly ComboBox cmbSource = new ComboBox();
        private readonly TextBox txtFrom = new TextBox();
        private readonly TextBox txtTo = new TextBox();
        private readonly CheckedListBox lstTypes = new CheckedListBox();
        private readonly CheckedListBox lstColumns = new CheckedListBox();
        private readonly ComboBox cmbSaved = new ComboBox();
        private readonly RadGridView grid = new RadGridView();
        private readonly Label lblStatus = UiKit.Label("", muted: true);
        private readonly Panel pnlInvoiceFilters = new Panel();

        /// <summary>
        /// Builds the three docked areas and defers the choice of source until Load, when the
        /// controls exist and the event handlers are attached.
        /// </summary>
        public frmCustomReport()
        {
            UiKit.Form(this, "گزارش‌ساز کالا، فروش، اشخاص و حساب‌ها", new Size(1180, 720));
            WindowState = FormWindowState.Maximized;
            MinimizeBox = true;
            ShowInTaskbar = true;

            // The Fill panel is added first, so it is docked last and takes only the space the
            // right sidebar and the top toolbar leave.
            Controls.Add(BuildGrid());
            Controls.Add(BuildSidebar());
            Controls.Add(BuildToolbar());

            // Setting index 1 fires SourceChanged, so the window opens on invoice lines with their
            // default columns; FillSaved then lists the saved reports with the "new report" entry
            // selected.
            Load += delegate
            {
                cmbSource.SelectedIndex = 1;
                FillSaved();
            };
        }

        // ---------------- Layout ----------------

        private Control BuildToolbar()
        {
            Panel bar = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Color.White, Padding = new Padding(12, 0, 12, 0) };
            // Draws a one-pixel bottom border in the shared UiKit border colour.
            bar.Paint += delegate(object s, PaintEventArgs e)
            {
                e.Graphics.DrawLine(new Pen(UiKit.Border), 0, bar.Height - 1, bar.Width, bar.Height - 1);
            };

            Label title = UiKit.Label("گزارش‌ساز", bold: true);
            title.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            // The title is placed 140 pixels from the bar's starting width and anchored right, so
            // it keeps that distance from the right edge once the bar is docked and resized.
            title.Location = new Point(bar.Width - 140, 16);
            title.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            Label lblSaved = UiKit.Label("گزارش ذخیره‌شده :");
            lblSaved.RightToLeft = RightToLeft.Yes;

            cmbSaved.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSaved.Width = 220;
            // Items are KeyValuePair<int, string> with Key the saved report id (0 for the "new
            // report" entry) and Value its name, which is the part shown.
            cmbSaved.DisplayMember = "Value";
            // Changes made by FillSaved are ignored; only a user's selection loads a definition.
            cmbSaved.SelectedIndexChanged += delegate
            {
                if (!_filling) OpenSaved();
            };

            Button bSave = UiKit.Button("ذخیره گزارش", false);
            Button bDelete = UiKit.Button("حذف", false, true);
            Button bExcel = UiKit.Button("خروجی Excel", false);
            Button bPrint = UiKit.Button("چاپ", true);
            Button bDesign = UiKit.Button("طراحی چاپ...", false);

            bSave.Click += delegate { SaveReport(); };
            bDelete.Click += delegate { DeleteReport(); };
            bExcel.Click += delegate { ExportCsv(); };
            bPrint.Click += delegate { PrintReport(false); };
            bDesign.Click += delegate { PrintReport(true); };

            FlowLayoutPanel flow = new FlowLayoutPanel
            {
                Dock = DockStyle.Left,
                AutoSize = true,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Padding = new Padding(0, 12, 0, 0),
                RightToLeft = RightToLeft.No
            };
            // The flow runs left to right, so Print sits at the far left and the caption label
            // comes last; an empty 16-pixel label separates the print and export buttons from the
            // save controls.
            foreach (Control c in new Control[] { bPrint, bDesign, bExcel, new Label { Width = 16 }, bDelete, bSave, cmbSaved, lblSaved })
            {
                // Labels get an 8-pixel top margin so their text lines up with the buttons and the
                // combo.
                c.Margin = new Padding(0, c is Label ? 8 : 0, 8, 0);
                flow.Controls.Add(c);
            }

            bar.Controls.Add(flow);
            bar.Controls.Add(title);
            return bar;
        }

        private Control BuildSidebar()
        {
            // The right-hand panel holds the source picker, the invoice filters and the column
            // list; its lower controls are placed by the Layout handler further down.
            Panel side = new Panel { Dock = DockStyle.Right, Width = 290, BackColor = Color.White, Padding = new Padding(12) };
            side.Paint += delegate(object s, PaintEventArgs e)
            {
                e.Graphics.DrawLine(new Pen(UiKit.Border), 0, 0, 0, side.Height);
            };

            // Running top position for the fixed upper controls; each step adds the control's
            // height plus a gap.
            int y = 12;
            Label lbl1 = UiKit.Label("منبع اطلاعات", bold: true);
            lbl1.Location = new Point(12, y); y += 26;

            cmbSource.DropDownStyle = ComboBoxStyle.DropDownList;
            // Item order matters: 0 products, 1 invoice lines, 2 persons, 3 accounts, matching
            // SourceKeys and the index checks in IsInvoiceSource, IsCustomerSource,
            // StandardColumns and DesignFile.
            cmbSource.Items.AddRange(new object[]
            {
                "لیست کالاها", "ردیف‌های فاکتور (فروش، خرید، برگشتی...)",
                "لیست اشخاص (با همه فیلدهای سفارشی)", "حساب‌ها (کدینگ حسابداری، بانک، صندوق...)"
            });
            cmbSource.Bounds = new Rectangle(12, y, 262, 24);
            cmbSource.SelectedIndexChanged += delegate { SourceChanged(); };
            y += 36;

            // Invoice-only filters; the coordinates of the controls inside are relative to this
            // panel, which SourceChanged hides for the other sources.
            pnlInvoiceFilters.Bounds = new Rectangle(0, y, side.Width, 196);
            Label lDate = UiKit.Label("از تاریخ :");
            lDate.Location = new Point(12, 4);
            txtFrom.Bounds = new Rectangle(76, 0, 80, 24);
            Label lTo = UiKit.Label("تا :");
            lTo.Location = new Point(166, 4);
            txtTo.Bounds = new Rectangle(194, 0, 80, 24);
            foreach (TextBox t in new[] { txtFrom, txtTo })
            {
                // A maximum of 10 characters fits a date such as 1403/01/01, the shape that the
                // message in LoadInvoiceRows asks for and that TryPersianDate splits on '/'.
                t.RightToLeft = RightToLeft.No; t.MaxLength = 10; t.TextAlign = HorizontalAlignment.Center;
            }
            clsDateInput.Attach(txtFrom, DateRole.ReportStart);
            clsDateInput.Attach(txtTo, DateRole.ReportEnd);
            clsDateInput.SetReportRange(txtFrom, txtTo);

            Label lTypes = UiKit.Label("نوع فاکتور :");
            lTypes.Location = new Point(12, 36);
            lstTypes.Bounds = new Rectangle(12, 58, 262, 130);
            lstTypes.CheckOnClick = true;
            lstTypes.IntegralHeight = false;
            lstTypes.DisplayMember = "Value";
            // Each entry is the KeyValuePair itself, so CheckedItems yields the byte codes
            // directly; the first two entries (codes 2 and 4) start checked, matched by their
            // captions.
            foreach (KeyValuePair<byte, string> t in InvoiceTypes)
                lstTypes.Items.Add(t, t.Value == "فروش" || t.Value == "برگشت از فروش");
            pnlInvoiceFilters.Controls.AddRange(new Control[] { lDate, txtFrom, lTo, txtTo, lTypes, lstTypes });

            Button run = UiKit.Button("نمایش گزارش", true);
            run.Click += delegate { RunReport(); };

            Label lblCols = UiKit.Label("ستون‌ها (تیک = نمایش، ترتیب با دکمه‌ها)", bold: true);
            lstColumns.CheckOnClick = true;
            lstColumns.IntegralHeight = false;
            // ItemCheck fires before the new check state is stored, so ApplyColumnLayout is posted
            // with BeginInvoke and reads the list after the change has taken effect.
            lstColumns.ItemCheck += delegate
            {
                if (!_filling) BeginInvoke(new Action(ApplyColumnLayout));
            };

            Button bUp = UiKit.Button("▲", false);
            Button bDown = UiKit.Button("▼", false);
            bUp.Width = bDown.Width = 60;
            bUp.Click += delegate { MoveColumn(-1); };
            bDown.Click += delegate { MoveColumn(1); };

            Label lblHint = UiKit.Label("برای گروه‌بندی، عنوان ستون را به نوار بالای جدول بکشید؛\nبرای فیلتر، در سطر اول زیر عنوان‌ها بنویسید.", muted: true);

            side.Controls.AddRange(new Control[]
            {
                lbl1, cmbSource, pnlInvoiceFilters, run, lblCols, lstColumns, bUp, bDown, lblHint
            });

            // Places the lower controls on every sidebar layout pass: they follow the invoice
            // panel when it is visible and move up into its slot when it is hidden.
            side.Layout += delegate
            {
                int top = pnlInvoiceFilters.Visible ? pnlInvoiceFilters.Bottom + 4 : pnlInvoiceFilters.Top;
                run.Bounds = new Rectangle(12, top, 262, 34);
                lblCols.Location = new Point(12, run.Bottom + 14);
                int top2 = lblCols.Bottom + 6;
                // The 96 pixels held back at the bottom leave room for the arrow buttons and the
                // hint. For example, with a client height of 700 and top2 of 300, the list gets
                // max(80, 604 - 300) = 304 pixels; it never drops below 80.
                int avail = side.ClientSize.Height - 96;
                lstColumns.Bounds = new Rectangle(12, top2, 262, Math.Max(80, avail - top2));
                bUp.Location = new Point(12, lstColumns.Bottom + 6);
                bDown.Location = new Point(bUp.Right + 6, lstColumns.Bottom + 6);
                lblHint.Location = new Point(12, bUp.Bottom + 8);
            };
            return side;
        }

        private Control BuildGrid()
        {
            // The grid is read-only and fills the space left over, with the status label docked
            // under it.
            Panel host = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12), BackColor = UiKit.Page };
            grid.Dock = DockStyle.Fill;
            grid.RightToLeft = RightToLeft.Yes;
            grid.ReadOnly = true;
            grid.AllowAddNewRow = false;
            grid.AllowDeleteRow = false;
            grid.AllowEditRow = false;
            grid.ShowGroupPanel = true;
            grid.EnableGrouping = true;
            grid.EnableFiltering = true;
            grid.EnableSorting = true;
            grid.MasterTemplate.ShowFilteringRow = true;
            grid.MasterTemplate.AutoGenerateColumns = true;
            grid.MasterTemplate.AutoExpandGroups = true;
            grid.Font = new Font("Tahoma", 9F);
            // Filtering and grouping change the number of visible rows, so the status count is
            // refreshed.
            grid.FilterChanged += delegate { UpdateStatus(); };
            grid.GroupByChanged += delegate { UpdateStatus(); };

            lblStatus.Dock = DockStyle.Bottom;
            lblStatus.AutoSize = false;
            lblStatus.Height = 26;
            lblStatus.TextAlign = ContentAlignment.MiddleRight;

            host.Controls.Add(grid);
            host.Controls.Add(lblStatus);
            return host;
        }

        // ---------------- Source / columns ----------------

        private bool IsInvoiceSource { get { return cmbSource.SelectedIndex == 1; } }
        /// <summary>
        /// Persons (2) and accounts (3) share LoadCustomers, the customer custom fields and the
        /// PersonID key column.
        /// </summary>
        private bool IsCustomerSource { get { return cmbSource.SelectedIndex >= 2; } }
        private static readonly string[] SourceKeys = { SourceProducts, SourceInvoices, SourcePersons, SourceAccounts };
        /// <summary>
        /// Indexed by the CustomerType value 0 to 2; any other value is shown as empty.
        /// </summary>
        private static readonly string[] CustomerKindNames = { "حقیقی", "حقوقی", "حقوقی دولتی" };
        /// <summary>
        /// Byte codes as stored in the invoice type column, paired with their captions; the array
        /// order sets the order of lstTypes. LoadInvoiceRows uses it both for the SQL IN list and
        /// to name each row's type.
        /// </summary>
        private static readonly KeyValuePair<byte, string>[] InvoiceTypes =
        {
            new KeyValuePair<byte, string>(2, "فروش"),
            new KeyValuePair<byte, string>(4, "برگشت از فروش"),
            new KeyValuePair<byte, string>(1, "خرید"),
            new KeyValuePair<byte, string>(3, "برگشت از خرید"),
            new KeyValuePair<byte, string>(10, "فروش امانی"),
            new KeyValuePair<byte, string>(7, "خرید امانی")
        };
        /// <summary>
        /// Maps CustomerTypeCode to a caption for the accounts source; codes not listed are shown
        /// as their number.
        /// </summary>
        private static readonly Dictionary<byte, string> AccountKindNames = new Dictionary<byte, string>
        {
            { 1, "شخص" }, { 2, "حساب" }, { 3, "بانک" }, { 4, "اسناد دریافتنی" },
            { 5, "اسناد پرداختنی" }, { 6, "اسناد در جریان وصول" }, { 7, "ویزیتور" }, { 8, "صندوق" }
        };
        private string SourceKey
        {
            // The index is clamped, so -1 (nothing selected) reads as products and never runs past
            // the array.
            get { return SourceKeys[Math.Max(0, Math.Min(cmbSource.SelectedIndex, SourceKeys.Length - 1))]; }
        }
        /// <summary>
        /// Hidden key used to match custom field values to rows: PersonID for persons and accounts,
        /// ProductID for products and invoice lines.
        /// </summary>
        private string IdColumn { get { return IsCustomerSource ? "PersonID" : "ProductID"; } }

        /// <summary>
        /// Also runs when OpenSaved changes the source, before it replaces the column list with the
        /// saved order.
        /// </summary>
        private void SourceChanged()
        {
            pnlInvoiceFilters.Visible = IsInvoiceSource;
            // Re-runs the sidebar's Layout handler so the run button and the column list move to
            // where the invoice panel now ends or starts.
            pnlInvoiceFilters.Parent.PerformLayout();
            // The old table and grid are dropped together with the old list, so nothing from the
            // previous source can be laid out, exported or printed against the new columns.
            BuildColumnList(null);
            grid.DataSource = null;
            _table = null;
            UpdateStatus();
        }

        // One entry of the sidebar's column list. Field is set for a column that
        // comes from a custom field.
        private sealed class ReportColumn
        {
            /// <summary>
            /// Column name in the loaded DataTable and in the grid; custom fields use "Field"
            /// followed by their FieldID.
            /// </summary>
            public string Key;
            public string Caption;
            public Type DataType;
            public ProductCustomField Field;
            /// <summary>
            /// Check state used when the list is built without a saved order.
            /// </summary>
            public bool DefaultVisible;
            /// <summary>
            /// CheckedListBox shows each item's ToString, so the list displays the caption.
            /// </summary>
            public override string ToString() { return Caption; }
        }

        private static ReportColumn Col(string key, string caption, Type type, bool visible)
        {
            return new ReportColumn { Key = key, Caption = caption, DataType = type, DefaultVisible = visible };
        }

        /// <summary>
        /// The list depends on the current combo index. For invoice lines and products the keys
        /// must match the SQL aliases, or ApplyColumnLayout skips the column; for persons and
        /// accounts, LoadCustomers builds its result table straight from these keys and types.
        /// </summary>
        private List<ReportColumn> StandardColumns()
        {
            List<ReportColumn> list = new List<ReportColumn>();
            if (IsInvoiceSource)
            {
                list.Add(Col("InvoiceDate", "تاریخ", typeof(string), true));
                list.Add(Col("InvoiceMonth", "ماه", typeof(string), false));
                list.Add(Col("InvoiceTypeName", "نوع فاکتور", typeof(string), true));
                list.Add(Col("DocumentNumber", "شماره فاکتور", typeof(long), true));
                list.Add(Col("CustomerCod", "کد شخص", typeof(long), false));
                list.Add(Col("CustomerName", "نام شخص", typeof(string), true));
                list.Add(Col("ProductCod", "کد کالا", typeof(long), true));
                list.Add(Col("ProductName", "نام کالا", typeof(string), true));
                list.Add(Col("ProductSerial", "کد فنی", typeof(string), false));
                list.Add(Col("GroupName", "گروه کالا", typeof(string), false));
                list.Add(Col("RepositoryName", "انبار", typeof(string), false));
                list.Add(Col("SalesManName", "کارشناس فروش", typeof(string), false));
                list.Add(Col("Quantity", "تعداد", typeof(decimal), true));
                list.Add(Col("UnitPrice", "فی", typeof(decimal), true));
                list.Add(Col("TotalAmount", "مبلغ کل", typeof(decimal), true));
                list.Add(Col("DiscountAmount", "تخفیف", typeof(decimal), false));
                list.Add(Col("NetAmount", "مبلغ بعد از تخفیف", typeof(decimal), true));
                list.Add(Col("TaxAmount", "مالیات و عوارض", typeof(decimal), false));
                list.Add(Col("RowDescription", "توضیحات ردیف", typeof(string), false));
            }
            else if (IsCustomerSource)
            {
                // Index 3 is accounts: it relabels code, name and parent, and adds the kind and
                // owner columns that persons do not have.
                bool accounts = cmbSource.SelectedIndex == 3;
                list.Add(Col("CustomerCod", accounts ? "کد حساب" : "کد شخص", typeof(long), true));
                list.Add(Col("CustomerName", accounts ? "نام حساب" : "نام شخص", typeof(string), true));
                if (accounts)
                {
                    list.Add(Col("KindName", "نوع (شخص، حساب، بانک، صندوق...)", typeof(string), true));
                    list.Add(Col("OwnerName", "شخص مالک (زیرحساب شخص)", typeof(string), false));
                }
                list.Add(Col("CustomerAliasName", "نام مستعار", typeof(string), false));
                list.Add(Col("ParentName", accounts ? "حساب بالاتر" : "گروه", typeof(string), false));
                list.Add(Col("IdentityName", "هویت", typeof(string), false));
                list.Add(Col("AccTypeName", "نوع حساب", typeof(string), false));
                list.Add(Col("PersonKind", "نوع شخص (حقیقی / حقوقی)", typeof(string), false));
                list.Add(Col("LevelName", "سطح شخص", typeof(string), false));
                list.Add(Col("TurnName", "شیفت کاری", typeof(string), false));
                list.Add(Col("StoreName", "فروشگاه", typeof(string), false));
                list.Add(Col("Locations", "موقعیت‌ها", typeof(string), false));
                list.Add(Col("CustomerNationalCod", "کد ملی / شناسه ملی", typeof(string), false));
                list.Add(Col("IDNumber", "شماره شناسنامه", typeof(string), false));
                list.Add(Col("EconomicCode", "کد اقتصادی", typeof(string), false));
                list.Add(Col("CustomerMob", "شماره همراه", typeof(string), true));
                list.Add(Col("CustomerTel", "تلفن", typeof(string), true));
                list.Add(Col("Email", "ایمیل", typeof(string), false));
                list.Add(Col("WebSite", "وب‌سایت", typeof(string), false));
                list.Add(Col("CustomerAddress", "آدرس", typeof(string), false));
                list.Add(Col("CustomerPostalCod", "کد پستی", typeof(string), false));
                list.Add(Col("AccountNumber", "شماره کارت یا حساب بانکی", typeof(string), false));
                list.Add(Col("BirthDay", "تاریخ تولد", typeof(string), false));
                list.Add(Col("DateOfMarried", "تاریخ ازدواج", typeof(string), false));
                list.Add(Col("Date3", "تاریخ دلخواه ۱", typeof(string), false));
                list.Add(Col("Date4", "تاریخ دلخواه ۲", typeof(string), false));
                list.Add(Col("Favorites", "علاقه‌مندی‌ها", typeof(string), false));
                list.Add(Col("Description", "توضیحات", typeof(string), false));
                list.Add(Col("CreditWithCheck", "اعتبار کل با سند", typeof(decimal), false));
                list.Add(Col("CreditWithoutCheck", "اعتبار بدون سند", typeof(decimal), false));
                list.Add(Col("Balance", "مانده حساب", typeof(decimal), true));
                list.Add(Col("BalanceKind", "وضعیت مانده", typeof(string), true));
                list.Add(Col("Debtor", "مانده بدهکار", typeof(decimal), false));
                list.Add(Col("Creditor", "مانده بستانکار", typeof(decimal), false));
                list.Add(Col("LastInvoiceDate", "آخرین فاکتور", typeof(string), false));
                list.Add(Col("LastPayDate", "آخرین دریافت / پرداخت", typeof(string), false));
                list.Add(Col("IsActive", "فعال", typeof(string), false));
                list.Add(Col("IsEmployee", "کارمند", typeof(string), false));
                list.Add(Col("PersonalCode", "کد پرسنلی", typeof(string), false));
                list.Add(Col("InsuranceCode", "شماره بیمه", typeof(string), false));
                list.Add(Col("WorkStart", "تاریخ شروع کار", typeof(string), false));
                list.Add(Col("WorkEnd", "تاریخ پایان کار", typeof(string), false));
                list.Add(Col("WorkType", "نوع کار", typeof(string), false));
            }
            else
            {
                list.Add(Col("ProductCod", "کد کالا", typeof(long), true));
                list.Add(Col("ProductName", "نام کالا", typeof(string), true));
                list.Add(Col("ProductSerial", "کد فنی", typeof(string), true));
                list.Add(Col("ProductBarcod", "بارکد", typeof(string), false));
                list.Add(Col("GroupName", "گروه کالا", typeof(string), true));
                list.Add(Col("FactoryName", "کارخانه / برند", typeof(string), false));
                list.Add(Col("UnitName", "واحد", typeof(string), false));
                list.Add(Col("SingleUnitPrice", "فی فروش", typeof(decimal), true));
                list.Add(Col("CooperationUnitPrice", "قیمت همکار", typeof(decimal), false));
                list.Add(Col("MajorUnitPrice", "قیمت عمده", typeof(decimal), false));
                list.Add(Col("AgencyUnitPrice", "قیمت نمایندگی", typeof(decimal), false));
                list.Add(Col("PointOfOrder", "نقطه سفارش", typeof(decimal), false));
            }
            return list;
        }

        // Standard columns plus the custom fields, then the saved order
        // (if any) applied to the sidebar list.
        private void BuildColumnList(List<string> order)
        {
            // Rebuilds the columns from scratch each time, so custom fields added since the last
            // call appear.
            _columns = StandardColumns();
            // Customer sources take every active customer field; products and invoice lines take
            // only the product fields flagged ShowInReportBuilder.
            IEnumerable<ProductCustomField> custom = IsCustomerSource
                ? CustomerFieldsSafe()
                : clsProductCustomization.ActiveFieldsSafe().Where(f => f.ShowInReportBuilder);
            foreach (ProductCustomField f in custom)
            {
                // A blank caption becomes a prefix plus the FieldID. A caption that equals one
                // already in the list (standard or an earlier custom field) gets a suffix, so that
                // list entries and printed headers stay distinct.
                string caption = string.IsNullOrWhiteSpace(f.Caption) ? ("فیلد " + f.FieldID) : f.Caption.Trim();
                if (_columns.Any(c => c.Caption == caption)) caption += " (سفارشی)";
                _columns.Add(new ReportColumn
                {
                    Key = "Field" + f.FieldID,
                    Caption = caption,
                    DataType = f.IsNumeric ? typeof(decimal) : typeof(string),
                    Field = f,
                    DefaultVisible = true
                });
            }

            // Guards the ItemCheck handler while the list is cleared and refilled.
            _filling = true;
            lstColumns.Items.Clear();
            if (order != null)
            {
                // With a saved order, the saved keys come first, checked and in saved order, and
                // keys that no longer exist are dropped; every other column follows unchecked. For
                // example, an order of [ProductName, Quantity] puts those two on top, checked.
                foreach (string key in order)
                {
                    ReportColumn c = _columns.FirstOrDefault(x => x.Key == key);
                    if (c != null) lstColumns.Items.Add(c, true);
                }
                foreach (ReportColumn c in _columns.Where(x => !order.Contains(x.Key)))
                    lstColumns.Items.Add(c, false);
            }
            else
            {
                foreach (ReportColumn c in _columns) lstColumns.Items.Add(c, c.DefaultVisible);
            }
            _filling = false;
        }

        /// <summary>
        /// Invalidates the cache before reading, so each rebuild sees current field definitions; on
        /// failure it logs the error and returns no fields, and the report still works with its
        /// standard columns.
        /// </summary>
        private static List<ProductCustomField> CustomerFieldsSafe()
        {
            try
            {
                clsCustomerCustomization.InvalidateCache();
                return clsCustomerCustomization.ActiveFields();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فیلدهای سفارشی اشخاص در گزارش‌ساز");
                return new List<ProductCustomField>();
            }
        }

        /// <summary>
        /// Moves the selected entry one place: -1 up, +1 down.
        /// </summary>
        private void MoveColumn(int direction)
        {
            int i = lstColumns.SelectedIndex;
            int j = i + direction;
            // Does nothing when no entry is selected or when the move would pass the top or bottom
            // of the list.
            if (i < 0 || j < 0 || j >= lstColumns.Items.Count) return;
            _filling = true;
            object item = lstColumns.Items[i];
            // Removing and reinserting the item loses its check state, so the state is read first
            // and put back at the new index.
            bool check = lstColumns.GetItemChecked(i);
            lstColumns.Items.RemoveAt(i);
            lstColumns.Items.Insert(j, item);
            lstColumns.SetItemChecked(j, check);
            lstColumns.SelectedIndex = j;
            _filling = false;
            ApplyColumnLayout();
        }

        /// <summary>
        /// Makes the grid's column order and visibility follow the sidebar list, then rebuilds the
        /// totals row and the status.
        /// </summary>
        private void ApplyColumnLayout()
        {
            // Before the first run there are no grid columns; list changes are applied after the
            // next RunReport.
            if (_table == null) return;
            // Order + visibility of the grid's columns follows the sidebar list.
            int pos = 0;
            // pos counts only entries that have a grid column, so the listed columns take
            // positions 0, 1, 2 and so on with no gaps; any unlisted columns end up after them.
            for (int i = 0; i < lstColumns.Items.Count; i++)
            {
                ReportColumn c = (ReportColumn)lstColumns.Items[i];
                // An entry whose key the loaded table does not have is skipped rather than
                // failing.
                if (!grid.Columns.Contains(c.Key)) continue;
                GridViewDataColumn col = grid.Columns[c.Key];
                col.HeaderText = c.Caption;
                col.IsVisible = lstColumns.GetItemChecked(i);
                if (col.Index != pos) grid.Columns.Move(col.Index, pos);
                pos++;
            }
            // Grid columns that are not in the list (ids and helper columns)
            // stay hidden.
            foreach (GridViewDataColumn col in grid.Columns)
                if (_columns.All(c => c.Key != col.Name)) col.IsVisible = false;
            // Totals depend on which columns are visible, so they are rebuilt after every layout
            // change.
            BuildSummaries();
            UpdateStatus();
        }

        /// <summary>
        /// Builds one bottom summary row: a sum under each visible decimal column that is not a
        /// price, and a row count under the first visible column unless that column already gets a
        /// sum.
        /// </summary>
        private void BuildSummaries()
        {
            grid.MasterTemplate.SummaryRowsBottom.Clear();
            GridViewSummaryRowItem row = new GridViewSummaryRowItem();
            // The first visible column is chosen by grid position, which ApplyColumnLayout has
            // just set from the list order.
            GridViewDataColumn first = grid.Columns.Cast<GridViewDataColumn>().Where(c => c.IsVisible).OrderBy(c => c.Index).FirstOrDefault();
            foreach (GridViewDataColumn col in grid.Columns)
            {
                if (!col.IsVisible) continue;
                ReportColumn rc = _columns.FirstOrDefault(c => c.Key == col.Name);
                if (rc == null) continue;
                // For example, with Quantity, ProductName and NetAmount visible in that order,
                // Quantity and NetAmount get sums and no count is shown, because the first column
                // is decimal.
                if (rc.DataType == typeof(decimal) && !IsPriceColumn(rc.Key))
                    row.Add(new GridViewSummaryItem(col.Name, "{0:#,0.##}", GridAggregateFunction.Sum));
                else if (col == first)
                    row.Add(new GridViewSummaryItem(col.Name, "تعداد: {0}", GridAggregateFunction.Count));
            }
            // No summary row is added when nothing qualifies.
            if (row.Count > 0) grid.MasterTemplate.SummaryRowsBottom.Add(row);
            grid.MasterTemplate.ShowTotals = true;
        }

        /// <summary>
        /// Columns excluded from sums in both the grid and the printed footer. Balance holds an
        /// absolute value, so summing it would add debit and credit balances together; the Debtor
        /// and Creditor columns are summed instead. The EndsWith test already covers the plain
        /// "UnitPrice" key.
        /// </summary>
        private static bool IsPriceColumn(string key)
        {
            return key == "UnitPrice" || key.EndsWith("UnitPrice", StringComparison.Ordinal)
                || key == "PointOfOrder" || key == "Balance";
        }

        // ---------------- Running ----------------

        private void RunReport()
        {
            // Loads the table for the current source, adds the custom field columns, binds it to
            // the grid and applies the sidebar layout; any failure is logged and reported, and the
            // finally block restores the cursor even after the early return.
            try
            {
                Cursor = Cursors.WaitCursor;
                DataTable data = IsInvoiceSource ? LoadInvoiceRows()
                    : IsCustomerSource ? LoadCustomers(cmbSource.SelectedIndex == 3)
                    : LoadProducts();
                // Null means invoice input failed validation and a message was already shown; the
                // grid and _table keep whatever they held before.
                if (data == null) return;
                // Custom columns are added before binding, so the grid generates them like any
                // other column.
                AddCustomFieldColumns(data);

                // The old binding and its summary items are removed before the new table is bound.
                grid.DataSource = null;
                grid.MasterTemplate.SummaryRowsBottom.Clear();
                _table = data;
                grid.DataSource = data;
                // For example, the format shows 1234567.5 as 1,234,567.5 and 12 as 12.
                foreach (GridViewDataColumn col in grid.Columns)
                {
                    col.Width = 120;
                    if (col.DataType == typeof(decimal)) col.FormatString = "{0:#,0.##}";
                }
                // The key column is hidden before the layout step; ApplyColumnLayout also hides
                // every column that is not in _columns.
                grid.Columns[IdColumn].IsVisible = false;
                ApplyColumnLayout();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "گزارش‌ساز");
                AppMessageBox.Show("تهیه گزارش با خطا روبرو شد:\n" + ex.Message,
                    "گزارش‌ساز", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens a new connection for each call; the adapter opens and closes it during Fill, and
        /// the using blocks dispose of it.
        /// </summary>
        private static DataTable Query(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection cnn = new SqlConnection(clsPublic.strConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, cnn))
            using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
            {
                // Allows up to 120 seconds for a report query.
                cmd.CommandTimeout = 120;
                cmd.Parameters.AddRange(parameters);
                // The table name matches the data source name the printed report uses.
                DataTable table = new DataTable("ReportData");
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// Lists products with a self-join to the parent row for the group name, plus factory and
        /// first unit; rows are filtered to Recycle = 1 and ProductID &gt; 0 and sorted by name.
        /// The aliases match the product keys in StandardColumns, and ProductID is the hidden key.
        /// </summary>
        private DataTable LoadProducts()
        {
            return Query(
                "SELECT p.[ProductID], p.[ProductCod], p.[ProductName], p.[ProductSerial], p.[ProductBarcod], " +
                "g.[ProductName] AS [GroupName], f.[FactoryName], u.[UnitName], " +
                "p.[SingleUnitPrice], p.[CooperationUnitPrice], p.[MajorUnitPrice], p.[AgencyUnitPrice], p.[PointOfOrder] " +
                "FROM [dbo].[TblProduct] p " +
                "LEFT JOIN [dbo].[TblProduct] g ON g.[ProductID] = p.[ParentID] " +
                "LEFT JOIN [dbo].[TblFactory] f ON f.[FactoryID] = p.[FactoryID] " +
                "LEFT JOIN [dbo].[TblUnit] u ON u.[UnitID] = p.[UnitID1] " +
                "WHERE p.[Recycle] = 1 AND p.[ProductID] > 0 " +
                "ORDER BY p.[ProductName]");
        }

        /// <summary>
        /// Returns empty for null or DBNull, and for any date with a year of 1900 or earlier, which
        /// is treated as no date; otherwise it returns the Persian date text. A non-null value must
        /// be a DateTime.
        /// </summary>
        private static string PersianDate(object value)
        {
            if (value == null || value == DBNull.Value) return "";
            DateTime d = (DateTime)value;
            return d.Year <= 1900 ? "" : clsPublic.ConvertEnglishDateToPersianDate(d);
        }

        /// <summary>
        /// Builds the persons or accounts table in one query plus two bulk lookups, copying the
        /// plain columns and deriving captions, Persian dates, yes/no text and balance figures.
        /// </summary>
        private DataTable LoadCustomers(bool accounts)
        {
            byte person = 1;
            // Accounts take every row with Recycle = 0. Persons also require type code 1, no join
            // parent, a code above 100 and no child person row with Recycle = 0, so only leaf
            // entries remain.
            string where = accounts
                ? "WHERE c.[Recycle] = 0 "
                : "WHERE c.[Recycle] = 0 AND c.[CustomerTypeCode] = @person AND c.[CustomerJoinParentID] IS NULL AND c.[CustomerCod] > 100 AND NOT EXISTS " +
                  "(SELECT 1 FROM [dbo].[TblCustomer] ch WHERE ch.[CustomerParentID] = c.[CustomerID] AND ch.[Recycle] = 0 AND ch.[CustomerTypeCode] = @person) ";
            // PersonID is the join parent when there is one, so an account that belongs to a
            // person picks up that person's custom field values. OUTER APPLY takes the employee
            // record with the highest EmployeeID. Empty Email and WebSite fall back to the older
            // columns, and an insurance code of 0 or null becomes empty text.
            DataTable t = Query(
                "SELECT c.[CustomerID], " +
                "CASE WHEN c.[CustomerJoinParentID] IS NOT NULL THEN c.[CustomerJoinParentID] ELSE c.[CustomerID] END AS [PersonID], " +
                "c.[CustomerCod], c.[CustomerName], c.[CustomerAliasName], c.[CustomerTypeCode], c.[CustomerType], " +
                "par.[CustomerName] AS [ParentName], own.[CustomerName] AS [OwnerName], idn.[IdentityName], " +
                "at.[CustomerAccTypeName] AS [AccTypeName], lv.[LevelName], tu.[TurnName], st.[StoreName], " +
                "c.[CustomerNationalCod], c.[IDNumber], c.[Codes] AS [EconomicCode], c.[CustomerMob], c.[CustomerTel], " +
                "ISNULL(NULLIF(c.[Email], N''), c.[CustomerEmail]) AS [Email], ISNULL(NULLIF(c.[WebSite], N''), c.[CustomerWebSiteAddress]) AS [WebSite], " +
                "c.[CustomerAddress], c.[CustomerPostalCod], c.[AccountNumber], " +
                "c.[BirthDay], c.[DateOfMarried], c.[Date3], c.[Date4], " +
                "c.[Favorites], c.[Description], c.[CreditWithCheck], c.[CreditWithoutCheck], c.[Active], " +
                "e.[EmployeeID], e.[PeronalCode] AS [PersonalCode], " +
                "CASE WHEN ISNULL(e.[InsuranceCode], 0) = 0 THEN N'' ELSE CONVERT(NVARCHAR(30), e.[InsuranceCode]) END AS [InsuranceCode], " +
                "e.[DateStart] AS [WorkStart], e.[DateEnd] AS [WorkEnd], w.[TypeOfWorkName] AS [WorkType] " +
                "FROM [dbo].[TblCustomer] c " +
                "LEFT JOIN [dbo].[TblCustomer] par ON par.[CustomerID] = c.[CustomerParentID] AND c.[CustomerParentID] <> 0 " +
                "LEFT JOIN [dbo].[TblCustomer] own ON own.[CustomerID] = c.[CustomerJoinParentID] AND c.[CustomerJoinParentID] IS NOT NULL " +
                "LEFT JOIN [dbo].[tblIdentity] idn ON idn.[IdentityID] = c.[IdentityID] " +
                "LEFT JOIN [dbo].[TblCustomerAccType] at ON at.[CustomerAccTypeID] = c.[CustomerAccType] " +
                "LEFT JOIN [dbo].[TblLevel] lv ON lv.[LevelID] = c.[LevelID] " +
                "LEFT JOIN [dbo].[TblTurn] tu ON tu.[TurnID] = c.[TurnID] " +
                "LEFT JOIN [dbo].[TblStore] st ON st.[StoreID] = c.[StoreID] " +
                "OUTER APPLY (SELECT TOP 1 x.[EmployeeID], x.[PeronalCode], x.[InsuranceCode], x.[DateStart], x.[DateEnd], x.[TypeOfWorkID] " +
                "FROM [dbo].[TblEmploee] x WHERE x.[CustomerID] = c.[CustomerID] ORDER BY x.[EmployeeID] DESC) e " +
                "LEFT JOIN [dbo].[TblEmploeeTypeOfWork] w ON w.[TypeOfWorkID] = e.[TypeOfWorkID] " +
                where +
                "ORDER BY c.[CustomerCod]", new SqlParameter("@person", SqlDbType.TinyInt) { Value = person });

            // Locations and balances are fetched once for the whole list, then
            // folded in as plain per-row values (no per-row queries).
            Dictionary<long, string> locations = LoadLocations();
            // Both lookups log their errors instead of throwing, so a failure shows blank
            // locations or zero balances rather than stopping the report.
            Dictionary<long, CustomerTotalAmountResult> balances = LoadBalances();

            // The schema comes from StandardColumns for the current source plus the PersonID key;
            // the custom field columns are added later by AddCustomFieldColumns.
            DataTable result = new DataTable("ReportData");
            result.Columns.Add("PersonID", typeof(long));
            foreach (ReportColumn c in StandardColumns()) result.Columns.Add(c.Key, c.DataType);
            // These columns are filled from derived values below instead of being copied, even
            // where the query has a column of the same name.
            HashSet<string> computed = new HashSet<string>
            {
                "KindName", "PersonKind", "BirthDay", "DateOfMarried", "Date3", "Date4",
                "WorkStart", "WorkEnd", "IsActive", "IsEmployee", "Locations",
                "Balance", "Debtor", "Creditor", "BalanceKind", "LastInvoiceDate", "LastPayDate"
            };
            foreach (DataRow src in t.Rows)
            {
                DataRow row = result.NewRow();
                // Locations and balances are keyed by CustomerID, not PersonID, so each account
                // row gets its own figures.
                long id = Convert.ToInt64(src["CustomerID"]);
                foreach (DataColumn c in result.Columns)
                {
                    // Copies by matching name; result columns with no query column of that name
                    // stay DBNull unless they are filled below.
                    if (computed.Contains(c.ColumnName) || !t.Columns.Contains(c.ColumnName)) continue;
                    row[c.ColumnName] = src[c.ColumnName];
                }
                if (accounts)
                {
                    // For example, code 3 gets its caption from AccountKindNames, while a code of
                    // 9 is shown as "9".
                    byte typeCode = Convert.ToByte(src["CustomerTypeCode"]);
                    string kind;
                    row["KindName"] = AccountKindNames.TryGetValue(typeCode, out kind) ? kind : typeCode.ToString(CultureInfo.InvariantCulture);
                }
                int k = Convert.ToInt32(src["CustomerType"]);
                row["PersonKind"] = k >= 0 && k < CustomerKindNames.Length ? CustomerKindNames[k] : "";
                foreach (string dateColumn in new[] { "BirthDay", "DateOfMarried", "Date3", "Date4", "WorkStart", "WorkEnd" })
                    row[dateColumn] = PersianDate(src[dateColumn]);
                // A DBNull Active value counts as inactive.
                row["IsActive"] = src["Active"] != DBNull.Value && (bool)src["Active"] ? "بله" : "خیر";
                // An employee flag is set when OUTER APPLY found any employee record for the row.
                row["IsEmployee"] = src["EmployeeID"] == DBNull.Value ? "خیر" : "بله";
                string personLocations;
                row["Locations"] = locations.TryGetValue(id, out personLocations) ? personLocations : "";
                CustomerTotalAmountResult b;
                if (balances.TryGetValue(id, out b))
                {
                    // The sign of the total decides the side. For example, -2500 gives Balance
                    // 2500, Debtor 0 and Creditor 2500, while +800 gives Balance 800, Debtor 800
                    // and Creditor 0; BalanceKind comes from NoeHesab on the signed amount.
                    decimal amount = b.CustomerTotalAmount.GetValueOrDefault();
                    row["Balance"] = Math.Abs(amount);
                    row["Debtor"] = amount > 0 ? amount : 0;
                    row["Creditor"] = amount < 0 ? -amount : 0;
                    row["BalanceKind"] = clsPublic.NoeHesab(amount);
                    row["LastInvoiceDate"] = PersianDate(b.LastInvoiceDate);
                    row["LastPayDate"] = PersianDate(b.LastPayAndReceiptDate);
                }
                else
                {
                    // A customer with no balance row shows zeros, NoeHesab(0) and blank dates.
                    row["Balance"] = row["Debtor"] = row["Creditor"] = 0m;
                    row["BalanceKind"] = clsPublic.NoeHesab(0m);
                    row["LastInvoiceDate"] = row["LastPayDate"] = "";
                }
                result.Rows.Add(row);
            }
            return result;
        }

        /// <summary>
        /// Reads every customer-location link in one query and returns, per CustomerID, the
        /// distinct location names in name order joined with an Arabic comma. For example, the
        /// names A, B, A give "A، B".
        /// </summary>
        private static Dictionary<long, string> LoadLocations()
        {
            Dictionary<long, string> map = new Dictionary<long, string>();
            try
            {
                foreach (var g in Query(
                    "SELECT d.[CustomerID], l.[LocationName] " +
                    "FROM [dbo].[TblLocationDetails] d JOIN [dbo].[TblLocation] l ON l.[LocationID] = d.[LocationID] " +
                    "ORDER BY l.[LocationName]").Rows.Cast<DataRow>()
                    .GroupBy(r => Convert.ToInt64(r["CustomerID"])))
                {
                    // On an error the exception is logged and the method returns whatever the map
                    // held by then, which is nothing if the query itself failed.
                    map[g.Key] = string.Join("، ", g.Select(r => Convert.ToString(r["LocationName"])).Distinct());
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "موقعیت‌های اشخاص در گزارش‌ساز");
            }
            return map;
        }

        /// <summary>
        /// Fetches every customer total in one call and keys it by customerId; if an id appears
        /// twice, the later entry wins. Errors are logged and leave the map empty or partly filled.
        /// </summary>
        private static Dictionary<long, CustomerTotalAmountResult> LoadBalances()
        {
            Dictionary<long, CustomerTotalAmountResult> map = new Dictionary<long, CustomerTotalAmountResult>();
            try
            {
                foreach (CustomerTotalAmountResult b in Core.Db.Read(db => db.CustomerTotalAmount().ToList()))
                    map[b.customerId] = b;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "مانده حساب‌ها در گزارش‌ساز");
            }
            return map;
        }

        /// <summary>
        /// Returns one row per invoice line in the date range for the checked types, or null after
        /// telling the user that input is missing or invalid.
        /// </summary>
        private DataTable LoadInvoiceRows()
        {
            DateTime from;
            DateTime to;
            // Both dates must parse; the message shows the expected format.
            if (!TryPersianDate(txtFrom.Text, out from) || !TryPersianDate(txtTo.Text, out to))
            {
                AppMessageBox.Show("تاریخ را به شکل 1403/01/01 وارد کنید.", "تاریخ",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            // The checked codes come from the fixed InvoiceTypes table, so only those byte values
            // are placed into the SQL IN list.
            List<byte> types = lstTypes.CheckedItems.Cast<KeyValuePair<byte, string>>().Select(t => t.Key).ToList();
            if (types.Count == 0)
            {
                AppMessageBox.Show("حداقل یک نوع فاکتور را انتخاب کنید.", "نوع فاکتور",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            // One row per invoice line.
            string sql =
                "SELECT d.[ProductID], i.[InvoiceDate], i.[InvoiceType], i.[DocumentNumber], " +
                "c.[CustomerCod], ISNULL(NULLIF(i.[CustomerName], N''), c.[CustomerName]) AS [CustomerName], " +
                "p.[ProductCod], p.[ProductName], p.[ProductSerial], g.[ProductName] AS [GroupName], " +
                "r.[RepositoryName], sm.[SalesManName], d.[Quantity], d.[UnitPrice], d.[TotalAmount], " +
                "d.[DiscountAmount], d.[TotalAmount] - d.[DiscountAmount] AS [NetAmount], " +
                "ROUND((d.[TotalAmount] - d.[DiscountAmount]) * (ISNULL(d.[TaxCityPercent], 0) + ISNULL(d.[TaxPercent], 0)) / 100, 2) AS [TaxAmount], " +
                "d.[RowDescription] " +
                "FROM [dbo].[TblInvoiceDetails] d " +
                "JOIN [dbo].[TblInvoice] i ON i.[InvoiceID] = d.[InvoiceID] " +
                "JOIN [dbo].[TblProduct] p ON p.[ProductID] = d.[ProductID] " +
                "LEFT JOIN [dbo].[TblProduct] g ON g.[ProductID] = p.[ParentID] " +
                "LEFT JOIN [dbo].[TblCustomer] c ON c.[CustomerID] = i.[CustomerID] " +
                "LEFT JOIN [dbo].[TblRepository] r ON r.[RepositoryID] = d.[RepositoryID] " +
                "LEFT JOIN [dbo].[TblSalesMan] sm ON sm.[SalesManID] = d.[SalesManID] " +
                "WHERE i.[Recycle] = 1 AND ISNULL(i.[IsPreInvoice], 0) = 0 " +
                "AND i.[InvoiceDate] >= @from AND i.[InvoiceDate] < @to " +
                "AND i.[InvoiceType] IN (" + string.Join(",", types.Select(x => x.ToString(CultureInfo.InvariantCulture))) + ") " +
                "ORDER BY i.[InvoiceDate], i.[DocumentNumber]";
            // The query leaves out pre-invoices and keeps Recycle = 1. It computes NetAmount as
            // total minus discount and TaxAmount as net times (city tax % + tax %) / 100, rounded
            // to 2 places: 1000 with 100 off and 9% + 1% gives 90. @to is the day after the end
            // date and is compared with <, so the whole last day is included: an end of 1403/01/31
            // becomes < 1403/02/01 00:00.
            DataTable source = Query(sql,
                new SqlParameter("@from", SqlDbType.DateTime) { Value = from.Date },
                new SqlParameter("@to", SqlDbType.DateTime) { Value = to.Date.AddDays(1) });

            // Clone copies only the schema; the InvoiceDate type is switched to string while the
            // table is still empty, so it can hold the Persian date text.
            DataTable data = source.Clone();
            data.Columns["InvoiceDate"].DataType = typeof(string);
            data.Columns.Add("InvoiceMonth", typeof(string));
            data.Columns.Add("InvoiceTypeName", typeof(string));
            foreach (DataRow r in source.Rows)
            {
                DataRow row = data.NewRow();
                // Copies every value except InvoiceDate, which is converted below.
                foreach (DataColumn c in source.Columns)
                    if (c.ColumnName != "InvoiceDate") row[c.ColumnName] = r[c];
                string date = r["InvoiceDate"] == DBNull.Value
                    ? "" : clsPublic.ConvertEnglishDateToPersianDate((DateTime)r["InvoiceDate"]);
                row["InvoiceDate"] = date;
                // The month is the first 7 characters of the converted date: "1403/05/12" gives
                // "1403/05". A missing date leaves both columns empty.
                row["InvoiceMonth"] = date.Length >= 7 ? date.Substring(0, 7) : "";
                byte type = r["InvoiceType"] == DBNull.Value ? (byte)0 : Convert.ToByte(r["InvoiceType"]);
                // A code missing from InvoiceTypes is shown as its number, and DBNull becomes 0.
                row["InvoiceTypeName"] = InvoiceTypes.Where(t => t.Key == type).Select(t => t.Value).FirstOrDefault() ?? type.ToString();
                data.Rows.Add(row);
            }
            // The numeric type column is removed once its caption column is filled;
            // StandardColumns lists only the caption.
            data.Columns.Remove("InvoiceType");
            return data;
        }

        /// <summary>
        /// Adds one column per custom field in _columns and fills it from the bulk value map for
        /// the source, which is keyed by row id and then FieldID.
        /// </summary>
        private void AddCustomFieldColumns(DataTable table)
        {
            // Returns early when no custom fields are listed, so no value map is loaded.
            List<ReportColumn> extra = _columns.Where(c => c.Field != null).ToList();
            if (extra.Count == 0) return;
            foreach (ReportColumn c in extra) table.Columns.Add(c.Key, c.DataType);
            var values = IsCustomerSource ? clsCustomerCustomization.AllValues() : clsProductCustomization.AllValues();
            string idColumn = IdColumn;
            foreach (DataRow row in table.Rows)
            {
                // Rows with no id, or with no stored values, keep DBNull in every custom column.
                if (row[idColumn] == DBNull.Value) continue;
                Dictionary<int, string> fieldValues;
                if (!values.TryGetValue(Convert.ToInt64(row[idColumn]), out fieldValues)) continue;
                foreach (ReportColumn c in extra)
                {
                    string raw;
                    // Empty raw values are skipped and stay DBNull.
                    if (!fieldValues.TryGetValue(c.Field.FieldID, out raw) || string.IsNullOrEmpty(raw)) continue;
                    if (c.DataType == typeof(decimal))
                    {
                        decimal number;
                        // Numeric fields store a decimal only when TryNumber parses the text; text
                        // that does not parse leaves the cell empty. Text fields are stored as
                        // Display formats them.
                        if (clsProductCustomization.TryNumber(raw, out number)) row[c.Key] = number;
                    }
                    else
                        row[c.Key] = clsProductCustomization.Display(c.Field, raw);
                }
            }
        }

        /// <summary>
        /// Returns midnight of the Gregorian date for a Persian date string, or false with
        /// DateTime.MinValue.
        /// </summary>
        private static bool TryPersianDate(string text, out DateTime date)
        {
            date = DateTime.MinValue;
            // NormalizeDate returns null for input it rejects; otherwise the result is split on
            // '/' into year, month and day.
            string normalized = clsProductCustomization.NormalizeDate(text);
            if (normalized == null) return false;
            string[] p = normalized.Split('/');
            // PersianCalendar throws ArgumentException for an out-of-range day or month, and that
            // is reported as false.
            try { date = new PersianCalendar().ToDateTime(int.Parse(p[0]), int.Parse(p[1]), int.Parse(p[2]), 0, 0, 0, 0); return true; }
            catch (ArgumentException) { return false; }
        }

        /// <summary>
        /// Shows a prompt before the first run; after that it shows the row count, noting when
        /// filters have hidden rows.
        /// </summary>
        private void UpdateStatus()
        {
            if (_table == null)
            {
                lblStatus.Text = "منبع و ستون‌ها را انتخاب کنید و «نمایش گزارش» را بزنید.";
                return;
            }
            // For example, 500 loaded rows with 120 passing the filter show as "120 ... of 500
            // (filtered)"; with no filter only the total is shown.
            int shown = grid.MasterTemplate.DataView.Count;
            lblStatus.Text = shown == _table.Rows.Count
                ? _table.Rows.Count + " سطر"
                : shown + " سطر از " + _table.Rows.Count + " (فیلتر شده)";
        }

        /// <summary>
        /// Visible grid columns in their display order, as used for export and printing.
        /// </summary>
        private List<GridViewDataColumn> VisibleColumns()
        {
            return grid.Columns.Cast<GridViewDataColumn>().Where(c => c.IsVisible).OrderBy(c => c.Index).ToList();
        }

        // What the user currently sees: visible columns in their order, only the
        // rows that survived the grid's filters, in the grid's view order.
        private DataTable CurrentView()
        {
            // Column types come from the loaded table (string when the table lacks that column),
            // and captions come from the grid headers.
            List<GridViewDataColumn> cols = VisibleColumns();
            DataTable view = new DataTable("ReportData");
            foreach (GridViewDataColumn c in cols)
                view.Columns.Add(new DataColumn(c.Name, _table.Columns.Contains(c.Name) ? _table.Columns[c.Name].DataType : typeof(string)) { Caption = c.HeaderText });
            foreach (GridViewRowInfo row in grid.MasterTemplate.DataView)
            {
                DataRow r = view.NewRow();
                // Values are read from the grid rows, so the filtering and sort order the user
                // applied carry over; null cells become DBNull.
                foreach (GridViewDataColumn c in cols) r[c.Name] = row.Cells[c.Name].Value ?? DBNull.Value;
                view.Rows.Add(r);
            }
            return view;
        }

        /// <summary>
        /// Export and print need a loaded table; without one the user is told to run the report
        /// first.
        /// </summary>
        private bool EnsureData()
        {
            if (_table != null) return true;
            AppMessageBox.Show("ابتدا «نمایش گزارش» را بزنید.", "گزارش‌ساز",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        // ---------------- Export / printing ----------------

        private void ExportCsv()
        {
            // Writes the current grid view as CSV: a caption header, then one line per visible
            // row.
            if (!EnsureData()) return;
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "Excel (CSV)|*.csv" })
            {
                dlg.FileName = (_reportName.Length > 0 ? _reportName : "گزارش") + ".csv";
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                DataTable view = CurrentView();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Join(",", view.Columns.Cast<DataColumn>().Select(c => Csv(c.Caption))));
                // Values are converted with the invariant culture, so decimals use '.' and no
                // thousands separators; for example 1234.5 is written as 1234.5.
                foreach (DataRow row in view.Rows)
                    sb.AppendLine(string.Join(",", view.Columns.Cast<DataColumn>().Select(c => Csv(Convert.ToString(row[c], CultureInfo.InvariantCulture)))));
                try
                {
                    // UTF8Encoding(true) writes a byte order mark, so spreadsheet programs read
                    // the Persian text as UTF-8.
                    File.WriteAllText(dlg.FileName, sb.ToString(), new UTF8Encoding(true));
                }
                catch (Exception ex)
                {
                    AppMessageBox.Show("فایل ذخیره نشد:\n" + ex.Message, "خروجی Excel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (AppMessageBox.Show("فایل ذخیره شد. باز شود؟", "خروجی Excel", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    // Opens the file with its associated program when the user agrees; if none is
                    // registered, nothing is reported.
                    try { System.Diagnostics.Process.Start(dlg.FileName); }
                    catch (Exception) { /* no associated program — the file is saved */ }
                }
            }
        }

        /// <summary>
        /// Quotes a field only when it contains a comma, a quote or a line break, and doubles any
        /// inner quotes: He said "hi", ok becomes "He said ""hi"", ok".
        /// </summary>
        private static string Csv(string value)
        {
            value = value ?? "";
            if (value.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0) return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Each saved report name gets its own layout file; an unsaved report uses a shared default
        /// name for its source.
        /// </summary>
        private string DesignFile()
        {
            string name = _reportName.Length > 0 ? _reportName
                : IsInvoiceSource ? "گزارش فاکتورها"
                : cmbSource.SelectedIndex == 2 ? "گزارش اشخاص"
                : cmbSource.SelectedIndex == 3 ? "گزارش حساب‌ها"
                : "گزارش کالاها";
            // Characters that are invalid in file names become '_', so any report name maps to a
            // usable file name.
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            // The folder sits under the application's startup path and is created when missing.
            string folder = Path.Combine(Application.StartupPath, "Reports", "Custom");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name + ".mrt");
        }

        // The report is filled from the current grid view (filters and column
        // order applied by the user). A saved .mrt is used when present; otherwise
        // a plain table report is built on the fly. In design mode the layout
        // opens in the Stimulsoft designer and can then be saved.
        private void PrintReport(bool design)
        {
            // Prints or designs the current grid view.
            if (!EnsureData()) return;
            try
            {
                DataTable view = CurrentView();
                string file = DesignFile();
                StiReport report = new StiReport();
                // Whether a layout file exists decides between loading it and generating a table
                // layout.
                bool custom = File.Exists(file);
                if (custom) report.Load(file);
                // The view is registered under the data source name the layouts use, and
                // Synchronize updates the report dictionary to its current columns.
                report.RegData("ReportData", view);
                report.Dictionary.Synchronize();
                if (!custom) BuildTableReport(report, view);
                if (design)
                {
                    // After the designer returns, the user can save the layout; once saved, later
                    // prints load that file instead of generating a layout.
                    report.Design();
                    if (AppMessageBox.Show("طرح چاپ برای گزارش «" + Path.GetFileNameWithoutExtension(file) + "» ذخیره شود؟",
                        "طراحی چاپ", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        report.Save(file);
                }
                else
                {
                    report.Show();
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چاپ گزارش‌ساز");
                AppMessageBox.Show("چاپ گزارش با خطا روبرو شد:\n" + ex.Message,
                    "چاپ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Generates a one-page table layout: a title band, a header row of captions, a data row
        /// and a footer with totals, with all columns of equal width and laid out right to left.
        /// </summary>
        private void BuildTableReport(StiReport report, DataTable data)
        {
            StiPage page = report.Pages[0];
            // More than six columns switch the page to landscape.
            page.Orientation = data.Columns.Count > 6 ? StiPageOrientation.Landscape : StiPageOrientation.Portrait;
            double width = page.Width - page.Margins.Left - page.Margins.Right;
            // Row height is 28 hundredths of an inch, converted to the page's units.
            double rowH = page.Unit.ConvertFromHInches(28);
            // Equal column width; for example, 10 columns on a usable width of 27.7 units get 2.77
            // each.
            double colW = data.Columns.Count > 0 ? width / data.Columns.Count : width;

            StiPageHeaderBand title = new StiPageHeaderBand { Name = "Title", Height = rowH * 1.6 };
            page.Components.Add(title);
            StiText heading = new StiText(new RectangleD(0, 0, width, rowH * 1.4))
            {
                Name = "TitleText",
                Text = (_reportName.Length > 0 ? _reportName : Text) + "   (" + clsPublic.ConvertEnglishDateToPersianDate(DateTime.Now) + ")",
                HorAlignment = StiTextHorAlignment.Center,
                VertAlignment = StiVertAlignment.Center,
                Font = new Font("Tahoma", 11F, FontStyle.Bold)
            };
            heading.TextOptions.RightToLeft = true;
            title.Components.Add(heading);

            StiHeaderBand header = new StiHeaderBand { Name = "Header", Height = rowH };
            StiDataBand data1 = new StiDataBand { Name = "DataBand1", DataSourceName = "ReportData", Height = rowH };
            StiFooterBand footer = new StiFooterBand { Name = "Footer", Height = rowH };
            page.Components.Add(header);
            page.Components.Add(data1);
            page.Components.Add(footer);

            for (int i = 0; i < data.Columns.Count; i++)
            {
                DataColumn c = data.Columns[i];
                // The first column is placed at the right edge: i = 0 starts at width - colW, and
                // each later column steps one width further left.
                double x = width - (i + 1) * colW; // RTL: first column at the right
                bool numeric = c.DataType == typeof(decimal) || c.DataType == typeof(long) || c.DataType == typeof(int);
                header.Components.Add(Cell("H" + i, x, colW, rowH, c.Caption, true, Color.FromArgb(241, 245, 249)));
                // Decimal cells use the grid's thousands format; every other type prints its raw
                // value.
                string text = numeric && c.DataType == typeof(decimal) ? "{Format(\"{0:#,0.##}\", ReportData." + c.ColumnName + ")}" : "{ReportData." + c.ColumnName + "}";
                data1.Components.Add(Cell("D" + i, x, colW, rowH, text, false, Color.Transparent));
                // The footer sums decimal columns that are not prices and shows a row count under
                // the first column unless that column is summed; other footer cells stay empty.
                string foot = c.DataType == typeof(decimal) && !IsPriceColumn(c.ColumnName)
                    ? "{Format(\"{0:#,0.##}\", Sum(DataBand1, ReportData." + c.ColumnName + "))}"
                    : i == 0 ? "{Count(DataBand1)} سطر" : "";
                footer.Components.Add(Cell("F" + i, x, colW, rowH, foot, true, Color.FromArgb(248, 250, 252)));
            }
        }

        /// <summary>
        /// Builds one centred, bordered, word-wrapped right-to-left text cell; Transparent means no
        /// background brush is set.
        /// </summary>
        private static StiText Cell(string name, double x, double w, double h, string text, bool bold, Color back)
        {
            StiText t = new StiText(new RectangleD(x, 0, w, h))
            {
                Name = name,
                Text = text,
                HorAlignment = StiTextHorAlignment.Center,
                VertAlignment = StiVertAlignment.Center,
                Font = new Font("Tahoma", 8F, bold ? FontStyle.Bold : FontStyle.Regular),
                Border = new StiBorder(StiBorderSides.All, Color.FromArgb(203, 213, 225), 1, StiPenStyle.Solid),
                WordWrap = true
            };
            t.TextOptions.RightToLeft = true;
            if (back != Color.Transparent) t.Brush = new StiSolidBrush(back);
            return t;
        }

        // ---------------- Saved reports ----------------

        private void FillSaved()
        {
            // Rebuilds the saved-report list with the "new report" entry (key 0) first; if loading
            // the list fails, the error is logged and only that entry remains.
            _filling = true;
            cmbSaved.Items.Clear();
            cmbSaved.Items.Add(new KeyValuePair<int, string>(0, "(گزارش جدید)"));
            try
            {
                foreach (KeyValuePair<int, string> r in clsProductCustomization.Reports()) cmbSaved.Items.Add(r);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "گزارش‌های ذخیره‌شده");
            }
            // Reselects the entry whose name equals _reportName (the last match if names repeat),
            // or the new-report entry; _filling keeps this selection from reopening the report.
            int idx = 0;
            for (int i = 0; i < cmbSaved.Items.Count; i++)
                if (((KeyValuePair<int, string>)cmbSaved.Items[i]).Value == _reportName) idx = i;
            cmbSaved.SelectedIndex = idx;
            _filling = false;
        }

        // Plain "key=value" lines so the definition is readable/editable as text.
        private string BuildDefinition()
        {
            // Writes lines in this order: source, from, to and types (comma-separated codes), then
            // the checked column keys in list order joined with '|'. For example,
            // "columns=ProductName|Quantity".
            List<string> lines = new List<string>();
            lines.Add("source=" + SourceKey);
            lines.Add("from=" + txtFrom.Text.Trim());
            lines.Add("to=" + txtTo.Text.Trim());
            lines.Add("types=" + string.Join(",", lstTypes.CheckedItems.Cast<KeyValuePair<byte, string>>().Select(t => t.Key.ToString(CultureInfo.InvariantCulture))));
            List<string> cols = new List<string>();
            for (int i = 0; i < lstColumns.Items.Count; i++)
                if (lstColumns.GetItemChecked(i)) cols.Add(((ReportColumn)lstColumns.Items[i]).Key);
            lines.Add("columns=" + string.Join("|", cols));
            // One group= line is written for each group name, in grid order.
            foreach (GroupDescriptor gd in grid.GroupDescriptors)
                foreach (SortDescriptor g in gd.GroupNames) lines.Add("group=" + g.PropertyName);
            // Sort lines hold the column name and asc or desc, separated by a tab.
            foreach (SortDescriptor s in grid.SortDescriptors)
                lines.Add("sort=" + s.PropertyName + "\t" + (s.Direction == System.ComponentModel.ListSortDirection.Descending ? "desc" : "asc"));
            // Only simple filters with a column name are saved, as name, operator name and
            // invariant-culture value separated by tabs; composite filters are not written.
            foreach (FilterDescriptor f in grid.FilterDescriptors.Where(f => !(f is CompositeFilterDescriptor) && !string.IsNullOrEmpty(f.PropertyName)))
                lines.Add("filter=" + f.PropertyName + "\t" + f.Operator + "\t" + Convert.ToString(f.Value, CultureInfo.InvariantCulture));
            return string.Join("\n", lines);
        }

        /// <summary>
        /// Asks for a name, offering the current one; an empty answer or a cancel saves nothing.
        /// </summary>
        private void SaveReport()
        {
            string name = UiKit.Prompt(this, "ذخیره گزارش", "نام گزارش :", _reportName);
            if (string.IsNullOrEmpty(name)) return;
            try
            {
                // The name is kept and the list refreshed only after the save succeeds.
                clsProductCustomization.SaveReport(name, BuildDefinition());
                _reportName = name;
                FillSaved();
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("ذخیره گزارش با خطا روبرو شد:\n" + ex.Message, "ذخیره گزارش", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Deletes the selected saved report after confirmation; the new-report entry (key 0) and
        /// an empty selection are ignored.
        /// </summary>
        private void DeleteReport()
        {
            KeyValuePair<int, string> selected = cmbSaved.SelectedItem is KeyValuePair<int, string>
                ? (KeyValuePair<int, string>)cmbSaved.SelectedItem
                : new KeyValuePair<int, string>();
            if (selected.Key == 0) return;
            // Button2 makes No the default answer.
            if (AppMessageBox.Show("گزارش «" + selected.Value + "» حذف شود؟", "حذف گزارش",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            clsProductCustomization.DeleteReport(selected.Key);
            _reportName = "";
            FillSaved();
        }

        /// <summary>
        /// Reapplies a saved definition: source, dates, types and columns, then runs the report and
        /// replays its groups, sorts and filters on the grid.
        /// </summary>
        private void OpenSaved()
        {
            KeyValuePair<int, string> selected = cmbSaved.SelectedItem is KeyValuePair<int, string>
                ? (KeyValuePair<int, string>)cmbSaved.SelectedItem
                : new KeyValuePair<int, string>();
            // Choosing the new-report entry only clears the name and keeps the current setup.
            if (selected.Key == 0)
            {
                _reportName = "";
                return;
            }
            string definition;
            try { definition = clsProductCustomization.ReportDefinition(selected.Key); }
            catch (Exception ex)
            {
                AppMessageBox.Show("خواندن گزارش با خطا روبرو شد:\n" + ex.Message, "گزارش‌ساز", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            _reportName = selected.Value;
            Dictionary<string, string> kv = new Dictionary<string, string>();
            List<string> groups = new List<string>(), sorts = new List<string>(), filters = new List<string>();
            // Lines without '=', or that start with '=', are skipped. The value is everything
            // after the first '=', with a trailing '\r' removed in case the text has Windows line
            // endings. Group, sort and filter lines may repeat and are kept in order; for any
            // other repeated key the last line wins.
            foreach (string line in definition.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                string key = line.Substring(0, eq);
                string value = line.Substring(eq + 1).TrimEnd('\r');
                if (key == "group") groups.Add(value);
                else if (key == "sort") sorts.Add(value);
                else if (key == "filter") filters.Add(value);
                else kv[key] = value;
            }
            string source;
            // A missing or unknown source falls back to invoice lines (index 1).
            int src = kv.TryGetValue("source", out source) ? Array.IndexOf(SourceKeys, source) : 1;
            // When the index changes this fires SourceChanged, which builds a default list;
            // BuildColumnList below replaces it with the saved order.
            cmbSource.SelectedIndex = src < 0 ? 1 : src;
            // An empty from or to value leaves the current box text in place.
            if (kv.TryGetValue("from", out source) && source.Length > 0) txtFrom.Text = source;
            if (kv.TryGetValue("to", out source) && source.Length > 0) txtTo.Text = source;
            if (kv.TryGetValue("types", out source))
            {
                HashSet<string> wanted = new HashSet<string>(source.Split(','));
                for (int i = 0; i < lstTypes.Items.Count; i++)
                    lstTypes.SetItemChecked(i, wanted.Contains(((KeyValuePair<byte, string>)lstTypes.Items[i]).Key.ToString(CultureInfo.InvariantCulture)));
            }
            // Without a columns line the defaults are used; a columns line with no keys gives an
            // empty order, which leaves every column unchecked.
            List<string> savedColumns = kv.TryGetValue("columns", out source)
                ? source.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList() : null;
            BuildColumnList(savedColumns);
            // When the run produces no table (for example, dates that do not parse), the saved
            // groups, sorts and filters are not applied.
            RunReport();
            if (_table == null) return;
            // Old descriptors are cleared, so only the saved ones apply.
            grid.GroupDescriptors.Clear();
            grid.SortDescriptors.Clear();
            grid.FilterDescriptors.Clear();
            try
            {
                // Groups and sorts are replayed only for columns the new table has; groups are
                // always ascending.
                foreach (string g in groups.Where(g => grid.Columns.Contains(g)))
                    grid.GroupDescriptors.Add(g, System.ComponentModel.ListSortDirection.Ascending);
                foreach (string s in sorts)
                {
                    string[] p = s.Split('\t');
                    if (grid.Columns.Contains(p[0]))
                        grid.SortDescriptors.Add(p[0], p.Length > 1 && p[1] == "desc" ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending);
                }
                foreach (string f in filters)
                {
                    string[] p = f.Split('\t');
                    // A filter needs three parts, an existing column and a known FilterOperator
                    // name; any other filter line is skipped.
                    if (p.Length < 3 || !grid.Columns.Contains(p[0]) || !Enum.IsDefined(typeof(FilterOperator), p[1])) continue;
                    FilterOperator op = (FilterOperator)Enum.Parse(typeof(FilterOperator), p[1]);
                    object value = p[2];
                    Type t = _table.Columns.Contains(p[0]) ? _table.Columns[p[0]].DataType : typeof(string);
                    // Values for typed columns are converted with the invariant culture, the same
                    // culture BuildDefinition wrote them in; for example "1500.5" becomes the
                    // decimal 1500.5. A failed conversion is logged below, and the descriptors
                    // added before it stay in place.
                    if (t != typeof(string) && p[2].Length > 0)
                        value = Convert.ChangeType(p[2], t, CultureInfo.InvariantCulture);
                    grid.FilterDescriptors.Add(new FilterDescriptor(p[0], op, value));
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "بازکردن گزارش ذخیره‌شده");
            }
            UpdateStatus();
        }
    }
}
