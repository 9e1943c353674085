/*
 * Builds the screen for issuing letters or mission orders from a stored template. Choosing a
 * template rebuilds the shared-value panel and the recipient grid columns, and reads the next
 * number for the template's title. Every edit restarts a short timer, and the timer renders the
 * current recipient's page into the preview box. Issuing gathers the on-screen values into one
 * LetterBuilder.Input, builds a letter per recipient or per group, saves them through LetterDb and
 * then resets the form. The unissued recipients and values can be written to XML as a draft and
 * read back later.
 */
namespace BellaVan
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Linq;
  using System.Windows.Forms;
  using BellaVan.Forms_Report;
  using BellaVan.Letters;
  using Mask = ObvaVo.Windows.Forms.Mask;
  using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

  /// <summary>
  ///   صدور نامه؛ همه کادرهای زیر عریضه بر اساس قالب انتخاب‌شده ساخته می‌شوند:
  ///   بند اصلی (با فیلدهای عمومی، دکمهٔ ◯ یعنی ویرایش متن همین صدور)، فیلدهای
  ///   مشترک (اشخاص از فهرست همیشگی، باقی دستی)، پیش‌نمایش زنده همین صفحه کوچک با
  ///   زمینهٔ اسناد رسمی، و جدول گیرنده‌ها که دیگرِ فیلدها پشت هر گیرنده بیرون
  ///   می‌ریزند (متن‌ها با خود جدول ویرایش می‌شوند؛ شماره نامه روی چاپ نشان داده
  ///   می‌شوند). فیلدهای عمومی و مشترک هنگام چاپِ نسخه‌های چندگانهٔ یک نامه
  ///   یک‌سان تکرار می‌شوند. فرم باز است تا در یک بار صدور همهٔ نامه‌های مخاطبان
  ///   قالب (گروهی) ساخته شوند.
  /// </summary>
  public class frmLetterIssue : frmJaltelin, IDraftForm
  {
    private readonly int startKind;   // 0 همه / 1 نامه / 2 حکم — فقط پیشِ فعال‌سازی

    /// <summary>
    /// Opens with kind 0, so templates of every kind are offered.
    /// </summary>
    public frmLetterIssue()
      : this(0)
    {
    }

    /// <summary>
    /// The window title and starting accent depend only on the kind passed here. A later template
    /// choice can change the header title and accent, but not the form's Text.
    /// </summary>
    public frmLetterIssue(int kind)
    {
      this.startKind = kind;
      this.ModernFields = false;
      this.KeyPreview = true;
      // The kind is an int and is compared with the enum value cast to byte, so 0 or any other
      // value shows the plain letter title.
      this.Text = kind == (byte)LetterKind.Mission ? "صدور حکم ماموریت" : "صدور نامه";

      // Sizes are capped by the primary screen's working area. For example, on a 1280-wide screen
      // the client width becomes 1260 instead of 1420.
      var area = Screen.PrimaryScreen.WorkingArea;
      this.ClientSize = new Size(Math.Min(1420, area.Width - 20), Math.Min(900, area.Height - 40));
      this.MinimumSize = new Size(Math.Min(1150, area.Width - 20), Math.Min(680, area.Height - 40));
      this.StartPosition = FormStartPosition.CenterScreen;
      this.BackColor = CheckFormKit.PageBack;
      this.RightToLeft = RightToLeft.Yes;

      // The timer is used as a debounce. SchedulePreview restarts it on every change, and this
      // handler stops it before rendering, so a burst of edits leads to a single render 300 ms
      // after the last one.
      this.previewTimer.Tick += delegate
      {
        this.previewTimer.Stop();
        this.RenderPreview();
      };
      // The controls must exist before the shell styling runs, and OnLoad later relies on the
      // panels created here.
      this.BuildLayout();
      FormStyler.StyleShell(this);
    }

    #region طرح فرم

    /// <summary>
    ///   فیلدهای مشترک (یک‌بار در هر نامه): برای هر فیلد مشخصِ قالب یک مقدار؛
    ///   فیلدهای «مشخصِ شخص» از فهرست معرفی اشخاص کشیده می‌شوند.
    /// </summary>
    private readonly Dictionary<string, ComboBox> sharedPersons = new Dictionary<string, ComboBox>();

    /// <summary>
    /// Maps field names to text boxes for the template's shared non-person fields. The map is
    /// refilled by BuildShared each time the template changes.
    /// </summary>
    private readonly Dictionary<string, TextBox> sharedBoxes = new Dictionary<string, TextBox>();

    private readonly Timer previewTimer = new Timer { Interval = 300 };

    /// <summary>
    /// Holds only the active templates that match startKind, in the order they appear in
    /// cmbTemplate.
    /// </summary>
    private List<LetterTemplate> templates = new List<LetterTemplate>();
    private List<LetterTitle> titles = new List<LetterTitle>();
    private readonly List<Recipient> recipients = new List<Recipient>();
    /// <summary>
    /// The number proposed for the first letter. Later letters in the same issue are numbered
    /// nextNumber + 1, + 2 and so on, for display and preview only.
    /// </summary>
    private long nextNumber = 1;
    private LetterTemplate template;
    /// <summary>
    /// RTF text that replaces the template body for this issue only. Null means the template's own
    /// body is used.
    /// </summary>
    private string bodyOverride;
    /// <summary>
    /// While true, SchedulePreview and the template combo's change handler do nothing. It is set
    /// while the combo's items are being refilled.
    /// </summary>
    private bool loading;
    /// <summary>
    /// Counts templates that exist but were filtered out as inactive or of another kind. OnShown
    /// uses it to choose between its two "no template" messages.
    /// </summary>
    private int otherTemplates;

    private void BuildLayout()
    {
      var isMission = this.startKind == (byte)LetterKind.Mission;
      var accent = isMission ? LetterKit.MissionAccent : LetterKit.Accent;

      this.txtNumber = new TextBox
      {
        Name = "txtNumber",
        ReadOnly = true,
        TabStop = false,
        TextAlign = HorizontalAlignment.Center,
        RightToLeft = RightToLeft.Yes,
      };
      this.mskDate = this.NewDate("mskDate");
      this.cmbTemplate = LetterKit.Combo("cmbTemplate");
      // Choosing a template by hand resets the subject, attachment and edited body. Reloads done
      // by LoadTemplates are masked by the loading flag.
      this.cmbTemplate.SelectedIndexChanged += delegate
      {
        if (!this.loading)
        {
          this.ApplyTemplate(true);
        }
      };
      this.txtSubject = new TextBox { Name = "txtSubject", RightToLeft = RightToLeft.Yes, MaxLength = 500 };
      this.txtAttachment = new TextBox { Name = "txtAttachment", RightToLeft = RightToLeft.Yes, MaxLength = 200 };
      this.txtOrigin = new TextBox { Name = "txtOrigin", RightToLeft = RightToLeft.Yes, MaxLength = 200 };
      this.txtDestination = new TextBox { Name = "txtDestination", RightToLeft = RightToLeft.Yes, MaxLength = 200 };
      this.mskFrom = this.NewDate("mskFrom");
      this.mskTo = this.NewDate("mskTo");
      this.txtDays = LetterKit.NumberBox("txtDays", 4);
      this.cmbVehicle = new ComboBox
      {
        Name = "cmbVehicle",
        DropDownStyle = ComboBoxStyle.DropDown,
        RightToLeft = RightToLeft.Yes,
      };
      this.cmbVehicle.Items.AddRange(new object[] { "خودروی شرکت", "خودروی شخصی", "اتوبوس", "قطار", "هواپیما", "تاکسی" });
      this.txtPurpose = new TextBox { Name = "txtPurpose", RightToLeft = RightToLeft.Yes, MaxLength = 500 };

      this.periodPanel = new FieldPanel { BackColor = Color.FromArgb(240, 249, 255) };
      this.periodPanel.Add(0, "تاریخ شروع", this.mskFrom, 120);
      this.periodPanel.Add(0, "تعداد روز", this.txtDays, 90);
      this.periodPanel.Add(0, "تاریخ پایان (خودکار یا دستی)", this.mskTo, 170);
      this.periodPanel.Add(0, string.Empty, new Label
      {
        Name = "lblPeriodHint",
        Text = "با تعداد روز، پایان خودکار درج می‌شود؛ با تغییر پایان، تعداد روز حساب می‌شود",
        ForeColor = CheckFormKit.Muted,
        Font = CheckFormKit.Regular(8.25F),
        RightToLeft = RightToLeft.Yes,
        TextAlign = ContentAlignment.MiddleRight,
      });

      this.missionPanel = new FieldPanel { BackColor = Color.FromArgb(255, 247, 237) };
      this.missionPanel.Add(0, "مبدا", this.txtOrigin, 150);
      this.missionPanel.Add(0, "مقصد ماموریت", this.txtDestination);
      this.missionPanel.Add(0, "وسیله سفر", this.cmbVehicle, 150);
      this.missionPanel.Add(1, "موضوع ماموریت", this.txtPurpose);

      // تاریخ‌ها و تعداد روز هماهنگ می‌شوند؛ تغییر باقی کادرها پیش‌نمایش را به‌روز می‌کند
      this.mskFrom.TextChanged += delegate { this.PeriodChanged(this.mskFrom); };
      this.mskTo.TextChanged += delegate { this.PeriodChanged(this.mskTo); };
      this.txtDays.TextChanged += delegate { this.PeriodChanged(this.txtDays); };
      // The shared field boxes are not in this list. BuildShared wires each one to SchedulePreview
      // when it creates it.
      foreach (var control in new Control[]
      {
        this.txtSubject, this.txtAttachment, this.txtOrigin, this.txtDestination,
        this.txtPurpose, this.cmbVehicle, this.mskDate,
      })
      {
        control.TextChanged += delegate { this.SchedulePreview(); };
      }

      this.txtDescription = new TextBox
      {
        Name = "txtDescription",
        RightToLeft = RightToLeft.Yes,
        MaxLength = 1000,
      };
      this.sharedPanel = new FieldPanel();

      // لیست گیرنده‌ها پهن‌تر از پیش‌نمایش
      this.BuildRecipients(accent);
      this.BuildPreview(accent);
      // The grid takes 58% of the width and the preview 42%, with a fixed 10-pixel column between
      // them for the splitter.
      var lists = new TableLayoutPanel
      {
        Dock = DockStyle.Fill,
        ColumnCount = 3,
        RowCount = 1,
        RightToLeft = RightToLeft.Yes,
      };
      lists.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 58F));
      lists.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
      lists.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 42F));
      lists.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      lists.Controls.Add(this.recipientsCard, 0, 0);
      lists.Controls.Add(new ColumnSplitter(lists, 1, "Issue.split") { Margin = new Padding(0, 8, 0, 8) }, 1, 0);
      lists.Controls.Add(this.previewCard, 2, 0);

      var host = CheckFormKit.Root(0F);
      host.Controls.Add(lists, 0, 0);

      this.lblMessage = new Label { Font = CheckFormKit.Regular(9F), AutoEllipsis = true };
      // The save button's click path goes through Issue, which checks its Enabled state. That
      // check also covers the F2 shortcut, which does not click the button.
      this.btnIssue = LetterKit.Button("btnSaveJaltelin", "صدور", "F2", 59214, true, Color.White, 130, delegate { this.Issue(false); });
      this.btnIssuePrint = LetterKit.Button("btnIssuePrint", "صدور و چاپ", "F4", 59209, false, accent, 150, delegate { this.Issue(true); });
      this.btnPreviewAll = LetterKit.Button("btnPreviewAll", "پیش‌نمایش همه", "F6", 59536, false, accent, 150, this.PreviewAll);
      var btnNew = LetterKit.Button("btnNewJaltelin", "صدور تازه", null, 59152, false, CheckFormKit.Accent, 130, delegate { this.Clear(true); });
      var btnBook = LetterKit.Button("btnLetterBook", "دفتر نامه‌ها", "F8", 59897, false, CheckFormKit.Accent, 140, this.OpenBook);
      var btnExit = LetterKit.Button("btnExitJaltelin", "بستن", "Esc", 59153, false, CheckFormKit.Danger, 110, this.Close);

      // The order in which panels are added fixes their order in Controls. BuildShared later puts
      // the rebuilt shared panel back at the same index.
      this.Controls.Add(host);
      this.Controls.Add(this.sharedPanel);
      this.Controls.Add(this.periodPanel);
      this.Controls.Add(this.missionPanel);

      var footer = CheckFormKit.Footer(
        this.lblMessage, this.btnIssue, this.btnIssuePrint, this.btnPreviewAll, btnNew, btnBook, btnExit);
      this.Controls.Add(footer);

      this.header = new DocHeader(
        this.Text, string.Empty, LetterKit.Glyph(isMission ? 59145 : 59157), accent);
      this.header.AddDocField("شماره", this.txtNumber);
      this.header.AddDocField("تاریخ نامه", this.mskDate);
      this.header.AddField("قالب", this.cmbTemplate, 270);
      this.header.AddField("موضوع", this.txtSubject);
      this.header.AddField("پیوست", this.txtAttachment, 110);
      var btnTemplates = new Button { Name = "btnTemplates", Text = "قالب‌ها" };
      btnTemplates.Click += delegate { this.ManageTemplates(); };
      this.header.AddTool(btnTemplates, LetterKit.Glyph(59557));
      this.Controls.Add(this.header);

      this.header.MakeFirstInTabOrder();
      // The same buttons were passed to Footer. Describe supplies a tooltip-like text for three of
      // them and returns null for the rest.
      var actions = clsDocActions.AttachFooter(this, footer, btnExit, this.btnIssue,
        this.btnIssuePrint, this.btnPreviewAll, btnNew, btnBook);
      actions.AddTo(this.header);
      actions.Describe = delegate(Button b)
      {
        if (b == this.btnIssue)
        {
          return "برای هر گیرنده نامه با شماره پشت سر هم ثبت می‌شود";
        }
        if (b == this.btnPreviewAll)
        {
          return "همه نامه‌ها پیش از صدور (شماره‌ها پیشنهادی)";
        }
        return b == btnBook ? "فهرست و گزارش نامه‌ها و احکام صادرشده" : null;
      };
    }

    /// <summary>
    /// Date boxes use the short Persian date mask. The day's date is filled in later by Clear
    /// through clsDateInput.SetDate.
    /// </summary>
    private MaskedTextBox NewDate(string name)
    {
      var box = new MaskedTextBox
      {
        Name = name,
        Masked = Mask.ShortPersianDate,
        Text = "13",
        TextAlign = HorizontalAlignment.Center,
        RightToLeft = RightToLeft.No,
      };
      clsDateInput.Mark(box, DateRole.Operation);
      return box;
    }

    private void BuildRecipients(Color accent)
    {
      this.lblRecipients = new Label();
      this.recipientsCard = CheckFormKit.Card("گیرنده‌ها", this.lblRecipients, accent);
      this.recipientsCard.Margin = new Padding(8, 8, 0, 8);
      this.lblRecipients.Width = 420;

      // The grid is editable, but FillGrid locks the cells of registered persons, so only free
      // recipients and per-recipient field columns can be typed in.
      this.grid = CheckFormKit.Grid();
      this.grid.Name = "grdRecipients";
      this.grid.ReadOnly = false;
      this.grid.MultiSelect = true;
      this.grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
      this.grid.CurrentCellChanged += delegate { this.SchedulePreview(); };
      // Typed values are copied into the matching Recipient only when a cell edit ends. Input
      // calls grid.EndEdit so that a cell still being edited is saved first.
      this.grid.CellEndEdit += delegate(object s, DataGridViewCellEventArgs e) { this.CellEdited(e.RowIndex, e.ColumnIndex); };
      this.grid.KeyDown += delegate(object s, KeyEventArgs e)
      {
        // While a cell is being edited, Delete stays with the editor and deletes text instead of
        // rows.
        if (this.grid.IsCurrentCellInEditMode)
        {
          return;
        }
        if (e.KeyCode == Keys.Delete)
        {
          e.Handled = true;
          this.RemoveSelected();
        }
      };
      // کد ملی غیرمعتبر قرمز می‌شود
      this.grid.CellFormatting += delegate(object s, DataGridViewCellFormattingEventArgs e)
      {
        // Grid rows are in step with the recipients list by index. The bounds check skips the
        // new-row placeholder and any row formatted before FillGrid finishes.
        if (e.RowIndex < 0 || e.RowIndex >= this.recipients.Count || this.grid.Columns[e.ColumnIndex].Name != "clmCode")
        {
          return;
        }
        var code = LetterDb.NormalizeCode(this.recipients[e.RowIndex].NationalCode);
        // An empty code is not flagged. Only a code that is non-empty after normalising and fails
        // the check turns red.
        if (code.Length > 0 && !LetterDb.IsValidNationalCode(code))
        {
          e.CellStyle.ForeColor = CheckFormKit.Danger;
        }
      };

      var bar = LetterKit.Toolbar(new Control[]
      {
        LetterKit.ToolButton("اشخاص (Insert)", 59158, accent, this.AddPersons),
        LetterKit.ToolButton("کد ملی / نام", 59604, accent, this.AddByList),
        LetterKit.ToolButton("همه کارمندان", 59259, accent, this.AddEmployees),
        LetterKit.ToolButton("گیرنده آزاد", 59152, CheckFormKit.Success, this.AddFree),
        LetterKit.ToolButton("حذف", 59213, CheckFormKit.Danger, this.RemoveSelected),
        LetterKit.ToolButton("همه را بردار", 59153, CheckFormKit.Danger, delegate
        {
          // Clearing all recipients asks only when there is something to clear. The default button
          // is No.
          if (this.recipients.Count > 0 && AppMessageBox.Show(this, "همه گیرنده‌ها برداشته شوند؟", this.Text,
            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
          {
            this.recipients.Clear();
            this.FillGrid();
          }
        }),
      });
      var recBody = CheckFormKit.CardBody(this.recipientsCard);
      recBody.Controls.Add(this.grid);
      recBody.Controls.Add(bar);
    }

    private void BuildPreview(Color accent)
    {
      this.previewCard = CheckFormKit.Card("پیش‌نمایش", null, accent);
      this.previewCard.Margin = new Padding(0, 8, 8, 8);
      // Zoom mode keeps the page's aspect ratio. RenderPreview draws the image at up to twice the
      // box width, so it stays sharp when shrunk.
      this.picPreview = new PictureBox
      {
        Dock = DockStyle.Fill,
        SizeMode = PictureBoxSizeMode.Zoom,
        BackColor = Color.FromArgb(226, 232, 240),
        Cursor = Cursors.Hand,
      };
      this.picPreview.DoubleClick += delegate { this.PreviewCurrent(); };
      // Resizing, including moving the splitter, re-renders at the new width after the debounce.
      this.picPreview.Resize += delegate { this.SchedulePreview(); };

      this.lblPreviewInfo = new Label
      {
        AutoSize = true,
        Font = CheckFormKit.Regular(8.75F),
        ForeColor = CheckFormKit.Muted,
        Margin = new Padding(10, 9, 0, 0),
        RightToLeft = RightToLeft.Yes,
      };
      // Shown whenever bodyOverride is not null. ApplyTemplate, Clear, EditBody and LoadDraft each
      // set its visibility.
      this.lblBodyNote = new Label
      {
        AutoSize = true,
        Font = CheckFormKit.Bold(8.25F),
        ForeColor = LetterKit.MissionAccent,
        Margin = new Padding(8, 9, 0, 0),
        RightToLeft = RightToLeft.Yes,
        Visible = false,
        Text = "متن این صدور تغییر کرده",
      };
      var bar = LetterKit.Toolbar(new Control[]
      {
        LetterKit.ToolButton("ویرایش متن این صدور", 59151, accent, this.EditBody),
        LetterKit.ToolButton("بزرگ", 59536, accent, this.PreviewCurrent),
        this.lblBodyNote,
        this.lblPreviewInfo,
      });
      var body = CheckFormKit.CardBody(this.previewCard);
      body.Controls.Add(this.picPreview);
      body.Controls.Add(bar);
    }

    #endregion

    #region بارگذاری قالب‌ها

    /// <summary>
    /// The order matters here. The fixed panels are arranged first, then the templates are loaded,
    /// which also builds the shared panel and grid columns. Clear(false) then fills today's dates,
    /// default values and the template subject.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this.missionPanel.Arrange();
      this.periodPanel.Arrange();
      // PresetTemplate is 0 unless set by the caller before the form is shown. In that case
      // LoadTemplates falls back to the current template id, which is also 0 on first load.
      this.LoadTemplates(this.PresetTemplate);
      this.Clear(false);
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      DocHeader.FocusFirst(this, this.mskDate);
      // With no usable template the form still opens. The footer says whether templates exist but
      // are filtered out or none are defined at all.
      if (this.templates.Count == 0)
      {
        var kind = this.startKind == (byte)LetterKind.Mission ? "حکم ماموریت" : "نامه";
        LetterKit.Say(this.lblMessage, this.otherTemplates > 0
          ? "قالب فعالی برای صدور " + kind + " نیست؛ در «قالب‌ها» نوع و فعال‌بودن قالب‌ها را بررسی کنید."
          : "هنوز قالبی تعریف نشده؛ از «قالب‌ها» یک قالب بسازید.", false);
      }
    }

    /// <summary>
    /// If the database read fails, the error is logged and the previous lists are kept, so the
    /// combo is refilled from whatever was loaded before.
    /// </summary>
    private void LoadTemplates(int selectId)
    {
      try
      {
        // SeedIfEmpty runs before reading, so the lists read below come from a database that has
        // been seeded if it was empty.
        LetterDb.SeedIfEmpty();
        this.titles = LetterDb.Titles();
        var all = LetterDb.Templates();
        // Kind 0 keeps every kind. Otherwise only templates whose kind, cast to byte, equals
        // startKind are kept. Inactive templates are always dropped.
        this.templates = all.Where(
          t => t.Active && (this.startKind == 0 || (byte)t.Kind == this.startKind)).ToList();
        this.otherTemplates = all.Count - this.templates.Count;
      }
      catch (Exception ex)
      {
        clsErrorLog.Write(ex, "خواندن قالب نامه‌ها برای صدور");
      }

      this.loading = true;
      this.cmbTemplate.Items.Clear();
      foreach (var t in this.templates)
      {
        this.cmbTemplate.Items.Add(new LetterKit.Item
        {
          Id = t.Id,
          Text = t.Name + (this.startKind == 0 ? "  (" + LetterKit.KindName(t.Kind) + ")" : string.Empty)
            + (t.Mode == TemplateMode.Form ? "  [فرم]" : string.Empty)
            + (t.IsGroup ? "  [گروهی]" : string.Empty),
          Tag = t,
        });
      }
      this.loading = false;

      // An explicit id wins. Otherwise the template that was shown before is reselected, so a
      // reload after ManageTemplates keeps the user's choice.
      var wanted = selectId != 0 ? selectId : this.template == null ? 0 : this.template.Id;
      if (this.cmbTemplate.Items.Count > 0)
      {
        LetterKit.Select(this.cmbTemplate, wanted);
        // Texts are reset only when the selected template changed. A reload that lands on the same
        // template keeps the typed subject, attachment and edited body.
        this.ApplyTemplate(this.template == null || this.template.Id != LetterKit.SelectedId(this.cmbTemplate));
      }
      else
      {
        // With an empty list the template is cleared, so the panels hide, the grid keeps only the
        // base columns and the issue buttons become disabled.
        this.template = null;
        this.ApplyTemplate(false);
      }
    }

    /// <summary>
    /// Null when no template is chosen or the template's TitleId is not in the loaded titles. Issue
    /// refuses to run in that case.
    /// </summary>
    private LetterTitle Title
    {
      get
      {
        return this.template == null
          ? null
          : this.titles.FirstOrDefault(t => t.Id == this.template.TitleId);
      }
    }

    #endregion

    #region چیدمان بر اساس قالب

    /// <summary>
    ///   قالب عوض شد: موضوع و پیوست از قالب گرفته می‌شوند و متن ویرایش‌شدهٔ این صدور
    ///   برداشته می‌شود، فیلدهای مشترک و ستون‌های پشت‌هر‌گیرنده دوباره ساخته می‌شوند
    ///   و گیرنده‌های اضافه‌شده می‌مانند.
    /// </summary>
    private void ApplyTemplate(bool resetTexts)
    {
      var item = this.cmbTemplate.SelectedItem as LetterKit.Item;
      this.template = item == null ? null : (LetterTemplate)item.Tag;

      // Only mission templates show the origin, destination, vehicle and purpose panel. The date
      // period panel follows the template's own UsesPeriod test.
      var mission = this.template != null && this.template.Kind == LetterKind.Mission;
      if (resetTexts && this.template != null)
      {
        this.txtSubject.Text = this.template.Subject;
        this.txtAttachment.Text = this.template.Attachment;
        this.bodyOverride = null;
      }
      this.missionPanel.Visible = mission;
      this.periodPanel.Visible = this.template != null && this.template.UsesPeriod();
      this.header.Accent = mission ? LetterKit.MissionAccent : LetterKit.Accent;
      this.header.Title = this.template == null ? this.Text : mission ? "صدور حکم ماموریت" : "صدور نامه";

      // Shared fields and grid columns are rebuilt on every call. Recipients stay in place, and
      // per-recipient values whose field names still exist show again.
      this.BuildShared();
      this.BuildColumns();
      // Reset to 1 first, so a missing title or a failed PeekNumber still leaves a defined start
      // number.
      this.nextNumber = 1;
      try
      {
        if (this.Title != null)
        {
          this.nextNumber = LetterDb.PeekNumber(this.Title);
        }
      }
      catch (Exception ex)
      {
        clsErrorLog.Write(ex, "شماره نامه بعدی");
      }
      this.ShowNumbers();
      this.lblBodyNote.Visible = this.bodyOverride != null;
      this.SchedulePreview();
    }

    /// <summary>
    /// Existing shared controls are disposed and replaced, but typed text and chosen person ids are
    /// carried over by field name. A field that keeps its name across templates therefore keeps its
    /// value.
    /// </summary>
    private void BuildShared()
    {
      // مقدارهای پرشده پیش از ساختِ دوباره (مثلاً با تغییر قالب) گم نشوند،
      // و شخص انتخاب‌شده بر اساس آیدی (نه ایندکس) برگردانده شود
      var texts = this.sharedBoxes.ToDictionary(k => k.Key, k => k.Value.Text);
      var people = this.sharedPersons.ToDictionary(k => k.Key, k => LetterKit.SelectedId(k.Value));
      foreach (var box in this.sharedBoxes.Values)
      {
        box.Dispose();
      }
      foreach (var combo in this.sharedPersons.Values)
      {
        combo.Dispose();
      }
      this.sharedBoxes.Clear();
      this.sharedPersons.Clear();
      // Removing the children first keeps txtDescription alive. It is created once and re-added to
      // each new panel, and disposing the old panel would otherwise dispose it too.
      this.sharedPanel.Controls.Clear();

      // پنل تازه در همان جایگاه پنل قبلی قرار می‌گیرد
      var rebuilt = new FieldPanel();
      var index = this.Controls.GetChildIndex(this.sharedPanel);
      this.Controls.Remove(this.sharedPanel);
      this.sharedPanel.Dispose();
      this.sharedPanel = rebuilt;
      var i = 0;
      // Four fields go on each panel row (i / 4). For example, six shared fields fill rows 0 and
      // 1.
      if (this.template != null)
      {
        // فیلدهای مخصوص گیرنده‌ها در خودِ جدول گیرنده‌ها نشان داده می‌شوند
        foreach (var field in this.template.Fields.Where(f => !f.PerRecipient))
        {
          if (field.IsPerson)
          {
            // Person fields get a searchable combo. The earlier choice is restored by person id,
            // not by index, so it survives changes to the list's order.
            var combo = PersonCombo("cmbPerson" + i);
            long chosen;
            if (people.TryGetValue(field.Name, out chosen))
            {
              LetterKit.Select(combo, chosen);
            }
            combo.SelectedIndexChanged += delegate { this.SchedulePreview(); };
            this.sharedPanel.Add(i / 4, field.Name + " (از معرفی اشخاص)", combo, 260);
            this.sharedPersons[field.Name] = combo;
            i++;
            continue;
          }
          var box = new TextBox
          {
            Name = "txtShared" + i,
            RightToLeft = field.Type == LetterFieldType.Text ? RightToLeft.Yes : RightToLeft.No,
            MaxLength = 2000,
          };
          // Money and number fields are marked as numeric boxes and get left-to-right text. Text
          // fields stay right-to-left.
          if (field.Type == LetterFieldType.Money || field.Type == LetterFieldType.Number)
          {
            clsDigits.MarkNumberBox(box);
          }
          string typed;
          // A value typed before the rebuild takes priority over the field's default.
          box.Text = texts.TryGetValue(field.Name, out typed) ? typed : field.Default;
          box.TextChanged += delegate { this.SchedulePreview(); };
          // فیلدهای متنی پهنای آزاد می‌گیرند، باقی پهنای ثابت
          var wide = field.Type == LetterFieldType.Text && field.Name.Length > 0;
          this.sharedPanel.Add(i / 4, field.Name + (field.Type == LetterFieldType.Date ? " (۱۴۰۵/۰۱/۳۱)" : string.Empty), box, wide ? 0 : 160);
          this.sharedBoxes[field.Name] = box;
          i++;
        }
      }
      // (i + 3) / 4 rounds up, so the description row always follows the last field row. With 5
      // fields it lands on row 2, with 4 fields on row 1, and with none on row 0.
      this.sharedPanel.Add((i + 3) / 4, "توضیح (فقط در دفتر نامه‌ها، چاپ نمی‌شود)", this.txtDescription);
      this.Controls.Add(this.sharedPanel);
      this.Controls.SetChildIndex(this.sharedPanel, index);
      this.sharedPanel.Arrange();
      foreach (var combo in this.sharedPersons.Values)
      {
        SearchDropDown.Attach(combo, null, "جستجوی نام، کد ملی یا کد شخص");
      }
    }

    /// <summary>کادر انتخاب از فهرست همیشگی اشخاص (به‌عنوان فیلد شخص در قالب‌های نامه و پشت‌هر‌گیرنده)</summary>
    private List<LetterDb.PersonRow> personRows;

    /// <summary>
    /// The active persons list is loaded once per form and shared by all person combos. If loading
    /// fails it becomes empty, and the combos offer only the "not chosen" item.
    /// </summary>
    private ComboBox PersonCombo(string name)
    {
      if (this.personRows == null)
      {
        try
        {
          this.personRows = LetterDb.Persons().Where(p => p.Active).ToList();
        }
        catch (Exception ex)
        {
          clsErrorLog.Write(ex, "فهرست اشخاص برای فیلد شخص نامه");
          this.personRows = new List<LetterDb.PersonRow>();
        }
      }
      var combo = LetterKit.Combo(name);
      // Item 0, with Id 0, means no person is chosen. Input treats it as unchosen because its Tag
      // is not a PersonRow.
      combo.Items.Add(new LetterKit.Item { Id = 0, Text = "(انتخاب نشده)" });
      foreach (var p in this.personRows)
      {
        var code = (p.CustomerNationalCod ?? string.Empty).Trim();
        combo.Items.Add(new LetterKit.Item
        {
          Id = p.CustomerID,
          Text = (p.CustomerName ?? string.Empty).Trim()
            + (code.Length > 0 ? "  (" + code + ")" : string.Empty)
            + "  کد " + p.CustomerCod,
          Tag = p,
        });
      }
      combo.SelectedIndex = 0;
      return combo;
    }

    /// <summary>
    ///   ستون‌های جدول گیرنده‌ها: اطلاعات پایه از فهرست اشخاص و یک ستون برای هر
    ///   فیلد پشت‌هر‌گیرندهٔ قالب.
    /// </summary>
    private void BuildColumns()
    {
      // Column names matter elsewhere. CellEdited maps "clmName", "clmCode" and the "fld:" prefix
      // back to Recipient members, and CellFormatting looks for "clmCode".
      this.grid.Columns.Clear();
      CheckFormKit.AddColumn(this.grid, "clmRow", "ردیف", 46).ReadOnly = true;
      var clmName = CheckFormKit.AddColumn(this.grid, "clmName", "نام", 190);
      clmName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      clmName.MinimumWidth = 140;
      CheckFormKit.AddColumn(this.grid, "clmCode", "کد ملی", 110);
      CheckFormKit.AddColumn(this.grid, "clmPersonal", "کد پرسنلی", 84).ReadOnly = true;
      CheckFormKit.AddColumn(this.grid, "clmMobile", "موبایل", 104).ReadOnly = true;
      if (this.template != null)
      {
        foreach (var field in this.template.Fields.Where(f => f.PerRecipient))
        {
          // The column name carries the field name after "fld:". CellEdited strips those 4
          // characters to find the Custom key again.
          var column = CheckFormKit.AddColumn(this.grid, "fld:" + field.Name, field.Name, 120);
          column.DefaultCellStyle.BackColor = Color.FromArgb(255, 251, 235);
          column.MaxInputLength = 2000;
        }
      }
      this.FillGrid();
    }

    /// <summary>
    /// Rebuilds all rows from the recipients list, which is the single source of data. Any change
    /// to recipients must be followed by this call so that row indexes stay aligned.
    /// </summary>
    private void FillGrid()
    {
      // The current row is remembered and restored, clamped to the new count. For example, with
      // the cursor on row 9, after deleting down to 4 rows row 3 becomes current.
      var row = this.grid.CurrentCell == null ? 0 : this.grid.CurrentCell.RowIndex;
      this.grid.Rows.Clear();
      for (var i = 0; i < this.recipients.Count; i++)
      {
        var r = this.recipients[i];
        var values = new List<object> { i + 1, r.Name, r.NationalCode, r.PersonalCode, r.Mobile };
        if (this.template != null)
        {
          foreach (var field in this.template.Fields.Where(f => f.PerRecipient))
          {
            string stored;
            // A per-recipient field missing from Custom shows the template default. This does not
            // write the default back into Custom.
            values.Add(r.Custom.TryGetValue(field.Name, out stored) ? stored : field.Default);
          }
        }
        var index = this.grid.Rows.Add(values.ToArray());
        // Recipients with CustomerId 0 are free entries. Only they may have their name and
        // national code edited, and their name is shown in the success colour.
        var custom = r.CustomerId == 0;
        this.grid.Rows[index].Cells["clmName"].ReadOnly = !custom;
        this.grid.Rows[index].Cells["clmCode"].ReadOnly = !custom;
        if (custom)
        {
          this.grid.Rows[index].Cells["clmName"].Style.ForeColor = CheckFormKit.Success;
        }
      }
      if (this.grid.Rows.Count > 0)
      {
        this.grid.CurrentCell = this.grid.Rows[Math.Min(row, this.grid.Rows.Count - 1)].Cells["clmName"];
      }
      this.ShowNumbers();
      this.SchedulePreview();
    }

    /// <summary>
    /// Writes the edited cell back into the recipient at the same index. Row and mobile cells are
    /// read-only and never reach here with a change.
    /// </summary>
    private void CellEdited(int row, int col)
    {
      if (row < 0 || row >= this.recipients.Count)
      {
        return;
      }
      var r = this.recipients[row];
      var name = this.grid.Columns[col].Name;
      var value = Convert.ToString(this.grid.Rows[row].Cells[col].Value).Trim();
      if (name == "clmName")
      {
        r.Name = value;
      }
      else if (name == "clmCode")
      {
        // The code is stored normalised when normalising leaves something, and as typed otherwise.
        r.NationalCode = LetterDb.NormalizeCode(value).Length > 0 ? LetterDb.NormalizeCode(value) : value;
      }
      else if (name.StartsWith("fld:", StringComparison.Ordinal))
      {
        r.Custom[name.Substring(4)] = value;
      }
      this.SchedulePreview();
    }

    /// <summary>
    /// Shows the proposed number for the first letter and, for example, numbers nextNumber 25 to 27
    /// for three letters under the title's prefix. It also enables the issue buttons only when
    /// there is both a template and at least one recipient.
    /// </summary>
    private void ShowNumbers()
    {
      var title = this.Title;
      this.txtNumber.Text = title == null
        ? string.Empty
        : clsDigits.Convert(LetterDb.NumberText(title.Prefix, this.nextNumber));
      // LetterCount turns the recipient count into a letter count. For group templates it depends
      // on GroupSize, and otherwise on one letter per recipient.
      var perLetter = this.template == null ? 0 : LetterBuilder.LetterCount(this.template, this.recipients.Count);
      var summary = this.recipients.Count == 0
        ? "هنوز گیرنده‌ای نیست"
        : this.recipients.Count.ToString("#,0") + (this.template != null && this.template.IsGroup
          ? " نفر ← " + perLetter.ToString("#,0") + " نامه گروهی (هر نامه تا " + this.template.GroupSize + " نفر)"
          : " گیرنده ← " + perLetter.ToString("#,0") + " نامه");
      if (perLetter > 0 && title != null)
      {
        summary += "، شماره " + LetterDb.NumberText(title.Prefix, this.nextNumber)
          + (perLetter > 1 ? " تا " + LetterDb.NumberText(title.Prefix, this.nextNumber + perLetter - 1) : string.Empty);
      }
      this.lblRecipients.Text = clsDigits.Convert(summary);
      this.header.Subtitle = clsDigits.Convert(this.template == null
        ? "قالبی انتخاب نشده"
        : (title == null ? string.Empty : "سرفصل " + title.Name + "   •   ") + summary);
      var canSave = this.template != null && this.recipients.Count > 0;
      this.btnIssue.Enabled = this.btnIssuePrint.Enabled = this.btnPreviewAll.Enabled = canSave;
    }

    /// <summary>
    ///   هماهنگی تاریخ شروع، تعداد روز و تاریخ پایان: با تعداد روز پایان حساب
    ///   می‌شود و با تغییر پایان تعداد روز.
    /// </summary>
    private void PeriodChanged(Control source)
    {
      // Setting txtDays or mskTo below raises TextChanged again. The flag makes those nested calls
      // return at once, so the boxes do not update each other in a loop.
      if (this.periodBusy)
      {
        return;
      }
      this.periodBusy = true;
      try
      {
        var from = CheckReports.ParseDate(this.mskFrom.Text);
        var to = CheckReports.ParseDate(this.mskTo.Text);
        int days;
        // Only a whole number from 1 to 3650 counts as a day count. LetterKit.Latin is applied to
        // the text before parsing.
        var daysOk = int.TryParse(LetterKit.Latin(this.txtDays.Text), NumberStyles.Integer,
            CultureInfo.InvariantCulture, out days) && days > 0 && days <= 3650;
        // A changed end date recomputes the day count from MissionInfo's Days. A result of 0 or
        // less leaves the day count as it was.
        if (source == this.mskTo)
        {
          // پایان دستی تعداد روز را حساب می‌کند
          var computed = new MissionInfo { From = from, To = to }.Days;
          if (computed > 0)
          {
            this.txtDays.Text = computed.ToString(CultureInfo.InvariantCulture);
          }
        }
        else if (from.HasValue && daysOk)
        {
          // پایان، روز آخر ماموریت است (شروع + تعداد روز − ۱)
          clsDateInput.SetDate(this.mskTo, from.Value.AddDays(days - 1));
        }
        else if (source == this.mskFrom && from.HasValue && to.HasValue)
        {
          var computed = new MissionInfo { From = from, To = to }.Days;
          this.txtDays.Text = computed > 0 ? computed.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }
      }
      finally
      {
        this.periodBusy = false;
      }
      // Runs outside the guard, so every period change, including the nested ones that return
      // early, ends with one scheduled preview.
      this.SchedulePreview();
    }

    private DocHeader header;
    private TextBox txtNumber;
    private TextBox txtSubject;
    private TextBox txtAttachment;
    private TextBox txtDescription;
    private TextBox txtOrigin;
    private TextBox txtDestination;
    private TextBox txtDays;
    private TextBox txtPurpose;
    private MaskedTextBox mskDate;
    private MaskedTextBox mskFrom;
    private MaskedTextBox mskTo;
    private ComboBox cmbTemplate;
    private ComboBox cmbVehicle;
    private FieldPanel missionPanel;
    private FieldPanel periodPanel;
    private FieldPanel sharedPanel;
    private bool periodBusy;

    private Panel recipientsCard;
    private Panel previewCard;
    private DataGridView grid;
    private PictureBox picPreview;
    private Label lblRecipients;
    private Label lblPreviewInfo;
    private Label lblBodyNote;
    private Label lblMessage;
    private KitButton btnIssue;
    private KitButton btnIssuePrint;
    private KitButton btnPreviewAll;

    #endregion

    #region داده و گزینه‌های پشت فرم صدور

    /// <summary>قالبی که از فهرست قالب‌ها دابل‌کلیک شده و همین‌جا باز می‌شود</summary>
    internal int PresetTemplate { get; set; }

    /// <summary>تعداد نسخه‌ای که هر نامه هنگام چاپ پس از صدور چاپ می‌شود</summary>
    internal int PrintCopies { get; private set; }

    /// <summary>تعیین تعداد نسخهٔ چاپ (۱ تا ۹۹)</summary>
    internal void SetCopies(int copies)
    {
      this.PrintCopies = Math.Max(1, Math.Min(copies, 99));
      if (this.PrintCopies > 1)
      {
        LetterKit.Say(this.lblMessage, clsDigits.Convert(
          "هر نامه در " + this.PrintCopies + " نسخه چاپ می‌شود."), true);
      }
    }

    /// <summary>توضیح این صدور از بیرون فرم</summary>
    internal void SetDescription(string text)
    {
      this.txtDescription.Text = text ?? string.Empty;
    }

    /// <summary>گیرنده‌های تازه از فهرست معرفی اشخاص؛ بدون گیرندهٔ تکراری</summary>
    private void AddPersons()
    {
      // The ids of registered recipients already on the list are passed to the dialog, and Add
      // still rejects repeated ids.
      var added = this.recipients.Where(r => r.CustomerId != 0).Select(r => r.CustomerId).ToList();
      using (var form = new frmLetterPersons(added))
      {
        if (form.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }
        this.Add(form.Picked.Select(Recipient.From));
      }
    }

    /// <summary>وارد کردن گیرنده‌ها از فهرست کد ملی/نام</summary>
    private void AddByList()
    {
      using (var form = new frmLetterCodeList())
      {
        if (form.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }
        this.Add(form.Result);
      }
    }

    private void AddEmployees()
    {
      List<LetterDb.PersonRow> employees;
      try
      {
        // Only active persons with IsEmployee equal to 1 are added. A read failure is logged and
        // adds nothing.
        employees = LetterDb.Persons().Where(p => p.IsEmployee == 1 && p.Active).ToList();
      }
      catch (Exception ex)
      {
        clsErrorLog.Write(ex, "فهرست کارمندان");
        return;
      }
      if (employees.Count == 0)
      {
        AppMessageBox.Show(this, "کارمند فعالی تعریف نشده است (در «معرفی اشخاص» تیک «کارمند» را بزنید).",
          this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }
      this.Add(employees.Select(Recipient.From));
    }

    private void AddFree()
    {
      // A free recipient with an empty code is never treated as a duplicate, so this row is always
      // added. Its name cell is then opened for typing.
      this.Add(new[] { new Recipient { Name = string.Empty } });
      if (this.grid.Rows.Count > 0)
      {
        this.grid.CurrentCell = this.grid.Rows[this.grid.Rows.Count - 1].Cells["clmName"];
        this.grid.BeginEdit(true);
      }
    }

    /// <summary>افزودن گیرنده‌ها: گیرندهٔ تکراری (همان شخص یا همان کد ملی) شمرده و رد می‌شود</summary>
    private void Add(IEnumerable<Recipient> list)
    {
      var ids = new HashSet<long>(this.recipients.Where(r => r.CustomerId != 0).Select(r => r.CustomerId));
      // Codes are collected only from free recipients already on the list. A free entry with an
      // empty normalised code is never compared.
      var codes = new HashSet<string>(this.recipients
        .Where(r => r.CustomerId == 0)
        .Select(r => LetterDb.NormalizeCode(r.NationalCode))
        .Where(c => c.Length > 0));
      var added = 0;
      var duplicates = 0;
      foreach (var r in list)
      {
        var duplicated = r.CustomerId != 0
          ? !ids.Add(r.CustomerId)
          : LetterDb.NormalizeCode(r.NationalCode).Length > 0 && !codes.Add(LetterDb.NormalizeCode(r.NationalCode));
        if (duplicated)
        {
          duplicates++;
          continue;
        }
        // فیلدهای پشت‌هر‌گیرندهٔ قالب برای گیرندهٔ تازه با مقدار پیش‌فرض پر شوند
        if (this.template != null)
        {
          foreach (var field in this.template.Fields.Where(f => f.PerRecipient && !r.Custom.ContainsKey(f.Name)))
          {
            r.Custom[field.Name] = field.Default;
          }
        }
        this.recipients.Add(r);
        added++;
      }
      this.FillGrid();
      if (added > 0 && this.grid.Rows.Count > 0)
      {
        this.grid.CurrentCell = this.grid.Rows[this.grid.Rows.Count - 1].Cells["clmName"];
      }
      // The message reports both counts. For example, adding 5 people where 2 were already listed
      // gives "3 added, 2 duplicates".
      LetterKit.Say(this.lblMessage, added + " گیرنده اضافه شد" + (duplicates > 0 ? "، " + duplicates + " نفر تکراری بود" : string.Empty) + ".", added > 0);
    }

    /// <summary>افزودن گیرنده‌ها از بیرون فرم</summary>
    internal void AddRecipients(List<Recipient> list)
    {
      this.Add(list);
    }

    private void RemoveSelected()
    {
      // Rows are removed from highest to lowest index, so each RemoveAt leaves the lower pending
      // indexes valid. For rows 2 and 5, row 5 goes first.
      var rows = this.grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().OrderByDescending(i => i).ToList();
      // With no selected cells, the current cell's row is removed instead.
      if (rows.Count == 0 && this.grid.CurrentCell != null)
      {
        rows.Add(this.grid.CurrentCell.RowIndex);
      }
      foreach (var row in rows.Where(i => i >= 0 && i < this.recipients.Count))
      {
        this.recipients.RemoveAt(row);
      }
      this.FillGrid();
    }

    /// <summary>
    /// Gathers the form into one builder input. With validate false it shows no messages and skips
    /// the mission checks and person prompts, which suits the live preview. `only` limits the
    /// recipients to one group for that preview.
    /// </summary>
    private LetterBuilder.Input Input(bool validate, List<Recipient> only)
    {
      this.grid.EndEdit();
      if (this.template == null)
      {
        if (validate)
        {
          AppMessageBox.Show(this, "قالب نامه را انتخاب کنید.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        return null;
      }
      var date = CheckReports.ParseDate(this.mskDate.Text);
      if (!date.HasValue)
      {
        if (validate)
        {
          AppMessageBox.Show(this, "تاریخ نامه درست نیست.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
          this.mskDate.Focus();
        }
        return null;
      }

      var mission = new MissionInfo();
      // Period dates are read only when the period panel is visible. Otherwise From and To are
      // left unset.
      if (this.periodPanel.Visible)
      {
        mission.From = CheckReports.ParseDate(this.mskFrom.Text);
        mission.To = CheckReports.ParseDate(this.mskTo.Text);
      }
      if (this.template.Kind == LetterKind.Mission)
      {
        mission.Origin = this.txtOrigin.Text.Trim();
        mission.Destination = this.txtDestination.Text.Trim();
        mission.Vehicle = this.cmbVehicle.Text.Trim();
        mission.Purpose = this.txtPurpose.Text.Trim();
        if (validate && mission.Destination.Length == 0)
        {
          AppMessageBox.Show(this, "مقصد ماموریت را بنویسید.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
          this.txtDestination.Focus();
          return null;
        }
      }
      if (validate && this.periodPanel.Visible)
      {
        // پایان، تاریخ واقعیِ تمام شدن ماموریت و دستکم یک روز است
        if (!mission.From.HasValue || !mission.To.HasValue || mission.Days == 0)
        {
          AppMessageBox.Show(this, "تاریخ شروع و پایان درست نیست (پایان نباید پیش از شروع باشد).",
            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
          this.mskFrom.Focus();
          return null;
        }
      }

      var input = new LetterBuilder.Input
      {
        Template = this.template,
        Title = this.Title,
        Date = date.Value,
        Subject = this.txtSubject.Text.Trim(),
        Attachment = this.txtAttachment.Text.Trim(),
        Description = this.txtDescription.Text.Trim(),
        Mission = mission,
        BodyOverride = this.bodyOverride,
        Recipients = only ?? this.recipients,
      };
      foreach (var kv in this.sharedBoxes)
      {
        input.Shared[kv.Key] = kv.Value.Text.Trim();
      }
      // Only person combos with a real PersonRow selected go into People. When validating, each
      // unchosen person asks once, and No stops the issue with that combo focused.
      foreach (var kv in this.sharedPersons)
      {
        var sel = kv.Value.SelectedItem as LetterKit.Item;
        if (sel != null && sel.Tag is LetterDb.PersonRow)
        {
          input.People[kv.Key] = (LetterDb.PersonRow)sel.Tag;
        }
        else if (validate && AppMessageBox.Show(this, "«" + kv.Key + "» انتخاب نشده و مشخصاتش خالی چاپ می‌شود. ادامه می‌دهید؟",
          this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        {
          kv.Value.Focus();
          return null;
        }
      }
      return input;
    }

    #endregion

    #region پیش‌نمایش زنده (همین صفحهٔ کوچک عریضه)

    /// <summary>
    /// While templates are loading this does nothing. Otherwise the 300 ms countdown starts over.
    /// </summary>
    private void SchedulePreview()
    {
      if (this.loading)
      {
        return;
      }
      this.previewTimer.Stop();
      this.previewTimer.Start();
    }

    /// <summary>
    /// Rendering is skipped while the box is under 50 pixels wide. The old bitmap is disposed
    /// before a new one is set, so repeated renders do not pile up images.
    /// </summary>
    private void RenderPreview()
    {
      if (this.picPreview.Width < 50)
      {
        return;
      }
      var old = this.picPreview.Image;
      this.picPreview.Image = null;
      if (old != null)
      {
        old.Dispose();
      }

      var page = this.CurrentPage();
      if (page == null)
      {
        this.lblPreviewInfo.Text = this.template == null
          ? string.Empty
          : "با افزودن گیرنده، نامه همین‌جا دیده می‌شود";
        // بدون گیرنده هم نمونه‌ای پر نشده از قالب نشان داده می‌شود
        if (this.template != null)
        {
          try
          {
            this.picPreview.Image = LetterPrint.Render(
              LetterBuilder.Sample(this.template, LetterDb.Paper(this.template.PaperId), null),
              Math.Min(1300, this.picPreview.Width * 2));
          }
          catch (Exception ex)
          {
            clsErrorLog.Write(ex, "پیش‌نمایش نمونه قالب در صدور");
          }
        }
        return;
      }
      try
      {
        // The width is twice the box width, capped at 1300. For example, a 400-pixel box is
        // rendered at 800 and a 900-pixel box at 1300.
        this.picPreview.Image = LetterPrint.Render(page, Math.Min(1300, this.picPreview.Width * 2));
      }
      catch (Exception ex)
      {
        clsErrorLog.Write(ex, "پیش‌نمایش نامه در صدور");
      }
    }

    /// <summary>صفحهٔ نامهٔ گیرندهٔ جاری در جدول؛ در نامهٔ گروهی، نامهٔ گروهی که این گیرنده در آن است</summary>
    private LetterPage CurrentPage()
    {
      if (this.template == null || this.recipients.Count == 0)
      {
        return null;
      }
      var index = this.grid.CurrentCell == null
        ? 0
        : Math.Max(0, Math.Min(this.recipients.Count - 1, this.grid.CurrentCell.RowIndex));
      // Non-group templates use a group size of 1, so span equals the row index and each letter
      // holds one recipient.
      var size = this.template.IsGroup ? this.template.GroupSize : 1;
      var span = index / size;
      var group = this.recipients.Skip(span * size).Take(size).ToList();
      // Validation is off here, so a bad letter date or missing template simply gives no page
      // instead of a message.
      var input = this.Input(false, group);
      if (input == null)
      {
        return null;
      }
      var letter = LetterBuilder.Build(input).FirstOrDefault();
      if (letter == null)
      {
        return null;
      }
      var perLetter = LetterBuilder.LetterCount(this.template, this.recipients.Count);
      var title = this.Title;
      var number = title == null ? string.Empty : LetterDb.NumberText(title.Prefix, this.nextNumber + span);
      this.lblPreviewInfo.Text = clsDigits.Convert(
        "نامه " + (span + 1) + " از " + perLetter + "   •   "
        + (this.template.IsGroup ? group.Count + " نفر" : group[0].Name)
        + "   •   دوبار کلیک: بزرگ");
      return LetterBuilder.Page(letter, LetterDb.Paper(this.template.PaperId), number);
    }

    private void PreviewCurrent()
    {
      var page = this.CurrentPage();
      if (page != null)
      {
        LetterPrint.Preview(this, new List<LetterPage> { page }, this.Text, null);
      }
    }

    private void PreviewAll()
    {
      // Unlike the live preview, this validates with prompts and builds every letter. Page numbers
      // are proposals starting at nextNumber, and nothing is saved.
      var input = this.Input(true, null);
      if (input == null || this.recipients.Count == 0)
      {
        return;
      }
      this.Cursor = Cursors.WaitCursor;
      List<LetterPage> pages;
      try
      {
        var letters = LetterBuilder.Build(input);
        var paper = LetterDb.Paper(this.template.PaperId);
        var title = this.Title;
        pages = letters.Select((l, i) => LetterBuilder.Page(
          l, paper, title == null ? string.Empty : LetterDb.NumberText(title.Prefix, this.nextNumber + i))).ToList();
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
      // LetterPrint.AskBackground can cancel. When it returns false, no preview window opens.
      if (!LetterPrint.AskBackground(this, this.Text, pages))
      {
        return;
      }
      LetterPrint.Preview(this, pages, "پیش‌نمایش پیش از صدور", null);
    }

    #endregion

    #region عملیات

    /// <summary>فرم تازه (پیش از صدور): گیرنده‌ها و مقدارها پاک؛ قالب می‌ماند</summary>
    private void Clear(bool ask)
    {
      // اگر گیرنده‌ای هست و هنوز صادر نشده، پیش از پاک کردن پرسیده می‌شود
      if (ask && this.recipients.Count > 0 && !this.issued
        && AppMessageBox.Show(this, "گیرنده‌ها و مقدارهای این صدور پاک شوند؟", this.Text,
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
      {
        return;
      }
      this.recipients.Clear();
      this.issued = false;
      this.bodyOverride = null;
      // Setting these dates raises PeriodChanged for each box. The day count is set before them,
      // so the end date is derived from today plus one day.
      clsDateInput.SetDate(this.mskDate, clsDateInput.Today);
      this.txtDays.Text = "1";
      clsDateInput.SetDate(this.mskFrom, clsDateInput.Today);
      clsDateInput.SetDate(this.mskTo, clsDateInput.Today);
      foreach (var combo in this.sharedPersons.Values)
      {
        combo.SelectedIndex = 0;
      }
      this.txtOrigin.Text = this.txtDestination.Text = this.txtPurpose.Text = this.txtDescription.Text = string.Empty;
      this.cmbVehicle.Text = string.Empty;
      // Shared boxes return to their template defaults, and fields not found in the template are
      // emptied.
      foreach (var kv in this.sharedBoxes)
      {
        var field = this.template == null ? null : this.template.Fields.FirstOrDefault(f => f.Name == kv.Key);
        kv.Value.Text = field == null ? string.Empty : field.Default;
      }
      if (this.template != null)
      {
        this.txtSubject.Text = this.template.Subject;
        this.txtAttachment.Text = this.template.Attachment;
      }
      this.lblBodyNote.Visible = false;
      this.FillGrid();
    }

    /// <summary>
    /// Edits the body for this issue only. The template itself is not changed, and form-mode
    /// templates are refused because they have no body.
    /// </summary>
    private void EditBody()
    {
      if (this.template == null)
      {
        return;
      }
      if (this.template.Mode == TemplateMode.Form)
      {
        AppMessageBox.Show(this, "قالب فرم متن ندارد؛ کادرهای آن را در «قالب‌ها» تغییر دهید.",
          this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }
      using (var form = new frmLetterBodyEdit(
        "متن این صدور: " + this.template.Name, this.bodyOverride ?? this.template.Body,
        LetterDb.Paper(this.template.PaperId), this.template))
      {
        form.AllowRevert = this.bodyOverride != null; // بازگشت به متن قالب فقط وقتی متن این صدور تغییر کرده
        if (form.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }
        // Reverting sets the override back to null, which means the template body. Otherwise the
        // edited RTF replaces the body for this issue.
        this.bodyOverride = form.Reverted ? null : form.Rtf;
      }
      this.lblBodyNote.Visible = this.bodyOverride != null;
      this.SchedulePreview();
    }

    /// <summary>
    ///   صدور واقعی: برای هر گیرنده یک نامه با شماره پشت سر هم در همان سرفصل قالب،
    ///   و برای نامهٔ گروهی یک نامه برای هر گروه.
    /// </summary>
    private bool issued;

    private void Issue(bool print)
    {
      // Checked because F2 and F4 arrive through ProcessCmdKey and would otherwise bypass a
      // disabled button.
      if (!this.btnIssue.Enabled)
      {
        return;
      }
      var input = this.Input(true, null);
      if (input == null)
      {
        return;
      }
      var title = this.Title;
      if (title == null)
      {
        AppMessageBox.Show(this, "سرفصل این قالب پیدا نشد (شاید حذف شده)؛ در «قالب‌ها» سرفصل قالب را انتخاب کنید.",
          this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }
      // A blank name stops the issue and moves the cursor to that row. Input has already ended any
      // pending cell edit.
      var blank = this.recipients.FindIndex(r => r.Name.Trim().Length == 0);
      if (blank >= 0)
      {
        AppMessageBox.Show(this, clsDigits.Convert("نام گیرنده ردیف " + (blank + 1) + " خالی است."), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        this.grid.CurrentCell = this.grid.Rows[blank].Cells["clmName"];
        return;
      }
      // پیش از صدور، کد ملی‌های نامعتبر گوشزد می‌شوند
      var badCodes = this.recipients
        .Where(r => LetterDb.NormalizeCode(r.NationalCode).Length > 0 && !LetterDb.IsValidNationalCode(r.NationalCode))
        .Select(r => r.Name)
        .ToList();
      // At most 15 names are listed, with "..." added after them. The default answer is No.
      if (badCodes.Count > 0 && AppMessageBox.Show(this,
        "کد ملی این اشخاص معتبر نیست:\n" + string.Join("، ", badCodes.Take(15)) + (badCodes.Count > 15 ? " ..." : string.Empty)
        + "\n\nبا همین کدها صادر شود؟", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
      {
        return;
      }
      var count = LetterBuilder.LetterCount(this.template, this.recipients.Count);
      // A single letter is issued without asking. For more than one, confirmation is requested
      // with Yes as the default.
      if (count > 1 && AppMessageBox.Show(this, clsDigits.Convert(
        count + " " + LetterKit.KindName(this.template.Kind) + " با قالب «" + this.template.Name + "» صادر شود؟"),
        this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
      {
        return;
      }

      this.Cursor = Cursors.WaitCursor;
      List<Letter> letters;
      try
      {
        letters = LetterBuilder.Build(input);
        // The cursor is restored in the finally block on both the failure return and any
        // exception.
        if (!LetterDb.Issue(title, letters))
        {
          LetterKit.Say(this.lblMessage, "صادر نشد.", false);
          return;
        }
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
      this.issued = true; // نامهٔ صادرشده دیگر پیش‌نویس نیست
      // The draft recovery is told that this form's state has been saved.
      clsDraftRecovery.Saved(this);
      var range = letters.Count == 1
        ? "شماره " + letters[0].NumberText
        : "شماره " + letters[0].NumberText + " تا " + letters[letters.Count - 1].NumberText;
      LetterKit.Say(this.lblMessage, letters.Count + " " + LetterKit.KindName(this.template.Kind) + " صادر شد، " + range + ".", true);
      if (print)
      {
        var paper = LetterDb.Paper(this.template.PaperId);
        var copies = Math.Max(1, this.PrintCopies);
        // Copies of each letter are kept together. With 2 letters and 2 copies, the order is L1,
        // L1, L2, L2. PrintCopies starts at 0, so Max lifts it to 1.
        var pages = letters
          .SelectMany(l => Enumerable.Range(0, copies).Select(i => LetterBuilder.Page(l, paper, l.NumberText)))
          .ToList();
        if (LetterPrint.AskBackground(this, this.Text, pages))
        {
          LetterPrint.Print(this, pages, this.template.Name, LetterDb.MarkPrinted);
        }
      }
      // برای نامهٔ تازه، فرم را پاک می‌گذاریم تا مقدار نامهٔ قبل اشتباهی دوباره صادر نشود
      this.Clear(false);
      this.issued = false;
      this.ApplyTemplate(false);
      LetterKit.Say(this.lblMessage, letters.Count + " " + LetterKit.KindName(letters[0].Kind)
        + " صادر شد، " + range + ".", true);
    }

    /// <summary>
    /// The template list is reloaded after the dialog closes, so edits, deletions and new templates
    /// show at once. The previous template is reselected when it still qualifies.
    /// </summary>
    private void ManageTemplates()
    {
      var wanted = this.template == null ? 0 : this.template.Id;
      using (var form = new frmLetterTemplates(wanted))
      {
        form.StartPosition = FormStartPosition.CenterParent;
        form.ShowInTaskbar = false;
        form.ShowDialog(this);
      }
      this.LoadTemplates(wanted);
    }

    private void OpenBook()
    {
      // Opened modelessly, owned by this form's owner when there is one.
      var form = new frmLetterList();
      form.Show(this.Owner ?? this);
    }

    #endregion

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      switch (keyData)
      {
        case Keys.F2:
          this.Issue(false);
          return true;
        case Keys.F4:
          this.Issue(true);
          return true;
        case Keys.F6:
          this.PreviewAll();
          return true;
        case Keys.F8:
          this.OpenBook();
          return true;
        // Insert opens the persons dialog unless the focus is in a text box whose parent is not
        // the grid, in which case the key passes through normally.
        case Keys.Insert:
          if (!(this.ActiveControl is TextBoxBase) || this.ActiveControl.Parent == this.grid)
          {
            this.AddPersons();
            return true;
          }
          break;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      // The timer and the last rendered bitmap are both owned by this form and are released here.
      this.previewTimer.Dispose();
      if (this.picPreview.Image != null)
      {
        this.picPreview.Image.Dispose();
      }
      base.OnFormClosed(e);
    }

    #region پیش‌نویس

    /// <summary>
    /// A draft exists only while there are recipients that have not yet been issued.
    /// </summary>
    internal bool HasDraft
    {
      get
      {
        return this.recipients.Count > 0 && !this.issued;
      }
    }

    /// <summary>
    /// Returns null when there is no draft. Registered recipients are saved by id with their name
    /// and code, and LoadDraft reads their details again from the persons list.
    /// </summary>
    string IDraftForm.SaveDraft()
    {
      if (!this.HasDraft)
      {
        return null;
      }
      var xml = new System.Xml.Linq.XElement("issue");
      xml.Add(new System.Xml.Linq.XAttribute("template", this.template == null ? 0 : this.template.Id));
      xml.Add(new System.Xml.Linq.XElement("date", this.mskDate.Text));
      xml.Add(new System.Xml.Linq.XElement("subject", this.txtSubject.Text));
      xml.Add(new System.Xml.Linq.XElement("attachment", this.txtAttachment.Text));
      xml.Add(new System.Xml.Linq.XElement("description", this.txtDescription.Text));
      xml.Add(new System.Xml.Linq.XElement("origin", this.txtOrigin.Text));
      xml.Add(new System.Xml.Linq.XElement("destination", this.txtDestination.Text));
      xml.Add(new System.Xml.Linq.XElement("from", this.mskFrom.Text));
      xml.Add(new System.Xml.Linq.XElement("to", this.mskTo.Text));
      xml.Add(new System.Xml.Linq.XElement("days", this.txtDays.Text));
      xml.Add(new System.Xml.Linq.XElement("vehicle", this.cmbVehicle.Text));
      xml.Add(new System.Xml.Linq.XElement("purpose", this.txtPurpose.Text));
      foreach (var kv in this.sharedPersons)
      {
        xml.Add(new System.Xml.Linq.XElement("person",
          new System.Xml.Linq.XAttribute("name", kv.Key),
          new System.Xml.Linq.XAttribute("id", LetterKit.SelectedId(kv.Value))));
      }
      if (this.bodyOverride != null)
      {
        xml.Add(new System.Xml.Linq.XElement("body", this.bodyOverride));
      }
      foreach (var kv in this.sharedBoxes)
      {
        // Shared values are keyed by field name, so LoadDraft can match them after the template
        // has been rebuilt.
        xml.Add(new System.Xml.Linq.XElement("shared", new System.Xml.Linq.XAttribute("name", kv.Key), kv.Value.Text));
      }
      foreach (var r in this.recipients)
      {
        var node = new System.Xml.Linq.XElement("r",
          new System.Xml.Linq.XAttribute("id", r.CustomerId),
          new System.Xml.Linq.XAttribute("name", r.Name),
          new System.Xml.Linq.XAttribute("code", r.NationalCode));
        foreach (var field in r.Custom)
        {
          node.Add(new System.Xml.Linq.XElement("c", new System.Xml.Linq.XAttribute("name", field.Key), field.Value ?? string.Empty));
        }
        foreach (var extra in r.Extra)
        {
          node.Add(new System.Xml.Linq.XElement("x", new System.Xml.Linq.XAttribute("name", extra.Key), extra.Value ?? string.Empty));
        }
        xml.Add(node);
      }
      return xml.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
    }

    /// <summary>
    /// The template is loaded first, so its shared boxes and person combos exist before saved
    /// values are matched to them by name. Names that no longer exist are ignored.
    /// </summary>
    void IDraftForm.LoadDraft(string state)
    {
      var xml = System.Xml.Linq.XElement.Parse(state);
      // The saved id also becomes the selected template, and its defaults are then overwritten by
      // the stored texts below.
      this.LoadTemplates((int)xml.Attribute("template"));
      Func<string, string> value = n => (string)xml.Element(n) ?? string.Empty;
      this.mskDate.Text = value("date");
      this.txtSubject.Text = value("subject");
      this.txtAttachment.Text = value("attachment");
      this.txtDescription.Text = value("description");
      this.txtOrigin.Text = value("origin");
      this.txtDestination.Text = value("destination");
      // هنگام بازگرداندن، تاریخ‌ها و تعداد روز یکدیگر را تغییر ندهند
      this.periodBusy = true;
      this.txtDays.Text = value("days");
      this.mskFrom.Text = value("from");
      this.mskTo.Text = value("to");
      this.periodBusy = false;
      foreach (var node in xml.Elements("person"))
      {
        ComboBox combo;
        if (this.sharedPersons.TryGetValue((string)node.Attribute("name") ?? string.Empty, out combo))
        {
          LetterKit.Select(combo, (long)node.Attribute("id"));
        }
      }
      this.cmbVehicle.Text = value("vehicle");
      this.txtPurpose.Text = value("purpose");
      // A missing body element gives null, which means the template body is used.
      this.bodyOverride = (string)xml.Element("body");
      this.lblBodyNote.Visible = this.bodyOverride != null;
      foreach (var node in xml.Elements("shared"))
      {
        TextBox box;
        if (this.sharedBoxes.TryGetValue((string)node.Attribute("name") ?? string.Empty, out box))
        {
          box.Text = node.Value;
        }
      }
      // مشخصات اشخاص ثبت‌شده از فهرست اشخاص به‌روز خوانده می‌شود
      var nodes = xml.Elements("r").ToList();
      // Ids not returned by PersonsByIds, and all free entries, are rebuilt from the saved name
      // and code attributes.
      var persons = LetterDb.PersonsByIds(nodes.Select(r => (long)r.Attribute("id")).Where(i => i != 0))
        .ToDictionary(p => p.CustomerID);
      this.recipients.Clear();
      foreach (var node in nodes)
      {
        var id = (long)node.Attribute("id");
        var r = id == 0 || !persons.ContainsKey(id)
          ? new Recipient { Name = (string)node.Attribute("name") ?? string.Empty, NationalCode = (string)node.Attribute("code") ?? string.Empty }
          : Recipient.From(persons[id]);
        foreach (var field in node.Elements("c"))
        {
          r.Custom[(string)field.Attribute("name") ?? string.Empty] = field.Value;
        }
        foreach (var extra in node.Elements("x"))
        {
          r.Extra[(string)extra.Attribute("name") ?? string.Empty] = extra.Value;
        }
        this.recipients.Add(r);
      }
      // One FillGrid call shows all restored recipients and updates the numbers and preview.
      this.FillGrid();
    }

    /// <summary>
    /// Gives the template name, when there is one, and the recipient count.
    /// </summary>
    internal string DraftSummary()
    {
      return (this.template == null ? string.Empty : this.template.Name + "، ")
        + clsDigits.Convert(this.recipients.Count + " گیرنده");
    }

    #endregion
  }
}
