/*
 * Builds the right-to-left WinForms pieces that the check forms put together: a top banner with an
 * optional tool lane, header cards, summary tiles, read-only grids, a button footer, a
 * single-column row layout and a self-formatting money box. Sizes and colours come from the shared
 * constants and palette here, so changing one value changes every form that uses it. Some helpers
 * depend on others. BannerTools and AddBannerActions expect a panel made by Banner, CardBody and
 * SetCardTitle look for the controls that Card names "body" and "title", and AddColumn adds to a
 * grid from Grid. StyleRadGrid gives Telerik grids the header and selection colours that Grid
 * uses.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// Shared building blocks used by the check forms. Inputs and actions
    /// are 38 px, banners 68 px and the footer 64 px.
    /// </summary>
    static class CheckFormKit
    {
        // ---- dimensions (px) ---------------------------------------
        public const int  CardPad     = 16;
        public const int  InputHeight = 38;   // inputs & actions only
        /// <summary>
        /// Gap sets the top margin of field cards, the bottom margin of compact cards and the right
        /// margin of every NewButton button, so Footer's width sum counts it once per button.
        /// </summary>
        public const int  Gap         = 8;

        // ---- palette (cool, flat, neutral) --------------------------
        public static readonly Color PageBack   = Color.FromArgb(0xF1, 0xF5, 0xF9);
        public static readonly Color Ink        = Color.FromArgb(0x11, 0x18, 0x27);
        public static readonly Color Muted      = Color.FromArgb(0x64, 0x74, 0x8B);
        public static readonly Color Hairline   = Color.FromArgb(0xE2, 0xE8, 0xF0);
        public static readonly Color Accent     = Color.FromArgb(0x25, 0x63, 0xEB);
        public static readonly Color Teal       = Color.FromArgb(0x0D, 0x94, 0x88);
        public static readonly Color SelectBack = Color.FromArgb(0xDB, 0xEA, 0xFE);
        public static readonly Color HeaderBack = Color.FromArgb(0xF8, 0xFA, 0xFC);
        public static readonly Color Danger     = Color.FromArgb(0xB9, 0x1C, 0x1C);
        public static readonly Color Success    = Color.FromArgb(0x15, 0x80, 0x3D);
        public static readonly Color WarnBack   = Color.FromArgb(0xFE, 0xF3, 0xC7);
        public static readonly Color WarnInk    = Color.FromArgb(0x92, 0x40, 0x0E);

        // ---- fonts (Tahoma) -----------------------------------------
        public static Font Regular(float size)
        {
            // Each call returns a new Font instance, and nothing here disposes it; only the two
            // grid fonts further down are created once and shared.
            return new Font("Tahoma", size, FontStyle.Regular, GraphicsUnit.Point, 178);
        }

        public static Font Bold(float size = 8.25F)
        {
            return new Font("Tahoma", size, FontStyle.Bold, GraphicsUnit.Point, 178);
        }

        // ------------------------------------------------------------
        //  Banner
        //    Dock Top, Height 68, bottom hairline, right-side vertical
        //    accent (4 wide) and a 60 px icon lane. Title 12.75 bold,
        //    hint 8.25 muted, stacked in their own dock panel.
        // ------------------------------------------------------------
        public static Panel Banner(string titleText, string hintText,
                                   string glyph, Color accentColor)
        {
            // The 68 px height is the lane height that BannerTop centres buttons against once
            // AddBannerActions copies it.
            Panel banner = new Panel
            {
                Dock = DockStyle.Top, Height = 68,
                BackColor = Color.White, RightToLeft = RightToLeft.Yes
            };

            Panel line = new Panel
            {
                Dock = DockStyle.Bottom, Height = 1, BackColor = Hairline
            };

            Panel accent = new Panel
            {
                Dock = DockStyle.Right, Width = 4, BackColor = accentColor
            };

            Label icon = new Label
            {
                Dock = DockStyle.Right, Width = 60, BackColor = Color.Transparent,
                Image = ButtonStyler.RenderIcon(glyph, accentColor, 28),
                ImageAlign = ContentAlignment.MiddleCenter
            };

            // Title + hint, stacked inside their own dock panel.
            Panel text = new Panel
            {
                Dock    = DockStyle.Fill,
                Padding = new Padding(8, 11, 0, 0)
            };

            // The hint is added to the text panel before the title, so the title docks to the top
            // first and the hint sits directly under it: 11 px padding, then 28 px for the title
            // and 20 px for the hint.
            Label hint = new Label
            {
                Text = hintText, Dock = DockStyle.Top, Height = 20,
                AutoSize = false, AutoEllipsis = true,
                BackColor = Color.Transparent, Font = Regular(8.25f),
                ForeColor = Muted,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft
            };

            Label title = new Label
            {
                Text = titleText,
                Dock = DockStyle.Top, Height = 28,
                AutoSize = false, BackColor = Color.Transparent,
                Font = Bold(12.75f), ForeColor = Ink,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft
            };

            text.Controls.Add(hint);
            text.Controls.Add(title);

            // Docked children are laid out from the last added to the first. The hairline takes
            // the bottom edge first, then the accent strip and the icon lane take the right edge
            // in that order, and the text panel, added first at index 0, fills what is left.
            banner.Controls.Add(text);
            banner.Controls.Add(icon);
            banner.Controls.Add(accent);
            banner.Controls.Add(line);
            return banner;
        }

        /// <summary>
        /// Left-docked lane of the given width inside the banner for tool
        /// buttons. BannerTop() gives a button its vertical position.
        /// </summary>
        public static Panel BannerTools(Panel banner, int width)
        {
            Panel tools = new Panel
            {
                Dock = DockStyle.Left, Width = width,
                BackColor = Color.White, RightToLeft = RightToLeft.Yes
            };

            banner.Controls.Add(tools);
            // Index 1 puts the lane just after the fill text panel in the collection. It is
            // therefore docked after the line, accent and icon but before the fill, and takes the
            // left edge of the space the text panel would otherwise fill.
            banner.Controls.SetChildIndex(tools, 1);
            return tools;
        }

        /// <summary>
        /// Adds the document actions button to a tool lane in the banner
        /// and sizes the lane to fit it.
        /// </summary>
        public static Button AddBannerActions(Panel banner, clsDocActions actions)
        {
            // The lane starts at a placeholder width of 10 and the banner's full height, so
            // AddToHeaderPanel places its button against a real height. The width is then set from
            // where that button ends.
            Panel tools = BannerTools(banner, 10);
            tools.Height = banner.Height;
            Button button = actions.AddToHeaderPanel(tools);
            // This leaves 14 px past the button's right edge; a button ending at x = 110 gives a
            // 124 px lane.
            tools.Width = button.Right + 14;
            return button;
        }

        public static int BannerTop(Control tools)
        {
            // Centres an InputHeight control vertically after removing one pixel for the banner's
            // bottom hairline. For a 68 px lane, (68 − 1 − 38) / 2 = 14, and integer division
            // drops the half pixel.
            return (tools.Height - 1 - InputHeight) / 2;
        }

        // ------------------------------------------------------------
        //  Card = title header (Bold 9 + small side label) + filled body
        // ------------------------------------------------------------
        public static SettingsCard FieldCard(string title, Color accentColor)
        {
            // The card fills its table cell. The Gap top margin and 4 px bottom margin separate
            // cards stacked in consecutive rows.
            return new SettingsCard
            {
                Title = title, AccentColor = accentColor,
                RightToLeft = RightToLeft.Yes,
                Dock = DockStyle.Fill,
                Margin = new Padding(0, Gap, 0, 4)
            };
        }

        /// <summary>
        /// Places a caption + input pair in a body: caption label 18 high
        /// at top+0 (8.75), input at top+20 with the input height.
        /// </summary>
        public static Label PlaceField(Control parent, string caption,
                                       Control input, int x, int width,
                                       int top, AnchorStyles anchor)
        {
            Label label = new Label
            {
                Parent = parent, AutoSize = false,
                BackColor = Color.Transparent, Font = Regular(8.75f),
                ForeColor = Color.FromArgb(0x4B, 0x55, 0x63),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft, Text = caption
            };
            // The caption takes 18 px and the input starts 20 px below top, leaving a 2 px gap, so
            // one field spans top to top + 58.
            label.SetBounds(x, top, width, 18);
            label.Anchor = anchor;

            input.Parent = parent;
            // Anchor top-left while positioning, then apply the requested anchor.
            input.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // The input's bounds begin at top + 20, the same offset PlaceButton uses. A button
            // placed with the same top therefore lines up with the inputs beside it.
            FieldStyler.DecorateFramed(input,
                new Rectangle(x, top + 20, width, InputHeight), InputHeight);
            input.Anchor = anchor;

            return label;
        }

        public static void PlaceButton(Control parent, Button button,
                                       int x, int width, int top,
                                       AnchorStyles anchor)
        {
            button.Parent = parent;
            // No caption is drawn here. The top + 20 offset leaves the caption space empty, so the
            // button aligns with PlaceField inputs that share its top.
            button.SetBounds(x, top + 20, width, InputHeight);
            button.Anchor = anchor;
        }

        /// <summary>Compact card: 40 px header band with accent + filled body.</summary>
        public static Panel Card(string title, Label side, Color accentColor)
        {
            // Padding of 1 keeps the docked header and body inside the one-pixel bezel that the
            // Paint handler draws, so they never cover it.
            Panel card = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Padding = new Padding(1),
                Margin = new Padding(0, 4, 0, Gap)
            };
            card.Paint += delegate(object s, PaintEventArgs e)
            {
                using (Pen bezel = new Pen(Hairline))
                {
                    // DrawRectangle outlines a box one pixel wider and taller than the given size.
                    // Width − 1 and Height − 1 keep the right and bottom edges on the panel.
                    e.Graphics.DrawRectangle(bezel, 0, 0,
                        card.Width - 1, card.Height - 1);
                }
            };

            Panel head = new Panel
            {
                Dock = DockStyle.Top, Height = 40,
                BackColor = Color.White
            };
            head.Paint += delegate(object s, PaintEventArgs e)
            {
                using (SolidBrush bar = new SolidBrush(accentColor))
                {
                    // With CardPad 16, the bar spans x = Width − 20 to Width − 16. At y 11 with
                    // height 18 it leaves 11 px above and below in the 40 px header, so it is
                    // vertically centred.
                    e.Graphics.FillRectangle(bar, head.Width - CardPad - 4,
                        11, 4, 18);          // 18 px vertical accent on the right
                }
                using (Pen line = new Pen(Color.FromArgb(0xEE, 0xF0, 0xF3)))
                {
                    // The separator sits 2 px above the header's bottom and is inset by CardPad on
                    // both sides.
                    e.Graphics.DrawLine(line, CardPad, head.Height - 2,
                        head.Width - CardPad - 1, head.Height - 2);
                }
            };
            // Both the bar and the separator are positioned from the header width, so a resize
            // must repaint the whole header, not only the newly exposed strip.
            head.Resize += delegate { head.Invalidate(); };

            // Right padding of CardPad + 10 = 26 keeps the title text clear of the accent bar,
            // which sits 16 to 20 px from the right edge.
            Label titleLabel = new Label
            {
                Text = title, Name = "title",
                Font = Bold(9f), ForeColor = Color.FromArgb(0x1F, 0x29, 0x37),
                BackColor = Color.Transparent,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(0, 0, CardPad + 10, 2)
            };
            head.Controls.Add(titleLabel);

            // The side label is optional. When given, it is added after the title, so it docks
            // Left first at a fixed 420 px and the title fills the rest; long side text ends in an
            // ellipsis.
            if (side != null)
            {
                side.AutoSize = false;
                side.AutoEllipsis = true;
                side.Dock = DockStyle.Left;
                side.Width = 420;
                side.BackColor = Color.Transparent;
                side.Font = Regular(8.25f);
                side.ForeColor = Muted;
                side.TextAlign = ContentAlignment.MiddleRight;
                side.Padding = new Padding(CardPad, 0, 0, 2);
                head.Controls.Add(side);
            }

            // The name "body" lets CardBody find it. It is added before the header, so the header
            // docks Top first and the body fills the area below.
            Panel body = new Panel { Dock = DockStyle.Fill, Name = "body" };

            card.Controls.Add(body);
            card.Controls.Add(head);
            return card;
        }

        public static Panel CardBody(this Panel card)
        {
            // This looks only at direct children, by the name Card gives the body. For a panel
            // without such a child the indexer yields null, and the cast passes that null to the
            // caller.
            return (Panel)card.Controls["body"];
        }

        public static void SetCardTitle(Panel card, string title)
        {
            // The search covers all descendants, so it reaches the title label inside the header.
            // If nothing is named "title" the call does nothing, and if several are, only the
            // first found changes.
            Control[] found = card.Controls.Find("title", true);
            if (found.Length > 0) found[0].Text = title;
        }

        // ------------------------------------------------------------
        //  Grid (no telerik) and buttons
        // ------------------------------------------------------------
        public static DataGridView Grid()
        {
            // The grid is read-only with single full-row selection and no generated columns, so
            // every column must be added explicitly, as AddColumn does.
            DataGridView grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                BackgroundColor = Color.White,
                BorderStyle = BorderStyle.None,
                CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal,
                GridColor = Hairline,
                RowHeadersVisible = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                ReadOnly = true,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoGenerateColumns = false,
                EnableHeadersVisualStyles = false,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = 34,
                ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None
            };
            grid.ColumnHeadersDefaultCellStyle.BackColor = HeaderBack;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = Muted;
            grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = HeaderBack;
            grid.ColumnHeadersDefaultCellStyle.Font = Bold(8.25f);
            grid.ColumnHeadersDefaultCellStyle.Alignment =
                DataGridViewContentAlignment.MiddleLeft;
            grid.ColumnHeadersDefaultCellStyle.Padding = new Padding(4, 0, 4, 0);
            grid.DefaultCellStyle.ForeColor = Ink;
            grid.DefaultCellStyle.SelectionBackColor = SelectBack;
            grid.DefaultCellStyle.SelectionForeColor = Ink;
            grid.DefaultCellStyle.Padding = new Padding(4, 0, 4, 0);
            grid.RowTemplate.Height = 32;
            grid.StandardTab = true;
            grid.CellFormatting += delegate(object s, DataGridViewCellFormattingEventArgs e)
            {
                // Persian digits for text cells that are not being edited.
                if (e.Value == null || e.ColumnIndex < 0) return;
                // Button, combo box and check box columns keep their own formatting; only the
                // remaining text-like cells receive a converted string.
                if (grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn) return;
                if (grid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn) return;
                if (grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn) return;
                // The cell being edited is skipped, so its editing control keeps the text as typed
                // rather than the converted form.
                if (grid.IsCurrentCellInEditMode && grid.CurrentCell != null &&
                    grid.CurrentCell.RowIndex == e.RowIndex &&
                    grid.CurrentCell.ColumnIndex == e.ColumnIndex) return;
                e.Value = clsDigits.Convert(e.Value.ToString());
                // Setting FormattingApplied tells the grid the value is final, so no further
                // formatting is done on it.
                e.FormattingApplied = true;
            };
            return grid;
        }

        public static DataGridViewTextBoxColumn AddColumn(DataGridView grid,
                string name, string header, int width)
        {
            // NotSortable means clicking a header never reorders the rows.
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn
            {
                Name = name, HeaderText = header, Width = width,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            grid.Columns.Add(column);
            return column;
        }

        public static Button NewButton(string text, bool primary = false)
        {
            // Primary buttons are filled with Accent and have white text. Others are white with
            // Ink text and a Hairline border. Footer later overrides the InputHeight height.
            return new Button
            {
                Text = text, Height = InputHeight,
                FlatStyle = FlatStyle.Flat, Cursor = Cursors.Hand,
                FlatAppearance = { BorderColor = primary ? Accent : Hairline },
                BackColor = primary ? Accent : Color.White,
                ForeColor = primary ? Color.White : Ink,
                Margin = new Padding(0, 0, Gap, 0),
                UseVisualStyleBackColor = false
            };
        }

        /// <summary>
        /// Full-width footer: a white 64 px strip with a 1 px top padding
        /// and the buttons flowing from a fixed 14 px left edge.
        /// </summary>
        public static Panel Footer(Label message, params Button[] buttons)
        {
            Panel bar = new Panel
            {
                Dock = DockStyle.Bottom, Height = 64,
                BackColor = Color.White, Padding = new Padding(0, 1, 0, 0)
            };

            // The flow holds the buttons and docks Left at a fixed 14 px
            // edge; the message box fills the rest of the strip.
            FlowLayoutPanel flow = new FlowLayoutPanel
            {
                Dock = DockStyle.Left, RightToLeft = RightToLeft.No,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Padding = new Padding(14, 8, 0, 0)
            };
            // The sum starts at the flow's 14 px left padding and adds each button's width and
            // horizontal margin. Two 100 px NewButton buttons, with margins of 0 + 8, give 14 +
            // 108 + 108 = 230, and then 234 with the 4 px slack.
            int flowWidth = 14;
            foreach (Button b in buttons)
            {
                // Footer buttons are forced to 48 px, replacing whatever height they were created
                // with.
                b.Height = 48;
                flow.Controls.Add(b);
                flowWidth += b.Width + b.Margin.Horizontal;
            }
            flow.Width = flowWidth + 4;
            flow.AutoSize = true;
            flow.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // When message is null, the flow is the strip's only child.
            if (message != null)
            {
                message.Dock = DockStyle.Fill;
                message.BackColor = Color.Transparent;
                message.ForeColor = Muted;
                message.RightToLeft = RightToLeft.Yes;
                message.TextAlign = ContentAlignment.MiddleLeft;
                message.Padding = new Padding(CardPad, 0, CardPad, 0);
                bar.Controls.Add(message);
            }

            // The flow is added after the message, so it docks Left first and the message fills
            // the remaining width.
            bar.Controls.Add(flow);
            return bar;
        }

        // ------------------------------------------------------------
        //  Rows layout: exact row heights below a fill row
        //    rows[ i ] > 0  -> that absolute height (strict)
        //    rows[ i ] <= 0 -> one Percent 100 fill row
        // ------------------------------------------------------------
        public static TableLayoutPanel Root(params float[] rowHeights)
        {
            TableLayoutPanel root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, ColumnCount = 1,
                Padding = new Padding(14, 0, 14, 0),  // page margin 14
                BackColor = PageBack
            };
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // Each value becomes one row in order, so Root(68, 0, 64) gives a 68 px row, a fill
            // row and a 64 px row. Several values ≤ 0 each get Percent 100 and share the leftover
            // height equally, and an empty array leaves no rows.
            root.RowCount = rowHeights.Length;
            foreach (float h in rowHeights)
            {
                root.RowStyles.Add(h <= 0
                    ? new RowStyle(SizeType.Percent, 100f)
                    : new RowStyle(SizeType.Absolute, h));
            }
            return root;
        }

        // ------------------------------------------------------------
        //  Money input: Persian digits + thousands separators
        // ------------------------------------------------------------
        public static string Money(long amount)
        {
            // The pattern "#,0" always writes at least one digit and groups thousands with the
            // separator of clsPublic.farsi_Languege_Culture. For example, 1234567 is written as 1,
            // 234 and 567 separated by that culture's group mark, and 0 becomes "0".
            return amount.ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        public static void MoneyInput(TextBox box)
        {
            // The flag is captured separately for each box. It stops the TextChanged raised by the
            // assignment below from reformatting the text a second time.
            bool formatting = false;
            clsDigits.MarkNumberBox(box);
            clsNumericKeyShortcut.MarkNumeric(box, false);

            box.TextChanged += delegate
            {
                if (formatting) return;
                // After clsSayad.Digits, only ASCII digits are kept and leading zeros are
                // stripped. Both "00" and "" therefore end up empty, and the box is cleared.
                string digits = new string(Classes.clsSayad.Digits(box.Text)
                    .Where(c => c >= '0' && c <= '9').ToArray()).TrimStart('0');
                // Eighteen nines is below long.MaxValue, which has 19 digits, so long.Parse cannot
                // overflow. Digits typed beyond 18 are dropped from the end.
                if (digits.Length > 18) digits = digits.Substring(0, 18);
                string formatted = digits.Length == 0
                    ? ""
                    : clsDigits.Convert(Money(long.Parse(digits,
                          System.Globalization.CultureInfo.InvariantCulture)));
                // When the text already matches, nothing is assigned, so the caret stays where the
                // user left it.
                if (formatted == box.Text) return;

                // The caret is mapped by digit count: the number of digits left of the caret, less
                // the leading zeros trimmed from the whole text, clamped at zero.
                int before = Classes.clsSayad.Digits(
                    box.Text.Substring(0, Math.Min(box.SelectionStart, box.Text.Length)))
                    .Where(c => c >= '0' && c <= '9').Count();
                before = Math.Max(0, before - Classes.clsSayad.Digits(box.Text)
                    .Where(c => c >= '0' && c <= '9')
                    .TakeWhile(c => c == '0').Count());

                formatting = true;
                box.Text = formatted;
                int pos = 0, seen = 0;
                // The loop walks the new text until it has passed that many digits. char.IsDigit
                // accepts any Unicode decimal digit, so converted digits count too and separators
                // are skipped. "12345" with the caret at 5 becomes "12,345" with the caret at 6,
                // and "0012" with the caret at 4 gives 4 − 2 = 2 and the caret at 2 in "12".
                while (pos < formatted.Length && seen < before)
                {
                    if (char.IsDigit(formatted[pos])) seen++;
                    pos++;
                }
                box.SelectionStart = pos;
                // The flag is cleared only after SelectionStart is set, so the next user edit is
                // formatted again.
                formatting = false;
            };
        }

        // ------------------------------------------------------------
        //  Summary tile: caption + value stacked
        // ------------------------------------------------------------
        public static SettingsCard SummaryTile(string caption, Label value,
            bool highlight, bool opposite, int index, int count)
        {
            // Neighbouring tiles get 6 px between them. Index 0 has no right margin and the last
            // index has no left margin; for count 3 the (left, right) margins are (6,0), (6,6) and
            // (0,6), and a single tile gets none.
            SettingsCard card = new SettingsCard
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(index == count - 1 ? 0 : 6, 0,
                                     index == 0 ? 0 : 6, 0),
                RightToLeft = RightToLeft.Yes
            };
            // A highlighted tile gets a light blue border and background in place of the card's
            // defaults.
            if (highlight)
            {
                card.BorderColor = Color.FromArgb(0xBF, 0xDB, 0xFE);
                card.BackColor = Color.FromArgb(0xEF, 0xF6, 0xFF);
            }

            Label cap = new Label
            {
                Text = caption, AutoSize = false,
                Dock = DockStyle.Top, Height = 28,
                BackColor = Color.Transparent, Font = Regular(8.75f),
                ForeColor = Muted, RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.BottomLeft
            };
            cap.Padding = new Padding(0, 0, CardPad - 2, 0);

            value.AutoSize = false;
            value.Dock = DockStyle.Fill;
            value.BackColor = Color.Transparent;
            value.Font = Bold(13f);
            value.ForeColor = Ink;
            value.RightToLeft = RightToLeft.Yes;
            // The opposite flag flips both the value's alignment and which side its CardPad − 2 =
            // 14 px padding sits on.
            value.TextAlign = opposite ? ContentAlignment.MiddleRight
                                       : ContentAlignment.MiddleLeft;
            value.Padding = opposite ? new Padding(CardPad - 2, 0, 0, 0)
                                     : new Padding(0, 0, CardPad - 2, 0);

            // The value is added first, so it fills. The caption docks 28 px at the top, and its
            // bottom alignment places its text just above the value.
            card.Controls.Add(value);
            card.Controls.Add(cap);
            return card;
        }

        public static void StyleRadGrid(Telerik.WinControls.UI.RadGridView grid)
        {
            grid.BackColor = Color.White;
            grid.TableElement.TableHeaderHeight = 34;
            grid.TableElement.RowHeight = 32;

            // Both fonts are created on the first call and then shared by every grid styled
            // afterwards; later calls never replace them.
            if (gridHeaderFont == null)
            {
                gridHeaderFont = Bold(8.75f);
                gridCellFont = Regular(9.75f);
            }
            grid.ViewCellFormatting += RadGridCellFormatting;
        }

        private static Font gridHeaderFont;
        private static Font gridCellFont;

        private static void RadGridCellFormatting(object sender,
                              Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
            Telerik.WinControls.UI.GridCellElement cell = e.CellElement;
            if (cell == null) return;

            // Header cells get a solid single-colour fill. The return keeps them out of the
            // data-cell branch below.
            if (cell is Telerik.WinControls.UI.GridHeaderCellElement)
            {
                cell.DrawFill = true;
                cell.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                cell.NumberOfColors = 1;
                cell.BackColor = HeaderBack;
                cell.ForeColor = Muted;
                cell.Font = gridHeaderFont;
                cell.BorderColor = Hairline;
                return;
            }

            if (cell is Telerik.WinControls.UI.GridDataCellElement)
            {
                // Current or selected data cells get SelectBack, and all others are set back to
                // white on every pass, so a cell that loses focus drops its highlight the next
                // time it is formatted. Cell elements of other kinds are left unchanged.
                bool active = cell.IsCurrent || cell.IsSelected;
                cell.DrawFill = true;
                cell.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                cell.NumberOfColors = 1;
                cell.BackColor = active ? SelectBack : Color.White;
                cell.ForeColor = Ink;
                cell.BorderColor = Hairline;
            }
        }
    }
}
