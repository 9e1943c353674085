/*
 * Shows document edit, delete and restore records in a filterable grid and lets an authorised user
 * restore a deleted document that has not yet been restored. The constructor builds the controls.
 * OnLoad places the filter fields and fills the user list once, and OnShown runs the first
 * LoadReport. LoadReport validates the filter, reads records through clsChangeBook.Read, projects
 * each one to a display Row, binds the list and refreshes the details panel. The rows list is the
 * grid's DataSource, and Current, Grid_CellFormatting and Export all index it by grid row, so it
 * must be replaced only together with rebinding. RestoreSelected finds the matching delete entry
 * in the audit log, hands it to frmAuditLog.ConfirmAndRestore and then reloads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// فرم دفتر اصلاحات و حذف‌های سند:
    /// مدیر می‌فهمد چه کسی، در کدام فرم، سند را با چه شماره و مبلغی و در چه ساعتی اصلاح، حذف یا بازیابی کرده است.
    /// سند حذف‌شده بازیابی‌نشده با Ctrl+R بازیابی می‌شود.
    /// </summary>
    public class frmChangeBook : frmJaltelin
    {
        /// <summary>
        /// Pseudo-kind appended after the real kinds in cmbKind; LoadReport recognises it by its
        /// text and turns it into OnlyRestorable with a null Kind instead of sending it as a kind.
        /// </summary>
        private const string RestorableFilter = "حذف‌های بازیابی‌نشده";

        /// <summary>
        /// Guards OnLoad so field placement and the user list are set up only once, even if OnLoad
        /// runs again.
        /// </summary>
        bool placed;
        SettingsCard cardFilter;
        ObvaVo.Windows.Forms.MaskedTextBox mskFrom, mskTo;
        System.Windows.Forms.ComboBox cmbUser, cmbDocs, cmbKind;
        TextBox txtSearch, txtDetails;
        Button btnShow, btnExport, btnRestore;
        DataGridView grid;
        System.Windows.Forms.Label lblCount, lblMessage;
        /// <summary>
        /// Display rows in the same order as the grid, so grid row i is rows[i]; starting with an
        /// empty list lets Current and Export work before the first load.
        /// </summary>
        List<Row> rows = new List<Row>();

        public frmChangeBook()
        {
            ModernFields = false;        // کنترل‌ها را خودمان می‌چینیم
            KeyPreview = true;
            Text = "دفتر اصلاحات";
            System.Drawing.Rectangle work = Screen.PrimaryScreen.WorkingArea;
            // The size is capped at 1240×800 but shrinks to fit the working area; for example, a
            // 1366×728 working area gives 1240×688.
            ClientSize = new Size(Math.Min(1240, work.Width - 20), Math.Min(800, work.Height - 40));
            MinimumSize = new Size(940, 600);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>ساخت کنترل‌های فرم</summary>
        void BuildLayout()
        {
            System.Drawing.Color maroon = Color.FromArgb(194, 65, 12);

            mskFrom = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.Tarikh, Text = "13" };
            mskTo = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.Tarikh, Text = "13" };
            cmbUser = NewCombo();
            cmbDocs = NewCombo();
            // Items are added in order, and LoadReport casts SelectedIndex straight to
            // clsChangeBook.DocFilter, so this list and that enum must stay in the same order.
            cmbDocs.Items.AddRange(clsChangeBook.DocFilterTitles);
            cmbDocs.SelectedIndex = 0;
            cmbKind = NewCombo();
            // Index 0 means no kind filter, the real kinds follow, and RestorableFilter comes
            // last; LoadReport relies on this layout.
            cmbKind.Items.Add("همه کارها");
            cmbKind.Items.AddRange(clsChangeBook.Kinds);
            cmbKind.Items.Add(RestorableFilter);
            cmbKind.SelectedIndex = 0;
            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9F) };
            txtSearch.KeyDown += (s, e) =>
            {
                // Enter reloads the report, and suppressing the key press keeps the key from being
                // passed on to the TextBox.
                if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; LoadReport(); }
            };
            btnShow = CheckFormKit.NewButton("نمایش (F5)", true);
            btnShow.Click += (s, e) => LoadReport();
            cardFilter = CheckFormKit.FieldCard("فیلتر", maroon);

            lblCount = new System.Windows.Forms.Label();
            // lblCount becomes the card's header label, and LoadReport fills it with the row and
            // per-kind counts.
            Panel cardGrid = CheckFormKit.Card("اصلاح، حذف و بازیابی اسناد", lblCount, maroon);
            grid = CheckFormKit.Grid();
            grid.RowTemplate.Height = 28;
            // Each column is named "clm" + property; Grid_CellFormatting matches clmKind, clmAfter
            // and clmStatus by name, and the property text must equal a Row property for binding
            // to work.
            AddColumn("Time", "زمان", 150);
            AddColumn("User", "کاربر", 110);
            AddColumn("Kind", "کار", 130);
            AddColumn("Doc", "سند", 150);
            AddColumn("Number", "شماره", 75);
            AddColumn("DocDate", "تاریخ سند", 90);
            DataGridViewTextBoxColumn partyColumn = AddColumn("Party", "طرف حساب", 170);
            // The party column takes up any spare width but never narrows below 120 pixels.
            partyColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            partyColumn.MinimumWidth = 120;
            AddColumn("Before", "مبلغ قبلی", 110);
            AddColumn("After", "مبلغ جدید", 110);
            AddColumn("Status", "وضعیت", 150);
            AddColumn("Form", "در فرم", 170);
            AddColumn("Computer", "کامپیوتر", 120);
            grid.CellFormatting += Grid_CellFormatting;
            // Both events refresh the details, so mouse moves, keyboard moves and rebinding all
            // update the panel and the restore button.
            grid.SelectionChanged += (s, e) => ShowDetails();
            grid.CurrentCellChanged += (s, e) => ShowDetails();
            CheckFormKit.CardBody(cardGrid).Controls.Add(grid);

            Panel cardDetails = CheckFormKit.Card("جزئیات (نسخه قبلی ← نسخه اصلاح‌شده)",
                new System.Windows.Forms.Label(), CheckFormKit.Teal);
            txtDetails = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9F)
            };
            CheckFormKit.CardBody(cardDetails).Controls.Add(txtDetails);

            System.Windows.Forms.TableLayoutPanel root = CheckFormKit.Root(128, 0, 0);
            // Row 0 holds the filter card; the remaining height is split 62/38 between the grid
            // card and the details card.
            root.RowStyles[1] = new System.Windows.Forms.RowStyle(SizeType.Percent, 62F);
            root.RowStyles[2] = new System.Windows.Forms.RowStyle(SizeType.Percent, 38F);
            root.Controls.Add(cardFilter, 0, 0);
            root.Controls.Add(cardGrid, 0, 1);
            root.Controls.Add(cardDetails, 0, 2);

            lblMessage = new System.Windows.Forms.Label();
            btnExport = CheckFormKit.NewButton("ذخیره در اکسل" + Environment.NewLine + "(CSV)", false);
            btnExport.Width = 150;
            btnExport.Click += (s, e) => Export();
            btnRestore = CheckFormKit.NewButton("بازیابی سند حذف‌شده" + Environment.NewLine + "(Ctrl+R)", true);
            btnRestore.Width = 190;
            // Starts disabled; ShowDetails enables it only for a restorable row when the user may
            // restore.
            btnRestore.Enabled = false;
            btnRestore.Click += (s, e) => RestoreSelected();
            Button btnAuditLog = CheckFormKit.NewButton("لاگ سیستم" + Environment.NewLine + "(همه کارها)", false);
            btnAuditLog.Width = 140;
            btnAuditLog.Click += (s, e) =>
            {
                // The audit log opens only if clsAccess.Demand allows this permission key; the
                // dialog is disposed when it closes.
                if (clsAccess.Demand("tools.auditlog.open", this))
                    using (frmAuditLog f = new frmAuditLog()) f.ShowDialog(this);
            };
            Button btnExit = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnExit.Name = "btnExitChangeBook";
            btnExit.Width = 120;
            btnExit.Click += (s, e) => Close();
            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { btnExit, btnExport, btnRestore, btnAuditLog }));
            Controls.Add(CheckFormKit.Banner("دفتر اصلاحات",
                "چه کسی، کی و از کدام فرم فاکتور، دریافت و پرداخت، سند یا چک را اصلاح، حذف یا بازیابی کرد؛ همیشه و برای همه کاربران ثبت می‌شود   •   F5 نمایش   •   Ctrl+R بازیابی   •   Esc بستن",
                "\uE70F", maroon));
        }

        private static System.Windows.Forms.ComboBox NewCombo()
        {
            // DropDownList allows only listed items to be picked, which LoadReport relies on when
            // it reads SelectedIndex and SelectedItem.
            return new System.Windows.Forms.ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9F)
            };
        }

        /// <summary>افزودن ستون نوشته با نام ویژگی داده</summary>
        DataGridViewTextBoxColumn AddColumn(string property, string header, int width)
        {
            DataGridViewTextBoxColumn col = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            // Binds the column to the Row property with this name.
            col.DataPropertyName = property;
            return col;
        }

        /// <summary>چیدن اجزای کارت فیلتر از راست به چپ</summary>
        void PlaceFields()
        {
            const AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Right;
            const int y = 44;
            // Each later step moves the position left by the next control's width plus an 8-pixel
            // gap (128 = 120 + 8, 158 = 150 + 8, and so on); with a card 1200 wide the values run
            // 1064, 936, 778, 610, 452, 244, 136. The top-right anchor keeps the fields with the
            // right edge when the form is resized.
            int right = cardFilter.Width - 16 - 120;
            CheckFormKit.PlaceField(cardFilter, "از تاریخ", mskFrom, right, 120, y, anchor);
            right -= 128;
            CheckFormKit.PlaceField(cardFilter, "تا تاریخ", mskTo, right, 120, y, anchor);
            right -= 158;
            CheckFormKit.PlaceField(cardFilter, "کاربر", cmbUser, right, 150, y, anchor);
            right -= 168;
            CheckFormKit.PlaceField(cardFilter, "نوع سند", cmbDocs, right, 160, y, anchor);
            right -= 158;
            CheckFormKit.PlaceField(cardFilter, "کار", cmbKind, right, 150, y, anchor);
            right -= 208;
            CheckFormKit.PlaceField(cardFilter, "جستجو (شماره، طرف حساب، شرح)", txtSearch, right, 200, y, anchor);
            right -= 108;
            CheckFormKit.PlaceButton(cardFilter, btnShow, right, 100, y, anchor);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Forces a layout pass so that cardFilter.Width has its docked size before
                // PlaceFields computes positions from it.
                PerformLayout();
                PlaceFields();
                clsDateInput.SetReportRange(mskFrom, mskTo);
                // The "all users" entry has UserID 0, the same value LoadReport sends when the
                // selection is not an AccessUser.
                cmbUser.Items.Add(new AccessUser { UserID = 0, Name = "همه کاربران" });
                try
                {
                    foreach (AccessUser u in clsAccess.Users()) cmbUser.Items.Add(u);
                }
                catch (Exception ex)
                {
                    // If the user list cannot be read, the error is logged and the form still
                    // opens with only the all-users entry.
                    clsErrorLog.Write(ex, "فهرست کاربران دفتر اصلاحات");
                }
                cmbUser.SelectedIndex = 0;
                placed = true;
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Loading in OnShown lets the form appear before the query runs; focus moves to the
            // grid only when there are rows.
            LoadReport();
            if (grid.RowCount > 0) grid.Focus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F5, Ctrl+R and Esc are handled at form level whatever control has focus; returning
            // true stops further handling of the key.
            if (keyData == Keys.F5) { LoadReport(); return true; }
            if (keyData == (Keys.R | Keys.Control))
            {
                RestoreSelected();
                return true;
            }
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>خواندن و نمایش ردیف‌های دفتر اصلاحات</summary>
        void LoadReport()
        {
            DateTime? from = CheckReports.ParseDate(((Control)mskFrom).Text);
            DateTime? to = CheckReports.ParseDate(((Control)mskTo).Text);
            // Both dates must parse and From must not be after To; the first box that fails gets
            // the focus and nothing is read.
            if (!from.HasValue || !to.HasValue)
            {
                ShowMessage("تاریخ شروع و پایان را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", true);
                (!from.HasValue ? (Control)mskFrom : mskTo).Focus();
                return;
            }
            if (from.Value > to.Value)
            {
                ShowMessage("تاریخ شروع از تاریخ پایان بزرگ‌تر است.", true);
                ((Control)mskFrom).Focus();
                return;
            }
            // Index 0 ("all") gives null; the restorable pseudo-item becomes OnlyRestorable with a
            // null Kind.
            string kind = cmbKind.SelectedIndex > 0 ? (string)cmbKind.SelectedItem : null;
            clsChangeBook.Filter filter = new clsChangeBook.Filter
            {
                From = from.Value,
                To = to.Value,
                UserID = cmbUser.SelectedItem is AccessUser au ? au.UserID : (short)0,
                Kind = kind == RestorableFilter ? null : kind,
                OnlyRestorable = kind == RestorableFilter,
                Docs = (clsChangeBook.DocFilter)Math.Max(0, cmbDocs.SelectedIndex),
                Text = txtSearch.Text
            };
            // The finally block resets the cursor on both success and failure; after a read error
            // the grid keeps its previous rows.
            Cursor = Cursors.WaitCursor;
            List<ChangeBookRow> found;
            try
            {
                found = clsChangeBook.Read(filter);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "دفتر اصلاحات");
                ShowMessage("دفتر خوانده نشد: " + ex.Message, true);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            // Each record is projected to display strings. Time is the Persian date, two spaces
            // and an invariant "HH:mm" time, for example "… 14:05". User falls back to the numeric
            // UserID when the name is empty. Number, DocDate and Before are empty when their value
            // is null, and After is filled only for the edit kind "اصلاح" with a non-null
            // AmountAfter.
            rows = found.Select(r => new Row
            {
                Source = r,
                Time = clsPublic.ConvertEnglishDateToPersianDate(r.ChangeTime) + "  "
                       + r.ChangeTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                User = r.UserName.Length > 0 ? r.UserName : r.UserID.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Kind = r.Kind,
                Doc = r.DocTitle,
                Number = r.DocNumber == null ? "" : r.DocNumber.Value.ToString(System.Globalization.CultureInfo.InvariantCulture),
                DocDate = r.DocDate == null ? "" : clsPublic.ConvertEnglishDateToPersianDate(r.DocDate.Value),
                Party = r.PartyName,
                Before = r.Amount == null ? "" : clsChangeBook.Money(r.Amount.Value),
                After = r.Kind == "اصلاح" && r.AmountAfter != null ? clsChangeBook.Money(r.AmountAfter.Value) : "",
                Status = StatusOf(r),
                Form = r.FormTitle,
                Computer = r.Computer
            }).ToList();
            // Clearing DataSource before assigning the new list makes the grid rebind fully, since
            // a plain List raises no change notifications.
            grid.DataSource = null;
            grid.DataSource = rows;
            // The edit count includes both "اصلاح" and "اصلاح مشخصات چک"; the counts are taken
            // from found, which has the same length as rows.
            lblCount.Text = clsDigits.Convert(
                rows.Count.ToString("#,0") + " ردیف   •   اصلاح " + found.Count(r => r.Kind == "اصلاح" || r.Kind == "اصلاح مشخصات چک").ToString("#,0")
                + "   •   حذف " + found.Count(r => r.Kind == "حذف").ToString("#,0")
                + "   •   بازیابی " + found.Count(r => r.Kind == "بازیابی").ToString("#,0"));
            // Reaching filter.MaxRows shows a warning that the list was cut short; otherwise the
            // message is cleared.
            ShowMessage(rows.Count >= filter.MaxRows
                ? "فقط " + filter.MaxRows.ToString("#,0") + " ردیف آخر نمایش داده شد؛ بازه یا فیلتر را محدودتر کنید."
                : "", rows.Count >= filter.MaxRows);
            ShowDetails();
        }

        /// <summary>عنوان وضعیت ردیف</summary>
        static string StatusOf(ChangeBookRow r)
        {
            // A delete is restorable until RestoredTime is set. For an edit, the checks run in
            // order: not Replaced, then no NewID, then both amounts present and different, and
            // otherwise a new version was recorded. For example, Replaced with NewID set, Amount
            // 500 and AmountAfter 700 gives the amount-changed title. Other kinds get an empty
            // status.
            if (r.Kind == "حذف") return r.RestoredTime == null ? "حذف شده - قابل بازیابی" : "بازیابی شد";
            if (r.Kind == "اصلاح")
            {
                if (!r.Replaced) return "اصلاح سربرگ";
                if (r.NewID == null) return "نسخه جدید پیدا نشد";
                if (r.Amount != null && r.AmountAfter != null && r.Amount.Value != r.AmountAfter.Value)
                    return "مبلغ تغییر کرد";
                return "نسخه جدید ثبت شد";
            }
            return "";
        }

        /// <summary>ردیف موجود در سطر جاری</summary>
        Row Current()
        {
            // The bounds check returns null when the grid's current row has no matching entry in
            // rows, such as when the grid has no current row.
            return grid.CurrentRow != null && grid.CurrentRow.Index >= 0 && grid.CurrentRow.Index < rows.Count
                ? rows[grid.CurrentRow.Index] : null;
        }

        /// <summary>نمایش جزئیات ردیف جاری و فعال‌سازی بازیابی</summary>
        void ShowDetails()
        {
            Row row = Current();
            if (row == null)
            {
                txtDetails.Text = "";
                btnRestore.Enabled = false;
                return;
            }
            ChangeBookRow s = row.Source;
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            // The header line leaves out the number and computer parts when they are empty.
            text.AppendLine(row.Time + "   •   " + row.User + "   •   " + s.Kind + " " + s.DocTitle
                + (row.Number.Length > 0 ? " شماره " + row.Number : "")
                + (s.Computer.Length > 0 ? "   •   کامپیوتر: " + s.Computer : ""));
            if (s.FormTitle.Length > 0) text.AppendLine("در فرم: " + s.FormTitle);
            if (s.Kind == "حذف")
            {
                text.AppendLine(s.RestoredTime == null
                    ? "وضعیت: حذف شده و در هیچ گزارش و عملیاتی حساب نمی‌شود؛ با «بازیابی سند حذف‌شده» برمی‌گردد"
                    : "وضعیت: توسط " + s.RestoredBy + " در " + clsPublic.ConvertEnglishDateToPersianDate(s.RestoredTime.Value) + " "
                      + s.RestoredTime.Value.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                      + " بازیابی شد");
            }
            text.AppendLine();
            text.Append(clsChangeBook.Describe(s));
            // Line endings are normalised to \n and then to Environment.NewLine so that every
            // break shows in the multiline TextBox; digits are passed through clsDigits.Convert.
            txtDetails.Text = clsDigits.Convert(text.ToString().Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
            // Needs both a restorable record and the CanRestore permission; RestoreSelected checks
            // both again because Ctrl+R bypasses the button.
            btnRestore.Enabled = s.IsRestorable && clsRecycleBin.CanRestore;
        }

        /// <summary>پیدا کردن حذف ردیف جاری در لاگ سیستم و بازیابی آن پس از تأیید</summary>
        void RestoreSelected()
        {
            Row row = Current();
            if (row == null || !row.Source.IsRestorable)
            {
                ShowMessage("ردیف انتخاب‌شده یک سند حذف‌شده بازیابی‌نشده نیست.", true);
                return;
            }
            if (!clsRecycleBin.CanRestore)
            {
                ShowMessage("فقط کاربر اصلی یا مدیر کاربران می‌تواند سند حذف‌شده را بازیابی کند.", true);
                return;
            }
            AuditLogRow target;		
            string result;
            try
            {
                // The restore works on the audit-log delete entry, not on the change-book record;
                // a failed lookup is logged and reported.
                target = clsChangeBook.FindDeleteLog(row.Source);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "پیدا کردن حذف در لاگ سیستم");
                ShowMessage("حذف این سند در لاگ سیستم خوانده نشد: " + ex.Message, true);
                return;
            }
            // A missing or non-restorable log entry stops the restore with a warning.
            if (target == null || !target.IsRestorable)
            {
                ShowMessage("این سند قبلا بازیابی شده یا اطلاعات بازیابی آن در لاگ سیستم نیست.", true);
                return;
            }
            result = frmAuditLog.ConfirmAndRestore(this, target);
            // A null result ends the restore without reloading. Otherwise the reload comes first,
            // because LoadReport calls ShowMessage and would overwrite the result text.
            if (result == null) return;
            LoadReport();
            ShowMessage(result, false);
        }

        /// <summary>رنگ متن نوع کار، مبلغ اختلاف‌دار و وضعیت بازیابی‌نشده</summary>
        void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Skips header cells (index -1) and any index outside rows.
            if (e.RowIndex < 0 || e.RowIndex >= rows.Count) return;
            string column = grid.Columns[e.ColumnIndex].Name;
            ChangeBookRow s = rows[e.RowIndex].Source;
            if (column == "clmKind")
                e.CellStyle.ForeColor = s.Kind == "حذف" ? CheckFormKit.Danger
                    : s.Kind == "بازیابی" ? CheckFormKit.Success
                    : Color.FromArgb(194, 65, 12);
            else if (column == "clmAfter" && s.Amount != null && s.AmountAfter != null && s.Amount.Value != s.AmountAfter.Value)
                e.CellStyle.ForeColor = CheckFormKit.Danger;
            else if (column == "clmStatus" && s.IsRestorable)
                e.CellStyle.ForeColor = CheckFormKit.Danger;
        }

        /// <summary>پیام پایین فرم</summary>
        void ShowMessage(string text, bool warn)
        {
            lblMessage.Text = clsDigits.Convert(text);
            // Warnings use the danger colour and ordinary messages the muted colour.
            lblMessage.ForeColor = warn ? CheckFormKit.Danger : CheckFormKit.Muted;
        }

        /// <summary>ذخیره ردیف‌های نمایش‌داده‌شده در فایل CSV برای اکسل</summary>
        void Export()
        {
            // With no rows, nothing happens and no dialog opens.
            if (rows.Count == 0) return;
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV (Excel)|*.csv", FileName = "ChangeBook.csv" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                StringBuilder text = new StringBuilder();
                // There are 13 columns: the 12 grid columns plus the record's Summary, which the
                // grid does not show.
                text.AppendLine(string.Join(",", new[] { "زمان", "کاربر", "کار", "سند", "شماره", "تاریخ سند", "طرف حساب", "مبلغ قبلی", "مبلغ جدید", "وضعیت", "در فرم", "کامپیوتر", "شرح" }.Select(Csv)));
                foreach (Row row in rows)
                    text.AppendLine(string.Join(",", new[] { row.Time, row.User, row.Kind, row.Doc, row.Number, row.DocDate, row.Party, row.Before, row.After, row.Status, row.Form, row.Computer, row.Source.Summary }.Select(Csv)));
                try
                {
                    // UTF8Encoding(true) writes a byte-order mark, which lets spreadsheet programs
                    // detect UTF-8 and show the Persian text correctly.
                    File.WriteAllText(dialog.FileName, text.ToString(), new System.Text.UTF8Encoding(true));
                    ShowMessage("ذخیره شد: " + dialog.FileName, false);
                }
                catch (Exception ex)
                {
                    // A write failure is shown in a message box, and the footer message is left
                    // unchanged.
                    AppMessageBox.Show("فایل ذخیره نشد:\n" + ex.Message, "دفتر اصلاحات", System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>قالب سلول CSV</summary>
        static string Csv(string value)
        {
            value = value ?? "";
            // Null becomes empty, quotes are doubled, CR is dropped, LF becomes " | ", and the
            // value is wrapped in quotes; for example, a"b\r\nc becomes "a""b | c".
            return "\"" + value.Replace("\"", "\"\"").Replace("\r", "").Replace("\n", " | ") + "\"";
        }

        /// <summary>ردیف فهرست</summary>
        private sealed class Row
        {
            /// <summary>
            /// A field rather than a property, so data binding, which works with properties, does
            /// not use it for a column; it keeps the original record for the details, cell
            /// colouring, restore and export.
            /// </summary>
            public ChangeBookRow Source;
            /// <summary>
            /// Property names must match the DataPropertyName values set in BuildLayout for the
            /// columns to bind.
            /// </summary>
            public string Time { get; set; }
            public string User { get; set; }
            public string Kind { get; set; }
            public string Doc { get; set; }
            public string Number { get; set; }
            public string DocDate { get; set; }
            public string Party { get; set; }
            public string Before { get; set; }
            public string After { get; set; }
            public string Status { get; set; }
            public string Form { get; set; }
            public string Computer { get; set; }
        }
    }
}
