/*
 * Handles the customer form's layout designer and its custom field values. Designer commands hide,
 * disable, reset, swap or move layout items and tabs, and each ends with InvalidateDesign and
 * Checkpoint. Hiding or showing a flow item can also re-share the width of its row through
 * RowColumns, RowRun, RunGap and LayoutRow. Anything that reads or sets positions for reset or
 * save runs with every page unscrolled and rescrolls in a finally block. Saving writes only the
 * differences from the defaults and rebuilds _savedLayout, while the value methods move custom
 * field text between the inputs and clsCustomerCustomization.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
    partial class frmCustomer
    {
        #region Layout designer

        /// <summary>
        /// Tracks the page in _hiddenTabs so that saving writes a "tab:" row for it, and collapses
        /// or restores its tab strip item.
        /// </summary>
        internal void SetTabHidden(RadPageViewPage page, bool hidden)
        {
            if (hidden) _hiddenTabs.Add(page); else _hiddenTabs.Remove(page);
            page.Item.Visibility = hidden ? ElementVisibility.Collapsed : ElementVisibility.Visible;
            // A collapsed page must not stay selected, so selection falls back to
            // radPageViewPage1.
            if (hidden && radPageView1.SelectedPage == page)
                radPageView1.SelectedPage = radPageViewPage1;
        }

        /// <summary>
        /// Locked items ignore the request. Rows are re-flowed only on a real change: hiding a
        /// visible item offers to fill its row, showing a hidden one makes room for it, and setting
        /// the same state again does neither.
        /// </summary>
        internal void SetItemHidden(LayoutItem item, bool hidden)
        {
            if (item.Locked)
                return;

            // Read before the assignment below, because the transition test needs the old value.
            bool wasHidden = item.Hidden;
            item.Hidden = hidden;
            ApplyState(item);
            InvalidateDesign(item);
            if (hidden && !wasHidden) OfferFillRow(item);
            else if (!hidden && wasHidden) MakeRoomInRow(item);
            Checkpoint();
        }

        /// <summary>
        /// Only the form's own boxes are a part of the row - the group's
        /// own title and frame, and the caption of a matching box, are
        /// not. Otherwise the "whole row" would always mean the entire
        /// (pale) row of fixed items, and there would be nothing to fill.
        /// </summary>
        private static bool IsFixedItem(LayoutItem i)
        {
            // A locked item that is WidthOnly does not count as fixed, so it flows with the row
            // like any other box.
            return i.Locked && !i.WidthOnly;
        }

        /// <summary>
        /// A flow item is one whose first member is not docked and is neither a page nor a
        /// LoginField. Members[0] must exist.
        /// </summary>
        private static bool IsFlowItem(LayoutItem i)
        {
            Control main = i.Members[0];
            return main.Dock == DockStyle.None
                   && !(main is RadPageViewPage)
                   && !(main is LoginField);
        }

        /// <summary>
        /// The flow items of this item's own row and what is in which
        /// column of it, ordered. An item belongs to the row when at least
        /// half of the smaller height of the two overlaps.
        /// </summary>
        private List<RowColumn> RowColumns(LayoutItem item)
        {
            Rectangle mine = item.Union;
            // Candidates are the other items under the same parent that flow, are hidden neither
            // by the user nor by code, and whose first member is visible itself.
            var items = _layoutItems
                .Where(i => i != item && i.Parent == item.Parent && IsFlowItem(i) && !i.Hidden
                            && !i.CodeHidden && IsSelfVisible(i.Members[0]))
                .Where(i =>
                {
                    Rectangle u = i.Union;
                    // Example: mine spans tops 100 to 130 and u spans 115 to 155, so overlap is
                    // 15. Then 15*2 = 30 >= min(30, 40) and u is in the row. If u started at 116,
                    // 28 < 30 and it would be left out.
                    int overlap = Math.Min(mine.Bottom, u.Bottom) - Math.Max(mine.Top, u.Top);
                    return overlap > 0 && overlap * 2 >= Math.Min(mine.Height, u.Height);
                })
                .OrderBy(i => i.Union.Left)
                .ToList();

            var result = new List<RowColumn>();
            // The items are sorted by Left. One that starts at or past the current column's right
            // edge opens a new column; one that overlaps it horizontally stacks into the same
            // column and widens it.
            foreach (LayoutItem member in items)
            {
                Rectangle u = member.Union;
                RowColumn column = result.Count > 0 ? result[result.Count - 1] : null;
                if (column == null || u.Left >= column.Right)
                {
                    column = new RowColumn { Left = u.Left, Right = u.Right };
                    result.Add(column);
                }
                column.Items.Add(member);
                column.Right = Math.Max(column.Right, u.Right);
                // A single fixed member makes the whole column fixed, and a fixed column bounds a
                // run in RowRun.
                if (IsFixedItem(member)) column.Fixed = true;
            }

            var self = new RowColumn { Left = mine.Left, Right = mine.Right, IsSelf = true };
            self.Items.Add(item);
            // The item itself is always a separate column, even when it overlaps a neighbour. It
            // goes before the first column whose Left is at or past its own Left, or at the end
            // when there is none.
            int at = result.FindIndex(c => c.Left >= mine.Left);
            result.Insert(at < 0 ? result.Count : at, self);

            return result;
        }

        /// <summary>
        /// Which part of the row this item is in - where a fixed item
        /// separates two parts that are laid out on their own and never
        /// take each other's space.
        /// </summary>
        private static void RowRun(List<RowColumn> columns, out int first, out int last)
        {
            // RowColumns always inserts the self column, so self is found. The run spreads outward
            // until a fixed column, which is not part of it. Example: [A, F(fixed), self, B, C]
            // gives first = 2 and last = 4.
            int self = columns.FindIndex(c => c.IsSelf);
            first = last = self;
            while (first > 0 && !columns[first - 1].Fixed) first--;
            while (last < columns.Count - 1 && !columns[last + 1].Fixed) last++;
        }

        /// <summary>
        /// The gap the row was laid out with - the smallest gap between two
        /// neighbouring items, which does not count whatever happens to be
        /// further away.
        /// </summary>
        private static int RunGap(List<RowColumn> columns, int first, int last)
        {
            // Only positive distances count. Touching or overlapping neighbours add nothing, and a
            // run with no positive gap, such as a single column, falls back to 10.
            int gap = int.MaxValue;
            for (int i = first + 1; i <= last; i++)
            {
                int delta = columns[i].Left - columns[i - 1].Right;
                if (delta > 0) gap = Math.Min(gap, delta);
            }
            return gap == int.MaxValue ? 10 : gap;
        }

        /// <summary>
        /// Moves the column's items as a whole to the new left and width -
        /// horizontal positions and widths only.
        /// </summary>
        private static void SetColumnRect(RowColumn col, int left, int width)
        {
            // Every member is scaled by the same factor about the column's left edge. A column
            // with no width keeps widths unchanged.
            double scale = col.Width > 0 ? (double)width / col.Width : 1;
            foreach (LayoutItem member in col.Items)
            {
                Rectangle u = member.Union;
                int mw = Math.Max(10, (int)Math.Round(u.Width * scale));
                // Only horizontal values change; Y and height are kept. Example: a column at 100
                // with width 200, moved to 50 with width 300, gives scale 1.5, so a member at 140
                // with width 100 ends at 110 with width 150.
                Rectangle to = new Rectangle(left + (int)Math.Round((u.Left - col.Left) * scale), u.Y, mw, u.Height);
                SetItemRect(member, CurrentBounds(member), u, to);
            }
            // The column's extent is updated so that anything reading it afterwards sees the new
            // place.
            col.Left = left;
            col.Right = left + width;
        }

        private void OfferFillRow(LayoutItem hiddenItem)
        {
            // Fixed and non-flow items never trigger a re-flow.
            if (!IsFlowItem(hiddenItem) || IsFixedItem(hiddenItem)) return;

            List<RowColumn> columns = RowColumns(hiddenItem);
            int first, last;
            RowRun(columns, out first, out last);

            var others = new List<RowColumn>();
            // The hidden item's own column is left out; the other columns of its run will share
            // the space.
            for (int i = first; i <= last; i++) if (!columns[i].IsSelf) others.Add(columns[i]);
            if (others.Count == 0) return;

            // The run may begin with the hidden column itself, so its left edge is kept as the row
            // start.
            int rowLeft = columns[first].Left;
            int rowRight = columns.Skip(first).Take(last - first + 1).Max(c => c.Right);
            int gap = RunGap(columns, first, last);
            // Example: the run spans 0 to 600 with gap 10 and two others of widths 200 and 150.
            // Then avail = 600 - 10 = 590 and sum = 350, so there is room to grow. When avail <=
            // sum, hiding freed nothing and no question is asked.
            int avail = rowRight - rowLeft - gap * (others.Count - 1);
            int sum = others.Sum(m => m.Width);
            if (sum <= 0 || avail <= sum) return;

            // Asks a Yes/No question. Any other answer leaves the row as it is, while the item
            // stays hidden because Hidden was set before this call.
            if (AppMessageBox.Show(Form.ActiveForm ?? this,
                    "«" + hiddenItem.Caption + "» مخفی شد." + "\n" +
                    "بقیه کنترل\u200Cهای این ردیف به تناسب اندازه\u200Cشان بزرگ شوند تا ردیف پر شود؟" + "\n" +
                    "(با نمایش دوباره، اندازه\u200Cها به همین نسبت کوچک می\u200Cشوند.)",
                    "پر کردن ردیف", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // Passing null and 0 for self is only valid because the others list holds no self
            // column.
            LayoutRow(others, rowLeft, avail, sum, gap, null, 0);
            if (hiddenItem.Parent != null) hiddenItem.Parent.Invalidate();
        }

        /// <summary>
        /// Places the columns left to right from rowLeft, one gap apart. A self column keeps
        /// selfWidth, and the other columns split avail in proportion to col.Width / sum.
        /// </summary>
        private static void LayoutRow(List<RowColumn> ordered, int rowLeft, int avail, int sum, int gap,
            LayoutItem self, int selfWidth)
        {
            int x = rowLeft;
            int assigned = 0;
            RowColumn last = ordered.LastOrDefault(c => !c.IsSelf);
            foreach (RowColumn col in ordered)
            {
                if (col.IsSelf)
                {
                    // Reached only when ordered contains the self column, and then self must be
                    // non-null.
                    Rectangle u = self.Union;
                    SetItemRect(self, CurrentBounds(self), u, new Rectangle(x, u.Y, selfWidth, u.Height));
                    x += selfWidth + gap;
                }
                else
                {
                    // The last non-self column takes what is left, so rounding can neither leave a
                    // gap nor overflow. Example: avail 590 and widths 200 and 150 give
                    // round(337.14) = 337 and then 253, and 347 + 253 ends at 600.
                    int w = col == last ? avail - assigned : (int)Math.Round(avail * (double)col.Width / sum);
                    assigned += w;
                    SetColumnRect(col, x, w);
                    x += w + gap;
                }
            }
        }

        /// <summary>
        /// Showing a box the user had hidden gives back the width removing it
        /// took. What was taken out is re-shared between the other columns of
        /// the row in proportion to their widths - so a neighbour that only
        /// lost a little gives it back as a little, rather than a fixed step.
        /// </summary>
        private void MakeRoomInRow(LayoutItem shown)
        {
            // The counterpart of OfferFillRow, used when an item goes from hidden to shown. It
            // asks no question.
            if (!IsFlowItem(shown) || IsFixedItem(shown)) return;

            List<RowColumn> columns = RowColumns(shown);
            int first, last;
            RowRun(columns, out first, out last);

            // Unlike OfferFillRow, the run keeps the self column so that LayoutRow places the
            // shown item in its slot.
            List<RowColumn> run = columns.Skip(first).Take(last - first + 1).ToList();
            List<RowColumn> others = run.Where(c => !c.IsSelf).ToList();
            if (others.Count == 0) return;

            // Does this item line up with something still there? If not, this
            // is not the part of the row it was, and re-sharing would only
            // drag unrelated boxes around - showing it from scratch is all.
            Rectangle mine = shown.Union;
            if (!others.Any(o => o.Left < mine.Right && o.Right > mine.Left)) return;

            int rowLeft = run.Min(c => c.Left);
            int rowRight = run.Max(c => c.Right);
            int gap = RunGap(columns, first, last);
            // The shown item keeps its own width, and one more column means others.Count gaps.
            // Example: span 0 to 600, own width 150, gap 10 and two others give avail = 600 - 150
            // - 20 = 430.
            int avail = rowRight - rowLeft - mine.Width - gap * others.Count;
            int sum = others.Sum(m => m.Width);
            // The others must keep at least 40 pixels per column in total; otherwise nothing is
            // re-shared and the item simply reappears.
            if (sum <= 0 || avail < others.Count * 40) return;

            LayoutRow(run, rowLeft, avail, sum, gap, shown, mine.Width);
            if (shown.Parent != null) shown.Parent.Invalidate();
        }

        /// <summary>
        /// Disabling never re-flows the row, because the item keeps its space.
        /// </summary>
        internal void SetItemDisabled(LayoutItem item, bool disabled)
        {
            if (item.Locked)
                return;

            item.Disabled = disabled;
            ApplyState(item);
            InvalidateDesign(item);
            Checkpoint();
        }

        internal void ResetItem(LayoutItem item)
        {
            if (item.Locked)
                return;

            // The default position is restored in unscrolled coordinates. The finally block
            // rescrolls the pages even if the reset throws.
            var scrolled = UnscrollPages();
            try { ResetItemPosition(item); }
            finally { RescrollPages(scrolled); }
            // Hidden goes back to its default rather than to false, and Disabled is always
            // cleared.
            item.Hidden = IsDefaultHidden(item);
            item.Disabled = false;
            ApplyState(item);
            InvalidateDesign(item);
            Checkpoint();
        }

        internal void MoveItemStep(LayoutItem item, int direction)
        {
            if (item.Locked)
                return;

            // Boxes are ordered going across the page (top to bottom, right to
            // left); this finds whichever box comes after (or before) this one
            // and swaps the places of the two.
            List<LayoutItem> all = _layoutItems
                .Where(i => i.Parent == item.Parent && !i.Locked && !i.CodeHidden)
                .OrderBy(i => i.Union.Top / 8).ThenByDescending(i => i.Union.Right)
                .ToList();
            int from = all.IndexOf(item);
            int to = from + direction;
            // from is -1 when the item is not in the list, for example when it is CodeHidden.
            if (from < 0 || to < 0 || to >= all.Count)
                return;

            LayoutItem other = all[to];
            // Both unions are read before either move, because SetItemRect changes them. The items
            // swap position and width, and each keeps its own height.
            Rectangle i1 = item.Union, i2 = other.Union;
            SetItemRect(item, CurrentBounds(item), i1, new Rectangle(i2.X, i2.Y, i2.Width, i1.Height));
            SetItemRect(other, CurrentBounds(other), i2, new Rectangle(i1.X, i1.Y, i1.Width, i2.Height));
            InvalidateDesign(item);
            Checkpoint();
        }

        /// <summary>
        /// The way to get between the form's tabs without dragging past the
        /// edge of the form: the item is put wherever there is room in the
        /// chosen place.
        /// </summary>
        internal void MoveItemTo(LayoutItem item, Control container)
        {
            // Moving into a container that sits inside the item itself is refused, as is moving to
            // the current parent.
            if (item.Locked || container == null || container == item.Parent || IsInsideItem(container, item))
                return;

            Rectangle from = item.Union;
            // The free spot is found in the target before reparenting.
            Point to = FindFreeSpot(container, from.Size, item);

            Control oldParent = item.Parent;
            Reparent(item, container);
            // Every member shifts by the offset from the old union origin to the spot and keeps
            // its size. Example: union at (40,20) and spot (200,60) move a member at (50,20) to
            // (210,60).
            foreach (Control member in item.Members)
            {
                Rectangle r = RectOf(member);
                SetRect(member, new Rectangle(r.X - from.X + to.X, r.Y - from.Y + to.Y, r.Width, r.Height));
            }
            // The old parent is repainted so that nothing of the item is left drawn there.
            if (oldParent != null) oldParent.Invalidate();

            InvalidateDesign(item);
            Checkpoint();
        }

        /// <summary>
        /// The place an item can be sent to: the container the designer picked
        /// for it, and every tab except the one it is on now.
        /// </summary>
        internal List<KeyValuePair<Control, string>> TargetContainers(LayoutItem item)
        {
            var targets = new List<KeyValuePair<Control, string>>();
            // The default parent is listed only when the item has left it and it is not a tab
            // page. Tab pages come only from the loop below.
            if (item.DefaultParent != null && item.DefaultParent != item.Parent
                && !(item.DefaultParent is RadPageViewPage))
                targets.Add(new KeyValuePair<Control, string>(item.DefaultParent,
                    "جای اصلی (" + ContainerCaption(item.DefaultParent) + ")"));
            // The current tab, locked tabs and tabs that lie inside the item are left out.
            foreach (RadPageViewPage page in FormPages)
                if (page != item.Parent && !IsLockedPage(page) && !IsInsideItem(page, item))
                    targets.Add(new KeyValuePair<Control, string>(page, "تب «" + page.Text + "»"));
            return targets;
        }

        internal string LocationText(LayoutItem item)
        {
            return ContainerCaption(item.Parent);
        }

        /// <summary>
        /// A place as the designer names it: the tab it is on and, inside a card,
        /// the card's own title.
        /// </summary>
        private string ContainerCaption(Control container)
        {
            string card = null;
            // Walks up from the container to the form and remembers the innermost SettingsCard
            // with a non-empty title. The first page found returns "page › card" or the page text
            // alone. With no page, the result is the card title, or "" when there is none.
            for (Control top = container; top != null && top != this; top = top.Parent)
            {
                SettingsCard sc = top as SettingsCard;
                if (sc != null && card == null && sc.Title.Length > 0) card = sc.Title;
                RadPageViewPage page = top as RadPageViewPage;
                if (page != null) return card != null ? page.Text + " › " + card : page.Text;
            }
            return card ?? "";
        }

        internal List<KeyValuePair<string, string>> FieldTabChoices()
        {
            // Pairs each unlocked page's Name with its displayed Text.
            return FormPages.Where(p => !IsLockedPage(p)).Select(p => new KeyValuePair<string, string>(p.Name, p.Text)).ToList();
        }

        /// <summary>
        /// Snapshot of each member's rectangle, taken before a move so that SetItemRect works from
        /// the starting positions even after members change.
        /// </summary>
        private static Dictionary<Control, Rectangle> CurrentBounds(LayoutItem item)
        {
            return item.Members.ToDictionary(c => c, c => RectOf(c));
        }

        /// <summary>
        /// Moves an item as a whole: the union is moved to the new union and
        /// every member keeps its own offset, scaled to the new width (only the
        /// last member grows to the new height when the item can be resized).
        /// </summary>
        private static void SetItemRect(LayoutItem item, Dictionary<Control, Rectangle> start,
            Rectangle from, Rectangle to)
        {
            // Horizontal offsets and widths scale with the union width, while vertical offsets
            // stay as they are. Example: from width 200 to 300 gives scale 1.5, so an offset of 20
            // becomes 30. Widths never go below 10.
            double scale = from.Width > 0 ? (double)to.Width / from.Width : 1;
            int grow = to.Height - from.Height;
            Control last = item.Members[item.Members.Length - 1];
            foreach (Control member in item.Members)
            {
                Rectangle r = start[member];
                int x = to.X + (int)Math.Round((r.X - from.X) * scale);
                int w = Math.Max(10, (int)Math.Round(r.Width * scale));
                // The height difference goes to the last member only, and only when
                // CanResizeHeight is set. It never falls below 24.
                int h = member == last && item.CanResizeHeight ? Math.Max(24, r.Height + grow) : r.Height;
                SetRect(member, new Rectangle(x, to.Y + (r.Y - from.Y), w, h));
            }
        }

        private List<KeyValuePair<Control, int>> UnscrollPages()
        {
            var scrolled = new List<KeyValuePair<Control, int>>();
            foreach (RadPageViewPage page in FormPages)
            {
                // Only pages that were actually shifted are recorded, with their offsets, so that
                // RescrollPages can put them back.
                int dy = PageScroller.Unscroll(page);
                if (dy != 0) scrolled.Add(new KeyValuePair<Control, int>(page, dy));
            }
            return scrolled;
        }

        private static void RescrollPages(List<KeyValuePair<Control, int>> scrolled)
        {
            foreach (KeyValuePair<Control, int> page in scrolled) PageScroller.Rescroll(page.Key, page.Value);
        }

        internal void SaveCurrentLayout()
        {
            // Bounds are saved in unscrolled coordinates. The finally block restores scrolling
            // even when the save throws.
            var scrolled = UnscrollPages();
            try { SaveCurrentLayoutCore(); }
            finally { RescrollPages(scrolled); }
        }

        private void SaveCurrentLayoutCore()
        {
            // Only fields that still exist are kept, so the saved rows cannot
            // point at what is gone.
            HashSet<int> known = null;
            // If the field list cannot be read, known stays null and custom-field rows are kept
            // without that filter.
            try
            {
                known = new HashSet<int>(clsCustomerCustomization.AllFields().Select(f => f.FieldID));
            }
            catch (Exception)
            {
            }

            var rows = new List<ProductLayoutItem>();
            foreach (LayoutItem item in _layoutItems)
            {
                // Locked items that are not WidthOnly are never stored; this is the same test as
                // IsFixedItem.
                if (item.Locked && !item.WidthOnly)
                    continue;
                if (item.IsCustomField && known != null && !known.Contains(item.Field.FieldID))
                    continue;

                // A row is written only when the item differs from its default. That means it sits
                // under another parent, a member is off its default bounds or has none, it is a
                // custom field, its Hidden differs from the default, or it is disabled.
                bool onNewTab = item.Parent != item.DefaultParent;
                bool moved = item.IsCustomField
                                 || item.Members.Any(c =>
                                 {
                                     Rectangle r;
                                     return !item.DefaultBounds.TryGetValue(c, out r) || r != RectOf(c);
                                 });
                if (onNewTab || moved || item.Hidden != IsDefaultHidden(item) || item.Disabled)
                    rows.Add(new ProductLayoutItem
                    {
                        ItemKey = item.Key,
                        ContainerName = (onNewTab && item.Parent != null) ? item.Parent.Name : "",
                        Bounds = (onNewTab || moved) ? SerializeBounds(item) : "",
                        Hidden = item.Hidden,
                        Disabled = item.Disabled
                    });
            }
            // Hidden tabs are stored as extra rows whose key is "tab:" plus the page name.
            foreach (RadPageViewPage page in _hiddenTabs)
                rows.Add(new ProductLayoutItem { ItemKey = "tab:" + page.Name, Hidden = true });

            clsCustomerCustomization.SaveLayout(clsCustomerCustomization.Profile, rows);
            // After a successful save, _savedLayout mirrors exactly what was written, keyed by
            // ItemKey.
            _savedLayout = rows.ToDictionary(i => i.ItemKey);
        }

        private void RevertLayout()
        {
            UnscrollPages();
            // Cancelling must also undo designer moves of items the customer
            // had never moved, so the defaults are restored first.
            RestoreDefaults();
            // A failed read is logged, and ApplySavedLayout then applies whatever _savedLayout
            // held before.
            try { _savedLayout = clsCustomerCustomization.Layout(clsCustomerCustomization.Profile); }
            catch (Exception exception) { clsErrorLog.Write(exception, "چیدمان فرم اشخاص"); }
            ApplySavedLayout();
        }

        private void ResetWholeLayout()
        {
            // Button2 is the default, so pressing Enter does not reset.
            if (AppMessageBox.Show("جای همه کنترل\u200Cها، نمایش و فعال بودن آنها و تب\u200Cهای اصلی به حالت پیش\u200Cفرض برگردد؟" + "\n(فیلدها و تب\u200Cهای سفارشی و مقدارهایشان حذف نمی\u200Cشوند.)",
                    "بازگشت به چیدمان پیش\u200Cفرض", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            // If the reset cannot be stored, a warning is shown and the form is neither changed
            // nor reloaded.
            try { clsCustomerCustomization.ResetLayout(clsCustomerCustomization.Profile); }
            catch (Exception exception)
            {
                AppMessageBox.Show("چیدمان پیش\u200Cفرض ذخیره نشد:\n" + exception.Message, "سفارشی\u200Cسازی",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Design mode is left before the reload.
            if (_designMode) ExitDesignMode(false);
            ReloadCustomization();
        }

        private void OpenCustomizeDialog()
        {
            // Design mode is ended before the dialog opens.
            if (_designMode) ExitDesignMode(true);
            DialogResult result;
            try
            {
                using (frmCustomerCustomize dialog = new frmCustomerCustomize(this))
                    result = dialog.ShowDialog(this);

                // OK and Yes both keep the changes, and every other result reverts them.
                if (result == DialogResult.OK || result == DialogResult.Yes) SaveCurrentLayout();
                else RevertLayout();
            }
            catch (Exception exception)
            {
                clsErrorLog.Write(exception, "سفارشی\u200Cسازی فرم اشخاص");
                AppMessageBox.Show("ذخیره تنظیمات با خطا روبرو شد:\n" + exception.Message, "سفارشی\u200Cسازی",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // After a failure the result is treated as Cancel, so design mode is not entered.
                result = DialogResult.Cancel;
            }
            // Yes also means the user asked to continue in the designer.
            if (result == DialogResult.Yes) EnterDesignMode();
        }

        internal void CommitAndReload()
        {
            // Saves first so that the reload picks up the current layout.
            SaveCurrentLayout();
            ReloadCustomization();
        }

        #endregion

        #region Custom field values

        /// <summary>
        /// Converts an input to its stored text. For YesNo combos, index 1 gives "1", index 2 gives
        /// "0" and anything else gives "". For other combos, index 0 counts as no choice.
        /// </summary>
        private static string ReadInput(LayoutItem item)
        {
            ProductCustomField field = item.Field;
            var combo = item.Input as ComboBox;
            if (combo != null)
            {
                if (field.FieldType == ProductFieldType.YesNo)
                    return combo.SelectedIndex == 1 ? "1" : combo.SelectedIndex == 2 ? "0" : "";
                return combo.SelectedIndex > 0 ? combo.SelectedItem.ToString() : "";
            }
            string text = (item.Input.Text ?? "").Trim();
            if (text.Length == 0) return "";
            decimal number;
            switch (field.FieldType)
            {
                case ProductFieldType.Number:
                case ProductFieldType.Amount:
                    // Numbers are stored in invariant culture. Text that does not parse, or a date
                    // that does not normalize, is returned as typed so that validation can report
                    // it.
                    return clsProductCustomization.TryNumber(text, out number)
                        ? number.ToString(System.Globalization.CultureInfo.InvariantCulture) : text;
                case ProductFieldType.Date:
                    return clsProductCustomization.NormalizeDate(text) ?? text;
                default:
                    return text;
            }
        }

        /// <summary>
        /// The reverse of ReadInput. YesNo combos also accept the two stored words as well as "1"
        /// and "0", and an unknown or empty value selects index 0.
        /// </summary>
        private static void WriteInput(LayoutItem item, string stored)
        {
            stored = stored ?? "";
            ProductCustomField field = item.Field;
            var combo = item.Input as ComboBox;
            if (combo != null)
            {
                if (field.FieldType == ProductFieldType.YesNo)
                    combo.SelectedIndex = stored == "1" || stored == "بله" ? 1 : stored == "0" || stored == "خیر" ? 2 : 0;
                else
                {
                    int index = combo.Items.IndexOf(stored);
                    // A stored value missing from the list is added so that it is not lost. An
                    // empty value selects index 0.
                    if (index < 0 && stored.Length > 0) { combo.Items.Add(stored); index = combo.Items.Count - 1; }
                    combo.SelectedIndex = Math.Max(0, index);
                }
                return;
            }
            if (field.FieldType == ProductFieldType.Amount)
            {
                decimal number;
                // Amounts are shown with grouping and up to two decimals, so 1234567.5 becomes
                // "1,234,567.5". Number fields are shown as stored.
                item.Input.Text = clsProductCustomization.TryNumber(stored, out number)
                    ? number.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture) : stored;
            }
            else item.Input.Text = stored;
        }

        private Dictionary<int, string> CollectCustomValues()
        {
            var values = new Dictionary<int, string>();
            // Keyed by FieldID, so a later item with the same field overwrites an earlier one.
            foreach (LayoutItem item in CustomFieldItems())
                values[item.Field.FieldID] = ReadInput(item);
            return values;
        }

        private void ClearCustomValues()
        {
            foreach (LayoutItem item in CustomFieldItems())
                WriteInput(item, frmProduct.DefaultValueOf(item.Field));
        }

        private void LoadCustomValues(long customerId)
        {
            Dictionary<int, string> values;
            // A failed read is logged and every input is then written with "" instead of its
            // default.
            try { values = clsCustomerCustomization.Values(customerId); }
            catch (Exception exception)
            {
                clsErrorLog.Write(exception, "خواندن فیلدهای سفارشی شخص");
                values = new Dictionary<int, string>();
            }
            foreach (LayoutItem item in CustomFieldItems())
            {
                string text;
                WriteInput(item, values.TryGetValue(item.Field.FieldID, out text) ? text : "");
            }
        }

        private bool ValidateCustomFields()
        {
            foreach (LayoutItem item in CustomFieldItems())
            {
                ProductCustomField field = item.Field;
                // Combos go through ReadInput so that the placeholder counts as empty, while text
                // boxes are checked as typed and trimmed.
                string text = item.Input is ComboBox ? ReadInput(item) : (item.Input.Text ?? "").Trim();
                string message = null;
                if (text.Length == 0)
                {
                    // Required applies only to a field the user can actually fill: one that is not
                    // hidden, disabled or code-hidden.
                    if (field.Required && !item.Hidden && !item.Disabled && !item.CodeHidden)
                        message = "وارد کردن «" + field.Caption + "» الزامیست.";
                }
                else
                {
                    decimal number;
                    if (field.IsNumeric && !clsProductCustomization.TryNumber(text, out number))
                        message = "مقدار «" + field.Caption + "» باید عدد باشد.";
                    else if (field.FieldType == ProductFieldType.Date && clsProductCustomization.NormalizeDate(text) == null)
                        message = "تاریخ «" + field.Caption + "» معتبر نیست؛ به شکل 1403/05/20 وارد کنید.";
                }
                if (message == null) continue;

                // Stops at the first bad field: shows its page, shows the message, focuses the
                // input and returns false, leaving any later fields unchecked.
                RadPageViewPage owner = PageOf(item.Input);
                if (owner != null) radPageView1.SelectedPage = owner;
                AppMessageBox.Show(message, field.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                item.Input.Focus();
                return false;
            }
            return true;
        }

        private void SaveCustomValues(long customerId)
        {
            // Nothing is saved for a customer id of zero or less, or when the form has no custom
            // fields.
            if (customerId <= 0 || !CustomFieldItems().Any()) return;
            try { clsCustomerCustomization.SaveValues(customerId, CollectCustomValues()); }
            catch (Exception exception)
            {
                // The customer record itself is saved already, so a failure here only logs the
                // error and warns that the custom values were not stored.
                clsErrorLog.Write(exception, "ذخیره فیلدهای سفارشی شخص");
                AppMessageBox.Show("شخص ذخیره شد ولی مقدار فیلدهای سفارشی ذخیره نشد:\n" + exception.Message,
                    "فیلدهای سفارشی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion
    }
}
