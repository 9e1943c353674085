/*
 * Remembers the column widths a user drags in RadGridView and DataGridView grids and restores them
 * when those grids appear again. Install hooks Application.Idle, and each idle pass walks every
 * open form's control tree once, attaching handlers to each grid it finds. Each grid gets a
 * GridState whose registry value name joins the form's full type name and the grid name.
 * Mouse-driven width changes start a 400 ms timer that writes every visible width. Binding or
 * column changes queue a re-apply of the stored widths on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// ثبت خودکار عرض ستون گریدها برای هر فرم.
    /// هر گرید با کلید «نام‌فرم|نام‌گرید» جداگانه در رجیستری ذخیره و بازیابی می‌شود.
    /// بدون دست‌زدن به فرم‌ها: با هر بار Application.Idle گریدهای باز را می‌بیند.
    /// </summary>
    public static class clsGridLayout
    {
        /// <summary>
        /// Widths are kept as one string value per form/grid key under this subkey of
        /// HKEY_CURRENT_USER.
        /// </summary>
        private const string RegistryPath = @"Software\NorroraSetting\GridLayouts";
        private const int SaveDelay = 400;

        /// <summary>
        /// Guards Install, so the Idle handler is added at most once.
        /// </summary>
        private static bool bolInstalled;
        /// <summary>
        /// Controls already scanned. The weak table lets closed forms and their controls be
        /// collected without any unhooking.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, object> Seen = new ConditionalWeakTable<Control, object>();
        /// <summary>
        /// A per-form counter that names unnamed grids "#0", "#1", … in the order Attach meets
        /// them.
        /// </summary>
        private static readonly ConditionalWeakTable<Form, Counter> Counters = new ConditionalWeakTable<Form, Counter>();

        private sealed class Counter { public int Next; }

        /// <summary>
        /// Applying hides Apply's own width changes from MarkDirty. ApplyPending merges queued
        /// re-applies into one. Dirty marks unsaved user changes. MouseIsDown is only set for
        /// DataGridView.
        /// </summary>
        private sealed class GridState
        {
            public Control Grid;
            public string Key;
            public bool Applying;
            public bool ApplyPending;
            public bool Dirty;
            public bool MouseIsDown;
            public Timer SaveTimer;
        }

        public static void Install()
        {
            if (bolInstalled) return;
            bolInstalled = true;
            Application.Idle += OnIdle;
        }

        /// <summary>
        /// آیا برای این فرم/گرید عرض ستون ذخیره‌شده‌ای در رجیستری هست؟
        /// </summary>
        public static bool HasSaved(Form owner, Control grid)
        {
            // An unnamed grid is looked up as "#0", the name Attach gives the first unnamed grid
            // on a form.
            string name = !string.IsNullOrEmpty(grid.Name) ? grid.Name : "#0";
            return Load(owner.GetType().FullName + "|" + name).Count > 0;
        }

        private static void OnIdle(object sender, EventArgs e)
        {
            // Exceptions are swallowed, so a failure does not escape the idle handler and later
            // idle passes still run.
            try
            {
                List<Form> forms = new List<Form>();
                foreach (Form f in Application.OpenForms)
                    forms.Add(f);
                foreach (Form f in forms)
                    Scan(f, f);
            }
            catch (Exception) { }
        }

        private static void Scan(Control c, Form owner)
        {
            // A form seen before returns here at once, so its tree is not walked again.
            if (Seen.TryGetValue(c, out object _)) return;
            Seen.Add(c, null);

            // Controls added after the first walk, which the Seen check would never revisit, are
            // caught by this handler.
            c.ControlAdded += (s, ev) => Scan(ev.Control, owner);

            if (c is RadGridView || c is DataGridView)
                Attach(c, owner);

            foreach (Control child in c.Controls)
                Scan(child, owner);
        }

        private static void Attach(Control grid, Form owner)
        {
            try
            {
                if (!Counters.TryGetValue(owner, out var counter))
                {
                    counter = new Counter();
                    Counters.Add(owner, counter);
                }

                string name;
                // For example, a form's second unnamed grid gets "#1" and the key
                // "Namespace.FormType|#1".
                if (string.IsNullOrEmpty(grid.Name))
                    name = "#" + counter.Next++;
                else
                    name = grid.Name;
                GridState b = new GridState
                {
                    Grid = grid,
                    Key = owner.GetType().FullName + "|" + name
                };

                if (grid is RadGridView rg)
                {
                    // Width changes may lead to a save. New columns or a rebind start at default
                    // widths, so the saved widths are applied again.
                    rg.ColumnWidthChanged += (a, c) => MarkDirty(b);
                    rg.ViewColumnsChanged += (a, c) => ScheduleApply(b);
                    rg.DataBindingComplete += (a, c) => ScheduleApply(b);
                }
                else
                {
                    DataGridView dgv = (DataGridView)grid;
                    dgv.ColumnWidthChanged += (a, c) => MarkDirty(b);
                    dgv.MouseDown += (a, c) => b.MouseIsDown = true;
                    // Clearing the flag is deferred through BeginInvoke, so width events raised
                    // while the release is still being handled count as a drag.
                    dgv.MouseUp += (a, c) => b.Grid.BeginInvoke((Action)(() => { b.MouseIsDown = false; }));
                    dgv.ColumnAdded += (a, c) => ScheduleApply(b);
                    dgv.DataBindingComplete += (a, c) => ScheduleApply(b);
                }

                // The timer cannot fire once the grid is gone, so pending dirty widths are written
                // now. SaveTimer exists only after a user drag.
                grid.Disposed += (a, c) =>
                {
                    if (b.SaveTimer != null)
                    {
                        if (b.Dirty) Save(b);
                        b.SaveTimer.Dispose();
                        b.SaveTimer = null;
                    }
                };

                // Restores widths for the columns the grid already has.
                Apply(b);
            }
            catch (Exception) { }
        }

        private static void ScheduleApply(GridState b)
        {
            // Skipped if a re-apply is already queued, or while Apply runs, since its own width
            // changes raise these events. Also skipped before the handle exists, because
            // BeginInvoke needs one.
            if (b.ApplyPending || b.Applying || !b.Grid.IsHandleCreated) return;
            b.ApplyPending = true;
            b.Grid.BeginInvoke((Action)(() =>
            {
                b.ApplyPending = false;
                Apply(b);
            }));
        }

        private static void Apply(GridState b)
        {
            var saved = Load(b.Key);
            // With nothing stored, the grid is left untouched.
            if (saved.Count == 0) return;
            b.Applying = true;
            try
            {
                if (b.Grid is RadGridView rg)
                {
                    foreach (var col in new List<GridViewDataColumn>(Columns(rg)))
                    {
                        // Zero or negative stored widths are ignored. A stored 80 with MinWidth
                        // 100 gives 100.
                        if (saved.TryGetValue(ColumnKey(col, rg), out int w) && w > 0 && col.Width != w)
                            col.Width = Math.Max(w, col.MinWidth);
                    }
                    return;
                }
                DataGridView dgv = (DataGridView)b.Grid;
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    if (!saved.TryGetValue(ColumnKey(col), out int w) || w <= 0) continue;
                    // For fill columns the stored number is a FillWeight proportion, not pixels,
                    // matching what Save writes.
                    if (IsFill(dgv, col)) col.FillWeight = w;
                    else col.Width = Math.Max(w, col.MinimumWidth);
                }
            }
            catch (Exception) { }
            finally
            {
                b.Applying = false;
            }
        }

        private static void MarkDirty(GridState b)
        {
            // فقط وقتی کاربر با موس عرض ستون را تغییر می‌دهد ذخیره شود.
            if (b.Applying || !b.MouseIsDown && (Control.MouseButtons & MouseButtons.Left) == 0) return;
            b.Dirty = true;
            if (b.SaveTimer == null)
            {
                b.SaveTimer = new Timer { Interval = SaveDelay };
                b.SaveTimer.Tick += (a, c) =>
                {
                    b.SaveTimer.Stop();
                    Save(b);
                };
            }
            // Restarting the countdown means a drag that fires many width events saves once, 400
            // ms after the last one.
            b.SaveTimer.Stop();
            b.SaveTimer.Start();
        }

        private static void Save(GridState b)
        {
            b.Dirty = false;
            try
            {
                // Starting from the stored entries keeps the old widths of hidden columns instead
                // of dropping them.
                var saved = Load(b.Key);
                if (b.Grid is RadGridView rg)
                {
                    foreach (var col in Columns(rg))
                    {
                        if (!col.IsVisible) continue;
                        saved[ColumnKey(col, rg)] = col.Width;
                    }
                }
                else
                {
                    DataGridView dgv = (DataGridView)b.Grid;
                    foreach (DataGridViewColumn col in dgv.Columns)
                    {
                        if (!col.Visible) continue;
                        // Fill weights are rounded, e.g. 33.4 is stored as 33.
                        saved[ColumnKey(col)] = IsFill(dgv, col) ? (int)Math.Round(col.FillWeight) : col.Width;
                    }
                }

                // The format is "key=width" pairs joined by '|', e.g. "Name=120|#2=80".
                var sb = new System.Text.StringBuilder();
                foreach (var kv in saved)
                {
                    if (sb.Length > 0) sb.Append('|');
                    sb.Append(kv.Key).Append('=').Append(kv.Value);
                }
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(RegistryPath))
                    k.SetValue(b.Key, sb.ToString(), RegistryValueKind.String);
            }
            catch (Exception) { }
        }

        private static Dictionary<string, int> Load(string key)
        {
            var d = new Dictionary<string, int>();
            try
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(RegistryPath))
                {
                    string s = k == null ? null : k.GetValue(key) as string;
                    if (string.IsNullOrEmpty(s)) return d;
                    foreach (string part in s.Split('|'))
                    {
                        // LastIndexOf keeps a key containing '=' intact. A part with no '=' or an
                        // empty key is skipped, and so is any width that does not parse.
                        int eq = part.LastIndexOf('=');
                        if (eq <= 0) continue;
                        if (int.TryParse(part.Substring(eq + 1), out int w))
                            d[part.Substring(0, eq)] = w;
                    }
                }
            }
            catch (Exception) { }
            return d;
        }

        /// <summary>
        /// Only data columns are yielded, so other RadGridView column types are neither saved nor
        /// restored.
        /// </summary>
        private static IEnumerable<GridViewDataColumn> Columns(RadGridView grid)
        {
            foreach (GridViewColumn col in grid.MasterTemplate.Columns)
                if (col is GridViewDataColumn dc)
                    yield return dc;
        }

        /// <summary>
        /// The key falls back from Name to FieldName, then to the column's position, e.g. "#3".
        /// </summary>
        private static string ColumnKey(GridViewDataColumn col, RadGridView grid)
        {
            if (!string.IsNullOrEmpty(col.Name)) return col.Name;
            if (!string.IsNullOrEmpty(col.FieldName)) return col.FieldName;
            return "#" + grid.MasterTemplate.Columns.IndexOf(col);
        }

        private static string ColumnKey(DataGridViewColumn col)
        {
            if (string.IsNullOrEmpty(col.Name)) return "#" + col.Index;
            return col.Name;
        }

        private static bool IsFill(DataGridView dgv, DataGridViewColumn col)
        {
            // A column's own AutoSizeMode wins. NotSet falls back to the grid-wide
            // AutoSizeColumnsMode.
            DataGridViewAutoSizeColumnMode m = col.AutoSizeMode;
            if (m == DataGridViewAutoSizeColumnMode.NotSet)
                return dgv.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill;
            return m == DataGridViewAutoSizeColumnMode.Fill;
        }
    }
}
