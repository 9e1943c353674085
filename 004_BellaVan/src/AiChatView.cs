/*
 * Shows a right-to-left chat conversation in a custom-painted control, plus an owner-drawn list of
 * saved drafts. AiChatView keeps a capped list of messages. Add, Clear and SetTyping change that
 * list and then call Relayout, which runs Measure to store each bubble's rectangles on its Message
 * and sets up the scroll bar. OnPaint draws those stored rectangles shifted by the scroll offset,
 * and the mouse handlers hit-test the same rectangles. When there is no conversation, PaintEmpty
 * draws a welcome screen and records the example rows during painting, so example clicks only work
 * after a paint. AiDraftList draws each draft in a fixed 60-pixel row with a mark that shows
 * whether the draft still has problems.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /**
     * <summary>The right hand side of the assistant page - the whole conversation.</summary>
     */
    internal sealed class AiChatView : Control
    {
        /// <summary>
        /// Outer margin of the conversation in pixels; it is added at the top and bottom of the
        /// content and between a bubble and the control edge.
        /// </summary>
        const int Pad = 16;
        /// <summary>
        /// Horizontal padding inside a bubble; it is counted twice in every bubble width and text
        /// width.
        /// </summary>
        const int PadX = 14;
        const int PadY = 10;
        /// <summary>
        /// Vertical space between consecutive messages; Measure subtracts one Gap at the end so no
        /// gap follows the last message.
        /// </summary>
        const int Gap = 14;
        /// <summary>
        /// Height of the band above each bubble that holds the name and time; inside a bubble the
        /// same 20 pixels give PadY above the text and the rest below it.
        /// </summary>
        const int CaptionHeight = 20;
        const int LinkHeight = 30;
        const int Avatar = 30;
        /// <summary>
        /// Add drops the oldest messages beyond this count, which keeps the work done by Measure
        /// and OnPaint bounded.
        /// </summary>
        const int MaxMessages = 200;
        /// <summary>
        /// Measure and OnPaint share these flags so the measured height matches the drawn text; if
        /// only one of them changed, the text would be clipped or leave a gap.
        /// </summary>
        const TextFormatFlags TextFlags = TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;

        /// <summary>
        /// Ordered from oldest to newest. Each entry also carries layout rectangles in content
        /// coordinates, which are not shifted by scrolling.
        /// </summary>
        readonly List<Message> messages = new List<Message>();

        /// <summary>
        /// Docked on the left, so assistant bubbles must start to its right when it is shown; its
        /// Value is the vertical scroll offset.
        /// </summary>
        readonly VScrollBar bar = new VScrollBar { Dock = DockStyle.Left, Visible = false };
        /// <summary>
        /// Animates the dots of the typing indicator; SetTyping and Clear start and stop it.
        /// </summary>
        readonly Timer dots = new Timer { Interval = 380 };
        /// <summary>
        /// Item 0 copies one message and item 1 copies the whole conversation; OnMouseClick enables
        /// them by index, so their order matters.
        /// </summary>
        readonly ContextMenuStrip menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes };
        readonly Font captionFont = CheckFormKit.Regular(8f);
        readonly Font linkFont = CheckFormKit.Bold(8.75f);
        /// <summary>
        /// Rendered once and reused for every assistant caption; Dispose releases it.
        /// </summary>
        readonly Image avatar = ButtonStyler.RenderIcon("\uE99A", CheckFormKit.Accent, 16);

        /// <summary>
        /// Mirrors the scroll bar's visibility; AreaLeft and Offset read this flag rather than the
        /// bar itself.
        /// </summary>
        bool barOn;
        /// <summary>
        /// Typing text without the dots; null means no indicator is shown.
        /// </summary>
        string typing;
        int dotCount;
        /// <summary>
        /// Full content height from the last Relayout; it sets the scroll range and the position of
        /// the typing bubble.
        /// </summary>
        int contentHeight;
        /// <summary>
        /// Message whose link is under the pointer; OnMouseMove and OnPaint compare it by
        /// reference.
        /// </summary>
        Message hot;
        /// <summary>
        /// Captured on right-click, so the copy action uses the bubble that was clicked.
        /// </summary>
        Message menuTarget;

        /// <summary>Raised with the example question that was clicked.</summary>
        public event Action<string> ExampleClicked;
        /// <summary>
        /// Cleared at the start of every paint and refilled only by PaintEmpty; each entry holds a
        /// row rectangle in screen coordinates and the unconverted example text.
        /// </summary>
        readonly List<Tuple<Rectangle, string>> exampleRects = new List<Tuple<Rectangle, string>>();
        /// <summary>
        /// Index into exampleRects of the hovered row, or -1 when no row is hovered.
        /// </summary>
        int hotExample = -1;

        static readonly Color UserFill = CheckFormKit.Accent;
        static readonly Color BotBorder = CheckFormKit.Hairline;

        /// <summary>The title shown while there is no conversation.</summary>
        public string EmptyTitle = "";

        /// <summary>The hint printed under the title.</summary>
        public string EmptyHint = "";

        /// <summary>The example questions printed when nothing has been said.</summary>
        public string[] Examples = Array.Empty<string>();

        /// <summary>
        /// Sets styles so OnPaint draws everything double-buffered and repaints on resize; the
        /// control can take focus but is left out of tab order.
        /// </summary>
        public AiChatView()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.FromArgb(248, 250, 252);
            Font = CheckFormKit.Regular(9.75f);
            RightToLeft = RightToLeft.Yes;
            TabStop = false;

            // Scrolling only needs a repaint, because OnPaint reads bar.Value through Offset.
            bar.Scroll += (s, e) => { Invalidate(); };
            Controls.Add(bar);

            // The count cycles 0, 1, 2, 3, 0, and OnPaint appends that many dots.
            dots.Tick += (s, e) => { dotCount = (dotCount + 1) % 4; Invalidate(); };
            menu.Items.Add("کپی این پیام", null, (s, e) => { if (menuTarget != null) Copy(menuTarget.Text); });
            // Puts a speaker label before each message and a blank line between messages.
            menu.Items.Add("کپی همه گفتگو", null, (s, e) => Copy(string.Join(Environment.NewLine + Environment.NewLine, messages.Select(m => (m.User ? "شما: " : "دستیار: ") + m.Text))));
        }

        /// <value>True while no message has been added.</value>
        public bool IsEmpty { get { return messages.Count == 0; } }

        /// <summary>
        /// Normalizes the text first: null becomes empty, CRLF becomes LF, the text is trimmed and
        /// its digits are converted. It stamps the time as HH:mm, appends the message, trims the
        /// list to MaxMessages and scrolls so the newest message is visible. The optional onLink
        /// runs when the link row is clicked.
        /// </summary>
        public void Add(bool user, string text, AiTone tone = AiTone.Normal, string link = null, Action onLink = null)
        {
            messages.Add(new Message
            {
                User = user,
                Text = clsDigits.Convert((text ?? "").Replace("\r\n", "\n").Trim()),
                Time = clsDigits.Convert(DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture)),
                Tone = tone,
                Link = link == null ? null : clsDigits.Convert(link),
                OnLink = onLink,
            });

            // Removing from the front keeps the newest messages; with a cap of 200, the 201st Add
            // removes the first message.
            while (messages.Count > MaxMessages)
                messages.RemoveAt(0);

            // Must run before ScrollToEnd, which reads the contentHeight and barOn that Relayout
            // updates.
            Relayout();
            ScrollToEnd();
        }

        public void Clear()
        {
            // The typing indicator is cleared as well, because the empty welcome screen is painted
            // only when there are no messages and no typing text.
            messages.Clear();
            typing = null;
            dots.Stop();
            Relayout();
            Invalidate();
        }

        /// Shows the typing indicator with the given text, or hides it when the text is null.
        public void SetTyping(string text)
        {
            // Digits are converted once here; the animated dots are added later, at paint time.
            typing = text == null ? null : clsDigits.Convert(text);

            if (typing != null)
                dots.Start();
            else
                dots.Stop();

            // Relayout is needed because Measure reserves extra height while the typing text is
            // set.
            Relayout();
            ScrollToEnd();
        }

        static void Copy(string text)
        {
            // Clipboard.SetText rejects null or empty text, so a single space is copied instead.
            // Any exception is swallowed, so a failed copy leaves the clipboard unchanged and
            // shows no error.
            try { Clipboard.SetText(string.IsNullOrEmpty(text) ? " " : text); }
            catch (Exception) { /* another application is holding the clipboard */ }
        }
        #region Layout and Drawing Bubbles

        /// <summary>
        /// Width taken by the left-docked scroll bar, or zero when the bar is hidden.
        /// </summary>
        int AreaLeft { get { return barOn ? bar.Width : 0; } }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Relayout();
        }

        /// <summary>
        /// Decides whether the scroll bar is needed, measures the conversation at the width that is left
        /// and sets up the scroll bar for it.
        /// </summary>
        void Relayout()
        {
            // Skips layout while the control has no width.
            if (Width <= 0) return;

            // The first measure at full width decides whether the bar is needed. The content is
            // then measured again at the narrower width, because text wraps differently there. For
            // example, 500 pixels of content in a 400-pixel view turns the bar on.
            bool needed = Measure(ClientSize.Width) > ClientSize.Height;
            if (needed != barOn)
            {
                barOn = needed;
                bar.Visible = needed;
            }

            contentHeight = Measure(ClientSize.Width - AreaLeft);

            if (barOn)
            {
                // LargeChange is the visible height, so the thumb tracks what is on screen
                bar.Minimum = 0;
                // With Maximum at contentHeight - 1 and LargeChange at the view height, the
                // highest value a user can reach is contentHeight - view height. For example,
                // content 1000 and view 400 give Maximum 999 and a top value of 600, matching the
                // clamp below.
                bar.Maximum = Math.Max(0, contentHeight - 1);
                bar.LargeChange = Math.Max(1, ClientSize.Height);
                bar.SmallChange = 40;
                // Keeps the current position but clamps it when the content has become shorter.
                bar.Value = Math.Min(bar.Value, Math.Max(0, contentHeight - ClientSize.Height));
            }

            Invalidate();
        }

        /// <summary>Returns the full height of the conversation and records each message's rectangles.</summary>
        int Measure(int width)
        {
            // When measuring at the width left beside the bar, this difference equals the bar
            // width, so assistant bubbles start to the right of the bar.
            int areaLeft = ClientSize.Width - width;
            // Text wraps at 78% of the width, minus the padding and the avatar, and never below
            // 80. For example, a width of 600 gives 468 - 28 - 30 = 410.
            int innerWidth = Math.Max(80, (int)(width * 0.78) - PadX * 2 - Avatar);
            int top = Pad;

            // CreateGraphics lets measuring run outside a paint; the using block disposes it.
            using (var g = CreateGraphics())
            {
                foreach (var message in messages)
                {
                    // Empty text is measured as a space so that the bubble still gets one line of
                    // height.
                    var block = TextRenderer.MeasureText(g, message.Text.Length == 0 ? " " : message.Text, Font, new Size(innerWidth, int.MaxValue), TextFlags);
                    // Adds 34 pixels to the link text for the arrow prefix and the row's margins.
                    int linkWidth = message.Link == null ? 0
                        : TextRenderer.MeasureText(g, message.Link, linkFont).Width + 34;

                    // The bubble is as wide as its text or link row, at least 40 pixels, plus
                    // padding; 120-pixel text gives 148.
                    int bubbleWidth = Math.Max(Math.Max(block.Width, linkWidth), 40) + PadX * 2;
                    int height = block.Height + CaptionHeight + (message.Link != null ? LinkHeight : 0);
                    // User bubbles are right-aligned to the full client width; assistant bubbles
                    // sit after the avatar column beside the scroll bar.
                    int left = message.User
                        ? ClientSize.Width - Pad - bubbleWidth
                        : areaLeft + Pad + Avatar + 8;

                    message.Top = top;
                    // Rectangles are stored in content coordinates. OnPaint adds -Offset to them,
                    // and the hit-tests add Offset to the pointer position instead.
                    message.Bubble = new Rectangle(left, top + CaptionHeight, bubbleWidth, height);
                    message.TextRect = new Rectangle(left + PadX, top + CaptionHeight + PadY, bubbleWidth - PadX * 2, block.Height);
                    message.LinkRect = message.Link == null ? Rectangle.Empty
                        : new Rectangle(left + PadX - 4, message.TextRect.Bottom + 4, linkWidth, LinkHeight - 6);

                    // Advances past the caption band, the bubble and one Gap.
                    top += CaptionHeight + height + Gap;
                }
            }

            // The typing indicator reserves 74 pixels: a 20-pixel caption, a 40-pixel bubble and a
            // 14-pixel gap. OnPaint works back from the total height to find its top.
            if (typing != null) top += 74;

            // Swaps the trailing Gap for a bottom Pad; with no messages and no typing the result
            // is 16 + 16 - 14 = 18.
            return top + Pad - Gap;
        }

        int Offset { get { return barOn ? bar.Value : 0; } }

        void ScrollToEnd()
        {
            // Moves to the largest offset, the same limit that Relayout and the mouse wheel use.
            if (barOn) bar.Value = Math.Max(0, contentHeight - ClientSize.Height);
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!barOn) return;

            int max = Math.Max(0, contentHeight - ClientSize.Height);
            // Each 120-unit wheel notch scrolls 60 pixels, and positive deltas scroll up; a delta
            // of -240 adds 120. Integer division means deltas below 120 move nothing. The result
            // is clamped to between 0 and the largest offset.
            bar.Value = Math.Max(0, Math.Min(max, bar.Value - e.Delta / 120 * 60));
            Invalidate();
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            // Clearing exampleRects here means the example rows stay clickable only while the
            // empty screen keeps being painted.
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            exampleRects.Clear();

            if (messages.Count == 0 && typing == null)
            {
                PaintEmpty(g);
                return;
            }

            // Converts content coordinates to screen coordinates for the whole pass.
            int y = -Offset;
            foreach (var message in messages)
            {
                var bubble = message.Bubble;
                bubble.Offset(0, y);
                // Skips bubbles that lie entirely above the view, or entirely below it including
                // their caption band.
                if (bubble.Bottom < 0) continue;
                if (bubble.Top - CaptionHeight > ClientSize.Height) continue;

                PaintCaption(g, message.User, message.Time, bubble);
                PaintBubble(g, bubble, message.User, message.Tone);

                var tr = message.TextRect;
                tr.Offset(0, y);
                // User text is white because user bubbles are filled with the accent colour.
                TextRenderer.DrawText(g, message.Text, Font, tr, message.User ? Color.White : CheckFormKit.Ink, TextFlags);

                if (message.Link != null)
                {
                    var lr = message.LinkRect;
                    lr.Offset(0, y);
                    PaintLink(g, lr, message.Link, message == hot);
                }
            }

            if (typing != null)
            {
                // Because Measure added 74 and then Pad - Gap, this expression gives back the
                // content position where the typing block begins, shifted by the scroll.
                int typingTop = contentHeight - Pad + Gap - 74 + y;
                string typingText = typing + new string('.', dotCount);
                // The width is measured with three dots, so the bubble does not resize while the
                // dots animate.
                int typingWidth = TextRenderer.MeasureText(g, typing + "...", Font).Width + PadX * 2;
                var typingBubble = new Rectangle(AreaLeft + Pad + Avatar + 8, typingTop + CaptionHeight, typingWidth, 40);

                // An empty time leaves only the speaker name in the caption.
                PaintCaption(g, false, "", typingBubble);
                PaintBubble(g, typingBubble, false, AiTone.Normal);
                TextRenderer.DrawText(g, typingText, Font, new Rectangle(typingBubble.X + PadX, typingBubble.Y, typingBubble.Width - PadX * 2, typingBubble.Height), CheckFormKit.Muted,
                    TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// Writes the name, time and avatar above a bubble.
        /// </summary>
        void PaintCaption(Graphics g, bool user, string time, Rectangle bubble)
        {
            // Names the speaker, and adds the time only when it is non-empty.
            string caption = (user ? "شما" : "دستیار") + (time.Length > 0 ? "  •  " + time : "");
            // The caption is at least 160 pixels wide; for user bubbles it is aligned to the
            // bubble's right edge so it can extend leftward.
            var cr = new Rectangle(bubble.X, bubble.Y - CaptionHeight, Math.Max(bubble.Width, 160), CaptionHeight - 3);
            if (user) cr.X = bubble.Right - cr.Width;

            TextRenderer.DrawText(g, caption, captionFont, cr, CheckFormKit.Muted,
                TextFormatFlags.NoPrefix | (user ? TextFormatFlags.Right : TextFormatFlags.Left) | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.Bottom);

            if (!user)
            {
                // The avatar circle sits in the column left of the bubble, top-aligned with it,
                // and the icon is centred inside it.
                var ar = new Rectangle(bubble.X - Avatar - 8, bubble.Y, Avatar, Avatar);
                using (var fill = new SolidBrush(CheckFormKit.SelectBack)) g.FillEllipse(fill, ar);
                g.DrawImage(avatar, ar.X + (ar.Width - avatar.Width) / 2, ar.Y + (ar.Height - avatar.Height) / 2, avatar.Width, avatar.Height);
            }
        }

        static void PaintBubble(Graphics g, Rectangle bubble, bool user, AiTone tone)
        {
            // User bubbles use the accent colour for both fill and border; assistant bubbles are
            // tinted by tone, with the normal tone being white with a hairline border.
            var fill = user ? UserFill : tone == AiTone.Error ? Color.FromArgb(254, 242, 242)
                     : tone == AiTone.Success ? Color.FromArgb(240, 253, 244) : Color.White;
            var border = user ? UserFill : tone == AiTone.Error ? Color.FromArgb(254, 202, 202)
                       : tone == AiTone.Success ? Color.FromArgb(187, 247, 208) : BotBorder;

            // The half-pixel inset keeps the one-pixel antialiased border inside the bubble's
            // rectangle.
            using (var path = LoginPaint.RoundedRect(new RectangleF(bubble.X + 0.5f, bubble.Y + 0.5f, bubble.Width - 1, bubble.Height - 1), 12f))
            using (var fillBrush = new SolidBrush(fill))
            using (var pen = new Pen(border))
            {
                g.FillPath(fillBrush, path);
                g.DrawPath(pen, path);
            }
        }

        /// <summary>
        /// Puts a clickable line under the reply that carries a link.
        /// </summary>
        void PaintLink(Graphics g, Rectangle r, string text, bool hover)
        {
            // A hovered link row gets the selection background instead of the light default fill.
            using (var path = LoginPaint.RoundedRect(new RectangleF(r.X + 0.5f, r.Y + 0.5f, r.Width - 1, r.Height - 1), 7f))
            using (var fill = new SolidBrush(hover ? CheckFormKit.SelectBack : Color.FromArgb(239, 246, 255)))
                g.FillPath(fill, path);

            TextRenderer.DrawText(g, "↗ " + text, linkFont, r, CheckFormKit.Accent,
                TextFormatFlags.NoPrefix | TextFormatFlags.RightToLeft | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
        }

        #endregion

        #region Examples

        // Centered welcome message used in empty state
        void PaintEmpty(Graphics g)
        {
            // Draws the icon, title, hint and example rows centred, and records each row for
            // hit-testing.
            int width = ClientSize.Width;
            // The content is at most 460 pixels wide, with at least 20 pixels of margin on each
            // side.
            int bubbleWidth = Math.Min(width - 40, 460);
            int left = (width - bubbleWidth) / 2;
            // The start moves up 20 pixels per example and never goes above 24; a 700-pixel view
            // with three examples starts at 350 - 150 - 60 = 140.
            int y = Math.Max(24, ClientSize.Height / 2 - 150 - Examples.Length * CaptionHeight);

            var ar = new Rectangle(width / 2 - 30, y, 60, 60);
            using (var fill = new SolidBrush(CheckFormKit.SelectBack)) g.FillEllipse(fill, ar);
            // The larger icon is rendered on every empty-state paint and disposed right after
            // drawing.
            using (var icon = ButtonStyler.RenderIcon("\uE99A", CheckFormKit.Accent, 28))
                g.DrawImage(icon, ar.X + (60 - icon.Width) / 2, ar.Y + (60 - icon.Height) / 2, icon.Width, icon.Height);
            y = ar.Bottom + 14;

            using (var title = CheckFormKit.Bold(12f))
            {
                // The title is measured first so the hint can be placed right beneath its wrapped
                // height.
                int h = TextRenderer.MeasureText(g, EmptyTitle, title, new Size(bubbleWidth, int.MaxValue),
                    TextFormatFlags.NoPrefix | TextFormatFlags.RightToLeft | TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak).Height;
                TextRenderer.DrawText(g, EmptyTitle, title, new Rectangle(left, y, bubbleWidth, h), CheckFormKit.Ink,
                    TextFormatFlags.NoPrefix | TextFormatFlags.RightToLeft | TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak);
                y += h + 6;
            }

            using (var hint = CheckFormKit.Regular(9f))
            {
                int h = TextRenderer.MeasureText(g, EmptyHint, hint, new Size(bubbleWidth, int.MaxValue),
                    TextFormatFlags.NoPrefix | TextFormatFlags.RightToLeft | TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak).Height;
                TextRenderer.DrawText(g, EmptyHint, hint, new Rectangle(left, y, bubbleWidth, h), CheckFormKit.Muted,
                    TextFormatFlags.NoPrefix | TextFormatFlags.RightToLeft | TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak);
                y += h + Pad;
            }

            using (var btn = CheckFormKit.Regular(9f))
                for (int i = 0; i < Examples.Length; i++)
                {
                    // The converted text is only for display; the raw text stored below is what
                    // ExampleClicked receives.
                    string example = clsDigits.Convert(Examples[i]);
                    // Rows are at least 36 pixels high; otherwise they are the wrapped text height
                    // plus 14, with 44 pixels of width kept for the arrow column and margins.
                    int h = Math.Max(36, TextRenderer.MeasureText(g, example, btn, new Size(bubbleWidth - 44, int.MaxValue),
                        TextFormatFlags.NoPrefix | TextFormatFlags.RightToLeft | TextFormatFlags.Right | TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter).Height + 14);

                    var row = new Rectangle(left, y, bubbleWidth, h);
                    using (var path = LoginPaint.RoundedRect(new RectangleF(row.X + 0.5f, row.Y + 0.5f, row.Width - 1, row.Height - 1), 10f))
                    using (var fill = new SolidBrush(i == hotExample ? Color.FromArgb(239, 246, 255) : Color.White))
                    using (var pen = new Pen(i == hotExample ? Color.FromArgb(147, 197, 253) : CheckFormKit.Hairline))
                    {
                        g.FillPath(fill, path);
                        g.DrawPath(pen, path);
                    }

                    // The text is inset 30 pixels on the left, leaving room for the arrow, and 14
                    // on the right.
                    TextRenderer.DrawText(g, "«" + example + "»", btn, new Rectangle(row.X + 30, row.Y, row.Width - 44, row.Height), CheckFormKit.Ink,
                        TextFormatFlags.NoPrefix | TextFormatFlags.RightToLeft | TextFormatFlags.Right | TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter);
                    TextRenderer.DrawText(g, "←", btn, new Rectangle(row.X + 8, row.Y, CaptionHeight, row.Height), CheckFormKit.Accent,
                        TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);

                    exampleRects.Add(Tuple.Create(row, Examples[i]));
                    // Rows are separated by 8 pixels.
                    y += h + PadY - 2;
                }
        }

        #endregion

        #region Mouse interaction

        Message LinkAt(Point p)
        {
            // Shifts the pointer into content coordinates to match the stored rectangles.
            var point = new Point(p.X, p.Y + Offset);
            // LastOrDefault picks the newest message if rectangles ever overlap.
            return messages.LastOrDefault(m => m.Link != null && m.LinkRect.Contains(point));
        }

        Message MessageAt(Point p)
        {
            var point = new Point(p.X, p.Y + Offset);
            // Only the bubble counts; a click on the caption band above it finds no message.
            return messages.LastOrDefault(m => m.Bubble.Contains(point));
        }

        /// <param name="p">The current location of the pointer in the control.</param>
        /// <returns>The index of the example row under the pointer, or -1.</returns>
        int ExampleAt(Point p)
        {
            // Compares screen coordinates directly, because example rows are drawn without
            // scrolling; the list is empty until PaintEmpty has run.
            for (int i = 0; i < exampleRects.Count; i++)
                if (exampleRects[i].Item1.Contains(p)) return i;

            return -1;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var link = LinkAt(e.Location);
            // Examples are hit-tested only under the same condition that makes OnPaint draw them.
            int example = messages.Count == 0 && typing == null ? ExampleAt(e.Location) : -1;

            // Repaints only when the hovered link or example changes, not on every pointer move.
            if (!ReferenceEquals(link, hot) || example != hotExample)
            {
                hot = link;
                hotExample = example;
                Invalidate();
            }
            Cursor = link != null || example >= 0 ? Cursors.Hand : Cursors.Default;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // Clears any hover highlight once the pointer leaves the control.
            if (hot != null || hotExample >= 0)
            {
                hot = null;
                hotExample = -1;
                Invalidate();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (e.Button == MouseButtons.Right)
            {
                // menuTarget is null outside a bubble, and that disables the single-message copy
                // item.
                menuTarget = MessageAt(e.Location);
                menu.Items[0].Enabled = menuTarget != null;
                // The copy-all item is disabled when there are no messages.
                menu.Items[1].Enabled = messages.Count > 0;
                menu.Show(this, e.Location);
                return;
            }
            if (e.Button != MouseButtons.Left) return;

            var link = LinkAt(e.Location);
            // A link click is consumed here; a link without an action falls through to the example
            // check, which gives -1 whenever messages exist.
            if (link != null && link.OnLink != null)
            {
                link.OnLink();
                return;
            }

            int example = messages.Count == 0 && typing == null ? ExampleAt(e.Location) : -1;
            // Passes the raw example text that was stored when the row was painted.
            if (example >= 0 && ExampleClicked != null)
                ExampleClicked(exampleRects[example].Item2);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases owned resources; the scroll bar is a child control, so the base Dispose
                // releases it.
                dots.Dispose(); menu.Dispose();
                captionFont.Dispose(); linkFont.Dispose();
                avatar.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Holds the content of one message and the layout rectangles that Measure computes for it.
        /// </summary>
        sealed class Message
        {
            public bool User;
            public string Text;
            public string Time;
            public AiTone Tone;
            public string Link;
            public Action OnLink;
            public Rectangle Bubble;
            public Rectangle TextRect;
            public Rectangle LinkRect;
            public int Top;
        }
    }
    #region AiDraftList class

    /**
     * <summary>A two-line row for each draft the assistant saved: the title and, beneath it, either the
     * first problem or the summary, with a tick once nothing is unsettled.</summary>
     */
    internal sealed class AiDraftList : ListBox
    {
        public const int RowHeight = 60;

        readonly Font titleFont = CheckFormKit.Bold(9f);
        readonly Font smallFont = CheckFormKit.Regular(8.25f);
        readonly Font markFont = CheckFormKit.Bold(9f);

        public AiDraftList()
        {
            // With OwnerDrawFixed, OnDrawItem draws every row at ItemHeight.
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = RowHeight;
            BorderStyle = BorderStyle.None;
            // Allows a partly visible last row, so the list fills its whole area.
            IntegralHeight = false;
            RightToLeft = RightToLeft.Yes;
            BackColor = Color.White;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>Draws one draft: status mark, title, first problem or summary, amount, user and date.</summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Ignores -1 and out-of-range indexes, which the list can pass when it has no items.
            if (e.Index < 0 || e.Index >= Items.Count) return;

            // Items that are not drafts still get a background and separator, then drawing stops
            // at the null check below.
            var draft = Items[e.Index] as global::BellaVan.Classes.Ai.AiDraft;
            var g = e.Graphics;
            var b = e.Bounds;
            bool selected = (e.State & DrawItemState.Selected) != 0;

            // A selected row gets the selection fill and a 3-pixel accent strip on its right edge.
            using (var fill = new SolidBrush(selected ? CheckFormKit.SelectBack : Color.White))
                g.FillRectangle(fill, b);
            if (selected)
                using (var mark = new SolidBrush(CheckFormKit.Accent)) g.FillRectangle(mark, b.Right - 3, b.Top, 3, b.Height);
            using (var line = new Pen(CheckFormKit.Hairline)) g.DrawLine(line, b.Left + 12, b.Bottom - 1, b.Right - 12, b.Bottom - 1);

            if (draft == null) return;

            // Problems is called on every draw; an empty result gives a tick, and otherwise the
            // first problem is shown in amber.
            var problems = draft.Problems();
            bool ok = problems.Count == 0;
            var tint = ok ? CheckFormKit.Success : Color.FromArgb(180, 83, 9);

            // The first problem is the one shown on the line beneath the title.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // A 24-pixel circle, 16 pixels from the right edge and vertically centred.
            var mr = new Rectangle(b.Right - 24 - 16, b.Top + (b.Height - 24) / 2, 24, 24);
            using (var mark = new SolidBrush(ok ? Color.FromArgb(220, 252, 231) : CheckFormKit.WarnBack))
                g.FillEllipse(mark, mr);

            TextRenderer.DrawText(g, ok ? "✓" : "؟", markFont, mr, tint, TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            g.SmoothingMode = SmoothingMode.None;

            // The amount and info column on the left takes at most 160 pixels or a third of the
            // row; the text column fills the space up to the mark.
            int textWidth = Math.Min(160, b.Width / 3);
            int textRight = mr.Left - 10;
            int left = b.Left + 14 + textWidth;
            // Rows are numbered from 1.
            string title = clsDigits.Convert((e.Index + 1) + ". " + global::BellaVan.Classes.Ai.clsAiDrafts.Title(draft));
            string line2 = clsDigits.Convert(ok ? global::BellaVan.Classes.Ai.clsAiDrafts.Summary(draft) : problems[0]);
            TextRenderer.DrawText(g, title, titleFont,
                new Rectangle(left, b.Top + 9, textRight - left, 22), CheckFormKit.Ink, TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            TextRenderer.DrawText(g, line2, smallFont,
                new Rectangle(left, b.Top + 31, textRight - left, 20), ok ? CheckFormKit.Muted : tint, TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);

            // The amount is left blank when it is zero or less; 12345.5 formats as 12,345.5 before
            // digit conversion.
            string amount = draft.Amount > 0 ? clsDigits.Convert(draft.Amount.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture)) : "";
            // Trimming removes the leading spaces when the user name is empty.
            string info = clsDigits.Convert((draft.UserName + "  " + clsDateInput.ToText(draft.Created)).Trim());
            TextRenderer.DrawText(g, amount, titleFont,
                new Rectangle(b.Left + 14, b.Top + 9, textWidth, 22), CheckFormKit.Ink, TextFormatFlags.NoPrefix | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            TextRenderer.DrawText(g, info, smallFont,
                new Rectangle(b.Left + 14, b.Top + 31, textWidth, 20), CheckFormKit.Muted, TextFormatFlags.NoPrefix | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The column widths come from the row width, so every row is redrawn after a resize.
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the three fonts that this list created.
            if (disposing) { titleFont.Dispose(); smallFont.Dispose(); markFont.Dispose(); }
            base.Dispose(disposing);
        }

        #endregion
    }
}
