/*
 * Supplies shared WinForms building blocks for the letter and mission-order screens. It provides
 * accent colours, icon code points and digit normalisation for numeric input, along with factories
 * for buttons, toolbars and combo boxes. FieldPanel lays out captioned inputs in logical rows that
 * wrap into visual lines, placed from the right edge leftward. PanelResize and ColumnSplitter let
 * the user drag the boundary between two TableLayoutPanel columns and keep the chosen widths in a
 * per-user text file, keyed by a caller-supplied name. A splitter restores saved widths when it is
 * built and saves them again when a drag ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

// عناصر مشترک واسط کاربر نامه\u200Cهای اداری و حکم ماموریت. در این پروژه وابستگی به Telerik ندارد.
namespace BellaVan.Letters
{
    internal static class LetterKit
    {
        public static readonly Color Accent = Color.FromArgb(3, 105, 161);
        public static readonly Color MissionAccent = Color.FromArgb(194, 65, 12);
        public static readonly Color EditAccent = Color.FromArgb(194, 65, 12);

        // ———— نمادهای قلم ————
        public const int GMail = 0xE715, GPage = 0xE7C3, GEdit = 0xE70F, GMission = 0xE709;
        public const int GPeople = 0xE716, GContact = 0xE77B, GPrint = 0xE749, GPreview = 0xE890;
        public const int GAdd = 0xE710, GDelete = 0xE74D, GSave = 0xE74E;
        public const int GPicture = 0xEB9F, GTag = 0xE8EC, GList = 0xE8FD, GReport = 0xE9F9;
        public const int GClose = 0xE711, GField = 0xE8AC, GCopy = 0xE8C8;
        public const int GBold = 0xE8DD, GItalic = 0xE8DB, GUnderline = 0xE8DC;
        public const int GAlignLeft = 0xE8E4, GAlignCenter = 0xE8E3, GAlignRight = 0xE8E2;
        public const int GCancel = 0xE8D8, GSearch = 0xE721, GPaper = 0xE7C3, GIdCard = 0xE8D4;
        public const int GRefresh = 0xE72C, GExcel = 0xE80A, GUndo = 0xE7A7, GTemplate = 0xE8A5;
        public const int GScan = 0xE8FE;

        /// <summary>
        /// Casts the code point to a single char, so only values up to 0xFFFF survive unchanged;
        /// all the G constants above fit.
        /// </summary>
        public static string Glyph(int code) { return ((char)code).ToString(); }

        /// <summary>
        /// Mission letters get MissionAccent and every other kind falls back to Accent, so new
        /// kinds need no change here.
        /// </summary>
        public static Color AccentOf(LetterKind kind)
        {
            return kind == LetterKind.Mission ? MissionAccent : Accent;
        }

        public static string KindName(LetterKind kind)
        {
            return kind == LetterKind.Mission ? "حکم ماموریت" : "نامه";
        }

        // ———— جعبه ورودی عدد  ————
        public static TextBox NumberBox(string name, int maxLength)
        {
            TextBox box = new TextBox { Name = name, RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = maxLength };
            // The box is registered with clsDigits and clsNumericKeyShortcut, so its typing and
            // display behaviour come from those helpers rather than from this method.
            clsDigits.MarkNumberBox(box);
            clsNumericKeyShortcut.MarkNumeric(box, true);
            return box;
        }

        /// <summary>
        /// Maps Persian (U+06F0–U+06F9) and Arabic-Indic (U+0660–U+0669) digits to ASCII, and turns
        /// the Arabic decimal separator and '/' into '.', so "۱۲/۵" becomes "12.5"; null yields an
        /// empty string and the result is trimmed.
        /// </summary>
        public static string Latin(string text)
        {
            char[] chars = (text ?? "").ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] >= '\u06F0' && chars[i] <= '\u06F9') chars[i] = (char)('0' + (chars[i] - '\u06F0'));
                else if (chars[i] >= '\u0660' && chars[i] <= '\u0669') chars[i] = (char)('0' + (chars[i] - '\u0660'));
                else if (chars[i] == '\u066B' || chars[i] == '/') chars[i] = '.';
            }
            return new string(chars).Trim();
        }

        public static bool TryDecimal(TextBox box, out decimal value)
        {
            // Parsing uses invariant culture after Latin(), so '.' is the decimal point and ',' a
            // thousands separator: "1,250.5" gives 1250.5 whatever the user's regional settings.
            return decimal.TryParse(Latin(box.Text), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value);
        }

        public static string Text(decimal value)
        {
            // Drops trailing zeros and keeps at most two decimals, e.g. 12.50 gives "12.5" and 3
            // gives "3", so the output round-trips through TryDecimal.
            return value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Combo-box entry pairing a numeric Id with display text; Select and SelectedId identify
        /// entries only by Id.
        /// </summary>
        internal sealed class Item
        {
            public long Id;
            public string Text;
            public object Tag;
            /// <summary>
            /// The list shows the text after clsDigits.Convert, while Text itself keeps the stored
            /// form.
            /// </summary>
            public override string ToString() { return clsDigits.Convert(Text); }
        }

        // ———— دکمه ————
        public static KitButton Button(string name, string caption, string shortcut, int glyph, bool primary, Color hover, int width, Action click)
        {
            KitButton button = new KitButton(caption, shortcut, Glyph(glyph), primary, hover) { Name = name, Width = width };
            // The action is wrapped rather than attached directly so callers pass a plain Action
            // and ignore the event arguments.
            button.Click += delegate { click(); };
            return button;
        }

        public static void Say(Label label, string text, bool good)
        {
            label.ForeColor = good ? CheckFormKit.Success : CheckFormKit.Danger;
            // A null message is shown as empty text, and the colour is picked from good before the
            // text changes.
            label.Text = clsDigits.Convert(text ?? "");
        }

        // ———— دکمه کوچک نوار ابزار ————
        public static Button ToolButton(string text, int glyph, Color color, Action click)
        {
            Button b = new Button();
            b.Text = text; b.AutoSize = false; b.Height = 32;
            b.FlatStyle = FlatStyle.Flat; b.FlatAppearance.BorderColor = CheckFormKit.Hairline;
            b.FlatAppearance.MouseOverBackColor = Color.FromArgb(239, 246, 255);
            b.BackColor = Color.White; b.ForeColor = CheckFormKit.Ink;
            b.Font = CheckFormKit.Regular(8.75f);
            b.Image = ButtonStyler.RenderIcon(Glyph(glyph), color, 16);
            b.ImageAlign = ContentAlignment.MiddleRight;
            b.TextImageRelation = TextImageRelation.ImageBeforeText;
            b.RightToLeft = RightToLeft.Yes; b.Cursor = Cursors.Hand;
            b.UseVisualStyleBackColor = false; b.Margin = new Padding(6, 0, 0, 0);
            // Width is measured from the caption in the button's font, plus 40 pixels of room for
            // the 16-pixel icon and padding, because AutoSize is off.
            using (Graphics g = b.CreateGraphics())
                b.Width = TextRenderer.MeasureText(g, text, b.Font).Width + 40;
            b.Click += delegate { click(); };
            return b;
        }

        public static FlowLayoutPanel Toolbar(params Control[] items)
        {
            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Top; bar.Height = 46;
            // With RightToLeft set, a LeftToRight flow is mirrored, so the first control passed
            // sits at the right edge.
            bar.RightToLeft = RightToLeft.Yes; bar.FlowDirection = FlowDirection.LeftToRight;
            // Wrapping is off and the height is fixed at 46, so controls that do not fit are cut
            // off instead of moving to a second row.
            bar.WrapContents = false; bar.Padding = new Padding(10, 7, 10, 0);
            bar.BackColor = Color.White;
            foreach (Control c in items) bar.Controls.Add(c);
            return bar;
        }

        // ———— لیست‌های زمینه ————
        public static void Select(ComboBox combo, long id)
        {
            // Only Item entries are searched; other objects in the list are ignored.
            Item found = combo.Items.OfType<Item>().FirstOrDefault(i => i.Id == id);
            if (found != null) { combo.SelectedItem = found; return; }
            // When the id is missing, a DropDownList falls back to the first entry; an editable
            // combo or an empty list keeps its current selection.
            if (combo.Items.Count > 0 && combo.DropDownStyle == ComboBoxStyle.DropDownList) combo.SelectedIndex = 0;
        }

        public static long SelectedId(ComboBox combo)
        {
            Item item = combo.SelectedItem as Item;
            // Returns 0 both for no selection and for a non-Item selection, so an Item whose Id is
            // 0 cannot be told apart from nothing selected.
            return item == null ? 0 : item.Id;
        }

        public static ComboBox Combo(string name)
        {
            return new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
        }

        // ———— فهرست قلم\u200Cها ————
        public static List<string> FontNames()
        {
            List<string> installed;
            using (System.Drawing.Text.InstalledFontCollection collection = new System.Drawing.Text.InstalledFontCollection())
            {
                // Family names beginning with '@' are excluded from the list.
                installed = collection.Families.Select(delegate(FontFamily f) { return f.Name; }).Where(delegate(string n) { return !n.StartsWith("@", StringComparison.Ordinal); }).ToList();
            }
            string[] preferred = { "B Nazanin", "B Lotus", "B Mitra", "B Zar", "B Titr", "B Yekan", "IRANSans", "Vazir", "Vazirmatn", "Sahel", "Shabnam", "Tahoma", "Arial" };
            // Preferred fonts come first in this fixed order, but only those actually installed;
            // the name match is exact and case-sensitive.
            List<string> list = preferred.Where(delegate(string p) { return installed.Contains(p); }).ToList();
            // All remaining installed fonts follow alphabetically, and the Contains check keeps a
            // preferred font from appearing twice.
            list.AddRange(installed.Where(delegate(string n) { return !list.Contains(n); }).OrderBy(delegate(string n) { return n; }));
            return list;
        }
    }

    // ———— دکمه گزینشی  ————
    internal sealed class SegmentButton : Button
    {
        private bool selected;

        public SegmentButton(string text)
        {
            Text = text; Height = 30; FlatStyle = FlatStyle.Flat;
            Font = CheckFormKit.Regular(8.75f);
            Margin = new Padding(3, 0, 0, 0);
            Cursor = Cursors.Hand; UseVisualStyleBackColor = false;
            RightToLeft = RightToLeft.Yes;
            FlatAppearance.BorderColor = CheckFormKit.Hairline;
            // Width is set once from the initial caption plus 24 pixels; changing Text later does
            // not resize the button.
            Width = TextRenderer.MeasureText(text, Font).Width + 24;
            // Assigning through the property rather than the field applies the unselected colours
            // at construction.
            Selected = false;
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                BackColor = value ? LetterKit.Accent : Color.White;
                ForeColor = value ? Color.White : CheckFormKit.Ink;
                FlatAppearance.BorderColor = value ? LetterKit.Accent : CheckFormKit.Hairline;
                // The hover colour matches the fill while selected, so a selected segment does not
                // flash when the pointer passes over it.
                FlatAppearance.MouseOverBackColor = value ? LetterKit.Accent : Color.FromArgb(239, 246, 255);
            }
        }
    }

    // ———— پنل فرم ————
    internal sealed class FieldPanel : Panel
    {
        public const int RowGap = 8;
        public const int ColGap = 12;
        public const int CaptionH = 20;
        /// <summary>
        /// Each inner list is one logical row; Lines() later splits a row into several visual lines
        /// when its slots do not fit the width.
        /// </summary>
        private readonly List<List<Slot>> rows = new List<List<Slot>>();
        /// <summary>
        /// Re-entrancy flag: Arrange sets Height, which raises Resize, which calls Arrange again.
        /// </summary>
        private bool busy;

        public FieldPanel()
        {
            BackColor = Color.White;
            Padding = new Padding(16, 8, 16, 10);
            Dock = DockStyle.Top;
            // Every size change re-runs the layout, so slot positions always follow the current
            // client width.
            Resize += delegate { Arrange(); };
        }

        /// <summary>
        /// Rows are created on demand, so adding to row 5 first creates empty rows 0–4, which yield
        /// no lines. Width 0 makes the slot flexible, and height 0 means 38.
        /// </summary>
        public Label Add(int row, string caption, Control input, int width = 0, int height = 0)
        {
            while (rows.Count <= row) rows.Add(new List<Slot>());
            Label cap = null;
            // A null caption adds no label; an empty caption still adds one, but HasCaption
            // ignores it, so the line gets no caption strip.
            if (caption != null)
            {
                cap = new Label { Text = caption, AutoSize = false, AutoEllipsis = true,
                    BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.75f),
                    ForeColor = Color.FromArgb(75, 85, 99), RightToLeft = RightToLeft.Yes,
                    TextAlign = ContentAlignment.MiddleLeft };
                Controls.Add(cap);
            }
            // An input that FieldStyler already wrapped is moved together with its frame;
            // otherwise the bare control is reparented.
            if (FieldStyler.IsDecorated(input) && !ReferenceEquals(input.Parent, this)) FieldStyler.Move(input, this, FieldStyler.FrameOf(input));
            else input.Parent = this;
            rows[row].Add(new Slot { Caption = cap, Input = input, Width = width, Height = height > 0 ? height : 38 });
            Height = PreferredContentHeight();
            return cap;
        }

        public void Clear()
        {
            // Every child is removed and disposed, inputs included, so controls added earlier
            // cannot be reused after Clear.
            foreach (Control c in Controls.Cast<Control>().ToList()) { Controls.Remove(c); c.Dispose(); }
            rows.Clear(); Height = PreferredContentHeight();
        }

        public void AddHeading(int row, string text)
        {
            while (rows.Count <= row) rows.Add(new List<Slot>());
            Label label = new Label { Text = text, AutoSize = false, AutoEllipsis = true,
                BackColor = Color.Transparent, Font = CheckFormKit.Bold(8.75f),
                ForeColor = CheckFormKit.Accent, RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.BottomLeft };
            Controls.Add(label);
            // Headings are stored as slots flagged Heading with height 22; their line gets no
            // caption strip above it.
            rows[row].Add(new Slot { Input = label, Width = 0, Height = 22, Heading = true });
            Height = PreferredContentHeight();
        }

        /// <summary>
        /// Wraps logical rows into visual lines. A flexible slot counts as 80 pixels here. With
        /// inner = 500 and widths 200, 200 and flexible: 200, then 200 + 12 + 200 = 412, then 412 +
        /// 12 + 80 = 504 &gt; 500, so the flexible slot starts a new line. An inner of 0 disables
        /// wrapping.
        /// </summary>
        private List<List<Slot>> Lines(int inner)
        {
            List<List<Slot>> lines = new List<List<Slot>>();
            foreach (List<Slot> row in rows)
            {
                List<Slot> current = null;
                int used = 0;
                // Hidden slots take no space, so rows hidden by ShowRow drop out of both the
                // height and the layout.
                foreach (Slot s in row.Where(x => !x.Hidden))
                {
                    int w = s.Width > 0 ? s.Width : 80;
                    // The current.Count check keeps a single slot wider than the panel on its own
                    // line instead of producing an empty one.
                    if (current == null || (inner > 0 && current.Count > 0 && used + ColGap + w > inner))
                    {
                        current = new List<Slot>(); lines.Add(current); used = 0;
                    }
                    used += (current.Count > 0 ? ColGap : 0) + w;
                    current.Add(s);
                }
            }
            return lines;
        }

        private static bool HasCaption(List<Slot> line)
        {
            return line.Any(s => s.Caption != null && s.Caption.Text.Length > 0);
        }

        private static int LineHeight(List<Slot> line)
        {
            // A line holding a heading never reserves caption space, even if other slots on it
            // have captions.
            if (line.Any(s => s.Heading)) return line.Max(s => s.Height);
            return (HasCaption(line) ? CaptionH : 0) + line.Max(s => s.Height);
        }

        /// <summary>
        /// Sums the line heights and gaps plus vertical padding, dropping the last gap. Two
        /// captioned lines of height 38 give 18 + 66 + 66 − 8 = 142.
        /// </summary>
        public int PreferredContentHeight()
        {
            int y = Padding.Vertical;
            // Before the panel has a width, wrapping is off, so the first estimate may be shorter
            // than the height after Arrange.
            List<List<Slot>> lines = Lines(Width > 0 ? ClientSize.Width - Padding.Horizontal : 0);
            foreach (List<Slot> line in lines) y += LineHeight(line) + RowGap;
            return lines.Count == 0 ? y : y - RowGap;
        }

        public void ShowRow(int row, bool visible)
        {
            // Rows beyond the current count are ignored silently.
            if (row >= rows.Count) return;
            foreach (Slot s in rows[row])
            {
                s.Hidden = !visible;
                s.Input.Visible = visible;
                if (s.Caption != null) s.Caption.Visible = visible;
            }
            Arrange();
        }

        public void Arrange()
        {
            // A zero width would make every flexible slot fall back to its minimum, so layout
            // waits for a real size.
            if (busy || Width <= 0) return;
            busy = true;
            try
            {
                int y = Padding.Top;
                int inner = ClientSize.Width - Padding.Horizontal;
                foreach (List<Slot> line in Lines(inner))
                {
                    // Fixed widths plus the gaps between slots; the rest is shared by flexible
                    // slots. With inner 600, one 200-pixel slot and two flexible slots: 200 + 24 =
                    // 224, so each flexible slot gets (600 − 224) / 2 = 188, never less than 80.
                    int fixedWidth = line.Where(s => s.Width > 0).Sum(s => s.Width) + ColGap * Math.Max(0, line.Count - 1);
                    int flex = line.Count(s => s.Width <= 0);
                    int flexWidth = flex == 0 ? 0 : Math.Max(80, (inner - fixedWidth) / flex);
                    // Placement starts at the right inner edge and moves leftward, so the first
                    // slot added to a row appears rightmost.
                    int x = ClientSize.Width - Padding.Right;
                    int capH = line.Any(s => s.Heading) || !HasCaption(line) ? 0 : CaptionH;
                    int inputH = line.Max(s => s.Height);
                    foreach (Slot s in line)
                    {
                        int w = s.Width > 0 ? s.Width : flexWidth;
                        int left = x - w;
                        // Captions get 18 of the 20-pixel strip; on lines without caption space
                        // they collapse to zero height.
                        if (s.Caption != null) s.Caption.SetBounds(left, y, w, capH == 0 ? 0 : 18);
                        Rectangle place = new Rectangle(left, y + capH, w, s.Height);
                        if (s.Input is TextBoxBase || s.Input is ComboBox)
                        {
                            // Text boxes and combos are framed by FieldStyler on their first
                            // layout and only moved on later ones.
                            if (!FieldStyler.IsDecorated(s.Input)) FieldStyler.DecorateFramed(s.Input, place, s.Height);
                            else FieldStyler.Move(s.Input, this, place);
                        }
                        else if (s.Input is CheckBox) s.Input.SetBounds(left, y + capH + (s.Height - 24) / 2, w, 24);
                        else s.Input.Bounds = place;
                        x = left - ColGap;
                    }
                    y += capH + inputH + RowGap;
                }
                // Removes the gap after the last line, matching PreferredContentHeight.
                int wanted = y + Padding.Bottom - RowGap;
                // Height follows the content only when docked top or bottom; other docking leaves
                // sizing to the parent.
                if ((Dock == DockStyle.Top || Dock == DockStyle.Bottom) && Height != wanted) Height = wanted;
                Invalidate();
            }
            finally { busy = false; }
        }
        private sealed class Slot
        {
            public Label Caption;
            public Control Input;
            /// <summary>
            /// Zero or less marks a flexible slot that shares the leftover width of its line.
            /// </summary>
            public int Width;
            public int Height;
            public bool Hidden,Heading;
        }
    }

    // ———— اندازهٔ دلخواه ستونهای فرم‌های نامه‌نگاری ————
    internal static class PanelResize
    {
        /// <summary>
        /// Lower bound for each column next to a splitter, both during drag and when restoring
        /// saved absolute widths.
        /// </summary>
        public const int MinWidth = 150;
        /// <summary>
        /// Serialises read-modify-write cycles on the layout file within this process.
        /// </summary>
        private static readonly object sync = new object();

        private static string FilePath
        {
            // The file sits in a subfolder of the user's roaming application data, so saved widths
            // follow the Windows user.
            get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IHesab", "LetterLayout.ini"); }
        }
        /// <summary>
        /// Column c holds the splitter, so c−1 and c+1 must both exist and have a nonzero rendered
        /// width; an edge or collapsed column cannot be dragged.
        /// </summary>
        public static bool CanDrag(TableLayoutPanel t, int c)
        {
            if (c < 1 || c + 1 >= t.ColumnStyles.Count) return false;
            int[] w = t.GetColumnWidths();
            return w.Length > c + 1 && w[c - 1] > 0 && w[c + 1] > 0;
        }

        /// <summary>
        /// Resizes relative to the widths captured at drag start, keeping the pair's total fixed.
        /// With start widths 300 and 400 and grow 50, both become 350. With grow 500, the first is
        /// capped at 700 − 150 = 550 and the second gets 150.
        /// </summary>
        public static void Drag(TableLayoutPanel t, int c, int[] start, int grow)
        {
            int sum = start[c - 1] + start[c + 1];
            int left = Math.Max(MinWidth, Math.Min(sum - MinWidth, start[c - 1] + grow));
            int right = sum - left;
            ColumnStyle a = t.ColumnStyles[c - 1], b = t.ColumnStyles[c + 1];
            // Only absolute styles receive pixels; a percent neighbour absorbs the change through
            // the table's own layout.
            if (a.SizeType == SizeType.Absolute)
            {
                a.Width = left;
                if (b.SizeType == SizeType.Absolute) b.Width = right;
            }
            else if (b.SizeType == SizeType.Absolute) b.Width = right;
            else   // هر دو درصدی
            {
                // When both are percent, the existing percentage total is split in the same ratio
                // as the pixels: a total of 100 with 350 of 700 pixels gives 50 and 50.
                float pair = a.Width + b.Width;
                a.Width = pair * left / sum; b.Width = pair - a.Width;
            }
            t.PerformLayout();
        }

        private static string Pack(ColumnStyle s)
        {
            // Encodes as a type letter plus width with up to two decimals, e.g. Absolute 240 gives
            // "A240" and Percent 33.333 gives "P33.33"; every non-absolute type is written as "P".
            return (s.SizeType == SizeType.Absolute ? "A" : "P")
                + s.Width.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }

        private static ColumnStyle Unpack(string text)
        {
            float value;
            // Entries that are too short, not numeric, or zero or negative are rejected, as is any
            // leading letter other than 'A' or 'P'.
            if (text.Length < 2 || !float.TryParse(text.Substring(1), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out value) || value <= 0) return null;
            // Absolute widths outside MinWidth..3000 are discarded, so a corrupt entry cannot
            // collapse or overflow a column.
            if (text[0] == 'A') return value < MinWidth || value > 3000 ? null : new ColumnStyle(SizeType.Absolute, value);
            return text[0] == 'P' ? new ColumnStyle(SizeType.Percent, value) : null;
        }

        public static void Save(string key, TableLayoutPanel t, int c)
        {
            try
            {
                lock (sync)
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
                    // Drops any existing line for this key and appends the new one, so each key
                    // keeps one entry and other keys survive. The "=" suffix keeps key "a" from
                    // matching "ab=".
                    List<string> lines = System.IO.File.Exists(FilePath)
                        ? System.IO.File.ReadAllLines(FilePath).Where(l => !l.StartsWith(key + "=", StringComparison.Ordinal)).ToList()
                        : new List<string>();
                    // Stored as key=left|right, where left is column c−1 and right is column c+1.
                    lines.Add(key + "=" + Pack(t.ColumnStyles[c - 1]) + "|" + Pack(t.ColumnStyles[c + 1]));
                    System.IO.File.WriteAllLines(FilePath, lines);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ذخیره اندازه ستون\u200Cهای نامه\u200Cنگاری"); }
        }

        public static void Restore(string key, TableLayoutPanel t, int c)
        {
            try
            {
                if (!System.IO.File.Exists(FilePath)) return;
                // Only the first line for the key is used.
                string line = System.IO.File.ReadAllLines(FilePath).FirstOrDefault(l => l.StartsWith(key + "=", StringComparison.Ordinal));
                if (line == null) return;
                string[] parts = line.Substring(key.Length + 1).Split('|');
                if (parts.Length != 2) return;
                ColumnStyle left = Unpack(parts[0]), right = Unpack(parts[1]);
                // A saved entry is applied only if both size types still match the table's current
                // styles, so a changed designer layout ignores old widths.
                if (left == null || right == null || left.SizeType != t.ColumnStyles[c - 1].SizeType
                    || right.SizeType != t.ColumnStyles[c + 1].SizeType) return;
                // The styles are replaced in the collection rather than edited in place.
                t.ColumnStyles[c - 1] = left; t.ColumnStyles[c + 1] = right;
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن اندازه ستون\u200Cهای نامه\u200Cنگاری"); }
        }

        /// <summary>
        /// Holds drag state between mouse down, move and up. The table and column are read through
        /// delegates each time.
        /// </summary>
        public sealed class Dragger
        {
            private readonly Func<TableLayoutPanel> table;
            private readonly Func<int> column;
            private readonly string key;
            private int[] start;
            private int startX;
            private bool active;
            public bool Moved { get; private set; }
            public Dragger(Func<TableLayoutPanel> table, Func<int> column, string key)
            { this.table = table; this.column = column; this.key = key; }
            public void Begin()
            {
                Moved = false; active = false;
                TableLayoutPanel t = table(); int c = column();
                if (t == null || !CanDrag(t, c)) return;
                // Pixel widths and the screen X at mouse-down are the baseline; every later Move
                // recomputes from them rather than adding up small steps.
                start = t.GetColumnWidths(); startX = Cursor.Position.X; active = true;
            }
            public void Move()
            {
                if (!active) return;
                int delta = Cursor.Position.X - startX;
                // Movement under 4 pixels is ignored until the first real move, so a plain click
                // does not resize or save. After that, Moved stays true until the next Begin.
                if (!Moved && Math.Abs(delta) < 4) return;
                Moved = true;
                TableLayoutPanel t = table();
                // In a right-to-left table, column c−1 lies to the right of the splitter, so
                // moving the cursor right must shrink it; the delta is negated.
                Drag(t, column(), start, t.RightToLeft == RightToLeft.Yes ? -delta : delta);
            }
            public void End()
            {
                // Saves only after an actual drag and only when a key was given; Moved stays
                // readable afterwards so callers can tell a click from a drag.
                if (active && Moved && key != null) Save(key, table(), column());
                active = false;
            }
        }
    }

    internal sealed class ColumnSplitter : Control
    {
        public const int Thickness = 10;
        private readonly PanelResize.Dragger dragger;
        private bool hover;

        public ColumnSplitter(TableLayoutPanel table, int column, string key)
        {
            // The table and column are fixed for the splitter's lifetime; the delegates only adapt
            // them to Dragger.
            dragger = new PanelResize.Dragger(() => table, () => column, key);
            Dock = DockStyle.Fill;
            // The top margin of Thickness and the bottom margin of 8 keep the grip off the cell
            // edges.
            Margin = new Padding(0, Thickness, 0, 8);
            Cursor = Cursors.SizeWE; TabStop = false;
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Saved widths are applied as soon as the splitter is built.
            PanelResize.Restore(key, table, column);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        { base.OnMouseDown(e); if (e.Button == MouseButtons.Left) dragger.Begin(); }
        protected override void OnMouseMove(MouseEventArgs e)
        { base.OnMouseMove(e); if (e.Button == MouseButtons.Left) dragger.Move(); }
        protected override void OnMouseUp(MouseEventArgs e)
        { base.OnMouseUp(e); dragger.End(); Invalidate(); }
        protected override void OnMouseEnter(EventArgs e)
        { base.OnMouseEnter(e); hover = true; Invalidate(); }
        protected override void OnMouseLeave(EventArgs e)
        { base.OnMouseLeave(e); hover = false; Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            // The grip is highlighted while hovered or while the left button is held anywhere, so
            // it stays coloured during a drag even when the pointer leaves it.
            using (SolidBrush b = new SolidBrush(hover || (Control.MouseButtons & MouseButtons.Left) != 0 ? LetterKit.Accent : Color.FromArgb(203, 213, 225)))
                for (int i = -2; i <= 2; i++) e.Graphics.FillRectangle(b, Width / 2 - 1, Height / 2 + i * 8 - 1, 3, 3);
        }
    }
}
