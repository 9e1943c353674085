/*
 * Two pickers replace a ComboBox's native list with a ToolStripDropDown popup that holds a text
 * box above a CheckedListBox. LocationPicker keeps its state only in the combo's Text, as names
 * joined by a separator or as one name in single mode, and it re-parses that text each time the
 * popup opens. TeacherPicker keeps its state in a list of TrainingTeacher matched by Id, shows a
 * search box and a hint, writes the combo text from the selection and reports each change through
 * a callback. Both build the popup lazily on the first Show, use a busy flag to mute ItemCheck
 * while refilling, and send keys to HandleKey through KeyDropDown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Letters;
using BellaVan.Training;

namespace BellaVan {
    internal sealed class LocationPicker {
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
        private const int EM_SETCUEBANNER = 0x1501;

        /// <summary>
        /// Join puts this between names, and Split accepts it along with the other separators, so
        /// Join followed by Split gives back the same trimmed names.
        /// </summary>
        public const string Separator = "، ";

        private readonly System.Windows.Forms.ComboBox combo;
        /// <summary>
        /// Set only through AttachSingle; the combo text then holds at most one name, and checking
        /// an item closes the popup.
        /// </summary>
        private readonly bool single;
        private readonly string newCue;
        private System.Windows.Forms.ToolStripDropDown popup;
        private System.Windows.Forms.CheckedListBox list;
        private System.Windows.Forms.TextBox add;
        /// <summary>
        /// True while Show refills the list, because Items.Add with a checked state raises
        /// ItemCheck, and without the guard that handler would rewrite combo.Text halfway through
        /// the refill.
        /// </summary>
        private bool busy;

        /// <summary>
        /// Splits on Arabic comma, comma, Arabic semicolon, semicolon and newline, then trims,
        /// drops blanks and removes duplicates in first-seen order; "a، b,a ;" gives [a, b], and
        /// null gives an empty list.
        /// </summary>
        public static List<string> Split(string text) {
            return (text ?? "").Split(new[] { '،', ',', '؛', ';', '\n' },
                    StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim()).Where(x => x.Length > 0).Distinct().ToList();
        }

        /// <summary>
        /// The whole trimmed text becomes one name, even if it contains commas, so single mode
        /// keeps such names intact; null or blank text gives an empty list.
        /// </summary>
        private static List<string> Split1(string text) {
            var s = (text ?? "").Trim();
            return s.Length == 0 ? new List<string>() : new List<string> { s };
        }

        public static string Join(IEnumerable<string> names) {
            return string.Join(Separator, names);
        }

        /// <summary>
        /// Multi mode with a built-in cue text; apart from the cue it matches AttachMulti.
        /// </summary>
        public static LocationPicker Attach(System.Windows.Forms.ComboBox combo) {
            return new LocationPicker(combo, false, "محل تازه (Enter برای افزودن)");
        }

        public static LocationPicker AttachMulti(System.Windows.Forms.ComboBox combo, string newCue) {
            return new LocationPicker(combo, false, newCue);
        }

        public static LocationPicker AttachSingle(System.Windows.Forms.ComboBox combo, string newCue) {
            return new LocationPicker(combo, true, newCue);
        }

        /// <summary>
        /// Time the popup last closed; MinValue makes sure the first open always passes the 250 ms
        /// check.
        /// </summary>
        DateTime closedAt = DateTime.MinValue;

        LocationPicker(System.Windows.Forms.ComboBox combo, bool single, string newCue) {
            this.combo = combo;
            this.single = single;
            this.newCue = newCue;

            // A one-pixel native drop-down is barely visible before the deferred handler closes
            // it.
            combo.DropDownHeight = 1;
            combo.DropDownWidth = 1;
            // BeginInvoke runs the close after the DropDown event has returned. A click on the
            // combo while the popup is open first auto-closes the popup, which sets closedAt, and
            // then raises DropDown; the 250 ms window stops that same click from reopening the
            // popup.
            combo.DropDown += (s, e) => combo.BeginInvoke(new Action(() => {
                combo.DroppedDown = false;
                if ((DateTime.Now - closedAt).TotalMilliseconds > 250)
                    Show();
            }));
            // The popup is not a child of the combo, so it is not disposed along with it and has
            // to be disposed here.
            combo.Disposed += (s, e) => {
                if (popup != null)
                    popup.Dispose();
                popup = null;
            };
        }

        /// <summary>
        /// Rebuilds the list on every open from combo.Items plus the names in the text. With Items
        /// [A, B] and Text "C، A", selected is [C, A]; C is missing, so it is inserted first,
        /// giving [C, A, B] with C and A checked.
        /// </summary>
        void Show() {
            // Without a parent there is no screen rectangle to place the popup at.
            if (!combo.Enabled || combo.Parent == null)
                return;
            if (popup == null)
                Build();

            var selected = single ? Split1(combo.Text) : Split(combo.Text);
            var source = combo.Items.Cast<object>().Select(o => Convert.ToString(o))
                .Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            foreach (var name in selected)
                if (!source.Contains(name))
                    source.Insert(0, name);

            busy = true;
            list.Items.Clear();
            // Distinct also drops duplicates that come from combo.Items.
            foreach (var name in source.Distinct())
                list.Items.Add(name, selected.Contains(name));
            busy = false;

            var r = combo.Parent.RectangleToScreen(combo.Bounds);
            var wa = System.Windows.Forms.Screen.FromControl(combo).WorkingArea;
            // Width is at least 280 and rows are clamped to 3..8: 12 items give 8 rows, so tall =
            // 50+208+8 = 266, and 1 item gives 3 rows, so tall = 136. The 50+8 covers the 34-pixel
            // box, the 8-pixel gap and 8 pixels of host padding on top and bottom.
            int width = Math.Max(r.Width, 280);
            int rows = Math.Max(3, Math.Min(8, list.Items.Count));
            int tall = 50 + rows * RowHeight + 8;
            // The host is the popup's only item and AutoSize is off, so its size sets the size of
            // the whole popup.
            popup.Items[0].Size = new System.Drawing.Size(width, tall);
            add.Text = "";

            // With a right-to-left combo the popup's right edge lines up with the combo's right
            // edge; it opens 4 pixels below the combo.
            var p = new System.Drawing.Point(combo.RightToLeft == System.Windows.Forms.RightToLeft.Yes
                ? r.Right - width : r.Left, r.Bottom + 4);
            // If the popup does not fit below the combo, it flips above it, kept no higher than
            // the working area's top; X is then clamped so the whole width stays on screen.
            if (p.Y + tall > wa.Bottom)
                p.Y = Math.Max(wa.Top, r.Top - 4 - tall);
            p.X = Math.Max(wa.Left, Math.Min(p.X, wa.Right - width));
            popup.Show(p);
        }

        /// <summary>
        /// Used for ItemHeight and in the height sum, so the computed rows match the painted rows.
        /// </summary>
        const int RowHeight = 26;

        void Build() {
            var font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, 178);
            var border = System.Drawing.Color.FromArgb(203, 213, 225);

            var host = new System.Windows.Forms.Panel {
                BackColor = System.Drawing.Color.White,
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                Padding = new System.Windows.Forms.Padding(8)
            };
            host.Paint += (s, e) => {
                using (var p = new System.Drawing.Pen(border))
                    e.Graphics.DrawRectangle(p, 0, 0, host.Width - 1, host.Height - 1);
            };

            var box = new System.Windows.Forms.Panel {
                Dock = System.Windows.Forms.DockStyle.Top,
                Height = 34,
                BackColor = System.Drawing.Color.FromArgb(248, 250, 252),
                Padding = new System.Windows.Forms.Padding(10, 8, 10, 4)
            };
            box.Paint += (s, e) => {
                using (var p = new System.Drawing.Pen(border))
                    e.Graphics.DrawRectangle(p, 0, 0, box.Width - 1, box.Height - 1);
            };
            add = new System.Windows.Forms.TextBox {
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                BackColor = box.BackColor,
                Font = font,
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                Dock = System.Windows.Forms.DockStyle.Fill,
                MaxLength = 200
            };
            // wParam 1 asks the control to show the cue even while it has focus.
            add.HandleCreated += (s, e) => { try { SendMessage(add.Handle, EM_SETCUEBANNER, (IntPtr)1, newCue); } catch (TypeLoadException) { } }; // no user32 under Mono: no cue text
            box.Controls.Add(add);

            var gap = new System.Windows.Forms.Panel {
                Dock = System.Windows.Forms.DockStyle.Top,
                Height = 8,
                BackColor = System.Drawing.Color.White
            };

            list = new System.Windows.Forms.CheckedListBox {
                Dock = System.Windows.Forms.DockStyle.Fill,
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                CheckOnClick = true,
                IntegralHeight = false,
                Font = font,
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                ItemHeight = RowHeight,
                TabStop = false
            };
            // ItemCheck fires before the state changes, so the toggled row is read from e.NewValue
            // and every other row from GetItemChecked.
            list.ItemCheck += (s, e) => {
                if (busy)
                    return;
                // Checking writes that name and unchecking clears the text. The close is queued so
                // the list finishes handling the click first; any other checked rows do not
                // matter, because the next Show rebuilds the list from the text.
                if (single) {
                    bool on = e.NewValue == System.Windows.Forms.CheckState.Checked;
                    combo.Text = on ? (string)list.Items[e.Index] : "";
                    list.BeginInvoke(new Action(() => {
                        if (popup != null)
                            popup.Close();
                        combo.Focus();
                    }));
                    return;
                }
                // The text is rebuilt in list order: with [C, A, B], C and A checked, checking B
                // gives "C، A، B".
                var chosen = new List<string>();
                for (int i = 0; i < list.Items.Count; i++)
                    if (i == e.Index
                        ? e.NewValue == System.Windows.Forms.CheckState.Checked
                        : list.GetItemChecked(i))
                        chosen.Add((string)list.Items[i]);
                combo.Text = Join(chosen);
            };

            // Docking is laid out from the last-added control, so the box takes the top, the gap
            // goes under it and the list fills the rest.
            host.Controls.Add(list);
            host.Controls.Add(gap);
            host.Controls.Add(box);

            var frame = new System.Windows.Forms.ToolStripControlHost(host) {
                AutoSize = false,
                Margin = System.Windows.Forms.Padding.Empty,
                Padding = System.Windows.Forms.Padding.Empty
            };

            // KeyDropDown sends keys to HandleKey before the drop-down's own handling, so Enter,
            // Escape and the arrow keys work while the text box has focus.
            var drop = new KeyDropDown { KeyHandler = HandleKey };
            popup = drop;
            popup.RightToLeft = System.Windows.Forms.RightToLeft.No;
            popup.Padding = System.Windows.Forms.Padding.Empty;
            // Clicking outside closes the popup and raises Closed, which stamps closedAt.
            popup.AutoClose = true;
            popup.DropShadowEnabled = true;
            popup.Items.Add(frame);
            // Focus is set at once and again after queued messages run; the queued call checks
            // that the popup is still open.
            popup.Opened += (s, e) => {
                add.Focus();
                add.BeginInvoke(new Action(() => {
                    if (popup != null && popup.Visible)
                        add.Focus();
                }));
            };
            popup.Closed += (s, e) => closedAt = DateTime.Now;
        }

        /// <summary>
        /// Returning true consumes the key and false passes it on, so ordinary typing still reaches
        /// the text box.
        /// </summary>
        bool HandleKey(System.Windows.Forms.Keys key) {
            switch (key) {
                case System.Windows.Forms.Keys.Return:
                    AddTyped();
                    return true;
                case System.Windows.Forms.Keys.Escape:
                    popup.Close();
                    combo.Focus();
                    return true;
                // The selection is clamped to the list; with nothing selected (-1), both Down and
                // Up land on row 0.
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Down:
                    if (list.Items.Count > 0)
                        list.SelectedIndex = Math.Max(0,
                            Math.Min(list.Items.Count - 1, list.SelectedIndex + (key == System.Windows.Forms.Keys.Down ? 1 : -1)));
                    return true;
                // Space toggles a row only while the text box is empty, so spaces can still be
                // typed inside names.
                case System.Windows.Forms.Keys.Space:
                    if (add.Text.Length == 0 && list.SelectedIndex >= 0) {
                        list.SetItemChecked(list.SelectedIndex, !list.GetItemChecked(list.SelectedIndex));
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// In multi mode only the first name Split finds is used, so typing "a، b" adds only a.
        /// Blank input just closes the popup. An existing item is reused through IndexOf, or else a
        /// new one is appended. SetItemChecked raises ItemCheck with busy off, which rewrites
        /// combo.Text; the box is then cleared for the next name and the popup stays open.
        /// </summary>
        void AddTyped() {
            string name = single
                ? Split1(add.Text).FirstOrDefault()
                : Split(add.Text).FirstOrDefault();
            if (name == null) {
                popup.Close();
                combo.Focus();
                return;
            }
            if (single) {
                combo.Text = name;
                popup.Close();
                combo.Focus();
                return;
            }
            int index = list.Items.IndexOf(name);
            if (index < 0)
                index = list.Items.Add(name);
            list.SetItemChecked(index, true);
            list.SelectedIndex = index;
            add.Text = "";
        }

        /// <summary>
        /// Both overrides try the handler first, and only unhandled keys fall through to the base
        /// class.
        /// </summary>
        sealed class KeyDropDown : System.Windows.Forms.ToolStripDropDown {
            public Func<System.Windows.Forms.Keys, bool> KeyHandler;
            protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) {
                if (KeyHandler != null && KeyHandler(keyData))
                    return true;
                return base.ProcessCmdKey(ref msg, keyData);
            }
            protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData) {
                if (KeyHandler != null && KeyHandler(keyData))
                    return true;
                return base.ProcessDialogKey(keyData);
            }
        }
    }

    /// <summary>
    /// Keeps the selection apart from the combo text, which is only written from it; teachers are
    /// matched by Id, and their order in the selection list is the order they were checked.
    /// </summary>
    internal sealed class TeacherPicker {
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
        private const int EM_SETCUEBANNER = 0x1501;
        private const int RowHeight = 26;

        private readonly System.Windows.Forms.ComboBox combo;
        /// <summary>
        /// Filled by SetPersons; Fill lists these entries below the selected teachers.
        /// </summary>
        private readonly List<Entry> all = new List<Entry>();
        private readonly List<TrainingTeacher> selected = new List<TrainingTeacher>();
        private readonly Action changed;
        private System.Windows.Forms.ToolStripDropDown popup;
        private System.Windows.Forms.CheckedListBox list;
        private System.Windows.Forms.TextBox search;
        private System.Windows.Forms.Label hint;
        private bool busy;

        /// <summary>
        /// Returns a copy, so callers cannot change the picker's list.
        /// </summary>
        public List<TrainingTeacher> Selected { get { return selected.ToList(); } }

        public static TeacherPicker Attach(System.Windows.Forms.ComboBox combo, Action changed) {
            return new TeacherPicker(combo, changed);
        }

        DateTime closedAt = DateTime.MinValue;

        TeacherPicker(System.Windows.Forms.ComboBox combo, Action changed) {
            this.combo = combo;
            this.changed = changed;
            combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            combo.DropDownHeight = 1;
            combo.DropDownWidth = 1;
            // Swallowing key presses means the combo text changes only through ShowText.
            combo.KeyPress += (s, e) => e.Handled = true;
            combo.DropDown += (s, e) => combo.BeginInvoke(new Action(() => {
                combo.DroppedDown = false;
                if ((DateTime.Now - closedAt).TotalMilliseconds > 250)
                    Show();
            }));
            combo.Disposed += (s, e) => {
                if (popup != null)
                    popup.Dispose();
                popup = null;
            };
        }

        /// <summary>
        /// Replaces the person list without touching the selection or the open list; the next Fill
        /// uses it. A person named X with code 123 shows as "X  (123)", and a search can match on
        /// name, code, CustomerCod or PeronalCode.
        /// </summary>
        public void SetPersons(IEnumerable<LetterDb.PersonRow> persons) {
            all.Clear();
            foreach (var p in persons) {
                string name = (p.CustomerName ?? "").Trim();
                string code = (p.CustomerNationalCod ?? "").Trim();
                all.Add(new Entry {
                    Id = p.CustomerID,
                    Name = name,
                    Text = name + (code.Length > 0 ? "  (" + code + ")" : ""),
                    Haystack = name + " " + code + " " + p.CustomerCod + " " + p.PeronalCode
                });
            }
        }

        /// <summary>
        /// Skips Id 0 and repeated Ids, keeping the first one seen; it does not call the changed
        /// callback.
        /// </summary>
        public void SetSelected(IEnumerable<TrainingTeacher> teachers) {
            selected.Clear();
            foreach (var t in teachers) {
                if (t.Id != 0 && !selected.Any(x => x.Id == t.Id))
                    selected.Add(t);
            }
            ShowText();
        }

        /// <summary>
        /// Names are joined with the same Arabic comma and space as LocationPicker, then passed
        /// through clsDigits.Convert.
        /// </summary>
        void ShowText() {
            combo.Text = clsDigits.Convert(string.Join("، ", selected.Select(t => t.Name)));
        }

        /// <summary>
        /// Returns null when no person has that Id.
        /// </summary>
        string NameOf(long id) {
            var e = all.FirstOrDefault(x => x.Id == id);
            return e != null ? e.Name : null;
        }

        /// <summary>
        /// Setting search.Text raises TextChanged only if the text actually changes, so Fill is
        /// also called directly to make sure the list is refilled on every open.
        /// </summary>
        void Show() {
            if (!combo.Enabled || combo.Parent == null)
                return;
            if (popup == null)
                Build();
            search.Text = "";
            Fill();

            var r = combo.Parent.RectangleToScreen(combo.Bounds);
            var wa = System.Windows.Forms.Screen.FromControl(combo).WorkingArea;
            // Always 8 rows: tall = 50+208+8+24 = 290, where the extra 24 is the hint label.
            int width = Math.Max(r.Width, 320);
            int rows = 8;
            int tall = 50 + rows * RowHeight + 8 + 24;
            popup.Items[0].Size = new System.Drawing.Size(width, tall);

            var p = new System.Drawing.Point(combo.RightToLeft == System.Windows.Forms.RightToLeft.Yes
                ? r.Right - width : r.Left, r.Bottom + 4);
            if (p.Y + tall > wa.Bottom)
                p.Y = Math.Max(wa.Top, r.Top - 4 - tall);
            p.X = Math.Max(wa.Left, Math.Min(p.X, wa.Right - width));
            popup.Show(p);
        }

        void Fill() {
            var words = clsSearchWords.Split(search.Text);
            busy = true;
            list.Items.Clear();
            foreach (var t in selected) {
                var e = all.FirstOrDefault(x => x.Id == t.Id)
                    ?? new Entry { Id = t.Id, Name = t.Name,
                        Text = t.Name + "  (غیرفعال)", Haystack = t.Name };
                if (words.Length == 0 || clsSearchWords.MatchesAll(e.Haystack, words))
                    list.Items.Add(e, true);
            }
            foreach (var e in all) {
                if (selected.Any(t => t.Id == e.Id))
                    continue;
                if (words.Length == 0 || clsSearchWords.MatchesAll(e.Haystack, words))
                    list.Items.Add(e, false);
            }
            busy = false;
            ShowHint();
        }

        /// <summary>
        /// With more than one teacher selected, the hint names the first one in the selection;
        /// otherwise it shows fixed text.
        /// </summary>
        void ShowHint() {
            hint.Text = selected.Count > 1
                ? "استاد اصلی: " + clsDigits.Convert(selected[0].Name)
                : "اولین استاد تیک‌خورده، استاد اصلی است";
        }

        void Build() {
            var font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, 178);
            var border = System.Drawing.Color.FromArgb(203, 213, 225);

            var host = new System.Windows.Forms.Panel {
                BackColor = System.Drawing.Color.White,
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                Padding = new System.Windows.Forms.Padding(8)
            };
            host.Paint += (s, e) => {
                using (var p = new System.Drawing.Pen(border))
                    e.Graphics.DrawRectangle(p, 0, 0, host.Width - 1, host.Height - 1);
            };
            var box = new System.Windows.Forms.Panel {
                Dock = System.Windows.Forms.DockStyle.Top,
                Height = 34,
                BackColor = System.Drawing.Color.FromArgb(248, 250, 252),
                Padding = new System.Windows.Forms.Padding(10, 8, 10, 4)
            };
            box.Paint += (s, e) => {
                using (var p = new System.Drawing.Pen(border))
                    e.Graphics.DrawRectangle(p, 0, 0, box.Width - 1, box.Height - 1);
            };
            search = new System.Windows.Forms.TextBox {
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                BackColor = box.BackColor,
                Font = font,
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                Dock = System.Windows.Forms.DockStyle.Fill,
                MaxLength = 100
            };
            search.HandleCreated += (s, e) =>
                { try { SendMessage(search.Handle, EM_SETCUEBANNER, (IntPtr)1, "جستجوی نام، کد ملی یا کد شخص"); } catch (TypeLoadException) { } }; // no user32 under Mono: no cue text
            // Refills on every keystroke; checked states survive because they are rebuilt from the
            // selection, not from the old list.
            search.TextChanged += (s, e) => Fill();
            box.Controls.Add(search);

            var gap = new System.Windows.Forms.Panel {
                Dock = System.Windows.Forms.DockStyle.Top,
                Height = 8,
                BackColor = System.Drawing.Color.White
            };
            hint = new System.Windows.Forms.Label {
                Dock = System.Windows.Forms.DockStyle.Bottom,
                Height = 24,
                Font = font,
                ForeColor = CheckFormKit.Muted,
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                TextAlign = System.Drawing.ContentAlignment.MiddleRight
            };

            list = new System.Windows.Forms.CheckedListBox {
                Dock = System.Windows.Forms.DockStyle.Fill,
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                CheckOnClick = true,
                IntegralHeight = false,
                Font = font,
                RightToLeft = System.Windows.Forms.RightToLeft.Yes,
                ItemHeight = RowHeight,
                TabStop = false
            };
            // Checking appends a teacher by Id, ignoring duplicates, and unchecking removes it, so
            // if the first teacher is unchecked the next one becomes first in the hint. Text, hint
            // and callback then update; the busy flag keeps Fill's own Items.Add calls from
            // getting here.
            list.ItemCheck += (s, e) => {
                if (busy)
                    return;
                var entry = (Entry)list.Items[e.Index];
                if (e.NewValue == System.Windows.Forms.CheckState.Checked) {
                    if (!selected.Any(t => t.Id == entry.Id))
                        selected.Add(new TrainingTeacher { Id = entry.Id, Name = entry.Name });
                } else {
                    selected.RemoveAll(t => t.Id == entry.Id);
                }
                ShowText();
                ShowHint();
                if (changed != null)
                    changed();
            };

            host.Controls.Add(list);
            host.Controls.Add(hint);
            host.Controls.Add(gap);
            host.Controls.Add(box);

            var frame = new System.Windows.Forms.ToolStripControlHost(host) {
                AutoSize = false,
                Margin = System.Windows.Forms.Padding.Empty,
                Padding = System.Windows.Forms.Padding.Empty
            };

            var drop = new KeyDropDown { KeyHandler = HandleKey };
            popup = drop;
            popup.RightToLeft = System.Windows.Forms.RightToLeft.No;
            popup.Padding = System.Windows.Forms.Padding.Empty;
            popup.AutoClose = true;
            popup.DropShadowEnabled = true;
            popup.Items.Add(frame);
            popup.Opened += (s, e) => {
                search.Focus();
                search.BeginInvoke(new Action(() => {
                    if (popup != null && popup.Visible)
                        search.Focus();
                }));
            };
            popup.Closed += (s, e) => closedAt = DateTime.Now;
        }

        /// <summary>
        /// Enter with search text and a selected row toggles that row; with search text and no
        /// selected row it checks row 0, which has no effect if row 0 is already a checked teacher.
        /// Clearing the search refills the full list through TextChanged. Enter with an empty
        /// search closes the popup.
        /// </summary>
        bool HandleKey(System.Windows.Forms.Keys key) {
            switch (key) {
                case System.Windows.Forms.Keys.Return:
                    if (list.SelectedIndex >= 0 && search.Text.Length > 0) {
                        int index = list.SelectedIndex;
                        list.SetItemChecked(index, !list.GetItemChecked(index));
                        search.Text = "";
                        return true;
                    }
                    if (search.Text.Length > 0 && list.Items.Count > 0) {
                        list.SetItemChecked(0, true);
                        search.Text = "";
                        return true;
                    }
                    popup.Close();
                    combo.Focus();
                    return true;
                case System.Windows.Forms.Keys.Escape:
                    popup.Close();
                    combo.Focus();
                    return true;
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Down:
                    if (list.Items.Count > 0)
                        list.SelectedIndex = Math.Max(0,
                            Math.Min(list.Items.Count - 1, list.SelectedIndex + (key == System.Windows.Forms.Keys.Down ? 1 : -1)));
                    return true;
                // As in LocationPicker, Space toggles only while the search box is empty.
                case System.Windows.Forms.Keys.Space:
                    if (search.Text.Length == 0 && list.SelectedIndex >= 0) {
                        list.SetItemChecked(list.SelectedIndex, !list.GetItemChecked(list.SelectedIndex));
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// CheckedListBox shows each item through ToString, so the row text is Text passed through
        /// clsDigits.Convert.
        /// </summary>
        sealed class Entry {
            public long Id;
            public string Name;
            public string Text;
            public string Haystack;
            public override string ToString() {
                return clsDigits.Convert(Text);
            }
        }

        /// <summary>
        /// Same key routing as LocationPicker's drop-down: handled keys stop here, and the rest
        /// reach the base class.
        /// </summary>
        sealed class KeyDropDown : System.Windows.Forms.ToolStripDropDown {
            public Func<System.Windows.Forms.Keys, bool> KeyHandler;
            protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) {
                if (KeyHandler != null && KeyHandler(keyData))
                    return true;
                return base.ProcessCmdKey(ref msg, keyData);
            }
            protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData) {
                if (KeyHandler != null && KeyHandler(keyData))
                    return true;
                return base.ProcessDialogKey(keyData);
            }
        }
    }
}
