/*
 * Lets users reorder and show or hide the columns of a RadGridView or DataGridView, and keeps that
 * choice per user as one string value per grid under HKEY_CURRENT_USER. Attach wraps the grid in
 * an adapter and snapshots the columns it will manage as the defaults. If a saved layout exists,
 * it merges that layout onto the defaults, hides clashing exclusive columns and applies the
 * result. ShowDialog later finds the adapter by control, lets the user edit a copy of the current
 * layout in a modal list, then enforces, applies and saves what was confirmed; Reset reapplies the
 * snapshot and deletes the saved value. A grid must go through Attach first, otherwise ShowDialog
 * returns false and Reset does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// دستهٔ جهانی مدیریت ستون\u200cهای جدول های RadGridView و DataGridView برنامه.
    /// <para>
    /// ترتیب و نمایش ستون\u200cها در «ترجیحات شخصی هر کاربر» (رجیستری
    /// HKEY_CURRENT_USER) حفظ می\u200cشود و در اجرای بعدی خودکار بازیابی می\u200cگردد.
    /// </para>
    /// <code>
    /// // در سازنده:
    /// clsGridColumns.Attach(grdMahsol, "mahsolList");
    ///
    /// // کلید:
    /// clsGridColumns.ShowDialog(this, grdMahsol);
    /// </code>
    /// </summary>
    public static class clsGridColumns
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER; each attached grid stores one string value
        /// here, named by the key passed to Attach.
        /// </summary>
        private const string RegistryPath = @"Software\NorroraSetting\GridColumns";

        /// <summary>
        /// Columns whose name starts with this prefix stay manageable in the dialog even when they
        /// are hidden at attach time.
        /// </summary>
        public const string CustomFieldPrefix = "cf_";

        /// <summary>
        /// Maps each attached grid control to its adapter; a ConditionalWeakTable entry does not
        /// keep the control alive, so entries for collected grids drop out without explicit
        /// removal.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, Adapter> Adapters = new ConditionalWeakTable<Control, Adapter>();

        /// <summary>
        /// One layout entry: the name used for matching and saving, the header shown in the dialog,
        /// and whether the column should be visible.
        /// </summary>
        private sealed class Column
        {
            public string Name;
            public string Header;
            public bool Visible;
        }

        /// <summary>
        /// Puts the two grid types behind one read (Current) and write (Apply) pair, plus the
        /// per-grid settings that Attach fills in.
        /// </summary>
        private abstract class Adapter
        {
            /// <summary>
            /// Name of the registry value that holds this grid's layout.
            /// </summary>
            public string Key;

            /// <summary>
            /// Names of columns hidden at attach time that must still appear in the dialog; it has
            /// to be filled before Defaults is taken, because the managed set is fixed on the first
            /// Current call.
            /// </summary>
            public HashSet<string> Optional = new HashSet<string>();

            /// <summary>
            /// Snapshot of Current taken in Attach before any saved layout is applied; Reset and
            /// the dialog's default button both return to it.
            /// </summary>
            public List<Column> Defaults;

            /// <summary>گروه\u200cهای ستون انحصاری (نمایش هم\u200cزمان آن\u200cها به دلیل تداخل داده غیر مجاز است)</summary>
            public List<string[]> Exclusive = new List<string[]>();

            /// <summary>
            /// Returns the managed columns in their present order, with their present header and
            /// visibility.
            /// </summary>
            public abstract List<Column> Current();

            /// <summary>
            /// Rearranges the managed columns to follow the given list and sets their visibility;
            /// columns outside the managed set keep their places.
            /// </summary>
            public abstract void Apply(List<Column> ordered);
        }

        /// <summary>
        /// RadGridView adapter, where order means position in the Columns collection.
        /// </summary>
        private sealed class RadAdapter : Adapter
        {
            private readonly RadGridView grid;
            /// <summary>
            /// Names of the managed columns, computed once on the first Customizable call and never
            /// refreshed, so a column added later is managed only if its name was already in the
            /// set.
            /// </summary>
            private HashSet<string> fixedNames;

            public RadAdapter(RadGridView grid)
            {
                this.grid = grid;
            }

            /// <summary>
            /// A column is managed if it was visible at the first call, carries the custom-field
            /// prefix, or is listed in Optional; a column hidden at that moment that passes neither
            /// other test never reaches the dialog. The result keeps the order of grid.Columns.
            /// </summary>
            private List<GridViewDataColumn> Customizable()
            {
                if (fixedNames == null)
                {
                    fixedNames = new HashSet<string>(
                        grid.Columns.Where(c => c.IsVisible || (c.Name ?? "").StartsWith(CustomFieldPrefix) || Optional.Contains(c.Name)).Select(c => c.Name));
                }

                return grid.Columns.Where(c => fixedNames.Contains(c.Name)).ToList();
            }

            public override List<Column> Current()
            {
                return Customizable().Select(c => new Column
                {
                    Name = c.Name,
                    Header = c.HeaderText,
                    Visible = c.IsVisible
                }).ToList();
            }

            /// <summary>
            /// Collects the collection positions of the managed columns in ascending order and
            /// sends the i-th entry of ordered to the i-th smallest position, so the managed
            /// columns only trade places among their own slots. For example, with managed columns
            /// at positions 1, 3 and 4 and ordered C, A, B, C targets 1, A targets 3 and B targets
            /// 4.
            /// </summary>
            public override void Apply(List<Column> ordered)
            {
                HashSet<string> names = new HashSet<string>(ordered.Select(o => o.Name));
                List<GridViewDataColumn> columns = grid.Columns.Where(c => names.Contains(c.Name)).ToList();
                List<int> indices = columns
                    .Select(c => grid.Columns.IndexOf(c))
                    .OrderBy(i => i)
                    .ToList();

                // Both bounds matter because names in ordered that match no grid column make
                // indices shorter than ordered.
                for (int i = 0; i < ordered.Count && i < indices.Count; i++)
                {
                    GridViewDataColumn column = grid.Columns[ordered[i].Name];
                    if (column == null)
                    {
                        continue;
                    }

                    // Read afresh on each pass, because earlier moves shift the positions of the
                    // columns between source and target.
                    int current = grid.Columns.IndexOf(column);
                    if (current != indices[i])
                    {
                        grid.Columns.Move(current, indices[i]);
                    }

                    column.IsVisible = ordered[i].Visible;
                }
            }
        }

        /// <summary>
        /// Same contract as RadAdapter for a WinForms DataGridView, where order means DisplayIndex
        /// rather than position in Columns.
        /// </summary>
        private sealed class DgvAdapter : Adapter
        {
            private readonly DataGridView grid;
            private HashSet<string> fixedNames;

            public DgvAdapter(DataGridView grid)
            {
                this.grid = grid;
            }

            /// <summary>
            /// Falls back to DataPropertyName for columns without a Name, so unnamed bound columns
            /// can still be matched and saved.
            /// </summary>
            private static string NameOf(DataGridViewColumn c)
            {
                return string.IsNullOrEmpty(c.Name) ? c.DataPropertyName : c.Name;
            }

            /// <summary>
            /// Same managed-set rule as RadAdapter, but the result is sorted by DisplayIndex so
            /// that Current reports on-screen order.
            /// </summary>
            private List<DataGridViewColumn> Customizable()
            {
                if (fixedNames == null)
                {
                    fixedNames = new HashSet<string>(
                        grid.Columns.Cast<DataGridViewColumn>()
                            .Where(c => c.Visible || NameOf(c).StartsWith(CustomFieldPrefix) || Optional.Contains(NameOf(c))).Select(NameOf));
                }

                return grid.Columns.Cast<DataGridViewColumn>()
                    .Where(c => fixedNames.Contains(NameOf(c)))
                    .OrderBy(c => c.DisplayIndex)
                    .ToList();
            }

            public override List<Column> Current()
            {
                return Customizable().Select(c => new Column
                {
                    Name = NameOf(c),
                    Header = c.HeaderText,
                    Visible = c.Visible
                }).ToList();
            }

            /// <summary>
            /// Takes the DisplayIndex values of the managed columns in ascending order and gives
            /// the i-th smallest to the i-th entry of ordered; for example, display indices 2, 5
            /// and 6 with ordered C, A, B give C 2, A 5 and B 6.
            /// </summary>
            public override void Apply(List<Column> ordered)
            {
                HashSet<string> names = new HashSet<string>(ordered.Select(o => o.Name));
                List<DataGridViewColumn> columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => names.Contains(NameOf(c))).ToList();
                List<int> indices = columns.Select(c => c.DisplayIndex).OrderBy(i => i).ToList();

                for (int i = 0; i < ordered.Count && i < indices.Count; i++)
                {
                    // Searches only the columns collected above, so a name in ordered with no
                    // matching column is skipped.
                    DataGridViewColumn column = columns.FirstOrDefault(c => NameOf(c) == ordered[i].Name);
                    if (column == null)
                    {
                        continue;
                    }

                    column.Visible = ordered[i].Visible;
                    column.DisplayIndex = indices[i];
                }
            }
        }

        /// <summary>
        /// Attaches with no optional columns and no exclusive groups.
        /// </summary>
        public static void Attach(Control grid, string key)
        {
            Attach(grid, key, null, new string[0][]);
        }

        /// <summary>
        /// Optional and exclusive are copied onto the adapter before Defaults is taken, because the
        /// first Current call fixes which columns are managed.
        /// </summary>
        public static void Attach(Control grid, string key, string[] optional, params string[][] exclusive)
        {
            Adapter adapter;
            if (grid is RadGridView)
            {
                adapter = new RadAdapter((RadGridView)grid);
            }
            else if (grid is DataGridView)
            {
                adapter = new DgvAdapter((DataGridView)grid);
            }
            else
            {
                throw new ArgumentException("نوع جدول پشتیبانی نمی‌شود");
            }

            adapter.Key = key;
            if (optional != null)
            {
                adapter.Optional.UnionWith(optional);
            }
            if (exclusive != null)
            {
                adapter.Exclusive.AddRange(exclusive);
            }
            adapter.Defaults = adapter.Current();

            // ConditionalWeakTable.Add throws when the key already exists, so any earlier adapter
            // for this grid is removed first and a second Attach replaces it.
            Adapters.Remove(grid);
            Adapters.Add(grid, adapter);

            // Without a saved value the grid keeps its designer layout; otherwise the saved order
            // and visibility are merged onto the defaults, so columns added since the last save
            // still appear.
            List<Column> saved = Load(key);
            if (saved.Count > 0)
            {
                List<Column> layout = Merge(adapter.Defaults, saved);
                // A saved layout may show columns from two exclusive groups, so it is corrected
                // before being applied.
                Enforce(layout, adapter.Exclusive);
                adapter.Apply(layout);
            }
        }

        /// <summary>
        /// Finds the first exclusive group, in list order, that has a visible column, hides every
        /// column of all later groups, then stops; the earlier groups had nothing visible. For
        /// groups [A], [B], [C] with A hidden and B and C visible, B's group wins and C is hidden.
        /// If no group has a visible column, nothing changes.
        /// </summary>
        private static void Enforce(List<Column> columns, List<string[]> exclusive)
        {
            for (int i = 0; i < exclusive.Count; i++)
            {
                if (!columns.Any(c => c.Visible && exclusive[i].Contains(c.Name)))
                {
                    continue;
                }

                for (int j = i + 1; j < exclusive.Count; j++)
                {
                    foreach (Column c in columns.Where(c => exclusive[j].Contains(c.Name)))
                    {
                        c.Visible = false;
                    }
                }

                break;
            }
        }

        /// <summary>
        /// پنجرهٔ ابزار که توسط کلید «مدیر ترتیب و نمایش» فراخوان می\u200cشود
        /// (عنوان هر ستون از خود جدول به دست می\u200cآید.)
        /// پس از «تأیید» ترتیب و وضعیت نمایش به جدول اعمال و در تنظیمات کاربر جاری ذخیره می\u200cگردد.
        /// </summary>
        public static bool ShowDialog(IWin32Window owner, Control grid)
        {
            Adapter adapter;
            // Returns false when this grid was never attached.
            if (!Adapters.TryGetValue(grid, out adapter))
            {
                return false;
            }

            List<Column> current = adapter.Current();
            // Edit works on copies and returns null on cancel, so the grid and the registry stay
            // untouched unless the user confirms.
            List<Column> result = Edit(owner, current, adapter.Defaults, adapter.Exclusive);
            if (result == null)
            {
                return false;
            }

            // Enforce runs again on the confirmed list, so the exclusive rule holds however the
            // dialog left it.
            Enforce(result, adapter.Exclusive);
            adapter.Apply(result);
            // Stores the whole managed list, names and visibility in the confirmed order.
            Save(adapter.Key, result);
            return true;
        }

        /// <summary>
        /// ترتیب و نمایش جدول به حالت پیش فرض (همان حالت اولیه جدول) و حذف تنظیمات ذخیره\u200cشده در تنظیمات کاربر جاری.
        /// </summary>
        public static void Reset(Control grid)
        {
            Adapter adapter;
            if (!Adapters.TryGetValue(grid, out adapter))
            {
                return;
            }

            // Defaults was captured before any saved layout was applied, so this restores the
            // initial order and visibility.
            adapter.Apply(adapter.Defaults);

            try
            {
                // Opened writable; a missing subkey means nothing was saved. DeleteValue with
                // false does not throw for an absent value, and any other registry error is
                // ignored, so the grid stays restored.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath, true))
                {
                    if (key != null)
                    {
                        key.DeleteValue(adapter.Key, false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // ============================================================
        //  ذخیره\u200cسازی در رجیستری
        // ============================================================

        private static List<Column> Merge(List<Column> defaults, List<Column> saved)
        {
            // Saved entries come first, in saved order, keeping only names still among the
            // defaults; the header comes from the defaults and the visibility from the save.
            var result = new List<Column>();
            foreach (Column s in saved)
            {
                Column d = defaults.FirstOrDefault(x => x.Name == s.Name);
                if (d != null)
                {
                    result.Add(new Column { Name = d.Name, Header = d.Header, Visible = s.Visible });
                }
            }

            // Each default missing from the save is inserted right after the nearest earlier
            // default already in the result, or at the front if there is none. Example: defaults
            // A, B, C, D with saved C=1|A=0 give C, A; then B follows A, giving C, A, B; then D
            // follows C, giving C, D, A, B.
            for (int i = 0; i < defaults.Count; i++)
            {
                Column d = defaults[i];
                if (result.Any(x => x.Name == d.Name))
                {
                    continue;
                }

                int at = 0;
                for (int j = i - 1; j >= 0; j--)
                {
                    int index = result.FindIndex(x => x.Name == defaults[j].Name);
                    if (index >= 0)
                    {
                        at = index + 1;
                        break;
                    }
                }

                result.Insert(at, new Column { Name = d.Name, Header = d.Header, Visible = d.Visible });
            }

            return result;
        }

        private static List<Column> Load(string key)
        {
            // Parses the value Save writes: name=1 or name=0 items joined by '|'. A missing
            // subkey, a missing or non-string value, or a registry error yields an empty list,
            // which Attach treats as no saved layout.
            var result = new List<Column>();
            try
            {
                using (RegistryKey store = Registry.CurrentUser.OpenSubKey(RegistryPath))
                {
                    string value = store == null ? null : store.GetValue(key) as string;
                    if (string.IsNullOrEmpty(value))
                    {
                        return result;
                    }

                    foreach (string item in value.Split('|'))
                    {
                        // LastIndexOf keeps a name that itself contains '=' intact; items without
                        // '=' or with an empty name are dropped.
                        int separator = item.LastIndexOf('=');
                        if (separator <= 0)
                        {
                            continue;
                        }

                        // Header is left unset because Merge takes headers from the defaults;
                        // anything other than "1" after the separator reads as hidden.
                        result.Add(new Column
                        {
                            Name = item.Substring(0, separator),
                            Visible = item.Substring(separator + 1) == "1"
                        });
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        private static void Save(string key, List<Column> columns)
        {
            try
            {
                // CreateSubKey opens the subkey, or creates it if it is missing; write failures
                // are ignored, so the grid keeps the new layout for this run even if it is not
                // stored.
                using (RegistryKey store = Registry.CurrentUser.CreateSubKey(RegistryPath))
                {
                    store.SetValue(key, string.Join("|", columns.Select(c => c.Name + "=" + (c.Visible ? "1" : "0")).ToArray()));
                }
            }
            catch (Exception)
            {
            }
        }

        // ============================================================
        //  پنجرهٔ ابزار
        // ============================================================

        private static List<Column> Edit(IWin32Window owner, List<Column> current, List<Column> defaults, List<string[]> exclusive)
        {
            // The dialog edits copies, so cancelling leaves the caller's list and the grid
            // untouched; result stays null unless OK is pressed.
            var items = current.Select(c => new Column { Name = c.Name, Header = c.Header, Visible = c.Visible }).ToList();
            List<Column> result = null;

            using (Form form = new Form())
            {
                form.Text = "تنظیم ستون\u200cهای جدول";
                form.RightToLeft = RightToLeft.Yes;
                form.RightToLeftLayout = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = form.MinimizeBox = false;
                form.ShowInTaskbar = false;
                form.KeyPreview = true;
                form.ClientSize = new Size(380, 460);
                form.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
                form.BackColor = Color.FromArgb(243, 245, 249);

                Label note = new Label();
                note.Text = "ستون\u200cهایی که تیک دارند نمایش داده می\u200cشوند. با دکمه\u200cهای بالا و پایین ترتیب ستون\u200cها را عوض کنید" +
                            " (فیلدهای سفارشی پیش\u200cفرض پنهان\u200cاند).";
                // Joins the headers of each exclusive group that has columns in the dialog; the
                // warning is added only when at least two groups are non-empty, since one group
                // alone cannot clash.
                List<string> names = exclusive.Select(g => string.Join("، ",
                    items.Where(c => g.Contains(c.Name)).Select(c => c.Header).ToArray()))
                    .Where(t => t.Length > 0).Select(t => "«" + t + "»").ToList();
                if (names.Count > 1)
                {
                    note.Text += " ستون\u200cهای " + string.Join(" و ", names.ToArray()) + " با هم نمایش داده نمی\u200cشوند.";
                }
                note.AutoSize = false;
                note.ForeColor = Color.FromArgb(96, 110, 134);
                // The measured height of the wrapped note, plus a small margin, pushes the list
                // and buttons down, and the client height is recomputed so everything below still
                // fits.
                int noteHeight = TextRenderer.MeasureText(note.Text, form.Font,
                    new Size(356, int.MaxValue), TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak).Height + 4;
                note.Bounds = new Rectangle(12, 10, 356, noteHeight);

                int top = note.Bottom + 6;
                form.ClientSize = new Size(380, top + 402);

                CheckedListBox list = new CheckedListBox();
                list.CheckOnClick = true;
                list.IntegralHeight = false;
                list.Bounds = new Rectangle(12, top, 270, 340);
                list.BorderStyle = BorderStyle.FixedSingle;

                Button upButton = Small("▲ بالا", 290, top);
                Button downButton = Small("▼ پایین", 290, top + 38);
                Button resetOrder = Small("پیش\u200cفرض", 290, top + 76);
                Button save = Small("تأیید", 290, top + 302);
                Button cancel = Small("انصراف", 290, top + 340);
                save.DialogResult = DialogResult.OK;
                cancel.DialogResult = DialogResult.Cancel;
                form.AcceptButton = save;
                form.CancelButton = cancel;

                // Rebuilds the whole list from items and reselects the given row when it is in
                // range; reorders call it so the list always mirrors items.
                Action<int> refill = selected =>
                {
                    list.Items.Clear();
                    foreach (Column c in items)
                    {
                        list.Items.Add(c.Header, c.Visible);
                    }
                    if (selected >= 0 && selected < list.Items.Count)
                    {
                        list.SelectedIndex = selected;
                    }
                };
                refill(0);

                // نمایش هم\u200cزمان ستون\u200cهای انحصاری ممنوع است
                list.ItemCheck += (s, e) =>
                {
                    // ItemCheck fires before the box changes, so the new state is taken from
                    // e.NewValue and copied into items at once. Ticking a column of an exclusive
                    // group unticks every visible column of any other group; each SetItemChecked
                    // raises this handler again with an unchecked state, which updates items and
                    // returns early.
                    items[e.Index].Visible = e.NewValue == CheckState.Checked;
                    if (e.NewValue != CheckState.Checked)
                    {
                        return;
                    }

                    string[] group = exclusive.FirstOrDefault(g => g.Contains(items[e.Index].Name));
                    if (group == null)
                    {
                        return;
                    }

                    for (int i = 0; i < items.Count; i++)
                    {
                        if (i != e.Index && items[i].Visible && !group.Contains(items[i].Name)
                            && exclusive.Any(g => g.Contains(items[i].Name)))
                        {
                            list.SetItemChecked(i, false);
                        }
                    }
                };

                // Swaps the selected row with the row delta away and redraws with the moved item
                // still selected; it does nothing with no selection or at either end.
                Action<int> move = delta =>
                {
                    int i = list.SelectedIndex;
                    int j = i + delta;
                    if (i < 0 || j < 0 || j >= items.Count)
                    {
                        return;
                    }

                    Column temp = items[i];
                    items[i] = items[j];
                    items[j] = temp;
                    refill(j);
                };
                upButton.Click += (s, e) => move(-1);
                downButton.Click += (s, e) => move(1);
                resetOrder.Click += (s, e) =>
                {
                    // Reassigns the captured items variable to fresh copies of Defaults, so the
                    // other handlers and the OK result see the new list while Defaults itself is
                    // never edited.
                    items = defaults.Select(c => new Column { Name = c.Name, Header = c.Header, Visible = c.Visible }).ToList();
                    refill(0);
                };

                form.Controls.AddRange(new Control[] { note, list, upButton, downButton, resetOrder, save, cancel });

                if (form.ShowDialog(owner) == DialogResult.OK)
                {
                    result = items;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a flat white button of fixed 78 by 32 size at the given point; the dialog stacks
        /// these beside the list in 38-pixel steps.
        /// </summary>
        private static Button Small(string text, int x, int y)
        {
            Button button = new Button();
            button.Text = text;
            button.Bounds = new Rectangle(x, y, 78, 32);
            button.FlatStyle = FlatStyle.Flat;
            button.BackColor = Color.White;
            button.UseVisualStyleBackColor = false;
            button.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
            button.Cursor = Cursors.Hand;
            return button;
        }
    }
}
