/*
 * Builds parts of the settings form in code: a multi-currency card, the default currency unit
 * picker with a confirmed save, and a security tab for roles and user access. The builder methods
 * create the controls and attach Load handlers, so stored option values and access data reach the
 * controls only when the form loads. The security cards are stacked by reading the Bottom of the
 * card built before them, so the builders must run in their fixed order. The access handlers
 * consult shared fields such as accessDirty, accessEditable and accessLoading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Label = System.Windows.Forms.Label;
using Newtonsoft.Json.Linq;
using Telerik.WinControls.Themes;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        /// <summary>
        /// Creates the multi-currency card, places it under an existing card and fills it from
        /// clsOption when the form loads; SaveMultiCurrencySettings writes it back.
        /// </summary>
        void AddMultiCurrencySettingsCard()
        {
            // The new card goes under cardDigits when that exists and under cardPaths otherwise.
            // It copies that card's left edge, width and anchor, and sits 12 pixels below it.
            var anchorCard = cardDigits ?? (System.Windows.Forms.Control)cardPaths;
            cardMultiCurrency = new SettingsCard
            {
                Title = "انتخاب واحد پولی", Name = "cardMultiCurrency", RightToLeft = RightToLeft.Yes,
                Location = new Point(anchorCard.Left, anchorCard.Bottom + 12),
                Size = new Size(anchorCard.Width, 208),
                Anchor = anchorCard.Anchor
            };
            // The main switch sits at y 52, the document-currency switch at y 84, the description
            // at y 118 and the button at y 164, all inside the 208-pixel-high card.
            chkUseMultiCurrency = new ToggleSwitch
            {
                Name = "chkUseMultiCurrency",
                Text = "انتخاب واحد پولی (دلار، یورو و ...) در فاکتور، دریافت و پرداخت و قیمت کالا",
                Bounds = new Rectangle(16, 52, cardMultiCurrency.Width - 32, 28),
                UseVisualStyleBackColor = true
            };
            var cardDescription = new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                ForeColor = Color.FromArgb(107, 114, 128),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopRight,
                Text = "مبلغ همه اسناد به واحد پیش\u200Cفرض برنامه («واحد پول» در بخش مالی همین صفحه، از ارزهای تعریف\u200Cشده) ذخیره می\u200Cشود و ارز و نرخ هر سند کنارش می\u200Cماند؛ پس با تغییر نرخ، قیمت\u200Cها و اسناد قبلی خراب نمی\u200Cشوند. ارزها در «تعاریف ← ارزها و نرخ تبدیل» تعریف می\u200Cشوند.",
                Bounds = new Rectangle(16, 118, cardMultiCurrency.Width - 32, AiPanelHeader)
            };
            chkAllowDocCurrencyChange = new ToggleSwitch
            {
                Name = "chkAllowDocCurrencyChange",
                Text = "تغییر واحد پولی در سندها (کادر واحد پولی و نرخ در سربرگ فاکتور و دریافت/پرداخت)",
                Bounds = new Rectangle(16, 84, cardMultiCurrency.Width - 32, 28),
                UseVisualStyleBackColor = true
            };
            // The per-document currency switch can be used only while multi-currency is on;
            // turning the main switch off disables it but keeps its checked value.
            chkUseMultiCurrency.CheckedChanged += (s, e) => chkAllowDocCurrencyChange.Enabled = chkUseMultiCurrency.Checked;
            // The button is right-aligned in the card: its left edge is the card width minus a
            // 16-pixel margin minus its own width.
            var btnManageCur = new System.Windows.Forms.Button
            {
                Name = "btnManageCurrencies", Text = "تعریف ارزها و ثبت نرخ...",
                Bounds = new Rectangle(cardMultiCurrency.Width - 16 - AiUrlWidth, 164, AiUrlWidth, 30)
            };
            // Opening currency management turns multi-currency on at once, both the switch and the
            // stored option, without waiting for the form's save. The currency form is shown
            // modally and disposed when it closes.
            btnManageCur.Click += (s, e) =>
            {
                if (!chkUseMultiCurrency.Checked)
                    chkUseMultiCurrency.Checked = true;
                clsOption.UseMultiCurrency = true;
                using (var f = new frmCurrency())
                    f.ShowDialog(this);
            };
            cardMultiCurrency.Controls.Add(chkUseMultiCurrency);
            cardMultiCurrency.Controls.Add(chkAllowDocCurrencyChange);
            cardMultiCurrency.Controls.Add(cardDescription);
            cardMultiCurrency.Controls.Add(btnManageCur);
            // The card is added to the anchor card's parent, so the two cards share the same
            // container and scrolling.
            anchorCard.Parent.Controls.Add(cardMultiCurrency);

            // Stored values are read only after the form loads. Enabled is set directly here
            // rather than left to the CheckedChanged handler, so the second switch gets the right
            // state even when assigning Checked leaves the value as it was. Any failure leaves the
            // switches at their defaults.
            Load += delegate
            {
                try
                {
                    chkUseMultiCurrency.Checked = clsOption.UseMultiCurrency;
                    chkAllowDocCurrencyChange.Checked = clsOption.AllowDocCurrencyChange;
                    chkAllowDocCurrencyChange.Enabled = chkUseMultiCurrency.Checked;
                }
                catch { /* best effort */ }
            };
        }

        /// <summary>
        /// The null checks skip switches that were never created, so this is harmless when the
        /// multi-currency card was not built. The default unit is saved last, and that step may
        /// show its own confirmation dialog.
        /// </summary>
        void SaveMultiCurrencySettings()
        {
            if (chkUseMultiCurrency != null) clsOption.UseMultiCurrency = chkUseMultiCurrency.Checked;
            if (chkAllowDocCurrencyChange != null) clsOption.AllowDocCurrencyChange = chkAllowDocCurrencyChange.Checked;
            // واحد پول پیش\u200Cفرض برنامه (همان ویژگی «واحد پول» بخش مالی)
            SaveDefaultCurrencyUnit();
        }

        // واحد پول پیش\u200Cفرض در همین صفحه
        void LoadDefaultCurrencyUnit()
        {
            // A null stored unit is treated as empty, so SelectUnit then leaves the combo without
            // a selection.
            var current = (clsOption.UnitPrice ?? "").Trim();
            cmbUnitPrice.Items.Clear();
            try
            {
                // Only active currencies and the default one are listed. If reading the list
                // fails, the error is logged and the combo keeps whatever items were added before
                // the failure.
                foreach (var c in clsCurrency.List(false).Where(c => c.Active || c.IsDefault))
                    cmbUnitPrice.Items.Add(c.Name);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فهرست واحد پول تنظیمات"); }
            // Selecting the stored unit after filling the list puts it back in the combo even when
            // it is no longer listed; SelectUnit handles that case.
            SelectUnit(current);
        }

        /// <summary>
        /// Selects the first combo item whose name matches according to clsCurrency.SameName. When
        /// nothing matches and the name is not empty, it appends the name as a new item and selects
        /// it, so an inactive or old unit still shows. An empty name changes nothing. Callers pass
        /// trimmed, non-null strings.
        /// </summary>
        void SelectUnit(string name)
        {
            for (int i = 0; i < cmbUnitPrice.Items.Count; i++)
                if (clsCurrency.SameName(Convert.ToString(cmbUnitPrice.Items[i]), name))
                {
                    cmbUnitPrice.SelectedIndex = i;
                    return;
                }
            // Items.Add returns the new item's index, which becomes the selection.
            if (name.Length > 0)
                cmbUnitPrice.SelectedIndex = cmbUnitPrice.Items.Add(name); // درج مصممانه (قدیمی/غیرفعال)
        }

        /// <summary>
        /// Changes the application default currency to the unit typed or picked in the combo, but
        /// only after the user confirms. On every path that does not reach SetDefault, and when
        /// SetDefault fails, the combo goes back to the stored unit so the screen does not show a
        /// change that never happened.
        /// </summary>
        void SaveDefaultCurrencyUnit()
        {
            var chosen = (cmbUnitPrice.Text ?? "").Trim();
            var before = (clsOption.UnitPrice ?? "").Trim();
            // No change is made when the combo is empty or names the same unit, using SameName
            // rather than plain equality. For example, if the stored unit is A and the user picks
            // A again, nothing happens.
            if (chosen.Length == 0 || clsCurrency.SameName(chosen, before))
                return;
            // The lookup searches the full currency list, not just active ones. A name that
            // matches no currency, such as free text typed into the combo, is discarded.
            var c = clsCurrency.List(false).FirstOrDefault(x => clsCurrency.SameName(x.Name, chosen));
            if (c == null) { SelectUnit(before); return; }
            string msg = "واحد پول پیش\u200Cفرض برنامه از «" + before + "» به «" + c.Name + "» تغییر کند؟\n\n" +
                "• نرخ بقیه ارزها نسبت به «" + c.Name + "» دوباره حساب می\u200Cشود.\n" +
                "• مبلغ فاکتورها و اسناد ثبت\u200Cشده تبدیل نمی\u200Cشود؛ فقط نام واحد کنار مبلغ\u200Cها عوض می\u200Cشود.\n" +
                "  برای تبدیل مبلغ اسناد از ریال به تومان (یا برعکس) از تب «ریال و تومان» همین صفحه استفاده کنید.";
            // The default button is No, so pressing Enter cancels the change.
            if (AppMessageBox.Show(this, msg, "واحد پول پیش\u200Cفرض", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                SelectUnit(before);
                return;
            }
            // SetDefault returns null on success and an error message otherwise. The message is
            // shown and the old selection is restored.
            string err = clsCurrency.SetDefault(c.CurrencyID);
            if (err != null)
            {
                AppMessageBox.Show(this, err, "واحد پول پیش\u200Cفرض", MessageBoxButtons.OK, MessageBoxIcon.Information);
                SelectUnit(before);
            }
        }

        // تب «امنیت و دسترسی» — تعریف نقش\u200Cها و دسترسی کاربران هر پایگاه داده به بخش\u200Cهای برنامه.
        // فقط کسانی که «مدیریت کاربران» دارند تب را می\u200Cبینند و آن را ویرایش می\u200Cکنند.
        void AddSecurityTab()
        {
            // محدودیت\u200Cهای تب تنظیمات برای نقش کاربر حاضر
            ApplySettingsTabAccess();
            // Any failure while reading the manage-users permission counts as no permission. The
            // tab restrictions above have already been applied, even for users who do not see this
            // tab.
            bool manager;
            try { manager = clsAccess.CanManageUsers; } catch { manager = false; }
            if (!manager) return;

            // The background colour is copied from tabDeleteData, which still works after that
            // page has been removed from the tab control.
            tabSecurity = new TabPage
            {
                Name = "tabSecurity",
                Text = "امنیت و دسترسی",
                AutoScroll = true,
                AutoScrollMargin = new Size(0, 12),
                BackColor = tabDeleteData.BackColor,
                Padding = new Padding(3),
                RightToLeft = RightToLeft.Yes
            };
            // The order matters: each card positions itself from the Bottom of the card built
            // before it.
            BuildAccessOwnersCard();
            BuildAccessTreeCard();
            BuildAccessRestrictionsCard();
            BuildAccessAccountsCard();
            BuildAccessSaveCard();
            tab.TabPages.Add(tabSecurity);

            // کاربری که مجوز تنظیمات را ندارد (فقط مدیر کاربران است) جز تب امنیت چیزی نمی\u200Cبیند
            if (!clsAccess.HasGrant("tools.settings.open"))
                foreach (TabPage pg in tab.TabPages.Cast<TabPage>().ToList())
                    if (pg != tabSecurity) tab.TabPages.Remove(pg);

            // Owner data is loaded only after the form loads. A failure is logged and reported in
            // the owner note label instead of stopping the form from opening.
            Load += delegate
            {
                if (IsDisposed) return;
                try { AccessReloadOwners(null); }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "باز کردن بخش امنیت تنظیمات");
                    lblAccessOwnerNote.Text = "اطلاعات دسترسی خوانده نشد: " + ex.Message;
                }
            };
            // Closing is cancelled when access edits are unsaved and the user does not answer Yes;
            // the default answer is No.
            FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (accessDirty && AppMessageBox.Show("تغییرات دسترسی ذخیره نشده است. بدون ذخیره بسته شود؟",
                        "امنیت و دسترسی", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    e.Cancel = true;
            };
        }

        // هر تب تنظیمات فقط با مجوز مربوط به خودش دیده می\u200Cشود
        void ApplySettingsTabAccess()
        {
            try
            {
                // Unrestricted users keep every tab. Each other tab is removed on its own when its
                // permission is missing. If an error occurs partway, tabs removed before the error
                // stay removed and the error is logged.
                if (clsAccess.IsUnrestricted) return;
                if (!clsAccess.Can("tools.deletedata.open")) tab.TabPages.Remove(tabDeleteData);
                // The currency conversion tab is checked for null before removal because it may
                // not have been created.
                if (tabCurrencyConvert != null && !clsAccess.Can("tools.currency.open"))
                    tab.TabPages.Remove(tabCurrencyConvert);
                if (!clsAccess.Can("tools.financialbook.open")) tab.TabPages.Remove(tabFinancialBooks);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "دسترسی تب\u200Cهای تنظیمات"); }
        }

        // لیبل با فونت Tahoma و راستچین
        static Label AccessLabel(string text, Color color, float size, FontStyle style)
        {
            // Every access label is right-to-left, transparent and fixed-size, and carries the
            // "nosearch" tag. The caller sets its bounds and often its alignment.
            return new Label
            {
                AutoSize = false, BackColor = Color.Transparent, ForeColor = color, RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleRight, Font = new Font("Tahoma", size, style, GraphicsUnit.Point, 178),
                Text = text, Tag = "nosearch"
            };
        }

        /// <summary>
        /// Builds a flat white button with a light border and hover colour, always 28 pixels high,
        /// at the given position and width.
        /// </summary>
        static System.Windows.Forms.Button AccessButton(string text, int x, int y, int width)
        {
            var b = new AccessFlatButton
            {
                Text = text, RightToLeft = RightToLeft.Yes, FlatStyle = FlatStyle.Flat, UseVisualStyleBackColor = false,
                BackColor = Color.White, ForeColor = Color.FromArgb(17, 24, 39), Cursor = Cursors.Hand,
                Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 178)
            };
            b.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
            b.FlatAppearance.MouseOverBackColor = Color.FromArgb(241, 245, 249);
            b.SetBounds(x, y, width, 28);
            b.Tag = "nosearch";
            return b;
        }

        /// <summary>
        /// Lays out the owners card. The owner list and its role buttons fill the right column from
        /// x 530 to 790, and the editing controls fill the left column from x 16, 498 pixels wide.
        /// This leaves 16 pixels between the columns and at each card edge.
        /// </summary>
        void BuildAccessOwnersCard()
        {
            cardAccessOwners = new SettingsCard
            {
                Name = "cardAccessOwners", Title = "نقش\u200Cها و کاربران", AccentColor = AccessAccent,
                RightToLeft = RightToLeft.Yes
            };
            cardAccessOwners.SetBounds(12, 12, 806, 300);

            // The list is owner-drawn, so each row's look comes from lstAccessOwners_DrawItem.
            // Changing the selection runs lstAccessOwners_SelectedIndexChanged.
            lstAccessOwners = new System.Windows.Forms.ListBox
            {
                Name = "lstAccessOwners", DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 26,
                IntegralHeight = false, BorderStyle = BorderStyle.FixedSingle, RightToLeft = RightToLeft.Yes,
                Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 178)
            };
            lstAccessOwners.SetBounds(530, 48, 260, 204);
            lstAccessOwners.DrawItem += lstAccessOwners_DrawItem;
            lstAccessOwners.SelectedIndexChanged += lstAccessOwners_SelectedIndexChanged;
            lstAccessOwners.Tag = "nosearch";

            // The three role buttons sit right to left under the list, each 84 pixels wide and 88
            // pixels apart, so the first ends at 790 and the last starts at 530, in line with the
            // list.
            btnAccessNewRole = AccessButton("نقش جدید", 706, 260, 84);
            btnAccessRenameRole = AccessButton("تغییر نام", 618, 260, 84);
            btnAccessDeleteRole = AccessButton("حذف نقش", 530, 260, 84);
            btnAccessNewRole.Click += btnAccessNewRole_Click;
            btnAccessRenameRole.Click += btnAccessRenameRole_Click;
            btnAccessDeleteRole.Click += btnAccessDeleteRole_Click;

            int leftW = 498;
            lblAccessOwnerTitle = AccessLabel("", Color.FromArgb(17, 24, 39), 11f, FontStyle.Bold);
            lblAccessOwnerTitle.Visible = false;
            lblAccessRole = AccessLabel("نقش (دسترسی\u200Cهای پیش فرض این کاربر)", Color.FromArgb(75, 85, 99), 9f, FontStyle.Regular);
            lblAccessRole.TextAlign = ContentAlignment.MiddleLeft;
            lblAccessRole.SetBounds(16, 48, leftW, 20);
            cmbAccessRole = new System.Windows.Forms.ComboBox
            {
                Name = "cmbAccessRole", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes,
                Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 178)
            };
            cmbAccessRole.SetBounds(16, 70, leftW, 24);
            cmbAccessRole.SelectedIndexChanged += cmbAccessRole_SelectedIndexChanged;

            // Each of the three switches, 34 pixels apart, only marks the access data as changed
            // through AccessMarkDirty. Their values are read elsewhere.
            chkAccessManager = new ToggleSwitch
            {
                Name = "chkAccessManager", Text = "مدیر کاربران: می\u200Cتواند دسترسی کاربران دیگر و نقش\u200Cها را تعیین کند",
                UseVisualStyleBackColor = true
            };
            chkAccessManager.SetBounds(16, 112, leftW, 28);
            chkAccessManager.CheckedChanged += (s, e) => AccessMarkDirty();

            chkAccessDisabled = new ToggleSwitch
            {
                Name = "chkAccessDisabled", Text = "غیرفعال: این کاربر اجازه ورود به برنامه را ندارد",
                UseVisualStyleBackColor = true
            };
            chkAccessDisabled.SetBounds(16, 146, leftW, 28);
            chkAccessDisabled.CheckedChanged += (s, e) => AccessMarkDirty();

            chkAccessMobile = new ToggleSwitch
            {
                Name = "chkAccessMobile", Text = "اپ موبایل: این کاربر می\u200Cتواند با گوشی وارد شود",
                UseVisualStyleBackColor = true
            };
            chkAccessMobile.SetBounds(16, 180, leftW, 28);
            chkAccessMobile.CheckedChanged += (s, e) => AccessMarkDirty();

            lblAccessOwnerNote = AccessLabel("", AccessMuted, 8.25f, FontStyle.Regular);
            lblAccessOwnerNote.TextAlign = ContentAlignment.TopRight;
            lblAccessOwnerNote.SetBounds(16, 218, leftW, 100);

            cardAccessOwners.Controls.Add(lstAccessOwners);
            cardAccessOwners.Controls.Add(btnAccessNewRole);
            cardAccessOwners.Controls.Add(btnAccessRenameRole);
            cardAccessOwners.Controls.Add(btnAccessDeleteRole);
            cardAccessOwners.Controls.Add(lblAccessOwnerTitle);
            cardAccessOwners.Controls.Add(lblAccessRole);
            cardAccessOwners.Controls.Add(cmbAccessRole);
            cardAccessOwners.Controls.Add(chkAccessManager);
            cardAccessOwners.Controls.Add(chkAccessDisabled);
            cardAccessOwners.Controls.Add(chkAccessMobile);
            cardAccessOwners.Controls.Add(lblAccessOwnerNote);
            tabSecurity.Controls.Add(cardAccessOwners);
        }

        /// <summary>
        /// Lays out the access tree card 12 pixels below the owners card: a toolbar row at y 46,
        /// the checkbox tree, and a legend underneath.
        /// </summary>
        void BuildAccessTreeCard()
        {
            cardAccessTree = new SettingsCard
            {
                Name = "cardAccessTree", Title = "دسترسی به بخش\u200Cهای برنامه (همان چیدمان صفحه اصلی و منوها)",
                AccentColor = AccessAccent, RightToLeft = RightToLeft.Yes
            };
            cardAccessTree.SetBounds(12, cardAccessOwners.Bottom + 12, 806, 540);

            // bx moves left before each button is placed. The buttons start at x 700, 606, 502 and
            // 408, each leaving a 4-pixel gap to the right.
            int bx = 790;
            btnAccessAllowAll = AccessButton("همه مجاز", bx -= 90, 46, 90);
            btnAccessDenyAll = AccessButton("همه ممنوع", bx -= 94, 46, 90);
            btnAccessExpand = AccessButton("باز کردن همه", bx -= 104, 46, 100);
            btnAccessCollapse = AccessButton("بستن همه", bx -= 94, 46, 90);
            btnAccessResetToRole = AccessButton("بازگشت همه به پیش فرض نقش", 16, 46, AiModelWidth);
            btnAccessAllowAll.Click += (s, e) => AccessSetAll(true);
            btnAccessDenyAll.Click += (s, e) => AccessSetAll(false);
            btnAccessExpand.Click += (s, e) => treeAccess.ExpandAll();
            // Collapsing everything and then expanding the top-level nodes leaves the first level
            // of the tree visible.
            btnAccessCollapse.Click += delegate { treeAccess.CollapseAll(); foreach (TreeNode n in treeAccess.Nodes) n.Expand(); };
            btnAccessResetToRole.Click += (s, e) => AccessResetToRole();

            treeAccess = new System.Windows.Forms.TreeView
            {
                Name = "treeAccess", CheckBoxes = true, RightToLeft = RightToLeft.Yes, RightToLeftLayout = true,
                HideSelection = false, FullRowSelect = false, ShowNodeToolTips = true,
                ItemHeight = 24, Indent = 22, BorderStyle = BorderStyle.FixedSingle,
                Font = new Font("Tahoma", 9f, FontStyle.Bold, GraphicsUnit.Point, 178),
                ImageList = AccessImageList()
            };
            treeAccess.SetBounds(16, 82, 774, 410);
            treeAccess.AfterCheck += treeAccess_AfterCheck;
            // Check changes are cancelled unless the access data is editable or a load is in
            // progress. Setting Checked from code also raises BeforeCheck, so accessLoading lets
            // the loader fill a read-only tree.
            treeAccess.BeforeCheck += delegate(object s, TreeViewCancelEventArgs e) { if (!accessEditable && !accessLoading) e.Cancel = true; };
            treeAccess.Tag = "nosearch";
            // The nodes are built after the ImageList is set so they can use its images.
            AccessBuildTreeNodes();

            lblAccessTreeLegend = AccessLabel("تیک = مجاز. مورد نارنجی پررنگ: برای این کاربر با پیش فرض نقش فرق دارد (کلیک راست: بازگشت به پیش فرض نقش). «(بخشی)» یعنی فقط بعضی از زیرمجموعه\u200Cها مجازند.",
                AccessMuted, 8.25f, FontStyle.Regular);
            lblAccessTreeLegend.TextAlign = ContentAlignment.TopRight;
            lblAccessTreeLegend.SetBounds(16, 498, 774, 34);

            // منوی کلیک راست روی گره — بازگشت به پیش فرض نقش
            var menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes };
            var reset = new ToolStripMenuItem("بازگشت به پیش فرض نقش");
            // The reset item acts on SelectedNode. The right-click handler below selects the node
            // under the mouse first, because a right-click on its own does not change the TreeView
            // selection.
            reset.Click += (s, e) => { if (treeAccess.SelectedNode != null) AccessResetNode(treeAccess.SelectedNode); };
            menu.Items.Add(reset);
            // Resetting a node is offered only for an editable selection that is a user, not a
            // role, and only once the role's rules are loaded.
            menu.Opening += delegate(object s, System.ComponentModel.CancelEventArgs e)
            { reset.Enabled = accessEditable && accessSelected != null && accessSelected.User != null && accessRoleRules != null; };
            treeAccess.ContextMenuStrip = menu;
            treeAccess.NodeMouseClick += delegate(object s, TreeNodeMouseClickEventArgs e)
            { if (e.Button == System.Windows.Forms.MouseButtons.Right) treeAccess.SelectedNode = e.Node; };

            cardAccessTree.Controls.Add(btnAccessAllowAll);
            cardAccessTree.Controls.Add(btnAccessDenyAll);
            cardAccessTree.Controls.Add(btnAccessExpand);
            cardAccessTree.Controls.Add(btnAccessCollapse);
            cardAccessTree.Controls.Add(btnAccessResetToRole);
            cardAccessTree.Controls.Add(treeAccess);
            cardAccessTree.Controls.Add(lblAccessTreeLegend);
            tabSecurity.Controls.Add(cardAccessTree);
        }

        /// <summary>
        /// Builds one row per entry in clsAccess.Restrictions: a switch, a default-value label on
        /// the left and a hint text underneath.
        /// </summary>
        void BuildAccessRestrictionsCard()
        {
            cardAccessRestrictions = new SettingsCard
            {
                Name = "cardAccessRestrictions", Title = "محدودیت مشاهده اطلاعات (لیست دیده می\u200Cشود، مبلغ نه)",
                AccentColor = Color.FromArgb(217, 119, 6), RightToLeft = RightToLeft.Yes
            };
            int y = 48;
            foreach (var r in clsAccess.Restrictions)
            {
                // The control name is built from the restriction key with dots turned into
                // underscores. The key itself is kept in Tag for the change handler.
                var toggle = new ToggleSwitch
                {
                    Name = "chkAccess_" + r.Key.Replace('.', '_'), Text = r.Title, Tag = r.Key,
                    UseVisualStyleBackColor = true
                };
                toggle.SetBounds(192, y, 598, 28);
                toggle.CheckedChanged += (s, e) => AccessRestrictionChanged((ToggleSwitch)s);

                var defaultMark = AccessLabel("", AccessMuted, 8.25f, FontStyle.Regular);
                defaultMark.TextAlign = ContentAlignment.MiddleLeft;
                defaultMark.SetBounds(16, y, 160, 28);
                var hint = AccessLabel(r.Hint, AccessMuted, 8.25f, FontStyle.Regular);
                hint.TextAlign = ContentAlignment.TopRight;
                hint.SetBounds(16, y + 30, 774, 34);

                cardAccessRestrictions.Controls.Add(toggle);
                cardAccessRestrictions.Controls.Add(defaultMark);
                cardAccessRestrictions.Controls.Add(hint);
                // The switches and default labels are added to two lists in the same order, so a
                // switch and its label share an index.
                accessRestrictionToggles.Add(toggle);
                accessRestrictionDefaults.Add(defaultMark);
                // Each row is 74 pixels high: a 28-pixel switch, then the hint at offset 30 with
                // height 34, then a 10-pixel gap.
                y += 74;
            }
            // The card height follows the row count. Two restrictions give y = 48 + 2 × 74 = 196,
            // so the height is 200; no restrictions give a height of 52.
            cardAccessRestrictions.SetBounds(12, cardAccessTree.Bottom + 12, 806, y + 4);
            tabSecurity.Controls.Add(cardAccessRestrictions);
        }
    }
}
