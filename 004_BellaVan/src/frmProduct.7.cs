/*
 * Implements mouse and keyboard editing of layout blocks in design mode. A drag is held in _drag.
 * On each mouse step, DragTo recomputes the block's rectangle from the drag's starting union and
 * bounds, snapping it to alignment targets or to a 4 px grid. Before that, DragAcrossContainers
 * may move the block into another container or switch tabs. GrowContainersFor and PushBelow
 * enlarge enclosing containers and shift siblings down, saving each control's first bounds in
 * DragState.Grown so RestoreGrown can undo them before the next step. Guide panels in _guides are
 * reused across steps, and EndDrag releases capture and calls Checkpoint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmProduct
    {
        // منطقِ جابه‌جایی در حالت طراحی

        private void EndDrag()
        {
            // Guides are removed before the null check, so they disappear even when no drag or no
            // parent remains.
            ClearGuides();
            // _drag is cleared before the early return, so a drag whose block has lost its parent
            // still ends.
            var d = _drag;
            _drag = null;
            if (d == null || d.Item.Parent == null) return;
            var parent = d.Item.Parent;
            // The parent may hold mouse capture from DragAcrossContainers; releasing it returns
            // mouse input to normal routing.
            parent.Capture = false;
            parent.Invalidate();

            // A drag may have switched tabs while hovering headers, so the tab holding the block's
            // final container is selected again.
            var page = PageOf(parent);
            if (page != null && radPageView1.SelectedPage != page) radPageView1.SelectedPage = page;
            // The scroll extent is rebuilt for the final page, and Checkpoint runs once per
            // finished drag rather than once per mouse step.
            RefreshScrollExtent(parent);
            Checkpoint();
        }

        /// <summary>بالاترین جای‌گذاری برای بلوک داخل یک ظرف.</summary>
        private static int MinTop(Control parent) { return parent is SettingsCard ? 36 : 0; }

        /// <summary>
        /// Only undocked Panels and SettingsCards that have a parent may be enlarged, and
        /// LoginField and pages are excluded. A null control ends the upward walk in
        /// GrowContainersFor.
        /// </summary>
        private static bool IsGrowable(Control c)
        {
            return c != null && c.Parent != null &&
                   (c is SettingsCard || c is Panel) &&
                   !(c is LoginField) && !(c is RadPageViewPage) &&
                   c.Dock == DockStyle.None;
        }

        /// <summary>
        /// Defines which siblings PushBelow may shift: visible, undocked panels or cards that
        /// contain children. Unlike IsGrowable, it does not check for null.
        /// </summary>
        private static bool IsStackable(Control c)
        {
            return c.Dock == DockStyle.None && c.Visible && c.HasChildren &&
                   (c is SettingsCard || c is Panel) &&
                   !(c is LoginField) && !(c is RadPageViewPage);
        }

        /// <summary>
        /// Puts every control grown or pushed during this drag back to its saved bounds and forgets
        /// them, so each mouse step starts from the original layout.
        /// </summary>
        private static void RestoreGrown(DragState d)
        {
            foreach (var kv in d.Grown)
                if (kv.Key.Bounds != kv.Value) kv.Key.Bounds = kv.Value;
            d.Grown.Clear();
        }

        /// <summary>
        /// Shifts stackable siblings whose top is at or below the anchor's top downward until none
        /// overlaps anything already placed. Siblings are handled top-down, each against the anchor
        /// and every sibling settled before it. Example: with anchor (0,0,100,50), a sibling at
        /// Y=40 with height 30 moves to Y=60. A next sibling at Y=70 then overlaps 60..90 and moves
        /// to 100. Only Y changes. Original bounds go into d.Grown the first time, but with a null
        /// d the shift is permanent.
        /// </summary>
        private static void PushBelow(Control anchor, DragState d)
        {
            var parent = anchor.Parent;
            if (parent == null) return;
            var placed = new List<Rectangle> { anchor.Bounds };
            var below = parent.Controls.Cast<Control>()
                .Where(c => c != anchor && IsStackable(c) && c.Top >= anchor.Top)
                .OrderBy(c => c.Top)
                .ToList();
            foreach (var c in below)
            {
                Rectangle r = c.Bounds;
                bool moved = true;
                // Moving below one placed rectangle can create an overlap with another, so the
                // scan repeats. Y only increases, so the loop ends.
                while (moved)
                {
                    moved = false;
                    foreach (var p in placed)
                    {
                        if (p.IntersectsWith(r))
                        {
                            r.Y = p.Bottom + 10;
                            moved = true;
                        }
                    }
                }
                if (r.Y != c.Top)
                {
                    if (d != null && !d.Grown.ContainsKey(c)) d.Grown[c] = c.Bounds;
                    c.Top = r.Y;
                }
                // The settled rectangle, moved or not, becomes an obstacle for later siblings.
                placed.Add(r);
            }
        }

        /// <summary>
        /// Walks from the block's parent up through growable containers, making each tall enough
        /// for the block, or for the grown child below it, plus 10 px in cards and 4 px in panels.
        /// Example: a union bottom of 200 in a card with client height 180 needs 210, so the card
        /// grows by 30 and pushes its lower siblings down. The walk stops at a non-growable control
        /// or at one of the block's own members.
        /// </summary>
        private void GrowContainersFor(DragState d, LayoutItem item)
        {
            // During a drag, earlier growth is undone first, so containers shrink back when the
            // block moves up. With a null DragState, growth is kept.
            if (d != null) RestoreGrown(d);
            Rectangle inner = item.Union;
            for (Control c = item.Parent; IsGrowable(c) && !item.Members.Contains(c); c = c.Parent)
            {
                int need = inner.Bottom + (c is SettingsCard ? 10 : 4);
                if (need > c.ClientSize.Height)
                {
                    if (d != null && !d.Grown.ContainsKey(c)) d.Grown[c] = c.Bounds;
                    c.Height += need - c.ClientSize.Height;
                    PushBelow(c, d);
                    c.Parent.Invalidate();
                }
                // The next level checks this container's own bounds, which are in its parent's
                // coordinates.
                inner = c.Bounds;
            }
        }

        /// <summary>
        /// Applies permanent growth, with no DragState, for each unlocked, non-grid, visible block
        /// that has a saved layout entry.
        /// </summary>
        private void FitContainersToSavedItems()
        {
            var items = _layoutItems
                .Where(i => !i.Locked && !i.GridManaged && !i.CodeHidden && !i.Hidden && _savedLayout.ContainsKey(i.Key))
                .ToList();
            foreach (var item in items)
                GrowContainersFor(null, item);
        }

        /// <summary>
        /// Only pages with a ResponsiveScaler are rebuilt. The three fixed pages use their own
        /// fields, other pages are looked up in _customScalers, and a page with no scaler is left
        /// unchanged.
        /// </summary>
        private void RefreshScrollExtent(Control inside)
        {
            var page = PageOf(inside);
            if (page == null) return;
            ResponsiveScaler scaler = null;
            if (page == pagProductProperty) scaler = _scalerProduct;
            else if (page == pagSerial) scaler = _scalerSerial;
            else if (page == pagUnitPrice) scaler = _scalerPrice;
            else _customScalers.TryGetValue(page, out scaler);
            if (scaler != null) scaler.Rebuild();
        }

        /// <summary>
        /// Called for Move drags without Shift. Hovering another tab header switches tabs and
        /// leaves the block where it is, except for pagVisitor, hidden tabs and a page lying inside
        /// the block.
        /// </summary>
        private void DragAcrossContainers(DragState d, Point screen)
        {
            var page = TabPageAt(screen);
            if (page != null && page != radPageView1.SelectedPage &&
                page != pagVisitor && !_hiddenTabs.Contains(page) &&
                !IsInsideItem(page, d.Item))
            {
                ClearGuides();
                radPageView1.SelectedPage = page;
                return;
            }

            var target = DropContainerAt(screen, d.Item);
            // Nothing happens when the pointer is over no eligible container or is still over the
            // current parent.
            if (target == null || target == d.Item.Parent) return;

            var item = d.Item;
            var oldParent = item.Parent;
            oldParent.Capture = false;
            ClearGuides();
            RestoreGrown(d);

            var u = item.Union;
            int w = ContainerWidth(target);
            // The block is narrowed to fit the target: at most the target width minus 8, but never
            // below 60. Example: a target 400 wide and a block 500 wide give 392.
            int bw = Math.Min(u.Width, Math.Max(60, w - 8));
            Point p = target.PointToClient(screen);
            // The grab offset is kept where it fits and the block is clamped inside the target.
            // Example: pointer X 100 with grab X 450 gives 100−392 < 0, so X becomes 0.
            int bx = Math.Max(0, Math.Min(p.X - Math.Min(d.Grab.X, bw), w - bw));
            int by = Math.Max(MinTop(target), p.Y - d.Grab.Y);

            Reparent(item, target);
            SetItemRect(item, CurrentBounds(item), u, new Rectangle(bx, by, bw, u.Height));
            RestoreGrown(d);
            GrowContainersFor(d, item);

            oldParent.Invalidate();

            // The drag origin and starting state are reset here, so later DragTo offsets are
            // measured inside the new parent.
            d.Start = screen;
            d.StartUnion = item.Union;
            d.StartBounds = CurrentBounds(item);
            // The new parent takes mouse capture so it keeps receiving move events.
            target.Capture = true;
            target.Invalidate();
        }

        /// <summary>خط‌کشی ملایم: همهٔ کنترل‌ها به یک شبکهٔ ۴px چسبانده می‌شوند.</summary>
        private static int Snap(int v) { return (int)Math.Round(v / 4.0) * 4; }

        /// <summary>
        /// Handles one mouse step and requires _drag to be set. Each step applies the total offset
        /// from d.Start to the starting union and bounds, so snapping never accumulates. Shift
        /// keeps a move inside its current parent, and Control turns off both alignment and grid
        /// snapping.
        /// </summary>
        private void DragTo(Point screen)
        {
            var d = _drag;
            if (d.Item.Parent == null) return;
            if (d.Edge == DragEdge.Move && (Control.ModifierKeys & Keys.Shift) == 0)
                DragAcrossContainers(d, screen);
            var parent = d.Item.Parent;
            // After DragAcrossContainers switches tabs, the block's page is no longer selected, so
            // nothing more is done until the pointer returns.
            if (PageOf(parent) != radPageView1.SelectedPage) return;

            int dx = screen.X - d.Start.X;
            int dy = screen.Y - d.Start.Y;
            Rectangle s = d.StartUnion;
            int pw = ContainerWidth(parent);
            int minTop = MinTop(parent);
            // Pages and growable containers can be extended, so only a loose limit of 3000 applies
            // to them. Other parents keep the whole block inside their client height.
            int maxTop = (parent is RadPageViewPage || IsGrowable(parent))
                ? 3000 : Math.Max(minTop, parent.ClientSize.Height - s.Height);

            Rectangle un = s;
            bool snapGrid = (Control.ModifierKeys & Keys.Control) == 0;
            List<AlignTarget> targets =
                snapGrid ? AlignTargets(d.Item) : new List<AlignTarget>();
            int off;
            switch (d.Edge)
            {
                case DragEdge.Move:
                    Rectangle n = new Rectangle(s.X + dx, s.Y + dy, s.Width, s.Height);
                    // Left, right and center are tried against vertical targets, and the nearest
                    // one within 6 px wins; otherwise the grid is used. Y is handled the same way
                    // with top, bottom and middle.
                    if (SnapEdges(new[] { n.Left, n.Right, n.Left + n.Width / 2 },
                                  targets, true, out off)) n.X += off;
                    else if (snapGrid) n.X = Snap(n.X);
                    if (SnapEdges(new[] { n.Top, n.Bottom, n.Top + n.Height / 2 },
                                  targets, false, out off)) n.Y += off;
                    else if (snapGrid) n.Y = Snap(n.Y);
                    // When the parent is narrower than the block, pw minus width is negative and X
                    // ends at 0.
                    un.X = Math.Max(0, Math.Min(n.X, pw - s.Width));
                    un.Y = Math.Max(minTop, Math.Min(n.Y, maxTop));
                    break;
                case DragEdge.Left:
                    int l = s.Left + dx;
                    l = SnapEdges(new[] { l }, targets, true, out off) ? l + off
                        : (snapGrid ? Snap(l) : l);
                    // The left edge may not come within 60 px of the fixed right edge, which keeps
                    // the width at least 60.
                    l = Math.Max(0, Math.Min(l, s.Right - 60));
                    un = new Rectangle(l, s.Y, s.Right - l, s.Height);
                    break;
                case DragEdge.Right:
                    int r = s.Right + dx;
                    r = SnapEdges(new[] { r }, targets, true, out off) ? r + off
                        : (snapGrid ? Snap(r) : r);
                    r = Math.Min(pw, Math.Max(r, s.Left + 60));
                    un = new Rectangle(s.X, s.Y, r - s.X, s.Height);
                    break;
                case DragEdge.Bottom:
                    int b = s.Bottom + dy;
                    // Grid snapping applies to the height rather than the absolute bottom, so the
                    // top stays fixed. The height never drops below 40.
                    b = SnapEdges(new[] { b }, targets, false, out off) ? b + off
                        : (snapGrid ? s.Y + Snap(b - s.Y) : b);
                    un = new Rectangle(s.X, s.Y, s.Width, Math.Max(40, b - s.Y));
                    break;
            }
            parent.SuspendLayout();
            SetItemRect(d.Item, d.StartBounds, s, un);
            GrowContainersFor(d, d.Item);
            // بلوک تک‌عضوی: همسایه‌های پایینی را پایین می‌برد.
            if (d.Edge == DragEdge.Bottom && d.Item.Members.Length == 1 &&
                IsStackable(d.Item.Members[0]))
                PushBelow(d.Item.Members[0], d);
            // ResumeLayout(false) skips an immediate layout pass over the bounds just set.
            parent.ResumeLayout(false);
            ShowGuides(d.Item, targets);
            parent.Invalidate();
        }

        /// <summary>
        /// Pages report at least the width of pagProductProperty, so a narrower tab is measured as
        /// if it were that wide.
        /// </summary>
        private int ContainerWidth(Control parent)
        {
            return parent is RadPageViewPage
                   ? Math.Max(parent.ClientSize.Width, pagProductProperty.Width)
                   : parent.ClientSize.Width;
        }

        /// <summary>
        /// Builds snap lines from the block's siblings. Each eligible control gives left, right,
        /// center, top, bottom and middle lines, and controls belonging to another LayoutItem
        /// contribute that item's union once. The container itself adds only vertical lines at its
        /// center, left and right; on a page its height is stretched to reach the block's bottom.
        /// </summary>
        private List<AlignTarget> AlignTargets(LayoutItem item)
        {
            var list = new List<AlignTarget>();
            var parent = item.Parent;
            var seen = new HashSet<LayoutItem>();
            foreach (Control c in parent.Controls)
            {
                // Docked controls, the block's own members, guide panels and hidden controls are
                // ignored.
                if (c.Dock != DockStyle.None || item.Members.Contains(c) ||
                    _guides.Contains(c) || !IsSelfVisible(c)) continue;
                LayoutItem other;
                if (_itemOf.TryGetValue(c, out other))
                {
                    if (other.CodeHidden) continue;
                    if (!seen.Add(other)) continue;   // بلوک چندکاشی مثل گروهِ قیمت
                    AddTargets(list, other.Union, false);
                    continue;
                }
                AddTargets(list, c.Bounds, false);
            }

            int pw = ContainerWidth(parent);
            int ph = parent is RadPageViewPage ? Math.Max(parent.ClientSize.Height,
                     item.Union.Bottom) : parent.ClientSize.Height;
            var cont = new Rectangle(0, 0, pw, ph);
            foreach (int pos in new[] { pw / 2, 0, pw })
                list.Add(new AlignTarget { Vertical = true, Position = pos, From = 0, To = ph, Source = cont, Container = true });
            return list;
        }

        /// <summary>
        /// Each vertical line spans r's vertical extent and each horizontal line its horizontal
        /// extent; AddGuideLines uses these spans to choose and size guides.
        /// </summary>
        private static void AddTargets(List<AlignTarget> list, Rectangle r, bool container)
        {
            foreach (int x in new[] { r.Left, r.Right, r.Left + r.Width / 2 })
                list.Add(new AlignTarget { Vertical = true, Position = x, From = r.Top, To = r.Bottom, Source = r, Container = container });
            foreach (int y in new[] { r.Top, r.Bottom, r.Top + r.Height / 2 })
                list.Add(new AlignTarget { Vertical = false, Position = y, From = r.Left, To = r.Right, Source = r, Container = container });
        }

        /// <summary>
        /// Returns the signed offset that moves the closest edge onto the closest target of the
        /// given direction. best starts at 7, so only distances up to 6 count, and ties keep the
        /// first one found. Example: edges 103, 203 and 153 with a target at 100 give offset −3 and
        /// true.
        /// </summary>
        private static bool SnapEdges(int[] edges, List<AlignTarget> targets, bool vertical, out int offset)
        {
            offset = 0;
            int best = 7;
            foreach (var t in targets)
            {
                if (t.Vertical != vertical) continue;
                foreach (int e in edges)
                {
                    int o = t.Position - e;
                    if (Math.Abs(o) < best) { best = Math.Abs(o); offset = o; }
                }
            }
            return best <= 6;
        }

        /// <summary>
        /// Vertical guide rectangles are computed first, then horizontal ones. Guide panels are
        /// reused by index: surplus ones are removed from the end and disposed, new ones are
        /// created as needed, and each is moved into the block's parent and brought to the front.
        /// </summary>
        private void ShowGuides(LayoutItem item, List<AlignTarget> targets)
        {
            var parent = item.Parent;
            Rectangle u = item.Union;
            int pw = ContainerWidth(parent);
            var bounds = new List<Rectangle>();
            AddGuideLines(bounds, u, targets, true, pw);
            AddGuideLines(bounds, u, targets, false, pw);

            while (_guides.Count > bounds.Count)
            {
                var g = _guides[_guides.Count - 1];
                _guides.RemoveAt(_guides.Count - 1);
                if (g.Parent != null) g.Parent.Controls.Remove(g);
                g.Dispose();
            }
            for (int i = 0; i < bounds.Count; i++)
            {
                if (i == _guides.Count) _guides.Add(new Panel
                { BackColor = GuideColor, Enabled = false, TabStop = false });
                var g = _guides[i];
                if (g.Parent != parent)
                {
                    if (g.Parent != null) g.Parent.Controls.Remove(g);
                    parent.Controls.Add(g);
                }
                g.Bounds = bounds[i];
                g.BringToFront();
            }
        }

        /// <summary>
        /// Only targets lying exactly on one of the block's edges count, which is where snapping
        /// puts them. The match chosen prefers sibling targets over container ones, then the
        /// smallest gap along the other axis, which is 0 when they overlap. Every matching position
        /// from that same source is drawn, dropping the source's center line when there are
        /// several. Each line is 1 px thick, spans the source and the block plus 6 px at each end,
        /// and stays within the container.
        /// </summary>
        private static void AddGuideLines(List<Rectangle> bounds, Rectangle r,
            List<AlignTarget> targets, bool vertical, int width)
        {
            int[] edges = vertical
                ? new[] { r.Left, r.Right, r.Left + r.Width / 2 }
                : new[] { r.Top, r.Bottom, r.Top + r.Height / 2 };
            var matches = targets.Where(t => t.Vertical == vertical && edges.Contains(t.Position)).ToList();
            if (matches.Count == 0) return;
            int itemFrom = vertical ? r.Top : r.Left;
            int itemTo = vertical ? r.Bottom : r.Right;
            // نزدیک‌ترین ردیف (به فاصلهٔ محور عمودی) که هم‌تراز با این بلوک است.
            var best = matches.OrderBy(t => t.Container ? 1 : 0)
                              .ThenBy(t => Math.Max(0, Math.Max(t.From - itemTo, itemFrom - t.To))).First();
            var rows = matches.Where(t => t.Container == best.Container && t.Source == best.Source)
                              .Select(t => t.Position).Distinct().ToList();
            int dragged = vertical ? best.Source.Left + best.Source.Width / 2 : best.Source.Top + best.Source.Height / 2;
            if (rows.Count > 1) rows.Remove(dragged);
            int from = Math.Min(best.From, itemFrom), to = Math.Max(best.To, itemTo);
            foreach (int p in rows)
                bounds.Add(vertical
                    ? new Rectangle(Math.Max(0, Math.Min(p, width - 1)), from - 6, 1, to - from + 12)
                    : new Rectangle(from - 6, Math.Max(0, p - (p > 0 ? 1 : 0)), to - from + 12, 1));
        }

        /// <summary>
        /// Each guide is detached, its former parent is invalidated so the line is erased, and the
        /// guide is disposed before the list is emptied.
        /// </summary>
        private void ClearGuides()
        {
            foreach (var g in _guides)
            {
                if (g.Parent != null)
                {
                    var parent = g.Parent;
                    parent.Controls.Remove(g);
                    parent.Invalidate();
                }
                g.Dispose();
            }
            _guides.Clear();
        }

        /// <summary>
        /// Returns true when the key is consumed. Escape clears the selection. Ctrl+Z steps history
        /// back and Ctrl+R forward, but only without Shift or Alt and only when no drag is running;
        /// the key is consumed either way. All other keys need a selected, unlocked block.
        /// </summary>
        private bool DesignKey(Keys keys)
        {
            Keys code = keys & Keys.KeyCode;
            if (code == Keys.Escape)
            {
                SelectItem(null);
                return true;
            }
            if ((keys & Keys.Control) != 0 && (keys & (Keys.Shift | Keys.Alt)) == 0 &&
                (code == Keys.Z || code == Keys.R))
            {
                if (_drag == null) StepHistory(code == Keys.Z ? -1 : 1);
                return true;
            }

            var item = _selected;
            if (item == null || item.Locked) return false;

            // With Shift, arrows move 8 px instead of 1; Delete toggles the block's hidden state.
            int step = (keys & Keys.Shift) != 0 ? 8 : 1;
            int dx = 0, dy = 0;
            switch (code)
            {
                case Keys.Left: dx = -step; break;
                case Keys.Right: dx = step; break;
                case Keys.Up: dy = -step; break;
                case Keys.Down: dy = step; break;
                case Keys.Delete:
                    SetItemHidden(item, !item.Hidden);
                    return true;
                default:
                    return false;
            }
            // Every member moves by the same offset, each clamped at 0 on its own.
            foreach (Control c in item.Members)
                c.Location = new Point(Math.Max(0, c.Left + dx), Math.Max(0, c.Top + dy));
            // Containers grow permanently (no DragState), guides are shown for the new position,
            // and Checkpoint runs after every nudge.
            GrowContainersFor(null, item);
            ShowGuides(item, AlignTargets(item));
            item.Parent.Invalidate();
            Checkpoint();
            return true;
        }

        /// <summary>
        /// Builds a right-to-left context menu headed by the block's caption. Locked blocks only
        /// get a hint. Grid-managed blocks can be hidden, disabled or reset. Other blocks can also
        /// be moved into a container from TargetContainers, swapped with the previous or next
        /// control, edited if custom, or reset.
        /// </summary>
        private void ShowItemMenu(LayoutItem item, Point screen)
        {
            var menu = new ContextMenuStrip
            {
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                Font = clsUiFont.Make(9f, FontStyle.Regular)
            };
            menu.Items.Add(new ToolStripLabel(item.Caption + (item.IsCustomField ? "  (فیلد سفارشی)" : ""))
            { Font = clsUiFont.Make(9f, FontStyle.Bold), ForeColor = AccentColor });
            menu.Items.Add(new ToolStripSeparator());

            if (item.Locked)
            {
                menu.Items.Add(new ToolStripLabel(LockedHint) { ForeColor = Color.FromArgb(100, 116, 139) });
            }
            else if (item.GridManaged)
            {
                menu.Items.Add(new ToolStripMenuItem("مخفی", null, (s, e) => SetItemHidden(item, !item.Hidden))
                { Checked = item.Hidden, ShortcutKeyDisplayString = "Delete" });
                menu.Items.Add(new ToolStripMenuItem("غیرفعال (فقط نمایش، قابل تغییر نیست)", null,
                    (s, e) => SetItemDisabled(item, !item.Disabled))
                { Checked = item.Disabled });
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(new ToolStripLabel("جا و اندازه این کادر خودکار است.")
                { ForeColor = Color.FromArgb(100, 116, 139) });
                menu.Items.Add("نمایش و فعال بودن پیش\u200Cفرض", null, (s, e) => ResetItem(item));
            }
            else
            {
                var hide = new ToolStripMenuItem("مخفی", null, (s, e) => SetItemHidden(item, !item.Hidden))
                { Checked = item.Hidden, ShortcutKeyDisplayString = "Delete" };
                var disable = new ToolStripMenuItem("غیرفعال (فقط نمایش، قابل تغییر نیست)", null,
                    (s, e) => SetItemDisabled(item, !item.Disabled))
                { Checked = item.Disabled };
                menu.Items.Add(hide);
                menu.Items.Add(disable);

                var moveTo = new ToolStripMenuItem("انتقال به");
                foreach (var kv in TargetContainers(item))
                {
                    Control container = kv.Key;
                    // The per-iteration container variable is captured, so each entry moves the
                    // block to its own target.
                    moveTo.DropDownItems.Add(kv.Value, null, (s, e) =>
                    {
                        MoveItemTo(item, container);
                        SelectItem(item);
                    });
                }
                // The submenu is disabled when TargetContainers offers no container.
                moveTo.Enabled = moveTo.DropDownItems.Count > 0;
                menu.Items.Add(moveTo);
                menu.Items.Add("جابجایی با کنترل قبلی", null, (s, e) => MoveItemStep(item, -1));
                menu.Items.Add("جابجایی با کنترل بعدی", null, (s, e) => MoveItemStep(item, 1));
                menu.Items.Add(new ToolStripSeparator());
                if (item.IsCustomField)
                    menu.Items.Add("ویرایش فیلد...", null, (s, e) => EditCustomField(item));
                menu.Items.Add("جای و اندازه پیش\u200Cفرض", null, (s, e) => ResetItem(item));
            }

            // Disposal is posted with BeginInvoke instead of being done inside the menu's own
            // Closed handler.
            menu.Closed += (s, e) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(screen);
        }

        /// <summary>
        /// Edits the custom field behind a block, matched by FieldID. It returns silently when the
        /// field is not found or the dialog is not confirmed with OK. After OK, the current layout
        /// is saved before customization is reloaded. In design mode, every block's state is then
        /// reapplied, its parent's design painting is hooked again, and a Checkpoint is taken.
        /// </summary>
        private void EditCustomField(LayoutItem item)
        {
            if (!item.IsCustomField) return;
            var field = clsProductCustomization.AllFields()
                .FirstOrDefault(f => f.FieldID == item.Field.FieldID);
            if (field == null) return;

            using (var dlg = new frmProductFieldEdit(field, FieldTabChoices()))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
            }

            SaveCurrentLayout();
            ReloadCustomization();
            if (_designMode)
            {
                foreach (var i in _layoutItems)
                {
                    ApplyState(i);
                    HookDesignPaint(i.Parent);
                }
                Checkpoint();
            }
        }

        /// <summary>
        /// Finds the container under a screen point on the selected page. That page must not be
        /// pagVisitor, must be visible and must contain the point. The method descends through the
        /// first visible child containing the point at each level, skipping the block's members and
        /// guides, and remembers the deepest one IsDropContainer accepts. It returns null if that
        /// container lies inside the block.
        /// </summary>
        private Control DropContainerAt(Point screen, LayoutItem item)
        {
            var page = radPageView1.SelectedPage;
            if (page == null || page == pagVisitor || !page.Visible ||
                !page.ClientRectangle.Contains(page.PointToClient(screen)))
                return null;

            Control root = page, target = page;
            for (; ; )
            {
                Point p = target.PointToClient(screen);
                Control deepest = null;
                // In WinForms the first control in Controls is the front-most, so break keeps the
                // top one.
                foreach (Control c in target.Controls)
                    if (c.Visible && !item.Members.Contains(c) && !_guides.Contains(c) &&
                        c.Bounds.Contains(p)) { deepest = c; break; }
                if (deepest == null) break;
                if (IsDropContainer(deepest)) root = deepest;
                target = deepest;
            }
            return IsInsideItem(root, item) ? null : root;
        }

        /// <summary>
        /// Accepts a named control that is a page, a SettingsCard or some block's default parent.
        /// It must not be a LoginField or sit inside a hidden or multi-member block. Its name must
        /// also occur exactly once in the form's control tree.
        /// </summary>
        private bool IsDropContainer(Control c)
        {
            if (string.IsNullOrEmpty(c.Name) || c is LoginField) return false;
            if (!(c is RadPageViewPage) && !(c is SettingsCard) &&
                !_layoutItems.Any(i => i.DefaultParent == c)) return false;
            for (Control p = c; p != null && p != this; p = p.Parent)
                if (_itemOf.TryGetValue(p, out LayoutItem o) && (o.Hidden || o.Members.Length > 1))
                    return false;
            return Controls.Find(c.Name, true).Length == 1;
        }

        /// <summary>
        /// Hit-tests the Telerik element tree and climbs from the element under the point to its
        /// RadPageViewItem, so inner parts of a tab header still find its page. Returns null
        /// outside a header.
        /// </summary>
        private RadPageViewPage TabPageAt(Point screen)
        {
            var point = radPageView1.PointToClient(screen);
            if (!radPageView1.ClientRectangle.Contains(point)) return null;

            Telerik.WinControls.RadElement el = radPageView1.ElementTree.GetElementAtPoint(point);
            while (el != null)
            {
                if (el is RadPageViewItem item) return item.Page;
                el = el.Parent;
            }
            return null;
        }

        private static readonly Color AccentColor = Color.FromArgb(37, 99, 235);
        private static readonly Color EditColor = Color.FromArgb(220, 38, 38);
        private static readonly Color TitleColor = Color.FromArgb(17, 24, 39);
        private static readonly string[] DefaultHiddenKeys =
            { "stuffId", "barcode", "factoryType", "factory", "pointOfOrder", "productType" };
        /// <summary>
        /// Reflected handle to Control's non-public GetState method, looked up once for the class.
        /// </summary>
        private static readonly MethodInfo getState =
            typeof(Control).GetMethod("GetState", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly Color GuideColor = Color.FromArgb(236, 72, 153);

        private sealed class GridCell
        {
            public string Key;         // LayoutItem.Key بلوک دارنده
            public Control Panel, Label, Field;
            public Func<bool> Present; // قابل نمایش است؟
            public int Span = 4;       // چند ستون از کارت جا می‌گیرد
        }

        private sealed class GridRow
        {
            public bool NoFill;
            public bool Units;
            public readonly List<GridCell> Cells = new List<GridCell>();
        }

        private sealed partial class TypeLegend : Control
        {
            private const int RowHeight = 28;
            public event Action<byte> TypeClicked;
        }
    }
}
