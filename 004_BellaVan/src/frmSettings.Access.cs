/*
 * Builds and runs the security and access part of the settings form: a card for choosing accounts,
 * a card for saving and opening logs, a tree of permissions, and an owner list of roles and users.
 * Picking an owner in the list calls AccessSelect. The tree then shows accessValues and compares
 * each key with accessRoleRules to mark overrides. The shared accessLoading flag stops event
 * handlers from reacting while the code itself changes the list or the tree. accessDirty tracks
 * unsaved edits, and the user is asked about them before switching owners. Each card is placed
 * under the previous card, so the build order matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    partial class frmSettings
    {
        // ===================== امنیت و دسترسی ====================

        #region بخش حساب‌ها

        private void BuildAccessAccountsCard()
        {
            // The card is placed 12 pixels below cardAccessRestrictions, so that card must be
            // built first.
            cardAccessAccounts = new SettingsCard();
            cardAccessAccounts.Name = "cardAccessAccounts";
            cardAccessAccounts.Title = "دسترسی به کدها و حساب‌ها (اشخاص، بانک، صندوق و سایر حساب‌ها)";
            cardAccessAccounts.AccentColor = Color.FromArgb(13, 148, 136);
            cardAccessAccounts.RightToLeft = RightToLeft.Yes;
            cardAccessAccounts.SetBounds(12, cardAccessRestrictions.Bottom + 12, 806, 420);

            Label lblSearch = AccessLabel("جستجو :", Color.FromArgb(75, 85, 99), 9F, FontStyle.Regular);
            lblSearch.SetBounds(730, 48, 60, 26);
            txtAccessAccountSearch = new TextBox();
            txtAccessAccountSearch.Name = "txtAccessAccountSearch";
            txtAccessAccountSearch.RightToLeft = RightToLeft.Yes;
            txtAccessAccountSearch.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            txtAccessAccountSearch.SetBounds(440, 49, 286, 24);
            // Every keystroke in the search box refills the grid, using the category combo as a
            // second filter.
            txtAccessAccountSearch.TextChanged += (s, e) => AccessFillAccountGrid();

            Label lblCat = AccessLabel("گروه :", Color.FromArgb(75, 85, 99), 9F, FontStyle.Regular);
            lblCat.SetBounds(380, 48, 52, 26);
            cmbAccessAccountCategory = new ComboBox();
            cmbAccessAccountCategory.Name = "cmbAccessAccountCategory";
            cmbAccessAccountCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAccessAccountCategory.RightToLeft = RightToLeft.Yes;
            cmbAccessAccountCategory.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            cmbAccessAccountCategory.Items.AddRange(new object[] {
                "همه", "فقط انتخاب‌شده‌ها", "اشخاص", "بانک", "صندوق", "سایر حساب‌ها" });
            // Index 0 is the first entry in the list, so the grid starts unfiltered by group.
            cmbAccessAccountCategory.SelectedIndex = 0;
            cmbAccessAccountCategory.SetBounds(16, 49, 356, 24);
            cmbAccessAccountCategory.SelectedIndexChanged += (s, e) => AccessFillAccountGrid();

            grdAccessAccounts = new DataGridView();
            grdAccessAccounts.Name = "grdAccessAccounts";
            grdAccessAccounts.RightToLeft = RightToLeft.Yes;
            grdAccessAccounts.AllowUserToAddRows = false;
            grdAccessAccounts.AllowUserToDeleteRows = false;
            grdAccessAccounts.AllowUserToResizeRows = false;
            grdAccessAccounts.RowHeadersVisible = false;
            grdAccessAccounts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grdAccessAccounts.MultiSelect = false;
            grdAccessAccounts.BackgroundColor = Color.White;
            grdAccessAccounts.BorderStyle = BorderStyle.FixedSingle;
            grdAccessAccounts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grdAccessAccounts.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            grdAccessAccounts.RowTemplate.Height = 24;
            grdAccessAccounts.EnableHeadersVisualStyles = false;
            grdAccessAccounts.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(241, 245, 249);
            grdAccessAccounts.ColumnHeadersDefaultCellStyle.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, 178);
            // Only the checkbox column can be edited; the code, name and group columns are
            // read-only. FillWeight values share the grid width, about 14:22:50:20.
            var clmSel = new DataGridViewCheckBoxColumn { Name = "clmAccessSelected", HeaderText = "انتخاب", FillWeight = 14F };
            grdAccessAccounts.Columns.Add(clmSel);
            grdAccessAccounts.Columns.Add(new DataGridViewTextBoxColumn
            { Name = "clmAccessCode", HeaderText = "کد", ReadOnly = true, FillWeight = 22F });
            grdAccessAccounts.Columns.Add(new DataGridViewTextBoxColumn
            { Name = "clmAccessName", HeaderText = "نام حساب", ReadOnly = true, FillWeight = 50F });
            grdAccessAccounts.Columns.Add(new DataGridViewTextBoxColumn
            { Name = "clmAccessCategory", HeaderText = "گروه", ReadOnly = true, FillWeight = 20F });
            grdAccessAccounts.SetBounds(16, 82, 774, 250);
            grdAccessAccounts.CellContentClick += grdAccessAccounts_CellContentClick;
            grdAccessAccounts.KeyDown += (s, e) =>
            {
                // Space toggles the current row through the same helper as a click, and Handled
                // stops the grid from also processing the key.
                if (e.KeyCode == Keys.Space && grdAccessAccounts.CurrentRow != null)
                {
                    AccessToggleAccountRow(grdAccessAccounts.CurrentRow);
                    e.Handled = true;
                }
            };
            grdAccessAccounts.CellFormatting += (s, e) =>
            {
                // Every string cell value is passed through clsDigits.Convert for display only;
                // the stored cell values stay as they were.
                if (e.Value is string)
                {
                    e.Value = clsDigits.Convert((string)e.Value);
                    e.FormattingApplied = true;
                }
            };
            grdAccessAccounts.Tag = "nosearch";

            btnAccessSelectShown = AccessButton("انتخاب همه موارد نمایش داده‌شده", 570, 340, AiUrlWidth);
            btnAccessClearAccounts = AccessButton("پاک کردن همه انتخاب‌ها", 392, 340, 170);
            btnAccessSelectShown.Click += (s, e) => AccessSelectShownAccounts();
            // Clearing empties the whole selection set, including rows hidden by the current
            // filter. It then marks the page dirty and refills the grid so the checkboxes match.
            btnAccessClearAccounts.Click += (s, e) =>
            {
                accessAccountSelection.Clear();
                AccessMarkDirty();
                AccessFillAccountGrid();
            };

            lblAccessAccountsStatus = AccessLabel("", Color.FromArgb(15, 118, 110), 9F, FontStyle.Bold);
            lblAccessAccountsStatus.TextAlign = ContentAlignment.TopRight;
            // Starts empty; its text is set elsewhere.
            lblAccessAccountsStatus.SetBounds(16, 372, 774, AiPanelHeader);

            cardAccessAccounts.Controls.Add(lblSearch);
            cardAccessAccounts.Controls.Add(txtAccessAccountSearch);
            cardAccessAccounts.Controls.Add(lblCat);
            cardAccessAccounts.Controls.Add(cmbAccessAccountCategory);
            cardAccessAccounts.Controls.Add(grdAccessAccounts);
            cardAccessAccounts.Controls.Add(btnAccessSelectShown);
            cardAccessAccounts.Controls.Add(btnAccessClearAccounts);
            cardAccessAccounts.Controls.Add(lblAccessAccountsStatus);

            tabSecurity.Controls.Add(cardAccessAccounts);
        }

        #endregion

        #region بخش ذخیره و لاگ

        /// <summary>
        /// Must run after BuildAccessAccountsCard, because the card's top is taken from
        /// cardAccessAccounts.Bottom.
        /// </summary>
        private void BuildAccessSaveCard()
        {
            cardAccessSave = new SettingsCard();
            cardAccessSave.Name = "cardAccessSave";
            cardAccessSave.Title = "ذخیره، لاگ سیستم و دفتر اصلاحات";
            cardAccessSave.AccentColor = AccessAccent;
            cardAccessSave.RightToLeft = RightToLeft.Yes;
            cardAccessSave.SetBounds(12, cardAccessAccounts.Bottom + 12, 806, 104);

            btnAccessSave = new ObvaVo.Windows.Forms.Button();
            btnAccessSave.Name = "btnAccessSave";
            // These focus and lost-focus colour and image properties belong to the custom button
            // type and set how it looks in each focus state.
            btnAccessSave.Back_Color_On_Focuse = Color.FromArgb(67, 56, 202);
            btnAccessSave.Back_Color_On_Lost_Focuse = AccessAccent;
            btnAccessSave.BackColor = AccessAccent;
            btnAccessSave.Cursor = Cursors.Hand;
            btnAccessSave.FlatAppearance.BorderSize = 0;
            btnAccessSave.FlatStyle = FlatStyle.Flat;
            btnAccessSave.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            btnAccessSave.Fore_Color_On_Focuse = Color.White;
            btnAccessSave.Fore_Color_On_Lost_Focuse = Color.White;
            btnAccessSave.ForeColor = Color.White;
            btnAccessSave.Image_On_Focuse = null;
            btnAccessSave.Image_On_Lost_Focuse = null;
            btnAccessSave.Text = "ذخیره دسترسی‌ها";
            btnAccessSave.UseVisualStyleBackColor = false;
            btnAccessSave.SetBounds(570, 52, AiUrlWidth, 34);
            btnAccessSave.Click += btnAccessSave_Click;
            btnAccessSave.Tag = "nosearch";

            btnAccessAuditLog = AccessButton("لاگ سیستم", 16, 54, 170);
            btnAccessAuditLog.Height = 32;
            btnAccessAuditLog.Click += (s, e) =>
            {
                // Each log window is modal and owned by this form, and the using block disposes it
                // when it closes.
                using (var frm = new frmAuditLog()) frm.ShowDialog(this);
            };

            var btnLogSettings = AccessButton("تنظیم لاگ کاربران", 192, 54, 170);
            btnLogSettings.Height = 32;
            btnLogSettings.Click += (s, e) =>
            {
                using (var frm = new frmLogSettings()) frm.ShowDialog(this);
            };

            var btnChangeBook = AccessButton("دفتر اصلاحات اسناد", 368, 54, 170);
            btnChangeBook.Height = 32;
            btnChangeBook.Click += (s, e) =>
            {
                using (var frm = new frmChangeBook()) frm.ShowDialog(this);
            };

            cardAccessSave.Controls.Add(btnAccessSave);
            cardAccessSave.Controls.Add(btnAccessAuditLog);
            cardAccessSave.Controls.Add(btnLogSettings);
            cardAccessSave.Controls.Add(btnChangeBook);

            tabSecurity.Controls.Add(cardAccessSave);
        }

        #endregion

        #region توانایی‌های درختی

        /// <summary>
        /// Must be called before AccessGlyphImage, which adds images to accessImages. Adding the
        /// list to components ties it to the form's component container.
        /// </summary>
        private ImageList AccessImageList()
        {
            accessImages = new ImageList();
            accessImages.ColorDepth = ColorDepth.Depth32Bit;
            accessImages.ImageSize = new Size(18, 18);
            components.Add(accessImages);
            return accessImages;
        }

        /// <summary>
        /// Returns the image-list index for a font glyph drawn in a colour, or -1 when glyph is 0.
        /// Images are cached by a key made of the glyph and ARGB in hex. For example, glyph 0xE73E
        /// in pure red gives "E73E_FFFF0000", so a repeat request reuses that image.
        /// </summary>
        private int AccessGlyphImage(int glyph, Color color)
        {
            if (glyph == 0) return -1;

            string key = glyph.ToString("X") + "_" + color.ToArgb().ToString("X");
            if (accessImageIndex.TryGetValue(key, out int image)) return image;

            // On a cache miss, the glyph character is drawn centred on an 18×18 bitmap, the same
            // size as the image list's ImageSize.
            var bitmap = new Bitmap(18, 18);
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font("Segoe MDL2 Assets", 10.5F, FontStyle.Regular, GraphicsUnit.Point))
            using (var brush = new SolidBrush(color))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.DrawString(((char)glyph).ToString(), font, brush, new RectangleF(0, 0, 18, 18), format);
            }

            accessImages.Images.Add(key, bitmap);
            // The new image is last in the list, so its index is Count - 1. This holds only while
            // images are added to accessImages through this method.
            image = accessImages.Images.Count - 1;
            accessImageIndex[key] = image;
            return image;
        }

        /// <summary>
        /// Rebuilds the whole tree from clsAccess.Tree inside BeginUpdate/EndUpdate so it repaints
        /// once. Only top-level nodes are expanded; deeper levels keep their default collapsed
        /// state.
        /// </summary>
        private void AccessBuildTreeNodes()
        {
            treeAccess.BeginUpdate();
            treeAccess.Nodes.Clear();
            foreach (AccessNode node in clsAccess.Tree)
                treeAccess.Nodes.Add(AccessTreeNode(node));
            foreach (TreeNode t in treeAccess.Nodes)
                t.Expand();
            treeAccess.EndUpdate();
        }

        /// <summary>
        /// Recursively turns an AccessNode and its children into TreeNodes. The AccessNode is kept
        /// in Tag because later handlers read keys and titles from it.
        /// </summary>
        private TreeNode AccessTreeNode(AccessNode node)
        {
            var tn = new TreeNode(node.Title);
            tn.Tag = node;
            int img = AccessGlyphImage(node.Glyph, node.Color);
            // A node with glyph 0 gets -1 from AccessGlyphImage, so it falls back to glyph 0xE73E
            // drawn in AccessMuted. Every node therefore has an image.
            tn.ImageIndex = tn.SelectedImageIndex = img < 0 ? AccessGlyphImage(0xE73E,
                AccessMuted) : img;
            if (!string.IsNullOrEmpty(node.Hint)) tn.ToolTipText = node.Hint;
            // Only root nodes keep the tree's own font; children are set to the regular font
            // explicitly. AccessRefreshTree then switches them between regular and bold.
            if (node.Parent != null) tn.NodeFont = AccessRegularFont;
            foreach (AccessNode child in node.Children) tn.Nodes.Add(AccessTreeNode(child));
            return tn;
        }

        /// <summary>
        /// Walks every tree node in pre-order without recursion. Children are pushed in reverse so
        /// they pop in display order. For example, roots A and B, with A holding A1 and A2, yield
        /// A, A1, A2, B. The enumeration is lazy, so the tree must not change while it runs.
        /// </summary>
        private IEnumerable<TreeNode> AccessAllNodes()
        {
            var all = new Stack<TreeNode>();
            for (int i = treeAccess.Nodes.Count - 1; i >= 0; i--) all.Push(treeAccess.Nodes[i]);
            while (all.Count > 0)
            {
                TreeNode t = all.Pop();
                yield return t;
                for (int i = t.Nodes.Count - 1; i >= 0; i--) all.Push(t.Nodes[i]);
            }
        }

        // حد نقش برای یک توانایی؛ برای کاربری که نقش ندارد null است.
        private bool? AccessRoleValue(string key)
        {
            // No baseline exists when nothing is selected, when the selected owner is not a user
            // (for example a role), or when role rules were not loaded.
            if (accessSelected == null || accessSelected.User == null || accessRoleRules == null) return null;
            bool value;
            // With a baseline, a key missing from the role rules counts as false, not null.
            return accessRoleRules.Keys.TryGetValue(key, out value) && value;
        }

        // همگام‌سازی تیک گره‌ها با حالت ذخیره‌شده و تاکید بر تغییر نسبت به نقش.
        private void AccessRefreshTree()
        {
            // The previous flag is saved and restored in finally, so a nested call does not switch
            // loading off early. Setting n.Checked below would otherwise re-enter
            // treeAccess_AfterCheck.
            bool wasLoading = accessLoading;
            accessLoading = true;
            treeAccess.BeginUpdate();
            try
            {
                foreach (TreeNode n in AccessAllNodes())
                {
                    var act = (AccessNode)n.Tag;
                    // For each node, three values are collected over its own key and every
                    // descendant key: any is true if a key is allowed, all is true if every key is
                    // allowed, and overridden is true if a key differs from the role baseline.
                    bool any = false, all = true, overridden = false;
                    foreach (string key in AccessKeysUnder(act))
                    {
                        bool v;
                        accessValues.TryGetValue(key, out v);
                        if (v) any = true; else all = false;
                        bool? inRole = AccessRoleValue(key);
                        if (inRole.HasValue && inRole.Value != v) overridden = true;
                    }
                    // A node with its own key shows that key's value. A grouping node with no key
                    // shows checked when any key beneath it is allowed.
                    bool check = act.Key != null ? AccessValue(act.Key) : any;
                    // Checked and Text are assigned only when they differ, which avoids needless
                    // node updates.
                    if (n.Checked != check) n.Checked = check;

                    // The partial suffix appears only on nodes with children where some keys, but
                    // not all, are allowed. For example, children a=true and b=false give the
                    // suffix; all true or all false gives none.
                    string text = act.Title + (act.Children.Count > 0 && any && !all ? "   (بخشی)" : "");
                    if (n.Text != text) n.Text = text;
                    bool nodeOverride = act.Key != null && AccessIsOverridden(act.Key);
                    // The override colour is used when the node's own key differs from the role. A
                    // keyless node also gets it when an override lies beneath it and all its
                    // children are leaves. Otherwise allowed nodes are dark and denied nodes are
                    // grey.
                    n.ForeColor = nodeOverride
                        || act.Key == null && overridden
                            && act.Children.All(c => c.Children.Count == 0)
                        ? AccessOverride
                        : check ? Color.FromArgb(17, 24, 39) : Color.FromArgb(148, 163, 184);
                    // Root nodes keep the tree font; child nodes turn bold only when their own key
                    // is overridden.
                    if (act.Parent != null)
                        n.NodeFont = nodeOverride ? AccessBoldFont : AccessRegularFont;
                }
            }
            finally
            {
                treeAccess.EndUpdate();
                accessLoading = wasLoading;
            }
        }

        /// <summary>
        /// Yields the node's own key first, then the key of every node returned by Descendants();
        /// keyless nodes are skipped.
        /// </summary>
        private static IEnumerable<string> AccessKeysUnder(AccessNode node)
        {
            if (node.Key != null) yield return node.Key;
            foreach (AccessNode child in node.Descendants())
                if (child.Key != null) yield return child.Key;
        }

        private bool AccessValue(string key)
        {
            bool value;
            // A key never stored in accessValues reads as denied.
            return accessValues.TryGetValue(key, out value) && value;
        }

        // آیا تنظیم دسترسی با نقش تفاوت دارد — به همین دلیل در درخت پررنگ می‌شود.
        private bool AccessIsOverridden(string key)
        {
            bool? inRole = AccessRoleValue(key);
            // Without a role baseline (AccessRoleValue returns null), nothing counts as
            // overridden.
            return inRole.HasValue && inRole.Value != AccessValue(key);
        }

        private void treeAccess_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Changes the code makes during loading, and those with action Unknown, are ignored.
            // Only user clicks and keys pass through.
            if (accessLoading || e.Action == TreeViewAction.Unknown) return;
            // A check or uncheck cascades to the node's own key and every key beneath it. The
            // refresh then recomputes parent checks and partial markers from accessValues.
            foreach (string key in AccessKeysUnder((AccessNode)e.Node.Tag))
                accessValues[key] = e.Node.Checked;
            AccessMarkDirty();
            AccessRefreshTree();
        }

        private void AccessSetAll(bool allowed)
        {
            // Does nothing when the current owner is not editable.
            if (!accessEditable) return;
            foreach (string key in clsAccess.AllKeys())
            {
                // These two keys are skipped, so allow-all and deny-all leave their current values
                // unchanged.
                if (key == "view.cost" || key == "view.bankbalance") continue;
                accessValues[key] = allowed;
            }
            AccessMarkDirty();
            AccessRefreshTree();
        }

        private void AccessResetNode(TreeNode t)
        {
            // Resets only the keys under the given node. A key whose role value is null (for
            // example when a role rather than a user is selected) is set to false.
            if (!accessEditable || accessRoleRules == null) return;
            foreach (string key in AccessKeysUnder((AccessNode)t.Tag))
                accessValues[key] = AccessRoleValue(key) ?? false;
            AccessMarkDirty();
            AccessRefreshTree();
        }

        /// <summary>
        /// Does the same as AccessResetNode for every key, and only for a selected user with role
        /// rules loaded. It then refreshes through AccessRefreshAll rather than just the tree.
        /// </summary>
        private void AccessResetToRole()
        {
            if (!accessEditable || accessSelected == null || accessSelected.User == null
                || accessRoleRules == null) return;
            foreach (string key in clsAccess.AllKeys())
                accessValues[key] = AccessRoleValue(key) ?? false;
            AccessMarkDirty();
            AccessRefreshAll();
        }

        #endregion

        #region لیست مالکان دسترسی

        /// <summary>
        /// Reloads roles and users, rebuilds the owner list, and selects the owner passed in (an
        /// AccessRole or AccessUser, matched by ID). Failing that it selects the first non-main
        /// user, then the first non-header item.
        /// </summary>
        private void AccessReloadOwners(object select)
        {
            accessRoles = clsAccess.Roles();
            accessUsers = clsAccess.Users();

            // Rules are loaded once for each non-main user so badges can be built; the main user
            // needs none.
            var userRules = new Dictionary<short, AccessRules>();
            foreach (AccessUser u in accessUsers)
                if (!u.IsMain) userRules[u.UserID] = clsAccess.LoadUser(u.UserID);

            var items = new List<AccessOwnerItem>();
            items.Add(new AccessOwnerItem { IsHeader = true, Text = "نقش‌ها" });
            foreach (AccessRole r in accessRoles)
                items.Add(new AccessOwnerItem { Role = r, Text = r.Name });

            items.Add(new AccessOwnerItem { IsHeader = true, Text = "کاربران" });
            foreach (AccessUser u in accessUsers)
            {
                string badge;
                if (u.IsMain)
                    badge = "اصلی";
                else
                {
                    AccessRules ur = userRules[u.UserID];
                    var badges = new List<string>();
                    if (ur.IsManager) badges.Add("مدیر");
                    if (ur.Disabled) badges.Add("غیرفعال");
                    if (ur.MobileBlocked) badges.Add("بدون موبایل");
                    // The role name is shown when the user's RoleID matches a loaded role.
                    // Otherwise "full" is shown only for a user whose rules are not Configured.
                    // For example, a manager in role Sales gets "مدیر • Sales". A user with no
                    // flags and a configured but unmatched role gets an empty badge.
                    AccessRole rlRole = accessRoles.FirstOrDefault(r => r.RoleID == ur.RoleID);
                    if (rlRole != null) badges.Add(rlRole.Name);
                    else if (!ur.Configured) badges.Add("کامل");
                    badge = string.Join(" • ", badges);
                }
                items.Add(new AccessOwnerItem { User = u, Text = u.Name, Badge = badge });
            }

            // Filling the list with accessLoading set keeps SelectedIndexChanged from acting on
            // the intermediate selections.
            accessLoading = true;
            lstAccessOwners.BeginUpdate();
            lstAccessOwners.Items.Clear();
            foreach (AccessOwnerItem it in items) lstAccessOwners.Items.Add(it);
            lstAccessOwners.EndUpdate();
            accessLoading = false;

            int index = -1;
            for (int i = 0; i < items.Count; i++)
            {
                AccessOwnerItem it = items[i];
                // If several items match, the last one wins. Roles and users are compared only
                // against their own kind.
                if (select is AccessRole sr && it.Role != null && it.Role.RoleID == sr.RoleID) index = i;
                if (select is AccessUser su && it.User != null && it.User.UserID == su.UserID) index = i;
            }
            if (index < 0) index = items.FindIndex(it => it.User != null && !it.User.IsMain);
            if (index < 0) index = items.FindIndex(it => !it.IsHeader);
            // The dirty flag is cleared before the final selection, so switching to the reloaded
            // owner does not ask about unsaved changes. Setting SelectedIndex after loading ends
            // lets the change handler run.
            accessDirty = false;
            lstAccessOwners.SelectedIndex = index;
        }

        /// <summary>
        /// Owner-draws one list row. Header rows get a grey band and bold text and are never drawn
        /// as selected. Other rows get an icon on the right, an optional badge on the left, and the
        /// name between them.
        /// </summary>
        private void lstAccessOwners_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            var item = (AccessOwnerItem)lstAccessOwners.Items[e.Index];
            Rectangle r = e.Bounds;
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected && !item.IsHeader;

            using (var back = new SolidBrush(item.IsHeader ? Color.FromArgb(241, 245, 249)
                : selected ? Color.FromArgb(224, 231, 255) : Color.White))
                e.Graphics.FillRectangle(back, r);

            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.Right
                | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter;
            if (item.IsHeader)
            {
                using (var bold = new Font(lstAccessOwners.Font, FontStyle.Bold))
                    TextRenderer.DrawText(e.Graphics, item.Text, bold,
                        new Rectangle(r.X + 6, r.Y, r.Width - 12, r.Height), Color.FromArgb(71, 85, 105), flags);
                return;
            }

            // The icon glyph and colour depend on the row: one glyph for roles and another for
            // users. Roles use the accent colour, the main user amber, and other users blue.
            string icon = ((char)(item.Role != null ? 0xE902 : 0xE77B)).ToString();
            using (var iconFont = new Font("Segoe MDL2 Assets", 10F))
                TextRenderer.DrawText(e.Graphics, icon, iconFont,
                    new Rectangle(r.Right - 30, r.Y, 22, r.Height),
                    item.Role != null ? AccessAccent : item.User.IsMain ? Color.FromArgb(217, 119, 6) : Color.FromArgb(2, 132, 199),
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

            int badgeWidth = 0;
            if (!string.IsNullOrEmpty(item.Badge))
                using (var badgeFont = new Font("Tahoma", 7.5F))
                {
                    Size size = TextRenderer.MeasureText(item.Badge, badgeFont);
                    // The badge is its measured text width plus 10, capped at half the row. For
                    // example, text 60 wide gives 70 unless the row is narrower than 140.
                    badgeWidth = Math.Min(size.Width + 10, r.Width / 2);
                    var badge = new Rectangle(r.X + 6, r.Y + 5, badgeWidth, r.Height - 10);
                    using (var fill = new SolidBrush(item.User != null && item.User.IsMain
                        ? Color.FromArgb(254, 243, 199) : Color.FromArgb(236, 253, 245)))
                        e.Graphics.FillRectangle(fill, badge);
                    TextRenderer.DrawText(e.Graphics, item.Badge, badgeFont, badge,
                        Color.FromArgb(55, 65, 81), TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter
                            | TextFormatFlags.VerticalCenter);
                }

            // The name area starts after the badge and is shortened by the badge plus 44 pixels,
            // which keeps it clear of the icon area on the right.
            TextRenderer.DrawText(e.Graphics, item.Text, lstAccessOwners.Font,
                new Rectangle(r.X + 10 + badgeWidth, r.Y, r.Width - 44 - badgeWidth, r.Height),
                Color.FromArgb(17, 24, 39), flags);
        }

        private void lstAccessOwners_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Programmatic selection changes made under accessLoading are ignored.
            if (accessLoading) return;
            int index = lstAccessOwners.SelectedIndex;
            if (index < 0) return;
            var item = (AccessOwnerItem)lstAccessOwners.Items[index];
            // Headers cannot be selected; the selection goes back to the last owner, or to none if
            // that index is no longer valid.
            if (item.IsHeader)
            {
                accessLoading = true;
                lstAccessOwners.SelectedIndex = accessLastIndex >= 0 && accessLastIndex < lstAccessOwners.Items.Count
                    ? accessLastIndex : -1;
                accessLoading = false;
                return;
            }
            if (index == accessLastIndex) return;

            // With unsaved edits the user is asked to confirm, and No is the default button. Any
            // answer other than Yes restores the previous selection and keeps the edits.
            if (accessDirty && AppMessageBox.Show("تغییرات دسترسی «" + (accessSelected != null ? accessSelected.Text : "") + "»" +
                " ذخیره نشده است. بدون ذخیره ادامه می‌دهید؟", "امنیت و دسترسی",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                accessLoading = true;
                lstAccessOwners.SelectedIndex = accessLastIndex;
                accessLoading = false;
                return;
            }

            // The new index is recorded before loading. If AccessSelect throws, the error is
            // logged and shown, and the list stays on the new item.
            accessLastIndex = index;
            try { AccessSelect(item); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن دسترسی " + item.Text);
                AppMessageBox.Show("اطلاعات دسترسی خوانده نشد:\n" + ex.Message, "امنیت و دسترسی",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // کاربر اصلی به‌تنهایی نقش‌ها و مدیران را مدیریت می‌کند.
        private bool AccessCanEdit(AccessOwnerItem item, out string reason)
        {
            // Returns whether the current user may edit the given owner, and gives the reason text
            // when not. The main user is never editable. The current main user may edit any other
            // user and any role.
            reason = null;
            bool main = clsAccess.IsMain;
            if (item.User != null)
            {
                if (item.User.IsMain)
                {
                    reason = "کاربر اصلی (اولین کاربر تعریف‌شده) همیشه دسترسی کامل دارد و هیچ کاربری نمی‌تواند آن را محدود کند.";
                    return false;
                }
                // Non-main users cannot edit their own access, and cannot edit a user when
                // accessUserRules is set and marks a manager.
                if (main) return true;
                if (item.User.UserID == clsPublic.shortUserID)
                {
                    reason = "دسترسی خودتان را فقط کاربر اصلی می‌تواند تغییر دهد.";
                    return false;
                }
                if (accessUserRules != null && accessUserRules.IsManager)
                {
                    reason = "دسترسی مدیران کاربران را فقط کاربر اصلی می‌تواند تغییر دهد.";
                    return false;
                }
                return true;
            }
            // A non-main user cannot edit a role held by themselves or by any manager. Each
            // holder's rules are loaded to check this.
            if (item.Role != null && !main)
                foreach (short id in clsAccess.UsersOfRole(item.Role.RoleID))
                {
                    if (id == clsPublic.shortUserID)
                    {
                        reason = "این نقش، نقش خود شماست؛ فقط کاربر اصلی می‌تواند آن را تغییر دهد.";
                        return false;
                    }
                    if (clsAccess.LoadUser(id).IsManager)
                    {
                        reason = "یکی از مدیران کاربران این نقش را دارد؛ فقط کاربر اصلی می‌تواند آن را تغییر دهد.";
                        return false;
                    }
                }
            // Items that are neither a user nor a role, such as headers, fall through as editable
            // with a null reason.
            return true;
        }

        #endregion
    }
}
