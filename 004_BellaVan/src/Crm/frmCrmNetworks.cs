/*
 * Maintains the list of social networks, with a grid of the networks read from
 * CrmDb.GetNetworks(false) and an edit card for one network at a time. Reload is the hub: it
 * fetches the networks and their account counts, rebuilds grid rows tagged with each
 * SocialNetwork, then selects a given id through LoadSelected or resets to a blank entry through
 * StartNew. The current field holds the network being edited, and saving, deleting and moving all
 * start from it and end with Reload. The loading flag stops SelectionChanged from loading a row
 * while the grid is rebuilt or cleared from code. Changed tells the caller that something was
 * written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Forms_Report;

namespace BellaVan.Crm
{
    /// <summary>
    /// فهرست شبکه های اجتماعی.
    /// </summary>
    public class frmCrmNetworks : frmJaltelin
    {
        private DataGridView grid;
        private SettingsCard cardEdit;
        private TextBox txtTitle;
        private TextBox txtPrefix;
        private CheckBox chkActive;
        private Button btnSave;
        private Button btnNew;
        private Button btnDelete;
        private Button btnUp;
        private Button btnDown;
        private Button btnClose;
        private Label lblMessage;
        private bool placed;
        /// <summary>
        /// True while rows are rebuilt or the selection is cleared, so the SelectionChanged handler
        /// does not call LoadSelected part-way through.
        /// </summary>
        private bool loading;

        /// <summary>
        /// Set after any successful save, delete, deactivation or reorder.
        /// </summary>
        public bool Changed { get; private set; }

        /// <summary>
        /// Kept in the same order as the grid rows, so row i holds networks[i]. Reload relies on
        /// this when it selects by index, and Move relies on it when it saves the order.
        /// </summary>
        private readonly List<SocialNetwork> networks = new List<SocialNetwork>();
        /// <summary>
        /// Maps a network id to its count of customer accounts. Reload fills it and DeleteCurrent
        /// reads it to choose between deleting and deactivating.
        /// </summary>
        private readonly Dictionary<int, int> usage = new Dictionary<int, int>();
        /// <summary>
        /// An Id of 0 means the card holds a new network that has not been saved.
        /// </summary>
        private SocialNetwork current = new SocialNetwork { IsActive = true };

        public frmCrmNetworks()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "تعریف شبکه‌های اجتماعی";
            ClientSize = new Size(760, 600);
            MinimumSize = new Size(700, 540);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            txtTitle = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 100 };
            // Left-to-right because the prefix is a link address.
            txtPrefix = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 200 };
            chkActive = new CheckBox
            {
                Text = "فعال (در فهرست انتخاب مشتری نمایش داده شود)",
                Checked = true,
                RightToLeft = RightToLeft.Yes,
                AutoSize = false
            };

            btnSave = CheckFormKit.NewButton("ذخیره شبکه", true);
            btnSave.Width = 120;
            btnSave.Click += (s, e) => SaveCurrent();
            btnNew = CheckFormKit.NewButton("شبکه جدید");
            btnNew.Width = 110;
            btnNew.Click += (s, e) => StartNew();
            btnDelete = CheckFormKit.NewButton("حذف");
            btnDelete.Width = 80;
            btnDelete.Click += (s, e) => DeleteCurrent();
            btnUp = CheckFormKit.NewButton("بالا");
            btnUp.Width = 64;
            btnUp.Click += (s, e) => Move(-1);
            btnDown = CheckFormKit.NewButton("پایین");
            btnDown.Width = 64;
            btnDown.Click += (s, e) => Move(+1);

            cardEdit = CheckFormKit.FieldCard("مشخصات شبکه", CheckFormKit.Accent);

            var listCard = CheckFormKit.Card("شبکه‌های تعریف‌شده",
                new Label { Text = "برای ویرایش روی ردیف کلیک کنید" }, CheckFormKit.Accent);
            grid = CheckFormKit.Grid();
            var title = CheckFormKit.AddColumn(grid, "clmTitle", "شبکه اجتماعی", 200);
            title.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grid, "clmPrefix", "پیشوند لینک", 250);
            CheckFormKit.AddColumn(grid, "clmUsage", "تعداد حساب مشتریان", 130);
            CheckFormKit.AddColumn(grid, "clmActive", "وضعیت", 80);
            // Without the loading check, clearing and re-adding rows would load rows into the
            // editor during the rebuild.
            grid.SelectionChanged += (s, e) => { if (!loading) LoadSelected(); };
            CheckFormKit.CardBody(listCard).Controls.Add(grid);

            var root = CheckFormKit.Root(0, 214);
            root.Controls.Add(listCard, 0, 0);
            root.Controls.Add(cardEdit, 0, 1);

            lblMessage = new Label();
            btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)");
            btnClose.Name = "btnCloseJaltelin";
            btnClose.Width = 130;
            btnClose.Click += (s, e) => Close();

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnClose));
            Controls.Add(CheckFormKit.Banner(Text,
                "شبکه‌های اجتماعی مورد استفاده مشتریان را خودتان تعریف کنید   •   مثال پیشوند لینک: https://instagram.com/",
                "\uE774", CheckFormKit.Accent));
        }

        /// <summary>
        /// Fixed layout for the edit card: y1 = 44 + 20 + 38 + 10 = 112, the check box sits at 116
        /// and the buttons at 146. The buttons are laid from the right edge leftwards with 8-pixel
        /// gaps. With a card width of 700, save starts at 564, new at 446, delete at 358, up at 286
        /// and down at 214.
        /// </summary>
        private void PlaceFields()
        {
            const AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Right;
            const AnchorStyles stretch = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            int y0 = 44;
            int y1 = y0 + 20 + 38 + 10;

            int right = cardEdit.Width - 16;
            right -= 260;
            CheckFormKit.PlaceField(cardEdit, "عنوان شبکه اجتماعی", txtTitle, right, 260, y0, anchor);
            right -= 8;
            // The prefix box fills from the left margin to 8 pixels short of the title box.
            CheckFormKit.PlaceField(cardEdit, "پیشوند لینک (اختیاری)", txtPrefix, 16, right - 16, y0, stretch);

            chkActive.Parent = cardEdit;
            chkActive.BackColor = Color.Transparent;
            chkActive.Font = CheckFormKit.Regular(8.75f);
            chkActive.SetBounds(16, y1 + 4, cardEdit.Width - 32, 26);
            chkActive.Anchor = stretch;

            int right2 = cardEdit.Width - 16;
            int by = y1 + 34;
            foreach (var b in new[] { btnSave, btnNew, btnDelete, btnUp, btnDown })
            {
                right2 -= b.Width;
                b.Parent = cardEdit;
                b.SetBounds(right2, by, b.Width, 36);
                b.Anchor = anchor;
                right2 -= 8;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                PerformLayout();
                PlaceFields();
                // 0 is the id this form uses for an unsaved network, so the form opens on a blank
                // entry.
                Reload(0);
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtTitle.Focus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F2) { SaveCurrent(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// When fetching fails it reports the error and returns before touching the grid. On
        /// success every row is rebuilt, and selectId picks the row to show; when no network has
        /// that id the form falls back to StartNew.
        /// </summary>
        private void Reload(int selectId)
        {
            try
            {
                networks.Clear();
                networks.AddRange(CrmDb.GetNetworks(false));
                usage.Clear();
                foreach (var n in networks)
                    usage[n.Id] = CrmDb.NetworkUsage(n.Id);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن شبکه‌های اجتماعی");
                AppMessageBox.Show("شبکه‌های اجتماعی خوانده نشد:\n" + ex.Message,
                    "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            loading = true;
            grid.Rows.Clear();
            foreach (var n in networks)
            {
                int row = grid.Rows.Add(n.Title,
                    n.UrlPrefix.Length == 0 ? "" : "\u202A" + n.UrlPrefix + "\u202C",
                    usage[n.Id].ToString("#,0"), n.IsActive ? "فعال" : "غیرفعال");
                grid.Rows[row].Tag = n;
                if (!n.IsActive)
                    grid.Rows[row].DefaultCellStyle.ForeColor = CheckFormKit.Muted;
            }
            loading = false;

            var target = networks.FirstOrDefault(n => n.Id == selectId);
            if (target != null)
            {
                // The row index equals the list index. LoadSelected is also called directly so the
                // editor is filled even when setting CurrentCell raises no selection change.
                grid.CurrentCell = grid.Rows[networks.IndexOf(target)].Cells[0];
                LoadSelected();
            }
            else StartNew();
        }

        /// <summary>
        /// The row's Tag is the SocialNetwork object itself, so current refers to the same object
        /// held in networks. Delete and move are enabled because they need a stored network.
        /// </summary>
        private void LoadSelected()
        {
            if (grid.CurrentRow == null) return;
            if (!(grid.CurrentRow.Tag is SocialNetwork n)) return;
            current = n;
            txtTitle.Text = n.Title;
            txtPrefix.Text = n.UrlPrefix;
            chkActive.Checked = n.IsActive;
            btnDelete.Enabled = btnUp.Enabled = btnDown.Enabled = true;
            btnSave.Text = "ذخیره تغییرات";
        }

        /// <summary>
        /// loading is set while the selection is cleared so the grid does not load a row back into
        /// the editor. Delete and move are disabled because a new entry has no stored row.
        /// </summary>
        private void StartNew()
        {
            loading = true;
            grid.ClearSelection();
            grid.CurrentCell = null;
            loading = false;

            current = new SocialNetwork { IsActive = true };
            txtTitle.Text = "";
            txtPrefix.Text = "";
            chkActive.Checked = true;
            btnDelete.Enabled = btnUp.Enabled = btnDown.Enabled = false;
            btnSave.Text = "ذخیره شبکه";
            txtTitle.Focus();
        }

        /// <summary>
        /// Saves a copy built from the inputs, so a rejected or failed save leaves current and the
        /// grid as they were. A non-null string from SaveNetwork is a validation message, while
        /// exceptions are real failures. SortOrder is carried over so that editing does not move
        /// the network.
        /// </summary>
        private void SaveCurrent()
        {
            var n = new SocialNetwork
            {
                Id = current.Id,
                Title = txtTitle.Text,
                UrlPrefix = txtPrefix.Text,
                IsActive = chkActive.Checked,
                SortOrder = current.SortOrder
            };
            try
            {
                string error = CrmDb.SaveNetwork(n);
                if (error != null)
                {
                    AppMessageBox.Show(error, "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtTitle.Focus();
                    return;
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره شبکه اجتماعی");
                AppMessageBox.Show("شبکه ذخیره نشد:\n" + ex.Message,
                    "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Changed = true;
            lblMessage.Text = "«" + n.Title + "» ذخیره شد.";
            Reload(n.Id);
            // If Reload did not leave a network with the saved id as current, the editor is reset
            // to a blank entry.
            if (current.Id != n.Id)
                StartNew();
        }

        /// <summary>
        /// A network used by any customer account is only deactivated, after a confirmation, while
        /// an unused one is deleted after a confirmation. The count comes from the last Reload.
        /// </summary>
        private void DeleteCurrent()
        {
            if (current.Id == 0) return;
            int uses = usage.ContainsKey(current.Id) ? usage[current.Id] : 0;
            try
            {
                if (uses > 0)
                {
                    if (AppMessageBox.Show(
                        "«" + current.Title + "» برای " + clsDigits.Convert(uses.ToString("#,0")) +
                        " حساب مشتری ثبت شده و حذف نمی‌شود.\n\n" +
                        "فقط غیرفعال شود تا در فهرست انتخاب نیاید؟",
                        "حذف شبکه", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                    // current is the same object as the list entry, so the flag is changed in
                    // place before it is written.
                    current.IsActive = false;
                    CrmDb.SaveNetwork(current);
                }
                else
                {
                    if (AppMessageBox.Show("شبکه «" + current.Title + "» حذف شود؟", "حذف شبکه",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                    CrmDb.DeleteNetwork(current.Id);
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "حذف شبکه اجتماعی");
                AppMessageBox.Show("عملیات انجام نشد:\n" + ex.Message,
                    "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Changed = true;
            // A deactivated network stays selected; after a real delete the form returns to a
            // blank entry.
            Reload(uses > 0 ? current.Id : 0);
        }

        /// <summary>
        /// Shifts the current network one place in the list and saves the complete id order. For
        /// example, with ids [3, 7, 9] and current 7, Move(+1) gives [3, 9, 7]. It returns quietly
        /// when the network is not in the list or already at the first or last position.
        /// </summary>
        private void Move(int direction)
        {
            int index = networks.FindIndex(n => n.Id == current.Id);
            int target = index + direction;
            if (index < 0 || target < 0 || target >= networks.Count) return;
            var moved = networks[index];
            networks.RemoveAt(index);
            networks.Insert(target, moved);
            try
            {
                CrmDb.SaveNetworkOrder(networks.Select(n => n.Id).ToList());
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ترتیب شبکه‌های اجتماعی");
                AppMessageBox.Show("ترتیب ذخیره نشد:\n" + ex.Message,
                    "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Changed = true;
            Reload(moved.Id);
        }
    }
}
