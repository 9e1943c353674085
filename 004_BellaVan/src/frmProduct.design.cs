/*
 * Lets the user customise the product form's layout and fill in its custom fields. Card layouts
 * are saved, reverted and reset against a stored profile, and product values are read from and
 * written to custom field inputs. In design mode, an application-wide message filter takes over
 * mouse and keyboard input so cards can be moved and resized. Every change is recorded as a
 * snapshot for undo and redo. EnterDesignMode and ExitDesignMode share _designMode, _layoutItems,
 * _hiddenTabs, _history, _drag, _selected and _paintHooked, and must be called as a pair. Every
 * exit from design mode either saves or reverts the layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    // سفارشی‌سازی فرم کالا: جابجایی/اندازه‌دهی کارت‌ها، فرم تنظیمات و فیلدهای سفارشی
    public partial class frmProduct : frmJaltelin
    {
        #region ذخیره و بازگردانی

        /// <summary>
        /// Writes one row per item that differs from its default placement or is hidden, disabled
        /// or hidden by default. Locked items that cannot even be resized are never written.
        /// Afterwards the in-memory saved layout is replaced by exactly the rows written.
        /// </summary>
        private void SaveCurrentLayoutCore()
        {
            HashSet<int> allowedCustomFields = null;          // نبود جدول فیلدها نیتِ حذف نیست
            try
            {
                // If reading the field list throws, the set stays null and no custom field is
                // filtered out.
                allowedCustomFields = new HashSet<int>(
                    clsProductCustomization.AllFields().Select(f => f.FieldID));
            }
            catch (Exception) { }

            List<ProductLayoutItem> rows = new List<ProductLayoutItem>();
            foreach (LayoutItem item in _layoutItems)
            {
                // Fully locked items cannot change, so there is nothing to store for them.
                if (item.Locked && !item.ResizeOnly)
                    continue;
                if (item.IsCustomField && allowedCustomFields != null
                    && !allowedCustomFields.Contains(item.Field.FieldID))
                    continue;                                 // فیلد حذف/غیرفعال‌شده

                // Grid-managed items get their position from the grid, so they never count as
                // moved.
                bool moved = !item.GridManaged && item.Parent != item.DefaultParent;
                // Custom fields always count as resized, so their bounds are always stored. Other
                // items count as resized when any member has no recorded default bounds or its
                // current bounds differ from the default.
                bool resized = item.IsCustomField ||
                    (!item.GridManaged && item.Members.Any(
                        c => !item.DefaultBounds.TryGetValue(c, out Rectangle d) || d != c.Bounds));

                // Hidden or disabled items are written even when unmoved, so their state survives;
                // by-default-hidden items are written too.
                if (moved || resized || item.Hidden || item.Disabled || IsDefaultHidden(item))
                {
                    // ContainerName is empty unless the item moved, and Bounds is empty unless it
                    // moved or resized.
                    rows.Add(new ProductLayoutItem
                    {
                        ItemKey       = item.Key,
                        ContainerName = moved && item.Parent != null ? item.Parent.Name : "",
                        Bounds        = moved || resized ? SerializeBounds(item) : "",
                        Hidden        = item.Hidden,
                        Disabled      = item.Disabled
                    });
                }
            }

            // Hidden built-in tabs are stored as extra rows whose key is the page name prefixed
            // with "tab:".
            foreach (RadPageViewPage page in _hiddenTabs)
                rows.Add(new ProductLayoutItem { ItemKey = "tab:" + page.Name, Hidden = true });

            clsProductCustomization.SaveLayout(clsProductCustomization.Profile, rows);
            // ToDictionary throws if two rows share an ItemKey.
            _savedLayout = rows.ToDictionary(i => i.ItemKey, i => i);
        }

        /// <summary>
        /// Resets every control to its default first, so the saved rows apply on a clean base. If
        /// loading fails, the error is logged and the previous _savedLayout is applied instead.
        /// </summary>
        private void RevertLayout()
        {
            RestoreDefaults();
            try { _savedLayout = clsProductCustomization.Layout(clsProductCustomization.Profile); }
            catch (Exception ex) { clsErrorLog.Write(ex, "چیدمان فرم کالا"); }
            ApplySavedLayout();
        }

        /// <summary>
        /// Asks for confirmation with No as the default button. If clearing the stored layout
        /// fails, the form is left untouched.
        /// </summary>
        private void ResetWholeLayout()
        {
            if (AppMessageBox.Show(
                    "جای همه کنترل‌ها، نمایش و فعال بودن آنها و تب‌های اصلی به حالت پیش‌فرض برگردد؟\n(فیلدها و تب‌های سفارشی و مقدارهایشان حذف نمی‌شوند.)",
                    "بازگشت به چیدمان پیش‌فرض",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                != DialogResult.Yes) return;

            try { clsProductCustomization.ResetLayout(clsProductCustomization.Profile); }
            catch (Exception ex)
            {
                AppMessageBox.Show("چیدمان پیش‌فرض ذخیره نشد:\n" + ex.Message,
                    "سفارشی‌سازی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Design mode is left without saving, which reverts to the now-cleared layout, before
            // everything is rebuilt.
            if (_designMode) ExitDesignMode(false);
            ReloadCustomization();
        }

        #endregion

        #region فرم سفارشی‌سازی

        /// <summary>
        /// OK and Yes both save the layout; Yes also opens design mode afterwards; any other result
        /// reverts.
        /// </summary>
        private void OpenCustomizeDialog()
        {
            if (_designMode) ExitDesignMode(true);      // اگر حالت جابجایی باز بود، ذخیره و بسته شود

            // The matching EndLayoutChange is in the finally block, so it runs even when saving
            // throws.
            BeginLayoutChange();
            DialogResult result;
            try
            {
                using (frmProductCustomize dlg = new frmProductCustomize(this))
                    result = dlg.ShowDialog(this);
                if (result == DialogResult.OK || result == DialogResult.Yes)
                    SaveCurrentLayout();
                else
                    RevertLayout();                     // انصراف: چیدمان ذخیره‌شده برمی‌گردد
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "سفارشی‌سازی فرم کالا");
                AppMessageBox.Show("ذخیره تنظیمات با خطا روبرو شد:\n" + ex.Message,
                    "سفارشی‌سازی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // After a failure the result is forced to Cancel so design mode is not entered.
                result = DialogResult.Cancel;
            }
            finally { EndLayoutChange(); }

            // ذخیره و جابجایی جای کنترل‌ها
            if (result == DialogResult.Yes) EnterDesignMode();
        }

        /// <summary>
        /// Saves before reloading so the reload reads the layout just written.
        /// </summary>
        internal void CommitAndReload()
        {
            SaveCurrentLayout();
            ReloadCustomization();
        }

        #endregion

        #region مقدار فیلدها

        /// <summary>
        /// Returns the trimmed default value, or an empty string when none is set. For date fields,
        /// a default of the local word for today or "today" (any case) becomes the current date
        /// converted to the Persian calendar.
        /// </summary>
        internal static string DefaultValueOf(ProductCustomField field)
        {
            string def = (field.DefaultValue ?? "").Trim();
            if (field.FieldType == ProductFieldType.Date &&
                (def == "امروز" || def.ToLower() == "today"))
                return clsPublic.ConvertEnglishDateToPersianDate(DateTime.Now);
            return def;
        }

        /// <summary>
        /// Turns an input's contents into the stored form. Yes/No combos map index 1 to "1" and
        /// index 2 to "0"; index 0 is the blank choice and gives an empty string.
        /// </summary>
        private static string ReadInput(LayoutItem item)
        {
            ProductCustomField f = item.Field;
            if (item.Input is ComboBox combo)           // بله/خیر یا فهرست
            {
                if (f.FieldType == ProductFieldType.YesNo)
                    return combo.SelectedIndex == 1 ? "1" : combo.SelectedIndex == 2 ? "0" : "";
                // For list combos, index 0 is the blank entry; any other selection is stored as
                // its item text.
                return combo.SelectedIndex <= 0 ? "" : combo.SelectedItem.ToString();
            }

            string text = (item.Input.Text ?? "").Trim();
            if (text.Length == 0) return "";
            // Numbers that parse are stored in invariant culture; for example, a parsed value of
            // 1234.5 is stored as "1234.5". Text that does not parse falls through and is stored
            // as typed.
            if (f.IsNumeric && clsProductCustomization.TryNumber(text, out decimal n))
                return n.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // A date that cannot be normalised is kept as typed; ValidateCustomFields is what
            // rejects it.
            if (f.FieldType == ProductFieldType.Date)
                return clsProductCustomization.NormalizeDate(text) ?? text;
            return text;
        }

        /// <summary>
        /// The reverse of ReadInput: shows a stored value in its input, treating null as empty.
        /// </summary>
        private static void WriteInput(LayoutItem item, string stored)
        {
            stored = stored ?? "";
            ProductCustomField f = item.Field;
            if (item.Input is ComboBox combo)
            {
                if (f.FieldType == ProductFieldType.YesNo)
                {
                    // Accepts both the numeric codes and the localised yes/no words; anything else
                    // selects the blank entry 0.
                    combo.SelectedIndex = stored == "1" || stored == "بله" ? 1
                        : (stored == "0" || stored == "خیر" ? 2 : 0);
                    return;
                }
                // A stored value no longer in the list is appended, so existing data is still
                // shown instead of being lost.
                int idx = combo.Items.IndexOf(stored);
                if (idx < 0 && stored.Length > 0)
                {
                    combo.Items.Add(stored);            // مقدار حذف‌شده از فهرست همچنان دیده شود
                    idx = combo.Items.Count - 1;
                }
                // An empty stored value gives -1 from IndexOf and is clamped to the blank entry 0.
                combo.SelectedIndex = Math.Max(0, idx);
                return;
            }

            // مبلغ سه رقم به سه رقم جدا شود
            if (f.FieldType == ProductFieldType.Amount &&
                clsProductCustomization.TryNumber(stored, out decimal n))
                item.Input.Text = n.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture);
            else
                item.Input.Text = stored;
        }

        /// <summary>
        /// Keyed by FieldID; if two items share a field, the later one wins.
        /// </summary>
        private Dictionary<int, string> CollectCustomValues()
        {
            Dictionary<int, string> values = new Dictionary<int, string>();
            foreach (LayoutItem item in CustomFieldItems())
                values[item.Field.FieldID] = ReadInput(item);
            return values;
        }

        /// <summary>
        /// Used for a new product: every custom input gets its field's default value, with "today"
        /// already resolved.
        /// </summary>
        private void ClearCustomValues()
        {
            foreach (LayoutItem item in CustomFieldItems())
                WriteInput(item, DefaultValueOf(item.Field));
        }

        /// <summary>
        /// If reading fails, the error is logged and every field shows as empty. Fields with no
        /// stored value also get an empty string, not their default.
        /// </summary>
        private void LoadCustomValues(long productId)
        {
            Dictionary<int, string> values;
            try { values = clsProductCustomization.Values(productId); }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن فیلدهای سفارشی کالا"); values = new Dictionary<int, string>(); }

            foreach (LayoutItem item in CustomFieldItems())
                WriteInput(item, values.TryGetValue(item.Field.FieldID, out string v) ? v : "");
        }

        // بررسی مقدار فیلدهای سفارشی پیش از ذخیره
        private bool ValidateCustomFields()
        {
            // Stops at the first invalid field. It switches to that field's tab, shows the message
            // and focuses the input.
            foreach (LayoutItem item in CustomFieldItems())
            {
                ProductCustomField f = item.Field;
                // Text inputs are checked on their raw trimmed text; combos go through ReadInput
                // so their index is mapped to the stored value.
                string raw = item.Input is ComboBox ? ReadInput(item) : (item.Input.Text ?? "").Trim();

                string error = null;
                // فیلد ناپیدا یا غیرفعال الزام ندارد
                if (raw.Length == 0)
                { if (f.Required && !item.Hidden && !item.Disabled && !item.CodeHidden)
                      error = "وارد کردن «" + f.Caption + "» الزامیست."; }
                else if (f.IsNumeric && !clsProductCustomization.TryNumber(raw, out decimal _))
                    error = "مقدار «" + f.Caption + "» باید عدد باشد.";
                else if (f.FieldType == ProductFieldType.Date && clsProductCustomization.NormalizeDate(raw) == null)
                    error = "تاریخ «" + f.Caption + "» معتبر نیست؛ به شکل 1403/05/20 وارد کنید.";

                // PageOf finds the enclosing tab; if there is none, only the message and focus
                // happen.
                if (error != null)
                {
                    RadPageViewPage owner = PageOf(item.Input);
                    if (owner != null) radPageView1.SelectedPage = owner;
                    AppMessageBox.Show(error, f.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    item.Input.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing for an unsaved product id (zero or less) or when the form has no custom
        /// fields. A failure is reported as a warning but not rethrown, since the product row
        /// itself is already saved.
        /// </summary>
        private void SaveCustomValues(long productId)
        {
            if (productId <= 0 || !CustomFieldItems().Any()) return;
            try { clsProductCustomization.SaveValues(productId, CollectCustomValues()); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره فیلدهای سفارشی کالا");
                AppMessageBox.Show("کالا ذخیره شد ولی مقدار فیلدهای سفارشی ذخیره نشد:\n" + ex.Message,
                    "فیلدهای سفارشی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Walks up the parent chain and returns the nearest tab page, or null if there is none.
        /// </summary>
        private static RadPageViewPage PageOf(Control c)
        {
            for (; c != null; c = c.Parent)
                if (c is RadPageViewPage page) return page;
            return null;
        }

        #endregion

        #region حالت جابجایی کنترل‌ها

        /// <summary>
        /// Calling it twice does nothing. BeginLayoutChange here is matched by EndLayoutChange in
        /// ExitDesignMode.
        /// </summary>
        private void EnterDesignMode()
        {
            if (_designMode) return;
            BeginLayoutChange();
            _designMode = true;
            _selected = null;

            foreach (LayoutItem item in _layoutItems)
            {
                ApplyState(item);
                // Each card's frame is painted by its parent container, so every parent gets the
                // paint handler.
                if (item.Parent != null) HookDesignPaint(item.Parent);
            }
            // کنترل‌های مخفی هم در حالت جابجایی جا بگیرند
            foreach (LayoutItem custom in _layoutItems.Where(i =>
                         i.Hidden && !i.CodeHidden && !i.GridManaged && i.Parent != null).ToList())
                GrowContainersFor(null, custom);

            // Items are hidden and grown before the grid is laid out again, so hidden cards still
            // get room.
            LayoutMainGrid();
            ShowDesignBar();
            // History is cleared and then seeded with the starting layout, so the first undo
            // returns to it.
            ResetHistory();
            Checkpoint();                           // چیدمان آغازین

            // پیام‌های ماوس و صفحه‌کلید در حالت جابجایی گرفته شوند
            _filter = new DesignFilter(this);
            // The filter is application-wide; it is removed again in ExitDesignMode through
            // RemoveDesignFilter.
            Application.AddMessageFilter(_filter);

            InvalidateAllDesign();
        }

        /// <summary>
        /// Does nothing outside design mode. The input filter is removed before anything else so no
        /// more design input arrives while tearing down.
        /// </summary>
        private void ExitDesignMode(bool save)
        {
            if (!_designMode) return;

            RemoveDesignFilter();
            ClearGuides();
            _drag = null;
            _selected = null;
            _designMode = false;
            // Undo history belongs only to one design session.
            ResetHistory();

            foreach (Control c in _paintHooked)
            { c.Paint -= DesignPaint; c.Invalidate(); }
            _paintHooked.Clear();

            // The design bar is removed from the header and disposed, so the next EnterDesignMode
            // builds a fresh one.
            if (pnlDesignBar != null) { pnlHeader.Controls.Remove(pnlDesignBar); pnlDesignBar.Dispose(); pnlDesignBar = null; }

            // A failed save or revert is logged and shown, but the exit still finishes so the form
            // does not stay half in design mode.
            try { if (save) SaveCurrentLayout(); else RevertLayout(); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره چیدمان فرم کالا");
                AppMessageBox.Show("چیدمان ذخیره نشد:\n" + ex.Message,
                    "سفارشی‌سازی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // بازگرداندن ظاهر عادی و ترتیب پیمایش
            foreach (LayoutItem item in _layoutItems) ApplyState(item);
            // ApplyState now runs with _designMode false, so normal captions and look return
            // before the tab order is rebuilt from the new positions.
            ReorderTabIndexes();
            EndLayoutChange();
        }

        /// <summary>
        /// An index of -1 means the history is empty.
        /// </summary>
        private void ResetHistory()
        {
            _history.Clear();
            _historyAt = -1;
        }

        #region تاریخچه چیدمان

        /// <summary>
        /// Captures each item's parent, member bounds, hidden and disabled flags, plus the set of
        /// hidden tabs.
        /// </summary>
        private LayoutSnapshot TakeSnapshot()
        {
            LayoutSnapshot snap = new LayoutSnapshot();
            foreach (LayoutItem item in _layoutItems)
                snap.Items[item] = new ItemState
                {
                    Parent = item.Parent, Bounds = CurrentBounds(item),
                    Hidden = item.Hidden, Disabled = item.Disabled
                };
            foreach (RadPageViewPage page in _hiddenTabs) snap.HiddenTabs.Add(page);
            return snap;
        }

        /// <summary>
        /// Parents are compared by reference, and bounds per control, so a change in any one
        /// member's rectangle makes the snapshots differ.
        /// </summary>
        private static bool SameSnapshot(LayoutSnapshot a, LayoutSnapshot b)
        {
            if (a.Items.Count != b.Items.Count || !a.HiddenTabs.SetEquals(b.HiddenTabs))
                return false;
            foreach (KeyValuePair<LayoutItem, ItemState> pair in a.Items)
            {
                if (!b.Items.TryGetValue(pair.Key, out ItemState o)) return false;
                ItemState n = pair.Value;
                if (!ReferenceEquals(n.Parent, o.Parent) || n.Hidden != o.Hidden || n.Disabled != o.Disabled
                    || n.Bounds.Count != o.Bounds.Count) return false;
                foreach (KeyValuePair<Control, Rectangle> kv in n.Bounds)
                    if (!o.Bounds.TryGetValue(kv.Key, out Rectangle r) || r != kv.Value) return false;
            }
            return true;
        }

        // ثبت مرحله تازه در تاریخچه؛ چیدمان بدون تغییر دوباره ثبت نمی‌شود
        private void Checkpoint()
        {
            // Skipped while a snapshot is being restored, so undo and redo do not record
            // themselves.
            if (!_designMode || _restoring) return;
            LayoutSnapshot snap = TakeSnapshot();
            // A layout identical to the current step is not recorded again.
            if (_historyAt >= 0 && SameSnapshot(_history[_historyAt], snap)) return;

            // Recording after an undo discards the redo branch; for example, with 5 steps at index
            // 2, steps 3 and 4 are removed.
            if (_historyAt < _history.Count - 1)            // کارهایی که پس از برگشت شده‌اند، از بین می‌روند
                _history.RemoveRange(_historyAt + 1, _history.Count - _historyAt - 1);
            _history.Add(snap);
            // Once more than MaxHistory steps exist, the oldest is dropped and the index points at
            // the newest.
            if (_history.Count > MaxHistory) _history.RemoveAt(0);
            _historyAt = _history.Count - 1;
        }

        /// <summary>
        /// -1 steps back (undo) and +1 steps forward (redo); past either end it only beeps.
        /// </summary>
        private void StepHistory(int direction)
        {
            int target = _historyAt + direction;
            if (target < 0 || target >= _history.Count)
            {
                System.Media.SystemSounds.Beep.Play();
                return;
            }
            _historyAt = target;
            RestoreSnapshot(_history[target]);
        }

        /// <summary>
        /// _restoring blocks Checkpoint during the restore and is cleared in finally even on error.
        /// </summary>
        private void RestoreSnapshot(LayoutSnapshot snap)
        {
            _restoring = true;
            try
            {
                // Items are handled in ItemDepth order. A snapshot parent is used only if it is
                // not disposed and does not lie inside the item itself, which would put the item
                // under its own child.
                foreach (LayoutItem item in _layoutItems.OrderBy(ItemDepth).ToList())
                {
                    if (!snap.Items.TryGetValue(item, out ItemState state)) continue;

                    if (state.Parent != null && !ReferenceEquals(state.Parent, item.Parent)
                        && !state.Parent.IsDisposed && !IsInsideItem(state.Parent, item))
                        Reparent(item, state.Parent);
                    foreach (KeyValuePair<Control, Rectangle> kv in state.Bounds)
                        kv.Key.Bounds = kv.Value;
                    item.Hidden = state.Hidden;
                    item.Disabled = state.Disabled;
                }
                // Built-in tabs are shown or hidden to match the snapshot's set.
                foreach (RadPageViewPage page in BuiltInTabs)
                    SetTabHidden(page, snap.HiddenTabs.Contains(page));

                foreach (LayoutItem item in _layoutItems)
                {
                    ApplyState(item);
                    HookDesignPaint(item.Parent);
                }
                InvalidateAllDesign();
            }
            finally { _restoring = false; }
        }
        #endregion

        private void RemoveDesignFilter()
        {
            if (_filter != null)
            {
                Application.RemoveMessageFilter(_filter);
                _filter = null;
            }
        }

        // نوار بالای فرم در حالت جابجایی: ذخیره، انصراف و تنظیمات
        private void ShowDesignBar()
        {
            // The bar fills the header panel and is brought to the front over its usual contents.
            pnlDesignBar = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.FromArgb(254, 243, 199),
                RightToLeft = RightToLeft.Yes
            };

            Button saveBtn = DesignBarButton("ذخیره چیدمان", AccentColor, Color.White);
            Button cancelBtn = DesignBarButton("انصراف", Color.White, Color.FromArgb(71, 85, 105));
            Button settingsBtn = DesignBarButton("تنظیمات...", Color.White, AccentColor);

            saveBtn.Click += (s, e) => ExitDesignMode(true);
            cancelBtn.Click += (s, e) => ExitDesignMode(false);
            settingsBtn.Click += (s, e) => OpenCustomizeDialog();

            // Buttons are laid out left to right from x = GridCols with an 8 pixel gap; the hint
            // label takes the remaining width.
            int left = GridCols;
            foreach (Button b in new[] { saveBtn, cancelBtn, settingsBtn })
            {
                b.Location = new Point(left, (pnlHeader.Height - b.Height) / 2);
                b.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                pnlDesignBar.Controls.Add(b);
                left += b.Width + 8;
            }

            Label hint = new Label
            {
                Text = "کشیدن: جابجایی؛ کشیدن لبه‌ها: تغییر اندازه.  " +
                       "کشیدن روی کارت یا عنوان تب دیگر: انتقال با زیرمجموعه (Shift: بماند).\n" +
                       "خط صورتی: هم‌ترازی (Ctrl: نچسبد).  راست‌کلیک: مخفی، غیرفعال، انتقال.\n" +
                       "جهت‌نما: جابجایی دقیق (Shift: هشت پیکسل).  Delete: مخفی/نمایش.  " +
                       "Ctrl+Z: برگشت به مرحله قبل، Ctrl+R: مرحله بعد.",
                Font = clsUiFont.Make(8.5f, FontStyle.Regular),
                ForeColor = Color.FromArgb(120, 53, 15),
                TextAlign = ContentAlignment.MiddleRight,
                RightToLeft = RightToLeft.Yes,
                Bounds = new Rectangle(left + 4, 0, pnlHeader.Width - left - 16, pnlHeader.Height),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            pnlDesignBar.Controls.Add(hint);

            pnlHeader.Controls.Add(pnlDesignBar);
            pnlDesignBar.BringToFront();
        }

        /// <summary>
        /// Text longer than 8 characters gets a 110 pixel wide button, otherwise 84. White buttons
        /// get a grey border; coloured ones get a border matching their fill.
        /// </summary>
        private static Button DesignBarButton(string text, Color back, Color fore)
        {
            return new Button
            {
                Text = text,
                Font = clsUiFont.Make(9f, FontStyle.Bold),
                BackColor = back,
                ForeColor = fore,
                FlatStyle = FlatStyle.Flat,
                Size = new Size(text.Length > 8 ? 110 : 84, 34),
                Cursor = Cursors.Hand,
                TabStop = false,
                FlatAppearance = { BorderColor = back == Color.White ? Color.FromArgb(203, 213, 225) : back }
            };
        }

        // چارچوب کارت‌ها روی کنترل والد همان کارت کشیده می‌شود
        private void HookDesignPaint(Control parent)
        {
            // HashSet.Add returns false for a parent already hooked, so the handler is never
            // attached twice.
            if (parent == null || !_paintHooked.Add(parent)) return;
            parent.Paint += DesignPaint;
            parent.Invalidate();
        }

        private void InvalidateAllDesign()
        {
            foreach (Control c in _paintHooked) c.Invalidate();
        }

        private void InvalidateDesign(LayoutItem item)
        {
            if (!_designMode || item.Parent == null) return;
            HookDesignPaint(item.Parent);
            item.Parent.Invalidate();
        }

        /// <summary>
        /// Draws each visible card whose parent is this host, 3 pixels outside its union rectangle.
        /// </summary>
        private void DesignPaint(object sender, PaintEventArgs e)
        {
            if (!_designMode) return;
            Control host = (Control)sender;
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            foreach (LayoutItem item in _layoutItems)
            {
                if (!ReferenceEquals(item.Parent, host) || item.CodeHidden) continue;

                Rectangle r = Rectangle.Inflate(item.Union, 3, 3);
                // Colour priority is selected, then hidden, then disabled, then locked, then
                // normal.
                Color col = ReferenceEquals(item, _selected) ? AccentColor
                    : item.Hidden ? Color.FromArgb(220, 38, 38)
                    : item.Disabled ? Color.FromArgb(217, 119, 6)
                    : item.Locked ? Color.FromArgb(156, 163, 175)
                    : Color.FromArgb(96, 165, 250);
                // The selected card gets a 2 pixel solid line; others get 1 pixel, dotted if
                // locked and dashed otherwise. Hidden and disabled cards also get a faint fill of
                // their colour.
                using (Pen pen = new Pen(col, ReferenceEquals(item, _selected) ? 2f : 1f))
                {
                    if (!ReferenceEquals(item, _selected))
                        pen.DashStyle = item.Locked ? DashStyle.Dot : DashStyle.Dash;
                    g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
                if (item.Hidden || item.Disabled)
                    using (Brush b = new SolidBrush(Color.FromArgb(28, col)))
                        g.FillRectangle(b, r);
            }

            // جابجایی با زیرمجموعه به تب دیگر: فضایی که تب در اختیار می‌گیرد آشکار است
            if (_drag != null && _drag.Edge == DragEdge.Move &&
                ReferenceEquals(_drag.Item.Parent, host) && !(host is RadPageViewPage))
            {
                // While a card is moved, its whole host is tinted, unless the host is a tab page.
                Rectangle area = host.ClientRectangle;
                using (Brush b = new SolidBrush(Color.FromArgb(18, AccentColor)))
                    g.FillRectangle(b, area);
                using (Pen p = new Pen(AccentColor, 2f) { DashStyle = DashStyle.Dash })
                    g.DrawRectangle(p, area.X + 1, area.Y + 1, area.Width - 3, area.Height - 3);
            }
        }

        // در حالت جابجایی، مخفی یا غیرفعال بودن کنار عنوان نوشته می‌شود؛
        // بیرون از آن عنوان اصلی برمی‌گردد
        private void UpdateDesignMark(LayoutItem item)
        {
            // The caption comes from a SettingsCard's Title, else from the first Label or CheckBox
            // member, else from the first Label inside the first member. Without a caption source,
            // nothing is marked.
            Control text = item.Members[0] is SettingsCard
                ? null
                : item.Members.FirstOrDefault(c => c is Label || c is CheckBox)
                  ?? FirstLabel(item.Members[0]);
            if (!(item.Members[0] is SettingsCard) && text == null) return;

            // The unmarked caption is cached the first time, so markers are not stacked on each
            // other.
            if (!_originalCaption.TryGetValue(item, out string caption))
            {
                caption = item.Members[0] is SettingsCard card ? card.Title : text.Text;
                _originalCaption[item] = caption;
            }
            string shown = caption;
            if (_designMode && item.Hidden) shown = caption + "  (مخفی)";
            else if (_designMode && item.Disabled) shown = caption + "  (غیرفعال)";

            if (item.Members[0] is SettingsCard settingsCard) settingsCard.Title = shown;
            else text.Text = shown;
            // Outside design mode, the cache entry is dropped after the real caption is restored,
            // so later caption changes are read fresh.
            if (!_designMode) _originalCaption.Remove(item);
        }

        private static Control FirstLabel(Control parent)
        {
            foreach (Control c in parent.Controls)
                if (c is Label) return c;
            return null;
        }

        /// <summary>
        /// Walks up from the clicked control to the first one registered as a layout item, stopping
        /// at the form.
        /// </summary>
        private LayoutItem ItemAt(Control target)
        {
            for (Control c = target; c != null && !ReferenceEquals(c, this); c = c.Parent)
                if (_itemOf.TryGetValue(c, out LayoutItem item)) return item;
            return null;
        }

        // نزدیکی به لبه‌ها تغییر اندازه است و بقیه کارت، جابجایی
        private DragEdge EdgeAt(LayoutItem item, Point screen)
        {
            if ((item.Locked && !item.ResizeOnly) || item.GridManaged || item.Parent == null)
                return DragEdge.None;
            Rectangle r = item.Parent.RectangleToScreen(item.Union);
            // For example, if the union's left edge is at screen x = 100, any x from 94 to 106
            // gives Left.
            const int grip = 6;
            if (Math.Abs(screen.X - r.Left) <= grip) return DragEdge.Left;
            if (Math.Abs(screen.X - r.Right) <= grip) return DragEdge.Right;
            if (item.CanResizeHeight && Math.Abs(screen.Y - r.Bottom) <= grip) return DragEdge.Bottom;
            // A locked resize-only item gives None away from its edges, so it cannot be moved.
            return item.Locked ? DragEdge.None : DragEdge.Move;
        }

        private static Cursor CursorFor(DragEdge edge)
        {
            switch (edge)
            {
                case DragEdge.Left:
                case DragEdge.Right: return Cursors.SizeWE;
                case DragEdge.Bottom: return Cursors.SizeNS;
                case DragEdge.Move:   return Cursors.SizeAll;
                default:              return Cursors.Default;
            }
        }

        /// <summary>
        /// Returning true swallows the message so the control under the mouse never sees it.
        /// </summary>
        private bool DesignMessage(ref Message m)
        {
            if (!_designMode || IsDisposed) return false;

            if (_drag != null)
            {
                switch (m.Msg)
                {
                    // If the left button is no longer down, the release happened outside the form,
                    // so the drag is ended.
                    case WM_MOUSEMOVE:
                        // کلید ماوس بیرون فرم رها شده؛ کشیدن نباید ادامه یابد
                        if ((Control.MouseButtons & MouseButtons.Left) == 0) EndDrag();
                        else DragTo(Cursor.Position);
                        return true;
                    case WM_LBUTTONUP:
                        EndDrag();
                        return true;
                    case WM_SETCURSOR:
                        Cursor.Current = CursorFor(_drag.Edge);
                        return true;
                }
            }

            // Only cursor, key-down and the mouse message range are handled; everything else
            // passes through.
            if (m.Msg != WM_SETCURSOR && m.Msg != WM_KEYDOWN &&
                (m.Msg < WM_MOUSEMOVE || m.Msg > WM_RBUTTONDBLCLK)) return false;

            // فقط پیام‌های کنترل‌های همین فرم
            Control raw = Control.FromChildHandle(m.HWnd);
            // Messages for windows of other forms, such as open dialogs, are left alone.
            if (raw == null || raw.FindForm() != this) return false;

            // The key code in WParam is combined with the current modifier keys before DesignKey
            // sees it.
            if (m.Msg == WM_KEYDOWN)
                return DesignKey((((Keys)(int)(long)m.WParam) | Control.ModifierKeys));

            LayoutItem item = ItemAt(raw);
            if (item == null) return false;
            Point screen = Cursor.Position;

            switch (m.Msg)
            {
                case WM_SETCURSOR:
                    Cursor.Current = CursorFor(EdgeAt(item, screen));
                    return true;

                case WM_LBUTTONDOWN:
                    SelectItem(item);
                    // && binds tighter than ||. A drag starts for unlocked, non-grid items, or for
                    // a resize-only item clicked on an edge; otherwise a hint explains why nothing
                    // moves.
                    if (!item.Locked && !item.GridManaged || (item.ResizeOnly && EdgeAt(item, screen) != DragEdge.None))
                        BeginDrag(item, screen);                 // قفل‌شده‌ای که فقط اندازه می‌گیرد از لبه کشیده می‌شود
                    else
                        ShowLockedHint(screen, item.GridManaged && !item.Locked ? GridHint : LockedHint);
                    return true;

                case WM_LBUTTONDBLCLK:
                    if (item.IsCustomField)
                        BeginInvoke(new Action(() => EditCustomField(item)));
                    return true;

                case WM_RBUTTONDOWN:
                    SelectItem(item);
                    return true;

                case WM_RBUTTONUP:
                    BeginInvoke(new Action(() => ShowItemMenu(item, screen)));
                    return true;
            }
            // Other mouse messages inside a card are swallowed too, so controls cannot be used in
            // design mode.
            return true;                                        // دیگر پیام‌های ماوس به کنترل‌ها نمی‌رسند
        }

        /// <summary>
        /// The tooltip is created on first use and shown 18 pixels below the cursor for 2500 ms.
        /// </summary>
        private void ShowLockedHint(Point screen, string text)
        { if (_lockedTip == null) _lockedTip = new ToolTip { IsBalloon = false }; _lockedTip.Show(text, this, PointToClient(screen).X, PointToClient(screen).Y + 18, 2500); }

        // انتخاب کارت و تازه کردن چارچوب کارت قبلی و فعلی
        private void SelectItem(LayoutItem item)
        {
            // The old and new parents are both repainted so the selection frame moves.
            ClearGuides();
            LayoutItem previous = _selected;
            _selected = item;
            if (previous != null && previous.Parent != null) previous.Parent.Invalidate();
            if (item != null && item.Parent != null) item.Parent.Invalidate();
        }

        /// <summary>
        /// Does nothing if the press is not on a movable area or edge.
        /// </summary>
        private void BeginDrag(LayoutItem item, Point screen)
        {
            DragEdge edge = EdgeAt(item, screen);
            if (edge == DragEdge.None) return;

            // Grab is the press point relative to the union's top-left corner; for example, a
            // union at screen (200,150) pressed at (215,160) gives (15,10).
            Point union0 = item.Parent.PointToScreen(item.Union.Location);
            _drag = new DragState
            {
                Item = item,
                Edge = edge,
                Start = screen,
                StartUnion = item.Union,
                StartBounds = CurrentBounds(item),
                Grab = new Point(screen.X - union0.X, screen.Y - union0.Y)
            };
            item.Parent.Capture = true;            // رخدادهای ماوس همچنان به همان کنترل برسند
        }

        #endregion
    }
}
