/*
 * Runs the access-control page of the settings form. Choosing a role or user loads its stored
 * rules into shared in-memory state, the page shows and edits that state, and saving writes it
 * back through clsAccess along with a text describing the changes. AccessSelect fills the shared
 * fields (accessValues, accessAccountSelection, accessUserRules, accessRoleRules, accessEditable),
 * then AccessRefreshAll redraws the toggles and the account grid from them. Handlers change only
 * that state, call AccessMarkDirty and redraw. The accessLoading flag makes handlers ignore the
 * change events raised while controls are filled from code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        //--------------------------------------------------- حساب فعلی

        void AccessSelect(AccessOwnerItem item)
        {
            // Raised while controls are filled so that their change events, such as the role
            // combo's SelectedIndexChanged, return early. The finally block clears it even if
            // loading throws, and the dirty flag is reset only after that.
            accessLoading = true;
            try
            {
                // Clears all per-owner state first, so nothing from the previously selected role
                // or user leaks into this one.
                accessSelected = item;
                accessValues.Clear();
                accessAccountSelection.Clear();
                accessUserRules = null;
                accessRoleRules = null;

                var forUser = item.User != null;
                // The main user gets no rules loaded at all. accessUserRules stays null, and every
                // key is shown as allowed further down.
                if (forUser && !item.User.IsMain)
                {
                    accessUserRules = clsAccess.LoadUser(item.User.UserID);
                    // The role's rules are loaded only when the user's RoleID is positive and that
                    // role is still in accessRoles. Otherwise the user is treated as having no
                    // role.
                    accessRoleRules = accessUserRules.RoleID > 0 && accessRoles.Any(r => r.RoleID == accessUserRules.RoleID)
                        ? clsAccess.LoadRole(accessUserRules.RoleID)
                        : null;
                }
                else if (item.Role != null)
                {
                    accessRoleRules = clsAccess.LoadRole(item.Role.RoleID);
                }

                //── ارزش‌های نمایش
                foreach (var k in clsAccess.AllKeys())
                {
                    bool v;
                    // Resolution order for each key: a role uses its own value, and a missing key
                    // counts as denied. The main user is always allowed. Other users use their own
                    // stored value if present, else the role's value, else the default described
                    // below.
                    if (item.Role != null)
                        v = accessRoleRules.Keys.TryGetValue(k, out v) && v;
                    else if (item.User.IsMain)
                        v = true;
                    else if (!accessUserRules.Keys.TryGetValue(k, out v))
                    {
                        // With no role and no stored value, a user never configured gets true,
                        // keeping full access, while a configured user gets false. For example,
                        // with Configured false every missing key shows as allowed.
                        if (accessRoleRules != null)
                            v = accessRoleRules.Keys.TryGetValue(k, out v) && v;
                        else
                            v = !accessUserRules.Configured;
                    }
                    accessValues[k] = v;
                }
                // The account selection is copied from the stored rules so that edits in the grid
                // do not touch the loaded AccessRules object.
                if (accessUserRules != null)
                    foreach (var id in accessUserRules.Accounts)
                        accessAccountSelection.Add(id);

                string reason;
                // The reason text, when there is one, becomes the first line of the owner note
                // below.
                accessEditable = AccessCanEdit(item, out reason);

                //── عنوان هویت
                lblAccessOwnerTitle.Text = item.Role != null ? "نقش: " + item.Role.Name : "کاربر: " + item.User.Name;
                cardAccessOwners.Title = "نقش‌ها و کاربران   ›   " + lblAccessOwnerTitle.Text;

                //── پایه و مدیریت (فقط برای کاربر)
                cmbAccessRole.Items.Clear();
                // Index 0 is a plain string placeholder meaning "no role". A role at
                // accessRoles[i] therefore sits at combo index i+1, and idx stays 0 when the
                // user's RoleID matches no listed role.
                cmbAccessRole.Items.Add("بدون نقش (فقط تنظیمات همین کاربر)");
                foreach (var r in accessRoles) cmbAccessRole.Items.Add(r);
                int idx = 0;
                if (accessUserRules != null)
                    for (int i = 0; i < accessRoles.Count; i++)
                        if (accessRoles[i].RoleID == accessUserRules.RoleID) idx = i + 1;
                cmbAccessRole.SelectedIndex = idx;

                lblAccessRole.Visible = cmbAccessRole.Visible = forUser;
                chkAccessManager.Visible = chkAccessDisabled.Visible = chkAccessMobile.Visible = forUser;
                // For the main user, manager and mobile show as checked and disabled as unchecked,
                // because no rules object exists to read from.
                chkAccessManager.Checked = forUser && (item.User.IsMain || accessUserRules.IsManager);
                chkAccessDisabled.Checked = forUser && !item.User.IsMain && accessUserRules.Disabled;
                chkAccessMobile.Checked = forUser && (item.User.IsMain || !accessUserRules.MobileBlocked);

                cmbAccessRole.Enabled = accessEditable;
                chkAccessDisabled.Enabled = accessEditable;
                // The mobile switch can be changed only for a non-main user on an editable owner.
                chkAccessMobile.Enabled = accessEditable && forUser && !item.User.IsMain;
                chkAccessManager.Enabled = accessEditable && clsAccess.IsMain;          // مدیر کاربران را فقط کاربر اصلی تعیین می‌کند
                btnAccessRenameRole.Enabled = item.Role != null && accessEditable;
                btnAccessDeleteRole.Enabled = item.Role != null && accessEditable;

                //── توضیحات
                var sb = new StringBuilder();
                if (reason != null) sb.AppendLine(reason);
                if (item.Role != null)
                {
                    // Role members are turned from IDs into names through accessUsers. IDs with no
                    // matching user are dropped rather than shown blank.
                    var users = clsAccess.UsersOfRole(item.Role.RoleID).Select(id => accessUsers.Where(u => u.UserID == id).Select(u => u.Name).FirstOrDefault()).Where(n => n != null).ToList();
                    sb.AppendLine(users.Count == 0 ? "هنوز کاربری این نقش را ندارد." : "کاربران این نقش: " + string.Join("، ", users));
                    sb.AppendLine("تغییر دسترسی‌های نقش، دسترسی همه کاربران این نقش را عوض می‌کند (به جز مواردی که برای خود کاربر جدا تغییر داده شده).");
                }
                else if (!item.User.IsMain)
                {
                    sb.AppendLine("دسترسی‌ها از نقش گرفته می‌شود و هر مورد را می‌توانید فقط برای همین کاربر تغییر دهید.");
                    if (!clsAccess.IsMain) sb.AppendLine("مدیر کاربران را فقط کاربر اصلی تعیین می‌کند.");
                    if (!accessUserRules.Configured && accessUserRules.RoleID == 0)
                        sb.AppendLine("این کاربر هنوز تنظیم نشده و مثل قبل به همه بخش‌ها دسترسی دارد.");
                }
                lblAccessOwnerNote.Text = sb.ToString().Trim();

                //── بخش حساب‌ها
                accessShowAccounts = forUser;
                cardAccessAccounts.Visible = forUser;
                // The save card is placed 12 pixels below whichever card is the last one visible:
                // the accounts card for users, the restrictions card for roles.
                cardAccessSave.Top = (forUser ? cardAccessAccounts.Bottom : cardAccessRestrictions.Bottom) + 12;
                btnAccessResetToRole.Visible = forUser;
                btnAccessSave.Enabled = accessEditable;
                foreach (var c in new Control[] { btnAccessAllowAll, btnAccessDenyAll, btnAccessResetToRole, btnAccessSelectShown, btnAccessClearAccounts })
                    c.Enabled = accessEditable;

                // The account list and the descendant expander are fetched once, when the first
                // non-main user is shown, and reused for every later user.
                if (forUser && accessAccounts == null && !item.User.IsMain)
                {
                    accessAccounts = clsAccess.AccountList();
                    accessExpand = clsAccess.DescendantExpander();
                }
            }
            finally { accessLoading = false; }

            // This comes after the finally block, so the refresh below starts from a clean state.
            // Refresh methods only set dirty through AccessMarkDirty, which does nothing while
            // loading.
            accessDirty = false;
            AccessRefreshAll();
        }

        void AccessRefreshAll()
        {
            // Order matters only in that all three methods read the state AccessSelect has just
            // set. Each one redraws its own section.
            AccessRefreshTree();
            AccessRefreshRestrictions();
            AccessFillAccountGrid();
        }

        //--------------------------------------------------- رفتار کاربر/نقش

        void cmbAccessRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored during loading, for roles, and for the main user, whose accessUserRules is
            // null.
            if (accessLoading || accessSelected == null || accessSelected.User == null || accessUserRules == null) return;

            var role = cmbAccessRole.SelectedItem as AccessRole;
            // Selecting the placeholder string gives a null role, so newRoleRules is null and no
            // key values are changed.
            var newRoleRules = role == null ? null : clsAccess.LoadRole(role.RoleID);

            //── هر مورد که خود کاربر برایش تغییر داده، در حافظه می‌ماند؛
            //-   بقیه از دسترسی‌های نقش تازه می‌آیند.
            foreach (var k in clsAccess.AllKeys())
            {
                // Keys stay unchanged when there was no previous role to inherit from, or when the
                // user overrode them. Only inherited keys are replaced, and a key missing from the
                // new role becomes denied.
                if (accessRoleRules == null || AccessIsOverridden(k)) continue;
                if (newRoleRules != null) { bool v; accessValues[k] = newRoleRules.Keys.TryGetValue(k, out v) && v; }
            }
            accessRoleRules = newRoleRules;
            AccessMarkDirty();
            AccessRefreshAll();
        }

        //--------------------------------------------------- مجوزها

        void AccessRefreshRestrictions()
        {
            //── هنگام مقداردهی، رخداد تغییر نادیده گرفته می‌شود
            var loading = accessLoading;
            // The previous flag is saved and restored, not simply reset to false, so calling this
            // during AccessSelect's own loading leaves that outer state intact. Setting Checked
            // then cannot reach AccessRestrictionChanged's write.
            accessLoading = true;
            try
            {
                for (int i = 0; i < accessRestrictionToggles.Count; i++)
                {
                    var t = accessRestrictionToggles[i];
                    var key = (string)t.Tag;
                    t.Checked = AccessValue(key);
                    t.Enabled = accessEditable;

                    bool? roleValue = AccessRoleValue(key);
                    var lbl = accessRestrictionDefaults[i];
                    // The role-default caption is empty when AccessRoleValue gives no value.
                    lbl.Text = roleValue.HasValue ? "پیش فرض نقش: " + (roleValue.Value ? "مجاز" : "ممنوع") : "";
                    // The caption is drawn in the override colour and in bold only when the toggle
                    // differs from the role default. For example, a role allowing the key with the
                    // toggle off is shown bold.
                    lbl.ForeColor = roleValue.HasValue && roleValue.Value != t.Checked ? AccessOverride : AccessMuted;
                    lbl.Font = new Font("Tahoma", 8.25F, roleValue.HasValue && roleValue.Value != t.Checked ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
                }
            }
            finally { accessLoading = loading; }
        }

        void AccessRestrictionChanged(ToggleSwitch t)
        {
            // Events raised while toggles are refreshed from code are dropped here, so stored
            // values change only on real user clicks.
            if (accessLoading) return;
            accessValues[(string)t.Tag] = t.Checked;
            AccessMarkDirty();
            AccessRefreshRestrictions();
        }

        //--------------------------------------------------- کدها و حساب‌ها

        void AccessFillAccountGrid()
        {
            // Roles never show the account grid, so for a role the grid keeps whatever rows it
            // already has.
            if (grdAccessAccounts == null || !accessShowAccounts) return;

            // Layout is suspended and all rows are added in one AddRange, so the grid is not
            // redrawn once per row.
            grdAccessAccounts.SuspendLayout();
            grdAccessAccounts.Rows.Clear();

            if (accessAccounts != null && accessSelected != null && accessSelected.User != null && !accessSelected.User.IsMain)
            {
                var search = (txtAccessAccountSearch.Text ?? "").Trim();
                // Codes are compared after converting Persian or Arabic digits to Latin ones, so
                // typing the Persian digits for 12 finds code 12. Names are compared with the
                // search text exactly as typed.
                var searchDigits = clsDigits.English ? search : ToLatinDigits(search);
                int filter = cmbAccessAccountCategory.SelectedIndex;        // 0 همه، 1 فقط انتخاب‌شده، بقیه گروه

                // The expander receives the whole selection and returns the accounts under those
                // selected codes. With nothing selected, an empty set avoids calling it.
                var descendants = accessExpand != null && accessAccountSelection.Count > 0
                    ? accessExpand(accessAccountSelection) : new HashSet<long>();

                var rows = new List<DataGridViewRow>();
                foreach (var a in accessAccounts)
                {
                    bool selected = accessAccountSelection.Contains(a.CustomerID);
                    bool inherited = !selected && descendants.Contains(a.CustomerID);   // زیرمجموعه یک کد انتخاب‌شده؛ از زیر درخت کدینگ
                    // Filter example: with index 3 only Bank accounts pass. With index 1, a row
                    // survives when it is selected itself or lies under a selected code.
                    if (filter == 1 && !selected && !inherited) continue;
                    if (filter == 2 && a.Category != AccessAccountCategory.Person) continue;
                    if (filter == 3 && a.Category != AccessAccountCategory.Bank) continue;
                    if (filter == 4 && a.Category != AccessAccountCategory.Cash) continue;
                    if (filter == 5 && a.Category != AccessAccountCategory.Other) continue;

                    if (search.Length > 0)
                    {
                        bool match = a.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0
                                     || a.Code.IndexOf(searchDigits, StringComparison.Ordinal) >= 0;
                        if (!match) continue;
                    }

                    var row = new DataGridViewRow();
                    row.CreateCells(grdAccessAccounts, selected || inherited,
                        a.Code, a.Name, clsAccess.CategoryTitle(a.Category) + (inherited ? " (زیرمجموعه)" : ""));
                    row.Tag = a;
                    // Inherited rows are read-only, and AccessToggleAccountRow refuses read-only
                    // rows. A sub-account can therefore be excluded only by deselecting its
                    // parent.
                    row.ReadOnly = !accessEditable || inherited;
                    if (selected)
                        row.DefaultCellStyle.BackColor = Color.FromArgb(236, 253, 245);
                    else if (inherited)
                    {
                        row.DefaultCellStyle.BackColor = Color.FromArgb(248, 250, 252);
                        row.DefaultCellStyle.ForeColor = Color.FromArgb(100, 116, 139);
                    }
                    rows.Add(row);
                    // The cap counts rows that passed filtering and search, so later matching
                    // accounts are simply not listed.
                    if (rows.Count >= 3000) break;        // حداکثر ۳۰۰۰ سطر نمایش داده می‌شود
                }
                grdAccessAccounts.Rows.AddRange(rows.ToArray());
            }

            grdAccessAccounts.ResumeLayout();
            AccessUpdateAccountStatus();
        }

        /// <summary>
        /// Maps Extended Arabic-Indic digits (U+06F0–U+06F9) and Arabic-Indic digits
        /// (U+0660–U+0669) to ASCII by offset, for example '۷' to '7'. Every other character passes
        /// through unchanged.
        /// </summary>
        static string ToLatinDigits(string s)
        {
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        void AccessUpdateAccountStatus()
        {
            if (lblAccessAccountsStatus == null) return;
            int n = accessAccountSelection.Count;
            // The stored mode is mentioned only when saved rules exist and something is selected.
            // It reflects what was last saved, not the choice to be asked at the next save.
            var current = accessUserRules != null && n > 0
                ? (accessUserRules.AccountsAllowOnly ? "   •   وضعیت ذخیره‌شده: فقط همین حساب‌ها مجازند (در گروه‌هایی که انتخاب شده)"
                                                     : "   •   وضعیت ذخیره‌شده: این حساب‌ها ممنوع‌اند و بقیه آزاد")
                : "";
            lblAccessAccountsStatus.Text = clsDigits.Convert(n == 0
                ? "حسابی انتخاب نشده؛ این کاربر به همه کدها و حساب‌ها دسترسی دارد. هنگام ذخیره، اگر حسابی انتخاب کرده باشید می‌پرسد مجاز باشند یا ممنوع."
                : n.ToString("#,0") + " حساب انتخاب شده (زیرمجموعه‌های هر حساب هم شامل می‌شود)" + current
                  + "\nسندهایی که سیستم خودش صادر می‌کند (مثل سند حسابداری فاکتور) محدود نمی‌شوند.");
        }

        void grdAccessAccounts_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks on the checkbox column count. Header clicks arrive with RowIndex -1 and
            // are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex != 0) return;
            AccessToggleAccountRow(grdAccessAccounts.Rows[e.RowIndex]);
        }

        void AccessToggleAccountRow(DataGridViewRow row)
        {
            if (!accessEditable) return;
            var item = row.Tag as AccessAccountItem;
            if (item == null || row.ReadOnly) return;
            // Adds or removes the account's ID, so a second click undoes the first.
            if (!accessAccountSelection.Contains(item.CustomerID)) accessAccountSelection.Add(item.CustomerID);
            else accessAccountSelection.Remove(item.CustomerID);
            AccessMarkDirty();
            //-   بعد از پر کردن دوباره سطرها، سطر جاری و محل اسکرول حفظ می‌شود
            int firstShown = grdAccessAccounts.FirstDisplayedScrollingRowIndex;
            int rowIndex = row.Index;
            AccessFillAccountGrid();
            if (rowIndex >= 0 && rowIndex < grdAccessAccounts.Rows.Count)
            {
                grdAccessAccounts.CurrentCell = grdAccessAccounts.Rows[rowIndex].Cells[1];
                if (firstShown >= 0 && firstShown < grdAccessAccounts.Rows.Count)
                    grdAccessAccounts.FirstDisplayedScrollingRowIndex = firstShown;
            }
        }

        void AccessSelectShownAccounts()
        {
            if (!accessEditable) return;
            foreach (DataGridViewRow row in grdAccessAccounts.Rows)
                if (row.Tag is AccessAccountItem item) accessAccountSelection.Add(item.CustomerID);
            AccessMarkDirty();
            AccessFillAccountGrid();
        }

        //--------------------------------------------------- ساخت / تغییر نقش‌ها

        void AccessMarkDirty()
        {
            // Changes made while loading, or on an owner that cannot be edited, never mark the
            // page as unsaved.
            if (!accessLoading && accessEditable) accessDirty = true;
        }

        void btnAccessNewRole_Click(object sender, EventArgs e)
        {
            string name = AppInputBox.Show(this, "نقش جدید", "نام نقش تازه (مثلا «فروشنده» یا «حسابدار»):", "");
            if (name == null || name.Trim().Length == 0) return;
            // The duplicate check compares the trimmed name, ignoring case, with the existing role
            // names.
            if (accessRoles.Any(r => string.Equals(r.Name, name.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                AppMessageBox.Show("نقشی با همین نام وجود دارد.", "نقش جدید", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                int roleID = clsAccess.AddRole(name);
                // The new role is built locally from the returned ID and handed to the reload.
                AccessReloadOwners(new AccessRole { RoleID = roleID, Name = name });
            }
            catch (Exception xc) { AppMessageBox.Show("نقش ساخته نشد:\n" + xc.Message, "نقش جدید", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        void btnAccessRenameRole_Click(object sender, EventArgs e)
        {
            if (accessSelected == null || accessSelected.Role == null || !accessEditable) return;
            string name = AppInputBox.Show(this, "تغییر نام نقش", "نام تازه نقش:", accessSelected.Role.Name);
            if (name == null || name.Trim().Length == 0 || name.Trim() == accessSelected.Role.Name) return;
            try
            {
                clsAccess.RenameRole(accessSelected.Role.RoleID, name);
                AccessReloadOwners(accessSelected.Role);
            }
            catch (Exception xc) { AppMessageBox.Show("نام نقش تغییر نکرد:\n" + xc.Message, "تغییر نام نقش", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        void btnAccessDeleteRole_Click(object sender, EventArgs e)
        {
            if (accessSelected == null || accessSelected.Role == null || !accessEditable) return;
            int users = clsAccess.UsersOfRole(accessSelected.Role.RoleID).Count;
            // The default button is the second one, so pressing Enter does not delete. The warning
            // adds the member count when the role has users.
            if (AppMessageBox.Show(clsDigits.Convert("نقش «" + accessSelected.Role.Name + "» حذف شود؟" + (users > 0 ? "\n\n" + users.ToString("#,0") + " کاربر این نقش را دارند؛ بعد از حذف فقط تغییرات مخصوص خودشان را خواهند داشت و بقیه بخش‌ها برایشان ممنوع می‌شود." : "")), "حذف نقش", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            try
            {
                clsAccess.DeleteRole(accessSelected.Role.RoleID, accessSelected.Role.Name);
                // Cleared before reloading because the role being edited no longer exists, and its
                // unsaved edits have nothing left to apply to.
                accessDirty = false;
                AccessReloadOwners(null);
            }
            catch (Exception xc) { AppMessageBox.Show("نقش حذف نشد:\n" + xc.Message, "حذف نقش", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        //--------------------------------------------------- ذخیره

        void btnAccessSave_Click(object sender, EventArgs e)
        {
            if (accessSelected == null || !accessEditable) return;
            try
            {
                // Any exception from either save path is logged and shown. The dirty flag is
                // cleared only after a successful write, so it stays set on failure.
                if (accessSelected.Role != null) AccessSaveRole();
                else AccessSaveUser();
            }
            catch (Exception xc)
            {
                clsErrorLog.Write(xc, "ذخیره دسترسی");
                AppMessageBox.Show("دسترسی‌ها ذخیره نشد:\n" + xc.Message, "امنیت و دسترسی", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void AccessSaveRole()
        {
            // With no loaded role rules, the diff compares against an empty set, so every allowed
            // key is reported as newly added.
            var old = accessRoleRules ?? new AccessRules();
            var rules = new AccessRules();
            foreach (var k in clsAccess.AllKeys()) rules.Keys[k] = AccessValue(k);       // نقش همه موردها را ذخیره می‌کند

            string desc = "نقش «" + accessSelected.Role.Name + "»: " + AccessDiff(k => { bool v; return old.Keys.TryGetValue(k, out v) && v; });
            clsAccess.SaveRole(accessSelected.Role.RoleID, rules, desc);
            accessDirty = false;
            AppMessageBox.Show("دسترسی‌های نقش «" + accessSelected.Role.Name + "» ذخیره شد.", "امنیت و دسترسی", MessageBoxButtons.OK, MessageBoxIcon.Information);
            AccessReloadOwners(accessSelected.Role);
        }

        void AccessSaveUser()
        {
            var user = accessSelected.User;
            var role = cmbAccessRole.SelectedItem as AccessRole;

            var rules = new AccessRules();
            rules.RoleID = role == null ? 0 : role.RoleID;
            // Only the main user may change the manager flag. Anyone else saves the value that was
            // already stored.
            rules.IsManager = clsAccess.IsMain ? chkAccessManager.Checked : accessUserRules.IsManager;
            rules.Disabled = chkAccessDisabled.Checked;
            rules.MobileBlocked = !chkAccessMobile.Checked;
            foreach (var k in clsAccess.AllKeys())
            {
                bool v = AccessValue(k);
                bool? fromRole = AccessRoleValue(k);
                // A key with no role default is always stored. For example, if the role allows a
                // key and the toggle is off, false is stored; if the toggle is on, the key is left
                // out.
                if (fromRole.HasValue && fromRole.Value == v) continue;              // همان پیش‌فرض نقش → ثبت جدا نمی‌خواهد
                rules.Keys[k] = v;
            }

            //── حساب‌ها
            if (accessAccountSelection.Count > 0)
            {
                var choice = AppMessageBox.Show(clsDigits.Convert(
                    "برای کاربر «" + user.Name + "» " + accessAccountSelection.Count.ToString("#,0") + " کد / حساب انتخاب شده است.\n\n" +
                    "آیا این کاربر اجازه استفاده از این حساب‌ها را داشته باشد؟\n\n" +
                    "زیرمجموعه‌های هر حساب انتخاب‌شده (در کدینگ حسابداری) هم شامل می‌شوند.\n\n" +
                    "بله: کاربر فقط از همین حساب‌ها می‌تواند استفاده کند (در هر گروهی مثل اشخاص، بانک یا صندوق که از آن حسابی انتخاب کرده‌اید؛ گروه‌های دیگر آزاد می‌مانند).\n" +
                    "خیر: استفاده از این حساب‌ها برای کاربر ممنوع است و بقیه حساب‌ها آزاد است.\n" +
                    "انصراف: ذخیره نشود.\n\n" +
                    "سندهایی که سیستم خودش صادر می‌کند (مثل سند حسابداری فاکتور) محدود نمی‌شوند."),
                    "دسترسی به کدها و حساب‌ها", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                    accessUserRules.AccountsAllowOnly ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
                // Cancel abandons the whole save before anything is written, including the role
                // and key changes.
                if (choice == DialogResult.Cancel) return;
                rules.AccountsAllowOnly = choice == DialogResult.Yes;
                foreach (var id in accessAccountSelection) rules.Accounts.Add(id);
            }

            //── شرح تغییرات نسبت به وضعیت قبلی کاربر
            var oldRole = accessUserRules.RoleID > 0 ? clsAccess.LoadRole(accessUserRules.RoleID) : null;
            var oldUser = accessUserRules;
            // Rebuilds each key's value before the edit, using the same order as AccessSelect: the
            // user's own entry, then the old role's, then allowed only for a user never
            // configured.
            Func<string, bool> before = k => oldUser.Keys.TryGetValue(k, out var v) ? v : (oldRole == null ? (oldUser.Configured ? false : true) : oldRole.Keys.TryGetValue(k, out var r) && r);

            var desc = new StringBuilder("کاربر «" + user.Name + "»: نقش " + (role == null ? "ندارد" : "«" + role.Name + "»"));
            if (rules.IsManager != oldUser.IsManager) desc.Append("؛ مدیر کاربران: " + (rules.IsManager ? "بله" : "خیر"));
            if (rules.Disabled != oldUser.Disabled) desc.Append("؛ " + (rules.Disabled ? "غیرفعال شد" : "فعال شد"));
            if (rules.MobileBlocked != oldUser.MobileBlocked) desc.Append("؛ اپ موبایل: " + (rules.MobileBlocked ? "غیرفعال شد" : "فعال شد"));
            // The accounts part appears whenever either the old or the new rules have accounts, so
            // clearing all accounts is recorded as a count of 0.
            if (rules.Accounts.Count > 0 || oldUser.Accounts.Count > 0) desc.Append("؛ حساب‌ها: " + rules.Accounts.Count + (rules.Accounts.Count == 0 ? "" : (rules.AccountsAllowOnly ? " (فقط همین‌ها مجاز)" : " (ممنوع)")));
            desc.Append("؛ " + AccessDiff(before));

            clsAccess.SaveUser(user.UserID, rules, desc.ToString());
            accessDirty = false;
            // The delay note is skipped when the edited user is the one currently signed in.
            AppMessageBox.Show("دسترسی‌های کاربر «" + user.Name + "» ذخیره شد." + (user.UserID == clsPublic.shortUserID ? "" : "\nاگر این کاربر الان در برنامه است، تغییرات حداکثر تا دو دقیقه دیگر برایش اعمال می‌شود."), "امنیت و دسترسی", MessageBoxButtons.OK, MessageBoxIcon.Information);
            AccessReloadOwners(user);
        }

        /// <summary>
        /// Lists each key whose current value differs from before(k), prefixed "+ " when it is now
        /// allowed and "− " when it is now denied. When nothing differs, a fixed "no change" text
        /// is returned instead.
        /// </summary>
        string AccessDiff(Func<string, bool> before)
        {
            var list = new List<string>();
            foreach (var k in clsAccess.AllKeys())
            {
                bool now = AccessValue(k);
                if (before(k) != now) list.Add((now ? "+ " : "− ") + clsAccess.TitleOf(k));
            }
            return list.Count == 0 ? "بدون تغییر در بخش‌ها" : "تغییر بخش‌ها:\n" + string.Join("\n", list);
        }
    }
}
