/*
 * Lets users color rows of report grids with two tick marks that persist, and carries those colors
 * into printed reports. A form whose type has MarkableReportAttribute is found on Application.Idle
 * after Install, and each RadGridView or DataGridView in it is walked and attached, which gives it
 * a Handle. Each Handle reads and writes marks through a shared Store keyed by server, database,
 * user and report. A Store keeps its marks in memory and writes them to disk after a short delay.
 * The two colors live in static state shared by every grid and by the print helpers, and open
 * grids repaint when they change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;

namespace BellaVan
{
    /// <summary>
    /// Temporary row highlighting that users create with a key while a report
    /// grid is open: Space paints the first color, Insert (or Ctrl+Space) the
    /// second; pressing the same key again clears that color. Marks are kept
    /// per server, database, user and report in small files under the
    /// application data folder; the two colors are kept in the registry.
    /// </summary>
    public static class clsGridMarks
    {
        /// <summary>
        /// Mark values kept in stores and files; only First and Second are ever loaded from disk,
        /// and None means the row holds no entry at all.
        /// </summary>
        public const int None = 0;
        public const int First = 1;
        public const int Second = 2;

        /// <summary>
        /// Used until valid registry values are read, and brought back by the dialog's default
        /// button.
        /// </summary>
        public static readonly Color DefaultFirstColor  = Color.FromArgb(198, 239, 206);
        public static readonly Color DefaultSecondColor = Color.FromArgb(255, 235, 156);

        /// <summary>
        /// Opened under HKEY_CURRENT_USER, so each Windows user keeps their own pair of colors.
        /// </summary>
        const string RegistryPath = @"Software\NorroraSetting\RowMarks";

        /// <summary>Index 0 = first ticks, 1 = second ticks.</summary>
        static Color[] colors;

        /// <summary>Fired after the user changes either color so open grids repaint.</summary>
        public static event EventHandler ColorsChanged;

        /// <summary>
        /// Loads the colors lazily on first use. The defaults are in place before the registry is
        /// touched, so a missing key, a missing value or an exception still leaves both slots
        /// filled. Each value is parsed on its own, so a valid "Second" is kept even when "First"
        /// is damaged.
        /// </summary>
        static void EnsureColors()
        {
            if (colors != null) return;
            colors = new Color[] { DefaultFirstColor, DefaultSecondColor };
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryPath))
                {
                    if (key == null) return;
                    Color c;
                    if (TryParseColor(key.GetValue("First") as string, out c)) colors[0] = c;
                    if (TryParseColor(key.GetValue("Second") as string, out c)) colors[1] = c;
                }
            }
            catch { /* a damaged setting never stops reports from opening */ }
        }

        /// <summary>
        /// Accepts exactly three comma-separated integers, each 0 to 255, the same "R,G,B" form
        /// SetColors writes. For example "198,239,206" parses; "300,0,0" and "1,2" return false and
        /// leave color as Color.Empty.
        /// </summary>
        static bool TryParseColor(string text, out Color color)
        {
            color = Color.Empty;
            if (string.IsNullOrEmpty(text)) return false;
            var parts = text.Split(',');
            int r, g, b;
            if (parts.Length != 3
                || !int.TryParse(parts[0], out r) || !int.TryParse(parts[1], out g) || !int.TryParse(parts[2], out b)
                || r < 0 || r > 255 || g < 0 || g > 255 || b < 0 || b > 255) return false;
            // The alpha channel is not stored, so every parsed color is fully opaque.
            color = Color.FromArgb(r, g, b);
            return true;
        }

        /// <summary>Color painted while a row holds the first (mark 1) or second (mark 2) tick.</summary>
        public static Color BackColor(int mark)
        {
            // Any value other than Second, including None, maps to the first color.
            EnsureColors();
            return mark == Second ? colors[1] : colors[0];
        }

        /// <summary>Same hue deepened ~20% so a selected highlighted row reads as distinct
        /// from both an unmarked selection and its marked non-selected state.</summary>
        public static Color SelectedBackColor(int mark)
        {
            Color base_ = BackColor(mark);
            // Each channel is scaled by 0.8 and truncated. The default first color (198,239,206)
            // becomes (158,191,164); the default second (255,235,156) becomes (204,188,124).
            return Color.FromArgb((int)(base_.R * 0.8), (int)(base_.G * 0.8), (int)(base_.B * 0.8));
        }

        /// <summary>Text stays readable on any color the user picks, including dark ones.</summary>
        public static Color ForeColor(Color back, Color current)
        {
            // Keep the cell's own text color while it stays readable on the mark color.
            if (!current.IsEmpty && current.A == 255 && Contrast(current, back) >= 4.5)
                return current;
            // When the cell's own color is not readable, the higher-contrast choice of black or
            // white wins. For the default first color the ratio against black is about 16.6 and
            // against white about 1.3, so black is returned.
            return Contrast(Color.Black, back) >= Contrast(Color.White, back) ? Color.Black : Color.White;
        }

        /// <summary>
        /// Relative luminance in the sRGB sense: each channel is linearized and then weighted, with
        /// green weighted the most. The result runs from 0 for black to 1 for white.
        /// </summary>
        static double Luminance(Color c)
        {
            Func<byte, double> lin = v =>
            {
                double s = v / 255.0;
                // Small channel values are linear, and larger ones follow the 2.4 power curve.
                return s <= 0.03928 ? s / 12.92 : Math.Pow((s + 0.055) / 1.055, 2.4);
            };
            return 0.2126 * lin(c.R) + 0.7152 * lin(c.G) + 0.0722 * lin(c.B);
        }

        static double Contrast(Color a, Color b)
        {
            double la = Luminance(a), lb = Luminance(b);
            // The ratio of the lighter to the darker luminance, each offset by 0.05, so it runs
            // from 1 (same luminance) to 21 (black on white). The 4.5 threshold in ForeColor is
            // checked against this value.
            return (Math.Max(la, lb) + 0.05) / (Math.Min(la, lb) + 0.05);
        }

        /// <summary>
        /// Updates the in-memory colors first, so painting is right even when the registry write
        /// fails. It then persists them and notifies listeners.
        /// </summary>
        public static void SetColors(Color first, Color second)
        {
            EnsureColors();
            colors[0] = first;
            colors[1] = second;
            // Cached print brushes still hold the old colors, so they are dropped here and rebuilt
            // on next use.
            ResetPrintBrushes();
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegistryPath))
                {
                    key.SetValue("First", first.R + "," + first.G + "," + first.B);
                    key.SetValue("Second", second.R + "," + second.G + "," + second.B);
                }
            }
            catch { }
            // Handles subscribe to this event and repaint their grids, so every open report picks
            // up the new colors at once.
            if (ColorsChanged != null) ColorsChanged(null, EventArgs.Empty);
        }

        // ----- storage: one small file per database + report + user -----------

        class Store
        {
            /// <summary>
            /// Marks are written this long after the last change, so a burst of toggles costs a
            /// single write.
            /// </summary>
            const int SaveDelay = 500; // ms

            /// <summary>
            /// The "server|database|user|report" string. It is hashed into the file name and also
            /// written as the file's first line, and Load checks that line.
            /// </summary>
            public readonly string Scope;
            /// <summary>
            /// Row key to mark. Only First or Second is stored; clearing a row removes its entry.
            /// </summary>
            readonly Dictionary<string, int> marks = new Dictionary<string, int>();
            Timer saveTimer;
            bool dirty;
            List<Snapshot> snapshots;
            public event EventHandler Changed;

            public Store(string scope)
            {
                Scope = scope;
                Load();
            }

            /// <summary>
            /// Removes line breaks and tabs, because the file format uses one line per entry with a
            /// tab between the mark and the key. Without this, a key with a newline would split
            /// into a broken entry on reload.
            /// </summary>
            static string Clean(string key)
            {
                return key == null ? null : key.Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
            }

            public int Get(string key)
            {
                int mark;
                key = Clean(key);
                // A null key, or one never set, reads as None.
                return key != null && marks.TryGetValue(key, out mark) ? mark : None;
            }

            public int Count(int mark)
            {
                return marks.Values.Count(v => v == mark);
            }

            /// <param name="mark">None clears it.</param>
            public bool Set(string key, int mark)
            {
                key = Clean(key);
                if (key == null) return false;
                // Returns false when nothing changes, so no save is scheduled and no Changed event
                // fires for a no-op.
                if (Get(key) == mark) return false;
                if (mark == None) marks.Remove(key);
                else marks[key] = mark;
                MarkDirty();
                RaiseChanged();
                return true;
            }

            public void Clear()
            {
                // An already empty store neither saves nor raises Changed.
                if (marks.Count == 0) return;
                marks.Clear();
                MarkDirty();
                RaiseChanged();
            }

            void RaiseChanged()
            {
                if (Changed != null) Changed(this, EventArgs.Empty);
            }

            static string FilePath(string scope)
            {
                // Deterministic across runs (string.GetHashCode is randomized on .NET Framework).
                ulong hash = 14695981039346656037;
                // 64-bit FNV-1a over the UTF-8 bytes of the scope: each byte is XORed in and then
                // multiplied by the FNV prime, with ulong arithmetic wrapping on overflow. The
                // same scope always gives the same file name across runs and machines.
                foreach (byte b in Encoding.UTF8.GetBytes(scope))
                {
                    hash ^= b;
                    hash *= 1099511628211;
                }
                // Gives a file of 16 lowercase hex digits plus ".txt" in a per-user application
                // data subfolder, so different scopes get different files.
                return Path.Combine(Path.Combine(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NorveRex"), "RowMarks"),
                    hash.ToString("x16") + ".txt");
            }

            /// <summary>
            /// Reads the marks file written by Save: a header line "#"+Scope, then one
            /// "mark&lt;TAB&gt;key" line per row. Any exception leaves whatever was read so far,
            /// and a missing file leaves the store empty.
            /// </summary>
            void Load()
            {
                try
                {
                    string path = FilePath(Scope);
                    if (!File.Exists(path)) return;
                    var lines = File.ReadAllLines(path, Encoding.UTF8);
                    // A header that does not match means the file belongs to another scope, for
                    // example after a hash collision or a hand copy, so nothing from it is loaded.
                    if (lines.Length == 0 || lines[0] != "#" + Scope) return; // file moved/copied by hand; never trust it
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int tab = lines[i].IndexOf('\t');
                        int mark;
                        // The key is everything after the first tab. Lines with no tab, a tab in
                        // first position, a non-numeric mark or a mark other than 1 or 2 are
                        // skipped.
                        if (tab > 0 && int.TryParse(lines[i].Substring(0, tab), out mark)
                            && (mark == First || mark == Second))
                            marks[lines[i].Substring(tab + 1)] = mark;
                    }
                }
                catch { /* a bad file never stops a report from opening */ }
            }

            /// <summary>
            /// Schedules a save instead of writing now. The timer is created on first change and
            /// runs on the UI thread, so Save never runs alongside a mark change.
            /// </summary>
            void MarkDirty()
            {
                dirty = true;
                if (saveTimer == null)
                {
                    saveTimer = new Timer();
                    saveTimer.Interval = SaveDelay;
                    saveTimer.Tick += (s, a) => { saveTimer.Stop(); Save(); };
                }
                // Stop then Start restarts the interval, so the write happens 500 ms after the
                // last change rather than the first.
                saveTimer.Stop();
                saveTimer.Start();
            }

            /// <summary>
            /// Writes the current marks only when something changed since the last successful
            /// write. It is also called for every store on application exit.
            /// </summary>
            public void Save()
            {
                if (!dirty) return;
                // Cleared before writing; the catch sets it again, so a failed write is retried by
                // the next change or at exit.
                dirty = false;
                try
                {
                    string path = FilePath(Scope);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    var sb = new StringBuilder();
                    sb.Append('#').Append(Scope).Append("\r\n");
                    foreach (var m in marks)
                        sb.Append(m.Value).Append('\t').Append(m.Key).Append("\r\n");
                    // write-then-replace so an interrupted save can never leave a half file behind
                    string tmp = path + ".tmp";
                    File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(true));
                    // The temporary file is copied over the real one and then deleted. The real
                    // file is replaced only after the full content exists on disk.
                    File.Copy(tmp, path, true);
                    File.Delete(tmp);
                }
                catch { dirty = true; /* retry on next change or on exit */ }
            }

            // ----- named snapshots: several tick sets can be saved and
            // brought back on demand --------------------------------------

            string SnapshotPath()
            {
                // Sits beside the marks file under the same hashed name, so snapshots share the
                // scope of the live marks.
                return Path.ChangeExtension(FilePath(Scope), ".snapshots.txt");
            }

            /// <summary>Saved tick sets for this report; read from disk on first use.</summary>
            public List<Snapshot> Snapshots
            {
                get
                {
                    // Loaded on first access, so the snapshot file is not read until a menu or
                    // save needs it.
                    if (snapshots == null) LoadSnapshots();
                    return snapshots;
                }
            }

            /// <summary>
            /// Reads a file of blocks. A line "@&lt;TAB&gt;date&lt;TAB&gt;name" starts a snapshot,
            /// and the "mark&lt;TAB&gt;key" lines after it belong to that snapshot. On any failure
            /// the list keeps whatever was parsed before the error.
            /// </summary>
            void LoadSnapshots()
            {
                snapshots = new List<Snapshot>();
                try
                {
                    string path = SnapshotPath();
                    if (!File.Exists(path)) return;
                    var lines = File.ReadAllLines(path, Encoding.UTF8);
                    if (lines.Length == 0 || lines[0] != "#" + Scope) return;
                    Snapshot current = null;
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int tab = lines[i].IndexOf('\t');
                        if (tab <= 0) continue;
                        string head = lines[i].Substring(0, tab);
                        string rest = lines[i].Substring(tab + 1);
                        // A mark line that comes before any "@" line has no snapshot to join and
                        // is dropped by the else branch below.
                        if (head == "@")
                        {
                            int telbebex = rest.IndexOf('\t');
                            DateTime when;
                            // The date must match "yyyy-MM-dd HH:mm" in the invariant culture.
                            // With no second tab or an unparsable date, the snapshot still loads,
                            // dated now.
                            if (telbebex < 0 || !DateTime.TryParseExact(rest.Substring(0, telbebex), "yyyy-MM-dd HH:mm",
                                    System.Globalization.CultureInfo.InvariantCulture,
                                    System.Globalization.DateTimeStyles.None, out when))
                                when = DateTime.Now;
                            // Without a second tab, the whole rest of the line is taken as the
                            // name.
                            current = new Snapshot { Name = telbebex < 0 ? rest : rest.Substring(telbebex + 1), Date = when };
                            snapshots.Add(current);
                        }
                        else if (current != null)
                        {
                            int mark;
                            // Only marks 1 and 2 are accepted, the same rule as Load.
                            if (int.TryParse(head, out mark) && (mark == First || mark == Second))
                                current.Marks[rest] = mark;
                        }
                    }
                }
                catch { }
            }

            /// <summary>
            /// Rewrites the whole snapshot file from the in-memory list using the same header and
            /// temp-file replacement as Save. The write happens at once, not on the timer, and
            /// failures are ignored.
            /// </summary>
            void SaveSnapshots()
            {
                try
                {
                    string path = SnapshotPath();
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    var sb = new StringBuilder();
                    sb.Append('#').Append(Scope).Append("\r\n");
                    // Goes through the property, so a snapshot file that was never read is loaded
                    // first. Existing snapshots are not lost when the first write happens before
                    // any read.
                    foreach (var s in Snapshots)
                    {
                        sb.Append("@\t").Append(s.Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture))
                          .Append('\t').Append(Clean(s.Name)).Append("\r\n");
                        foreach (var m in s.Marks)
                            sb.Append(m.Value).Append('\t').Append(m.Key).Append("\r\n");
                    }
                    string tmp = path + ".tmp";
                    File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(true));
                    File.Copy(tmp, path, true);
                    File.Delete(tmp);
                }
                catch { /* snapshots are a convenience; never stop a report */ }
            }

            /// <summary>
            /// Copies the current marks under a cleaned, trimmed name. A blank name is ignored.
            /// </summary>
            public void SaveSnapshot(string name)
            {
                name = Clean(name).Trim();
                if (name.Length == 0) return;
                // Names compare exactly, so saving "A" twice leaves one "A" holding the newer
                // marks.
                Snapshots.RemoveAll(s => s.Name == name); // same name -> the new one wins
                var snap = new Snapshot { Name = name, Date = DateTime.Now };
                foreach (var m in marks) snap.Marks[m.Key] = m.Value;
                Snapshots.Add(snap);
                SaveSnapshots();
            }

            /// <summary>
            /// Replaces the live marks with the snapshot's copy rather than merging them. Later
            /// changes to the live marks do not alter the snapshot, and the restored state is saved
            /// through the normal delayed write.
            /// </summary>
            public void RestoreSnapshot(Snapshot snap)
            {
                marks.Clear();
                foreach (var m in snap.Marks) marks[m.Key] = m.Value;
                MarkDirty();
                RaiseChanged();
            }

            /// <summary>
            /// Removes by reference, so the object passed must come from this store's Snapshots
            /// list.
            /// </summary>
            public void DeleteSnapshot(Snapshot snap)
            {
                Snapshots.Remove(snap);
                SaveSnapshots();
            }
        }

        /// <summary>
        /// A named copy of a store's marks, with the time it was saved; Date orders the menu and is
        /// written with minute precision.
        /// </summary>
        class Snapshot
        {
            public string Name;
            public DateTime Date;
            public readonly Dictionary<string, int> Marks = new Dictionary<string, int>();
        }

        // ----- per-grid wiring -------------------------------------------------

        static readonly Dictionary<string, Store> stores = new Dictionary<string, Store>();
        // A weak table (not DataGridView.Tag) so closing a grid never keeps its report data alive.
        static readonly ConditionalWeakTable<Control, Handle> handles = new ConditionalWeakTable<Control, Handle>();
        // Tags the rows added to a shared menu so each opening can remove the previous ones.
        static readonly object MenuTag = new object();
        /// <summary>Controls already scanned.</summary>
        static readonly ConditionalWeakTable<Control, object> seen = new ConditionalWeakTable<Control, object>();
        /// <summary>
        /// One counter per form, so unnamed grids in the same form get numbers in the order the
        /// walk meets them.
        /// </summary>
        static readonly ConditionalWeakTable<Form, Counter> counters = new ConditionalWeakTable<Form, Counter>();

        /// <summary>
        /// The number is part of the report key, so an unnamed grid keeps its marks only while the
        /// form's control layout walks in the same order.
        /// </summary>
        class Counter { public int Next; } // names for grids that have none ("#0", "#1", ...)

        /// <summary>
        /// Cache of which form types carry MarkableReportAttribute; only those
        /// forms are scanned for grids.
        /// </summary>
        static readonly Dictionary<Type, bool> markableTypes = new Dictionary<Type, bool>();

        /// <summary>
        /// Stores are shared by scope and live for the whole process. Two grids with the same
        /// report key under the same server, database and user see the same marks and each other's
        /// Changed events.
        /// </summary>
        static Store StoreFor(string reportKey)
        {
            // Joins with "|"; null server or database names become empty strings. For example,
            // server "S1", database "Sales", user 7 and key "App.frmReport|grid1" give
            // "S1|Sales|7|App.frmReport|grid1".
            string scope = string.Join("|", clsPublic.ServerName ?? "", clsPublic.CurrentDBName ?? "",
                clsPublic.shortUserID.ToString(System.Globalization.CultureInfo.InvariantCulture), reportKey ?? "");
            Store store;
            if (!stores.TryGetValue(scope, out store))
            {
                store = new Store(scope);
                stores[scope] = store;
                // The exit handler is added once, on the first store. It flushes every store,
                // including those made later, because it reads the dictionary when it runs.
                if (!exitHooked)
                {
                    exitHooked = true;
                    // Saves marks whose 500 ms timer has not fired yet, so changes made just
                    // before closing are kept.
                    Application.ApplicationExit += (s, a) => { foreach (var st in stores.Values) st.Save(); };
                }
            }
            return store;
        }
        static bool exitHooked;
        static bool installed;
        /// <summary>Per-color print brushes; reset when colors change.</summary>
        static Brush[] printBackBrushes;

        /// <summary>
        /// Wires a grid to the shared store.  reportKey must be reproducible across
        /// openings of the same report (e.g. Form.GetType().FullName).
        /// </summary>
        public static Handle Attach(Control grid, string reportKey)
        {
            return Attach(grid, reportKey, null);
        }

        /// <summary>
        /// Same, but rowKey derives the stable row identifier from a row object.
        /// Returning null falls back to a content snapshot.
        /// </summary>
        public static Handle Attach(Control grid, string reportKey, Func<object, string> rowKey)
        {
            // Attaching twice returns the first Handle, and the later rowKey is ignored, so event
            // handlers are never wired twice.
            var existing = Find(grid);
            if (existing != null) return existing;
            var h = new Handle(grid, reportKey);
            h.RowKey = rowKey;
            // The weak table drops the entry once the grid is collected.
            handles.Add(grid, h);
            return h;
        }

        public static Handle Find(Control grid)
        {
            Handle h;
            return grid != null && handles.TryGetValue(grid, out h) ? h : null;
        }

        /// <summary>
        /// Adds the tick actions to an existing menu; every opening removes the
        /// previous opening's rows first, so reopening never doubles them.
        /// </summary>
        public static void AppendTo(ContextMenuStrip menu, Control grid)
        {
            // Walks backwards so RemoveAt does not shift items not yet checked. Only items this
            // class tagged are removed, and the host's own menu items stay.
            for (int i = menu.Items.Count - 1; i >= 0; i--)
            {
                if (menu.Items[i].Tag != MenuTag) continue;
                var lent = menu.Items[i];
                menu.Items.RemoveAt(i);
                // The images are the swatch bitmaps made per opening, so they are disposed with
                // their items.
                if (lent.Image != null) lent.Image.Dispose();
                lent.Dispose();
            }
            var h = Find(grid);
            if (h != null) h.AppendItems(menu);
        }

        /// <summary>
        /// A 16×16 bitmap: a transparent border, a 14×14 fill in the mark's current color and a
        /// gray outline. Each call makes a new bitmap that the menu item owns.
        /// </summary>
        static Image Swatch(int mark)
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                using (var b = new SolidBrush(BackColor(mark))) g.FillRectangle(b, 1, 1, 14, 14);
                using (var p = new Pen(Color.FromArgb(120, 130, 145))) g.DrawRectangle(p, 1, 1, 13, 13);
            }
            return bmp;
        }

        // ----- discovery: grids opened later, by forms we never touch directly --

        public static void Install()
        {
            // Guards against hooking Idle twice, which would scan every form twice per idle.
            if (installed) return;
            installed = true;
            // Application.Idle fires when the message queue drains.
            Application.Idle += OnIdle;
        }

        /// <summary>
        /// Runs on every idle, so it must be cheap. A form already walked returns at once in Scan,
        /// and later controls are covered by the ControlAdded hooks.
        /// </summary>
        static void OnIdle(object sender, EventArgs e)
        {
            try
            {
                var forms = new List<Form>();
                // Copies OpenForms first, so a form opened or closed while attaching does not
                // break the loop over the live collection.
                foreach (Form f in Application.OpenForms) forms.Add(f);
                foreach (Form f in forms)
                    if (IsMarkableForm(f)) Scan(f, f);
            }
            catch { /* discovery must never break the host form */ }
        }

        /// <summary>
        /// The attribute lookup runs once per form type. inherit is true, so subclasses of a marked
        /// form are also markable.
        /// </summary>
        static bool IsMarkableForm(Form form)
        {
            bool markable;
            var type = form.GetType();
            if (!markableTypes.TryGetValue(type, out markable))
            {
                markable = type.IsDefined(typeof(MarkableReportAttribute), true);
                markableTypes[type] = markable;
            }
            return markable;
        }

        /// <summary>
        /// Walks a control tree once per control and attaches every RadGridView or DataGridView
        /// found.
        /// </summary>
        static void Scan(Control c, Form owner)
        {
            // Skip controls already walked.
            if (seen.TryGetValue(c, out _)) return;
            // Added before the hook and before recursing, so a control is never hooked or walked
            // twice, even if it is reached again through ControlAdded.
            seen.Add(c, null);

            // Controls added later are scanned as they arrive.
            c.ControlAdded += (s, ev) => Scan(ev.Control, owner);

            var rad = c as RadGridView;
            var dgv = c as DataGridView;
            if (rad != null || dgv != null)
            {
                var existing = Find(c);
                if (existing == null)
                {
                    Counter counter;
                    if (!counters.TryGetValue(owner, out counter)) { counter = new Counter(); counters.Add(owner, counter); }
                    // A grid with no Name gets "#0", "#1" and so on from its form's counter; a
                    // named grid uses its Name.
                    string name = string.IsNullOrEmpty(c.Name) ? "#" + (counter.Next++) : c.Name;
                    // The report key is the form's full type name plus the grid name, for example
                    // "App.frmSales|grid1", so it is the same each time that form type opens.
                    try { Attach(c, owner.GetType().FullName + "|" + name); }
                    catch { /* one unreadable grid never stops the others */ }
                }
            }
            // Children present now are walked here; children added later arrive through the
            // ControlAdded hook above.
            foreach (Control child in c.Controls) Scan(child, owner);
        }

        /// <summary>
        /// Two color pickers; OK saves both.
        /// </summary>
        public static bool ShowColorsDialog(IWin32Window owner)
        {
            // The dialog edits this working copy; the real colors change only through SetColors
            // when OK is chosen.
            var pick = new[] { BackColor(First), BackColor(Second) };
            bool changed = false;
            using (var dlg = new Form())
            {
                dlg.Text = "رنگ تیک‌ها";
                dlg.RightToLeft = RightToLeft.Yes;
                dlg.RightToLeftLayout = false;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.MaximizeBox = dlg.MinimizeBox = false;
                dlg.ShowInTaskbar = false;
                dlg.ClientSize = new Size(470, 262);
                dlg.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 178);
                dlg.BackColor = Color.FromArgb(243, 245, 249);

                var hint = new Label();
                hint.Text = "با کلید Space ردیف انتخاب‌شده با «تیک اول» و با کلید Insert (یا Ctrl+Space) با «تیک دوم» رنگ می‌شود؛ دوباره زدن همان کلید، تیک را برمی‌دارد. رنگ‌ها فقط برای شما ذخیره می‌شوند.";
                hint.AutoSize = false;
                hint.ForeColor = Color.FromArgb(96, 110, 134);
                hint.Bounds = new Rectangle(14, 10, 442, 54);

                var samples = new Panel[2];
                var sampleLabels = new Label[2];
                string[] captions = { "تیک اول  (Space)", "تیک دوم  (Insert)" };
                // Shows the picked color on the sample panel, with text in black or white,
                // whichever ForeColor finds readable.
                Action<int> refresh = i =>
                {
                    samples[i].BackColor = pick[i];
                    sampleLabels[i].ForeColor = ForeColor(pick[i], Color.Black);
                };

                for (int i = 0; i < 2; i++)
                {
                    // A per-pass copy, so each Change button's handler updates its own row of the
                    // working copy.
                    int row = i;
                    int y = 72 + i * 56;
                    var label = new Label();
                    label.Text = captions[i];
                    label.AutoSize = false;
                    label.TextAlign = ContentAlignment.MiddleRight;
                    label.Bounds = new Rectangle(340, y, 116, 40);

                    samples[i] = new Panel();
                    samples[i].BorderStyle = BorderStyle.FixedSingle;
                    samples[i].Bounds = new Rectangle(120, y, 212, 40);
                    sampleLabels[i] = new Label();
                    sampleLabels[i].Text = clsDigits.Convert("نمونه ردیف تیک‌خورده   ۱۲۳,۴۵۶");
                    sampleLabels[i].Dock = DockStyle.Fill;
                    sampleLabels[i].TextAlign = ContentAlignment.MiddleCenter;
                    samples[i].Controls.Add(sampleLabels[i]);

                    var pickButton = SmallButton("تغییر رنگ...", 14, y, 98);
                    pickButton.Click += (s, e) =>
                    {
                        using (var dialog = new ColorDialog())
                        {
                            dialog.Color = pick[row];
                            dialog.FullOpen = true;
                            dialog.AnyColor = true;
                            // Cancelling the color picker leaves the working copy and sample
                            // unchanged.
                            if (dialog.ShowDialog(dlg) == DialogResult.OK)
                            {
                                pick[row] = dialog.Color;
                                refresh(row);
                            }
                        }
                    };

                    dlg.Controls.Add(label);
                    dlg.Controls.Add(samples[i]);
                    dlg.Controls.Add(pickButton);
                    refresh(i);
                }

                var reset = SmallButton("پیش‌فرض", 14, 200, 98);
                // Only resets the working copy; nothing is saved unless OK is then chosen.
                reset.Click += (s, e) => { pick[0] = DefaultFirstColor; pick[1] = DefaultSecondColor; refresh(0); refresh(1); };

                var ok = SmallButton("تأیید", 358, 212, 98);
                var cancel = SmallButton("انصراف", 252, 212, 98);
                ok.DialogResult = DialogResult.OK;
                cancel.DialogResult = DialogResult.Cancel;
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                dlg.Controls.Add(hint); dlg.Controls.Add(reset); dlg.Controls.Add(ok); dlg.Controls.Add(cancel);

                // OK saves both colors at once through SetColors, which also repaints open grids
                // and resets print brushes.
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    SetColors(pick[0], pick[1]);
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>A centered Persian name dialog; null on cancel.</summary>
        static string AskName(IWin32Window owner, string caption, string message, string suggestion)
        {
            // Builds a modal right-to-left form with a message, a text box holding the suggestion
            // and Save/Cancel buttons.
            string result = null;
            using (var dlg = new Form())
            {
                dlg.Text = caption;
                dlg.RightToLeft = RightToLeft.Yes;
                dlg.RightToLeftLayout = false;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.MaximizeBox = dlg.MinimizeBox = false;
                dlg.ShowInTaskbar = false;
                dlg.ClientSize = new Size(440, 170);
                dlg.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 178);
                dlg.BackColor = Color.FromArgb(243, 245, 249);

                var label = new Label();
                label.Text = message;
                label.AutoSize = false;
                label.ForeColor = Color.FromArgb(96, 110, 134);
                label.Bounds = new Rectangle(14, 10, 412, 50);

                var box = new TextBox();
                box.Text = suggestion;
                box.MaxLength = 60;
                box.Bounds = new Rectangle(14, 66, 412, 28);
                box.RightToLeft = RightToLeft.Yes;

                var ok = SmallButton("ذخیره", 328, 118, 98);
                var cancel = SmallButton("انصراف", 222, 118, 98);
                ok.DialogResult = DialogResult.OK;
                cancel.DialogResult = DialogResult.Cancel;
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                dlg.Controls.Add(label); dlg.Controls.Add(box); dlg.Controls.Add(ok); dlg.Controls.Add(cancel);
                dlg.Shown += (s, e) => { box.SelectAll(); box.Focus(); };

                // Cancel, or OK with only whitespace, returns null; otherwise the trimmed text is
                // returned. The box limits input to 60 characters.
                if (dlg.ShowDialog(owner) == DialogResult.OK && box.Text.Trim().Length > 0)
                    result = box.Text.Trim();
            }
            return result;
        }

        /// <summary>
        /// A flat white 36-pixel-high button with a thin gray border, used by both dialogs.
        /// </summary>
        static Button SmallButton(string text, int x, int y, int width)
        {
            return new Button
            {
                Text = text, Bounds = new Rectangle(x, y, width, 36), FlatStyle = FlatStyle.Flat,
                BackColor = Color.White, UseVisualStyleBackColor = false,
                FlatAppearance = { BorderColor = Color.FromArgb(203, 213, 225) }, Cursor = Cursors.Hand
            };
        }

        // ----- report preview/printing ------------------------------------

        /// <summary>
        /// Adds the mark color conditions to every text of every data band of
        /// the report; markExpression is the report expression holding a row's mark.
        /// </summary>
        public static void StyleReport(Stimulsoft.Report.StiReport report, string markExpression)
        {
            // Only data bands placed directly on a page start the walk; nested containers inside
            // them are reached by StyleContainer.
            foreach (StiPage page in report.Pages)
            {
                foreach (StiDataBand band in page.Components.OfType<StiDataBand>())
                    StyleContainer(band, markExpression);
            }
        }

        /// <summary>
        /// Recurses through nested containers, so text components inside panels within a band also
        /// get the conditions.
        /// </summary>
        static void StyleContainer(StiContainer container, string markExpression)
        {
            foreach (StiComponent c in container.Components)
            {
                var text = c as StiText;
                if (text != null) AddMarkConditions(text, markExpression);
                var nested = c as StiContainer;
                if (nested != null) StyleContainer(nested, markExpression);
            }
        }

        /// <summary>
        /// Disposes the cached brushes so the next PrintBackBrush call builds them from the new
        /// colors.
        /// </summary>
        static void ResetPrintBrushes()
        {
            if (printBackBrushes == null) return;
            foreach (var brush in printBackBrushes) brush.Dispose();
            printBackBrushes = null;
        }

        /// <summary>The back colour of a mark for printing. The brushes are kept until the colours
        /// change (ResetPrintBrushes), so callers must not dispose them.</summary>
        public static Brush PrintBackBrush(int mark)
        {
            EnsureColors();
            // Built on first use from the current colors; index 0 serves First and index 1 serves
            // Second.
            if (printBackBrushes == null) printBackBrushes = new Brush[] { new SolidBrush(colors[0]), new SolidBrush(colors[1]) };
            return mark == Second ? printBackBrushes[1] : printBackBrushes[0];
        }

        public static Brush PrintTextBrush(int mark)
        {
            // White text is used only when ForeColor decides black is not readable on the mark
            // color; otherwise black. These are shared system brushes that must not be disposed.
            return ForeColor(BackColor(mark), Color.Black).ToArgb() == Color.White.ToArgb()
                ? (Brush)Brushes.White : Brushes.Black;
        }

        public static void AddMarkConditions(StiText text, string markExpression)
        {
            // Adds two conditions per text, one for each mark, so a row whose mark is None keeps
            // the text's own style.
            foreach (int mark in new[] { First, Second })
            {
                var fill = BackColor(mark);
                // The expression becomes, for example, "mark == 1". The colors are read once here,
                // so a report styled earlier keeps the old colors after they change.
                text.Conditions.Add(new StiCondition(markExpression + " == " + mark,
                    ForeColor(fill, Color.Black), fill, text.Font, true));
            }
        }

        /// <summary>
        /// Connects one grid to its store: it takes key presses and right-clicks, builds the tick
        /// menu, paints marked rows and keeps the filter choice. Rows are keyed by RowKey when it
        /// gives a key, and otherwise by their cell content.
        /// </summary>
        public sealed class Handle
        {
            readonly Control grid;
            readonly RadGridView rad;
            readonly DataGridView dgv;
            readonly string reportKey;
            Store store;
            MarkFilter filter;

            public Control Grid { get { return grid; } }

            /// <summary>
            /// The key should depend only on the row's data, such as an ID, so a mark follows the
            /// row across sorting and reloading.
            /// </summary>
            public Func<object, string> RowKey;   // returns null -> use content snapshot
            /// <summary>
            /// Rows whose item fails this predicate are left out of toggling and are painted
            /// unmarked even when the store holds a mark for their key.
            /// </summary>
            public Func<object, bool> Markable;   // false: the row can never hold a tick
            public bool CanFilter;
            public event EventHandler FilterChanged;
            public event EventHandler Changed;

            /// <summary>
            /// Caches content keys per row object, so each row's key is built once and stays the
            /// same while the row object lives.
            /// </summary>
            readonly ConditionalWeakTable<object, string> contentKeys = new ConditionalWeakTable<object, string>();
            /// <summary>
            /// Records what this class painted on each recycled Telerik cell, so it can undo
            /// exactly that later.
            /// </summary>
            readonly ConditionalWeakTable<GridCellElement, PaintedCell> painted = new ConditionalWeakTable<GridCellElement, PaintedCell>();

            /// <summary>
            /// Subscribes to the store and to the static color event, then wires the grid's own
            /// events. An unsupported control type throws ArgumentException after those two
            /// subscriptions are made.
            /// </summary>
            internal Handle(Control grid, string reportKey)
            {
                this.grid = grid;
                this.reportKey = reportKey;
                store = StoreFor(reportKey);
                store.Changed += StoreChanged;
                clsGridMarks.ColorsChanged += ColorsChangedHandler;
                rad = grid as RadGridView;
                dgv = grid as DataGridView;
                // Scan catches this exception, so discovery moves on to the next grid.
                if (rad == null && dgv == null)
                    throw new ArgumentException("نوع جدول پشتیبانی نمی‌شود");
                if (rad != null)
                {
                    rad.KeyDown += OnKeyDown;
                    rad.ViewCellFormatting += OnRadFormatting;
                    rad.MouseUp += OnRadMouseUp;
                    // Telerik's built-in menu is suppressed only on data rows; header and other
                    // elements keep their usual menu.
                    rad.ContextMenuOpening += (sender, e) =>
                    {
                        // data rows get the tick menu from OnRadMouseUp instead
                        var cell = e.ContextMenuProvider as GridCellElement;
                        if (cell != null && cell.RowInfo is GridViewDataRowInfo) e.Cancel = true;
                    };
                }
                else
                {
                    dgv.KeyDown += OnKeyDown;
                    dgv.CellFormatting += OnDgvFormatting;
                    dgv.CellMouseDown += OnDgvCellMouseDown;
                    // A DataGridView without a menu gets one, so the tick items have somewhere to
                    // appear.
                    if (dgv.ContextMenuStrip == null) dgv.ContextMenuStrip = clsCustomizeButton.NewMenu();
                    // The tick items are rebuilt on each opening, so they show the current
                    // snapshots, counts and filter.
                    dgv.ContextMenuStrip.Opening += (sender, e) => AppendTo((ContextMenuStrip)sender, grid);
                }
                // The static ColorsChanged event would otherwise keep this Handle and its grid
                // reachable after the form closes.
                grid.Disposed += (s, a) =>
                {
                    store.Changed -= StoreChanged;
                    clsGridMarks.ColorsChanged -= ColorsChangedHandler;
                };
            }

            /// <summary>Re-reads the marks after the report's key scope may have
            /// changed (e.g. another database).</summary>
            public void Reload()
            {
                // Recomputes the scope from the current server, database and user; if nothing
                // changed, the same store is returned and nothing is done.
                var fresh = StoreFor(reportKey);
                if (fresh == store) return;
                store.Changed -= StoreChanged;
                store = fresh;
                store.Changed += StoreChanged;
                Repaint();
            }

            /// <summary>Back to showing every row.</summary>
            public void ResetFilter()
            {
                // Sets the field without raising FilterChanged.
                filter = MarkFilter.All;
            }

            public MarkFilter Filter
            {
                get { return filter; }
                set
                {
                    // Setting the same value raises nothing; the owner listens to FilterChanged
                    // and reapplies Passes to its rows.
                    if (filter == value) return;
                    filter = value;
                    if (FilterChanged != null) FilterChanged(this, EventArgs.Empty);
                }
            }

            /// <summary>The mark of a bound item by its RowKey; None without one.</summary>
            public int Get(object dataItem)
            {
                // Without RowKey there is nothing to look up, so every item reads as unmarked here
                // even if its row is painted through a content key.
                if (dataItem == null || RowKey == null) return None;
                return store.Get(RowKey(dataItem));
            }

            /// <summary>The mark of a row by its stored key.</summary>
            public int GetByKey(string key)
            {
                return store.Get(key);
            }

            /// <summary>The grid row's mark: 0 none, 1 first, 2 second.</summary>
            public int MarkOf(DataGridViewRow row)
            {
                // Rows excluded by Markable read as None even when their key holds a mark.
                return row != null && IsMarkable(row) ? MarkOfRow(row) : None;
            }

            /// <summary>Whether a bound row passes the current filter.</summary>
            public bool Passes(object dataItem)
            {
                // With filter Marked, an item holding First or Second passes; with Unmarked only
                // None passes; any other value, including All, passes everything.
                int m = Get(dataItem);
                switch (filter)
                {
                    case MarkFilter.Marked: return m != None;
                    case MarkFilter.Unmarked: return m == None;
                    case MarkFilter.First: return m == First;
                    case MarkFilter.Second: return m == Second;
                    default: return true;
                }
            }

            public int Count(int mark)
            {
                return store.Count(mark);
            }

            int MarkOfRow(object row)
            {
                // Looks up the row by the same key Toggle writes, so painting and toggling agree.
                return store.Get(KeyOfRow(row));
            }

            /// <summary>
            /// Telerik rows give their bound item. A DataGridView row falls back to its Tag when
            /// unbound, so manually filled grids can still supply an item to RowKey and Markable.
            /// </summary>
            static object ItemOf(object row)
            {
                var radRow = row as GridViewRowInfo;
                if (radRow != null) return radRow.DataBoundItem;
                var dgvRow = row as DataGridViewRow;
                if (dgvRow == null) return null;
                // Returns null for an unbound DataGridView row with no Tag; KeyOfRow then uses the
                // content key.
                return dgvRow.DataBoundItem ?? dgvRow.Tag;
            }

            string KeyOfRow(object row)
            {
                // RowKey wins when it returns a value. A null item or a null key falls back to the
                // row's content.
                var item = ItemOf(row);
                if (RowKey != null && item != null)
                {
                    string key = RowKey(item);
                    if (key != null) return key;
                }
                return ContentKey(row);
            }

            string ContentKey(object row)
            {
                string cached;
                // A cached key is returned even if cell values have changed since, so editing a
                // row does not move its mark.
                if (contentKeys.TryGetValue(row, out cached)) return cached;
                var sb = new System.Text.StringBuilder();
                var radRow = row as GridViewRowInfo;
                if (radRow != null)
                {
                    var columns = rad.MasterTemplate.Columns;
                    for (int i = 0; i < columns.Count; i++)
                    {
                        var column = columns[i];
                        if (column == null || IsIndexColumn(column.Name, column.HeaderText)) continue;
                        // Cells are read by column position in MasterTemplate.Columns, matching
                        // how that collection is indexed here.
                        sb.Append(System.Convert.ToString(radRow.Cells[i].Value, System.Globalization.CultureInfo.InvariantCulture)).Append('\u001F');
                    }
                }
                else
                {
                    var r = (DataGridViewRow)row;
                    foreach (DataGridViewColumn column in dgv.Columns)
                    {
                        if (IsIndexColumn(column.Name, column.HeaderText)) continue;
                        sb.Append(System.Convert.ToString(r.Cells[column.Index].Value, System.Globalization.CultureInfo.InvariantCulture)).Append('\u001F');
                    }
                }
                // The "~" prefix keeps content keys apart from RowKey keys that do not start with
                // it.
                string key = "~" + sb;
                contentKeys.Add(row, key);
                return key;
            }

            /// <summary>
            /// Matches on lower-cased column names containing any of the listed fragments, or on a
            /// trimmed header equal to the Persian caption.
            /// </summary>
            static bool IsIndexColumn(string name, string header)
            {
                var n = (name ?? string.Empty).ToLowerInvariant();
                // Row-number columns change with sorting, so they never take part in a content key.
                if (n.Contains("radif") || n.Contains("rowindex") || n.Contains("rownumber") || n.Contains("rowno"))
                    return true;
                return (header ?? string.Empty).Trim() == "ردیف";
            }

            /// <summary>
            /// Handles three key sets: M alone opens the menu, Space or Ctrl+Space toggles a mark,
            /// and Insert alone toggles the second mark.
            /// </summary>
            void OnKeyDown(object sender, KeyEventArgs e)
            {
                // M opens the same tick menu a right-click does.
                if (e.KeyCode == Keys.M && !e.Control && !e.Alt && !e.Shift)
                {
                    ShowMenuAtCurrentRow();
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }
                int mark = None;
                // Alt or Shift with Space leaves the key to the grid; Ctrl picks the second mark.
                if (e.KeyCode == Keys.Space && !e.Alt && !e.Shift)
                    mark = e.Control ? Second : First;
                else if (e.KeyCode == Keys.Insert && !e.Control && !e.Alt && !e.Shift)
                    mark = Second;
                // The key is consumed only when Toggle had rows to act on; otherwise Space or
                // Insert still reaches the grid.
                if (mark == None || !Toggle(mark)) return;
                e.Handled = true;
                e.SuppressKeyPress = true;
            }

            /// <summary>Clears the mark when every target row already holds it,
            /// else sets it on all of them.</summary>
            public bool Toggle(int mark)
            {
                // Returns false when no markable row is selected or current, and the key press
                // then passes through.
                var rows = TargetRows();
                if (rows.Count == 0) return false;
                // A fully ticked selection clears; any other mixture sets.
                int value = rows.All(r => MarkOfRow(r) == mark) ? None : mark;
                // A row holding the other mark is overwritten. For example, Space on rows holding
                // First, Second and None sets all three to First. Each Set that changes a row
                // raises the store's Changed event, which repaints.
                foreach (var row in rows) store.Set(KeyOfRow(row), value);
                RaiseChanged();
                return true;
            }

            /// <summary>The selected data rows, or the current row when none is selected.</summary>
            List<object> TargetRows()
            {
                // Uses the selection when it holds markable data rows; otherwise the current row
                // alone, if markable.
                var rows = new List<object>();
                if (rad != null)
                {
                    // Group headers and other non-data rows are skipped, and so are rows rejected
                    // by Markable.
                    foreach (GridViewRowInfo row in rad.SelectedRows)
                    {
                        if (row is GridViewDataRowInfo && IsMarkable(row)) rows.Add(row);
                    }
                    var current = rad.CurrentRow as GridViewDataRowInfo;
                    if (rows.Count == 0 && current != null && IsMarkable(current)) rows.Add(current);
                }
                else
                {
                    foreach (DataGridViewRow row in dgv.SelectedRows)
                    {
                        if (IsMarkable(row)) rows.Add(row);
                    }
                    // In cell-selection modes SelectedRows can be empty, so the row of the current
                    // cell is used instead.
                    if (rows.Count == 0 && dgv.CurrentRow != null && IsMarkable(dgv.CurrentRow))
                        rows.Add(dgv.CurrentRow);
                }
                return rows;
            }

            /// <summary>
            /// With no predicate, every row is markable. A row with no item is also markable, so
            /// unbound rows are never excluded.
            /// </summary>
            bool IsMarkable(object row)
            {
                if (Markable == null) return true;
                var item = ItemOf(row);
                return item == null || Markable(item);
            }

            public void ClearAll()
            {
                store.Clear();
                RaiseChanged();
            }

            void RaiseChanged()
            {
                if (Changed != null) Changed(this, EventArgs.Empty);
            }

            void StoreChanged(object sender, EventArgs e)
            {
                Repaint();
            }

            void ColorsChangedHandler(object sender, EventArgs e)
            {
                Repaint();
            }

            void Repaint()
            {
                try
                {
                    // Telerik reformats visible cells on this notification, which runs
                    // OnRadFormatting again; a DataGridView repaints and raises CellFormatting
                    // again.
                    if (rad != null) rad.TableElement.Update(GridUINotifyAction.StateChanged);
                    else dgv.Invalidate();
                }
                catch { }
            }

            /// <summary>
            /// Paints every cell of a marked data row; for a row that is no longer marked it undoes
            /// only what this class painted on that recycled cell.
            /// </summary>
            void OnRadFormatting(object sender, CellFormattingEventArgs e)
            {
                var cell = e.CellElement;
                if (cell == null || !(e.Row is GridViewDataRowInfo)) return;
                int mark = IsMarkable(e.Row) ? MarkOfRow(e.Row) : None;
                PaintedCell was;
                bool known = painted.TryGetValue(cell, out was);
                if (mark == None)
                {
                    // Cells are recycled: undo only what this class painted.
                    if (known)
                    {
                        // Each property is reset only if it still holds the color this class set;
                        // a color another handler set since then is left alone.
                        if (cell.DrawFill && cell.BackColor.ToArgb() == was.Back.ToArgb())
                        {
                            cell.ResetValue(LightVisualElement.DrawFillProperty, ValueResetFlags.Local);
                            cell.ResetValue(LightVisualElement.GradientStyleProperty, ValueResetFlags.Local);
                            cell.ResetValue(VisualElement.BackColorProperty, ValueResetFlags.Local);
                        }
                        if (cell.ForeColor.ToArgb() == was.Fore.ToArgb())
                            cell.ResetValue(VisualElement.ForeColorProperty, ValueResetFlags.Local);
                        painted.Remove(cell);
                    }
                    return;
                }
                // The current or selected row gets the darker shade, so it stays distinct from
                // both a plain selection and its own unselected color.
                Color back = e.Row.IsCurrent || e.Row.IsSelected ? SelectedBackColor(mark) : BackColor(mark);
                Color fore = ForeColor(back, Color.Black);
                cell.DrawFill = true;
                cell.GradientStyle = GradientStyles.Solid;
                cell.BackColor = back;
                cell.ForeColor = fore;
                // A known cell has its record updated in place, because the weak table rejects
                // adding the same key twice.
                if (known)
                {
                    was.Back = back;
                    was.Fore = fore;
                    return;
                }
                painted.Add(cell, new PaintedCell { Back = back, Fore = fore });
            }

            void ShowMenuAtCurrentRow()
            {
                // Falls back to the grid's center when the row's position cannot be found or an
                // exception occurs.
                var point = new Point(grid.Width / 2, grid.Height / 2);
                try
                {
                    if (rad != null)
                    {
                        var rowElement = rad.CurrentRow == null ? null : rad.TableElement.GetRowElement(rad.CurrentRow);
                        if (rowElement != null)
                        {
                            var bounds = rowElement.ControlBoundingRectangle;
                            point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom);
                        }
                    }
                    else if (dgv.CurrentCell != null)
                    {
                        var bounds = dgv.GetCellDisplayRectangle(dgv.CurrentCell.ColumnIndex, dgv.CurrentCell.RowIndex, true);
                        point = new Point(bounds.Left + bounds.Width / 2, bounds.Bottom);
                    }
                }
                catch { }
                var menu = clsCustomizeButton.NewMenu();
                // Disposal is posted to run after the Closed handler returns, not inside it.
                menu.Closed += (s, a) => grid.BeginInvoke(new Action(menu.Dispose));
                AppendItems(menu);
                menu.Show(grid, point);
            }

            void OnRadMouseUp(object sender, MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Right) return;
                // A right-click on any element inside a cell is traced up to its cell, so its row
                // becomes current before the menu builds its target rows.
                var element = rad.ElementTree.GetElementAtPoint(e.Location);
                var cell = element as GridCellElement;
                if (cell == null && element != null) cell = element.FindAncestor<GridCellElement>();
                // Outside a data row, the menu still opens; its actions then use the current
                // selection.
                if (cell != null && cell.RowInfo is GridViewDataRowInfo) rad.CurrentRow = cell.RowInfo;
                var menu = clsCustomizeButton.NewMenu();
                menu.Closed += (s, a) => rad.BeginInvoke(new Action(menu.Dispose));
                AppendItems(menu);
                menu.Show(rad, e.Location);
            }

            void OnDgvFormatting(object sender, DataGridViewCellFormattingEventArgs e)
            {
                // Header cells, with a negative index, are never colored.
                if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
                var row = dgv.Rows[e.RowIndex];
                int mark = IsMarkable(row) ? MarkOfRow(row) : None;
                if (mark == None) return;
                Color back = BackColor(mark);
                Color selected = SelectedBackColor(mark);
                e.CellStyle.BackColor = back;
                // The cell's own text color is kept when it has at least 4.5:1 contrast on the
                // mark color.
                e.CellStyle.ForeColor = ForeColor(back, e.CellStyle.ForeColor);
                // Setting selection colors keeps a selected marked row from showing the grid's
                // plain selection color.
                e.CellStyle.SelectionBackColor = selected;
                e.CellStyle.SelectionForeColor = ForeColor(selected, Color.Black);
            }

            void OnDgvCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
            {
                if (e.Button != MouseButtons.Right || e.RowIndex < 0 || e.ColumnIndex < 0) return;
                // A right-click acts on the clicked row unless it is already part of the selection.
                var row = dgv.Rows[e.RowIndex];
                if (!row.Selected)
                {
                    dgv.ClearSelection();
                    row.Selected = true;
                }
                if (dgv.CurrentCell == null || dgv.CurrentCell.RowIndex != e.RowIndex)
                    dgv.CurrentCell = row.Cells[e.ColumnIndex];
            }

            // ----- menu (shared context menu, works single- or multi-selection) --

            internal void AppendItems(ContextMenuStrip menu)
            {
                // A separator is added only when the menu already has items and the last one is
                // not a separator, so the tick items never start with two separators.
                if (menu.Items.Count > 0 && !(menu.Items[menu.Items.Count - 1] is ToolStripSeparator))
                    menu.Items.Add(new ToolStripSeparator { Tag = MenuTag });

                var first = new ToolStripMenuItem("تیک اول  (Space)", Swatch(First), (s, a) => Toggle(First));
                var second = new ToolStripMenuItem("تیک دوم  (Insert)", Swatch(Second), (s, a) => Toggle(Second));
                first.Tag = second.Tag = MenuTag;
                menu.Items.Add(first);
                menu.Items.Add(second);

                // The filter submenu appears only when the owner sets CanFilter, since the owner
                // is the one that applies Passes to rows.
                if (CanFilter)
                {
                    var show = new ToolStripMenuItem("نمایش ردیف‌ها");
                    show.Tag = MenuTag;
                    AddFilter(show, "همه ردیف‌ها", MarkFilter.All);
                    AddFilter(show, "فقط ردیف‌های تیک‌دار", MarkFilter.Marked);
                    AddFilter(show, "فقط ردیف‌های بدون تیک", MarkFilter.Unmarked);
                    AddFilter(show, "فقط تیک اول", MarkFilter.First);
                    AddFilter(show, "فقط تیک دوم", MarkFilter.Second);
                    menu.Items.Add(show);
                }

                var save = new ToolStripMenuItem("ذخیره تیک‌ها با یک نام...  (M)", null, (s, a) => SaveSnapshotWithName());
                var restore = new ToolStripMenuItem("بازیابی تیک‌های ذخیره‌شده");
                var delete = new ToolStripMenuItem("حذف تیک‌های ذخیره‌شده");
                save.Tag = restore.Tag = delete.Tag = MenuTag;
                // Newest snapshots come first. Restore and delete get matching lists with the same
                // text for each snapshot.
                foreach (var snap in store.Snapshots.OrderByDescending(s => s.Date))
                {
                    // Each pair of items captures its own snapshot, so a click acts on the entry
                    // clicked.
                    var current = snap;
                    string text = clsDigits.Convert(string.Format("{0}   ({1}، {2} تیک)", current.Name,
                        clsPublic.ConvertEnglishDateToPersianDate(current.Date) + " "
                        + current.Date.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                        current.Marks.Count));
                    var restoreItem = new ToolStripMenuItem(text, null, (s, a) => ConfirmRestore(current));
                    var deleteItem = new ToolStripMenuItem(text, null, (s, a) => ConfirmDelete(current));
                    restoreItem.Tag = deleteItem.Tag = MenuTag;
                    restore.DropDownItems.Add(restoreItem);
                    delete.DropDownItems.Add(deleteItem);
                }
                // Both submenus are disabled when there are no snapshots to pick.
                restore.Enabled = delete.Enabled = restore.DropDownItems.Count > 0;
                menu.Items.Add(save);
                menu.Items.Add(restore);
                menu.Items.Add(delete);

                var colorsItem = new ToolStripMenuItem("رنگ تیک‌ها...", null, (s, a) => ShowColorsDialog(grid.FindForm()));
                var clear = new ToolStripMenuItem("پاک کردن همه تیک‌های این گزارش...", null, (s, a) => ConfirmClear());
                colorsItem.Tag = clear.Tag = MenuTag;
                menu.Items.Add(colorsItem);
                menu.Items.Add(clear);

                // A disabled information row showing how many rows in the whole store hold each
                // mark, not only the rows visible in the grid.
                var counts = new ToolStripMenuItem(clsDigits.Convert(string.Format("تیک‌ها: اول {0} • دوم {1}", Count(First), Count(Second))));
                counts.Enabled = false;
                counts.Tag = MenuTag;
                menu.Items.Add(counts);
            }

            void AddFilter(ToolStripMenuItem parent, string text, MarkFilter value)
            {
                var item = new ToolStripMenuItem(text);
                // The check reflects the filter at the moment the menu is built.
                item.Checked = filter == value;
                item.Tag = MenuTag;
                item.Click += (s, a) => Filter = value;
                parent.DropDownItems.Add(item);
            }

            void SaveSnapshotWithName()
            {
                string name = AskName(grid.FindForm(), "ذخیره تیک‌ها",
                    "نامی برای این تیک‌ها بنویسید؛ بعداً با کلید M همین‌ها را بازیابی می‌کنید. (ذخیره هم‌نام جایگزین می‌شود)",
                    clsDigits.Convert("تیک‌ها " + clsPublic.ConvertEnglishDateToPersianDate(DateTime.Now)));
                // Cancel or a blank name saves nothing.
                if (name == null) return;
                store.SaveSnapshot(name);
            }

            void ConfirmRestore(Snapshot snap)
            {
                // The second button is the default, so pressing Enter declines the replacement.
                if (AppMessageBox.Show(grid.FindForm(), "تیک‌های فعلی این گزارش با «" + snap.Name + "» جایگزین شود؟",
                        "بازیابی تیک‌ها", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return;
                store.RestoreSnapshot(snap);
                RaiseChanged();
            }

            void ConfirmDelete(Snapshot snap)
            {
                if (AppMessageBox.Show(grid.FindForm(), "«" + snap.Name + "» حذف شود؟",
                        "حذف تیک‌های ذخیره‌شده", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    store.DeleteSnapshot(snap);
            }

            void ConfirmClear()
            {
                if (AppMessageBox.Show(grid.FindForm(), "همه تیک‌های این گزارش برداشته شود؟",
                        "پاک کردن تیک‌ها", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    ClearAll();
            }

            /// <summary>The colors this class last painted on a recycled cell.</summary>
            class PaintedCell { public Color Back; public Color Fore; }
        }

        /// <summary>
        /// Filter choices read by Passes; All, the zero value, is the filter of a new Handle.
        /// </summary>
        public enum MarkFilter
        {
            All = 0,
            Marked = 1,
            Unmarked = 2,
            First = 3,
            Second = 4,
        }
    }
}
