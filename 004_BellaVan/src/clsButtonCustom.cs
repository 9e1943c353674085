/*
 * Lets each user hide buttons, toolbar items and menu items on any form and pin them as shortcut
 * rows on the main screen, keeping the choices per user in a SQL Server table that is created on
 * first connection. A cache of the current user's rows, loaded for one connection string and user,
 * feeds a map from form to hidden control keys. Once Install has run, an Application.Idle handler
 * hooks each open form once and applies that map, and it applies again when controls are added or
 * made visible again. A message filter toggles a customize mode on Ctrl+Shift+B; while the mode is
 * on it swallows left clicks on buttons and items and opens a pick menu whose hide and pin choices
 * go through Update, which writes the row, refreshes cache and open forms and raises Changed. Run
 * later opens a pinned form and fires the stored control's click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// شخصی‌سازی دکمه‌های هر کاربر: مخفی‌کردن هر دکمه‌ای در هر فرمی و ساختن «میانبر» به آن
    /// (یک ردیف در صفحه اصلی که با کلیک همان دکمه اجرا می‌شود).
    /// </summary>
    static class clsButtonCustom
    {
        /// <summary>
        /// Only shown in the bar's label text; Filter tests Keys.B with exactly Control+Shift on
        /// its own, so editing this string does not change the key.
        /// </summary>
        public const string KeyText = "Ctrl+Shift+B";
        /// <summary>
        /// Any control or item whose key starts with this prefix is skipped by Apply, ShowPickMenu
        /// and HideAll, so it can never be hidden or pinned.
        /// </summary>
        public const string OwnPrefix = "btnMyButtons";

        /// <summary>
        /// Passed to clsAccess.Can through CanCustomize, which gates Update, MovePin, ResetAll and
        /// Begin.
        /// </summary>
        public const string AccessKey = "tools.buttoncustom.open";

        /// <summary>
        /// Taken only around the table check in Open, so two first callers do not both run the DDL.
        /// </summary>
        static readonly object sync = new object();
        /// <summary>
        /// The current user's rows; Update keeps an entry here only while it is Hidden or Pinned,
        /// matching what Write keeps in the table.
        /// </summary>
        private static List<Entry> cache;
        /// <summary>
        /// Connection string plus user id the cache was loaded for; a change in either reloads on
        /// the next read.
        /// </summary>
        private static string cacheKey;
        /// <summary>
        /// Connection string on which the table and its Locked column were last confirmed.
        /// </summary>
        private static string ensuredFor;

        /// <summary>
        /// Makes Install a one-time operation.
        /// </summary>
        private static bool installed;
        /// <summary>
        /// True while customize mode is on; Filter swallows left clicks only in that state.
        /// </summary>
        private static bool active;
        private static CustomizeBar bar;
        /// <summary>
        /// Non-null while a pick menu is open; Filter then lets Esc reach the menu instead of
        /// ending the mode.
        /// </summary>
        private static ContextMenuStrip pickMenu;

        /// <summary>
        /// One TblUserButton row; Order is stored in the PinOrder column.
        /// </summary>
        public sealed class Entry
        {
            public string FormKey;    // FullName فرم
            public string ControlKey; // Name یا به‌جایش '#'+متن دکمه
            public string Caption;
            public string FormTitle;
            public bool   Hidden;
            public bool   Pinned;
            public bool   Locked;   // قفل مدیریتی: این دکمه برای این کاربر بسته است و فقط کاربر اصلی آن را برمی‌دارد
            public int    Order;
            /// <summary>
            /// Form and control key joined with "|", e.g. "N.F|btnA"; MovePin matches pins by this
            /// value rather than by instance.
            /// </summary>
            public string Id { get { return FormKey + "|" + ControlKey; } }
        }

        public static bool Active { get { return active; } }

        /// <summary>
        /// Any exception from the access check counts as no permission.
        /// </summary>
        public static bool CanCustomize { get { try { return clsAccess.Can(AccessKey); } catch (Exception) { return false; } } }

        /// <summary>
        /// Any exception from the check counts as not the main user.
        /// </summary>
        public static bool IsMainUser { get { try { return clsAccess.IsMain; } catch (Exception) { return false; } } }

        // ---------- وضعیت و اتصال ----------

        private static SqlConnection Open()
        {
            // The caller owns and disposes the returned open connection.
            var cn = new SqlConnection(clsPublic.strConnectionString);
            cn.Open();
            // Compared with ensuredFor, so the table check runs once per connection string for the
            // process, not on every call.
            lock (sync) if (ensuredFor != clsPublic.strConnectionString)
            {
                // Creates the table if absent; the primary key keeps one row per user, form and
                // control. If CREATE fails with a SqlException, the error is rethrown only when
                // the table still does not exist, so an account that can read but not create a
                // table can still use it.
                try { using (var ensure = new SqlCommand(
                    "IF OBJECT_ID(N'[dbo].[TblUserButton]', N'U') IS NULL " +
                    "CREATE TABLE [dbo].[TblUserButton] (" +
                    " [UserID] INT NOT NULL, [FormKey] NVARCHAR(200) NOT NULL, [ControlKey] NVARCHAR(200) NOT NULL," +
                    " [Caption] NVARCHAR(200) NULL, [FormTitle] NVARCHAR(200) NULL," +
                    " [Hidden] BIT NOT NULL CONSTRAINT [DF_TblUserButton_Hidden] DEFAULT 0," +
                    " [Pinned] BIT NOT NULL CONSTRAINT [DF_TblUserButton_Pinned] DEFAULT 0," +
                    " [PinOrder] INT NOT NULL CONSTRAINT [DF_TblUserButton_PinOrder] DEFAULT 0," +
                    " CONSTRAINT [PK_TblUserButton] PRIMARY KEY ([UserID], [FormKey], [ControlKey]));", cn))
                        ensure.ExecuteNonQuery(); }
                catch (SqlException) { using (var cmd = new SqlCommand("SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblUserButton]', N'U') IS NULL THEN 0 ELSE 1 END", cn))
                    if ((int)cmd.ExecuteScalar() == 0) throw; }
                // Adds Locked to a table that lacks it, defaulting to 0 so rows already there read
                // as unlocked.
                using (var cmd = new SqlCommand("IF COL_LENGTH(N'dbo.TblUserButton', N'Locked') IS NULL ALTER TABLE [dbo].[TblUserButton] ADD [Locked] BIT NOT NULL CONSTRAINT [DF_TblUserButton_Locked] DEFAULT 0", cn)) cmd.ExecuteNonQuery();
                // Set only after both steps succeed; an exception leaves it unchanged, so the next
                // Open tries again.
                ensuredFor = clsPublic.strConnectionString;
            }
            return cn;
        }

        private static void EnsureLoaded()
        {
            // Tying the cache to connection and user means a login as another user or a switch of
            // database reloads it.
            var key = clsPublic.strConnectionString + "|" + clsPublic.shortUserID;
            if (cache != null && cacheKey == key) return;
            var rows = new List<Entry>();
            // A failed read is logged and an empty list is cached under this key, so no retry
            // happens until the key changes.
            try { rows = ReadFor(clsPublic.shortUserID); }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن دکمه‌های شخصی‌سازی‌شده کاربر"); }
            cache = rows;
            cacheKey = key;
            // The hidden map must follow every replacement of the cache.
            RebuildIndex();
        }

        /// <summary>دکمه‌های شخصی‌سازی‌شده یک کاربر.</summary>
        private static List<Entry> ReadFor(int userId)
        {
            // Reads straight from the database and leaves the cache alone, so ForUser and
            // AdminLock can use it for other users.
            var rows = new List<Entry>();
            using (var cn = Open())
            using (var cmd = new SqlCommand(
                "SELECT FormKey, ControlKey, Caption, FormTitle, Hidden, Pinned, PinOrder, Locked " +
                "FROM [dbo].[TblUserButton] WHERE UserID = @u", cn))
            {
                cmd.Parameters.Add("@u", SqlDbType.Int).Value = userId;
                // Caption and FormTitle may be NULL and become ""; the other columns are NOT NULL
                // and are read directly.
                using (var dr = cmd.ExecuteReader())
                    while (dr.Read())
                        rows.Add(new Entry
                        {
                            FormKey = dr.GetString(0), ControlKey = dr.GetString(1),
                            Caption = dr.IsDBNull(2) ? "" : dr.GetString(2),
                            FormTitle = dr.IsDBNull(3) ? "" : dr.GetString(3),
                            Hidden = dr.GetBoolean(4), Pinned = dr.GetBoolean(5), Order = dr.GetInt32(6),
                            Locked = dr.GetBoolean(7)
                        });
            }
            return rows;
        }

        /// <summary>
        /// Form full name to the set of hidden control keys, both compared ordinally.
        /// </summary>
        private static Dictionary<string, HashSet<string>> hiddenIndex = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Builds a fresh map and swaps it in whole rather than editing the old one; entries that
        /// are only pinned add nothing, as they hide nothing.
        /// </summary>
        private static void RebuildIndex()
        {
            var idx = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);
            foreach (var e in cache)
                if (e.Hidden)
                {
                    HashSet<string> set;
                    if (!idx.TryGetValue(e.FormKey, out set)) idx[e.FormKey] = set = new HashSet<string>(StringComparer.Ordinal);
                    set.Add(e.ControlKey);
                }
            hiddenIndex = idx;
        }

        /// <summary>
        /// Maps null to "" and trims to the 200-character column width, e.g. a 250-character
        /// caption is stored as its first 200 characters.
        /// </summary>
        private static string Cut(string s) { s = s ?? ""; return s.Length <= 200 ? s : s.Substring(0, 200); }

        private static void Write(Entry e) { Write(e, clsPublic.shortUserID); }

        private static void Write(Entry e, int userId)
        {
            using (var cn = Open())
            using (var cmd = new SqlCommand(
                e.Hidden || e.Pinned
                ? "UPDATE [dbo].[TblUserButton] SET Caption=@c, FormTitle=@t, Hidden=@h, Pinned=@p, PinOrder=@o, Locked=@l " +
                  "WHERE UserID=@u AND FormKey=@f AND ControlKey=@k;" +
                  "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[TblUserButton] (UserID, FormKey, ControlKey, Caption, FormTitle, Hidden, Pinned, PinOrder, Locked) " +
                  "VALUES (@u,@f,@k,@c,@t,@h,@p,@o,@l)"
                : "DELETE FROM [dbo].[TblUserButton] WHERE UserID=@u AND FormKey=@f AND ControlKey=@k", cn))
            {
                // Parameter types and sizes match the column definitions in Open.
                cmd.Parameters.Add("@u", SqlDbType.Int).Value = userId;
                cmd.Parameters.Add("@l", SqlDbType.Bit).Value = e.Locked;
                cmd.Parameters.Add("@f", SqlDbType.NVarChar, 200).Value = Cut(e.FormKey);
                cmd.Parameters.Add("@k", SqlDbType.NVarChar, 200).Value = Cut(e.ControlKey);
                cmd.Parameters.Add("@c", SqlDbType.NVarChar, 200).Value = Cut(e.Caption);
                cmd.Parameters.Add("@t", SqlDbType.NVarChar, 200).Value = Cut(e.FormTitle);
                cmd.Parameters.Add("@h", SqlDbType.Bit).Value = e.Hidden;
                cmd.Parameters.Add("@p", SqlDbType.Bit).Value = e.Pinned;
                cmd.Parameters.Add("@o", SqlDbType.Int).Value = e.Order;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Raised after Update, MovePin and ResetAll so listeners can rebuild whatever shows pins
        /// or hidden buttons.
        /// </summary>
        public static event Action Changed;

        // ---------- خواندن ----------

        public static List<Entry> All() { EnsureLoaded(); return new List<Entry>(cache); }

        /// <summary>
        /// Sorted by Order ascending; OrderBy is stable, so equal orders keep their cache order.
        /// </summary>
        public static List<Entry> Pins() { EnsureLoaded(); return cache.Where(e => e.Pinned).OrderBy(e => e.Order).ToList(); }

        public static Entry Find(string formKey, string controlKey)
        {
            EnsureLoaded();
            // Returns the cached instance itself, so changing its fields changes the cache
            // directly.
            return cache.FirstOrDefault(e => e.FormKey == formKey && e.ControlKey == controlKey);
        }

        /// <summary>
        /// Applies change to the stored entry, or to a new one, writes it and on success refreshes
        /// cache, hidden map and open forms before raising Changed; returns false on no permission,
        /// a locked entry or a failed write.
        /// </summary>
        public static bool Update(string formKey, string controlKey, string caption, string formTitle, Action<Entry> change)
        {
            EnsureLoaded();
            // Checked after loading so the cache is current even when the call is refused.
            if (!CanCustomize) return false;
            var e = Find(formKey, controlKey);
            // قفل مدیریتی: هر تغییری روی دکمهٔ بسته‌شده برای خود کاربر رد می‌شود
            if (e != null && e.Locked) return false;
            // A new entry is not in the cache yet; it is added only after a successful write.
            if (e == null) e = new Entry { FormKey = formKey, ControlKey = controlKey, Caption = caption, FormTitle = formTitle };
            // Remembered so a fresh pin can be told apart from an entry that was already pinned.
            var wasPinned = e.Pinned;
            change(e);
            // A fresh pin goes after every cached order, including orders kept by unpinned or
            // hidden-only entries: orders 1 and 3 give 4, and an empty cache gives 1. Unpinning
            // leaves Order as it was.
            if (e.Pinned && !wasPinned) e.Order = cache.Count == 0 ? 1 : cache.Max(x => x.Order) + 1;
            // Non-empty text replaces the stored caption and title; ShowAllHidden passes null to
            // keep them.
            if (!string.IsNullOrEmpty(caption)) e.Caption = caption;
            if (!string.IsNullOrEmpty(formTitle)) e.FormTitle = formTitle;
            // On failure the error is logged, the user warned and false returned, skipping the
            // cache refresh below.
            try { Write(e); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ذخیره دکمه شخصی‌سازی‌شده"); AppMessageBox.Show("ذخیره تغییر در پایگاه داده انجام نشد.", "شخصی‌سازی دکمه‌ها", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
            // Remove then add moves the entry to the end and drops it when neither flag is set,
            // mirroring the DELETE in Write.
            cache.Remove(e);
            if (e.Hidden || e.Pinned) cache.Add(e);
            RebuildIndex();
            // Forms are refreshed from the rebuilt map before listeners hear of the change.
            RefreshOpenForms();
            RaiseChanged();
            return true;
        }

        /// <summary>جابه‌جایی یک میانبر در صفحه اصلی.</summary>
        public static void MovePin(Entry pin, int delta)
        {
            if (!CanCustomize) return;
            // Works on the ordered pin list so delta counts positions, not Order values.
            var ordered = Pins();
            var i = ordered.FindIndex(p => p.Id == pin.Id);
            var j = i + delta;
            // Nothing happens when the pin is not found or the target is out of range, e.g. moving
            // the first pin with delta -1 gives j = -1.
            if (i < 0 || j < 0 || j >= ordered.Count) return;
            var other = ordered[j];
            var a = ordered[i].Order; var b = other.Order;
            if (a == b) b = a + (delta > 0 ? 1 : -1); // ردیف‌های قدیمی که با ترتیب صفر وارد شده بودند
            // Swaps the two orders: orders 2 and 5 with delta +1 give this pin 5 and the other 2;
            // with both at 0 and delta +1, b becomes 1, so this pin gets 1 and the other keeps 0.
            ordered[i].Order = b; other.Order = a;
            try { Write(ordered[i]); Write(other); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ترتیب میانبرهای صفحه اصلی"); }
            RaiseChanged();
        }

        public static void ShowAllHidden()
        {
            // Iterates a copy from All because Update edits the cache; each entry goes through
            // Update, so locked ones stay hidden, pinned ones stay pinned and every unhide
            // refreshes forms and raises Changed on its own.
            foreach (var e in All().Where(x => x.Hidden))
                Update(e.FormKey, e.ControlKey, null, null, x => x.Hidden = false);
        }

        /// <summary>بازگردانی به حالت پیش‌فرض برنامه: همه دکمه‌های شخصی‌سازی‌شده این کاربر (به جز قفل‌شده‌ها) پس گرفته می‌شوند.</summary>
        public static void ResetAll()
        {
            EnsureLoaded();
            // Loading before the permission check keeps the cache in place for the RemoveAll
            // below.
            if (!CanCustomize) return;
            try
            {
                using (var cn = Open())
                using (var cmd = new SqlCommand("DELETE FROM [dbo].[TblUserButton] WHERE UserID = @u AND Locked = 0", cn))
                {
                    cmd.Parameters.Add("@u", SqlDbType.Int).Value = (int)clsPublic.shortUserID;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بازگردانی دکمه‌ها به پیش‌فرض"); AppMessageBox.Show("بازگردانی در پایگاه داده انجام نشد.", "شخصی‌سازی دکمه‌ها", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            // Mirrors the DELETE so the cache matches the table without another read.
            cache.RemoveAll(x => !x.Locked);
            RebuildIndex();
            RefreshOpenForms();
            RaiseChanged();
        }

        /// <summary>دکمه‌های یک کاربر دیگر برای «مدیریت دکمه‌ها»؛ فقط کاربر اصلی آنها را می‌بیند.</summary>
        public static List<Entry> ForUser(int userId)
        {
            // Users who are not the main user get an empty list; so does a failed read, after
            // logging.
            if (!IsMainUser) return new List<Entry>();
            try { return ReadFor(userId); }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن دکمه‌های بسته‌شده کاربر " + userId); return new List<Entry>(); }
        }

        public static bool AdminLock(int userId, string formKey, string controlKey, string caption, string formTitle)
        {
            // The main user cannot lock their own buttons, and only the main user can lock
            // anyone's.
            if (!IsMainUser || userId == clsPublic.shortUserID) return false;
            try
            {
                // An existing row keeps its Pinned and Order; otherwise a fresh entry starts
                // unpinned with order 0.
                var row = ReadFor(userId).FirstOrDefault(x => x.FormKey == formKey && x.ControlKey == controlKey) ?? new Entry();
                row.FormKey = formKey; row.ControlKey = controlKey; row.Caption = caption; row.FormTitle = formTitle;
                // Hidden keeps the row in the table through Write; Locked makes Update refuse the
                // user's own changes to it.
                row.Hidden = true; row.Locked = true;
                Write(row, userId);
                return true;
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بستن دکمه برای کاربر " + userId); return false; }
        }

        public static bool AdminUnlock(int userId, Entry row)
        {
            if (!IsMainUser || userId == clsPublic.shortUserID) return false;
            // Clearing both flags deletes the row unless it is pinned, in which case it stays as
            // an unlocked pin; the passed row object is changed in place.
            try { row.Hidden = false; row.Locked = false; Write(row, userId); return true; }
            catch (Exception ex) { clsErrorLog.Write(ex, "برداشتن قفل دکمه کاربر " + userId); return false; }
        }

        /// <summary>
        /// Copying the delegate first avoids a null call if the last handler is removed between the
        /// check and the call.
        /// </summary>
        private static void RaiseChanged() { var h = Changed; if (h != null) h(); }

        // ---------- پیدا کردن دکمه روی خود فرم ----------

        public static List<object> Buttons(Control root)
        {
            // Depth-first walk over the control tree that collects Button controls and the
            // clickable items of every ToolStrip found.
            var found = new List<object>();
            // One set shared with Flatten, so an item reached through both a strip and a form
            // field is listed once.
            var seen = new HashSet<object>();
            var stack = new Stack<Control>(); stack.Push(root);
            while (stack.Count > 0)
            {
                var c = stack.Pop();
                // Only Button and its subclasses count; other clickable controls are not
                // collected.
                if (c is Button) found.Add(c);
                var ts = c as ToolStrip;
                if (ts != null) Flatten(ts.Items, found, seen);
                foreach (Control k in c.Controls) stack.Push(k);
            }
            // منوهای زمینه و موارد منو در Controls نیستند؛ از فیلدهای فرم پیدا می‌شوند
            var f = root as Form;
            // Fields from the form's own class up to, but not including, Form are scanned for
            // items and dropdowns that are not in any Controls collection.
            if (f != null)
                for (var t = f.GetType(); t != null && t != typeof(Form); t = t.BaseType)
                    foreach (var fld in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(ToolStripItem).IsAssignableFrom(fld.FieldType) || typeof(ToolStripDropDown).IsAssignableFrom(fld.FieldType))
                        {
                            // Fields that cannot be read are skipped, not reported.
                            object v; try { v = fld.GetValue(f); } catch (Exception) { continue; }
                            var item = v as ToolStripItem; var panel = v as ToolStripDropDown;
                            if (item != null) Flatten(new ToolStripItem[] { item }, found, seen);
                            else if (panel != null) Flatten(panel.Items, found, seen);
                        }
            return found;
        }

        private static void Flatten(IEnumerable items, List<object> found, HashSet<object> seen)
        {
            // Each element is cast to ToolStripItem, so the collection must hold only items.
            foreach (ToolStripItem mi in items)
            {
                if (!seen.Add(mi)) continue;
                var dd = mi as ToolStripDropDownItem;
                // An item with children is treated as a container and only its leaves are kept: a
                // File menu with Save and Exit yields Save and Exit, not File.
                if (dd != null && dd.DropDownItems.Count > 0) { Flatten(dd.DropDownItems, found, seen); continue; }
                // Labels, separators, text boxes and other item kinds are left out.
                if (mi is ToolStripButton || mi is ToolStripMenuItem || mi is ToolStripSplitButton || mi is ToolStripDropDownButton)
                    found.Add(mi);
            }
        }

        public static string KeyOf(object item)
        {
            // The argument must be a Control or ToolStripItem; anything else fails the cast.
            var name = item is Control ? ((Control)item).Name : ((ToolStripItem)item).Name;
            // Unnamed items are keyed by "#" plus their caption, e.g. text "&Save  File" gives
            // "#Save File"; with no name and no text the key is just "#".
            return string.IsNullOrEmpty(name) ? "#" + CaptionOf(item) : name;
        }

        public static string CaptionOf(object item)
        {
            var text = item is Control ? ((Control)item).Text : ((ToolStripItem)item).Text;
            // Every "&" is removed and runs of whitespace become one space, so "&Save  File"
            // becomes "Save File".
            text = Regex.Replace((text ?? "").Replace("&", ""), @"\s+", " ").Trim();
            // Blank text falls back to the name, and a null name to "".
            return (text.Length == 0 ? (item is Control ? ((Control)item).Name : ((ToolStripItem)item).Name) : text) ?? "";
        }

        /// <summary>فرمی که دکمه روی آن است؛ منوها و منوهای زمینه کلیدشان فرم میزبان را می‌دهد.</summary>
        public static Form FormOf(object item)
        {
            // Controls report their own form; items need the walk below.
            var c = item as Control;
            if (c != null) return c.FindForm();
            // Climbs from a submenu item to its top-level item, whose Owner is the strip that
            // holds it.
            var mi = (ToolStripItem)item;
            while (mi.OwnerItem != null) mi = mi.OwnerItem;
            var host = mi.Owner;
            var cm = host as ContextMenuStrip;
            // For a context menu, the form is the one holding the control the menu was opened on.
            if (cm != null && cm.SourceControl != null) return cm.SourceControl.FindForm();
            // Otherwise the owner strip's form, then the active form, which can be null.
            return (host != null ? host.FindForm() : null) ?? Form.ActiveForm;
        }

        public static string TitleOf(Form f)
        {
            // Searches nested controls for a label named lblTitr, then one named lblTitrJaltelin.
            var l = f.Controls.Find("lblTitr", true);
            if (l.Length == 0) l = f.Controls.Find("lblTitrJaltelin", true);
            // The label is used only when its text is not blank; otherwise the form's Text.
            var t = l.Length > 0 && l[0].Text.Trim().Length > 0 ? l[0].Text : f.Text;
            t = (t ?? "").Trim();
            // With both blank, the form's type name serves as title.
            return t.Length > 0 ? t : f.GetType().Name;
        }

        internal static bool IsExemptForm(Form f)
        {
            // These forms are never hooked, hidden or offered a pick menu.
            return f is frmButtonManager || f is AppMessageBoxForm || f is ActionBox;
        }

        public static bool IsHiddenControl(Control c)
        {
            // A null control or one not on a form is reported as not hidden.
            var f = c == null ? null : c.FindForm();
            return f != null && IsHidden(f.GetType().FullName, KeyOf(c));
        }

        private static bool IsHidden(string formKey, string controlKey)
        {
            HashSet<string> set;
            // Reads the current map; forms with no hidden controls have no entry.
            return hiddenIndex.TryGetValue(formKey, out set) && set.Contains(controlKey);
        }

        // ---------- فعال‌سازی ----------

        public static void Install()
        {
            if (installed) return;
            installed = true;
            // Each idle pass picks up newly opened forms without any form having to register
            // itself.
            Application.Idle += Application_Idle;
            // Installs the Filter that handles the mode key and, in customize mode, the left
            // clicks.
            Application.AddMessageFilter(new Filter());
        }
        private static void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                if (clsPublic.shortUserID == 0) return; // در صفحه ورود به برنامه کسی نیست
                // Also reloads the cache when the user or connection has changed since the last
                // pass.
                EnsureLoaded();
                // OpenForms is copied first because hooking and applying may open or close forms
                // while iterating.
                var forms = new List<Form>(); foreach (Form f in Application.OpenForms) forms.Add(f);
                foreach (var form in forms)
                {
                    // A form already hooked is skipped, so each form is applied here once; later
                    // changes arrive through ControlAdded and RefreshOpenForms.
                    if (hooked.TryGetValue(form, out _)) continue;
                    if (IsExemptForm(form)) continue;
                    var formKey = form.GetType().FullName;
                    Hook(form, formKey);
                    ApplyTo(form, formKey);
                }
            }
            catch (Exception) { }
        }

        /// <summary>هر بار اضافه شدن کنترل تازه به همان فرم، خودکار اعمال می‌شود.</summary>
        private static void Hook(Control c, string formKey)
        {
            // Hooks a control and all its descendants; hooked marks each, so ControlAdded is
            // subscribed once per control.
            object tag;
            if (hooked.TryGetValue(c, out tag)) return;
            hooked.Add(c, marker);
            c.ControlAdded += (s, e) =>
            {
                // A newly added subtree is hooked and applied under the form key captured when the
                // parent was hooked.
                try { Hook(e.Control, formKey); ApplyTo(e.Control, formKey); }
                catch (Exception) { }
            };
            foreach (Control k in c.Controls) Hook(k, formKey);
        }

        private static void ApplyTo(Control root, string formKey)
        {
            // Applies every button and item that Buttons finds under this control.
            foreach (var item in Buttons(root)) Apply(item, formKey);
        }

        private static void Apply(object item, string formKey)
        {
            var controlKey = KeyOf(item);
            // Own-prefix items are left as the form set them.
            if (controlKey.StartsWith(OwnPrefix, StringComparison.Ordinal)) return;
            if (IsHidden(formKey, controlKey))
            {
                SetShown(item, false);
                Mark old;
                // Records only items hidden here, so the else branch restores those and leaves
                // items the form hid itself alone.
                if (!hiddenByUs.TryGetValue(item, out old)) hiddenByUs.Add(item, new Mark { FormKey = formKey });
                // guarded ensures the visibility handler below is attached once per item.
                if (guarded.TryGetValue(item, out _)) return;
                guarded.Add(item, marker);
                var c = item as Control;
                // When form code shows the item again, it is hidden again if it is still in the
                // current map; once unhidden, the check fails and it stays visible.
                if (c != null) c.VisibleChanged += (s, e) => { if (c.Visible && IsHidden(formKey, KeyOf(c))) c.Visible = false; };
                else { var t = (ToolStripItem)item; t.AvailableChanged += (s, e) => { if (t.Available && IsHidden(formKey, KeyOf(t))) t.Available = false; }; }
            }
            else
            {
                Mark old;
                // Only items this class hid are shown again.
                if (hiddenByUs.TryGetValue(item, out old)) { hiddenByUs.Remove(item); SetShown(item, true); }
            }
        }

        private static void SetShown(object item, bool shown)
        {
            var c = item as Control;
            // Hiding always reassigns Visible, while showing assigns only on a change;
            // ToolStripItem uses Available, which also takes the item out of layout.
            if (c != null) { if (c.Visible != shown || !shown) c.Visible = shown; }
            else { var t = (ToolStripItem)item; t.Available = shown; }
        }

        private static void RefreshOpenForms()
        {
            // Copies OpenForms to a list first; Hook is a no-op for forms already hooked, and
            // ApplyTo re-checks every button against the new map.
            foreach (var raw in Application.OpenForms.Cast<Form>().ToList())
            {
                if (IsExemptForm(raw)) continue;
                // An error on one form is ignored so the other forms are still refreshed.
                try { var fk = raw.GetType().FullName; Hook(raw, fk); ApplyTo(raw, fk); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Weak tables keyed by instance: entries go once the control or item is collected, so
        /// closed forms are not kept alive.
        /// </summary>
        static readonly ConditionalWeakTable<object, Mark> hiddenByUs = new ConditionalWeakTable<object, Mark>();
        static readonly ConditionalWeakTable<object, object> guarded = new ConditionalWeakTable<object, object>();
        static readonly ConditionalWeakTable<Control, object> hooked = new ConditionalWeakTable<Control, object>();
        /// <summary>
        /// Shared dummy value for guarded and hooked, where only the key's presence matters.
        /// </summary>
        static readonly object marker = new object();

        /// <summary>
        /// Holds the form key under which an item was hidden.
        /// </summary>
        private sealed class Mark { public string FormKey; }

        // ---------- اجرای میانبر ----------

        public static bool CanOpenAlone(Form f)
        {
            // Pinning needs a form Run can create alone, through a public parameterless
            // constructor, or frmMain2.
            return f is frmMain2 || f.GetType().GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>فرم میانبر را پیدا یا باز می‌کند و همان دکمه را روی آن کلیک می‌کند.</summary>
        public static void Run(Entry pin, Form main)
        {
            try
            {
                // An open instance of the same type is reused; only the first match is taken.
                var open = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !f.IsDisposed && f.GetType().FullName == pin.FormKey);
                if (open != null)
                {
                    // frmMain2 is neither restored nor activated; other forms are brought forward
                    // before the click.
                    if (!(open is frmMain2))
                    {
                        if (open.WindowState == FormWindowState.Minimized) open.WindowState = FormWindowState.Normal;
                        open.Activate();
                    }
                    Click(open, pin);
                    return;
                }
                // Looks the type up only in this assembly, by the full name stored as FormKey.
                var type = typeof(clsButtonCustom).Assembly.GetType(pin.FormKey);
                if (type == null || type.GetConstructor(Type.EmptyTypes) == null)
                { AppMessageBox.Show(main, "فرم این دکمه پیدا نشد یا بدون ورودی قابل باز شدن نیست.", pin.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                // The click waits for Shown; the handler removes itself so it runs once, and
                // BeginInvoke runs Click after the rest of the Shown handling.
                var created = (Form)Activator.CreateInstance(type);
                EventHandler shown = null;
                shown = (s, e) =>
                {
                    created.Shown -= shown;
                    created.BeginInvoke(new Action(() => Click(created, pin)));
                };
                created.Shown += shown;
                // Shown as owned by main.
                created.Show(main);
            }
            catch (Exception ex)
            {
                // Any failure, including in the form's constructor, is logged and shown with the
                // exception message.
                clsErrorLog.Write(ex, "اجرای میانبر " + pin.Caption);
                AppMessageBox.Show(main, "اجرای این میانبر انجام نشد: " + ex.Message, pin.Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private static void Click(Form host, Entry pin)
        {
            // The first button or item whose key matches is clicked.
            var item = Buttons(host).FirstOrDefault(b => KeyOf(b) == pin.ControlKey);
            if (item == null)
            { AppMessageBox.Show(host, "این دکمه دیگر در فرم نیست.", pin.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            // clsControlLock decides whether this user may use the item; a refusal ends here.
            if (clsControlLock.Deny(item, host)) return;
            var c = item as Control;
            if (c != null)
            {
                // Enabled is checked here because calling OnClick directly does not check it.
                if (!c.Enabled)
                { AppMessageBox.Show(host, "این دکمه الان غیرفعال است (دسترسی یا وضعیت فرم).", pin.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                // Calling protected OnClick through reflection raises Click without a mouse click,
                // and it does not require the control to be visible, which matters for pins moved
                // off the form.
                miControlClick.Invoke(c, new object[] { EventArgs.Empty });
                return;
            }
            var t = (ToolStripItem)item;
            if (!t.Enabled)
            { AppMessageBox.Show(host, "این مورد الان غیرفعال است (دسترسی یا وضعیت فرم).", pin.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            miItemClick.Invoke(t, new object[] { EventArgs.Empty });
        }

        // ---------- فشار کلید و کلیک خود دکمه ----------

        private sealed class Filter : IMessageFilter
        {
            /// <summary>
            /// Standard Windows message ids for key-down and the left-button messages.
            /// </summary>
            const int WM_KEYDOWN = 0x0100, WM_SYSKEYDOWN = 0x0104;
            const int WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202, WM_LBUTTONDBLCLK = 0x0203;
            public bool PreFilterMessage(ref Message m)
            {
                // Key messages are handled whether or not the mode is on, so the key can start it.
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                {
                    // For key messages WParam holds the virtual-key code.
                    var key = (Keys)(int)m.WParam;
                    // Modifiers must be exactly Control+Shift; returning true swallows the key.
                    if (key == Keys.B && Control.ModifierKeys == (Keys.Control | Keys.Shift)) { clsButtonCustom.Toggle(); return true; }
                    // Esc ends the mode only when no pick menu is open; otherwise it closes the
                    // menu.
                    if (clsButtonCustom.active && key == Keys.Escape && Control.ModifierKeys == Keys.None && clsButtonCustom.pickMenu == null)
                    { clsButtonCustom.End(); return true; }
                    return false;
                }
                // Outside the mode, or for other messages, the message passes through untouched.
                if (!clsButtonCustom.active || (m.Msg != WM_LBUTTONDOWN && m.Msg != WM_LBUTTONUP && m.Msg != WM_LBUTTONDBLCLK)) return false;
                // Maps the window handle to a WinForms control; a native window gives null and
                // passes.
                var src = Control.FromHandle(m.HWnd);
                // Clicks on the customize bar itself pass through so its end button works.
                if (src == null || src.FindForm() is CustomizeBar) return false;
                var item = clsButtonCustom.ItemUnderMouse(src);
                if (item == null) return false;
                var f = clsButtonCustom.FormOf(item);
                if (f == null || clsButtonCustom.IsExemptForm(f)) return false;
                // Only button-down opens the pick menu; up and double-click are still swallowed
                // below so the button never sees a whole click.
                if (m.Msg == WM_LBUTTONDOWN)
                {
                    var host = src;
                    // با BeginInvoke تا پیام mouse-up پیش از باز شدن منو برسد
                    host.BeginInvoke(new Action(() => clsButtonCustom.ShowPickMenu(item, host)));
                }
                // Returning true keeps the underlying button or item from acting on the click.
                return true;
            }
        }

        internal static object ItemUnderMouse(Control c)
        {
            // Button controls are taken as they are; other controls only matter as ToolStrips.
            if (c is Button) return c;
            var ts = c as ToolStrip;
            // Items of the pick menu itself are not picked, so its commands can be clicked.
            if (ts == null || ts == pickMenu) return null;
            // Finds the item under the cursor in the strip's client coordinates.
            var item = ts.GetItemAt(ts.PointToClient(Cursor.Position));
            if (item == null) return null;
            var dd = item as ToolStripDropDownItem;
            if (dd != null && dd.DropDownItems.Count > 0) return null; // منوی سطح بالا، باز ماندن
            // Only clickable kinds are pickable, the same set Flatten collects.
            if (item is ToolStripButton || item is ToolStripMenuItem || item is ToolStripSplitButton || item is ToolStripDropDownButton) return item;
            return null;
        }

        /// <summary>
        /// Looked up once; Click uses these to raise Click on controls and items.
        /// </summary>
        static readonly MethodInfo miControlClick = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly MethodInfo miItemClick = typeof(ToolStripItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);

        // ---------- نوار حالت شخصی‌سازی ----------

        public static void Toggle() { if (active) End(); else Begin(); }

        private static void Begin()
        {
            // Does nothing when already on or when no user is logged in.
            if (active || clsPublic.shortUserID == 0) return;
            if (!CanCustomize)
            { AppMessageBox.Show("شخصی‌سازی دکمه‌ها برای شما توسط کاربر اصلی بسته شده است.", "شخصی‌سازی دکمه‌ها", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            // clsControlLock.End is called before the mode starts.
            clsControlLock.End();
            active = true;
            bar = new CustomizeBar();
            // However the bar closes, the mode ends with it.
            bar.FormClosed += (s, e) => { active = false; bar = null; };
            bar.Show();
        }

        public static void End()
        {
            // Cleared first so Filter stops swallowing clicks at once.
            active = false;
            var b = bar; bar = null;
            // An open pick menu is closed with the mode.
            if (pickMenu != null) pickMenu.Close();
            if (b != null && !b.IsDisposed) b.Close();
        }

        private sealed class CustomizeBar : Form
        {
            public CustomizeBar()
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                TopMost = true;
                StartPosition = FormStartPosition.Manual;
                RightToLeft = RightToLeft.Yes; RightToLeftLayout = true;
                BackColor = Color.FromArgb(217, 119, 6);
                Font = new Font("Tahoma", 10F, FontStyle.Bold);
                Size = new Size(640, 40);
                var area = Screen.PrimaryScreen.WorkingArea;
                // Centers the bar horizontally 6 pixels below the top of the primary work area,
                // e.g. width 1920 gives left (1920 - 640) / 2 = 640.
                Location = new Point(area.Left + (area.Width - Width) / 2, area.Top + 6);
                var lbl = new Label();
                lbl.Text = "حالت شخصی‌سازی دکمه‌ها: روی هر دکمه کلیک کنید تا مخفی یا به صفحه اصلی منتقل شود.   (پایان: " + KeyText + " یا Esc)";
                lbl.ForeColor = Color.White; lbl.Dock = DockStyle.Fill; lbl.TextAlign = ContentAlignment.MiddleCenter; lbl.AutoEllipsis = true;
                Controls.Add(lbl);
                var end = new Button();
                end.Text = "پایان"; end.Dock = DockStyle.Left; end.Width = 70; end.FlatStyle = FlatStyle.Flat;
                end.FlatAppearance.BorderSize = 0; end.BackColor = Color.FromArgb(146, 64, 14); end.ForeColor = Color.White;
                end.Click += (s, e) => End();
                Controls.Add(end);
            }
            /// <summary>
            /// The bar does not take focus when shown, so the form being customized stays active.
            /// </summary>
            protected override bool ShowWithoutActivation { get { return true; } }
            protected override CreateParams CreateParams
            {
                get { var cp = base.CreateParams; cp.ExStyle |= 0x00000080 | 0x00000008000000; return cp; } // پنجره ابزار + بدون فعال‌شدن
            }
        }

        // ---------- انتخاب یک دکمه ----------

        public static bool Pick(ToolStripItem item, Control source)
        {
            // False outside the mode, so the caller handles the item normally; true means the item
            // was taken.
            if (!active) return false;
            var host = source ?? Form.ActiveForm;
            // Deferred so the menu opens after the current click finishes.
            if (host != null) host.BeginInvoke(new Action(() => ShowPickMenu(item, host)));
            return true;
        }

        private static void ShowPickMenu(object item, Control host)
        {
            // Falls back to the host's form when the item's form cannot be found.
            var form = FormOf(item) ?? host.FindForm();
            if (form == null || IsExemptForm(form) || form is CustomizeBar) return;
            var formKey = form.GetType().FullName;
            var key = KeyOf(item);
            var caption = CaptionOf(item);
            var title = TitleOf(form);
            if (key.StartsWith(OwnPrefix, StringComparison.Ordinal)) return;
            // Controls the user may not use cannot be customized.
            if (!clsAccess.CanUseControl(form, key))
            { AppMessageBox.Show(form, "شما به این مورد دسترسی ندارید و نمی‌توانید آن را تغییر دهید.", "شخصی‌سازی دکمه‌ها", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            var existing = Find(formKey, key);
            var isPinned = existing != null && existing.Pinned;
            // Computed on opening so both pin commands can refuse through CheckPin.
            var canPin = CanOpenAlone(form);
            var menu = new ContextMenuStrip();
            menu.RightToLeft = RightToLeft.Yes; menu.Font = new Font("Tahoma", 9.5F); menu.ShowImageMargin = false;
            var head = new ToolStripLabel("«" + caption + "»  در  " + title);
            head.Font = new Font(menu.Font, FontStyle.Bold);
            menu.Items.Add(head);
            menu.Items.Add(new ToolStripSeparator());
            if (!isPinned)
            {
                menu.Items.Add("انتقال به صفحه اصلی (از این فرم پنهان می‌شود)", null, (s, e) =>
                {
                    if (!CheckPin(form, canPin)) return;
                    // Moving means pinning and hiding on the form in one Update.
                    Update(formKey, key, caption, title, x => { x.Pinned = true; x.Hidden = true; });
                });
                menu.Items.Add("افزودن به صفحه اصلی (در این فرم هم می‌ماند)", null, (s, e) =>
                {
                    if (!CheckPin(form, canPin)) return;
                    // Adding pins while the button stays visible on its form.
                    Update(formKey, key, caption, title, x => x.Pinned = true);
                });
            }
            else
                menu.Items.Add("برداشتن از صفحه اصلی", null, (s, e) => Update(formKey, key, caption, title, x => x.Pinned = false));
            menu.Items.Add("مخفی کردن این دکمه", null, (s, e) => Update(formKey, key, caption, title, x => x.Hidden = true));
            menu.Items.Add("مخفی کردن همه دکمه‌های این فرم", null, (s, e) => HideAll(form));
            var ownerButton = item as Control;
            // Offered only for a button with a non-empty context menu, so its items can be picked
            // in turn.
            if (ownerButton != null && ownerButton.ContextMenuStrip != null && ownerButton.ContextMenuStrip.Items.Count > 0)
            {
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add("باز کردن منوی این دکمه (برای شخصی‌سازی موارد آن)", null, (s, e) =>
                {
                    var cm = ownerButton.ContextMenuStrip;
                    // Deferred so the pick menu closes before the button's own menu opens.
                    ownerButton.BeginInvoke(new Action(() => cm.Show(ownerButton, new Point(0, ownerButton.Height))));
                });
            }
            // Locking for other users is offered only to the main user.
            if (IsMainUser)
            {
                menu.Items.Add("بستن این دکمه برای کاربران دیگر…", null, (s, e) => clsControlLock.LockDialog(form, key, caption, title));
            }
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("پایان حالت شخصی‌سازی", null, (s, e) => End());
            pickMenu = menu;
            // Cleared only if no newer pick menu has replaced this one.
            menu.Closed += (s, e) => { if (pickMenu == menu) pickMenu = null; };
            menu.Show(Cursor.Position);
        }

        private static bool CheckPin(Form form, bool canPin)
        {
            // When the form cannot be opened alone, the user is told and the pin is refused.
            if (canPin) return true;
            AppMessageBox.Show(form, "این فرم بدون ورودی (مثل نوع فاکتور یا شخص انتخاب‌شده) باز نمی‌شود، پس دکمه‌اش را نمی‌شود به صفحه اصلی آورد. می‌توانید آن را مخفی کنید.", "شخصی‌سازی دکمه‌ها", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        private static void HideAll(Form form)
        {
            var formKey = form.GetType().FullName;
            var title = TitleOf(form);
            var q = "همه دکمه‌های «" + title + "» مخفی شوند؟ بعداً از «مدیریت دکمه‌ها» در صفحه اصلی برمی‌گردند.";
            if (AppMessageBox.Show(form, q, "شخصی‌سازی دکمه‌ها", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Each eligible button gets its own Update, so each is written and the forms refreshed
            // one button at a time; own-prefix keys, the bare "#" key and controls the user may
            // not use are skipped.
            foreach (var it in Buttons(form))
                if (!KeyOf(it).StartsWith(OwnPrefix, StringComparison.Ordinal) && KeyOf(it) != "#" && clsAccess.CanUseControl(form, KeyOf(it)))
                    Update(formKey, KeyOf(it), CaptionOf(it), title, x => x.Hidden = true);
        }
    }
}
