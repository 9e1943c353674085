/*
 * Builds and maintains three user-customised parts of the main window: a tab of pinned button
 * tiles, extra buttons in the side menu, and tabs that host whole forms inside tabTools. Each part
 * subscribes to a Changed event of its store (clsButtonCustom, clsSideMenu, clsMainTabs),
 * unsubscribes on Disposed, and rebuilds its controls when the event fires, first moving to the UI
 * thread with BeginInvoke when needed. The Add methods only wire controls and events; the first
 * fill comes after login. Tile heights are evened out per row on each layout pass, side buttons
 * get arrow-key navigation between btnTools and button12, and a form tab creates its form only
 * when first selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        /// <summary>
        /// Creates the tab page, its tile panel, empty-state label and header buttons, adds the
        /// page to tabTools and hooks the refresh events; no tiles are created here.
        /// </summary>
        private void AddMyButtonsTab()
        {
            var accent = Color.FromArgb(217, 119, 6);
            tabMyButtons = new TabPage("میانبرهای من");
            tabMyButtons.Name = "tabMyButtons";
            tabMyButtons.UseVisualStyleBackColor = false;
            tabMyButtons.BackColor = PageUi.Surface;
            tabMyButtons.Padding = new Padding(14, 12, 14, 4);

            myButtonTiles = new FlowLayoutPanel();
            myButtonTiles.Dock = DockStyle.Fill;
            myButtonTiles.RightToLeft = RightToLeft.Yes;
            // With RightToLeft set on the panel, the left-to-right flow is mirrored, so tiles
            // start at the right edge and wrap downward.
            myButtonTiles.FlowDirection = FlowDirection.LeftToRight;
            myButtonTiles.WrapContents = true;
            myButtonTiles.AutoScroll = true;
            myButtonTiles.BackColor = PageUi.Surface;
            myButtonTiles.Padding = new Padding(6);
            // Layout fires after resizes and after tiles are added, so rows are re-evened each
            // time; EqualizeMyButtonRows guards itself because its own height changes raise Layout
            // again.
            myButtonTiles.Layout += delegate { EqualizeMyButtonRows(); };

            myButtonsEmpty = new Label();
            myButtonsEmpty.AutoSize = false;
            // The empty-state label is one tile high so it sits in the flow like a tile.
            myButtonsEmpty.Size = new Size(620, MyButtonMinHeight);
            myButtonsEmpty.RightToLeft = RightToLeft.Yes;
            myButtonsEmpty.ForeColor = Color.FromArgb(100, 116, 139);
            myButtonsEmpty.Text = "هنوز دکمه‌ای به اینجا نیامده است. «شخصی‌سازی دکمه‌ها» را بزنید و روی هر دکمه از هر فرم کلیک کنید تا به این صفحه منتقل یا از فرم مخفی شود.";

            var head = new FlowLayoutPanel();
            head.Dock = DockStyle.Top;
            head.Height = 46;
            // Header buttons flow right to left, so the first one added ends up at the right edge.
            head.FlowDirection = FlowDirection.RightToLeft;
            head.RightToLeft = RightToLeft.Yes;
            head.BackColor = PageUi.Surface;
            head.Padding = new Padding(6, 4, 6, 4);
            head.Controls.Add(MyButtonsHeadButton("btnMyButtonsCustomize", "شخصی‌سازی دکمه‌ها  (Ctrl+Shift+B)", 230, accent,
                delegate { clsButtonCustom.Toggle(); }));
            head.Controls.Add(MyButtonsHeadButton("btnMyButtonsManage", "مدیریت دکمه‌ها", 140, Color.FromArgb(71, 85, 105),
                delegate { using (var frm = new frmButtonManager()) frm.ShowDialog(this); }));
            head.Controls.Add(MyButtonsHeadButton("btnMyButtonsSideMenu", "دکمه‌های منو", 140, Color.FromArgb(13, 148, 136),
                delegate { ShowSideButtonsPicker(); }));
            head.Controls.Add(MyButtonsHeadButton("btnMyButtonsFormTabs", "تب‌های فرم‌ها", 140, Color.FromArgb(37, 99, 235),
                delegate { ShowFormTabsPicker(); }));
            var lockBtn = MyButtonsHeadButton("btnMyButtonsLock", "محدود کردن دکمه‌ها  (Ctrl+Shift+L)", 250, Color.FromArgb(185, 28, 28),
                delegate { clsControlLock.Toggle(); });
            // دکمهٔ محدودیت فقط برای صاحب اصلی نصب دیده می‌شود
            try { lockBtn.Visible = clsAccess.IsMain; } catch (Exception ex) { lockBtn.Visible = false; }
            head.Controls.Add(lockBtn);

            tabMyButtons.Controls.Add(myButtonTiles);
            // Docking is applied in reverse order of adding, so the header, added last, takes the
            // top strip and the Fill panel gets the space below it.
            tabMyButtons.Controls.Add(head);
            tabTools.TabPages.Add(tabMyButtons);

            // The tiles are read after the login (frmMain2_Load), once a book is open and the user known.
            clsButtonCustom.Changed += RefreshMyButtons;
            // Without this, the store's event would keep calling RefreshMyButtons on a disposed
            // form.
            Disposed += delegate { clsButtonCustom.Changed -= RefreshMyButtons; };
            tabTools.SelectedIndexChanged += delegate
            {
                // Refreshing on each selection of this tab keeps the tiles current even when the
                // Changed event was missed.
                if (tabTools.SelectedTab == tabMyButtons) RefreshMyButtons();
            };
            if (navStrip != null)
            {
                // The previous glyph delegate is wrapped, not replaced: this tab gets its own
                // glyph and every other page falls back to the old delegate, or to null when there
                // was none. AddFormTabs wraps it again the same way.
                var old = navStrip.GlyphFor;
                navStrip.GlyphFor = delegate(TabPage page)
                {
                    return page.Name == "tabMyButtons" ? '\uE734'.ToString() : (old == null ? null : old(page));
                };
            }
        }

        /// <summary>
        /// All header buttons are 36 pixels high and borderless; only the width, colour, label and
        /// click handler differ.
        /// </summary>
        private static Button MyButtonsHeadButton(string name, string text, int width, Color color, EventHandler click)
        {
            var b = new Button { Name = name, Text = text, Size = new Size(width, 36), FlatStyle = FlatStyle.Flat, FlatAppearance = { BorderSize = 0 }, BackColor = color, ForeColor = Color.White, Cursor = Cursors.Hand };
            b.Click += click;
            return b;
        }

        /// <summary>
        /// Clears the tile panel and fills it again from clsButtonCustom.Pins() in the order that
        /// call returns.
        /// </summary>
        private void RefreshMyButtons()
        {
            if (myButtonTiles == null || myButtonTiles.IsDisposed) return;
            // The store's event may fire on another thread; the rebuild is re-posted to the UI
            // thread and this call returns.
            if (InvokeRequired) { BeginInvoke(new Action(RefreshMyButtons)); return; }
            myButtonTiles.SuspendLayout();
            // The control list is copied first, because removing controls from the collection
            // while enumerating it would throw.
            foreach (var c in myButtonTiles.Controls.Cast<Control>().ToList())
            {
                myButtonTiles.Controls.Remove(c);
                // The empty-state label is reused across refreshes, so it is only removed; every
                // tile is disposed.
                if (c != myButtonsEmpty) c.Dispose();
            }
            var pins = clsButtonCustom.Pins();
            if (pins.Count == 0) myButtonTiles.Controls.Add(myButtonsEmpty);
            foreach (var pin in pins)
                myButtonTiles.Controls.Add(MyButtonTile(pin));
            myButtonTiles.ResumeLayout();
        }

        /// <summary>پس از بازچینی کاشی‌ها، ارتفاع همهٔ آن‌هایی را که در یک ردیف می‌آیند
        /// برابر بلندترین‌شان می‌کند؛ تعداد ستون‌ها از عرض پنل و گام کاشی اول حساب می‌شود.</summary>
        private void EqualizeMyButtonRows()
        {
            // Setting heights below raises Layout again; the flag turns that nested call into a
            // no-op.
            if (equalizingMyButtons || myButtonTiles == null || myButtonTiles.IsDisposed) return;
            equalizingMyButtons = true;
            try
            {
                var tiles = myButtonTiles.Controls.OfType<DefinitionTile>().ToList();
                if (tiles.Count == 0) return;
                // Example: a tile 214 wide with margins of 3 on each side gives a step of 220; a
                // display width of 700 then gives 3 tiles per row.
                int step = tiles[0].Width + tiles[0].Margin.Horizontal;
                // Both Max calls keep the result at least 1, so a zero step cannot divide by zero
                // and a narrow panel still gets one column.
                int perRow = Math.Max(1, myButtonTiles.DisplayRectangle.Width / Math.Max(1, step));
                // Example: 7 tiles at 3 per row give rows starting at 0, 3 and 6, the last holding
                // a single tile.
                for (int start = 0; start < tiles.Count; start += perRow)
                {
                    int count = Math.Min(perRow, tiles.Count - start);
                    // MyButtonMinHeight is the floor, so a row never shrinks below the height the
                    // tiles were created with.
                    int height = MyButtonMinHeight;
                    for (int i = 0; i < count; i++)
                        height = Math.Max(height, tiles[start + i].GetPreferredHeight(MyButtonMinHeight));
                    for (int i = 0; i < count; i++)
                        if (tiles[start + i].Height != height) tiles[start + i].Height = height;
                }
            }
            finally { equalizingMyButtons = false; }
        }

        /// <summary>
        /// Each tile captures its own pin, so the click and every menu item act on that entry and
        /// not on a position in the list.
        /// </summary>
        private DefinitionTile MyButtonTile(clsButtonCustom.Entry pin)
        {
            var tile = new DefinitionTile { AccentColor = Color.FromArgb(217, 119, 6), Glyph = "\uE734" };
            tile.Description = pin.FormTitle ?? "";
            tile.FitText = true;
            tile.Size = new Size(214, MyButtonMinHeight);
            tile.Text = pin.Caption;
            // The pin runs with this form passed as its owner.
            tile.Click += delegate { clsButtonCustom.Run(pin, this); };
            var menu = new ContextMenuStrip();
            menu.RightToLeft = RightToLeft.Yes;
            menu.Items.Add("برداشتن از صفحه اصلی", null, delegate
            {
                // Only the stored entry is changed here; the panel itself changes only when
                // RefreshMyButtons runs.
                clsButtonCustom.Update(pin.FormKey, pin.ControlKey, null, null, x => x.Pinned = false);
            });
            // Minus one moves the pin earlier in the list, plus one later.
            menu.Items.Add("جلوتر", null, delegate { clsButtonCustom.MovePin(pin, -1); });
            menu.Items.Add("عقب‌تر", null, delegate { clsButtonCustom.MovePin(pin, +1); });
            tile.ContextMenuStrip = menu;
            return tile;
        }

        #region منوی راست

        /// <summary>
        /// Only subscriptions are made here; the buttons themselves are built after login.
        /// </summary>
        private void AddSideButtons()
        {
            // The user's buttons are read after the login (frmMain2_Load).
            clsSideMenu.Changed += RebuildSideButtons;
            // When buttons are customised, the menu is refitted without being rebuilt, since a
            // hidden button takes no room (see SideButtonTakesRoom).
            clsButtonCustom.Changed += FitMenuButtons;
            Disposed += delegate
            {
                clsSideMenu.Changed -= RebuildSideButtons;
                clsButtonCustom.Changed -= FitMenuButtons;
            };
            // با هر فعال شدن فرم، اگر فهرست دکمه‌ها عوض شده باشد منو بازچینی می‌شود
            this.Activated += delegate
            {
                // The rebuild runs only when the stored key list differs from the buttons on
                // screen.
                if (SideButtonsOutOfDate()) RebuildSideButtons();
            };
        }

        /// <summary>
        /// Compares keys in order, so a reordering also counts as out of date: wanted [a, b]
        /// against shown [b, a] returns true.
        /// </summary>
        private bool SideButtonsOutOfDate()
        {
            var wanted = clsSideMenu.Mine().Select(i => i.Key).ToList();
            var shown = sideButtons.Select(b => ((SideMenuItem)b.Tag).Key).ToList();
            return !wanted.SequenceEqual(shown);
        }

        /// <summary>
        /// Replaces all side buttons with new ones built from clsSideMenu.Mine(), then refits and
        /// rechains them.
        /// </summary>
        private void RebuildSideButtons()
        {
            if (IsDisposed) return;
            if (InvokeRequired) { BeginInvoke(new Action(RebuildSideButtons)); return; }
            var panel = splitContainer2.Panel1;
            panel.SuspendLayout();
            // Disposing an old button also disposes its tooltip and context menu through the
            // Disposed handlers set in NewSideButton.
            foreach (var b in sideButtons) { panel.Controls.Remove(b); b.Dispose(); }
            sideButtons.Clear();
            foreach (var item in clsSideMenu.Mine())
            {
                var b = NewSideButton(item);
                panel.Controls.Add(b);
                // دکمه درست پس از button12 در ترتیب کنترل‌ها جا می‌گیرد
                panel.Controls.SetChildIndex(b, panel.Controls.GetChildIndex(button12) + 1);
                sideButtons.Add(b);
            }
            panel.ResumeLayout(true);
            // Fitting and key chaining both need the final set of buttons, so they run after
            // layout resumes.
            FitMenuButtons();
            ChainSideButtons();
        }

        private ObvaVo.Windows.Forms.Button NewSideButton(SideMenuItem item)
        {
            var b = new ObvaVo.Windows.Forms.Button(components);
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.Font = new Font("B Mitra", 16f, FontStyle.Bold, GraphicsUnit.Point, 178);
            b.Dock = DockStyle.Top;
            b.BackColor = Color.FromArgb(58, 68, 80);
            b.Cursor = Cursors.Hand;
            b.Back_Color_On_Focuse = Color.FromArgb(176, 38, 38);
            b.Fore_Color_On_Focuse = Color.White;
            b.Back_Color_On_Lost_Focuse = Color.FromArgb(58, 68, 80);
            b.Fore_Color_On_Lost_Focuse = Color.White;
            b.FlatAppearance.MouseOverBackColor = Color.FromArgb(176, 38, 38);
            b.Image_On_Focuse = null;
            b.Image_On_Lost_Focuse = null;
            b.UseVisualStyleBackColor = false;
            b.Size = new Size(227, 54);
            b.Name = "btnSide_" + item.Key;
            b.Tag = item;
            b.ForeColor = Color.White;
            var title = "";
            // If the item's title cannot be produced, its key is shown instead.
            try { title = item.Title(); } catch (Exception ex) { title = item.Key; }
            b.Text = title;
            MenuButtonSkin.ApplyIcon(b, MenuIcons.Make(item.Icon));
            var tip = new ToolTip();
            tip.SetToolTip(b, item.Description ?? "");
            // The tooltip lives exactly as long as its button.
            b.Disposed += delegate { tip.Dispose(); };
            b.Click += delegate
            {
                // An item that fails to open is logged and reported in a message box, and the
                // exception stops here.
                try { item.Open(this); }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "باز کردن " + item.Key + " از منوی راست");
                    AppMessageBox.Show(this, "باز کردن این بخش انجام نشد: " + ex.Message, item.Description ?? item.Key, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            };
            var menu = new ContextMenuStrip();
            menu.RightToLeft = RightToLeft.Yes;
            // The remove entry names the button with the same title shown on it.
            menu.Items.Add("برداشتن «" + title + "» از منو", null, delegate { RemoveSideButton(item); });
            menu.Items.Add("جلوتر", null, delegate { MoveSideButton(item, -1); });
            menu.Items.Add("عقب‌تر", null, delegate { MoveSideButton(item, +1); });
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("دکمه‌های منو…", null, delegate { ShowSideButtonsPicker(); });
            b.ContextMenuStrip = menu;
            b.Disposed += delegate { menu.Dispose(); };
            return b;
        }

        /// <summary>
        /// Links Up and Down arrows so focus moves from btnTools through the side buttons to
        /// button12 and back.
        /// </summary>
        private void ChainSideButtons()
        {
            // btnTools and button12 outlive rebuilds, so their handlers are added only once; each
            // new side button gets its own handlers below.
            if (!sideKeysHooked)
            {
                sideKeysHooked = true;
                // Down from btnTools goes to the first visible, enabled side button; if there is
                // none, nothing moves and the key is left unhandled.
                btnTools.KeyDown += delegate(object o, KeyEventArgs e) { if (e.KeyCode == Keys.Down) FocusSideButton(0, 1, e); };
                button12.KeyDown += delegate(object o, KeyEventArgs e) { if (e.KeyCode == Keys.Up) FocusSideButton(sideButtons.Count - 1, -1, e); };
            }
            foreach (var b in sideButtons)
            {
                var self = b;
                b.PreviewKeyDown += delegate(object o, PreviewKeyDownEventArgs e)
                {
                    // Marking the arrows as input keys lets them reach KeyDown instead of being
                    // used by the default focus navigation.
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) e.IsInputKey = true;
                };
                b.KeyDown += delegate(object o, KeyEventArgs e)
                {
                    if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down) return;
                    // The index is looked up at key time from the captured button, so it follows
                    // the current order of sideButtons.
                    int i = sideButtons.IndexOf(self);
                    int step = e.KeyCode == Keys.Down ? 1 : -1;
                    // Example: with 3 buttons, Down on index 2 asks from index 3, the loop does
                    // not run, false comes back and focus goes to button12.
                    if (!FocusSideButton(i + step, step, e))
                        (step > 0 ? (Control)button12 : btnTools).Focus();
                    e.Handled = true;
                };
            }
        }

        /// <summary>اولین دکمهٔ قابل فوکوس از محدودهٔ داده‌شده در جهت step را فوکوس می‌دهد</summary>
        private bool FocusSideButton(int from, int step, KeyEventArgs e)
        {
            // Walks from from in the direction of step and stops at either end of the list; hidden
            // or disabled buttons are skipped.
            for (int i = from; i >= 0 && i < sideButtons.Count; i += step)
            {
                if (sideButtons[i].Visible && sideButtons[i].Enabled)
                {
                    sideButtons[i].Focus();
                    // A null e is allowed; the key is then simply not marked handled.
                    if (e != null) e.Handled = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>پنجرهٔ «دکمه‌های منو» که هر کاربر برای خودش می‌چیند</summary>
        private void ShowSideButtonsPicker()
        {
            using (var frm = new frmSideButtonsPicker()) { frm.ShowDialog(this); }
        }

        private void RemoveSideButton(SideMenuItem item)
        {
            // Saves the current key list without this item; the buttons on screen are rebuilt
            // through RebuildSideButtons, either on the Changed event or on the next activation.
            clsSideMenu.Save(clsSideMenu.Mine().Select(i => i.Key).Where(k => k != item.Key).ToList());
        }

        private void MoveSideButton(SideMenuItem item, int delta)
        {
            var keys = clsSideMenu.Mine().Select(i => i.Key).ToList();
            // Example: keys [a, b, c], moving b by -1 gives from 1 and to 0, and after the swap
            // [b, a, c] is saved.
            int from = keys.IndexOf(item.Key), to = from + delta;
            // A key not found or a move past either end leaves the stored list as it is.
            if (from < 0 || to < 0 || to >= keys.Count) return;
            var key = keys[from]; keys[from] = keys[to]; keys[to] = key;
            clsSideMenu.Save(keys);
        }

        /// <summary>دکمهٔ پنهان‌شده جایی از منو نمی‌گیرد</summary>
        private bool SideButtonTakesRoom(Control b)
        {
            // A control the customisation store marks as hidden is reported as taking no room.
            return !clsButtonCustom.IsHiddenControl(b);
        }

        #endregion

        #region تب‌های فرم‌ها روی نوار بالای صفحه اصلی

        private void AddFormTabs()
        {
            // Pages tagged with a MainTabItem get that item's glyph; any other page falls back to
            // the delegate that was there before.
            if (navStrip != null)
            {
                var old = navStrip.GlyphFor;
                navStrip.GlyphFor = delegate(TabPage page)
                {
                    var item = page.Tag as MainTabItem;
                    return item != null ? item.Glyph.ToString() : (old == null ? null : old(page));
                };
                navStrip.TabContext += FormTabsContext;
            }
            tabTools.SelectedIndexChanged += delegate
            {
                // During a sync, pages are removed and added and the selection changes; the flag
                // keeps those changes from loading forms halfway through.
                if (!syncingFormTabs) LoadFormTab(tabTools.SelectedTab);
            };
            clsMainTabs.Changed += SyncFormTabs;
            Disposed += delegate { clsMainTabs.Changed -= SyncFormTabs; };
            // The flag is set before the first sync, which the login makes (frmMain2_Load); Changed
            // events raised before this point are ignored.
            formTabsReady = true;
        }

        /// <summary>
        /// Brings the form tabs into line with clsMainTabs.Mine() and then loads the form of the
        /// selected tab if it is still empty.
        /// </summary>
        private void SyncFormTabs()
        {
            if (!formTabsReady || IsDisposed) return;
            if (InvokeRequired) { BeginInvoke(new Action(SyncFormTabs)); return; }
            var wanted = new List<MainTabItem>();
            // If reading the list throws, the error is logged and wanted stays empty, so the core
            // step removes every form tab.
            try { wanted = clsMainTabs.Mine(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "تب‌های فرمی صفحه اصلی"); }
            syncingFormTabs = true;
            try { SyncFormTabsCore(wanted); }
            finally { syncingFormTabs = false; }
            // Selection events were ignored during the sync, so the selected tab is loaded here
            // instead.
            LoadFormTab(tabTools.SelectedTab);
        }

        /// <summary>
        /// Removes pages no longer wanted, reuses the pages that remain, creates the missing ones
        /// and makes sure the form tabs sit together at the end of tabTools in wanted order.
        /// </summary>
        private void SyncFormTabsCore(List<MainTabItem> wanted)
        {
            var keepSelection = tabTools.SelectedTab;
            var existing = tabTools.TabPages.Cast<TabPage>().Where(p => p.Tag is MainTabItem).ToList();
            foreach (var page in existing.Where(p => !wanted.Contains((MainTabItem)p.Tag)).ToList())
            {
                tabTools.TabPages.Remove(page);
                page.Dispose();
                existing.Remove(page);
            }
            var ordered = new List<TabPage>();
            foreach (var item in wanted)
                ordered.Add(existing.FirstOrDefault(p => p.Tag == item) ?? NewFormTab(item));
            // Example: tabs [home, tabMyButtons, F1, F2] with wanted [F2, F1] give ordered [F2,
            // F1] against existing [F1, F2]; the order differs, so both are removed and appended
            // again as F2, F1.
            bool sameOrder = ordered.Count == existing.Count && ordered.Zip(existing, (a, b) => ReferenceEquals(a, b)).All(x => x);
            // Contiguous means the last ordered.Count pages of tabTools are exactly the ordered
            // pages in order.
            bool contiguous = ordered.Count == 0 || ordered.SequenceEqual(tabTools.TabPages.Cast<TabPage>().Skip(tabTools.TabPages.Count - ordered.Count));
            if (!sameOrder || !contiguous || ordered.Any(p => !tabTools.TabPages.Contains(p)))
            {
                foreach (var page in ordered.Where(p => tabTools.TabPages.Contains(p)).ToList())
                    tabTools.TabPages.Remove(page);
                tabTools.TabPages.AddRange(ordered.ToArray());
            }
            // The earlier selection is kept when its page survived; otherwise the first page is
            // selected if nothing is.
            if (keepSelection != null && tabTools.TabPages.Contains(keepSelection)) tabTools.SelectedTab = keepSelection;
            else if (tabTools.TabPages.Count > 0 && tabTools.SelectedIndex < 0) tabTools.SelectedIndex = 0;
            navStrip?.Invalidate();
        }

        private TabPage NewFormTab(MainTabItem item)
        {
            // The key is the fallback title when Title() throws.
            var title = item.Key;
            try { title = item.Title(); } catch (Exception ex) { }
            return new TabPage(title)
            {
                Name = "tabForm_" + item.Key,
                Tag = item,
                UseVisualStyleBackColor = false,
                BackColor = PageUi.Surface,
                Padding = new Padding(0),
                AutoScroll = true
            };
        }

        /// <summary>
        /// Embeds the item's form in the page the first time it is shown; a page that already has
        /// controls is left untouched.
        /// </summary>
        private void LoadFormTab(TabPage page)
        {
            if (page == null || !(page.Tag is MainTabItem item) || page.Controls.Count > 0) return;
            Form form = null;
            try
            {
                form = item.Create();
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
                form.ShowInTaskbar = false;
                // فرم روی کل تب می‌نشیند
                form.Dock = DockStyle.Fill;
                // The closed-tab view is posted with BeginInvoke so it runs after the form's close
                // handling has finished, and only if the page still exists.
                form.FormClosed += delegate
                {
                    if (!page.IsDisposed && !IsDisposed)
                        BeginInvoke(new Action(delegate { if (!page.IsDisposed) ShowFormTabClosed(page, item); }));
                };
                HideEmbeddedClose(form);
                // حداقل اندازهٔ فرم نباید مانع کشیده‌شدن در تب شود؛ خود تب پیمایش دارد
                page.AutoScrollMinSize = form.MinimumSize;
                form.MinimumSize = Size.Empty;
                page.Controls.Add(form);
                form.Show();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "باز کردن تب فرمی " + item.Key);
                // On failure the half-built form is disposed and the page shows its closed state
                // instead.
                if (form != null) form.Dispose();
                ShowFormTabClosed(page, item);
            }
        }

        /// <summary>دکمهٔ «بستن» داخلی فرمی که درون تب می‌نشیند پنهان می‌شود، همراه با
        /// ظرف‌های والدی که پس از آن هیچ کنترل پیدایی ندارند</summary>
        private static void HideEmbeddedClose(Form form)
        {
            var found = new List<Button>();
            var stack = new Stack<Control>();
            stack.Push(form);
            while (stack.Count > 0)
            {
                foreach (Control c in stack.Pop().Controls)
                {
                    var b = c as Button;
                    if (b != null && (b.Text ?? "").TrimStart().StartsWith("بستن", StringComparison.Ordinal))
                    {
                        found.Add(b);
                        continue;
                    }
                    stack.Push(c);
                }
            }
            foreach (var b in found)
            {
                b.Visible = false;
                // Walks up from each hidden button and hides each parent that has no visible child
                // left, stopping at the form itself.
                for (var p = b.Parent; p != null && p != form && !p.Controls.Cast<Control>().Any(x => x.Visible); p = p.Parent)
                    p.Visible = false;
            }
        }

        #endregion
    }
}
