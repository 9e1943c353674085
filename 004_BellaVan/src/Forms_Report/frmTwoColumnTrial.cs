/*
 * Builds a two-column trial balance up to a chosen end date and shows it on screen, in a detail
 * grid and on paper. LoadReport asks clsFinancialStatements for a TwoColumnTrialResult. Fill turns
 * its lines into TrialRow objects and appends a profit-or-loss row and a balance row. The custom
 * RuledTable paints those rows with DrawTable, and the DataGridView lists the accounts behind
 * whichever row is selected. PrintPage reuses DrawTable with a paper TableStyle. The chosen
 * TrialTheme and the color-print flag are kept under a current-user registry key. The constructor
 * must build every control before OnLoad places the header fields and OnShown runs the first load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using BellaVan.Classes;

namespace BellaVan.Forms_Report
{
    public class frmTwoColumnTrial : frmJaltelin
    {
        #region fields

        /// <summary>
        /// Fixed violet used while the controls are being built. ApplyTheme later gives choiceRange
        /// and btnShow the theme accent instead, but the footer buttons keep this color.
        /// </summary>
        private static readonly Color Accent = Color.FromArgb(124, 58, 237);

        /// <summary>
        /// Amount inks and row tints shared by the detail grid and DrawTable. The profit and loss
        /// tints apply only when the TableStyle is Colored.
        /// </summary>
        internal static readonly Color DebitInk = Color.FromArgb(29, 78, 216);
        internal static readonly Color CreditInk = Color.FromArgb(194, 65, 12);
        internal static readonly Color ProfitInk = Color.FromArgb(21, 128, 61);
        internal static readonly Color ProfitBack = Color.FromArgb(240, 253, 244);
        internal static readonly Color LossBack = Color.FromArgb(254, 242, 242);
        internal static readonly Color TotalBack = Color.FromArgb(237, 233, 254);
        internal static readonly Color OtherBack = Color.FromArgb(255, 251, 235);

        /// <summary>
        /// چند سازش رنگ برای جدول تراز.
        /// انتخاب\u200cشده در رجیستری کاربر می\u200cماند تا فرم بعدی همان را باز کند.
        /// </summary>
        internal static readonly TrialTheme[] Presets = new[]
        {
            // بنفش همین برنامه که در همه\u200cجا هست.
            Preset("violet", "بنفش", Color.FromArgb(139, 92, 246), Color.FromArgb(109, 40, 217),
                Color.FromArgb(124, 58, 237)),
            Preset("evvavel", "بنفش و نارنجی (رغیب)", Color.FromArgb(126, 34, 140), Color.FromArgb(234, 108, 52),
                Color.FromArgb(150, 40, 130)),
            Preset("blue", "آبی", Color.FromArgb(96, 165, 250), Color.FromArgb(29, 78, 216),
                Color.FromArgb(37, 99, 235)),
            Preset("navy", "سرمه\u200cای", Color.FromArgb(71, 85, 105), Color.FromArgb(15, 23, 42),
                Color.FromArgb(51, 65, 85)),
            Preset("teal", "فیروزه\u200cای", Color.FromArgb(45, 212, 191), Color.FromArgb(15, 118, 110),
                Color.FromArgb(13, 148, 136)),
            Preset("green", "سبز", Color.FromArgb(74, 222, 128), Color.FromArgb(21, 128, 61),
                Color.FromArgb(22, 163, 74)),
            Preset("orange", "نارنجی", Color.FromArgb(251, 146, 60), Color.FromArgb(194, 65, 12),
                Color.FromArgb(234, 88, 12)),
            Preset("red", "قرمز", Color.FromArgb(248, 113, 113), Color.FromArgb(185, 28, 28),
                Color.FromArgb(220, 38, 38)),
            Preset("gray", "خاکستری", Color.FromArgb(156, 163, 175), Color.FromArgb(75, 85, 99),
                Color.FromArgb(107, 114, 128))
        };

        /// <summary>
        /// Only the header gradient ends and the accent are stored per preset. Rule, SelectBack,
        /// SelectSoft and TotalBack are all derived from the accent by TrialTheme.
        /// </summary>
        internal static TrialTheme Preset(string key, string title, Color top, Color bottom, Color accent)
            => new TrialTheme { Key = key, Title = title, Top = top, Bottom = bottom, Accent = accent };

        /// <summary>ترمیم: رنگ خراب یا پالت ناشناس نباید فرم را از کار بیندازد.</summary>
        internal static TrialTheme ThemeFromKey(string key)
        {
            // Null or empty keys skip straight to the default. Otherwise an exact preset key wins
            // first, and then a "custom:" prefix is tried as an HTML color. For example,
            // "custom:#336699" becomes a custom theme with that accent. An unknown key or a bad
            // color ends at Presets[0].
            if (!string.IsNullOrEmpty(key))
            {
                // String == is an ordinal, case-sensitive comparison, so "Blue" would not match
                // the "blue" preset.
                var preset = Presets.FirstOrDefault(p => p.Key == key);
                if (preset != null)
                    return preset;
                // Substring(7) drops exactly the seven characters of "custom:". A parse failure
                // inside FromHtml is caught and falls through to the default.
                if (key.StartsWith("custom:", StringComparison.Ordinal))
                    try { return TrialTheme.Custom(ColorTranslator.FromHtml(key.Substring(7))); }
                    catch (Exception) { /* پایین می\u200cرویم به پیش\u200cفرض */ }
            }
            return Presets[0];
        }

        /// <summary>
        /// Subkey under HKEY_CURRENT_USER. It holds the "Theme" and "ColorPrint" string values,
        /// read by LoadStoredTheme and written by SaveStoredTheme.
        /// </summary>
        private const string ThemeRegistryPath = "Software\\NorroraSetting\\TwoColumnTrial";
        /// <summary>
        /// When true, PrintPage passes the current theme to TableStyle.Paper. When false, it passes
        /// null, which gives the black-and-white paper style.
        /// </summary>
        private bool colorPrint;
        private TrialTheme theme = Presets[0];

        #endregion

        #region inputs

        /// <summary>
        /// Set at the end of the first OnLoad. Until then, RangeChanged neither loads the report
        /// nor moves focus, and OnLoad does not place the fields a second time.
        /// </summary>
        private bool placed;
        /// <summary>
        /// Result of the last successful LoadReport. Print refuses to run while it is null, and
        /// ApplyTheme reads its Difference.
        /// </summary>
        private TwoColumnTrialResult last;
        private Panel tools;
        private ChoiceBar choiceRange;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTo;
        private KitButton btnShow;
        private KitButton btnColor;
        private Label lblDebit, lblCredit, lblProfit, lblBalance;
        private Label lblDebitNote, lblCreditNote, lblProfitNote, lblBalanceNote;
        private Label lblTrialSide, lblDetailSide, lblMessage;
        private Panel cardDetail;
        private RuledTable gridTrial;
        private DataGridView gridDetail;

        /// <summary>
        /// Header widths in pixels. PlaceFields lays the four controls out from these values, and
        /// ToolsWidth is their sum plus gaps: 42+380+46+116+128+14 = 726.
        /// </summary>
        private const int RangeWidth = 380, DateWidth = 116, CaptionWidth = 46, ShowWidth = 128;
        private const int ToolsWidth = 42 + RangeWidth + CaptionWidth + DateWidth + ShowWidth + 14;

        /// <summary>وقتی از کارت ترازنامه باز شده، بازه را روی همین روز می\u200cچینیم.</summary>
        private DateTime? presetTo;

        #endregion

        #region build

        /// <summary>
        /// The steps run in a fixed order. The theme is read first, the controls are built, the
        /// shell style and app font are applied, FitTiles then undoes the height changes the font
        /// made, and ApplyTheme runs last because it touches gridTrial, choiceRange and btnShow.
        /// The client size is capped by the screen. On a 1024-pixel-wide work area, for example, it
        /// is min(1180, 1004) = 1004 wide.
        /// </summary>
        public frmTwoColumnTrial()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "تراز کل دو ستونی";
            var area = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1180, area.Width - 20), Math.Min(800, area.Height - 40));
            MinimumSize = new Size(980, 620);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            LoadTheme();
            BuildLayout();
            FormStyler.StyleShell(this);
            clsUiFont.Apply(this);
            FitTiles();
            ApplyTheme();
        }

        /// <summary>
        /// پس از اعمال فونت برنامه، بلندی عنوان و رقم و توضیح چهار کارت را دوباره تنظیم می\u200cکند.
        /// </summary>
        private void FitTiles()
        {
            // Each amount label's parent tile also holds a control named "tileCaption". Heights
            // are fixed at 38 for the amount, 26 for the caption and 24 for the note.
            foreach (var amount in new[] { lblDebit, lblCredit, lblProfit, lblBalance })
            {
                amount.Height = 38;
                foreach (Control c in amount.Parent.Controls)
                    if (c.Name == "tileCaption")
                        c.Height = 26;
            }
            foreach (var note in new[] { lblDebitNote, lblCreditNote, lblProfitNote, lblBalanceNote })
                note.Height = 24;
        }

        private void BuildLayout()
        {
            // Starts with the "from first document" wording. Fill replaces both items once the
            // result reports the first date.
            choiceRange = new ChoiceBar
            {
                Items = RangeItems(null),
                AccentColor = Accent,
                Size = new Size(RangeWidth, 38)
            };
            choiceRange.UseUiFont();
            // Index 0 means up to today, and index 1 means up to the date typed in mskTo.
            choiceRange.SelectedIndexChanged += (s, e) => RangeChanged();

            // The initial text is overwritten in OnLoad by clsDateInput.SetDate, before the user
            // sees it.
            mskTo = new ObvaVo.Windows.Forms.MaskedTextBox
            {
                Masked = ObvaVo.Windows.Forms.Mask.Miladi,
                Text = "13"
            };

            btnShow = new KitButton("نمایش", "F5", "\uE72C", true, Color.White)
            {
                Name = "btnShowTwoColumnTrial",
                AccentColor = Accent
            };
            // The same path runs from F5 in ProcessCmdKey.
            btnShow.Click += (s, e) => LoadReport();

            // صفحه: چهار کارت (بدهکار، بستانکار، سود ویژه، موازنه) بالا و جدول کنارِ ریز.
            var cards = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 4,
                RowCount = 1,
                Margin = new Padding(0, 10, 0, 4)
            };
            // Four equal 25% columns with one full-height row, one tile per column. Under
            // right-to-left layout, column 0 appears at the right.
            for (int i = 0; i < 4; i++)
                cards.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            cards.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            // Tile returns the tile panel and hands back its amount and note labels through out
            // parameters. Fill writes those labels and FitTiles resizes them.
            cards.Controls.Add(frmBankCashSummary.Tile("جمع ستون بدهکار", DebitInk, out lblDebit, out lblDebitNote), 0, 0);
            cards.Controls.Add(frmBankCashSummary.Tile("جمع ستون بستانکار", CreditInk, out lblCredit, out lblCreditNote), 1, 0);
            cards.Controls.Add(frmBankCashSummary.Tile("سود ویژه", ProfitInk, out lblProfit, out lblProfitNote), 2, 0);
            cards.Controls.Add(frmBankCashSummary.Tile("موازنه", Accent, out lblBalance, out lblBalanceNote), 3, 0);

            lblTrialSide = new Label();
            var cardTrial = CheckFormKit.Card("تراز کل دو ستونی", lblTrialSide, Accent);
            lblTrialSide.Width = 300;
            gridTrial = new RuledTable { Name = "tblTwoColumnTrial" };
            // Every selection change rebuilds the detail grid. Activated (Enter or a double-click
            // on a row) moves focus to the detail grid only when that grid has rows.
            gridTrial.SelectedChanged += (s, e) => ShowDetail();
            gridTrial.Activated += (s, e) => { if (gridDetail.RowCount > 0) gridDetail.Focus(); };
            CheckFormKit.CardBody(cardTrial).Controls.Add(gridTrial);

            lblDetailSide = new Label();
            cardDetail = CheckFormKit.Card("ریز سطر", lblDetailSide, CheckFormKit.Teal);
            lblDetailSide.Width = 110;
            gridDetail = NewGrid(28);
            AddColumn(gridDetail, "Code", "کد", 80);
            // The account name column takes whatever width is left but never shrinks below 140.
            var nameBase = AddColumn(gridDetail, "Name", "حساب", 200);
            nameBase.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            nameBase.MinimumWidth = 140;
            AddColumn(gridDetail, "Debit", "بدهکار", 120).DefaultCellStyle.ForeColor = DebitInk;
            AddColumn(gridDetail, "Creditor", "بستانکار", 120).DefaultCellStyle.ForeColor = CreditInk;
            // Backspace or Ctrl+Left sends focus back to the trial table. SuppressKeyPress stops
            // the grid from also acting on the key.
            gridDetail.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Back || (e.KeyCode == Keys.Left && ModifierKeys == Keys.Control))
                {
                    e.Handled = e.SuppressKeyPress = true;
                    gridTrial.Focus();
                }
            };
            CheckFormKit.CardBody(cardDetail).Controls.Add(gridDetail);

            var lower = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 2,
                RowCount = 1,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            // Trial card 56% and detail card 44%. Because of right-to-left layout, column 0 (the
            // trial card) sits on the right.
            lower.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 56));
            lower.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 44));
            lower.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            cardTrial.Margin = new Padding(6, 0, 0, 0);
            cardDetail.Margin = new Padding(0, 0, 6, 0);
            lower.Controls.Add(cardTrial, 0, 0);
            lower.Controls.Add(cardDetail, 1, 0);

            var panel = CheckFormKit.Root(new[] { 124f, 0f });
            // Row 0 of the root holds the four tiles and row 1 holds the side-by-side trial and
            // detail cards.
            panel.Controls.Add(cards, 0, 0);
            panel.Controls.Add(lower, 0, 1);

            lblMessage = new Label();
            var btnPrint = new KitButton("چاپ", "Ctrl+P", "\uE749", false, Accent) { Name = "btnPrintTwoColumnTrial", Width = 140, Margin = new Padding(8, 2, 0, 0) };
            // Print does nothing until a report has been built.
            btnPrint.Click += (s, e) => Print();
            btnColor = new KitButton("رنگ", "Ctrl+R", "\uE790", false, Accent) { Name = "btnColorTwoColumnTrial", Width = 140, Margin = new Padding(8, 2, 0, 0) };
            btnColor.Click += (s, e) => ShowColorMenu(btnColor);
            var btnExit = new KitButton("بستن", "Esc", "\uE711", false, CheckFormKit.Danger) { Name = "btnExitTwoColumnTrial", Width = 140, Margin = new Padding(0, 2, 0, 0) };
            btnExit.Click += (s, e) => Close();

            var banner = CheckFormKit.Banner("تراز کل دو ستونی", "از اولین تاریخ ثبت اطلاعات   •   Enter: ریز سطر   •   Backspace: بازگشت", "\uE9D2", Accent);
            tools = CheckFormKit.BannerTools(banner, ToolsWidth);

            Controls.Add(panel);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { btnExit, btnPrint, btnColor }));
            // Heights are set after the footer has been created, so these values are the final
            // button heights.
            btnExit.Height = btnPrint.Height = btnColor.Height = 44;
            Controls.Add(banner);
        }

        /// <summary>
        /// Shared setup for the detail grid: the row template height and a 9.5-point UI font, bold
        /// in the header.
        /// </summary>
        private static DataGridView NewGrid(int rowHeight)
        {
            var g = CheckFormKit.Grid();
            g.RowTemplate.Height = rowHeight;
            g.DefaultCellStyle.Font = clsUiFont.Make(9.5f);
            g.ColumnHeadersDefaultCellStyle.Font = clsUiFont.Make(9.5f, FontStyle.Bold);
            return g;
        }

        private static DataGridViewTextBoxColumn AddColumn(DataGridView grid, string property, string header, int width)
        {
            // The column name becomes "clm"+property. DataPropertyName binds the column to the
            // DetailRow property with the same name.
            var col = CheckFormKit.AddColumn(grid, "clm" + property, header, width);
            col.DataPropertyName = property;
            // Only the two amount columns are centered, in both cells and header.
            if (property == "Debit" || property == "Creditor")
            {
                col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            return col;
        }

        /// <summary>
        /// Lays the controls out right to left inside the tools panel, starting 8 pixels from its
        /// right edge. The order is the range bar, a 14-pixel gap, the "to date" caption, a 4-pixel
        /// gap, the date box, a 14-pixel gap, then the Show button. It reads tools.Width, so it
        /// must run after layout has sized the panel. Tab order follows the visual order.
        /// </summary>
        private void PlaceFields()
        {
            int top = CheckFormKit.BannerTop(tools);
            int x = tools.Width - 8;
            x -= RangeWidth;
            choiceRange.Parent = tools;
            choiceRange.SetBounds(x, top, RangeWidth, 38);
            x -= CaptionWidth + 14;
            new Label { Parent = tools, Text = "تا تاریخ", AutoSize = false, BackColor = Color.Transparent, Font = clsUiFont.Make(9f), ForeColor = CheckFormKit.Muted, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleCenter }.SetBounds(x, top, CaptionWidth, 38);
            x -= DateWidth + 4;
            mskTo.Parent = tools;
            FieldStyler.DecorateFramed(mskTo, new Rectangle(x, top, DateWidth, 38), 38);
            x -= ShowWidth + 14;
            btnShow.Parent = tools;
            // The Show button is drawn 2 pixels larger on every side than its slot.
            btnShow.SetBounds(x - 2, top - 2, ShowWidth + 4, 42);
            choiceRange.TabIndex = 0;
            mskTo.TabIndex = 1;
            btnShow.TabIndex = 2;
        }

        #endregion

        #region data

        /// <summary>
        /// The fields are placed and dated only once, even if OnLoad runs again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Forces layout first so tools.Width is final before PlaceFields reads it.
                PerformLayout();
                PlaceFields();
                clsDateInput.Mark(mskTo, DateRole.ReportEnd);
                // A date set through Preset(DateTime) takes priority over today.
                clsDateInput.SetDate(mskTo, presetTo ?? clsDateInput.Today);
                // وقتی از کارت «ترازنامه» باز می\u200cشود که روزی دقیق را می\u200cبیند، بازه را هم همان روز می\u200cچینیم
                // تا عددِ کارت و عددِ تراز یکی باشد.
                if (presetTo.HasValue && presetTo.Value.Date != clsDateInput.Today.Date)
                    choiceRange.SelectedIndex = 1;
                // Runs with placed still false. It therefore only enables or disables the date box
                // and, for index 0, resets it to today. The first load happens in OnShown.
                RangeChanged();
                placed = true;
            }
            base.OnLoad(e);
        }

        /// <summary>روزِ تراز را از بیرون تعیین می\u200cکند (کارت ترازنامه همین بازه را می\u200cفرستد).</summary>
        public void Preset(DateTime to)
        {
            // Only OnLoad reads presetTo, so this must be called before the form is loaded. Any
            // time of day is dropped.
            presetTo = to.Date;
        }

        /// <summary>
        /// The report loads after the form is visible. After a successful Fill the table always
        /// holds at least the profit and balance rows, so it gets focus. A failed load leaves it
        /// empty.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadReport();
            if (gridTrial.Rows.Count > 0)
                gridTrial.Focus();
        }

        /// <summary>
        /// Returns exactly two items in the order RangeChanged and LoadReport expect: index 0 is up
        /// to today and index 1 is up to a date. Given a first date, the "from" part shows it
        /// converted to a Persian date with converted digits.
        /// </summary>
        private static string[] RangeItems(DateTime? first)
        {
            var from = first.HasValue ? "از " + clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(first.Value)) : "از اولین سند";
            return new[]
            {
                from + " تا امروز",
                from + " تا تاریخ"
            };
        }

        private void RangeChanged()
        {
            // The date box can be edited only in the up-to-date mode.
            bool custom = choiceRange.SelectedIndex == 1;
            mskTo.Enabled = custom;
            if (!custom)
            {
                // Switching back to up-to-today resets the date to today and reloads at once, but
                // only after the form has loaded.
                clsDateInput.SetDate(mskTo, clsDateInput.Today);
                if (placed)
                    LoadReport();
                return;
            }
            // In up-to-date mode nothing loads yet. Focus goes to the date with its text selected,
            // and the report waits for F5 or Show.
            if (placed)
            {
                mskTo.Focus();
                mskTo.SelectAll();
            }
        }

        /// <summary>
        /// Builds the report for the chosen end date with weighted-average costing. An unparsable
        /// date shows a message and returns. An exception is logged and shown, and the table and
        /// tiles keep their previous content. The wait cursor is restored in finally on every path.
        /// </summary>
        private void LoadReport()
        {
            DateTime? to = choiceRange.SelectedIndex == 0
                ? clsDateInput.Today.Date
                : CheckReports.ParseDate(mskTo.Text);
            if (to == null)
            {
                ShowMessage("تاریخ پایان تراز را کامل وارد کنید (مثلاً ۱۴۰۵/۰۸/۳۰).", true);
                mskTo.Focus();
                return;
            }

            TwoColumnTrialResult result;
            var wait = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                result = new clsFinancialStatements().BuildTwoColumn(to.Value, CostMethod.WeightedAverage);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تراز کل دو ستونی");
                ShowMessage("تراز ساخته نشد: " + ex.Message, true);
                return;
            }
            finally
            {
                Cursor.Current = wait;
            }

            // last changes only on success, so Print and ApplyTheme always see a result that
            // matches the table on screen.
            last = result;
            Fill(result);
        }

        /// <summary>
        /// Zero becomes an empty string, so zero amounts leave blank cells. The tiles and the
        /// balance row call frmBankCashSummary.Money directly, so they still show zero.
        /// </summary>
        private static string Money(decimal value) => value == 0 ? "" : frmBankCashSummary.Money(value);

        private void Fill(TwoColumnTrialResult r)
        {
            var rows = new List<TrialRow>();
            // Lines flagged as TwoColumnRow.Other become Kind.Other, which DrawTable draws in
            // muted ink on a tinted background. All other lines become Kind.Item.
            foreach (var line in r.Lines)
                rows.Add(new TrialRow
                {
                    Kind = line.Row == TwoColumnRow.Other ? Kind.Other : Kind.Item,
                    Items = line.Items,
                    DebitValue = line.Debit,
                    CreditValue = line.Creditor,
                    Title = line.Title,
                    Debit = Money(line.Debit),
                    Creditor = Money(line.Creditor)
                });
            // سود ویژه در ستون بستانکار و زیان ویژه در ستون بدهکار می\u200cآید.
            rows.Add(new TrialRow
            {
                Kind = Kind.Profit,
                Loss = r.NetProfit < 0,
                Items = r.ProfitItems,
                DebitValue = r.NetProfit < 0 ? -r.NetProfit : 0,
                CreditValue = r.NetProfit > 0 ? r.NetProfit : 0,
                Title = r.NetProfit < 0 ? "زیان ویژه" : "سود ویژه",
                Debit = r.NetProfit < 0 ? Money(-r.NetProfit) : "",
                Creditor = r.NetProfit > 0 ? Money(r.NetProfit) : ""
            });
            // The balance row gets an empty Items list, so ShowDetail lists nothing for it. It
            // also shows both totals even when they are zero.
            rows.Add(new TrialRow
            {
                Kind = Kind.Total,
                Items = new List<TwoColumnItem>(),
                DebitValue = r.TotalDebit,
                CreditValue = r.TotalCreditor,
                Title = "موازنه",
                Debit = frmBankCashSummary.Money(r.TotalDebit),
                Creditor = frmBankCashSummary.Money(r.TotalCreditor)
            });

            // Assigning Rows clamps the selection and raises SelectedChanged, which refreshes the
            // detail grid.
            gridTrial.Rows = rows;

            lblDebit.Text = frmBankCashSummary.Money(r.TotalDebit);
            lblCredit.Text = frmBankCashSummary.Money(r.TotalCreditor);
            lblDebitNote.Text = "دارایی\u200cها، بدهکاران و برداشت" + (r.NetProfit < 0 ? " + زیان" : "");
            lblCreditNote.Text = "بدهی\u200cها، بستانکاران و سرمایه" + (r.NetProfit > 0 ? " + سود" : "");
            // The tile shows the absolute amount. For a loss of -500, for example, it shows 500 in
            // the danger color, and its caption switches to the loss title.
            lblProfit.Text = frmBankCashSummary.Money(Math.Abs(r.NetProfit));
            lblProfit.ForeColor = r.NetProfit < 0 ? CheckFormKit.Danger : ProfitInk;
            SetTileCaption(lblProfit, r.NetProfit < 0 ? "زیان ویژه" : "سود ویژه");
            lblProfitNote.Text = r.RangeText;

            // The range texts are rebuilt to show the first document date reported by the result.
            choiceRange.Items = RangeItems(r.FirstDate);

            // An exact zero difference counts as balanced and uses the theme accent, which
            // ApplyTheme repaints when the theme changes. Any other difference shows the signed
            // value in the danger color.
            if (r.Difference == 0)
            {
                lblBalance.Text = "برابر است ✓";
                lblBalance.ForeColor = theme.Accent;
                lblBalanceNote.Text = "جمع دو ستون یکی است";
            }
            else
            {
                lblBalance.Text = frmBankCashSummary.Signed(r.Difference);
                lblBalance.ForeColor = CheckFormKit.Danger;
                lblBalanceNote.Text = "اختلاف موازنه (بدهکار منهای بستانکار)";
            }

            // Digits are converted only after every tile text has been set, so all eight labels
            // get the same treatment.
            foreach (var lbl in new[] { lblDebit, lblDebitNote, lblCredit, lblCreditNote, lblProfit, lblProfitNote, lblBalance, lblBalanceNote })
                lbl.Text = clsDigits.Convert(lbl.Text);

            lblTrialSide.Text = clsDigits.Convert(r.RangeText + "   •   " + clsCostOfGoods.MethodName(r.Method));

            // هشدارهای پایین فرم.
            var notices = new List<string>();
            // Each warning is added independently, so several can appear together, joined by
            // spaces.
            if (r.Difference != 0)
                notices.Add("سندها تراز نیستند؛ از «عملیات پایان دوره ← کنترل سندها» بررسی کنید.");
            if (r.InvoicesWithoutDocument > 0)
                notices.Add(r.InvoicesWithoutDocument.ToString("#,0") + " فاکتور سند حسابداری ندارد و در تراز نیامده است.");
            if (r.SalesWithoutPurchase.Count > 0)
                notices.Add(r.SalesWithoutPurchase.Count.ToString("#,0") + " کالا بدون خرید با مبلغ فروخته شده؛ سود آن\u200cها صفر حساب شد.");
            if (r.EndInventory < 0)
                notices.Add("موجودی کالا منفی است (فروش بیش از موجودی) و در ستون بستانکار آمده است.");
            if (r.BouncedCount > 0)
                notices.Add(r.BouncedCount.ToString("#,0") + " چک برگشتی نزد ماست.");
            // The informational note appears only when no warning was added. Its text depends on
            // whether the result has a first date.
            if (notices.Count == 0)
                notices.Add(r.FirstDate.HasValue
                    ? "اولین سند در " + clsPublic.ConvertEnglishDateToPersianDate(r.FirstDate.Value) + " ثبت شده است؛ موجودی کالا با ارزیابی پایان تاریخ است و سند اختتامیه حساب نمی\u200cشود."
                    : "تا این تاریخ سندی ثبت نشده است.");
            // Only an imbalance or invoices without documents mark the message as an error. The
            // other warnings show in muted color.
            ShowMessage(string.Join("   ", notices), r.Difference != 0 || r.InvoicesWithoutDocument > 0);
        }

        /// <summary>
        /// Finds the caption sibling by its name "tileCaption". A label with no parent is left
        /// alone.
        /// </summary>
        private static void SetTileCaption(Label value, string text)
        {
            var host = value.Parent;
            if (host == null)
                return;
            foreach (Control c in host.Controls)
                if (c.Name == "tileCaption")
                    c.Text = text;
        }

        private TrialRow CurrentTrialRow() => gridTrial.Current;

        /// <summary>
        /// Lists the accounts behind the selected row. A positive balance goes in the debit column,
        /// a negative one in the credit column as a positive amount, and zero leaves both blank.
        /// For example, a balance of -1200 shows 1200 as credit. The card title and row count
        /// follow the selection, and the count is hidden for the balance row or when nothing is
        /// selected.
        /// </summary>
        private void ShowDetail()
        {
            var selected = CurrentTrialRow();
            var rows = new List<DetailRow>();
            if (selected != null && selected.Items != null)
            {
                // Only the profit row gets a placeholder line when it has no accounts. Other rows
                // with no items simply show an empty grid.
                bool side = selected.Kind == Kind.Profit;
                foreach (var item in selected.Items)
                    rows.Add(new DetailRow
                    {
                        Code = item.Code,
                        Name = item.Name,
                        Debit = item.Balance > 0 ? Money(item.Balance) : "",
                        Creditor = item.Balance < 0 ? Money(-item.Balance) : ""
                    });
                if (side && rows.Count == 0)
                    rows.Add(new DetailRow { Name = "حساب سود و زیانی مانده ندارد" });
            }
            gridDetail.DataSource = rows;
            string title = selected == null
                ? "ریز سطر"
                : selected.Kind == Kind.Total ? "موازنه" : "ریز: " + selected.Title;
            CheckFormKit.SetCardTitle(cardDetail, title);
            lblDetailSide.Text = selected == null || selected.Kind == Kind.Total ? "" : clsDigits.Convert(rows.Count.ToString("#,0") + " ردیف");
        }

        /// <summary>
        /// The error flag picks the danger color, otherwise muted. Digits are converted before
        /// display.
        /// </summary>
        private void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text);
        }

        #endregion

        #region print

        /// <summary>
        /// Printing needs both a built result and table rows. The document is shown in a maximized
        /// preview, and it is disposed once the preview dialog closes.
        /// </summary>
        private void Print()
        {
            if (last == null || gridTrial.Rows.Count == 0)
                return;
            using (PrintDocument document = new PrintDocument())
            {
                document.DocumentName = "تراز کل دو ستونی";
                document.DefaultPageSettings.Margins = new Margins(50, 50, 50, 50);
                clsPrintCredit.Attach(document);
                // PrintPage lays everything out on one page.
                document.PrintPage += PrintPage;
                using (PrintPreviewDialog preview = new PrintPreviewDialog { Document = document, WindowState = FormWindowState.Maximized, ShowIcon = false })
                    preview.ShowDialog(this);
            }
        }

        /// <summary>
        /// Draws, top to bottom, the optional store name, the title, the range text, the table and
        /// the print date. The table height is the natural TableHeight, capped to the space left
        /// minus 40 pixels kept for the date line. HasMorePages is always false, so the output is a
        /// single page.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            var g = e.Graphics;
            var bounds = e.MarginBounds;
            float y = bounds.Top;
            var rows = gridTrial.Rows;
            using (var headFont = clsUiFont.Make(15, FontStyle.Bold))
            using (var smallFont = clsUiFont.Make(10))
            using (var center = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            using (var right = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center })
            using (var st = TableStyle.Paper(colorPrint ? theme : null))
            {
                string store = clsOption.StoreName;
                if (!string.IsNullOrEmpty(store))
                {
                    g.DrawString(store, smallFont, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, smallFont.Height + 4), center);
                    y += smallFont.Height + 4;
                }
                g.DrawString("تراز کل دو ستونی", headFont, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, headFont.Height + 6), center);
                y += headFont.Height + 6;
                g.DrawString(clsDigits.Convert(last.RangeText), smallFont, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, smallFont.Height + 4), center);
                y += smallFont.Height + 16;

                // The row height comes from the paper name font plus 14 pixels of padding, not
                // from the on-screen height.
                float rowHeight = st.Name.GetHeight(g) + 14;
                float height = Math.Min(TableHeight(rows, rowHeight), bounds.Bottom - y - 40);
                var table = new RectangleF(bounds.Left + 4, y, bounds.Width - 8, height);
                DrawTable(g, table, rows, rowHeight, -1, false, st);
                y = table.Bottom + 14;

                g.DrawString(clsDigits.Convert("تاریخ چاپ: " + clsPublic.ConvertEnglishDateToPersianDate(DateTime.Now)), smallFont, Brushes.DimGray, new RectangleF(bounds.Left, y, bounds.Width, smallFont.Height + 4), right);
            }
            e.HasMorePages = false;
        }

        #endregion

        /// <summary>
        /// Runs before the focused control sees the key, so these shortcuts work from any control
        /// on the form. Returning true consumes the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5: LoadReport(); return true;
                case Keys.Control | Keys.P: Print(); return true;
                case Keys.Control | Keys.R: ShowColorMenu(btnColor); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region painting

        /// <summary>
        /// Item and Other are ordinary lines. Profit and Total are footer rows pinned to the bottom
        /// of the table.
        /// </summary>
        internal enum Kind { Item, Other, Profit, Total }

        /// <summary>
        /// Debit and Creditor hold formatted display text. DebitValue and CreditValue hold the raw
        /// amounts, which DrawTable compares to color the balance row. Items feeds the detail grid.
        /// </summary>
        internal class TrialRow
        {
            public Kind Kind;
            public string Title { get; set; }
            /// <summary>
            /// True یعنی این سطر زیان ویژه است و رنگ قرمز زیان را می\u200cگیرد.
            /// </summary>
            public bool Loss;
            public string Debit { get; set; }
            public string Creditor { get; set; }
            /// <summary>حساب\u200cهایی که این سطر از آن ساخته شده است.</summary>
            public List<TwoColumnItem> Items;
            public decimal DebitValue, CreditValue;
        }

        /// <summary>
        /// The property names match the DataPropertyName of the detail grid columns.
        /// </summary>
        private class DetailRow
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public string Debit { get; set; }
            public string Creditor { get; set; }
        }

        /// <summary>
        /// Footer rows are pinned to the bottom by RowBounds and drawn in bold with a frame line
        /// above them.
        /// </summary>
        internal static bool IsFooter(TrialRow row) => row.Kind == Kind.Profit || row.Kind == Kind.Total;

        /// <summary>
        /// The header takes 2.2 row heights. DrawTable splits it into two equal bands.
        /// </summary>
        private static float HeaderHeight(float rowHeight) => rowHeight * 2.2f;

        /// <summary>
        /// سطرهای سود ویژه و موازنه به پایین جدول می\u200cچسبند و بقیه از زیر سربرگ پشت هم می\u200cآیند.
        /// </summary>
        private static RectangleF[] RowBounds(RectangleF b, List<TrialRow> rows, float rowHeight)
        {
            // Ordinary rows stack downward from under the header, and footer rows stack upward
            // from the bottom edge in list order. For example, with a top of 0, a bottom of 400,
            // row height 30 and rows [item, item, item, profit, total]: the header ends at 66, the
            // items sit at 66, 96 and 126, and the two footers start at 400-60=340, so profit is
            // at 340 and total at 370.
            var result = new RectangleF[rows.Count];
            float top = b.Top + HeaderHeight(rowHeight);
            int pinned = rows.Count(IsFooter);
            float bottom = b.Bottom - pinned * rowHeight;
            for (int i = 0; i < rows.Count; i++)
            {
                if (IsFooter(rows[i]))
                {
                    result[i] = new RectangleF(b.Left, bottom, b.Width, rowHeight);
                    bottom += rowHeight;
                }
                else
                {
                    result[i] = new RectangleF(b.Left, top, b.Width, rowHeight);
                    top += rowHeight;
                }
            }
            return result;
        }

        /// <summary>
        /// Header plus one height per row plus 0.4 of a row of slack. For five rows at 30 pixels
        /// that is 66+150+12 = 228.
        /// </summary>
        internal static float TableHeight(List<TrialRow> rows, float rowHeight)
            => HeaderHeight(rowHeight) + rows.Count * rowHeight + rowHeight * 0.4f;

        /// <summary>
        /// جدول تراز با سربرگ دوطبقه، ستون نام حساب و دو ستون بدهکار و بستانکار.
        /// در چاپ سیاه\u200cوسفید رنگ\u200cها کنار می\u200cروند.
        /// </summary>
        internal static void DrawTable(Graphics g, RectangleF b, List<TrialRow> rows, float rowHeight, int selected, bool focused, TableStyle st)
        {
            // Smoothing is turned off so the one-pixel rules stay sharp.
            g.SmoothingMode = SmoothingMode.None;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // The rightmost column holds the account name and is 42% of the width. The other 58%
            // is split between debit (middle) and credit (left). For a width of 1000: the name
            // column is 420, pad is 290, the debit column runs from nameRight to amountRight, and
            // credit runs from Left to nameRight.
            float amount = b.Width * 0.42f;
            float pad = (b.Width - amount) / 2;
            float amountRight = b.Right - amount;
            float nameRight = amountRight - pad;
            float headH = HeaderHeight(rowHeight) / 2;
            float top = b.Top + HeaderHeight(rowHeight);
            var bounds = RowBounds(b, rows, rowHeight);

            using (var center = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            using (var right = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            using (var body = new Pen(st.Rule, st.Print ? 1f : 1.2f))
            using (var frame = new Pen(st.Frame, st.Print ? 1.4f : 1.6f))
            {
                // سربرگ: عنوان بالا، بدهکار و بستانکار پایین و نام حساب در تمام بلندی.
                var headPiece = new RectangleF(b.Left, b.Top, b.Width, top - b.Top);
                // The gradient ends one pixel below the header so its last line is not left in the
                // wrap-around color.
                using (var back = new LinearGradientBrush(new PointF(0, headPiece.Top), new PointF(0, headPiece.Bottom + 1), st.HeadBackTop, st.HeadBackBottom))
                    g.FillRectangle(back, headPiece);

                // Row backgrounds are filled before any text or lines, so both draw on top of
                // them.
                for (int i = 0; i < rows.Count; i++)
                {
                    Color fill = Color.Empty;
                    switch (rows[i].Kind)
                    {
                        // The Other and Profit tints appear only when the style is colored. The
                        // balance row always uses st.TotalBack.
                        case Kind.Other: fill = st.Colored ? OtherBack : Color.Empty; break;
                        case Kind.Profit: fill = st.Colored ? (rows[i].Loss ? LossBack : ProfitBack) : Color.Empty; break;
                        case Kind.Total: fill = st.TotalBack; break;
                    }
                    // On screen only, the selected row replaces its tint: SelectBack when the
                    // table has focus and SelectSoft otherwise.
                    if (!st.Print && i == selected)
                        fill = focused ? st.SelectBack : st.SelectSoft;
                    if (!fill.IsEmpty)
                        using (var bg = new SolidBrush(fill))
                            g.FillRectangle(bg, bounds[i]);
                }

                // A 3-pixel accent bar marks the right edge of the selected row. The range check
                // keeps -1 and stale indexes out.
                if (!st.Print && selected >= 0 && selected < rows.Count)
                    using (var accent = new SolidBrush(st.Accent))
                        g.FillRectangle(accent, bounds[selected].Right - 5, bounds[selected].Top + 3, 3, bounds[selected].Height - 6);

                using (var ink = new SolidBrush(st.HeadInk))
                {
                    // The name header spans the full header height. The heading covers the upper
                    // band over both amount columns, and debit and credit sit in the lower band.
                    g.DrawString("نام حساب", st.Head, ink, new RectangleF(amountRight, b.Top, amount, headPiece.Height), center);
                    g.DrawString(st.Heading, st.Head, ink, new RectangleF(b.Left, b.Top, amountRight - b.Left, headH), center);
                    g.DrawString("بدهکار", st.Head, ink, new RectangleF(nameRight, b.Top + headH, pad, headH), center);
                    g.DrawString("بستانکار", st.Head, ink, new RectangleF(b.Left, b.Top + headH, nameRight - b.Left, headH), center);
                }

                for (int i = 0; i < rows.Count; i++)
                {
                    var row = rows[i];
                    var band = bounds[i];
                    bool footer = IsFooter(row);
                    // Other rows get muted names. In colored styles the amounts take the debit and
                    // credit inks, and in black and white everything uses st.Ink.
                    var nameInk = row.Kind == Kind.Other ? st.Muted : st.Ink;
                    var debitInk = st.Colored ? DebitInk : st.Ink;
                    var creditInk = st.Colored ? CreditInk : st.Ink;
                    // In a colored style, all three texts of the profit row use profit green, or
                    // the danger color for a loss.
                    if (st.Colored && row.Kind == Kind.Profit)
                    {
                        var sign = row.Loss ? CheckFormKit.Danger : ProfitInk;
                        creditInk = debitInk = nameInk = sign;
                    }
                    if (st.Colored && row.Kind == Kind.Total)
                    {
                        // موازنه: با برابری دو ستون به رنگ اصلی و با اختلاف قرمز.
                        var balance = row.DebitValue == row.CreditValue ? st.Accent : CheckFormKit.Danger;
                        creditInk = debitInk = nameInk = balance;
                    }
                    // Text is inset within each column, 8 pixels in for the name and 4 on each
                    // side for the amounts. Overflow is trimmed with an ellipsis rather than
                    // wrapped.
                    using (var ink = new SolidBrush(nameInk))
                        g.DrawString(row.Title, footer ? st.NameBold : st.Name, ink, new RectangleF(amountRight + 8, band.Top, amount - 22, band.Height), right);
                    using (var ink = new SolidBrush(debitInk))
                        g.DrawString(clsDigits.Convert(row.Debit ?? ""), footer ? st.NumberBold : st.Number, ink, new RectangleF(nameRight + 4, band.Top, pad - 8, band.Height), center);
                    using (var ink = new SolidBrush(creditInk))
                        g.DrawString(clsDigits.Convert(row.Creditor ?? ""), footer ? st.NumberBold : st.Number, ink, new RectangleF(b.Left + 4, band.Top, nameRight - b.Left - 8, band.Height), center);
                }

                // Header separators are white on the colored gradient and drawn with the body pen
                // on the gray paper header.
                g.DrawLine(st.Colored ? Pens.White : body, b.Left, b.Top + headH, amountRight, b.Top + headH);
                g.DrawLine(st.Colored ? Pens.White : body, nameRight, b.Top + headH, nameRight, top);
                g.DrawLine(st.Colored ? Pens.White : body, amountRight, b.Top, amountRight, top);
                // A heavier frame line closes the header, and another runs above each footer row.
                g.DrawLine(frame, b.Left, top, b.Right, top);
                g.DrawLine(body, amountRight, top, amountRight, b.Bottom);
                g.DrawLine(body, nameRight, top, nameRight, b.Bottom);
                for (int i = 0; i < rows.Count; i++)
                    if (IsFooter(rows[i]))
                        g.DrawLine(frame, b.Left, bounds[i].Top, b.Right, bounds[i].Top);
                g.DrawRectangle(frame, b.Left, b.Top, b.Width, b.Height);

                // A second, thinner border sits 3 pixels outside the table. RuledTable's
                // TableBounds leave room for it.
                using (var outer = new Pen(st.Frame, 1))
                    g.DrawRectangle(outer, b.Left - 3, b.Top - 3, b.Width + 6, b.Height + 6);
            }
        }

        #endregion

        #region themes

        private void LoadTheme()
        {
            // Fills both the theme and colorPrint fields from the registry, or keeps the defaults.
            LoadStoredTheme(out theme, out colorPrint);
        }

        private void SaveTheme()
        {
            SaveStoredTheme(theme, colorPrint);
        }

        /// <summary>
        /// Defaults are assigned first. A missing key leaves them in place, and an exception keeps
        /// whatever values had already been read. An unknown theme key resolves through
        /// ThemeFromKey.
        /// </summary>
        internal static void LoadStoredTheme(out TrialTheme value, out bool colorPrint)
        {
            value = Presets[0];
            colorPrint = false;
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(ThemeRegistryPath))
                {
                    if (key != null)
                    {
                        value = ThemeFromKey(Convert.ToString(key.GetValue("Theme")));
                        // Only the exact string "1" turns color printing on.
                        colorPrint = Convert.ToString(key.GetValue("ColorPrint")) == "1";
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Creates the key if it does not exist. Failures are ignored, so the new theme still
        /// applies for this session and is simply not remembered.
        /// </summary>
        internal static void SaveStoredTheme(TrialTheme value, bool colorPrint)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(ThemeRegistryPath))
                {
                    // Stores either a preset key or the "custom:#RRGGBB" key, which ThemeFromKey
                    // parses back.
                    key.SetValue("Theme", value.Key, RegistryValueKind.String);
                    key.SetValue("ColorPrint", colorPrint ? "1" : "0", RegistryValueKind.String);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The balance tile is recolored only when the last result balanced. An imbalance keeps its
        /// danger color.
        /// </summary>
        private void ApplyTheme()
        {
            gridTrial.Theme = theme;
            choiceRange.AccentColor = theme.Accent;
            btnShow.AccentColor = theme.Accent;
            if (last != null && last.Difference == 0)
                lblBalance.ForeColor = theme.Accent;
            gridTrial.Invalidate();
        }

        private void SetTheme(TrialTheme value)
        {
            // The field changes first so SaveTheme writes the new key, and then the controls are
            // repainted.
            theme = value;
            SaveTheme();
            ApplyTheme();
        }

        private void ShowColorMenu(Control anchor)
        {
            // Color-print changes are saved right away but need no repaint, because they affect
            // only printing.
            ShowColorMenu(this, anchor, theme, colorPrint, SetTheme, on =>
            {
                colorPrint = on;
                SaveTheme();
            });
        }

        /// <summary>
        /// Works from the values and callbacks it is given instead of form fields. It offers every
        /// preset with its swatch and the current one checked, a custom color entry, and a
        /// color-print toggle.
        /// </summary>
        internal static void ShowColorMenu(Form owner, Control anchor, TrialTheme current, bool colorPrint, Action<TrialTheme> setTheme, Action<bool> setColorPrint)
        {
            var menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, ShowCheckMargin = true, ImageScalingSize = new Size(28, 18) };
            menu.Font = clsUiFont.Make(10f);
            // Disposal is deferred through the owner's message queue, so the menu is not disposed
            // inside its own Closed event.
            menu.Closed += (s, e) => owner.BeginInvoke(new Action(menu.Dispose));
            menu.Items.Add(new ToolStripLabel("رنگ جدول تراز") { Font = clsUiFont.Make(9f, FontStyle.Bold), ForeColor = CheckFormKit.Muted });
            foreach (var preset in Presets)
            {
                // Each click hands its own preset to setTheme.
                var chosen = preset;
                var option = new ToolStripMenuItem(preset.Title, Swatch(preset)) { Checked = current.Key == preset.Key };
                option.Click += (s, e) => setTheme(chosen);
                menu.Items.Add(option);
            }
            // A custom theme is recognized by its key prefix. Its entry is then checked and shows
            // the current swatch.
            bool custom = current.Key.StartsWith("custom:", StringComparison.Ordinal);
            var customItem = new ToolStripMenuItem(custom ? "رنگ دلخواه (انتخاب\u200cشده) ..." : "رنگ دلخواه ...", custom ? Swatch(current) : null) { Checked = custom };
            customItem.Click += (s, e) =>
            {
                // The dialog opens on the current accent. OK builds a custom theme from the picked
                // color, and Cancel changes nothing.
                using (var dialog = new ColorDialog { Color = current.Accent, FullOpen = true, AnyColor = true })
                {
                    if (dialog.ShowDialog(owner) == DialogResult.OK)
                        setTheme(TrialTheme.Custom(dialog.Color));
                }
            };
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(customItem);
            // CheckOnClick flips the check mark itself, and CheckedChanged passes the new state to
            // the callback.
            var print = new ToolStripMenuItem("چاپ رنگی (همین رنگ در چاپ)") { Checked = colorPrint, CheckOnClick = true };
            print.CheckedChanged += (s, e) => setColorPrint(print.Checked);
            menu.Items.Add(print);
            // Converts digits in every item text, including any digits in preset titles.
            foreach (ToolStripItem item in menu.Items)
                item.Text = clsDigits.Convert(item.Text);
            // Opens above and to the left of the anchor's top-right corner.
            menu.Show(anchor, new Point(anchor.Width, 0), ToolStripDropDownDirection.AboveLeft);
        }

        /// <summary>
        /// The 28×18 bitmap matches the menu's ImageScalingSize. It holds a vertical gradient from
        /// Top to Bottom with an accent border.
        /// </summary>
        private static Bitmap Swatch(TrialTheme t)
        {
            var bitmap = new Bitmap(28, 18);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                var box = new Rectangle(1, 1, 25, 15);
                using (var fill = new LinearGradientBrush(box, t.Top, t.Bottom, LinearGradientMode.Vertical))
                    g.FillRectangle(fill, box);
                using (var pen = new Pen(t.Accent))
                    g.DrawRectangle(pen, box);
            }
            return bitmap;
        }

        /// <summary>قلم\u200cها و رنگ\u200cهای کشیدن جدول، برای صفحه یا چاپ.</summary>
        internal sealed class TableStyle : IDisposable
        {
            /// <summary>
            /// Print turns off selection drawing and thins the pens. Colored decides whether the
            /// row tints and amount inks are used.
            /// </summary>
            public bool Print;
            public string Heading = "ترازنامه";
            /// <summary>در پرینت هم، وقتی رنگ چاپی روشن است، همین پالت می\u200cماند.</summary>
            public bool Colored = true;
            public Font Head, Name, NameBold, Number, NumberBold;
            public Color Rule, Frame;
            public Color HeadBackTop, HeadBackBottom, HeadInk;
            public Color Ink, Muted, Accent, SelectBack, SelectSoft, TotalBack;

            /// <summary>
            /// The number size is rowHeight/3.1, clamped to between 9.5 and 12. For example, 30
            /// gives 9.68, 40 gives 12.9 which becomes 12, and 26 gives 8.39 which becomes 9.5.
            /// Every font is created fresh, and the caller owns and disposes them.
            /// </summary>
            public static TableStyle Screen(float rowHeight, TrialTheme t)
            {
                float number = Math.Max(9.5f, Math.Min(12, rowHeight / 3.1f));
                return new TableStyle
                {
                    Head = clsUiFont.Make(number + 0.5f, FontStyle.Bold),
                    Name = clsUiFont.Make(number + 0.5f),
                    NameBold = clsUiFont.Make(number + 1, FontStyle.Bold),
                    Number = new Font(clsNumberFont.Family, number + 0.5f),
                    NumberBold = new Font(clsNumberFont.Family, number + 1, FontStyle.Bold),
                    Rule = t.Rule,
                    Frame = t.Accent,
                    HeadBackTop = t.Top,
                    HeadBackBottom = t.Bottom,
                    HeadInk = Color.White,
                    Ink = CheckFormKit.Ink,
                    Muted = CheckFormKit.Muted,
                    Accent = t.Accent,
                    SelectBack = t.SelectBack,
                    SelectSoft = t.SelectSoft,
                    TotalBack = t.TotalBack
                };
            }

            /// <summary>
            /// With a theme, the screen style is built at row height 30 and its fonts are disposed
            /// at once, to be replaced by fixed print sizes. The theme colors stay, Colored stays
            /// true, and the text turns black. Passing null gives a gray-header, black-rule style
            /// with Colored set to false.
            /// </summary>
            public static TableStyle Paper(TrialTheme colored)
            {
                if (colored != null)
                {
                    // سربرگ و مرز و رنگ بدهکار و بستانکار همان رنگ چاپی و متن سیاه است.
                    var s = Screen(30, colored);
                    s.Dispose();
                    s.Print = true;
                    s.Head = clsUiFont.Make(11.5f, FontStyle.Bold);
                    s.Name = clsUiFont.Make(11);
                    s.NameBold = clsUiFont.Make(11.5f, FontStyle.Bold);
                    s.Number = new Font(clsNumberFont.Family, 11);
                    s.NumberBold = new Font(clsNumberFont.Family, 11.5f, FontStyle.Bold);
                    s.Ink = Color.Black;
                    return s;
                }
                // چاپ سیاه\u200cوسفید: سربرگ خاکستری و مرز سیاه.
                return new TableStyle
                {
                    Print = true,
                    Colored = false,
                    Accent = Color.Black, TotalBack = Color.FromArgb(242, 242, 242),
                    Head = clsUiFont.Make(11.5f, FontStyle.Bold),
                    Name = clsUiFont.Make(11),
                    NameBold = clsUiFont.Make(11.5f, FontStyle.Bold),
                    Number = new Font(clsNumberFont.Family, 11),
                    NumberBold = new Font(clsNumberFont.Family, 11.5f, FontStyle.Bold),
                    Rule = Color.Black,
                    Frame = Color.Black,
                    HeadBackTop = Color.FromArgb(235, 235, 235),
                    HeadBackBottom = Color.FromArgb(215, 215, 215),
                    HeadInk = Color.Black,
                    Ink = Color.Black,
                    Muted = Color.FromArgb(90, 90, 90)
                };
            }

            /// <summary>
            /// Only the fonts need disposing. Null fonts are skipped.
            /// </summary>
            public void Dispose()
            {
                foreach (var f in new[] { Head, Name, NameBold, Number, NumberBold })
                    if (f != null)
                        f.Dispose();
            }
        }

        /// <summary>
        /// Key identifies the theme in the registry and in the menu. Title is shown in the menu.
        /// </summary>
        internal sealed class TrialTheme
        {
            public string Key, Title;
            public Color Top, Bottom, Accent;
            /// <summary>
            /// Derived tints get lighter as the factor grows. For accent (124, 58, 237), Rule at
            /// 0.62 gives (205, 180, 248).
            /// </summary>
            public Color Rule => Blend(Accent, 0.62f);
            public Color SelectBack => Blend(Accent, 0.80f);
            public Color SelectSoft => Blend(Accent, 0.90f);
            public Color TotalBack => Blend(Accent, 0.88f);

            /// <summary>
            /// Moves each channel toward 255 by the given fraction: 0 leaves the color unchanged
            /// and 1 gives white. The result is always opaque.
            /// </summary>
            private static Color Blend(Color c, float amount)
                => Color.FromArgb((int)(c.R + (255 - c.R) * amount),
                                  (int)(c.G + (255 - c.G) * amount),
                                  (int)(c.B + (255 - c.B) * amount));

            /// <summary>
            /// Top is a quarter of the way toward white and Bottom is 80% of each channel. For
            /// (100, 200, 40), Top is (138, 213, 93) and Bottom is (80, 160, 32). Rebuilding from
            /// R, G and B gives an unnamed opaque color, so the key holds a hex form that
            /// ThemeFromKey reads back.
            /// </summary>
            public static TrialTheme Custom(Color c)
            {
                var light = Color.FromArgb(Math.Min(255, c.R + (255 - c.R) / 4),
                                           Math.Min(255, c.G + (255 - c.G) / 4),
                                           Math.Min(255, c.B + (255 - c.B) / 4));
                var dark = Color.FromArgb(c.R * 4 / 5, c.G * 4 / 5, c.B * 4 / 5);
                return new TrialTheme { Key = "custom:" + ColorTranslator.ToHtml(Color.FromArgb(c.R, c.G, c.B)), Title = "رنگ دلخواه", Top = light, Bottom = dark, Accent = c };
            }
        }

        #endregion

        #region RuledTable

        /// <summary>
        /// جدول تراز که خودش کشیده می\u200cشود و سطر را با صفحه\u200cکلید و موس انتخاب می\u200cکند.
        /// </summary>
        internal sealed class RuledTable : Control
        {
            /// <summary>
            /// SelectedChanged is raised whenever Rows is assigned and whenever the index changes.
            /// Activated is raised on Enter and on a double-click over a row.
            /// </summary>
            public event EventHandler SelectedChanged;
            public event EventHandler Activated;

            private List<TrialRow> rows = new List<TrialRow>();
            /// <summary>
            /// The raw index, which stays 0 even when there are no rows. The Selected getter
            /// reports -1 in that case.
            /// </summary>
            private int selected;
            public TrialTheme Theme = Presets[0];
            public string Heading = "ترازنامه";

            /// <summary>
            /// Selectable and TabStop let the table take focus. Double buffering and
            /// redraw-on-resize keep repainting smooth.
            /// </summary>
            public RuledTable()
            {
                SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable
                    | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                TabStop = true;
                BackColor = Color.White;
                Dock = DockStyle.Fill;
            }

            public List<TrialRow> Rows
            {
                get { return rows; }
                set
                {
                    // Null becomes an empty list. The old index is clamped into range, so an old
                    // index of 7 with 5 new rows becomes 4, and an empty list gives 0.
                    rows = value ?? new List<TrialRow>();
                    selected = Math.Max(0, Math.Min(selected, rows.Count - 1));
                    Invalidate();
                    // Raised even when the index is unchanged, because the row behind it may be
                    // new.
                    if (SelectedChanged != null) SelectedChanged(this, EventArgs.Empty);
                }
            }

            public int Selected
            {
                get { return rows.Count == 0 ? -1 : selected; }
                set
                {
                    // Ignored while empty. Out-of-range values are clamped, so Up on the first row
                    // or Down on the last changes nothing and raises no event.
                    if (rows.Count == 0) return;
                    value = Math.Max(0, Math.Min(value, rows.Count - 1));
                    if (value == selected) return;
                    selected = value;
                    Invalidate();
                    if (SelectedChanged != null) SelectedChanged(this, EventArgs.Empty);
                }
            }

            public TrialRow Current => Selected >= 0 ? rows[Selected] : null;

            /// <summary>
            /// Insets the table 12 pixels from the top and left and 13 from the right and bottom,
            /// leaving room for DrawTable's outer border 3 pixels outside.
            /// </summary>
            private RectangleF TableBounds => new RectangleF(12, 12, Width - 16 - 9f, Height - 16 - 9f);

            private float RowHeight
            {
                get
                {
                    // Counts the rows plus 2.6 units of header and slack, with at least one row.
                    // The result is clamped between 26 and 40. At a table height of 500, 10 rows
                    // give 39.7 and 20 rows give 22.1, which becomes 26.
                    float need = Math.Max(rows.Count, 1) + 2.2f + 0.4f;
                    return Math.Max(26, Math.Min(40, TableBounds.Height / need));
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // Skips painting when the control is too small to hold a table.
                if (Width < 60 || Height < 60)
                    return;
                float rowHeight = RowHeight;
                // The style and its fonts are rebuilt on each paint and disposed afterwards.
                using (var st = TableStyle.Screen(rowHeight, Theme))
                {
                    st.Heading = Heading;
                    DrawTable(e.Graphics, TableBounds, rows, rowHeight, Selected, Focused, st);
                }
            }

            /// <summary>
            /// Selection color depends on Focused, so a focus change forces a repaint.
            /// </summary>
            protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
            protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

            protected override bool IsInputKey(Keys keyData)
            {
                // فقط کلیدهای جدول را تصاحب می\u200cکنیم تا Tab بیرون برود و کنترل بعدی بیاید.
                switch (keyData)
                {
                    case Keys.Up: case Keys.Down: case Keys.Home: case Keys.End: case Keys.Return:
                        return true;
                    default:
                        return base.IsInputKey(keyData);
                }
            }

            /// <summary>
            /// Up and Down rely on the Selected setter to clamp the index. End on an empty table is
            /// ignored by that setter.
            /// </summary>
            protected override void OnKeyDown(KeyEventArgs e)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up: Selected--; e.Handled = true; break;
                    case Keys.Down: Selected++; e.Handled = true; break;
                    case Keys.Home: Selected = 0; e.Handled = true; break;
                    case Keys.End: Selected = rows.Count - 1; e.Handled = true; break;
                    case Keys.Return:
                        e.Handled = e.SuppressKeyPress = true;
                        if (Activated != null) Activated(this, EventArgs.Empty);
                        break;
                }
                base.OnKeyDown(e);
            }

            /// <summary>
            /// Uses the same RowBounds as painting, so a click lands on the band it hits. The
            /// header and the gap above the footers return -1.
            /// </summary>
            private int HitTest(Point p)
            {
                var bounds = RowBounds(TableBounds, rows, RowHeight);
                for (int i = 0; i < bounds.Length; i++)
                    if (bounds[i].Contains(p))
                        return i;
                return -1;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                // A click anywhere takes focus, but only a click on a row changes the selection.
                Focus();
                int hit = HitTest(e.Location);
                if (hit >= 0)
                    Selected = hit;
            }

            protected override void OnMouseDoubleClick(MouseEventArgs e)
            {
                base.OnMouseDoubleClick(e);
                // A double-click on a row raises Activated. The form's handler moves focus to the
                // detail grid.
                if (HitTest(e.Location) >= 0 && Activated != null)
                    Activated(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
