/*
 * Shows customers from the data context in a dialog, lets the user filter them by typing, and
 * returns the chosen TblCustomer in TblCustomerInstance with DialogResult OK. Rows come from one
 * of three constructors: the full list under the accounting toggle, the direct children of one
 * parent (a nested dialog), or a list the caller supplies. Every path goes through BindRows, which
 * builds the search UI once in EnsureSearchUi; BindTable then fills a DataTable with built-in,
 * balance and custom-field columns, and ApplySearch filters it over the visible columns.
 * Confirming a customer that has children opens another instance of this form on those children,
 * so the selection drills down until a leaf is chosen or the user cancels. The client size is
 * stored under GridKey in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ObvaVo.Windows.Forms;
using System.Linq;
using BellaVan.Forms_Report;

namespace BellaVan
{
    public partial class frmSearchCustomer : frmJaltelin
    {
        /// <summary>
        /// When true, lists use the wider filter (code above 100 or any AccID). Otherwise they need
        /// code above 100 and CustomerTypeCode 1. A checked chkCoding has the same effect.
        /// </summary>
        bool _ShowAcc;
        /// <summary>
        /// InitializeComponent must run before CustomerList, because CustomerList reads chkCoding
        /// and writes lblTitr; the grid is filled before the form is shown.
        /// </summary>
        public frmSearchCustomer(bool ShowAcc)
        {
            InitializeComponent();
            _ShowAcc = ShowAcc;
            CustomerList();
        }

        /// <summary>
        /// Non-null only in the nested dialog opened by btnSaveJaltelin_Click; it switches
        /// CustomerList to child mode.
        /// </summary>
        TblCustomer _parentCustomer;
        private frmSearchCustomer(TblCustomer parent, bool ShowAcc)
        {
            InitializeComponent();
            _ShowAcc = ShowAcc;
            _parentCustomer = parent;
            CustomerList();
        }

        // زیرمجموعه‌های مستقیم یک مشتری (به‌عنوان ریشهٔ درخت ساده)
        List<TblCustomer> ChildCustomers(long lngParentID)
        {
            // Excluding the parent itself matters: btnSaveJaltelin_Click opens a sub-dialog
            // whenever this returns any row, so a customer listed as its own parent would reopen
            // the same dialog on every confirm.
            var qry = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                .Where(c =>
                    c.Recycle == false &&
                    c.CustomerParentID == lngParentID &&
                    c.CustomerJoinParentID == null &&
                    c.CustomerID != lngParentID);
            // Same toggle rule as CustomerList, so child lists and the main list hide the same
            // kinds of customers.
            if (_ShowAcc || chkCoding.Checked)
            {
                qry = qry.Where(c => c.CustomerCod > 100 || c.AccID > 0);
            }
            else
            {
                qry = qry.Where(c => c.CustomerCod > 100 && c.CustomerTypeCode == 1);
            }
            // The access check runs in memory on the already sorted list, so the name order is
            // kept and only permitted accounts remain.
            return qry.OrderBy(c => c.CustomerName).ToList()
                .Where(c => clsAccess.CanUseAccount(c.CustomerID)).ToList();
        }

        /// <summary>
        /// Rebuilds the rows from the database, ignoring any list passed to the list constructor;
        /// chkCoding and the first keystroke in txtSearch both come through here.
        /// </summary>
        void CustomerList()
        {
            if (_parentCustomer != null)
            {
                // ChildCustomers returns entities, so ToRow maps them after they are loaded rather
                // than inside the query.
                var rows = ChildCustomers(_parentCustomer.CustomerID)
                    .Select(ToRow).ToList();
                BindRows(rows);
                lblTitr.Text = "زیرمجموعه «" + _parentCustomer.CustomerName + "»";
                return;
            }
            // Example: a customer with code 50 and AccID 7 appears only under the wider filter;
            // code 150 with type 2 also appears only then.
            var BaseQur = !_ShowAcc && !chkCoding.Checked
                ? clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(c => c.Recycle == false && c.CustomerCod > 100 && c.CustomerTypeCode == 1)
                : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(c => c.Recycle == false && (c.CustomerCod > 100 || c.AccID > 0));
            // ProjectRows builds the row shape inside the query, then CanUseAccount filters the
            // loaded rows.
            var list = ProjectRows(BaseQur.OrderBy(c => c.CustomerName))
                .ToList().Where(c => clsAccess.CanUseAccount(c.CustomerID)).ToList();

            BindRows(list);
            lblTitr.Text = "جستجوی شخص";
        }

        /// <summary>
        /// True while the grid shows a caller-supplied list; the first text change clears it and
        /// replaces the list with the full database list.
        /// </summary>
        bool bolSendCustomerFromOtherPaernt = false;
        /// <summary>
        /// Filters the supplied entities in memory. Without the wider filter it needs only a code
        /// above 100 and does not check CustomerTypeCode, so code 150 with type 2 is listed here
        /// but not in CustomerList.
        /// </summary>
        public frmSearchCustomer(List<TblCustomer> TblCustomerList, bool ShowAcc)
        {
            InitializeComponent();
            _ShowAcc = ShowAcc;
            bool showAcc = ShowAcc || chkCoding.Checked;
            BindRows(TblCustomerList
                .Where(c => !c.Recycle && (showAcc ? (c.CustomerCod > 100 || c.AccID > 0) : c.CustomerCod > 100) && clsAccess.CanUseAccount(c.CustomerID))
                .OrderBy(c => c.CustomerName)
                .Select(ToRow).ToList());
            bolSendCustomerFromOtherPaernt = true;
            lblTitr.Text = "کدام یک از اشخاص ذیل شخص مورد نظر شما است.";
        }

        /// <summary>
        /// In-memory twin of ProjectRows; both must map the same fields, or rows from the two paths
        /// would differ.
        /// </summary>
        static CustSearchRow ToRow(TblCustomer c)
        {
            return new CustSearchRow
            {
                CustomerID = c.CustomerID,
                AccMainCod = c.AccMainCod,
                CustomerCod = c.CustomerCod,
                CustomerName = c.CustomerName,
                CustomerMob = c.CustomerMob,
                CustomerTel = c.CustomerTel,
                CustomerAddress = c.CustomerAddress,
                CustomerNationalCod = c.CustomerNationalCod,
                CustomerPostalCod = c.CustomerPostalCod,
                CustomerAliasName = c.CustomerAliasName,
                Email = c.Email,
                AccountNumber = c.AccountNumber,
                Description = c.Description
            };
        }

        /// <summary>
        /// Same mapping as an expression, so the query provider selects only these columns.
        /// </summary>
        static IQueryable<CustSearchRow> ProjectRows(IQueryable<TblCustomer> query)
        {
            return query.Select(c => new CustSearchRow
            {
                CustomerID = c.CustomerID,
                AccMainCod = c.AccMainCod,
                CustomerCod = c.CustomerCod,
                CustomerName = c.CustomerName,
                CustomerMob = c.CustomerMob,
                CustomerTel = c.CustomerTel,
                CustomerAddress = c.CustomerAddress,
                CustomerNationalCod = c.CustomerNationalCod,
                CustomerPostalCod = c.CustomerPostalCod,
                CustomerAliasName = c.CustomerAliasName,
                Email = c.Email,
                AccountNumber = c.AccountNumber,
                Description = c.Description
            });
        }

        private void frmSearchCustomer_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reload first so that ApplySearch filters the full list rather than the caller's list.
        /// </summary>
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            if (bolSendCustomerFromOtherPaernt)
            {
                bolSendCustomerFromOtherPaernt = false;
                CustomerList();
            }
            ApplySearch();
        }

        /// <summary>
        /// Result for the caller; it is null after Exit and after a cancelled sub-dialog.
        /// </summary>
        public TblCustomer TblCustomerInstance;
        /// <summary>
        /// Reads the hidden clmCustomerID cell and fetches the entity again by that id. With no
        /// current row it acts as Exit. If the id finds no customer, the form still closes with OK
        /// and a null result.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            if (radGridView1.CurrentRow != null && radGridView1.CurrentRow.Cells["clmCustomerID"].Value != null)
            {
                TblCustomerInstance =
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.
                    Where(pid => pid.CustomerID == Convert.ToInt64(radGridView1.CurrentRow.Cells["clmCustomerID"].Value.ToString())).
                    FirstOrDefault();
            }
            else
            {
                btnExitJaltelin_Click(sender, null);
                return;
            }

            // A customer with children is not returned directly; the choice moves to a child
            // dialog for that customer.
            if (TblCustomerInstance != null && ChildCustomers(TblCustomerInstance.CustomerID).Count > 0)
            {
                TblCustomer parent = TblCustomerInstance;
                TblCustomerInstance = null;
                // The sub-form is disposed on leaving the using block; its result is read before
                // that happens.
                using (frmSearchCustomer subForm = new frmSearchCustomer(parent, _ShowAcc))
                {
                    subForm.CascadeOver(this);
                    // If the sub-dialog is cancelled, this form stays open and TblCustomerInstance
                    // stays null, so the user can pick again.
                    if (subForm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK && subForm.TblCustomerInstance != null)
                    {
                        TblCustomerInstance = subForm.TblCustomerInstance;
                        this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                }
                return;
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            // Clearing the result keeps a value from an earlier confirm from reaching the caller.
            TblCustomerInstance = null;
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // A double-click follows the same confirm path, including the drill-down into
            // children.
            btnSaveJaltelin_Click(sender, null);
        }

        private void radGridView1_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Enter and F2 confirm only while the grid has focus; the button caption shows F2.
            if (e.KeyCode == System.Windows.Forms.Keys.F2 || e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                btnSaveJaltelin_Click(sender, null);
            }
        }

        private void chkCoding_CheckedChanged(object sender, EventArgs e)
        {
            // Reloads with the new filter: children in child mode, the full list otherwise,
            // including in list-constructor mode.
            CustomerList();
        }

        #region فیلدهای قابل جستجو و ستون‌های لیست (مطابق لیست سفارشی‌سازی اشخاص)

        /// <summary>
        /// The column that is shown and the column that is searched are the same for these fields.
        /// </summary>
        static CustSearchField Builtin(string caption, string columnName, string fieldName, Func<CustSearchRow, string> get)
        {
            return new CustSearchField { Caption = caption, ColumnName = columnName, SearchColumnName = columnName, FieldName = fieldName, Get = get };
        }

        /// <summary>
        /// The order of this list sets the order of the DataTable columns and of the extra grid
        /// columns.
        /// </summary>
        static List<CustSearchField> BuildFields()
        {
            // The code field has no Get. Its search uses the hidden string column clmCodeText,
            // which BindTable fills with the code as text, while the visible code column stays
            // numeric.
            var list = new List<CustSearchField>
            {
                new CustSearchField { Caption = "کد شخص", ColumnName = "clmCustomerCod", SearchColumnName = "clmCodeText", FieldName = "CustomerCod" },
                Builtin("نام شخص", "clmCustomerName", "CustomerName", r => r.CustomerName),
                Builtin("شماره همراه", "clmMob", "CustomerMob", r => r.CustomerMob),
                Builtin("تلفن", "clmTel", "CustomerTel", r => r.CustomerTel),
                Builtin("آدرس", "clmAddress", "CustomerAddress", r => r.CustomerAddress),
                Builtin("کد ملی", "clmNationalCod", "CustomerNationalCod", r => r.CustomerNationalCod),
                Builtin("کد پستی", "clmPostalCod", "CustomerPostalCod", r => r.CustomerPostalCod),
                Builtin("نام مستعار", "clmAliasName", "CustomerAliasName", r => r.CustomerAliasName),
                Builtin("ایمیل", "clmEmail", "Email", r => r.Email),
                Builtin("شماره حساب", "clmAccountNumber", "AccountNumber", r => r.AccountNumber),
                Builtin("توضیحات", "clmDescription", "Description", r => r.Description)
            };
            // Get returns an empty string; BindTable fills balance cells from the report instead.
            list.Add(Builtin("مانده حساب", "clmBalance", "Balance", r => ""));
            // If the custom fields fail to load, the error is logged and only the built-in fields
            // are returned, so the dialog still opens.
            try
            {
                foreach (ProductCustomField pcf in clsCustomerCustomization.ActiveFields())
                {
                    // Example: FieldID 7 gives the name "cf_7" for the grid column, the search
                    // column and the DataTable column; a blank caption becomes a generic label
                    // with the id.
                    string col = "cf_" + pcf.FieldID;
                    list.Add(new CustSearchField
                    {
                        Caption = string.IsNullOrWhiteSpace(pcf.Caption) ? "فیلد " + pcf.FieldID : pcf.Caption,
                        ColumnName = col,
                        SearchColumnName = col,
                        FieldName = col,
                        Custom = pcf
                    });
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فیلدهای سفارشی اشخاص در جستجوی شخص");
            }
            return list;
        }

        /// <summary>
        /// Runs once per form, on the first BindRows, which happens inside the constructor. The
        /// flag is set first, so later binds skip this method.
        /// </summary>
        void EnsureSearchUi()
        {
            if (bolSearchUiReady)
            {
                return;
            }
            bolSearchUiReady = true;

            // بدنه با شروع زیر نوار ابزار؛ لیست تا پایین
            var host = panel1.Parent;
            int top = panel1.Top;
            // The panel is undocked and sized by hand, at least 100 px high. Example: host height
            // 504 and top 75 give 429.
            panel1.Dock = System.Windows.Forms.DockStyle.None;
            panel1.SetBounds(0, top, host.ClientSize.Width, Math.Max(100, host.ClientSize.Height - top));
            // FitList keeps the list stretched to the bottom after every host resize.
            host.SizeChanged += (s, e) => FitList();

            searchFields = BuildFields();

            // فونت یکدست با بدنه برنامه
            string fontFamily = "Tahoma";
            // Uses the first installed font of the three candidates, otherwise Tahoma; the font
            // collection is disposed after the check.
            using (var fonts = new System.Drawing.Text.InstalledFontCollection())
            {
                foreach (string candidate in new[] { "Vazir", "Vazir FD", "Vazirmatn" })
                {
                    if (fonts.Families.Any(x => string.Equals(x.Name, candidate, StringComparison.OrdinalIgnoreCase)))
                    {
                        fontFamily = candidate;
                        break;
                    }
                }
            }
            radGridView1.Font = new System.Drawing.Font(fontFamily, 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)178);
            radGridView1.TableElement.RowHeight = 36;

            // Hidden string copy of the code, used only as the search column for the code field.
            var codeCol = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            codeCol.Name = "clmCodeText";
            codeCol.FieldName = "CodeText";
            codeCol.HeaderText = "کد شخص";
            codeCol.IsVisible = false;
            codeCol.VisibleInColumnChooser = false;
            radGridView1.Columns.Add(codeCol);

            // Only fields without a designer column get one here. New columns start hidden, except
            // the balance column, which is 170 px wide.
            foreach (CustSearchField f in searchFields.Where(x => radGridView1.Columns[x.ColumnName] == null))
            {
                var col = new Telerik.WinControls.UI.GridViewTextBoxColumn();
                col.Name = f.ColumnName;
                col.FieldName = f.FieldName;
                col.HeaderText = f.Caption;
                col.Width = f.IsBalance ? 170 : ExtraColumnWidth;
                col.WrapText = true;
                col.IsVisible = f.IsBalance;
                radGridView1.Columns.Add(col);
            }
            // Passes the built-in, non-code column names under GridKey; custom and code columns
            // are left out.
            clsGridColumns.Attach(radGridView1, GridKey,
                searchFields.Where(f => !f.IsCustom && !f.IsCode).Select(f => f.ColumnName).ToArray());

            // The header button opens ChooseFields.
            btnFields = clsCustomizeButton.AddToHeader(panelHeaderFooterBody1, "ستون‌ها", "\uE8A9", 112,
                "نمایش یا مخفی کردن و ترتیب ستون‌های لیست؛ متن جستجو در همه ستون‌های نمایان گشته می‌شود",
                ChooseFields);
            // کدینگ حسابداری به سمت راست دکمه ستون‌ها بلغزد (هر دو در قطاع چپ هدر)
            chkCoding.Left = btnFields.Right + 14;
            chkCoding.Top = Math.Max(0, (panelHeaderFooterBody1.Height - chkCoding.Height) / 2);
            chkCoding.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            label2.AutoSize = false;
            label2.AutoEllipsis = true;
            // label2 ends 6 px before label1. Example: label1.Left 519 and label2.Left 3 give a
            // width of 510; longer text gets an ellipsis.
            label2.SetBounds(label2.Left, label2.Top, label1.Left - label2.Left - 6, label2.Height);
            txtSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            label2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // Runs after all columns exist, because the form width depends on how many columns are
            // visible.
            ApplyColumnSettings();
        }

        List<CustSearchRow> searchRows = new List<CustSearchRow>();
        /// <summary>
        /// The order matters: BindTable loops over searchFields, which stays empty until
        /// EnsureSearchUi has run.
        /// </summary>
        void BindRows(List<CustSearchRow> rows)
        {
            searchRows = rows;
            EnsureSearchUi();
            BindTable();
        }

        /// <summary>این ستون در لیست فعلی نمایش داده می‌شود یا نه.</summary>
        bool IsShown(CustSearchField f)
        {
            // A column that is absent counts as hidden.
            var col = radGridView1.Columns[f.ColumnName];
            return col != null && col.IsVisible;
        }

        /// <summary>
        /// Custom values and balances are fetched only when a column of that kind is visible. If
        /// fetching fails, the error is logged and those cells stay blank.
        /// </summary>
        void BindTable()
        {
            Dictionary<long, Dictionary<int, string>> cfAll = null;
            if (searchFields.Any(f => f.IsCustom && IsShown(f)))
            {
                try { cfAll = clsCustomerCustomization.AllValues(); }
                catch (Exception ex) { clsErrorLog.Write(ex, "مقدار فیلدهای سفارشی اشخاص در جستجوی شخص"); }
            }
            // مانده حساب هر شخص: با گزارش «مجموع اشخاص» (تفصیل حسابداری)
            Dictionary<long, string> balances = null;
            if (searchFields.Any(f => f.IsBalance && IsShown(f)))
            {
                try
                {
                    balances = new Dictionary<long, string>();
                    foreach (CustomerTotalAmountResult row in ReportLists.PersonTotals())
                    {
                        // Example: a null total or 0 gives "0"; -1234.5 gives "1,234.5-", with the
                        // current culture's separators; the sign comes after the number.
                        decimal amount = row.CustomerTotalAmount ?? 0;
                        balances[row.customerId] = amount == decimal.Zero
                            ? "0"
                            : Math.Abs(amount).ToString("#,0.##") + (amount < decimal.Zero ? "-" : "");
                    }
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "مانده حساب در جستجوی شخص"); }
            }

            // Grid columns bind by FieldName. CustomerID feeds the hidden clmCustomerID that
            // confirm reads, and CustomerCod is numeric so the code column sorts as a number.
            var tbl = new DataTable();
            tbl.Columns.Add("CustomerID", typeof(long));
            tbl.Columns.Add("CustomerCod", typeof(long));
            tbl.Columns.Add("CodeText", typeof(string));
            foreach (CustSearchField f in searchFields.Where(x => !x.IsCode))
            {
                tbl.Columns.Add(f.FieldName, typeof(string));
            }
            // BeginLoadData pauses notifications and constraint checks while the rows are added;
            // EndLoadData turns them back on.
            tbl.BeginLoadData();
            foreach (CustSearchRow r in searchRows)
            {
                DataRow dr = tbl.NewRow();
                dr["CustomerID"] = r.CustomerID;
                // FullCode feeds both the numeric code and its text copy, so the shown code and
                // the searched code always match.
                long code = r.FullCode;
                dr["CustomerCod"] = code;
                dr["CodeText"] = code.ToString();
                Dictionary<int, string> cfOne = null;
                if (cfAll != null)
                {
                    cfAll.TryGetValue(r.CustomerID, out cfOne);
                }
                foreach (CustSearchField f in searchFields.Where(x => !x.IsCode))
                {
                    if (f.IsBalance)
                    {
                        string balance;
                        dr[f.FieldName] = balances != null && balances.TryGetValue(r.CustomerID, out balance) ? balance : "";
                    }
                    else if (!f.IsCustom)
                    {
                        // Null built-in values become empty strings, so every cell holds text.
                        dr[f.FieldName] = f.Get(r) ?? "";
                    }
                    else
                    {
                        string raw;
                        // Custom cells hold the display text, so a search matches what the user
                        // sees.
                        dr[f.FieldName] = cfOne != null && cfOne.TryGetValue(f.Custom.FieldID, out raw)
                            ? clsProductCustomization.Display(f.Custom, raw) : "";
                    }
                }
                tbl.Rows.Add(dr);
            }
            tbl.EndLoadData();
            // Replacing DataSource drops the old rows, so the current search text is applied again
            // right away.
            radGridView1.DataSource = tbl;
            ApplySearch();
        }

        void ApplySearch()
        {
            // A text change before the first bind has nothing to filter.
            if (!bolSearchUiReady)
            {
                return;
            }
            // جستجو روی تمام ستون‌های نمایان گشته؛ متن سلول‌های سفارشی همان متن نمایشی است
            var cols = searchFields.Where(IsShown).Select(f => f.SearchColumnName).ToList();
            // If every column is hidden, the search falls back to the name column.
            if (cols.Count == 0)
            {
                cols.Add("clmCustomerName");
            }
            clsSearchWords.Apply(radGridView1, txtSearch.Text, cols.ToArray());
            radGridView1.MasterTemplate.ShowFilteringRow = false;
        }

        /// <summary>
        /// Matches the designer's client width; the first three visible columns fit in it.
        /// </summary>
        const int BaseClientWidth = 646;
        const int ExtraColumnWidth = 120;
        const int BaseColumnCount = 3;
        bool bolSearchUiReady = false;
        List<CustSearchField> searchFields = new List<CustSearchField>();
        System.Windows.Forms.Button btnFields;

        /// <summary>
        /// Sets the caption of the search-in label and sizes the form to the visible columns. The
        /// saved size is loaded once, and a form resized by the user is never made narrower.
        /// </summary>
        void ApplyColumnSettings()
        {
            List<CustSearchField> shown = searchFields.Where(IsShown).ToList();
            label2.Text = "جستجو در: " + string.Join("، ", shown.Select(f => f.Caption));
            // نمایش ستون‌های اضافه و گسترش متناسب عرض فرم (حداکثر تا عرض صفحه)
            System.Drawing.Rectangle area = System.Windows.Forms.Screen.FromControl(this).WorkingArea;
            // Example: 5 visible columns give 646 + 2 × 120 = 886, capped at the work-area width
            // minus 40.
            int desired = BaseClientWidth + Math.Max(0, shown.Count - BaseColumnCount) * ExtraColumnWidth;
            desired = Math.Min(desired, area.Width - 40);
            int keepHeight = ClientSize.Height;
            if (!bolSizeLoaded)
            {
                bolSizeLoaded = true;
                System.Drawing.Size saved = LoadFormSize();
                if (!saved.IsEmpty)
                {
                    bolUserSized = true;
                    // The saved size is clamped to the screen, with 40 px spare in width and 80 px
                    // in height.
                    savedClientSize = new System.Drawing.Size(
                        Math.Min(saved.Width, area.Width - 40), Math.Min(saved.Height, area.Height - 80));
                    ClientSize = savedClientSize;
                    keepHeight = ClientSize.Height;
                }
            }
            // فرمی که کاربر تغییر داده در عرضِ کوچکتر از آن برگردانده نمی‌شود
            if (bolUserSized)
            {
                desired = Math.Max(desired, ClientSize.Width);
            }
            int before = ClientSize.Width;
            if (desired != before)
            {
                ClientSize = new System.Drawing.Size(desired, keepHeight);
                if (Visible)
                {
                    // فرم در وسط پایه‌اش گشوده می‌شود؛ گسترش عرض باید به دو طرف باشد
                    System.Drawing.Rectangle wa = System.Windows.Forms.Screen.FromControl(this).WorkingArea;
                    // Example: growing from 646 to 886 moves Left 120 px to the left, kept inside
                    // the work area.
                    Left = Math.Max(wa.Left, Math.Min(wa.Right - Width, Left - (desired - before) / 2));
                }
            }
        }

        /// <summary>بدنه همیشه تا پایین فرم کشیده می‌شود؛ پس از آن هم که نوار بالا جمع یا باز می‌شود.</summary>
        void FitList()
        {
            System.Windows.Forms.Control host = panel1.Parent;
            // While the panel is still docked (before EnsureSearchUi), docking sizes it.
            if (host == null || panel1.Dock != System.Windows.Forms.DockStyle.None)
            {
                return;
            }
            panel1.SetBounds(0, panel1.Top, host.ClientSize.Width, Math.Max(100, host.ClientSize.Height - panel1.Top));
        }

        /// <summary>
        /// The saved size may have been changed between the constructor and Load. It is set again
        /// here and the form recentred on both axes, within the work area.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // اندازه ذخیره‌شده اگر هنگام بارگذاری تغییر کرده، همینجا بر می‌گردانیم
            if (!savedClientSize.IsEmpty && ClientSize != savedClientSize)
            {
                System.Drawing.Size before = Size;
                ClientSize = savedClientSize;
                System.Drawing.Rectangle wa = System.Windows.Forms.Screen.FromControl(this).WorkingArea;
                Left = Math.Max(wa.Left, Math.Min(wa.Right - Width, Left - (Width - before.Width) / 2));
                Top = Math.Max(wa.Top, Math.Min(wa.Bottom - Height, Top - (Height - before.Height) / 2));
            }
            if (bolSearchUiReady)
            {
                FitList();
            }
        }

        bool bolSizeLoaded = false;
        bool bolUserSized = false;             // پس از تغییر دستی، فرم از عرض تغییر داده‌شده کوچک‌تر نمی‌شود
        System.Drawing.Size savedClientSize;   // اندازه ذخیره‌شده

        const string SizeRegistryPath = @"Software\NorroraSetting\FormSizes";

        /// <summary>
        /// Expects "width,height" with both at least 300. Example: "900,650" gives 900×650;
        /// "250,600", a missing key or any exception gives Size.Empty.
        /// </summary>
        static System.Drawing.Size LoadFormSize()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SizeRegistryPath))
                {
                    string value = (key != null ? key.GetValue(GridKey) as string : null) ?? "";
                    string[] parts = value.Split(',');
                    int w, h;
                    if (parts.Length == 2 && int.TryParse(parts[0], out w) && int.TryParse(parts[1], out h) && w >= 300 && h >= 300)
                    {
                        return new System.Drawing.Size(w, h);
                    }
                }
            }
            catch (Exception)
            {
                // بی‌اهمیت
            }
            return System.Drawing.Size.Empty;
        }

        /// <summary>
        /// Sizes are saved only in the Normal state, so a maximized size is not stored; the form
        /// also counts as resized by the user from then on.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            if (WindowState != System.Windows.Forms.FormWindowState.Normal)
            {
                return;
            }
            bolUserSized = true;
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SizeRegistryPath))
                {
                    key.SetValue(GridKey, ClientSize.Width + "," + ClientSize.Height);
                }
            }
            catch (Exception)
            {
                // بی‌اهمیت
            }
        }

        #endregion

        #region انتخاب ستون‌های نمایش

        /// <summary>
        /// One key for the registry size entry and for the clsGridColumns settings.
        /// </summary>
        const string GridKey = "PersonSearch";

        void ChooseFields()
        {
            // If the dialog returns false, nothing changes.
            if (!clsGridColumns.ShowDialog(this, radGridView1))
            {
                return;
            }
            ApplyColumnSettings();
            // Rebinding fetches data for custom or balance columns that have just become visible.
            BindTable();
            txtSearch.Focus();
        }

        #endregion
    }
}
