/*
 * Builds the form's extra tabs and the menu that manages them. It can replace a form tab's content
 * with a "closed" notice that has a reopen button. A right-click menu over navStrip removes or
 * reorders the user's form tabs by saving a rewritten key list through clsMainTabs. AddCrmTab
 * builds a CRM hub of tiles that open dialogs and reports, and AddWheelTab hosts a WheelPanel.
 * Both add their page to tabTools and chain navStrip.GlyphFor so that earlier glyph lookups keep
 * working. RefreshCrmTab rewrites two tile descriptions from live counts when the CRM tab is
 * selected and after the opportunities and follow-ups windows return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Crm;
using BellaVan.Wheel;

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        /// <summary>
        /// Empties a form tab and shows a centred notice with a reopen button; the TabPage itself
        /// stays in tabTools.
        /// </summary>
        private void ShowFormTabClosed(TabPage page, MainTabItem item)
        {
            // The ToList snapshot allows removal during the loop, and each child is disposed
            // because removing it alone does not free it.
            foreach (Control c in page.Controls.Cast<Control>().ToList())
            {
                page.Controls.Remove(c);
                c.Dispose();
            }
            // Resetting this keeps a scroll size left by the previous content from adding
            // scrollbars around the fill panel.
            page.AutoScrollMinSize = Size.Empty;
            var box = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = PageUi.Surface,
                RightToLeft = RightToLeft.Yes
            };
            var text = new Label
            {
                AutoSize = false,
                Size = new Size(520, 40),
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = PageUi.Muted,
                Font = new Font(UiFontFamily(), 11F, FontStyle.Regular, GraphicsUnit.Point, 178),
                Text = "«" + item.Title() + "» بسته شد."
            };
            Button again = new Button
            {
                Name = "btnFormTabReopen",
                Text = "باز کردن دوباره",
                Size = new Size(180, 40),
                FlatStyle = FlatStyle.Flat,
                BackColor = PageUi.Blue,
                ForeColor = Color.White,
                Cursor = Cursors.Hand
            };
            again.FlatAppearance.BorderSize = 0;
            // Reopening clears the page and disposes the placeholder panel, with its label and
            // button as children, before LoadFormTab fills the page again.
            again.Click += (s, e) =>
            {
                page.Controls.Clear();
                box.Dispose();
                LoadFormTab(page);
            };
            // X centres each control and is clamped at 0 on narrow panels; the label sits a third
            // of the way down but no higher than SectionGap. With a 1000x600 panel the label lands
            // at (240, 200) and the button at (410, 252), that is 200 + 40 + 12.
            Action place = () =>
            {
                text.Location = new Point(Math.Max(0, (box.Width - text.Width) / 2), Math.Max(SectionGap, box.Height / 3));
                again.Location = new Point(Math.Max(0, (box.Width - again.Width) / 2), text.Bottom + 12);
            };
            box.Resize += (s, e) => place();
            box.Controls.Add(text);
            box.Controls.Add(again);
            page.Controls.Add(box);
            // Positions the controls for the current size now; later size changes go through the
            // Resize handler.
            place();
        }

        /// <summary>
        /// The remove and move entries appear only when the clicked page's Tag is a MainTabItem;
        /// otherwise the menu offers only the picker.
        /// </summary>
        private void FormTabsContext(TabPage page, Point location)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.RightToLeft = RightToLeft.Yes;
            var item = page == null ? null : page.Tag as MainTabItem;
            if (item != null)
            {
                string title = page.Text;
                menu.Items.Add("برداشتن تب «" + title + "»", null, (s, e) => RemoveFormTab(item));
                menu.Items.Add("جلوتر", null, (s, e) => MoveFormTab(item, -1));
                menu.Items.Add("عقب\u200Cتر", null, (s, e) => MoveFormTab(item, 1));
                menu.Items.Add(new ToolStripSeparator());
            }
            menu.Items.Add("افزودن فرم به تب\u200Cها…", null, (s, e) => ShowFormTabsPicker());
            // Disposal is posted with BeginInvoke so the menu is not disposed while its own Closed
            // event is still running.
            menu.Closed += (s, e) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(navStrip, location);
        }

        private void ShowFormTabsPicker()
        {
            using (frmMainTabsPicker dlg = new frmMainTabsPicker()) dlg.ShowDialog(this);
        }

        private void RemoveFormTab(MainTabItem item)
        {
            // Saves the key list without the item's key, so every entry with that key is dropped.
            clsMainTabs.Save(clsMainTabs.Mine().Select(i => i.Key).Where(k => k != item.Key).ToList());
        }

        /// <summary>
        /// Swaps the item with its neighbour in the saved order; delta -1 moves it earlier and +1
        /// moves it later.
        /// </summary>
        private void MoveFormTab(MainTabItem item, int delta)
        {
            List<string> keys = clsMainTabs.Mine().Select(i => i.Key).ToList();
            int from = keys.IndexOf(item.Key), to = from + delta;
            // An unknown key, or a move past either end, returns without saving. With keys [a, b,
            // c], item c and delta -1: from 2, to 1, and the saved list is [a, c, b].
            if (from < 0 || to < 0 || to >= keys.Count) return;
            string hold = keys[from];
            keys[from] = keys[to];
            keys[to] = hold;
            clsMainTabs.Save(keys);
        }

        /// <summary>
        /// The CRM hub, built in code rather than the designer.
        /// </summary>
        private void AddCrmTab()
        {
            Color violet = Color.FromArgb(13, 148, 136);
            tabCrm = new TabPage("ارتباط با مشتری");
            tabCrm.Name = "tabCrm";
            tabCrm.UseVisualStyleBackColor = false;
            tabCrm.BackColor = PageUi.Surface;
            tabCrm.Padding = new Padding(14, 12, 14, 4);

            crmTiles = new FlowLayoutPanel();
            crmTiles.Dock = DockStyle.Fill;
            crmTiles.RightToLeft = RightToLeft.Yes;
            crmTiles.FlowDirection = FlowDirection.LeftToRight;
            crmTiles.WrapContents = true;
            crmTiles.AutoScroll = true;
            crmTiles.BackColor = PageUi.Surface;
            crmTiles.Padding = new Padding(6);

            // Only this tile and the follow-ups tile are kept in fields because RefreshCrmTab
            // rewrites their empty descriptions; their click actions also refresh after the window
            // returns.
            tileCrmOpportunities = AddCrmTile("فرصت\u200Cهای فروش", "", GlyphCart, Color.FromArgb(217, 119, 6),
                () => { CrmOpportunities.Show(this); RefreshCrmTab(); });
            AddCrmTile("ثبت ارتباط با مشتری", "تماس، ملاقات یا پیام و تاریخ پیگیری بعدی",
                59159, violet, () =>
                {
                    using (frmCrmContact dlg = new frmCrmContact(0L, ""))
                        dlg.ShowDialog(this);
                });
            AddCrmTile("شبکه\u200Cهای اجتماعی", "تعریف شبکه\u200Cهایی که مشتریان از آن استفاده می\u200Cکنند",
                59252, violet, () =>
                {
                    using (frmCrmNetworks dlg = new frmCrmNetworks())
                        dlg.ShowDialog(this);
                });
            tileCrmFollowUps = AddCrmTile("پیگیری\u200Cهای باز", "", GlyphTrack, violet,
                () => { CrmReports.FollowUps(this); RefreshCrmTab(); });
            AddCrmTile("سوابق ارتباط", "همه ارتباط\u200Cهای ثبت\u200Cشده در یک بازه تاریخ",
                GlyphReport, violet, () => CrmReports.Contacts(this));
            AddCrmTile("پرونده مشتریان", "طبقه\u200Cبندی، آخرین ارتباط، پیگیری بعدی و مانده",
                GlyphPeople, violet, () => CrmReports.CustomerFiles(this));
            AddCrmTile("حساب\u200Cهای اجتماعی مشتریان", "اینستاگرام، تلگرام و ... هر مشتری؛ فیلتر بر اساس شبکه",
                59252, violet, () => CrmReports.SocialAccounts(this));
            AddCrmTile("تولد و سالگرد ازدواج", "مناسبت\u200Cهای پیش رو برای تبریک به مشتریان",
                59271, violet, () => CrmReports.Occasions(this));
            AddCrmTile("مشتریان بدون خرید", "مشتریانی که مدتی است فاکتور نداشته\u200Cاند",
                59640, violet, () => CrmReports.InactiveCustomers(this));

            tabCrm.Controls.Add(crmTiles);
            tabTools.TabPages.Add(tabCrm);
            RefreshCrmTab();
            // The reference check limits refreshes to selections of the CRM page.
            tabTools.SelectedIndexChanged += (s, e) =>
            {
                if (ReferenceEquals(tabTools.SelectedTab, tabCrm)) RefreshCrmTab();
            };
            if (navStrip != null)
            {
                // Wraps the previous GlyphFor: tabCrm gets its own glyph, other pages defer to the
                // old function, or get null if there was none.
                var oldGlyph = navStrip.GlyphFor;
                navStrip.GlyphFor = page =>
                    page.Name == "tabCrm" ? '\uE716'.ToString() : oldGlyph == null ? null : oldGlyph(page);
            }
        }

        /// <summary>
        /// Adds a fixed 214x78 tile to crmTiles in call order, so crmTiles must exist first; tiles
        /// flow right to left and wrap.
        /// </summary>
        private DefinitionTile AddCrmTile(string text, string description, int glyph,
            Color accent, Action click)
        {
            DefinitionTile tile = new DefinitionTile();
            tile.AccentColor = accent;
            tile.Description = description;
            // The int is cast to one UTF-16 char, so the value must fit in char range.
            tile.Glyph = ((char)glyph).ToString();
            tile.Size = new System.Drawing.Size(214, 78);
            tile.Text = text;
            tile.Click += (s, e) => click();
            crmTiles.Controls.Add(tile);
            return tile;
        }

        /// <summary>
        /// Live work counts on the hub tiles, refreshed when the tab is selected
        /// and after a tile's window closes.
        /// </summary>
        private void RefreshCrmTab()
        {
            // Returns until the follow-ups tile exists, which makes calls made before AddCrmTab
            // harmless.
            if (tileCrmFollowUps == null) return;
            int due = 0;
            // A failed count is logged and left at zero, so the tile falls back to its generic
            // text.
            try { due = CrmReports.DueCount(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "شمارش پیگیری\u200Cهای CRM"); }
            // A positive count is formatted with group separators, so 1234 becomes "1,234", and
            // then passed through clsDigits.Convert.
            tileCrmFollowUps.Description = due > 0
                ? clsDigits.Convert(due.ToString("#,0")) + " پیگیری امروز یا عقب\u200Cافتاده دارید"
                : "تماس\u200Cها و قرارهای بعدی مشتریان، یادآوری سررسید";
            // Invalidate forces a repaint so the changed description shows at once.
            tileCrmFollowUps.Invalidate();
            // A null result is treated the same as zero and shows the fallback text.
            int? contactable = CrmOpportunities.ContactableCount(clsDateInput.Today);
            tileCrmOpportunities.Description = contactable.HasValue && contactable.Value > 0
                ? clsDigits.Convert(contactable.Value.ToString("#,0")) + " مشتری امروز آماده پیشنهاد"
                : "به چه کسی، چه کالایی و چطور بفروشیم؛ از روی فاکتورها";
            tileCrmOpportunities.Invalidate();
        }

        private void AddWheelTab()
        {
            tabWheel = new TabPage("گردونه");
            tabWheel.Name = "tabWheel";
            tabWheel.UseVisualStyleBackColor = false;
            tabWheel.BackColor = Color.FromArgb(15, 23, 42);
            tabWheel.Padding = new Padding(0);
            wheelPanel = new WheelPanel();
            wheelPanel.Dock = DockStyle.Fill;
            // The panel's PresentClicked event opens or activates frmWheel with the argument true.
            wheelPanel.PresentClicked += (s, e) => frmWheel.ShowOrActivate(true);
            tabWheel.Controls.Add(wheelPanel);
            tabTools.TabPages.Add(tabWheel);
            if (navStrip != null)
            {
                // Chains GlyphFor the same way as the CRM tab, so whichever tab is added later
                // wraps the earlier lookup.
                var oldGlyph = navStrip.GlyphFor;
                navStrip.GlyphFor = page =>
                    page.Name == "tabWheel" ? '\uE734'.ToString() : oldGlyph == null ? null : oldGlyph(page);
            }
        }
    }
}
