using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Field styling: every text box, combo and numeric box gets a framed, rounded
    /// appearance with a blue focus ring. A rounded frame is painted once per parent
    /// and follows the control as it moves or resizes.
    /// </summary>
    internal static class FieldStyler
    {
        private static readonly Color BorderColor = LoginPaint.FieldBorder;
        private static readonly Color AccentColor = Color.FromArgb(0x25, 0x63, 0xEB);            // focus blue
        private static readonly Color DisabledFill = Color.FromArgb(243, 244, 246);
        private static readonly Color TextColor = Color.FromArgb(17, 24, 39);

        private const int PadX = 6;

        /// <summary>
        /// Keyed weakly by the parent, so a stored list never keeps a closed form's panel alive.
        /// Each list's first entry also subscribes ParentPaint once for that parent.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, List<FieldFrame>> FramesByParent = new ConditionalWeakTable<Control, List<FieldFrame>>();
        /// <summary>
        /// One frame per field. Register adds to both tables, and ConditionalWeakTable.Add throws
        /// on an existing key, so every caller checks TryGetValue first.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, FieldFrame> FrameByChild = new ConditionalWeakTable<Control, FieldFrame>();

        private sealed class FieldFrame
        {
            public Control Child;
            public Padding Pad;
            public bool Focused;
            public Rectangle Last;
            public Rectangle Rect
            {
                get
                {
                    // The frame is the child's bounds grown by Pad. For example, a child at
                    // (16,4,100,20) with Pad (6,4,6,4) gives a frame of (10,0,112,28).
                    var r = Child.Bounds;
                    return new Rectangle(r.X - Pad.Left, r.Y - Pad.Top, r.Width + Pad.Horizontal, r.Height + Pad.Vertical);
                }
            }
        }

        /// <summary>Is this field currently decorated with a frame?</summary>
        public static bool IsDecorated(Control c)
        {
            return FrameByChild.TryGetValue(c, out _);
        }

        /// <summary>The frame rectangle of a decorated field; the field itself when not decorated.</summary>
        public static Rectangle FrameOf(Control c)
        {
            FieldFrame f;
            return FrameByChild.TryGetValue(c, out f) ? f.Rect : c.Bounds;
        }

        /// <summary>
        /// Re-fits a decorated field's frame to a new height: the frame becomes frameHeight tall
        /// and the control is centred inside it. No-op for undecorated fields.
        /// </summary>
        public static void FitFrameHeight(Control c, int frameHeight)
        {
            FieldFrame f;
            if (!FrameByChild.TryGetValue(c, out f))
            {
                return;
            }
            // Only the padding changes here; the control is not moved and nothing is invalidated.
            // For example, frameHeight 30 and a 21px control give extra 9, split into top 4 and
            // bottom 5.
            var extra = Math.Max(0, frameHeight - c.Height);
            var top = extra / 2;
            // Pad.Left/Right keep the field indented from its frame - don't reset them.
            f.Pad = new Padding(f.Pad.Left, top, f.Pad.Right, Math.Max(0, extra - top));
        }

        /// <summary>Places a field so that its frame covers the given rectangle.</summary>
        public static void SetFrame(Control c, Rectangle frame)
        {
            FieldFrame f;
            if (!FrameByChild.TryGetValue(c, out f))
            {
                c.Bounds = frame;
                return;
            }
            // The 10px and 8px minimums win over the frame, so a frame smaller than the padding
            // plus those minimums is overflowed by the control.
            c.SetBounds(frame.X + f.Pad.Left, frame.Y + f.Pad.Top,
                Math.Max(10, frame.Width - f.Pad.Horizontal),
                Math.Max(8, frame.Height - f.Pad.Vertical));
        }

        /// <summary>Moves a field to a new parent/frame, keeping a decorated field's frame and padding in sync.</summary>
        public static void Move(Control c, Control newParent, Rectangle frame)
        {
            FieldFrame f;
            if (!FrameByChild.TryGetValue(c, out f))
            {
                c.Dock = DockStyle.None;        // Dock would fight SetBounds
                c.Parent = newParent;           // parent first: SetBounds clamps to the parent
                c.Bounds = frame;
                // An editable field that was not decorated yet gets decorated here, so its frame
                // matches the requested rectangle.
                if (c is TextBoxBase || c is ComboBox || c is NumericUpDown)
                {
                    DecorateFramed(c, frame, frame.Height);
                }
                return;
            }
            var oldParent = c.Parent;
            // When the parent changes, the frame moves to the new parent's list, and the old
            // parent is repainted so the stale frame is erased.
            if (!ReferenceEquals(oldParent, newParent))
            {
                List<FieldFrame> list;
                if (oldParent != null && FramesByParent.TryGetValue(oldParent, out list))
                {
                    list.Remove(f);
                    oldParent.Invalidate();
                }
                c.Parent = newParent;
                if (!FramesByParent.TryGetValue(newParent, out list))
                {
                    list = new List<FieldFrame>();
                    FramesByParent.Add(newParent, list);
                    newParent.Paint += ParentPaint;
                }
                list.Add(f);
            }
            SetFrame(c, frame);
            // Repaints the union of the previous and the new frame rectangle.
            Refresh(f);
        }

        /// <summary>Styles every editable field in the tree (once).</summary>
        public static void Apply(Control root)
        {
            Walk(root);
        }

        private static void Walk(Control parent)
        {
            // Iterate over a snapshot, so changes to Controls while decorating cannot break the
            // enumeration.
            var children = new Control[parent.Controls.Count];
            parent.Controls.CopyTo(children, 0);
            foreach (Control c in children)
            {
                // login fields carry their own framing; RichTextBox and grids keep their own look.
                // NumericUpDown is decorated, not recursed: its children are the internal spinner.
                if (c is LoginField || c is RichTextBox || c is DataGridView)
                {
                    continue;
                }
                if (c is TextBoxBase || c is ComboBox || c is NumericUpDown)
                {
                    Decorate(c);
                }
                else if (!(c is UpDownBase))
                {
                    // Telerik controls are matched by type name, so no type from that library is
                    // referenced here. They are skipped entirely, except page views and their
                    // pages, which are walked as containers.
                    var name = c.GetType().FullName;
                    if (!name.StartsWith("Telerik.", StringComparison.Ordinal) ||
                        name.EndsWith("RadPageView", StringComparison.Ordinal) ||
                        name.EndsWith("RadPageViewPage", StringComparison.Ordinal))
                    {
                        Walk(c);
                    }
                }
            }
        }

        /// <summary>
        /// Decorates a single field in place: the control's own width/height are kept, a frame
        /// and focus/enabled repaint are added, and the control is centred inside its frame.
        /// Idempotent; controls that can't be decorated are left untouched.
        /// </summary>
        public static void Decorate(Control c)
        {
            Decorate(c, 0);
        }

        /// <summary>
        /// Decorates a field and forces its frame height to the cell height (cellHeight > 0),
        /// with the text sized by the field's width.
        /// </summary>
        public static void Decorate(Control c, int cellHeight)
        {
            // A parent is required because the frame is painted by the parent. An already
            // registered field is left alone, which keeps Decorate idempotent.
            if (c.Parent == null || FrameByChild.TryGetValue(c, out _))
            {
                return;
            }
            // Only undocked or Fill-docked fields are handled; edge-docked fields are left as they
            // are.
            if (c.Dock != DockStyle.None && c.Dock != DockStyle.Fill)
            {
                return;
            }
            var combo = c as ComboBox;
            if (combo != null && combo.DrawMode != DrawMode.Normal)
            {
                return;      // owner-drawn user drawing - never take it over
            }
            var parent = c.Parent;
            var original = c.Bounds;
            if (cellHeight > 0)
            {
                // The cell height replaces the control's own height for every padding calculation
                // below.
                original.Height = cellHeight;
                ApplyTextLook(c, original.Width);
            }
            var pad = Padding.Empty;
            NeutralizeFocusColors(c);
            if (combo != null && cellHeight > 0)
            {
                PrepareCombo(combo, Math.Max(14, combo.Font.Height + 2));
                var cx = original.Width >= 90 ? 10 : PadX;
                // This centres the combo vertically. For example, cellHeight 32 and a 24px combo
                // give cy 4.
                var cy = Math.Max(0, (cellHeight - combo.Height) / 2);
                pad = new Padding(cx, cy, cx, cy);
                if (c.Dock == DockStyle.Fill)
                {
                    c.Dock = DockStyle.None;
                    c.Anchor = AnchorStyles.Left | AnchorStyles.Right;   // keep the full row width
                }
                // In this branch the padding always goes into the Margin, whatever the parent
                // type.
                var m = c.Margin;
                c.Margin = new Padding(m.Left + pad.Left, m.Top + pad.Top, m.Right + pad.Right, m.Bottom + pad.Bottom);
                c.Width = Math.Max(10, original.Width - pad.Horizontal);
            }
            else if (combo != null)
            {
                // PrepareCombo raises the item height to at least 12.
                PrepareCombo(combo, original.Height - 6);
                if (c.Dock == DockStyle.None && combo.Height != original.Height)
                {
                    // Puts back the original height if preparing the combo changed it. Docked
                    // combos are skipped.
                    combo.Height = original.Height;
                }
            }
            else
            {
                var box = c as TextBoxBase;
                var numeric = c as NumericUpDown;
                var multiLine = box != null && box.Multiline;
                if (box != null)
                {
                    box.BorderStyle = BorderStyle.None;
                }
                else
                {
                    numeric.BorderStyle = BorderStyle.None;
                }
                // With the border removed, a single-line field takes its PreferredHeight. A
                // multi-line field keeps its height minus 8, with a minimum of 8.
                var th = multiLine ? Math.Max(8, original.Height - 8) : (box != null ? box.PreferredHeight : numeric.PreferredHeight);
                // The side inset is 10px for wide fields with a cell height, 6px from 40px wide,
                // and 3px below that.
                var px = cellHeight > 0 && original.Width >= 90 ? 10 : (original.Width >= 40 ? PadX : 3);
                // For example, a 30px slot and a 17px text height give py 6, from integer division
                // of 13. Multi-line fields keep at least 4.
                var py = Math.Max(multiLine ? 4 : 0, (original.Height - th) / 2);
                pad = new Padding(px, py, px, py);
                var laying = parent is TableLayoutPanel || parent is FlowLayoutPanel;
                if (c.Dock == DockStyle.Fill)
                {
                    c.Dock = DockStyle.None;
                    // Inside a layout panel, a single-line field anchored only Left|Right keeps
                    // its own height and is centred vertically in the cell.
                    c.Anchor = laying && !multiLine ? AnchorStyles.Left | AnchorStyles.Right : AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                }
                if (laying)
                {
                    // In a layout panel the Margin is the cell slot - shrink that instead of
                    // moving the Bounds, or the Left padding is cancelled by the next layout pass.
                    var m = c.Margin;
                    c.Margin = new Padding(m.Left + pad.Left, m.Top + pad.Top, m.Right + pad.Right, m.Bottom + pad.Bottom);
                    c.Size = new Size(Math.Max(10, original.Width - pad.Horizontal), multiLine ? Math.Max(8, original.Height - pad.Vertical) : th);
                }
                else
                {
                    c.Bounds = new Rectangle(
                        original.X + pad.Left,
                        original.Y + pad.Top,
                        Math.Max(10, original.Width - pad.Horizontal),
                        multiLine ? Math.Max(8, original.Height - pad.Vertical) : th);
                }
            }
            Register(c, pad);
        }

        /// <summary>The modern frame for an EXISTING control on a panel, around its
        /// given bounds - the control is sized/centred inside.</summary>
        public static void DecorateFramed(Control c, Rectangle frame, int frameHeight)
        {
            FieldFrame ignored;
            if (c.Parent == null || FrameByChild.TryGetValue(c, out ignored))
            {
                return;
            }
            NeutralizeFocusColors(c);
            ApplyTextLook(c, frame.Width);
            var combo = c as ComboBox;
            var box = c as TextBoxBase;
            var numeric = c as NumericUpDown;
            var px = frame.Width >= 90 ? 10 : (frame.Width >= 40 ? PadX : 3);
            Rectangle r;
            Padding pad;
            if (combo != null)
            {
                PrepareCombo(combo, Math.Max(14, combo.Font.Height + 2));
                // The handle snaps the combo's height, so the snapped value is read after
                // PrepareCombo rather than assumed.
                var h = combo.Height;      // snapped by the handle
                r = new Rectangle(frame.X + px, frame.Y + Math.Max(0, (frame.Height - h) / 2), Math.Max(10, frame.Width - px * 2), h);
            }
            else
            {
                var multiLine = box != null && box.Multiline;
                if (box != null)
                {
                    box.BorderStyle = BorderStyle.None;
                }
                else
                {
                    numeric.BorderStyle = BorderStyle.None;
                }
                if (multiLine)
                {
                    // Multi-line fields are inset 8px top and bottom instead of being centred.
                    r = new Rectangle(frame.X + px, frame.Y + 8, Math.Max(10, frame.Width - px * 2), Math.Max(8, frame.Height - 16));
                }
                else
                {
                    var th = box != null ? box.PreferredHeight : numeric.PreferredHeight;
                    r = new Rectangle(frame.X + px, frame.Y + Math.Max(0, (frame.Height - th) / 2), Math.Max(10, frame.Width - px * 2), th);
                }
            }
            c.SetBounds(r.X, r.Y, r.Width, r.Height);
            // The padding is taken from the bounds the control actually accepted, since a field
            // can refuse a size. For example, frame (0,0,200,36) and accepted bounds (10,9,180,17)
            // give Pad (10,9,10,10).
            var actual = c.Bounds;
            pad = new Padding(actual.X - frame.X, actual.Y - frame.Y, frame.Right - actual.Right, frame.Bottom - actual.Bottom);
            Register(c, pad);
        }

        private static void PrepareCombo(ComboBox combo, int itemHeight)
        {
            combo.FlatStyle = FlatStyle.Flat;
            combo.ItemHeight = Math.Max(12, itemHeight);
            // With OwnerDrawFixed, ComboDrawItem paints every item. A combo prepared here is
            // therefore no longer in Normal mode.
            combo.DrawMode = DrawMode.OwnerDrawFixed;
            combo.DrawItem += ComboDrawItem;
            combo.SizeChanged += ClipCombo;
        }

        private static void Register(Control c, Padding pad)
        {
            var parent = c.Parent;
            var combo = c as ComboBox;
            if (combo != null)
            {
                // The combo is clipped before the frame is registered. From then on, SizeChanged
                // keeps the region matching the combo's size.
                ClipCombo(combo, EventArgs.Empty);          // round immediately
                if (combo.DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    SearchPopup.Attach(combo);              // searchable popup on closed boxes
                }
            }
            var frame = new FieldFrame { Child = c, Pad = pad };
            // Last starts at the current rectangle, so the first Refresh invalidates just this
            // frame.
            frame.Last = frame.Rect;
            FrameByChild.Add(c, frame);

            List<FieldFrame> list;
            if (!FramesByParent.TryGetValue(parent, out list))
            {
                list = new List<FieldFrame>();
                FramesByParent.Add(parent, list);
                parent.Paint += ParentPaint;
            }
            list.Add(frame);

            c.Enter += (s, e) => { frame.Focused = true; Refresh(frame); };
            c.Leave += (s, e) => { frame.Focused = false; Refresh(frame); };
            EventHandler changed = (s, e) => Refresh(frame);
            c.EnabledChanged += changed;
            // A hidden field is skipped in ParentPaint, and this refresh erases the frame left
            // behind.
            c.VisibleChanged += changed;
            c.LocationChanged += changed;       // the frame follows the control while it moves
            c.SizeChanged += changed;
            c.BackColorChanged += changed;
            c.MarginChanged += changed;
            Refresh(frame);
        }

        /// <summary>
        /// Text look for decorated fields: Tahoma, regular weight, 10pt (11pt for wide fields).
        /// </summary>
        private static void ApplyTextLook(Control c, int width)
        {
            var size = width >= 90 ? 11f : 10f;
            c.Font = new Font("Tahoma", size, FontStyle.Regular, GraphicsUnit.Point, 178);
            // Only default text colours are replaced; a custom ForeColor is kept.
            if (c.ForeColor == SystemColors.WindowText || c.ForeColor == Color.Black)
            {
                c.ForeColor = TextColor;
            }
        }

        private static void NeutralizeFocusColors(Control c)
        {
            // SystemColors.Window is mapped to White; any other back colour is kept for both focus
            // states.
            var lived = c.BackColor == SystemColors.Window ? Color.White : c.BackColor;   // keeps painted colors
            SetColor(c, "Back_Color_On_Focuse", lived);
            SetColor(c, "Back_Color_On_Lost_Focuse", lived);
            if (c.BackColor == SystemColors.Window)
            {
                c.BackColor = Color.White;
            }
        }

        private static void SetColor(Control c, string property, Color value)
        {
            // The colours are set only if the control has a writable Color property of that name,
            // so standard WinForms controls are unaffected.
            var p = c.GetType().GetProperty(property);
            if (p != null && p.CanWrite && p.PropertyType == typeof(Color))
            {
                p.SetValue(c, value, null);
            }
        }

        #region painting

        private static void Refresh(FieldFrame frame)
        {
            var parent = frame.Child.Parent;
            // Without a handle there is nothing to invalidate. Last is left unchanged in that
            // case.
            if (parent == null || !parent.IsHandleCreated)
            {
                return;
            }
            var rect = frame.Rect;
            var dirty = Rectangle.Union(frame.Last, rect);
            // The 5px margin covers the shadow and focus ring drawn outside the frame. It must
            // match the inflate in ParentPaint.
            dirty.Inflate(5, 5);
            frame.Last = rect;
            parent.Invalidate(dirty);
        }

        // Shared shadow renderer (LoginPaint) for idle enabled fields.
        private static void DrawShadow(Graphics g, RectangleF r, float radius)
        {
            LoginPaint.DrawFieldShadow(g, r, radius);
        }

        private static void ParentPaint(object sender, PaintEventArgs e)
        {
            var parent = (Control)sender;
            List<FieldFrame> list;
            if (!FramesByParent.TryGetValue(parent, out list))
            {
                return;
            }
            var g = e.Graphics;
            var smoothing = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (var frame in list)
            {
                var c = frame.Child;
                // Skips frames whose child now belongs to another parent or is hidden.
                if (!ReferenceEquals(c.Parent, parent) || !c.Visible)
                {
                    continue;
                }
                var r = frame.Rect;
                var dirty = r;
                dirty.Inflate(5, 5);
                if (!e.ClipRectangle.IntersectsWith(dirty))
                {
                    continue;
                }
                var enabled = c.Enabled;
                var focused = frame.Focused && enabled;
                // The corner radius is a quarter of the frame height, clamped to 4..10. For
                // example, a 28px frame gives 7.
                var radius = Math.Max(4f, Math.Min(10f, r.Height / 4f));
                // The half-pixel offset places strokes on pixel centres, and the width and height
                // minus 1 keep them inside the frame.
                var rf = new RectangleF(r.X + 0.5f, r.Y + 0.5f, r.Width - 1, r.Height - 1);
                if (focused)
                {
                    // the focus ring replaces the shadow - no ghost edge behind it
                    var ring = rf;
                    ring.Inflate(1.5f, 1.5f);
                    using (var path = RoundRect(ring, radius + 1.5f))
                    using (var pen = new Pen(Color.FromArgb(55, AccentColor), 3f))
                    {
                        g.DrawPath(pen, path);
                    }
                }
                else if (enabled)
                {
                    DrawShadow(g, rf, radius);
                }
                using (var path = RoundRect(rf, radius))
                using (var fill = new SolidBrush(enabled ? c.BackColor : DisabledFill))
                using (var pen = new Pen(focused ? AccentColor : BorderColor, focused ? 1.6f : 1.25f))
                {
                    // The fill uses the child's BackColor, so the padding around the control looks
                    // like part of the field.
                    g.FillPath(fill, path);
                    g.DrawPath(pen, path);
                }
            }
            // Restores the smoothing mode, since the same Graphics is shared with the parent's
            // other Paint handlers.
            g.SmoothingMode = smoothing;
        }

        /// <summary>Clips a combo box to a rounded region matching its frame.</summary>
        private static void ClipCombo(object sender, EventArgs e)
        {
            var combo = (ComboBox)sender;
            // Combos too small for a rounded path are left unclipped.
            if (combo.Width <= 4 || combo.Height <= 4)
            {
                return;
            }
            // The combo radius is a quarter of its height, clamped to 3..9.
            var radius = Math.Max(3f, Math.Min(9f, combo.Height / 4f));
            var old = combo.Region;
            using (var path = RoundRect(new RectangleF(1, 1, combo.Width - 2, combo.Height - 2), radius))
            {
                combo.Region = new Region(path);
            }
            if (old != null)
            {
                // The old region is disposed only after the new one is in place.
                old.Dispose();
            }
        }

        private static void ComboDrawItem(object sender, DrawItemEventArgs e)
        {
            var combo = (ComboBox)sender;
            // The selection highlight applies only to rows in the drop-down list, never to the
            // edit portion.
            using (var back = new SolidBrush(((e.State & DrawItemState.ComboBoxEdit) == 0 && (e.State & DrawItemState.Selected) != 0)
                ? Color.FromArgb(219, 234, 254) : (combo.Enabled ? combo.BackColor : DisabledFill)))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            // The background is filled before this check, so an empty selection (index -1) still
            // gets the field colour.
            if (e.Index < 0 || e.Index >= combo.Items.Count)
            {
                return;
            }
            var fore = combo.Enabled ? combo.ForeColor : Color.FromArgb(120, 126, 136);
            var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            if (combo.RightToLeft == RightToLeft.Yes)
            {
                flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
            }
            var bounds = Rectangle.Inflate(e.Bounds, -4, 0);
            TextRenderer.DrawText(e.Graphics, combo.GetItemText(combo.Items[e.Index]), combo.Font, bounds, fore, flags);
        }

        private static GraphicsPath RoundRect(RectangleF r, float radius)
        {
            return LoginPaint.RoundedRect(r, radius);
        }

        #endregion
    }

    /// <summary>
    /// Shared surface of the definition forms: a coloured header showing new/edit mode,
    /// a tile toolbar for the footer actions (ButtonStyler) and the shared action panel.
    /// </summary>
    internal static class DefinitionFormKit
    {
        // New = blue; Edit = red. The title text takes the same colour as the icon.
        public static readonly Color Accent = Color.FromArgb(0x25, 0x63, 0xEB);
        public static readonly Color EditColor = Color.FromArgb(0xDC, 0x26, 0x26);
        public static readonly Color TitleColor = Color.FromArgb(17, 24, 39);

        /// <summary>Restyles the shared footer strip: blue save, red delete, grey cancel,
        /// dark slate exit, each with a Segoe MDL2 glyph.</summary>
        public static void StyleFooter(ObvaVo.Windows.Forms.Button save, ObvaVo.Windows.Forms.Button delete, ObvaVo.Windows.Forms.Button cancel, ObvaVo.Windows.Forms.Button exit)
        {
            ButtonStyler.Style(save, Accent, Color.FromArgb(0x1D, 0x4E, 0xD8), "\uE74E");
            ButtonStyler.Style(delete, EditColor, Color.FromArgb(0xB9, 0x1C, 0x1C), "\uE74D");
            ButtonStyler.Style(cancel, Color.FromArgb(0x64, 0x74, 0x8B), Color.FromArgb(0x47, 0x55, 0x69), "\uE7A7");
            ButtonStyler.Style(exit, Color.FromArgb(0x33, 0x41, 0x55), Color.FromArgb(0x1E, 0x29, 0x3B), "\uE711");
            // Clear the focus/lost-focus images so the applied icons are used.
            foreach (var b in new[] { save, delete, cancel, exit })
            {
                b.Image_On_Lost_Focuse = (Image)null;
                b.Image_On_Focuse = null;
            }
        }

        /// <summary>
        /// Attaches the shared action panel to a definition form. Edit mode is detected by
        /// the red title colour.
        /// </summary>
        public static clsDocActions AttachActions(Form form)
        {
            var strip = Find<Control>(form, "tblLayoutJaltelin");
            if (strip == null)
            {
                return null;
            }
            var panel = (Control)strip;
            // Climbs to the ancestor that sits directly on the form.
            while (panel.Parent != null && panel.Parent != (Control)form)
            {
                panel = panel.Parent;
            }
            // Use the top-level ancestor only when it is docked at the bottom.
            if (panel.Dock != DockStyle.Bottom)
            {
                panel = strip;
            }
            var title = Find<Label>(form, "lblTitr");
            var actions = clsDocActions.Attach(form, panel,
                Find<Button>(form, "btnExitJaltelin"),
                new[] { Find<Button>(form, "btnSaveJaltelin"), Find<Button>(form, "btnDeleteJaltelin"), Find<Button>(form, "btnCancelJaltelin") });
            // The header subtitle is the form caption under the definition title.
            actions.Title = () => title != null && title.Text.Trim().Length > 0 ? title.Text.Trim() : form.Text;
            // The subtitle is empty when there is no title label or when the label already shows
            // the caption.
            actions.Subtitle = () => title != null && title.Text.Trim() != form.Text.Trim() ? form.Text : "";
            var jaltelinForm = form as frmJaltelin;
            if (jaltelinForm != null)
            {
                actions.CloseDirectly = jaltelinForm.EscClosesWithoutAskingInternal;
            }
            actions.BeforeShow = () =>
            {
                // This runs before each show, so the mode follows the title's current colour.
                // Color equality also compares named state, so ForeColor has to be set from
                // EditColor itself, as SetHeader does.
                var editing = title != null && title.ForeColor == EditColor;
                actions.Accent = editing ? EditColor : Accent;
                actions.Glyph = editing ? EditGlyph : _editCharacter;
            };
            // A top-docked title panel gets the header button; existing buttons make room for it.
            if (title != null)
            {
                var titleCell = (Control)title;
                while (titleCell.Parent != null && titleCell.Parent != (Control)form)
                {
                    titleCell = titleCell.Parent;
                }
                if (!ReferenceEquals(titleCell, form) && titleCell.Dock == DockStyle.Top)
                {
                    // Buttons are collected before the header button is added, so only the
                    // existing left-positioned buttons are shifted.
                    var moved = titleCell.Controls.OfType<Button>()
                        .Where(c => c.Dock == DockStyle.None && (c.Anchor & AnchorStyles.Right) == 0).ToArray();
                    var box = actions.AddToHeaderPanel(titleCell);
                    MakeRoom(moved, box);
                }
            }
            return actions;
        }

        private static void MakeRoom(Button[] buttons, Button box)
        {
            if (buttons.Length == 0)
            {
                return;
            }
            var lowest = buttons.Min(b => b.Left);
            // Leaves an 8px gap after the header button. For example, box.Right 120 and a leftmost
            // button at 100 give a shift of 28.
            var shift = box.Right + 8 - lowest;
            if (shift > 0)
            {
                foreach (var b in buttons)
                {
                    b.Left += shift;
                }
            }
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // Searches the whole tree; a control with the right name but a different type is
            // ignored.
            return root.Controls.Find(name, true).OfType<T>().FirstOrDefault();
        }
        private const string _editCharacter = "\uE710";

        // Glyph shown in edit mode.
        public const string EditGlyph = "\uE70F";

        /// <summary>
        /// Sets the header: the icon shows a NEW/EDIT glyph in the mode's colour, and the
        /// caption and accent strip adopt that colour. The previous icon image is disposed.
        /// </summary>
        public static void SetHeader(Label icon, Panel accent, Label title, string text, string newGlyph, bool edit)
        {
            var accentColor = edit ? EditColor : Accent;
            title.Text = text;
            // In edit mode, AttachActions reads this colour to decide the mode.
            title.ForeColor = edit ? EditColor : TitleColor;
            accent.BackColor = icon.ForeColor = accentColor;     // the header's blue/red strip
            var previous = icon.Image;
            icon.Text = "";
            icon.ImageAlign = ContentAlignment.MiddleCenter;
            icon.Image = ButtonStyler.RenderIcon(edit ? EditGlyph : newGlyph, accentColor, 28);
            // The old image is disposed only after the new one is assigned, so it must not be
            // shared with another control.
            if (previous != null)
            {
                previous.Dispose();
            }
        }
    }
}
