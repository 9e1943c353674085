/*
 * Lists the current store's users in a grid, with an editor docked beside it. Choosing a row
 * copies its name into the editor, and "کاربر تازه" clears the selection so the next save creates
 * a user. SaveUser validates the input, then inserts or updates inside Core.Db.Save, writes an
 * audit entry and reloads the grid. The selected field links the grid to the editor; null means a
 * new user.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// کاربران نرم‌افزار: فهرست کاربران همین فروشگاه، افزودن و تغییر نام و رمز (فعال بودن و دسترسی‌ها در تنظیمات/دسترسی).
    /// رمز مانند بقیهٔ برنامه به شکل «شناسه@asnRepنام@asnRepرمز@asnRep» رمزگذاری می‌شود.
    /// فقط کاربر اصلی می‌تواند کاربر بسازد یا رمز دیگران را عوض کند.
    /// </summary>
    public class frmUsers : frmJaltelin
    {
        /// <summary>
        /// Joins the user id, the name and the password into the string passed to
        /// clsPrinter.SavePrinterName before it is stored.
        /// </summary>
        private const string Separator = "@asnRep";
        private readonly DataGridView grid;
        private readonly TextBox txtName, txtPassword, txtRepeat;
        private TblUser selected;

        public frmUsers()
        {
            UiKit.Form(this, "کاربران نرم‌افزار", new Size(720, 460));
            Name = "frmUsers";
            grid = UiKit.Grid();
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add(UiKit.TextColumn("number", "شماره", 15));
            grid.Columns.Add(UiKit.TextColumn("name", "نام کاربر", 55));
            // Each grid selection change refills the editor and clears the password boxes.
            grid.SelectionChanged += (s, e) => ShowSelected();

            var edit = new TableLayoutPanel { Dock = DockStyle.Right, Width = 300, ColumnCount = 1, Padding = new Padding(10) };
            txtName = new TextBox { Dock = DockStyle.Top, MaxLength = 50 };
            // The password boxes stay left-to-right inside the right-to-left form.
            txtPassword = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true, MaxLength = 50, RightToLeft = RightToLeft.No };
            txtRepeat = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true, MaxLength = 50, RightToLeft = RightToLeft.No };
            Button btnNew = UiKit.Button("کاربر تازه");
            // Clearing selected makes the next save insert a new user rather than edit one.
            btnNew.Click += (s, e) => { grid.ClearSelection(); selected = null; txtName.Text = txtPassword.Text = txtRepeat.Text = ""; txtName.Focus(); };
            Button btnSave = UiKit.Button("ذخیره", true);
            btnSave.Click += (s, e) => SaveUser();
            foreach (Control c in new Control[] { UiKit.Label("نام کاربر"), txtName, UiKit.Label("رمز عبور (خالی = بدون تغییر)"), txtPassword,
                                                    UiKit.Label("تکرار رمز"), txtRepeat, btnNew, btnSave })
            {
                c.Margin = new Padding(0, 4, 0, 4);
                edit.Controls.Add(c);
            }
            // The edit panel is added later, so it is laid out first on the right, and the grid
            // fills the space that remains.
            Controls.Add(grid);
            Controls.Add(edit);
            Load += (s, e) => LoadUsers();
        }

        private void LoadUsers()
        {
            grid.Rows.Clear();
            // If the query fails, the error is logged and the grid stays empty or partly filled.
            try
            {
                int store = clsPublic.StoreId;
                // Lists only this store's users whose Recycle is not 3, ordered by number. Each
                // row's Tag keeps its entity so a selection maps back to it.
                foreach (TblUser u in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers
                    .Where(u => u.StoreID == store && (u.Recycle == null || u.Recycle != 3)).OrderBy(u => u.UserNumber).ToList())
                {
                    int i = grid.Rows.Add(u.UserNumber, (u.UserName ?? "").Trim());
                    grid.Rows[i].Tag = u;
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فهرست کاربران"); }
        }

        private void ShowSelected()
        {
            // With no current row, selected becomes null and the editor keeps its text.
            selected = grid.CurrentRow == null ? null : grid.CurrentRow.Tag as TblUser;
            if (selected == null) return;
            txtName.Text = (selected.UserName ?? "").Trim();
            txtPassword.Text = txtRepeat.Text = "";
        }

        private void SaveUser()
        {
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                AppMessageBox.Show("نام کاربر را وارد کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Two empty boxes also match, which for an existing user means the password is kept.
            if (txtPassword.Text != txtRepeat.Text)
            {
                AppMessageBox.Show("رمز و تکرار آن یکی نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // A user who is not the main user may still save their own record; new users and other
            // users require clsAccess.IsMain.
            bool own = selected != null && selected.UserID == clsPublic.shortUserID;
            if (!clsAccess.IsMain && !own)
            {
                AppMessageBox.Show("کاربران را فقط کاربر اصلی می‌تواند تعریف یا ویرایش کند.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // A new user must get a password; an existing user keeps theirs when the box is left
            // blank.
            if (selected == null && txtPassword.Text.Length == 0)
            {
                AppMessageBox.Show("برای کاربر تازه رمز عبور لازم است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var dc = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Copied to a local so the lambda can replace it with the inserted entity, and the
            // audit line after the save can read its UserID.
            TblUser user = selected;
            bool ok = Core.Db.Save(() =>
            {
                if (user == null)
                {
                    int store = clsPublic.StoreId;
                    // The next number is one above the store's highest UserNumber, recycled users
                    // included. A store with no users gets 1, because Max over no rows is null and
                    // GetValueOrDefault gives 0.
                    short next = (short)(dc.TblUsers.Where(u => u.StoreID == store).Select(u => (int?)u.UserNumber).Max().GetValueOrDefault() + 1);
                    user = new TblUser { UserNumber = next, StoreID = store, UserName = name, Password = "", Recycle = 1, Active = true };
                    dc.TblUsers.InsertOnSubmit(user);
                    // Submitted at once so the row is stored before the password string, which
                    // includes user.UserID, is built.
                    dc.SubmitChanges();
                }
                user.UserName = name;
                if (txtPassword.Text.Length > 0)
                    user.Password = clsPrinter.SavePrinterName(user.UserID + Separator + name + Separator + txtPassword.Text + Separator);
                dc.SubmitChanges();
            });
            // When the save fails, nothing is audited and the grid is not reloaded.
            if (!ok) return;
            // selected still holds its pre-save value, so it tells a creation apart from an edit.
            clsAuditLog.Write(selected == null ? "تعریف کاربر" : "اصلاح کاربر", "کاربر", user.UserID.ToString(), name);
            LoadUsers();
        }
    }
}
