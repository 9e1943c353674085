/*
 * Supports the product form's layout designer. It sets tab order, finds free spots, and hides,
 * disables, resets, swaps and moves layout items between containers. It also resizes an item's row
 * neighbours when the item is hidden or shown again. The members share `_layoutItems`, `_itemOf`,
 * `_hiddenTabs` and `_savedLayout`. Row resizing runs `RowColumns`, then `RowRun` and `RunGap`,
 * then `LayoutRow`, which calls `SetColumnRect` and `SetItemRect`. Most public mutators end with
 * `ApplyState`/`InvalidateDesign` and then `Checkpoint`. Work that needs absolute coordinates runs
 * between `UnscrollPages` and `RescrollPages` in try/finally, so scroll offsets come back even if
 * it throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmProduct : frmJaltelin
    {
        // تب‌های ثابت فرم (سریال، قیمت واحد، ویزیتور) که در فرم حاضرند
        internal IEnumerable<Telerik.WinControls.UI.RadPageViewPage> BuiltInTabs
        {
            // This is a lazy iterator, so `radPageView1.Pages` is checked again on every
            // enumeration, and the order is always serial, unit price, visitor.
            get
            {
                foreach (var page in new[] { pagSerial, pagUnitPrice, pagVisitor })
                {
                    if (radPageView1.Pages.Contains(page)) yield return page;
                }
            }
        }

        /// <summary>
        /// ترتیب TabIndex کنترل‌ها را از بالا به پایین و راست به چپ تنظیم می‌کند؛ اگر چیدمانی ذخیره نشده باشد
        /// ترتیب پیش‌فرض کنترل‌ها برمی‌گردد.
        /// </summary>
        private void ReorderTabIndexes()
        {
            // The saved layout counts as customised if any saved entry has bounds or a container
            // name, or if any custom field item exists; otherwise every container goes back to its
            // default tab order.
            bool positionsAuthored = _savedLayout.Values.Any(v => !string.IsNullOrEmpty(v.Bounds) || !string.IsNullOrEmpty(v.ContainerName))
                                     || _layoutItems.Any(i => i.IsCustomField);
            // The distinct parents of all items are copied with `ToList`, so setting `TabIndex`
            // cannot affect the set being walked.
            foreach (var container in _layoutItems.Select(i => i.Parent).Where(p => p != null).Distinct().ToList())
            {
                // Docked controls are left out and keep whatever `TabIndex` they already have.
                var members = container.Controls.Cast<Control>().Where(c => c.Dock == DockStyle.None).ToList();
                if (!positionsAuthored)
                {
                    foreach (var c in members)
                    {
                        int d;
                        // An undocked control with no recorded default keeps its current index.
                        if (_defaultTabIndex.TryGetValue(c, out d)) c.TabIndex = d;
                    }
                    continue;
                }
                var entries = new List<TabEntry>();
                foreach (var c in members)
                {
                    LayoutItem item;
                    // A control is treated as part of an item only when that item lives in this
                    // same container. Members of one item then share the item's union rectangle
                    // and are ordered by their position in `Members`.
                    bool owned = _itemOf.TryGetValue(c, out item) && item.Parent == container;
                    entries.Add(new TabEntry { Control = c, Rect = owned ? item.Union : c.Bounds, Order = owned ? Array.IndexOf(item.Members, c) : 0 });
                }
                entries.Sort((a, b) => a.Rect.Top.CompareTo(b.Rect.Top));
                int index = 0;
                int i = 0;
                while (i < entries.Count)
                {
                    // Entries whose top is within `TabRowTolerance` of the first entry's top form
                    // one visual row. The band is measured from that first top, not chained, so a
                    // slow drift down the form still starts a new band.
                    int bandTop = entries[i].Rect.Top;
                    var band = new List<TabEntry>();
                    while (i < entries.Count && entries[i].Rect.Top - bandTop <= TabRowTolerance) band.Add(entries[i++]);
                    // Within a band the right-most rectangle comes first (right to left). `index`
                    // is never reset, so numbering runs from 0 across the whole container.
                    foreach (var e in band.OrderByDescending(x => x.Rect.Right).ThenBy(x => x.Rect.Top).ThenBy(x => x.Order))
                        e.Control.TabIndex = index++;
                }
            }
        }

        /// <summary>
        /// وضعیت Visible خود کنترل را، مستقل از دیده شدن والدهایش، برمی‌گرداند.
        /// </summary>
        private static bool IsSelfVisible(Control c)
        {
            try
            {
                // Any exception here falls back to Visible, which is false whenever a parent is
                // hidden; under Mono, which lacks GetState, clsDocActions reads the own flag.
                if (getState != null) return (bool)getState.Invoke(c, new object[] { 0x0002 });
            }
            catch (Exception) { }
            return getState == null ? clsDocActions.OwnVisible(c) : c.Visible;
        }

        /// <summary>جای آزادی برای کنترلی به اندازهٔ داده که با کنترل‌های موجود همپوشانی نداشته باشد.</summary>
        private Point FindFreeSpot(Control container, Size size, LayoutItem ignore)
        {
            // Tab pages are measured by the product-properties page's width, with a floor of 400
            // (a 350-wide page counts as 400); other containers use their own client width.
            int availWidth = container is RadPageViewPage ? Math.Max(((Control)pagProductProperty).Width, 400) : container.ClientSize.Width;
            int contentTop = container is SettingsCard ? 44 : TabRowTolerance;
            var taken = new List<Rectangle>();
            foreach (Control c in container.Controls)
                if (c.Dock == DockStyle.None && IsSelfVisible(c) && (ignore == null || !ignore.Members.Contains(c))) taken.Add(c.Bounds);
            var columns = new List<int>();
            // Candidate columns start at the right edge (`availWidth - TabRowTolerance -
            // size.Width`) and step left by `size.Width + GridCols` while the left edge stays at
            // or above `TabRowTolerance`.
            for (int left = availWidth - TabRowTolerance - size.Width; left >= TabRowTolerance; left -= size.Width + GridCols) columns.Add(left);
            // If the container is too narrow for even one column, one column at x = 0 is used.
            if (columns.Count == 0) columns.Add(0);
            // Rows are scanned top-down in 6-pixel steps up to 4000, trying columns right to left.
            // The first rectangle that clears all taken bounds after growing by 4 pixels on each
            // side wins.
            for (int top = contentTop; top < 4000; top += 6)
            foreach (int left in columns)
            {
                var rect = new Rectangle(left, top, size.Width, size.Height);
                var padded = Rectangle.Inflate(rect, 4, 4);
                if (!taken.Any(t => t.IntersectsWith(padded))) return rect.Location;
            }
            // If nothing is free, the right-most column at the content top is returned, even
            // though it may overlap.
            return new Point(columns[0], contentTop);
        }


        /// <summary>
        /// This returns the live list itself, so changes made through it affect the designer state
        /// directly.
        /// </summary>
        internal System.Collections.Generic.IList<LayoutItem> LayoutItems { get { return _layoutItems; } }
        internal IEnumerable<LayoutItem> CustomFieldItems() { return _layoutItems.Where(i => i.IsCustomField); }

        internal bool IsTabHidden(RadPageViewPage page) { return _hiddenTabs.Contains(page); }

        /// <summary>
        /// Only `_hiddenTabs` and the tab strip item change; the page stays in
        /// `radPageView1.Pages`, so `FieldTabChoices` and `TargetContainers` still list it.
        /// </summary>
        internal void SetTabHidden(RadPageViewPage page, bool hidden)
        {
            if (hidden) _hiddenTabs.Add(page); else _hiddenTabs.Remove(page);
            page.Item.Visibility = hidden ? ElementVisibility.Collapsed : ElementVisibility.Visible;
            // اگر تب انتخاب‌شده پنهان شد، تب مشخصات کالا انتخاب شود.
            if (hidden && radPageView1.SelectedPage == page) radPageView1.SelectedPage = pagProductProperty;
        }

        /// <summary>
        /// Locked items are ignored. `wasHidden` is captured first so that row filling or
        /// room-making happens only on a real hidden/shown change. Grid-managed items refresh the
        /// main grid instead and skip row handling. Every unlocked path ends in `Checkpoint`.
        /// </summary>
        internal void SetItemHidden(LayoutItem item, bool hidden)
        {
            if (item.Locked) return;
            bool wasHidden = item.Hidden;
            item.Hidden = hidden;
            ApplyState(item);
            InvalidateDesign(item);
            if (item.GridManaged)
            {
                RefreshMainGrid();
                Checkpoint();
                return;
            }
            if (hidden && !wasHidden) OfferFillRow(item);
            else if (!hidden && wasHidden)
            {
                MakeRoomInRow(item);
                if (!item.CodeHidden && item.Parent != null)
                {
                    // Containers are grown and the scroll extent refreshed only when the item can
                    // actually appear (not hidden by code) and has a parent.
                    GrowContainersFor(null, item);
                    RefreshScrollExtent(item.Parent);
                }
            }
            Checkpoint();
        }

        private static bool IsFixedItem(LayoutItem i) { return i.Locked; }
        /// <summary>
        /// Only the first member decides: it must be undocked and be neither a page nor a
        /// `LoginField`.
        /// </summary>
        private static bool IsFlowItem(LayoutItem i)
        {
            var c = i.Members[0];
            return c.Dock == DockStyle.None && !(c is RadPageViewPage) && !(c is LoginField);
        }

        /// <summary>
        /// Row peers are visible, unhidden flow items in the same parent whose vertical overlap is
        /// at least half the shorter height. Example: self top 0 height 30; a peer at top 20 height
        /// 30 overlaps 10, and 10*2 &lt; 30, so it is excluded; a peer at top 10 overlaps 20, and
        /// 40 ≥ 30, so it is included.
        /// </summary>
        private List<RowColumn> RowColumns(LayoutItem item)
        {
            var rect = item.Union;
            var items = _layoutItems.Where(i => i != item && i.Parent == item.Parent && IsFlowItem(i) && !i.Hidden && !i.CodeHidden
                                               && IsSelfVisible(i.Members[0])
                                               && Math.Min(rect.Bottom, i.Union.Bottom) - Math.Max(rect.Top, i.Union.Top) > 0
                                               && (Math.Min(rect.Bottom, i.Union.Bottom) - Math.Max(rect.Top, i.Union.Top)) * 2 >= Math.Min(rect.Height, i.Union.Height))
                                  .OrderBy(i => i.Union.Left).ToList();
            var cols = new List<RowColumn>();
            foreach (var i in items)
            {
                var r = i.Union;
                var col = cols.Count == 0 ? null : cols[cols.Count - 1];
                // Peers are sorted by Left. A peer starting before the current column's right edge
                // joins that column and widens it. A column holding any locked item becomes
                // `Fixed`.
                if (col == null || r.Left >= col.Right) cols.Add(col = new RowColumn { Left = r.Left, Right = r.Right });
                col.Items.Add(i);
                col.Right = Math.Max(col.Right, r.Right);
                if (IsFixedItem(i)) col.Fixed = true;
            }
            var self = new RowColumn { Left = rect.Left, Right = rect.Right, IsSelf = true };
            self.Items.Add(item);
            // The item's own column goes before the first column starting at or after its left
            // edge, or at the end if there is none.
            int selfIndex = cols.FindIndex(c => c.Left >= rect.Left);
            cols.Insert(selfIndex < 0 ? cols.Count : selfIndex, self);
            return cols;
        }

        /// <summary>بازهٔ ستون‌های غیرثابت پیوسته در دو طرف ستون خود کنترل را می‌دهد.</summary>
        private static void RowRun(List<RowColumn> columns, out int first, out int last)
        {
            // The run spreads out from the self column across neighbours until it meets a `Fixed`
            // column or the row's ends; fixed columns are never inside the run.
            int self = columns.FindIndex(c => c.IsSelf);
            first = last = self;
            while (first > 0 && !columns[first - 1].Fixed) first--;
            while (last < columns.Count - 1 && !columns[last + 1].Fixed) last++;
        }

        /// <summary>کمترین فاصلهٔ مثبت بین ستون‌های پشت‌سرهم بازه؛ اگر فاصله‌ای نبود TabRowTolerance.</summary>
        private static int RunGap(List<RowColumn> columns, int first, int last)
        {
            // Touching or overlapping neighbours (g ≤ 0) are ignored. Example: columns [0,100],
            // [110,200], [205,300] give gaps 10 and 5, so the result is 5.
            int gap = int.MaxValue;
            for (int c = first + 1; c <= last; c++)
            {
                int g = columns[c].Left - columns[c - 1].Right;
                if (g > 0) gap = Math.Min(gap, g);
            }
            return gap == int.MaxValue ? TabRowTolerance : gap;
        }

        /// <summary>
        /// کنترل‌های یک ستون را به تناسب به بازهٔ افقی تازه می‌برد.
        /// </summary>
        private static void SetColumnRect(RowColumn col, int left, int width)
        {
            // Each item's offset from the column's left and its width are scaled by the new width
            // over `col.Width`; Y and height are kept. Example: a column at 100 with Width 200 set
            // to left 50, width 300 gives ratio 1.5, so an item at 150 with width 100 goes to 125
            // with width 150.
            double ratio = col.Width > 0 ? width / (double)col.Width : 1.0;
            foreach (var item in col.Items)
            {
                var r = item.Union;
                int scaled = Math.Max(TabRowTolerance, (int)Math.Round(r.Width * ratio));
                var to = new Rectangle(left + (int)Math.Round((r.Left - col.Left) * ratio), r.Y, scaled, r.Height);
                SetItemRect(item, CurrentBounds(item), r, to);
            }
            // The column's edges are updated afterwards, so later calculations see its new extent.
            col.Left = left;
            col.Right = left + width;
        }

        private void OfferFillRow(LayoutItem hiddenItem)
        {
            // Only unlocked flow items can trigger row filling.
            if (!IsFlowItem(hiddenItem) || IsFixedItem(hiddenItem)) return;
            var columns = RowColumns(hiddenItem);
            int first, last;
            RowRun(columns, out first, out last);
            var others = new List<RowColumn>();
            for (int c = first; c <= last; c++) if (!columns[c].IsSelf) others.Add(columns[c]);
            if (others.Count == 0) return;
            int left = columns[first].Left;
            int right = columns.Skip(first).Take(last - first + 1).Max(c => c.Right);
            int gap = RunGap(columns, first, last);
            // The span runs from the first column's left edge to the furthest right edge in the
            // run, so it includes the hidden item's old space. Gaps are counted only between the
            // remaining columns.
            int avail = right - left - gap * (others.Count - 1);
            int sum = others.Sum(m => m.Width);
            // The user is asked only when the remaining columns can actually grow; returning on
            // `sum <= 0` also prevents a divide by zero in `LayoutRow`.
            if (sum <= 0 || avail <= sum) return;
            if (AppMessageBox.Show(Form.ActiveForm ?? this,
                    "«" + hiddenItem.Caption + "» مخفی شد.\nبقیه کنترل‌های این ردیف به تناسب اندازه‌شان بزرگ شوند تا ردیف پر شود؟\n(با نمایش دوباره، اندازه‌ها به همین نسبت کوچک می‌شوند.)",
                    "پر کردن ردیف", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Example: span 0–500, two columns of 150, gap 10 → avail 490, sum 300; `LayoutRow`
            // gives round(490*150/300) = 245 and then the remainder 245. `self` is null and
            // `others` has no self column, so `self` is never read.
            LayoutRow(others, left, avail, sum, gap, null, 0);
            if (hiddenItem.Parent != null) hiddenItem.Parent.Invalidate();
        }

        /// <summary>
        /// `x` moves left to right from `rowLeft`. The self column keeps `selfWidth`. Each other
        /// column gets `avail * Width / sum`. The last non-self column takes `avail - assigned` so
        /// rounding never leaves the row short or long. Example: avail 490, widths 100 and 200 →
        /// 163 then 327.
        /// </summary>
        private static void LayoutRow(List<RowColumn> ordered, int rowLeft, int avail, int sum, int gap, LayoutItem self, int selfWidth)
        {
            int x = rowLeft;
            int assigned = 0;
            var last = ordered.LastOrDefault(c => !c.IsSelf);
            foreach (var col in ordered)
            {
                if (col.IsSelf)
                {
                    var r = self.Union;
                    SetItemRect(self, CurrentBounds(self), r, new Rectangle(x, r.Y, selfWidth, r.Height));
                    x += selfWidth + gap;
                    continue;
                }
                int width = col == last ? avail - assigned : (int)Math.Round(avail * (double)col.Width / sum);
                assigned += width;
                SetColumnRect(col, x, width);
                x += width + gap;
            }
        }

        private void MakeRoomInRow(LayoutItem shown)
        {
            if (!IsFlowItem(shown) || IsFixedItem(shown)) return;
            var columns = RowColumns(shown);
            int first, last;
            RowRun(columns, out first, out last);
            var run = columns.Skip(first).Take(last - first + 1).ToList();
            var others = run.Where(c => !c.IsSelf).ToList();
            if (others.Count == 0) return;
            var r = shown.Union;
            // Columns are resized only if some run column horizontally overlaps the shown item;
            // otherwise its old space is still free.
            if (!others.Any(m => m.Left < r.Right && m.Right > r.Left)) return;
            int left = run.Min(c => c.Left);
            int right = run.Max(c => c.Right);
            int gap = RunGap(columns, first, last);
            // The space left after the shown item's width and one gap per other column is shared
            // by the other columns. Example: run 0–500, item width 100, two others, gap 10 → 380.
            int avail = right - left - r.Width - gap * others.Count;
            int sum = others.Sum(m => m.Width);
            // If each other column would get less than 40 pixels on average, nothing is changed
            // and the item may overlap its neighbours.
            if (sum <= 0 || avail < others.Count * 40) return;
            LayoutRow(run, left, avail, sum, gap, shown, r.Width);
            if (shown.Parent != null) shown.Parent.Invalidate();
        }

        /// <summary>
        /// Locked items are ignored; disabling never changes the row layout.
        /// </summary>
        internal void SetItemDisabled(LayoutItem item, bool disabled)
        {
            if (item.Locked) return;
            item.Disabled = disabled;
            ApplyState(item);
            InvalidateDesign(item);
            Checkpoint();
        }

        internal void ResetItem(LayoutItem item)
        {
            if (item.Locked) return;
            // Grid-managed items get their default hidden flag back and are enabled; their
            // position is left alone.
            if (item.GridManaged)
            {
                item.Hidden = IsDefaultHidden(item);
                item.Disabled = false;
                ApplyState(item);
                RefreshMainGrid();
                InvalidateDesign(item);
                Checkpoint();
                return;
            }
            // Pages are unscrolled so `ResetItemPosition` works in absolute coordinates; the
            // finally block restores the scroll even if it throws.
            var scrolled = UnscrollPages();
            try
            {
                ResetItemPosition(item);
            }
            finally { RescrollPages(scrolled); }
            item.Hidden = item.Disabled = false;
            ApplyState(item);
            InvalidateDesign(item);
            Checkpoint();
        }

        internal void MoveItemStep(LayoutItem item, int direction)
        {
            if (item.Locked || item.GridManaged) return;
            // Siblings are ordered by 8-pixel row buckets (integer division puts tops 0–7 in one
            // bucket), then right to left. `direction` moves one step in that order.
            var siblings = _layoutItems.Where(i => i.Parent == item.Parent && !i.Locked && !i.CodeHidden)
                                       .OrderBy(i => i.Union.Top / 8).ThenByDescending(i => i.Union.Right).ToList();
            int index = siblings.IndexOf(item);
            int other = index + direction;
            if (index < 0 || other < 0 || other >= siblings.Count) return;
            var neighbor = siblings[other];
            // جای دو کنترل را با هم عوض می‌کند؛ پهنا هم با جا جابه‌جا می‌شود و ارتفاع هر کدام می‌ماند.
            var ca = item.Union;
            var cb = neighbor.Union;
            // Each item takes the other's X, Y and width but keeps its own height; `SetItemRect`
            // scales the member widths to match.
            SetItemRect(item, CurrentBounds(item), ca, new Rectangle(cb.X, cb.Y, cb.Width, ca.Height));
            SetItemRect(neighbor, CurrentBounds(neighbor), cb, new Rectangle(ca.X, ca.Y, ca.Width, cb.Height));
            InvalidateDesign(item);
            Checkpoint();
        }

        internal void MoveItemTo(LayoutItem item, Control container)
        {
            if (item.Locked || item.GridManaged || container == null || container == item.Parent || IsInsideItem(container, item)) return;
            var size = item.Union;
            // The spot is found in the target before reparenting, and the item's own members are
            // ignored.
            var spot = FindFreeSpot(container, size.Size, item);
            var oldParent = item.Parent;
            Reparent(item, container);
            // اعضای کنترل با همان فاصلهٔ نسبی به جای آزاد تازه می‌روند.
            foreach (var member in item.Members) member.Location = new Point(member.Left - size.X + spot.X, member.Top - size.Y + spot.Y);
            if (oldParent != null) oldParent.Invalidate();
            InvalidateDesign(item);
            Checkpoint();
        }

        // مقصدهای ممکن انتقال: جای اصلی کنترل و تب‌های فرم، به‌جز محل فعلی و خودش
        internal List<KeyValuePair<Control, string>> TargetContainers(LayoutItem item)
        {
            var list = new List<KeyValuePair<Control, string>>();
            // The default parent is offered only when it is not a tab page, because pages are
            // added by the loop below, and not when the item already sits there.
            if (item.DefaultParent != null && item.DefaultParent != item.Parent && !(item.DefaultParent is RadPageViewPage))
                list.Add(new KeyValuePair<Control, string>(item.DefaultParent, "جای اصلی (" + ContainerCaption(item.DefaultParent) + ")"));
            // The current page, the visitor page and pages inside the item itself are skipped.
            foreach (RadPageViewPage page in radPageView1.Pages) if (page != item.Parent && !IsInsideItem(page, item) && page != pagVisitor) list.Add(new KeyValuePair<Control, string>(page, "تب «" + page.Text + "»"));
            return list;
        }

        // محل فعلی کنترل به نوشته
        internal string LocationText(LayoutItem item) { return ContainerCaption(item.Parent); }

        // نام تب و عنوان نزدیک‌ترین کارت («تب › عنوان») به‌جای نام‌های داخلی
        private string ContainerCaption(Control container)
        {
            string title = null;
            // The walk climbs from the container toward the form. The first non-empty card title
            // met is the nearest one and is kept. At the first page it returns, e.g. "General ›
            // Prices" or just the page text. If no page is reached, it returns the title or "".
            for (var walk = container; walk != null && walk != this; walk = walk.Parent)
                {
                    SettingsCard c = walk as SettingsCard;
                    if (c != null && title == null && c.Title.Length > 0) title = c.Title;
                RadPageViewPage page = walk as RadPageViewPage;
                    if (page != null) return title == null ? page.Text : page.Text + " › " + title;
                }
            return title ?? "";
        }

        internal List<KeyValuePair<String, String>> FieldTabChoices()
        {
            var list = new List<KeyValuePair<string, string>>();
            foreach (RadPageViewPage page in radPageView1.Pages)
                if (page != pagVisitor) list.Add(new KeyValuePair<string, string>(page.Name, page.Text));
            return list;
        }

        /// <summary>
        /// The starting bounds are captured before anything moves, so `SetItemRect` always works
        /// from a consistent snapshot.
        /// </summary>
        private static Dictionary<Control, Rectangle> CurrentBounds(LayoutItem item) { return item.Members.ToDictionary(c => c, c => c.Bounds); }
        private static void SetItemRect(LayoutItem item, Dictionary<Control, Rectangle> start, Rectangle from, Rectangle to)
        {
            // Each member is mapped from `from` to `to`: its X offset and width scale by the width
            // ratio (1 when `from` has no width) and its Y offset is kept. Only the last member
            // takes the height change, and only if `CanResizeHeight`. Widths stay at least
            // `TabRowTolerance` and heights at least 24.
            double ratio = from.Width > 0 ? to.Width / (double)from.Width : 1.0;
            int heightDelta = to.Height - from.Height;
            var lastMember = item.Members[item.Members.Length - 1];
            foreach (var c in item.Members)
            {
                var r = start[c];
                int x = to.X + (int)Math.Round((r.X - from.X) * ratio);
                int width = Math.Max(TabRowTolerance, (int)Math.Round(r.Width * ratio));
                int height = r.Height + (item.CanResizeHeight && c == lastMember ? heightDelta : 0);
                c.SetBounds(x, to.Y + (r.Y - from.Y), width, Math.Max(24, height));
            }
        }

        // اسکرول تب‌ها را موقتاً به ابتدا برمی‌گرداند تا مختصات کنترل‌ها مطلق باشد
        private List<KeyValuePair<ScrollableControl, Point>> UnscrollPages()
        {
            var scrolled = new List<KeyValuePair<ScrollableControl, Point>>();
            foreach (var page in radPageView1.Pages.Cast<RadPageViewPage>().ToList())
            {
                // `AutoScrollPosition` reads back as negative values, so it is negated to store a
                // positive offset. Pages that are not scrolled are skipped and are not restored
                // later.
                var offset = new Point(-page.AutoScrollPosition.X, -page.AutoScrollPosition.Y);
                if (offset == Point.Empty) continue;
                page.AutoScrollPosition = Point.Empty;
                scrolled.Add(new KeyValuePair<ScrollableControl, Point>(page, offset));
            }
            return scrolled;
        }

        private static void RescrollPages(List<KeyValuePair<ScrollableControl, Point>> scrolled)
        {
            // Setting `AutoScrollPosition` takes positive values, so the stored offsets scroll
            // each page back to where it was.
            foreach (var entry in scrolled) entry.Key.AutoScrollPosition = entry.Value;
        }

        internal void SaveCurrentLayout()
        {
            // Saving reads control bounds, so it too runs with pages unscrolled and restores them
            // in finally.
            var scrolled = UnscrollPages();
            try
            {
                SaveCurrentLayoutCore();
            }
            finally { RescrollPages(scrolled); }
        }

    }
}
