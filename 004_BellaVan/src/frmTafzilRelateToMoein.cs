/*
 * Links a person's detailed account to one or more level-2 accounts from the chart, and lists or
 * soft-removes the links stored in TblCustomerRelations. The constructor builds every control in
 * code, OnLoad fills the account combo from the chart, and RefreshList reloads the grid, filtered
 * to the person chosen in ucPerson when there is one. AddRelation rejects an active duplicate
 * before inserting a row with Recycle 1, while RemoveRelation sets the chosen row's Recycle to 3
 * instead of deleting it. Both then reload the grid, and F2, Delete and Escape reach the same
 * actions through ProcessCmdKey.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan.Classes;
using BellaVan.Core;

#endregion

namespace BellaVan
{
    public partial class frmTafzilRelateToMoein : frmJaltelin
    {
        /// <summary>Accent of this screen.</summary>
        private static readonly Color AccentColor = Color.FromArgb(124, 58, 237);

        public frmTafzilRelateToMoein()
        {
            InitializeComponent();
            // BuildLayout must follow InitializeComponent, which only creates the components
            // container and sets the name and title; every field the other methods use is created
            // here.
            BuildLayout();
        }

        /// <summary>
        /// Layout: a card for the new link -- the detailed account above the sub-account it belongs to --
        /// with the actions in the footer, over a card listing the link register.
        /// </summary>
        private void BuildLayout()
        {
            SuspendLayout();
            ModernFields = false;
            KeyPreview = true;
            RightToLeft = RightToLeft.Yes;
            BackColor = CheckFormKit.PageBack;
            Font = CheckFormKit.Regular(9F);

            var area = Screen.PrimaryScreen.WorkingArea;
            // The size is clamped to the primary working area: a 1366x728 area gives 1000x660,
            // while a 900x600 area gives 880x540.
            ClientSize = new Size(Math.Min(1000, area.Width - 20), Math.Min(660, area.Height - 60));
            MinimumSize = new Size(Math.Min(860, area.Width), Math.Min(560, area.Height));
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;

            // ---- the new link card (fields built once, positioned in LayoutCard) ---------------------
            cardNew = new SettingsCard
            {
                Title = "ثبت ارتباط تازه",
                AccentColor = AccentColor,
                RightToLeft = RightToLeft.Yes,
                Dock = DockStyle.Fill,
                Margin = new Padding(0, 0, 0, 12)
            };
            ucPerson = new ucCustomerSelect
            {
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(9.75F),
                CustomerCodeHeader = "کد شخص (حساب تفصیلی) :",
                CustomerNameHeader = "نام شخص :",
                Parent = cardNew,
                TabIndex = 0
            };
            clsDigits.MarkNumberBox(ucPerson.txtCustomerCod);
            // Each edit of the name box reruns RefreshList, so the grid narrows to the selected
            // person, or shows every active link when no person is set.
            ucPerson.txtCustomerName.TextChanged += (a, b) => RefreshList(); // filter to the selected person

            capMoein = new Label
            {
                Parent = cardNew, AutoSize = false, BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(8.75F), ForeColor = Color.FromArgb(75, 85, 99),
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft,
                Text = "حساب معین مرتبط"
            };
            cmbMoein = new ComboBox
            {
                Parent = cardNew, RightToLeft = RightToLeft.Yes,
                DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 1,
                Anchor = AnchorStyles.Top | AnchorStyles.Left
            };
            // The frame's real bounds are set later by LayoutCard through FieldStyler.SetFrame.
            FieldStyler.DecorateFramed(cmbMoein, new Rectangle(0, 0, 100, 38), 38);

            // Field positions depend on the card width, so they are recomputed whenever the card
            // resizes.
            cardNew.Resize += (a, b) => LayoutCard();

            // ---- the register card --------------------------------------------------------------------
            lblCount = new Label();
            cardList = CheckFormKit.Card("ارتباط\u200cهای ثبت\u200cشده", lblCount, AccentColor);
            cardList.Margin = new Padding(0);
            lblCount.Width = 300;

            grid = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grid, "clmRow", "ردیف", 60);
            CheckFormKit.AddColumn(grid, "clmPerson", "شخص (حساب تفصیلی)", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmMoein", "حساب معین", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmMoeinCode", "کد معین", 110);

            var host = new Panel { Dock = DockStyle.Fill, Padding = new Padding(14, 4, 14, 14), BackColor = Color.White };
            host.Controls.Add(grid);
            CheckFormKit.CardBody(cardList).Controls.Add(host);

            var root = CheckFormKit.Root(new float[] { 206F, 0F });
            root.Padding = new Padding(14, 12, 14, 6);
            root.RightToLeft = RightToLeft.Yes;
            root.Controls.Add(cardNew, 0, 0);
            // The new-link card sits in the first row of the root table and the register in the
            // second.
            root.Controls.Add(cardList, 0, 1);

            // ---- footer + banner ----------------------------------------------------------------------
            lblMessage = new Label { AutoEllipsis = true };
            btnAdd = new KitButton("افزودن ارتباط", "F2", "\uE710", true, AccentColor) { Name = "btnAddRelation", Width = 170 };
            btnRemove = new KitButton("حذف ارتباط", "Del", "\uE74D", false, CheckFormKit.Danger) { Name = "btnRemoveRelation", Width = 150 };
            btnClear = new KitButton("انصراف", null, "\uE7A7", false, AccentColor) { Name = "btnClearRelation", Width = 110 };
            btnClose = new KitButton("بستن", "Esc", "\uE711", false, CheckFormKit.Danger) { Name = "btnCloseRelation", Width = 110 };
            btnAdd.Click += (a, b) => AddRelation();
            btnRemove.Click += (a, b) => RemoveRelation();
            btnClear.Click += (a, b) => ClearEntry();
            btnClose.Click += (a, b) => Close();

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { btnAdd, btnRemove, btnClear, btnClose }));
            Controls.Add(CheckFormKit.Banner("ارتباط تفصیلی با معین",
                "هر شخص را می\u200cتوان به چند حساب معین وصل کرد؛ با انتخاب شخص فقط ارتباط\u200cهای همان شخص در فهرست می\u200cماند   •   F2 افزودن   •   Del حذف ارتباط انتخاب\u200cشده",
                "\uE71B", AccentColor));

            FormStyler.StyleShell(this);
            ResumeLayout(true);
            // Called after ResumeLayout so the docked card already has its size; if it is still
            // under 300 pixels wide, LayoutCard returns and the Resize handler places the fields
            // later.
            LayoutCard();
        }

        private SettingsCard cardNew;
        private ucCustomerSelect ucPerson;
        private ComboBox cmbMoein;
        private Label capMoein;
        private Panel cardList;
        private Label lblCount;
        private Label lblMessage;
        private DataGridView grid;
        private KitButton btnAdd;
        private KitButton btnRemove;
        private KitButton btnClear;
        private KitButton btnClose;

        /// <summary>Positions the card's content within it (called when the form / card resizes).</summary>
        private void LayoutCard()
        {
            // Before BuildLayout creates the card, or while it is narrower than 300 pixels,
            // nothing is moved.
            if (cardNew == null || cardNew.ClientSize.Width < 300) return;
            var width = cardNew.ClientSize.Width;
            // Fields hug the right edge with a 16-pixel margin, matching the right-to-left layout:
            // at width 900, contentWidth is min(560, 868) = 560 and x = 900 - 16 - 560 = 324; at
            // width 400, contentWidth is 368 and x is 16.
            var contentWidth = Math.Min(560, width - 32);
            var x = width - 16 - contentWidth;
            int rowH = 44;
            // The rows stack downward: the person selector at y 44 with height 53, the caption at
            // 107, and the combo frame at 127 with height 38.
            ucPerson.SetBounds(x, rowH, contentWidth, 53);
            capMoein.SetBounds(x, rowH + 53 + 10, contentWidth, 18);
            FieldStyler.SetFrame(cmbMoein, new Rectangle(x, rowH + 53 + 10 + 20, contentWidth, 38));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Data loading is skipped in the designer and while the form's opacity is zero.
            if (DesignMode || Opacity == 0D) return;

            try
            {
                // Only level-2 accounts are listed, with shorter codes first and ordinal order
                // within a length, so "11" comes before "101". If loading fails, the error is
                // logged, the combo stays empty and the grid is still refreshed.
                var chart = clsAccountChart.Load();
                // حساب‌های معین (سطح ۲)
                var items = chart.ByAccID.Values
                    .Where(a => a.Level == 2)
                    .OrderBy(a => a.FullCode.Length).ThenBy(a => a.FullCode, StringComparer.Ordinal)
                    .Select(a => new MoeinItem
                    {
                        CustomerID = a.CustomerID,
                        Text = clsDigits.Convert(a.FullCode + "   " + a.Name)
                    })
                    .ToList();
                cmbMoein.Items.AddRange(items.Cast<object>().ToArray());
            }
            catch (Exception error)
            {
                clsErrorLog.Write(error, "فهرست حساب\u200cهای معین");
            }

            RefreshList();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ucPerson.txtCustomerCod.Focus();
        }

        /// <summary>
        /// Holds the account's CustomerID, which AddRelation saves as LinkToCustomerID, and the
        /// display text the combo shows through ToString.
        /// </summary>
        private sealed class MoeinItem
        {
            public long CustomerID;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// ارتباط‌های ثبت‌شده — در صورت انتخاب شخص، فقط ارتباط‌های همان شخص نمایش داده می‌شوند.
        /// </summary>
        private void RefreshList()
        {
            if (grid == null) return;
            // A personID of 0 means no person is selected, and the query then drops its person
            // filter.
            long personID = ucPerson.TblCustomerInstance != null ? ucPerson.TblCustomerInstance.CustomerID : 0L;
            // Recycle 1 marks an active link; RemoveRelation sets removed links to 3, so they drop
            // out of this query.
            byte exist = 1;
            // Both ends of each relation are inner-joined to TblCustomers, so a relation whose
            // person or account row is not found there is not listed.
            var rows = Db.Read(db => (from cr in db.TblCustomerRelations
                                      where cr.Recycle == exist && (personID == 0L || cr.CustomerID == personID)
                                      join cs in db.TblCustomers on cr.CustomerID equals cs.CustomerID
                                      join m in db.TblCustomers on cr.LinkToCustomerID equals m.CustomerID
                                      orderby cs.CustomerCod, m.AccMainCod, m.CustomerCod, cs.CustomerName
                                      select new { cr.RelationID, CustomerCod = cs.CustomerCod,
                                          PersonName = cs.CustomerName, MoeinName = m.CustomerName,
                                          m.AccMainCod, MoeinCod = m.CustomerCod }).ToList());

            grid.Rows.Clear();
            int row = 0;
            foreach (var item in rows)
            {
                // A nonzero AccMainCod is concatenated as text in front of the code, so AccMainCod
                // 11 and MoeinCod 5 give "115", while AccMainCod 0 gives just "5".
                var moeinCode = item.AccMainCod == 0 ? item.MoeinCod.ToString() : item.AccMainCod + item.MoeinCod.ToString();
                var index = grid.Rows.Add(++row, item.CustomerCod + "  " + item.PersonName, item.MoeinName, moeinCode);
                // The relation key is kept in the row's Tag, which RemoveRelation reads back.
                grid.Rows[index].Tag = item.RelationID;
            }

            // The running row counter doubles as the total shown in the card header.
            lblCount.Text = clsDigits.Convert(personID == 0L ? row + " ارتباط" : row + " ارتباط برای شخص انتخاب\u200cشده");
        }

        private void SetStatus(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Success;
            lblMessage.Text = clsDigits.Convert(text);
        }

        private void ClearEntry()
        {
            // Clearing the name box fires its TextChanged handler, so the grid returns to the
            // unfiltered list.
            ucPerson.TblCustomerInstance = null;
            ucPerson.txtCustomerCod.Text = ucPerson.txtCustomerName.Text = "";
            cmbMoein.SelectedIndex = -1;
            SetStatus("", false);
            ucPerson.txtCustomerCod.Focus();
        }

        private void AddRelation()
        {
            var person = ucPerson.TblCustomerInstance;
            var moein = cmbMoein.SelectedItem as MoeinItem;
            // A missing person or account stops the save; focus goes to whichever of the two is
            // missing, checking the person first.
            if (person == null || person.CustomerID == 0 || moein == null)
            {
                AppMessageBox.Show("جهت ثبت اطلاعات انتخاب شخص (حساب تفصیلی) و حساب معین مرتبط به آن الزامیست.",
                    "نقص در ثبت اطلاعات", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (person == null || person.CustomerID == 0) ucPerson.txtCustomerCod.Focus();
                else cmbMoein.Focus();
                return;
            }

            long personID = person.CustomerID;
            long moeinID = moein.CustomerID;
            byte exist = 1;

            // Only active rows count as duplicates, so a pair removed earlier can be linked again
            // as a new row.
            if (Db.Read(db => db.TblCustomerRelations.Any(r => r.Recycle == exist &&
                r.CustomerID == personID && r.LinkToCustomerID == moeinID)))
            {
                AppMessageBox.Show("این ارتباط قبلا ثبت شده است.", "ارتباط تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                cmbMoein.Focus();
                return;
            }

            // When Db.Save returns false, the method returns before refreshing, so the form keeps
            // its current entry and message.
            if (!Db.Save(() =>
            {
                var db = Db.Shared;
                db.TblCustomerRelations.InsertOnSubmit(new TblCustomerRelation
                {
                    Recycle = exist,
                    CustomerID = personID,           // شخص (حساب تفصیلی)
                    LinkToCustomerID = moeinID       // حساب معین مرتبط
                });
                db.SubmitChanges();
            }))
                return;

            RefreshList();
            SetStatus("ارتباط «" + person.CustomerName + "» با «" + moein.Text.Trim() + "» ثبت شد.", false);
            // The person stays selected and only the account is reset, so several accounts can be
            // linked to one person in a row.
            cmbMoein.SelectedIndex = -1;
            cmbMoein.Focus();
        }

        private void RemoveRelation()
        {
            // Only rows built by RefreshList carry a long Tag, so a grid with no current row stops
            // here.
            if (grid.CurrentRow == null || !(grid.CurrentRow.Tag is long))
            {
                AppMessageBox.Show("ارتباطی جهت حذف انتخاب نشده است.", "حذف ارتباط", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Removal continues when either shortUserID or StoreId equals 1; otherwise the user
            // gets a message and nothing changes.
            if (clsPublic.shortUserID != 1 && clsPublic.StoreId != 1)
            {
                AppMessageBox.Show("اجازه اصلاح این بخش فقط به مدیر سیستم داده شده است.", "عدم دسترسی به اصلاح",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            long relationID = (long)grid.CurrentRow.Tag;
            // The second button is the default, so pressing Enter on the prompt cancels the
            // removal.
            if (AppMessageBox.Show("آیا از حذف این ارتباط مطمئن هستید ؟", "حذف ارتباط تفصیلی با معین",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            // حذف منطقی — بدون از دست رفتن سابقه (Recycle=3)
            if (!Db.Save(() =>
            {
                var db = Db.Shared;
                byte exist = 1;
                // Only an active row is matched; if it was already removed, nothing changes, but
                // SubmitChanges still runs.
                var rel = db.TblCustomerRelations.FirstOrDefault(r => r.RelationID == relationID && r.Recycle == exist);
                if (rel != null)
                    rel.Recycle = 3;
                db.SubmitChanges();
            }))
                return;

            RefreshList();
            SetStatus("ارتباط حذف شد.", false);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // F2 adds a link from anywhere on the form, whichever control has focus.
                case Keys.F2: AddRelation(); return true;
                // Delete is taken over only while the grid has focus, so text boxes keep their
                // normal Delete; Escape closes the form unless the combo's list is open, leaving
                // that key to close the list first.
                case Keys.Delete: if (grid.ContainsFocus) { RemoveRelation(); return true; } break;
                case Keys.Escape: if (!cmbMoein.DroppedDown) { Close(); return true; } break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
