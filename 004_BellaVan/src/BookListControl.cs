/*
 * Shows a list of book records as painted cards with a hand-drawn scrollbar, driven by keyboard,
 * mouse and wheel. SetBooks turns each book into a row with a precomputed search string, and
 * ApplyFilter copies the matching rows into the shown list; selected, hover and every card
 * position are indices into that shown list. Scrolling is one pixel offset that every layout
 * helper subtracts and ClampOffset keeps in range. Selection is only assigned inside SelectIndex,
 * which also raises SelectedBookChanged. OnPaint walks the visible rows through CardRect and
 * DrawCard, then draws the bar; fonts are created once per control and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan {
    /// <summary>
    /// Touch-friendly list of financial books, drawn as flat cards. Each card shows the
    /// book name with its database name (without the prefix) beneath it, and a badge with
    /// its fiscal year. The selected item gets an accent ring and a soft accent fill.
    /// </summary>
    [ToolboxItem(false)]
    public class BookListControl : Control {
        const int CardHeight = 76;     // 380 * 0.20, enough profile to easily touch.
        /// <summary>
        /// CardGap separates cards vertically, and Pad is the margin around the whole stack and on
        /// each card side.
        /// </summary>
        const int CardGap = 10;
        const int Pad = 4;
        const int CardRadius = 12;
        const int BarWidth = 14;       // Thick enough to grab, and thicker than the item gap.
        const int TileSize = 44;       // The book badge.

        static readonly Color Ink = Color.FromArgb(17, 24, 39);
        static readonly Color Muted = Color.FromArgb(100, 116, 139);
        static readonly Color Accent = Color.FromArgb(37, 99, 235);
        static readonly Color AccentDark = Color.FromArgb(29, 78, 216);
        static readonly Color SelectBack = Color.FromArgb(239, 246, 255);

        /// <summary>
        /// Haystack is built once in SetBooks, so each filter pass only runs Contains per row
        /// instead of normalizing every book again.
        /// </summary>
        sealed class Row {
            public clsDataBasePropperty Book;
            public string Year;          // English digits, empty when there is no financial year.
            public string Haystack;      // What the search box matches against.
        }

        /// <summary>
        /// all keeps every loaded row in load order. shown is the filtered subset, and selected,
        /// hover and card geometry refer to indices in shown, not in all.
        /// </summary>
        readonly List<Row> all = new List<Row>();
        readonly List<Row> shown = new List<Row>();

        // One font per size, reused on every repaint - creating them per paint leaks GDI handles.
        readonly Font[] nameFonts = MakeNameFonts(13.0f, 12.0f, 11.0f, 10.0f);
        readonly Font subFont = new Font("Tahoma", 8.0f, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
        readonly Font badgeFont = new Font("Tahoma", 9.0f, FontStyle.Bold, GraphicsUnit.Point, (byte)178);
        readonly Font tagFont = new Font("Tahoma", 8.0f, FontStyle.Bold, GraphicsUnit.Point, (byte)178);
        readonly Font emptyFont = new Font("Tahoma", 10.0f, FontStyle.Regular, GraphicsUnit.Point, (byte)178);

        /// <summary>
        /// offset is how many pixels the content is scrolled up, held between 0 and MaxOffset. For
        /// selected and hover, -1 means no card.
        /// </summary>
        int offset;
        int selected = -1;
        int hover = -1;
        bool dragging;
        /// <summary>
        /// Snapshot taken at mouse-down, so each drag move is computed from the grab point rather
        /// than by adding up small rounded steps.
        /// </summary>
        int dragStartY;
        int dragStartOffset;
        string filterText = "";

        /// <summary>The book the user logged into last time; its card is tagged.</summary>
        string lastDatabase;

        /// <summary>
        /// SelectedBookChanged fires from SelectIndex whenever the index really changes, including
        /// a change to -1. BookActivated fires on a double-click over the already selected card.
        /// </summary>
        public event EventHandler SelectedBookChanged;
        public event EventHandler BookActivated;

        public BookListControl() {
            // With UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer, the whole control is
            // drawn in OnPaint into a buffer. Selectable lets it take focus for the arrow keys,
            // and StandardDoubleClick is what makes OnMouseDoubleClick fire.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.StandardClick |
                ControlStyles.Selectable | ControlStyles.StandardDoubleClick | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = true;
            BackColor = Color.White;
            Size = new Size(380, 248);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LastDatabase {
            get { return lastDatabase; }
            // The last-login tag is drawn inside each card, so changing this value needs a
            // repaint.
            set { lastDatabase = value; Invalidate(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TotalCount { get { return all.Count; } }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ShownCount { get { return shown.Count; } }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public clsDataBasePropperty SelectedBook { get { return selected >= 0 && selected < shown.Count ? shown[selected].Book : null; } }

        /// <summary>
        /// Replaces all rows, then resets the filter to empty and selects preferredDatabase when it
        /// is present, otherwise the first row.
        /// </summary>
        public void SetBooks(IEnumerable<clsDataBasePropperty> books, string preferredDatabase) {
            all.Clear();
            foreach (clsDataBasePropperty b in books) {
                // A null year becomes empty, which leaves Year empty, and DrawCard then skips the
                // badge.
                string year = (b.FiscalYearName ?? "").Trim();
                all.Add(new Row {
                    Book = b,
                    Year = year.Length > 0 ? clsDigits.Convert(year) : "",
                    Haystack = Normalize(b.AccName + " " + year + " " + b.DataBaseName),
                });
            }
            ApplyFilter("", preferredDatabase);
        }

        public void Filter(string text) {
            clsDataBasePropperty keep = SelectedBook;
            // Passing the current book's database name keeps that book selected if it still
            // matches the new text.
            ApplyFilter(text, keep != null ? keep.DataBaseName : null);
        }

        void ApplyFilter(string text, string preferredDatabase) {
            filterText = text ?? "";
            // The query goes through the same Normalize as the haystack, so both sides are
            // lower-case with the same digit and letter forms. An empty or all-space query keeps
            // every row.
            string f = Normalize(filterText.Trim());
            shown.Clear();
            foreach (Row r in all)
                if (f.Length == 0 || r.Haystack.Contains(f)) shown.Add(r);

            // Keep the same book selected across filtering, otherwise pick the first one.
            int index = -1;
            // The match ignores case. If the preferred book was filtered out, selection falls back
            // to the first shown row, or to -1 when nothing is shown.
            if (!string.IsNullOrEmpty(preferredDatabase))
                index = shown.FindIndex(r => string.Equals(r.Book.DataBaseName, preferredDatabase, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && shown.Count > 0) index = 0;
            // The view returns to the top and SelectIndex is told not to scroll, so a preferred
            // book further down is selected without being brought into view.
            offset = 0;
            hover = -1;
            SelectIndex(index, false);
        }

        /// <summary>
        /// Lower-cases and maps Persian and Arabic-Indic digits onto English so that search
        /// works whichever keyboard layout, or physical keypad, was used to type.
        /// </summary>
        static string Normalize(string text) {
            // Each Persian or Arabic-Indic digit maps to '0' plus its distance from that block's
            // zero, e.g. U+06F3 gives '0' + 3 = '3'. Arabic yeh and kaf become their Persian
            // forms, so the same word typed on either layout compares equal.
            char[] chars = text.ToLowerInvariant().ToCharArray();
            for (int i = 0; i < chars.Length; i++) {
                char c = chars[i];
                if (c >= '\u06F0' && c <= '\u06F9') chars[i] = (char)('0' + (c - '\u06F0'));       // Persian
                else if (c >= '\u0660' && c <= '\u0669') chars[i] = (char)('0' + (c - '\u0660'));  // Arabic-Indic
                else if (c == '\u064A') chars[i] = '\u06CC';                                       // Arabic yeh
                else if (c == '\u0643') chars[i] = '\u06A9';                                       // Arabic kaf
            }
            return new string(chars);
        }

        public void MoveSelection(int delta) {
            if (shown.Count == 0) return;
            // With nothing selected, a forward move starts at the first card and a backward one at
            // the last. Otherwise the target is clamped, e.g. 5 rows, selected 3, delta 4 gives 7,
            // which becomes 4.
            int target = selected < 0 ? (delta > 0 ? 0 : shown.Count - 1) : selected + delta;
            SelectIndex(Math.Max(0, Math.Min(shown.Count - 1, target)), true);
        }

        void SelectIndex(int index, bool scrollIntoView) {
            // changed is computed before the assignment. Clamping and repaint happen on every
            // call, but the event fires only on a real change.
            bool changed = index != selected;
            selected = index;
            if (scrollIntoView) EnsureVisible(index);
            ClampOffset();
            Invalidate();
            if (changed && SelectedBookChanged != null) SelectedBookChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Example with 3 cards: 4 + 3*76 + 2*10 + 4 = 256 px. With the default height of 248,
        /// MaxOffset is 8 and NeedsBar is true.
        /// </summary>
        int ContentHeight { get { return shown.Count == 0 ? 0 : Pad + shown.Count * CardHeight + (shown.Count - 1) * CardGap + Pad; } }
        int MaxOffset { get { return Math.Max(0, ContentHeight - Height); } }
        bool NeedsBar { get { return ContentHeight > Height; } }

        // With RightToLeft the bar moves to the left edge.
        bool Rtl { get { return RightToLeft == RightToLeft.Yes; } }

        void ClampOffset() { offset = Math.Max(0, Math.Min(MaxOffset, offset)); }

        /// <summary>Brings a card fully inside the visible area.</summary>
        void EnsureVisible(int index) {
            if (index < 0) return;
            // Scrolls as little as possible. A card above the view is aligned to the top, and one
            // below it is aligned to the bottom. Example: index 2 gives top 176 and bottom 252;
            // 252 + 4 > 0 + 248, so offset becomes 8.
            int top = Pad + index * (CardHeight + CardGap);
            int bottom = top + CardHeight;
            if (top - Pad < offset) offset = top - Pad;
            else if (bottom + Pad > offset + Height) offset = bottom + Pad - Height;
        }

        Rectangle CardRect(int index) {
            // The bar strip is reserved only when the bar is shown. In RightToLeft the strip is on
            // the left, so the cards start after it.
            int reserved = NeedsBar ? BarWidth : 0;
            int left = (Rtl ? reserved : 0) + Pad;
            int width = Width - reserved - Pad * 2;
            // Subtracting offset turns list coordinates into client coordinates, so the result can
            // be negative or lie below the control.
            return new Rectangle(left, Pad + index * (CardHeight + CardGap) - offset, width, CardHeight);
        }

        /// <summary>The full-height strip the bar lives in. Sits on the scrollbar side.</summary>
        Rectangle TrackRect { get { return new Rectangle(Rtl ? 0 : Width - BarWidth, Pad, BarWidth, Math.Max(0, Height - Pad * 2)); } }

        /// <summary>The sliding handle: length tracks how much of the list is on screen.</summary>
        Rectangle ThumbRect {
            get {
                Rectangle track = TrackRect;
                // The thumb length is the visible fraction of the track, with a minimum of 32 px.
                // Example: a track of 240 gives 240*248/256 = 232, leaving 8 px of travel. The
                // long math avoids overflow, and Max(1, …) guards the empty list.
                int thumbHeight = Math.Max(32, (int)((long)track.Height * Height / Math.Max(1, ContentHeight)));
                int travel = Math.Max(1, track.Height - thumbHeight);
                // The thumb moves linearly: offset 0 puts it at the track top, and MaxOffset puts
                // it at the end of its travel. It is 6 px wide, inset 4 px inside the 14 px strip.
                int top = track.Y + (MaxOffset == 0 ? 0 : (int)((long)travel * offset / MaxOffset));
                return new Rectangle(track.X + 4, top, 6, thumbHeight);
            }
        }

        /// <summary>Index of the card under the point, or -1.</summary>
        int HitTest(Point p) {
            if (NeedsBar && TrackRect.Contains(p)) return -1;   // The bar strip is not a card.
            for (int i = 0; i < shown.Count; i++) {
                Rectangle r = CardRect(i);
                // Cards are ordered by y, so off-screen cards above are skipped, and the loop
                // stops at the first card that starts below the view.
                if (r.Bottom < 0) continue;
                if (r.Top > Height) break;
                if (r.Contains(p)) return i;
            }
            return -1;
        }

        protected override bool IsInputKey(Keys keyData) {
            switch (keyData & Keys.KeyCode) {
                // Returning true keeps these navigation keys from being consumed as dialog
                // navigation, so they reach OnKeyDown.
                case Keys.Up: case Keys.Down: case Keys.Prior: case Keys.Next: case Keys.Home: case Keys.End:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            // A page is the number of whole card steps that fit in the view, e.g. 248 / 86 = 2,
            // and never less than 1.
            int page = Math.Max(1, Height / (CardHeight + CardGap));
            switch (e.KeyCode) {
                case Keys.Up: MoveSelection(-1); break;
                case Keys.Down: MoveSelection(1); break;
                case Keys.Prior: MoveSelection(-page); break;
                case Keys.Next: MoveSelection(page); break;
                case Keys.Home: SelectIndex(shown.Count > 0 ? 0 : -1, true); break;
                // On an empty list this passes -1, which clears the selection.
                case Keys.End: SelectIndex(shown.Count - 1, true); break;
                // Any other key returns without setting Handled, so it keeps its normal
                // processing.
                default: return;
            }
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            if (dragging) {
                int travel = Math.Max(1, TrackRect.Height - ThumbRect.Height);
                // Pointer movement along the thumb's travel is scaled to the offset range: moved
                // pixels times MaxOffset divided by travel. With 8 px of travel and a MaxOffset of
                // 8, one pixel scrolls one pixel.
                offset = dragStartOffset + (int)((long)(e.Y - dragStartY) * MaxOffset / travel);
                ClampOffset();
                Invalidate();
                return;
            }
            int h = HitTest(e.Location);
            if (h != hover) {
                hover = h;
                // The hand cursor appears only over a card; the bar strip and the gaps give -1 and
                // the default cursor.
                Cursor = h >= 0 ? Cursors.Hand : Cursors.Default;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            if (hover != -1) { hover = -1; Invalidate(); }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            // Focus is taken on any button, so the keyboard works right after a click, even a
            // right click.
            Focus();
            if (e.Button != MouseButtons.Left) return;
            if (NeedsBar && TrackRect.Contains(e.Location)) {
                Rectangle thumb = ThumbRect;
                if (!thumb.Contains(e.Location)) {
                    // Clicking the track jumps the handle under the finger.
                    int travel = Math.Max(1, TrackRect.Height - thumb.Height);
                    // A click on the track centres the thumb under the pointer by subtracting half
                    // the thumb height. The drag that follows then starts from this new offset.
                    offset = (int)((long)(e.Y - TrackRect.Y - thumb.Height / 2) * MaxOffset / travel);
                    ClampOffset();
                }
                dragging = true;
                dragStartY = e.Y;
                dragStartOffset = offset;
                // While the button is held, capture keeps mouse moves arriving even outside the
                // control. OnMouseUp releases it.
                Capture = true;
                Invalidate();
                return;
            }
            int index = HitTest(e.Location);
            // A click selects the card and scrolls a partly hidden card fully into view.
            if (index >= 0) SelectIndex(index, true);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            if (dragging) { dragging = false; Capture = false; Invalidate(); }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e) {
            base.OnMouseDoubleClick(e);
            int index = HitTest(e.Location);
            // The double-click only activates the card that is already selected, which the first
            // click's OnMouseDown normally did.
            if (index >= 0 && index == selected && BookActivated != null) BookActivated(this, EventArgs.Empty);
        }

        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            if (!NeedsBar) return;   // Everything is already visible, nothing to scroll.
            // Delta is divided by 120 first, then multiplied by half a card. One standard notch
            // moves 38 px, and a positive delta scrolls toward the top.
            offset -= e.Delta / 120 * (CardHeight / 2);
            ClampOffset();
            // The list moved under a still cursor, so the hovered card has to be recomputed.
            hover = HitTest(PointToClient(System.Windows.Forms.Control.MousePosition));
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // A size change moves MaxOffset, so the offset is clamped again; ResizeRedraw takes
            // care of the repaint.
            ClampOffset();
        }

        /// <summary>
        /// The selection ring is stronger while focused (alpha 60 against 30), so focus changes
        /// need a repaint.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackColor);

            // With no rows, only the message is drawn: no cards and no bar.
            if (shown.Count == 0) { DrawEmpty(g); return; }

            for (int i = 0; i < shown.Count; i++) {
                Rectangle card = CardRect(i);
                if (card.Bottom < 0) continue;
                if (card.Top > Height) break;
                DrawCard(g, shown[i], card, i == selected, i == hover);
            }
            if (NeedsBar) DrawBar(g);
        }

        /// <summary>A thin rail with a rounded handle. Grey by default, accent while dragging.</summary>
        void DrawBar(Graphics g) {
            Rectangle track = TrackRect;
            // The rail is 4 px wide at x + 5, so it runs under the 6 px thumb at x + 4.
            using (GraphicsPath p = LoginPaint.RoundedRect(new RectangleF(track.X + 5, track.Y, 4, track.Height), 2))
            using (SolidBrush rail = new SolidBrush(Color.FromArgb(241, 245, 249)))
                g.FillPath(rail, p);

            Rectangle thumb = ThumbRect;
            using (GraphicsPath p = LoginPaint.RoundedRect(new RectangleF(thumb.X + 1, thumb.Y, thumb.Width - 2, thumb.Height), 3))
            using (SolidBrush fill = new SolidBrush(dragging ? Accent : Color.FromArgb(148, 163, 184)))
                g.FillPath(fill, p);
        }

        void DrawEmpty(Graphics g) {
            // The message depends on whether no books were loaded at all, or the filter matched
            // none of them.
            string message = all.Count == 0 ? "هنوز دفتر مالی ساخته نشده است." : "دفتری با این مشخصات پیدا نشد.";
            TextRenderer.DrawText(g, message, emptyFont, ClientRectangle, Muted,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter |
                TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        }

        void DrawCard(Graphics g, Row row, Rectangle card, bool isSelected, bool isHot) {
            // The half-pixel shift and the size reduced by 1 put the 1 px antialiased border on
            // pixel centres inside the card rectangle.
            RectangleF box = new RectangleF(card.X + 0.5f, card.Y + 0.5f, card.Width - 1, card.Height - 1);

            // Selection: an accent ring under everything (the card draws under its own border)
            // and a soft tinted fill.
            if (isSelected) {
                // The ring is grown 2 px with a radius 2 larger, so it stays concentric with the
                // card's corners.
                RectangleF ring = box; ring.Inflate(2, 2);
                using (GraphicsPath p = LoginPaint.RoundedRect(ring, CardRadius + 2))
                using (Pen pen = new Pen(Color.FromArgb(Focused ? 60 : 30, Accent), 3))
                    g.DrawPath(pen, p);
            }
            using (GraphicsPath path = LoginPaint.RoundedRect(box, CardRadius)) {
                using (SolidBrush fill = new SolidBrush(isSelected ? SelectBack : (isHot ? Color.FromArgb(248, 250, 252) : Color.White)))
                    g.FillPath(fill, path);
                using (Pen pen = new Pen(isSelected ? Accent : (isHot ? Color.FromArgb(191, 219, 254) : Color.FromArgb(226, 232, 240)), isSelected ? 1.6f : 1f))
                    g.DrawPath(pen, path);
            }

            bool rtl = Rtl;
            // The badge, then the name beside it, then the year and last-login tags at the end.
            int tileX = rtl ? card.Right - 16 - TileSize : card.Left + 16;
            Rectangle tile = new Rectangle(tileX, card.Y + (card.Height - TileSize) / 2, TileSize, TileSize);
            using (GraphicsPath p = LoginPaint.RoundedRect(tile, 12))
            using (LinearGradientBrush fill = new LinearGradientBrush(tile,
                isSelected ? Color.FromArgb(59, 130, 246) : Color.FromArgb(96, 165, 250),
                isSelected ? AccentDark : Accent, 55f))
                g.FillPath(fill, p);
            DrawBookGlyph(g, tile, rtl);

            bool isLast = !string.IsNullOrEmpty(lastDatabase) &&
                string.Equals(row.Book.DataBaseName, lastDatabase, StringComparison.OrdinalIgnoreCase);
            // The tag width is the measured label plus 20 px of padding, and 0 when this card is
            // not the last-login book.
            int tagsWidth = isLast ? TextRenderer.MeasureText(g, "آخرین ورود", tagFont, new Size(int.MaxValue, 20), TextFormatFlags.NoPadding).Width + 20 : 0;

            // The text block takes whatever is left, and the name is fitted to it.
            int textWidth = card.Width - 32 - TileSize - BarWidth;
            string yearText = row.Year.Length > 0 ? row.Year : null;
            int badgeWidth = BadgeWidth(g, yearText);
            // The name font is fitted to the width left after the wider of badge and tag. If no
            // size fits, the smallest one is used and the ellipsis handles overflow.
            Font nameFont = FitNameFont(g, row.Book.AccName, textWidth - TagsSpace(Math.Max(badgeWidth, tagsWidth)));
            if (nameFont == null) nameFont = nameFonts[nameFonts.Length - 1];
            // The badge is capped only after the font was chosen, so the font fit used the
            // uncapped width.
            badgeWidth = Math.Min(badgeWidth, textWidth / 2);
            int ribbonWidth = Math.Max(badgeWidth, tagsWidth);
            // The ribbon column sits at the card's end opposite the tile. The badge and tag are
            // each centred within its width.
            int ribbonX = rtl ? card.Left + 16 : card.Right - 16 - ribbonWidth;
            int rows = (yearText != null ? 1 : 0) + (isLast ? 1 : 0);
            // Both items stack as 24 + 20 + 6 = 50 px, centred at (76 - 50) / 2 = 13 px down the
            // card.
            int stackHeight = (yearText != null ? 24 : 0) + (isLast ? 20 : 0) + (rows == 2 ? 6 : 0);
            int stackY = card.Y + (card.Height - stackHeight) / 2;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine |
                TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding | (rtl ? TextFormatFlags.RightToLeft : 0);

            // The financial year badge.
            if (yearText != null) {
                Rectangle year = new Rectangle(ribbonX + (ribbonWidth - badgeWidth) / 2, stackY, badgeWidth, 24);
                using (GraphicsPath p = LoginPaint.RoundedRect(year, 12))
                using (SolidBrush fill = new SolidBrush(isSelected ? Accent : Color.FromArgb(219, 234, 254)))
                    g.FillPath(fill, p);
                TextRenderer.DrawText(g, yearText, badgeFont, year, isSelected ? Color.White : AccentDark, flags);
                // 24 px badge plus the 6 px gap counted in stackHeight.
                stackY += 30;
            }
            // The signal that matters most: which book this was last time.
            if (isLast) {
                Rectangle tag = new Rectangle(ribbonX + (ribbonWidth - tagsWidth) / 2, stackY, tagsWidth, 20);
                using (GraphicsPath p = LoginPaint.RoundedRect(tag, 10))
                using (SolidBrush fill = new SolidBrush(Color.FromArgb(220, 252, 231)))
                    g.FillPath(fill, p);
                TextRenderer.DrawText(g, "آخرین ورود", tagFont, tag, Color.FromArgb(21, 128, 61), flags);
            }

            // In both directions textRight becomes the x where the name rectangle starts and
            // textLeft the x where it ends: the tile edge plus BarWidth on one side, and the
            // ribbon space on the other.
            int textLeft = rtl ? tile.Left - BarWidth : card.Right - 16;
            int textRight = rtl ? card.Left + 16 + TagsSpace(ribbonWidth) : tile.Right + BarWidth;
            if (!rtl) textLeft = card.Right - 16 - TagsSpace(ribbonWidth);
            // At least 20 px wide, so a crowded card still gets a rectangle to draw an ellipsis
            // in.
            int textWidthSafe = Math.Max(20, textLeft - textRight);
            TextFormatFlags nameFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
                TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding | (rtl ? TextFormatFlags.RightToLeft | TextFormatFlags.Right : TextFormatFlags.Left);
            TextFormatFlags subFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
                TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding | TextFormatFlags.Left | (rtl ? TextFormatFlags.Right : 0);

            const int Inset = 12;
            // The name fills y + 12 to y + 40. The sub line reuses TileSize as its top, filling y
            // + 44 to y + 62, so the two do not overlap.
            Rectangle nameRect = new Rectangle(textRight, card.Y + Inset, textWidthSafe, 28);
            Rectangle subRect = new Rectangle(textRight, card.Y + TileSize, textWidthSafe, 18);
            TextRenderer.DrawText(g, row.Book.AccName, nameFont, nameRect, Ink, nameFlags);
            string subText = clsFinancialBook.WithoutPrefix(row.Book.DataBaseName);
            TextRenderer.DrawText(g, subText, subFont, subRect, Muted, subFlags);
        }

        /// <summary>
        /// Zero stays zero, so a card without badge or tag loses no width. Otherwise CardRadius is
        /// added as a gap, e.g. 80 becomes 92.
        /// </summary>
        static int TagsSpace(int tagsWidth) { return tagsWidth <= 0 ? 0 : tagsWidth + CardRadius; }

        static Font[] MakeNameFonts(params float[] sizes) {
            Font[] fonts = new Font[sizes.Length];
            for (int i = 0; i < sizes.Length; i++)
                fonts[i] = new Font("Tahoma", sizes[i], FontStyle.Bold, GraphicsUnit.Point, (byte)178);
            return fonts;
        }

        /// <summary>The year badge is as wide as its digits need, not a fixed box.</summary>
        int BadgeWidth(Graphics g, string text) {
            // 24 px of padding, 12 per side, matches the pill radius of 12, so the ends stay fully
            // round.
            return text == null ? 0 : TextRenderer.MeasureText(g, text, badgeFont, new Size(int.MaxValue, 24), TextFormatFlags.NoPadding).Width + 24;
        }

        /// <summary>Largest name size that fits on one line, shrinking a tier at a time. Null if nothing fits.</summary>
        Font FitNameFont(Graphics g, string name, int width) {
            // An empty name gets the largest font without being measured. Otherwise the sizes are
            // tried in order 13, 12, 11 and 10.
            if (string.IsNullOrEmpty(name)) return nameFonts[0];
            foreach (Font f in nameFonts)
                if (TextRenderer.MeasureText(g, name, f, new Size(int.MaxValue, 28), TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width <= width)
                    return f;
            return null;
        }

        /// <summary>A register/ledger glyph drawn in white, so it reads on the accent tile.</summary>
        static void DrawBookGlyph(Graphics g, Rectangle tile, bool rtl) {
            // The page is a 16×20 rounded rectangle centred in the tile. The spine is 4 px off
            // centre, and the two rule lines lie beside it.
            float cx = tile.X + tile.Width / 2f, cy = tile.Y + tile.Height / 2f;
            // The spine faces the list's reading direction.
            float spine = rtl ? cx + 4 : cx - 4;
            float lineStart = rtl ? cx - 4.5f : cx - 1, lineEnd = rtl ? cx + 1 : cx + 4.5f;
            using (Pen pen = new Pen(Color.White, 1.7f)) {
                pen.StartCap = pen.EndCap = LineCap.Round;
                pen.LineJoin = LineJoin.Round;
                using (GraphicsPath page = LoginPaint.RoundedRect(new RectangleF(cx - 8, cy - 10, 16, 20), 3))
                    g.DrawPath(pen, page);
                g.DrawLine(pen, spine, cy - 10, spine, cy + 10);
                g.DrawLine(pen, lineStart, cy - 4, lineEnd, cy - 4);
                g.DrawLine(pen, lineStart, cy + 1, lineEnd, cy + 1);
            }
        }

        protected override void Dispose(bool disposing) {
            // All fonts come from field initializers, one set per control, and are released only
            // on an explicit dispose, not on the finalizer path.
            if (disposing) {
                foreach (Font f in nameFonts) f.Dispose();
                subFont.Dispose(); badgeFont.Dispose(); tagFont.Dispose(); emptyFont.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
