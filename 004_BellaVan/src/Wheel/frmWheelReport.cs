/*
 * Shows a window that reports the spins of one lucky wheel, or of all wheels, with a search box, a
 * per-result summary and a spin count. The constructor builds the controls, and the Load event
 * runs Init, which fills the wheel list. Choosing a wheel reloads the spins from WheelDb into
 * `all`, and every change of the search text rebuilds `shown` from `all` without querying again.
 * Printing, preview, CSV export and the count label all work on `shown`, so they follow the
 * current filter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Wheel
{
    /// <summary>گزارش رسمی گردونه شانس: جدول چرخش\u200cها با خلاصه نتایج + چاپ/خروجی</summary>
    public class frmWheelReport : Form
    {
        /// <summary>
        /// The wheel id to preselect. If no entry in the wheel list has this id, the All entry at
        /// index 0 stays selected.
        /// </summary>
        private readonly int initialWheelId;
        private readonly ComboBox cmbWheel = new ComboBox();
        private readonly TextBox txtSearch = new TextBox();
        private readonly DataGridView grid = new DataGridView();
        private readonly DataGridView summary = new DataGridView();
        private readonly Label lblCount = new Label();
        /// <summary>
        /// `all` holds every spin loaded for the current wheel selection, and `shown` holds the
        /// subset that passes the search text.
        /// </summary>
        private List<WheelSpin> all = new List<WheelSpin>();
        private List<WheelSpin> shown = new List<WheelSpin>();

        public frmWheelReport(int wheelId)
        {
            initialWheelId = wheelId;
            Text = "گزارش گردونه شانس";
            RightToLeft = RightToLeft.Yes; RightToLeftLayout = true;
            Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 178);
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(1150, 700);
            MinimumSize = new Size(900, 520);
            BackColor = Color.FromArgb(241, 245, 249);
            BuildUi();
            // Init runs on Load because setting the wheel list's index there raises
            // SelectedIndexChanged, which was wired in BuildUi and triggers the first LoadSpins.
            Load += (s, e) => Init();
        }

        private void BuildUi()
        {
            // بالای فرم: فیلترها و دکمه\u200cها
            var top = new Panel { Dock = DockStyle.Top, Height = 78, Padding = new Padding(12, 8, 12, 0), BackColor = Color.White };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, WrapContents = false };
            cmbWheel.DropDownStyle = ComboBoxStyle.DropDownList; cmbWheel.Width = 240;
            // A new wheel means a new database read; text changes below only re-filter the list
            // already in memory.
            cmbWheel.SelectedIndexChanged += (s, e) => LoadSpins();
            txtSearch.Width = 240;
            txtSearch.TextChanged += (s, e) => ApplyFilter();
            bar.Controls.Add(Field("گردونه", cmbWheel));
            bar.Controls.Add(Field("جستجو (نام، موبایل یا نتیجه)", txtSearch));
            bar.Controls.Add(Pad(MakeButton("چاپ گزارش", Color.FromArgb(37, 99, 235), (s, e) => PrintReport(false), 120)));
            bar.Controls.Add(Pad(MakeButton("پیش\u200cنمایش", Color.FromArgb(100, 116, 139), (s, e) => PrintReport(true), 110)));
            bar.Controls.Add(Pad(MakeButton("خروجی Excel", Color.FromArgb(22, 163, 74), (s, e) => ExportCsv(), 120)));
            bar.Controls.Add(Pad(MakeButton("چاپ برگه جایزه ردیف", Color.FromArgb(124, 58, 237), (s, e) => PrintSelectedVoucher(), 170)));
            top.Controls.Add(bar);

            // خلاصه نتایج
            var left = new Panel { Dock = DockStyle.Left, Width = 300, Padding = new Padding(10), BackColor = Color.White };
            var ltitle = new Label { Text = "خلاصه نتیجه\u200cها", Dock = DockStyle.Top, Height = 30, Font = new Font("Tahoma", 11f, FontStyle.Bold, GraphicsUnit.Point, 178), TextAlign = ContentAlignment.MiddleRight };
            ConfigureGrid(summary);
            summary.Columns.Add(new DataGridViewTextBoxColumn { Name = "sRes", HeaderText = "نتیجه", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            summary.Columns.Add(new DataGridViewTextBoxColumn { Name = "sCnt", HeaderText = "تعداد", Width = 70 });
            // WinForms docks controls in reverse order of adding, so the title added last takes
            // the top strip and the summary grid fills what remains below it.
            left.Controls.Add(summary); left.Controls.Add(ltitle);

            // جدول اصلی چرخش\u200cها
            ConfigureGrid(grid);
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cRow", HeaderText = "ردیف", Width = 55 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cDate", HeaderText = "تاریخ", Width = 90 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cTime", HeaderText = "ساعت", Width = 60 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cWheel", HeaderText = "گردونه", Width = 130 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cPerson", HeaderText = "نام", Width = 150 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cMobile", HeaderText = "موبایل", Width = 110 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cResult", HeaderText = "نتیجه", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cValid", HeaderText = "اعتبار تا", Width = 100 });

            lblCount.Dock = DockStyle.Bottom; lblCount.Height = 30;
            lblCount.TextAlign = ContentAlignment.MiddleRight;
            lblCount.Padding = new Padding(0, 0, 12, 0);
            lblCount.Font = new Font("Tahoma", 10f, FontStyle.Bold, GraphicsUnit.Point, 178);

            // The grid is added first so it is docked last: the top bar, left summary panel and
            // bottom count label take their space, and the grid fills the rest.
            Controls.Add(grid);
            Controls.Add(lblCount);
            Controls.Add(left);
            Controls.Add(top);
        }

        /// <summary>
        /// Shared read-only, full-row look for both the main grid and the summary grid.
        /// </summary>
        private static void ConfigureGrid(DataGridView g)
        {
            g.Dock = DockStyle.Fill; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.AllowUserToResizeRows = false; g.ReadOnly = true; g.RowHeadersVisible = false;
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.RightToLeft = RightToLeft.Yes; g.RowTemplate.Height = 30; g.ColumnHeadersHeight = 32;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(226, 232, 240);
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 252);
        }

        /// <summary>
        /// The panel's width is taken from the input before the input is docked. The input is added
        /// ahead of the 20-pixel caption, so the caption docks above it.
        /// </summary>
        internal static Panel Field(string caption, Control input)
        {
            var p = new Panel { Size = new Size(input.Width + 8, 58), Margin = new Padding(0, 0, 6, 0) };
            var l = new Label { Text = caption, Dock = DockStyle.Top, Height = 20, ForeColor = Color.FromArgb(75, 85, 99), TextAlign = ContentAlignment.BottomRight };
            input.Dock = DockStyle.Top; p.Controls.Add(input); p.Controls.Add(l);
            return p;
        }
        /// <summary>
        /// Placing the button at y=20 lines it up with the inputs that sit below the 20-pixel
        /// captions in Field panels of the same 58-pixel height.
        /// </summary>
        private static Panel Pad(Button b) { var p = new Panel { Size = new Size(b.Width + 8, 58), Margin = new Padding(0, 0, 4, 0) }; b.Location = new Point(4, 20); p.Controls.Add(b); return p; }
        internal static Button MakeButton(string text, Color color, EventHandler click, int width)
        {
            var b = new Button { Text = text, Size = new Size(width, 34), FlatStyle = FlatStyle.Flat, BackColor = color, ForeColor = Color.White, Cursor = Cursors.Hand, Font = new Font("Tahoma", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 178), UseVisualStyleBackColor = false };
            b.FlatAppearance.BorderSize = 0; b.Click += click; return b;
        }

        /// <summary>
        /// The All entry, with Id 0, goes first, and the loop keeps the last index whose Id
        /// matches. For example, with items [All(0), wheel 3, wheel 5] and an initial id of 5,
        /// index 2 is selected. The cast assumes every item is a WheelInfo.
        /// </summary>
        private void Init()
        {
            try
            {
                cmbWheel.Items.Add(new AllWheels());
                foreach (var w in WheelDb.GetWheels()) cmbWheel.Items.Add(w);
                int sel = 0;
                for (int i = 0; i < cmbWheel.Items.Count; i++)
                    if (((WheelInfo)cmbWheel.Items[i]).Id == initialWheelId) sel = i;
                cmbWheel.SelectedIndex = sel;
            }
            catch (Exception ex) { AppMessageBox.Show("خواندن گزارش ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }

        /// <summary>
        /// Both the All entry and a missing selection pass 0 as the wheel id. If the read fails,
        /// `all` becomes empty so the grids are cleared rather than left stale.
        /// </summary>
        private void LoadSpins()
        {
            var w = cmbWheel.SelectedItem as WheelInfo;
            try { all = WheelDb.GetSpins(w == null ? 0 : w.Id, 0); }
            catch (Exception ex) { AppMessageBox.Show("خواندن گزارش ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning); all = new List<WheelSpin>(); }
            ApplyFilter();
        }

        /// <summary>
        /// An empty normalized query keeps every spin. Person and Result are lowercased with the
        /// invariant culture before matching, while Mobile is matched as stored. Null fields count
        /// as empty text.
        /// </summary>
        private void ApplyFilter()
        {
            string q = WheelDb.NormalizeSearch(txtSearch.Text);
            shown = all.Where(sp =>
                q.Length == 0
                || (sp.Person ?? "").ToLowerInvariant().Contains(q)
                || (sp.Mobile ?? "").Contains(q)
                || (sp.Result ?? "").ToLowerInvariant().Contains(q)).ToList();

            // Row numbers come from the position in `shown`, so they restart at 1 after each
            // filter. The Tag keeps each row's spin, so voucher printing still finds the right
            // spin after the user sorts the grid.
            grid.Rows.Clear();
            for (int i = 0; i < shown.Count; i++)
            {
                var sp = shown[i];
                int ri = grid.Rows.Add(WheelDb.PersianDigits((i + 1).ToString()),
                    WheelDb.Shamsi(sp.Date), WheelDb.PersianDigits(sp.Date.ToString("HH:mm")),
                    sp.WheelTitle, sp.Person, WheelDb.PersianDigits(sp.Mobile ?? ""), sp.Result,
                    sp.ValidTo.HasValue ? WheelDb.Shamsi(sp.ValidTo.Value) : "بدون محدودیت");
                grid.Rows[ri].Tag = sp;
            }

            summary.Rows.Clear();
            // Groups by the exact Result string and lists the largest groups first. For example,
            // results A, B, A give A 2, then B 1. Because the ordering is stable, groups with
            // equal counts stay in first-seen order.
            foreach (var g in shown.GroupBy(sp => sp.Result).OrderByDescending(g => g.Count()))
                summary.Rows.Add(g.Key, WheelDb.PersianDigits(g.Count().ToString()));

            int withMob = shown.Count(sp => !string.IsNullOrEmpty(sp.Mobile));
            lblCount.Text = "تعداد چرخش: " + WheelDb.PersianDigits(shown.Count.ToString())
                            + "     دارای موبایل: " + WheelDb.PersianDigits(withMob.ToString());
        }

        /// <summary>
        /// Builds the print subtitle from the wheel title, which is the All entry's title when it
        /// is selected, and today's Shamsi date.
        /// </summary>
        private string Subtitle()
        {
            var w = cmbWheel.SelectedItem as WheelInfo;
            return (w == null ? "همه گردونه\u200cها" : w.Title) + "   —   تاریخ چاپ: " + WheelDb.Shamsi(DateTime.Now);
        }

        private void PrintReport(bool preview)
        {
            if (shown.Count == 0) { AppMessageBox.Show("چرخشی برای چاپ نیست.", "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            WheelPrint.PrintReport("گزارش گردونه شانس", Subtitle(), shown, preview, this);
        }

        /// <summary>
        /// Takes the spin from the current row's Tag, not from a position in `shown`, so the row
        /// chosen in a sorted grid is the one printed.
        /// </summary>
        private void PrintSelectedVoucher()
        {
            var sp = grid.CurrentRow == null ? null : grid.CurrentRow.Tag as WheelSpin;
            if (sp == null) { AppMessageBox.Show("یک ردیف را انتخاب کنید.", "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            WheelPrint.PrintVoucher(sp, false, this);
        }

        /// <summary>
        /// Writes `shown` in its current order, numbering rows from 1 as the grid does, but with
        /// plain digits instead of Persian ones. The UTF-8 encoding created with true writes a
        /// byte-order mark, which lets Excel read the Persian text. The leading tab on the mobile
        /// makes the field non-numeric, so a leading zero is not dropped.
        /// </summary>
        private void ExportCsv()
        {
            if (shown.Count == 0) { AppMessageBox.Show("چرخشی برای ذخیره نیست.", "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            using (var d = new SaveFileDialog { Filter = "فایل Excel (CSV)|*.csv", FileName = "WheelReport.csv" })
            {
                if (d.ShowDialog(this) != DialogResult.OK) return;
                var sb = new System.Text.StringBuilder();
                sb.AppendLine("ردیف,تاریخ,ساعت,گردونه,نام,موبایل,نتیجه,اعتبار تا");
                for (int i = 0; i < shown.Count; i++)
                {
                    var sp = shown[i];
                    sb.AppendLine(string.Join(",", (i + 1).ToString(),
                        WheelDb.Shamsi(sp.Date), sp.Date.ToString("HH:mm"), Csv(sp.WheelTitle),
                        Csv(sp.Person), "\t" + sp.Mobile, Csv(sp.Result),
                        sp.ValidTo.HasValue ? WheelDb.Shamsi(sp.ValidTo.Value) : ""));
                }
                try { System.IO.File.WriteAllText(d.FileName, sb.ToString(), new System.Text.UTF8Encoding(true)); AppMessageBox.Show("فایل ذخیره شد.", "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Information); }
                catch (Exception ex) { AppMessageBox.Show("ذخیره فایل ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            }
        }

        /// <summary>
        /// Quotes a field in the usual CSV way: it wraps the field in double quotes and doubles any
        /// inner quotes. For example, a"b becomes "a""b" and null becomes "".
        /// </summary>
        private static string Csv(string s) { s = s ?? ""; return "\"" + s.Replace("\"", "\"\"") + "\""; }

        private class AllWheels : WheelInfo { public AllWheels() { Id = 0; Title = "همه گردونه\u200cها"; } }
    }
}
