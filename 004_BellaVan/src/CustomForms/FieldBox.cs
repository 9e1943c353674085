/*
 * Builds, lays out, paints and validates the editing control for one custom-form field inside a
 * view, choosing the child controls in CreateInput from Field.Type. The owning view supplies
 * style, fonts, input height, files, tooltips and selection, and it receives every edit through
 * view.Changed(this). Read turns the controls' state into a CustomValue and Write puts one back,
 * so the two must agree on each type's text and number encoding. Height comes from
 * PreferredHeightFor, which the view can call before sizing the box; OnResize then places the
 * controls through LayoutInput. In Design style every child's mouse events are routed to the view
 * for selection, resizing and dragging.
 */
using ObvaVo.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using RadioButton = System.Windows.Forms.RadioButton;
using TextBox = System.Windows.Forms.TextBox;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// یک فیلد درون نما. در همه سبک‌های نما یک نمونه از همین کلاس
    /// ساخته می‌شود تا رفتار یکسان بماند. در سبک طراحی رویدادهای موس همه
    /// عناصر داخلی به خود کادر سپرده می‌شوند تا کشیدن و تغییر اندازه ممکن باشد.
    /// </summary>
    internal sealed class FieldBox : Panel
    {
        /// <summary>
        /// The owning view, used throughout for style, change notification, files, tooltips and the
        /// design-time mouse handling.
        /// </summary>
        private readonly CustomFormView view;
        /// <summary>
        /// Definition of the field this box edits; its Type decides which of the input fields below
        /// are created, and most stay null.
        /// </summary>
        public readonly CustomField Field;

        private TextBox text;                         // متن، عدد، فرمول، کد، علت
        private MaskedTextBox date;                   // تاریخ شمسی
        private System.Windows.Forms.MaskedTextBox time; // ساعت
        private CheckBox check;                       // چک باکس
        private ComboBox combo;                       // فهرست
        private FlowLayoutPanel flow;                 // دکمه‌های رادیویی
        private Button pick;                          // دکمه انتخاب پرسنل و کالا
        /// <summary>
        /// Current Person or Product selection, with the name as text and the number from the
        /// search form as the numeric part; it starts empty and is replaced only by Write.
        /// </summary>
        private CustomValue picked = new CustomValue();
        private ListBox list;                         // پیوست‌ها
        private Button btnAdd, btnOpen, btnRemove;
        private Label note;                           // متن یادداشت
        private GridEditor gridEditor;                // جدول قابل ویرایش
        /// <summary>
        /// Set after the first Frame call so FieldStyler.DecorateFramed runs once and later layouts
        /// only move the frame; one flag is enough because each type frames at most one input.
        /// </summary>
        private bool decorated;
        private bool isReadOnly;
        private bool proposed;                        // شماره پیشنهادی است
        /// <summary>
        /// Raised while code sets the DocNumber text, so the TextChanged handler can tell a program
        /// write from typing and keep the proposed flag.
        /// </summary>
        private bool settingNumber;
        private long? autoNumber;                    // کد خودکار

        /// <summary>کادر در حال کشیدن است.</summary>
        private bool dragging;

        /// <summary>
        /// Height reserved above the input for the label; the painted label itself uses only 18 of
        /// these pixels.
        /// </summary>
        private const int CaptionHeight = 20;

        /// <summary>
        /// Font is copied from the view before CreateInput because NewText and most created
        /// controls take this box's Font.
        /// </summary>
        public FieldBox(CustomFormView view, CustomField field)
        {
            this.view = view;
            this.Field = field;
            DoubleBuffered = true;
            BackColor = Color.White;
            RightToLeft = RightToLeft.Yes;
            Font = view.Font;

            // Inputs are created first so that HookDesignClicks can walk every existing child;
            // children added later are covered by the ControlAdded hook inside it.
            CreateInput();
            if (view.Style == ViewStyle.Design)
                HookDesignClicks(this);
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        public bool Dragging
        {
            get { return dragging; }
            // Invalidate(true) repaints the children too, so the translucent drag overlay in
            // OnPaint shows up or clears at once.
            set { dragging = value; Invalidate(true); }
        }

        private bool IsDesign
        {
            get { return view.Style == ViewStyle.Design; }
        }

        /// <summary>
        /// Creates the child controls for Field.Type and wires each one to view.Changed(this).
        /// Types with no case here, such as Section, get no child control, and FocusTarget then
        /// returns null.
        /// </summary>
        private void CreateInput()
        {
            switch (Field.Type)
            {
                case FieldType.Text:
                    text = NewText();
                    if (Field.MaxLength > 0)
                        text.MaxLength = Field.MaxLength;
                    // Any format other than Any is laid out left to right and right-aligned, so
                    // codes and phone numbers read in digit order.
                    if (Field.Format != TextFormat.Any)
                    {
                        text.RightToLeft = RightToLeft.No;
                        text.TextAlign = HorizontalAlignment.Right;
                        // Email keeps free typing, while every other format passes through
                        // DigitsOnly, which accepts digits, '-', '+' and space.
                        if (Field.Format != TextFormat.Email)
                            text.KeyPress += DigitsOnly;
                    }
                    break;

                case FieldType.Memo:
                    text = NewText();
                    text.Multiline = true;
                    text.AcceptsReturn = true;
                    text.ScrollBars = ScrollBars.Vertical;
                    if (Field.MaxLength > 0)
                        text.MaxLength = Field.MaxLength;
                    break;

                case FieldType.Number:
                case FieldType.Money:
                    text = NewText();
                    text.RightToLeft = RightToLeft.No;
                    text.TextAlign = HorizontalAlignment.Right;
                    // NumberKeys filters keystrokes; the MarkNumeric call receives whether the
                    // field has decimals, so Decimals of 0 is passed as false.
                    text.KeyPress += NumberKeys;
                    clsNumericKeyShortcut.MarkNumeric(text, Field.Decimals > 0);
                    // Reformats the typed number when focus leaves; text that does not parse is
                    // left as typed.
                    text.Leave += (s, e) => FormatNumberBox();
                    break;

                case FieldType.Formula:
                case FieldType.AutoNumber:
                    text = NewText();
                    text.RightToLeft = RightToLeft.No;
                    // AutoNumber and date or time formula results are centered, and other formula
                    // results are right-aligned like numbers.
                    text.TextAlign = (Field.Type == FieldType.AutoNumber
                        || Field.Result == FormulaResult.Date
                        || Field.Result == FormulaResult.Time)
                        ? HorizontalAlignment.Center : HorizontalAlignment.Right;
                    // Formula and AutoNumber values are set only by code through ShowFormula and
                    // ShowAutoNumber, so the box is read-only and skipped by Tab.
                    text.ReadOnly = true;
                    text.TabStop = false;
                    text.BackColor = Color.FromArgb(248, 250, 252);
                    if (Field.Type == FieldType.AutoNumber)
                        text.Text = "خودکار";
                    break;

                case FieldType.DocNumber:
                    text = NewText();
                    text.RightToLeft = RightToLeft.No;
                    text.TextAlign = HorizontalAlignment.Center;
                    // 18 characters is the longest document number the box accepts; IntegerKeys
                    // limits typing to digits.
                    text.MaxLength = 18;
                    text.KeyPress += IntegerKeys;
                    // Typing into the box clears the proposed flag, but text set by Propose or
                    // Write runs with settingNumber raised and is not counted as typing.
                    text.TextChanged += (s, e) => { if (!settingNumber) proposed = false; };
                    // In Design style the box previews the first number: MinValue when it is at
                    // least 1, otherwise 1, so a MinValue of 0 or less previews as 1.
                    if (IsDesign)
                        text.Text = clsDigits.Convert(
                            (Field.MinValue.HasValue && Field.MinValue.Value >= 1
                                ? (long)Field.MinValue.Value : 1L).ToString(CultureInfo.InvariantCulture));
                    break;

                case FieldType.Date:
                    // Date entry uses the masked box from the ObvaVo library in Persian mode and
                    // starts with the text "13"; Validate does not flag that two-digit start.
                    date = new MaskedTextBox
                    {
                        Masked = Mask.Persian,
                        Text = "13",
                        TextAlign = HorizontalAlignment.Center,
                        RightToLeft = RightToLeft.No,
                        Font = Font
                    };
                    // A required field or one with a default is marked through clsDateInput.Mark,
                    // and any other date field through MarkOptional.
                    if (Field.Required || !string.IsNullOrEmpty(Field.Default))
                        clsDateInput.Mark(date, DateRole.Operation);
                    else
                        clsDateInput.MarkOptional(date, DateRole.Operation);
                    date.TextChanged += (s, e) => view.Changed(this);
                    Controls.Add(date);
                    break;

                case FieldType.Time:
                    // Time uses the standard WinForms masked box; PromptChar is a space, so Read
                    // can strip the unfilled positions and check for exactly five characters.
                    time = new System.Windows.Forms.MaskedTextBox
                    {
                        Mask = "00:00",
                        TextAlign = HorizontalAlignment.Center,
                        RightToLeft = RightToLeft.No,
                        Font = Font,
                        PromptChar = ' '
                    };
                    time.TextChanged += (s, e) => view.Changed(this);
                    Controls.Add(time);
                    break;

                case FieldType.Check:
                    // The checkbox shows the field label itself, which is why OnPaint draws no
                    // caption above a Check field.
                    check = new CheckBox
                    {
                        Text = Field.Label,
                        RightToLeft = RightToLeft.Yes,
                        AutoSize = false,
                        BackColor = Color.Transparent,
                        Font = CheckFormKit.Bold(9F),
                        ForeColor = CheckFormKit.Ink
                    };
                    check.CheckedChanged += (s, e) => view.Changed(this);
                    Controls.Add(check);
                    break;

                case FieldType.Choice:
                    combo = new ComboBox
                    {
                        DropDownStyle = ComboBoxStyle.DropDownList,
                        RightToLeft = RightToLeft.Yes,
                        Font = Font
                    };
                    // The blank first item lets the list show no choice; Read treats the blank as
                    // empty, and Write selects it for an empty value.
                    combo.Items.Add("");
                    foreach (string o in Field.Options)
                        combo.Items.Add(o);
                    combo.SelectedIndexChanged += (s, e) => view.Changed(this);
                    Controls.Add(combo);
                    break;

                case FieldType.Radio:
                case FieldType.MultiChoice:
                    // One panel holds radio buttons for Radio or checkboxes for MultiChoice, one
                    // per option in Field.Options order, wrapping onto more rows as the width
                    // shrinks.
                    flow = new FlowLayoutPanel
                    {
                        FlowDirection = FlowDirection.RightToLeft,
                        WrapContents = true,
                        BackColor = Color.Transparent,
                        RightToLeft = RightToLeft.No,
                        Padding = Padding.Empty,
                        Margin = Padding.Empty
                    };
                    foreach (string o in Field.Options)
                    {
                        if (Field.Type == FieldType.Radio)
                        {
                            RadioButton r = new RadioButton
                            {
                                Text = o,
                                AutoSize = true,
                                RightToLeft = RightToLeft.Yes,
                                Font = Font,
                                Margin = new Padding(14, 7, 0, 3)
                            };
                            // CheckedChanged fires on the button that is cleared as well as the
                            // one that is set, so only the newly checked button reports, giving
                            // one notification per choice.
                            r.CheckedChanged += (s, e) => { if (r.Checked) view.Changed(this); };
                            flow.Controls.Add(r);
                        }
                        else
                        {
                            CheckBox c = new CheckBox
                            {
                                Text = o,
                                AutoSize = true,
                                RightToLeft = RightToLeft.Yes,
                                Font = Font,
                                Margin = new Padding(14, 7, 0, 3)
                            };
                            // Every checkbox toggle reports, since any change alters the joined
                            // MultiChoice value.
                            c.CheckedChanged += (s, e) => view.Changed(this);
                            flow.Controls.Add(c);
                        }
                    }
                    Controls.Add(flow);
                    break;

                case FieldType.Person:
                case FieldType.Product:
                    // یک کادر که فقط نام در آن می‌نشیند و شماره نزد خود فیلد می‌ماند.
                    // مشتری و محصول از فرم‌های جستجوی مشتری و کالا انتخاب می‌شوند.
                    text = NewText();
                    // The name can only come from the search form or be cleared by key, so the box
                    // is read-only but stays white to look editable.
                    text.ReadOnly = true;
                    text.BackColor = Color.White;
                    // PickKeys handles F3, Space, Delete and Backspace; double-click and the
                    // button below open the same search.
                    text.KeyDown += PickKeys;
                    text.DoubleClick += (s, e) => Pick();

                    pick = new KitButton("", null, ((char)(Field.Type == FieldType.Person ? '\uE721' : '\uE721')).ToString(), false, CheckFormKit.Accent);
                    pick.TabStop = false;
                    pick.Click += (s, e) => Pick();
                    Controls.Add(pick);
                    // The tooltip lists the keys that PickKeys handles: F3 to choose, Delete to
                    // clear.
                    view.SetTip(pick, "انتخاب (F3)   •   Delete: پاک کردن");
                    break;

                case FieldType.Attachment:
                    list = new ListBox
                    {
                        RightToLeft = RightToLeft.Yes,
                        Font = Font,
                        IntegralHeight = false,
                        BorderStyle = BorderStyle.FixedSingle
                    };
                    // Double-click and Enter open the selected file; Delete and Insert also
                    // require the field not to be read-only.
                    list.DoubleClick += (s, e) => view.OpenFile(list.SelectedItem as CustomFile);
                    list.KeyDown += (s, e) =>
                    {
                        if (e.KeyCode == Keys.Delete && !isReadOnly)
                        { view.RemoveFile(this, list.SelectedItem as CustomFile); e.Handled = true; }
                        else if (e.KeyCode == Keys.Return)
                        { view.OpenFile(list.SelectedItem as CustomFile); e.Handled = true; }
                        else if (e.KeyCode == Keys.Insert && !isReadOnly)
                        { view.AddFiles(this); e.Handled = true; }
                    };

                    // The three buttons mirror the list keys: Ins adds, Del removes, and Open has
                    // no key hint because Enter does it.
                    btnAdd = new KitButton("افزودن", "Ins", '\uE710'.ToString(), false, CheckFormKit.Success);
                    btnAdd.Click += (s, e) => view.AddFiles(this);
                    btnOpen = new KitButton("باز کردن", null, '\uE8E5'.ToString(), false, CheckFormKit.Accent);
                    btnOpen.Click += (s, e) => view.OpenFile(list.SelectedItem as CustomFile);
                    btnRemove = new KitButton("حذف", "Del", '\uE74D'.ToString(), false, CheckFormKit.Danger);
                    btnRemove.Click += (s, e) => view.RemoveFile(this, list.SelectedItem as CustomFile);

                    Controls.Add(list);
                    Controls.Add(btnAdd);
                    Controls.Add(btnOpen);
                    Controls.Add(btnRemove);
                    break;

                case FieldType.Grid:
                    // The grid editor receives a callback so its row edits reach view.Changed with
                    // this box as the source.
                    gridEditor = new GridEditor(view, Field, () => view.Changed(this));
                    Controls.Add(gridEditor);
                    break;

                case FieldType.Note:
                    // A Note shows the label as wrapped body text; InputAreaHeight measures this
                    // label's font to size the box.
                    note = new Label
                    {
                        Text = Field.Label,
                        AutoSize = false,
                        BackColor = Color.Transparent,
                        ForeColor = CheckFormKit.Muted,
                        Font = CheckFormKit.Regular(8.75F),
                        RightToLeft = RightToLeft.Yes,
                        TextAlign = ContentAlignment.TopLeft
                    };
                    Controls.Add(note);
                    break;
            }

            // Shared setup for every type that built a TextBox; this TextChanged handler is added
            // after any type-specific one, so both run.
            if (text != null)
            {
                // Numeric types and formatted Text fields other than Email are also passed to
                // clsDigits.MarkNumberBox; plain, Email and Memo text are not.
                if (Field.Type == FieldType.Number || Field.Type == FieldType.Money
                    || Field.Type == FieldType.Formula || Field.Type == FieldType.AutoNumber
                    || Field.Type == FieldType.DocNumber
                    || (Field.Type == FieldType.Text && Field.Format != TextFormat.Any && Field.Format != TextFormat.Email))
                    clsDigits.MarkNumberBox(text);
                // Read-only Formula and AutoNumber boxes also report here, so a program update of
                // their text reaches view.Changed as well.
                text.TextChanged += (s, e) => view.Changed(this);
                Controls.Add(text);
            }

            // The help text becomes the tooltip of whichever control receives focus, for example
            // the first radio button of a Radio field.
            Control target = FocusTarget;
            if (target != null)
                view.SetTip(target, Field.Help);

            // در سبک طراحی دکمه‌های داخلی غیرفعال‌اند تا کلیک روی کادر بیفتد
            if (IsDesign)
                foreach (Control c in Controls)
                    if (c is Button)
                        c.Enabled = false;
        }

        /// <summary>
        /// Base for every text input; callers switch numeric and code fields to left-to-right
        /// afterwards.
        /// </summary>
        private TextBox NewText()
        {
            return new TextBox { RightToLeft = RightToLeft.Yes, Font = Font };
        }

        /// <summary>
        /// رویدادهای موس را از همه فرزندان روی خود کادر می‌نشاند تا فرم نما
        /// بتواند کشیدن، تغییر اندازه و حذف را هماهنگ مدیریت کند.
        /// </summary>
        private void HookDesignClicks(Control c)
        {
            // Each mouse-down selects the box; the resize check runs first with the control
            // actually under the mouse, and dragging starts only when the view reports that no
            // resize began.
            c.MouseDown += (s, e) =>
            {
                view.Clicked(this);
                // The sender is passed so the view can tell which control, inner or outer,
                // received the press.
                if (!view.ResizeMouseDown(this, (Control)s, e))
                    view.DragMouseDown(this, e);
            };
            c.MouseMove += (s, e) =>
            {
                if (!view.ResizeMouseMove(this, (Control)s, e))
                    view.DragMouseMove(this, e);
            };
            // Both release handlers always run, so a resize or drag that is in progress ends
            // whichever one started.
            c.MouseUp += (s, e) => { view.ResizeMouseUp(this); view.DragMouseUp(); };
            c.Enter += (s, e) => view.Clicked(this);
            view.HookDrop(c);
            // Inner controls show the move cursor, while the box itself keeps its cursor so the
            // view can set resize cursors on it.
            if (c != (Control)this) c.Cursor = Cursors.SizeAll;

            // Subscribed before walking the current children, so controls added later get the same
            // routing.
            c.ControlAdded += (s, e) => HookDesignClicks(e.Control);
            foreach (Control child in c.Controls)
                HookDesignClicks(child);
        }

        /// <summary>کنترل اصلی این فیلد برای تمرکز صفحه.</summary>
        public Control FocusTarget
        {
            get
            {
                // Order of preference: a text box wins, so Person and Product focus their name box
                // rather than the pick button.
                if (text != null) return text;
                if (date != null) return date;
                if (time != null) return time;
                if (check != null) return check;
                if (combo != null) return combo;
                // A Radio or MultiChoice field with no options has no focusable child and returns
                // null.
                if (flow != null) return flow.Controls.Count > 0 ? flow.Controls[0] : null;
                if (list != null) return list;
                if (gridEditor != null) return gridEditor.FocusTarget;
                return null;
            }
        }

        private bool HasCaption
        {
            get
            {
                // Section and Note draw their own label, so neither reserves the caption strip.
                return Field.Type != FieldType.Section
                    && Field.Type != FieldType.Note;
            }
        }

        /// <summary>ارتفاع نوار راهنما زیر فیلد؛ صفر در سبک فشرده، برای یادداشت و بدون راهنما.</summary>
        private int HelpHeight
        {
            get
            {
                // The help strip is 16 pixels and appears only when help text exists, outside
                // Compact style, and never for a Note, whose text is its content.
                return (string.IsNullOrEmpty(Field.Help) || Field.Type == FieldType.Note
                        || view.Style == ViewStyle.Compact) ? 0 : 16;
            }
        }

        /// <summary>
        /// Height of the input band for a given width. Fixed-height types use view.InputHeight,
        /// while Memo, Attachment, Radio, MultiChoice, Grid and Note grow with lines, options or
        /// text.
        /// </summary>
        private int InputAreaHeight(int width)
        {
            int input = view.InputHeight;
            switch (Field.Type)
            {
                case FieldType.Memo:
                    return Math.Max(input, Math.Max(2, Field.Lines) * 18 + 16);

                case FieldType.Attachment:
                    // Attachment needs room for three stacked buttons: with InputHeight 30, each
                    // row is 24, and 3 * 24 + 8 = 80 covers the buttons at 0, 28 and 56 plus 24; a
                    // larger Lines value can make the list taller.
                    return Math.Max(3 * (input - 6) + 8, Math.Max(2, Field.Lines) * 18 + 8);

                case FieldType.Radio:
                case FieldType.MultiChoice:
                    if (flow == null || flow.Controls.Count == 0)
                        return input;
                    // The flow panel is asked how tall its buttons wrap at this width, with at
                    // least 50 pixels assumed, and 4 pixels are added for breathing room.
                    Size pref = flow.GetPreferredSize(new Size(Math.Max(50, width), 0));
                    return Math.Max(input, pref.Height + 4);

                case FieldType.Grid:
                    // Grid height is whatever the editor prefers, independent of width.
                    return gridEditor.PreferredHeight;

                case FieldType.Section:
                    return 0;

                case FieldType.Note:
                    // یادداشت به‌اندازه متن بلند می‌شود
                    Size need = TextRenderer.MeasureText(Field.Label ?? "", note.Font,
                        new Size(Math.Max(50, width - 8), 0),
                        TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak);
                    // The Note text is measured with wrapping at width minus 8, the same inset
                    // LayoutInput gives the label, with a 22-pixel floor.
                    return Math.Max(22, need.Height + 6);

                default:
                    return input;
            }
        }

        /// <summary>ارتفاع ترجیحی این فیلد با پهنای داده‌شده.</summary>
        public int PreferredHeightFor(int width)
        {
            // Sections are a fixed header height of 30 in Compact style and 38 otherwise, whatever
            // the width.
            if (Field.Type == FieldType.Section)
                return view.Style == ViewStyle.Compact ? 30 : 38;

            // Example: a Text field with help, not in Compact style, and InputHeight 30 gives 20 +
            // 30 + 16 + 2 = 68.
            return (HasCaption ? CaptionHeight : 0) + InputAreaHeight(width) + HelpHeight + 2;
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // Layout is redone on every resize because several input heights depend on the current
            // width.
            LayoutInput();
        }

        /// <summary>جای بخش ورودی را در بالای کادر می‌چیند.</summary>
        private void LayoutInput()
        {
            int w = Width;
            // Very narrow boxes are skipped so the subtractions below never give negative widths.
            if (w <= 10) return;

            int top = HasCaption ? CaptionHeight : 0;
            int area = InputAreaHeight(w);
            // Default rectangle for single-input types: the full width just below the caption.
            Rectangle frame = new Rectangle(0, top, w, area);

            switch (Field.Type)
            {
                case FieldType.Check:
                    // The 26-pixel checkbox is centered vertically in the input band.
                    check.Bounds = new Rectangle(0, top + (area - 26) / 2, w, 26);
                    break;

                case FieldType.Radio:
                case FieldType.MultiChoice:
                    flow.Bounds = new Rectangle(0, top, w, area);
                    break;

                case FieldType.Note:
                    // Note has no caption, so its label starts 2 pixels from the top with a
                    // 4-pixel inset on each side.
                    note.Bounds = new Rectangle(4, 2, w - 8, area);
                    break;

                case FieldType.Section:
                    break;

                case FieldType.Grid:
                    gridEditor.Bounds = new Rectangle(0, top, w, area);
                    break;

                case FieldType.Person:
                case FieldType.Product:
                    // The pick button is square, as wide as the band is high, and sits at the
                    // left; the name box fills the rest after a 6-pixel gap.
                    int bh = area;
                    pick.Bounds = new Rectangle(0, top, bh, area);
                    Frame(text, new Rectangle(bh + 6, top, w - bh - 6, area), area);
                    break;

                case FieldType.Attachment:
                    // The buttons keep a fixed 112-pixel column with rows 4 pixels apart, and the
                    // list takes the remaining width after an 8-pixel gap.
                    int bw = 112;
                    int row = view.InputHeight - 6;
                    btnAdd.Bounds = new Rectangle(0, top, bw, row);
                    btnOpen.Bounds = new Rectangle(0, top + row + 4, bw, row);
                    btnRemove.Bounds = new Rectangle(0, top + 2 * (row + 4), bw, row);
                    list.Bounds = new Rectangle(bw + 8, top, w - bw - 8, area);
                    break;

                default:
                    // The first non-null of text, date, time and combo is framed; a type with none
                    // of these gets no layout here.
                    Control input = text ?? (Control)date ?? (Control)time ?? combo;
                    if (input != null)
                        Frame(input, frame, area);
                    break;
            }
        }

        /// <summary>
        /// Places an input in its frame: FieldStyler decorates it on the first call only, and later
        /// calls just move it. The box is repainted after either.
        /// </summary>
        private void Frame(Control input, Rectangle frame, int height)
        {
            if (!decorated)
            {
                input.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                FieldStyler.DecorateFramed(input, frame, height);
                decorated = true;
            }
            else
                FieldStyler.SetFrame(input, frame);
            // The caption and handles are drawn by this panel, so moving the input needs a repaint
            // of the box itself.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Selection is asked of the view once per paint and used for both the background tint
            // and the outline drawn after the base paint.
            bool selected = view.IsSelected(this);

            if (selected)
                using (var tint = new SolidBrush(Color.FromArgb(239, 246, 255)))
                    g.FillRectangle(tint, ClientRectangle);

            // A Section header: an accent bar on the right edge, the label right-aligned 12 pixels
            // in from that edge, and a light rule along the bottom.
            if (Field.Type == FieldType.Section)
            {
                Color accent = view.Definition.AccentColor;
                using (var bar = new SolidBrush(accent))
                    g.FillRectangle(bar, Width - 4, 8, 4, Height - 16);
                using (var f = CheckFormKit.Bold(view.Style == ViewStyle.Compact ? 9F : 10F))
                    TextRenderer.DrawText(g, Field.Label, f,
                     new Rectangle(0, 0, Width - 12, Height - 2), accent,
                     TextFormatFlags.EndEllipsis | TextFormatFlags.Right
                     | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter);
                // The rule stops 12 pixels short of the right edge, matching the label's clipping
                // width.
                using (var line = new Pen(Color.FromArgb(226, 232, 240)))
                    g.DrawLine(line, 0, Height - 2, Width - 12, Height - 2);
            }
            else if (HasCaption && Field.Type != FieldType.Check)
            {
                // The caption is drawn right-aligned in the top 18 pixels; Check fields are
                // excluded because the checkbox shows its own label.
                string caption = Field.Label;
                Rectangle rect = new Rectangle(0, 0, Width, 18);
                using (var cap = CheckFormKit.Regular(8.75F))
                {
                    if (Field.Required)
                    {
                        // Both sizes are measured with the flags used for drawing, so the star
                        // lands just left of the right-aligned caption text.
                        Size star = TextRenderer.MeasureText(g, "*", cap, Size.Empty,
                            TextFormatFlags.NoPadding);
                        Size real = TextRenderer.MeasureText(g, caption, cap, Size.Empty,
                            TextFormatFlags.RightToLeft | TextFormatFlags.NoPadding);
                        TextRenderer.DrawText(g, caption, cap,
                            new Rectangle(0, 0, Width, rect.Height),
                            Color.FromArgb(75, 85, 99),
                            TextFormatFlags.EndEllipsis | TextFormatFlags.Right
                            | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter
                            | TextFormatFlags.NoPadding);

                        // Example: width 300, caption 120 and star 6 give x = 300 - 120 - 6 - 2 =
                        // 172; when the caption fills the box, x drops to 0 or below and the star
                        // is skipped.
                        int x = Width - real.Width - star.Width - 2;
                        if (x > 0)
                            TextRenderer.DrawText(g, "*", cap,
                                new Rectangle(x, 0, star.Width, rect.Height),
                                CheckFormKit.Danger, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                    }
                    else
                        TextRenderer.DrawText(g, caption, cap, rect, Color.FromArgb(75, 85, 99),
                            TextFormatFlags.EndEllipsis | TextFormatFlags.Right
                            | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                }
            }
            else if (Field.Type == FieldType.Check && Field.Required)
                using (var cap = CheckFormKit.Regular(8.75F))
                    TextRenderer.DrawText(g, "اجباری", cap, new Rectangle(0, 0, Width, 18), CheckFormKit.Danger,
                        TextFormatFlags.Right | TextFormatFlags.RightToLeft
                        | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

            // نوار راهنما پایین کادر، برای همه فیلدها یکسان
            if (HelpHeight > 0)
            {
                int hy = Height - HelpHeight - 1;
                using (var hf = CheckFormKit.Regular(7.75F))
                    TextRenderer.DrawText(g, clsDigits.Convert(Field.Help), hf,
                        new Rectangle(0, hy, Width, HelpHeight),
                        CheckFormKit.Muted,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.Right
                        | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter);
            }

            // The base paint runs after the background, caption and help strip, and before the
            // selection outline and drag overlay are drawn on top.
            base.OnPaint(e);

            if (selected)
            {
                // The dashed outline is inset by 1 pixel so the 2-pixel pen stays inside the
                // client area.
                using (var pen = new Pen(CheckFormKit.Accent, 2F)
                        { DashStyle = DashStyle.Dash })
                    g.DrawRectangle(pen, 1, 1, Width - 3, Height - 3);
                // دستگیره های تغییر اندازه
                if (Field.Type != FieldType.Section && Field.Type != FieldType.Note)
                    using (var handle = new SolidBrush(CheckFormKit.Accent))
                    {
                        // The side handles are 18 pixels tall, centered, and kept at least 2
                        // pixels from the top on short boxes.
                        int mid = Math.Max(2, Height / 2 - 9);
                        g.FillRectangle(handle, 0, mid, 4, 18);
                        g.FillRectangle(handle, Width - 4, mid, 4, 18);
                        // A bottom handle appears only for Memo, Attachment and Grid.
                        if (Field.Type == FieldType.Memo || Field.Type == FieldType.Attachment || Field.Type == FieldType.Grid)
                            g.FillRectangle(handle, Width / 2 - 9, Height - 4, 18, 4);
                    }
            }

            // While dragging, a white fill with alpha 150 fades the box.
            if (dragging)
                using (var f = new SolidBrush(Color.FromArgb(150, Color.White)))
                    g.FillRectangle(f, ClientRectangle);
        }

        /// <summary>فیلد را فقط‌خواندنی می‌کند یا از این حالت درمی‌آورد.</summary>
        public void ApplyReadOnly(bool value)
        {
            // The flag is also checked by the attachment keys, PickKeys and Pick, so it takes
            // effect there as well as on the controls below.
            isReadOnly = value;

            // Person and Product keep their name box read-only at all times; for them read-only
            // mode hides the pick button instead.
            if (text != null && Field.Type != FieldType.Person && Field.Type != FieldType.Product)
            {
                text.ReadOnly = value;
                text.BackColor = value ? Color.FromArgb(248, 250, 252) : Color.White;
            }
            if (date != null) date.ReadOnly = value;
            if (time != null) time.ReadOnly = value;
            // AutoCheck off stops clicks from toggling while the control can still take focus,
            // unlike disabling it.
            if (check != null) check.AutoCheck = !value;
            if (combo != null) combo.Enabled = !value;
            if (flow != null)
                foreach (Control c in flow.Controls)
                {
                    RadioButton rb = c as RadioButton;
                    if (rb != null) rb.AutoCheck = !value;
                    CheckBox cb = c as CheckBox;
                    if (cb != null) cb.AutoCheck = !value;
                }
            // With the button hidden, PickKeys and Pick also refuse through isReadOnly, so no
            // route to the search remains.
            if (pick != null) pick.Visible = !value;
            // Add and Remove stay disabled in Design style whatever the value; Open is never
            // disabled here, so files can still be opened in read-only mode.
            if (btnAdd != null) btnAdd.Enabled = !value && !IsDesign;
            if (btnRemove != null) btnRemove.Enabled = !value && !IsDesign;
            if (gridEditor != null) gridEditor.ApplyReadOnly(value);
            Invalidate();
        }

        /// <summary>
        /// مقدار فعلی این فیلد. ارقام را به لاتین تبدیل می‌کند تا در
        /// جدول‌ها و گزارش‌ها خوانا و جست‌وجوپذیر بماند.
        /// </summary>
        public CustomValue Read()
        {
            // Each type has its own encoding: text goes in Text, and where sorting or sums need
            // it, a number goes alongside. Write and ReadFormula parse these same forms back.
            switch (Field.Type)
            {
                case FieldType.Text:
                    {
                        // Formatted text other than Email goes through CustomValue.Ascii so stored
                        // digits match the Validate patterns; Validate checks the result of this
                        // method.
                        string t = text.Text.Trim();
                        if (Field.Format != TextFormat.Any && Field.Format != TextFormat.Email)
                            t = CustomValue.Ascii(t);
                        return new CustomValue(t);
                    }
                case FieldType.Memo:
                    return new CustomValue(text.Text.Trim());

                case FieldType.Formula:
                    return ReadFormula();

                case FieldType.AutoNumber:
                    {
                        // No number is reported in Design style or before ShowAutoNumber or Write
                        // has supplied one.
                        if (!autoNumber.HasValue || IsDesign)
                            return new CustomValue();
                        return new CustomValue(autoNumber.Value.ToString(CultureInfo.InvariantCulture),
                                               autoNumber.Value);
                    }

                case FieldType.Number:
                case FieldType.Money:
                case FieldType.DocNumber:
                    {
                        // Text that does not parse gives an empty text with a null number;
                        // Validate reports it as a non-number when the box is not blank.
                        decimal? n = CustomValue.ParseNumber(text.Text);
                        return new CustomValue(n.HasValue
                            ? n.Value.ToString(CultureInfo.InvariantCulture) : "", n);
                    }

                case FieldType.Date:
                    {
                        // A date that does not normalize reads as empty rather than as a partial
                        // value; Validate decides separately whether that is an error.
                        string jalali = CustomValue.NormalizeDate(date.Text);
                        if (jalali != null)
                            return new CustomValue(jalali, CustomValue.DateNumber(jalali));
                        return new CustomValue();
                    }

                case FieldType.Time:
                    {
                        // Mask prompt spaces are removed first: "08:30" gives 8 * 100 + 30 = 830,
                        // while a partly typed "8:3" is only 3 characters long and reads as empty.
                        string t = CustomValue.Ascii(time.Text).Replace(" ", "");
                        if (t.Length == 5 && TimeSpan.TryParseExact(t, @"hh\:mm",
                                CultureInfo.InvariantCulture, out TimeSpan ts))
                            return new CustomValue(t, ts.Hours * 100 + ts.Minutes);
                        return new CustomValue();
                    }

                case FieldType.Check:
                    // A checkbox always yields a value, "yes" with 1 or "no" with 0, so IsMissing
                    // judges a Check field by its number rather than by emptiness.
                    return new CustomValue(check.Checked ? "بله" : "خیر", check.Checked ? 1 : 0);

                case FieldType.Choice:
                    {
                        // The blank first item, or no selection, reads as an empty value.
                        string c = combo.SelectedItem as string ?? "";
                        return c.Length > 0 ? new CustomValue(c) : new CustomValue();
                    }

                case FieldType.Radio:
                    {
                        // Only one radio can be checked, so the first checked button is the
                        // answer, or an empty value if none is.
                        RadioButton chosen = flow.Controls.OfType<RadioButton>()
                                                          .FirstOrDefault(x => x.Checked);
                        return chosen != null ? new CustomValue(chosen.Text) : new CustomValue();
                    }

                case FieldType.MultiChoice:
                    {
                        // Checked options are kept in display order, joined with newlines, and
                        // their count is the number: two of five ticked gives "a\nb" with 2.
                        List<string> picks = flow.Controls.OfType<CheckBox>()
                                                          .Where(x => x.Checked)
                                                          .Select(x => x.Text).ToList();
                        return picks.Count > 0
                            ? new CustomValue(string.Join("\n", picks), picks.Count)
                            : new CustomValue();
                    }

                case FieldType.Person:
                case FieldType.Product:
                    // A clone is returned so a caller changing the value cannot alter the
                    // selection held here.
                    return picked.Clone();

                case FieldType.Grid:
                    return CustomValue.FromRows(gridEditor.ReadRows());

                case FieldType.Attachment:
                    {
                        // Attachments live in the view's file store keyed by Field.Key, not in the
                        // list box; the value is the joined file names with the file count.
                        List<CustomFile> files = view.FilesOf(Field.Key);
                        return files.Count > 0
                            ? new CustomValue(string.Join("\n", files.Select(f => f.FileName)), files.Count)
                            : new CustomValue();
                    }

                default:
                    // بخش و یادداشت چیزی به داده اضافه نمی‌کنند
                    return new CustomValue();
            }
        }

        /// <summary>مقدار را روی کنترل می‌نشاند.</summary>
        public void Write(CustomValue v)
        {
            // A null value is treated as empty, so every case below can read v.Text and v.Number
            // without checks.
            v = v ?? new CustomValue();
            switch (Field.Type)
            {
                case FieldType.Text:
                case FieldType.Memo:
                    text.Text = (Field.Format != TextFormat.Any && Field.Format != TextFormat.Email)
                        ? clsDigits.Convert(v.Text ?? "") : (v.Text ?? "");
                    break;

                case FieldType.Number:
                case FieldType.Money:
                    {
                        // The stored number is preferred, with the text parsed as a fallback;
                        // Money is shown with at most 2 decimals even if Decimals is higher.
                        decimal? n = v.Number ?? CustomValue.ParseNumber(v.Text);
                        text.Text = n.HasValue ? CustomValue.FormatNumber(n.Value,
                            Field.Type == FieldType.Money ? Math.Min(Field.Decimals, 2) : Field.Decimals) : "";
                        break;
                    }

                case FieldType.Formula:
                    text.Text = CustomFormPrint.Display(Field, v);
                    break;

                case FieldType.AutoNumber:
                    // A value without a number falls back to the view's RecordNumber.
                    ShowAutoNumber(v.Number.HasValue ? (long?)(long)v.Number.Value
                                                      : view.RecordNumber);
                    break;

                case FieldType.DocNumber:
                    {
                        decimal? n = v.Number ?? CustomValue.ParseNumber(v.Text);
                        // The text is set under settingNumber so TextChanged does not treat it as
                        // typing, and the proposed flag is then cleared because a written value is
                        // no longer a suggestion.
                        settingNumber = true;
                        text.Text = n.HasValue ? clsDigits.Convert(Math.Round(n.Value)
                            .ToString(CultureInfo.InvariantCulture)) : "";
                        settingNumber = false;
                        proposed = false;
                        break;
                    }

                case FieldType.Date:
                    {
                        // Only a date that normalizes and converts is set through clsDateInput;
                        // one that normalizes but does not convert leaves the box unchanged, and
                        // one that does not normalize clears it.
                        string jalali = CustomValue.NormalizeDate(v.Text);
                        if (jalali != null)
                        {
                            DateTime? d = CustomValue.ToDate(jalali);
                            if (d != null) clsDateInput.SetDate(date, d.Value);
                        }
                        else
                            date.Text = "";
                        break;
                    }

                case FieldType.Time:
                    time.Text = CustomValue.Ascii(v.Text ?? "");
                    break;

                case FieldType.Check:
                    // A stored number wins, with any non-zero value meaning checked; otherwise
                    // "yes", "1" or "true" in any case checks the box.
                    check.Checked = v.Number.HasValue ? v.Number.Value != 0
                        : (v.Text == "بله" || v.Text == "1" || string.Equals(v.Text, "true", StringComparison.OrdinalIgnoreCase));
                    break;

                case FieldType.Choice:
                    {
                        string c = v.Text ?? "";
                        // A value that is not among the options is added as an item so it can
                        // still be shown and selected.
                        if (c.Length > 0 && !combo.Items.Contains(c))
                            combo.Items.Add(c);
                        combo.SelectedItem = c.Length == 0 ? "" : c;
                        break;
                    }

                case FieldType.Radio:
                    // Each button is set to match, so a value that matches no option clears them
                    // all.
                    foreach (RadioButton rb in flow.Controls.OfType<RadioButton>())
                        rb.Checked = rb.Text == (v.Text ?? "");
                    break;

                case FieldType.MultiChoice:
                    {
                        // The newline-joined form from Read is split back, with empty pieces
                        // dropped; each checkbox is ticked only if its text is in the set.
                        HashSet<string> picks = new HashSet<string>((v.Text ?? "").Split('\n').Where(x => x.Length > 0));
                        foreach (CheckBox c in flow.Controls.OfType<CheckBox>())
                            c.Checked = picks.Contains(c.Text);
                        break;
                    }

                case FieldType.Person:
                case FieldType.Product:
                    // The whole value is cloned so the stored number stays with the name, and the
                    // box shows only the name.
                    picked = v.Clone();
                    text.Text = v.Text ?? "";
                    break;

                case FieldType.Grid:
                    gridEditor.WriteRows(v.Rows);
                    break;

                // Attachments are not written from a value; the list is filled from the view's
                // files by RefreshFiles.
                case FieldType.Attachment:
                    break;
            }
        }

        /// <summary>فرمول ستون‌های جدول را حساب می‌کند.</summary>
        public void ComputeGrid(CustomFormDef def, IDictionary<string, CustomValue> values)
        {
            // Fields without a grid ignore the call, so callers can run it on every box.
            if (gridEditor != null)
                gridEditor.Compute(def, values);
        }

        /// <summary>جدول در حال ویرایش است یا نه.</summary>
        public bool IsEditingGrid
        {
            // False for any field without a grid.
            get { return gridEditor != null && gridEditor.IsEditing; }
        }

        /// <summary>مقدار پیش‌فرض را روی کنترل می‌نشاند.</summary>
        public void WriteDefault(string value)
        {
            // Turns a default string from the field definition into a value Write understands;
            // Person, Product and Grid have no text default and are left unchanged.
            switch (Field.Type)
            {
                case FieldType.Number:
                case FieldType.Money:
                    Write(new CustomValue("", CustomValue.ParseNumber(value)));
                    break;

                case FieldType.Date:
                    Write(new CustomValue(value));
                    break;

                case FieldType.Check:
                    // For a Check default, "1", "yes" or "true" in any case becomes 1, and
                    // anything else, including null, becomes 0.
                    string c = (value ?? "").Trim();
                    Write(new CustomValue("", c == "1" || c == "بله"
                        || c.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0));
                    break;

                case FieldType.MultiChoice:
                    // Defaults may list options with the Persian comma or a plain comma: "a،b,c"
                    // becomes three lines that tick a, b and c.
                    Write(new CustomValue((value ?? "").Replace("،", "\n").Replace(",", "\n")));
                    break;

                case FieldType.Person:
                case FieldType.Product:
                case FieldType.Grid:
                    break;

                default:
                    Write(new CustomValue(value));
                    break;
            }
        }

        /// <summary>مقدار فرمول را با قالب نتیجه آن نمایش می‌دهد.</summary>
        public void ShowFormula(decimal? value)
        {
            // With a null value the box is cleared; otherwise the result type picks the format,
            // and Money is capped at 2 decimals like a Money field.
            string shown = "";
            if (value != null)
                switch (Field.Result)
                {
                    case FormulaResult.Money:
                        shown = CustomValue.FormatNumber(value.Value, Math.Min(Field.Decimals, 2));
                        break;
                    case FormulaResult.Date:
                        shown = clsDigits.Convert(CustomFormFormula.DateText(value.Value) ?? "");
                        break;
                    case FormulaResult.Time:
                        shown = clsDigits.Convert(CustomFormFormula.TimeText(value.Value));
                        break;
                    case FormulaResult.YesNo:
                        shown = value.Value != 0 ? "بله" : "خیر";
                        break;
                    default:
                        shown = CustomValue.FormatNumber(value.Value, Field.Decimals);
                        break;
                }
            // The text is written only when it differs, so recomputing an unchanged formula does
            // not raise TextChanged and view.Changed again.
            if (text.Text != shown)
                text.Text = shown;
        }

        /// <summary>
        /// Rebuilds the formula value from what ShowFormula displayed, parsing it back according to
        /// Field.Result; blank text gives an empty value.
        /// </summary>
        private CustomValue ReadFormula()
        {
            // The shown text is passed through CustomValue.Ascii before any parsing.
            string shown = CustomValue.Ascii(text.Text).Trim();
            if (shown.Length == 0)
                return new CustomValue();
            switch (Field.Result)
            {
                case FormulaResult.Date:
                    {
                        string jalali = CustomValue.NormalizeDate(shown);
                        return jalali != null ? new CustomValue(jalali, CustomValue.DateNumber(jalali))
                                              : new CustomValue();
                    }
                case FormulaResult.Time:
                    {
                        // Minutes are packed as hours * 100 + minutes, the same form Read uses for
                        // Time fields: 510 minutes gives 8 * 100 + 30 = 830.
                        decimal? m = CustomFormFormula.Minutes(shown);
                        if (m == null) return new CustomValue();
                        long t = (long)m.Value;
                        return new CustomValue(shown, (t / 60) * 100 + t % 60);
                    }
                case FormulaResult.YesNo:
                    // Only the exact "yes" text counts as 1; any other shown text gives 0.
                    return new CustomValue(shown, shown == "بله" ? 1 : 0);
                default:
                    {
                        decimal? n = CustomValue.ParseNumber(shown);
                        return new CustomValue(n.HasValue ? n.Value
                            .ToString(CultureInfo.InvariantCulture) : "", n);
                    }
            }
        }

        /// <summary>شماره خودکار را نمایش می‌دهد.</summary>
        public void ShowAutoNumber(long? number)
        {
            // Only AutoNumber fields respond; the call is ignored for any other type.
            if (Field.Type != FieldType.AutoNumber)
                return;
            // The number is stored even in Design style, though the box then keeps showing the
            // placeholder and Read still returns empty.
            autoNumber = number;
            text.Text = number.HasValue && !IsDesign
                ? clsDigits.Convert(number.Value.ToString(CultureInfo.InvariantCulture)) : "خودکار";
        }

        /// <summary>شماره را به‌عنوان پیشنهاد در کادر می‌نشاند.</summary>
        public void Propose(long number)
        {
            // The flag is raised only after the text is set under the settingNumber guard, so the
            // TextChanged handler does not clear it at once.
            settingNumber = true;
            text.Text = clsDigits.Convert(number.ToString(CultureInfo.InvariantCulture));
            settingNumber = false;
            proposed = true;
        }

        public bool IsProposed
        {
            // Only DocNumber fields can be proposed; Write and any typing in the box clear the
            // flag.
            get { return Field.Type == FieldType.DocNumber && proposed; }
        }

        /// <summary>فهرست پیوست‌ها را از سند به‌روز می‌کند.</summary>
        public void RefreshFiles()
        {
            // Fields other than Attachment have no list and are skipped.
            if (list == null) return;
            // BeginUpdate and EndUpdate stop the list from redrawing while it is cleared and
            // refilled.
            list.BeginUpdate();
            list.Items.Clear();
            foreach (CustomFile f in view.FilesOf(Field.Key))
                list.Items.Add(f);
            list.EndUpdate();
            // The first file is selected so Open and Remove act on something without a click.
            if (list.Items.Count > 0) list.SelectedIndex = 0;
        }

        private void FormatNumberBox()
        {
            // Runs on Leave: "1234.5" with 2 decimals is reformatted through FormatNumber, while
            // text that does not parse is left for Validate to report.
            decimal? n = CustomValue.ParseNumber(text.Text);
            if (n != null)
                text.Text = CustomValue.FormatNumber(n.Value,
                    Field.Type == FieldType.Money ? Math.Min(Field.Decimals, 2) : Field.Decimals);
        }

        // ------------------------------------------------------------------ اعتبارسنجی

        public bool IsMissing()
        {
            // Emptiness is judged on the value as Read builds it, so a blank choice, an unparsable
            // number or a bad date all count as missing.
            CustomValue v = Read();
            // A Check field always reads as a value, so here missing means unticked, and a
            // required checkbox must be ticked.
            if (Field.Type == FieldType.Check) return v.Number == null || v.Number.Value == 0;
            return v.IsEmpty;
        }

        /// <summary>پیام خطا در صورت نادرست بودن مقدار؛ وگرنه تهی.</summary>
        public string Validate()
        {
            // Grid problems are reported first, before the required check and format checks.
            string gridProblem = gridEditor != null ? gridEditor.Validate() : null;
            if (gridProblem != null) return gridProblem;

            CustomValue v = Read();

            // For a required field, only the first problem is returned, with wording chosen by
            // type.
            if (Field.Required && IsMissing())
                return Field.Type == FieldType.Check ? "گزینه «" + Field.Label + "» باید تیک بخورد."
                     : Field.Type == FieldType.Attachment ? "برای «" + Field.Label + "» فایل پیوست کنید."
                     : Field.Type == FieldType.Grid ? "حداقل یک ردیف در «" + Field.Label + "» وارد کنید."
                     : "«" + Field.Label + "» را وارد کنید.";

            // A date is flagged only when it does not normalize and contains three or more digits
            // in a row, so a blank mask or its starting "13" is not called invalid.
            if (Field.Type == FieldType.Date && date.Text.Trim().Length > 0
                && CustomValue.NormalizeDate(date.Text) == null
                && Regex.IsMatch(CustomValue.Ascii(date.Text), @"\d{3,}"))
                return "تاریخ «" + Field.Label + "» معتبر نیست.";

            // A DocNumber must parse to a whole, non-negative number: "12.5" and "-3" both fail.
            if (Field.Type == FieldType.DocNumber && text.Text.Trim().Length > 0
                && (v.Number == null || v.Number.Value != Math.Round(v.Number.Value) || v.Number.Value < 0))
                return "«" + Field.Label + "» باید عدد صحیح باشد.";

            if ((Field.Type == FieldType.Number || Field.Type == FieldType.Money)
                && text.Text.Trim().Length > 0)
            {
                if (v.Number == null)
                    return "«" + Field.Label + "» باید عدد باشد.";
                // Range checks run only once the value is known to be a number; the bounds are
                // shown with up to 6 decimals.
                decimal? lo = Field.MinValue, hi = Field.MaxValue;
                if (lo != null && v.Number.Value < lo.Value)
                    return clsDigits.Convert("«" + Field.Label + "» نباید کمتر از " + CustomValue.FormatNumber(lo.Value, 6) + " باشد.");
                if (hi != null && v.Number.Value > hi.Value)
                    return clsDigits.Convert("«" + Field.Label + "» نباید بیشتر از " + CustomValue.FormatNumber(hi.Value, 6) + " باشد.");
            }

            // Formatted text is checked on the value from Read, after CustomValue.Ascii has run,
            // so the patterns below test the Ascii result.
            if (Field.Type == FieldType.Text && v.Text.Length > 0)
            {
                string t = v.Text;
                switch (Field.Format)
                {
                    case TextFormat.Mobile:
                        // Mobile must be exactly 11 digits beginning "09".
                        if (!Regex.IsMatch(t, @"^09\d{9}$")) return "شماره موبایل «" + Field.Label + "» باید ۱۱ رقم و با ۰۹ شروع شود.";
                        break;
                    case TextFormat.Phone:
                        if (!Regex.IsMatch(t, @"^\d{5,12}$")) return "شماره تلفن «" + Field.Label + "» معتبر نیست.";
                        break;
                    case TextFormat.Email:
                        // Email needs one "@" and at least one dot after it, with no spaces.
                        if (!Regex.IsMatch(t, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return "ایمیل «" + Field.Label + "» معتبر نیست.";
                        break;
                    case TextFormat.NationalCode:
                        if (!ValidNationalCode(t)) return "کد ملی «" + Field.Label + "» معتبر نیست.";
                        break;
                    case TextFormat.PostalCode:
                        if (!Regex.IsMatch(t, @"^\d{10}$")) return "کد پستی «" + Field.Label + "» باید ۱۰ رقم باشد.";
                        break;
                    case TextFormat.Digits:
                        if (!Regex.IsMatch(t, @"^\d+$")) return "«" + Field.Label + "» فقط باید رقم باشد.";
                        break;
                }
            }
            return null;
        }

        /// <summary>رقم کنترلی کد ملی</summary>
        private static bool ValidNationalCode(string code)
        {
            // Ten digits are required, and a code made of one repeated digit, such as
            // "1111111111", is rejected before the checksum.
            if (!Regex.IsMatch(code, @"^\d{10}$") || code.Distinct().Count() == 1)
                return false;
            // The first nine digits are weighted 10 down to 2; for "1234567891" the sum is 10 + 18
            // + 24 + 28 + 30 + 30 + 28 + 24 + 18 = 210.
            int check = code[9] - '0', sum = 0;
            for (int i = 0; i < 9; i++)
                sum += (code[i] - '0') * (10 - i);
            // The check digit must equal the remainder when it is below 2, otherwise 11 minus it:
            // 210 % 11 = 1, so the last digit must be 1 and the example passes.
            int r = sum % 11;
            return check == (r < 2 ? r : 11 - r);
        }

        // ------------------------------------------------------------------ کلیدها و انتخاب مرجع

        private static void DigitsOnly(object sender, KeyPressEventArgs e)
        {
            // Control characters pass so Backspace and editing shortcuts still work; Latin,
            // Persian and Arabic-Indic digits, '-', '+' and space are accepted, and every other
            // key is swallowed.
            char c = e.KeyChar;
            if (char.IsControl(c) || c >= '0' && c <= '9' || c >= '۰' && c <= '۹'
                || c >= '٠' && c <= '٩' || c == '-' || c == '+' || c == ' ') return;
            e.Handled = true;
        }

        private static void IntegerKeys(object sender, KeyPressEventArgs e)
        {
            // Digits only in the three scripts, with no sign or separator, for DocNumber entry.
            char c = e.KeyChar;
            if (char.IsControl(c) || c >= '0' && c <= '9' || c >= '۰' && c <= '۹'
                || c >= '٠' && c <= '٩') return;
            e.Handled = true;
        }

        private static void NumberKeys(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            // Numbers also allow '/', '.', ',', the Arabic decimal separator and '-'; whether the
            // result is a valid number is left to ParseNumber.
            if (char.IsControl(c) || c >= '0' && c <= '9' || c >= '۰' && c <= '۹'
                || c >= '٠' && c <= '٩' || c == '/' || c == '.' || c == ',' || c == '٫'
                || c == '-') return;
            e.Handled = true;
        }

        private void PickKeys(object sender, KeyEventArgs e)
        {
            // Read-only and Design modes ignore the keys, so they go to the read-only box and
            // change nothing.
            if (isReadOnly || IsDesign) return;
            // F3 always opens the search, while Space opens it only when nothing is chosen yet;
            // Delete and Backspace clear the choice by writing an empty value and then report the
            // change.
            if (e.KeyCode == Keys.F3 || (e.KeyCode == Keys.Space && picked.IsEmpty))
            { e.SuppressKeyPress = true; Pick(); }
            else if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            { e.SuppressKeyPress = true; Write(new CustomValue()); view.Changed(this); }
        }

        /// <summary>فرم جستجوی مشتری یا محصول، همان که فرم سندها دارند.</summary>
        private void Pick()
        {
            // Both search dialogs are modal and owned by this form; the selection is written only
            // when the dialog returns OK with a chosen record.
            if (isReadOnly || IsDesign) return;
            // The owner is whatever FindForm returns for this box, which keeps the dialog over the
            // form that holds it.
            IWin32Window owner = FindForm();
            if (Field.Type == FieldType.Person)
                using (var search = new frmSearchCustomer(false))
                {
                    search.lblTitr.Text = "«" + Field.Label + "» را انتخاب کنید";
                    // The customer name, trimmed and never null, becomes the text and the customer
                    // ID the number, matching what Read returns and Write restores.
                    if (search.ShowDialog(owner) == DialogResult.OK && search.TblCustomerInstance != null)
                    {
                        Write(new CustomValue((search.TblCustomerInstance.CustomerName ?? "").Trim(),
                                              search.TblCustomerInstance.CustomerID));
                        view.Changed(this);
                    }
                }
            else
                using (var search = new frmSearchProduct())
                {
                    search.lblTitr.Text = "«" + Field.Label + "» را انتخاب کنید";
                    if (search.ShowDialog(owner) == DialogResult.OK && search.TblProductInstance != null)
                    {
                        Write(new CustomValue((search.TblProductInstance.ProductName ?? "").Trim(),
                                              search.TblProductInstance.ProductID));
                        view.Changed(this);
                    }
                }
            // Focus goes back to the name box after the dialog closes, whether or not something
            // was chosen, as long as the box still exists.
            if (text != null && !text.IsDisposed) text.Focus();
        }
    }
}
