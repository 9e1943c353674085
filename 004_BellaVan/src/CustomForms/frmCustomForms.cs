/*
 * Shows the stored custom form definitions in a grid and lets the user create, design, copy,
 * reorder, delete, export and import them, and open their records. Toolbar buttons and keys call
 * the actions through the Selected property, which reads the current row's Tag. Every action that
 * can change the stored forms ends in Reload, which re-reads CustomFormDb, rebuilds the rows and
 * makes the affected form current again by its Id. The forms field is the local list from the last
 * read, and both title-clash checks run against it. Export and import go through CustomFormPackage
 * files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.CustomForms
{
    /// فهرست فرم‌های سفارشی: ساخت/ویرایش/کپی/ورود و خروجی + باز کردن فرم در همان برنامه
    public class frmCustomForms : frmJaltelin
    {
        DataGridView grid;
        Label lblCount, lblMessage;
        Button btnNew, btnTemplate, btnCopy, btnDesign, btnRecords, btnAddRecord, btnUp, btnDown, btnDelete, btnExport, btnImport;
        ContextMenuStrip templateMenu;
        /// <summary>
        /// Holds the definitions from the last read. Import also refreshes it after each saved
        /// form.
        /// </summary>
        List<CustomFormDef> forms = new List<CustomFormDef>();

        public frmCustomForms()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "فرم‌ساز";
            System.Drawing.Rectangle wa = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // The client size is limited to the screen's working area less a margin. For a
            // 1024×768 working area it becomes 1004×728, while MinimumSize still keeps the window
            // at least 980×560.
            ClientSize = new System.Drawing.Size(System.Math.Min(1220, wa.Width - 20), System.Math.Min(760, wa.Height - 40));
            MinimumSize = new Size(980, 560);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        void BuildLayout()
        {
            Color accent = Color.FromArgb(79, 70, 229);
            lblCount = new Label();
            Panel card = CheckFormKit.Card("فرم‌های سفارشی", lblCount, accent);

            grid = CheckFormKit.Grid();
            grid.RowTemplate.Height = 34;
            CheckFormKit.AddColumn(grid, "clmTitle", "عنوان فرم", 230);
            CheckFormKit.AddColumn(grid, "clmFields", "فیلدها", 70);
            DataGridViewTextBoxColumn clmLinks = CheckFormKit.AddColumn(grid, "clmLinks", "وصل به فرم‌های برنامه", 380);
            clmLinks.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            clmLinks.MinimumWidth = 200;
            CheckFormKit.AddColumn(grid, "clmRecords", "رکوردها", 80);
            CheckFormKit.AddColumn(grid, "clmActive", "وضعیت", 80);
            CheckFormKit.AddColumn(grid, "clmModified", "آخرین تغییر", 140);
            // A double-click on the header row gives RowIndex -1, so only data rows open the
            // designer.
            grid.CellDoubleClick += (s, e) => {
                if (e.RowIndex >= 0) Design();
            };
            grid.SelectionChanged += (s, e) => UpdateButtons();
            grid.CellFormatting += (s, e) => {
                // Rows are checked against the row count before the Tag is read, and a row with no
                // definition Tag is left as it is. Inactive forms are drawn in the muted colour.
                CustomFormDef d = e.RowIndex >= 0 && e.RowIndex < grid.Rows.Count ? grid.Rows[e.RowIndex].Tag as CustomFormDef : null;
                if (d != null && !d.Active) e.CellStyle.ForeColor = CheckFormKit.Muted;
            };

            Panel body = CheckFormKit.CardBody(card);
            FlowLayoutPanel tools = new FlowLayoutPanel {
                Dock = DockStyle.Top, Height = 50, FlowDirection = FlowDirection.RightToLeft,
                RightToLeft = RightToLeft.No, WrapContents = false, Padding = new Padding(12, 6, 12, 4), BackColor = Color.White
            };
            btnNew = Tool("فرم جدید", "Ins", 0xE710, true, NewForm);
            // The template menu opens below and to the left of the button, anchored at the
            // button's bottom-right corner.
            btnTemplate = Tool("از الگو", null, 0xE8A9, false, () => templateMenu.Show(btnTemplate, new Point(btnTemplate.Width, btnTemplate.Height), ToolStripDropDownDirection.BelowLeft));
            btnCopy = Tool("کپی از این فرم", null, 0xE8C8, false, CopyForm);
            btnDesign = Tool("طراحی", "Enter", 0xE70F, false, Design);
            btnUp = Tool("", null, 0xE70E, false, () => Move(-1));
            btnDown = Tool("", null, 0xE70D, false, () => Move(1));
            btnDelete = Tool("حذف", "Del", 0xE74D, false, DeleteForm);
            btnExport = Tool("خروجی فایل", null, 0xEDE1, false, ExportForms);
            btnImport = Tool("ورود از فایل", null, 0xE8B5, false, ImportForms);
            // The panel flows right to left, so btnNew sits at the far right and the buttons
            // follow in this order.
            foreach (Button b in new Button[] { btnNew, btnTemplate, btnCopy, btnDesign, btnUp, btnDown, btnDelete, btnExport, btnImport }) tools.Controls.Add(b);
            body.Controls.Add(grid);
            body.Controls.Add(tools);

            //منوی «از الگو»
            templateMenu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5f) };
            foreach (System.Collections.Generic.KeyValuePair<string, Func<CustomFormDef>> t in CustomFormTemplates.All) {
                // make() runs on every click, so each click opens the designer on a new definition
                // built from that template.
                Func<CustomFormDef> make = t.Value;
                templateMenu.Items.Add(t.Key, null, (s, e) => OpenDesigner(make()));
            }

            TableLayoutPanel surface = CheckFormKit.Root(new float[1]);
            surface.Controls.Add(card, 0, 0);

            lblMessage = new Label { Text = "برای اتصال فرم به فاکتور، سند یا تعریف اشخاص و کالا، در طراحی به صفحه «اتصال به فرم‌های برنامه» بروید." };
            btnRecords = CheckFormKit.NewButton("اطلاعات ثبت‌شده" + Environment.NewLine + "(F3)", true);
            btnRecords.Width = 160;
            btnRecords.Click += (s, e) => Records();
            btnAddRecord = CheckFormKit.NewButton("ثبت اطلاعات" + Environment.NewLine + "(F6)", false);
            btnAddRecord.Width = 140;
            btnAddRecord.Click += (s, e) => AddRecord();
            Button btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Width = 110;
            btnClose.Click += (s, e) => Close();

            Controls.Add(surface);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { btnRecords, btnAddRecord, btnClose }));
            Controls.Add(CheckFormKit.Banner("فرم‌ساز", "فرم‌های دلخواه بسازید، به فاکتورها، اسناد و تعریف‌ها وصل کنید و اطلاعاتشان را ثبت و گزارش بگیرید" + "   •   Ins فرم جدید   •   Enter طراحی", '\uE8A5'.ToString(), accent));
        }

        internal static Button Tool(string text, string key, int glyph, bool primary, Action action)
        {
            KitButton b = new KitButton(text, key, ((char)glyph).ToString(), primary, primary ? Color.White : CheckFormKit.Accent);
            // A button with no text is a fixed 40 pixels wide. Otherwise it is the measured width
            // of the text and key plus 48 pixels with no key, or plus 70 with a key. For "طراحی"
            // and "Enter" that is the width of "طراحیEnter" plus 70.
            b.Width = text.Length == 0 ? 40 : System.Windows.Forms.TextRenderer.MeasureText(text + key, b.Font).Width + (key == null ? 48 : 70);
            b.Height = 38;
            b.Margin = new Padding(0, 0, 6, 0);
            // The buttons are left out of the tab order.
            b.TabStop = false;
            b.Click += (s, e) => action();
            return b;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Loading runs once the form is shown. Id 0 makes a row current only if some form has
            // Id 0.
            Reload(0);
            grid.Focus();
        }

        void Reload(int selectId)
        {
            try
            {
                CustomFormDb.Invalidate();
                // CustomFormDb.Invalidate is called just before each read of Forms().
                forms = CustomFormDb.Forms().ToList();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فهرست فرم‌های سفارشی");
                AppMessageBox.Show(this, "فهرست فرم‌ها خوانده نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // If the read fails, the error is logged and shown, and the grid is rebuilt from
                // an empty list.
                forms = new List<CustomFormDef>();
            }
            grid.Rows.Clear();
            foreach (CustomFormDef d in forms)
            {
                // A form with no links shows the stand-alone label. Otherwise each link's target
                // title, short placement and a required marker are joined with bullets.
                string links = d.Links.Count == 0 ? "مستقل (بدون اتصال)" : string.Join("   •   ", d.Links.Select(l => LinkTargets.TitleOf(l.Target) + " (" + CustomFormText.Short(l.Placement) + (l.Required ? "، اجباری" : "") + ")").ToArray());
                int row = grid.Rows.Add(d.Title, d.ValueFields.Count().ToString(), links, d.RecordCount.ToString("#,0"), d.Active ? "فعال" : "غیرفعال",
                    clsPublic.ConvertEnglishDateToPersianDate(d.ModifiedAt) + "  " + d.ModifiedAt.ToString("HH:mm", CultureInfo.InvariantCulture));
                grid.Rows[row].Tag = d;
                // Only the row whose Id equals selectId is made current, and the Tag is set first
                // so Selected can read it.
                if (d.Id == selectId) grid.CurrentCell = grid.Rows[row].Cells[0];
            }
            lblCount.Text = clsDigits.Convert(forms.Count.ToString() + " فرم");
            UpdateButtons();
        }

        CustomFormDef Selected { get { return grid.CurrentRow == null ? null : grid.CurrentRow.Tag as CustomFormDef; } }

        void UpdateButtons()
        {
            bool has = Selected != null;
            // One chained assignment sets every row-dependent button to whether a row is selected,
            // and btnCopy takes the same value.
            bool active = btnDesign.Enabled = btnDelete.Enabled = btnExport.Enabled = btnRecords.Enabled = btnAddRecord.Enabled = btnUp.Enabled = btnDown.Enabled = has;
            btnCopy.Enabled = active;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData) {
                case Keys.Insert: NewForm(); return true;
                // Enter and Delete act only while the grid has focus. Insert, F3, F6 and Escape
                // work anywhere on the form, because Records and AddRecord check the selection
                // themselves.
                case Keys.Enter: if (grid.Focused) { Design(); return true; } break;
                case Keys.Delete: if (grid.Focused) { DeleteForm(); return true; } break;
                case Keys.F3: Records(); return true;
                case Keys.F6: AddRecord(); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Both outcomes reload the list. OK makes the saved definition's Id current, and any other
        /// result keeps the selection from before the reload. A null source starts a new form.
        /// </summary>
        void OpenDesigner(CustomFormDef source)
        {
            using (frmCustomFormDesigner designer = new frmCustomFormDesigner(source))
            {
                if (designer.ShowDialog(this) == DialogResult.OK)
                    Reload(designer.Definition.Id);
                else
                    Reload(Selected == null ? 0 : Selected.Id);
            }
        }

        void NewForm() { OpenDesigner(null); }

        void Design()
        {
            CustomFormDef d = Selected;
            if (d != null) OpenDesigner(d);
        }

        void CopyForm()
        {
            CustomFormDef src = Selected;
            if (src == null) return;
            CustomFormDef copy = src.Clone();
            // The copy's Id, record count and modified time are cleared. Id 0 is the same value
            // ImportForms sets on a definition it adds as new.
            copy.Id = 0;
            copy.RecordCount = 0;
            copy.ModifiedAt = DateTime.MinValue;
            copy.Title = UniqueTitle(src.Title + " - کپی");
            OpenDesigner(copy);
        }

        /// نام تکراری نمی‌سازد: «- کپی (۲)» و ... تا نام آزاد پیدا شود
        string UniqueTitle(string title)
        {
            string title0 = title;
            int n = 2;
            // The lambda reads title0 afresh on each pass, and each suffix is added to the
            // original title, not stacked. If "X - کپی" and "X - کپی (۲)" both exist, the result
            // is "X - کپی (۳)" with converted digits.
            while (forms.Exists(f => f.Title == title0))
                title0 = title + " (" + clsDigits.Convert(n++.ToString()) + ")";
            return title0;
        }

        void Move(int direction)
        {
            CustomFormDef d = Selected;
            if (d == null) return;
            // -1 moves the form up and 1 moves it down, and the reload keeps the moved form
            // current.
            CustomFormDb.MoveForm(d, direction);
            Reload(d.Id);
        }

        void DeleteForm()
        {
            CustomFormDef d = Selected;
            if (d == null) return;
            // The note about kept records is added only when the form has records.
            string message = (d.RecordCount > 0 ? clsDigits.Convert("\n\nاین فرم " + d.RecordCount.ToString("#,0")
                + " رکورد ثبت‌شده دارد؛ اطلاعات حذف نمی‌شود ولی فرم و اتصال‌هایش دیگر نمایش داده نمی‌شوند.") : "");
            if (AppMessageBox.Show(this, "فرم «" + d.Title + "» حذف شود؟" + message,
                    "حذف فرم", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            CustomFormDb.DeleteForm(d);
            Reload(0);
        }

        void Records()
        {
            CustomFormDef d = Selected;
            // The list is reloaded after the dialog, so changes such as a new record count are
            // shown.
            if (d == null || !clsAccess.Demand("tools.customforms.open", this)) return;
            using (frmCustomFormRecords list = new frmCustomFormRecords(d)) { list.ShowDialog(this); }
            Reload(d.Id);
        }

        void AddRecord()
        {
            CustomFormDef d = Selected;
            if (d == null || !clsAccess.Demand("tools.customforms.open", this)) return;
            using (frmCustomFormEntry entry = new frmCustomFormEntry(d, null, null)) { entry.ShowDialog(this); }
            Reload(d.Id);
        }

        void ExportForms()
        {
            CustomFormDef d = Selected;
            if (d == null) return;
            CustomFormPackage pack = new CustomFormPackage();
            //فقط همین فرم پیش‌فرض است؛ خروجیِ همهٔ فرم‌ها را انتخاب می‌کنند
            bool only = forms.Count <= 1 || AppMessageBox.Show(this, "فقط فرم «" + d.Title + "» در فایل ذخیره شود؟\n\nبله: فقط همین فرم       خیر: همه فرم‌ها",
                "خروجی فایل فرم", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.No;
            pack.Forms.AddRange(only ? new List<CustomFormDef> { d } : forms);
            string name = only ? d.Title : "فرم‌های سفارشی";
            string invalid = new string(Path.GetInvalidFileNameChars());
            // Each character that is invalid in a file name is replaced with "_", so "A/B" becomes
            // "A_B".
            for (int i = 0; i < invalid.Length; i++) name = name.Replace(invalid[i].ToString(), "_");
            using (SaveFileDialog save = new SaveFileDialog { Filter = CustomFormPackage.Filter, FileName = name + CustomFormPackage.Extension, Title = "ذخیره طراحی فرم در فایل" })
            {
                if (save.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // Save stamps the export time, and any failure is logged and reported here.
                    pack.Save(save.FileName);
                    AppMessageBox.Show(this, clsDigits.Convert("طراحی " + pack.Forms.Count.ToString() + " فرم (فیلدها، چیدمان و اتصال‌ها، بدون اطلاعات ثبت‌شده) در فایل ذخیره شد.\n\nاین فایل را در دفتر مالی یا کامپیوتر دیگر با «ورود از فایل» وارد کنید."), "خروجی فایل فرم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "خروجی فایل فرم سفارشی");
                    AppMessageBox.Show(this, "فایل ذخیره نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        void ImportForms()
        {
            string path;
            using (OpenFileDialog open = new OpenFileDialog { Filter = CustomFormPackage.Filter, Title = "انتخاب فایل فرم" })
            {
                if (open.ShowDialog(this) != DialogResult.OK) return;
                path = open.FileName;
            }
            CustomFormPackage pack;
            try { pack = CustomFormPackage.Load(path); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن فایل فرم سفارشی");
                AppMessageBox.Show(this, "این فایل، فایل فرم سفارشی نیست یا خراب است.", "ورود از فایل", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (pack.Forms.Count == 0)
            {
                AppMessageBox.Show(this, "فرمی در فایل نیست.", "ورود از فایل", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // These are the forms in the file whose title matches a form already stored. One
            // question decides the clash for all of them, and Cancel stops before anything is
            // saved.
            List<CustomFormDef> existing = pack.Forms.FindAll(p => forms.Exists(f => f.Title == p.Title));
            bool replace = false;
            if (existing.Count > 0)
            {
                DialogResult answer = AppMessageBox.Show(this, "فرم «" + existing[0].Title + "»" + (existing.Count > 1 ? clsDigits.Convert(" و " + (existing.Count - 1).ToString() + " فرم دیگر") : "")
                    + " با همین نام وجود دارد.\n\nبله: طراحی فرم موجود با فایل جایگزین شود (اطلاعات ثبت‌شده آن می‌ماند)\nخیر: به عنوان فرم تازه با نام دیگر اضافه شود",
                    "ورود از فایل", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel) return;
                replace = answer == DialogResult.Yes;
            }
            int added = 0, replaced = 0, newest = 0;
            //اتصالِ به چیزی که در این نسخهٔ برنامه نیست کنار گذاشته می‌شود
            List<string> dropped = new List<string>();
            foreach (CustomFormDef def in pack.Forms)
            {
                // FindAll returns a separate list, so links can be removed from def.Links inside
                // this loop. Links whose target LinkTargets.Get does not know are dropped.
                foreach (CustomFormLink l in def.Links.FindAll(l => LinkTargets.Get(l.Target) == null))
                {
                    dropped.Add(l.Target);
                    def.Links.Remove(l);
                }
                if (string.IsNullOrWhiteSpace(def.Title)) def.Title = "فرم وارد شده";
                CustomFormDef same = forms.Find(f => f.Title == def.Title);
                // On replace, the stored form's Id and modified time are kept so the saved
                // definition takes the place of the existing one.
                if (same != null && replace)
                {
                    def.Id = same.Id;
                    def.ModifiedAt = same.ModifiedAt;
                    replaced++;
                }
                else
                {
                    def.Id = 0;
                    // A definition added as new gets Id 0 and a free title, so it cannot clash
                    // with a stored form.
                    def.Title = UniqueTitle(def.Title);
                    added++;
                }
                int saved = CustomFormDb.SaveForm(def);
                if (saved > 0)
                {
                    newest = saved;
                    // The list is re-read after each saved form, so UniqueTitle sees titles added
                    // earlier in this import. Two same-named forms in one file therefore get
                    // different titles. newest ends as the last saved Id and is made current after
                    // the loop.
                    forms = CustomFormDb.Forms().ToList();
                }
            }
            Reload(newest);
            string result = added > 0 ? added.ToString() + " فرم اضافه شد. " : "";
            result += replaced > 0 ? replaced.ToString() + " فرم جایگزین شد." : "";
            // The message does not list the dropped links. It only notes that some links were left
            // out.
            if (dropped.Count > 0) result += "\n\nاتصال به بخش‌هایی که در این نسخه برنامه نیست کنار گذاشته شد.";
            AppMessageBox.Show(this, clsDigits.Convert(result.Trim()), "ورود از فایل", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
