/*
 * Builds a three-page dialog for customising the customer form passed in as owner. The first page
 * lists the owner's layout items: visibility, enabled state and position are changed only by
 * calling the owner's public methods. The second and third pages read and write custom field and
 * tab definitions through clsCustomerCustomization. The shared _filling flag mutes event handlers
 * while lists are being refilled. After any definition change, the owner commits and reloads, and
 * then RefreshAll refills every list. OK and Cancel close with their usual results, while the
 * mouse-layout button closes the dialog with DialogResult.Yes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan;

namespace BellaVan
{
    /// <summary>
    /// پنجرهٔ «سفارشی‌سازی فرم اشخاص» در سه قسمت:
    /// کنترل‌های فرم / فیلدهای سفارشی / تب‌ها. همه‌چیز با همان ظاهر UiKit ساخته می‌شود.
    /// هر تغییر رفتاری همان متد public فرم اشخاص است؛ اینجا فقط UI است.
    /// </summary>
    public class frmCustomerCustomize : Form
    {
        /// <summary>
        /// The customer form whose methods carry out every layout, move and tab-visibility change
        /// made here; this dialog only reads from it and calls it.
        /// </summary>
        private readonly frmCustomer _owner;
        /// <summary>
        /// Set while FillFilter or FillItems repopulate controls, because those programmatic
        /// changes raise SelectedIndexChanged and CellValueChanged, which would otherwise call the
        /// owner or refill recursively.
        /// </summary>
        private bool _filling;
        /// <summary>
        /// A single store instance handed to every field-edit dialog opened from this window.
        /// </summary>
        private readonly CustomerFieldStore _store = new CustomerFieldStore();

        private readonly TabControl tabs = new TabControl();
        /// <summary>
        /// Each row's Tag holds the underlying LayoutItem or ProductCustomField, and handlers read
        /// that object back rather than parsing cell text.
        /// </summary>
        private readonly DataGridView grdItems = UiKit.Grid(), grdFields = UiKit.Grid();
        private readonly ListBox lstTabs = new ListBox();
        /// <summary>
        /// cmbFilter narrows the first page to one tab; cmbMoveTo holds the containers the selected
        /// item can be moved into.
        /// </summary>
        private readonly ComboBox cmbFilter = new ComboBox(), cmbMoveTo = new ComboBox();
        private readonly FlowLayoutPanel pnlBuiltInTabs = new FlowLayoutPanel();

        public frmCustomerCustomize(frmCustomer owner)
        {
            _owner = owner;
            UiKit.Form(this, "سفارشی‌سازی فرم اشخاص", new Size(900, 600));
            tabs.Dock = DockStyle.Fill; tabs.RightToLeftLayout = true; tabs.Padding = new Point(14, 6);
            tabs.TabPages.Add(BuildItemsPage());
            tabs.TabPages.Add(BuildFieldsPage());
            tabs.TabPages.Add(BuildTabsPage());

            Panel footer = new Panel { Dock = DockStyle.Bottom, Height = 56, BackColor = Color.White, Padding = new Padding(12) };
            // Draws a one-pixel line across the top edge in the UiKit border colour on every
            // paint, separating the footer from the pages.
            footer.Paint += delegate (object s, PaintEventArgs e) { e.Graphics.DrawLine(new Pen(UiKit.Border), 0, 0, footer.Width, 0); };
            Button ok = UiKit.Button("ذخیره و بستن", true, false), cancel = UiKit.Button("انصراف", false, false);
            // Setting DialogResult on these buttons ends the modal dialog with that result when
            // they are clicked.
            ok.DialogResult = DialogResult.OK; cancel.DialogResult = DialogResult.Cancel;
            ok.Location = new Point(12, 12); cancel.Location = new Point(ok.Right + 8, 12);
            Label hint = UiKit.Label("تعریف فیلدها و تب‌ها همان لحظه ذخیره می‌شود؛ «انصراف» فقط تغییرات نمایش و جای کنترل‌ها را برمی‌گرداند.", false, true);
            hint.Location = new Point(cancel.Right + 16, 20);
            footer.Controls.AddRange(new Control[] { ok, cancel, hint });
            // Maps Enter to the save button and Esc to cancel.
            AcceptButton = ok; CancelButton = cancel;

            // The footer is added after the Fill-docked tabs so that it is docked first and claims
            // the bottom strip; the tabs then fill what remains.
            Controls.Add(tabs); Controls.Add(footer);
            // Lists are first filled on Load rather than in the constructor, so the owner is
            // queried when the window actually opens.
            Load += delegate { RefreshAll(); };
        }

        /// <summary>
        /// FillFilter must run before FillItems, because FillItems reads the filter combo's current
        /// selection.
        /// </summary>
        private void RefreshAll() { FillFilter(); FillItems(); FillFields(); FillTabs(); }

        #region قسمت ۱: چیدمان کنترل‌های فرم

        private TabPage BuildItemsPage()
        {
            TabPage page = new TabPage("کنترل‌های فرم") { BackColor = UiKit.Page, Padding = new Padding(12) };
            Panel header = new Panel { Dock = DockStyle.Top, Height = 64, BackColor = Color.Transparent };
            Label intro = UiKit.Label("تیک «نمایش» را بردارید تا کنترل در فرم اشخاص دیده نشود؛ «فعال» را بردارید تا فقط خواندنی باشد.\nکد و نام شخص همیشه نمایش داده می‌شوند. برای جابجایی آزاد با ماوس «چیدمان با ماوس» را بزنید.", false, true);
            intro.Location = new Point(0, 0);
            Label lbl = UiKit.Label("نمایش کنترل‌های :", false, false); lbl.Location = new Point(0, 40);
            cmbFilter.DropDownStyle = ComboBoxStyle.DropDownList; cmbFilter.Bounds = new Rectangle(110, 36, 240, 24);
            // Refills the grid when the user picks a filter, but not while FillFilter is
            // rebuilding the combo's items.
            cmbFilter.SelectedIndexChanged += delegate { if (!_filling) FillItems(); };
            header.Controls.AddRange(new Control[] { intro, lbl, cmbFilter });

            grdItems.Dock = DockStyle.Fill;
            grdItems.Columns.Add(UiKit.TextColumn("caption", "کنترل", 180));
            grdItems.Columns.Add(UiKit.TextColumn("location", "جای فعلی", 180));
            grdItems.Columns.Add(UiKit.CheckColumn("visible", "نمایش", 55, false));
            grdItems.Columns.Add(UiKit.CheckColumn("enabled", "فعال", 55, false));
            grdItems.Columns.Add(UiKit.TextColumn("kind", "", 80));
            grdItems.CellValueChanged += grdItems_CellValueChanged;
            // Move targets depend on the selected row, so they are rebuilt on every selection
            // change.
            grdItems.SelectionChanged += delegate { FillMoveTargets(); };

            Button up = UiKit.Button("جابجایی با قبلی  ▲", false, false), down = UiKit.Button("جابجایی با بعدی  ▼", false, false);
            Label to = UiKit.Label("انتقال به :", false, false);
            cmbMoveTo.DropDownStyle = ComboBoxStyle.DropDownList; cmbMoveTo.Width = 170;
            Button moveTo = UiKit.Button("انتقال", false, false), reset = UiKit.Button("جای پیش‌فرض", false, false),
                   layout = UiKit.Button("چیدمان با ماوس...", true, false);
            up.Click += delegate { WithSelectedItem(i => _owner.MoveItemStep(i, -1)); };
            down.Click += delegate { WithSelectedItem(i => _owner.MoveItemStep(i, 1)); };
            // SelectedItem is a boxed KeyValuePair; the cast to a nullable pair yields null when
            // nothing is selected, and Key is the container control handed to the owner.
            moveTo.Click += delegate { WithSelectedItem(i => { var t = cmbMoveTo.SelectedItem as KeyValuePair<Control, string>?; if (t != null) _owner.MoveItemTo(i, t.Value.Key); }); };
            reset.Click += delegate { WithSelectedItem(i => _owner.ResetItem(i)); };
            // Closes the dialog with Yes, a result distinct from both OK and Cancel.
            layout.Click += delegate { DialogResult = DialogResult.Yes; };
            FlowLayoutPanel bar = UiKit.ButtonColumn(up, down, to, cmbMoveTo, moveTo, reset, new Label { Height = 12 }, layout);
            // Shows the string half of each KeyValuePair that FillMoveTargets adds.
            cmbMoveTo.DisplayMember = "Value";

            page.Controls.Add(grdItems); page.Controls.Add(bar); page.Controls.Add(header);
            return page;
        }

        private void FillFilter()
        {
            _filling = true;
            // Keeps the previous choice and restores it only if the rebuilt list still contains
            // it; otherwise the selection falls back to the "all" entry at index 0, for example
            // when the chosen tab's caption has changed.
            object keep = cmbFilter.SelectedItem;
            cmbFilter.Items.Clear(); cmbFilter.Items.Add("همه تب‌ها");
            foreach (var c in _owner.FieldTabChoices()) cmbFilter.Items.Add(c.Value);
            cmbFilter.SelectedItem = keep != null && cmbFilter.Items.Contains(keep) ? keep : cmbFilter.Items[0];
            _filling = false;
        }

        private void FillItems()
        {
            _filling = true;
            // Remembers the current row by item Key so the same item can be reselected after the
            // grid is rebuilt.
            string keep = grdItems.CurrentRow != null ? ((frmCustomer.LayoutItem)grdItems.CurrentRow.Tag).Key : null;
            // Index 0 is the "all" entry, so the filter stays null there; any other choice keeps
            // only rows whose location text begins with that tab caption.
            string filter = cmbFilter.SelectedIndex > 0 ? cmbFilter.SelectedItem.ToString() : null;
            grdItems.Rows.Clear();
            // Items flagged CodeHidden are never listed.
            foreach (frmCustomer.LayoutItem it in _owner.LayoutItems.Where(i => !i.CodeHidden))
            {
                string where = _owner.LocationText(it);
                if (filter != null && !where.StartsWith(filter)) continue;
                // The check columns show the inverse of Hidden and Disabled, and the last column
                // marks locked items and custom fields.
                int idx = grdItems.Rows.Add(it.Caption, where, !it.Hidden, !it.Disabled, it.Locked ? "ثابت" : (it.IsCustomField ? "فیلد سفارشی" : ""));
                DataGridViewRow row = grdItems.Rows[idx];
                row.Tag = it;
                // Locked rows cannot be edited in the grid, and their move actions are blocked by
                // WithSelectedItem and FillMoveTargets.
                if (it.Locked)
                {
                    row.ReadOnly = true;
                    row.DefaultCellStyle.ForeColor = UiKit.Muted;
                }
                if (it.Key == keep) grdItems.CurrentCell = row.Cells[0];
            }
            _filling = false;
            // Called after _filling is cleared, so the move-target list matches whatever row ended
            // up current.
            FillMoveTargets();
        }

        private void grdItems_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores changes raised while rows are being added during a refill, as well as
            // header-row events with index -1.
            if (_filling || e.RowIndex < 0) return;
            DataGridViewRow row = grdItems.Rows[e.RowIndex];
            frmCustomer.LayoutItem it = (frmCustomer.LayoutItem)row.Tag;
            // Only the two check columns are acted on, and the owner receives the negated value,
            // because the columns mean shown and enabled.
            bool value = Convert.ToBoolean(row.Cells[e.ColumnIndex].Value);
            if (grdItems.Columns[e.ColumnIndex].Name == "visible") _owner.SetItemHidden(it, !value);
            else if (grdItems.Columns[e.ColumnIndex].Name == "enabled") _owner.SetItemDisabled(it, !value);
        }

        private void FillMoveTargets()
        {
            cmbMoveTo.Items.Clear();
            frmCustomer.LayoutItem it = SelectedItem();
            // The combo is left empty when no row is selected or the item is locked.
            if (it == null || it.Locked) return;
            foreach (var c in _owner.TargetContainers(it)) cmbMoveTo.Items.Add(c);
            if (cmbMoveTo.Items.Count > 0) cmbMoveTo.SelectedIndex = 0;
        }

        private frmCustomer.LayoutItem SelectedItem()
        { return grdItems.CurrentRow == null ? null : grdItems.CurrentRow.Tag as frmCustomer.LayoutItem; }

        /// <summary>
        /// Runs the action on the selected unlocked item and then refills the grid, so the location
        /// text and row order reflect the owner's change; a locked item gets an explanatory message
        /// instead.
        /// </summary>
        private void WithSelectedItem(Action<frmCustomer.LayoutItem> action)
        {
            frmCustomer.LayoutItem it = SelectedItem();
            if (it == null) return;
            if (it.Locked) { AppMessageBox.Show("کد و نام شخص همیشه نمایش داده می‌شوند و قابل جابجایی نیستند.", "کنترل ثابت", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            action(it);
            FillItems();
        }

        #endregion

        #region قسمت ۲: فیلدهای سفارشی

        private TabPage BuildFieldsPage()
        {
            TabPage page = new TabPage("فیلدهای سفارشی") { BackColor = UiKit.Page, Padding = new Padding(12) };
            Label intro = UiKit.Label("فیلدهایی که برای شخص نیاز دارید بسازید (مثلا شماره پروانه، رشته فعالیت، تاریخ قرارداد). مقدار آنها در فرم اشخاص وارد می‌شود\nو در نمای vwCustomerCustomFields دیتابیس برای گزارش‌ها در دسترس است.", false, true);
            intro.Dock = DockStyle.Top; intro.Padding = new Padding(0, 0, 0, 10);
            grdFields.Dock = DockStyle.Fill;
            grdFields.Columns.Add(UiKit.TextColumn("caption", "عنوان فیلد", 160));
            grdFields.Columns.Add(UiKit.TextColumn("type", "نوع", 90));
            grdFields.Columns.Add(UiKit.TextColumn("tab", "تب", 120));
            grdFields.Columns.Add(UiKit.CheckColumn("required", "اجباری", 55, true));
            grdFields.Columns.Add(UiKit.CheckColumn("active", "فعال", 50, true));
            grdFields.CellDoubleClick += delegate (object s, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) EditField(); };

            Button add = UiKit.Button("فیلد جدید", true, false), edit = UiKit.Button("ویرایش", false, false),
                   del = UiKit.Button("حذف", false, true), up = UiKit.Button("بالا  ▲", false, false), down = UiKit.Button("پایین  ▼", false, false);
            add.Click += delegate { AddField(); };
            edit.Click += delegate { EditField(); };
            del.Click += delegate { DeleteField(); };
            up.Click += delegate { MoveField(-1); };
            down.Click += delegate { MoveField(1); };
            page.Controls.Add(grdFields);
            page.Controls.Add(UiKit.ButtonColumn(add, edit, del, new Label { Height = 12 }, up, down));
            page.Controls.Add(intro);
            return page;
        }

        private void FillFields()
        {
            // FieldID 0 stands for "no current row", which no loaded field matches.
            int keep = grdFields.CurrentRow != null ? ((ProductCustomField)grdFields.CurrentRow.Tag).FieldID : 0;
            // Maps tab keys to captions so each field's TabKey can be shown as a readable caption.
            Dictionary<string, string> tabCaptions = _owner.FieldTabChoices().ToDictionary(t => t.Key, t => t.Value);
            grdFields.Rows.Clear();
            List<ProductCustomField> fields;
            // The grid is already cleared at this point, so a read failure leaves it empty after
            // the warning.
            try { fields = clsCustomerCustomization.AllFields(); }
            catch (Exception ex) { AppMessageBox.Show("خواندن فیلدها با خطا روبرو شد:\n" + ex.Message, "فیلدهای سفارشی", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            foreach (ProductCustomField f in fields)
            {
                string tab;
                // A null or unknown TabKey shows the first available tab caption, or an empty
                // string when there are no tabs.
                if (!tabCaptions.TryGetValue(f.TabKey ?? "", out tab)) tab = tabCaptions.Values.FirstOrDefault() ?? "";
                int idx = grdFields.Rows.Add(f.Caption, ProductCustomField.TypeName(f.FieldType), tab, f.Required, f.IsActive);
                grdFields.Rows[idx].Tag = f;
                if (!f.IsActive) grdFields.Rows[idx].DefaultCellStyle.ForeColor = UiKit.Muted;
                if (f.FieldID == keep) grdFields.CurrentCell = grdFields.Rows[idx].Cells[0];
            }
        }

        private ProductCustomField SelectedField()
        { return grdFields.CurrentRow == null ? null : grdFields.CurrentRow.Tag as ProductCustomField; }

        /// <summary>
        /// The owner commits and reloads, then all lists are refilled, because field and tab
        /// definitions also feed the filter combo and the move targets.
        /// </summary>
        private void DefinitionsChanged() { _owner.CommitAndReload(); RefreshAll(); }

        private void AddField()
        {
            var tabs = _owner.FieldTabChoices();
            // The default tab is the first key with the custTab_ prefix, then the first key of any
            // kind, then the fixed page name when no choices exist.
            string tabKey = tabs.Select(t => t.Key).FirstOrDefault(k => k.StartsWith("custTab_")) ?? tabs.Select(t => t.Key).FirstOrDefault() ?? "radPageViewPage1";
            ProductCustomField f = new ProductCustomField { IsActive = true, TabKey = tabKey, FieldType = ProductFieldType.Text };
            // The new field starts active and of Text type; if the dialog is not confirmed,
            // nothing is refreshed.
            using (frmProductFieldEdit edit = new frmProductFieldEdit(f, tabs, _store, null))
                if (edit.ShowDialog(this) != DialogResult.OK) return;
            DefinitionsChanged();
        }

        private void EditField()
        {
            ProductCustomField f = SelectedField();
            if (f == null) return;
            // Passes the field object taken from the row Tag; only a confirmed dialog triggers
            // DefinitionsChanged.
            using (frmProductFieldEdit edit = new frmProductFieldEdit(f, _owner.FieldTabChoices(), _store, null))
                if (edit.ShowDialog(this) != DialogResult.OK) return;
            DefinitionsChanged();
        }

        private void DeleteField()
        {
            ProductCustomField f = SelectedField();
            if (f == null) return;
            int values = 0;
            // If counting fails, the error is swallowed and values stays 0, so the prompt simply
            // omits the line about stored values.
            try { values = clsCustomerCustomization.ValueCount(f.FieldID); } catch { }
            // Button2 makes No the default answer, so pressing Enter does not delete the field.
            if (AppMessageBox.Show("فیلد «" + f.Caption + "» حذف شود؟" + (values > 0 ? "\nبرای " + values + " شخص مقدار ثبت شده که همه حذف می‌شوند.\n(اگر فقط نمی‌خواهید دیده شود، در «ویرایش» تیک «فعال» را بردارید.)" : ""),
                "حذف فیلد", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            try { clsCustomerCustomization.DeleteField(f.FieldID); }
            catch (Exception ex) { AppMessageBox.Show("حذف فیلد با خطا روبرو شد:\n" + ex.Message, "حذف فیلد", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            DefinitionsChanged();
        }

        private void MoveField(int direction)
        {
            ProductCustomField f = SelectedField();
            if (f == null) return;
            // The grid lists every field, so this is the full order; the two neighbouring IDs are
            // swapped and the whole list is saved. For example, with [7,3,9], moving 3 up gives
            // i=1 and target=0, producing [3,7,9].
            List<int> order = grdFields.Rows.Cast<DataGridViewRow>().Select(r => ((ProductCustomField)r.Tag).FieldID).ToList();
            int i = order.IndexOf(f.FieldID), target = i + direction;
            if (target < 0 || target >= order.Count) return;
            order[i] = order[target]; order[target] = f.FieldID;
            clsCustomerCustomization.SaveFieldOrder(order);
            // Only this grid is refilled here, whereas add, edit and delete go through
            // DefinitionsChanged and reload the owner.
            FillFields();
        }

        #endregion

        #region قسمت ۳: تب‌ها

        private TabPage BuildTabsPage()
        {
            TabPage page = new TabPage("تب‌ها") { BackColor = UiKit.Page, Padding = new Padding(12) };
            Label intro = UiKit.Label("تب‌های تازه برای گروه‌بندی فیلدهای سفارشی (کنترل‌های فرم هم با «انتقال به» به این تب‌ها منتقل می‌شوند).", false, true);
            intro.Dock = DockStyle.Top; intro.Padding = new Padding(0, 0, 0, 10);
            // Turning off IntegralHeight lets the list fill its docked area exactly instead of
            // snapping to whole items.
            lstTabs.Dock = DockStyle.Fill; lstTabs.IntegralHeight = false;
            lstTabs.Font = new Font("Tahoma", 10F); lstTabs.ItemHeight = 22;
            lstTabs.DisplayMember = "Caption";
            lstTabs.DoubleClick += delegate { RenameTab(); };
            Button add = UiKit.Button("تب جدید", true, false), rename = UiKit.Button("تغییر نام", false, false),
                   del = UiKit.Button("حذف", false, true), up = UiKit.Button("بالا  ▲", false, false), down = UiKit.Button("پایین  ▼", false, false);
            add.Click += delegate { AddTab(); };
            rename.Click += delegate { RenameTab(); };
            del.Click += delegate { DeleteTab(); };
            up.Click += delegate { MoveTab(-1); };
            down.Click += delegate { MoveTab(1); };
            // The group is added last, so it docks to the bottom before the intro and the list
            // take the remaining space.
            GroupBox builtIn = new GroupBox { Text = "تب‌های اصلی فرم (تیک = نمایش)", Dock = DockStyle.Bottom, Height = 90, Padding = new Padding(10) };
            pnlBuiltInTabs.Dock = DockStyle.Fill; pnlBuiltInTabs.FlowDirection = FlowDirection.RightToLeft;
            builtIn.Controls.Add(pnlBuiltInTabs);
            page.Controls.Add(lstTabs);
            page.Controls.Add(UiKit.ButtonColumn(add, rename, del, new Label { Height = 12 }, up, down));
            page.Controls.Add(intro);
            page.Controls.Add(builtIn);
            return page;
        }

        private void FillTabs()
        {
            lstTabs.Items.Clear();
            // A read failure shows a warning, but the built-in tab checkboxes below are still
            // rebuilt.
            try { foreach (ProductCustomTab t in clsCustomerCustomization.Tabs()) lstTabs.Items.Add(t); }
            catch (Exception ex) { AppMessageBox.Show("خواندن تب‌ها با خطا روبرو شد:\n" + ex.Message, "تب‌ها", MessageBoxButtons.OK, MessageBoxIcon.Warning); }

            pnlBuiltInTabs.Controls.Clear();
            // Pages whose names start with custTab_ are excluded here because they are user tabs
            // already listed above.
            foreach (Telerik.WinControls.UI.RadPageViewPage page in _owner.BuiltInTabs.Where(p => !p.Name.StartsWith("custTab_")))
            {
                Telerik.WinControls.UI.RadPageViewPage p = page;
                // Checked is set in the initializer before the handler is attached, so filling the
                // panel does not call SetTabHidden.
                CheckBox chk = new CheckBox { Text = page.Text, Checked = !_owner.IsTabHidden(p), AutoSize = true, Margin = new Padding(16, 4, 0, 0) };
                // Each toggle takes effect on the owner immediately, with the captured page and
                // checkbox belonging to this iteration.
                chk.CheckedChanged += delegate { _owner.SetTabHidden(p, !chk.Checked); };
                pnlBuiltInTabs.Controls.Add(chk);
            }
        }

        private void AddTab()
        {
            string caption = UiKit.Prompt(this, "تب جدید", "عنوان تب :", "");
            // An empty or null caption from the prompt cancels the add.
            if (string.IsNullOrEmpty(caption)) return;
            clsCustomerCustomization.SaveTab(new ProductCustomTab { Caption = caption });
            DefinitionsChanged();
        }

        private void RenameTab()
        {
            ProductCustomTab t = lstTabs.SelectedItem as ProductCustomTab;
            if (t == null) return;
            string caption = UiKit.Prompt(this, "تغییر نام تب", "عنوان تب :", t.Caption);
            // An unchanged caption skips the save and the reload.
            if (string.IsNullOrEmpty(caption) || caption == t.Caption) return;
            // Changes the list item object in place before saving it.
            t.Caption = caption;
            clsCustomerCustomization.SaveTab(t);
            DefinitionsChanged();
        }

        private void DeleteTab()
        {
            ProductCustomTab t = lstTabs.SelectedItem as ProductCustomTab;
            if (t == null) return;
            if (AppMessageBox.Show("تب «" + t.Caption + "» حذف شود؟\nفیلدهای این تب به صفحه اول و کنترل‌های منتقل‌شده به جای اصلی‌شان برمی‌گردند (مقدار فیلدها حذف نمی‌شود).",
                "حذف تب", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            // Saves the owner's current layout first, then deletes the tab and reloads the owner,
            // so the owner rebuilds from stored state before the lists are refilled.
            _owner.SaveCurrentLayout();
            clsCustomerCustomization.DeleteTab(t.TabID);
            _owner.ReloadCustomization();
            RefreshAll();
        }

        private void MoveTab(int direction)
        {
            int index = lstTabs.SelectedIndex, target = index + direction;
            // Returns with no selection, or when the move would go past either end of the list.
            if (index < 0 || target < 0 || target >= lstTabs.Items.Count) return;
            List<int> ids = lstTabs.Items.Cast<ProductCustomTab>().Select(t => t.TabID).ToList();
            // Swaps the two IDs in the displayed order. For example, index 2 with direction -1
            // gives target 1, so the tabs at positions 1 and 2 trade places.
            int tmp = ids[index]; ids[index] = ids[target]; ids[target] = tmp;
            clsCustomerCustomization.SaveTabOrder(ids);
            DefinitionsChanged();
            // DefinitionsChanged rebuilds the list and loses the selection, so it is set to the
            // moved tab's new position afterwards.
            lstTabs.SelectedIndex = target;
        }

        #endregion
    }
}
