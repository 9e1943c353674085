using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// تنظیم نمایش کنترل\u200cهای فرم کالا: جا / نمایش / فعال بودن هر کنترل و تعریف کامل فیلدها و تب\u200cهای جدید —
    /// مثل فروشگاه\u200cسازها، با بستن این فرم به\u200cشکل آنی روی خود فرم اعمال می\u200cشود.
    /// </summary>
    public class frmProductCustomize : Form
    {
        private readonly frmProduct _owner;
        private bool _filling;

        private readonly TabControl tabs = new TabControl();

        private readonly DataGridView grdItems = UiKit.Grid();
        private readonly DataGridView grdFields = UiKit.Grid();
        private readonly ListBox lstTabs = new ListBox();
        private readonly ComboBox cmbFilter = new ComboBox();
        private readonly ComboBox cmbMoveTo = new ComboBox();
        private readonly FlowLayoutPanel pnlBuiltInTabs = new FlowLayoutPanel();

        public frmProductCustomize(frmProduct owner)
        {
            _owner = owner;

            UiKit.Form(this, "سفارشی\u200cسازی فرم کالا", new Size(900, 600));

            tabs.Dock = DockStyle.Fill;
            tabs.RightToLeftLayout = true;
            tabs.Padding = new Point(14, 6);
            tabs.TabPages.Add(BuildItemsPage());
            tabs.TabPages.Add(BuildFieldsPage());
            tabs.TabPages.Add(BuildTabsPage());

            Panel footer = new Panel { Dock = DockStyle.Bottom, Height = 56, BackColor = Color.White, Padding = new Padding(12) };
            footer.Paint += (s, e) => e.Graphics.DrawLine(new Pen(UiKit.Border), 0, 0, footer.Width, 0);
            Button btnSave = UiKit.Button("ذخیره و بستن", true), btnCancel = UiKit.Button("انصراف", false);
            btnSave.DialogResult = DialogResult.OK;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnSave.Location = new Point(12, 12);
            btnCancel.Location = new Point(btnSave.Right + 8, 12);
            Label footNote = UiKit.Label("تعریف فیلدها و تب\u200cها همان لحظه ذخیره می\u200cشود؛ «انصراف» فقط تغییرات نمایش و جای کنترل\u200cها را برمی\u200cگرداند.", small: true);
            footNote.Location = new Point(btnCancel.Right + 16, 20);
            footer.Controls.AddRange(new Control[] { btnSave, btnCancel, footNote });
            AcceptButton = btnSave;
            CancelButton = btnCancel;

            Controls.Add(tabs);
            Controls.Add(footer);

            Load += (s, e) => RefreshAll();
        }

        private void RefreshAll()
        {
            FillFilter();
            FillItems();
            FillFields();
            FillTabs();
        }

        // ---------- صفحه کنترل\u200cها ----------

        private TabPage BuildItemsPage()
        {
            TabPage page = new TabPage("کنترل\u200cهای فرم") { BackColor = UiKit.Page, Padding = new Padding(12) };

            Panel head = new Panel { Dock = DockStyle.Top, Height = 64, BackColor = Color.Transparent };
            Label intro = UiKit.Label("تیک «نمایش» را بردارید تا کنترل در فرم کالا دیده نشود؛ «فعال» را بردارید تا فقط خواندنی باشد.\nکد و نام کالا همیشه نمایش داده می\u200cشوند. برای جابجایی آزاد با ماوس «چیدمان با ماوس» را بزنید.", small: true);
            intro.Location = new Point(0, 0);
            Label lblFilter = UiKit.Label("نمایش کنترل\u200cهای :");
            lblFilter.Location = new Point(0, 40);
            cmbFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFilter.Bounds = new Rectangle(110, 36, 240, 24);
            cmbFilter.SelectedIndexChanged += (s, e) => { if (!_filling) FillItems(); };
            head.Controls.AddRange(new Control[] { intro, lblFilter, cmbFilter });

            grdItems.Dock = DockStyle.Fill;
            grdItems.Columns.Add(UiKit.TextColumn("caption", "کنترل", 180));
            grdItems.Columns.Add(UiKit.TextColumn("location", "جای فعلی", 180));
            grdItems.Columns.Add(UiKit.CheckColumn("visible", "نمایش", 55, false));
            grdItems.Columns.Add(UiKit.CheckColumn("enabled", "فعال", 55, false));
            grdItems.Columns.Add(UiKit.TextColumn("kind", "", 80));
            grdItems.CellValueChanged += GrdItems_CellValueChanged;
            grdItems.SelectionChanged += (s, e) => FillMoveTargets();

            Button btnUp = UiKit.Button("جابجایی با قبلی  ▲");
            Button btnDown = UiKit.Button("جابجایی با بعدی  ▼");
            Label lblTo = UiKit.Label("انتقال به :");
            cmbMoveTo.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbMoveTo.Width = 170;
            Button btnMove = UiKit.Button("انتقال");
            Button btnReset = UiKit.Button("جای پیش\u200cفرض");
            Button btnMouse = UiKit.Button("چیدمان با ماوس...", primary: true);

            btnUp.Click += (s, e) => WithSelectedItem(i => _owner.MoveItemStep(i, -1));
            btnDown.Click += (s, e) => WithSelectedItem(i => _owner.MoveItemStep(i, 1));
            btnMove.Click += (s, e) => WithSelectedItem(i =>
            {
                var target = cmbMoveTo.SelectedItem as KeyValuePair<Control, string>?;
                if (target != null) _owner.MoveItemTo(i, target.Value.Key);
            });
            btnReset.Click += (s, e) => WithSelectedItem(i => _owner.ResetItem(i), allowGrid: true);
            btnMouse.Click += (s, e) => { DialogResult = DialogResult.Yes; };

            FlowLayoutPanel col = UiKit.ButtonColumn(new Control[] { btnUp, btnDown, lblTo, cmbMoveTo, btnMove, btnReset, new Label { Height = 12 }, btnMouse });
            cmbMoveTo.DisplayMember = "Value";

            page.Controls.Add(grdItems);
            page.Controls.Add(col);
            page.Controls.Add(head);
            return page;
        }

        private void FillFilter()
        {
            _filling = true;
            object keep = cmbFilter.SelectedItem;
            cmbFilter.Items.Clear();
            cmbFilter.Items.Add("همه تب\u200cها");
            foreach (var tab in _owner.FieldTabChoices()) cmbFilter.Items.Add(tab.Value);
            cmbFilter.SelectedItem = keep != null && cmbFilter.Items.Contains(keep) ? keep : cmbFilter.Items[0];
            _filling = false;
        }

        private void FillItems()
        {
            _filling = true;
            string keep = grdItems.CurrentRow != null ? ((frmProduct.LayoutItem)grdItems.CurrentRow.Tag).Key : null;
            string filter = cmbFilter.SelectedIndex <= 0 ? null : cmbFilter.SelectedItem.ToString();
            grdItems.Rows.Clear();
            foreach (frmProduct.LayoutItem item in _owner.LayoutItems.Where(i => !i.CodeHidden))
            {
                string place = _owner.LocationText(item);
                if (filter != null && !place.StartsWith(filter)) continue;
                int idx = grdItems.Rows.Add(item.Caption, place, !item.Hidden, !item.Disabled, item.Locked ? "ثابت" : (item.IsCustomField ? "فیلد سفارشی" : ""));
                DataGridViewRow row = grdItems.Rows[idx];
                row.Tag = item;
                if (item.Locked)
                {
                    row.ReadOnly = true;
                    row.DefaultCellStyle.ForeColor = UiKit.Muted;
                }
                if (item.Key == keep) grdItems.CurrentCell = row.Cells[0];
            }
            _filling = false;
            FillMoveTargets();
        }

        private void GrdItems_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_filling || e.RowIndex < 0) return;
            DataGridViewRow row = grdItems.Rows[e.RowIndex];
            frmProduct.LayoutItem item = (frmProduct.LayoutItem)row.Tag;
            bool value = Convert.ToBoolean(row.Cells[e.ColumnIndex].Value);
            if (grdItems.Columns[e.ColumnIndex].Name == "visible") _owner.SetItemHidden(item, !value);
            else if (grdItems.Columns[e.ColumnIndex].Name == "enabled") _owner.SetItemDisabled(item, !value);
        }

        private void FillMoveTargets()
        {
            cmbMoveTo.Items.Clear();
            frmProduct.LayoutItem item = SelectedItem();
            if (item == null || item.Locked || item.GridManaged) return;
            foreach (var target in _owner.TargetContainers(item)) cmbMoveTo.Items.Add(target);
            if (cmbMoveTo.Items.Count > 0) cmbMoveTo.SelectedIndex = 0;
        }

        private frmProduct.LayoutItem SelectedItem()
        {
            if (grdItems.CurrentRow == null) return null;
            return grdItems.CurrentRow.Tag as frmProduct.LayoutItem;
        }

        private void WithSelectedItem(Action<frmProduct.LayoutItem> action, bool allowGrid = false)
        {
            frmProduct.LayoutItem item = SelectedItem();
            if (item == null) return;
            if (item.Locked)
            {
                AppMessageBox.Show("کد و نام کالا همیشه نمایش داده می\u200cشوند و قابل جابجایی نیستند.", "کنترل ثابت", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (item.GridManaged && !allowGrid)
            {
                AppMessageBox.Show("جا و اندازه این کادر خودکار است؛ فقط می\u200cتوانید آن را مخفی یا غیرفعال کنید.", "چیدمان خودکار", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            action(item);
            FillItems();
        }

        // ---------- صفحه فیلدهای سفارشی ----------

        private TabPage BuildFieldsPage()
        {
            TabPage page = new TabPage("فیلدهای سفارشی") { BackColor = UiKit.Page, Padding = new Padding(12) };

            Label intro = UiKit.Label("فیلدهایی که برای کالا نیاز دارید بسازید (مثلا رنگ، سایز، گارانتی، تاریخ انقضا). مقدار آنها در فرم کالا وارد می\u200cشود،\nدر گزارش\u200cساز قابل فیلتر و گروه\u200cبندی است. در هر فیلد مشخص کنید در چه بخش\u200cهایی دیده شود و در فاکتور کجا باشد (لیست، هدر یا فوتر)،\nقابل ویرایش باشد یا نه، و در لیست برای هر ردیف یک مقدار داشته باشد یا به تعداد کالای ردیف (مثل سریال).", small: true);
            intro.Dock = DockStyle.Top;
            intro.Padding = new Padding(0, 0, 0, 10);

            grdFields.Dock = DockStyle.Fill;
            grdFields.Columns.Add(UiKit.TextColumn("caption", "عنوان فیلد", 160));
            grdFields.Columns.Add(UiKit.TextColumn("type", "نوع", 90));
            grdFields.Columns.Add(UiKit.TextColumn("tab", "تب", 120));
            grdFields.Columns.Add(UiKit.CheckColumn("required", "اجباری", 55, true));
            grdFields.Columns.Add(UiKit.TextColumn("sections", "نمایش در", 150));
            grdFields.Columns.Add(UiKit.TextColumn("invoice", "در فاکتور", 140));
            grdFields.Columns.Add(UiKit.CheckColumn("active", "فعال", 50, true));
            grdFields.Columns.Add(UiKit.TextColumn("print", "نام در چاپ فاکتور", 120));
            grdFields.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) EditField(); };

            Button btnNew = UiKit.Button("فیلد جدید", true);
            Button btnEdit = UiKit.Button("ویرایش");
            Button btnDel = UiKit.Button("حذف", false, danger: true);
            Button btnUp = UiKit.Button("بالا  ▲");
            Button btnDown = UiKit.Button("پایین  ▼");
            btnNew.Click += (s, e) => AddField();
            btnEdit.Click += (s, e) => EditField();
            btnDel.Click += (s, e) => DeleteField();
            btnUp.Click += (s, e) => MoveField(-1);
            btnDown.Click += (s, e) => MoveField(1);

            page.Controls.Add(grdFields);
            page.Controls.Add(UiKit.ButtonColumn(new Control[] { btnNew, btnEdit, btnDel, new Label { Height = 12 }, btnUp, btnDown }));
            page.Controls.Add(intro);
            return page;
        }

        private void FillFields()
        {
            int keep = grdFields.CurrentRow != null ? ((ProductCustomField)grdFields.CurrentRow.Tag).FieldID : 0;
            Dictionary<string, string> tabNames = _owner.FieldTabChoices().ToDictionary(t => t.Key, t => t.Value);
            grdFields.Rows.Clear();
            List<ProductCustomField> fields;
            try { fields = clsProductCustomization.AllFields(); }
            catch (Exception ex)
            {
                AppMessageBox.Show("خواندن فیلدها با خطا روبرو شد:\n" + ex.Message, "فیلدهای سفارشی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            foreach (ProductCustomField f in fields)
            {
                string tab = tabNames.TryGetValue(f.TabKey ?? "", out string n) ? n : "مشخصات کالا";
                int idx = grdFields.Rows.Add(f.Caption, ProductCustomField.TypeName(f.FieldType),
                    f.ShowInProductForm ? tab : "—", f.Required, f.SectionsSummary(),
                    clsDigits.Convert(f.InvoiceSummary()), f.IsActive,
                    f.PrintSlot > 0 ? f.PrintName : "ProductExtraFields");
                grdFields.Rows[idx].Tag = f;
                if (!f.IsActive) grdFields.Rows[idx].DefaultCellStyle.ForeColor = UiKit.Muted;
                if (f.FieldID == keep) grdFields.CurrentCell = grdFields.Rows[idx].Cells[0];
            }
        }

        private ProductCustomField SelectedField()
        {
            return grdFields.CurrentRow != null ? grdFields.CurrentRow.Tag as ProductCustomField : null;
        }

        private void DefinitionsChanged()
        {
            _owner.CommitAndReload();
            RefreshAll();
        }

        private void AddField()
        {
            List<KeyValuePair<string, string>> tabs = _owner.FieldTabChoices();
            string firstCustom = tabs.Select(t => t.Key).FirstOrDefault(k => k.StartsWith("custTab_")) ?? "pagProductProperty";
            ProductCustomField f = new ProductCustomField { IsActive = true, TabKey = firstCustom, FieldType = ProductFieldType.Text };
            using (frmProductFieldEdit dlg = new frmProductFieldEdit(f, tabs))
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
            DefinitionsChanged();
        }

        private void EditField()
        {
            ProductCustomField f = SelectedField();
            if (f == null) return;
            using (frmProductFieldEdit dlg = new frmProductFieldEdit(f, _owner.FieldTabChoices()))
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
            DefinitionsChanged();
        }

        private void DeleteField()
        {
            ProductCustomField f = SelectedField();
            if (f == null) return;
            int used = 0;
            try { used = clsProductCustomization.ValueCount(f.FieldID); }
            catch (Exception) { }
            if (AppMessageBox.Show("فیلد «" + f.Caption + "» حذف شود؟" +
                (used > 0 ? "\nبرای " + used + " کالا مقدار ثبت شده که همه حذف می\u200cشوند.\n(اگر فقط نمی\u200cخواهید دیده شود، در «ویرایش» تیک «فعال» را بردارید.)" : ""),
                "حذف فیلد", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            try { clsProductCustomization.DeleteField(f.FieldID); }
            catch (Exception ex)
            {
                AppMessageBox.Show("حذف فیلد با خطا روبرو شد:\n" + ex.Message, "حذف فیلد", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DefinitionsChanged();
        }

        private void MoveField(int direction)
        {
            ProductCustomField f = SelectedField();
            if (f == null) return;
            List<int> ids = grdFields.Rows.Cast<DataGridViewRow>().Select(r => ((ProductCustomField)r.Tag).FieldID).ToList();
            int idx = ids.IndexOf(f.FieldID), to = idx + direction;
            if (to < 0 || to >= ids.Count) return;
            ids[idx] = ids[to];
            ids[to] = f.FieldID;
            clsProductCustomization.SaveFieldOrder(ids);
            FillFields();
        }

        // ---------- صفحه تب\u200cها ----------

        private TabPage BuildTabsPage()
        {
            TabPage page = new TabPage("تب\u200cها") { BackColor = UiKit.Page, Padding = new Padding(12) };

            Label intro = UiKit.Label("تب\u200cهای تازه برای گروه\u200cبندی فیلدهای سفارشی (کنترل\u200cهای فرم هم با «انتقال به» به این تب\u200cها منتقل می\u200cشوند).", small: true);
            intro.Dock = DockStyle.Top;
            intro.Padding = new Padding(0, 0, 0, 10);

            lstTabs.Dock = DockStyle.Fill;
            lstTabs.IntegralHeight = false;
            lstTabs.Font = clsUiFont.Make(10f);
            lstTabs.ItemHeight = 22;
            lstTabs.DisplayMember = "Caption";
            lstTabs.DoubleClick += (s, e) => RenameTab();

            Button btnAdd = UiKit.Button("تب جدید", true);
            Button btnRename = UiKit.Button("تغییر نام");
            Button btnDel = UiKit.Button("حذف", false, danger: true);
            Button btnUp = UiKit.Button("بالا  ▲");
            Button btnDown = UiKit.Button("پایین  ▼");
            btnAdd.Click += (s, e) => AddTab();
            btnRename.Click += (s, e) => RenameTab();
            btnDel.Click += (s, e) => DeleteTab();
            btnUp.Click += (s, e) => MoveTab(-1);
            btnDown.Click += (s, e) => MoveTab(1);

            GroupBox grp = new GroupBox { Text = "تب\u200cهای اصلی فرم (تیک = نمایش)", Dock = DockStyle.Bottom, Height = 70, Padding = new Padding(10) };
            pnlBuiltInTabs.Dock = DockStyle.Fill;
            pnlBuiltInTabs.FlowDirection = FlowDirection.RightToLeft;
            grp.Controls.Add(pnlBuiltInTabs);

            page.Controls.Add(lstTabs);
            page.Controls.Add(UiKit.ButtonColumn(new Control[] { btnAdd, btnRename, btnDel, new Label { Height = 12 }, btnUp, btnDown }));
            page.Controls.Add(intro);
            page.Controls.Add(grp);
            return page;
        }

        private void FillTabs()
        {
            lstTabs.Items.Clear();
            try { foreach (ProductCustomTab t in clsProductCustomization.Tabs()) lstTabs.Items.Add(t); }
            catch (Exception ex)
            {
                AppMessageBox.Show("خواندن تب\u200cها با خطا روبرو شد:\n" + ex.Message, "تب\u200cها", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            pnlBuiltInTabs.Controls.Clear();
            foreach (RadPageViewPage page in _owner.BuiltInTabs)
            {
                RadPageViewPage p = page;
                System.Windows.Forms.CheckBox chk = new System.Windows.Forms.CheckBox
                {
                    Text = p.Text,
                    Checked = !_owner.IsTabHidden(p),
                    AutoSize = true,
                    Margin = new Padding(16, 4, 0, 0)
                };
                chk.CheckedChanged += (s, e) => _owner.SetTabHidden(p, !chk.Checked);
                pnlBuiltInTabs.Controls.Add(chk);
            }
        }

        private void AddTab()
        {
            string caption = UiKit.Prompt(this, "تب جدید", "عنوان تب :", "");
            if (string.IsNullOrEmpty(caption)) return;
            clsProductCustomization.SaveTab(new ProductCustomTab { Caption = caption });
            DefinitionsChanged();
        }

        private void RenameTab()
        {
            ProductCustomTab tab = lstTabs.SelectedItem as ProductCustomTab;
            if (tab == null) return;
            string caption = UiKit.Prompt(this, "تغییر نام تب", "عنوان تب :", tab.Caption);
            if (string.IsNullOrEmpty(caption) || caption == tab.Caption) return;
            tab.Caption = caption;
            clsProductCustomization.SaveTab(tab);
            DefinitionsChanged();
        }

        private void DeleteTab()
        {
            ProductCustomTab tab = lstTabs.SelectedItem as ProductCustomTab;
            if (tab == null) return;
            if (AppMessageBox.Show("تب «" + tab.Caption + "» حذف شود؟\nفیلدهای این تب به تب «مشخصات کالا» و کنترل\u200cهای منتقل\u200cشده به جای اصلی\u200cشان برمی\u200cگردند (مقدار فیلدها حذف نمی\u200cشود).",
                "حذف تب", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            _owner.SaveCurrentLayout();
            clsProductCustomization.DeleteTab(tab.TabID);
            _owner.ReloadCustomization();
            RefreshAll();
        }

        private void MoveTab(int direction)
        {
            int idx = lstTabs.SelectedIndex, to = idx + direction;
            if (idx < 0 || to < 0 || to >= lstTabs.Items.Count) return;
            List<int> ids = lstTabs.Items.Cast<ProductCustomTab>().Select(t => t.TabID).ToList();
            int tmp = ids[idx]; ids[idx] = ids[to]; ids[to] = tmp;
            clsProductCustomization.SaveTabOrder(ids);
            DefinitionsChanged();
            lstTabs.SelectedIndex = to;
        }
    }
}
