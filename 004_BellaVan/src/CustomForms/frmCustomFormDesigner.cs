/*
 * Edits a copy of a custom form definition across four pages: field design with a toolbox, live
 * preview and property panel; links to the program's own forms; form settings with a print layout;
 * and the accounting and stock effect of each saved record. Each control writes straight into the
 * copied definition as it changes, while the binding and fillingPosting flags mute those handlers
 * whenever code itself is filling the controls. Property edits restart a short timer, so the
 * preview rebuilds once typing pauses. Saving reads the settings and links, runs Check, then hands
 * the definition to CustomFormDb.SaveForm; closing with unsaved changes asks first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan.CustomForms
{
    /// <summary>طراح فرم: جعبه ابزار، بوم پیش‌نمایش زنده با کشیدن و رها کردن، و ویژگی‌های فیلد انتخاب‌شده در یک نوار.</summary>
    public class frmCustomFormDesigner : frmJaltelin
    {
        /// <summary>
        /// Sentinel value placed as the last item of a fixed-account combo list; choosing it opens
        /// the customer search instead of storing an account id. Being a string, it never equals
        /// the long ids that real fixed accounts carry.
        /// </summary>
        const string PickAccount = "\u0001pick";

        /// <summary>
        /// Working copy that every page edits; Definition exposes this same object.
        /// </summary>
        readonly CustomFormDef def;
        /// <summary>
        /// Property rows in the order BuildProps adds them; LayoutProps walks this list to show,
        /// hide and stack the rows for the selected field.
        /// </summary>
        readonly System.Collections.Generic.List<PropRow> props = new System.Collections.Generic.List<PropRow>();
        /// <summary>
        /// Debounces preview rebuilds: PropChanged and the settings handlers restart it, and its
        /// Tick stops it and rebuilds once. Typing three characters 100 ms apart yields a single
        /// rebuild 300 ms after the last one.
        /// </summary>
        readonly System.Windows.Forms.Timer rebuildTimer = new System.Windows.Forms.Timer { Interval = 300 };
        readonly System.Windows.Forms.ToolTip tip = new System.Windows.Forms.ToolTip();
        /// <summary>
        /// Set by MarkDirty on any edit and cleared after a successful save or at the end of the
        /// first load; OnFormClosing asks to save only while it is true.
        /// </summary>
        bool dirty;
        /// <summary>
        /// Lets the setup in OnLoad run only once.
        /// </summary>
        bool placed;
        /// <summary>
        /// True while code fills the property, settings or links controls, so their change handlers
        /// skip writing back into the definition and marking it dirty.
        /// </summary>
        bool binding;
        /// <summary>
        /// Same role as binding for the posting page and its lines grid; FillInsertCombo saves and
        /// restores it so nested fills leave it as they found it.
        /// </summary>
        bool fillingPosting;
        /// <summary>
        /// Key of the field chosen in the preview; Selected resolves it against def on every read,
        /// so a key whose field is gone yields null.
        /// </summary>
        string selectedKey;

        System.Windows.Forms.FlowLayoutPanel postingFlow;
        SettingsCard cardKind, cardInvoice, cardPayment, cardLines;
        System.Windows.Forms.FlowLayoutPanel bodyKind, bodyInvoice, bodyPayment, bodyLines;
        System.Windows.Forms.ComboBox qKind, qInvoiceType, qParty, qDate, qNumber, qGrid, qProduct, qQuantity, qPriceMode, qPrice, qDiscountColumn, qTaxMode, qTaxColumn, qDiscount, qTransfer, qRepository, qCash, qCard, qCardBank, qInsert;
        System.Windows.Forms.TextBox qDescription, qRowDescription, qDocDescription;
        System.Windows.Forms.CheckBox qCheckStock;
        System.Windows.Forms.Label lblKindHelp, lblPostingCheck, lblLinesHelp;
        System.Windows.Forms.DataGridView gridPostingLines;

        Panel pageFields, pageLinks, pageSettings, pagePosting;
        CustomFormTab tabFields, tabLinks, tabSettings, tabPosting;
        System.Windows.Forms.Button pColumns;
        System.Windows.Forms.Label lblColumns;
        CustomFormView view;
        Panel propsHost;
        System.Windows.Forms.Label lblNoSelection, lblFormulaCheck, lblKey, lblInsertHelp, lblNumberHelp;
        TextBox pLabel, pDefault, pHelp, pOptions, pMin, pMax, pFormula, pDocStart, pAutoStart;
        System.Windows.Forms.ComboBox pType, pSpan, pFormat, pTokens, pInsertField, pDuplicate, pResult;
        CheckBox pRequired, pReadOnly, pShowInList;
        NumericUpDown pMaxLength, pLines, pDecimals;
        System.Windows.Forms.DataGridView gridLinks;
        SettingsCard cardSettings, cardPrint;
        TextBox sTitle, sDescription;
        System.Windows.Forms.ComboBox sColumns, sColor;
        IconChooserButton sGlyph;
        CheckBox sActive, sShowInTools;
        System.Windows.Forms.Button btnDesignPrint, btnPreviewPrint, btnResetPrint;
        System.Windows.Forms.Label lblPrintState;
        System.Windows.Forms.Label lblMessage;

        /// <summary>
        /// One row of the property panel: a caption, its input, the input height in pixels, and a
        /// predicate that tells whether the row applies to a given field.
        /// </summary>
        sealed class PropRow
        {
            public Label Caption;
            public Control Input;
            public int Height;
            /// <summary>
            /// A null predicate is replaced in AddProp by one that always returns true.
            /// </summary>
            public Func<CustomField, bool> Visible;
        }

        public frmCustomFormDesigner(CustomFormDef source)
        {
            // A null source starts from the four-field template; otherwise the designer edits a
            // clone of the source.
            def = source == null ? NewDefinition() : source.Clone();
            ModernFields = false;
            KeyPreview = true;
            Text = def.Id > 0 ? "فرم‌ساز - " + def.Title : "فرم‌ساز - فرم جدید";
            var area = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // Fits the window inside the primary screen's working area: on a 1280×720 area the
            // client size becomes 1260×690, while on a large screen it stays 1366×860.
            ClientSize = new System.Drawing.Size(Math.Min(1366, area.Width - 20), Math.Min(860, area.Height - 30));
            MinimumSize = new System.Drawing.Size(1080, 640);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            // Single-shot tick: stopping first keeps the timer from firing again until an edit
            // restarts it.
            rebuildTimer.Tick += (s, e) => { rebuildTimer.Stop(); RebuildPreview(); };
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// The edited copy; after the form closes with an OK result it holds what SaveCore just
        /// saved.
        /// </summary>
        public CustomFormDef Definition { get { return def; } }

        static CustomFormDef NewDefinition()
        {
            // Template for a brand-new form: two columns and four starter fields keyed f1 to f4,
            // including a unique document number and a required date defaulting to the today
            // token.
            return new CustomFormDef
            {
                Title = "فرم جدید",
                Columns = 2,
                Fields =
                {
                    new CustomField { Key = "f1", Label = "شماره سند", Type = FieldType.DocNumber, Unique = true },
                    new CustomField { Key = "f2", Label = "تاریخ", Type = FieldType.Date, Required = true, Default = "{امروز}" },
                    new CustomField { Key = "f3", Label = "عنوان", Type = FieldType.Text, Required = true },
                    new CustomField { Key = "f4", Label = "توضیحات", Type = FieldType.Memo, Span = 0, ShowInList = false }
                }
            };
        }

        #region ساختار بصری

        /// <summary>
        /// Builds the tab bar, the four pages stacked in one content panel, the footer buttons and
        /// the banner, then opens the field page.
        /// </summary>
        void BuildLayout()
        {
            var accent = Color.FromArgb(79, 70, 229);
            var tabBar = new Panel { Dock = DockStyle.Top, Height = 54, BackColor = CheckFormKit.PageBack, Padding = new System.Windows.Forms.Padding(14, 10, 14, 4) };
            var tabs = new System.Windows.Forms.FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, RightToLeft = System.Windows.Forms.RightToLeft.No, WrapContents = false, BackColor = Color.Transparent };
            // The second argument is the page index ShowPage uses (0 fields, 1 links, 2 settings,
            // 3 posting); the tabs are added to the bar in a different order, so their on-screen
            // order and index differ.
            tabFields = TabButton("طراحی فیلدها", 0); tabPosting = TabButton("اثر در حسابداری و انبار", 3); tabLinks = TabButton("اتصال به فرم‌های برنامه", 1); tabSettings = TabButton("تنظیمات فرم", 2);
            tabs.Controls.Add(tabFields); tabs.Controls.Add(tabPosting); tabs.Controls.Add(tabLinks); tabs.Controls.Add(tabSettings);
            tabBar.Controls.Add(tabs);

            pageFields = BuildFieldsPage();
            pageLinks = BuildLinksPage();
            pageSettings = BuildSettingsPage();
            pagePosting = BuildPostingPage();
            var content = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack };
            content.Controls.Add(pageFields); content.Controls.Add(pageLinks); content.Controls.Add(pageSettings); content.Controls.Add(pagePosting);

            lblMessage = new System.Windows.Forms.Label();
            var save = CheckFormKit.NewButton("ذخیره فرم" + Environment.NewLine + "(F2)", true);
            save.Name = "btnSaveCustomFormDesign"; save.Width = 130; save.Click += (s, e) => SaveDesign();
            var test = CheckFormKit.NewButton("آزمایش فرم" + Environment.NewLine + "(F5)", false); test.Width = 120; test.Click += (s, e) => TryForm();
            var close = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false); close.Width = 120; close.Click += (s, e) => Close();

            // WinForms docks the last-added control first, so the banner takes the top edge, the
            // footer the bottom, the tab bar sits under the banner and the content fills what
            // remains.
            Controls.Add(content);
            Controls.Add(tabBar);
            Controls.Add(CheckFormKit.Footer(lblMessage, new System.Windows.Forms.Button[] { save, test, close }));
            Controls.Add(CheckFormKit.Banner(Text,
                "فیلدها را از جعبه ابزار بکشید و روی فرم رها کنید یا کلیک کنید" +
                "   •   برای جابه‌جایی، فیلد را بکشید   •   برای تغییر عرض، لبه چپ یا راست فیلد را بکشید" +
                "   •   F2 ذخیره   •   F5 آزمایش", '\uE8A5'.ToString(), accent));
            // Page 0 also rebuilds the preview; view already exists here because BuildFieldsPage
            // ran above.
            ShowPage(0);
        }

        CustomFormTab TabButton(string text, int page)
        {
            var tab = new CustomFormTab { Text = text, Font = CheckFormKit.Bold(9F) };
            // Width is the measured caption plus 48 pixels of padding, so longer titles get wider
            // tabs.
            tab.Width = System.Windows.Forms.TextRenderer.MeasureText(text, tab.Font).Width + 48; tab.Height = 38; tab.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
            tab.Click += (s, e) => ShowPage(page);
            return tab;
        }

        void ShowPage(int page)
        {
            // Shows exactly one of the four pages by index and marks its tab. Entering the field
            // page rebuilds the preview and entering the posting page refills it from the
            // definition, so its choices reflect fields edited meanwhile.
            var pages = new[] { pageFields, pageLinks, pageSettings, pagePosting };
            var tabs = new[] { tabFields, tabLinks, tabSettings, tabPosting };
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].Visible = i == page;
                tabs[i].Selected = i == page;
            }
            if (page == 0 && view != null) RebuildPreview();
            if (page == 3) FillPosting();
        }

        void BuildProps()
        {
            // Creates every property input once and registers it with a visibility rule; BindProps
            // later loads the selected field's values and LayoutProps shows only rows whose rule
            // accepts it. The predicates here are shared between rows.
            Func<CustomField, bool> hasValue = f => f.HasValue;
            Func<CustomField, bool> choices = f => f.Type == FieldType.Choice || f.Type == FieldType.Radio || f.Type == FieldType.MultiChoice;
            Func<CustomField, bool> numeric = f => f.Type == FieldType.Number || f.Type == FieldType.Money;
            // Fields that can carry a default: value-bearing and not formula, attachment, grid or
            // numbering.
            Func<CustomField, bool> canDefault = f => f.HasValue && f.Type != FieldType.Formula && f.Type != FieldType.Attachment && f.Type != FieldType.Grid && !f.IsNumbering;
            Func<CustomField, bool> formula = f => f.Type == FieldType.Formula;

            lblNoSelection = new System.Windows.Forms.Label { Text = "فیلدی را در پیش‌نمایش انتخاب کنید یا از جعبه ابزار فیلد تازه اضافه کنید.", AutoSize = false, ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(9F), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, RightToLeft = System.Windows.Forms.RightToLeft.Yes };
            propsHost.Controls.Add(lblNoSelection);

            pLabel = PropText(false);
            AddProp("عنوان (برای عنوان بخش و متن راهنما: خود متن)", pLabel, 38, null);
            pType = PropCombo();
            foreach (var t in CustomFormText.Types) pType.Items.Add(new Item(t.Type, t.Title));
            AddProp("نوع فیلد", pType, 38, null);
            pSpan = PropCombo();
            AddProp("عرض", pSpan, 38, f => f.Type != FieldType.Section && f.Type != FieldType.Note);
            // Checkbox rows get an empty caption, so no label is drawn above them.
            pRequired = PropCheck("اجباری (بدون آن ذخیره نمی‌شود)"); AddProp(string.Empty, pRequired, 28, f => hasValue(f) && f.Type != FieldType.Formula && !f.IsNumbering);
            pReadOnly = PropCheck("فقط خواندنی (فقط مقدار پیش‌فرض)"); AddProp(string.Empty, pReadOnly, 28, f => canDefault(f));
            pShowInList = PropCheck("ستون در فهرست اطلاعات ثبت‌شده"); AddProp(string.Empty, pShowInList, 28, hasValue);
            pColumns = new KitButton("طراحی ستون‌های جدول ...", null, '\uE80A'.ToString(), true, CheckFormKit.Accent);
            pColumns.Click += (s, e) => EditColumns(); AddProp(string.Empty, pColumns, 38, f => f.IsGrid);
            lblColumns = new System.Windows.Forms.Label { AutoSize = false, Font = CheckFormKit.Regular(8.25F), ForeColor = CheckFormKit.Muted, RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.TopLeft };
            AddProp(string.Empty, lblColumns, 74, f => f.IsGrid);
            lblNumberHelp = new System.Windows.Forms.Label { AutoSize = false, Font = CheckFormKit.Regular(8.25F), ForeColor = CheckFormKit.Muted, RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.TopLeft };
            AddProp(string.Empty, lblNumberHelp, 50, f => f.IsNumbering);
            // Entered left to right, unlike the surrounding inputs; PropChanged stores this start
            // in the field's Min.
            pDocStart = PropText(false); pDocStart.RightToLeft = System.Windows.Forms.RightToLeft.No; AddProp("شماره اولین سند (شماره بعدی از اینجا شروع می‌شود)", pDocStart, 38, f => f.Type == FieldType.DocNumber);
            // The auto-number start lives on the definition (NumberStart), not on the field.
            pAutoStart = PropText(false); pAutoStart.RightToLeft = System.Windows.Forms.RightToLeft.No; AddProp("شماره اولین رکورد", pAutoStart, 38, f => f.Type == FieldType.AutoNumber);
            // Item order matters: BindProps and PropChanged map indexes 0, 1 and 2 to allowed, ask
            // the user, and Unique.
            pDuplicate = PropCombo(); pDuplicate.Items.AddRange(new object[] { "پذیرفته شود", "با پرسش از کاربر پذیرفته شود", "پذیرفته نشود" });
            AddProp("مقدار تکراری (همان مقدار در رکورد دیگر این فرم)", pDuplicate, 38, f => f.Type == FieldType.Text || numeric(f) || f.Type == FieldType.Date || f.Type == FieldType.Person || f.Type == FieldType.Product || f.Type == FieldType.DocNumber);

            pOptions = PropText(true); AddProp("گزینه‌ها (هر گزینه در یک سطر)", pOptions, 120, choices);
            pFormat = PropCombo(); pFormat.Items.AddRange(CustomFormText.Formats); AddProp("قالب و کنترل ورود", pFormat, 38, f => f.Type == FieldType.Text);
            // NumericUpDown enforces these ranges; BindProps clamps stored values into them before
            // assigning, since assigning a Value outside them throws.
            pMaxLength = PropNumber(0, 4000); AddProp("حداکثر تعداد نویسه (صفر: بدون محدودیت)", pMaxLength, 38, f => f.Type == FieldType.Text || f.Type == FieldType.Memo);
            pLines = PropNumber(2, 30); AddProp("ارتفاع (تعداد سطر؛ جدول: ردیف‌های قابل دید)", pLines, 38, f => f.Type == FieldType.Memo || f.Type == FieldType.Attachment || f.IsGrid);
            pResult = PropCombo(); pResult.Items.AddRange(CustomFormText.Results); AddProp("نوع نتیجه (نمایش و ذخیره)", pResult, 38, formula);
            // Decimals show for numeric fields and for formulas whose Result is Number or Money,
            // which is why a result-type change rebinds the panel.
            pDecimals = PropNumber(0, 6); AddProp("رقم اعشار", pDecimals, 38, f => numeric(f) || (f.Type == FieldType.Formula && (f.Result == FormulaResult.Number || f.Result == FormulaResult.Money)));
            pMin = PropText(false); pMin.RightToLeft = System.Windows.Forms.RightToLeft.No; AddProp("کمترین مقدار (اختیاری)", pMin, 38, numeric);
            pMax = PropText(false); pMax.RightToLeft = System.Windows.Forms.RightToLeft.No; AddProp("بیشترین مقدار (اختیاری)", pMax, 38, numeric);
            pFormula = PropText(true); AddProp("فرمول؛ مثال: [تعداد] * [فی] - [تخفیف]", pFormula, 76, formula);
            // Owner-drawn so DrawInsertItem can paint headings, hints and help.
            pInsertField = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, RightToLeft = System.Windows.Forms.RightToLeft.Yes, Font = CheckFormKit.Regular(9F), DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed, ItemHeight = 22, MaxDropDownItems = 24, DropDownWidth = 420 };
            pInsertField.DrawItem += DrawInsertItem;
            pInsertField.DropDownClosed += (s, e) => ShowInsertHelp(null);
            // Index 0 is a prompt and items without Insert are group headings. Choosing a heading
            // or the prompt snaps back to 0 without inserting; choosing a real item inserts it
            // into the formula and also snaps back, so the same item can be picked again.
            pInsertField.SelectedIndexChanged += (s, e) =>
            {
                var it = pInsertField.SelectedItem as InsertItem;
                if (binding || it == null || it.Insert == null)
                {
                    if (!binding && pInsertField.SelectedIndex > 0 && it != null && it.Insert == null)
                    {
                        // binding is raised around the reset so this handler's own re-entry
                        // returns at once.
                        binding = true; pInsertField.SelectedIndex = 0; binding = false;
                    }
                    return;
                }
                InsertIntoFormula(it.Insert);
                binding = true; pInsertField.SelectedIndex = 0; binding = false;
            };
            AddProp("درج در فرمول (فیلد، تابع، عملگر)", pInsertField, 38, formula);
            lblInsertHelp = new System.Windows.Forms.Label { AutoSize = false, Font = CheckFormKit.Regular(8.25F), ForeColor = CheckFormKit.Muted, RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.TopLeft };
            AddProp(string.Empty, lblInsertHelp, 70, formula);
            lblFormulaCheck = new System.Windows.Forms.Label { AutoSize = false, Font = CheckFormKit.Regular(8.25F), RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.TopLeft };
            AddProp(string.Empty, lblFormulaCheck, 40, formula);

            pDefault = PropText(false); AddProp("مقدار پیش‌فرض", pDefault, 38, canDefault);
            pTokens = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, RightToLeft = System.Windows.Forms.RightToLeft.Yes, Font = CheckFormKit.Regular(9F) };
            pTokens.Items.Add("درج نشانه در مقدار پیش‌فرض ...");
            pTokens.Items.AddRange(CustomFormText.Tokens);
            // Appends the chosen token to the end of the default text, not at the caret, then
            // returns the combo to its prompt; the reset re-enters with binding set and is
            // ignored.
            pTokens.SelectedIndexChanged += (s, e) =>
            {
                if (binding || pTokens.SelectedIndex <= 0) return;
                pDefault.Text = pDefault.Text + pTokens.SelectedItem?.ToString();
                binding = true; pTokens.SelectedIndex = 0; binding = false;
            };
            AddProp("«{سند.*}» از سند وصل‌شده پر می‌شود (فاکتور، سند، شخص ...)", pTokens, 38, canDefault);
            pHelp = PropText(false); AddProp("راهنمای زیر کادر", pHelp, 38, f => f.HasValue);
            lblKey = new System.Windows.Forms.Label { AutoSize = false, Font = CheckFormKit.Regular(8F), ForeColor = CheckFormKit.Muted, RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            AddProp(string.Empty, lblKey, 22, null);
            // Every resize of the panel restacks the rows to its new width.
            propsHost.Resize += (s, e) => LayoutProps();
        }

        /// <summary>فیلدها و ستون‌هایی که در فرمول‌ها می‌آیند (خود فیلد جدا حذف می‌شود).</summary>
        IEnumerable<CustomField> FormulaSources(CustomField except)
        {
            // The given field is excluded by reference, along with non-value, memo, person and
            // product fields; FillInsertItems lists what remains.
            return def.Fields.Where(x => !ReferenceEquals(x, except) && x.HasValue && x.Type != FieldType.Memo && x.Type != FieldType.Person && x.Type != FieldType.Product);
        }

        System.Collections.Generic.HashSet<string> FormulaNames(CustomField except)
        {
            // Starts from every name CustomFormPosting.FormulaNames allows for the whole
            // definition and drops the excluded field's label and key, so a formula checked here
            // is never validated with its own name among the allowed names.
            var names = CustomFormPosting.FormulaNames(def, null);
            if (except != null) { names.Remove(except.Label); names.Remove(except.Key); }
            return names;
        }

        void RenameReferences(string oldName, string newName, bool isGrid)
        {
            // Rewrites references to a renamed field in field formulas, grid column formulas, the
            // three posting descriptions and each posting line's amount and description. Grid
            // renames additionally run RenamePrefix on each result. Called on every label
            // keystroke, so references follow the label as it is typed; empty or unchanged old
            // names return early.
            if (string.IsNullOrEmpty(oldName) || oldName == newName) return;
            var once = new Func<string, string>(text => {
                var result = CustomFormFormula.Rename(text, oldName, newName);
                return isGrid ? CustomFormFormula.RenamePrefix(result, oldName, newName) : result;
            });
            foreach (var field in def.Fields)
            {
                if (field.Type == FieldType.Formula) field.Formula = once(field.Formula);
                foreach (var col in field.Columns.Where(c => c.Type == FieldType.Formula)) col.Formula = once(col.Formula);
            }
            var posting = def.Posting;
            posting.Description = once(posting.Description);
            posting.RowDescription = once(posting.RowDescription);
            posting.DocDescription = once(posting.DocDescription);
            foreach (var line in posting.Lines)
            {
                line.Amount = once(line.Amount);
                line.Description = once(line.Description);
            }
        }

        static System.Collections.Generic.List<CustomColumn> DefaultColumns()
        {
            // Starter columns for a new grid: a required product, a quantity defaulting to 1 and
            // summed, a money column with Fill set to price, and an amount formula multiplying the
            // two, also summed. AutoMapColumns recognizes this shape as unit-price mode.
            return new System.Collections.Generic.List<CustomColumn>
            {
                new CustomColumn { Key = "c1", Label = "کالا", Type = FieldType.Product, Required = true },
                new CustomColumn { Key = "c2", Label = "تعداد", Type = FieldType.Number, Default = "1", Total = ColumnTotal.Sum },
                new CustomColumn { Key = "c3", Label = "فی", Type = FieldType.Money, Fill = "price" },
                new CustomColumn { Key = "c4", Label = "مبلغ", Type = FieldType.Formula, Formula = "[تعداد] * [فی]", Result = FormulaResult.Money, Total = ColumnTotal.Sum }
            };
        }

        static string ColumnsSummary(CustomField grid)
        {
            // Text for the grid's property row: a hint when there are no columns, otherwise the
            // count, each column's label and type title, and how to refer to the grid and its
            // column totals in formulas; the whole string passes through clsDigits.Convert.
            if (grid.Columns.Count == 0) return "هنوز ستونی ندارد؛ «طراحی ستون‌های جدول» را بزنید.";
            return clsDigits.Convert(grid.Columns.Count.ToString() + " ستون: " + string.Join("، ", grid.Columns.Select(c => c.Label + " (" + CustomFormText.Title(c.Type) + ")")) +
                "\nدر فرمول فیلدهای فرم: [" + grid.Label + "] تعداد ردیف و [" + grid.Label + ".ستون] جمع ستون است.");
        }

        /// <summary>طراح ستون‌های یک جدول در همین فرم.</summary>
        void EditColumns()
        {
            // Works only on a selected grid; a dialog result other than OK returns before anything
            // is changed or marked dirty.
            var grid = Selected;
            if (grid == null || !grid.IsGrid) return;
            using (var dialog = new frmCustomGridColumns(def, grid))
            {
                if (dialog.ShowDialog(this) != System.Windows.Forms.DialogResult.OK) return;
                grid.Columns = dialog.Columns.Select(c => c.Clone()).ToList();
                // مرجع فرمول‌ها و تنظیمات خودکار به نام جدید تغییر می‌کند.
                foreach (var pair in dialog.Renames)
                {
                    // Each rename pair maps an old column label to a new one; field formulas and
                    // posting amounts refer to it in dotted form, so with a grid named Items,
                    // [Items.Qty] becomes [Items.Count].
                    var oldName = grid.Label + "." + pair.Key;
                    var newName = grid.Label + "." + pair.Value;
                    foreach (var field in def.Fields.Where(x => x.Type == FieldType.Formula))
                        field.Formula = CustomFormFormula.Rename(field.Formula, oldName, newName);
                    foreach (var line in def.Posting.Lines)
                    {
                        line.Amount = CustomFormFormula.Rename(line.Amount, oldName, newName);
                        // Per-row lines and lines whose account comes from a grid column refer to
                        // columns of the same row by bare name, so those amounts are renamed in
                        // that form as well.
                        if (line.PerRow || line.Account == PostingAccount.Column)
                            line.Amount = CustomFormFormula.Rename(line.Amount, pair.Key, pair.Value);
                    }
                }
            }
            // The preview and property panel are refreshed so the column summary shows the new
            // columns.
            MarkDirty();
            RebuildPreview();
            BindProps();
        }

        static string FormulaMeaning(CustomField f)
        {
            // Help text describing what a field contributes when used in a formula, chosen by
            // Kind; formula fields fall to the default branch and are told apart there by Type.
            switch (f.Kind)
            {
                case FieldType.Date: return "تاریخ؛ در فرمول شماره روز است: تفریق دو تاریخ = تعداد روز، [تاریخ] + 30 = سی روز بعد";
                case FieldType.Time: return "ساعت؛ در فرمول دقیقه از نیمه‌شب است: [پایان] - [شروع] = مدت به دقیقه";
                case FieldType.Check: return "بله = ۱ و خیر = ۰؛ مثل اگر([" + f.Label + "]; ...; ...)";
                case FieldType.Choice: case FieldType.Radio: return "گزینه‌ای که عدد است همان عدد، وگرنه شماره ردیف گزینه؛ برای مقایسه با متن: برابر([" + f.Label + "]; \"...\")";
                case FieldType.MultiChoice: return "تعداد گزینه‌های انتخاب‌شده؛ انتخاب شدن یک گزینه: شامل([" + f.Label + "]; \"...\")";
                case FieldType.Attachment: return "تعداد فایل‌های پیوست";
                case FieldType.Text: return "عددی که در این متن نوشته شده (متن غیر عددی: خالی)";
                case FieldType.AutoNumber: case FieldType.DocNumber: return "شماره";
                case FieldType.Grid: return "تعداد ردیف‌های جدول؛ جمع یک ستون: [" + f.Label + ".ستون]";
                default:
                    if (f.Type == FieldType.Formula) return "نتیجه فرمول دیگر";
                    return "مقدار عددی";
            }
        }

        /// <summary>
        /// Entry of the formula insert combo: with only a Title it is the prompt (index 0) or a
        /// group heading; Insert is the text placed into the formula, with optional Help shown
        /// below and a Hint drawn on the left.
        /// </summary>
        sealed class InsertItem
        {
            public string Title;
            public string Insert;
            public string Help;
            public string Hint;
            public override string ToString() { return Title; }
        }

        void FillInsertItems(CustomField f)
        {
            // Rebuilds the combo for the selected field: prompt, a heading plus this form's usable
            // fields, a heading plus each grid's usable columns as totals, then the formula
            // catalog. A catalog heading is added whenever Group differs from the previous
            // entry's, so a group split across the catalog gets a heading each time it resumes.
            pInsertField.Items.Clear();
            pInsertField.Items.Add(new InsertItem { Title = "انتخاب برای درج در فرمول ..." });
            var sources = FormulaSources(f).ToList();
            if (sources.Count > 0)
            {
                pInsertField.Items.Add(new InsertItem { Title = "فیلدهای این فرم" });
                foreach (var src in sources) pInsertField.Items.Add(new InsertItem { Title = "[" + src.Label + "]", Insert = "[" + src.Label + "]", Help = FormulaMeaning(src), Hint = CustomFormText.Title(src.Type) });
            }
            foreach (var grid in def.Grids)
            {
                var numericColumns = grid.Columns.Where(c => c.Type != FieldType.Person && c.Type != FieldType.Product).ToList();
                // Grids with only person and product columns get no heading at all.
                if (numericColumns.Count == 0) continue;
                pInsertField.Items.Add(new InsertItem { Title = "جمع ستون‌های «" + grid.Label + "»" });
                foreach (var col in numericColumns)
                    pInsertField.Items.Add(new InsertItem { Title = "[" + grid.Label + "." + col.Label + "]", Insert = "[" + grid.Label + "." + col.Label + "]", Help = "جمع ستون «" + col.Label + "» همه ردیف‌ها", Hint = "جمع ستون" });
            }
            string group = null;
            foreach (var it in CustomFormFormula.Catalog)
            {
                if (it.Group != group) { group = it.Group; pInsertField.Items.Add(new InsertItem { Title = group }); }
                pInsertField.Items.Add(new InsertItem { Title = it.Title, Insert = it.Insert, Help = it.Help });
            }
            pInsertField.SelectedIndex = 0;
        }

        void DrawInsertItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // Paints prompt, headings and insertable items differently; index 0 is excluded from
            // headings so the prompt draws as a normal item, and headings never look selected.
            if (e.Index < 0) return;
            var it = (InsertItem)pInsertField.Items[e.Index];
            bool heading = e.Index > 0 && it.Insert == null;
            bool selected = (e.State & System.Windows.Forms.DrawItemState.Selected) != 0 && !heading;
            // ComboBoxEdit marks the closed combo's own face, where the hint and help updates are
            // skipped.
            bool inCombo = (e.State & System.Windows.Forms.DrawItemState.ComboBoxEdit) != 0;
            using (var bg = new System.Drawing.SolidBrush(heading ? System.Drawing.Color.FromArgb(241, 245, 249) : selected ? System.Drawing.SystemColors.Highlight : System.Drawing.Color.White))
                e.Graphics.FillRectangle(bg, e.Bounds);
            var r = new System.Drawing.Rectangle(e.Bounds.Left + 6, e.Bounds.Top, e.Bounds.Width - 12, e.Bounds.Height);
            var brush = heading ? CheckFormKit.Accent : selected ? System.Drawing.SystemColors.HighlightText : CheckFormKit.Ink;
            // A bold font is created only for headings and disposed after drawing; null leaves the
            // combo's font in use.
            using (var bold = heading ? CheckFormKit.Bold(8.75F) : null)
                System.Windows.Forms.TextRenderer.DrawText(e.Graphics, it.Title, bold ?? pInsertField.Font, r, brush, System.Windows.Forms.TextFormatFlags.Right | System.Windows.Forms.TextFormatFlags.RightToLeft | System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.SingleLine | System.Windows.Forms.TextFormatFlags.EndEllipsis);
            if (!string.IsNullOrEmpty(it.Hint) && !inCombo)
                System.Windows.Forms.TextRenderer.DrawText(e.Graphics, it.Hint, pInsertField.Font, r, selected ? System.Drawing.SystemColors.HighlightText : CheckFormKit.Muted, System.Windows.Forms.TextFormatFlags.Left | System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.SingleLine);
            // While the list is open the highlighted item's help appears below the combo and so
            // follows the mouse; DropDownClosed resets it to the general help.
            if (selected && pInsertField.DroppedDown && !inCombo) ShowInsertHelp(it);
        }

        void ShowInsertHelp(InsertItem it)
        {
            // Null or a heading shows the general formula rules in muted text; an insertable item
            // shows its title and help in normal ink.
            if (lblInsertHelp == null) return;
            lblInsertHelp.ForeColor = it == null ? CheckFormKit.Muted : CheckFormKit.Ink;
            lblInsertHelp.Text = it == null || it.Insert == null
                ? "فیلد خالی صفر حساب می‌شود   •   جداکننده آرگومان‌ها «;»   •   متن (برای «برابر» و «شامل») داخل \"...\"   •   اگر متنی از فرمول را انتخاب کنید و تابعی درج کنید، تابع دور همان متن می‌آید"
                : clsDigits.Convert(it.Title + ":  " + it.Help);
        }

        /// <summary>درج در محل نشانگر فرمول؛ در قالب «|» محل متن انتخاب‌شده است (دور آن تابع پیچیده می‌شود).</summary>
        void InsertIntoFormula(string template)
        {
            int start = pFormula.SelectionStart;
            var selected = pFormula.SelectedText;
            // Example: formula "ab" with "b" selected at start 1 and template "F(|)": pipe is 2,
            // inserted is "F(b)", the text becomes "aF(b)" and the caret lands at 1 + 2 + 1 = 4,
            // just after b inside the parentheses. Without a pipe the selection is replaced and
            // the caret goes after the inserted text.
            int pipe = template.IndexOf('|');
            string inserted = template.Replace("|", pipe >= 0 ? selected : "");
            if (pipe < 0 && selected.Length > 0) selected = "";
            pFormula.Text = pFormula.Text.Remove(start, pFormula.SelectionLength).Insert(start, inserted);
            pFormula.SelectionStart = start + (pipe >= 0 ? pipe + selected.Length : inserted.Length);
            pFormula.SelectionLength = 0;
            pFormula.Focus();
        }

        Panel BuildLinksPage()
        {
            // Page 1: an explanation above an editable grid where each row is one link, with combo
            // columns whose lists come from LinkTargets and the LinkPlacement and InsideDock
            // enums, stored as their int values.
            var page = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Padding = new System.Windows.Forms.Padding(14, 4, 14, 8) };
            var description = new System.Windows.Forms.Label { Dock = DockStyle.Top, Height = 92, AutoSize = false, BackColor = Color.White, ForeColor = CheckFormKit.Ink, Font = CheckFormKit.Regular(9F), RightToLeft = System.Windows.Forms.RightToLeft.Yes, Padding = new System.Windows.Forms.Padding(16, 10, 16, 6),
                Text = "این فرم می‌تواند به فرم‌های برنامه وصل شود؛ اطلاعات آن به همان فاکتور، سند، شخص یا کالا وصل و با آن ذخیره می‌شود:" + "\n" +
                       "•  قبل از فرم: وقتی فرم برنامه برای ثبت جدید باز می‌شود، اول این فرم پر می‌شود (اجباری: بدون آن فرم برنامه بسته می‌شود)." + "\n" +
                       "•  داخل فرم: پنل فیلدها پایین یا کنار فرم برنامه؛ با ذخیره سند ذخیره می‌شود و با باز کردن سند دوباره نمایش داده می‌شود." + "\n" +
                       "•  بعد از ذخیره: همین که سند ذخیره شد این فرم باز می‌شود و به سند تازه وصل می‌شود." };
            var card = CheckFormKit.Card("فرم‌های برنامه که این فرم به آن‌ها وصل است", null, CheckFormKit.Teal);
            gridLinks = CheckFormKit.Grid(); gridLinks.ReadOnly = false; gridLinks.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter; gridLinks.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect; gridLinks.RowTemplate.Height = 34;
            var target = new System.Windows.Forms.DataGridViewComboBoxColumn { Name = "clmTarget", HeaderText = "فرم برنامه", Width = 300, DisplayMember = "Text", ValueMember = "Value", FlatStyle = System.Windows.Forms.FlatStyle.Flat, DataSource = LinkTargets.All.Select(t => new Item(t.Key, t.Group + " ← " + t.Title)).ToList() };
            gridLinks.Columns.Add(target);
            var place = new System.Windows.Forms.DataGridViewComboBoxColumn { Name = "clmPlacement", HeaderText = "محل نمایش", Width = 340, DisplayMember = "Text", ValueMember = "Value", FlatStyle = System.Windows.Forms.FlatStyle.Flat, DataSource = Enum.GetValues(typeof(LinkPlacement)).Cast<LinkPlacement>().Select(p => new Item((int)p, CustomFormText.Title(p))).ToList() };
            gridLinks.Columns.Add(place);
            gridLinks.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = "clmRequired", HeaderText = "اجباری", Width = 60 });
            gridLinks.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = "clmOnNew", HeaderText = "ثبت جدید", Width = 70 });
            gridLinks.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = "clmOnEdit", HeaderText = "اصلاح سند", Width = 75 });
            var dock = new System.Windows.Forms.DataGridViewComboBoxColumn { Name = "clmDock", HeaderText = "جای پنل", Width = 100, DisplayMember = "Text", ValueMember = "Value", FlatStyle = System.Windows.Forms.FlatStyle.Flat, DataSource = Enum.GetValues(typeof(InsideDock)).Cast<InsideDock>().Select(d => new Item((int)d, CustomFormText.Title(d))).ToList() };
            gridLinks.Columns.Add(dock);
            gridLinks.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "clmSize", HeaderText = "اندازه پنل (صفر: خودکار)", Width = 120 });
            gridLinks.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = "clmCollapsed", HeaderText = "بسته شروع شود", Width = 85 });
            gridLinks.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = "clmButton", HeaderText = "دکمه در فرم", Width = 80 });
            // Header clicks never re-sort, so rows stay in the order the user built.
            foreach (System.Windows.Forms.DataGridViewColumn c in gridLinks.Columns) c.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // Invalid combo values are swallowed instead of raising the grid's default error
            // dialog.
            gridLinks.DataError += (s, e) => { e.ThrowException = false; };
            // Mono's combo cells neither show a value's DisplayMember text nor keep its ValueMember value after an edit (the
            // cell takes the text shown): the grid shows each value's text itself and ReadLinks maps a text back (LinkValue).
            gridLinks.CellFormatting += (s, e) =>
            {
                // A negative column index is the row header, which has no combo.
                var item = e.ColumnIndex < 0 ? null : LinkItem(gridLinks.Columns[e.ColumnIndex], e.Value);
                if (item != null) { e.Value = item.Text; e.FormattingApplied = true; }
            };
            // Fills done by FillLinks run with binding set and do not mark the form dirty.
            gridLinks.CellValueChanged += (s, e) => { if (!binding) MarkDirty(); };
            // Checkbox edits are committed at once, so CellValueChanged fires on the click rather
            // than when the cell is left.
            gridLinks.CurrentCellDirtyStateChanged += (s, e) => { if (gridLinks.IsCurrentCellDirty && gridLinks.CurrentCell is System.Windows.Forms.DataGridViewCheckBoxCell) gridLinks.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit); };
            tip.SetToolTip(gridLinks, "«دکمه در فرم»: برای «قبل از فرم» و «بعد از ذخیره»، دکمه‌ای پایین فرم برنامه برای دیدن و اصلاح همین اطلاعات");
            var body = CheckFormKit.CardBody(card);
            var row = new System.Windows.Forms.FlowLayoutPanel { Dock = DockStyle.Top, Height = 48, FlowDirection = FlowDirection.RightToLeft, RightToLeft = System.Windows.Forms.RightToLeft.No, WrapContents = false, Padding = new System.Windows.Forms.Padding(12, 5, 12, 5), BackColor = Color.White };
            row.Controls.Add(ToolButton("افزودن اتصال", null, 0xE710, CheckFormKit.Success, AddLink));
            row.Controls.Add(ToolButton("حذف اتصال", null, 0xE74D, CheckFormKit.Danger, RemoveLink));
            body.Controls.Add(gridLinks); body.Controls.Add(row);
            var padLinks = new Panel { Dock = DockStyle.Top, Height = 10, BackColor = CheckFormKit.PageBack };
            page.Controls.Add(card); page.Controls.Add(padLinks); page.Controls.Add(description);
            return page;
        }

        void FillLinks()
        {
            // Loads def.Links into the grid, storing enums as ints and the size through
            // clsDigits.Convert. Links whose target LinkTargets.Get no longer knows are not shown,
            // and since ReadLinks rebuilds def.Links from the rows, they are dropped on the next
            // save.
            binding = true;
            try
            {
                gridLinks.Rows.Clear();
                foreach (var link in def.Links)
                    if (LinkTargets.Get(link.Target) != null)
                        gridLinks.Rows.Add(link.Target, (int)link.Placement, link.Required, link.OnNew, link.OnEdit, (int)link.Dock, clsDigits.Convert(link.Size.ToString()), link.Collapsed, link.ShowButton);
            }
            finally { binding = false; }
        }

        void AddLink()
        {
            // Ends any pending edit, then appends a row with the first target, placement value 1,
            // new and edit both ticked, size zero and the button ticked, and moves the caret to
            // its target cell.
            gridLinks.EndEdit();
            int index = gridLinks.Rows.Add(LinkTargets.All[0].Key, 1, false, true, true, 0, clsDigits.Convert("0"), false, true);
            gridLinks.CurrentCell = gridLinks.Rows[index].Cells[0];
            gridLinks.Focus();
            MarkDirty();
        }

        void RemoveLink()
        {
            // Needs a current row; the pending edit is ended before the row goes.
            if (gridLinks.CurrentRow == null) return;
            gridLinks.EndEdit();
            gridLinks.Rows.Remove(gridLinks.CurrentRow);
            MarkDirty();
        }

        bool ReadLinks()
        {
            // Rebuilds def.Links from the grid rows and returns false, pointing at the offending
            // row, when a link has neither new nor edit ticked or repeats a target with the same
            // placement. Rows without a target are skipped, and combo cells are read through
            // LinkValue so shown text maps back to values.
            gridLinks.EndEdit();
            var links = new System.Collections.Generic.List<CustomFormLink>();
            foreach (System.Windows.Forms.DataGridViewRow row in gridLinks.Rows)
            {
                var target = LinkValue(row.Cells["clmTarget"]) as string;
                if (string.IsNullOrEmpty(target)) continue;
                // Null cells take fixed fallbacks. Size is parsed as a number and clamped to 0 to
                // 1200: 1500 becomes 1200, -5 becomes 0, and text that does not parse becomes 0.
                var link = new CustomFormLink
                {
                    Target = target,
                    Placement = (LinkPlacement)Convert.ToInt32(LinkValue(row.Cells["clmPlacement"]) ?? 1),
                    Required = Convert.ToBoolean(row.Cells["clmRequired"].Value ?? false),
                    OnNew = Convert.ToBoolean(row.Cells["clmOnNew"].Value ?? true),
                    OnEdit = Convert.ToBoolean(row.Cells["clmOnEdit"].Value ?? false),
                    Dock = (InsideDock)Convert.ToInt32(LinkValue(row.Cells["clmDock"]) ?? 0),
                    Size = (int)Math.Max(0M, Math.Min(1200M, CustomValue.ParseNumber(Convert.ToString(row.Cells["clmSize"].Value)) ?? 0M)),
                    Collapsed = Convert.ToBoolean(row.Cells["clmCollapsed"].Value ?? false),
                    ShowButton = Convert.ToBoolean(row.Cells["clmButton"].Value ?? true)
                };
                if (!link.OnNew && !link.OnEdit)
                {
                    ShowPage(1);
                    AppMessageBox.Show(this, "برای اتصال به «" + LinkTargets.TitleOf(target) + "» حداقل یکی از «ثبت جدید» یا «اصلاح سند» را انتخاب کنید.", "اتصال", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    gridLinks.CurrentCell = row.Cells["clmOnNew"];
                    return false;
                }
                // Only links already accepted are compared, so the later of two duplicates is the
                // one reported.
                if (links.Any(x => x.Target == link.Target && x.Placement == link.Placement))
                {
                    ShowPage(1);
                    AppMessageBox.Show(this, "اتصال به «" + LinkTargets.TitleOf(target) + "» با همین محل نمایش دو بار آمده است.", "اتصال", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    gridLinks.CurrentCell = row.Cells["clmTarget"];
                    return false;
                }
                links.Add(link);
            }
            // def.Links is replaced only when every row passed.
            def.Links = links;
            return true;
        }

        /// <summary>The item of a links combo column whose value or shown text the cell holds; null for other columns.</summary>
        static Item LinkItem(System.Windows.Forms.DataGridViewColumn column, object value)
        {
            var items = (column as System.Windows.Forms.DataGridViewComboBoxColumn)?.DataSource as System.Collections.Generic.List<Item>;
            // Matching on Value first and then on Text lets a cell hold either the stored key or
            // the shown text.
            return items?.FirstOrDefault(i => Equals(i.Value, value)) ?? items?.FirstOrDefault(i => Equals(i.Text, value));
        }

        static object LinkValue(System.Windows.Forms.DataGridViewCell cell)
        {
            // For non-combo columns, or content not found in the list, the raw cell value is
            // returned unchanged.
            return LinkItem(cell.OwningColumn, cell.Value)?.Value ?? cell.Value;
        }

        Panel BuildPostingPage()
        {
            // Page 3: four cards stacked in a scrolling flow for the kind of effect, invoice
            // mapping, immediate payment and accounting document lines. Combos and text boxes
            // route to PostingChanged and the lines grid to LineCellChanged;
            // UpdatePostingVisibility decides later which cards show.
            var page = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Padding = new System.Windows.Forms.Padding(14, 4, 14, 8) };
            postingFlow = new System.Windows.Forms.FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, BackColor = CheckFormKit.PageBack, RightToLeft = System.Windows.Forms.RightToLeft.No };
            page.Controls.Add(postingFlow);

            // ← اثر در فرم
            cardKind = Card("اثر ذخیره هر رکورد در برنامه", Color.FromArgb(79, 70, 229), out bodyKind);
            qKind = PostingCombo();
            // Item values are PostingKind members, which PostingChanged casts back directly.
            qKind.Items.Add(new Item(PostingKind.None, "بدون اثر (فقط اطلاعات فرم ذخیره شود)"));
            qKind.Items.Add(new Item(PostingKind.Invoice, "فاکتور (انبار، آمار، مانده اشخاص و سند خودکار) + ردیف‌های دلخواه سند"));
            qKind.Items.Add(new Item(PostingKind.Accounting, "فقط سند حسابداری خودکار از ردیف‌های تعریف‌شده"));
            bodyKind.Controls.Add(Cell("اثر فرم", qKind, 470));
            lblKindHelp = new System.Windows.Forms.Label { AutoSize = false, Width = 640, Height = 92, Font = CheckFormKit.Regular(8.5F), ForeColor = CheckFormKit.Muted, RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.TopLeft, Margin = new System.Windows.Forms.Padding(0, 4, 12, 0) };
            bodyKind.Controls.Add(lblKindHelp);
            lblPostingCheck = new System.Windows.Forms.Label { AutoSize = false, Width = 1120, Height = 40, Font = CheckFormKit.Bold(8.75F), RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Margin = new System.Windows.Forms.Padding(0, 0, 12, 0) };
            bodyKind.Controls.Add(lblPostingCheck);

            // ← فاکتور
            cardInvoice = Card("فاکتور: از کدام فیلدها و ستون‌ها", CheckFormKit.Accent, out bodyInvoice);
            qInvoiceType = PostingCombo();
            // Invoice-type keys come from CustomFormPosting.InvoiceTypes and are cast to byte in
            // PostingChanged.
            foreach (var t in CustomFormPosting.InvoiceTypes) qInvoiceType.Items.Add(new Item(t.Key, t.Value));
            bodyInvoice.Controls.Add(Cell("نوع فاکتور", qInvoiceType, 200));
            qParty = PostingCombo(); bodyInvoice.Controls.Add(Cell("طرف حساب (فیلد شخص) *", qParty, 230));
            qDate = PostingCombo(); bodyInvoice.Controls.Add(Cell("تاریخ فاکتور و سند", qDate, 230));
            qNumber = PostingCombo(); bodyInvoice.Controls.Add(Cell("شماره فاکتور", qNumber, 260));
            qRepository = PostingCombo(); bodyInvoice.Controls.Add(Cell("انبار", qRepository, 200));
            qGrid = PostingCombo(); bodyInvoice.Controls.Add(Cell("جدول اقلام *", qGrid, 200));
            qProduct = PostingCombo(); bodyInvoice.Controls.Add(Cell("ستون کالا *", qProduct, 200));
            qQuantity = PostingCombo(); bodyInvoice.Controls.Add(Cell("مقدار (تعداد، وزن، متر ...)", qQuantity, 200));
            qPriceMode = PostingCombo();
            qPriceMode.Items.Add(new Item(InvoicePriceMode.UnitPrice, "فی (قیمت واحد)؛ مبلغ = مقدار × فی"));
            qPriceMode.Items.Add(new Item(InvoicePriceMode.LineAmount, "مبلغ کل ردیف؛ فی = مبلغ ÷ مقدار"));
            bodyInvoice.Controls.Add(Cell("مبلغ ردیف از", qPriceMode, 260));
            qPrice = PostingCombo(); bodyInvoice.Controls.Add(Cell("ستون فی / مبلغ ردیف *", qPrice, 200));
            qDiscountColumn = PostingCombo(); bodyInvoice.Controls.Add(Cell("تخفیف ردیف (مبلغ)", qDiscountColumn, 200));
            qTaxMode = PostingCombo();
            qTaxMode.Items.Add(new Item(InvoiceTaxMode.None, "بدون مالیات"));
            qTaxMode.Items.Add(new Item(InvoiceTaxMode.Percent, "ستون درصد مالیات"));
            qTaxMode.Items.Add(new Item(InvoiceTaxMode.Amount, "ستون مبلغ مالیات"));
            bodyInvoice.Controls.Add(Cell("مالیات و عوارض ردیف", qTaxMode, 200));
            qTaxColumn = PostingCombo(); bodyInvoice.Controls.Add(Cell("ستون مالیات", qTaxColumn, 200));
            qDiscount = PostingCombo(); bodyInvoice.Controls.Add(Cell("تخفیف کل فاکتور (فیلد)", qDiscount, 200));
            qTransfer = PostingCombo(); bodyInvoice.Controls.Add(Cell("حمل و نقل / هزینه اضافه (فیلد)", qTransfer, 230));
            qDescription = PostingText(); bodyInvoice.Controls.Add(Cell("شرح فاکتور؛ مثل: فروش طلا {شماره} - [توضیحات]", qDescription, 450));
            qRowDescription = PostingText(); bodyInvoice.Controls.Add(Cell("شرح ردیف؛ مثل: عیار [عیار] - وزن [وزن]", qRowDescription, 450));
            qCheckStock = new System.Windows.Forms.CheckBox { Text = "کسری موجودی کالاهای خروجی قبل از ذخیره پرسیده شود", RightToLeft = System.Windows.Forms.RightToLeft.Yes, AutoSize = false, Width = 420, Height = 30, Font = CheckFormKit.Regular(9F), BackColor = Color.Transparent, Margin = new System.Windows.Forms.Padding(0, 22, 12, 0) };
            qCheckStock.CheckedChanged += PostingChanged;
            bodyInvoice.Controls.Add(qCheckStock);

            // ← دریافت همان لحظه
            cardPayment = Card("دریافت وجه همان لحظه (فقط فاکتور فروش؛ سند دریافت وجه می‌خورد)", CheckFormKit.Teal, out bodyPayment);
            qCash = PostingCombo(); bodyPayment.Controls.Add(Cell("دریافت نقد (فیلد مبلغ)", qCash, 230));
            qCard = PostingCombo(); bodyPayment.Controls.Add(Cell("دریافت کارت (فیلد مبلغ)", qCard, 230));
            qCardBank = PostingCombo(); bodyPayment.Controls.Add(Cell("کارتخوان (بانک خودمان)", qCardBank, 260));
            bodyPayment.Controls.Add(new System.Windows.Forms.Label { AutoSize = false, Width = 360, Height = 54, Font = CheckFormKit.Regular(8.25F), ForeColor = CheckFormKit.Muted, RightToLeft = System.Windows.Forms.RightToLeft.Yes, Margin = new System.Windows.Forms.Padding(0, 6, 12, 0),
                Text = "مبلغ نقد به صندوق و مبلغ کارت به حساب کارتخوان؛ مثل فرم ساده دریافت فاکتور. اگر خالی بماند، دریافتی که بعدا برای این فاکتور ثبت شود دست نمی‌خورد." });

            // ← ردیف‌های سند
            cardLines = Card("ردیف‌های سند حسابداری خودکار (اختیاری برای فاکتور، لازم برای «فقط سند»)", Color.FromArgb(124, 58, 237), out bodyLines);
            lblLinesHelp = new System.Windows.Forms.Label { AutoSize = false, Width = 1120, Height = 58, Font = CheckFormKit.Regular(8.5F), ForeColor = CheckFormKit.Muted, RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.TopLeft, Margin = new System.Windows.Forms.Padding(0, 0, 12, 4),
                Text = "هر ردیف: یک حساب، بدهکار یا بستانکار و فرمول مبلغ (مثل [اقلام.مبلغ اجرت] یا برای هر ردیف جدول [مبلغ اجرت]). مبلغ صفر ثبت نمی‌شود و مبلغ منفی طرف را عوض می‌کند. جمع بدهکار و بستانکار باید برابر باشد، وگرنه رکورد ذخیره نمی‌شود. حساب «فیلد شخص» یعنی همان شخصی که در فرم انتخاب می‌شود (مانده‌اش عوض می‌شود). شرح ردیف می‌تواند [فیلد]، [ستون] و {شماره} داشته باشد." };
            bodyLines.Controls.Add(lblLinesHelp);
            var grow = new System.Windows.Forms.FlowLayoutPanel { Width = 1120, Height = 46, FlowDirection = FlowDirection.RightToLeft, RightToLeft = System.Windows.Forms.RightToLeft.No, WrapContents = false, BackColor = Color.White, Margin = new System.Windows.Forms.Padding(0, 0, 12, 0) };
            grow.Controls.Add(ToolButton("ردیف تازه", null, 0xE710, CheckFormKit.Success, AddPostingLine));
            grow.Controls.Add(ToolButton("حذف ردیف", null, 0xE74D, CheckFormKit.Danger, RemovePostingLine));
            qInsert = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, RightToLeft = System.Windows.Forms.RightToLeft.Yes, Font = CheckFormKit.Regular(9F), Width = 420, Height = 30, DropDownWidth = 460, MaxDropDownItems = 24, Margin = new System.Windows.Forms.Padding(12, 4, 0, 0) };
            // Each item's Value is the text to insert; the prompt's Value is null and does
            // nothing. After inserting, the combo snaps back to the prompt with fillingPosting
            // raised so the reset does not insert again.
            qInsert.SelectedIndexChanged += (s, e) =>
            {
                var it = qInsert.SelectedItem as Item;
                if (fillingPosting || it == null || it.Value == null) return;
                InsertIntoLineFormula((string)it.Value);
                fillingPosting = true; qInsert.SelectedIndex = 0; fillingPosting = false;
            };
            grow.Controls.Add(qInsert);
            bodyLines.Controls.Add(grow);
            gridPostingLines = BuildLinesGrid();
            // The 1120-pixel host width is stretched to the card body by LayoutPosting.
            var gridHost = new System.Windows.Forms.Panel { Width = 1120, Height = 236, Margin = new System.Windows.Forms.Padding(0, 0, 12, 6), BackColor = Color.White };
            gridPostingLines.Dock = DockStyle.Fill; gridHost.Controls.Add(gridPostingLines);
            bodyLines.Controls.Add(gridHost);
            qDocDescription = PostingText(); bodyLines.Controls.Add(Cell("شرح سند حسابداری؛ مثل: [مشتری] - اجرت فاکتور {شماره}", qDocDescription, 520));

            postingFlow.Controls.Add(cardKind); postingFlow.Controls.Add(cardInvoice); postingFlow.Controls.Add(cardPayment); postingFlow.Controls.Add(cardLines);
            // Every resize of the flow recomputes card widths and heights.
            postingFlow.Resize += (s, e) => LayoutPosting();
            return page;
        }

        SettingsCard Card(string title, System.Drawing.Color accent, out System.Windows.Forms.FlowLayoutPanel body)
        {
            // Wraps CheckFormKit.FieldCard as a non-docked card with a wrapping flow body at (16,
            // 40); LayoutPosting later takes the card's Controls[0] as this body and sizes both.
            var card = CheckFormKit.FieldCard(title, accent);
            card.Dock = DockStyle.None; card.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
            body = new System.Windows.Forms.FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, RightToLeft = System.Windows.Forms.RightToLeft.Yes, WrapContents = true, BackColor = Color.White, Location = new System.Drawing.Point(16, 40) };
            card.Controls.Add(body);
            return card;
        }

        System.Windows.Forms.Panel Cell(string caption, System.Windows.Forms.Control input, int width)
        {
            // A 68-pixel cell: an 18-pixel caption on top and the input framed by FieldStyler at y
            // 20, 38 high, both in the given width.
            var cell = new System.Windows.Forms.Panel { Width = width, Height = 68, BackColor = Color.White, Margin = new System.Windows.Forms.Padding(0, 0, 12, 0), RightToLeft = System.Windows.Forms.RightToLeft.Yes };
            var label = new System.Windows.Forms.Label { Text = caption, AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.75F), ForeColor = System.Drawing.Color.FromArgb(75, 85, 99), RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            label.SetBounds(0, 0, width, 18); cell.Controls.Add(label);
            input.Parent = cell;
            FieldStyler.DecorateFramed(input, new System.Drawing.Rectangle(0, 20, width, 38), 38);
            return cell;
        }

        System.Windows.Forms.ComboBox PostingCombo()
        {
            // Every posting combo is a drop-down list reporting to PostingChanged.
            var combo = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, RightToLeft = System.Windows.Forms.RightToLeft.Yes, Font = CheckFormKit.Regular(9F), DropDownWidth = 320 };
            combo.SelectedIndexChanged += PostingChanged;
            return combo;
        }

        System.Windows.Forms.TextBox PostingText()
        {
            var text = new System.Windows.Forms.TextBox { RightToLeft = System.Windows.Forms.RightToLeft.Yes, Font = CheckFormKit.Regular(9F) };
            text.TextChanged += PostingChanged;
            return text;
        }

        void LayoutPosting()
        {
            // Guards calls that arrive before the posting page has been built.
            if (postingFlow == null) return;
            // Cards take the flow width less 4 (at least 600) and bodies 32 less; children wider
            // than the body, the two help labels and the wide children of the lines card are
            // stretched to the body width less 16. Each body's height is its preferred height plus
            // 4, and the card adds 40 for its header and 10 below. A flow 1004 wide gives cards
            // 1000, bodies 968 and stretched children 952.
            int width = Math.Max(600, postingFlow.ClientSize.Width - 4);
            postingFlow.SuspendLayout();
            foreach (SettingsCard card in new[] { cardKind, cardInvoice, cardPayment, cardLines })
            {
                var body = (System.Windows.Forms.FlowLayoutPanel)card.Controls[0];
                card.Width = width;
                body.Width = width - 32;
                foreach (System.Windows.Forms.Control c in body.Controls)
                    if (c.Width > body.Width - 16 || c == lblPostingCheck || c == lblLinesHelp || (c.Parent == bodyLines && c.Width >= 1000)) c.Width = body.Width - 16;
                body.Height = body.GetPreferredSize(new System.Drawing.Size(body.Width, 0)).Height + 4;
                card.Height = 40 + body.Height + 10;
            }
            postingFlow.ResumeLayout(true);
        }

        System.Windows.Forms.DataGridView BuildLinesGrid()
        {
            // Columns: side, account source, account, amount formula, per-row flag and
            // description. The account column has no list of its own; FillLineRow gives each cell
            // a list matching that row's source.
            var grid = CheckFormKit.Grid();
            grid.ReadOnly = false; grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            grid.RowTemplate.Height = 34;
            grid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // These numbers are cast straight to PostingSide and PostingAccount in LineCellChanged
            // and FillLineRow, so they must match those enums' values.
            grid.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn { Name = "clmSide", HeaderText = "طرف", Width = 95, FlatStyle = System.Windows.Forms.FlatStyle.Flat, DisplayMember = "Text", ValueMember = "Value", DataSource = new List<Item> { new Item(0, "بدهکار"), new Item(1, "بستانکار") } });
            grid.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn { Name = "clmSource", HeaderText = "حساب از", Width = 150, FlatStyle = System.Windows.Forms.FlatStyle.Flat, DisplayMember = "Text", ValueMember = "Value", DataSource = new List<Item> { new Item(0, "حساب ثابت"), new Item(1, "فیلد شخص فرم"), new Item(2, "ستون شخص جدول") } });
            grid.Columns.Add(new System.Windows.Forms.DataGridViewComboBoxColumn { Name = "clmAccount", HeaderText = "حساب / فیلد", Width = 230, FlatStyle = System.Windows.Forms.FlatStyle.Flat, DisplayMember = "Text", ValueMember = "Value" });
            grid.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "clmAmount", HeaderText = "فرمول مبلغ", Width = 260 });
            grid.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = "clmPerRow", HeaderText = "هر ردیف جدول", Width = 90 });
            grid.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = "clmDescription", HeaderText = "شرح ردیف", AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill, MinimumWidth = 160 });
            foreach (System.Windows.Forms.DataGridViewColumn c in grid.Columns) c.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            grid.DataError += (s, e) => { e.ThrowException = false; };
            // Checkbox and combo edits commit immediately, so a new side or source takes effect on
            // selection instead of when the cell is left.
            grid.CurrentCellDirtyStateChanged += (s, e) => { if (grid.IsCurrentCellDirty && (grid.CurrentCell is System.Windows.Forms.DataGridViewCheckBoxCell || grid.CurrentCell is System.Windows.Forms.DataGridViewComboBoxCell)) grid.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit); };
            grid.CellValueChanged += (s, e) => LineCellChanged(e.RowIndex, e.ColumnIndex);
            // Moving to another line refreshes the insert list, since per-row lines are offered
            // their grid's columns.
            grid.CurrentCellChanged += (s, e) => { if (!fillingPosting) FillInsertCombo(); };
            return grid;
        }

        /// <summary>
        /// Cache for CommonAccounts, filled on first use for the life of the form.
        /// </summary>
        System.Collections.Generic.List<Item> commonAccounts;

        /// <summary>حساب‌های پرکاربرد فروش و خرید و صندوق‌ها و بانک‌ها (یک‌بار خوانده می‌شود).</summary>
        System.Collections.Generic.List<Item> CommonAccounts()
        {
            // Later calls return the cached list without reading again.
            if (commonAccounts != null) return commonAccounts;
            var list = new System.Collections.Generic.List<Item>();
            // Fixed customer ids paired with fallback titles; an id is offered only when that row
            // exists, under its stored name or, when the name is blank, the fallback.
            var presetIds = new List<KeyValuePair<long, string>> {
                new KeyValuePair<long, string>(77, "فروش"), new KeyValuePair<long, string>(78, "درآمد حاصل از ارائه خدمات"),
                new KeyValuePair<long, string>(99, "خرید"), new KeyValuePair<long, string>(18, "برگشت از فروش"),
                new KeyValuePair<long, string>(19, "برگشت از خرید"), new KeyValuePair<long, string>(101, "تخفیفات فروش"),
                new KeyValuePair<long, string>(100, "تخفیفات خرید"), new KeyValuePair<long, string>(103, "تخفیفات پرداختی"), new KeyValuePair<long, string>(104, "تخفیفات دریافتی"),
                new KeyValuePair<long, string>(26, "مالیات و عوارض ارزش افزوده پرداختنی"), new KeyValuePair<long, string>(25, "مالیات و عوارض ارزش افزوده دریافتنی"),
                new KeyValuePair<long, string>(95, "هزینه‌ها") };
            try
            {
                var ids = presetIds.Select(x => x.Key).ToArray();
                var names = Db.Read(db => db.TblCustomers.Where(c => ids.Contains(c.CustomerID))
                    .Select(c => new { c.CustomerID, c.CustomerName }).ToList())
                    .ToDictionary(x => x.CustomerID, x => (x.CustomerName ?? "").Trim());
                foreach (var preset in presetIds)
                    if (names.ContainsKey(preset.Key)) list.Add(new Item(preset.Key, names[preset.Key].Length > 0 ? names[preset.Key] : preset.Value));
                // Cashes and banks that are not recycled and have a linked customer id are added
                // with a prefix; banks are limited to Type 0.
                foreach (var cash in Db.Read(db => db.TblCashes.Where(c => c.Recycle == 0 && c.CustomerID > 0)
                    .Select(c => new { c.CustomerID, c.CashName }).ToList()))
                    list.Add(new Item(cash.CustomerID, "صندوق: " + (string.IsNullOrWhiteSpace(cash.CashName) ? "صندوق" : cash.CashName.Trim())));
                foreach (var bank in Db.Read(db => db.TblBanks.Where(b => b.Recycle == 0 && b.Type == 0 && b.CustomerID > 0)
                    .Select(b => new { b.CustomerID, b.BankName }).ToList()))
                    list.Add(new Item(bank.CustomerID, "بانک: " + (bank.BankName ?? "").Trim()));
            }
            catch (Exception ex)
            {
                // On any read failure the error is logged and every preset is offered under its
                // fallback title, without checking that it exists.
                clsErrorLog.Write(ex, "حساب‌های پرکاربرد فرم‌ساز");
                foreach (var preset in presetIds) list.Add(new Item(preset.Key, preset.Value));
            }
            // The list is cached even when built from the fallback, so the reads are not retried.
            commonAccounts = list;
            return list;
        }

        /// <summary>
        /// The grid chosen for posting, or the form's first grid when none is chosen or the key no
        /// longer resolves; null when the form has no grid.
        /// </summary>
        CustomField PostingGrid() { return def.Field(def.Posting.GridField) ?? def.Grids.FirstOrDefault(); }

        System.Collections.Generic.List<Item> AccountItems(PostingLine line)
        {
            // Builds one line's account choices by its source: common accounts plus a pick-another
            // entry for fixed accounts, person fields for field-based lines, person columns of the
            // posting grid for column-based lines. An empty result gets one item with an
            // empty-string value so the cell always has a list.
            var items = new System.Collections.Generic.List<Item>();
            switch (line.Account)
            {
                case PostingAccount.Fixed:
                    // حساب‌های پرکاربرد به‌جای کد؛ اگر حسابی از قبل در ردیف هست یا دلخواه است فراموش نشود.
                    items.AddRange(CommonAccounts());
                    // An account set earlier through the search stays listed, inserted first under
                    // its stored title or a generated title with its id.
                    if (line.AccountId > 0 && !items.Any(i => i.Value is long && (long)i.Value == line.AccountId))
                        items.Insert(0, new Item(line.AccountId, string.IsNullOrEmpty(line.AccountTitle) ? "حساب " + line.AccountId : line.AccountTitle));
                    items.Add(new Item(PickAccount, "انتخاب حساب دیگر ..."));
                    break;
                case PostingAccount.Field:
                    foreach (var f in def.Fields.Where(x => x.Type == FieldType.Person)) items.Add(new Item(f.Key, f.Label));
                    break;
                case PostingAccount.Column:
                    var grid = PostingGrid();
                    if (grid != null) foreach (var c in grid.Columns.Where(x => x.Type == FieldType.Person)) items.Add(new Item(c.Key, grid.Label + " ← " + c.Label));
                    break;
            }
            if (items.Count == 0) items.Add(new Item("", line.Account == PostingAccount.Fixed ? string.Empty : "(فیلد شخص در فرم نیست)"));
            return items;
        }

        object AccountValue(PostingLine line)
        {
            // Value the account cell should show: the boxed long id for fixed accounts, null when
            // the id is 0, otherwise the field key or an empty string.
            if (line.Account == PostingAccount.Fixed) return line.AccountId > 0 ? (object)line.AccountId : null;
            return line.FieldKey ?? "";
        }

        void FillLineRow(System.Windows.Forms.DataGridViewRow row, PostingLine line)
        {
            // Binds one grid row to its PostingLine, kept in row.Tag, and gives the account cell
            // its own list. Callers raise fillingPosting so these writes do not loop back through
            // LineCellChanged.
            row.Tag = line;
            row.Cells["clmSide"].Value = (int)line.Side;
            row.Cells["clmSource"].Value = (int)line.Account;
            var accountCell = (System.Windows.Forms.DataGridViewComboBoxCell)row.Cells["clmAccount"];
            accountCell.DisplayMember = "Text"; accountCell.ValueMember = "Value";
            accountCell.DataSource = AccountItems(line);
            var value = AccountValue(line);
            var items = (System.Collections.Generic.List<Item>)accountCell.DataSource;
            // When the line's value is not in the list, fixed lines show nothing and others show
            // the first item, which for an empty list is the placeholder's empty key.
            accountCell.Value = value != null && items.Any(i => Equals(i.Value, value)) ? value : (line.Account == PostingAccount.Fixed ? null : items[0].Value);
            row.Cells["clmAmount"].Value = line.Amount;
            row.Cells["clmPerRow"].Value = line.PerRow;
            row.Cells["clmDescription"].Value = line.Description;
        }

        void FillLines()
        {
            // Recreates one row per posting line in the same order; the caller must have raised
            // fillingPosting.
            gridPostingLines.Rows.Clear();
            foreach (var line in def.Posting.Lines)
            {
                int index = gridPostingLines.Rows.Add();
                FillLineRow(gridPostingLines.Rows[index], line);
            }
        }

        void LineCellChanged(int rowIndex, int columnIndex)
        {
            // Writes an edited cell back into the row's PostingLine, then marks dirty and
            // revalidates. Changes while fillingPosting, header cells and rows without a line in
            // Tag are ignored.
            if (fillingPosting || rowIndex < 0 || columnIndex < 0) return;
            var row = gridPostingLines.Rows[rowIndex];
            var line = row.Tag as PostingLine;
            if (line == null) return;
            string column = gridPostingLines.Columns[columnIndex].Name;
            var value = row.Cells[columnIndex].Value;
            switch (column)
            {
                case "clmSide":
                    line.Side = (PostingSide)Convert.ToInt32(value == null ? 0 : value);
                    break;
                case "clmSource":
                    // A real change of source clears the previous account and field and rebuilds
                    // the row; a grid-column source turns on per-row, and non-fixed sources take
                    // the first offered key, empty when the form has no person field or column.
                    var newSource = (PostingAccount)Convert.ToInt32(value == null ? 0 : value);
                    if (newSource == line.Account) break;
                    line.Account = newSource; line.AccountId = 0; line.AccountTitle = string.Empty; line.FieldKey = string.Empty;
                    if (newSource == PostingAccount.Column) line.PerRow = true;
                    var firstItems = AccountItems(line);
                    if (newSource != PostingAccount.Fixed && firstItems[0].Value is string) line.FieldKey = (string)firstItems[0].Value;
                    fillingPosting = true;
                    try { FillLineRow(row, line); } finally { fillingPosting = false; }
                    break;
                case "clmAccount":
                    // The early return skips MarkDirty here; PickLineAccount marks dirty only when
                    // an account is actually chosen.
                    if (Equals(value, PickAccount))
                    {
                        // بازشدن جستجو وسط رویداد گرید، در همان لحظه ممکن است مشکل ایجاد کند.
                        BeginInvoke((Action)(() => PickLineAccount(row, line)));
                        return;
                    }
                    if (line.Account == PostingAccount.Fixed)
                    {
                        // Values that are not long, such as the placeholder or a cleared cell,
                        // store id 0; the title is copied from the matching list item.
                        line.AccountId = value is long ? (long)value : 0;
                        var chosen = AccountItems(line).FirstOrDefault(i => Equals(i.Value, value));
                        line.AccountTitle = chosen == null ? string.Empty : chosen.Text;
                    }
                    else
                    {
                        line.FieldKey = value as string ?? string.Empty;
                    }
                    break;
                case "clmAmount":
                    line.Amount = (Convert.ToString(value) ?? "").Trim();
                    break;
                case "clmPerRow":
                    line.PerRow = Convert.ToBoolean(value == null ? false : value);
                    // Per-row changes which columns the insert combo offers.
                    FillInsertCombo();
                    break;
                case "clmDescription":
                    line.Description = (Convert.ToString(value) ?? "").Trim();
                    break;
            }
            MarkDirty();
            UpdatePostingCheck();
        }

        void PickLineAccount(System.Windows.Forms.DataGridViewRow row, PostingLine line)
        {
            // Runs the customer search for a line; a choice with a positive id becomes the line's
            // fixed account. Chosen or not, the row is refilled afterwards so the cell leaves the
            // sentinel and shows the line's real account; a row removed meanwhile, no longer in a
            // grid, is skipped.
            using (var search = new frmSearchCustomer(true))
            {
                search.lblTitr.Text = "حساب ردیف سند را انتخاب کنید";
                if (search.ShowDialog(this) == System.Windows.Forms.DialogResult.OK && search.TblCustomerInstance != null && search.TblCustomerInstance.CustomerID > 0)
                {
                    line.AccountId = search.TblCustomerInstance.CustomerID;
                    line.AccountTitle = (search.TblCustomerInstance.CustomerName ?? "").Trim();
                    MarkDirty();
                }
            }
            fillingPosting = true;
            try { if (row.DataGridView != null) FillLineRow(row, line); } finally { fillingPosting = false; }
            UpdatePostingCheck();
        }

        void AddPostingLine()
        {
            gridPostingLines.EndEdit();
            // معمولاً یک بدهکار و یک بستانکار می‌گذاریم، ولی کاربر می‌تواند هر طرف دلخواه بسازد.
            PostingSide side = def.Posting.Lines.Count > 0 && def.Posting.Lines.Last().Side == PostingSide.Debit ? PostingSide.Credit : PostingSide.Debit;
            var line = new PostingLine { Side = side, Account = PostingAccount.Fixed };
            // The line goes into the definition first; the grid row is built from it and moves the
            // caret to its account cell.
            def.Posting.Lines.Add(line);
            fillingPosting = true;
            try
            {
                int index = gridPostingLines.Rows.Add();
                FillLineRow(gridPostingLines.Rows[index], line);
                gridPostingLines.CurrentCell = gridPostingLines.Rows[index].Cells["clmAccount"];
            }
            finally { fillingPosting = false; }
            gridPostingLines.Focus();
            MarkDirty();
            UpdatePostingCheck();
        }

        void RemovePostingLine()
        {
            // Removes both the grid row and the line it carries; a row without a line in Tag only
            // leaves the grid.
            if (gridPostingLines.CurrentRow == null) return;
            gridPostingLines.EndEdit();
            var line = gridPostingLines.CurrentRow.Tag as PostingLine;
            if (line != null) def.Posting.Lines.Remove(line);
            gridPostingLines.Rows.Remove(gridPostingLines.CurrentRow);
            MarkDirty();
            UpdatePostingCheck();
        }

        void FillInsertCombo()
        {
            // Lists what can be appended to the current line's amount: same-row columns of the
            // posting grid when the line is per-row or column-based, numeric or check fields of
            // the form, and each grid's numeric columns as totals. The first item is a prompt with
            // a null value.
            bool oldFilling = fillingPosting;
            fillingPosting = true;
            try
            {
                qInsert.Items.Clear();
                qInsert.Items.Add(new Item(null, "درج در فرمول مبلغ ردیف انتخاب‌شده ..."));
                var line = gridPostingLines.CurrentRow == null ? null : gridPostingLines.CurrentRow.Tag as PostingLine;
                var grid = PostingGrid();
                if (line != null && (line.PerRow || line.Account == PostingAccount.Column) && grid != null)
                    foreach (var c in grid.Columns.Where(x => x.Type != FieldType.Person && x.Type != FieldType.Product))
                        qInsert.Items.Add(new Item("[" + c.Label + "]", "ستون همان ردیف: [" + c.Label + "]"));
                foreach (var f in def.Fields.Where(x => x.HasValue && !x.IsGrid && (x.IsNumeric || x.Kind == FieldType.Check)))
                    qInsert.Items.Add(new Item("[" + f.Label + "]", "فیلد: [" + f.Label + "]"));
                foreach (var g in def.Grids)
                    foreach (var c in g.Columns.Where(x => x.IsNumeric))
                        qInsert.Items.Add(new Item("[" + g.Label + "." + c.Label + "]", "جمع ستون: [" + g.Label + "." + c.Label + "]"));
                qInsert.SelectedIndex = 0;
            }
            finally { fillingPosting = oldFilling; }
        }

        void InsertIntoLineFormula(string text)
        {
            // Appends to the current line's amount with " + " between, so [a] then [b] gives "[a]
            // + [b]". With no current row it creates the first line when there are none, and
            // otherwise does nothing.
            if (gridPostingLines.CurrentRow == null)
            {
                if (def.Posting.Lines.Count == 0) AddPostingLine();
                else return;
            }
            var amount = gridPostingLines.CurrentRow.Cells["clmAmount"];
            // Ending the edit first commits any amount being typed, so it is extended rather than
            // overwritten.
            gridPostingLines.EndEdit();
            string old = Convert.ToString(amount.Value) ?? "";
            // Setting the cell raises CellValueChanged, and with fillingPosting clear
            // LineCellChanged stores the new amount on the line.
            amount.Value = old.Length == 0 ? text : old.TrimEnd() + " + " + text;
            gridPostingLines.CurrentCell = amount;
        }

        static void SetItems(System.Windows.Forms.ComboBox combo, System.Collections.Generic.IEnumerable<Item> items, object value)
        {
            // Replaces the combo's items and selects the one whose Value equals value, falling
            // back to the first item; an empty list leaves nothing selected. Callers pass a
            // combo's own items as a copied list, since it is cleared first.
            combo.Items.Clear();
            foreach (var i in items) combo.Items.Add(i);
            var found = combo.Items.Cast<Item>().FirstOrDefault(i => Equals(i.Value, value));
            if (found != null) combo.SelectedItem = found; else if (combo.Items.Count > 0) combo.SelectedIndex = 0;
        }

        /// <summary>
        /// Placeholder choice with an empty-string key, matching the empty key stored when nothing
        /// is mapped.
        /// </summary>
        static Item None(string text) { return new Item(string.Empty, text); }

        IEnumerable<Item> FieldItems(Func<CustomField, bool> filter, string none)
        {
            // Optional placeholder, then value-bearing fields accepted by filter, keyed by field
            // key.
            if (none != null) yield return None(none);
            foreach (var f in def.Fields.Where(f => f.HasValue && filter(f))) yield return new Item(f.Key, f.Label);
        }

        IEnumerable<Item> ColumnItems(Func<CustomColumn, bool> filter, string none)
        {
            if (none != null) yield return None(none);
            // Uses only the explicitly chosen posting grid, not PostingGrid's fallback, so with no
            // grid chosen only the placeholder appears.
            var grid = def.Field(def.Posting.GridField);
            if (grid == null) yield break;
            foreach (var c in grid.Columns.Where(filter)) yield return new Item(c.Key, c.Label);
        }

        void FillPosting()
        {
            // Loads every posting control from def.Posting with fillingPosting raised, rebuilding
            // field and column lists from the current fields, then updates visibility, the check
            // line and layout. Returns early when the page has not been built.
            if (qKind == null) return;
            var p = def.Posting;
            fillingPosting = true;
            try
            {
                // Fixed lists are passed back as copies of their own items, since SetItems clears
                // the combo before adding.
                SetItems(qKind, qKind.Items.Cast<Item>().ToList(), p.Kind);
                SetItems(qInvoiceType, qInvoiceType.Items.Cast<Item>().ToList(), p.InvoiceType);
                SetItems(qParty, FieldItems(f => f.Type == FieldType.Person, "انتخاب کنید ..."), p.PartyField);
                SetItems(qDate, FieldItems(f => f.Kind == FieldType.Date, "اولین فیلد تاریخ فرم"), p.DateField);
                SetItems(qNumber, FieldItems(f => f.IsNumbering, "شماره بعدی فاکتورهای همین نوع"), p.NumberField);
                SetItems(qGrid, FieldItems(f => f.IsGrid, "انتخاب کنید ..."), p.GridField);
                SetColumnItems();
                SetItems(qPriceMode, qPriceMode.Items.Cast<Item>().ToList(), p.PriceMode);
                SetItems(qTaxMode, qTaxMode.Items.Cast<Item>().ToList(), p.TaxMode);
                SetItems(qDiscount, FieldItems(f => f.IsNumeric, "ندارد"), p.DiscountField);
                SetItems(qTransfer, FieldItems(f => f.IsNumeric, "ندارد"), p.TransferField);
                SetItems(qCash, FieldItems(f => f.IsNumeric, "ندارد"), p.CashField);
                SetItems(qCard, FieldItems(f => f.IsNumeric, "ندارد"), p.CardField);
                // انبارها و کارتخوان‌های تعریف‌شده به‌جای نوشتن عدد
                var repositories = new List<Item> { new Item(0, "اولین انبار") };
                var readers = new List<Item> { new Item(0, "اولین کارتخوان تعریف‌شده") };
                // Repositories and card readers are read on every fill; a failure is logged and
                // leaves only the zero-valued first items.
                try
                {
                    repositories.AddRange(Db.Read(db => db.TblRepositories.OrderBy(r => r.RepositoryID)
                        .Select(r => new { r.RepositoryID, r.RepositoryName }).ToList()).Select(r => new Item(r.RepositoryID, (r.RepositoryName ?? "").Trim())));
                    readers.AddRange(clsInvoicePayment.CardReaders().Select(r => new Item(r.BankId, r.Name + (string.IsNullOrEmpty(r.Detail) ? "" : " - " + r.Detail))));
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "انبارها و کارتخوان‌های فرم‌ساز"); }
                SetItems(qRepository, repositories, p.RepositoryId);
                SetItems(qCardBank, readers, p.CardBankId);
                qDescription.Text = p.Description;
                qRowDescription.Text = p.RowDescription;
                qDocDescription.Text = p.DocDescription;
                qCheckStock.Checked = p.CheckStock;
                FillLines(); FillInsertCombo();
            }
            finally { fillingPosting = false; }
            UpdatePostingVisibility(); UpdatePostingCheck();
            LayoutPosting();
        }

        void SetColumnItems()
        {
            // Refreshes the column combos from the chosen posting grid. A mapping to a column no
            // longer listed shows the placeholder, while def keeps the old key until the user
            // changes that combo, since both callers fill with fillingPosting raised.
            var p = def.Posting;
            SetItems(qProduct, ColumnItems(c => c.Type == FieldType.Product, "انتخاب کنید ..."), p.ProductColumn);
            SetItems(qQuantity, ColumnItems(c => c.IsNumeric, "هر ردیف یک عدد"), p.QuantityColumn);
            SetItems(qPrice, ColumnItems(c => c.IsNumeric, "انتخاب کنید ..."), p.PriceColumn);
            SetItems(qDiscountColumn, ColumnItems(c => c.IsNumeric, "ندارد"), p.DiscountColumn);
            SetItems(qTaxColumn, ColumnItems(c => c.IsNumeric, "انتخاب کنید ..."), p.TaxColumn);
        }

        static string Key(System.Windows.Forms.ComboBox combo)
        {
            // Selected item's value as a string; no selection and placeholder items both give an
            // empty string.
            var it = combo.SelectedItem as Item; return it == null ? string.Empty : Convert.ToString(it.Value) ?? string.Empty;
        }

        void PostingChanged(object sender, EventArgs e)
        {
            // Shared handler for the posting page: finds which control sent the change, writes its
            // value into def.Posting, then marks dirty, updates card visibility and revalidates.
            // Ignored while fillingPosting.
            if (fillingPosting) return;
            var p = def.Posting;
            var it = sender is System.Windows.Forms.ComboBox ? ((System.Windows.Forms.ComboBox)sender).SelectedItem as Item : null;
            // Choosing a kind also runs AutoMap, which may fill the party and grid mappings and
            // then refills the whole page.
            if (sender == qKind && it != null) { p.Kind = (PostingKind)it.Value; AutoMap(); }
            else if (sender == qInvoiceType && it != null) p.InvoiceType = (byte)it.Value;
            else if (sender == qParty) p.PartyField = Key(qParty);
            else if (sender == qDate) p.DateField = Key(qDate);
            else if (sender == qNumber) p.NumberField = Key(qNumber);
            else if (sender == qGrid)
            {
                // A new grid remaps its columns and refreshes the column combos and lines, whose
                // column-based accounts depend on the grid.
                p.GridField = Key(qGrid); AutoMapColumns(); fillingPosting = true;
                try { SetColumnItems(); FillLines(); } finally { fillingPosting = false; }
            }
            else if (sender == qProduct) p.ProductColumn = Key(qProduct);
            else if (sender == qQuantity) p.QuantityColumn = Key(qQuantity);
            else if (sender == qPriceMode && it != null) p.PriceMode = (InvoicePriceMode)it.Value;
            else if (sender == qPrice) p.PriceColumn = Key(qPrice);
            else if (sender == qDiscountColumn) p.DiscountColumn = Key(qDiscountColumn);
            else if (sender == qTaxMode && it != null) p.TaxMode = (InvoiceTaxMode)it.Value;
            else if (sender == qTaxColumn) p.TaxColumn = Key(qTaxColumn);
            else if (sender == qDiscount) p.DiscountField = Key(qDiscount);
            else if (sender == qTransfer) p.TransferField = Key(qTransfer);
            else if (sender == qRepository && it != null) p.RepositoryId = Convert.ToInt32(it.Value);
            else if (sender == qCash) p.CashField = Key(qCash);
            else if (sender == qCard) p.CardField = Key(qCard);
            else if (sender == qCardBank && it != null) p.CardBankId = Convert.ToInt32(it.Value);
            else if (sender == qDescription) p.Description = qDescription.Text.Trim();
            else if (sender == qRowDescription) p.RowDescription = qRowDescription.Text.Trim();
            else if (sender == qDocDescription) p.DocDescription = qDocDescription.Text.Trim();
            else if (sender == qCheckStock) p.CheckStock = qCheckStock.Checked;
            MarkDirty(); UpdatePostingVisibility(); UpdatePostingCheck();
        }

        /// <summary>پیشنهاد خودکار طرف حساب و جدول اقلام از روی فیلدهای فرم.</summary>
        void AutoMap()
        {
            var p = def.Posting;
            if (p.Kind == PostingKind.None) return;
            // Only empty mappings are filled; a party or grid the user chose is kept.
            if (p.PartyField.Length == 0)
            {
                var person = def.Fields.FirstOrDefault(f => f.Type == FieldType.Person);
                if (person != null) p.PartyField = person.Key;
            }
            if (p.Kind == PostingKind.Invoice && p.GridField.Length == 0)
            {
                // For invoices, the first grid having a product column is taken.
                var grid = def.Grids.FirstOrDefault(g => g.Columns.Any(c => c.Type == FieldType.Product));
                if (grid != null) { p.GridField = grid.Key; AutoMapColumns(); }
            }
            // Refills the page so the combos show the mapped values.
            FillPosting();
        }

        void AutoMapColumns()
        {
            // Repairs column mappings against the posting grid: missing product and quantity
            // columns take the first product and first number column, a missing price column is
            // guessed, and discount or tax columns that no longer exist are cleared. Mappings that
            // still exist are left alone.
            var p = def.Posting;
            var grid = def.Field(p.GridField);
            if (grid == null) return;
            Func<string, bool> exists = key => grid.Columns.Any(c => c.Key == key);
            if (!exists(p.ProductColumn)) p.ProductColumn = grid.Columns.Where(c => c.Type == FieldType.Product).Select(c => c.Key).FirstOrDefault() ?? string.Empty;
            var numbers = grid.Columns.Where(c => c.IsNumeric).ToList();
            if (!exists(p.QuantityColumn)) p.QuantityColumn = numbers.Where(c => c.Type == FieldType.Number).Select(c => c.Key).FirstOrDefault() ?? string.Empty;
            // A money column referenced by any formula column is taken as unit price; otherwise
            // the last money-result formula as line amount; otherwise the first money column with
            // the mode unchanged. With DefaultColumns, c4's formula contains [فی], so the mode
            // becomes UnitPrice with c3 as price, c2 as quantity and c1 as product.
            if (!exists(p.PriceColumn))
            {
                var amount = numbers.LastOrDefault(c => c.Type == FieldType.Formula && c.Result == FormulaResult.Money);
                var unit = numbers.FirstOrDefault(c => c.Type == FieldType.Money);
                if (unit != null && grid.Columns.Any(c => c.Type == FieldType.Formula && c.Formula.Contains("[" + unit.Label + "]")))
                { p.PriceMode = InvoicePriceMode.UnitPrice; p.PriceColumn = unit.Key; }
                else if (amount != null) { p.PriceMode = InvoicePriceMode.LineAmount; p.PriceColumn = amount.Key; }
                else if (unit != null) p.PriceColumn = unit.Key;
            }
            if (p.DiscountColumn.Length > 0 && !exists(p.DiscountColumn)) p.DiscountColumn = string.Empty;
            if (p.TaxColumn.Length > 0 && !exists(p.TaxColumn)) p.TaxColumn = string.Empty;
        }

        void UpdatePostingVisibility()
        {
            // Shows the invoice card only for invoices, the payment card only for invoices with
            // InvoiceType 2, and the lines card for any kind but None; enables the tax column only
            // with a tax mode and the card reader only when a card field is mapped. Sets the
            // kind's help text and relays out, since card heights change.
            var p = def.Posting;
            bool invoice = p.Kind == PostingKind.Invoice;
            cardInvoice.Visible = invoice;
            cardPayment.Visible = invoice && p.InvoiceType == 2;
            cardLines.Visible = p.Kind != PostingKind.None;
            qTaxColumn.Enabled = p.TaxMode != InvoiceTaxMode.None;
            qCardBank.Enabled = p.CardField.Length > 0;
            switch (p.Kind)
            {
                case PostingKind.Invoice:
                    lblKindHelp.Text = "با ذخیره هر رکورد یک " + CustomFormPosting.InvoiceTitle(p.InvoiceType) + " واقعی ثبت می‌شود: موجودی انبار و کاردکس کالا، آمار و گزارش‌های فروش و خرید، سود و زیان، مانده طرف حساب و سند حسابداری خودکار آن مثل فاکتور دستی. اصلاح رکورد همان فاکتور را (با همان شماره) اصلاح و حذف رکورد آن را حذف می‌کند؛ فاکتور ساخته‌شده فقط از همین فرم اصلاح یا حذف می‌شود. مثال طلا: مقدار = وزن، مبلغ ردیف = مبلغ طلا + اجرت + سود، مالیات = ستون مبلغ مالیات.";
                    break;
                case PostingKind.Accounting:
                    lblKindHelp.Text = "با ذخیره هر رکورد یک سند حسابداری خودکار از ردیف‌های پایین ثبت می‌شود (مثلا دریافت طلای امانی، اجرت ساخت، کمیسیون، قرارداد). مانده اشخاصی که در ردیف‌ها می‌آیند و دفاتر و ترازها با همین سند حساب می‌شوند. اصلاح رکورد همان سند (با همان شماره) را اصلاح و حذف رکورد آن را حذف می‌کند.";
                    break;
                default:
                    lblKindHelp.Text = "اطلاعات فرم فقط در خودش ذخیره می‌شود و در انبار، حساب اشخاص و سندها اثری ندارد. برای فاکتورها و اسناد دستی هم می‌توانید این فرم را از «اتصال به فرم‌های برنامه» به آن‌ها وصل کنید.";
                    break;
            }
            LayoutPosting();
        }

        void UpdatePostingCheck()
        {
            // While posting is active, shows CustomFormPosting.Validate's message in the danger
            // color or a confirmation in the success color; otherwise the label is blank.
            if (lblPostingCheck == null) return;
            if (!def.Posting.IsActive) { lblPostingCheck.Text = string.Empty; return; }
            var problem = CustomFormPosting.Validate(def);
            lblPostingCheck.ForeColor = problem == null ? CheckFormKit.Success : CheckFormKit.Danger;
            lblPostingCheck.Text = clsDigits.Convert(problem == null
                ? "✓ تنظیمات اثر فرم کامل است. جمع بدهکار و بستانکار ردیف‌های سند هنگام ذخیره هر رکورد بررسی می‌شود."
                : "⚠ " + problem);
        }

        #endregion

        #region فیلدها

        void RebuildPreview()
        {
            // Rebuilds the preview from def, then reapplies selectedKey to it; does nothing before
            // the view exists.
            if (view == null) return;
            view.Build(def);
            view.SelectedKey = selectedKey;
        }

        void MarkDirty() { dirty = true; }

        CustomField CreateField(FieldType type)
        {
            // New field of the given type with a key from def.NewKey and a label not yet used:
            // when "Text" exists it becomes "Text 2", then "Text 3" and so on, the number passed
            // through clsDigits.Convert. Full-width types get Span 0, choices three sample
            // options, grids 12 units, 6 lines and the default columns, dates the today token,
            // document numbers Unique.
            var info = CustomFormText.Info(type);
            var f = new CustomField { Key = def.NewKey(), Type = type };
            string baseLabel = type == FieldType.Note ? "متن راهنما برای کاربر را اینجا بنویسید." : (type == FieldType.Section ? "بخش جدید" : info.Title);
            // عنوان تکراری نشود
            string label = baseLabel;
            for (int i = 2; def.Fields.Any(x => x.Label == label); i++) label = baseLabel + " " + clsDigits.Convert(i.ToString());
            f.Label = label;
            if (type == FieldType.Memo || type == FieldType.Attachment || type == FieldType.Grid || type == FieldType.Section || type == FieldType.Note) f.Span = 0;
            if (type == FieldType.Choice || type == FieldType.Radio || type == FieldType.MultiChoice) f.Options = new System.Collections.Generic.List<string> { "گزینه ۱", "گزینه ۲", "گزینه ۳" };
            if (type == FieldType.Grid)
            {
                f.Span = 0;
                f.Units = 12;
                f.Lines = 6;
                f.Columns = DefaultColumns();
            }
            if (type == FieldType.Money) f.Decimals = 0;
            if (type == FieldType.Date) f.Default = "{امروز}";
            if (type == FieldType.DocNumber) f.Unique = true;
            // List columns are off for sections, notes, memos, attachments and grids.
            f.ShowInList = type != FieldType.Section && type != FieldType.Note && type != FieldType.Memo && type != FieldType.Attachment && type != FieldType.Grid;
            return f;
        }

        void AddField(FieldType type, int index)
        {
            // Inserts a new field at index, or after the selected field (or at the end) when index
            // is negative, clamps to the list bounds, then selects it and focuses its label for
            // typing.
            var f = CreateField(type);
            if (index < 0)
            {
                int sel = def.Fields.FindIndex(x => x.Key == selectedKey);
                index = sel < 0 ? def.Fields.Count : sel + 1;
            }
            def.Fields.Insert(Math.Max(0, Math.Min(def.Fields.Count, index)), f);
            MarkDirty(); RebuildPreview(); Select(f.Key); pLabel.Focus(); pLabel.SelectAll();
        }

        void View_FieldDropped(object sender, CustomFormView.FieldDropEventArgs e)
        {
            // A toolbox drop adds a new field at the drop index; a field drop moves it. The index
            // is a slot counted before removal, so it drops by one past the source: moving b in
            // [a,b,c,d,e] to slot 4 removes it and inserts at 3, giving [a,c,d,b,e]. Slots from
            // and from+1 mean no move.
            if (e.NewType.HasValue) { AddField(e.NewType.Value, e.Index); return; }
            int from = def.Fields.FindIndex(x => x.Key == e.Key);
            if (from < 0) return;
            int to = e.Index; if (to > from) to--;
            if (to == from) return;
            var f = def.Fields[from];
            def.Fields.RemoveAt(from);
            def.Fields.Insert(Math.Max(0, Math.Min(def.Fields.Count, to)), f);
            MarkDirty(); RebuildPreview(); Select(f.Key);
        }

        void MoveSelected(int direction)
        {
            // Moves the selected field one place up (-1) or down (+1); nothing happens at either
            // end or with no selection. The panel is not rebound, since the field itself is
            // unchanged.
            int i = def.Fields.FindIndex(x => x.Key == selectedKey);
            int j = i + direction;
            if (i < 0 || j < 0 || j >= def.Fields.Count) return;
            var f = def.Fields[i];
            def.Fields.RemoveAt(i);
            def.Fields.Insert(j, f);
            MarkDirty(); RebuildPreview();
        }

        void DuplicateSelected()
        {
            // Clones the selected field under a fresh key and a unique label, inserts it right
            // after the source, and clears Unique on the copy.
            var source = Selected;
            if (source == null) return;
            var f = source.Clone();
            f.Key = def.NewKey();
            string label = source.Label;
            for (int i = 2; def.Fields.Any(x => x.Label == label); i++) label = source.Label + " " + clsDigits.Convert(i.ToString());
            f.Label = label;
            f.Unique = false;
            def.Fields.Insert(def.Fields.IndexOf(source) + 1, f);
            MarkDirty(); RebuildPreview(); Select(f.Key);
        }

        void DeleteSelected()
        {
            // Asks first, warning for saved forms that stored values will no longer show.
            // Selection moves to the field now at the same index, or the new last field: deleting
            // index 2 of three fields selects index 1.
            var f = Selected;
            if (f == null) return;
            string text = def.Id > 0 && f.HasValue ? "\n\nمقدارهای ثبت‌شده این فیلد در رکوردهای قبلی دیگر نمایش داده نمی‌شوند." : string.Empty;
            if (AppMessageBox.Show(this, "فیلد «" + f.Label + "» حذف شود؟" + text, "حذف فیلد", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) return;
            int index = def.Fields.IndexOf(f);
            def.Fields.Remove(f);
            MarkDirty();
            selectedKey = def.Fields.Count == 0 ? null : def.Fields[Math.Min(index, def.Fields.Count - 1)].Key;
            RebuildPreview(); Select(selectedKey);
        }

        #endregion

        #region صفحات کناری

        Panel BuildFieldsPage()
        {
            // Page 0: toolbox on the right, property panel on the left, and the preview in between
            // with its move, copy and delete bar. The preview raises FieldClicked, FieldDropped
            // and FieldResized, which route back into selection and the field list.
            var page = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Padding = new System.Windows.Forms.Padding(14, 4, 14, 8) };
            var accent = Color.FromArgb(79, 70, 229);
            var palette = CheckFormKit.Card("جعبه ابزار", null, accent); palette.Dock = DockStyle.Right; palette.Width = 200;
            var list = new System.Windows.Forms.FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new System.Windows.Forms.Padding(8, 6, 8, 6), BackColor = Color.White, RightToLeft = System.Windows.Forms.RightToLeft.No };
            foreach (var t in CustomFormText.Types)
            {
                // Copied into a local so each button's handlers keep their own type.
                var type = t.Type;
                var b = new KitButton(t.Title, null, ((char)t.Glyph).ToString(), false, CheckFormKit.Accent); b.Width = 172; b.Height = 36; b.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4); b.TabStop = false;
                tip.SetToolTip(b, t.Hint + "\nکلیک: اضافه بعد از فیلد انتخاب‌شده   •   کشیدن: رها کردن در هر جای فرم");
                // Per-button drag state shared by the three mouse handlers: a click adds a field,
                // while a press moved beyond the system drag size starts a drag instead.
                var down = Point.Empty; bool pressed = false;
                b.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) { pressed = true; down = Control.MousePosition; } };
                b.MouseUp += (s, e) => pressed = false;
                // The drag carries the field type as an int under a custom format name; clearing
                // pressed first stops a second drag starting from the same press.
                b.MouseMove += (s, e) => { if (pressed && (Control.MouseButtons & MouseButtons.Left) != 0 && (Math.Abs(Control.MousePosition.X - down.X) >= SystemInformation.DragSize.Width || Math.Abs(Control.MousePosition.Y - down.Y) >= SystemInformation.DragSize.Height)) { pressed = false; var data = new DataObject(); data.SetData("NorroraCustomFormNewField", (int)type); b.DoDragDrop(data, DragDropEffects.Copy); } };
                b.Click += (s, e) => AddField(type, -1);
                list.Controls.Add(b);
            }
            CheckFormKit.CardBody(palette).Controls.Add(list);

            var right = CheckFormKit.Card("ویژگی‌های فیلد", null, CheckFormKit.Teal); right.Dock = DockStyle.Left; right.Width = 340;
            propsHost = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.White, RightToLeft = System.Windows.Forms.RightToLeft.Yes }; CheckFormKit.CardBody(right).Controls.Add(propsHost);
            // BuildProps needs propsHost, created just above.
            BuildProps();

            var preview = CheckFormKit.Card("پیش‌نمایش فرم", null, CheckFormKit.Accent); preview.Dock = DockStyle.Fill;
            var pv = CheckFormKit.CardBody(preview);
            var bar = new System.Windows.Forms.FlowLayoutPanel { Dock = DockStyle.Top, Height = 46, FlowDirection = FlowDirection.RightToLeft, RightToLeft = System.Windows.Forms.RightToLeft.No, WrapContents = false, Padding = new System.Windows.Forms.Padding(12, 4, 12, 4), BackColor = Color.White };
            bar.Controls.Add(ToolButton("بالا", "Ctrl+↑", 0xE70E, CheckFormKit.Accent, () => MoveSelected(-1)));
            bar.Controls.Add(ToolButton("پایین", "Ctrl+↓", 0xE70D, CheckFormKit.Accent, () => MoveSelected(1)));
            bar.Controls.Add(ToolButton("کپی", "Ctrl+D", 0xE8C8, CheckFormKit.Teal, DuplicateSelected));
            bar.Controls.Add(ToolButton("حذف", "Del", 0xE74D, CheckFormKit.Danger, DeleteSelected));
            view = new CustomFormView(def, ViewStyle.Design) { Dock = DockStyle.Fill };
            view.FieldClicked += (s, e) => Select(e.Key);
            view.FieldDropped += View_FieldDropped;
            // A resize marks the form dirty; a field other than the selected one becomes selected,
            // otherwise the panel just rebinds to show the new width.
            view.FieldResized += (s, e) => { MarkDirty(); if (e.Key == selectedKey) BindProps(); else Select(e.Key); };
            pv.Controls.Add(view); pv.Controls.Add(bar);

            var rightPad = new Panel { Dock = DockStyle.Right, Width = 10, BackColor = CheckFormKit.PageBack };
            var leftPad = new Panel { Dock = DockStyle.Left, Width = 10, BackColor = CheckFormKit.PageBack };
            page.Controls.Add(preview); page.Controls.Add(rightPad); page.Controls.Add(leftPad); page.Controls.Add(palette); page.Controls.Add(right);
            return page;
        }

        KitButton ToolButton(string text, string key, int glyph, Color hover, Action action)
        {
            var b = new KitButton(text, key, ((char)glyph).ToString(), false, hover);
            // Width is the measured text plus shortcut plus 64 pixels for icon and padding.
            b.Width = System.Windows.Forms.TextRenderer.MeasureText(text + key, b.Font).Width + 64; b.Height = 36; b.Margin = new System.Windows.Forms.Padding(0, 0, 6, 0); b.TabStop = false;
            b.Click += (s, e) => action();
            return b;
        }

        void AddProp(string caption, Control input, int height, Func<CustomField, bool> visible)
        {
            // Adds a caption label and the input to the panel and registers the pair; checkboxes
            // carry their own text, so their caption is blanked.
            var label = new Label { Text = caption, AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.75F), ForeColor = System.Drawing.Color.FromArgb(75, 85, 99), RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            if (input is System.Windows.Forms.CheckBox) label.Text = string.Empty;
            propsHost.Controls.Add(label); propsHost.Controls.Add(input);
            this.props.Add(new PropRow { Caption = label, Input = input, Height = height, Visible = visible ?? (f => true) });
        }

        TextBox PropText(bool multiline)
        {
            var t = new TextBox { RightToLeft = System.Windows.Forms.RightToLeft.Yes, Font = CheckFormKit.Regular(9F), Multiline = multiline };
            if (multiline) { t.ScrollBars = System.Windows.Forms.ScrollBars.Vertical; t.AcceptsReturn = true; }
            // Every property input, of each kind below, reports to PropChanged.
            t.TextChanged += PropChanged;
            return t;
        }

        System.Windows.Forms.ComboBox PropCombo()
        {
            var c = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, RightToLeft = System.Windows.Forms.RightToLeft.Yes, Font = CheckFormKit.Regular(9F) };
            c.SelectedIndexChanged += PropChanged;
            return c;
        }

        CheckBox PropCheck(string text)
        {
            var c = new CheckBox { Text = text, RightToLeft = System.Windows.Forms.RightToLeft.Yes, AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Regular(9F) };
            c.CheckedChanged += PropChanged;
            return c;
        }

        NumericUpDown PropNumber(int min, int max)
        {
            var n = new NumericUpDown { Minimum = min, Maximum = max, RightToLeft = System.Windows.Forms.RightToLeft.No, TextAlign = System.Windows.Forms.HorizontalAlignment.Center, Font = CheckFormKit.Regular(9F) };
            n.ValueChanged += PropChanged;
            return n;
        }

        void LayoutProps()
        {
            // Stacks visible rows top to bottom for the selected field: a captioned row takes 20
            // pixels of caption, then its height, then 8 pixels of gap. Coordinates start from
            // AutoScrollPosition.Y, negative when scrolled, so rows land in place, and the scroll
            // extent is computed back in unscrolled terms.
            var field = Selected;
            int width = propsHost.ClientSize.Width - 28;
            // Skips layout while the panel is narrower than 78 pixels, such as before it has been
            // sized.
            if (width < 50) return;
            int x = 14;
            int y = 10 + propsHost.AutoScrollPosition.Y;
            propsHost.SuspendLayout();
            lblNoSelection.Visible = field == null;
            lblNoSelection.SetBounds(x, 40, width, 80);

            foreach (var row in props)
            {
                bool visible = field != null && row.Visible(field);
                row.Caption.Visible = visible && row.Caption.Text.Length > 0;
                row.Input.Visible = visible;
                if (!visible) continue;
                if (row.Caption.Text.Length > 0)
                {
                    row.Caption.SetBounds(x, y, width, 18);
                    y += 20;
                }
                // Text, combo and number inputs are framed by FieldStyler on their first layout
                // and only re-framed afterwards.
                if (FieldStyler.IsDecorated(row.Input))
                    FieldStyler.SetFrame(row.Input, new Rectangle(x, y, width, row.Height));
                else if (row.Input is System.Windows.Forms.TextBoxBase || row.Input is System.Windows.Forms.ComboBox || row.Input is NumericUpDown)
                {
                    row.Input.Parent = propsHost;
                    FieldStyler.DecorateFramed(row.Input, new Rectangle(x, y, width, row.Height), row.Height);
                }
                else row.Input.SetBounds(x, y, width, row.Height);
                y += row.Height + 8;
            }
            propsHost.AutoScrollMinSize = new System.Drawing.Size(0, y - propsHost.AutoScrollPosition.Y + 10);
            propsHost.ResumeLayout(true);
            propsHost.Invalidate();
        }

        CustomField Selected
        {
            // Null when nothing is selected or the key no longer matches a field.
            get { return selectedKey == null ? null : def.Field(selectedKey); }
        }

        void Select(string key)
        {
            // Updates the selection in both the designer and the preview, assigning to the view
            // only when it differs, then rebinds.
            selectedKey = key;
            if (view.SelectedKey != key) view.SelectedKey = key;
            BindProps();
        }

        void BindProps()
        {
            // Loads the selected field into every property input with binding raised, so
            // PropChanged ignores the writes, then lays out the panel, which shows only the hint
            // when nothing is selected.
            var f = Selected;
            binding = true;
            try
            {
                if (f != null)
                {
                    pLabel.Text = f.Label;
                    pType.SelectedItem = pType.Items.Cast<Item>().First(i => (FieldType)i.Value == f.Type);
                    int units = f.EffectiveUnits(def.Columns);
                    pSpan.Items.Clear();
                    // Width choices are fixed unit counts out of 12, plus the field's own when
                    // missing: a field at 5 units lists 2, 3, 4, 5, 6, 8, 9, 10 and 12.
                    var options = new System.Collections.Generic.List<int>(); foreach (int n in new[] { 2, 3, 4, 6, 8, 9, 10, 12 }) options.Add(n); if (!options.Contains(units)) options.Add(units);
                    foreach (int n in options.OrderBy(x => x)) pSpan.Items.Add(new Item(n, clsDigits.Convert(CustomFormView.WidthTitle(n) + (n == 12 ? "" : "  (" + n + " از ۱۲)"))));
                    pSpan.SelectedItem = pSpan.Items.Cast<Item>().First(i => (int)i.Value == units);
                    pRequired.Checked = f.Required;
                    pReadOnly.Checked = f.ReadOnly;
                    // Unique maps to index 2, AskDuplicate equal to false to index 0, anything
                    // else to 1.
                    pDuplicate.SelectedIndex = f.Unique ? 2 : (f.AskDuplicate == false ? 0 : 1);
                    pShowInList.Checked = f.ShowInList;
                    pResult.SelectedIndex = Math.Max(0, Math.Min(pResult.Items.Count - 1, (int)f.Result));
                    pDocStart.Text = clsDigits.Convert(f.Min ?? string.Empty);
                    pAutoStart.Text = clsDigits.Convert(Math.Max(1, def.NumberStart).ToString());
                    lblNumberHelp.Text = f.Type == FieldType.AutoNumber ? "شماره پشت سر هم رکوردهای این فرم؛ هنگام ذخیره داده می‌شود و کاربر نمی‌تواند عوضش کند." : "شماره بعدی همین فرم پیشنهاد می‌شود و کاربر می‌تواند دستی عوضش کند. اگر عوض نکند، هنگام ذخیره شماره آزاد بعدی گرفته می‌شود.";
                    pOptions.Text = string.Join(Environment.NewLine, f.Options);
                    pFormat.SelectedIndex = Math.Max(0, Math.Min(pFormat.Items.Count - 1, (int)f.Format));
                    // Clamped because NumericUpDown throws when Value falls outside Minimum and
                    // Maximum.
                    pMaxLength.Value = Math.Max(pMaxLength.Minimum, Math.Min(pMaxLength.Maximum, f.MaxLength));
                    pLines.Value = Math.Max(pLines.Minimum, Math.Min(pLines.Maximum, f.Lines));
                    pDecimals.Value = Math.Max(0, Math.Min(6, f.Decimals));
                    pMin.Text = f.Min; pMax.Text = f.Max; pFormula.Text = f.Formula;
                    pDefault.Text = f.Default; pHelp.Text = f.Help; pTokens.SelectedIndex = 0;
                    FillInsertItems(f);
                    ShowInsertHelp(null);
                    // The key line also notes when this field is the definition's DateField.
                    lblKey.Text = "کلید ذخیره: " + f.Key + "   •   " + CustomFormText.Title(f.Type) + (ReferenceEquals(def.DateField, f) ? "   •   تاریخ رکورد در فهرست و فیلتر" : string.Empty);
                    lblColumns.Text = f.IsGrid ? ColumnsSummary(f) : string.Empty;
                    CheckFormula();
                }
            }
            finally { binding = false; }
            LayoutProps();
        }

        void PropChanged(object sender, EventArgs e)
        {
            // Writes the changed input back into the selected field, ignoring changes while
            // binding or with no selection. Limits and the document-number start pass through
            // CustomValue.Ascii, that start being stored in Min; the auto-number start has a floor
            // of 1, so "0" or "abc" store 1; options are trimmed with blank lines and duplicates
            // dropped, so "a", " a ", "" and "b" give a and b. A result-type change rebinds, since
            // the decimals row depends on it.
            if (binding) return;
            var f = Selected; if (f == null) return;
            if (sender == pLabel)
            {
                string old = f.Label;
                f.Label = pLabel.Text.Trim();
                // Formulas and posting text follow the label on each keystroke.
                RenameReferences(old, f.Label, f.IsGrid);
            }
            else if (sender == pType)
            {
                var type = (FieldType)((Item)pType.SelectedItem).Value;
                // A real type change applies that type's defaults and rebinds, since the visible
                // rows change with it.
                if (type != f.Type)
                {
                    f.Type = type;
                    if ((type == FieldType.Choice || type == FieldType.Radio || type == FieldType.MultiChoice) && f.Options.Count == 0) f.Options = new System.Collections.Generic.List<string> { "گزینه ۱", "گزینه ۲" };
                    if (type == FieldType.DocNumber) { f.Unique = true; f.AskDuplicate = false; }
                    // Numbering types get their value automatically, so required and default are
                    // cleared.
                    if (f.IsNumbering) { f.Required = false; f.Default = string.Empty; }
                    if (type == FieldType.Section || type == FieldType.Note) f.ShowInList = false;
                    if (type == FieldType.Grid)
                    {
                        if (f.Columns.Count == 0) f.Columns = DefaultColumns();
                        f.Span = 0; f.Units = 12; f.Lines = Math.Max(5, f.Lines);
                        f.ShowInList = false; f.Default = string.Empty;
                    }
                    BindProps();
                }
            }
            else if (sender == pSpan && pSpan.SelectedItem != null) f.Units = (int)((Item)pSpan.SelectedItem).Value;
            else if (sender == pRequired) f.Required = pRequired.Checked;
            else if (sender == pReadOnly) f.ReadOnly = pReadOnly.Checked;
            else if (sender == pDuplicate) { f.Unique = pDuplicate.SelectedIndex == 2; f.AskDuplicate = pDuplicate.SelectedIndex == 1; }
            else if (sender == pResult) { f.Result = (FormulaResult)Math.Max(0, pResult.SelectedIndex); BindProps(); }
            else if (sender == pDocStart) f.Min = CustomValue.Ascii(pDocStart.Text.Trim());
            else if (sender == pAutoStart) def.NumberStart = (long)Math.Max(1M, CustomValue.ParseNumber(pAutoStart.Text) ?? 1M);
            else if (sender == pShowInList) f.ShowInList = pShowInList.Checked;
            else if (sender == pOptions) f.Options = pOptions.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).Distinct().ToList();
            else if (sender == pFormat) f.Format = (TextFormat)Math.Max(0, pFormat.SelectedIndex);
            else if (sender == pMaxLength) f.MaxLength = (int)pMaxLength.Value;
            else if (sender == pLines) f.Lines = (int)pLines.Value;
            else if (sender == pDecimals) f.Decimals = (int)pDecimals.Value;
            else if (sender == pMin) f.Min = CustomValue.Ascii(pMin.Text.Trim());
            else if (sender == pMax) f.Max = CustomValue.Ascii(pMax.Text.Trim());
            else if (sender == pFormula) { f.Formula = pFormula.Text.Trim(); CheckFormula(); }
            else if (sender == pDefault) f.Default = pDefault.Text;
            else if (sender == pHelp) f.Help = pHelp.Text.Trim();
            // Every accepted edit marks the form dirty and restarts the 300 ms timer, so the
            // preview rebuilds once after the last change.
            MarkDirty(); rebuildTimer.Stop(); rebuildTimer.Start();
        }

        /// <summary>بررسی درستی فرمول فیلد انتخاب‌شده</summary>
        void CheckFormula()
        {
            var f = Selected;
            // Only formula fields are checked; other types leave the label as it is.
            if (f == null || f.Type != FieldType.Formula) return;
            string problem = CustomFormFormula.Validate(f.Formula, FormulaNames(f));
            lblFormulaCheck.ForeColor = problem == null ? CheckFormKit.Success : CheckFormKit.Danger;
            lblFormulaCheck.Text = problem == null ? "✓ فرمول درست است." : problem;
        }

        Panel BuildSettingsPage()
        {
            // Page 2: a card for title, description, column count, color, icon and flags, and a
            // print card. Controls are created here but positioned by PlaceSettings once widths
            // are known; their shared change handler reads every setting back into def and
            // restarts the preview timer.
            var page = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Padding = new System.Windows.Forms.Padding(14, 4, 14, 8) };
            cardSettings = CheckFormKit.FieldCard("مشخصات فرم", Color.FromArgb(79, 70, 229));
            cardSettings.Dock = DockStyle.Top; cardSettings.Height = 260;
            sTitle = new TextBox { RightToLeft = System.Windows.Forms.RightToLeft.Yes, MaxLength = 150 };
            sDescription = new TextBox { RightToLeft = System.Windows.Forms.RightToLeft.Yes, MaxLength = 300 };
            sColumns = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, RightToLeft = System.Windows.Forms.RightToLeft.Yes };
            for (int n = 1; n <= 4; n++) sColumns.Items.Add(new Item(n, clsDigits.Convert(n.ToString() + (n == 1 ? " ستون (زیر هم)" : " ستون"))));
            sColor = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, RightToLeft = System.Windows.Forms.RightToLeft.Yes, DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed, ItemHeight = 22 };
            foreach (var c in CustomFormText.Colors) sColor.Items.Add(new Item(c.Value, c.Key));
            sColor.DrawItem += (s, e) => DrawSwatch(e, sColor, true);
            sGlyph = new IconChooserButton();
            tip.SetToolTip(sGlyph, "انتخاب از بیش از ۲۰۰ آیکون در گروه‌های کاری، با جستجو");
            sGlyph.Click += (s, e) =>
            {
                // The picker returns null when cancelled; an unchanged glyph is ignored too.
                int? glyph = CustomFormIconPicker.Pick(this, sGlyph.Glyph, def.AccentColor);
                if (!glyph.HasValue || glyph.Value == sGlyph.Glyph) return;
                sGlyph.Glyph = glyph.Value;
                ReadSettings(); MarkDirty();
            };
            sActive = new CheckBox { Text = "فعال (اتصال‌ها کار کنند و در فهرست‌ها دیده شود)", RightToLeft = System.Windows.Forms.RightToLeft.Yes, AutoSize = false, BackColor = Color.Transparent };
            sShowInTools = new CheckBox { Text = "کاشی این فرم در صفحه «امکانات» برای ثبت و مشاهده اطلاعات", RightToLeft = System.Windows.Forms.RightToLeft.Yes, AutoSize = false, BackColor = Color.Transparent };
            EventHandler changed = (s, e) =>
            {
                if (binding) return;
                ReadSettings(); MarkDirty(); rebuildTimer.Stop(); rebuildTimer.Start();
            };
            sTitle.TextChanged += changed;
            sDescription.TextChanged += changed;
            sColumns.SelectedIndexChanged += changed;
            sColor.SelectedIndexChanged += changed;
            // Subscribed after changed, so when not binding def already holds the new color before
            // the icon button's accent is updated.
            sColor.SelectedIndexChanged += (s, e) => sGlyph.Accent = def.AccentColor;
            sActive.CheckedChanged += changed;
            sShowInTools.CheckedChanged += changed;

            cardPrint = CheckFormKit.FieldCard("طرح چاپ (Stimulsoft)", CheckFormKit.Teal);
            cardPrint.Dock = DockStyle.Top; cardPrint.Height = 150;
            btnDesignPrint = new KitButton("طراحی چاپ", null, '\uE70F'.ToString(), true, CheckFormKit.Accent);
            btnDesignPrint.Click += (s, e) => DesignPrint();
            btnPreviewPrint = new KitButton("پیش‌نمایش چاپ", null, '\uE749'.ToString(), false, CheckFormKit.Accent);
            // Settings are read first so the preview uses the current title and layout choices.
            btnPreviewPrint.Click += (s, e) => { ReadSettings(); CustomFormPrint.Preview(this, def, SamplePrintRecord()); };
            btnResetPrint = new KitButton("برگشت به طرح پیش‌فرض", null, '\uE7A7'.ToString(), false, CheckFormKit.Danger);
            btnResetPrint.Click += (s, e) =>
            {
                if (AppMessageBox.Show(this, "طرح چاپ طراحی‌شده کنار گذاشته شود و چاپ با طرح پیش‌فرض (از روی فیلدهای فرم) باشد؟", "طرح چاپ", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) return;
                // An empty layout means printing with the default layout built from the fields.
                def.PrintLayout = string.Empty;
                MarkDirty();
                UpdatePrintState();
            };
            lblPrintState = new System.Windows.Forms.Label { AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.75F), ForeColor = CheckFormKit.Muted, RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.TopLeft };
            var padSettings = new Panel { Dock = DockStyle.Top, Height = 10, BackColor = CheckFormKit.PageBack };
            page.Controls.Add(cardPrint); page.Controls.Add(padSettings); page.Controls.Add(cardSettings);
            return page;
        }

        CustomRecord SamplePrintRecord()
        {
            // Data for print design and preview: the newest stored record by Id when the form is
            // saved and has records, else a sample from CustomFormPrint.SampleRecord; read errors
            // are logged and fall back to the sample.
            if (def.Id > 0 && def.RecordCount > 0)
            {
                try
                {
                    var last = CustomFormDb.Records(def.Id, null, null, null).OrderByDescending(r => r.Id).FirstOrDefault();
                    if (last != null) return last;
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "رکورد نمونه طراحی چاپ فرم سفارشی"); }
            }
            return CustomFormPrint.SampleRecord(def);
        }

        void DesignPrint()
        {
            ReadSettings();
            string layout = CustomFormPrint.Design(this, def, SamplePrintRecord());
            // A null result leaves the current layout untouched.
            if (layout == null) return;
            def.PrintLayout = layout;
            MarkDirty();
            UpdatePrintState();
        }

        void UpdatePrintState()
        {
            // Reset is enabled only when a custom layout exists; the label explains which layout
            // is in use.
            bool custom = !string.IsNullOrEmpty(def.PrintLayout);
            btnResetPrint.Enabled = custom;
            lblPrintState.Text = custom
                ? "این فرم طرح چاپ طراحی‌شده خودش را دارد. با «ذخیره فرم» برای همه کامپیوترهای شبکه ثبت می‌شود و فیلدهایی که بعداً اضافه کنید باید در طراح به آن اضافه شوند (داده Record، یا Fields برای فهرست همه فیلدها)."
                : "چاپ با طرح پیش‌فرض: عنوان فرم و همه فیلدها با همان چیدمان و عرض فرم؛ فیلد تازه خودکار در چاپ می‌آید. با «طراحی چاپ» همین طرح در طراح Stimulsoft باز می‌شود و هر چیزی را می‌توانید عوض کنید (آرم، جدول، فونت، رنگ، ...).";
        }

        static void DrawSwatch(System.Windows.Forms.DrawItemEventArgs e, System.Windows.Forms.ComboBox combo, bool color)
        {
            // Draws a color item: a 22-pixel swatch near the right edge from the item's int value
            // as ARGB, and the text right-aligned in the width left.
            e.DrawBackground();
            if (e.Index < 0) return;
            var it = (Item)combo.Items[e.Index];
            var r = e.Bounds;
            if (color)
                using (var swatch = new System.Drawing.SolidBrush(Color.FromArgb((int)it.Value)))
                    e.Graphics.FillRectangle(swatch, r.Right - 30, r.Top + 4, 22, r.Height - 8);
            System.Windows.Forms.TextRenderer.DrawText(e.Graphics, it.Text, combo.Font, new Rectangle(r.Left + 4, r.Top, r.Width - 40, r.Height), (e.State & System.Windows.Forms.DrawItemState.Selected) != 0 ? System.Drawing.SystemColors.HighlightText : CheckFormKit.Ink, System.Windows.Forms.TextFormatFlags.Right | System.Windows.Forms.TextFormatFlags.RightToLeft | System.Windows.Forms.TextFormatFlags.VerticalCenter);
        }

        void PlaceSettings()
        {
            // Positions settings and print controls from the cards' right edges, so the cards must
            // already be sized; rows are 70 pixels apart from 44. On a card 1000 wide the title
            // box sits at x 644, 340 wide, and the description spans 16 to 636.
            var anchorRight = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            var anchorStretch = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            int step = 70;
            int y = 44;
            int full = cardSettings.Width - 32;
            int x = cardSettings.Width - 16 - 340;
            CheckFormKit.PlaceField(cardSettings, "عنوان فرم", sTitle, x, 340, y, anchorRight);
            CheckFormKit.PlaceField(cardSettings, "توضیح (زیر عنوان فرم)", sDescription, 16, x - 8 - 16, y, anchorStretch);
            y += step;
            x = cardSettings.Width - 16 - 180;
            CheckFormKit.PlaceField(cardSettings, "تعداد ستون", sColumns, x, 180, y, anchorRight);
            x -= 188;
            CheckFormKit.PlaceField(cardSettings, "رنگ", sColor, x, 180, y, anchorRight);
            x -= 228;
            var glyphCaption = new System.Windows.Forms.Label { Parent = cardSettings, AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.75F), ForeColor = System.Drawing.Color.FromArgb(75, 85, 99), RightToLeft = System.Windows.Forms.RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Text = "آیکون" };
            glyphCaption.SetBounds(x, y, 220, 18); glyphCaption.Anchor = anchorRight;
            CheckFormKit.PlaceButton(cardSettings, sGlyph, x, 220, y, anchorRight);
            y += step;
            sActive.Parent = cardSettings; sActive.SetBounds(16, y, full, 28); sActive.Anchor = anchorStretch;
            y += 34;
            sShowInTools.Parent = cardSettings; sShowInTools.SetBounds(16, y, full, 28); sShowInTools.Anchor = anchorStretch;

            y = 48;
            int bx = cardPrint.Width - 16;
            // Buttons go right to left, each as wide as its measured text plus 64, with 8 pixels
            // between.
            foreach (var b in new System.Windows.Forms.Button[] { btnDesignPrint, btnPreviewPrint, btnResetPrint })
            {
                int w = System.Windows.Forms.TextRenderer.MeasureText(b.Text, b.Font).Width + 64;
                bx -= w;
                b.Parent = cardPrint; b.SetBounds(bx, y, w, 38); b.Anchor = anchorRight;
                bx -= 8;
            }
            lblPrintState.Parent = cardPrint; lblPrintState.SetBounds(16, y + 38 + 8, cardPrint.Width - 32, 50); lblPrintState.Anchor = anchorStretch;
        }

        void FillSettings()
        {
            // Loads the settings controls from def under binding. Column counts 1 to 4 map to
            // indexes 0 to 3, clamped, so 6 columns selects the fourth item.
            binding = true;
            try
            {
                sTitle.Text = def.Title;
                sDescription.Text = def.Description;
                sColumns.SelectedIndex = Math.Max(0, Math.Min(3, def.Columns - 1));
                var color = sColor.Items.Cast<Item>().FirstOrDefault(i => (int)i.Value == def.Color);
                // A color not in the palette is added as an extra item so it stays selected.
                if (color == null)
                {
                    color = new Item(def.Color, "رنگ فعلی");
                    sColor.Items.Add(color);
                }
                sColor.SelectedItem = color;
                sGlyph.Glyph = def.Glyph;
                sGlyph.Accent = def.AccentColor;
                sActive.Checked = def.Active;
                sShowInTools.Checked = def.ShowInTools;
                UpdatePrintState();
            }
            finally { binding = false; }
        }

        void ReadSettings()
        {
            // Copies the settings controls into def; a glyph of 0 leaves def.Glyph as it was.
            def.Title = sTitle.Text.Trim();
            def.Description = sDescription.Text.Trim();
            if (sColumns.SelectedItem != null) def.Columns = (int)((Item)sColumns.SelectedItem).Value;
            if (sColor.SelectedItem != null) def.Color = (int)((Item)sColor.SelectedItem).Value;
            if (sGlyph.Glyph != 0) def.Glyph = sGlyph.Glyph;
            def.Active = sActive.Checked;
            def.ShowInTools = sShowInTools.Checked;
        }

        #endregion

        #region روال

        protected override void OnLoad(EventArgs e)
        {
            // One-time setup once sizes are known: lay out and place the settings, fill settings
            // and links, show the field page and select the first field, then clear dirty, since
            // these fills may have marked it.
            if (!placed)
            {
                placed = true;
                pageSettings.Visible = true; // برای محاسبه لبه راست فرم
                PerformLayout();
                PlaceSettings();
                FillSettings();
                FillLinks();
                ShowPage(0);
                if (def.Fields.Count > 0) Select(def.Fields[0].Key); else BindProps();
                dirty = false;
            }
            base.OnLoad(e);
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // F2 saves and F5 tests anywhere; Escape closes unless a links or lines cell is being
            // edited, leaving Escape to cancel that edit. Field shortcuts act only on the field
            // page, and Delete also needs focus in the preview, so it still deletes text in
            // property boxes.
            switch (keyData)
            {
                case System.Windows.Forms.Keys.F2: SaveDesign(); return true;
                case System.Windows.Forms.Keys.F5: TryForm(); return true;
                case System.Windows.Forms.Keys.Escape:
                    if (!gridLinks.IsCurrentCellInEditMode && (gridPostingLines == null || !gridPostingLines.IsCurrentCellInEditMode)) { Close(); return true; }
                    break;
                case System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Up:
                    if (pageFields.Visible) { MoveSelected(-1); return true; } break;
                case System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Down:
                    if (pageFields.Visible) { MoveSelected(1); return true; } break;
                case System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D:
                    if (pageFields.Visible) { DuplicateSelected(); return true; } break;
                case System.Windows.Forms.Keys.Delete:
                    if (pageFields.Visible && view.ContainsFocus) { DeleteSelected(); return true; } break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
            // Asks only for user closes of a dirty designer not closed by SaveDesign, whose OK
            // result skips the question. Cancel, or Yes followed by a failed save, keeps the form
            // open.
            if (dirty && DialogResult != System.Windows.Forms.DialogResult.OK && e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                var r = AppMessageBox.Show(this, "تغییرات طراحی فرم ذخیره شود؟", "فرم‌ساز", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
                if (r == System.Windows.Forms.DialogResult.Cancel) { e.Cancel = true; return; }
                if (r == System.Windows.Forms.DialogResult.Yes && !SaveCore()) { e.Cancel = true; return; }
            }
            base.OnFormClosing(e);
        }

        string Check(out int page, out string fieldKey)
        {
            // Returns the first problem as text, with the page to show and, for field problems,
            // the key to select; null means the design can be saved. Order: title present and
            // unique among saved forms, at least one value field, one auto-number at most, then
            // per-field rules, then posting rules and their link restriction.
            page = 0; fieldKey = null;
            if (def.Title.Length == 0) { page = 2; return "عنوان فرم را وارد کنید."; }
            if (CustomFormDb.Forms().Any(f => f.Id != def.Id && f.Title == def.Title)) { page = 2; return "فرمی با عنوان «" + def.Title + "» وجود دارد؛ عنوان دیگری انتخاب کنید."; }
            if (!def.Fields.Any(f => f.HasValue)) return "فرم حداقل یک فیلد ورود اطلاعات لازم دارد.";
            // The second auto-number is the one reported.
            if (def.Fields.Count(f => f.Type == FieldType.AutoNumber) > 1) { fieldKey = def.Fields.Where(f => f.Type == FieldType.AutoNumber).Skip(1).First().Key; return "فرم فقط یک «شماره خودکار» می‌تواند داشته باشد (برای شماره دوم «شماره سند» بگذارید)."; }
            var labels = new System.Collections.Generic.HashSet<string>();
            foreach (var f in def.Fields)
            {
                // fieldKey follows the loop so any return inside it points at the current field;
                // it is cleared afterwards for the later, form-wide problems.
                fieldKey = f.Key;
                if (f.Label.Trim().Length == 0) return "عنوان یکی از فیلدها خالی است.";
                if (f.HasValue && !labels.Add(f.Label)) return "عنوان «" + f.Label + "» برای دو فیلد آمده است؛ عنوان‌ها باید متفاوت باشند.";
                if (f.Type == FieldType.Choice || f.Type == FieldType.Radio || f.Type == FieldType.MultiChoice)
                    if (f.Options.Count == 0) return "برای «" + f.Label + "» گزینه‌ها را وارد کنید.";
                if (f.HasValue)
                {
                    if (f.Label.IndexOf('[') >= 0 || f.Label.IndexOf(']') >= 0) return "عنوان «" + f.Label + "» نباید [ یا ] داشته باشد (در فرمول به کار می‌رود).";
                }
                if (f.IsGrid)
                {
                    if (f.Label.IndexOf('.') >= 0) return "عنوان جدول «" + f.Label + "» نباید نقطه داشته باشد ([جدول.ستون] در فرمول جمع ستون است).";
                    if (f.Columns.Count == 0) return "جدول «" + f.Label + "» ستون ندارد؛ «طراحی ستون‌های جدول» را بزنید.";
                    var cols = new System.Collections.Generic.HashSet<string>();
                    foreach (var c in f.Columns)
                    {
                        if (c.Label.Trim().Length == 0 || !cols.Add(c.Label)) return "عنوان ستون‌های جدول «" + f.Label + "» خالی یا تکراری است.";
                        if (c.Type == FieldType.Formula)
                        {
                            // Column formulas are checked against the names for this grid minus
                            // the column's own label and key.
                            var cNames = CustomFormPosting.FormulaNames(def, f); cNames.Remove(c.Label); cNames.Remove(c.Key);
                            string cProblem = CustomFormFormula.Validate(c.Formula, cNames);
                            if (cProblem != null) return "فرمول ستون «" + c.Label + "» جدول «" + f.Label + "»: " + cProblem;
                        }
                    }
                }
                if (f.Type == FieldType.Formula)
                {
                    string problem = CustomFormFormula.Validate(f.Formula, FormulaNames(f));
                    if (problem != null) return "فرمول «" + f.Label + "»: " + problem;
                }
                // A limit that is entered but does not parse as a number is rejected.
                if (f.Min.Length > 0 && !f.MinValue.HasValue || f.Max.Length > 0 && !f.MaxValue.HasValue) return "کمترین یا بیشترین مقدار «" + f.Label + "» عدد نیست.";
            }
            fieldKey = null;
            string posting = CustomFormPosting.Validate(def);
            if (posting != null) { page = 3; return "اثر در حسابداری و انبار: " + posting; }
            // An active posting may be linked only with AfterSave placement.
            if (def.Posting.IsActive && def.Links.Any(l => l.Placement != LinkPlacement.AfterSave)) { page = 1; return "فرمی که فاکتور یا سند ثبت می‌کند فقط به صورت مستقل یا «بعد از ذخیره» فرم‌های برنامه قابل استفاده است (نه «قبل از فرم» یا «داخل فرم»)."; }
            return null;
        }

        bool SaveCore()
        {
            // Save sequence: settings into def, links from the grid (ReadLinks reports its own
            // problems), then Check, whose problem jumps to its page and field before the message.
            // A non-positive id from CustomFormDb.SaveForm counts as failure and keeps dirty set.
            ReadSettings();
            if (!ReadLinks()) return false;
            int page; string fieldKey;
            string problem = Check(out page, out fieldKey);
            if (problem != null)
            {
                ShowPage(page);
                if (fieldKey != null) Select(fieldKey);
                AppMessageBox.Show(this, clsDigits.Convert(problem), "فرم‌ساز", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return false;
            }
            if (CustomFormDb.SaveForm(def) <= 0) return false;
            dirty = false;
            return true;
        }

        void SaveDesign()
        {
            if (!SaveCore()) return;
            // The OK result lets OnFormClosing skip the unsaved-changes question.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        void TryForm()
        {
            ReadSettings();
            // The entry form runs in collect-only mode on a clone of the current design; an OK
            // result is reported as all values being correct.
            var definition = def.Clone();
            var options = new frmCustomFormEntry.Options { CollectOnly = true, CollectCaption = "بررسی", Hint = "آزمایش فرم: مقدارها و کنترل‌ها را امتحان کنید؛ چیزی ذخیره نمی‌شود" };
            using (var dialog = new frmCustomFormEntry(definition, null, options))
            {
                if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) AppMessageBox.Show(this, "همه مقدارها درست است.", "آزمایش فرم", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer and tooltip are not part of the Controls tree, so they are disposed here.
            if (disposing) { rebuildTimer.Dispose(); tip.Dispose(); }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Value and text pair used by every combo and combo column here; ToString returns Text so
        /// plain combos display it, while DisplayMember and ValueMember bind to the two properties.
        /// </summary>
        public sealed class Item
        {
            public object Value { get; set; }
            public string Text { get; set; }

            public Item(object value, string text)
            {
                Value = value;
                Text = text;
            }

            public override string ToString() { return Text; }
        }
    }
}
