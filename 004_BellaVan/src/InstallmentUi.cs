/*
 * Builds the controls and layout pieces used by the installment screens, reads Persian or Arabic
 * digit text as decimals and solar dates, and picks status colours and wording for due rows. Text
 * flows through Latin first, then either ParseMoney/ParseNumber or ReadDate into ParsePersianDate,
 * so every parser accepts any of the three digit sets. Layout is built in order: Card, then
 * FieldGrid fills it with a fixed table, then Field or CheckCell drops controls into its cells.
 * Each FieldHost places its caption and framed input again whenever it is resized. ReceiptForm
 * hands an installment payment to the receipt register form, prefilled and linked to a draft.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using Norrora.Forms;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>
    /// Shared construction toolkit for installment screens: the field controls,
    /// Persian number/date helpers, the status palette and the receipt hand-off.
    /// Typography and card styling come from CheckFormKit.
    /// </summary>
    internal static class InstallmentUi
    {
        /// <summary>
        /// Status colours come in text/background pairs (paid, overdue, today) read by StatusColor
        /// and StatusBack; PartialColor has no background partner.
        /// </summary>
        public static readonly Color Accent = Color.FromArgb(79, 70, 229);       // indigo primary
        public static readonly Color AccentSoft = Color.FromArgb(238, 242, 255);
        public static readonly Color PaidColor = Color.FromArgb(21, 128, 61);
        public static readonly Color PaidBack = Color.FromArgb(240, 253, 244);
        public static readonly Color OverdueColor = Color.FromArgb(185, 28, 28);
        public static readonly Color OverdueBack = Color.FromArgb(254, 242, 242);
        public static readonly Color TodayColor = Color.FromArgb(180, 83, 9);
        public static readonly Color TodayBack = Color.FromArgb(255, 251, 235);
        public static readonly Color PartialColor = Color.FromArgb(37, 99, 235);

        public const string GlyphInstallment = "\uE787";
        public const string GlyphReceive = "\uE896";
        public const string GlyphChart = "\uE9D9";
        public const string GlyphBell = "\uEA8F";
        public const string GlyphSettings = "\uE713";
        public const string GlyphPrint = "\uE749";
        public const string GlyphList = "\uE8FD";

        /// <summary>Accent used for the interest share inside summaries.</summary>
        public static readonly Color InterestColor = Color.FromArgb(245, 158, 11);

        /// <summary>Uniform height of one label plus field block so every field in a
        /// column lines up regardless of control type.</summary>
        public const int RowHeight = 66;

        /// <summary>Money entry box with centered text.</summary>
        public static TextBox MoneyBox()
        {
            // MoneyInput is applied after the font and alignment are set, so any formatting it
            // attaches works on the finished box.
            TextBox b = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 26, Font = CheckFormKit.Bold(10.5f) };
            CheckFormKit.MoneyInput(b);
            return b;
        }

        /// <summary>Read-only figure box — the shape used for opening balance and remainder.</summary>
        public static TextBox ReadOnlyBox(bool bold)
        {
            return new TextBox
            {
                ReadOnly = true,
                TabStop = false,
                RightToLeft = RightToLeft.No,
                TextAlign = HorizontalAlignment.Center,
                BackColor = Color.FromArgb(248, 250, 252),
                Font = bold ? CheckFormKit.Bold(10.5f) : CheckFormKit.Regular(9.75f),
            };
        }

        /// <summary>Plain numeric box — installment count and the like.</summary>
        public static TextBox NumberBox(int maxLength)
        {
            // The box is registered with both digit helpers so it takes part in their numeric
            // handling as well as the length cap.
            TextBox b = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = maxLength, Font = CheckFormKit.Regular(10f) };
            clsDigits.MarkNumberBox(b);
            clsNumericKeyShortcut.MarkNumeric(b, true);
            return b;
        }

        /// <summary>Solar date box.</summary>
        public static MaskedTextBox DateBox()
        {
            // The date mask already holds the two leading century digits, so the user only types
            // the rest of the solar year; a "13" typed over the "14" prefix left an invalid date.
            return new MaskedTextBox { Masked = Mask.Date };
        }

        /// <summary>
        /// Items are added as objects, and the first one is selected so a non-empty list never
        /// starts with SelectedIndex -1; with no items the selection stays unset.
        /// </summary>
        public static ComboBox Combo(params string[] items)
        {
            ComboBox c = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.5f),
            };
            c.Items.AddRange(items.Cast<object>().ToArray());
            if (c.Items.Count > 0) c.SelectedIndex = 0;
            return c;
        }

        public static CheckBox Check(string text, bool value)
        {
            return new CheckBox
            {
                Text = text,
                Checked = value,
                AutoSize = true,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(9f),
                ForeColor = CheckFormKit.Ink,
            };
        }

        /// <summary>Read-only hint line under a grid or an action row.</summary>
        public static Label Info(float size)
        {
            return new Label
            {
                AutoSize = false,
                AutoEllipsis = true,
                BackColor = Color.Transparent,
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(size),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopLeft,
            };
        }

        /// <summary>Normalises Persian-Arabic and Persian digits to Latin so they parse and compare.</summary>
        public static string Latin(string text)
        {
            // Null becomes an empty string, so the parsers below read a null text as nothing and
            // fall back to zero or false.
            if (text == null) return "";
            System.Text.StringBuilder s = new System.Text.StringBuilder(text.Length);
            foreach (char ch in text)
            {
                // Both digit blocks are contiguous, so the offset from the block's zero gives the
                // Latin digit: '۷' minus '۰' is 7, giving '7'. The Arabic decimal sign and '/'
                // both become '.', which is why ParsePersianDate turns dots back into slashes.
                if (ch >= '۰' && ch <= '۹') s.Append((char)('0' + (ch - '۰')));
                else if (ch >= '٠' && ch <= '٩') s.Append((char)('0' + (ch - '٠')));
                else if (ch == '٫' || ch == '/') s.Append('.');
                else s.Append(ch);
            }
            return s.ToString();
        }

        public static decimal ParseMoney(Control box)
        {
            decimal value;
            // Only digits and dots survive, so grouping separators and spaces vanish: "۱٬۲۵۰٫۵"
            // becomes "1250.5". An empty result or one with two dots fails to parse and yields 0.
            string raw = new string(Latin(box.Text).Where(c => (c >= '0' && c <= '9') || c == '.').ToArray());
            return decimal.TryParse(raw, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0m;
        }

        public static decimal ParseNumber(Control box)
        {
            decimal value;
            // Same as ParseMoney but the minus sign is kept, so "-3" reads as -3; a stray sign in
            // the middle makes the parse fail and gives 0.
            string raw = new string(Latin(box.Text).Where(c => (c >= '0' && c <= '9') || c == '.' || c == '-').ToArray());
            return decimal.TryParse(raw, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0m;
        }

        public static void SetMoney(TextBox box, decimal value)
        {
            // Zero is shown as an empty box rather than a formatted zero; ParseMoney reads an
            // empty box back as 0, so the round trip holds.
            box.Text = value == 0m ? "" : clsInstallment.Money(value);
        }

        /// <summary>Converts to Persian digits for display.</summary>
        public static string NumberText(decimal value)
        {
            // Rounding to four places and the "0.####" format drop trailing zeros: 2.50000 prints
            // as "2.5" and 3.0 as "3".
            return clsDigits.Convert(Math.Round(value, 4).ToString("0.####", CultureInfo.InvariantCulture));
        }

        /// <summary>Reads a solar MaskedTextBox; false when empty or incomplete.</summary>
        public static bool ReadDate(MaskedTextBox box, out DateTime date)
        {
            date = DateTime.MinValue;
            try
            {
                // A full yyyy/MM/dd value is exactly ten characters once mask placeholders are
                // removed, so any shorter text counts as unfinished.
                if (Latin(box.Text).Replace("_", "").Trim().Length < 10) return false;
                // The text is read: English_Date follows it only once the box is left, so a date
                // typed into a box that is read on each keystroke never reached it.
                return ParsePersianDate(box.Text, out date);
            }
            catch (Exception) { return false; }
        }

        /// <summary>Parses a yyyy/MM/dd solar value. False when it is not a real date —
        /// the month/day the MaskedTextBox accepted can still be out of range.</summary>
        public static bool ParsePersianDate(string text, out DateTime date)
        {
            date = DateTime.MinValue;
            // Latin turns '/' into '.', so dots are mapped back to slashes before splitting:
            // "۱۴۰۲/۰۵/۱۰" becomes "1402.05.10" and then the parts 1402, 05, 10.
            string[] parts = Latin(text ?? "").Replace('.', '/').Split(new[] { '/', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int year, month, day;
            if (parts.Length != 3 || !int.TryParse(parts[0], out year) || !int.TryParse(parts[1], out month) || !int.TryParse(parts[2], out day))
                return false;
            // A two-digit year is read in the 1400s: "02/05/10" gives 1402.
            if (year < 100) year += 1400;
            try
            {
                PersianCalendar pc = new PersianCalendar();
                // Month and day are range-checked against the calendar first, so 1402/12/30 is
                // rejected in a year whose last month has 29 days instead of reaching ToDateTime.
                // The catch still covers years outside the calendar's range.
                if (month < 1 || month > 12 || day < 1 || day > pc.GetDaysInMonth(year, month)) return false;
                date = pc.ToDateTime(year, month, day, 0, 0, 0, 0);
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>Status colour for an installment due row.</summary>
        public static Color StatusColor(InstallmentInfo row, DateTime today)
        {
            // Paid is tested before lateness, so a settled row stays green even when its due date
            // has passed.
            if (row.IsPaid) return PaidColor;
            int late = row.DaysLate(today);
            if (late > 0) return OverdueColor;
            if (late == 0) return TodayColor;
            // Only a row that is not yet due shows the partial colour, and only when something has
            // been paid against it.
            return row.Paid > 0 ? PartialColor : CheckFormKit.Ink;
        }

        public static Color StatusBack(InstallmentInfo row, DateTime today)
        {
            // Uses the same order as StatusColor, but a partly paid future row keeps a white
            // background.
            if (row.IsPaid) return PaidBack;
            int late = row.DaysLate(today);
            if (late > 0) return OverdueBack;
            if (late == 0) return TodayBack;
            return Color.White;
        }

        /// <summary>Persian word for an installment's standing.</summary>
        public static string DaysText(InstallmentInfo row, DateTime today)
        {
            // A paid row shows its last payment date when there is one, otherwise a fixed paid
            // label.
            if (row.IsPaid)
                return row.LastPay.HasValue ? "پرداخت " + clsInstallment.Date(row.LastPay.Value) : "پرداخت\u200Cشده";
            int late = row.DaysLate(today);
            if (late > 0) return clsDigits.Convert(late + " روز تأخیر");
            if (late == 0) return "امروز";
            // For a row not yet due, DaysLate is negative, so it is negated for the count: late -5
            // prints as 5 days remaining.
            return clsDigits.Convert((-late) + " روز مانده");
        }

        /// <summary>Builds the receipt register form, attaches the invoice to it and
        /// links the draft.</summary>
        public static frmPayReceipt ReceiptForm(long customerId, DateTime date, string title, decimal amount, string caption, long draftId, string description)
        {
            // First throws when no customer has this id, so the caller must pass an existing
            // customer.
            TblCustomer customer = Db.Shared.TblCustomers.First(c => c.CustomerID == customerId);

            frmPayReceipt f = new frmPayReceipt(EnumarationAccount.AccountNoeSanad.Daryaft);
            f.btnSaveJaltelin.Visible = true;
            f.Tag = EnumarationAccount.Document_Type.Save_Mode;
            f.DraftCostType = EnumarationAccount.Document_Type.Save_Mode;
            f.lblTitrJaltelin.Text = "ثبت سند دریافت";
            // Both English_Date and Text are set so the form's date value and the visible text
            // agree before the user touches the box.
            f.mskDocumentDate.English_Date = date;
            f.mskDocumentDate.Text = clsPublic.ConvertEnglishDateToPersianDate(date);
            f.mskDocumentDate.Enabled = true;
            f.txtCustomerCode.Enabled = f.txtCustomerName.Enabled = false;
            f.txtCustomerName.Text = customer.CustomerName;
            f.txtCustomerCode.Text = customer.CustomerCod.ToString();
            f.TblCustomerInstance = customer;
            // The customer fields and instance are filled before the invoice is attached.
            f.AttachToInvoice(customer, title, amount, caption);
            // The draft id and description are set after AttachToInvoice.
            f.lngDraftID = draftId;
            f.txtDescription.Text = description;
            f.grdCost.Focus();
            return f;
        }

        /// <summary>A card framed for field entry in the accent colour.</summary>
        public static SettingsCard Card(string title)
        {
            SettingsCard card = CheckFormKit.FieldCard(title, Accent);
            // The card from FieldCard gets a wider top margin to separate stacked cards.
            card.Margin = new Padding(4, 8, 4, 4);
            return card;
        }

        /// <summary>Numeric grid column — amount, paid, remainder.</summary>
        public static DataGridViewTextBoxColumn NumberColumn(DataGridView grid, string name, string header, int width)
        {
            DataGridViewTextBoxColumn col = CheckFormKit.AddColumn(grid, name, header, width);
            col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            return col;
        }

        /// <summary>Fixed-column table laid inside a card. Caption over each field.</summary>
        public static TableLayoutPanel FieldGrid(SettingsCard card, int columns, int rows)
        {
            // The 40-pixel top padding keeps the table clear of the card's upper band, and the
            // card's own Padding must be set before the docked table is added.
            card.Padding = new Padding(10, 40, 10, 4);
            TableLayoutPanel table = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = columns,
                RowCount = rows,
            };
            // Columns share the width evenly: three columns get 33.33 percent each.
            for (int i = 0; i < columns; i++)
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / columns));
            for (int i = 0; i < rows; i++)
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, RowHeight));
            card.Controls.Add(table);
            return table;
        }

        /// <summary>Places a captioned field and frames its input.</summary>
        public static FieldHost Field(TableLayoutPanel grid, string caption, Control input, int column, int row, int span = 1)
        {
            FieldHost host = new FieldHost(caption, input);
            grid.Controls.Add(host, column, row);
            // Spanning only widens the cell. The caller must leave the covered cells empty, or the
            // table moves controls elsewhere.
            if (span > 1) grid.SetColumnSpan(host, span);
            return host;
        }

        /// <summary>Stacked checks inside one table cell.</summary>
        public static FlowLayoutPanel CheckCell(TableLayoutPanel grid, int column, int row, int span, params CheckBox[] boxes)
        {
            FlowLayoutPanel flow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.White,
                Padding = new Padding(0, 6, 4, 0),
                Margin = new Padding(4, 2, 4, 2),
            };
            foreach (CheckBox box in boxes)
            {
                // Each check's margin is overwritten so the stacked boxes are evenly spaced
                // whatever margin they arrived with.
                box.Margin = new Padding(0, 2, 0, 2);
                flow.Controls.Add(box);
            }
            grid.Controls.Add(flow, column, row);
            if (span > 1) grid.SetColumnSpan(flow, span);
            return flow;
        }

        /// <summary>Total / paid / interest / remaining summary card. <paramref name="highlight"/>
        /// renders it in the accent colour so the figure is easy to pick out.</summary>
        public static SettingsCard Tile(string caption, out Label value, out Label note, bool highlight)
        {
            SettingsCard card = new SettingsCard
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(4),
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(12, 6, 12, 4),
            };
            // Only the highlighted tile changes border and background; others keep the card
            // defaults.
            if (highlight)
            {
                card.BorderColor = Color.FromArgb(199, 210, 254);
                card.BackColor = AccentSoft;
            }
            Label cap = new Label
            {
                Text = caption,
                Dock = DockStyle.Top,
                Height = 20,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8.5f),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
            };
            value = new Label
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Bold(13f),
                ForeColor = highlight ? Accent : CheckFormKit.Ink,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true,
            };
            note = new Label
            {
                Dock = DockStyle.Bottom,
                Height = 18,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8f),
                ForeColor = CheckFormKit.Muted,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true,
            };
            // Docked controls lay out in reverse order of adding, so the caption (added last)
            // takes the top, the note the bottom, and the Fill value gets what remains. Adding the
            // Fill label later would let it cover the others.
            card.Controls.Add(value);
            card.Controls.Add(note);
            card.Controls.Add(cap);
            return card;
        }
    }

    /// <summary>
    /// A labelled input on the field surface. The input is framed through FieldStyler.
    /// </summary>
    internal sealed class FieldHost : Panel
    {
        public readonly Label Caption;
        public readonly Control Input;

        public FieldHost(string caption, Control input)
        {
            // The host fills its table cell, so its size, and with it Place, follows the row
            // height and column width.
            Dock = DockStyle.Fill;
            Margin = new Padding(5, 2, 5, 2);
            BackColor = Color.White;
            RightToLeft = RightToLeft.Yes;

            Caption = new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8.75f),
                ForeColor = Color.FromArgb(75, 85, 99),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = caption,
                AutoEllipsis = true,
            };
            Controls.Add(Caption);

            Input = input;
            // Setting Parent moves the input into this panel, so it is removed from any container
            // it belonged to.
            input.Parent = this;
            // Layout waits for Resize because the host has no real size until the table places it.
            Resize += (s, e) => Place();
        }

        private void Place()
        {
            // Below 20 pixels the frame width (Width - 2) would be near zero or negative, so
            // layout waits for a real size.
            if (Width < 20) return;
            Caption.SetBounds(0, 0, Width, 18);
            // The caption takes the top 18 pixels and the frame starts at 20 and is 38 high,
            // ending at 58, inside the 62 pixels a 66-pixel row leaves after the 2-pixel top and
            // bottom margins. At width 200 the frame is (1, 20, 198, 38).
            Rectangle frame = new Rectangle(1, 20, Width - 2, 38);
            // The first layout decorates the input; later resizes only move its existing frame.
            if (!FieldStyler.IsDecorated(Input)) FieldStyler.DecorateFramed(Input, frame, 38);
            else FieldStyler.SetFrame(Input, frame);
            Invalidate();
        }
    }
}
