/*
 * Edits the Sayad check print settings in a window with a live preview of the check leaf, a card
 * for printer, paper and font, and a grid of per-field positions. One settings object is loaded in
 * the constructor and shared by the preview view and every editor. Control and grid changes are
 * written straight into it by ReadControls and ReadGridRow, and the view is then redrawn. The
 * loading flag blocks those write-backs and the dirty mark while the form fills its own controls.
 * Placement, list filling and showing values run once in OnLoad, and only Save writes the settings
 * through clsSayadPrint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    // تنظیمات چاپ چک صیادی (فرم اصلی): پیش‌نمایش زنده روی برگ چک، جابجایی کلی چاپ و
    // جای جداگانهٔ هر خانه. تغییرات فقط پس از ذخیره اعمال می‌شوند.
    public class frmSayadPrintSettings : frmJaltelin
    {
        /// <summary>
        /// Placeholder entry for no specific printer. ReadControls maps it to an empty Printer
        /// string, and ShowSettings maps an empty Printer back to it.
        /// </summary>
        private const string DefaultPrinterText = "(چاپگر پیش‌فرض ویندوز)";

        /// <summary>
        /// The same instance is handed to the preview view, so every edit made here shows up in the
        /// drawing without copying.
        /// </summary>
        private readonly clsSayadPrint.Settings settings;
        /// <summary>
        /// True while the form itself writes values into controls or grid cells. ReadControls, the
        /// grid handlers, SelectGridRow and MarkDirty check it so that programmatic changes are not
        /// read back or counted as user edits.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Set by MarkDirty and cleared by a successful Save. OnFormClosing asks to save only while
        /// it is set.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// Guards OnLoad so placement, list filling and value display run only once.
        /// </summary>
        private bool placed;

        public frmSayadPrintSettings()
        {
            settings = clsSayadPrint.Load();
            ModernFields = false;
            KeyPreview = true;
            Text = "تنظیمات چاپ چک صیادی";
            var area = Screen.PrimaryScreen.WorkingArea;
            // Size is capped at 1180 by 820 but shrinks to fit the working area. For example, a
            // working area 1024 wide gives a client width of 1004.
            ClientSize = new Size(Math.Min(1180, area.Width - 20), Math.Min(820, area.Height - 60));
            MinimumSize = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        // ---------------- چیدمان ----------------

        private SayadLeafView view;
        private SettingsCard cardPrinter;
        private ComboBox cmbPrinter, cmbFeed, cmbRotation;
        private NumericUpDown nudOffsetX, nudOffsetY;
        private ComboBox cmbFont;
        private NumericUpDown nudFontSize;
        private CheckBox chkBold, chkMonthWord;
        private ComboBox cmbDateOrder;
        private TextBox txtSeparator;
        private Button btnImage, btnImageClear;
        private DataGridView grdFields;
        private Label lblMessage;
        private Button btnSave, btnTest, btnTestPreview, btnDefault, btnCancel;

        private void BuildLayout()
        {
            // ---------- پیش‌نمایش ----------
            var preview = new Label
            {
                Text = "خانه را با موس بکشید یا انتخاب کنید و با کلیدهای جهت جابه‌جا کنید (Shift: ریزتر)",
            };
            var previewCard = CheckFormKit.Card("پیش‌نمایش برگ چک (۱۷۰ × ۸۵ میلی‌متر)", preview, CheckFormKit.Teal);
            preview.Width = 520;
            // The view is editable and draws the shared settings with sample check data. Dragging
            // a field changes its position in settings directly.
            view = new SayadLeafView
            {
                Dock = DockStyle.Fill,
                Settings = settings,
                Data = clsSayadPrint.CheckData.Sample(),
                Editable = true,
            };
            // Selection is synced both ways: from the view to the grid here, and from the grid to
            // the view in CurrentCellChanged. The loading guard in SelectGridRow stops the two
            // from triggering each other.
            view.SelectedChanged += (s, e) => SelectGridRow(view.Selected);
            // The view has already moved the field in settings, so only the grid's X/Y text needs
            // refreshing. That refresh runs under loading, so it is not parsed back.
            view.FieldMoved += (s, e) =>
            {
                RefreshGridPositions();
                MarkDirty();
            };
            CheckFormKit.CardBody(previewCard).Controls.Add(view);

            // ---------- چاپگر، کاغذ و قلم ----------
            cardPrinter = CheckFormKit.FieldCard("چاپگر، کاغذ و قلم", CheckFormKit.Teal);
            cardPrinter.Margin = new Padding(8, 0, 0, 8);
            cmbPrinter = Combo();
            cmbFeed = Combo();
            // Item order must match the Feed enum values, because SelectedIndex is cast to and
            // from the enum. The same holds for the rotation and align lists.
            cmbFeed.Items.AddRange(clsSayadPrint.FeedNames);
            cmbRotation = Combo();
            cmbRotation.Items.AddRange(clsSayadPrint.RotationNames);
            // Overall offsets range from -40 to 40 mm in 0.5 mm steps.
            nudOffsetX = Number(-40, 40);
            nudOffsetY = Number(-40, 40);
            cmbFont = Combo();
            nudFontSize = Number(6, 28);
            chkBold = Check("پررنگ");
            chkMonthWord = Check("«ماه» بعد از نام ماه");
            cmbDateOrder = Combo();
            // Index 0 means year first and index 1 sets DayFirst. ShowSettings and ReadControls
            // rely on this order.
            cmbDateOrder.Items.AddRange(new object[] { "سال / ماه / روز", "روز / ماه / سال" });
            txtSeparator = new TextBox
            {
                MaxLength = 3,
                TextAlign = HorizontalAlignment.Center,
                RightToLeft = RightToLeft.No,
            };
            btnImage = CheckFormKit.NewButton("تصویر اسکن چک...", false);
            btnImage.Name = "btnSayadBackImage";
            btnImage.Click += (s, e) => PickImage();
            btnImageClear = CheckFormKit.NewButton("بدون تصویر", false);
            btnImageClear.Name = "btnSayadBackImageClear";
            btnImageClear.Click += (s, e) =>
            {
                // An empty path is what ShowImageState treats as no image.
                settings.BackImage = "";
                MarkDirty();
                ShowImageState();
                view.Invalidate();
            };
            // One shared handler copies every control back into settings on any change, not only
            // the control that changed.
            EventHandler change = (s, e) => ReadControls();
            foreach (var combo in new[] { cmbPrinter, cmbFeed, cmbRotation, cmbFont, cmbDateOrder })
            {
                combo.SelectedIndexChanged += change;
            }
            foreach (var n in new[] { nudOffsetX, nudOffsetY, nudFontSize })
            {
                n.ValueChanged += change;
            }
            chkBold.CheckedChanged += change;
            chkMonthWord.CheckedChanged += change;
            txtSeparator.TextChanged += change;

            // ---------- جای خانه‌ها ----------
            var fieldsNote = new Label
            {
                Text = "میلی‌متر از لبه چپ و بالای برگ چک • قلم صفر = قلم کلی",
            };
            var positionCard = CheckFormKit.Card("جای خانه‌ها روی چک", fieldsNote, CheckFormKit.Teal);
            positionCard.Margin = new Padding(0, 0, 8, 8);
            fieldsNote.Width = 330;
            grdFields = CheckFormKit.Grid();
            grdFields.ReadOnly = false;
            grdFields.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grdFields.EditMode = DataGridViewEditMode.EditOnEnter;
            grdFields.StandardTab = false;
            // Column order must match the argument order of Rows.Add in ShowSettings, because rows
            // are added by position.
            grdFields.Columns.Add(new DataGridViewCheckBoxColumn
            {
                Name = "clmEnabled",
                HeaderText = "چاپ",
                Width = 46,
                SortMode = DataGridViewColumnSortMode.NotSortable,
            });
            var nameColumn = CheckFormKit.AddColumn(grdFields, "clmName", "خانه", 110);
            nameColumn.ReadOnly = true;
            nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.AddColumn(grdFields, "clmX", "از چپ", 60).MaxInputLength = 6;
            CheckFormKit.AddColumn(grdFields, "clmY", "از بالا", 60).MaxInputLength = 6;
            CheckFormKit.AddColumn(grdFields, "clmWidth", "عرض", 60).MaxInputLength = 6;
            CheckFormKit.AddColumn(grdFields, "clmFont", "قلم", 50).MaxInputLength = 5;
            var alignColumn = new DataGridViewComboBoxColumn
            {
                Name = "clmAlign",
                HeaderText = "تراز",
                Width = 66,
                FlatStyle = FlatStyle.Flat,
                DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing,
                SortMode = DataGridViewColumnSortMode.NotSortable,
            };
            alignColumn.Items.AddRange(clsSayadPrint.AlignNames);
            grdFields.Columns.Add(alignColumn);
            CheckFormKit.AddColumn(grdFields, "clmPrefix", "پیشوند", 58).MaxInputLength = 20;
            CheckFormKit.AddColumn(grdFields, "clmSuffix", "پسوند", 58).MaxInputLength = 20;
            foreach (string header in new[] { "clmX", "clmY", "clmWidth", "clmFont" })
            {
                grdFields.Columns[header].DefaultCellStyle.Alignment =
                    DataGridViewContentAlignment.MiddleCenter;
            }
            // چک‌باکس و فهرست به‌محض تغییر، رویداد می‌زنند.
            grdFields.CurrentCellDirtyStateChanged += (s, e) =>
            {
                if (grdFields.IsCurrentCellDirty
                    && (grdFields.CurrentCell is DataGridViewCheckBoxCell
                    || grdFields.CurrentCell is DataGridViewComboBoxCell))
                {
                    // Committing at once makes CellValueChanged fire now, instead of only when the
                    // user leaves the cell.
                    grdFields.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            grdFields.CellValueChanged += (s, e) =>
            {
                // A RowIndex of -1 is the header. Changes made under loading come from the form
                // itself and are skipped.
                if (e.RowIndex >= 0 && !loading)
                {
                    ReadGridRow(grdFields.Rows[e.RowIndex]);
                }
            };
            grdFields.CurrentCellChanged += (s, e) =>
            {
                if (!loading && grdFields.CurrentRow != null)
                {
                    // Each row's Tag holds its Field key, set in ShowSettings.
                    view.Selected = (clsSayadPrint.Field)grdFields.CurrentRow.Tag;
                }
            };
            // Suppresses the grid's exception for a cell value it cannot format or parse. Numeric
            // text is checked later by TryMm.
            grdFields.DataError += (s, e) => e.ThrowException = false;
            CheckFormKit.CardBody(positionCard).Controls.Add(grdFields);

            // ---------- پایین صفحه ----------
            var lower = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 1,
                Margin = new Padding(0),
                RightToLeft = RightToLeft.Yes,
                BackColor = CheckFormKit.PageBack,
            };
            lower.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            lower.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            lower.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            lower.Controls.Add(cardPrinter, 0, 0);
            lower.Controls.Add(positionCard, 1, 0);

            var root = CheckFormKit.Root(new float[] { 0, 352 });
            root.Controls.Add(previewCard, 0, 0);
            root.Controls.Add(lower, 0, 1);

            // ---------- فوتر ----------
            lblMessage = new Label();
            // F2, F5, F6 and Esc on the button captions are handled in ProcessCmdKey.
            btnSave = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveSayadPrint";
            btnSave.Width = 120;
            btnSave.Click += (s, e) => Save(true);
            btnTest = CheckFormKit.NewButton("چاپ آزمایشی" + Environment.NewLine + "(F5)", false);
            btnTest.Name = "btnTestSayadPrint";
            btnTest.Width = 140;
            btnTest.Click += (s, e) => Test(false);
            btnTestPreview = CheckFormKit.NewButton("پیش‌نمایش آزمایشی" + Environment.NewLine + "(F6)", false);
            btnTestPreview.Name = "btnPreviewSayadPrint";
            btnTestPreview.Width = 160;
            btnTestPreview.Click += (s, e) => Test(true);
            btnDefault = CheckFormKit.NewButton("جای پیش‌فرض خانه‌ها", false);
            btnDefault.Name = "btnDefaultSayadPrint";
            btnDefault.Width = 160;
            btnDefault.Click += (s, e) => ResetFields();
            btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Name = "btnCancelSayadPrint";
            btnCancel.Width = 120;
            btnCancel.Click += (s, e) => Close();

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnSave, btnTest,
                btnTestPreview, btnDefault, btnCancel));
            Controls.Add(CheckFormKit.Banner(Text,
                "۱) چاپ آزمایشی روی کاغذ سفید" + "   "
                + "۲) برگ چک را روی کاغذ چاپ‌شده بگذارید و جلوی نور مقایسه کنید" + "   "
                + "۳) جابجایی کلی یا جای خانه‌ها را اصلاح و ذخیره کنید",
                '\uE749'.ToString(), CheckFormKit.Teal));
        }

        private static ComboBox Combo()
        {
            // Drop-down-list style allows only listed items, which keeps SelectedIndex within the
            // enum ranges it is cast to.
            return new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes,
            };
        }

        private static NumericUpDown Number(int min, int max)
        {
            // One decimal place with a 0.5 step gives half-millimetre or half-point resolution.
            return new NumericUpDown
            {
                Minimum = min,
                Maximum = max,
                DecimalPlaces = 1,
                Increment = 0.5M,
                TextAlign = HorizontalAlignment.Center,
                RightToLeft = RightToLeft.No,
            };
        }

        /// <summary>چک‌باکس دارای برچسب برای کارت تنظیمات.</summary>
        private static CheckBox Check(string text)
        {
            return new CheckBox
            {
                Text = text,
                AutoSize = false,
                BackColor = Color.Transparent,
                RightToLeft = RightToLeft.Yes,
                Font = CheckFormKit.Regular(8.75F),
                TextAlign = ContentAlignment.MiddleLeft,
            };
        }

        /// <summary>چیدمان ثابت کارت «چاپگر، کاغذ و قلم».</summary>
        private void PlaceFields()
        {
            const AnchorStyles TopRight = AnchorStyles.Top | AnchorStyles.Right;
            const AnchorStyles TopStretch = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            const int rowTop = 44;
            // Rows start at 44 and sit 70 pixels apart. Rows two to four lay out right to left: x
            // starts 16 pixels from the right edge, and each control's width plus an 8 pixel gap
            // is subtracted. With bodyWidth 600, the rotation combo sits at 374, offset X at 216
            // and offset Y at 58.
            int bodyWidth = cardPrinter.Width;

            // ردیف اول: محل چک در چاپگر | چاپگر
            CheckFormKit.PlaceField(cardPrinter, "محل چک در چاپگر", cmbFeed,
                16, 230, rowTop, AnchorStyles.Top | AnchorStyles.Left);
            // The printer combo fills what is left after the feed combo at 16 (width 230) and an 8
            // pixel gap. With bodyWidth 600 it starts at 254, is 330 wide and ends 16 pixels from
            // the right edge.
            CheckFormKit.PlaceField(cardPrinter, "چاپگر", cmbPrinter,
                254, bodyWidth - 32 - 230 - 8, rowTop, TopStretch);

            // ردیف دوم: جهت | جابجایی افقی | جابجایی عمودی (راست به چپ)
            const int r2 = rowTop + 70;
            int x = bodyWidth - 16;
            x -= 210;
            CheckFormKit.PlaceField(cardPrinter, "جهت ورود چک", cmbRotation,
                x, 210, r2, TopRight);
            x -= 158;
            CheckFormKit.PlaceField(cardPrinter, "جابجایی افقی (+ راست)", nudOffsetX,
                x, 150, r2, TopRight);
            x -= 158;
            CheckFormKit.PlaceField(cardPrinter, "جابجایی عمودی (+ پایین)", nudOffsetY,
                x, 150, r2, TopRight);

            // ردیف سوم: قلم | اندازه | پررنگ | ماه
            const int r3 = r2 + 70;
            x = bodyWidth - 16;
            x -= 200;
            CheckFormKit.PlaceField(cardPrinter, "قلم", cmbFont, x, 200, r3, TopRight);
            x -= 98;
            CheckFormKit.PlaceField(cardPrinter, "اندازه قلم", nudFontSize, x, 90, r3, TopRight);
            x -= 88;
            // Checkboxes are lowered by 20 pixels to line up with the inputs, which sit under
            // their labels.
            PlaceCheck(chkBold, x, 80, r3 + 20);
            x -= 158;
            PlaceCheck(chkMonthWord, x, 150, r3 + 20);

            // ردیف چهارم: ترتیب تاریخ | جداکننده | دکمه‌ها
            const int r4 = r3 + 70;
            x = bodyWidth - 16;
            x -= 150;
            CheckFormKit.PlaceField(cardPrinter, "ترتیب تاریخ عددی", cmbDateOrder,
                x, 150, r4, TopRight);
            x -= 78;
            CheckFormKit.PlaceField(cardPrinter, "جداکننده", txtSeparator, x, 70, r4, TopRight);
            x -= 148;
            CheckFormKit.PlaceButton(cardPrinter, btnImage, x, 140, r4, TopRight);
            x -= 108;
            CheckFormKit.PlaceButton(cardPrinter, btnImageClear, x, 100, r4, TopRight);
        }

        private void PlaceCheck(CheckBox box, int x, int width, int top)
        {
            // Height 38 with a top-right anchor keeps the checkbox aligned with the other
            // right-anchored fields when the card widens.
            box.Parent = cardPrinter;
            box.SetBounds(x, top, width, 38);
            box.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                // PerformLayout runs first so the docked card already has its real width for
                // PlaceFields. FillLists must come before ShowSettings so that SelectedItem can
                // find the saved printer and font.
                PerformLayout();
                PlaceFields();
                FillLists();
                ShowSettings();
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus starts on the printer list once the form is visible.
            ActiveControl = cmbPrinter;
        }

        /// <summary>فهرست چاپگرها و قلم‌ها.</summary>
        private void FillLists()
        {
            // The placeholder is added first, so it stays at index 0 even if enumerating printers
            // fails.
            cmbPrinter.Items.Add(DefaultPrinterText);
            try
            {
                foreach (string name in PrinterSettings.InstalledPrinters)
                {
                    cmbPrinter.Items.Add(name);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فهرست چاپگرها"); }
            if (settings.Printer.Length > 0 && !cmbPrinter.Items.Contains(settings.Printer))
            {
                // Keeping a saved printer that is not installed lets the selection show it and
                // preserves it when saving.
                cmbPrinter.Items.Add(settings.Printer); // چاپگری که الان نصب نیست
            }
            try
            {
                using (var fonts = new System.Drawing.Text.InstalledFontCollection())
                {
                    foreach (var family in fonts.Families)
                    {
                        cmbFont.Items.Add(family.Name);
                    }
                }
            }
            catch (Exception) { }
            // The saved font is added if it is missing, so that SelectedItem in ShowSettings can
            // select it.
            if (!cmbFont.Items.Contains(settings.FontName))
            {
                cmbFont.Items.Add(settings.FontName);
            }
        }

        private void ShowSettings()
        {
            // Setting values under loading keeps ReadControls and MarkDirty from reacting. The
            // finally block resets the flag even if a step throws.
            loading = true;
            try
            {
                cmbPrinter.SelectedItem = settings.Printer.Length > 0
                    ? settings.Printer : DefaultPrinterText;
                // The enum's integer value is used directly as the list index.
                cmbFeed.SelectedIndex = (int)settings.Feed;
                cmbRotation.SelectedIndex = (int)settings.Rotation;
                // Bound clamps the value because NumericUpDown.Value throws for values outside
                // Minimum and Maximum.
                nudOffsetX.Value = Bound(nudOffsetX, settings.OffsetX);
                nudOffsetY.Value = Bound(nudOffsetY, settings.OffsetY);
                cmbFont.SelectedItem = settings.FontName;
                nudFontSize.Value = Bound(nudFontSize, settings.FontSize);
                chkBold.Checked = settings.Bold;
                chkMonthWord.Checked = settings.MonthWord;
                cmbDateOrder.SelectedIndex = settings.DayFirst ? 1 : 0;
                txtSeparator.Text = settings.DateSeparator;
                ShowImageState();

                // Rows are rebuilt from settings.Fields. The Tag holds the key that ReadGridRow
                // and SelectGridRow use to map a row back to its layout.
                grdFields.Rows.Clear();
                foreach (var layout in settings.Fields)
                {
                    int row = grdFields.Rows.Add(
                        layout.Enabled,
                        clsSayadPrint.Title(layout.Key),
                        Mm(layout.X), Mm(layout.Y), Mm(layout.Width), Mm(layout.FontSize),
                        clsSayadPrint.AlignNames[(int)layout.Align],
                        layout.Prefix, layout.Suffix);
                    grdFields.Rows[row].Tag = layout.Key;
                }
            }
            finally
            {
                loading = false;
            }
            view.Invalidate();
        }

        private static decimal Bound(NumericUpDown n, float v)
        {
            // Rounds to one decimal and then clamps. For the offset box, 45.26 becomes 45.3 and is
            // then clamped to 40.
            decimal d = (decimal)Math.Round(v, 1);
            return Math.Max(n.Minimum, Math.Min(n.Maximum, d));
        }

        private static string Mm(float v)
        {
            // Invariant culture with "0.#" gives, for example, 12 for 12.0 and 7.5 for 7.46,
            // always with a dot separator.
            return v.ToString("0.#", CultureInfo.InvariantCulture);
        }

        private static bool TryMm(object value, out float v)
        {
            // Slash, the Arabic decimal separator and comma are all turned into a dot, and the
            // text passes through clsSayad.Digits before an invariant parse. Null becomes empty
            // text, and empty text fails to parse.
            return float.TryParse(clsSayad.Digits(
                (Convert.ToString(value) ?? "").Replace('/', '.').Replace('٫', '.').Replace(',', '.')),
                NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        }

        // ---------------- تنظیمات جاری ----------------

        private void ReadControls()
        {
            if (loading)
            {
                return;
            }
            // No selection or the placeholder both store an empty Printer string.
            settings.Printer = cmbPrinter.SelectedItem == null
                || (string)cmbPrinter.SelectedItem == DefaultPrinterText ? "" : (string)cmbPrinter.SelectedItem;
            // Math.Max turns a SelectedIndex of -1 (nothing selected) into the first enum value.
            settings.Feed = (clsSayadPrint.Feed)Math.Max(0, cmbFeed.SelectedIndex);
            settings.Rotation = (clsSayadPrint.Rotation)Math.Max(0, cmbRotation.SelectedIndex);
            settings.OffsetX = (float)nudOffsetX.Value;
            settings.OffsetY = (float)nudOffsetY.Value;
            // The font name changes only when something is selected. Otherwise the previous name
            // is kept.
            if (cmbFont.SelectedItem != null)
            {
                settings.FontName = (string)cmbFont.SelectedItem;
            }
            settings.FontSize = (float)nudFontSize.Value;
            settings.Bold = chkBold.Checked;
            settings.MonthWord = chkMonthWord.Checked;
            settings.DayFirst = cmbDateOrder.SelectedIndex == 1;
            settings.DateSeparator = txtSeparator.Text;
            MarkDirty();
            view.Invalidate();
        }

        private void ReadGridRow(DataGridViewRow row)
        {
            if (row.Tag == null)
            {
                return;
            }
            // Edits the layout that settings returns for the row's Field key.
            var layout = settings[(clsSayadPrint.Field)row.Tag];
            layout.Enabled = Convert.ToBoolean(row.Cells["clmEnabled"].Value ?? false);
            float v;
            if (TryMm(row.Cells["clmX"].Value, out v))
            {
                // A value that fails to parse leaves the old one unchanged. Parsed values are
                // clamped: X to -20..170, Y to -10..85 and width to 5..170 mm, so an X of 200
                // becomes 170.
                layout.X = Math.Max(-20F, Math.Min(170F, v));
            }
            if (TryMm(row.Cells["clmY"].Value, out v))
            {
                layout.Y = Math.Max(-10F, Math.Min(85F, v));
            }
            if (TryMm(row.Cells["clmWidth"].Value, out v))
            {
                layout.Width = Math.Max(5F, Math.Min(170F, v));
            }
            if (TryMm(row.Cells["clmFont"].Value, out v))
            {
                // Zero or a negative number stores 0, which means use the overall font. Other
                // values are clamped to 6..28, so 3 becomes 6 and 30 becomes 28.
                layout.FontSize = v <= 0 ? 0 : Math.Max(6F, Math.Min(28F, v));
            }
            // The align cell text is matched to its index in AlignNames. If no name matches, the
            // current alignment is kept.
            int align = Array.IndexOf(clsSayadPrint.AlignNames,
                Convert.ToString(row.Cells["clmAlign"].Value));
            if (align >= 0)
            {
                layout.Align = (clsSayadPrint.Align)align;
            }
            layout.Prefix = Convert.ToString(row.Cells["clmPrefix"].Value) ?? "";
            layout.Suffix = Convert.ToString(row.Cells["clmSuffix"].Value) ?? "";
            MarkDirty();
            view.Invalidate();
        }

        /// <summary>مختصات خانه‌ها را بعد از جابجایی با موس در جدول به‌روز می‌کند.</summary>
        private void RefreshGridPositions()
        {
            // Writing cells under loading keeps CellValueChanged from parsing the formatted text
            // back into settings.
            loading = true;
            try
            {
                foreach (DataGridViewRow row in grdFields.Rows)
                {
                    var layout = settings[(clsSayadPrint.Field)row.Tag];
                    row.Cells["clmX"].Value = Mm(layout.X);
                    row.Cells["clmY"].Value = Mm(layout.Y);
                }
            }
            finally
            {
                loading = false;
            }
        }

        private void SelectGridRow(clsSayadPrint.Field? key)
        {
            if (key == null || loading)
            {
                return;
            }
            // Finds the row whose Tag holds the selected key.
            var row = grdFields.Rows.Cast<DataGridViewRow>()
                .FirstOrDefault(r => (clsSayadPrint.Field)r.Tag == key.Value);
            // Returns if the row is already current, so an edit in progress is not ended or moved.
            if (row == null || (grdFields.CurrentRow != null && grdFields.CurrentRow.Index == row.Index))
            {
                return;
            }
            loading = true;
            try
            {
                grdFields.EndEdit(); // اگر خانهٔ قبلی روی سلول X/Y بود و در حال ادیت باشد
                // Under loading, moving the current cell does not send the selection back to the
                // view through CurrentCellChanged.
                grdFields.CurrentCell = row.Cells["clmX"];
            }
            finally
            {
                loading = false;
            }
        }

        private void ShowImageState()
        {
            bool has = !string.IsNullOrEmpty(settings.BackImage);
            btnImageClear.Enabled = has;
            // The footer label shows either the file name of the background image, a not-found
            // note with the full path, or a hint about the default positions.
            lblMessage.Text = has
                ? (File.Exists(settings.BackImage)
                    ? "پیش‌نمایش با تصویر اسکن چک: " + Path.GetFileName(settings.BackImage)
                    : "تصویر چک پیدا نشد: " + settings.BackImage)
                : "جای پیش‌فرض خانه‌ها تقریبی است؛ با چاپ آزمایشی دقیق کنید.";
        }

        private void PickImage()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = "تصویر اسکن‌شده یک برگ چک (دقیقاً از لبه‌های چک بریده شود)";
                dialog.Filter = "تصویر|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // The full path is stored, and ShowImageState checks it with File.Exists each
                // time.
                settings.BackImage = dialog.FileName;
            }
            MarkDirty();
            ShowImageState();
            view.Invalidate();
        }

        private void ResetFields()
        {
            if (AppMessageBox.Show(
                "جای همه خانه‌ها، پیشوند/پسوند و قلم آن‌ها به پیش‌فرض برگردد؟" + "\n"
                + "چاپگر و جابجایی کلی تغییر نمی‌کند.",
                "جای پیش‌فرض", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            // Only Fields is replaced from the defaults; printer, offsets and font stay. MarkDirty
            // runs before ShowSettings, because ShowSettings sets loading and would block the
            // mark.
            settings.Fields = clsSayadPrint.Default().Fields;
            MarkDirty();
            ShowSettings();
        }

        private void MarkDirty()
        {
            if (!loading)
            {
                dirty = true;
            }
        }

        private bool Save(bool close)
        {
            // Ending the edit commits a half-typed cell through CellValueChanged, so its value
            // reaches settings before they are written.
            grdFields.EndEdit();
            try
            {
                clsSayadPrint.Save(settings);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره تنظیمات چاپ چک صیادی");
                AppMessageBox.Show("تنظیمات ذخیره نشد." + "\n" + ex.Message,
                    "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // With DialogResult OK, OnFormClosing skips its save prompt.
            dirty = false;
            if (close)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            return true;
        }

        /// <summary>چاپ آزمایشی: واقعی یا پیش‌نمایش.</summary>
        private void Test(bool preview)
        {
            // Commits any pending cell edit so the test uses current values. The test prints from
            // the in-memory settings, even if they are unsaved.
            grdFields.EndEdit();
            if (!preview && AppMessageBox.Show(
                "یک برگ کاغذ سفید (نه برگ چک) را همان‌طور که چک وارد می‌شود در چاپگر بگذارید." + "\n"
                + "بعد برگ چک را روی کاغذ چاپ‌شده و هم‌لبه کادر بگذارید و جلوی نور ببینید"
                + " هر نوشته کجای خط چک افتاده است.",
                "چاپ آزمایشی", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
            {
                return;
            }
            clsSayadPrint.PrintTest(settings, preview, this);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Prompts only when changes are unsaved and the form is not closing after a save.
            // Cancel, or a failed save, keeps the form open. Yes saves and returns OK, and No
            // closes without saving.
            if (dirty && DialogResult != DialogResult.OK)
            {
                var answer = AppMessageBox.Show("تغییرات تنظیمات چاپ چک ذخیره شود؟",
                    "تنظیمات چاپ چک", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel || (answer == DialogResult.Yes && !Save(false)))
                {
                    e.Cancel = true;
                    return;
                }
                if (answer == DialogResult.Yes)
                {
                    DialogResult = DialogResult.OK;
                }
            }
            base.OnFormClosing(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2, F5 and F6 work from anywhere in the form, including while a grid cell is being
            // edited.
            switch (keyData)
            {
                case Keys.F2:
                    Save(true);
                    return true;
                case Keys.F5:
                    Test(false);
                    return true;
                case Keys.F6:
                    Test(true);
                    return true;
                case Keys.Escape:
                    // While a grid cell is in edit mode, Esc goes to the grid so that it cancels
                    // the edit instead of closing the form.
                    if (grdFields.IsCurrentCellInEditMode)
                    {
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
