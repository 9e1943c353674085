/*
 * Shows a tree of AccountNode objects as a flat, owner-drawn ListBox in which each visible node is
 * one Row that carries its indent depth. The expanded set of account IDs decides which children
 * are listed. Every structural change clears Items, rebuilds the rows depth-first from roots, and
 * then restores the selection. Clicks in the chevron zone, double clicks and the Left/Right keys
 * flip entries in that set. The rebuilding flag keeps NodeSelected from firing for each
 * intermediate selection change during a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    // شجرهٔ حساب‌ها: بلوک رنگی گروه، کد مسیر کامل، شمارندهٔ هر حساب، فصل‌های باز/بسته.
    // دسترس‌پذیری: کلید → می‌بندد یا می‌رود بالا، ← بازمی‌کند.
    internal sealed class AccountTreeList : ListBox
    {
        /// <summary>
        /// Pixels of horizontal offset per tree level, measured inward from the right edge because
        /// the list is right-to-left; hit testing and painting both use it.
        /// </summary>
        private const int Indent = 20;
        // ناحیه کلیک تاگل فصل
        private const int ChevronZone = 22;

        /// <summary>
        /// One list item: the node plus its depth below its root group, which sets its indent.
        /// </summary>
        private sealed class Row
        {
            public AccountNode Node;
            public int Depth;
        }

        /// <summary>
        /// Account IDs whose children are listed; a node's row exists only if every one of its
        /// ancestors is in this set.
        /// </summary>
        private readonly HashSet<long> expanded = new HashSet<long>();
        private List<AccountNode> roots = new List<AccountNode>();
        private Font boldFont;
        private Font codeFont;
        private Font countFont;
        /// <summary>
        /// Index of the row under the mouse, or -1; only that row and the previously hovered row
        /// are repainted when it moves.
        /// </summary>
        private int hot = -1;
        /// <summary>
        /// True while Items is being cleared and refilled, so the selection changes in between do
        /// not raise NodeSelected.
        /// </summary>
        private bool rebuilding;
        /// <summary>
        /// Makes the roots auto-expand only on the first SetRoots call, so later reloads keep
        /// whatever the user opened or closed.
        /// </summary>
        private bool initialized;

        public AccountTreeList()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.ResizeRedraw, true);
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 32;
            IntegralHeight = false;
            BorderStyle = BorderStyle.None;
            BackColor = Color.White;
            RightToLeft = RightToLeft.Yes;
            Font = CheckFormKit.Regular(9.75f);
            boldFont = CheckFormKit.Bold(9.75f);
            codeFont = CheckFormKit.Regular(9f);
            countFont = CheckFormKit.Regular(8.25f);
        }

        public AccountNode SelectedNode
        {
            get { return (SelectedItem as Row) == null ? null : ((Row)SelectedItem).Node; }
        }

        /// <summary>
        /// Replaces the tree and rebuilds; passing 0 for selectAccID means no explicit choice, and
        /// Rebuild then falls back as it describes.
        /// </summary>
        public void SetRoots(List<AccountNode> groups, long selectAccID)
        {
            roots = groups;
            if (!initialized)
            {
                initialized = true;
                foreach (AccountNode g in groups) expanded.Add(g.AccID);
            }
            Rebuild(selectAccID);
        }

        // همه فصل‌ها یک‌جا باز می‌شوند
        public void ExpandAll()
        {
            // AddAll marks only nodes that have children, so leaves never enter the set; the
            // current selection is passed on so it stays selected.
            foreach (AccountNode g in roots) AddAll(g);
            Rebuild(SelectedNode == null ? 0L : SelectedNode.AccID);
        }

        public void CollapseAll()
        {
            // After the set is cleared only root rows remain, so the selected account is usually
            // hidden and its top-level ancestor is selected instead; for a selected grandchild the
            // loop climbs twice to reach its group.
            AccountNode keep = SelectedNode;
            expanded.Clear();
            AccountNode top = keep;
            while (top != null && top.Parent != null) top = top.Parent;
            Rebuild(top == null ? 0L : top.AccID);
        }

        public void MarkExpanded(long accID)
        {
            // Only records the ID; nothing is rebuilt, so the change shows at the next SetRoots,
            // Rebuild or Toggle.
            expanded.Add(accID);
        }

        public void Select(AccountNode node)
        {
            if (node == null) return;
            // Opens every ancestor but not the node itself, which is enough for the node's own row
            // to be listed.
            for (AccountNode p = node.Parent; p != null; p = p.Parent) expanded.Add(p.AccID);
            Rebuild(node.AccID);
        }

        private void AddAll(AccountNode n)
        {
            if (n.Children.Count > 0) expanded.Add(n.AccID);
            foreach (AccountNode c in n.Children) AddAll(c);
        }

        /// <summary>
        /// The selection goes to the requested ID if it is non-zero and visible, else to the
        /// account selected before the rebuild, else to row 0, else to none when the list is empty;
        /// NodeSelected is raised once at the end even when the selection did not change.
        /// </summary>
        private void Rebuild(long selectAccID)
        {
            // Captured before Items.Clear drops the selection.
            AccountNode keep = SelectedNode;
            rebuilding = true;
            BeginUpdate();
            try
            {
                Items.Clear();
                foreach (AccountNode g in roots) AddRows(g, 0);
                int renew = -1;
                if (selectAccID != 0) renew = IndexOf(selectAccID);
                if (renew < 0 && keep != null) renew = IndexOf(keep.AccID);
                if (renew < 0 && Items.Count > 0) renew = 0;
                SelectedIndex = renew;
            }
            finally
            {
                EndUpdate();
                rebuilding = false;
            }
            // Row indexes have shifted, so the old hover index no longer points at the same row.
            hot = -1;
            RaiseSelected();
        }

        private void AddRows(AccountNode n, int depth)
        {
            Items.Add(new Row { Node = n, Depth = depth });
            // The row for n is always added, and its children follow one level deeper only when n
            // is expanded, which yields pre-order listing.
            if (!expanded.Contains(n.AccID)) return;
            foreach (AccountNode c in n.Children) AddRows(c, depth + 1);
        }

        /// <summary>
        /// Linear scan of visible rows; returns -1 when the account sits under a closed parent or
        /// is absent.
        /// </summary>
        private int IndexOf(long accID)
        {
            for (int i = 0; i < Items.Count; i++)
                if (((Row)Items[i]).Node.AccID == accID) return i;
            return -1;
        }

        public event EventHandler NodeSelected;

        private void RaiseSelected()
        {
            if (NodeSelected != null) NodeSelected(this, EventArgs.Empty);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // During rebuilds the event is suppressed here because Rebuild raises it itself
            // afterwards.
            if (!rebuilding) RaiseSelected();
        }

        // بازکردن/بستن فصل همان ردیف را در بالای دید نگه می‌دارد
        private void Toggle(int index)
        {
            // Unlike Rebuild, this keeps TopIndex and raises no NodeSelected; if the selected row
            // falls inside the section just closed, IndexOf returns -1 and the selection is
            // cleared.
            if (index < 0 || index >= Items.Count) return;
            AccountNode node = ((Row)Items[index]).Node;
            if (node.Children.Count == 0) return;
            // Remove returns false when the ID was absent, so this one line flips the state.
            if (!expanded.Remove(node.AccID)) expanded.Add(node.AccID);
            int top = TopIndex;
            AccountNode keep = SelectedNode;
            rebuilding = true;
            BeginUpdate();
            try
            {
                Items.Clear();
                foreach (AccountNode g in roots) AddRows(g, 0);
                SelectedIndex = keep == null ? -1 : IndexOf(keep.AccID);
                // Clamped to the last row because closing a section can leave fewer rows than the
                // old scroll position.
                TopIndex = Math.Min(top, Math.Max(0, Items.Count - 1));
            }
            finally
            {
                EndUpdate();
                rebuilding = false;
            }
            Invalidate();
        }

        // ناحیه دستگیرهٔ تاگل فصل (ستون نزدیک نام حساب)
        private Rectangle ChevronRect(Rectangle item, int depth)
        {
            // Must match the geometry in OnDrawItem; with item.Right 300 and depth 2, chevronRight
            // is 248 and the hit zone spans x 226 to 248.
            int chevronRight = item.Right - 12 - depth * Indent;
            return new Rectangle(chevronRight - ChevronZone, item.Y, ChevronZone, item.Height);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = IndexFromPoint(e.Location);
            if (index >= 0 && e.Button == MouseButtons.Left)
            {
                Row row = (Row)Items[index];
                Rectangle bounds = GetItemRectangle(index);
                // Clicks on leaves or outside the zone fall through to normal ListBox selection.
                if (row.Node.Children.Count > 0 && ChevronRect(bounds, row.Depth).Contains(e.Location))
                {
                    // Selecting first means the clicked section is the one kept selected when
                    // Toggle rebuilds the rows.
                    SelectedIndex = index;
                    Toggle(index);
                    return;
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int index = IndexFromPoint(e.Location);
            if (index >= 0) Toggle(index);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = IndexFromPoint(e.Location);
            if (index != hot)
            {
                int old = hot;
                hot = index;
                // Range-checked because a rebuild may have shortened the list since this index was
                // stored.
                if (old >= 0 && old < Items.Count) Invalidate(GetItemRectangle(old));
                if (hot >= 0) Invalidate(GetItemRectangle(hot));
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (hot >= 0 && hot < Items.Count) Invalidate(GetItemRectangle(hot));
            hot = -1;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // In this right-to-left tree, Left opens a closed section, and Right closes an open
            // one or otherwise moves to the parent; all other keys go to the base ListBox.
            Row row = SelectedItem as Row;
            if (row != null)
            {
                bool open = expanded.Contains(row.Node.AccID);
                if (e.KeyCode == Keys.Left && row.Node.Children.Count > 0 && !open)
                {
                    Toggle(SelectedIndex);
                    e.Handled = true;
                    return;
                }
                if (e.KeyCode == Keys.Right)
                {
                    if (open) Toggle(SelectedIndex);
                    else if (row.Node.Parent != null) Select(row.Node.Parent);
                    e.Handled = true;
                    return;
                }
            }
            base.OnKeyDown(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Reporting Left and Right as input keys makes sure they reach OnKeyDown.
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Climbs to the top-level ancestor, whose ID picks the stripe colour shared by the whole
        /// group.
        /// </summary>
        private static AccountNode GroupOf(AccountNode n)
        {
            while (n.Parent != null) n = n.Parent;
            return n;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count) return;
            Row row = (Row)Items[e.Index];
            AccountNode node = row.Node;
            Graphics g = e.Graphics;
            Rectangle b = e.Bounds;
            bool selected = (e.State & DrawItemState.Selected) != 0;
            bool hovered = e.Index == hot;

            using (SolidBrush back = new SolidBrush(selected ? CheckFormKit.SelectBack
                : hovered ? CheckFormKit.HeaderBack : Color.White))
                g.FillRectangle(back, b);

            // بلوک رنگی گروه اصلی حساب
            Color stripe = clsAccountChart.GroupColor(GroupOf(node).AccID);
            using (SolidBrush sb = new SolidBrush(stripe))
                g.FillRectangle(sb, b.Right - 4, b.Y + 5, 3, b.Height - 10);

            // right tracks the next free x-coordinate as parts are placed leftward from the edge
            // (chevron, code, name), while left tracks the count pill placed from the left edge.
            int right = b.Right - 12 - row.Depth * Indent;

            // دستگیرهٔ بازشدن — حساب بی‌زیرحساب نشانگر ندارد
            if (node.Children.Count > 0)
                DrawChevron(g, new Point(right - 11, b.Y + b.Height / 2), expanded.Contains(node.AccID),
                            selected ? CheckFormKit.Accent : CheckFormKit.Muted);
            // The zone is reserved even for leaves, so codes at the same depth line up; the
            // chevron centre at right - 11 is the middle of this zone, the same one ChevronRect
            // hit-tests.
            right -= ChevronZone;

            // کد مسیر کامل (ریشه رنگ گروه، بقیه خنثی)
            string code = clsDigits.Convert(node.FullCode);
            Size csz = TextRenderer.MeasureText(g, code, codeFont, Size.Empty,
                TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            TextRenderer.DrawText(g, code, codeFont, new Rectangle(right - csz.Width, b.Y, csz.Width, b.Height),
                node.Level == 0 ? stripe : CheckFormKit.Muted,
                TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine
                | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            // Leaves an 8-pixel gap between the code and the name.
            right -= csz.Width + 8;

            int left = b.X + 8;

            // شمارندهٔ حساب
            if (node.ChildCount > 0)
            {
                string cnt = clsDigits.Convert(node.ChildCount.ToString());
                Size cz = TextRenderer.MeasureText(g, cnt, countFont, Size.Empty,
                    TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
                // An 18-pixel-high pill, centred vertically and at least ChevronZone wide; a count
                // 14 pixels wide gives a 26-pixel pill, and the 9-pixel radius makes its ends
                // fully round.
                Rectangle pill = new Rectangle(left, b.Y + (b.Height - 18) / 2,
                    Math.Max(ChevronZone, cz.Width + 12), 18);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (GraphicsPath pp = LoginPaint.RoundedRect(pill, 9f))
                using (SolidBrush pb = new SolidBrush(selected ? Color.FromArgb(191, 219, 254) : Color.FromArgb(241, 245, 249)))
                    g.FillPath(pb, pp);
                TextRenderer.DrawText(g, cnt, countFont, pill, CheckFormKit.Muted,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter
                    | TextFormatFlags.NoPadding);
                left = pill.Right + 6;
            }

            // نام: ریشهٔ هر گروه پررنگ
            Rectangle tr = new Rectangle(left, b.Y, Math.Max(10, right - left), b.Height);
            // The name fills the space between pill and code, kept at least 10 pixels wide, and is
            // cut with an ellipsis when too long.
            TextRenderer.DrawText(g, clsDigits.Convert(node.Name), node.Level == 0 ? boldFont : Font, tr,
                CheckFormKit.Ink,
                TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.RightToLeft
                | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

            // Thin separator under each row, inset 8 pixels from both sides.
            using (Pen line = new Pen(Color.FromArgb(243, 244, 246)))
                g.DrawLine(line, b.X + 8, b.Bottom - 1, b.Right - 8, b.Bottom - 1);
        }

        /// <summary>
        /// When open, draws a downward V 8 pixels wide; when closed, draws a left-pointing arrow 8
        /// pixels tall, both centred on the given point.
        /// </summary>
        private static void DrawChevron(Graphics g, Point center, bool open, Color color)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen p = new Pen(color, 1.8f) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round })
            {
                if (open)
                    g.DrawLines(p, new[] {
                        new Point(center.X - 4, center.Y - 2), new Point(center.X, center.Y + 2),
                        new Point(center.X + 4, center.Y - 2) });
                else
                    g.DrawLines(p, new[] {
                        new Point(center.X + 2, center.Y - 4), new Point(center.X - 2, center.Y),
                        new Point(center.X + 2, center.Y + 4) });
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These three fonts are created in the constructor and belong to the control; the
                // Font property value is left to the base class.
                boldFont.Dispose();
                codeFont.Dispose();
                countFont.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
