/*
 * A WinForms control that draws a check leaf at scale and, when editable, lets the user pick a
 * field by clicking and move it by dragging or with the arrow keys. OnPaint works out the scale
 * and origin, draws the leaf, and records each enabled field's box. The mouse handlers hit-test
 * against those recorded boxes, so hit testing always reflects the last paint. Moves write X and Y
 * straight into the shared Settings field and raise FieldMoved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo;
using static BellaVan.Classes.clsSayadPrint;
namespace BellaVan
{
    // ============================================================
    // Editor for the check layout. The leaf is drawn at scale; in
    // edit mode a field is picked with the mouse and dragged, or
    // nudged with the arrow keys.
    //
    // Editor input:
    //   drag             — move (half-mm grid)
    //   arrows           — 0.5 mm nudge (Shift = 0.1)
    // ============================================================

    internal class SayadLeafView : Control
    {
        /// <summary>
        /// Margin in pixels kept on every side when the leaf is fitted into the control.
        /// </summary>
        private const int Pad = 14;
        public Classes.clsSayadPrint.Settings Settings;
        public Classes.clsSayadPrint.CheckData Data;
        public bool Editable;
        private Field? selected;
        private PointF origin;
        /// <summary>
        /// Rebuilt on every paint in the same leaf coordinates that ToLeaf returns; it is empty
        /// until the first paint, so earlier clicks hit nothing.
        /// </summary>
        private readonly Dictionary<Field, RectangleF> boxes = new Dictionary<Field, RectangleF>();
        /// <summary>
        /// Pixels per millimetre, set in OnPaint and reused by ToLeaf.
        /// </summary>
        private float scale = 1f;
        private bool dragging;
        /// <summary>
        /// Drag start point and the field's position at that moment; each move is computed from
        /// these rather than step by step, so snapping never piles up error.
        /// </summary>
        private PointF dragStart;
        private PointF fieldStart;
        public event EventHandler SelectedChanged;
        public event EventHandler FieldMoved;

        public SayadLeafView()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.No;
        }

        public Field? Selected
        {
            get { return selected; }
            set
            {
                // Setting the same value again raises no event and causes no repaint.
                if (selected == value) return;
                selected = value;
                Invalidate();
                if (SelectedChanged != null) SelectedChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Settings == null) return;

            // Fit the 170 x 85 mm leaf into the panel, with room for a shadow
            scale = Math.Max(0.5f, Math.Min((Width - Pad * 2f) / 170f, (Height - Pad * 2f) / 85f));
            // Example: a 368 x 198 panel gives (340/170, 170/85) = scale 2 and origin (14, 14).
            // Because of the 0.5 floor, a very small panel lets the leaf overflow.
            origin = new PointF((Width - 170f * scale) / 2f, (Height - 85f * scale) / 2f);
            var g = e.Graphics;

            // Paper shadow under the leaf
            using (var shadow = new SolidBrush(Color.FromArgb(40, 15, 23, 42)))
                g.FillRectangle(shadow, origin.X + 3f, origin.Y + 4f, 170f * scale, 85f * scale);

            var state = g.Save();
            // Exactly 'scale' pixels per mm, so leaf coordinates stay in mm. The page stays in
            // pixels: Mono's libgdiplus places no text in its box on a millimetre page.
            g.ScaleTransform(scale, scale);
            // Applied after the scale, so the pixel origin is divided by scale to land exactly at
            // origin.
            g.TranslateTransform(origin.X / scale, origin.Y / scale);
            g.SetClip(new RectangleF(-1f, -1f, 170f + 2f, 85f + 2f)); // pen needs slack

            // Outside edit mode no selection is highlighted, and a null Data is drawn as an empty
            // CheckData.
            Classes.clsSayadPrint.DrawLeaf(g, Settings, Data ?? new CheckData(), Mode.Persian, Editable ? selected : null);

            // keep field boxes for hit testing
            boxes.Clear();
            foreach (var f in Settings.Fields)
                if (f.Enabled) boxes[f.Key] = FieldBox(g, Settings, f);

            // Restored before the focus rectangle so that it is drawn in plain pixels.
            g.Restore(state);
            if (Editable && Focused)
                ControlPaint.DrawFocusRectangle(g, new Rectangle(2, 2, Width - 4, Height - 4));
        }

        private PointF ToLeaf(Point p)
        {
            // Inverse of the paint transform, less the settings offset. Example: pixel (54, 34)
            // with origin (14, 14) and scale 2 gives (20, 10) minus OffsetX and OffsetY.
            return new PointF((p.X - origin.X) / scale - Settings.OffsetX, (p.Y - origin.Y) / scale - Settings.OffsetY);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Editable || Settings == null || e.Button != MouseButtons.Left) return;
            Focus();
            var pt = ToLeaf(e.Location);

            // Smallest-area box first: where boxes overlap, the smaller
            // one is the one the user meant.
            Field? hit = null;
            var best = float.MaxValue;
            foreach (var kv in boxes)
            {
                // RectangleF is a struct, so inflating this copy by 1 mm of slack leaves the
                // stored box unchanged.
                var r = kv.Value; r.Inflate(1f, 1f);
                var area = r.Width * r.Height;
                if (r.Contains(pt) && area < best)
                {
                    best = area;
                    hit = kv.Key;
                }
            }

            // A click on empty leaf clears the selection.
            Selected = hit;
            if (hit.HasValue)
            {
                var f = Settings[hit.Value];
                dragging = true;
                dragStart = pt;
                fieldStart = new PointF(f.X, f.Y);
                // Capture keeps move events arriving after the pointer leaves the control.
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Editable || Settings == null) return;
            if (!dragging)
            {
                var pt = ToLeaf(e.Location);
                var over = false;
                // Uses the same 1 mm slack as the click test, so the cursor matches what a click
                // would pick.
                foreach (var r in boxes.Values) if (RectangleF.Inflate(r, 1f, 1f).Contains(pt)) over = true;
                Cursor = over ? Cursors.SizeAll : Cursors.Default;
                return;
            }
            if (!selected.HasValue) return;
            var now = ToLeaf(e.Location);
            var f = Settings[selected.Value];
            // Example: field X 30, drag start 50.0, pointer now 52.3 gives 32.3, which snaps to
            // 32.5.
            var nx = Snap(fieldStart.X + now.X - dragStart.X);
            var ny = Snap(fieldStart.Y + now.Y - dragStart.Y);
            // keep the anchor inside the leaf
            nx = Math.Max(-20f, Math.Min(168f, nx));
            ny = Math.Max(-10f, Math.Min(83f, ny));
            // Moves inside the same half-mm cell change nothing and raise no FieldMoved.
            if (nx != f.X || ny != f.Y)
            {
                f.X = nx; f.Y = ny;
                Invalidate();
                if (FieldMoved != null) FieldMoved(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Any button release ends a drag.
            dragging = false;
            Capture = false;
        }

        /// <summary>
        /// Example: 32.25 becomes 64.5, rounds away from zero to 65, and gives 32.5. -0.25 gives
        /// -0.5.
        /// </summary>
        private static float Snap(float v)
        {
            // half-mm grid
            return (float)(Math.Round(v * 2, MidpointRounding.AwayFromZero) / 2);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            var k = keyData & Keys.KeyCode;
            // Without this, arrow keys would go to focus navigation and never reach OnKeyDown.
            if (Editable && (k == Keys.Left || k == Keys.Right || k == Keys.Up || k == Keys.Down))
                return true; // we consume them for nudging
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!Editable || Settings == null || !selected.HasValue) return;
            var step = e.Shift ? 0.1f : 0.5f;
            var f = Settings[selected.Value];
            switch (e.KeyCode)
            {
                case Keys.Left: f.X -= step; break;
                case Keys.Right: f.X += step; break;
                case Keys.Up: f.Y -= step; break;
                case Keys.Down: f.Y += step; break;
                // Other keys stay unhandled and raise no event.
                default: return;
            }
            // one decimal keeps saved values round and stable
            f.X = (float)Math.Round(f.X, 1);
            f.Y = (float)Math.Round(f.Y, 1);
            e.Handled = true;
            Invalidate();
            if (FieldMoved != null) FieldMoved(this, EventArgs.Empty);
        }

        /// <summary>
        /// Repaint so the focus rectangle appears or disappears.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }
}
