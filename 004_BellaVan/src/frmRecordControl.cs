/*
 * Shows, for a chosen document-date range, how many documents and rows each section and document
 * type holds, with empty and deleted documents counted separately. LoadReport validates the two
 * dates, calls clsRecordControl.Read, and projects each RecordControlRow into a display-only Row
 * of formatted strings that the grid binds by property name. The raw rows stay reachable through
 * Row.Source, which cell formatting uses for coloring and Export uses to write unformatted numbers
 * to CSV. Fields are placed once on load, and the report runs automatically when the form is first
 * shown.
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
using Label = System.Windows.Forms.Label;
using BellaVan.Classes;
using BellaVan.Forms_Report;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan
{
    // گزارش «کنترل رکوردها»
    public class frmRecordControl : frmJaltelin
    {
        /// <summary>
        /// Guards OnLoad so the fields are positioned and the default range is set only once.
        /// </summary>
        private bool placed;

        private SettingsCard cardFilter;
        private MaskedTextBox mskFrom;
        private MaskedTextBox mskTo;
        private Button btnShow;
        private Button btnExport;

        private DataGridView grid;
        private Label lblCount;
        private Label lblMessage;

        /// <summary>
        /// Starts empty so that formatting and export do nothing before the first report; it is
        /// replaced wholesale on each successful load.
        /// </summary>
        private List<Row> rows = new List<Row>();

        public frmRecordControl()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "کنترل رکوردها";
            Rectangle working = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1000, working.Width - 20), Math.Min(700, working.Height - 40));
            MinimumSize = new Size(760, 500);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }


        private void BuildLayout()
        {
            Color accent = Color.FromArgb(109, 40, 217);

            mskFrom = new MaskedTextBox { Masked = Mask.Number, Text = "13" };
            mskTo = new MaskedTextBox { Masked = Mask.Number, Text = "13" };

            btnShow = CheckFormKit.NewButton("نمایش (F5)", primary: true);
            btnShow.Click += (s, e) => LoadReport();

            cardFilter = CheckFormKit.FieldCard("بازه تاریخ سند", accent);

            lblCount = new Label();
            Panel tableCard = CheckFormKit.Card("تعداد سند و ردیف هر بخش", lblCount, accent);
            grid = CheckFormKit.Grid();
            grid.RowTemplate.Height = 28;
            AddColumn("Section", "بخش", 120);
            DataGridViewTextBoxColumn titleColumn = AddColumn("Title", "نوع سند", 200);
            titleColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            titleColumn.MinimumWidth = 150;
            AddColumn("Docs", "تعداد سند", 95);
            AddColumn("Rows", "تعداد ردیف", 95);
            AddColumn("Average", "میانگین ردیف هر سند", 130);
            AddColumn("Empty", "سند بدون ردیف", 110);
            AddColumn("Deleted", "حذف‌شده", 85);
            AddColumn("FirstDate", "اولین تاریخ", 95);
            AddColumn("LastDate", "آخرین تاریخ", 95);
            // Numeric and date columns are centered; section and title keep the grid's default
            // alignment.
            foreach (string column in new[] { "clmDocs", "clmRows", "clmAverage", "clmEmpty", "clmDeleted", "clmFirstDate", "clmLastDate" })
            {
                grid.Columns[column].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            grid.CellFormatting += Grid_CellFormatting;
            CheckFormKit.CardBody(tableCard).Controls.Add(grid);

            TableLayoutPanel content = CheckFormKit.Root(new float[] { 128f, 0f });
            content.Controls.Add(cardFilter, 0, 0);
            content.Controls.Add(tableCard, 0, 1);

            lblMessage = new Label();
            btnExport = CheckFormKit.NewButton("ذخیره در اکسل" + Environment.NewLine + "(CSV)", primary: false);
            btnExport.Width = 150;
            btnExport.Click += (s, e) => Export();

            Button exit = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", primary: false);
            exit.Name = "btnExitRecordControl";
            exit.Width = 120;
            exit.Click += (s, e) => Close();

            Controls.Add(content);
            Controls.Add(CheckFormKit.Footer(lblMessage, exit, btnExport));
            Controls.Add(CheckFormKit.Banner("کنترل رکوردها",
                "در هر بخش از هر نوع سند چند سند با چند ردیف ثبت شده؛ سند بدون ردیف و سند حذف‌شده هم جدا شمرده می‌شود"
                + "   •   F5 نمایش   •   Esc بستن", '\uE9D9'.ToString(), accent));
        }

        private DataGridViewTextBoxColumn AddColumn(string property, string header, int width)
        {
            DataGridViewTextBoxColumn column = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            // DataPropertyName ties the column to the Row property of the same name, so binding
            // the list fills it.
            column.DataPropertyName = property;
            return column;
        }


        private void PlaceFields()
        {
            const AnchorStyles toRight = AnchorStyles.Top | AnchorStyles.Right;
            int y = 44;
            // Fields are laid out right to left from the card's right edge: with a card 900 wide,
            // the from-date box starts at 764, the to-date box at 636 and the button at 528.
            int x = cardFilter.Width - 16 - 120;
            CheckFormKit.PlaceField(cardFilter, "از تاریخ", mskFrom, x, 120, y, toRight);
            x -= 120 + 8;
            CheckFormKit.PlaceField(cardFilter, "تا تاریخ", mskTo, x, 120, y, toRight);
            x -= 100 + 8;
            CheckFormKit.PlaceButton(cardFilter, btnShow, x, 100, y, toRight);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Layout is forced first so that cardFilter.Width is the docked width that
                // PlaceFields measures from.
                PerformLayout();
                PlaceFields();
                clsDateInput.SetReportRange(mskFrom, mskTo);
                placed = true;
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadReport();
            // Focus goes to the grid only when the first report produced rows.
            if (grid.RowCount > 0)
            {
                grid.Focus();
            }
        }

        // F5 نمایش — Esc بستن
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F5)
            {
                LoadReport();
                return true;
            }

            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }


        private void LoadReport()
        {
            DateTime? from = CheckReports.ParseDate(mskFrom.Text);
            DateTime? to = CheckReports.ParseDate(mskTo.Text);
            // An unparsed date stops the load and focuses the faulty box, which is the from box
            // when both are empty.
            if (from == null || to == null)
            {
                ShowMessage("تاریخ شروع و پایان را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", warn: true);
                (from == null ? mskFrom : mskTo).Focus();
                return;
            }

            if (from.Value > to.Value)
            {
                ShowMessage("تاریخ شروع از تاریخ پایان بزرگ‌تر است.", warn: true);
                mskFrom.Focus();
                return;
            }

            // The wait cursor is reset in finally whether Read succeeds or throws; on failure the
            // grid keeps the previous report.
            Cursor = Cursors.WaitCursor;
            List<RecordControlRow> source;
            try
            {
                source = clsRecordControl.Read(from.Value, to.Value);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "کنترل رکوردها");
                ShowMessage("گزارش خوانده نشد: " + ex.Message, warn: true);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // Each source row becomes display strings: total rows show no section, a zero Empty or
            // Deleted count shows as blank so non-zero counts stand out, and Average is blank when
            // there are no documents.
            rows = source.Select(r => new Row
            {
                Source = r,
                Section = r.IsTotal ? "" : r.Section,
                Title = r.Title,
                Docs = Number(r.Docs),
                Rows = Number(r.Rows),
                Average = r.Docs == 0 ? "" : clsDigits.Convert(r.AverageRows.ToString("0.#", CultureInfo.InvariantCulture)),
                Empty = r.Empty == 0 ? "" : Number(r.Empty),
                Deleted = r.Deleted == 0 ? "" : Number(r.Deleted),
                FirstDate = r.FirstDate == null ? "" : clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(r.FirstDate.Value)),
                LastDate = r.LastDate == null ? "" : clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(r.LastDate.Value))
            }).ToList();
            // Clearing DataSource first drops the old binding before the new list is attached.
            grid.DataSource = null;
            grid.DataSource = rows;

            // Picks the last total row with an empty section as the grand total; total rows that
            // carry a section name are not used for the header count or the warning.
            RecordControlRow total = source.LastOrDefault(r => r.IsTotal && r.Section.Length == 0);
            lblCount.Text = total == null ? ""
                : clsDigits.Convert(total.Docs.ToString("#,0") + " سند   •   " + total.Rows.ToString("#,0") + " ردیف");

            int withoutRows = total == null ? 0 : total.Empty;
            int deleted = total == null ? 0 : total.Deleted;
            string message = (withoutRows > 0 ? withoutRows.ToString("#,0") + " سند بدون ردیف دارید. " : "")
                + (deleted > 0 ? deleted.ToString("#,0") + " سند حذف‌شده در این بازه است (دفتر اصلاحات)." : "");
            // The message is shown as a warning only when it has text; with no empty or deleted
            // documents, it clears the label.
            ShowMessage(message, warn: message.Length > 0);
        }

        // عدد فارسی با جداکننده هزارگان
        private static string Number(long value)
        {
            // Formats with the current culture's group separator, for example 12345 as 12,345
            // under an English culture, before clsDigits.Convert.
            return clsDigits.Convert(value.ToString("#,0"));
        }

        // سند بدون ردیف و سند حذف‌شده با رنگ خطر نمایش داده می‌شوند
        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Guards against header rows and indexes beyond the bound list.
            if (e.RowIndex < 0 || e.RowIndex >= rows.Count)
            {
                return;
            }
            RecordControlRow row = rows[e.RowIndex].Source;
            string column = grid.Columns[e.ColumnIndex].Name;

            // Total rows get bold text on the header background, whichever column is being
            // formatted.
            if (row.IsTotal)
            {
                e.CellStyle.Font = CheckFormKit.Bold(9f);
                e.CellStyle.BackColor = CheckFormKit.HeaderBack;
            }
            // Only the Empty and Deleted cells turn red, and only when their count is above zero.
            if ((column == "clmEmpty" && row.Empty > 0)
                || (column == "clmDeleted" && row.Deleted > 0))
            {
                e.CellStyle.ForeColor = CheckFormKit.Danger;
            }
        }


        private void ShowMessage(string text, bool warn)
        {
            lblMessage.Text = clsDigits.Convert(text);
            lblMessage.ForeColor = warn ? CheckFormKit.Danger : CheckFormKit.Muted;
        }


        private void Export()
        {
            // There is nothing to export before a report has loaded rows.
            if (rows.Count == 0)
            {
                return;
            }

            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV (Excel)|*.csv", FileName = "RecordControl.csv" })
            {
                // Cancelling the dialog writes nothing.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                StringBuilder csv = new StringBuilder();
                csv.AppendLine(string.Join(",", new[] { "بخش", "نوع سند", "تعداد سند", "تعداد ردیف", "میانگین ردیف هر سند", "سند بدون ردیف", "حذف‌شده", "اولین تاریخ", "آخرین تاریخ" }.Select(Csv)));
                // Writes the raw Source values in invariant culture rather than the grid's
                // formatted text, so numbers have no group separators and zero counts appear as 0.
                foreach (RecordControlRow row in rows.Select(x => x.Source))
                {
                    csv.AppendLine(string.Join(",", new[]
                    {
                        row.IsTotal ? "" : row.Section, row.Title, row.Docs.ToString(CultureInfo.InvariantCulture),
                        row.Rows.ToString(CultureInfo.InvariantCulture), row.AverageRows.ToString("0.#", CultureInfo.InvariantCulture),
                        row.Empty.ToString(CultureInfo.InvariantCulture), row.Deleted.ToString(CultureInfo.InvariantCulture),
                        row.FirstDate == null ? "" : clsPublic.ConvertEnglishDateToPersianDate(row.FirstDate.Value),
                        row.LastDate == null ? "" : clsPublic.ConvertEnglishDateToPersianDate(row.LastDate.Value)
                    }.Select(Csv)));
                }

                try
                {
                    // UTF8Encoding(true) writes a byte-order mark, which lets Excel detect UTF-8
                    // and show the Persian headers correctly.
                    File.WriteAllText(dialog.FileName, csv.ToString(), new UTF8Encoding(true));
                    ShowMessage("ذخیره شد: " + dialog.FileName, warn: false);
                }
                catch (Exception ex)
                {
                    // A write failure is shown in a message box; unlike a read failure, it is not
                    // sent to clsErrorLog.
                    AppMessageBox.Show("فایل ذخیره نشد:\n" + ex.Message, "کنترل رکوردها",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Quotes every field, doubles embedded quotes, drops carriage returns and turns line feeds
        /// into " | "; for example, a"b followed by a newline and c becomes "a""b | c", and null
        /// becomes "".
        /// </summary>
        private static string Csv(string value)
        {
            value = value ?? "";
            return "\"" + value.Replace("\"", "\"\"").Replace("\r", "").Replace("\n", " | ") + "\"";
        }

        /// <summary>
        /// Display strings are exposed as properties for binding; Source is a plain field, so data
        /// binding ignores it while it keeps the raw row for formatting and export.
        /// </summary>
        private sealed class Row
        {
            public RecordControlRow Source;
            public string Section { get; set; }
            public string Title { get; set; }
            public string Docs { get; set; }
            public string Rows { get; set; }
            public string Average { get; set; }
            public string Empty { get; set; }
            public string Deleted { get; set; }
            public string FirstDate { get; set; }
            public string LastDate { get; set; }
        }
    }
}
