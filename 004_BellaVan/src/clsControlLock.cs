/*
 * Keeps per-user and per-role restrictions on form buttons in a SQL Server table and enforces them
 * in the running application. Install hooks Application.Idle. On each idle pass the cached
 * restriction map is refreshed when it is older than 60 seconds or when the connection or user
 * changes, and newly opened forms are hooked so that listed buttons are disabled or hidden. The
 * state each item had before the restriction is kept so it can be restored. A message filter
 * swallows left-clicks and keyboard shortcuts aimed at restricted buttons and shows an
 * access-denied message instead. For the main user, Ctrl+Shift+L toggles a mode in which clicking
 * a button opens a menu that writes that button's restriction for a chosen user or role. The
 * static fields (byForm, active, target, pickMenu, bar) are shared by the idle handler, the filter
 * and the menus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Transactions;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>کاربر اصلی می‌تواند هر دکمه‌ای از هر فرمی را برای یک کاربر یا یک نقش یا چند کاربر و نقش غیرفعال
    /// یا مخفی کند. کلید Ctrl+Shift+L حالت محدودسازی را باز می‌کند: روی هر دکمه که کلیک شود منوی فعال/غیرفعال/مخفی
    /// همان دکمه باز می‌شود. محدودیت یک نقش روی همه اعضای آن اثر می‌گذارد. این محدودیت‌ها در یک جدول مستقل
    /// در همان پایگاه داده نگه داری می‌شوند.</summary>
    static class clsControlLock
    {
        /// <summary>
        /// Per-item record of which restriction is currently applied, and of the enabled or shown
        /// value the item should get back when the restriction is released.
        /// </summary>
        private sealed class State
        {
            public string FormKey;
            public string Key;
            /// <summary>
            /// Value Release restores after a disable. It is captured just before disabling, and
            /// Watch sets it to true whenever other code enables the item while it is restricted.
            /// </summary>
            public bool WantedEnabled;
            /// <summary>
            /// Same role as WantedEnabled, but for the hide restriction: captured before hiding and
            /// set to true by Watch when other code shows the item.
            /// </summary>
            public bool WantedShown;
            /// <summary>
            /// Apply and Watch compare this with the wanted mode (1 or 2). Release sets it to 0
            /// before restoring, so the change events raised by that restore do not re-apply the
            /// restriction.
            /// </summary>
            public int Applied;   // 0 برداشته‌شده، 1 غیرفعال شده، 2 مخفی شده
        }

        public const string KeyText = "Ctrl+Shift+L";
        /// <summary>
        /// Age after which EnsureLoaded rereads the database. Restrictions changed elsewhere
        /// therefore take effect on the first idle pass that comes more than 60 seconds after the
        /// last load.
        /// </summary>
        private static readonly TimeSpan Lifetime = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Guards the ensuredFor check, so that two callers entering Open at the same moment do not
        /// both run the table checks.
        /// </summary>
        private static readonly object sync = new object();

        /// <summary>
        /// Connection string for which the table and its Hide column have been verified. If
        /// clsPublic.strConnectionString changes, the next Open runs the checks again.
        /// </summary>
        private static string ensuredFor;

        // جدول برای هر رشته اتصال یک بار بررسی و در صورت نبود ساخته می‌شود
        private static SqlConnection Open()
        {
            // Each call opens a new connection that the caller owns; every caller in this class
            // disposes it through a using block.
            var con = new SqlConnection(clsPublic.strConnectionString);
            con.Open();
            lock (sync)
            {
                if (ensuredFor != clsPublic.strConnectionString)
                {
                    // ساخت جدول نیازمند حق DDL است؛ اگر جدول از قبل وجود داشته باشد خطا نادیده گرفته می‌شود
                    try
                    {
                        // The OBJECT_ID guard means the statement creates nothing when the table
                        // already exists. The primary key on (UserID, FormKey, ControlKey) allows
                        // one row per target, form and button, and Write's update-then-insert
                        // relies on that.
                        using (var cmd = new SqlCommand(
                            "IF OBJECT_ID(N'[dbo].[TblUserControlLock]', N'U') IS NULL " +
                            "CREATE TABLE [dbo].[TblUserControlLock] (" +
                            "[UserID] INT NOT NULL, [FormKey] NVARCHAR(200) NOT NULL, [ControlKey] NVARCHAR(200) NOT NULL, " +
                            "[Caption] NVARCHAR(200) NULL, [FormTitle] NVARCHAR(200) NULL, " +
                            "CONSTRAINT [PK_TblUserControlLock] PRIMARY KEY ([UserID], [FormKey], [ControlKey]));", con))
                            cmd.ExecuteNonQuery();
                    }
                    catch (SqlException)
                    {
                        // Reached when the create statement fails, for example without DDL rights.
                        // If the table exists anyway, work continues. If it does not, the original
                        // SqlException is rethrown, ensuredFor stays unset, and the next Open
                        // tries again.
                        using (var cmd = new SqlCommand(
                            "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblUserControlLock]', N'U') IS NULL THEN 0 ELSE 1 END", con))
                            if ((int)cmd.ExecuteScalar() == 0) throw;
                    }
                    // ستون Hide به جدول‌های قدیمی‌تر اضافه می‌شود؛ رکوردهای قدیمی غیرفعال می‌مانند
                    using (var cmd = new SqlCommand(
                        "IF COL_LENGTH(N'dbo.TblUserControlLock', N'Hide') IS NULL " +
                        "ALTER TABLE [dbo].[TblUserControlLock] ADD [Hide] BIT NOT NULL CONSTRAINT [DF_TblUserControlLock_Hide] DEFAULT 0", con))
                        cmd.ExecuteNonQuery();
                    // Set only after both the table check and the Hide column check have
                    // succeeded. If the ALTER throws, the exception leaves Open and the checks are
                    // repeated on the next call.
                    ensuredFor = clsPublic.strConnectionString;
                }
            }
            return con;
        }

        /// <summary>
        /// Makes a value fit the NVARCHAR(200) columns. Null becomes an empty string, and a
        /// 250-character caption is stored as its first 200 characters.
        /// </summary>
        private static string Cut(string s)
        {
            s = s ?? "";
            return s.Length > 200 ? s.Substring(0, 200) : s;
        }

        /// <summary>مقصد محدودسازی: همه کاربران غیر اصلی و همه نقش‌ها؛ نقش با شناسه منفی نگه داشته می‌شود.</summary>
        public static List<AccessUser> Targets()
        {
            // Targets mixes real users and roles in one list of AccessUser, so a single list can
            // feed the dialog, the user picker and Write.
            var list = new List<AccessUser>();
            try
            {
                // The main user is left out because EnsureLoaded never applies restrictions to the
                // main user.
                list.AddRange(clsAccess.Users().Where(u => !u.IsMain));
                // Role 5 becomes UserID -5. Write stores a role's rows under that negative id, and
                // RoleOwnerOf produces the same value for the role's members.
                foreach (AccessRole role in clsAccess.Roles())
                    list.Add(new AccessUser { UserID = (short)-role.RoleID, Name = "نقش: " + role.Name });
            }
            catch (Exception ex)
            {
                // After a failure the list keeps whatever was added before the exception, possibly
                // nothing. Callers treat an empty list as having no other user to restrict.
                clsErrorLog.Write(ex, "فهرست کاربران و نقش‌ها برای محدودیت دکمه‌ها");
            }
            return list;
        }

        /// <summary>شناسه منفی نقش کاربر (همان شناسه‌ای که محدودیت نقش با آن ذخیره می‌شود)، یا صفر اگر نقشی نداشته باشد.</summary>
        internal static int RoleOwnerOf(int userId)
        {
            // Zero means no logged-in user, and negative ids are role pseudo-users, so only a
            // positive id gets a role lookup.
            if (userId <= 0) return 0;
            try
            {
                int roleId = clsAccess.LoadUser((short)userId).RoleID;
                // Role id 7 returns -7, the id under which that role's restrictions are stored. A
                // role id of zero or less returns 0, meaning no role rows are merged.
                return roleId > 0 ? -roleId : 0;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن نقش کاربر برای محدودیت دکمه‌ها");
                return 0;
            }
        }

        /// <summary>
        /// Name of the option under which clsOption stores the shared restriction style.
        /// </summary>
        private const string StyleOption = "ControlLockStyle";

        /// <summary>نوع پیش‌فرض محدودسازی، مشترک برای همه فرم‌ها و همه کاربران.
        /// ask: در هر بار محدود کردن می‌پرسد؛ disable: همیشه فقط غیرفعال؛ hide: همیشه مخفی.</summary>
        public static string StyleSetting
        {
            get
            {
                try
                {
                    string v = clsOption.TextOptionGet(StyleOption);
                    // Any stored value other than "disable" or "hide", including null or empty, is
                    // read as "ask". A read failure is also treated as "ask".
                    return v == "disable" || v == "hide" ? v : "ask";
                }
                catch (Exception) { return "ask"; }
            }
            // The setter applies the same normalization, so only the three known values are ever
            // stored.
            set { clsOption.TextOptionSet(StyleOption, value == "disable" || value == "hide" ? value : "ask"); }
        }

        private static string StyleText(bool hide) { return hide ? "مخفی" : "غیرفعال"; }

        /// <summary>چند کاربر و/یا نقش را انتخاب کند و برای همه یک فرم باز را محدود کند؛ نوع غیرفعال/مخفی
        /// را در همین پنجره می‌پرسد (بسته به تنظیمات «نحوه محدودسازی»).</summary>
        public static void LockDialog(Form form, string key, string caption, string title)
        {
            // A non-main caller gets no dialog and no message; the method simply returns.
            if (!MainUser()) return;
            var targets = Targets();
            if (targets.Count == 0)
            {
                AppMessageBox.Show(form, "کاربر دیگری تعریف نشده است.", "محدودیت دکمه‌ها",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Read once, so the dialog layout and the hide flag computed after it closes are based
            // on the same setting.
            string styleSetting = StyleSetting;
            using (var dlg = new Form())
            {
                dlg.Text = "محدود کردن «" + caption + "»";
                dlg.RightToLeft = RightToLeft.Yes;
                dlg.RightToLeftLayout = true;
                dlg.Font = new Font("Tahoma", 9.5f);
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.MaximizeBox = false;
                dlg.MinimizeBox = false;
                dlg.ShowInTaskbar = false;
                dlg.ClientSize = new Size(400, 420);

                var info = new Label
                {
                    Dock = DockStyle.Top, Height = 50, Padding = new Padding(8, 8, 8, 0),
                    Text = "کاربران یا نقش‌هایی را که این دکمه برایشان محدود شود انتخاب کنید. محدودیت نقش برای همه اعضای آن نقش اعمال می‌شود."
                };
                // CheckOnClick makes a single click toggle a target. The checked AccessUser
                // objects are read back after the dialog closes.
                var checkList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                foreach (AccessUser t in targets) checkList.Items.Add(t);

                var bottom = new Panel { Dock = DockStyle.Bottom, Height = 112 };
                var disableBox = new RadioButton { Text = "غیرفعال: دیده می‌شود و با کلیک پیغام «دسترسی ندارید» می‌دهد", AutoSize = true, Checked = true, Left = 8, Top = 8 };
                var hideBox = new RadioButton { Text = "مخفی: اصلاً دیده نمی‌شود", AutoSize = true, Left = 8, Top = 34 };
                // The radio buttons appear only in ask mode. With a fixed setting, a label states
                // the style instead, and the radio values are not used.
                if (styleSetting == "ask") { bottom.Controls.Add(disableBox); bottom.Controls.Add(hideBox); }
                else
                {
                    var styleNote = new Label { AutoSize = false, Left = 8, Top = 8, Width = 380, Height = 44 };
                    styleNote.Text = "نوع محدودسازی طبق تنظیمات: " + (styleSetting == "hide" ? "مخفی" : "غیرفعال (دیده می‌شود، پیغام می‌دهد)");
                    bottom.Controls.Add(styleNote);
                }
                var ok = new Button { Text = "محدود کردن", Width = 130, Height = 30, Top = 72, Left = 8, DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "انصراف", Width = 90, Height = 30, Top = 72, Left = 146, DialogResult = DialogResult.Cancel };
                bottom.Controls.Add(ok);
                bottom.Controls.Add(cancel);

                // The Fill control is added first, so the docked Top label and Bottom panel take
                // their space first and the list gets the space left between them.
                dlg.Controls.Add(checkList);
                dlg.Controls.Add(info);
                dlg.Controls.Add(bottom);
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                // Cancelling or closing the dialog writes nothing.
                if (dlg.ShowDialog(form) != DialogResult.OK) return;
                // Example: with setting "disable" this is false whatever the radios show; with
                // "ask" it follows the hide radio; with "hide" it is always true.
                bool hide = styleSetting == "hide" || (styleSetting == "ask" && hideBox.Checked);

                // The key is the form's runtime type name, so the restriction applies to every
                // instance of that form class.
                string formKey = form.GetType().FullName;
                int count = 0;
                // Each target is written separately. A failed write for one target is logged and
                // skipped, and count includes only successful writes.
                foreach (AccessUser target in checkList.CheckedItems)
                {
                    try
                    {
                        Write(target.UserID, formKey, key, caption, title, true, hide);
                        clsAuditLog.Write("تغییر دسترسی", "محدودیت دکمه", target.UserID.ToString(),
                            StyleText(hide) + " شد: " + caption + " (" + title + ") برای " + target.Name);
                        count++;
                    }
                    catch (Exception ex)
                    {
                        clsErrorLog.Write(ex, "ذخیره محدودیت دکمه کاربر " + target.UserID);
                    }
                }
                // No summary is shown when every write failed or nothing was checked.
                if (count > 0)
                    AppMessageBox.Show(form, "برای " + clsDigits.Convert(count.ToString()) + " مورد " + StyleText(hide) + " شد.",
                        "محدودیت دکمه‌ها", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// EnsureLoaded splits this string at the first '|', so a '|' inside the form key would
        /// shift the split point.
        /// </summary>
        private static string Id(string formKey, string controlKey) { return formKey + "|" + controlKey; }

        private static Dictionary<string, bool> ReadBlocked(int userId)
        {
            var set = new Dictionary<string, bool>(StringComparer.Ordinal);
            // Suppressing any ambient transaction keeps this read on its own connection, outside
            // whatever transaction the calling form code may have open.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var con = Open())
            using (var cmd = new SqlCommand("SELECT FormKey, ControlKey, Hide FROM [dbo].[TblUserControlLock] WHERE UserID = @u", con))
            {
                // Returns a map from "form|control" to the Hide flag for one target id. A negative
                // id reads a role's rows.
                cmd.Parameters.Add("@u", SqlDbType.Int).Value = userId;
                using (var rd = cmd.ExecuteReader())
                    while (rd.Read())
                        set[Id(rd.GetString(0), rd.GetString(1))] = rd.GetBoolean(2);
            }
            return set;
        }

        /// <summary>
        /// With block set, an existing row is updated in place and inserted only when the update
        /// touched no row. Without block, the row is deleted, and caption, title and hide are
        /// ignored by the SQL.
        /// </summary>
        private static void Write(int userId, string formKey, string controlKey, string caption, string formTitle, bool block, bool hide)
        {
            // Suppressing the ambient transaction makes the change commit on its own, regardless
            // of any transaction open in the caller.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var con = Open())
            using (var cmd = new SqlCommand(block
                ? "UPDATE [dbo].[TblUserControlLock] SET Caption=@c, FormTitle=@t, Hide=@h WHERE UserID=@u AND FormKey=@f AND ControlKey=@k;" +
                  "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[TblUserControlLock] (UserID, FormKey, ControlKey, Caption, FormTitle, Hide) VALUES (@u,@f,@k,@c,@t,@h)"
                : "DELETE FROM [dbo].[TblUserControlLock] WHERE UserID=@u AND FormKey=@f AND ControlKey=@k", con))
            {
                // All parameters are added for both statements; the DELETE references only @u, @f
                // and @k.
                cmd.Parameters.Add("@h", SqlDbType.Bit).Value = hide;
                cmd.Parameters.Add("@u", SqlDbType.Int).Value = userId;
                cmd.Parameters.Add("@f", SqlDbType.NVarChar, 200).Value = Cut(formKey);
                cmd.Parameters.Add("@k", SqlDbType.NVarChar, 200).Value = Cut(controlKey);
                cmd.Parameters.Add("@c", SqlDbType.NVarChar, 200).Value = Cut(caption);
                cmd.Parameters.Add("@t", SqlDbType.NVarChar, 200).Value = Cut(formTitle);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Checks the in-memory cache, not the database. The answer reflects restrictions as of the
        /// last EnsureLoaded.
        /// </summary>
        private static bool IsBlockedKey(string formKey, string controlKey)
        {
            Dictionary<string, bool> forForm;
            return byForm.TryGetValue(formKey, out forForm) && forForm.ContainsKey(controlKey);
        }

        /// <summary><c>true</c> یعنی این محدودیت مخفی‌کردن (Hide) است نه غیرفعال‌کردن.</summary>
        private static bool IsHiddenKey(string formKey, string controlKey)
        {
            Dictionary<string, bool> forForm;
            bool hide;
            // True only when the form and control are both cached and the stored flag is Hide; a
            // disable-only entry yields false.
            return byForm.TryGetValue(formKey, out forForm) && forForm.TryGetValue(controlKey, out hide) && hide;
        }

        /// <summary>
        /// A failed main-user check counts as not main, so restriction mode stays closed and
        /// restrictions are loaded for that session.
        /// </summary>
        private static bool MainUser()
        {
            try { return clsAccess.IsMain; }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Connection string plus user id of the last load. A change in either forces a reload
        /// regardless of age.
        /// </summary>
        private static string loadedKey;
        private static DateTime loadedAt;
        /// <summary>
        /// Maps the form type name to a map from control key to the Hide flag. EnsureLoaded builds
        /// a new map and replaces this reference instead of editing the live one.
        /// </summary>
        private static Dictionary<string, Dictionary<string, bool>> byForm =
            new Dictionary<string, Dictionary<string, bool>>(StringComparer.Ordinal);
        /// <summary>
        /// Weak tables keep per-item and per-control data only while the item or control is alive,
        /// so closed forms do not stay referenced from here.
        /// </summary>
        private static readonly ConditionalWeakTable<object, State> states = new ConditionalWeakTable<object, State>();
        private static readonly ConditionalWeakTable<Control, object> hooked = new ConditionalWeakTable<Control, object>();
        /// <summary>
        /// Placeholder value for hooked, where only presence of the key matters.
        /// </summary>
        private static readonly object marker = new object();
        /// <summary>
        /// Once any item has been restricted, form walks continue even after byForm becomes empty,
        /// so Apply can release what is still held.
        /// </summary>
        private static bool anyHeld;   // پس از اولین محدودسازی، برداشتن محدودیت‌ها هم باید اعمال شود
        /// <summary>
        /// installed makes Install run once. notifying blocks a second access-denied message while
        /// one is already showing.
        /// </summary>
        private static bool installed, notifying;

        private static void EnsureLoaded()
        {
            // Example: switching user or database changes this key and forces an immediate reload,
            // even if the last load was seconds ago.
            string key = clsPublic.strConnectionString + "|" + clsPublic.shortUserID;
            if (loadedKey == key && DateTime.UtcNow - loadedAt < Lifetime) return;
            // When the same key was already loaded, a failed reload keeps the previous map instead
            // of dropping all restrictions.
            bool fallback = loadedKey == key;
            var map = new Dictionary<string, Dictionary<string, bool>>(StringComparer.Ordinal);
            try
            {
                // For the main user the map stays empty, so the next Apply releases anything still
                // restricted.
                if (!MainUser())   // کاربر اصلی از همه چیز معاف است
                {
                    Dictionary<string, bool> blocked = ReadBlocked(clsPublic.shortUserID);
                    int roleOwner = RoleOwnerOf(clsPublic.shortUserID);
                    // Example: user row Disable and role row Hide for the same button gives Hide.
                    // A role-only row is added as it is.
                    if (roleOwner != 0)
                        foreach (KeyValuePair<string, bool> row in ReadBlocked(roleOwner))
                        {
                            // محدودیت نقش هم اضافه می‌شود؛ اگر یکی از دو رکورد مخفی باشد، دکمه مخفی می‌ماند
                            bool old; blocked[row.Key] = row.Value || (blocked.TryGetValue(row.Key, out old) && old);
                        }
                    // Regroups the flat "form|control" keys into the per-form dictionaries that
                    // IsBlockedKey and IsHiddenKey read.
                    foreach (KeyValuePair<string, bool> row in blocked)
                    {
                        int i = row.Key.IndexOf('|');
                        Dictionary<string, bool> forForm;
                        if (!map.TryGetValue(row.Key.Substring(0, i), out forForm))
                            map[row.Key.Substring(0, i)] = forForm = new Dictionary<string, bool>(StringComparer.Ordinal);
                        forForm[row.Key.Substring(i + 1)] = row.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged, and loadedAt still advances, so the next attempt waits
                // another full Lifetime instead of retrying on every idle pass.
                clsErrorLog.Write(ex, "خواندن دکمه‌های غیرفعال‌شده کاربر");
                loadedAt = DateTime.UtcNow;
                // For a new user or connection, the map as built so far (normally empty) replaces
                // the old one, so the previous user's restrictions are not kept.
                if (!fallback) { loadedKey = key; byForm = map; }
                return;
            }
            // Compared before the swap so that open forms are walked again only when the content
            // really changed.
            bool changed = !SameIndex(byForm, map);
            loadedKey = key; loadedAt = DateTime.UtcNow; byForm = map;
            // Needed because the idle handler processes only forms it has not hooked yet;
            // already-hooked forms would otherwise pick up the change only on their next Activated
            // or ControlAdded event.
            if (changed) RefreshOpenForms();   // اگر محدودیت‌ها تغییر کرده باشد روی فرم‌های باز دوباره اعمال می‌شود
        }

        /// <summary>
        /// Deep equality of two restriction maps, including each Hide flag. Example: the same
        /// button changing from Disable to Hide counts as a change.
        /// </summary>
        private static bool SameIndex(Dictionary<string, Dictionary<string, bool>> a, Dictionary<string, Dictionary<string, bool>> b)
        {
            if (a.Count != b.Count) return false;
            foreach (KeyValuePair<string, Dictionary<string, bool>> fa in a)
            {
                Dictionary<string, bool> fb;
                if (!b.TryGetValue(fa.Key, out fb) || fb.Count != fa.Value.Count) return false;
                foreach (KeyValuePair<string, bool> ra in fa.Value)
                {
                    bool hideB;
                    if (!fb.TryGetValue(ra.Key, out hideB) || hideB != ra.Value) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Safe to call repeatedly: the idle handler and the message filter are registered only
        /// once per process.
        /// </summary>
        public static void Install()
        {
            if (installed) return;
            installed = true;
            Application.Idle += Application_Idle;
            Application.AddMessageFilter(new Filter());
        }

        /// <summary>
        /// The LockBar and forms that clsButtonCustom reports as exempt are never hooked,
        /// restricted or offered in the pick menu.
        /// </summary>
        private static bool IsExemptForm(Form f) { return f is LockBar || clsButtonCustom.IsExemptForm(f); }

        private static void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                // A user id of zero means nobody is logged in, so nothing is loaded or applied.
                if (clsPublic.shortUserID == 0) return;
                EnsureLoaded();
                // When there are no restrictions and nothing is held, the loop over forms is
                // skipped.
                if (byForm.Count == 0 && !anyHeld) return;
                // ToList takes a snapshot, because hooking or applying may open or close forms and
                // change Application.OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Only forms not yet in hooked are processed here; later changes reach them
                    // through Activated, ControlAdded and RefreshOpenForms.
                    if (hooked.TryGetValue(f, out object _) || IsExemptForm(f)) continue;
                    string formKey = f.GetType().FullName;
                    Hook(f, formKey);
                    Form form = f;
                    // form and formKey are copied into locals for the closure. Exceptions are
                    // swallowed so a failed apply cannot break activation of the form.
                    f.Activated += delegate { try { ApplyTo(form, formKey); } catch (Exception) { } };
                    ApplyTo(f, formKey);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Recursively marks a control tree and subscribes ControlAdded, so controls added later
        /// are hooked and restricted as they appear.
        /// </summary>
        private static void Hook(Control c, string formKey)
        {
            // This check keeps ControlAdded from being subscribed twice when the same control is
            // reached again, for example through RefreshOpenForms.
            if (hooked.TryGetValue(c, out object _)) return;
            hooked.Add(c, marker);
            c.ControlAdded += delegate (object s, ControlEventArgs e)
            {
                try { Hook(e.Control, formKey); ApplyTo(e.Control, formKey); }
                catch (Exception) { }
            };
            foreach (Control child in c.Controls) Hook(child, formKey);
        }

        /// <summary>
        /// Every item that clsButtonCustom.Buttons returns for root goes through Apply, which
        /// either restricts or releases it.
        /// </summary>
        private static void ApplyTo(Control root, string formKey)
        {
            if (byForm.Count == 0 && !anyHeld) return;
            foreach (object item in clsButtonCustom.Buttons(root)) Apply(item, formKey);
        }

        /// <summary>
        /// Assumes item is either a Control or a ToolStripItem; any other type makes the cast
        /// throw.
        /// </summary>
        private static bool IsEnabled(object item)
        {
            return item is Control c ? c.Enabled : ((ToolStripItem)item).Enabled;
        }

        private static void SetEnabled(object item, bool enabled)
        {
            // Assigns only on a real change, so no EnabledChanged event fires needlessly and the
            // Watch handler cannot loop on its own writes.
            if (item is Control c) { if (c.Enabled != enabled) c.Enabled = enabled; }
            else { var t = (ToolStripItem)item; if (t.Enabled != enabled) t.Enabled = enabled; }
        }

        /// <summary>
        /// Decides the restriction for one item. Restricted items get mode 1 or 2, and an item that
        /// is no longer listed but still has Applied set is released back to its saved state.
        /// </summary>
        private static void Apply(object item, string formKey)
        {
            string key = clsButtonCustom.KeyOf(item);
            // The LockBar's own buttons use this prefix too, so they are never restricted.
            if (key.StartsWith("btnMyButtons", StringComparison.Ordinal)) return;  // دکمه‌های با پیشوند btnMyButtons هیچ‌وقت مخفی/غیرفعال نمی‌شوند
            if (IsBlockedKey(formKey, key))
            {
                int mode = IsHiddenKey(formKey, key) ? 2 : 1;   // 1 غیرفعال، 2 مخفی
                // The first time an item is restricted, its State is created and Watch subscribes
                // its change events exactly once for that item.
                if (!states.TryGetValue(item, out State st)) { st = new State { FormKey = formKey, Key = key }; states.Add(item, st); Watch(item, st); }
                anyHeld = true;
                // Example: a button held as disabled that is now listed as Hide is first
                // re-enabled by Release, then its visibility is captured and it is hidden.
                if (st.Applied != mode)
                {
                    Release(item, st);
                    if (mode == 2) { st.WantedShown = IsShown(item); st.Applied = 2; SetShown(item, false); }
                    else { st.WantedEnabled = IsEnabled(item); st.Applied = 1; SetEnabled(item, false); }
                }
            }
            else if (states.TryGetValue(item, out State st) && st.Applied != 0) Release(item, st);
        }

        /// <summary>
        /// Controls are tested through clsDocActions.OwnVisible; ToolStripItems through Available,
        /// which is the property SetShown changes.
        /// </summary>
        private static bool IsShown(object item)
        {
            return item is Control c ? clsDocActions.OwnVisible(c) : ((ToolStripItem)item).Available;
        }

        /// <summary>
        /// Assigns only on a change, for the same event-loop reason as SetEnabled.
        /// </summary>
        private static void SetShown(object item, bool shown)
        {
            if (item is Control c) { if (clsDocActions.OwnVisible(c) != shown) c.Visible = shown; }
            else { var t = (ToolStripItem)item; if (t.Available != shown) t.Available = shown; }
        }

        private static void Release(object item, State st)
        {
            // Applied is cleared before restoring, so the change event raised by SetEnabled or
            // SetShown finds 0 in Watch and does not force the restriction back.
            int mode = st.Applied;
            st.Applied = 0;
            if (mode == 1) SetEnabled(item, st.WantedEnabled);
            else if (mode == 2) SetShown(item, st.WantedShown);
        }

        /// <summary>
        /// Keeps a restriction in force when form code re-enables or re-shows the item. Example:
        /// code sets Enabled = true while Applied is 1, so WantedEnabled becomes true and the item
        /// is disabled again; a later Release enables it.
        /// </summary>
        private static void Watch(object item, State st)
        {
            Action check = delegate
            {
                if (st.Applied == 1 && IsEnabled(item)) { st.WantedEnabled = true; SetEnabled(item, false); }
                else if (st.Applied == 2 && IsShown(item)) { st.WantedShown = true; SetShown(item, false); }
            };
            // Controls report through EnabledChanged and VisibleChanged, ToolStripItems through
            // EnabledChanged and AvailableChanged.
            if (item is Control c)
            {
                c.EnabledChanged += delegate { check(); };
                c.VisibleChanged += delegate { check(); };
            }
            else
            {
                var ti = (ToolStripItem)item;
                ti.EnabledChanged += delegate { check(); };
                ti.AvailableChanged += delegate { check(); };
            }
        }

        /// <summary>
        /// Re-applies the current map to every open non-exempt form. Hook skips controls it has
        /// already seen, so calling this again adds no duplicate handlers.
        /// </summary>
        private static void RefreshOpenForms()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (IsExemptForm(f)) continue;
                try { string fk = f.GetType().FullName; Hook(f, fk); ApplyTo(f, fk); }
                catch (Exception) { }
            }
        }

        /// <summary>فرمی که دکمه متعلق به آن است.</summary>
        private static Form FormFor(object item, Control source)
        {
            // A failure inside clsButtonCustom.FormOf is ignored. The source control's form is the
            // fallback, and null comes back when neither gives a form.
            Form f = null;
            try { f = clsButtonCustom.FormOf(item); } catch (Exception) { }
            return f ?? (source == null ? null : source.FindForm());
        }

        /// <summary>آیا این دکمه برای کاربر فعلی محدود شده است؟</summary>
        public static bool IsBlocked(object item, Control source)
        {
            // With an empty cache nothing is blocked. Answers come from the cache and may be up to
            // one Lifetime old.
            if (byForm.Count == 0) return false;
            Form f = FormFor(item, source);
            if (f == null) return false;
            string key = clsButtonCustom.KeyOf(item);
            if (key.StartsWith("btnMyButtons", StringComparison.Ordinal)) return false;
            return IsBlockedKey(f.GetType().FullName, key);
        }

        /// <summary>اگر دکمه محدود شده باشد پیغام «دسترسی ندارید» نشان می‌دهد و true برمی‌گرداند
        /// تا کلیک اصلی دکمه انجام نشود؛ در غیر این صورت false.</summary>
        public static bool Deny(object item, Control source)
        {
            // Returns true only for a restricted button. The caller is then expected to skip the
            // button's own click action.
            if (!IsBlocked(item, source)) return false;
            Notify(FormFor(item, source), clsButtonCustom.CaptionOf(item));
            return true;
        }

        /// <summary>نمایش پیغام عدم دسترسی؛ تا پیغام قبلی بسته نشده پیغام دیگری نشان داده نمی‌شود.</summary>
        private static void Notify(IWin32Window owner, string caption)
        {
            // The message box is modal, so clicks that arrive while it is open return here without
            // stacking a second dialog; finally reopens the gate even after an error.
            if (notifying) return;
            notifying = true;
            try
            {
                string cap = (caption ?? "").Trim();
                clsAuditLog.Write("دسترسی رد شد", null, null, "دکمه غیرفعال‌شده: " + cap);
                AppMessageBox.Show(owner,
                    clsDigits.Convert("شما به این بخش" + (cap.Length > 0 ? " («" + cap + "»)" : "") + " دسترسی ندارید.\n\n" +
                        "برای گرفتن دسترسی با مدیر سیستم تماس بگیرید."),
                    "عدم دسترسی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیغام عدم دسترسی دکمه"); }
            finally { notifying = false; }
        }

        /// <summary>دکمه محدودشده‌ای که زیر نشانگر است، یا null.</summary>
        private static object BlockedUnderMouse(Control c)
        {
            // For a ToolStrip, the item under the cursor is tested. Items that open a submenu are
            // let through, so menus still open.
            if (c is ToolStrip ts)
            {
                ToolStripItem it = ts.GetItemAt(ts.PointToClient(Cursor.Position));
                if (it == null) return null;
                // منوی کشویی که زیرمنو دارد رد می‌شود
                if (it is ToolStripDropDownItem dd && dd.DropDownItems.Count > 0) return null;
                return IsBlocked(it, null) ? (object)it : null;
            }
            Control p = c;   // دکمه ممکن است داخل پنل باشد
            // Walks down at most 8 levels of nested containers under the cursor and stops at the
            // first Button it finds, whether restricted or not.
            for (int i = 0; i < 8; i++)
            {
                Control hit = p.GetChildAtPoint(p.PointToClient(Cursor.Position), GetChildAtPointSkip.None);
                if (hit == null) break;
                if (hit is Button) return IsBlocked(hit, null) ? (object)hit : null;
                p = hit;
            }
            // Used when no Button was found underneath: the clicked control itself is tested if it
            // is a Button.
            return c is Button b && IsBlocked(b, null) ? (object)b : null;
        }

        /// <summary>
        /// Removes mnemonic ampersands, zero-width non-joiner, direction marks and spaces, and maps
        /// Arabic yeh and kaf to their Persian forms, so captions and shortcut titles compare
        /// despite these variations.
        /// </summary>
        private static string Normalize(string s)
        {
            return (s ?? "").Replace("&", "").Replace("\u200C", "").Replace("\u200F", "").Replace("\u200E", "")
                .Replace("ي", "ی").Replace("ك", "ک").Replace(" ", "");
        }

        /// <summary>اگر کلید فشرده‌شده میانبر یک دکمه محدودشده فرم باشد، نام همان دکمه را برمی‌گرداند (برای پیغام).</summary>
        private static string ShortcutTarget(Form form, Keys pressed)
        {
            // Without any restriction on this form, no shortcut can target a restricted button.
            Dictionary<string, bool> forForm;
            if (!byForm.TryGetValue(form.GetType().FullName, out forForm)) return null;
            // pressed carries both the key code and the modifier bits, and they are separated
            // here.
            Keys key = pressed & Keys.KeyCode;
            Keys mod = pressed & Keys.Modifiers;
            string notation = null;
            // Only unmodified F1 to F12 and Ctrl with a letter or digit are recognized. Example:
            // Ctrl+D5 becomes "Ctrl+5", and Ctrl+S becomes "Ctrl+S".
            if (mod == Keys.None && key >= Keys.F1 && key <= Keys.F12) notation = key.ToString();
            else if (mod == Keys.Control && ((key >= Keys.A && key <= Keys.Z) || (key >= Keys.D0 && key <= Keys.D9)))
                notation = "Ctrl+" + (key >= Keys.D0 && key <= Keys.D9 ? ((char)('0' + (key - Keys.D0))).ToString() : key.ToString());
            if (notation == null) return null;
            // Matches the notation in a caption, ignoring case and allowing spaces around "+". The
            // lookarounds keep "F1" from matching inside "F12".
            var tag = new System.Text.RegularExpressions.Regex("(?<![A-Za-z0-9])" +
                System.Text.RegularExpressions.Regex.Escape(notation).Replace("Ctrl\\+", "Ctrl\\s*\\+\\s*") + "(?![A-Za-z0-9])",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // First pass: a restricted button whose caption itself shows the pressed shortcut.
            List<object> buttons = clsButtonCustom.Buttons(form);
            foreach (object item in buttons)
                if (forForm.ContainsKey(clsButtonCustom.KeyOf(item)) && tag.IsMatch(clsButtonCustom.CaptionOf(item)))
                    return clsButtonCustom.CaptionOf(item);
            // میانبرهای ثبت‌شده فرم با عنوانشان به نام دکمه‌ها تطبیق داده می‌شوند
            var titles = new List<string>();
            // Second pass: registered shortcuts for this form type whose key equals pressed. A
            // lookup failure leaves the title list empty, which ends the search.
            try
            {
                foreach (clsShortcutKeys.Item sc in clsShortcutKeys.ForForm(form.GetType()))
                    if (clsShortcutKeys.Get(sc) == pressed) titles.Add(Normalize(sc.Title));
            }
            catch (Exception) { }
            if (titles.Count == 0) return null;
            // طولانی‌ترین نام که در عنوان میانبر حضور دارد، چون نام «تایید» در «تایید و چاپ» هم هست
            object match = null;
            // Longest match wins. Example: titles containing "تاییدوچاپ" match both "تایید" and
            // "تاییدوچاپ", and the longer one is chosen. Captions shorter than 3 characters are
            // ignored.
            int best = 0;
            foreach (object item in buttons)
            {
                string caption = Normalize(clsButtonCustom.CaptionOf(item));
                if (caption.Length >= 3 && caption.Length > best && titles.Any(t => t.IndexOf(caption, StringComparison.Ordinal) >= 0))
                { match = item; best = caption.Length; }
            }
            // A name is returned only when the best-matching button is itself restricted; if that
            // button is unrestricted, no message is shown.
            return match != null && forForm.ContainsKey(clsButtonCustom.KeyOf(match)) ? clsButtonCustom.CaptionOf(match) : null;
        }

        #region حالت محدودسازی Ctrl+Shift+L

        /// <summary>
        /// Targets offered by PickUser, filled by Begin each time restriction mode starts.
        /// </summary>
        private static List<AccessUser> users = new List<AccessUser>();
        // کاربر انتخاب‌شده بین دفعات باز شدن حالت محدودسازی حفظ می‌شود
        private static short lastTarget;

        /// <summary>
        /// Process-wide filter. Returning true consumes the message before any control sees it.
        /// </summary>
        private sealed class Filter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x0100;
            private const int WM_SYSKEYDOWN = 0x0104;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_LBUTTONUP = 0x0202;
            private const int WM_LBUTTONDBLCLK = 0x0203;

            public bool PreFilterMessage(ref Message m)
            {
                // WParam holds the virtual key code only; OnKey reads the modifier state
                // separately through Control.ModifierKeys.
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                    return OnKey((Keys)(int)(IntPtr)m.WParam, m.HWnd);
                // Only left-button down, up and double-click are inspected; every other message
                // passes.
                if (m.Msg != WM_LBUTTONDOWN && m.Msg != WM_LBUTTONUP && m.Msg != WM_LBUTTONDBLCLK) return false;
                // Windows that are not WinForms controls of this process pass untouched.
                if (!(Control.FromHandle(m.HWnd) is Control c)) return false;
                // In restriction mode all three mouse messages on a button are consumed, so the
                // button's click never runs, but the menu is opened only on the down message.
                if (active)
                {
                    // کلیک روی خودِ نوار محدودسازی عادی انجام می‌شود
                    if (c.FindForm() is LockBar) return false;
                    // Clicks that land on no button, or on a button of an exempt form, behave
                    // normally even in restriction mode.
                    object hit = clsButtonCustom.ItemUnderMouse(c);
                    if (hit == null) return false;
                    Form hf = clsButtonCustom.FormOf(hit);
                    if (hf == null || IsExemptForm(hf)) return false;
                    if (m.Msg == WM_LBUTTONDOWN)
                    {
                        // منوی فعال/غیرفعال/مخفی بعد از پایان پیام موس نشان داده می‌شود
                        Control host = c;
                        // BeginInvoke shows the menu after the current mouse message has finished,
                        // instead of inside the filter.
                        host.BeginInvoke(new Action(() => ShowPickMenu(hit, host)));
                    }
                    return true;   // کلیک دکمه‌ها در حالت محدودسازی فقط منو باز می‌کند و هیچ اثری ندارد
                }
                // Outside restriction mode and without restrictions, the filter does nothing else.
                if (byForm.Count == 0) return false;
                if (m.Msg == WM_LBUTTONUP) return false;   // رها کردن دکمه موس بررسی نمی‌شود
                object item = BlockedUnderMouse(c);
                if (item == null) return false;   // زیر نشانگر دکمه قفل شده‌ای نیست؛ کلیک عادی
                Control host2 = c;
                string caption = clsButtonCustom.CaptionOf(item);
                Form owner = FormFor(item, host2);
                // The message is deferred with BeginInvoke, and the down or double-click is
                // consumed; without the down the button never receives a complete click.
                host2.BeginInvoke(new Action(() => Notify(owner, caption)));
                return true;   // کلیک دکمه قفل شده انجام نمی‌شود
            }

            // میانبر صفحه‌کلید دکمه‌های محدودشده هم رد می‌شود
            private static bool OnKey(Keys k, IntPtr hwnd)
            {
                // Ctrl+Shift+L toggles the mode. For a non-main user the key is not consumed and
                // reaches the form as usual.
                Keys mod = Control.ModifierKeys;
                if (k == Keys.L && mod == (Keys.Control | Keys.Shift))
                {
                    // فقط کاربر اصلی حالت محدودسازی را باز می‌کند
                    if (!MainUser()) return false;
                    // Toggle runs only after the main-user check, so only the main user can open
                    // or close the mode from the keyboard.
                    Toggle();
                    return true;
                }
                if (active)
                {
                    // Esc ends the mode only when no pick menu is open; otherwise the key passes
                    // so it can close the menu first. Other keys pass unchanged in this mode.
                    if (k == Keys.Escape && mod == Keys.None && pickMenu == null) { End(); return true; }
                    return false;
                }
                // Alt combinations are never checked, and ShortcutTarget recognizes none of them.
                if (byForm.Count == 0 || (mod & Keys.Alt) != Keys.None) return false;
                // The focused control's form is used, or the active form when the handle belongs
                // to no WinForms control.
                Control c = Control.FromChildHandle(hwnd);
                Form form = c != null ? c.FindForm() : Form.ActiveForm;
                if (form == null || IsExemptForm(form)) return false;
                string caption;
                // Any failure while matching lets the key through rather than blocking it.
                try { caption = ShortcutTarget(form, k | mod); }
                catch (Exception) { return false; }
                if (caption == null) return false;
                // Consuming the key stops the restricted button's shortcut; the message is shown
                // afterwards through BeginInvoke.
                form.BeginInvoke(new Action(() => Notify(form, caption)));
                return true;   // کلید دکمه قفل‌شده عمل نمی‌کند
            }
        }

        /// <summary>
        /// active is true while the LockBar is shown; the filter and Pick read it to switch from
        /// normal clicks to the pick menu.
        /// </summary>
        private static bool active;
        private static LockBar bar;
        /// <summary>
        /// The pick or user menu currently open, if any; OnKey and End read it.
        /// </summary>
        private static ContextMenuStrip pickMenu;
        /// <summary>
        /// The user or role whose restrictions the pick menu edits, changed through PickUser.
        /// </summary>
        private static AccessUser target;

        public static void Toggle()
        {
            if (active) { End(); return; }
            Begin();
        }

        /// <summary>
        /// Runs only for a logged-in main user with at least one other target; each refusal is
        /// reported with a message.
        /// </summary>
        private static void Begin()
        {
            if (active || clsPublic.shortUserID == 0) return;
            if (!MainUser())
            {
                AppMessageBox.Show("محدود کردن دکمه‌ها فقط برای کاربر اصلی ممکن است.", "محدودیت دکمه‌ها",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            users = Targets();
            if (users.Count == 0)
            {
                AppMessageBox.Show("کاربر دیگری تعریف نشده است؛ ابتدا در «امنیت و دسترسی» کاربر بسازید.", "محدودیت دکمه‌ها",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            clsButtonCustom.End();
            // The last chosen target is restored by id; if it no longer exists, the first target
            // is used.
            target = users.FirstOrDefault(u => u.UserID == lastTarget) ?? users[0];
            active = true;
            bar = new LockBar();
            // Closing the bar by any route leaves restriction mode, not only through End.
            bar.FormClosed += delegate { active = false; bar = null; };   // هر جا که بسته شد، حالت عادی
            bar.Show();
        }

        /// <summary>
        /// The bar field is cleared before Close, so code reached during closing sees no bar; the
        /// FormClosed handler then resets the same fields again.
        /// </summary>
        public static void End()
        {
            active = false;
            LockBar b = bar;
            bar = null;
            if (pickMenu != null) pickMenu.Close();
            if (b != null && !b.IsDisposed) b.Close();
        }

        /// <summary>در حالت محدودسازی به‌جای اجرای دکمه، منوی فعال/غیرفعال نمایش داده می‌شود.</summary>
        public static bool Pick(ToolStripItem item, Control source)
        {
            // Outside restriction mode the caller runs the item normally. Inside it, true tells
            // the caller to skip the action, and the menu opens later through BeginInvoke.
            if (!active) return false;
            // Without a source control the active form serves as the BeginInvoke host; with
            // neither, no menu appears but true is still returned.
            Control host = source ?? Form.ActiveForm;
            if (host != null) host.BeginInvoke(new Action(() => ShowPickMenu(item, host)));
            return true;
        }

        /// <summary>منوی فعال/غیرفعال/مخفی دکمه برای کاربر یا نقش انتخاب‌شده، با وضعیت فعلی آن.</summary>
        private static void ShowPickMenu(object item, Control host)
        {
            // No menu appears for items without a form, for exempt forms, or when no target is
            // selected.
            Form form = FormFor(item, host);
            if (form == null || IsExemptForm(form) || target == null) return;
            string formKey = form.GetType().FullName;
            string key = clsButtonCustom.KeyOf(item);
            string caption = clsButtonCustom.CaptionOf(item);
            string title = clsButtonCustom.TitleOf(form);
            if (key.StartsWith("btnMyButtons", StringComparison.Ordinal)) return;
            AccessUser user = target;   // اگر کاربر انتخاب‌شده بعداً عوض شود، منو روی همین فرد می‌ماند
            // The state is read straight from the database because the cache holds the logged-in
            // main user's map, which EnsureLoaded leaves empty.
            bool blocked, hide, locked;
            try
            {
                // blocked is true when the target has its own row; hide then holds that row's
                // flag.
                blocked = ReadBlocked(user.UserID).TryGetValue(Id(formKey, key), out hide);
                // محدودیت نقش کاربر هم در نظر گرفته می‌شود
                locked = false;
                int roleOwner = RoleOwnerOf(user.UserID);
                // For a role target RoleOwnerOf returns 0, so locked is set only when the target
                // is a user whose role has a row for this button.
                if (roleOwner != 0 && ReadBlocked(roleOwner).TryGetValue(Id(formKey, key), out bool roleHide)) { locked = true; hide = hide || roleHide; }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن وضعیت دکمه برای کاربر " + user.UserID);
                AppMessageBox.Show(form, "وضعیت این دکمه از پایگاه داده خوانده نشد.", "محدودیت دکمه‌ها",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var menu = new ContextMenuStrip();
            menu.RightToLeft = RightToLeft.Yes;
            menu.Font = new Font("Tahoma", 9.5f);
            menu.ShowImageMargin = false;
            menu.ShowCheckMargin = true;
            var hdr = new ToolStripLabel("«" + caption + "»  در  " + title);
            hdr.Font = new Font(menu.Font, FontStyle.Bold);
            menu.Items.Add(hdr);
            menu.Items.Add(new ToolStripLabel(user.UserID < 0 ? "برای: " + user.Name : "برای کاربر: " + user.Name));
            menu.Items.Add(new ToolStripSeparator());
            string styleSetting = StyleSetting;   // «پرسیدن هر بار / همیشه غیرفعال / همیشه مخفی»
            // Example: setting "hide" offers Active and Hide, "disable" offers Active and Disable,
            // and "ask" offers all three.
            bool offerBlock = styleSetting != "hide", offerHide = styleSetting != "disable";
            bool isRole = user.UserID < 0;
            var on = new ToolStripMenuItem(isRole ? "فعال  —  اعضای این نقش دسترسی دارند" : "فعال  —  کاربر به این دسترسی دارد");
            // Exactly one option is checked: Active when no row applies, otherwise Disable or Hide
            // according to the merged hide flag.
            on.Checked = !blocked && !locked;
            on.Click += delegate { Set(user, form, formKey, key, caption, title, false, false); };
            menu.Items.Add(on);
            if (offerBlock)
            {
                var off = new ToolStripMenuItem(isRole ? "غیرفعال  —  دیده می‌شود، با کلیک پیغام «دسترسی ندارید»" : "غیرفعال  —  دیده می‌شود، با کلیک پیغام «دسترسی ندارید»");
                off.Checked = (blocked || locked) && !hide;
                off.Click += delegate { Set(user, form, formKey, key, caption, title, true, false); };
                menu.Items.Add(off);
            }
            if (offerHide)
            {
                var hidden = new ToolStripMenuItem("مخفی  —  اصلاً دیده نمی‌شود");
                hidden.Checked = (blocked || locked) && hide;
                hidden.Click += delegate { Set(user, form, formKey, key, caption, title, true, true); };
                menu.Items.Add(hidden);
            }
            // محدودیتی که از نقش کاربر می‌آید از اینجا برداشته نمی‌شود؛ دلیلش نمایش داده می‌شود
            if (locked)
            {
                menu.Items.Add(new ToolStripLabel("این مورد از طرف نقش کاربر بسته شده است."));
                // Active is unavailable because deleting the user's own row would still leave the
                // role's row in force.
                on.Enabled = false;
            }
            menu.Items.Add(new ToolStripSeparator());
            // The bulk actions ask for confirmation in SetAll before writing anything.
            if (offerBlock) menu.Items.Add("غیرفعال کردن همه دکمه‌های این فرم", null, delegate { SetAll(user, form, true, false); });
            if (offerHide) menu.Items.Add("مخفی کردن همه دکمه‌های این فرم", null, delegate { SetAll(user, form, true, true); });
            menu.Items.Add("فعال کردن همه دکمه‌های این فرم", null, delegate { SetAll(user, form, false, false); });
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("پایان حالت محدودسازی", null, delegate { End(); });
            // Recorded so that Esc and End know about the menu; the Closed handler clears the
            // field only if this menu is still the current one.
            pickMenu = menu;
            menu.Closed += delegate { if (pickMenu == menu) pickMenu = null; };
            menu.Show(Cursor.Position);
        }

        private static void Set(AccessUser user, Form form, string formKey, string key, string caption, string title, bool block, bool hide)
        {
            // The change is written to the database at once. The target user's session picks it up
            // at its next EnsureLoaded.
            try { Write(user.UserID, formKey, key, caption, title, block, hide); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره محدودیت دکمه کاربر " + user.UserID);
                AppMessageBox.Show(form, "ذخیره تغییر در پایگاه داده انجام نشد.", "محدودیت دکمه‌ها",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The audit entry and the bar message are produced only after a successful write.
            clsAuditLog.Write("تغییر دسترسی", "محدودیت دکمه", user.UserID.ToString(),
                (block ? StyleText(hide) + " شد: " : "فعال شد: ") + caption + " (" + title + ") برای " + user.Name);
            Flash("«" + caption + "» برای " + user.Name + (block ? " " + StyleText(hide) + " شد" : " فعال شد"));
        }

        private static void SetAll(AccessUser user, Form form, bool block, bool hide)
        {
            string formKey = form.GetType().FullName;
            string title = clsButtonCustom.TitleOf(form);
            string confirm = block ? "همه دکمه‌های «" + title + "» برای " + user.Name + " " + StyleText(hide) + " شود؟"
                : "قفل همه دکمه‌های «" + title + "» برای " + user.Name + " برداشته شود؟";
            // Anything other than Yes leaves every row unchanged.
            if (AppMessageBox.Show(form, confirm, "محدودیت دکمه‌ها", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            int count = 0;
            try
            {
                // Writes stop at the first failure. count holds the rows written before it, and
                // the audit entry and bar message still follow.
                foreach (object it in clsButtonCustom.Buttons(form))
                {
                    string key = clsButtonCustom.KeyOf(it);
                    // Items keyed "#" and the btnMyButtons buttons are not written.
                    if (key == "#" || key.StartsWith("btnMyButtons", StringComparison.Ordinal)) continue;
                    Write(user.UserID, formKey, key, clsButtonCustom.CaptionOf(it), title, block, hide);
                    count++;
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره محدودیت همه دکمه‌های فرم برای کاربر " + user.UserID);
                AppMessageBox.Show(form, "ذخیره تغییر در پایگاه داده کامل انجام نشد.", "محدودیت دکمه‌ها",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            clsAuditLog.Write("تغییر دسترسی", "محدودیت دکمه", user.UserID.ToString(),
                (block ? StyleText(hide) + " شدن همه دکمه‌های " : "فعال شدن همه دکمه‌های ") + title + " برای " + user.Name);
            Flash(clsDigits.Convert(count.ToString()) + " دکمه برای " + user.Name + (block ? " " + StyleText(hide) + " شد" : " فعال شد"));
        }

        /// <summary>
        /// Messages are dropped silently once the bar is closed or disposed.
        /// </summary>
        private static void Flash(string text) { LockBar b = bar; if (b != null && !b.IsDisposed) b.Flash(text); }

        /// <summary>نوار ثابت بالای صفحه که کاربر انتخاب‌شده را نشان می‌دهد و جابه‌جایی را ممکن می‌کند</summary>
        private sealed class LockBar : Form
        {
            /// <summary>
            /// Standing instruction text that the timer restores after each Flash message.
            /// </summary>
            private string normal;
            private readonly Label text = new Label();
            private readonly Button who = new Button();
            /// <summary>
            /// A flash message stays for 3000 ms, then the standing text returns.
            /// </summary>
            private readonly Timer back = new Timer { Interval = 3000 };

            public LockBar()
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                // TopMost keeps the bar above the application's forms while the user clicks
                // through them.
                TopMost = true;
                StartPosition = FormStartPosition.Manual;
                RightToLeft = RightToLeft.Yes;
                RightToLeftLayout = true;
                BackColor = Color.FromArgb(185, 28, 28);
                Font = new Font("Tahoma", 10f, FontStyle.Bold);
                Size = new Size(820, 40);
                Rectangle wa = Screen.PrimaryScreen.WorkingArea;
                // The bar is centred horizontally in the primary screen's working area, 6 pixels
                // below its top.
                Location = new Point(wa.Left + (wa.Width - Width) / 2, wa.Top + 6);

                text.ForeColor = Color.White;
                text.Dock = DockStyle.Fill;
                text.TextAlign = ContentAlignment.MiddleCenter;
                text.AutoEllipsis = true;
                Controls.Add(text);

                var end = new Button();
                // The btnMyButtons prefix keeps Apply, ShowPickMenu and SetAll away from the bar's
                // own buttons.
                end.Name = "btnMyButtonsLockEnd";
                end.Text = "پایان";
                end.Dock = DockStyle.Left;
                end.Width = 70;
                StyleButton(end, Color.FromArgb(127, 29, 29));
                end.Click += delegate { End(); };
                Controls.Add(end);

                who.Name = "btnMyButtonsLockUser";
                who.Dock = DockStyle.Right;
                who.Width = 230;
                StyleButton(who, Color.FromArgb(127, 29, 29));
                who.Click += delegate { PickUser(who); };
                Controls.Add(who);

                // One tick is enough: the timer stops itself and puts back the standing text.
                back.Tick += delegate { back.Stop(); text.Text = normal; };
                // The timer is disposed together with the bar.
                Disposed += delegate { back.Dispose(); };
                ShowUser();
            }

            private static void StyleButton(Button b, Color color)
            {
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderSize = 0;
                b.BackColor = color;
                b.ForeColor = Color.White;
                b.TabStop = false;
            }

            /// <summary>
            /// Refreshes the button and the standing text for the current target; role targets read
            /// "members of this role" instead of "this user".
            /// </summary>
            public void ShowUser()
            {
                bool roleTarget = target != null && target.UserID < 0;
                who.Text = (roleTarget ? "" : "کاربر: ") + (target != null ? target.Name : "") + "  ▾";
                normal = "حالت محدودسازی: روی هر دکمه کلیک کنید تا برای " + (roleTarget ? "اعضای این نقش" : "این کاربر") + " فعال یا غیرفعال شود.   (پایان: Ctrl+Shift+L یا Esc)";
                text.Text = normal;
            }

            /// <summary>
            /// Restarting the timer gives every new message the full 3 seconds, even when it
            /// replaces a previous one.
            /// </summary>
            public void Flash(string message)
            {
                text.Text = message;
                back.Stop();
                back.Start();
            }

            /// <summary>
            /// Showing the bar does not take focus away from the form being edited.
            /// </summary>
            protected override bool ShowWithoutActivation
            {
                get { return true; }
            }

            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    // WS_EX_NOACTIVATE keeps clicks on the bar from activating it, and
                    // WS_EX_TOOLWINDOW keeps it off the taskbar and out of Alt+Tab.
                    cp.ExStyle |= 0x08000000 | 0x00000080;   // WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW
                    return cp;
                }
            }
        }

        /// <summary>
        /// Lists the targets loaded by Begin with the current one checked. Choosing one changes
        /// target and lastTarget, so the choice also survives the next restriction session.
        /// </summary>
        private static void PickUser(Control anchor)
        {
            var menu = new ContextMenuStrip();
            menu.RightToLeft = RightToLeft.Yes;
            menu.Font = new Font("Tahoma", 9.5f);
            menu.ShowImageMargin = false;
            menu.ShowCheckMargin = true;
            foreach (AccessUser u in users)
            {
                // A fresh local per iteration, so each Click handler captures its own user.
                AccessUser user = u;
                var it = new ToolStripMenuItem(user.Name);
                it.Checked = target != null && target.UserID == user.UserID;
                it.Click += delegate
                {
                    target = user;
                    lastTarget = user.UserID;
                    if (bar != null && !bar.IsDisposed) bar.ShowUser();
                };
                menu.Items.Add(it);
            }
            // Tracked like the pick menu, so Esc closes this menu before it can end the mode.
            pickMenu = menu;
            menu.Closed += delegate { if (pickMenu == menu) pickMenu = null; };
            // The menu opens just below the anchor button on the bar.
            menu.Show(anchor, new Point(0, anchor.Height));
        }
        #endregion
    }
}
