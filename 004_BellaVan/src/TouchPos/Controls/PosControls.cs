/*
 * Touch-style WinForms controls for the point-of-sale screens. TouchScrollControl turns
 * left-button drags into vertical scrolling with a decaying fling, and reports a press released
 * without dragging as a tap in content coordinates. It also tracks the pressed point so subclasses
 * can highlight it. TileGrid builds on it: DoLayout places each tile in a parallel list of
 * rectangles that fill right to left. OnPaint draws only the visible rectangles, shifted by the
 * scroll offset, in one of three styles, and OnTap hit-tests the same rectangles to raise
 * TileClick. Layout must run before painting or tapping, which SetTiles, SetTilesKeepScroll and
 * resizing ensure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan.TouchPos.Controls
{
    /// <summary>
    /// Scroll container that turns ordinary mouse dragging into smooth touch
    /// scrolling with momentum. Clicking (without dragging) is still forwarded
    /// to the subclass.
    /// </summary>
    public abstract class TouchScrollControl : Control
    {
        /// <summary>
        /// A press turns into a drag once the pointer moves more than this many pixels vertically
        /// from the press point; horizontal movement is ignored.
        /// </summary>
        private const int DragThreshold = 10;

        private Point _downPoint;
        /// <summary>
        /// Scroll offset at the moment of the press; dragging sets the offset relative to it
        /// instead of adding up per-move deltas.
        /// </summary>
        private int _downScroll;
        private bool _mouseDown;
        private bool _dragging;
        /// <summary>
        /// Last pointer Y and its time, used to measure drag speed between consecutive moves.
        /// </summary>
        private int _lastY;
        private DateTime _lastMove;
        /// <summary>
        /// Fling speed in pixels per timer tick; positive values move the content up, so ScrollY
        /// grows.
        /// </summary>
        private float _velocity;
        /// <summary>
        /// A WinForms timer, so ticks run on the UI thread; the 15 ms interval matches the scale
        /// used when velocity is measured.
        /// </summary>
        private readonly Timer _inertia = new Timer { Interval = 15 };

        /// <summary>
        /// Pixels of content hidden above the view, kept within 0..MaxScroll by SetScroll.
        /// </summary>
        protected int ScrollY { get; private set; }
        /// <summary>
        /// Press location in content coordinates, or null when nothing is pressed or the press
        /// became a drag; subclasses read it to draw pressed feedback.
        /// </summary>
        protected Point? PressedPoint { get; private set; }

        protected abstract int ContentHeight { get; }
        /// <summary>
        /// Receives the release point in content coordinates (Y already includes ScrollY).
        /// </summary>
        protected abstract void OnTap(Point contentPoint);

        /// <summary>
        /// Content 900 px tall in a 600 px client gives 300; content that fits gives 0, so it
        /// cannot scroll.
        /// </summary>
        protected int MaxScroll
        {
            get { return Math.Max(0, ContentHeight - ClientSize.Height); }
        }

        protected TouchScrollControl()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer gives flicker-free
            // custom drawing; Selectable lets the control take focus and so receive wheel events.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            _inertia.Tick += Inertia_Tick;
        }

        public void ScrollToTop()
        {
            SetScroll(0);
        }

        protected void SetScroll(int value)
        {
            // Clamps the request, and repaints only when the offset really changes.
            int v = Math.Max(0, Math.Min(MaxScroll, value));
            if (v != ScrollY)
            {
                ScrollY = v;
                Invalidate();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // MaxScroll depends on the client height, so the current offset is clamped again after
            // a resize.
            SetScroll(ScrollY);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            // A new press stops any running fling at once.
            _inertia.Stop();
            _mouseDown = true;
            _dragging = false;
            _downPoint = e.Location;
            _downScroll = ScrollY;
            _lastY = e.Y;
            _lastMove = DateTime.Now;
            _velocity = 0;
            // Stored in content coordinates so the highlighted tile stays correct whatever the
            // scroll offset.
            PressedPoint = new Point(e.X, e.Y + ScrollY);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_mouseDown) return;
            // Once the threshold is crossed the press stays a drag until release, and the pressed
            // highlight is dropped.
            if (!_dragging && Math.Abs(e.Y - _downPoint.Y) > DragThreshold)
            {
                _dragging = true;
                PressedPoint = null;
            }
            if (_dragging)
            {
                // At least 1 ms, so two moves in the same millisecond do not divide by zero.
                double dt = Math.Max(1, (DateTime.Now - _lastMove).TotalMilliseconds);
                // Converts to pixels per 15 ms tick: the finger moving up 20 px in 10 ms gives 20
                // / 10 * 15 = 30.
                _velocity = (float)((_lastY - e.Y) / dt * 15.0);
                _lastY = e.Y;
                _lastMove = DateTime.Now;
                // Absolute from the press: dragging down 50 px sets ScrollY to the starting offset
                // minus 50, clamped at 0.
                SetScroll(_downScroll - (e.Y - _downPoint.Y));
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_mouseDown) return;
            _mouseDown = false;
            // A release counts as a tap only if the threshold was never crossed; the tap uses the
            // release position, not the press position.
            bool tap = !_dragging;
            PressedPoint = null;
            Invalidate();
            if (tap)
            {
                OnTap(new Point(e.X, e.Y + ScrollY));
            }
            else if (Math.Abs(_velocity) > 1.5f &&
                     (DateTime.Now - _lastMove).TotalMilliseconds < 80)
            {
                _inertia.Start();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (!_mouseDown && PressedPoint != null)
            {
                PressedPoint = null;
                Invalidate();
            }
        }

        private void Inertia_Tick(object sender, EventArgs e)
        {
            // Slows by 7% per tick: a start of 30 px/tick falls below 0.8 after about 50 ticks,
            // roughly 0.75 s.
            _velocity *= 0.93f;
            int before = ScrollY;
            SetScroll(ScrollY + (int)Math.Round(_velocity));
            // Also stops as soon as the offset no longer changes, meaning the fling hit the top or
            // bottom.
            if (Math.Abs(_velocity) < 0.8f || before == ScrollY)
                _inertia.Stop();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // A typical notch of 120 moves 60 px; a positive delta (wheel up) scrolls toward the
            // top.
            SetScroll(ScrollY - e.Delta / 2);
        }

        /// <summary>
        /// Takes focus only when its form already holds focus, so hovering never pulls focus away
        /// from another window.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Make mouse wheel work without requiring a click first.
            if (!Focused && FindForm() != null && FindForm().ContainsFocus)
                Focus();
        }

        protected void DrawScrollIndicator(Graphics g)
        {
            // No indicator when the content fits.
            if (MaxScroll <= 0) return;
            float height = ClientSize.Height;
            // Bar height follows the visible fraction, with a 40 px minimum: a 600 px view of 1800
            // px content gives 200.
            float barH = Math.Max(40, height * height / ContentHeight);
            // Position is the scroll fraction of the free track: MaxScroll 1200 and ScrollY 600
            // give (600 - 200) * 0.5 = 200.
            float barY = (height - barH) * ScrollY / MaxScroll;
            // Drawn in client coordinates near the left edge, so callers must reset any scroll
            // transform first.
            using (GraphicsPath p = PosTheme.RoundRect(new RectangleF(3, barY + 2, 5, barH - 4), 2.5f))
            using (SolidBrush b = new SolidBrush(Color.FromArgb(70, 0, 0, 0)))
                g.FillPath(b, p);
        }

        protected override void Dispose(bool disposing)
        {
            // The inertia timer belongs to this control, so it is disposed with it.
            if (disposing) _inertia.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Carries the tile that was tapped.
    /// </summary>
    public class TileEventArgs : EventArgs
    {
        public Tile Tile { get; private set; }
        public TileEventArgs(Tile tile) { Tile = tile; }
    }

    /// <summary>
    /// Scrollable grid of tiles with three visual styles:
    ///  Card    - image (or colour block) on top, text below
    ///  Row     - list row with thumbnail on the right
    ///  Big     - large tile with a centred title
    /// Fully touch-scrollable; clicks are raised via the TileClick event.
    /// </summary>
    public class TileGrid : TouchScrollControl
    {
        /// <summary>
        /// Used both as the outer margin and as the spacing between tiles.
        /// </summary>
        private const int Gap = 12;

        /// <summary>
        /// Parallel lists: _rects[i] is the content-coordinate rectangle of _tiles[i], rebuilt by
        /// DoLayout.
        /// </summary>
        private List<Tile> _tiles = new List<Tile>();
        private readonly List<RectangleF> _rects = new List<RectangleF>();
        /// <summary>
        /// Total laid-out height, reported as ContentHeight to drive scrolling limits.
        /// </summary>
        private int _contentHeight;

        public TileGrid()
        {
            MinTileWidth = 150;
            RowHeight = 76;
            TileStyle = TileStyle.Card;
            BackColor = PosTheme.Background;
            EmptyText = "موردی وجود ندارد";
        }

        public event EventHandler<TileEventArgs> TileClick;

        public TileStyle TileStyle { get; set; }
        public int MinTileWidth { get; set; }
        public int RowHeight { get; set; }
        public string EmptyText { get; set; }

        /// <summary>
        /// Returns the internal list itself. Layout is recomputed only by SetTiles,
        /// SetTilesKeepScroll and resizes, so edits here need one of those or RefreshTiles to show.
        /// </summary>
        public IList<Tile> Tiles
        {
            get { return _tiles; }
        }

        /// <summary>
        /// Copies the sequence, so later changes to the caller's collection are not seen, then lays
        /// out and jumps to the top.
        /// </summary>
        public void SetTiles(IEnumerable<Tile> tiles)
        {
            _tiles = new List<Tile>(tiles);
            DoLayout();
            ScrollToTop();
            Invalidate();
        }

        /// <summary>Same as SetTiles but keeps scroll position (for same-screen refresh).</summary>
        public void SetTilesKeepScroll(IEnumerable<Tile> tiles)
        {
            _tiles = new List<Tile>(tiles);
            DoLayout();
            // Re-clamps the old offset against the new content height, for example when the list
            // has shrunk.
            SetScroll(ScrollY);
            Invalidate();
        }

        public void RefreshTiles()
        {
            // Repaints only, with no re-layout; suited to changes of Selected, Badge or similar
            // tile fields.
            Invalidate();
        }

        #region Layout

        protected override int ContentHeight
        {
            get { return _contentHeight; }
        }

        /// <summary>
        /// Layout runs before the base resize so the base's clamp of ScrollY uses the new content
        /// height.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            DoLayout();
            base.OnResize(e);
        }

        private void DoLayout()
        {
            _rects.Clear();
            // With a zero or negative width, for example before the control is sized, no
            // rectangles are built and _contentHeight keeps its previous value.
            int width = ClientSize.Width - Gap * 2;
            if (width <= 0) return;

            if (TileStyle == TileStyle.Row)
            {
                // Row style: full-width rows, 6 px apart. Three rows of 76 px end with y = 12 + 3
                // * 82 = 258, giving a content height of 270.
                float y = Gap;
                foreach (Tile t in _tiles)
                {
                    _rects.Add(new RectangleF(Gap, y, width, RowHeight));
                    y += RowHeight + 6;
                }
                _contentHeight = (int)y + Gap;
                return;
            }

            // Fits as many columns of at least MinTileWidth as possible: a 500 px client gives
            // width 476 and (476 + 12) / 162 = 3 columns.
            int columns = Math.Max(1, (width + Gap) / (MinTileWidth + Gap));
            // Shares out the width left after the gaps: (476 - 24) / 3 = 150.67 px per tile.
            float tileW = (float)(width - (columns - 1) * Gap) / columns;
            // Card tiles are slightly taller than wide (162.7 px here); any other non-Row style is
            // shorter (123.5 px).
            float tileH = TileStyle == TileStyle.Card ? tileW * 1.08f : tileW * 0.82f;

            for (int i = 0; i < _tiles.Count; i++)
            {
                int row = i / columns;
                int col = i % columns;
                // Column 0 sits at the right: x = 12 + 476 - 150.67 = 337.33, and column 2 lands
                // at x = 12.
                float x = Gap + width - (col + 1) * tileW - col * Gap; // right-to-left
                _rects.Add(new RectangleF(x, Gap + row * (tileH + Gap), tileW, tileH));
            }
            // Rounds the row count up: 7 tiles in 3 columns give 3 rows and 12 + 3 * 174.7 = 536
            // px of content.
            int rows = (_tiles.Count + columns - 1) / columns;
            _contentHeight = (int)(Gap + rows * (tileH + Gap));
        }

        protected override void OnTap(Point p)
        {
            // The first rectangle containing the content-space point wins; taps in the gaps raise
            // nothing.
            for (int i = 0; i < _rects.Count; i++)
            {
                if (_rects[i].Contains(p))
                {
                    if (TileClick != null)
                        TileClick(this, new TileEventArgs(_tiles[i]));
                    return;
                }
            }
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            PosTheme.Prepare(g);

            // With no tiles, only the empty-state text is drawn, centred in the visible area, and
            // no scroll indicator is shown.
            if (_tiles.Count == 0)
            {
                using (Font f = PosTheme.Font(12))
                using (SolidBrush b = new SolidBrush(PosTheme.MutedText))
                using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                    g.DrawString(EmptyText, f, b, ClientRectangle, fmt);
                return;
            }

            // Shifts drawing so content-coordinate rectangles land in the right place on screen.
            g.TranslateTransform(0, -ScrollY);
            for (int i = 0; i < _tiles.Count && i < _rects.Count; i++)
            {
                RectangleF r = _rects[i];
                // Skips tiles lying wholly above or below the visible band.
                if (r.Bottom < ScrollY || r.Top > ScrollY + ClientSize.Height) continue;
                bool pressed = PressedPoint.HasValue && r.Contains(PressedPoint.Value);
                // A pressed tile is drawn 3 px smaller on every side as press feedback.
                if (pressed) r = RectangleF.Inflate(r, -3, -3);

                switch (TileStyle)
                {
                    case TileStyle.Row: DrawRow(g, _tiles[i], r, pressed); break;
                    case TileStyle.Big: DrawBig(g, _tiles[i], r, pressed); break;
                    // Card and any other style value draw as cards.
                    default: DrawCard(g, _tiles[i], r, pressed); break;
                }
            }
            // Returns to client coordinates before the scroll indicator is drawn.
            g.ResetTransform();

            DrawScrollIndicator(g);
        }

        #region Drawing styles

        /// <summary>
        /// Paints the same rounded shape 3 px lower in a translucent tint; the tile drawn on top
        /// leaves only a sliver below it visible.
        /// </summary>
        private static void DrawShadow(Graphics g, RectangleF r, float radius)
        {
            using (GraphicsPath p = PosTheme.RoundRect(new RectangleF(r.X, r.Y + 3, r.Width, r.Height), radius))
            using (SolidBrush b = new SolidBrush(Color.FromArgb(28, 60, 30, 50)))
                g.FillPath(b, p);
        }

        /// <summary>
        /// The top 62% of the card holds the image or colour block, and the bottom 38% holds the
        /// title and subtitle.
        /// </summary>
        private void DrawCard(Graphics g, Tile t, RectangleF r, bool pressed)
        {
            DrawShadow(g, r, 16);
            using (GraphicsPath path = PosTheme.RoundRect(r, 16))
            {
                using (SolidBrush bg = new SolidBrush(PosTheme.Surface))
                    g.FillPath(bg, path);

                // Image block on top
                RectangleF imgR = new RectangleF(r.X, r.Y, r.Width, r.Height * 0.62f);
                // The clip is narrowed to the rounded shape and the image band, then restored
                // before the border, so images get rounded top corners without bleeding into the
                // text area.
                Region oldClip = g.Clip;
                g.SetClip(path, CombineMode.Intersect);
                g.SetClip(imgR, CombineMode.Intersect);
                if (t.Image != null)
                {
                    // Light fill shows through any transparent parts of the image.
                    using (SolidBrush lb = new SolidBrush(PosTheme.Lighten(t.Color, 0.75f)))
                        g.FillRectangle(lb, imgR);
                    DrawImageCover(g, t.Image, imgR);
                }
                else
                {
                    // Without an image, a 60-degree gradient from a lighter to a slightly darker
                    // tile colour is drawn, with the title's first letter on it.
                    using (LinearGradientBrush gb = new LinearGradientBrush(
                        imgR, PosTheme.Lighten(t.Color, 0.25f), PosTheme.Darken(t.Color, 0.08f), 60f))
                        g.FillRectangle(gb, imgR);
                    DrawInitial(g, t.Title, imgR);
                }
                g.Clip = oldClip;

                // Selected cards get a 3 px accent border instead of a 1 px plain one.
                using (Pen border = new Pen(t.Selected ? PosTheme.Accent : PosTheme.Border,
                    t.Selected ? 3 : 1))
                    g.DrawPath(border, path);
            }

            // Text area
            RectangleF textR = new RectangleF(r.X + 8, r.Y + r.Height * 0.62f + 4,
                r.Width - 16, r.Height * 0.38f * 0.58f);
            RectangleF subR = new RectangleF(r.X + 8, textR.Bottom, r.Width - 16,
                r.Bottom - textR.Bottom - 6);

            using (Font tf = PosTheme.Font(r.Width > 170 ? 11.5f : 10.5f, FontStyle.Bold))
            using (SolidBrush tb = new SolidBrush(PosTheme.Text))
            using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                g.DrawString(t.Title, tf, tb, textR, fmt);
            if (!string.IsNullOrEmpty(t.SubTitle))
                using (Font sf = PosTheme.Font(10.5f, FontStyle.Bold))
                using (SolidBrush sb = new SolidBrush(PosTheme.AccentDark))
                using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                    g.DrawString(t.SubTitle, sf, sb, subR, fmt);

            // The press shade is drawn last so it darkens the image and text too.
            if (pressed)
                using (GraphicsPath p = PosTheme.RoundRect(r, 16))
                using (SolidBrush b = new SolidBrush(Color.FromArgb(40, 0, 0, 0)))
                    g.FillPath(b, p);

            // The 34 px badge is centred 22 px in from the top-left corner.
            if (!string.IsNullOrEmpty(t.Badge))
                DrawBadge(g, t.Badge, new PointF(r.X + 22, r.Y + 22));
        }

        private void DrawRow(Graphics g, Tile t, RectangleF r, bool pressed)
        {
            // Selected rows take the accent colour and skip the shadow; a press darkens whichever
            // colour applies.
            Color bg = t.Selected ? PosTheme.Accent : PosTheme.Surface;
            if (pressed) bg = PosTheme.Darken(bg, 0.1f);

            if (!t.Selected) DrawShadow(g, r, 14);
            using (GraphicsPath path = PosTheme.RoundRect(r, 14))
            using (SolidBrush b = new SolidBrush(bg))
                g.FillPath(b, path);

            // Thumbnail at right edge
            float thumbSize = Math.Min(r.Height - 16, 46);
            RectangleF thumb = new RectangleF(r.Right - thumbSize - 10, r.Y + (r.Height - thumbSize) / 2,
                thumbSize, thumbSize);
            using (GraphicsPath tp = PosTheme.RoundRect(thumb, 10))
            {
                if (t.Image != null)
                {
                    // Clips the image to the thumbnail's rounded corners, then restores the
                    // previous clip.
                    Region oldClip = g.Clip;
                    g.SetClip(tp, CombineMode.Intersect);
                    DrawImageCover(g, t.Image, thumb);
                    g.Clip = oldClip;
                }
                else
                {
                    // Without an image, the thumbnail is filled with the tile colour (translucent
                    // white on a selected row) and shows IconText, or else the title's first
                    // letter.
                    using (SolidBrush tb = new SolidBrush(t.Selected ? Color.FromArgb(70, 255, 255, 255) : t.Color))
                        g.FillPath(tb, tp);
                    if (!string.IsNullOrEmpty(t.IconText))
                        using (Font f = PosTheme.Font(10, FontStyle.Bold))
                        using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                            g.DrawString(t.IconText, f, Brushes.White, thumb, fmt);
                    else
                        DrawInitial(g, t.Title, thumb);
                }
            }

            // The text area runs from 6 px inside the left edge to 6 px before the thumbnail.
            RectangleF textR = new RectangleF(r.X + 6, r.Y, thumb.Left - r.X - 12, r.Height);
            // With no subtitle the title is centred vertically; otherwise the area is split into
            // an upper title half and a lower subtitle half.
            if (string.IsNullOrEmpty(t.SubTitle))
            {
                using (Font f = PosTheme.Font(11f, FontStyle.Bold))
                using (SolidBrush b = new SolidBrush(t.Selected ? Color.White : PosTheme.Text))
                using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Near, StringAlignment.Center))
                    g.DrawString(t.Title, f, b, textR, fmt);
            }
            else
            {
                RectangleF t1 = new RectangleF(textR.X, textR.Y + 6, textR.Width, textR.Height * 0.5f - 6);
                RectangleF t2 = new RectangleF(textR.X, textR.Y + textR.Height * 0.5f - 2, textR.Width, textR.Height * 0.5f - 4);
                using (Font f = PosTheme.Font(11.5f, FontStyle.Bold))
                using (SolidBrush b = new SolidBrush(t.Selected ? Color.White : PosTheme.Text))
                using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Near, StringAlignment.Center))
                    g.DrawString(t.Title, f, b, t1, fmt);
                using (Font f = PosTheme.Font(9.5f, FontStyle.Regular))
                using (SolidBrush b = new SolidBrush(t.Selected ? Color.White : PosTheme.MutedText))
                using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Near, StringAlignment.Center))
                    g.DrawString(t.SubTitle, f, b, t2, fmt);
            }
        }

        private void DrawBig(Graphics g, Tile t, RectangleF r, bool pressed)
        {
            // Selected wins over Muted, and Muted tiles get a pale warning tint; a press darkens
            // the chosen colour by 12%.
            Color bg = t.Selected ? PosTheme.Accent : t.Muted ? PosTheme.Lighten(PosTheme.Warning, 0.55f) : PosTheme.Surface;
            if (pressed) bg = PosTheme.Darken(bg, 0.12f);

            DrawShadow(g, r, 18);
            using (GraphicsPath path = PosTheme.RoundRect(r, 18))
            using (SolidBrush b = new SolidBrush(bg))
            {
                g.FillPath(b, path);
                using (Pen p = new Pen(t.Selected ? PosTheme.AccentDark : PosTheme.Border, 2f))
                    g.DrawPath(p, path);
            }
            Color textColor = t.Selected ? Color.White : PosTheme.Text;
            // The title band spans 12% to 67% of the tile height, and the subtitle fills the rest,
            // starting 4 px higher.
            RectangleF textR = new RectangleF(r.X, r.Y + r.Height * 0.12f, r.Width, r.Height * 0.55f);
            // Font size scales with tile height but never drops below 14: a 123.5 px tile gets
            // 24.7.
            using (Font f = PosTheme.Font(Math.Max(14f, r.Height * 0.2f), FontStyle.Bold))
            using (SolidBrush b = new SolidBrush(textColor))
            using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                g.DrawString(t.Title, f, b, textR, fmt);
            if (!string.IsNullOrEmpty(t.SubTitle))
            {
                RectangleF subR = new RectangleF(r.X, textR.Bottom - 4, r.Width, r.Bottom - textR.Bottom);
                using (Font f = PosTheme.Font(9.5f, FontStyle.Regular))
                using (SolidBrush b = new SolidBrush(t.Selected ? Color.White : PosTheme.MutedText))
                using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                    g.DrawString(t.SubTitle, f, b, subR, fmt);
            }
        }

        private static void DrawImageCover(Graphics g, Image img, RectangleF r)
        {
            // Uses the larger scale factor so the image covers the whole rectangle and stays
            // centred. A 200×100 image in a 150×100 box keeps scale 1 and starts 25 px left of the
            // box; callers clip the overflow.
            float scale = Math.Max(r.Width / img.Width, r.Height / img.Height);
            float w = img.Width * scale, h = img.Height * scale;
            g.DrawImage(img, r.X + (r.Width - w) / 2, r.Y + (r.Height - h) / 2, w, h);
        }

        private static void DrawInitial(Graphics g, string title, RectangleF r)
        {
            // Null or blank titles draw nothing; otherwise the first character after trimming is
            // used.
            if (string.IsNullOrWhiteSpace(title)) return;
            string s = title.Trim().Substring(0, 1);
            // Letter size is a third of the area height, at least 10, drawn in semi-transparent
            // white.
            using (Font f = PosTheme.Font(Math.Max(10, r.Height * 0.33f), FontStyle.Bold))
            using (SolidBrush b = new SolidBrush(Color.FromArgb(215, 255, 255, 255)))
            using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                g.DrawString(s, f, b, r, fmt);
        }

        private static void DrawBadge(Graphics g, string text, PointF center)
        {
            // A 34 px circle centred on the given point, with a white 2.5 px ring and the text
            // centred inside.
            RectangleF r = new RectangleF(center.X - 17, center.Y - 17, 34, 34);
            using (SolidBrush b = new SolidBrush(PosTheme.Accent))
                g.FillEllipse(b, r);
            using (Pen p = new Pen(Color.White, 2.5f))
                g.DrawEllipse(p, r);
            using (Font f = PosTheme.Font(11, FontStyle.Bold))
            using (StringFormat fmt = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                g.DrawString(text, f, Brushes.White, r, fmt);
        }

        #endregion
    }
}
