/*
 * Draws a rounded search field that hosts a borderless TextBox. A keyboard segment sits at the
 * left edge, an optional clear circle follows it, and a magnifier glyph sits at the right. The
 * control paints everything itself and, on each layout pass, places the hosted box between the
 * clear circle and the magnifier. A press on one of the two buttons is tracked from mouse-down to
 * mouse-up, and KeyboardClick or ClearClick fires only when the press and the release land inside
 * the same button. Any other press moves focus into the box, and focus changes on the box repaint
 * the outline colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan.TouchPos
{
    public partial class frmTouchPos
    {
        private class SearchPill : Control
        {
            /// <summary>
            /// Width in pixels of the keyboard segment. KeyboardRect, ClearRect, the icon and the
            /// caption in OnPaint are all measured from it.
            /// </summary>
            private const int KeyboardWidth = 118;
            /// <summary>
            /// Diameter of the clear circle, which sits 10 pixels right of the keyboard segment and
            /// is centred vertically.
            /// </summary>
            private const int ClearSize = 30;

            private readonly TextBox _box;
            private bool _clearVisible;
            /// <summary>
            /// Both flags are set on mouse-down inside a button and cleared on mouse-up or leave.
            /// They choose the pressed colour in OnPaint and decide whether mouse-up raises an
            /// event.
            /// </summary>
            private bool _keyboardPressed;
            private bool _clearPressed;

            public event EventHandler KeyboardClick;
            public event EventHandler ClearClick;

            public SearchPill(TextBox box)
            {
                // Owner-drawn with double buffering, and ResizeRedraw makes every size change
                // repaint the whole pill.
                SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                // The pill itself cannot take focus, so keyboard focus stays on the hosted
                // TextBox.
                SetStyle(ControlStyles.Selectable, false);
                TabStop = false;
                Cursor = Cursors.Hand;

                _box = box;
                // The caller's box is forced right-to-left and becomes a child of this control,
                // which positions it in OnLayout.
                _box.RightToLeft = RightToLeft.Yes;
                _box.Cursor = Cursors.IBeam;
                // Focus changes trigger a repaint because the outline and magnifier colours depend
                // on _box.Focused.
                _box.GotFocus += (s, e) => Invalidate();
                _box.LostFocus += (s, e) => Invalidate();
                Controls.Add(_box);
            }

            public bool ClearVisible
            {
                get { return _clearVisible; }
                set
                {
                    // An unchanged value skips the repaint.
                    if (_clearVisible == value) return;
                    _clearVisible = value;
                    Invalidate();
                }
            }

            private Rectangle KeyboardRect { get { return new Rectangle(0, 0, KeyboardWidth, Height); } }
            /// <summary>
            /// With a 48-pixel-high pill the circle is at (128, 9) and is 30 by 30, so its right
            /// edge is at 158.
            /// </summary>
            private Rectangle ClearRect { get { return new Rectangle(KeyboardWidth + 10, (Height - ClearSize) / 2, ClearSize, ClearSize); } }

            protected override void OnLayout(LayoutEventArgs e)
            {
                base.OnLayout(e);
                // The box starts 8 pixels past the clear circle even while the circle is hidden,
                // so the text does not shift when it appears. The rightmost 48 pixels are left for
                // the magnifier.
                int left = ClearRect.Right + 8;
                int right = Width - 48;
                // Width never drops below 60. For example, at Width 500: left = 158 + 8 = 166,
                // right = 452, and the box is 286 wide.
                _box.Width = Math.Max(60, right - left);
                _box.Left = left;
                // The box is centred vertically, and the top is clamped at 0 when the box is
                // taller than the pill.
                _box.Top = Math.Max(0, (Height - _box.Height) / 2);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                _keyboardPressed = KeyboardRect.Contains(e.Location);
                // A press on the clear area counts only while the circle is shown.
                _clearPressed = _clearVisible && ClearRect.Contains(e.Location);
                // Presses anywhere else, the magnifier included, focus the text box, so the whole
                // pill behaves as the input.
                if (!_keyboardPressed && !_clearPressed)
                    _box.Focus();
                Invalidate();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                // An event fires only if the release is still inside the button that was pressed,
                // so dragging off the button cancels it.
                bool keyboard = _keyboardPressed && KeyboardRect.Contains(e.Location);
                bool clear = _clearPressed && ClearRect.Contains(e.Location);
                // The pressed state is reset and a repaint queued before the handlers run, so a
                // handler that changes text or focus works with the unpressed look.
                _keyboardPressed = _clearPressed = false;
                Invalidate();
                if (keyboard && KeyboardClick != null) KeyboardClick(this, EventArgs.Empty);
                if (clear && ClearClick != null) ClearClick(this, EventArgs.Empty);
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                // Leaving the control drops any pending press, so coming back and releasing fires
                // nothing.
                _keyboardPressed = _clearPressed = false;
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                PosTheme.Prepare(g);
                // Clears to the parent's background so the corners outside the rounded path blend
                // with the surrounding panel.
                g.Clear(Parent != null ? Parent.BackColor : PosTheme.Background);

                // The rectangle is inset by 1 pixel at the top-left and 2 at the bottom-right so
                // the 2-pixel outline stays inside the client area. A radius of half the height
                // gives semicircular ends.
                var rect = new RectangleF(1, 1, Width - 3, Height - 3);
                bool focused = _box.Focused;

                using (var pill = PosTheme.RoundRect(rect, rect.Height / 2f))
                {
                    using (var body = new SolidBrush(PosTheme.Surface))
                        g.FillPath(body, pill);

                    var state = g.Save();
                    // Clips to the keyboard segment intersected with the pill, so the
                    // header-coloured block follows the rounded left end. The saved graphics state
                    // restores the full clip afterwards.
                    g.SetClip(new Rectangle(0, 0, KeyboardWidth, Height));
                    g.SetClip(pill, System.Drawing.Drawing2D.CombineMode.Intersect);
                    using (var keyboard = new SolidBrush(_keyboardPressed ? PosTheme.Darken(PosTheme.Header, 0.25f) : PosTheme.Header))
                        g.FillRectangle(keyboard, 0, 0, KeyboardWidth, Height);
                    g.Restore(state);

                    using (var pen = new Pen(focused ? PosTheme.Accent : PosTheme.Header, 2))
                        g.DrawPath(pen, pill);
                }

                // The icon and caption use fixed x offsets inside the 118-pixel segment: the icon
                // spans 20 to 48 and the caption 52 to 112.
                DrawKeyboardIcon(g, new RectangleF(20, Height / 2f - 8, 28, 16));
                using (var font = PosTheme.Font(11, FontStyle.Bold))
                using (var brush = new SolidBrush(PosTheme.HeaderText))
                using (var format = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                    g.DrawString("کیبورد", font, brush, new RectangleF(52, 0, 60, Height), format);

                if (_clearVisible)
                {
                    var circle = ClearRect;
                    using (var brush = new SolidBrush(_clearPressed ? PosTheme.NeutralDark : PosTheme.Neutral))
                        g.FillEllipse(brush, circle);
                    using (var pen = new Pen(PosTheme.AccentDark, 2.2f))
                    {
                        // Two 10-pixel diagonals through the circle centre form the cross.
                        float cx = circle.X + circle.Width / 2f, cy = circle.Y + circle.Height / 2f, half = 5;
                        g.DrawLine(pen, cx - half, cy - half, cx + half, cy + half);
                        g.DrawLine(pen, cx - half, cy + half, cx + half, cy - half);
                    }
                }

                using (var pen = new Pen(focused ? PosTheme.Accent : PosTheme.MutedText, 2.4f))
                {
                    pen.StartCap = pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                    // The lens is centred 33 pixels from the right edge and 2 pixels above the
                    // middle, with the handle running down and to the right.
                    float cx = Width - 33, cy = Height / 2f - 2;
                    g.DrawEllipse(pen, cx - 7, cy - 7, 14, 14);
                    g.DrawLine(pen, cx + 5, cy + 5, cx + 11, cy + 11);
                }
            }

            private static void DrawKeyboardIcon(Graphics g, RectangleF r)
            {
                using (var frame = PosTheme.RoundRect(r, 3))
                using (var pen = new Pen(PosTheme.HeaderText, 1.8f))
                    g.DrawPath(pen, frame);

                using (var brush = new SolidBrush(PosTheme.HeaderText))
                {
                    // Two rows of four small keys at 6-pixel spacing, with a wider space bar drawn
                    // below them.
                    for (int row = 0; row < 2; row++)
                        for (int key = 0; key < 4; key++)
                            g.FillRectangle(brush, r.X + 4 + key * 6, r.Y + 3.5f + row * 4.5f, 3, 2.5f);
                    g.FillRectangle(brush, r.X + 7, r.Y + 11, 14, 2.2f);
                }
            }
        }
    }
}
