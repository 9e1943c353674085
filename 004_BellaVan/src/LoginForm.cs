/*
 * Provides three owner-drawn WinForms controls for login and settings screens: a rounded field
 * frame that hosts one input control, a flat button with four looks, and a titled card. Each
 * control sets user-paint and double-buffer styles and draws itself in OnPaint, and every
 * appearance setter calls Invalidate so the next paint shows the change. LoginField adjusts
 * whatever control is added to it, tracks that child's focus and enabled state through event
 * handlers, and places it again on every layout pass. Rounded outlines and the field shadow come
 * from LoginPaint, so that helper has to stay in step with these controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>Semantic icon shown on the trailing side of a LoginField.</summary>
    public enum LoginFieldIcon
    {
        None,
        User,
        Lock,
        Store,
        Search
    }

    /// <summary>
    /// A modern text-field container. It is a <see cref="Panel"/>, not a wrapper: the
    /// WinForms control you place inside it - a TextBox, a ComboBox - is a real, fully
    /// independent control, with its own Name/Text/SelectedIndex/Validating/KeyDown and
    /// designer bindings.
    ///
    /// The container draws the rounded border (accent-colored on focus, greyed when its
    /// child is disabled) and the icon, and stretches the child across the space between
    /// its padding, centered vertically. A text box's own border is switched off when it
    /// is added, and the child takes the container's background color at that moment.
    /// </summary>
    [ToolboxItem(true)]
    public class LoginField : Panel
    {
        /// <summary>
        /// Selects which glyph DrawIcon paints; None skips icon drawing entirely.
        /// </summary>
        private LoginFieldIcon _icon = LoginFieldIcon.None;
        /// <summary>
        /// Set from the hosted child's Focused value by ChildFocusChanged, not from this panel's
        /// own focus, and read by OnPaint and DrawIcon for the accent treatment.
        /// </summary>
        private bool _focused;
        private Color _accentColor = Color.FromArgb(37, 99, 235);
        private Color _borderColor = Color.FromArgb(120, 133, 153);
        /// <summary>
        /// Remembers the combo size that the current clip Region was built for, so LayoutChild
        /// builds a new Region only when the combo's size has changed.
        /// </summary>
        private Size _clippedComboSize = Size.Empty;

        public LoginField()
        {
            // UserPaint with AllPaintingInWmPaint puts all drawing in OnPaint, and ResizeRedraw
            // repaints the whole frame on resize so the rounded border is not left stretched.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.White;
            // The child is placed at Padding.Left and given Width minus Padding.Horizontal, so
            // with the default 380 px width the child is 380 - (14 + 46) = 320 px wide.
            Padding = new Padding(14, 0, 46, 0);
            Size = new Size(380, 42);
        }

        [Category("Appearance"), DefaultValue(LoginFieldIcon.None)]
        public LoginFieldIcon Icon
        {
            get { return _icon; }
            set { _icon = value; Invalidate(); }
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "37, 99, 235")]
        public Color AccentColor
        {
            get { return _accentColor; }
            set { _accentColor = value; Invalidate(); }
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "120, 133, 153")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        /// <summary>A hosted control - its Enabled state drives the border/text treatment.</summary>
        private bool ChildEnabled
        {
            get
            {
                // Only the first child is consulted: the loop returns on its first pass, and an
                // empty container falls back to the panel's own Enabled.
                foreach (Control c in Controls)
                    return c.Enabled;
                return Enabled;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            Control c = e.Control;
            // The same handler serves focus and enabled changes because either one changes how the
            // border and icon are painted.
            c.GotFocus += ChildFocusChanged;
            c.LostFocus += ChildFocusChanged;
            c.EnabledChanged += ChildFocusChanged;
            TextBoxBase tb = c as TextBoxBase;
            // The container draws the frame, so a text box's own border is removed to avoid a
            // second outline inside the rounded one.
            if (tb != null) tb.BorderStyle = BorderStyle.None;
            ComboBox combo = c as ComboBox;
            if (combo != null)
            {
                combo.FlatStyle = FlatStyle.Flat;
                // Owner drawing with a fixed 22 px item height sends every item and the edit
                // portion through ComboDrawItem.
                combo.DrawMode = DrawMode.OwnerDrawFixed;
                combo.ItemHeight = 22;
                combo.DrawItem += ComboDrawItem;
            }
            // The background is copied once, at add time; this class does not pass later BackColor
            // changes on to the child.
            c.BackColor = BackColor;
            // Lays the new child out at once rather than waiting for the next layout event.
            LayoutChild();
        }

        /// <summary>
        /// Paints a hosted combo's items by hand, with a small inset and the container's
        /// colors, so the text does not sit against the edge of the box.
        /// </summary>
        private void ComboDrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            // The ComboBoxEdit check keeps the closed box's edit portion from taking the selection
            // color, so only items in the open list are highlighted.
            bool selected = (e.State & DrawItemState.Selected) != 0 && (e.State & DrawItemState.ComboBoxEdit) == 0;
            // The background is filled before the index check, so an empty edit portion (index -1)
            // still gets the container or disabled color.
            using (SolidBrush bg = new SolidBrush(selected ? Color.FromArgb(219, 234, 254)
                                                           : (combo.Enabled ? BackColor : Color.FromArgb(240, 240, 240))))
                e.Graphics.FillRectangle(bg, e.Bounds);
            if (e.Index < 0 || e.Index >= combo.Items.Count)
                return; // no item selected: nothing to print here
            Color textColor = combo.Enabled ? Color.FromArgb(17, 24, 39) : Color.FromArgb(120, 126, 136);
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            if (combo.RightToLeft == RightToLeft.Yes)
                flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
            // Inflating by -4 horizontally leaves a 4 px gap on each side; a 200 px wide item
            // draws its text in a 192 px band.
            Rectangle textBounds = Rectangle.Inflate(e.Bounds, -4, 0);
            TextRenderer.DrawText(e.Graphics, combo.GetItemText(combo.Items[e.Index]), combo.Font, textBounds, textColor, flags);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            // Detaches exactly the handlers OnControlAdded attached, so a removed control no
            // longer repaints this container.
            base.OnControlRemoved(e);
            ComboBox combo = e.Control as ComboBox;
            if (combo != null)
                combo.DrawItem -= ComboDrawItem;
            e.Control.GotFocus -= ChildFocusChanged;
            e.Control.LostFocus -= ChildFocusChanged;
            e.Control.EnabledChanged -= ChildFocusChanged;
        }

        private void ChildFocusChanged(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            // On LostFocus the sender reports false, which clears the accent; on EnabledChanged
            // the value just gets refreshed together with a repaint.
            _focused = c.Focused;
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Running after the base layout keeps the child placed by this panel's rule on every
            // resize or padding change, whatever layout the base pass applied.
            LayoutChild();
        }

        /// <summary>Stretches the child across the width inside the padding and centers it vertically.</summary>
        private void LayoutChild()
        {
            foreach (Control c in Controls)
            {
                // Width is held at no less than 20 px, so a very narrow container does not give
                // the child a zero or negative width.
                int w = Math.Max(20, Width - Padding.Horizontal);
                if (c.Width != w)
                    c.Width = w;
                // Centers the child vertically: a 42 px field with a 20 px child puts its top at
                // (42 - 20) / 2 = 11; a child taller than the field is pinned to 0.
                int top = Math.Max(0, (Height - c.Height) / 2);
                // Size and location are written only when they differ, so LayoutChild does not set
                // properties, and possibly trigger more layout, when nothing has moved.
                if (c.Left != Padding.Left || c.Top != top)
                    c.Location = new Point(Padding.Left, top);
                ComboBox combo = c as ComboBox;
                // The size above 2 px check keeps the clip rectangle's width and height positive.
                if (combo != null && combo.Width > 2 && combo.Height > 2 && combo.Size != _clippedComboSize)
                {
                    _clippedComboSize = combo.Size;
                    Region old = combo.Region;
                    // Clips one pixel off every edge of the combo, so a 320x24 combo shows only
                    // its inner 318x22 area inside the rounded frame.
                    combo.Region = new Region(new Rectangle(1, 1, combo.Width - 2, combo.Height - 2));
                    // The replaced Region is disposed only after the new one is assigned, so the
                    // combo is never left without a clip region.
                    if (old != null)
                        old.Dispose();
                }
                // Only the first child is placed; any later children are left where they are.
                break;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            foreach (Control c in Controls)
            {
                // Clicking the frame, padding or icon area moves focus into the first child,
                // unless that child is disabled, in which case nothing is focused.
                if (!c.Enabled)
                    break;
                c.Focus();
                break;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Clearing with the parent's color makes the corners outside the rounded box blend
            // with the surface behind; with no parent, white is used.
            Color backColor = (Parent != null) ? Parent.BackColor : Color.White;
            g.Clear(backColor);

            bool enabled = ChildEnabled;
            // With the default 380x42 size the box is (1, 1, 377, 38), which leaves room below the
            // outline.
            RectangleF box = new RectangleF(1f, 1f, Width - 3f, Height - 4f);
            // Focus styling applies only while the child is enabled; a disabled field gets neither
            // the halo nor the shadow.
            if (_focused && enabled)
            {
                // The halo is the box grown 2 px on every side, drawn as a 3 px translucent accent
                // stroke with a slightly larger corner radius than the box.
                RectangleF glow = box;
                glow.Inflate(2f, 2f);
                using (GraphicsPath gp = LoginPaint.RoundedRect(glow, 12f))
                using (Pen g2 = new Pen(Color.FromArgb(55, _accentColor), 3f))
                    g.DrawPath(g2, gp);
            }
            else if (enabled)
            {
                LoginPaint.DrawFieldShadow(g, box, 10f);
            }
            using (GraphicsPath path = LoginPaint.RoundedRect(box, 10f))
            {
                // A disabled child gets a fixed grey fill in place of BackColor.
                using (SolidBrush fill = new SolidBrush(enabled ? BackColor : Color.FromArgb(240, 240, 240)))
                    g.FillPath(fill, path);
                // Focused and enabled: accent pen 1.6 px wide; otherwise BorderColor at 1.25 px.
                using (Pen pen = new Pen((_focused && enabled) ? _accentColor : _borderColor, (_focused && enabled) ? 1.6f : 1.25f))
                    g.DrawPath(pen, path);
            }
            DrawIcon(g, enabled);
        }

        private void DrawIcon(Graphics g, bool enabled)
        {
            if (_icon == LoginFieldIcon.None)
                return;
            // The icon center sits 26 px in from the left edge, or 26 px in from the right edge
            // when RightToLeft is Yes; it is always centered vertically.
            float cx = (RightToLeft == RightToLeft.Yes) ? (Width - 26f) : 26f;
            float cy = Height / 2f;
            // Disabled wins over focus, so a focused but disabled field draws the icon grey.
            Color c = !enabled ? Color.FromArgb(170, 175, 185)
                                : (_focused ? _accentColor : Color.FromArgb(107, 114, 128));
            using (Pen pen = new Pen(c, 1.7f))
            using (SolidBrush sb = new SolidBrush(c))
            {
                pen.StartCap = pen.EndCap = LineCap.Round;
                pen.LineJoin = LineJoin.Round;
                // Each glyph is drawn in a box about 18 px square around (cx, cy), using the
                // rounded pen for strokes and the brush for solid dots.
                switch (_icon)
                {
                    case LoginFieldIcon.User:
                        g.DrawEllipse(pen, cx - 4.5f, cy - 9f, 9f, 9f);
                        g.DrawArc(pen, cx - 8f, cy + 1.5f, 16f, 14f, 180f, 180f);
                        break;
                    case LoginFieldIcon.Lock:
                        g.DrawArc(pen, cx - 4.5f, cy - 9.5f, 9f, 9f, 180f, 180f);
                        g.DrawLine(pen, cx - 4.5f, cy - 5f, cx - 4.5f, cy - 1f);
                        g.DrawLine(pen, cx + 4.5f, cy - 5f, cx + 4.5f, cy - 1f);
                        using (GraphicsPath body = LoginPaint.RoundedRect(new RectangleF(cx - 7.5f, cy - 1f, 15f, 11f), 3f))
                            g.DrawPath(pen, body);
                        g.FillEllipse(sb, cx - 1.6f, cy + 2.6f, 3.2f, 3.2f);
                        break;
                    case LoginFieldIcon.Store:
                        g.DrawPolygon(pen, new[] {
                            new PointF(cx - 9f, cy - 3f), new PointF(cx - 6.5f, cy - 9f),
                            new PointF(cx + 6.5f, cy - 9f), new PointF(cx + 9f, cy - 3f) });
                        g.DrawLine(pen, cx - 7f, cy - 3f, cx - 7f, cy + 9f);
                        g.DrawLine(pen, cx + 7f, cy - 3f, cx + 7f, cy + 9f);
                        g.DrawLine(pen, cx - 7f, cy + 9f, cx + 7f, cy + 9f);
                        g.DrawRectangle(pen, cx - 2.5f, cy + 1.5f, 5f, 7.5f);
                        break;
                    case LoginFieldIcon.Search:
                        g.DrawEllipse(pen, cx - 7f, cy - 7f, 11f, 11f);
                        g.DrawLine(pen, cx + 2.5f, cy + 2.5f, cx + 7f, cy + 7f);
                        break;
                }
            }
        }
    }

    /// <summary>Semantic visual style for a ModernButton.</summary>
    public enum ModernButtonStyle
    {
        /// <summary>Filled accent background, white text - the main CTA.</summary>
        Primary,
        /// <summary>White background with a neutral border and dark text.</summary>
        Secondary,
        /// <summary>No fill until interaction; the accent colored as text - a tertiary text action.</summary>
        Link,
        /// <summary>For dark surfaces: an icon/text button that appears on hover.</summary>
        Ghost
    }

    /// <summary>
    /// A flat, modern button. A <see cref="Button"/>, not a wrapper: Click/Name/Text/Visible are the
    /// plain WinForms ones, so it works unchanged anywhere a Button is used. Drawn by hand with
    /// rounded corners and hover/pressed shades; keyboard Enter/Esc behavior (AcceptButton /
    /// CancelButton) keeps working as for any Button.
    /// </summary>
    [ToolboxItem(true)]
    public class ModernButton : Button
    {
        private ModernButtonStyle _buttonStyle = ModernButtonStyle.Primary;
        private Color _accentColor = Color.FromArgb(37, 99, 235);
        private int _cornerRadius = 10;
        /// <summary>
        /// _pressed is set only by a left-button press and cleared on mouse up or leave; _hover
        /// follows mouse enter and leave.
        /// </summary>
        private bool _hover, _pressed;

        public ModernButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Turning Opaque off lets the base paint the background, so the rounded corners can
            // show the parent through.
            SetStyle(ControlStyles.Opaque, false);
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Cursor = Cursors.Hand;
            // Keeps the visual-styles theme from replacing BackColor with the system button color.
            UseVisualStyleBackColor = false;
        }

        [Category("Appearance"), DefaultValue(ModernButtonStyle.Primary)]
        public ModernButtonStyle ButtonStyle
        {
            get { return _buttonStyle; }
            set { _buttonStyle = value; Invalidate(); }
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "37, 99, 235")]
        public Color AccentColor
        {
            get { return _accentColor; }
            set { _accentColor = value; Invalidate(); }
        }

        [Category("Appearance"), DefaultValue(10)]
        public int CornerRadius
        {
            get { return _cornerRadius; }
            set { _cornerRadius = value; Invalidate(); }
        }

        protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

        /// <summary>
        /// Clears the pressed state as well, so dragging out while holding the button removes the
        /// pressed shade at once.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) { _hover = false; _pressed = false; Invalidate(); base.OnMouseLeave(e); }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left) { _pressed = true; Invalidate(); }
            base.OnMouseDown(mevent);
        }

        /// <summary>
        /// Mouse up clears the pressed state for any button, not only the left one.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent) { _pressed = false; Invalidate(); base.OnMouseUp(mevent); }

        protected override void OnGotFocus(EventArgs e) { Invalidate(); base.OnGotFocus(e); }

        protected override void OnLostFocus(EventArgs e) { Invalidate(); base.OnLostFocus(e); }

        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }

        /// <summary>
        /// Multiplies each RGB channel by factor and truncates, keeping alpha; for example (37, 99,
        /// 235) at 0.78 becomes (28, 77, 183). Results are clamped to 0..255, so factors above 1
        /// cannot overflow a channel.
        /// </summary>
        private static Color Shade(Color c, float factor)
        {
            return Color.FromArgb(c.A,
                Math.Max(0, Math.Min(255, (int)(c.R * factor))),
                Math.Max(0, Math.Min(255, (int)(c.G * factor))),
                Math.Max(0, Math.Min(255, (int)(c.B * factor))));
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The corners outside the rounded shape show the parent's background.
            ButtonRenderer.DrawParentBackground(g, ClientRectangle, this);

            Color back = Color.Transparent;
            Color edge = Color.Transparent;
            Color ink = ForeColor;
            switch (_buttonStyle)
            {
                case ModernButtonStyle.Primary:
                    // Pressed is checked before hover, so holding the button down shows the darker
                    // 0.78 shade even while the pointer is over it; hover alone uses 0.90.
                    back = _pressed ? Shade(_accentColor, 0.78f) : (_hover ? Shade(_accentColor, 0.90f) : _accentColor);
                    ink = Color.White;
                    break;
                case ModernButtonStyle.Secondary:
                    back = _pressed ? Color.FromArgb(229, 231, 235) : (_hover ? Color.FromArgb(243, 244, 246) : Color.White);
                    edge = Color.FromArgb(209, 213, 219);
                    ink = Color.FromArgb(55, 65, 81);
                    break;
                case ModernButtonStyle.Link:
                    back = _pressed ? Color.FromArgb(219, 234, 254) : (_hover ? Color.FromArgb(239, 246, 255) : Color.Transparent);
                    ink = _accentColor;
                    break;
                case ModernButtonStyle.Ghost:
                    // Ghost uses translucent white over whatever is behind it, which is why it
                    // suits dark backgrounds; at rest it draws no fill at all.
                    back = _pressed ? Color.FromArgb(70, 255, 255, 255) : (_hover ? Color.FromArgb(40, 255, 255, 255) : Color.Transparent);
                    ink = (_hover || _pressed) ? Color.White : Color.FromArgb(196, 214, 250);
                    break;
            }
            // The disabled look replaces the fill and text color after the style switch, so Link
            // and Ghost lose any hover fill and Secondary keeps only its edge color.
            if (!Enabled)
            {
                back = (_buttonStyle == ModernButtonStyle.Primary) ? Color.FromArgb(229, 231, 235)
                     : (_buttonStyle == ModernButtonStyle.Secondary) ? Color.FromArgb(249, 250, 251)
                     : Color.Transparent;
                ink = Color.FromArgb(156, 163, 175);
            }

            // Insetting by 1 px keeps the antialiased outline inside the client area.
            RectangleF box = new RectangleF(1f, 1f, Width - 3f, Height - 3f);
            using (GraphicsPath path = LoginPaint.RoundedRect(box, _cornerRadius))
            {
                // A Transparent fill or edge is skipped rather than drawn, leaving the parent
                // background from DrawParentBackground visible.
                if (back != Color.Transparent)
                {
                    using (SolidBrush fill = new SolidBrush(back))
                        g.FillPath(fill, path);
                }
                if (edge != Color.Transparent)
                {
                    using (Pen pen = new Pen(edge))
                        g.DrawPath(pen, path);
                }
            }

            // A subtle rounded focus ring instead of the system focus rectangle.
            if (Focused && ShowFocusCues && Enabled)
            {
                RectangleF ring = box;
                ring.Inflate(-3f, -3f);
                // The ring is the box shrunk 3 px on each side with a radius 3 smaller, but no
                // less than 2; a radius of 10 gives 7.
                using (GraphicsPath ringPath = LoginPaint.RoundedRect(ring, Math.Max(2, _cornerRadius - 3)))
                using (Pen ringPen = new Pen(Color.FromArgb(_buttonStyle == ModernButtonStyle.Primary ? 150 : 110,
                                                             _buttonStyle == ModernButtonStyle.Primary || _buttonStyle == ModernButtonStyle.Ghost
                                                                 ? Color.White : _accentColor), 1.2f))
                    g.DrawPath(ringPen, ringPath);
            }

            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter |
                TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            if (RightToLeft == RightToLeft.Yes)
                flags |= TextFormatFlags.RightToLeft;
            // Text is centered over the whole client rectangle, not the inset box, and drawn last
            // so it sits above the fill and focus ring.
            TextRenderer.DrawText(g, Text, Font, ClientRectangle, ink, flags);
        }
    }

    /// <summary>
    /// A card that groups related settings under one titled header - a hairline border, a
    /// small accent rule and a bold title - over a <see cref="Panel"/> so its children
    /// still work exactly as placed anywhere else.
    /// </summary>
    [ToolboxItem(true)]
    public class SettingsCard : Panel
    {
        /// <summary>
        /// Height in pixels of the title band; the title text and the line under it are placed from
        /// this value.
        /// </summary>
        public const int HeaderHeight = 40;
        private string _title = "";
        private Color _borderColor = Color.FromArgb(221, 225, 230);
        private Color _accentColor = Color.FromArgb(37, 99, 235);
        private Color _titleColor = Color.FromArgb(31, 41, 55);
        /// <summary>
        /// Rectangle.Empty means no highlight; the rectangle is in this card's client coordinates.
        /// </summary>
        private Rectangle _highlightBounds = Rectangle.Empty;

        public SettingsCard()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.White;
        }

        [Category("Appearance"), DefaultValue("")]
        public string Title
        {
            get { return _title; }
            // Null is stored as an empty string, so OnPaint can read _title.Length without a null
            // check.
            set { _title = value ?? ""; Invalidate(); }
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "221, 225, 230")]
        public Color BorderColor { get { return _borderColor; } set { _borderColor = value; Invalidate(); } }

        [Category("Appearance"), DefaultValue(typeof(Color), "37, 99, 235")]
        public Color AccentColor { get { return _accentColor; } set { _accentColor = value; Invalidate(); } }

        [Category("Appearance"), DefaultValue(typeof(Color), "31, 41, 55")]
        public Color TitleColor { get { return _titleColor; } set { _titleColor = value; Invalidate(); } }

        /// <summary>
        /// Paints a soft highlight behind one area inside this card, e.g. a setting picked
        /// from a search. Empty means no highlight.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle HighlightBounds { get { return _highlightBounds; } set { _highlightBounds = value; Invalidate(true); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // The highlight is painted before the border and title so those draw over it.
            if (!_highlightBounds.IsEmpty)
            {
                using (SolidBrush fill = new SolidBrush(Color.FromArgb(254, 243, 199)))
                    g.FillRectangle(fill, _highlightBounds);
                using (Pen outline = new Pen(Color.FromArgb(245, 158, 11)))
                    g.DrawRectangle(outline, _highlightBounds.X, _highlightBounds.Y,
                        _highlightBounds.Width - 1, _highlightBounds.Height - 1);
            }
            using (Pen borderPen = new Pen(_borderColor))
                g.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
            // With no title the card draws only its border (and any highlight), with no rule or
            // header line.
            if (_title.Length == 0)
                return;
            bool rtl = RightToLeft == RightToLeft.Yes;
            // A short accent rule marks the start of the title - at the leading edge.
            Rectangle rule = new Rectangle(rtl ? Width - 20 : 16, 11, 4, 18);
            using (SolidBrush ruleBrush = new SolidBrush(Enabled ? _accentColor : SystemColors.GrayText))
                g.FillRectangle(ruleBrush, rule);
            // Both bounds are Width - 46 wide: left-to-right text runs from 30 to Width - 16,
            // right-to-left text from 16 to Width - 30, leaving the rule side clear.
            Rectangle textBounds = rtl
                ? new Rectangle(16, 0, Width - 46, HeaderHeight - 4)
                : new Rectangle(30, 0, Width - 46, HeaderHeight - 4);
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
            flags |= rtl ? TextFormatFlags.Right | TextFormatFlags.RightToLeft : 0;
            // A bold copy of the current Font is made for each paint and disposed right after
            // drawing.
            using (Font bold = new Font(Font, FontStyle.Bold))
                TextRenderer.DrawText(g, _title, bold, textBounds,
                    Enabled ? _titleColor : SystemColors.GrayText, flags);
            using (Pen headerRule = new Pen(Color.FromArgb(238, 240, 243)))
                g.DrawLine(headerRule, 16, HeaderHeight - 2, Width - 17, HeaderHeight - 2);
        }
    }
}
