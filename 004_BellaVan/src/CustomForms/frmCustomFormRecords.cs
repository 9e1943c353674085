/*
 * Lists the saved records of one custom form in a grid and lets the user add, edit, delete, print,
 * open linked postings and export to CSV. Reload fetches the records for the date range in the two
 * date boxes into `all`. ApplyFilter then narrows them by the filter dialog's rules and the search
 * text into `shown` and rebuilds the grid, so typing and filtering never go back to the database.
 * Each grid row keeps its CustomRecord in Tag, and the Selected property reads it back for every
 * toolbar action. After an entry dialog closes, or a delete succeeds, the list is reloaded and the
 * same record is reselected when it is still shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// رکوردهای ثبت‌شدهٔ یک فرم سفارشی: بازهٔ تاریخ، جستجو و فیلتر روی فیلدها، ثبت و اصلاح
    /// رکورد در frmCustomFormEntry، حذف، چاپ، سند مرتبط و خروجی Excel.
    /// </summary>
    public class frmCustomFormRecords : frmJaltelin
    {
        /// <summary>
        /// Form definition whose fields, links, title and accent colour drive the columns and every
        /// database call.
        /// </summary>
        private readonly CustomFormDef def;
        private DataGridView grid;
        private TextBox txtFrom, txtTo, txtSearch;
        private Label lblCount, lblMessage, lblTotals;
        private Button btnFilter;
        /// <summary>
        /// Records returned by the last Reload for the date range; the list is replaced as a whole,
        /// never edited in place.
        /// </summary>
        private List<CustomRecord> all = new List<CustomRecord>();
        /// <summary>
        /// Subset of `all` currently in the grid, in the same order as its rows; ExportCsv checks
        /// it for emptiness.
        /// </summary>
        private List<CustomRecord> shown = new List<CustomRecord>();
        /// <summary>
        /// Field rules from frmCustomFormFilter, applied together with the search text.
        /// </summary>
        private List<RecordFilter> filters = new List<RecordFilter>();
        /// <summary>
        /// Fields that get their own grid column: marked ShowInList and neither a nested grid nor
        /// an attachment.
        /// </summary>
        private List<CustomField> listFields;

        public frmCustomFormRecords(CustomFormDef def)
        {
            this.def = def;
            ModernFields = false;
            KeyPreview = true;
            Text = "رکوردهای " + def.Title;
            var wa = Screen.PrimaryScreen.WorkingArea;
            // Caps the window at 1220x760 but shrinks it to fit the primary screen's working area
            // on smaller displays.
            ClientSize = new Size(Math.Min(1220, wa.Width - 20), Math.Min(760, wa.Height - 40));
            MinimumSize = new Size(900, 520);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            listFields = def.ValueFields.Where(f => f.ShowInList && !f.IsGrid && f.Type != FieldType.Attachment).ToList();
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            Color accent = def.AccentColor;
            lblCount = new Label();
            Panel card = CheckFormKit.Card("رکوردها", lblCount, accent);

            grid = CheckFormKit.Grid();
            grid.RowTemplate.Height = 32;
            CheckFormKit.AddColumn(grid, "clmNumber", "شماره", 80);
            CheckFormKit.AddColumn(grid, "clmDate", "تاریخ", 95);
            // The link column exists only when the form defines links, and ApplyFilter adds its
            // cell under the same condition so cells stay aligned with columns.
            if (def.Links.Count > 0) CheckFormKit.AddColumn(grid, "clmLink", "مرتبط با", 180);
            foreach (var f in listFields)
            {
                // Column names are f_ plus the field key; numeric fields get a narrower,
                // left-aligned column.
                var c = CheckFormKit.AddColumn(grid, "f_" + f.Key, f.Label, f.IsNumeric ? 120 : 150);
                if (f.IsNumeric) c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            }
            CheckFormKit.AddColumn(grid, "clmPosts", "سند ثبت‌شده", 150);
            CheckFormKit.AddColumn(grid, "clmUser", "کاربر", 100);
            // Stretches the third column from the end, which is the last list field, or the link
            // or date column when there are no list fields; e.g. no links and two list fields give
            // six columns, so index 3, the second field, fills.
            if (grid.Columns.Count > 0) grid.Columns[grid.Columns.Count - 3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Only a data row opens for editing; a header double-click reports RowIndex -1.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) EditRecord(); };

            var tools = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 50, FlowDirection = FlowDirection.RightToLeft,
                RightToLeft = RightToLeft.No, WrapContents = false, Padding = new Padding(12, 6, 12, 4), BackColor = Color.White
            };
            txtFrom = DateBox(); txtTo = DateBox();
            txtSearch = new TextBox { Width = 180, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5f), Margin = new Padding(0, 8, 6, 0) };
            // Search runs live on every keystroke against the records already loaded.
            txtSearch.TextChanged += (s, e) => ApplyFilter();
            // Kept in a field so ApplyFilter can show the number of active rules on its caption.
            btnFilter = frmCustomForms.Tool("فیلتر", null, 0xE71C, false, EditFilter);
            // The panel flows right to left, so the first control listed sits at the right edge.
            foreach (Control c in new Control[]
            {
                frmCustomForms.Tool("ثبت جدید", "Ins", 0xE710, true, NewRecord),
                frmCustomForms.Tool("اصلاح", "F3", 0xE70F, false, EditRecord),
                frmCustomForms.Tool("حذف", "Del", 0xE74D, false, DeleteRecord),
                frmCustomForms.Tool("چاپ", "F4", 0xE749, false, PrintRecord),
                frmCustomForms.Tool("سند مرتبط", "F6", 0xE8A7, false, OpenPosts),
                Caption("از تاریخ"), txtFrom, Caption("تا"), txtTo,
                frmCustomForms.Tool("نمایش", "F5", 0xE72C, false, Reload),
                Caption("جستجو"), txtSearch, btnFilter,
                frmCustomForms.Tool("Excel", null, 0xE80A, false, ExportCsv)
            })
                tools.Controls.Add(c);

            lblTotals = new Label
            {
                Dock = DockStyle.Bottom, Height = 34, ForeColor = CheckFormKit.Ink, Font = CheckFormKit.Bold(9f),
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleRight, Padding = new Padding(14, 0, 14, 0), BackColor = Color.White
            };
            Panel body = CheckFormKit.CardBody(card);
            body.Controls.Add(grid);
            body.Controls.Add(lblTotals);
            body.Controls.Add(tools);

            TableLayoutPanel surface = CheckFormKit.Root(new float[1]);
            surface.Controls.Add(card, 0, 0);

            lblMessage = new Label();
            Button btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Width = 110;
            btnClose.Click += (s, e) => Close();
            Controls.Add(surface);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { btnClose }));
            // The banner shows the form's description, or a summary of shortcut keys when none is
            // set.
            Controls.Add(CheckFormKit.Banner(def.Title, string.IsNullOrEmpty(def.Description)
                ? "رکوردهای ثبت‌شده   •   Ins ثبت جدید   •   F3 اصلاح   •   F4 چاپ   •   F5 نمایش"
                : def.Description, def.GlyphText, accent));
        }

        private static TextBox DateBox()
        {
            return new TextBox { Width = 95, RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, Font = CheckFormKit.Regular(9.5f), Margin = new Padding(0, 8, 6, 0), MaxLength = 10 };
        }

        private static Label Caption(string text)
        {
            return new Label { Text = text, AutoSize = true, ForeColor = CheckFormKit.Muted, Margin = new Padding(0, 12, 4, 0), RightToLeft = RightToLeft.Yes };
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Records are first loaded here, after the window is visible, not in the constructor;
            // the grid then takes focus so arrow keys and Enter act on rows.
            Reload();
            grid.Focus();
        }

        private CustomRecord Selected
        {
            // Null when no row is current; otherwise the record ApplyFilter stored in the row's
            // Tag.
            get { return grid.CurrentRow == null ? null : grid.CurrentRow.Tag as CustomRecord; }
        }

        private void Reload()
        {
            // Remembers the selected record's Id so the same record can be reselected after the
            // refresh; 0 when nothing is selected.
            long keep = Selected == null ? 0 : Selected.Id;
            // The date texts are passed exactly as typed in the two boxes.
            try { all = CustomFormDb.Records(def.Id, txtFrom.Text, txtTo.Text, null); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "رکوردهای فرم سفارشی");
                AppMessageBox.Show(this, "خواندن رکوردها ممکن نشد:\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // On failure the list is emptied rather than left stale, so the grid shows no
                // records.
                all = new List<CustomRecord>();
            }
            ApplyFilter(keep);
        }

        /// <summary>
        /// Used when the search or filters change, keeping the current selection.
        /// </summary>
        private void ApplyFilter() { ApplyFilter(Selected == null ? 0 : Selected.Id); }

        private void ApplyFilter(long keep)
        {
            // The key and each record's search text both go through CustomValue.Ascii, so they are
            // compared in the same form; an empty key matches every record.
            string key = CustomValue.Ascii(txtSearch.Text.Trim());
            // A record must pass all filter rules via CustomFormReport.Matches and contain the key
            // anywhere in its search text.
            shown = all.Where(r => CustomFormReport.Matches(def, r, filters) && (key.Length == 0 || SearchText(r).Contains(key))).ToList();
            grid.Rows.Clear();
            foreach (var r in shown)
            {
                // Cells are added in the column order built in BuildLayout: number, date, optional
                // link, list fields, postings, user.
                var cells = new List<object> { clsDigits.Convert(CustomFormDb.NumberText(def, r)), clsDigits.Convert(r.Date) };
                if (def.Links.Count > 0) cells.Add(r.LinkTitle);
                foreach (var f in listFields) cells.Add(CustomFormPrint.Display(f, r.Value(f.Key)));
                cells.Add(string.Join("، ", r.Posts.Select(p => clsDigits.Convert(p.Title))));
                cells.Add(r.UserName);
                int i = grid.Rows.Add(cells.ToArray());
                grid.Rows[i].Tag = r;
                // Makes the remembered record current; if it is no longer shown, the loop leaves
                // the current cell where the grid put it.
                if (r.Id == keep) grid.CurrentCell = grid.Rows[i].Cells[0];
            }
            // Shows e.g. "12 of 40" records when the search or filters hide some, or just the
            // count when every loaded record is shown.
            lblCount.Text = clsDigits.Convert(shown.Count.ToString("#,0") + " رکورد" + (shown.Count != all.Count ? " از " + all.Count.ToString("#,0") : ""));
            btnFilter.Text = filters.Count > 0 ? clsDigits.Convert("فیلتر (" + filters.Count + ")") : "فیلتر";
            // Totals are keyed by field label and summed over the shown records; only those whose
            // label belongs to a listed column are displayed.
            var totals = CustomFormReport.Totals(def, shown).Where(t => listFields.Any(f => f.Label == t.Key)).ToList();
            lblTotals.Text = totals.Count == 0 ? "" : string.Join("   •   ", totals.Select(t => "جمع " + t.Key + ": " + CustomValue.FormatNumber(t.Value, 2)));
        }

        private string SearchText(CustomRecord r)
        {
            var sb = new StringBuilder();
            sb.Append(CustomFormDb.NumberText(def, r)).Append(' ').Append(r.Date).Append(' ').Append(r.LinkTitle);
            // Every value field is searched, including ones without a list column; fields with no
            // value add nothing.
            foreach (var f in def.ValueFields) { var v = r.Value(f.Key); if (v != null) sb.Append(' ').Append(v.Text); }
            return CustomValue.Ascii(sb.ToString());
        }

        private void EditFilter()
        {
            using (var dlg = new frmCustomFormFilter(def, filters))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                // Filters change only when the dialog is confirmed.
                filters = dlg.Filters;
            }
            ApplyFilter();
        }

        private void NewRecord()
        {
            using (var entry = new frmCustomFormEntry(def, null, null)) entry.ShowDialog(this);
            // Reloads whether or not a record was saved, so a new one appears.
            Reload();
        }

        private void EditRecord()
        {
            var r = Selected;
            if (r == null) return;
            CustomRecord full;
            // Edits the fully loaded record; a null result or an error falls back to the list row,
            // and the error is logged.
            try { full = CustomFormDb.LoadRecord(r.Id) ?? r; }
            catch (Exception ex) { clsErrorLog.Write(ex, "رکورد فرم سفارشی"); full = r; }
            using (var entry = new frmCustomFormEntry(def, full, null)) entry.ShowDialog(this);
            Reload();
        }

        private void DeleteRecord()
        {
            var r = Selected;
            if (r == null) return;
            if (AppMessageBox.Show(this, clsDigits.Convert("رکورد شماره " + CustomFormDb.NumberText(def, r) + " «" + def.Title + "» حذف شود؟"),
                    "حذف", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Reloads only when the delete reports success.
            if (CustomFormDb.DeleteRecord(def, r)) Reload();
        }

        private void PrintRecord()
        {
            var r = Selected;
            if (r == null) return;
            // Prints the fully loaded record, or the list row when loading returns null.
            CustomFormPrint.PrintRecord(this, def, CustomFormDb.LoadRecord(r.Id) ?? r);
        }

        private void OpenPosts()
        {
            var r = Selected;
            if (r == null) return;
            // No postings gives a footer message, exactly one opens directly, and more than one
            // shows a menu to choose from.
            if (r.Posts.Count == 0) { lblMessage.Text = "این رکورد فاکتور یا سند ثبت‌شده ندارد."; return; }
            if (r.Posts.Count == 1) { CustomFormPosting.OpenPost(this, r.Posts[0]); return; }
            var menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5F) };
            foreach (var p in r.Posts)
            {
                // Each menu item captures its own posting.
                var target = p;
                menu.Items.Add(clsDigits.Convert("مشاهده " + p.Title), null, (s, e) => CustomFormPosting.OpenPost(this, target));
            }
            // Disposal is deferred through BeginInvoke so the strip is not disposed inside its own
            // Closed event.
            menu.Closed += (s, e) => BeginInvoke(new Action(() => menu.Dispose()));
            // The menu opens under the first cell of the current row.
            var cell = grid.GetCellDisplayRectangle(0, grid.CurrentRow.Index, false);
            menu.Show(grid, new Point(cell.Left, cell.Bottom));
        }

        /// <summary>فهرست نمایش‌داده‌شده به CSV با کدگذاری UTF-8 که Excel باز می‌کند.</summary>
        private void ExportCsv()
        {
            // Nothing is written when no records are shown.
            if (shown.Count == 0) return;
            using (var dlg = new SaveFileDialog { Filter = "Excel (CSV)|*.csv", FileName = def.Title + ".csv" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                var sb = new StringBuilder();
                // Headers and cells come from the grid, so the file matches what is on screen,
                // including any conversion applied to the displayed text.
                sb.AppendLine(string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Select(c => Csv(c.HeaderText))));
                foreach (DataGridViewRow row in grid.Rows)
                    sb.AppendLine(string.Join(",", row.Cells.Cast<DataGridViewCell>().Select(c => Csv(Convert.ToString(c.Value)))));
                try
                {
                    // UTF8Encoding(true) writes a byte order mark, which lets Excel read the
                    // Persian text as UTF-8.
                    File.WriteAllText(dlg.FileName, sb.ToString(), new UTF8Encoding(true));
                    lblMessage.Text = "فایل ذخیره شد.";
                }
                catch (Exception ex) { AppMessageBox.Show(this, "ذخیره فایل ممکن نشد:\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            }
        }

        /// <summary>
        /// Quotes every value and doubles inner quotes, e.g. 5"x becomes "5""x"; null becomes an
        /// empty quoted field.
        /// </summary>
        private static string Csv(string s) { s = s ?? ""; return "\"" + s.Replace("\"", "\"\"") + "\""; }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Insert: NewRecord(); return true;
                case Keys.F3: EditRecord(); return true;
                case Keys.F4: PrintRecord(); return true;
                case Keys.F5: Reload(); return true;
                case Keys.F6: OpenPosts(); return true;
                // Enter and Delete act on records only while the grid has focus, so they keep
                // their usual meaning in the date and search boxes.
                case Keys.Enter: if (grid.Focused) { EditRecord(); return true; } break;
                case Keys.Delete: if (grid.Focused) { DeleteRecord(); return true; } break;
                // Esc always closes the window.
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
