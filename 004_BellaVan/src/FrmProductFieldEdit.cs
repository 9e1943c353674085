/*
 * Shows a modal dialog that creates or edits one custom field, a ProductCustomField used for
 * either products or persons. The constructor builds every card and control, loads the field's
 * current values, then runs UpdateTypeUi and UpdateSectionsUi. From then on, changing a type tile
 * or a section control re-runs those two methods. UpdateTypeUi calls Relayout, which recomputes
 * every control's bounds and the card heights, then fits the window to the screen. Save validates
 * the input against the chosen type and checks the store for duplicate captions. It then writes
 * the values back into the same field object, persists it through the store and sets
 * DialogResult.OK, leaving the dialog open on any rejection or error.
 */
using ObvaVo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// دیالوگ ایجاد/ویرایش یک فیلد سفارشی کالا یا شخص. چیدمان داشبورد (خاکستری صفحه + کارت‌های سفید)؛
    /// در فیلد کالا بخش‌های نمایش و تنظیم فاکتور هم در ستون دوم آمده است.
    /// </summary>
    public class frmProductFieldEdit : Form
    {
        /// <summary>
        /// The field passed in is edited in place: Save writes every setting back into this object
        /// before calling the store, so the caller sees the changes through its own reference.
        /// </summary>
        private readonly ProductCustomField _field;
        private readonly ICustomFieldStore _store;
        /// <summary>
        /// True when the constructor received no store; this switches on the second column of
        /// product-only cards and the wider window.
        /// </summary>
        private readonly bool _isProduct;

        private readonly SettingsCard cardBasics;
        private readonly SettingsCard cardOptions;
        private readonly Label lblCaption;
        private readonly Label lblType;
        private readonly Label lblList;
        private readonly Label lblListHint;
        private readonly Label lblDefault;
        private readonly Label lblTab;
        private readonly Label lblRequired;
        private readonly Label lblActive;
        private readonly Panel body;
        private readonly Panel banner;
        private readonly Panel footer;
        private readonly TextBox txtCaption = new TextBox();
        private readonly List<FieldTypeTile> typeTiles = new List<FieldTypeTile>();
        private readonly ComboBox cmbTab = new ComboBox();
        private readonly TextBox txtList = new TextBox();
        private readonly TextBox txtDefault = new TextBox();
        private readonly ToggleSwitch chkRequired = new ToggleSwitch();
        private readonly ToggleSwitch chkActive = new ToggleSwitch();
        /// <summary>
        /// Latest placeholder text for the default-value box, kept in a field so the HandleCreated
        /// handler can send it if the handle did not exist yet when UpdateTypeUi ran.
        /// </summary>
        private string defaultCue = "";

        // بازه‌های نمایش (فقط در فیلد کالا)
        private readonly SettingsCard cardSections;
        private readonly ToggleSwitch chkSecProduct = new ToggleSwitch();
        private readonly ToggleSwitch chkInvoice = new ToggleSwitch();
        private readonly ToggleSwitch chkSecPrint = new ToggleSwitch();
        private readonly ToggleSwitch chkSecReport = new ToggleSwitch();
        private readonly ToggleSwitch chkSecKardex = new ToggleSwitch();

        // نمایش در فاکتور (فقط در فیلد کالا و فقط وقتی «در فاکتور» روشن است)
        private readonly SettingsCard cardInvoice;
        private readonly Label lblPlace;
        private readonly Label lblRepeat;
        private readonly ToggleSwitch chkEditable = new ToggleSwitch();
        private readonly Label lblEditable;
        private readonly Label lblInvoiceHint;
        private readonly Label lblPrintName;
        private readonly Panel invoiceNote;
        private readonly ComboBox cmbPlace = new ComboBox();
        private readonly ComboBox cmbRepeat = new ComboBox();

        // اندازه‌ها و فاصله‌های چیدمان کارت‌ها
        private const int Pad = 16;
        /// <summary>
        /// One captioned row: 20 pixels for the caption and its gap, 38 for the input, 8 below (20
        /// + 38 + 8 = 66).
        /// </summary>
        private const int RowStep = 66;
        private const int ListHeight = 86;   // فقط گزینه‌ها
        private const int TileHeight = 38;   // ارتفاع کاشی‌ها و کادرها
        private const int TileGap = 8;       // فاصله بین کاشی‌های یک ردیف
        private const int TilesPerRow = 4;   // چهار تا کنار هم
        private const int PageGap = 12;      // فاصله درونی صفحه و فاصله بین کارت‌ها

        /// <summary>
        /// Win32 edit-control message that sets the grey placeholder text shown while a text box is
        /// empty.
        /// </summary>
        private const int EM_SETCUEBANNER = 0x1501;

        /// <summary>
        /// Imported under a separate name so the cue banner's lParam is marshalled as a Unicode
        /// string.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendCueMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>فرم فیلدهای کالا (تب و بازه‌های نمایش).</summary>
        public frmProductFieldEdit(ProductCustomField field, List<KeyValuePair<string, string>> tabChoices)
            : this(field, tabChoices, null, null) { }

        /// <summary>
        /// A null store means product mode with a new ProductFieldStore; a non-null store gives the
        /// narrower person layout without section or invoice cards; subject only changes the
        /// heading of a new field.
        /// </summary>
        public frmProductFieldEdit(ProductCustomField field, List<KeyValuePair<string, string>> tabChoices,
            ICustomFieldStore store, string subject = null)
        {
            _field = field;
            _isProduct = store == null;
            _store = store ?? new ProductFieldStore();
            // FieldID 0 marks a new field, which gets a "new field" heading; an existing field's
            // heading quotes its current caption.
            var heading = field.FieldID == 0 ? "فیلد جدید " + (subject ?? (_isProduct ? "کالا" : "شخص")) : "ویرایش فیلد «" + field.Caption + "»";
            UiKit.Form(this, heading, new Size(_isProduct ? 980 : 560, 600));
            MinimumSize = Size.Empty;
            BackColor = CheckFormKit.PageBack;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;

            banner = CheckFormKit.Banner(heading, BannerHint(), "\uE9E9", CheckFormKit.Accent);
            banner.Height = 62;

            body = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, AutoScroll = true };
            // Card width per column: in product mode two columns share the client width minus 36
            // pixels of page padding and gap, e.g. a client width of 964 gives (964 - 36) / 2 =
            // 464; otherwise one column spans the width minus 24.
            var columns = _isProduct ? (ClientSize.Width - 36) / 2 : ClientSize.Width - 24; // Padding صفحه (۱۲) + فاصله دو ستون (۱۲)
            var column = columns;
            cardBasics = Card("مشخصات فیلد", column);
            lblCaption = Caption(cardBasics, "عنوان فیلد");
            txtCaption.Parent = cardBasics;
            txtCaption.MaxLength = 100;
            txtCaption.RightToLeft = RightToLeft.Yes;

            lblType = Caption(cardBasics, "نوع");
            foreach (var type in new[] { ProductFieldType.Text, ProductFieldType.MultiLine, ProductFieldType.Number, ProductFieldType.Amount,
                                         ProductFieldType.Date, ProductFieldType.YesNo, ProductFieldType.List })
            {
                var tile = new FieldTypeTile(type) { Parent = cardBasics };
                // Only the tile that turns on triggers UpdateTypeUi, so a tile turning off does
                // not cause a second relayout.
                tile.CheckedChanged += (s, e) => { if (((FieldTypeTile)s).Checked) UpdateTypeUi(); };
                typeTiles.Add(tile);
            }

            lblList = Caption(cardBasics, "گزینه‌ها");
            lblListHint = Caption(cardBasics, "هر گزینه در یک سطر", true);
            lblListHint.TextAlign = ContentAlignment.MiddleRight;
            txtList.Parent = cardBasics;
            txtList.Multiline = true;
            txtList.ScrollBars = ScrollBars.Vertical;
            txtList.AcceptsReturn = true;
            txtList.RightToLeft = RightToLeft.Yes;

            lblDefault = Caption(cardBasics, "مقدار پیش‌فرض");
            txtDefault.Parent = cardBasics;
            txtDefault.RightToLeft = RightToLeft.Yes;
            // The cue can only be sent once the native handle exists; this handler covers the
            // first creation, and UpdateTypeUi sends it directly when the handle already exists. A
            // wParam of 1 keeps the cue visible while the box has focus.
            txtDefault.HandleCreated += (s, e) => { try { SendCueMessage(txtDefault.Handle, EM_SETCUEBANNER, new IntPtr(1), defaultCue); } catch (TypeLoadException) { } }; // no user32 under Mono: no cue text

            lblTab = Caption(cardBasics, _isProduct ? "در تب فرم کالا" : "در تب");
            cmbTab.Parent = cardBasics;
            cmbTab.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTab.RightToLeft = RightToLeft.Yes;
            // Items are the caller's key/value pairs; the combo shows the Value, and Save stores
            // the Key as TabKey.
            cmbTab.DisplayMember = "Value";
            foreach (var tab in tabChoices) cmbTab.Items.Add(tab);

            cardOptions = Card("ویژگی‌ها", column);
            lblRequired = Toggle(cardOptions, chkRequired, "اجباری",
                _isProduct ? "کالا بدون آن ذخیره نمی‌شود؛ در هدر/فوتر و «به تعداد»، فاکتور هم" : "شخص بدون مقدار این فیلد ذخیره نمی‌شود");
            lblActive = Toggle(cardOptions, chkActive, "فعال", "غیرفعال: در فرم دیده نمی‌شود ولی مقدارهای ثبت‌شده می‌ماند");

            if (_isProduct)
            {
                cardSections = Card("در چه بخش‌هایی نمایش داده شود", column);
                Toggle(cardSections, chkSecProduct, "فرم کالا", null);
                Toggle(cardSections, chkInvoice, "فاکتور", null);
                Toggle(cardSections, chkSecPrint, "چاپ فاکتور", null);
                Toggle(cardSections, chkSecReport, "گزارش‌ساز کالا", null);
                Toggle(cardSections, chkSecKardex, "کاردکس اشخاص", null);
                // Every section toggle re-runs UpdateSectionsUi, because the tab combo and the
                // whole invoice card are enabled from these toggles.
                foreach (var toggle in new[] { chkSecProduct, chkInvoice, chkSecPrint, chkSecReport, chkSecKardex })
                    toggle.CheckedChanged += (s, e) => UpdateSectionsUi();

                cardInvoice = Card("در فاکتور", column);
                lblPlace = Caption(cardInvoice, "جای فیلد");
                cmbPlace.Parent = cardInvoice;
                cmbPlace.DropDownStyle = ComboBoxStyle.DropDownList;
                cmbPlace.RightToLeft = RightToLeft.Yes;
                cmbPlace.Items.AddRange(new object[] { "لیست کالاها (ستون جدول فاکتور)", "هدر فاکتور (یک کادر برای کل فاکتور)", "فوتر فاکتور (یک کادر برای کل فاکتور)" });
                cmbPlace.SelectedIndexChanged += (s, e) => UpdateSectionsUi();

                lblRepeat = Caption(cardInvoice, "مقدار در لیست");
                cmbRepeat.Parent = cardInvoice;
                cmbRepeat.DropDownStyle = ComboBoxStyle.DropDownList;
                cmbRepeat.RightToLeft = RightToLeft.Yes;
                // The repeat combo is filled in Enum.GetValues order, and SelectedRepeat casts the
                // selected index straight back to the enum, so the item position is treated as the
                // enum value.
                foreach (InvoiceFieldRepeat repeat in Enum.GetValues(typeof(InvoiceFieldRepeat)))
                    cmbRepeat.Items.Add(ProductCustomField.RepeatName(repeat));
                cmbRepeat.SelectedIndexChanged += (s, e) => UpdateSectionsUi();

                lblEditable = Toggle(cardInvoice, chkEditable, "قابل ویرایش در فاکتور", "وگرنه مقدار کالا یا پیش‌فرض فقط نمایش داده می‌شود");
                chkEditable.CheckedChanged += (s, e) => UpdateSectionsUi();

                // یادداشت راهنما زیر بازه‌گذاری فاکتور: روشن می‌کند جای فیلد چه می‌کند (ستون جدول یا
                // یک کادر هدر/فوتر) و نام آن در طراحی چاپ فاکتور چیست.
                invoiceNote = new Panel { Parent = cardInvoice, BackColor = Color.FromArgb(239, 246, 255), Padding = new Padding(10, 7, 10, 7) };
                // Draws a one-pixel border just inside the note panel's edges; the -1 keeps the
                // right and bottom lines within the client area.
                invoiceNote.Paint += (s, e) =>
                {
                    using (var pen = new Pen(Color.FromArgb(191, 219, 254)))
                        e.Graphics.DrawRectangle(pen, 0, 0, invoiceNote.Width - 1, invoiceNote.Height - 1);
                };
                lblInvoiceHint = new Label
                {
                    Parent = invoiceNote,
                    Dock = DockStyle.Fill,
                    AutoSize = false,
                    BackColor = Color.Transparent,
                    Font = CheckFormKit.Regular(8.25f),
                    ForeColor = Color.FromArgb(30, 64, 175),
                    RightToLeft = RightToLeft.Yes,
                    TextAlign = ContentAlignment.TopLeft
                };
                // The print-designer name line exists only for fields with a print slot; Relayout
                // checks it for null before placing it.
                if (field.PrintSlot > 0)
                    lblPrintName = Caption(cardInvoice, "نام فیلد در طراحی چاپ فاکتور: InvoiceFactorDetailsForPrint." + field.PrintName, true);
            }

            const string saveText = "ذخیره", cancelText = "انصراف";
            var save = new KitButton(saveText, "F2", "\uE74E", true, Color.White) { Width = 140 };
            var cancel = new KitButton(cancelText, "Esc", "\uE711", false, CheckFormKit.Danger) { Width = 124 };
            // Cancel closes the dialog through its DialogResult and the Esc CancelButton; Save has
            // no DialogResult of its own, so the dialog stays open until Save succeeds.
            cancel.DialogResult = DialogResult.Cancel;
            save.Click += (s, e) => Save();
            CancelButton = cancel;
            footer = CheckFormKit.Footer(null, new Button[] { save, cancel });

            Controls.Add(body);
            Controls.Add(footer);
            Controls.Add(banner);
            FormStyler.StyleShell(this);

            // Loading values must come after all controls exist: setting tiles, toggles and combos
            // below raises their change handlers, which call Relayout and UpdateSectionsUi.
            txtCaption.Text = field.Caption ?? "";
            // A stored type that has no tile falls back to the first tile, Text.
            var current = typeTiles.FirstOrDefault(t => t.FieldType == field.FieldType) ?? typeTiles[0];
            current.Checked = true;
            var tabIndex = cmbTab.Items.Cast<KeyValuePair<string, string>>().ToList().FindIndex(p => p.Key == field.TabKey);
            // An unknown TabKey selects the first tab, or no tab when the caller passed an empty
            // list.
            cmbTab.SelectedIndex = tabIndex >= 0 ? tabIndex : (cmbTab.Items.Count > 0 ? 0 : -1);
            // Options are stored separated by "\n"; this turns CRLF and bare LF alike into
            // Environment.NewLine so each option shows on its own line in the multiline box.
            txtList.Text = (field.ListItems ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            txtDefault.Text = field.DefaultValue ?? "";
            chkRequired.Checked = field.Required;
            // A new field starts active; an existing one keeps its stored flag.
            chkActive.Checked = field.FieldID == 0 || field.IsActive;
            if (_isProduct)
            {
                chkSecProduct.Checked = field.ShowInProductForm;
                chkInvoice.Checked = field.ShowInInvoice;
                chkSecPrint.Checked = field.ShowInPrint;
                chkSecReport.Checked = field.ShowInReportBuilder;
                chkSecKardex.Checked = field.ShowInCustomerKardex;
                // The stored byte is clamped into the combo's range, so with three items a stored
                // value of 5 selects index 2 and the combo is never left without a selection.
                cmbPlace.SelectedIndex = Math.Max(0, Math.Min(cmbPlace.Items.Count - 1, (int)(byte)field.InvoicePlace));
                cmbRepeat.SelectedIndex = Math.Max(0, Math.Min(cmbRepeat.Items.Count - 1, (int)(byte)field.InvoiceRepeat));
                // New fields default to editable in the invoice; existing fields keep their stored
                // setting.
                chkEditable.Checked = field.FieldID == 0 || field.InvoiceEditable;
            }
            // Both refreshes run explicitly, since a value loaded above may not have changed any
            // control and so raised no event.
            UpdateTypeUi();
            UpdateSectionsUi();
            ActiveControl = txtCaption;
        }

        /// <summary>
        /// F2 saves from any focused control; returning true stops the key from reaching that
        /// control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F2) { Save(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Builds the banner's second line: a generic description, replaced for an existing field
        /// by how many records already hold a value for it.
        /// </summary>
        private string BannerHint()
        {
            var hint = _isProduct
                ? "فیلد اضافه برای کالا؛ در فرم کالا، فاکتور، چاپ و گزارش‌ها"
                : "فیلد اضافه که در فرم اشخاص وارد و با شخص ذخیره می‌شود";
            if (_field.FieldID != 0)
            {
                try
                {
                    // Any failure while counting values is ignored, and the generic hint stays.
                    var used = _store.ValueCount(_field.FieldID);
                    // The count gets thousands separators before clsDigits.Convert, e.g. 1234
                    // becomes "1,234".
                    if (used > 0) hint = clsDigits.Convert("برای " + used.ToString("#,0") + (_isProduct ? " کالا" : " شخص") + " مقدار ثبت شده است");
                }
                catch { }
            }
            return hint;
        }

        private SettingsCard Card(string title, int width)
        {
            var card = CheckFormKit.FieldCard(title, CheckFormKit.Accent);
            // Docking is turned off so Relayout can set each card's Location and Height by hand
            // inside the scrolling body.
            card.Dock = DockStyle.None; card.Width = width;
            card.Parent = body;
            return card;
        }

        private static Label Caption(Control parent, string text, bool muted = false)
        {
            return new Label
            {
                Parent = parent, AutoSize = false, AutoEllipsis = true, BackColor = Color.Transparent,
                Font = CheckFormKit.Regular(muted ? 8.25f : 8.75f),
                ForeColor = muted ? CheckFormKit.Muted : Color.FromArgb(75, 85, 99),
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft, Text = text
            };
        }

        private static Label Toggle(Control parent, ToggleSwitch toggle, string text, string description)
        {
            toggle.Parent = parent; toggle.Text = text; toggle.RightToLeft = RightToLeft.Yes;
            toggle.BackColor = Color.White; toggle.ForeColor = CheckFormKit.Ink;
            toggle.Font = CheckFormKit.Regular(9f);
            // Returns the muted description label placed under the switch, or null when no
            // description is given; PlaceToggle skips a null label.
            return description == null ? null : Caption(parent, description, true);
        }

        /// <summary>
        /// Puts an 18-pixel caption at top and the input frame 20 pixels below it. The first call
        /// decorates the input; later Relayout calls take the SetFrame branch once FieldStyler
        /// reports it decorated.
        /// </summary>
        private static void PlaceField(Label caption, Control input, int x, int width, int top, int height = TileHeight)
        {
            caption.SetBounds(x, top, width, 18);
            var frame = new Rectangle(x, top + 20, width, height);
            if (FieldStyler.IsDecorated(input)) FieldStyler.SetFrame(input, frame);
            else FieldStyler.DecorateFramed(input, frame, height);
        }

        /// <summary>
        /// Lays out a 26-pixel switch and, when present, its description two pixels overlapping
        /// below it. It returns the next free top; from 48 with a description that is 48 + 26 + 20
        /// + 8 = 102, without one 82.
        /// </summary>
        private static int PlaceToggle(ToggleSwitch toggle, Label description, int x, int width, int top)
        {
            toggle.SetBounds(x, top, width, 26); top += 26;
            if (description != null) { description.SetBounds(x, top - 2, width - 50, 18); top += 20; }
            return top + 8;
        }

        /// <summary>
        /// Recomputes every bound from the current card widths and selected type, then derives each
        /// card's height from the last row placed. It runs on each type change, so showing or
        /// hiding the options list resizes the basics card and the window.
        /// </summary>
        private void Relayout()
        {
            var list = SelectedType == ProductFieldType.List;
            // stack is the inner card width; half splits it into two side-by-side fields with a
            // 10-pixel gap.
            var stack = cardBasics.Width - Pad * 2;
            var half = (stack - 10) / 2;
            var top = 46;
            PlaceField(lblCaption, txtCaption, Pad, stack, top, TileHeight);
            top += RowStep;
            lblType.SetBounds(Pad, top, stack, 18);
            // Four tiles per row share the width minus three 8-pixel gaps, e.g. stack 432 gives
            // (432 - 24) / 4 = 102 pixels per tile.
            var tile = (stack - 24) / 4;
            for (var index = 0; index < typeTiles.Count; index++)
            {
                var row = index / 4; var column = index % 4;
                // Columns run from the right edge leftward for the right-to-left layout: column 0
                // touches the right inner edge, and each later column moves left by one tile plus
                // 8.
                typeTiles[index].SetBounds(Pad + stack - tile - column * (tile + 8), top + 20 + row * (TileHeight + 8), tile, TileHeight);
            }
            // Rows are rounded up; the seven tiles take two rows, so top advances by 20 + 2 × 38 +
            // 8 + 14 = 118.
            var rows = (typeTiles.Count + 4 - 1) / 4;
            top += 20 + rows * TileHeight + (rows - 1) * 8 + 14;
            lblList.Visible = lblListHint.Visible = txtList.Visible = list;
            if (list)
            {
                var w = TextRenderer.MeasureText(lblList.Text, lblList.Font).Width + 6;
                PlaceField(lblList, txtList, Pad, stack, top, ListHeight);
                // PlaceField first gives the caption the full width; it is then shrunk to its
                // measured text width on the right, so the hint can take the rest of the line on
                // the left.
                lblList.SetBounds(Pad + stack - w, top, w, 18);
                lblListHint.SetBounds(Pad, top, stack - w - 8, 18);
                top += 20 + ListHeight + 14;
            }
            // Default value sits in the right half and the tab combo in the left half of the same
            // row.
            PlaceField(lblDefault, txtDefault, Pad + stack - half, half, top, TileHeight);
            PlaceField(lblTab, cmbTab, Pad, half, top, TileHeight);
            top += RowStep;
            cardBasics.Height = top;

            top = 48;
            top = PlaceToggle(chkRequired, lblRequired, Pad, stack, top);
            top = PlaceToggle(chkActive, lblActive, Pad, stack, top);
            cardOptions.Height = top + 4;

            // In product mode the basics and options cards go in the right-hand column, after the
            // left column's width and gap; the section and invoice cards start at PageGap on the
            // left.
            var x0 = body.Padding.Left + PageGap + (_isProduct ? cardBasics.Width + PageGap : 0);
            cardBasics.Location = new Point(x0, PageGap);
            cardOptions.Location = new Point(x0, cardBasics.Bottom + PageGap);
            var columnBottom = cardOptions.Bottom;
            if (_isProduct)
            {
                top = 48;
                var toggles = new[] { chkSecProduct, chkInvoice, chkSecPrint, chkSecReport, chkSecKardex };
                for (var index = 0; index < toggles.Length; index++)
                    toggles[index].SetBounds(index % 2 == 0 ? Pad + stack - half : Pad, top + (index / 2) * 32, half, 26);
                cardSections.Height = top + ((toggles.Length + 1) / 2) * 32 + 8;

                // کارت «در فاکتور»: جای فیلد، نحوه تکرار در لیست و قابل ویرایش بودن، با یادداشت راهنما.
                top = 46;
                PlaceField(lblPlace, cmbPlace, Pad, stack, top, TileHeight);
                top += RowStep;
                PlaceField(lblRepeat, cmbRepeat, Pad, stack, top, TileHeight);
                top += RowStep;
                top = PlaceToggle(chkEditable, lblEditable, Pad, stack, top);
                invoiceNote.SetBounds(Pad, top, stack, 72);
                top += invoiceNote.Height + 10;
                if (lblPrintName != null) { lblPrintName.SetBounds(Pad, top, stack, 18); top += 26; }
                cardInvoice.Height = top + 4;

                cardSections.Location = new Point(PageGap, PageGap);
                cardInvoice.Location = new Point(PageGap, cardSections.Bottom + PageGap);
                columnBottom = Math.Max(columnBottom, cardInvoice.Bottom);
            }
            // Target client height is the banner, the taller column, one gap and the footer. It is
            // capped to the screen's working area minus the window frame and 8 pixels, and the
            // scrolling body takes any overflow.
            var contentHeight = banner.Height + columnBottom + PageGap + footer.Height;
            var workArea = Screen.FromControl(this).WorkingArea;
            ClientSize = new Size(ClientSize.Width, Math.Min(contentHeight, workArea.Height - (Height - ClientSize.Height) - 8));
            // Only a window already on screen is moved, and only upward, so its bottom edge comes
            // back into the working area.
            if (Visible && Bottom > workArea.Bottom) Top = Math.Max(workArea.Top, workArea.Bottom - Height);
        }

        /// <summary>جای فیلد در فاکتور از کادرهای زیر «در فاکتور»؛ پیش‌فرض = لیست کالاها.</summary>
        private InvoiceFieldPlace SelectedPlace
        {
            // No selection (-1) and index 0 both mean Rows; indexes 1 and 2 are cast straight to
            // the enum, so the combo's item order must match the enum's byte values.
            get { return cmbPlace.SelectedIndex <= 0 ? InvoiceFieldPlace.Rows : (InvoiceFieldPlace)(byte)cmbPlace.SelectedIndex; }
        }

        private InvoiceFieldRepeat SelectedRepeat
        {
            // As with the place combo, no selection or the first item gives OncePerRow, and any
            // other index is cast to the enum.
            get { return cmbRepeat.SelectedIndex <= 0 ? InvoiceFieldRepeat.OncePerRow : (InvoiceFieldRepeat)(byte)cmbRepeat.SelectedIndex; }
        }

        private void UpdateSectionsUi()
        {
            // In person mode the invoice and section controls were never created, so nothing here
            // may run.
            if (!_isProduct) return;
            // The tab choice matters only when the field appears in the product form, so it is
            // disabled otherwise.
            lblTab.Enabled = cmbTab.Enabled = chkSecProduct.Checked;
            // Disabling the card disables all of its children at once while keeping their values,
            // and Save still writes them.
            cardInvoice.Enabled = chkInvoice.Checked;
            var place = SelectedPlace;
            var rows = place == InvoiceFieldPlace.Rows;
            // تکرار فقط در لیست کالاها و فقط وقتی قابل ویرایش است؛ وگرنه «یک بار برای هر ردیف» لازم است.
            lblRepeat.Enabled = cmbRepeat.Enabled = rows && chkEditable.Checked;
            string text;
            // Picks one of three explanations: a single header or footer box, a per-unit list of
            // values, or a plain table column.
            if (!rows)
            {
                text = "یک کادر در " + (place == InvoiceFieldPlace.Header ? "بالای فاکتور (کلیات)" : "پایین فاکتور (کنار توضیحات)") + " که یک بار برای کل فاکتور ثبت می‌شود. مقدار اول از پیش‌فرض فیلد یا اولین کالای فاکتور که این فیلد را دارد پر می‌شود. در چاپ: InvoiceHeaderFields / InvoiceFooterFields (طرح‌های پیش‌فرض زیر توضیحات).";
            }
            else if (chkEditable.Checked && (byte)SelectedRepeat != 0)
            {
                text = "برای هر عدد کالای ردیف یک مقدار (مثل لیست سریال): با Enter یا دوبار کلیک روی خانه جدول، لیست مقدارها باز می‌شود. تعداد مقدارها = تعداد واحد انتخاب‌شده در همان ردیف.";
            }
            else
            {
                text = "یک ستون در جدول فاکتور؛ مقدار هر ردیف از کالا پر می‌شود" + (chkEditable.Checked ? " و برای همان ردیف قابل تغییر است." : " و فقط نمایش داده می‌شود.");
            }
            // The hint is refreshed on every place, repeat, editable or section change.
            lblInvoiceHint.Text = text;
        }

        /// <summary>نوع انتخاب شده روی کاشی‌ها؛ اگر چیزی انتخاب نشده = متن.</summary>
        private ProductFieldType SelectedType
        {
            get
            {
                // If no tile is checked the type reads as Text, the same fallback the constructor
                // uses.
                var tile = typeTiles.FirstOrDefault(t => t.Checked);
                return tile == null ? ProductFieldType.Text : tile.FieldType;
            }
        }

        /// <summary>
        /// Sets the placeholder for the default-value box from the selected type, then re-lays out,
        /// because only the List type shows the options box.
        /// </summary>
        private void UpdateTypeUi()
        {
            switch (SelectedType)
            {
                case ProductFieldType.Date: defaultCue = "مثلا 1403/01/01 یا «امروز»"; break;
                case ProductFieldType.YesNo: defaultCue = "بله یا خیر"; break;
                case ProductFieldType.List: defaultCue = "یکی از گزینه‌ها"; break;
                // Number and Amount share one placeholder; Text, MultiLine and any other type fall
                // to the default case.
                case ProductFieldType.Number: case ProductFieldType.Amount: defaultCue = "عدد"; break;
                default: defaultCue = "خالی = بدون پیش‌فرض"; break;
            }
            defaultCue = clsDigits.Convert(defaultCue);
            try { if (txtDefault.IsHandleCreated) SendCueMessage(txtDefault.Handle, EM_SETCUEBANNER, new IntPtr(1), defaultCue); } catch (TypeLoadException) { } // no user32 under Mono: no cue text
            Relayout();
        }

        /// <summary>
        /// Validates in a fixed order, focusing the offending box and returning early on the first
        /// problem: caption, options for List, default value, then duplicate caption. On a type
        /// change for a field that already has values it asks to continue. It then writes the
        /// values and, for products, warns about a field that can never be filled before
        /// persisting.
        /// </summary>
        private void Save()
        {
            string caption = txtCaption.Text.Trim();
            if (caption.Length == 0)
            {
                AppMessageBox.Show("عنوان فیلد را وارد کنید.", "عنوان فیلد", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtCaption.Focus();
                return;
            }
            var type = SelectedType;
            // Options are split on CR or LF, trimmed, blank lines dropped and repeats removed
            // keeping the first occurrence, then joined with "\n"; e.g. " a\r\n\r\nb\na " becomes
            // "a\nb".
            var list = string.Join("\n", txtList.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0).Distinct());
            if (type == ProductFieldType.List && list.Length == 0)
            {
                AppMessageBox.Show("برای فیلد «انتخاب از لیست» حداقل یک گزینه وارد کنید.", "گزینه‌ها", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtList.Focus();
                return;
            }
            // An empty default skips all type checks and is saved as an empty string.
            var defaultValue = txtDefault.Text.Trim();
            if (defaultValue.Length > 0)
            {
                if (type == ProductFieldType.Number || type == ProductFieldType.Amount)
                {
                    decimal unused;
                    // A numeric default is kept as typed when TryNumber accepts it; otherwise it
                    // becomes null and is rejected below.
                    if (!clsProductCustomization.TryNumber(defaultValue, out unused)) defaultValue = null;
                }
                else if (type == ProductFieldType.Date && defaultValue != "امروز" && defaultValue.ToLower() != "today")
                    defaultValue = clsProductCustomization.NormalizeDate(defaultValue);
                else if (type == ProductFieldType.YesNo)
                    defaultValue = defaultValue == "بله" || defaultValue == "1" ? "1" : (defaultValue == "خیر" || defaultValue == "0" ? "0" : null);
                else if (type == ProductFieldType.List && !list.Split('\n').Contains(defaultValue))
                    defaultValue = null;
                if (defaultValue == null)
                {
                    AppMessageBox.Show("مقدار پیش‌فرض با نوع فیلد سازگار نیست.", "مقدار پیش‌فرض", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtDefault.Focus();
                    return;
                }
            }
            // AllFields, ValueCount and SaveField all run inside this try, so a store failure
            // shows its message and leaves the dialog open.
            try
            {
                // The field's own FieldID is excluded so re-saving an unchanged caption passes;
                // the comparison ignores case using ordinal rules.
                var duplicate = _store.AllFields().Any(f => f.FieldID != _field.FieldID &&
                    string.Equals(f.Caption, caption, StringComparison.OrdinalIgnoreCase));
                if (duplicate)
                {
                    AppMessageBox.Show("فیلدی با همین عنوان وجود دارد.", "عنوان تکراری", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCaption.Focus();
                    return;
                }
                // تغییر نوع فیلدی که قبلا مقدار گرفته، مقدارها را در فرم‌ها نامعتبر نشان می‌دهد؛
                // پس پیش از ذخیره تأیید گرفته می‌شود.
                if (_field.FieldID != 0 && _field.FieldType != type && _store.ValueCount(_field.FieldID) > 0 &&
                    AppMessageBox.Show("برای این فیلد مقدار ثبت شده است؛ با تغییر نوع، مقدارهای ناسازگار در فرم نامعتبر نمایش داده می‌شوند. ادامه می‌دهید؟",
                        "تغییر نوع فیلد", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return;

                // From here the passed-in field object is overwritten with the dialog's values.
                _field.Caption = caption;
                _field.FieldType = type;
                _field.ListItems = list;
                // With no tab selected, the field is assigned to the "pagProductProperty" tab key.
                _field.TabKey = cmbTab.SelectedItem is KeyValuePair<string, string> tab ? tab.Key : "pagProductProperty";
                _field.DefaultValue = defaultValue;
                _field.Required = chkRequired.Checked;
                // Person fields never show in invoices.
                _field.ShowInInvoice = _isProduct && chkInvoice.Checked;
                _field.IsActive = chkActive.Checked;
                if (_isProduct)
                {
                    // Asks for confirmation when nothing could ever fill the value: the field is
                    // not in the product form, not editable in an invoice, and has no default.
                    if (!chkSecProduct.Checked && !(chkInvoice.Checked && chkEditable.Checked) && string.IsNullOrEmpty(defaultValue) &&
                        AppMessageBox.Show("این فیلد نه در فرم کالا و نه در فاکتور (قابل ویرایش) وارد می‌شود و مقدار پیش‌فرض هم ندارد؛ پس همیشه خالی می‌ماند. ذخیره شود؟",
                            "بخش‌های نمایش", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        return;
                    // The invoice toggle is not one of these flags; it is saved separately through
                    // ShowInInvoice above.
                    var sections = ProductFieldSections.None;
                    if (chkSecProduct.Checked) sections |= ProductFieldSections.ProductForm;
                    if (chkSecPrint.Checked) sections |= ProductFieldSections.InvoicePrint;
                    if (chkSecReport.Checked) sections |= ProductFieldSections.ReportBuilder;
                    if (chkSecKardex.Checked) sections |= ProductFieldSections.CustomerKardex;
                    _field.Sections = sections;
                    _field.InvoicePlace = SelectedPlace;
                    _field.InvoiceEditable = chkEditable.Checked;
                    // تکرار فقط در لیست کالاها و فقط وقتی قابل ویرایش است؛ در بقیه حالت‌ها یک بار برای هر ردیف.
                    _field.InvoiceRepeat = (byte)SelectedPlace == 0 && chkEditable.Checked ? SelectedRepeat : InvoiceFieldRepeat.OncePerRow;
                }
                _store.SaveField(_field);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("ذخیره فیلد با خطا روبرو شد:\n" + ex.Message, "فیلد سفارشی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Setting OK closes the modal dialog and tells the caller the field was saved.
            DialogResult = DialogResult.OK;
        }
    }
}
