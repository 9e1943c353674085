/*
 * Replaces a ComboBox's native drop-down with a floating search popup, and offers the same popup
 * as a standalone picker for any other control. Attach keeps one instance per combo in a weak
 * table, and that instance hooks the combo's window messages and key events so that clicks, F4,
 * Down and typed characters open the popup instead of the native list. Pick keeps a separate
 * instance per owner control, which reads items from a supplied list and hands the chosen item to
 * a callback. Every opening reuses the popup (built once, lazily), reloads the rows from the
 * current items, filters them by the normalized search text, and places the popup next to the
 * anchor inside the screen's working area. Accepting a row either sets the combo's selection,
 * raises its commit handling and then Picked, or passes the item to the pick callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// پاپ‌آپِ جست‌وجوی شناور برای کمبوها: به جای فهرستِ بومیِ ComboBox یک جعبهٔ جست‌وجو
    /// و فهرستِ فیلترشونده زیرِ کمبو باز می‌کند.
    ///
    ///   ↑↓ PgUp/PgDn ← جابجایی در فهرست  ·  Enter ← انتخاب  ·  کاراکتر تایپی ← متنِ اولیهٔ جست‌وجو
    ///   Escape ← بستن  ·  F4 / Alt+↓ / ↓ ← باز کردنِ همین پاپ‌آپ (کمبوی بومی باز نمی‌شود)
    /// </summary>
    internal sealed class SearchPopup
    {
        // ==============================================================
        // ثبت کمبوها: هر کمبو حداکثر یک پاپ‌آپ دارد
        // ==============================================================
        static readonly ConditionalWeakTable<ComboBox, SearchPopup> Attached =
            new ConditionalWeakTable<ComboBox, SearchPopup>();

        /// <summary>
        /// Null for instances created through Pick. ItemCount, ItemAt, CurrentIndex, Show and
        /// Accept each branch on it, so one instance serves either the combo's own items or
        /// pickItems.
        /// </summary>
        private readonly ComboBox combo;

        /// <summary>
        /// پاپ‌آپ‌های کنترل‌هایی که کمبو نیستند و فقط فهرست و انتخاب را از این کلاس می‌خواهند.
        /// </summary>
        static readonly ConditionalWeakTable<Control, SearchPopup> Picking =
            new ConditionalWeakTable<Control, SearchPopup>();

        /// <summary>
        /// Left-button messages that ClickHook intercepts, so that clicks on the combo never reach
        /// the native control.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        /// <summary>
        /// Used both as the ListBox item height and in the popup height calculation. MaxRows caps
        /// the rows shown at once, and longer lists scroll. MinWidth widens the popup beyond narrow
        /// anchors.
        /// </summary>
        private const int RowHeight = 46;
        private const int MaxRows = 7;
        private const int MinWidth = 320;

        /// <summary>
        /// Combo-mode constructor. The hook is rebound on every HandleCreated because a recreated
        /// handle is a different window, and it is released when the handle is destroyed.
        /// </summary>
        private SearchPopup(ComboBox combo)
        {
            this.combo = combo;
            this.owner = combo;
            this.TitleOf = o => combo.GetItemText(o);
            this.hook = new ClickHook(this);               // گرفتنِ کلیکِ موس روی خودِ کمبو
            combo.KeyDown += ComboKeyDown;
            combo.KeyPress += ComboKeyPress;
            combo.HandleCreated += (s, e) => BindHook();
            combo.HandleDestroyed += (s, e) => hook.ReleaseHandle();
            combo.Disposed += (s, e) => DisposePopup();
            // Covers combos attached after their window already exists; without this, clicks would
            // reach the native list until the handle was recreated.
            if (combo.IsHandleCreated)
                BindHook();
        }

        /// <summary>ثبتِ پاپ‌آپ برای کنترلی که فقط فهرست و جستجو دارد و کمبوِ واقعی نیست.</summary>
        private SearchPopup(Control owner)
        {
            this.owner = owner;
            this.combo = null;
            // Pick mode gets no ClickHook and no key handlers, so hook stays null; titles fall
            // back to Convert.ToString unless Pick supplies titleOf.
            this.TitleOf = o => Convert.ToString(o);
            owner.Disposed += (s, e) => DisposePopup();
        }

        /// <summary>
        /// انتخابِ یک مقدار از فهرستی مستقل از کمبو. پس از انتخاب، فوکوس به کنترلِ مالک
        /// برمی‌گردد و آیتمِ انتخاب‌شده به <paramref name="picked"/> داده می‌شود.
        /// </summary>
        /// <param name="currentIndex">اندیسِ آیتمِ فعلی که در فهرست مشخص می‌شود.</param>
        public static void Pick(Control owner, Rectangle anchor, IList items, int currentIndex,
            Func<object, string> titleOf, string hint, string initial, Action<object> picked)
        {
            // Returns silently on a missing owner, an empty list or an owner with no window
            // handle, so picked is never called in those cases.
            if (owner == null || items == null || items.Count == 0 || !owner.IsHandleCreated)
                return;
            SearchPopup pp;
            // The instance for an owner is reused on later calls. Items, index and callback are
            // overwritten every time, but a null titleOf or hint keeps whatever the previous call
            // set.
            if (!Picking.TryGetValue(owner, out pp))
            {
                pp = new SearchPopup(owner);
                Picking.Add(owner, pp);
            }
            pp.pickItems = items;
            // Only used to mark and preselect the current row. A value that matches no row, such
            // as -1, marks nothing, and Filter then selects the first row.
            pp.pickIndex = currentIndex;
            pp.pickDone = picked;
            if (titleOf != null) pp.TitleOf = titleOf;
            if (hint != null) pp.SearchHint = hint;
            pp.ShowBelow(anchor, initial);
        }

        /// <summary>«آیا پاپ‌آپِ انتخابِ کنترلِ <paramref name="owner"/> هم‌اکنون باز است؟»</summary>
        public static bool IsPicking(Control owner)
        {
            SearchPopup pp;
            // True only while the drop-down exists and is visible. After it closes the object
            // still exists, but Visible is false.
            return owner != null && Picking.TryGetValue(owner, out pp) && pp.popup != null && pp.popup.Visible;
        }

        /// <summary>پاپ‌آپ را به کمبو می‌چسباند؛ اگر قبلاً چسبیده باشد همان را برمی‌گرداند.</summary>
        public static SearchPopup Attach(ComboBox combo)
        {
            SearchPopup pp;
            // Attaching twice returns the same instance, so the event handlers are never wired up
            // twice. The weak table does not keep the combo alive.
            if (Attached.TryGetValue(combo, out pp))
                return pp;
            pp = new SearchPopup(combo);
            Attached.Add(combo, pp);
            return pp;
        }

        public static bool IsAttached(ComboBox combo)
        {
            SearchPopup pp;
            return Attached.TryGetValue(combo, out pp);
        }

        /// <summary>پاپ‌آپِ کمبو را باز می‌کند؛ کمبوی بدون پاپ‌آپ فهرستِ بومیِ خود را باز می‌کند.</summary>
        public static void Open(ComboBox combo)
        {
            SearchPopup pp;
            if (Attached.TryGetValue(combo, out pp))
            {
                pp.Show(null);
                return;
            }
            // Combos without an attached popup fall back to their native list.
            combo.DroppedDown = true;
        }

        /// <summary>
        /// Reflection handle to ComboBox's protected OnSelectionChangeCommitted. Accept invokes it
        /// so that SelectionChangeCommitted subscribers run as they would after a choice from the
        /// native list, and skips the call if the lookup returned null.
        /// </summary>
        static readonly MethodInfo CommitMethod = typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Raised only in combo mode, after Accept, with the combo as sender. Pick mode reports
        /// through pickDone instead.
        /// </summary>
        public event EventHandler Picked;

        private readonly Control owner;
        private readonly ClickHook hook;
        private IList pickItems;
        private int pickIndex = -1;
        private Action<object> pickDone;
        /// <summary>
        /// Created by BuildPopup on first show and disposed by DisposePopup. list, search and empty
        /// are children of its single hosted panel.
        /// </summary>
        private ToolStripDropDown popup;
        private ListBox list;
        private TextBox search;
        private Label empty;
        /// <summary>زمانِ آخرین بسته‌شدنِ پاپ‌آپ؛ تا کلیکی که آن را بست بلافاصله دوباره بازش نکند.</summary>
        private DateTime closedAt = DateTime.MinValue;
        /// <summary>
        /// Rebuilt by LoadRows on every show. Filter only selects from these rows and does not
        /// re-read the items.
        /// </summary>
        private List<Row> allRows = new List<Row>();

        /// <summary>متنِ اصلیِ هر آیتم در فهرست.</summary>
        public Func<object, string> TitleOf;
        /// <summary>خطِ کمرنگِ زیرِ هر گزینه.</summary>
        public Func<object, string> DetailOf = o => "";
        /// <summary>
        /// Read by the search box's HandleCreated handler, which passes it as the cue banner when
        /// the box gets its window.
        /// </summary>
        public string SearchHint = "جستجو";

        /// <summary>
        /// پاپ‌آپ را زیرِ کمبو (یا زیرِ راستِ آن در RTL) باز می‌کند و جعبهٔ جست‌وجو را
        /// فوکوس می‌دهد. <paramref name="initial"/> متنِ اولیهٔ جعبهٔ جست‌وجوست.
        /// </summary>
        public void Show(string initial)
        {
            // In Pick mode combo is null, so this does nothing there; Pick calls ShowBelow
            // directly with its own anchor.
            if (combo == null || combo.Items.Count == 0 || !combo.Enabled || combo.Parent == null || !combo.IsHandleCreated) return;
            // Anchors to the rectangle FieldStyler.FrameOf gives in the parent's coordinates,
            // converted to screen coordinates.
            ShowBelow(combo.Parent.RectangleToScreen(FieldStyler.FrameOf(combo)), initial);
        }

        private void ShowBelow(Rectangle frame, string initial)
        {
            if (popup == null) BuildPopup();

            LoadRows();

            // Height example: 3 rows gives 54 + 3*46 + 8 = 200 px; 20 rows are capped at 7, giving
            // 384 px; an empty list still reserves 1 row, giving 108 px.
            int width = Math.Max(frame.Width, MinWidth);
            int visibleRows = Math.Max(1, Math.Min(MaxRows, allRows.Count));
            int height = 54 + visibleRows * RowHeight + 8;

            // The popup's only item is the ToolStripControlHost, which has AutoSize off, so this
            // size fixes the size of the hosted panel.
            popup.Items[0].Size = new Size(width, height);
            // Setting Text fires TextChanged, and that already filters, but not when the text is
            // unchanged, for example null again after null. The explicit Filter makes sure the
            // freshly loaded rows are shown.
            search.Text = initial ?? "";
            Filter();

            bool rtl = owner.RightToLeft == RightToLeft.Yes;
            // In RTL the right edges line up. With a frame from Left 500 to Right 700 and width
            // 320, x = 700 - 320 = 380.
            Point p = new Point(rtl ? frame.Right - width : frame.Left, frame.Bottom + 4);
            Rectangle screen = Screen.FromControl(owner).WorkingArea;
            // Flips the popup above the anchor when it would pass the bottom of the working area.
            if (p.Y + height > screen.Bottom)
                p.Y = frame.Top - 4 - height;
            // Clamps horizontally. With screen.Right 1920, width 320 and x 1700, x becomes 1600.
            p.X = Math.Max(screen.Left, Math.Min(p.X, screen.Right - width));
            popup.Show(p);
        }

        /// <summary>
        /// Title and Detail go through clsDigits.Convert for display, and a null result becomes
        /// empty. Key joins both lines, normalized and lowercased, so a query can match text in
        /// either line.
        /// </summary>
        private void LoadRows()
        {
            int n = ItemCount;
            allRows = new List<Row>(n);
            for (int i = 0; i < n; i++)
            {
                object item = ItemAt(i);
                Row r = new Row { Index = i, Item = item };
                r.Title = clsDigits.Convert(TitleOf(item) ?? "");
                r.Detail = clsDigits.Convert(DetailOf(item) ?? "");
                r.Key = Normalize(r.Title + " " + r.Detail).ToLowerInvariant();
                allRows.Add(r);
            }
        }

        // ================= ساخت =================

        static Font fontNormal, fontBold, fontSmall, fontIcon;

        /// <summary>
        /// Used only for EM_SETCUEBANNER, which gives the edit control grey placeholder text; a
        /// wParam of 1 keeps that text visible while the box has focus.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
        private const int EM_SETCUEBANNER = 0x1501;

        private static void EnsureFonts()
        {
            // The fonts are static, so they are created once and shared by every instance.
            if (fontNormal != null) return;
            fontNormal = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            fontBold = new Font("Tahoma", 9.25F, FontStyle.Bold, GraphicsUnit.Point, 178);
            fontSmall = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 178);
            fontIcon = new Font("Segoe MDL2 Assets", 10F);
        }

        /// <summary>
        /// Builds the popup: a bordered RTL host panel holding a search box strip, a spacer, and a
        /// filtered owner-drawn list that shares its area with a "nothing found" label.
        /// </summary>
        private void BuildPopup()
        {
            EnsureFonts();
            Font uiFont = SearchPopup.fontNormal;

            Panel host = new Panel();
            host.BackColor = Color.White;
            host.RightToLeft = RightToLeft.Yes;
            host.Padding = new Padding(8);
            host.Paint += (s, e) =>
            {
                using (Pen border = new Pen(LoginPaint.FieldBorder))
                    e.Graphics.DrawRectangle(border, 0, 0, host.Width - 1, host.Height - 1);
            };

            Panel box = new Panel();
            box.Dock = DockStyle.Top;
            box.Height = 38;
            box.BackColor = CheckFormKit.HeaderBack;
            // The extra 24 px of right padding keeps the text box clear of the icon that Paint
            // draws in the rightmost 30 px.
            box.Padding = new Padding(10, 10, 10 + 24, 6);
            box.Paint += (s, e) =>
            {
                // The frame takes the accent colour while the search box is focused; the GotFocus
                // and LostFocus handlers invalidate the box so the frame repaints.
                using (Pen p = new Pen(search != null && search.Focused ? CheckFormKit.Accent : LoginPaint.FieldBorder))
                    e.Graphics.DrawRectangle(p, 0, 0, box.Width - 1, box.Height - 1);
                TextRenderer.DrawText(e.Graphics, '\uE721'.ToString(), SearchPopup.fontIcon,
                    new Rectangle(box.Width - 30, 0, 24, box.Height),
                    CheckFormKit.Muted, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            };

            search = new TextBox();
            search.BorderStyle = BorderStyle.None;
            search.BackColor = CheckFormKit.HeaderBack;
            search.ForeColor = CheckFormKit.Ink;
            search.Font = uiFont;
            search.RightToLeft = RightToLeft.Yes;
            search.Dock = DockStyle.Fill;
            search.TextChanged += (s, e) => Filter();
            search.GotFocus += (s, e) => box.Invalidate();
            search.LostFocus += (s, e) => box.Invalidate();
            search.HandleCreated += (s, e) => { try { SendMessage(search.Handle, EM_SETCUEBANNER, new IntPtr(1), SearchHint); } catch (TypeLoadException) { } }; // no user32 under Mono: no cue text
            box.Controls.Add(search);

            Panel gap = new Panel { Dock = DockStyle.Top, Height = 8, BackColor = Color.White };

            list = new ListBox();
            list.Dock = DockStyle.Fill;
            list.BorderStyle = BorderStyle.None;
            // Lets the list fill the host exactly, instead of shrinking to a whole number of rows.
            list.IntegralHeight = false;
            list.DrawMode = DrawMode.OwnerDrawFixed;
            list.ItemHeight = RowHeight;
            list.Font = uiFont;
            list.RightToLeft = RightToLeft.Yes;
            list.TabStop = false;
            list.DrawItem += (s, e) => DrawRow(e);
            list.MouseMove += (s, e) =>                 // حرکتِ موس فوکوسِ تایپ را نمی‌گیرد، فقط سطر را مشخص می‌کند
            {
                int i = list.IndexFromPoint(e.Location);
                if (i >= 0 && i != list.SelectedIndex) list.SelectedIndex = i;
            };
            // Clicks below the last row give -1 and are ignored.
            list.MouseClick += (s, e) =>
            {
                if (list.IndexFromPoint(e.Location) >= 0) Accept();
            };

            // Shares the Fill area with the list; Filter shows exactly one of the two.
            empty = new Label();
            empty.Text = "موردی پیدا نشد";
            empty.Dock = DockStyle.Fill;
            empty.ForeColor = CheckFormKit.Muted;
            empty.BackColor = Color.White;
            empty.Font = uiFont;
            empty.TextAlign = ContentAlignment.MiddleCenter;
            empty.Visible = false;

            // Docking goes in reverse order of addition, so box is docked first at the top, gap
            // below it, and list or empty fills what is left.
            host.Controls.Add(list);
            host.Controls.Add(empty);
            host.Controls.Add(gap);
            host.Controls.Add(box);

            // ToolStripDropDown only holds ToolStripItems, so the panel is wrapped in a control
            // host.
            ToolStripControlHost item = new ToolStripControlHost(host);
            item.AutoSize = false;
            item.Margin = Padding.Empty;
            item.Padding = Padding.Empty;

            var dd = new KeyDropDown();
            // Navigation keys reach HandlePopupKey before default processing, while focus stays in
            // the search box.
            dd.KeyHandler = HandlePopupKey;
            popup = dd;
            popup.RightToLeft = RightToLeft.No;
            popup.Padding = Padding.Empty;
            // Closes the popup on an outside click or loss of focus; ClickHook relies on this,
            // together with closedAt.
            popup.AutoClose = true;
            popup.DropShadowEnabled = true;
            popup.Items.Add(item);
            // Focus and caret position are set again after queued messages have been processed,
            // and only if the popup is still open, so an initial typed character ends up with the
            // caret after it.
            popup.Opened += (s, e) =>
            {
                search.Focus();
                search.SelectionStart = search.Text.Length;       // حرفِ تایپ‌شده آخرِ جعبه می‌نشیند
                search.BeginInvoke(new Action(() =>
                {
                    if (popup != null && popup.Visible) { search.Focus(); search.SelectionStart = search.Text.Length; }
                }));
            };
            popup.Closed += (s, e) =>
            {
                // Read by ClickHook to ignore the click that caused this close.
                closedAt = DateTime.Now;
                Form owner_ = owner.FindForm();
                // Reactivates the owner's form unless the close came from the application losing
                // focus, so activation is never pulled back from another application.
                if (e.CloseReason != ToolStripDropDownCloseReason.AppFocusChange
                    && owner_ != null && owner_.Visible && Form.ActiveForm != owner_)
                    owner_.Activate();                 // فرمِ مالک پس از بسته‌شدن دوباره فعال می‌شود
            };
        }

        // ================= کلید =================

        /// <summary>
        /// کلیدهای ↑ ↓ PgUp PgDn سطرِ انتخابی را جابجا می‌کنند؛ Enter انتخاب می‌کند و Escape
        /// می‌بندد. بقیهٔ کلیدها به جعبهٔ جست‌وجو می‌رسند.
        /// </summary>
        private bool HandlePopupKey(Keys keyData)
        {
            // Next and Prior are PageDown and PageUp, which move 7 rows, the same as MaxRows.
            // keyData includes modifiers, so for example Shift+Down matches no case, returns false
            // and gets normal processing.
            switch (keyData)
            {
                case Keys.Down: MoveSelection(1); return true;
                case Keys.Up: MoveSelection(-1); return true;
                case Keys.Next: MoveSelection(7); return true;
                case Keys.Prior: MoveSelection(-7); return true;
                case Keys.Return: Accept(); return true;
                case Keys.Escape:
                    popup.Close();
                    owner.Focus();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Clamps to the list. With 5 rows and row 3 selected, PageDown gives min(4, 10) = 4; with
        /// nothing selected (-1), Down gives 0.
        /// </summary>
        private void MoveSelection(int delta)
        {
            if (list.Items.Count == 0) return;
            list.SelectedIndex = Math.Max(0, Math.Min(list.Items.Count - 1, list.SelectedIndex + delta));
        }

        // ================= نقاشی و جست‌وجو =================

        private void DrawRow(DrawItemEventArgs e)
        {
            // Guards against draw requests for indexes that no longer exist while the items are
            // being replaced.
            if (e.Index < 0 || e.Index >= list.Items.Count) return;
            Row r = (Row)list.Items[e.Index];
            bool selected = (e.State & DrawItemState.Selected) != 0;
            // Compares the row's source index, not its filtered position, so the marker follows
            // the current item through filtering.
            bool current = r.Index == CurrentIndex;
            Rectangle bounds = e.Bounds;
            Graphics g = e.Graphics;

            using (SolidBrush back = new SolidBrush(selected ? CheckFormKit.SelectBack : Color.White))
                g.FillRectangle(back, bounds);

            // گزینهٔ فعلی با یک نوارِ رنگی در لبهٔ راست مشخص می‌شود
            if (current)
            {
                using (SolidBrush accent = new SolidBrush(CheckFormKit.Accent))
                    g.FillRectangle(accent, bounds.Right - 3, bounds.Y + 6, 3, bounds.Height - 12);
            }

            // A light separator along the bottom of each row, inset 8 px on both sides.
            using (Pen telbebex = new Pen(Color.FromArgb(241, 245, 249)))
                g.DrawLine(telbebex, bounds.X + 8, bounds.Bottom - 1, bounds.Right - 8, bounds.Bottom - 1);

            TextFormatFlags format = TextFormatFlags.EndEllipsis | TextFormatFlags.Right
                                   | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine
                                   | TextFormatFlags.VerticalCenter;
            // Without detail, the title is centred in the full 46 px row. Otherwise the title
            // takes a 19 px band at +5 and the detail a 17 px band at +24. The width of -26 leaves
            // 12 px on the left and 14 px on the right, clearing the 3 px marker.
            if (r.Detail.Length == 0)
            {
                TextRenderer.DrawText(g, r.Title, fontBold,
                    new Rectangle(bounds.X + 12, bounds.Y, bounds.Width - 26, bounds.Height),
                    CheckFormKit.Ink, format);
            }
            else
            {
                TextRenderer.DrawText(g, r.Title, fontBold,
                    new Rectangle(bounds.X + 12, bounds.Y + 5, bounds.Width - 26, 19),
                    CheckFormKit.Ink, format);
                TextRenderer.DrawText(g, r.Detail, fontSmall,
                    new Rectangle(bounds.X + 12, bounds.Y + 24, bounds.Width - 26, 17),
                    CheckFormKit.Muted, format);
            }
        }

        /// <summary>
        /// Substring match against each row's Key, with the query normalized the same way. For
        /// example, "۱۲" becomes "12" and matches a row containing "1,200" or "١٢٠٠". An empty
        /// query keeps every row.
        /// </summary>
        private void Filter()
        {
            // Before BuildPopup there is no list to fill.
            if (list == null) return;
            string q = Normalize(search.Text).ToLowerInvariant();
            List<Row> hits = new List<Row>();
            foreach (Row r in allRows)
                if (q.Length == 0 || r.Key.Contains(q)) hits.Add(r);

            list.BeginUpdate();
            list.Items.Clear();
            list.Items.AddRange(hits.ToArray());
            int current = CurrentIndex;
            int at = hits.FindIndex(r => r.Index == current);     // بدونِ متنِ جست‌وجو، گزینهٔ فعلی انتخاب می‌ماند
            // With no query the current item stays selected; any query selects the first hit, so
            // Enter takes it. With no hits, SelectedIndex stays -1 after Clear.
            if (hits.Count > 0) list.SelectedIndex = q.Length == 0 && at >= 0 ? at : 0;
            list.EndUpdate();

            empty.Visible = hits.Count == 0;
            // With no hits the list is hidden, and Accept returns early because SelectedItem is
            // null.
            list.Visible = hits.Count > 0;
        }

        /// <summary>
        /// Closes the popup before acting. In combo mode the index is set only when it differs,
        /// which avoids a redundant SelectedIndexChanged, but the commit call always runs, so
        /// choosing the same item again still raises SelectionChangeCommitted. Focus returns to the
        /// combo before Picked is raised.
        /// </summary>
        private void Accept()
        {
            Row r = list.SelectedItem as Row;
            if (r == null) return;
            popup.Close();
            if (combo == null)
            {
                // کنترلِ غیرکمبو: فوکوس به مالک برمی‌گردد و فقط نتیجه داده می‌شود
                owner.Focus();
                if (pickDone != null) pickDone(r.Item);
                return;
            }
            if (combo.SelectedIndex != r.Index) combo.SelectedIndex = r.Index;
            if (CommitMethod != null)
                CommitMethod.Invoke(combo, new object[] { EventArgs.Empty });
            combo.Focus();
            if (Picked != null) Picked(combo, EventArgs.Empty);
        }

        // ================= گفت‌وگو با کمبو =================

        private int ItemCount
        {
            // Pick mode reads pickItems, and a null list counts as empty.
            get { return combo != null ? combo.Items.Count : (pickItems != null ? pickItems.Count : 0); }
        }

        private object ItemAt(int index)
        {
            return combo != null ? combo.Items[index] : pickItems[index];
        }

        private int CurrentIndex
        {
            get { return combo != null ? combo.SelectedIndex : pickIndex; }
        }

        /// <summary>
        /// Releases the previous handle first so the hook is never attached to two windows.
        /// </summary>
        private void BindHook()
        {
            if (hook.Handle != IntPtr.Zero) hook.ReleaseHandle();
            hook.AssignHandle(combo.Handle);
        }

        /// <summary>
        /// Down opens the popup on its own or with Alt; Ctrl+Down and Shift+Down pass through to
        /// the combo.
        /// </summary>
        private void ComboKeyDown(object sender, KeyEventArgs e)
        {
            // F4، Alt+↓ و ↓ بدونِ کلیدِ کمکی پاپ‌آپ را باز می‌کنند
            if (e.KeyCode == Keys.F4 || (e.KeyCode == Keys.Down && (e.Alt || e.Modifiers == Keys.None)))
            {
                // Keeps the native combo from acting on the key itself, for example by changing
                // the selection.
                e.Handled = true;
                e.SuppressKeyPress = true;
                Show(null);
            }
        }

        /// <summary>
        /// The first printable character opens the popup with that character as the initial search
        /// text; a space opens it with an empty box. Handled stops the combo's own type-ahead.
        /// </summary>
        private void ComboKeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar)) return;             // Back/Enter/Esc دست کمبو بمانند
            e.Handled = true;
            Show(char.IsWhiteSpace(e.KeyChar) ? null : e.KeyChar.ToString());
        }

        /// <summary>
        /// کلیک روی کمبوی بومی را می‌گیرد: اگر پاپ‌آپ باز باشد آن را می‌بندد، وگرنه بازش می‌کند.
        /// یک فاصلهٔ زمانی کوتاه نمی‌گذارد کلیکی که پاپ‌آپ را بسته بلافاصله دوباره بازش کند.
        /// </summary>
        private sealed class ClickHook : NativeWindow
        {
            private readonly SearchPopup owner;
            public ClickHook(SearchPopup owner) { this.owner = owner; }

            /// <summary>
            /// Disabled combos get default processing. With the popup open, a click closes it.
            /// Otherwise a click opens it, unless the popup closed less than 250 ms earlier:
            /// AutoClose has already closed it on this same mouse-down, and the click should not
            /// reopen it.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                if ((m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK) && owner.combo.Enabled)
                {
                    if (owner.popup != null && owner.popup.Visible)
                    {
                        owner.popup.Close(ToolStripDropDownCloseReason.AppClicked);
                        owner.combo.Focus();
                        return;
                    }
                    owner.combo.Focus();
                    if ((DateTime.Now - owner.closedAt).TotalMilliseconds > 250)
                        owner.Show(null);
                    return;                                    // کلیک به کمبوی بومی نمی‌رسد
                }
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// ToolStripDropDownی که کلیدهای ناوبری را پیش از پردازشِ پیش‌فرض به پاپ‌آپ می‌دهد
        /// تا فوکوس در جعبهٔ جست‌وجو بماند.
        /// </summary>
        private sealed class KeyDropDown : ToolStripDropDown
        {
            public Func<Keys, bool> KeyHandler;

            /// <summary>
            /// Both entry points call the handler. Returning true stops further processing, so
            /// handled keys never reach the text box.
            /// </summary>
            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                if (KeyHandler != null && KeyHandler(keyData)) return true;
                return base.ProcessCmdKey(ref msg, keyData);
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                if (KeyHandler != null && KeyHandler(keyData)) return true;
                return base.ProcessDialogKey(keyData);
            }

            protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
            {
                // Under Mono, Close leaves the drop-down as the keyboard target (as in MenuPanel),
                // so the next key after the popup is disposed would fail on it.
                typeof(ToolStrip).GetProperty("KeyboardActive", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(this, false, null);
                base.OnClosed(e);
            }
        }

        /// <summary>
        /// One list entry. Index is the position in the source items, Item is the object that gets
        /// returned, Title and Detail are the display texts, and Key is the normalized search text.
        /// </summary>
        private sealed class Row
        {
            public int Index;
            public object Item;
            public string Title;
            public string Detail;
            public string Key;
        }

        /// <summary>
        /// Runs when the owner is disposed. hook is null for Pick instances, hence the check.
        /// </summary>
        private void DisposePopup()
        {
            if (popup != null) { popup.Dispose(); popup = null; }
            if (hook != null) hook.ReleaseHandle();
        }

        // یکسان‌سازیِ ارقام و حروفِ عربی و فارسی و حذفِ جداکننده‌ها برای جست‌وجو
        private static string Normalize(string text)
        {
            // Maps Persian and Arabic-Indic digits to ASCII, Arabic yeh forms to Persian yeh and
            // Arabic kaf to Persian kaf, drops Latin and Arabic commas and the Arabic thousands
            // separator, then trims. For example, "۱٬۲۰۰" becomes "1200". Rows and queries both
            // pass through it, so either script matches.
            if (text == null) return "";
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
                else if (c == 'ي' || c == 'ى') sb.Append('ی');
                else if (c == 'ك') sb.Append('ک');
                else if (c == ',' || c == '٬' || c == '،') continue;
                else sb.Append(c);
            }
            return sb.ToString().Trim();
        }
    }
}
