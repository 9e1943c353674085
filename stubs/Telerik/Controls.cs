// Part of a working replacement for Telerik's WinForms controls: page view, group box, bars, editors, labels, menus and alerts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// Imitates Telerik's page view, group box, progress and waiting bars, editors, label, menus
    /// and desktop alert by painting on, or wrapping, Windows Forms controls. Many of the
    /// properties are only stored and have no effect on drawing or behaviour.
    /// </summary>
    public enum RadDropDownStyle { DropDown, DropDownList }
    public enum TabPositions { Top, Bottom, Left, Right }
    public enum StripViewItemFitMode { None, Fill, Shrink, FillAndShrink }
    public enum StripViewButtons { None = 0, Scroll = 1, Close = 2, ItemList = 4, All = 7, Auto = 8 }
    public enum StripViewAlignment { Top, Bottom, Left, Right }
    public enum PageViewMode { Strip, Stack, Outlook, ExplorerBar, Backstage }
    public enum RadGroupBoxStyle { Standard, Office }
    public enum GroupBoxHeaderPosition { Top, Bottom, Left, Right }
    public enum ProgressOrientation { Top, Bottom, Left, Right }

    /// <summary>A page of a page view: a panel whose Text is its tab caption.</summary>
    [ToolboxItem(false)]
    public class RadPageViewPage : Panel
    {
        public RadPageViewPage() { Dock = DockStyle.Fill; Visible = false; }
        public RadPageViewPage(string text) : this() { Text = text; }
        [Browsable(true)] public override string Text { get { return base.Text; } set { base.Text = value; var o = Owner; if (o != null) o.Invalidate(); } }
        public RadPageView Owner { get { return Parent as RadPageView; } }
        public SizeF ItemSize { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        public Image Image { get; set; }
        public bool IsContentVisible { get { return Visible; } }
        public RadPageViewItem Item { get { var o = Owner; return o == null ? null : o.ItemOf(this); } }
        public string ToolTipText { get; set; }
    }

    /// <summary>The tab of a page.</summary>
    public class RadPageViewItem : LightVisualElement
    {
        internal RadPageViewItem(RadPageViewPage page) { Page = page; }
        public RadPageViewPage Page { get; private set; }
        public Rectangle Bounds { get; internal set; }
        public override Rectangle ControlBoundingRectangle { get { return Bounds; } }
        public override string Text { get { return Page.Text; } set { Page.Text = value; } }
        public bool IsSelected { get { return Page.Owner != null && Page.Owner.SelectedPage == Page; } }
    }

    public class RadPageViewEventArgs : EventArgs
    {
        public RadPageViewEventArgs(RadPageViewPage page) { Page = page; }
        public RadPageViewPage Page { get; private set; }
    }
    public class RadPageViewCancelEventArgs : CancelEventArgs
    {
        public RadPageViewCancelEventArgs(RadPageViewPage page) { Page = page; }
        public RadPageViewPage Page { get; private set; }
    }

    /// <summary>The pages of a page view, kept as its child controls in order.</summary>
    public class RadPageViewPageCollection : IEnumerable<RadPageViewPage>
    {
        readonly RadPageView owner;
        internal RadPageViewPageCollection(RadPageView owner) { this.owner = owner; }
        internal List<RadPageViewPage> List { get { return owner.Controls.OfType<RadPageViewPage>().ToList(); } }
        public int Count { get { return List.Count; } }
        public RadPageViewPage this[int i] { get { return List[i]; } }
        public RadPageViewPage this[string name] { get { return List.FirstOrDefault(p => p.Name == name); } }
        public void Add(RadPageViewPage page) { owner.Controls.Add(page); }
        public void Insert(int index, RadPageViewPage page) { owner.Controls.Add(page); owner.Controls.SetChildIndex(page, Math.Min(index, owner.Controls.Count - 1)); }
        public void Remove(RadPageViewPage page) { owner.Controls.Remove(page); }
        public void RemoveAt(int i) { Remove(this[i]); }
        public void Clear() { foreach (var p in List) owner.Controls.Remove(p); }
        public bool Contains(RadPageViewPage page) { return page != null && page.Parent == owner; }
        public int IndexOf(RadPageViewPage page) { return List.IndexOf(page); }
        public void ChangeIndex(RadPageViewPage page, int index) { owner.Controls.SetChildIndex(page, index); owner.Invalidate(); }
        public IEnumerator<RadPageViewPage> GetEnumerator() { return List.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Strip settings of a page view.</summary>
    public class RadPageViewStripElement : LightVisualElement
    {
        readonly RadPageView owner;
        internal RadPageViewStripElement(RadPageView owner)
        {
            this.owner = owner; ElementTreeControl = owner;
            ContentArea = new LightVisualElement { ElementTreeControl = owner };
            ItemContainer = new StripViewItemContainer { ElementTreeControl = owner };
        }
        public LightVisualElement ContentArea { get; private set; }
        public StripViewItemContainer ItemContainer { get; private set; }
        /// <summary>
        /// ItemFitMode, StripButtons, ItemSpacing and ShowItemCloseButton are only stored. This
        /// stub lays tabs with a fixed two-pixel gap and draws no scroll, close or item-list
        /// buttons, unlike Telerik's strip.
        /// </summary>
        public StripViewItemFitMode ItemFitMode { get; set; }
        public StripViewButtons StripButtons { get; set; }
        /// <summary>
        /// Left or Right is stored as top here, because only top and bottom strips are drawn;
        /// Telerik lays the strip along the chosen side.
        /// </summary>
        public StripViewAlignment StripAlignment { get { return owner.TabBottom ? StripViewAlignment.Bottom : StripViewAlignment.Top; } set { owner.TabBottom = value == StripViewAlignment.Bottom; } }
        public int ItemSpacing { get; set; }
        public Size ItemSize { get { return new Size(0, owner.StripHeight); } set { if (value.Height > 0) owner.StripHeight = value.Height; } }
        public bool ShowItemCloseButton { get; set; }
    }

    public class StripViewItemContainer : LightVisualElement
    {
        public LightVisualElement ItemLayout { get; } = new LightVisualElement();
    }

    /// <summary>Pages with a strip of tabs; clicking a tab shows its page.</summary>
    public class RadPageView : RadControl
    {
        protected override Size DefaultSize { get { return new Size(400, 300); } }
        readonly RadPageViewPageCollection pages;
        readonly RadPageViewStripElement strip;
        readonly Dictionary<RadPageViewPage, RadPageViewItem> items = new Dictionary<RadPageViewPage, RadPageViewItem>();
        RadPageViewItem hot;
        RadPageViewPage selected;
        internal int StripHeight = 26;
        internal bool TabBottom;

        public RadPageView()
        {
            pages = new RadPageViewPageCollection(this);
            strip = new RadPageViewStripElement(this);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }
        public RadPageViewPageCollection Pages { get { return pages; } }
        public RadPageViewStripElement ViewElement { get { return strip; } }
        public override RadElement GetChildAt(int index) { return index == 0 ? strip : base.GetChildAt(index); }
        /// <summary>
        /// Only stored: this stub paints a tab strip in every mode, while Telerik's RadPageView
        /// switches to stack, Outlook, explorer-bar or backstage layouts.
        /// </summary>
        public PageViewMode ViewMode { get; set; }
        public override Rectangle DisplayRectangle
        {
            get { var r = ClientRectangle; return TabBottom ? new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, r.Height - StripHeight - 2) : new Rectangle(r.X + 1, r.Y + StripHeight, r.Width - 2, r.Height - StripHeight - 1); }
        }

        public RadPageViewPage SelectedPage
        {
            get { return selected; }
            set
            {
                if (value == selected || (value != null && value.Parent != this)) return;
                var c = new RadPageViewCancelEventArgs(value);
                var h = SelectedPageChanging; if (h != null) h(this, c);
                if (c.Cancel) return;
                var old = selected;
                selected = value;
                if (value != null) value.Visible = true;
                if (old != null && old.Parent == this) old.Visible = false;
                Invalidate();
                var h2 = SelectedPageChanged; if (h2 != null) h2(this, EventArgs.Empty);
            }
        }
        public event EventHandler<RadPageViewCancelEventArgs> SelectedPageChanging;
        public event EventHandler SelectedPageChanged;
        public event EventHandler<RadPageViewEventArgs> PageAdded, PageRemoved;

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            var p = e.Control as RadPageViewPage;
            if (p == null) return;
            p.Dock = DockStyle.Fill;
            p.Visible = selected == null;
            if (selected == null) SelectedPage = p;
            Invalidate();
            var h = PageAdded; if (h != null) h(this, new RadPageViewEventArgs(p));
        }
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            var p = e.Control as RadPageViewPage;
            if (p == null) return;
            items.Remove(p);
            if (p == selected) { selected = null; SelectedPage = pages.List.FirstOrDefault(); }
            Invalidate();
            var h = PageRemoved; if (h != null) h(this, new RadPageViewEventArgs(p));
        }

        /// <summary>Tab rectangles, laid from the right when the control is right to left.</summary>
        internal List<KeyValuePair<RadPageViewPage, Rectangle>> Tabs()
        {
            var list = new List<KeyValuePair<RadPageViewPage, Rectangle>>();
            int x = 2;
            int y = TabBottom ? ClientSize.Height - StripHeight : 0;
            bool rtl = RightToLeft == RightToLeft.Yes;
            foreach (var p in pages.List)
            {
                var item = ItemOf(p);
                var font = item.Font ?? Font;
                int w = p.ItemSize.Width > 0 ? (int)p.ItemSize.Width : TextRenderer.MeasureText(p.Text ?? "", font).Width + 20 + item.Padding.Horizontal;
                w = Math.Max(w, item.MinSize.Width);
                var r = new Rectangle(rtl ? ClientSize.Width - x - w : x, y, w, StripHeight);
                item.Bounds = r;
                list.Add(new KeyValuePair<RadPageViewPage, Rectangle>(p, r));
                x += w + 2;
            }
            return list;
        }
        internal RadPageViewItem ItemOf(RadPageViewPage page)
        {
            if (page == null || page.Parent != this) return null;
            RadPageViewItem item;
            if (!items.TryGetValue(page, out item)) items[page] = item = new RadPageViewItem(page) { ElementTreeControl = this, Parent = strip };
            return item;
        }
        protected override RadElement HitTest(Point p) { foreach (var t in Tabs()) if (t.Value.Contains(p)) return ItemOf(t.Key); return strip; }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var now = HitTest(e.Location) as RadPageViewItem;
            if (now == hot) return;
            if (hot != null) hot.RaiseMouseLeave();
            hot = now;
            if (hot != null) hot.RaiseMouseEnter();
            Invalidate();
        }
        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); if (hot != null) { hot.RaiseMouseLeave(); hot = null; Invalidate(); } }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            foreach (var t in Tabs()) if (t.Value.Contains(e.Location)) { SelectedPage = t.Key; break; }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var body = DisplayRectangle; body.Inflate(1, 1);
            var stripRect = new Rectangle(0, TabBottom ? ClientSize.Height - StripHeight : 0, ClientSize.Width, StripHeight);
            if (strip.DrawFill && !strip.BackColor.IsEmpty) using (var b = new SolidBrush(strip.BackColor)) g.FillRectangle(b, stripRect);
            if (strip.ContentArea.DrawFill && !strip.ContentArea.BackColor.IsEmpty) using (var b = new SolidBrush(strip.ContentArea.BackColor)) g.FillRectangle(b, body);
            bool styled = strip.ContentArea.DrawBorder && strip.ContentArea.BorderBoxStyle == BorderBoxStyle.FourBorders;
            if (!styled) g.DrawRectangle(SystemPens.ControlDark, body.X, body.Y, body.Width - 1, body.Height - 1);
            else if (strip.ContentArea.BorderTopWidth > 0) using (var p = new Pen(strip.ContentArea.BorderTopColor.IsEmpty ? SystemColors.ControlDark : strip.ContentArea.BorderTopColor, strip.ContentArea.BorderTopWidth)) g.DrawLine(p, body.Left, body.Top, body.Right, body.Top);
            foreach (var t in Tabs())
            {
                bool sel = t.Key == selected;
                var item = ItemOf(t.Key);
                Color back = item.DrawFill && !item.BackColor.IsEmpty ? item.BackColor : item.IsSet(VisualElement.BackColorProperty) ? Color.Empty : (sel ? SystemColors.Window : SystemColors.Control);
                if (!back.IsEmpty) using (var b = new SolidBrush(back)) g.FillRectangle(b, t.Value);
                if (item.BorderBoxStyle == BorderBoxStyle.FourBorders)
                {
                    if (item.BorderBottomWidth > 0 && !item.BorderBottomColor.IsEmpty)
                        using (var b = new SolidBrush(item.BorderBottomColor)) g.FillRectangle(b, t.Value.X, t.Value.Bottom - (int)item.BorderBottomWidth, t.Value.Width, (int)item.BorderBottomWidth);
                }
                else g.DrawRectangle(SystemPens.ControlDark, t.Value.X, t.Value.Y, t.Value.Width - 1, t.Value.Height - 1);
                var font = item.Font ?? (sel ? new Font(Font, FontStyle.Bold) : Font);
                Color fore = !item.ForeColor.IsEmpty ? item.ForeColor : ForeColor;
                TextRenderer.DrawText(g, t.Key.Text, font, t.Value, t.Key.Enabled ? fore : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
        }
        protected override void OnResize(EventArgs e) { base.OnResize(e); Invalidate(); }
    }

    /// <summary>A group box that draws a header over a frame; children sit inside its padding.</summary>
    public class RadGroupBox : RadControl
    {
        protected override Size DefaultSize { get { return new Size(200, 100); } }
        public RadGroupBox()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ContainerControl, true);
            Padding = new Padding(2, 18, 2, 2);
        }
        public string HeaderText { get { return Text; } set { Text = value; Invalidate(); } }
        /// <summary>
        /// GroupBoxStyle, HeaderPosition, HeaderAlignment, HeaderImage and Footertext are only
        /// stored. The header is painted at the top with no image or footer, unlike Telerik's group
        /// box.
        /// </summary>
        public RadGroupBoxStyle GroupBoxStyle { get; set; }
        public GroupBoxHeaderPosition HeaderPosition { get; set; }
        public ContentAlignment HeaderAlignment { get; set; }
        public Image HeaderImage { get; set; }
        public string Footertext { get; set; }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var size = TextRenderer.MeasureText(Text ?? "", Font);
            int top = size.Height / 2;
            g.DrawRectangle(SystemPens.ControlDark, 0, top, Width - 1, Height - top - 1);
            if (!string.IsNullOrEmpty(Text))
            {
                bool rtl = RightToLeft == RightToLeft.Yes;
                var r = new Rectangle(rtl ? Width - size.Width - 10 : 8, 0, size.Width + 2, size.Height);
                using (var b = new SolidBrush(BackColor)) g.FillRectangle(b, r);
                TextRenderer.DrawText(g, Text, Font, r, ForeColor, TextFormatFlags.SingleLine);
            }
        }
    }

    /// <summary>A progress bar that paints its value between Minimum and Maximum, with optional text.</summary>
    public class RadProgressBar : RadControl
    {
        protected override Size DefaultSize { get { return new Size(130, 24); } }
        int min, max = 100, value1, value2;
        public RadProgressBar() { SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true); }
        public int Minimum { get { return min; } set { min = value; Invalidate(); } }
        public int Maximum { get { return max; } set { max = value; Invalidate(); } }
        public int Value1 { get { return value1; } set { value1 = Math.Max(min, Math.Min(max, value)); Invalidate(); } }
        /// <summary>
        /// Value2 is clamped and stored but never painted here, while Telerik draws it as a second
        /// indicator behind Value1.
        /// </summary>
        public int Value2 { get { return value2; } set { value2 = Math.Max(min, Math.Min(max, value)); Invalidate(); } }
        public int Value { get { return Value1; } set { Value1 = value; } }
        public int Step { get; set; } = 10;
        /// <summary>
        /// ShowProgressIndicators, ProgressOrientation, Dash and Hatch are only stored. This stub
        /// fills horizontally with a solid colour, unlike Telerik, which honours them.
        /// </summary>
        public bool ShowProgressIndicators { get; set; }
        public ProgressOrientation ProgressOrientation { get; set; }
        public bool Dash { get; set; }
        public bool Hatch { get; set; }
        public Color IndicatorColor { get; set; } = Color.FromArgb(0, 120, 215);
        public void PerformStep() { Value1 = value1 + Step; }
        public void Increment(int n) { Value1 = value1 + n; }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var r = ClientRectangle; r.Width--; r.Height--;
            g.FillRectangle(SystemBrushes.Window, r);
            int span = Math.Max(1, max - min);
            int w = (int)((long)(value1 - min) * r.Width / span);
            bool rtl = RightToLeft == RightToLeft.Yes;
            using (var b = new SolidBrush(IndicatorColor)) g.FillRectangle(b, rtl ? r.Right - w : r.X, r.Y, w, r.Height);
            g.DrawRectangle(SystemPens.ControlDark, r);
            if (!string.IsNullOrEmpty(Text)) TextRenderer.DrawText(g, Text, Font, r, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>An endless bar that moves a block while waiting.</summary>
    public class RadWaitingBar : RadControl
    {
        protected override Size DefaultSize { get { return new Size(130, 24); } }
        readonly Timer timer = new Timer { Interval = 40 };
        int offset;
        public RadWaitingBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            timer.Tick += (s, e) => { offset = (offset + 6) % Math.Max(1, Width + 60); Invalidate(); };
        }
        public WaitingBarStyles WaitingStyle { get; set; }
        public bool ShowText { get; set; }
        public bool IsWaiting { get { return timer.Enabled; } }
        /// <summary>
        /// Ignored: the timer ticks every 40 ms and moves six pixels whatever speed is set, unlike
        /// Telerik, where WaitingSpeed sets the animation rate.
        /// </summary>
        public int WaitingSpeed { get; set; }
        public event EventHandler WaitingStarted, WaitingStopped;
        public void StartWaiting() { if (timer.Enabled) return; timer.Start(); var h = WaitingStarted; if (h != null) h(this, EventArgs.Empty); }
        public void StopWaiting() { if (!timer.Enabled) return; timer.Stop(); offset = 0; Invalidate(); var h = WaitingStopped; if (h != null) h(this, EventArgs.Empty); }
        protected override void Dispose(bool disposing) { if (disposing) timer.Dispose(); base.Dispose(disposing); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            if (timer.Enabled)
            {
                // Only these three styles draw a ring of dots. Every other style, including the
                // dot styles, falls back to a sliding block, whereas Telerik draws each style
                // differently.
                if (WaitingStyle == WaitingBarStyles.Throbber || WaitingStyle == WaitingBarStyles.Dash || WaitingStyle == WaitingBarStyles.LineRing)
                {
                    int n = 8, cx = Width / 2, cy = Height / 2, rad = Math.Max(4, Math.Min(Width, Height) / 2 - 4);
                    int head = offset / 6 % n;
                    for (int i = 0; i < n; i++)
                    {
                        double a = 2 * Math.PI * i / n;
                        int alpha = 60 + 195 * ((i - head + n) % n) / n;
                        using (var b = new SolidBrush(Color.FromArgb(alpha, 0, 120, 215)))
                            g.FillEllipse(b, cx + (int)(rad * Math.Cos(a)) - 3, cy + (int)(rad * Math.Sin(a)) - 3, 6, 6);
                    }
                }
                else using (var b = new SolidBrush(Color.FromArgb(0, 120, 215))) g.FillRectangle(b, offset - 60, 2, 60, Height - 4);
            }
            if (ShowText && !string.IsNullOrEmpty(Text)) TextRenderer.DrawText(g, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>A label; hosts a Windows Forms label for text layout.</summary>
    public class RadLabel : RadControl
    {
        readonly Label label = new Label { Dock = DockStyle.Fill, AutoSize = false, BackColor = Color.Transparent };
        public RadLabel()
        {
            Controls.Add(label);
            AutoSize = true;
            label.Click += (s, e) => OnClick(e);
            label.DoubleClick += (s, e) => OnDoubleClick(e);
            label.MouseDown += (s, e) => OnMouseDown(e);
        }
        public override string Text { get { return label.Text; } set { label.Text = value; base.Text = value; if (AutoSize) Size = GetPreferredSize(Size.Empty); } }
        public ContentAlignment TextAlignment { get { return label.TextAlign; } set { label.TextAlign = value; } }
        public Image Image { get { return label.Image; } set { label.Image = value; } }
        public ContentAlignment ImageAlignment { get { return label.ImageAlign; } set { label.ImageAlign = value; } }
        /// <summary>
        /// BorderVisible and TextWrap are only stored and change neither drawing nor size, unlike
        /// Telerik's label.
        /// </summary>
        public bool BorderVisible { get; set; }
        public bool TextWrap { get; set; }
        public override Size GetPreferredSize(Size proposed) { var s = TextRenderer.MeasureText(label.Text ?? "", Font); return new Size(s.Width + Padding.Horizontal + 2, s.Height + Padding.Vertical + 2); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); label.Font = Font; if (AutoSize) Size = GetPreferredSize(Size.Empty); }
    }

    /// <summary>A number box: a NumericUpDown with the editor's property names.</summary>
    public class RadSpinEditor : RadControl
    {
        protected override Size DefaultSize { get { return new Size(100, 20); } }
        readonly NumericUpDown box = new NumericUpDown { Dock = DockStyle.Fill, Maximum = 100, Minimum = 0 };
        public RadSpinEditor()
        {
            Controls.Add(box);

            box.ValueChanged += (s, e) => { var h = ValueChanged; if (h != null) h(this, e); };
            box.KeyDown += (s, e) => OnKeyDown(e);
            box.KeyPress += (s, e) => OnKeyPress(e);
            box.Leave += (s, e) => OnLeave(e);
        }
        public decimal Value { get { return box.Value; } set { box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, value)); } }
        public decimal Minimum { get { return box.Minimum; } set { box.Minimum = value; } }
        public decimal Maximum { get { return box.Maximum; } set { box.Maximum = value; } }
        public decimal Step { get { return box.Increment; } set { box.Increment = value; } }
        public int DecimalPlaces { get { return box.DecimalPlaces; } set { box.DecimalPlaces = value; } }
        public bool ThousandsSeparator { get { return box.ThousandsSeparator; } set { box.ThousandsSeparator = value; } }
        /// <summary>
        /// ShowUpDownButtons and EnableMouseWheel are only stored. The hosted NumericUpDown keeps
        /// its buttons and wheel handling, unlike Telerik, where these turn them off.
        /// </summary>
        public bool ShowUpDownButtons { get; set; } = true;
        public bool InterceptArrowKeys { get { return box.InterceptArrowKeys; } set { box.InterceptArrowKeys = value; } }
        public bool EnableMouseWheel { get; set; } = true;
        public bool ReadOnly { get { return box.ReadOnly; } set { box.ReadOnly = value; } }
        public HorizontalAlignment TextAlignment { get { return box.TextAlign; } set { box.TextAlign = value; } }
        public NumericUpDown TextBoxControl { get { return box; } }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); box.Focus(); }
        public override string Text { get { return box.Text; } set { box.Text = value; } }
        public event EventHandler ValueChanged;
    }

    /// <summary>A masked text box.</summary>
    public class RadMaskedEditBox : RadControl
    {
        protected override Size DefaultSize { get { return new Size(100, 20); } }
        readonly MaskedTextBox box = new MaskedTextBox { Dock = DockStyle.Fill };
        public RadMaskedEditBox()
        {
            Controls.Add(box);

            box.TextChanged += (s, e) => { OnTextChanged(e); var h = ValueChanged; if (h != null) h(this, e); };
            box.KeyDown += (s, e) => OnKeyDown(e);
            box.KeyPress += (s, e) => OnKeyPress(e);
            box.Leave += (s, e) => OnLeave(e);
        }
        public string Mask { get { return box.Mask; } set { box.Mask = value ?? ""; } }
        /// <summary>
        /// Only stored. The mask is always handed to MaskedTextBox, unlike Telerik, where MaskType
        /// selects numeric, date-time, standard or regex masking.
        /// </summary>
        public MaskType MaskType { get; set; }
        public char PromptChar { get { return box.PromptChar; } set { box.PromptChar = value; } }
        public object Value { get { return box.Text; } set { box.Text = Convert.ToString(value); } }
        public override string Text { get { return box.Text; } set { box.Text = value; } }
        public HorizontalAlignment TextAlign { get { return box.TextAlign; } set { box.TextAlign = value; } }
        public bool ReadOnly { get { return box.ReadOnly; } set { box.ReadOnly = value; } }
        public MaskedTextBox MaskedTextBox { get { return box; } }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); box.Focus(); }
        public void SelectAll() { box.SelectAll(); }
        public event EventHandler ValueChanged;
    }

    /// <summary>A date and time picker.</summary>
    public class RadDateTimePicker : RadControl
    {
        protected override Size DefaultSize { get { return new Size(160, 20); } }
        readonly DateTimePicker picker = new DateTimePicker { Dock = DockStyle.Fill };
        public RadDateTimePicker()
        {
            Controls.Add(picker);

            picker.ValueChanged += (s, e) => { var h = ValueChanged; if (h != null) h(this, e); };
        }
        public DateTime Value { get { return picker.Value; } set { picker.Value = value; } }
        public DateTimePickerFormat Format { get { return picker.Format; } set { picker.Format = value; } }
        public string CustomFormat { get { return picker.CustomFormat; } set { picker.CustomFormat = value; } }
        public DateTime MinDate { get { return picker.MinDate; } set { picker.MinDate = value; } }
        public DateTime MaxDate { get { return picker.MaxDate; } set { picker.MaxDate = value; } }
        public bool ShowUpDown { get { return picker.ShowUpDown; } set { picker.ShowUpDown = value; } }
        /// <summary>
        /// Only stored and never passed to the hosted picker, so it does not change formatting.
        /// </summary>
        public System.Globalization.CultureInfo Culture { get; set; }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); picker.Focus(); }
        public override string Text { get { return picker.Text; } set { picker.Text = value; } }
        public event EventHandler ValueChanged;
    }

    /// <summary>A menu item: a ToolStripMenuItem with the item's names.</summary>
    public class RadMenuItem : ToolStripMenuItem
    {
        public RadMenuItem() { }
        public RadMenuItem(string text) : base(text) { }
        public RadMenuItem(string text, object tag) : base(text) { Tag = tag; }
        public ToolStripItemCollection Items { get { return DropDownItems; } }
        public bool IsChecked { get { return Checked; } set { Checked = value; } }
        public ToggleState ToggleState { get { return Checked ? ToggleState.On : ToggleState.Off; } set { Checked = value == ToggleState.On; } }
        public bool CheckOnClick2 { get; set; }
    }
    public class RadMenuSeparatorItem : ToolStripSeparator { }

    /// <summary>A drop-down menu: a ContextMenuStrip.</summary>
    public class RadDropDownMenu : ContextMenuStrip
    {
        public void Show(Control control, int x, int y) { base.Show(control, new Point(x, y)); }
    }

    /// <summary>A small window shown at the screen's lower corner that closes itself after a delay.</summary>
    public class DesktopAlertPopup : Form
    {
        internal readonly Label Caption = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        internal readonly Label Content = new Label { Dock = DockStyle.Fill };
        public DesktopAlertPopup()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow; ShowInTaskbar = false; TopMost = true; StartPosition = FormStartPosition.Manual;
            Size = new Size(320, 120);
            Controls.Add(Content); Controls.Add(Caption);
            Content.MouseDown += (s, e) => OnMouseDown(e);
            Caption.MouseDown += (s, e) => OnMouseDown(e);
        }
        protected override bool ShowWithoutActivation { get { return true; } }
        public RadElementTree ElementTree { get { return new RadElementTree(this, p => null); } }
    }

    public class RadDesktopAlert : Component
    {
        readonly DesktopAlertPopup popup = new DesktopAlertPopup();
        readonly Timer timer = new Timer();
        public RadDesktopAlert() { timer.Tick += (s, e) => { if (!IsPinned) Hide(); }; }
        public RadDesktopAlert(IContainer container) : this() { if (container != null) container.Add(this); }
        public string CaptionText { get; set; }
        public string ContentText { get; set; }
        public Image ContentImage { get; set; }
        public bool AutoClose { get; set; } = true;
        public int AutoCloseDelay { get; set; } = 10;
        /// <summary>
        /// The pin and options flags, ShowCloseButton and ThemeName are only stored. The popup adds
        /// no pin or options button, unlike Telerik's alert.
        /// </summary>
        public bool ShowPinButton { get; set; }
        public bool ShowOptionsButton { get; set; }
        public bool ShowCloseButton { get; set; } = true;
        public bool IsPinned { get; set; }
        public double Opacity { get { return popup.Opacity; } set { popup.Opacity = value; } }
        public RightToLeft RightToLeft { get { return popup.RightToLeft; } set { popup.RightToLeft = value; } }
        public Size FixedSize { get { return popup.Size; } set { popup.Size = value; } }
        public DesktopAlertPopup Popup { get { return popup; } }
        public string ThemeName { get; set; }
        public void Show()
        {
            popup.Caption.Text = CaptionText; popup.Content.Text = ContentText; popup.Content.Image = ContentImage;
            var wa = Screen.PrimaryScreen.WorkingArea;
            popup.Location = new Point(RightToLeft == RightToLeft.Yes ? wa.Left + 8 : wa.Right - popup.Width - 8, wa.Bottom - popup.Height - 8);
            popup.Show();
            if (AutoClose) { timer.Interval = Math.Max(1, AutoCloseDelay) * 1000; timer.Start(); }
        }
        public void Hide() { timer.Stop(); popup.Hide(); }
        protected override void Dispose(bool disposing) { if (disposing) { timer.Dispose(); popup.Dispose(); } base.Dispose(disposing); }
    }
}

namespace Telerik.WinControls.Enumerations
{
    public enum ToggleState { Off, On, Indeterminate }
    public enum WaitingBarStyles { Indeterminate, Throbber, Dash, LineRing, SegmentedRing, DotsRing, DotsLine, DotsSpinner, FadingRing, DotsStripe, DotsRadial }
}

namespace Telerik.WinControls.Primitives { internal static class PrimitivesNamespace { } }
namespace Telerik.WinControls.Themes
{
    /// <summary>A theme; loading it registers its name.</summary>
    public class RadThemeComponentBase : Component
    {
        public virtual string ThemeName { get { return GetType().Name.Replace("Theme", ""); } }
        /// <summary>
        /// Empty here. Telerik's theme components load their styles and register the theme with
        /// ThemeResolutionService.
        /// </summary>
        public void Load() { }
    }
    public class Office2013LightTheme : RadThemeComponentBase { }
}
