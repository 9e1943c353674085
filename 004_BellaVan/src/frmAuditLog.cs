/*
 * Shows audit-log entries for a date range, user, action and search text in a grid, with a details
 * pane, CSV export and restore of deleted records. The constructor builds all controls, OnLoad
 * places the filter fields once and fills the user list, and OnShown, F5, Enter in the search box
 * and the show button all call LoadReport. LoadReport checks the dates, builds a
 * clsAuditLog.Filter, reads the entries and turns each into a Row held in the rows field. Grid
 * indexes map one-to-one onto that list, so cell formatting, the details pane, restore and export
 * all read the selected entry from it. Restore goes through ConfirmAndRestore and then reloads the
 * report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using BellaVan.Forms_Report;

namespace BellaVan
{
    public class frmAuditLog : frmJaltelin
    {
        /// <summary>
        /// Bound as the grid's DataSource, so grid row i is rows[i]; handlers rely on this to find
        /// the source entry. Each LoadReport replaces the whole list. It starts empty, so export
        /// and restore do nothing useful before the first load.
        /// </summary>
        private List<Row> rows = new List<Row>();
        /// <summary>
        /// Keeps the one-time setup in OnLoad from running twice, which would place the fields
        /// again and add the user list a second time.
        /// </summary>
        private bool placed;

        private SettingsCard cardFilter;
        private MaskedTextBox mskFrom, mskTo;
        private ComboBox cmbUser, cmbAction;
        private TextBox txtSearch, txtDetails;
        private Button btnShow, btnExport, btnRestore, btnSettings;
        private DataGridView grid;
        private Label lblCount, lblMessage;
        /// <summary>
        /// Pseudo-action added as the last item of the action combo. LoadReport turns it into
        /// OnlyRestorable instead of sending it as an action name.
        /// </summary>
        private const string RestorableFilter = "حذف\u200Cهای بازیابی\u200Cنشده";

        public frmAuditLog()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "لاگ سیستم";
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Caps the client area at 1180x800 but shrinks it to fit the working area less a
            // margin; a 1024-wide work area gives a width of 1004.
            ClientSize = new Size(Math.Min(1180, area.Width - 20), Math.Min(800, area.Height - 40));
            MinimumSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            Color header = Color.FromArgb(79, 70, 229);

            mskFrom = new MaskedTextBox { Masked = Mask.Persian, Text = "13" };
            mskTo = new MaskedTextBox { Masked = Mask.Persian, Text = "13" };
            cmbUser = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.0f) };
            cmbAction = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.0f)
            };
            // Item order matters. Index 0 is the "all" entry, which LoadReport treats as no action
            // filter. The real actions come next, and RestorableFilter is last.
            cmbAction.Items.Add("همه کارها");
            cmbAction.Items.AddRange(clsAuditLog.Actions);
            cmbAction.Items.Add(RestorableFilter);
            cmbAction.SelectedIndex = 0;
            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.0f) };
            txtSearch.KeyDown += (s, e) =>
            {
                // SuppressKeyPress stops the Enter key from reaching the text box after it has
                // started the report.
                if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; LoadReport(); }
            };

            btnShow = CheckFormKit.NewButton("نمایش (F5)", true);
            btnShow.Click += (s, e) => LoadReport();

            cardFilter = CheckFormKit.FieldCard("فیلتر گزارش", header);

            lblCount = new Label();
            Panel cardGrid = CheckFormKit.Card("رویدادهای ثبت\u200Cشده", lblCount, header);
            grid = CheckFormKit.Grid();
            grid.RowTemplate.Height = 28;
            // Each column's name becomes "clm" plus the Row property it binds to.
            // Grid_CellFormatting finds the action column as "clmAction", so renaming a property
            // or column here must keep both in step.
            AddColumn("Time", "زمان", 160);
            AddColumn("User", "کاربر", 120);
            AddColumn("Action", "کار", 230);
            AddColumn("Status", "وضعیت", 150);
            AddColumn("Table", "بخش", 140);
            AddColumn("Record", "شماره رکورد", 90);
            AddColumn("Form", "در فرم", 170);
            // The summary column takes the leftover width but never shrinks below 200 pixels.
            DataGridViewTextBoxColumn markCol = AddColumn("Summary", "خلاصه", 260); markCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill; markCol.MinimumWidth = 200;
            AddColumn("Computer", "کامپیوتر", 150);
            grid.CellFormatting += Grid_CellFormatting;
            // Both events refresh the pane, because ShowDetails reads CurrentRow and either event
            // can move it.
            grid.SelectionChanged += (s, e) => ShowDetails();
            grid.CurrentCellChanged += (s, e) => ShowDetails();
            CheckFormKit.CardBody(cardGrid).Controls.Add(grid);

            Panel cardDetails = CheckFormKit.Card(@"جزئیات (مقدار قبلی ← مقدار جدید)", new Label(), CheckFormKit.Teal);
            txtDetails = new TextBox
            {
                Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None, BackColor = Color.White, RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.0f)
            };
            CheckFormKit.CardBody(cardDetails).Controls.Add(txtDetails);

            TableLayoutPanel root = CheckFormKit.Root(new float[] { 128, 0, 0 });
            // Rows 1 and 2 from Root are replaced so the height left after the filter card is
            // split 68/32 between the grid and the details pane.
            root.RowStyles[1] = new RowStyle(SizeType.Percent, 68);
            root.RowStyles[2] = new RowStyle(SizeType.Percent, 32);
            root.Controls.Add(cardFilter, 0, 0);
            root.Controls.Add(cardGrid, 0, 1);
            root.Controls.Add(cardDetails, 0, 2);

            lblMessage = new Label();
            btnExport = CheckFormKit.NewButton("ذخیره در اکسل" + Environment.NewLine + "(CSV)", false);
            btnExport.Width = 150;
            btnExport.Click += (s, e) => Export();

            btnRestore = CheckFormKit.NewButton("بازیابی رکورد حذف\u200Cشده" + Environment.NewLine + "(Ctrl+R)", true);
            btnRestore.Width = 200;
            // Stays disabled until ShowDetails finds a selected entry that is restorable and the
            // user may restore.
            btnRestore.Enabled = false;
            btnRestore.Click += (s, e) => RestoreSelected();

            btnSettings = CheckFormKit.NewButton("تنظیم لاگ کاربران" + Environment.NewLine + "(F9)", false);
            btnSettings.Width = 170;
            btnSettings.Click += (s, e) => OpenSettings();

            Button btnChangeBook = CheckFormKit.NewButton("دفتر اصلاحات" + Environment.NewLine + "(اسناد)", false);
            btnChangeBook.Width = 140;
            // Opens the change book only when clsAccess.Demand grants the permission for this
            // form.
            btnChangeBook.Click += (s, e) => { if (clsAccess.Demand("tools.changebook.open", this)) using (frmChangeBook form = new frmChangeBook()) form.ShowDialog(this); };

            Button btnExit = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnExit.Name = "btnExitAuditLog";
            btnExit.Width = 120;
            btnExit.Click += (s, e) => Close();

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { btnExit, btnExport, btnRestore, btnSettings, btnChangeBook }));
            Controls.Add(CheckFormKit.Banner("لاگ سیستم",
                "حذف، بازیابی، دسترسی رد شده، تغییر دسترسی و تنظیمات و هشدارها همیشه ثبت می\u200Cشوند؛ " +
                "بقیه برای هر کاربر از «تنظیم لاگ کاربران»   •   F5 نمایش   •   F9 تنظیم   •   Ctrl+R بازیابی", "\uE81C", header));
        }

        /// <summary>
        /// Wraps CheckFormKit.AddColumn and binds the column to the Row property of the same name,
        /// so values flow from Row into the grid without extra code.
        /// </summary>
        private DataGridViewTextBoxColumn AddColumn(string property, string header, int width)
        {
            DataGridViewTextBoxColumn col = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            col.DataPropertyName = property;
            return col;
        }

        /// <summary>
        /// Lays the filter fields out right to left from the card's right edge. Each x is the
        /// previous x less that field's width and an 8-pixel gap, with an extra 40 after the date
        /// pair. For a 1148-wide card: from 1002, to 864, user 686. The right anchor keeps them
        /// attached on resize.
        /// </summary>
        private void PlaceFields()
        {
            const AnchorStyles map = AnchorStyles.Top | AnchorStyles.Right;
            const int top = 44;

            int x = cardFilter.Width - 16 - 130;
            CheckFormKit.PlaceField(cardFilter, "از تاریخ", mskFrom, x, 130, top, map);
            x -= 130 + 8;
            CheckFormKit.PlaceField(cardFilter, "تا تاریخ", mskTo, x, 130, top, map);
            x -= 130 + 8 + 40;
            CheckFormKit.PlaceField(cardFilter, "کاربر", cmbUser, x, 170, top, map);
            x -= 170 + 8;
            CheckFormKit.PlaceField(cardFilter, "کار", cmbAction, x, 150, top, map);
            x -= 150 + 8;
            CheckFormKit.PlaceField(cardFilter, "جستجو (بخش، رکورد، فرم یا مقدار)", txtSearch, x, 220, top, map);
            x -= 220 + 8;
            CheckFormKit.PlaceButton(cardFilter, btnShow, x, 110, top, map);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Forces layout first so cardFilter.Width holds its real width before PlaceFields
                // computes positions from it.
                PerformLayout();
                PlaceFields();
                clsDateInput.SetReportRange(mskFrom, mskTo);
                // Placeholder at index 0 with UserID 0, the same value LoadReport sends when no
                // AccessUser is selected.
                cmbUser.Items.Add(new AccessUser { UserID = 0, Name = "همه کاربران" });
                // If the user list cannot be read, the error is logged and only the placeholder
                // remains, so the form still opens.
                try { foreach (AccessUser row in clsAccess.Users()) cmbUser.Items.Add(row); }
                catch (Exception ex)
                { clsErrorLog.Write(ex, "فهرست کاربران لاگ سیستم"); }
                cmbUser.SelectedIndex = 0;
                placed = true;
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Loading here lets the form appear before the read. Focus moves to the grid only when
            // it has rows.
            LoadReport();
            if (grid.RowCount > 0) grid.Focus();
        }

        /// <summary>
        /// Handles the shortcuts at form level before any child control sees them; returning true
        /// consumes the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F5) { LoadReport(); return true; }
            if (keyData == (Keys.Control | Keys.R)) { RestoreSelected(); return true; }
            if (keyData == Keys.F9) { OpenSettings(); return true; }
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Checks the date range, builds the filter, reads the log and rebinds the grid. On invalid
        /// dates or a read failure it returns early and leaves the previous rows on screen.
        /// </summary>
        private void LoadReport()
        {
            DateTime? from = CheckReports.ParseDate(mskFrom.Text);
            DateTime? to = CheckReports.ParseDate(mskTo.Text);
            if (!from.HasValue || !to.HasValue)
            {
                ShowMessage("تاریخ شروع و پایان را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", true);
                (from.HasValue ? mskTo : mskFrom).Focus();
                return;
            }
            // Equal dates pass; only a start date after the end date is rejected.
            if (from.Value > to.Value)
            {
                ShowMessage("تاریخ شروع از تاریخ پایان بزرگ\u200Cتر است.", true);
                mskFrom.Focus();
                return;
            }

            // Action and OnlyRestorable never both apply. Index 0 gives neither, the last item
            // gives only OnlyRestorable, and any other item gives only Action. The search text is
            // passed as typed, even when empty.
            clsAuditLog.Filter filter = new clsAuditLog.Filter
            {
                From = from.Value, To = to.Value,
                UserID = cmbUser.SelectedItem is AccessUser ? ((AccessUser)cmbUser.SelectedItem).UserID : (short)0,
                Action = cmbAction.SelectedIndex > 0 && (string)cmbAction.SelectedItem != RestorableFilter
                    ? (string)cmbAction.SelectedItem : null,
                OnlyRestorable = cmbAction.SelectedIndex > 0 && (string)cmbAction.SelectedItem == RestorableFilter,
                Text = txtSearch.Text
            };

            // The finally block resets the cursor on both success and failure. The catch returns
            // before rows or the grid change.
            Cursor = Cursors.WaitCursor;
            List<AuditLogRow> data;
            try { data = clsAuditLog.Read(filter); }
            catch (Exception ex) { clsErrorLog.Write(ex, "لاگ سیستم"); ShowMessage("گزارش خوانده نشد: " + ex.Message, true); return; }
            finally { Cursor = Cursors.Default; }

            // Time joins the Persian date and an invariant 24-hour time with two spaces. User
            // falls back to the numeric ID and Table to the internal table name when the display
            // text is empty.
            rows = data.Select(r => new Row
            {
                Source = r,
                Time = clsPublic.ConvertEnglishDateToPersianDate(r.LogTime) + "  " + r.LogTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
                User = r.UserName.Length > 0 ? r.UserName : r.UserID.ToString(),
                Computer = r.Computer,
                Action = ActionText(r),
                Table = r.TableTitle.Length > 0 ? r.TableTitle : r.TableName,
                Record = r.RecordKey,
                Form = r.FormTitle,
                Summary = FirstLines(r.Details),
                Status = StatusOf(r)
            }).ToList();
            // Clearing first makes the grid drop its old binding before the new list is bound.
            grid.DataSource = null;
            grid.DataSource = rows;
            lblCount.Text = rows.Count.ToString("#,0") + " ردیف";
            // When the count reaches filter.MaxRows, the result was probably cut off, so a red
            // warning is shown; below that the message is cleared.
            ShowMessage(rows.Count >= filter.MaxRows
                ? "فقط " + filter.MaxRows.ToString("#,0") + " ردیف آخر نمایش داده شد؛ بازه یا فیلتر را محدودتر کنید."
                : "", rows.Count >= filter.MaxRows);
            // Refreshes the pane and the restore button for the new current row, or clears the
            // pane when nothing is selected.
            ShowDetails();
        }

        /// <summary>
        /// Builds the action cell text. Form-open entries get the table title, or if it is empty
        /// the trimmed first line of Details, so an empty title with Details "X\nY" gives the
        /// action followed by ": X". Warning entries get the title when present; all other actions
        /// stay as they are.
        /// </summary>
        private static string ActionText(AuditLogRow r)
        {
            if (r.Action == "باز کردن فرم")
            {
                string what = r.TableTitle.Length > 0
                    ? r.TableTitle : (r.Details ?? "").Split('\n')[0].Trim();
                return what.Length > 0 ? r.Action + ": " + what : r.Action;
            }
            return r.Action == "هشدار" && r.TableTitle.Length > 0
                ? r.Action + ": " + r.TableTitle : r.Action;
        }

        private void OpenSettings()
        {
            // Checks the permission before opening the dialog. The report is not reloaded after
            // the dialog closes.
            if (!clsLogSettings.CanEdit)
            {
                ShowMessage("فقط کاربر اصلی یا مدیر کاربران می\u200Cتواند تنظیم لاگ را عوض کند.", true);
                return;
            }
            using (frmLogSettings form = new frmLogSettings())
            {
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Restore entries get a done status. Delete entries with a RestoreKind show restored or
        /// still restorable, depending on RestoredTime. Other deletes and all other actions stay
        /// blank.
        /// </summary>
        private static string StatusOf(AuditLogRow r)
        {
            if (r.Action == "بازیابی") return "بازیابی انجام شد";
            if (r.Action != "حذف") return "";
            if (!r.RestoreKind.HasValue) return "";
            return r.RestoredTime.HasValue ? "بازیابی شد" : "حذف شده - قابل بازیابی";
        }

        /// <summary>
        /// Makes a one-line grid summary from the first three lines of details joined by bullets.
        /// "a\nb\nc\nd\ne" becomes "a  •  b  •  c  • …".
        /// </summary>
        private static string FirstLines(string details)
        {
            if (string.IsNullOrEmpty(details)) return "";
            string[] lines = details.Split('\n');
            string head = string.Join("  •  ", lines.Take(3));
            return lines.Length > 3 ? head + "  • …" : head;
        }

        private void ShowDetails()
        {
            // The bounds check keeps a stale grid row from indexing past a list that has just been
            // replaced.
            Row row = grid.CurrentRow != null && grid.CurrentRow.Index >= 0 && grid.CurrentRow.Index < rows.Count
                ? rows[grid.CurrentRow.Index] : null;
            if (row == null) { txtDetails.Text = ""; return; }
            AuditLogRow r = row.Source;

            StringBuilder text = new StringBuilder();
            text.AppendLine(row.Time + "   •   " + row.User + "   •   " + r.Action
                + (r.Computer.Length > 0 ? "   •   کامپیوتر: " + r.Computer : ""));
            // Adds the internal table name in parentheses only when it differs from the shown
            // section name.
            if (row.Table.Length > 0)
                text.AppendLine("بخش: " + row.Table
                    + (r.TableName.Length > 0 && r.TableName != row.Table ? " (" + r.TableName + ")" : "")
                    + (r.RecordKey.Length > 0 ? "   •   رکورد: " + r.RecordKey : ""));
            if (r.FormTitle.Length > 0) text.AppendLine("فرم: " + r.FormTitle);
            if (r.Action == "حذف" && r.RestoreKind.HasValue)
                text.AppendLine(r.RestoredTime.HasValue
                    ? "وضعیت: این رکورد توسط " + r.RestoredBy + " در " + clsPublic.ConvertEnglishDateToPersianDate(r.RestoredTime.Value)
                        + " " + r.RestoredTime.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + " بازیابی شد"
                    : "وضعیت: حذف شده و در هیچ گزارش و عملیاتی حساب نمی\u200Cشود؛ با «بازیابی رکورد حذف\u200Cشده» برمی\u200Cگردد");
            text.AppendLine();
            // The multiline TextBox needs Environment.NewLine to break lines; a bare "\n" would
            // not.
            text.Append((r.Details ?? "").Replace("\n", Environment.NewLine));
            // clsChangeCompare.Describe may return null, in which case no structured block is
            // added.
            string structured = clsChangeCompare.Describe(r);
            if (structured != null)
            {
                text.AppendLine(); text.AppendLine();
                text.Append(structured.Replace("\n", Environment.NewLine));
            }
            txtDetails.Text = clsDigits.Convert(text.ToString());
            // The button state follows each selection and needs both a restorable entry and
            // restore rights.
            btnRestore.Enabled = r.IsRestorable && clsRecycleBin.CanRestore;
        }

        /// <summary>
        /// Checks the selection and permission first. A null from ConfirmAndRestore means cancelled
        /// or already reported as failed. On success the report reloads to update the status, and
        /// the message comes afterwards because LoadReport overwrites lblMessage.
        /// </summary>
        private void RestoreSelected()
        {
            Row row = grid.CurrentRow != null && grid.CurrentRow.Index >= 0 && grid.CurrentRow.Index < rows.Count
                ? rows[grid.CurrentRow.Index] : null;
            if (row == null || !row.Source.IsRestorable)
            {
                ShowMessage("ردیف انتخاب\u200Cشده یک حذف بازیابی\u200Cنشده نیست.", true);
                return;
            }
            if (!clsRecycleBin.CanRestore)
            {
                ShowMessage("فقط کاربر اصلی یا مدیر کاربران می\u200Cتواند رکورد حذف\u200Cشده را بازیابی کند.", true);
                return;
            }
            string message = ConfirmAndRestore(this, row.Source);
            if (message == null) return;
            LoadReport();
            ShowMessage(message, false);
        }

        /// <summary>
        /// Static and given an owner form so other forms can run the same confirm-and-restore flow.
        /// Returns the success message, or null after a cancel, a pre-check failure or a failed
        /// restore; each failure has already been shown in a dialog.
        /// </summary>
        internal static string ConfirmAndRestore(Form owner, AuditLogRow entry)
        {
            List<AuditLogRow> restorable;
            List<string> similar;
            try
            {
                // Reads the entries that will be restored together and any similar items entered
                // again since the delete. A failure in either aborts before anything is changed.
                restorable = clsAuditLog.ReadRestorable(entry);
                similar = clsRecycleBin.FindSimilar(entry);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "بررسی قبل از بازیابی");
                AppMessageBox.Show(owner, clsDigits.Convert("بررسی قبل از بازیابی انجام نشد: " + ex.Message),
                    "بازیابی رکورد حذف\u200Cشده", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            StringBuilder confirm = new StringBuilder();
            confirm.AppendLine("این رکوردها بازیابی می\u200Cشوند (" + restorable.Count.ToString(CultureInfo.InvariantCulture) + " مورد):");
            // Lists at most 12 entries; with 15 the dialog shows 12 bullets and then "• ...".
            foreach (AuditLogRow item in restorable.Take(12))
                confirm.AppendLine("• " + (item.TableTitle.Length > 0 ? item.TableTitle : item.TableName)
                    + (item.RecordKey.Length > 0 ? " شماره " + item.RecordKey : ""));
            if (restorable.Count > 12) confirm.AppendLine("• ...");
            // Re-entered similar items, up to 8, are listed with a duplicate warning and change
            // the icon to Warning.
            if (similar.Count > 0)
            {
                confirm.AppendLine();
                confirm.AppendLine("هشدار: بعد از حذف، مورد مشابهی دوباره ثبت شده است:");
                foreach (string item in similar.Take(8)) confirm.AppendLine("• " + item);
                confirm.AppendLine();
                confirm.AppendLine("با بازیابی، هر دو در گزارش\u200Cها و حساب\u200Cها حساب می\u200Cشوند و ممکن است سند تکراری شود.");
            }
            confirm.AppendLine();
            confirm.AppendLine(similar.Count > 0 ? "با این حال بازیابی شود؟" : "بازیابی شود؟");

            // Button2 (No) is the default, so pressing Enter does not restore.
            if (AppMessageBox.Show(owner, clsDigits.Convert(confirm.ToString()), "بازیابی رکورد حذف\u200Cشده",
                    MessageBoxButtons.YesNo, similar.Count > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) return null;

            RestoreResult result;
            owner.Cursor = Cursors.WaitCursor;
            // An exception from Restore is not caught here; the finally block only resets the
            // cursor.
            try { result = clsRecycleBin.Restore(entry); }
            finally { owner.Cursor = Cursors.Default; }
            if (!result.Ok)
            {
                AppMessageBox.Show(owner, clsDigits.Convert(result.Message), "بازیابی رکورد حذف\u200Cشده",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            return result.Message;
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Skips out-of-range rows. String cells have their digits converted and are marked as
            // formatted.
            if (e.RowIndex < 0 || e.RowIndex >= rows.Count) return;
            if (e.Value is string) { e.Value = clsDigits.Convert((string)e.Value); e.FormattingApplied = true; }
            if (grid.Columns[e.ColumnIndex].Name != "clmAction") return;
            // Colours the action cell from the raw Source.Action, not from the shown text, which
            // may carry a ": title" suffix.
            string action = rows[e.RowIndex].Source.Action;
            e.CellStyle.ForeColor = action == "حذف" || action == "دسترسی رد شد" ? CheckFormKit.Danger
                : action == "ثبت" || action == "بازیابی" ? CheckFormKit.Success
                    : action == "اصلاح" ? Color.FromArgb(194, 65, 12)
                        : action == "تغییر دسترسی" || action == "تنظیم لاگ" ? Color.FromArgb(79, 70, 229)
                            : action == "هشدار" ? CheckFormKit.WarnInk
                                : CheckFormKit.Muted;
        }

        /// <summary>
        /// Warnings show in the danger colour and other text in the muted colour; empty text clears
        /// the footer message.
        /// </summary>
        private void ShowMessage(string text, bool warn)
        {
            lblMessage.Text = clsDigits.Convert(text);
            lblMessage.ForeColor = warn ? CheckFormKit.Danger : CheckFormKit.Muted;
        }

        /// <summary>
        /// Writes the rows currently loaded, not the whole log. The columns differ from the grid:
        /// the full Details replace Summary and Status is left out. The UTF-8 BOM helps spreadsheet
        /// programs such as Excel detect the encoding.
        /// </summary>
        private void Export()
        {
            if (rows.Count == 0) return;
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV (Excel)|*.csv", FileName = "SystemLog.csv" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                StringBuilder text = new StringBuilder();
                text.AppendLine(string.Join(",", new[] { "زمان", "کاربر", "کامپیوتر", "کار", "بخش", "رکورد", "فرم", "جزئیات" }.Select(Csv)));
                foreach (Row row in rows)
                    text.AppendLine(string.Join(",", new[] { row.Time, row.User, row.Computer, row.Action, row.Table, row.Record, row.Form, row.Source.Details }.Select(Csv)));
                try
                {
                    File.WriteAllText(dialog.FileName, text.ToString(), new UTF8Encoding(true));
                    ShowMessage("ذخیره شد: " + dialog.FileName, false);
                }
                catch (Exception ex)
                {
                    AppMessageBox.Show("فایل ذخیره نشد:\n" + ex.Message, "لاگ سیستم", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Quotes every field, doubles inner quotes, drops CR and turns LF into " | " so each
        /// record stays on one line; a"b\nc becomes "a""b | c".
        /// </summary>
        private static string Csv(string value)
        {
            value = value ?? "";
            return "\"" + value.Replace("\"", "\"\"").Replace("\r", "").Replace("\n", " | ") + "\"";
        }

        /// <summary>
        /// Display projection of one AuditLogRow. Grid binding reads only properties, so the public
        /// field Source never becomes a column and keeps the original entry for details, colouring,
        /// restore and export.
        /// </summary>
        private sealed class Row
        {
            public AuditLogRow Source;
            public string Time { get; set; }
            public string User { get; set; }
            public string Computer { get; set; }
            public string Action { get; set; }
            public string Table { get; set; }
            public string Record { get; set; }
            public string Form { get; set; }
            public string Summary { get; set; }
            public string Status { get; set; }
        }
    }
}
