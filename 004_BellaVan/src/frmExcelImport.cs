/*
 * Runs a four-page Windows Forms wizard, pages 0 to LastStep, that turns the rows of one
 * spreadsheet sheet into checked import rows and hands them to clsExcelImport.Run. clsExcelReader
 * reads the chosen sheet whole into sheetRows. Union caches the header row and the rows beneath it
 * as clsExcelImport unifies them, and the later pages read columns through that cache, the field
 * map held in grdMap and the layout picked in cmbLayout. GoTo is the only place the visible page
 * changes, and it runs a page's checks and preparation only when moving forward, so
 * PrepareMapping, PrepareGroups and PrepareRows each work from the choices made on the pages
 * before them. Choosing a file, sheet or header row resets mappedTarget so the mapping grid is
 * rebuilt on the next forward move. groupChoices carries each file group's chosen target between
 * pages until a new file is opened or a save completes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
	// Wizard for importing customers or products from an Excel sheet. Four steps: pick the file and
	// the header row; match each program field to an Excel column (a field with no matching column
	// can still be filled with a constant or a default); choose the program group for every group
	// found in the file; then check every row (new / updated / skipped, with warnings) before
	// anything is saved. A sample Excel template to fill in is available from the first step.
	internal sealed class frmExcelImport : Form
	{
		/// <summary>
		/// First item of the column combo; MappedColumn subtracts one from an item's index, so this
		/// entry reads as -1 (not mapped) and sheet column 0 sits at index 1.
		/// </summary>
		private const string NotMapped = "— وصل نیست —";

		/// <summary>
		/// Index of the visible page, 0 to LastStep; only GoTo assigns it, after that move's checks
		/// have passed.
		/// </summary>
		private int step;
		private string filePath;
		/// <summary>
		/// Raw cells of the selected sheet, one array per row, rows possibly of different lengths;
		/// always replaced with a new list rather than edited, which is what lets Union detect a
		/// change by reference.
		/// </summary>
		private List<string[]> sheetRows = new List<string[]>();
		/// <summary>
		/// Column titles of the unified tables from Union; they feed the column combo entries,
		/// AutoMap, ColumnText and the saved mapping profile.
		/// </summary>
		private List<string> headers = new List<string>();
		private List<ImportField> fields = new List<ImportField>();
		private List<ImportRow> preparedRows;                  // checked rows, ready to save
		private ImportOptions preparedOptions;                 // the options used when checking
		/// <summary>
		/// Compared with Target by PrepareMapping; it is reset to -1 whenever the file, sheet or
		/// header row changes so that the mapping grid and options are rebuilt on the next move to
		/// the mapping page.
		/// </summary>
		private ImportTarget mappedTarget = (ImportTarget)(-1);
		/// <summary>
		/// True while clsExcelImport.Run is working; the FormClosing handler cancels any close
		/// request while it is set.
		/// </summary>
		private bool busy;

		// People: parent account id; products use the group combo box.
		private long customerParentId;

		/// <summary>
		/// Collapsible section headers; FitPreview reads and closes typeBar, and groupBar's Toggled
		/// event re-runs ShowGroupParts.
		/// </summary>
		private SectionBar typeBar, fileBar, mapBar, groupBar;
		/// <summary>
		/// The type-choice card, whose height FitPreview subtracts when deciding whether the
		/// preview still has room.
		/// </summary>
		private Card typeCardHost;
		/// <summary>
		/// Whether the current layout produced any file groups; with groupBar's open state it
		/// decides what ShowGroupParts shows.
		/// </summary>
		private bool groupsAny;

		private readonly Label lblStep = UiKit.Label("", bold: true);
		private readonly Label lblStepHint = UiKit.Label("", muted: true);
		private readonly Panel pnlFile = new Panel { Dock = DockStyle.Fill, BackColor = Color.Transparent };
		private readonly Card pnlMap = new Card { Dock = DockStyle.Fill };
		private readonly Card pnlGroups = new Card { Dock = DockStyle.Fill };
		private readonly Card pnlCheck = new Card { Dock = DockStyle.Fill };

		// Reusable visual pieces.
		private readonly StepBar stepBar = new StepBar();
		/// <summary>
		/// Header badge that GoTo fills with "step n of 4" text.
		/// </summary>
		private readonly Pill lblBadge = new Pill();
		/// <summary>
		/// Target reads only optProduct.Checked, so any state where the product tile is unchecked
		/// counts as a customer import.
		/// </summary>
		private readonly ChoiceTile optCustomer = new ChoiceTile { Title = "اشخاص", Subtitle = "مشتری، تأمین‌کننده و طرف حساب‌ها", Glyph = "\uE716", Checked = true };
		private readonly ChoiceTile optProduct = new ChoiceTile { Title = "کالا و خدمات", Subtitle = "کالاها، خدمات و موجودی اول دوره", Glyph = "\uE8EC" };
		/// <summary>
		/// Drop target for spreadsheet files; WireDrop sets Hot while an acceptable file hovers,
		/// and ShowFile sets HasFile.
		/// </summary>
		private readonly DropZone dropZone = new DropZone { Dock = DockStyle.Top, Height = 96 };
		private readonly Label lblDropTitle = new Label
		{
			AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.BottomLeft,
			UseMnemonic = false, AutoEllipsis = true, BackColor = Color.Transparent
		};
		private readonly Label lblDropSub = new Label
		{
			AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.TopLeft,
			UseMnemonic = false, AutoEllipsis = true, BackColor = Color.Transparent, ForeColor = UiKit.Muted
		};
		private readonly Label lblEmpty = new Label
		{
			AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter,
			ForeColor = UiKit.Muted, BackColor = Color.White,
			Text = "هنوز فایلی انتخاب نشده است؛ پیش‌نمایش سطرهای فایل اینجا نشان داده می‌شود."
		};

		// Step 1
		private readonly ComboBox cmbSheet = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
		/// <summary>
		/// One-based sheet row holding the column titles; 0 means the sheet has no header row, and
		/// HeaderIndex turns the value into a zero-based index.
		/// </summary>
		private readonly NumericUpDown numHeaderRow = new NumericUpDown { Minimum = 0, Maximum = 50, Value = 1, Width = 70 };
		/// <summary>
		/// Preview grid, filled by FillRawGrid with at most 50 rows and 100 columns.
		/// </summary>
		private readonly DataGridView grdRaw = UiKit.Grid();
		/// <summary>
		/// Its SelectedIndex is cast straight to GroupLayoutMode in CurrentLayout, so items and
		/// enum values pair up by position.
		/// </summary>
		private readonly ComboBox cmbLayout = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 420 };
		/// <summary>
		/// Shows the sheet-structure summary that PrepareGroups reads from the applied layout.
		/// </summary>
		private readonly Label lblLayout = new Label { AutoSize = false, Dock = DockStyle.Top, Height = 26, ForeColor = UiKit.Muted, BackColor = Color.Transparent, UseMnemonic = false };

		// Step 2
		private readonly DataGridView grdMap = UiKit.Grid();
		/// <summary>
		/// Holds NotMapped followed by one ColumnText entry per unified header; a cell's text is
		/// turned back into a column number by MappedColumn.
		/// </summary>
		private readonly DataGridViewComboBoxColumn colColumn = new DataGridViewComboBoxColumn { Name = "column", HeaderText = "ستون اکسل", FillWeight = 28, FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox };
		/// <summary>
		/// Four auto-sized columns filled by AddOption as label/control pairs; cleared and rebuilt
		/// by BuildOptions.
		/// </summary>
		private readonly TableLayoutPanel tblOptions = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 4, Padding = new Padding(0, 0, 0, 8) };
		/// <summary>
		/// Its SelectedIndex is cast to DuplicateAction in CurrentOptions, so the item order
		/// follows that enum.
		/// </summary>
		private readonly ComboBox cmbDuplicates = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
		private readonly Button btnDuplicateKeys = UiKit.Button("انتخاب فیلدها...", false);
		private readonly Label lblDuplicateKeys = UiKit.Label("", muted: true);
		/// <summary>
		/// Field keys that together mark a person as a duplicate; loaded once per target and
		/// changed only through PickDuplicateKeys.
		/// </summary>
		private List<string> duplicateKeys = new List<string>();
		/// <summary>
		/// The target for which duplicateKeys was last loaded; null until the first load, so the
		/// first customer options build always reads the stored keys.
		/// </summary>
		private ImportTarget? duplicateKeysTarget;
		/// <summary>
		/// Its caption is set per target by BuildOptions; its state becomes CreateMissingLookups.
		/// </summary>
		private readonly CheckBox chkCreateLookups = new CheckBox { Text = "واحد، شرکت و هویت تعریف‌نشده تعریف شوند", AutoSize = true, Checked = true };
		/// <summary>
		/// Product group for rows without a group: id 0 for none, NewGroupId for a pending new
		/// group, positive ids for existing groups, and -2 for the entry that asks for a new name.
		/// </summary>
		private readonly ComboBox cmbGroup = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
		/// <summary>
		/// Shows the chosen parent account for people; SetParent keeps it in step with
		/// customerParentId.
		/// </summary>
		private readonly TextBox txtParent = new TextBox { ReadOnly = true, Width = 230, BackColor = Color.White };
		private readonly Button btnPickParent = UiKit.Button("انتخاب سرگروه...", false);
		private readonly Button btnMainLevel = UiKit.Button("گروه اصلی", false);
		/// <summary>
		/// The three default combos change meaning with the target: identity, account type and
		/// person type for people, or product type, unit and stock repository for products.
		/// </summary>
		private readonly ComboBox cmbDefault1 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
		private readonly ComboBox cmbDefault2 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
		private readonly ComboBox cmbDefault3 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
		private readonly Label lblDefault1 = UiKit.Label("");
		private readonly Label lblDefault2 = UiKit.Label("");
		private readonly Label lblDefault3 = UiKit.Label("");

		// Step 3
		private readonly Label lblGroup = UiKit.Label("");
		/// <summary>
		/// Rebuilt by PrepareGroups with the label plus either the parent picker (people) or
		/// cmbGroup (products).
		/// </summary>
		private readonly FlowLayoutPanel pnlGroupTop = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, WrapContents = true, Padding = new Padding(0, 2, 0, 6) };
		private readonly DataGridView grdGroups = UiKit.Grid();
		/// <summary>
		/// Each cell holds a display text; targetIds turns it back into an id when TargetChanged
		/// runs.
		/// </summary>
		private readonly DataGridViewComboBoxColumn colTarget = new DataGridViewComboBoxColumn { Name = "target", HeaderText = "ذخیره در گروه برنامه", FillWeight = 40, FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox };
		/// <summary>
		/// Same entries as colTarget except the search entry; ApplyToAll copies its choice into
		/// every row.
		/// </summary>
		private readonly ComboBox cmbBulk = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
		private readonly Label lblNoGroups = UiKit.Label("", muted: true);
		// Display text -> stored id for the target dropdown.
		private readonly Dictionary<string, long> targetIds = new Dictionary<string, long>();
		/// <summary>
		/// File group key mapped to the chosen target id: NewGroupId means a new group with the
		/// same name, 0 means the place chosen for ungrouped rows, and a positive value is an
		/// existing group or account. It is copied into ImportOptions.GroupMap and stored as the
		/// group profile when rows are checked.
		/// </summary>
		private readonly Dictionary<string, long> groupChoices = new Dictionary<string, long>();
		/// <summary>
		/// Existing groups of the target, with ByName (group key to id) and Text (id to display
		/// text); null until PrepareGroups first succeeds.
		/// </summary>
		private clsExcelImport.GroupLookup groupLookup;
		/// <summary>
		/// Display texts for NewGroupId and 0, set by PrepareGroups because the default text
		/// depends on the target.
		/// </summary>
		private string textNew, textDefault;
		/// <summary>
		/// Offered to people only; choosing it opens an account search instead of storing a target.
		/// </summary>
		private const string TextSearch = "جستجوی حساب دیگر...";
		/// <summary>
		/// SearchId marks the search entry in targetIds; NewGroupId means "create a group with this
		/// name". cmbGroup also uses the literal -2 for its define-a-new-group entry.
		/// </summary>
		private const long SearchId = -2, NewGroupId = -1;
		/// <summary>
		/// Name of the product group to create at save time; while set, FillGroups lists it with
		/// NewGroupId and CurrentOptions passes it on when that entry is selected.
		/// </summary>
		private string newGroupName;

		// Step 4
		private readonly DataGridView grdCheck = UiKit.Grid();
		/// <summary>
		/// Counts of every prepared row by state, whatever the filter shows.
		/// </summary>
		private readonly Label lblSummary = UiKit.Label("", bold: true);
		/// <summary>
		/// Item index is read by the switch in FillCheckGrid; 0 shows all rows.
		/// </summary>
		private readonly ComboBox cmbFilter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
		/// <summary>
		/// Shown only while busy; the Run callback sets its range and value.
		/// </summary>
		private readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Bottom, Height = 8, Visible = false };

		// The header row and the tables below it, unified to the program fields (see Union).
		private clsExcelImport.TableUnion unionCache;
		/// <summary>
		/// The three fields below are the cache keys for unionCache; unionHeader starts at
		/// int.MinValue, which HeaderIndex (never below -1) cannot equal, so the first call always
		/// builds.
		/// </summary>
		private List<string[]> unionSheet;
		private int unionHeader = int.MinValue;
		private ImportTarget unionTarget;

		private readonly Button btnBack = UiKit.Button("مرحله قبل", false);
		private readonly Button btnNext = UiKit.Button("مرحله بعد");
		private readonly Button btnSave = UiKit.Button("ثبت اطلاعات");
		private readonly Button btnClose = UiKit.Button("بستن", false);

		/// <summary>
		/// Grid cell where the next AddOption pair goes; AddOption resets both when the options
		/// table is empty.
		/// </summary>
		private int optionRow, optionCol;

		/// <summary>
		/// Index of the last page; there are LastStep + 1 pages and both title arrays are indexed
		/// by step.
		/// </summary>
		private const int LastStep = 3;

		private static readonly string[] StepTitles =
		{
			"نوع اطلاعات و فایل اکسل",
			"وصل ستون‌های اکسل به فیلدهای برنامه",
			"گروه‌ها: هر گروه فایل در کدام گروه برنامه ذخیره شود",
			"بررسی سطرها و ثبت"
		};
		/// <summary>
		/// Short page names shown by stepBar, in page order.
		/// </summary>
		private static readonly string[] StepShort = { "فایل", "وصل ستون‌ها", "گروه‌ها", "بررسی و ثبت" };

		/// <summary>
		/// Opens with the customer tile chosen.
		/// </summary>
		public frmExcelImport()
			: this(ImportTarget.Customer)
		{
		}

		/// <summary>
		/// The target only preselects a tile; OnShown may switch it when the user is not allowed to
		/// open one of the kinds.
		/// </summary>
		public frmExcelImport(ImportTarget target)
		{
			UiKit.Form(this, "ورود اطلاعات اولیه از اکسل", new Size(1040, 770));

			// Limits the form to the working area of the screen under the mouse; on a 1366 x 728
			// area the 1040 x 770 form becomes 1040 x 728 with a minimum of 880 x 640.
			var screen = Screen.FromPoint(Cursor.Position).WorkingArea;
			MinimumSize = new Size(Math.Min(880, screen.Width), Math.Min(640, screen.Height));
			Size = new Size(Math.Min(Width, screen.Width), Math.Min(Height, screen.Height));

			// The fonts must exist before the Build* methods run, because they create fonts from
			// baseFont.FontFamily.
			string family = PickFamily();
			baseFont = new Font(family, 9F);
			boldFont = new Font(family, 9F, FontStyle.Bold);
			(target == ImportTarget.Product ? optProduct : optCustomer).Checked = true;

			// --- header ------------------------------------------------------
			var pnlHeader = new Card { Dock = DockStyle.Top, Height = 78, Padding = new Padding(16, 10, 16, 10) };
			// Icon tile docked right in the header card; the glyph and fill are kept as given.
			var icon = new IconTile { Dock = DockStyle.Right, Width = 60, Glyph = "\uE9F9", Fill = Color.FromArgb(22, 163, 74) };
			lblStep.Font = new Font(family, 13F, FontStyle.Bold);
			lblStep.Dock = DockStyle.Top;
			lblStep.AutoSize = false;
			lblStep.Height = 32;
			lblStep.TextAlign = ContentAlignment.BottomLeft;
			lblStep.Padding = new Padding(0, 0, 8, 0);
			lblStepHint.Dock = DockStyle.Fill;
			lblStepHint.AutoSize = false;
			lblStepHint.TextAlign = ContentAlignment.TopLeft;
			lblStepHint.Padding = new Padding(0, 4, 8, 0);
			lblBadge.Dock = DockStyle.Left;
			lblBadge.Width = 112;
			var badgeBox = new Panel { Dock = DockStyle.Left, Width = 124, Padding = new Padding(0, 14, 12, 14), BackColor = Color.Transparent };
			badgeBox.Controls.Add(lblBadge);
			pnlHeader.Controls.Add(lblStepHint);
			pnlHeader.Controls.Add(lblStep);
			pnlHeader.Controls.Add(icon);
			pnlHeader.Controls.Add(badgeBox);

			// --- step indicator ---------------------------------------------
			var pnlProgress = new Card { Dock = DockStyle.Top, Height = 56, Padding = new Padding(8, 0, 8, 0) };
			stepBar.Dock = DockStyle.Fill;
			pnlProgress.Controls.Add(stepBar);

			// --- footer buttons ---------------------------------------------
			var footer = new Panel { Dock = DockStyle.Bottom, Height = 68, BackColor = Color.White, Padding = new Padding(20, 14, 20, 14) };
			// Draws a one-pixel border along the footer's top edge on every paint.
			footer.Paint += delegate (object sender, PaintEventArgs e)
			{
				using (var pen = new Pen(UiKit.Border))
					e.Graphics.DrawLine(pen, 0, 0, footer.Width, 0);
			};
			var pnlRight = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, WrapContents = false, BackColor = Color.Transparent };
			btnSave.Name = "btnSave";
			btnNext.Name = "btnNext";
			btnBack.Name = "btnBack";
			btnClose.Name = "btnClose";
			// Same height for the four footer buttons; Save gets 150 pixels wide, the others 128.
			foreach (Button b in new[] { btnSave, btnNext, btnBack, btnClose })
			{
				b.AutoSize = false;
				b.Size = new Size(b == btnSave ? 150 : 128, 40);
				b.Margin = new Padding(0, 0, 10, 0);
			}
			// The footer buttons flow left to right in the order Save, Next, Back, Close; GoTo
			// hides Next or Save depending on the page.
			var pnlLeft = new FlowLayoutPanel { Dock = DockStyle.Left, AutoSize = true, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.No, WrapContents = false, BackColor = Color.Transparent };
			btnBack.Margin = new Padding(0);
			btnNext.Margin = new Padding(0, 0, 10, 0);
			btnSave.Margin = new Padding(0, 0, 10, 0);
			pnlLeft.Controls.Add(btnSave);
			pnlLeft.Controls.Add(btnNext);
			pnlLeft.Controls.Add(btnBack);
			btnBack.Margin = new Padding(0, 0, 36, 0);   // far from Close
			btnClose.Margin = new Padding(0, 0, 0, 0);
			pnlLeft.Controls.Add(btnClose);
			footer.Controls.Add(pnlRight);
			footer.Controls.Add(pnlLeft);

			// --- step panels ------------------------------------------------
			BuildFileStep();
			BuildMapStep();
			BuildGroupStep();
			BuildCheckStep();

			foreach (Card card in new[] { pnlMap, pnlGroups, pnlCheck })
				card.Padding = new Padding(16);

			// All four page panels fill the same space; GoTo shows one at a time through Visible.
			var content = new Panel { Dock = DockStyle.Fill, BackColor = Color.Transparent };
			content.Controls.Add(pnlCheck);
			content.Controls.Add(pnlGroups);
			content.Controls.Add(pnlMap);
			content.Controls.Add(pnlFile);

			// Top-docked controls added later sit above those added earlier, so from the top down
			// the order is header, gap, step bar, gap, and content fills the rest.
			var wrap = new Panel { Dock = DockStyle.Fill, Padding = new Padding(20, 16, 20, 16), BackColor = Color.Transparent };
			wrap.Controls.Add(content);
			wrap.Controls.Add(Gap(12));
			wrap.Controls.Add(pnlProgress);
			wrap.Controls.Add(Gap(12));
			wrap.Controls.Add(pnlHeader);

			Controls.Add(wrap);
			// The progress bar docks bottom above the footer because it is added before the
			// footer.
			Controls.Add(progress);
			Controls.Add(footer);

			// Runs after every control has been added, so ApplyFonts reaches the whole tree.
			StyleButtons();
			ApplyFonts(this);

			// GoTo ignores targets outside 0..LastStep, so Back on the first page and Next on the
			// last do nothing.
			btnBack.Click += delegate { GoTo(step - 1); };
			btnNext.Click += delegate { GoTo(step + 1); };
			btnSave.Click += delegate { SaveClicked(); };
			btnClose.Click += delegate { Close(); };
			// Blocks closing while an import is running, including the title-bar close.
			FormClosing += delegate (object sender, FormClosingEventArgs e)
			{
				if (busy)
					e.Cancel = true;
			};

			// From step 0 to target 0 no forward checks run; this only shows the first page and
			// sets the header and buttons.
			GoTo(0);
		}

		// =====================================================================
		// Step 1 — file and sheet
		// =====================================================================

		private void BuildFileStep()
		{
			// Card with the customer/product tiles; kept in typeCardHost for FitPreview.
			var pnlType = new Card { Dock = DockStyle.Top, Height = 122, Padding = new Padding(16, 10, 16, 12) };
			typeCardHost = pnlType;
			var tiles = new TableLayoutPanel
			{
				Dock = DockStyle.Fill,
				ColumnCount = 2,
				RowCount = 1,
				BackColor = Color.Transparent,
				RightToLeft = RightToLeft.No
			};
			tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			optCustomer.Dock = DockStyle.Fill;
			optProduct.Dock = DockStyle.Fill;
			optCustomer.Margin = new Padding(0, 4, 6, 0);
			optProduct.Margin = new Padding(6, 4, 0, 0);
			// The table has RightToLeft off, so the product tile takes the left column and the
			// customer tile the right.
			tiles.Controls.Add(optProduct, 0, 0);
			tiles.Controls.Add(optCustomer, 1, 0);
			// The bar collapses the tiles; its Summary gives the chosen kind as text.
			this.typeBar = new SectionBar("چه اطلاعاتی وارد شود؟",
				new Font(baseFont.FontFamily, 9.5F, FontStyle.Bold), pnlType, tiles);
			this.typeBar.Summary = () => optProduct.Checked ? "کالا و خدمات" : "اشخاص";
			pnlType.Controls.Add(tiles);
			pnlType.Controls.Add(typeBar);

			var btnBrowse = UiKit.Button("انتخاب فایل...");
			btnBrowse.Name = "btnSelectFile";
			var btnTemplate = UiKit.Button("ساخت فایل نمونه اکسل", false);
			btnTemplate.Name = "btnTemplate";
			btnBrowse.Size = new Size(170, 36);
			btnTemplate.Size = new Size(170, 36);
			btnBrowse.AutoSize = btnTemplate.AutoSize = false;
			btnBrowse.Margin = new Padding(0, 0, 0, 8);
			btnTemplate.Margin = new Padding(0);
			ButtonStyler.StyleStandard(btnBrowse);
			RoundButtonSkin.Attach(btnBrowse, UiKit.Accent, Color.FromArgb(29, 78, 216), Color.Empty, Color.White);
			// The icon follows the reading direction.
			clsIconDirection.Bind(btnBrowse, "\uE8E5", delegate (bool rtl) { btnBrowse.Image = ButtonStyler.RenderIcon("\uE8E5", Color.White, 20, rtl); });
			ButtonStyler.StyleOutline(btnTemplate);
			// The two buttons stay together inside the drop zone.
			var zoneButtons = new FlowLayoutPanel
			{
				Dock = DockStyle.Left, Width = 190, FlowDirection = FlowDirection.TopDown,
				WrapContents = false, Padding = new Padding(10, 0, 0, 0), BackColor = Color.Transparent
			};
			zoneButtons.Controls.Add(btnBrowse);
			zoneButtons.Controls.Add(btnTemplate);
			// Keeps the two buttons vertically centred in the drop zone: at the 96-pixel height
			// the top padding is (96 - 80) / 2 = 8; at any height below 80 it stays 0.
			dropZone.Resize += delegate { zoneButtons.Padding = new Padding(10, Math.Max(0, (dropZone.Height - 80) / 2), 0, 0); };

			var icon = new IconTile { Dock = DockStyle.Right, Width = 84, Glyph = "\uE8E5", Fill = Color.FromArgb(22, 163, 74), Small = false };
			var stack = new TableLayoutPanel
			{
				Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2, BackColor = Color.Transparent, Padding = new Padding(0, 14, 0, 14)
			};
			stack.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			stack.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			stack.Controls.Add(lblDropTitle, 0, 0);
			stack.Controls.Add(lblDropSub, 0, 1);

			lblDropTitle.Font = new Font(baseFont.FontFamily, 11F, FontStyle.Bold);
			lblDropTitle.ForeColor = UiKit.Ink;
			lblDropTitle.Padding = new Padding(0, 0, 4, 2);
			lblDropSub.Padding = new Padding(0, 2, 4, 0);
			dropZone.Controls.Add(stack);
			dropZone.Controls.Add(zoneButtons);
			dropZone.Controls.Add(icon);
			// Starts with the empty-zone texts; the sheet and header-row controls stay disabled
			// until FillRawGrid finds a listed sheet.
			ShowFile(null);
			cmbSheet.Enabled = numHeaderRow.Enabled = false;

			// Ten-pixel spacer inside the file card; it is passed to fileBar so it collapses with
			// the rest.
			var hint = UiKit.Label("");
			hint.Dock = DockStyle.Top;
			hint.AutoSize = false;
			hint.Height = 10;
			var sheetRow = Row();
			sheetRow.Padding = new Padding(0, 10, 0, 0);
			var lblSheetPick = UiKit.Label("برگه:", bold: true);
			var lblHeaderRow = UiKit.Label("سطر عنوان ستون‌ها:", bold: true);
			lblHeaderRow.Margin = new Padding(24, 6, 3, 3);
			lblSheetPick.Margin = new Padding(3, 6, 3, 3);
			var hintZeroRow = UiKit.Label("(۰ = فایل عنوان ستون ندارد)", muted: true);
			hintZeroRow.Margin = new Padding(3, 6, 3, 3);
			sheetRow.Controls.Add(lblSheetPick);
			sheetRow.Controls.Add(cmbSheet);
			sheetRow.Controls.Add(lblHeaderRow);
			sheetRow.Controls.Add(numHeaderRow);
			sheetRow.Controls.Add(hintZeroRow);

			var actionRow = Row();
			actionRow.Padding = new Padding(0, 4, 0, 0);
			var lblRows = UiKit.Label("گروه‌بندی سطرها:", bold: true);
			lblRows.Margin = new Padding(3, 6, 3, 3);
			// Item order must follow GroupLayoutMode, since CurrentLayout casts the index; index 0
			// is automatic detection.
			cmbLayout.Items.AddRange(new object[]
			{
				"تشخیص خودکار (چند جدول، سطر عنوان گروه، ستون گروه)",
				"هر سطر گروه خودش را در ستون گروه دارد",
				"ستون گروه فقط در اولین سطر هر گروه پر است",
				"سطر عنوان گروه، بالای کالاها/اشخاص آن گروه",
				"سطر عنوان گروه، زیر کالاها/اشخاص آن گروه"
			});
			cmbLayout.SelectedIndex = 0;
			actionRow.Controls.Add(lblRows);
			actionRow.Controls.Add(cmbLayout);

			var pnlFileTop = new Card { Dock = DockStyle.Top, Height = 240, Padding = new Padding(16, 10, 16, 8) };
			pnlFileTop.Controls.Add(actionRow);
			pnlFileTop.Controls.Add(sheetRow);
			pnlFileTop.Controls.Add(dropZone);
			pnlFileTop.Controls.Add(hint);
			// The bar collapses the spacer, drop zone, sheet row and layout row, leaving the bar
			// itself visible.
			this.fileBar = new SectionBar("فایل اکسل", new Font(baseFont.FontFamily, 9.5F, FontStyle.Bold), pnlFileTop, hint, dropZone, sheetRow, actionRow);
			// Summary is the file name plus the selected sheet, or a no-file text while filePath
			// is null.
			this.fileBar.Summary = delegate
			{
				if (filePath == null)
					return "فایلی انتخاب نشده";
				return Path.GetFileName(filePath) + (cmbSheet.SelectedItem != null ? "  ›  " + cmbSheet.SelectedItem : "");
			};
			pnlFileTop.Controls.Add(fileBar);

			// The empty-state label is brought in front of the grid; FillRawGrid toggles which of
			// the two is visible.
			var pnlPreview = new Card { Dock = DockStyle.Fill, Padding = new Padding(16, 12, 16, 14) };
			var lblPreview = UiKit.Label("پیش‌نمایش ۵۰ سطر اول فایل", bold: true);
			lblPreview.Dock = DockStyle.Top;
			lblPreview.AutoSize = false;
			lblPreview.Height = 28;
			lblPreview.TextAlign = ContentAlignment.MiddleLeft;
			grdRaw.Dock = DockStyle.Fill;
			grdRaw.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			grdRaw.SelectionMode = DataGridViewSelectionMode.CellSelect;
			Flatten(grdRaw);
			grdRaw.Visible = false;
			pnlPreview.Controls.Add(lblEmpty);
			pnlPreview.Controls.Add(grdRaw);
			pnlPreview.Controls.Add(lblPreview);
			lblEmpty.BringToFront();

			var pnlTopGap = new Panel { Dock = DockStyle.Top, Height = 12, BackColor = Color.Transparent };
			var pnlRawGap = new Panel { Dock = DockStyle.Top, Height = 12, BackColor = Color.Transparent };
			// Reverse docking order again: type card on top, then gap, file card, gap, and the
			// preview fills the rest.
			pnlFile.Controls.Add(pnlPreview);
			pnlFile.Controls.Add(pnlRawGap);
			pnlFile.Controls.Add(pnlFileTop);
			pnlFile.Controls.Add(pnlTopGap);
			pnlFile.Controls.Add(pnlType);

			// Dragging an Excel file onto the page.
			dropZone.AllowDrop = true;
			WireDrop(dropZone);
			// The file section's bar accepts drops too, so a collapsed section can still take a
			// file.
			WireDrop(fileBar);

			btnBrowse.Click += delegate { BrowseFile(); };
			btnTemplate.Click += delegate { SaveTemplate(); };
			// OpenFile sets SelectedIndex to 0 after refilling the list, which raises this event
			// and loads the first sheet.
			cmbSheet.SelectedIndexChanged += delegate { LoadSheet(); };
			// A new header row changes HeaderIndex, so Headers rebuilds the union; the mapping is
			// marked stale and the preview re-highlights rows.
			numHeaderRow.ValueChanged += delegate
			{
				headers = Headers();
				mappedTarget = (ImportTarget)(-1);
				FillRawGrid();
			};
		}

		// Dragging a spreadsheet onto the page; the same file handling as browsing it.
		private void WireDrop(Control c)
		{
			// Only children present at the time of the call are wired; controls added later do not
			// get the drop handlers.
			c.AllowDrop = true;
			c.DragEnter += delegate (object sender, DragEventArgs e)
			{
				// Accepts exactly one dropped file with a spreadsheet extension; anything else
				// shows the no-drop cursor and clears the highlight.
				var files = e.Data.GetDataPresent(DataFormats.FileDrop) ? e.Data.GetData(DataFormats.FileDrop) as string[] : null;
				bool ok = files != null && files.Length == 1 && IsSheetFile(files[0]);
				e.Effect = ok ? DragDropEffects.Copy : DragDropEffects.None;
				dropZone.Hot = ok;
			};
			c.DragLeave += delegate { dropZone.Hot = false; };
			c.DragDrop += delegate (object sender, DragEventArgs e)
			{
				dropZone.Hot = false;
				// The file is checked again on drop because DragDrop can be raised independently
				// of the DragEnter result.
				var files = e.Data.GetData(DataFormats.FileDrop) as string[];
				if (files != null && files.Length == 1 && IsSheetFile(files[0]))
					OpenFile(files[0]);
			};
			// Children too, so a drop on a label still lands on the page.
			foreach (Control child in c.Controls)
				WireDrop(child);
		}

		private static bool IsSheetFile(string path)
		{
			// Extension test ignores case; a path without an extension gives an empty string and
			// is refused.
			string ext = (Path.GetExtension(path) ?? "").ToLowerInvariant();
			return ext == ".xlsx" || ext == ".xls" || ext == ".csv" || ext == ".txt" || ext == ".tsv";
		}

		private void ShowFile(string path)
		{
			// Null shows the drop prompt; otherwise the name as title and the full path as
			// subtitle.
			if (path == null)
			{
				lblDropTitle.Text = "فایل اکسل را اینجا رها کنید";
				lblDropSub.Text = "یا «انتخاب فایل» را بزنید. xlsx بدون نیاز به نصب Office خوانده می‌شود؛ xls و CSV هم پذیرفته است.";
			}
			else
			{
				lblDropTitle.Text = Path.GetFileName(path);
				lblDropSub.Text = path;
			}
			dropZone.HasFile = path != null;
		}

		private void StyleButtons()
		{
			ButtonStyler.StyleStandard(btnNext);
			ButtonStyler.StyleStandard(btnSave);
			ButtonStyler.StyleOutline(btnBack);
			ButtonStyler.StyleOutline(btnClose);
		}

		// Vazir is not installed everywhere; fall back to Tahoma.
		private static string PickFamily()
		{
			// Vazir is tried before Vazirmatn and the first installed match wins; the installed
			// family's own spelling is returned.
			foreach (string candidate in new[] { "Vazir", "Vazirmatn" })
				foreach (FontFamily family in FontFamily.Families)
					if (string.Equals(family.Name, candidate, StringComparison.OrdinalIgnoreCase))
						return family.Name;
			return "Tahoma";
		}

		private static Panel Gap(int height)
		{
			return new Panel { Dock = DockStyle.Top, Height = height, BackColor = Color.Transparent };
		}

		// Every label, button and grid takes the chosen family.
		private readonly Font baseFont;
		private readonly Font boldFont;

		/// <summary>
		/// Replaces only fonts named Tahoma or Microsoft Sans Serif, keeping size and style, so
		/// fonts set explicitly in the constructor, such as the step title, keep their look; grids
		/// also get the base and bold fonts for cells and headers.
		/// </summary>
		private void ApplyFonts(Control root)
		{
			foreach (Control c in root.Controls)
			{
				if (c.Font.Name == "Tahoma" || c.Font.Name == "Microsoft Sans Serif")
					c.Font = new Font(baseFont.FontFamily, c.Font.Size, c.Font.Style);
				var grid = c as DataGridView;
				if (grid != null)
				{
					grid.DefaultCellStyle.Font = baseFont;
					grid.ColumnHeadersDefaultCellStyle.Font = boldFont;
				}
				if (c.HasChildren)
					ApplyFonts(c);
			}
		}

		// A list that shares the wizard's visual language: flat header band, light band on the
		// selected cells and alternating rows.
		private static void Flatten(DataGridView g)
		{
			g.BorderStyle = BorderStyle.None;
			g.ColumnHeadersHeight = 38;
			g.RowTemplate.Height = 32;
			g.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(241, 245, 249);
			g.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(51, 65, 85);
			g.ColumnHeadersDefaultCellStyle.SelectionBackColor = Color.FromArgb(241, 245, 249);
			g.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.FromArgb(51, 65, 85);
			g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(250, 251, 253);
			g.DefaultCellStyle.SelectionBackColor = Color.FromArgb(219, 234, 254);
			g.DefaultCellStyle.SelectionForeColor = UiKit.Ink;
		}

		/// <summary>
		/// Shared wrapping right-to-left row used for the option and toolbar lines.
		/// </summary>
		private static FlowLayoutPanel Row()
		{
			return new FlowLayoutPanel
			{
				Dock = DockStyle.Top, AutoSize = true, FlowDirection = FlowDirection.LeftToRight,
				RightToLeft = RightToLeft.Yes, WrapContents = true, Padding = new Padding(0, 2, 0, 2)
			};
		}

		// =====================================================================
		// Data
		// =====================================================================

		private ImportTarget Target
		{
			// Everything that depends on the kind of data reads this property, so switching tiles
			// changes fields, options and profiles on the next rebuild.
			get { return optProduct.Checked ? ImportTarget.Product : ImportTarget.Customer; }
		}

		private void BrowseFile()
		{
			using (var dlg = new OpenFileDialog())
			{
				// The browse filter also offers .xlsm and All files, which the drag-and-drop test
				// does not accept.
				dlg.Filter = "فایل اکسل یا CSV|*.xlsx;*.xlsm;*.xls;*.csv;*.txt|همه فایل‌ها|*.*";
				dlg.Title = "انتخاب فایل اکسل";
				if (dlg.ShowDialog(this) == DialogResult.OK)
					OpenFile(dlg.FileName);
			}
		}

		// Reads the sheet names and fills the sheet combo box.
		private void OpenFile(string path)
		{
			// On a read error or an empty sheet list the method returns before touching any state,
			// so the previous file stays loaded.
			List<string> sheets;
			try
			{
				Cursor = Cursors.WaitCursor;
				sheets = clsExcelReader.SheetNames(path);
			}
			catch (Exception ex)
			{
				// The cursor is reset before the message box so it does not stay busy behind the
				// dialog; finally resets it again on every path.
				Cursor = Cursors.Default;
				AppMessageBox.Show(this, "فایل خوانده نشد:\n\n" + ReadError(ex), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			if (sheets.Count == 0)
			{
				AppMessageBox.Show(this, "در این فایل برگه‌ای پیدا نشد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			filePath = path;
			ShowFile(path);
			// A new file invalidates the mapping and the group choices made for the previous one.
			mappedTarget = (ImportTarget)(-1);
			groupChoices.Clear();

			// Clearing the list leaves no selection, so setting index 0 afterwards always raises
			// SelectedIndexChanged.
			cmbSheet.Items.Clear();
			foreach (string name in sheets)
				cmbSheet.Items.Add(name);
			cmbSheet.SelectedIndex = 0;
			FitPreview();
		}

		// Once a file is chosen, collapse the type section when it leaves too little room for the preview.
		private void FitPreview()
		{
			// Does nothing once the type section is closed or before the page has a size.
			if (!typeBar.Open || pnlFile.Height <= 0)
				return;
			// Estimates the preview height: with the 240-pixel file card and the 122-pixel type
			// card, a 600-pixel page leaves 600 - 24 - 122 - 240 - 70 = 144, under 220, so the
			// type section closes; a 700-pixel page leaves 244 and it stays open.
			if (pnlFile.Height - 24 - typeCardHost.Height - fileBar.Parent.Height - 70 < 220)
				typeBar.Open = false;
		}

		// A sharing violation usually means the file is open in another program.
		private static string ReadError(Exception ex)
		{
			// I/O failures get a prefix asking to close the file elsewhere; every other exception
			// shows only its message.
			if (ex is IOException && !(ex is InvalidDataException))
				return "فایل باز نشد؛ اگر در برنامه دیگری باز است آن را ببندید.\n" + ex.Message;
			return ex.Message;
		}

		// Reads every row of the selected sheet (no more than 50 of them are shown).
		private void LoadSheet()
		{
			// Returns when no file is open or no sheet is selected, which happens while the sheet
			// list is being cleared.
			if (filePath == null || cmbSheet.SelectedItem == null)
				return;
			try
			{
				Cursor = Cursors.WaitCursor;
				sheetRows = clsExcelReader.ReadSheet(filePath, (string)cmbSheet.SelectedItem);
			}
			catch (Exception ex)
			{
				// On failure the sheet becomes an empty list, so the preview shows its empty text
				// and step 0 refuses to move on.
				sheetRows = new List<string[]>();
				AppMessageBox.Show(this, "برگه خوانده نشد:\n\n" + ReadError(ex), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			mappedTarget = (ImportTarget)(-1);

			// Suggest the first of the top ten rows that looks like a header: at least two filled
			// cells, and at least half of the row filled.
			int guess = 0;
			for (int i = 0; i < Math.Min(10, sheetRows.Count); i++)
			{
				int filled = sheetRows[i].Count(c => !String.IsNullOrEmpty(c));
				if (filled >= 2 && filled >= sheetRows[i].Length / 2) { guess = i + 1; break; }
			}
			// With no header-like row among the first ten the guess is 0 and the value becomes 1;
			// an empty sheet gets 0. Setting a different value also raises ValueChanged.
			numHeaderRow.Value = Math.Max(guess, sheetRows.Count > 0 ? 1 : 0);
			headers = Headers();
			FillRawGrid();
		}

		// Column count actually present in the sheet (the widest row).
		private int ColumnCount
		{
			// Rows can be ragged, so the widest row decides; an empty sheet gives 0.
			get { return sheetRows.Count == 0 ? 0 : sheetRows.Max(r => r.Length); }
		}

		// -1 when the chosen row is zero (the file has no header row).
		private int HeaderIndex
		{
			get { return (int)numHeaderRow.Value - 1; }
		}

		// Column titles of the unified tables.
		private List<string> Headers()
		{
			// Returns a copy, so later edits to the list do not touch the cached union.
			return new List<string>(Union().Headers);
		}

		private clsExcelImport.TableUnion Union()
		{
			// The union is rebuilt when any key changes: a new sheetRows list (compared by
			// reference), another header row or another target.
			if (unionCache == null || !ReferenceEquals(unionSheet, sheetRows) || unionHeader != HeaderIndex || unionTarget != Target)
			{
				// With no header row, or a header row beyond the end of the sheet, an empty title
				// row is passed; with HeaderIndex -1 every row of the sheet counts as data.
				string[] current = HeaderIndex >= 0 && HeaderIndex < sheetRows.Count ? sheetRows[HeaderIndex] : new string[0];
				List<string[]> below = sheetRows.Skip(Math.Max(0, HeaderIndex + 1)).ToList();
				unionCache = clsExcelImport.UnifyTables(clsExcelImport.Fields(Target), current, below);
				unionSheet = sheetRows;
				unionHeader = HeaderIndex;
				unionTarget = Target;
			}
			return unionCache;
		}

		// Rows below the header row.
		private List<string[]> DataRows
		{
			// Unified rows, not raw sheet rows; column numbers from the mapping refer to these.
			get { return Union().Rows; }
		}

		/// <summary>
		/// With the header on row 3, HeaderIndex is 2 and the result is 4; with no header (0),
		/// HeaderIndex is -1 and the result is 1.
		/// </summary>
		private int FirstDataExcelRow
		{
			// The 1-based sheet row of the first row below the header.
			get { return Math.Max(0, HeaderIndex + 1) + 1; }
		}

		private clsExcelImport.SheetLayout CurrentLayout()
		{
			// A negative SelectedIndex is clamped to 0; the map comes from grdMap, so this only
			// gives a real result after PrepareMapping has filled the grid.
			return clsExcelImport.ApplyLayout(
				(clsExcelImport.GroupLayoutMode)Math.Max(0, cmbLayout.SelectedIndex),
				CurrentMap(), Union());
		}

		private void FillRawGrid()
		{
			grdRaw.Rows.Clear();
			grdRaw.Columns.Clear();

			// The preview is capped at 100 columns; with no columns the grid hides and the empty
			// label shows.
			int width = Math.Min(ColumnCount, 100);
			grdRaw.Visible = width > 0;
			lblEmpty.Visible = width == 0;
			// The sheet and header-row controls are enabled whenever a sheet list exists, even
			// when the chosen sheet is empty.
			cmbSheet.Enabled = numHeaderRow.Enabled = cmbSheet.Items.Count > 0;
			if (width == 0)
				return;

			var rowNo = UiKit.TextColumn("row", "سطر", 1);
			rowNo.Width = 50;
			grdRaw.Columns.Add(rowNo);
			for (int c = 0; c < width; c++)
			{
				var col = UiKit.TextColumn("c" + c, clsExcelReader.ColumnLetter(c), 1);
				col.Width = 130;
				grdRaw.Columns.Add(col);
			}

			for (int r = 0; r < Math.Min(50, sheetRows.Count); r++)
			{
				var values = new object[width + 1];
				values[0] = (r + 1).ToString();
				for (int c = 0; c < width; c++)
					values[c + 1] = c < sheetRows[r].Length ? sheetRows[r][c] : "";
				int i = grdRaw.Rows.Add(values);
				// Rows above the header are muted and the header row is highlighted and bold; with
				// no header row (index -1) no row is marked.
				if (r == HeaderIndex)
				{
					grdRaw.Rows[i].DefaultCellStyle.BackColor = Color.FromArgb(219, 234, 254);
					grdRaw.Rows[i].DefaultCellStyle.Font = boldFont;
				}
				else if (r < HeaderIndex)
				{
					grdRaw.Rows[i].DefaultCellStyle.ForeColor = UiKit.Muted;
				}
			}
		}

		// =====================================================================
		// Sample Excel file (blank template with the field names as the header row)
		// =====================================================================

		private void SaveTemplate()
		{
			using (var dlg = new SaveFileDialog())
			{
				dlg.Filter = "فایل اکسل|*.xlsx";
				// Template and suggested file name follow the currently chosen kind.
				dlg.FileName = Target == ImportTarget.Customer ? "نمونه ورود اشخاص.xlsx" : "نمونه ورود کالا.xlsx";
				dlg.Title = "ذخیره فایل نمونه";
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;

				try
				{
					// A failed write shows the message and skips the offer to open the file.
					clsExcelImport.WriteTemplate(dlg.FileName, Target);
				}
				catch (Exception ex)
				{
					AppMessageBox.Show(this, "فایل نمونه ساخته نشد:\n\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				var answer = AppMessageBox.Show(this, "فایل نمونه ساخته شد. ستون‌هایی را که لازم ندارید حذف کنید و اطلاعات را زیر عنوان‌ها وارد کنید.\n\nفایل باز شود؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
				if (answer == DialogResult.Yes)
					OpenWithShell(dlg.FileName);
			}
		}

		private void OpenWithShell(string path)
		{
			try
			{
				// UseShellExecute hands the path to the shell, which opens it with the program
				// registered for its type.
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				// No viewer registered; the file is still there to open by hand.
				AppMessageBox.Show(this, "فایل باز نشد:\n\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		// =====================================================================
		// Step 2 — field mapping
		// =====================================================================

		private void BuildMapStep()
		{
			grdMap.Dock = DockStyle.Fill;
			Flatten(grdMap);
			// EditOnEnter opens the combo or text editor on the first click, so a column is picked
			// in one step.
			grdMap.EditMode = DataGridViewEditMode.EditOnEnter;
			grdMap.SelectionMode = DataGridViewSelectionMode.CellSelect;
			grdMap.Columns.Add(UiKit.TextColumn("field", "فیلد برنامه", 24));
			grdMap.Columns.Add(colColumn);
			// The constant is used for fields whose mapped cell is empty or that have no column;
			// CurrentConstants reads it by the name "constant".
			var valueColumn = UiKit.TextColumn("constant", "مقدار ثابت (برای خانه‌های خالی)", 18);
			valueColumn.ReadOnly = false;
			grdMap.Columns.Add(valueColumn);
			grdMap.Columns.Add(UiKit.TextColumn("sample", "نمونه از فایل", 18));
			grdMap.Columns.Add(UiKit.TextColumn("hint", "توضیح", 22));

			// Picking another column refreshes that row's sample value and highlight.
			grdMap.CellValueChanged += delegate (object sender, DataGridViewCellEventArgs e)
			{
				if (e.RowIndex >= 0 && e.ColumnIndex == colColumn.Index)
					ShowSample(grdMap.Rows[e.RowIndex]);
			};
			// Commits a combo choice at once, so CellValueChanged fires on selection rather than
			// when the cell is left.
			grdMap.CurrentCellDirtyStateChanged += delegate
			{
				if (grdMap.IsCurrentCellDirty && grdMap.CurrentCell is DataGridViewComboBoxCell)
					grdMap.CommitEdit(DataGridViewDataErrorContexts.Commit);
			};
			// A value no longer in the combo's list is ignored rather than thrown.
			grdMap.DataError += delegate (object sender, DataGridViewDataErrorEventArgs e)
			{
				e.ThrowException = false;
			};

			// Four auto-sized columns, the grid AddOption fills with label/control pairs.
			for (int c = 0; c < 4; c++)
				tblOptions.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

			var mapHint = UiKit.Label("برای هر فیلد برنامه، ستون اکسل آن را انتخاب کنید (ستون‌های هم‌نام خودکار وصل شده‌اند). فیلدهایی که وصل نیستند خالی یا با مقدار ثابت/پیش‌فرض ثبت می‌شوند.", muted: true);
			mapHint.Dock = DockStyle.Top;
			mapHint.AutoSize = false;
			mapHint.Height = 24;

			pnlMap.Controls.Add(grdMap);
			pnlMap.Controls.Add(mapHint);
			pnlMap.Controls.Add(tblOptions);
			// The bar collapses the options table and the hint line.
			this.mapBar = new SectionBar("گزینه‌ها و راهنمای وصل ستون‌ها",
				new Font(baseFont.FontFamily, 9.5F, FontStyle.Bold), null, tblOptions, mapHint);
			pnlMap.Controls.Add(this.mapBar);

			cmbDuplicates.Items.AddRange(new object[]
			{
				"سطر تکراری ثبت نشود",
				"مشخصات رکورد موجود اصلاح شود",
				"هم‌نام با کد تازه ثبت شود (فقط اشخاص)"
			});
			// Defaults to skipping duplicate rows.
			cmbDuplicates.SelectedIndex = 0;

			btnPickParent.Click += delegate { PickParent(); };
			btnDuplicateKeys.Click += delegate { PickDuplicateKeys(); };
			// Resets the parent to the top level; BuildGroupStep adds a second handler that
			// refreshes the group notes afterwards.
			btnMainLevel.Click += delegate { SetParent(0, null); };
			// Fires only on a user choice, not when code sets SelectedIndex, so refilling the list
			// in FillGroups does not re-open the name prompt.
			cmbGroup.SelectionChangeCommitted += delegate { GroupChanged(); };
		}

		private void BuildOptions()
		{
			// Called from PrepareMapping only when the mapping is rebuilt; each rebuild also
			// resets the people parent to the top level or the product group to none, and reloads
			// the default lists from the database.
			tblOptions.SuspendLayout();
			tblOptions.Controls.Clear();
			tblOptions.RowStyles.Clear();

			bool people = Target == ImportTarget.Customer;

			if (people)
			{
				lblGroup.Text = "سطرهای بدون گروه ذخیره شوند زیر:";
				SetParent(0, null);
				lblDefault1.Text = "هویت پیش‌فرض:";
				lblDefault2.Text = "نوع حساب پیش‌فرض:";
				lblDefault3.Text = "نوع شخص پیش‌فرض:";

				// Identities with a blank name are left out; the ToList before Select runs the
				// query and builds the Item objects in memory.
				FillCombo(cmbDefault1, BellaVan.Core.Db.Read(db =>
					db.tblIdentities.Where(i => i.IdentityName.Trim() != "")
						.OrderBy(i => i.IdentityID).ToList()
						.Select(i => new Item(i.IdentityID, i.IdentityName)).ToList()));
				FillCombo(cmbDefault2, BellaVan.Core.Db.Read(db =>
					db.TblCustomerAccTypes.OrderBy(a => a.CustomerAccTypeID).ToList()
						.Select(a => new Item(a.CustomerAccTypeID, a.CustomerAccTypeName)).ToList()));
				// Fixed list of three person types with ids 0, 1 and 2.
				FillCombo(cmbDefault3, new List<Item>
				{
					new Item(0, "حقیقی"),
					new Item(1, "حقوقی"),
					new Item(2, "حقوقی دولتی وزرات خانه ها و سازمان  ها")
				});

				chkCreateLookups.Text = "هویت تعریف‌نشده تعریف شود";
			}
			else
			{
				lblGroup.Text = "سطرهای بدون گروه ذخیره شوند در گروه کالای:";
				FillGroups(null);
				lblDefault1.Text = "نوع کالا:";
				lblDefault2.Text = "واحد شمارش پیش‌فرض:";
				lblDefault3.Text = "انبار موجودی اول دوره:";

				FillCombo(cmbDefault1, BellaVan.Core.Db.Read(db =>
					db.TblProductTypes.OrderBy(t => t.ProductTypeName).ToList()
						.Select(t => new Item(t.ProductTypeID, t.ProductTypeName)).ToList()));
				FillCombo(cmbDefault2, BellaVan.Core.Db.Read(db =>
					db.TblUnits.OrderBy(u => u.UnitName).ToList()
						.Select(u => new Item(u.UnitID, u.UnitName)).ToList()));
				FillCombo(cmbDefault3, BellaVan.Core.Db.Read(db =>
					db.TblRepositories.OrderBy(r => r.RepositoryCod).ToList()
						.Select(r => new Item(r.RepositoryID, r.RepositoryName)).ToList()));

				chkCreateLookups.Text = "واحد و شرکت تعریف‌نشده تعریف شوند";
			}

			// With four columns the pairs lay out as default 1 and default 2 on the first row,
			// default 3 and the duplicate choice on the second, then each wide row on its own.
			AddOption(lblDefault1, cmbDefault1, 1);
			AddOption(lblDefault2, cmbDefault2, 1, sameRow: true);
			AddOption(lblDefault3, cmbDefault3, 1);
			AddOption(UiKit.Label("سطر تکراری:"), cmbDuplicates, 1, sameRow: true);

			// People only: the fields that make a row a duplicate of an existing person.
			if (people)
			{
				// Loaded only when the target differs from the last load, so keys chosen in the
				// dialog survive later option rebuilds for the same target.
				if (duplicateKeysTarget != Target)
				{
					duplicateKeys = clsExcelImport.LoadDuplicateKeys(Target);
					duplicateKeysTarget = Target;
				}
				ShowDuplicateKeys();
				var keyRow = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, WrapContents = false };
				keyRow.Controls.Add(btnDuplicateKeys);
				keyRow.Controls.Add(lblDuplicateKeys);
				lblDuplicateKeys.Margin = new Padding(6, 8, 3, 3);
				AddOption(UiKit.Label("تکراری بودن بر اساس:"), keyRow, 3);
			}
			var createRow = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, WrapContents = false, Margin = new Padding(0, 4, 0, 0) };
			createRow.Controls.Add(chkCreateLookups);
			// An empty label fills the label cell so the checkbox row lines up with the other
			// controls.
			AddOption(UiKit.Label(""), createRow, 3);
			tblOptions.ResumeLayout(true);
		}

		private void ShowDuplicateKeys()
		{
			var all = clsExcelImport.DuplicateFields(Target);
			// No keys means only a repeated code is treated as a duplicate; with several keys a
			// note says all of them must match.
			lblDuplicateKeys.Text = duplicateKeys.Count == 0
				? "هیچ فیلدی انتخاب نشده (فقط کد تکراری رد می‌شود)"
				: String.Join("، ", duplicateKeys.Select(k => all.First(f => f.Key == k).Caption)) +
					(duplicateKeys.Count > 1 ? "  (همه باید یکسان باشند)" : "");
		}

		private void PickDuplicateKeys()
		{
			var all = clsExcelImport.DuplicateFields(Target);
			using (var dlg = new Form())
			{
				UiKit.Form(dlg, "فیلدهای تشخیص رکورد تکراری", new Size(420, 420));
				dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
				dlg.MaximizeBox = false;
				dlg.MinimumSize = dlg.Size;

				var hint = UiKit.Label("رکورد وقتی تکراری است که مقدار همه فیلدهای انتخاب‌شده با یک شخص موجود (و سطر دیگر فایل) یکی باشد. اگر یکی از این فیلدها در سطر خالی باشد، آن سطر تکراری حساب نمی‌شود.", muted: true);
				hint.AutoSize = false;
				hint.Dock = DockStyle.Top;
				hint.Height = 56;

				// Each field is listed with a check mark when its key is already in duplicateKeys.
				var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, RightToLeft = RightToLeft.Yes, IntegralHeight = false };
				foreach (ImportField field in all)
					list.Items.Add(field, duplicateKeys.Contains(field.Key));

				var btnOk = UiKit.Button("تأیید");
				var btnCancel = UiKit.Button("انصراف", false);
				var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, Padding = new Padding(0, 6, 0, 0) };
				buttons.Controls.Add(btnOk);
				buttons.Controls.Add(btnCancel);

				dlg.Controls.Add(list);
				dlg.Controls.Add(buttons);
				dlg.Controls.Add(hint);
				dlg.AcceptButton = btnOk;
				dlg.CancelButton = btnCancel;
				btnCancel.DialogResult = DialogResult.Cancel;
				btnOk.Click += delegate { dlg.DialogResult = DialogResult.OK; };

				// Cancel leaves duplicateKeys untouched; OK replaces it with the keys checked now,
				// in list order.
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;

				duplicateKeys = list.CheckedItems.Cast<ImportField>().Select(f => f.Key).ToList();
				ShowDuplicateKeys();
			}
		}

		// Places a label and its control in the options table; sameRow continues the current row
		// when there is room for it in the four columns.
		private void AddOption(Label label, Control control, int span, bool sameRow = false)
		{
			// An empty table restarts the cursor at the first cell.
			if (tblOptions.Controls.Count == 0)
				optionRow = optionCol = 0;
			// sameRow stays on the row only if the label plus span still fit: at column 2 with
			// span 1, 2 + 1 + 1 = 4 fits; at column 4 it does not, so a new row starts.
			if (!sameRow || optionCol + span + 1 > 4)
			{
				// The first pair goes on row 0; later new-row pairs increment the row.
				if (tblOptions.Controls.Count > 0)
					optionRow++;
				optionCol = 0;
			}
			label.Anchor = AnchorStyles.Right;
			label.Margin = new Padding(6, 6, 3, 3);
			control.Anchor = AnchorStyles.Right;
			control.Margin = new Padding(3, 3, 12, 3);
			tblOptions.Controls.Add(label, optionCol, optionRow);
			tblOptions.Controls.Add(control, optionCol + 1, optionRow);
			tblOptions.SetColumnSpan(control, span);
			optionCol += span + 1;
		}

		private static void FillCombo(ComboBox combo, List<Item> items)
		{
			combo.Items.Clear();
			foreach (Item item in items)
				combo.Items.Add(item);
			// The first item is selected so a default is always chosen when the list is not empty.
			if (combo.Items.Count > 0)
				combo.SelectedIndex = 0;
		}

		private static long SelectedId(ComboBox combo, long fallback)
		{
			var item = combo.SelectedItem as Item;
			// An empty list or no selection gives the fallback id.
			return item == null ? fallback : item.Id;
		}

		// Product groups, plus the pending new group and the entry that defines one.
		private void FillGroups(string select)
		{
			// Lists group entries matching the query's filter, sorted by name, with the code added
			// to the shown text.
			List<Item> groups = BellaVan.Core.Db.Read(db =>
				db.TblProducts.Where(p => p.IsGroup && p.Recycle == 1 && p.ProductCod > 100)
					.OrderBy(p => p.ProductName).ToList()
					.Select(p => new Item(p.ProductID, p.ProductName + "  (کد " + p.ProductCod + ")")).ToList());

			cmbGroup.Items.Clear();
			cmbGroup.Items.Add(new Item(0, "— انتخاب نشده —"));
			if (!string.IsNullOrEmpty(newGroupName))
				cmbGroup.Items.Add(new Item(NewGroupId, "گروه تازه: " + newGroupName));
			foreach (Item group in groups)
				cmbGroup.Items.Add(group);
			// Added with the literal -2, which GroupChanged tests for.
			cmbGroup.Items.Add(new Item(-2, "+ تعریف گروه تازه..."));

			int index = 0;
			// Prefix match on the shown text; the last matching item wins, and a null or unmatched
			// prefix leaves the first item selected.
			for (int i = 0; i < cmbGroup.Items.Count; i++)
				if (select != null && ((Item)cmbGroup.Items[i]).Text.StartsWith(select))
					index = i;
			cmbGroup.SelectedIndex = index;
		}

		private void GroupChanged()
		{
			// Any choice other than the define-a-new-group entry needs no action.
			if (SelectedId(cmbGroup, 0) != -2)
				return;
			string name = UiKit.Prompt(this, "گروه کالای تازه", "نام گروه کالا (هنگام ثبت ساخته می‌شود):", newGroupName ?? "");
			// An empty answer falls back to no group.
			if (string.IsNullOrEmpty(name))
			{
				cmbGroup.SelectedIndex = 0;
				return;
			}
			newGroupName = clsExcelImport.Persian(name);
			// Refills the list and selects the pending entry by its prefix, so the new name
			// appears selected.
			FillGroups("گروه تازه:");
		}

		private void PickParent()
		{
			using (var frm = new frmSearchCustomer(false))
			{
				frm.lblTitr.Text = "سرگروه اشخاص وارد شده را انتخاب کنید";
				// Only a confirmed search with a chosen account changes the parent.
				if (frm.ShowDialog(this) == DialogResult.OK && frm.TblCustomerInstance != null)
					SetParent(frm.TblCustomerInstance.CustomerID, frm.TblCustomerInstance.CustomerName + "  (کد " + frm.TblCustomerInstance.CustomerCod + ")");
			}
		}

		private void SetParent(long id, string text)
		{
			customerParentId = id;
			// Id 0 means the top level and always shows the top-level text, ignoring the text
			// argument.
			txtParent.Text = id == 0 ? "گروه اصلی (سطح اول)" : text;
		}

		private void PrepareMapping()
		{
			// Kept as is when already built for this target, so going back and forward does not
			// lose the user's choices.
			if (mappedTarget == Target && fields.Count > 0)
				return;

			fields = clsExcelImport.Fields(Target);
			// AutoMap gives each field key a column index, or a negative value when no header
			// matches.
			Dictionary<string, int> auto = clsExcelImport.AutoMap(Target, fields, headers);

			// The combo items are filled before the rows are added, so every initial cell value is
			// one of the items.
			colColumn.Items.Clear();
			colColumn.Items.Add(NotMapped);
			for (int c = 0; c < headers.Count; c++)
				colColumn.Items.Add(ColumnText(c));

			grdMap.Rows.Clear();
			foreach (ImportField field in fields)
			{
				int i = grdMap.Rows.Add(field.Caption + (field.Required ? " *" : ""),
					auto[field.Key] >= 0 ? ColumnText(auto[field.Key]) : NotMapped, "", "", field.Hint ?? "");
				var row = grdMap.Rows[i];
				// The field is kept in Tag; CurrentMap and CurrentConstants read keys from there,
				// not from the caption text.
				row.Tag = field;
				if (field.Required)
					row.Cells["field"].Style.Font = boldFont;
				ShowSample(row);
			}

			BuildOptions();
			// Set last, after the grid and options are complete.
			mappedTarget = Target;
		}

		private string ColumnText(int c)
		{
			// Columns past the sheet's own width belong to later tables merged into the union and
			// show a fixed label instead of a letter. MappedColumn finds a column by this exact
			// text, so it must not change between building the combo and reading it.
			string title = c < headers.Count ? headers[c] : "";
			return (c < Union().SheetColumns ? clsExcelReader.ColumnLetter(c) : "جدول بعدی") + (title.Length > 0 ? " : " + title : "");
		}

		private int MappedColumn(DataGridViewRow row)
		{
			string text = Convert.ToString(row.Cells[colColumn.Index].Value);
			// Index 0 (NotMapped) gives -1 and item k gives column k - 1; a text not in the list
			// gives -2, which callers also treat as unmapped.
			return colColumn.Items.IndexOf(text) - 1;
		}

		private void ShowSample(DataGridViewRow row)
		{
			int col = MappedColumn(row);
			string sample = "";
			// Takes the first non-empty value in that column of the unified rows; shorter rows
			// count as empty.
			if (col >= 0)
				sample = DataRows.Select(r => col < r.Length ? r[col] : "").FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
			row.Cells["sample"].Value = sample;
			row.DefaultCellStyle.BackColor = col >= 0 ? Color.FromArgb(240, 253, 244) : Color.White;
		}

		private Dictionary<string, int> CurrentMap()
		{
			var map = new Dictionary<string, int>();
			foreach (DataGridViewRow row in grdMap.Rows)
				map[((ImportField)row.Tag).Key] = MappedColumn(row);
			return map;
		}

		private Dictionary<string, string> CurrentConstants()
		{
			var constants = new Dictionary<string, string>();
			foreach (DataGridViewRow row in grdMap.Rows)
			{
				// Convert.ToString turns a null cell into an empty string; only non-blank trimmed
				// values are kept.
				string value = Convert.ToString(row.Cells["constant"].Value).Trim();
				if (value.Length > 0)
					constants[((ImportField)row.Tag).Key] = value;
			}
			return constants;
		}

		private ImportOptions CurrentOptions()
		{
			// Snapshot of the current choices; PrepareRows stores it as preparedOptions so the
			// save uses what was checked.
			var options = new ImportOptions
			{
				Target = Target,
				Duplicates = (DuplicateAction)cmbDuplicates.SelectedIndex,
				CreateMissingGroups = true,
				CreateMissingLookups = chkCreateLookups.Checked
			};
			if (options.Target == ImportTarget.Customer)
			{
				options.ParentId = customerParentId;
				// When a default list is empty the fallback ids are used: 1 for identity and
				// account type, 0 for person type.
				options.IdentityId = (int)SelectedId(cmbDefault1, 1);
				options.AccTypeId = (int)SelectedId(cmbDefault2, 1);
				options.CustomerType = (int)SelectedId(cmbDefault3, 0);
				options.DuplicateKeys.AddRange(duplicateKeys);
			}
			else
			{
				long group = SelectedId(cmbGroup, 0);
				// Only a positive id becomes the parent; NewGroupId passes the pending name
				// instead, and 0 leaves both unset.
				options.ParentId = group > 0 ? group : 0;
				options.NewGroupName = group == NewGroupId ? newGroupName : null;
				options.ProductTypeId = (byte)SelectedId(cmbDefault1, 1);
				options.UnitId = (int)SelectedId(cmbDefault2, 1);
				options.RepositoryId = (int)SelectedId(cmbDefault3, 1);
			}
			// Each file group's chosen target goes into GroupMap.
			foreach (KeyValuePair<string, long> choice in groupChoices)
				options.GroupMap[choice.Key] = choice.Value;
			return options;
		}

		private bool ValidateMapping()
		{
			// Ends any open cell edit so the last typed constant or picked column is counted.
			grdMap.EndEdit();
			var map = CurrentMap();
			var constants = CurrentConstants();

			foreach (ImportField field in fields.Where(f => f.Required))
			{
				// A required field passes with either a mapped column or a constant.
				if (map[field.Key] < 0 && !constants.ContainsKey(field.Key))
				{
					AppMessageBox.Show(this, "ستون «" + field.Caption + "» را انتخاب کنید؛ این فیلد الزامیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
			}

			// Only the first column found on several fields is reported; the question defaults to
			// No.
			var shared = map.Where(p => p.Value >= 0).GroupBy(p => p.Value).FirstOrDefault(g => g.Count() > 1);
			if (shared != null && AppMessageBox.Show(this, "ستون «" + ColumnText(shared.Key) + "» به چند فیلد وصل شده است. ادامه می‌دهید؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				return false;
			return true;
		}

		// =====================================================================
		// Step 3 — groups
		// =====================================================================

		private void BuildGroupStep()
		{
			grdGroups.Dock = DockStyle.Fill;
			Flatten(grdGroups);
			// EditOnEnter opens the target combo on the first click.
			grdGroups.EditMode = DataGridViewEditMode.EditOnEnter;
			grdGroups.SelectionMode = DataGridViewSelectionMode.CellSelect;
			grdGroups.Columns.Add(UiKit.TextColumn("name", "گروه در فایل اکسل", 24));
			grdGroups.Columns.Add(UiKit.TextColumn("rows", "تعداد سطر", 9));
			grdGroups.Columns.Add(colTarget);
			grdGroups.Columns.Add(UiKit.TextColumn("note", "توضیح", 27));

			// Commits a target choice at once, so TargetChanged runs as soon as the item is
			// picked.
			grdGroups.CurrentCellDirtyStateChanged += delegate
			{
				if (grdGroups.IsCurrentCellDirty && grdGroups.CurrentCell is DataGridViewComboBoxCell)
					grdGroups.CommitEdit(DataGridViewDataErrorContexts.Commit);
			};
			grdGroups.CellValueChanged += delegate (object sender, DataGridViewCellEventArgs e)
			{
				if (e.RowIndex >= 0 && e.ColumnIndex == colTarget.Index)
					TargetChanged(grdGroups.Rows[e.RowIndex]);
			};
			grdGroups.DataError += delegate (object sender, DataGridViewDataErrorEventArgs e)
			{
				e.ThrowException = false;
			};

			var btnApplyAll = UiKit.Button("برای همه گروه‌ها", false);
			btnApplyAll.Click += delegate { ApplyToAll(); };
			var bulkRow = Row();
			bulkRow.Controls.Add(UiKit.Label("همه گروه‌های فایل ذخیره شوند در:"));
			bulkRow.Controls.Add(cmbBulk);
			bulkRow.Controls.Add(btnApplyAll);

			lblNoGroups.Dock = DockStyle.Top;
			lblNoGroups.AutoSize = false;
			lblNoGroups.Height = 44;
			lblNoGroups.Text = "ستون «گروه» در مرحله قبل وصل نشده (یا خالی است)؛ همه سطرها در محلی که بالا انتخاب کرده‌اید ذخیره می‌شوند.\nبرای اینکه هر سطر در گروه خودش ذخیره شود، در مرحله قبل ستون گروه فایل را به فیلد «گروه» وصل کنید.";

			var groupHint = UiKit.Label("گروه هم‌نام موجود خودکار انتخاب شده است. «گروه تازه با همین نام» گروه را هنگام ثبت می‌سازد؛ «← همان محل سطرهای بدون گروه» سطرهای آن گروه را به محلی که بالا انتخاب کرده‌اید می‌برد. انتخاب‌ها برای دفعه بعد به خاطر سپرده می‌شوند.", muted: true);
			groupHint.Dock = DockStyle.Top;
			groupHint.AutoSize = false;
			groupHint.Height = 40;

			pnlGroups.Controls.Add(grdGroups);
			pnlGroups.Controls.Add(lblNoGroups);
			pnlGroups.Controls.Add(bulkRow);
			pnlGroups.Controls.Add(groupHint);
			pnlGroups.Controls.Add(lblLayout);
			pnlGroups.Controls.Add(pnlGroupTop);
			// The bar collapses the top picker row, the layout summary and the hint.
			this.groupBar = new SectionBar("محل ذخیره و راهنمای گروه‌ها",
				new Font(baseFont.FontFamily, 9.5F, FontStyle.Bold), null, pnlGroupTop, lblLayout, groupHint);
			this.groupBar.Toggled += delegate { ShowGroupParts(); };
			pnlGroups.Controls.Add(this.groupBar);

			// These run after the map-page handlers on the same buttons, so the notes use the
			// parent already set; cmbGroup refreshes on any index change, including changes made
			// by code.
			btnPickParent.Click += delegate { RefreshGroupNotes(); };
			btnMainLevel.Click += delegate { RefreshGroupNotes(); };
			cmbGroup.SelectedIndexChanged += delegate { RefreshGroupNotes(); };
		}

		private bool PrepareGroups()
		{
			// The picker row is rebuilt each time so it matches the current target.
			pnlGroupTop.Controls.Clear();
			lblGroup.Margin = new Padding(3, 8, 3, 3);
			pnlGroupTop.Controls.Add(lblGroup);
			if (Target == ImportTarget.Customer)
			{
				pnlGroupTop.Controls.Add(txtParent);
				pnlGroupTop.Controls.Add(btnPickParent);
				pnlGroupTop.Controls.Add(btnMainLevel);
			}
			else
			{
				pnlGroupTop.Controls.Add(cmbGroup);
			}

			List<clsExcelImport.FileGroup> fileGroups;
			List<KeyValuePair<long, string>> candidates;
			try
			{
				Cursor = Cursors.WaitCursor;
				// Failures while reading the layout, the groups or the existing group data are
				// logged and shown, and the page does not advance.
				var layout = CurrentLayout();
				lblLayout.Text = layout.Summary.Length == 0 ? "" : clsDigits.Convert("ساختار برگه: " + layout.Summary);
				fileGroups = clsExcelImport.GroupsInFile(layout.Map, CurrentConstants(), layout.Rows);
				candidates = clsExcelImport.GroupCandidates(Target);
				groupLookup = clsExcelImport.LoadGroupLookup(Target);
			}
			catch (Exception ex)
			{
				clsErrorLog.Write(ex, "ورود از اکسل: گروه‌ها");
				AppMessageBox.Show(this, "گروه‌ها خوانده نشدند:\n\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			textNew = "+ گروه تازه با همین نام";
			textDefault = Target == ImportTarget.Customer ? "← همان محل سطرهای بدون گروه" : "← همان گروه سطرهای بدون گروه";
			// Both target lists are rebuilt: new group first, then the default place, then
			// candidates; for people the search entry goes last.
			targetIds.Clear();
			colTarget.Items.Clear();
			cmbBulk.Items.Clear();
			AddTarget(textNew, NewGroupId);
			AddTarget(textDefault, 0);
			foreach (KeyValuePair<long, string> candidate in candidates)
				AddTarget(candidate.Value, candidate.Key);
			if (Target == ImportTarget.Customer)
			{
				colTarget.Items.Add(TextSearch);
				targetIds[TextSearch] = SearchId;
			}
			// The bulk combo starts on the new-group entry.
			cmbBulk.SelectedIndex = 0;

			// Earlier choice in this session, then the saved profile, then a group of the same name.
			Dictionary<string, long> saved = clsExcelImport.LoadGroupProfile(Target);
			grdGroups.Rows.Clear();
			foreach (clsExcelImport.FileGroup group in fileGroups)
			{
				long id;
				if (!groupChoices.TryGetValue(group.Key, out id) && !saved.TryGetValue(group.Key, out id) && !groupLookup.ByName.TryGetValue(group.Key, out id))
					id = NewGroupId;
				if (id > 0 && !groupLookup.Text.ContainsKey(id))
					id = groupLookup.ByName.ContainsKey(group.Key) ? groupLookup.ByName[group.Key] : NewGroupId;
				// A stored search entry is not a real target, so it becomes NewGroupId.
				if (id == SearchId)
					id = NewGroupId;
				groupChoices[group.Key] = id;

				int i = grdGroups.Rows.Add(group.Name, group.Rows.ToString(), TargetText(id), "");
				grdGroups.Rows[i].Tag = group;
				Note(grdGroups.Rows[i]);
			}
			// Choices for groups no longer in the file are dropped, so the saved profile only
			// covers the current groups.
			foreach (string key in groupChoices.Keys.ToList())
				if (!fileGroups.Any(g => g.Key == key))
					groupChoices.Remove(key);

			groupsAny = fileGroups.Count > 0;
			grdGroups.Visible = groupsAny;
			ShowGroupParts();
			return true;
		}

		private void ShowGroupParts()
		{
			// With the bar closed neither the no-groups text nor the bulk row is shown; otherwise
			// exactly one of them is.
			lblNoGroups.Visible = !groupsAny && groupBar.Open;
			cmbBulk.Parent.Visible = groupsAny && groupBar.Open;
		}

		// Adds a target to both dropdowns, keeping the search entry last.
		private void AddTarget(string text, long id)
		{
			// Entries are unique by text; a second candidate with the same text keeps the first
			// one's id.
			if (targetIds.ContainsKey(text))
				return;
			targetIds[text] = id;
			int index = colTarget.Items.Contains(TextSearch) ? colTarget.Items.IndexOf(TextSearch) : colTarget.Items.Count;
			// Inserted before the search entry when it exists; the bulk combo never gets the
			// search entry.
			colTarget.Items.Insert(index, text);
			cmbBulk.Items.Add(text);
		}

		private string TargetText(long id)
		{
			if (id == NewGroupId)
				return textNew;
			if (id == 0)
				return textDefault;
			// Reuses the text of an id already in the lists.
			foreach (KeyValuePair<string, long> pair in targetIds)
				if (pair.Value == id)
					return pair.Key;
			string text;
			// An id that groupLookup.Text does not know shows as the new-group text; a known one,
			// such as an account found by search, is added to both lists first.
			if (!groupLookup.Text.TryGetValue(id, out text))
				return textNew;
			AddTarget(text, id);
			return text;
		}

		private void TargetChanged(DataGridViewRow row)
		{
			var group = row.Tag as clsExcelImport.FileGroup;
			if (group == null)
				return;
			long id;
			// A text not in targetIds changes nothing.
			if (!targetIds.TryGetValue(Convert.ToString(row.Cells[colTarget.Index].Value), out id))
				return;
			if (id == SearchId)
			{
				// Opened after the grid has finished committing the edit.
				BeginInvoke(new Action(() => SearchTarget(row)));
				return;
			}
			// Stores the id and refreshes the note.
			groupChoices[group.Key] = id;
			Note(row);
		}

		private void SearchTarget(DataGridViewRow row)
		{
			var group = (clsExcelImport.FileGroup)row.Tag;
			// Starts from the previous choice, so cancelling the search keeps it.
			long id = groupChoices.ContainsKey(group.Key) ? groupChoices[group.Key] : NewGroupId;
			using (var frm = new frmSearchCustomer(false))
			{
				frm.lblTitr.Text = "حسابی که اشخاص گروه «" + group.Name + "» زیر آن ذخیره شوند";
				if (frm.ShowDialog(this) == DialogResult.OK && frm.TblCustomerInstance != null)
				{
					id = frm.TblCustomerInstance.CustomerID;
					// Adds the chosen account's display text, so TargetText can list it.
					if (!groupLookup.Text.ContainsKey(id))
						groupLookup.Text[id] = clsExcelImport.GroupText(frm.TblCustomerInstance.CustomerName, frm.TblCustomerInstance.CustomerCod);
				}
			}
			groupChoices[group.Key] = id;
			// Setting the cell raises CellValueChanged again, and TargetChanged stores the same
			// id.
			row.Cells[colTarget.Index].Value = TargetText(id);
			Note(row);
		}

		private void ApplyToAll()
		{
			long id;
			// Without a selection or a known text nothing happens.
			if (cmbBulk.SelectedItem == null || !targetIds.TryGetValue(cmbBulk.SelectedItem.ToString(), out id))
				return;
			// Ends any open edit first so it does not overwrite the bulk values; each set cell
			// goes through TargetChanged.
			grdGroups.EndEdit();
			foreach (DataGridViewRow row in grdGroups.Rows)
				row.Cells[colTarget.Index].Value = TargetText(id);
		}

		private string DefaultPlaceText()
		{
			if (Target == ImportTarget.Customer)
				return txtParent.Text;
			var item = cmbGroup.SelectedItem as Item;
			// For products with no group selected this is empty, which Note reports as a warning.
			return item != null && item.Id != 0 ? item.Text : "";
		}

		private void Note(DataGridViewRow row)
		{
			var group = (clsExcelImport.FileGroup)row.Tag;
			// Reads the stored id; every row in the grid has an entry, as PrepareGroups writes one
			// per file group.
			long id = groupChoices[group.Key];
			string note;
			if (id == NewGroupId)
			{
				long existing;
				// A new group is not created if an existing group already has the same name; the
				// note names that group instead.
				if (groupLookup.ByName.TryGetValue(group.Key, out existing))
					note = "گروه هم‌نام موجود استفاده می‌شود: " + groupLookup.Text[existing];
				else if (Target == ImportTarget.Customer)
					note = "سرگروه تازه «" + group.Name + "» زیر «" + txtParent.Text + "» ساخته می‌شود";
				else
					note = "گروه کالای تازه «" + group.Name + "» ساخته می‌شود";
			}
			else if (id == 0)
			{
				note = DefaultPlaceText().Length > 0 ? "در «" + DefaultPlaceText() + "»" : "گروه پیش‌فرض بالا انتخاب نشده است";
			}
			else
			{
				note = "";
			}
			row.Cells["note"].Value = note;
			// Only the missing-default warning is coloured as a danger.
			row.Cells["note"].Style.ForeColor = note.StartsWith("گروه پیش‌فرض") ? UiKit.Danger : UiKit.Muted;
		}

		private void RefreshGroupNotes()
		{
			// Does nothing until PrepareGroups has loaded group data, since Note needs
			// groupLookup.
			if (groupLookup == null)
				return;
			foreach (DataGridViewRow row in grdGroups.Rows)
				if (row.Tag is clsExcelImport.FileGroup)
					Note(row);
		}

		// Products must be saved under a group: warn when rows would end up without one.
		private bool ValidateGroups()
		{
			if (Target != ImportTarget.Product)
				return true;
			ImportOptions options = CurrentOptions();
			// A default group or pending new group covers every row, so no count is needed.
			if (options.ParentId > 0 || !string.IsNullOrEmpty(options.NewGroupName))
				return true;

			// Rows of file groups not sent to the default place count as grouped, new-group
			// choices included.
			int grouped = grdGroups.Rows.Cast<DataGridViewRow>()
				.Where(r => groupChoices[((clsExcelImport.FileGroup)r.Tag).Key] != 0)
				.Sum(r => ((clsExcelImport.FileGroup)r.Tag).Rows);
			var layout = CurrentLayout();
			// Example: 120 layout rows with 20 group-title rows give 100 items; if groups with 70
			// rows have their own target, 30 have none.
			int total = layout.TotalRows - layout.GroupRows;
			if (grouped >= total)
				return true;

			string message = clsDigits.Convert((total - grouped) + " کالا گروه ندارد (یا گروهش به «گروه سطرهای بدون گروه» فرستاده شده) و گروه کالای سطرهای بدون گروه هم انتخاب نشده است.")
				+ "\n\nکالاها باید زیر یک گروه کالا تعریف شوند؛ بالای همین صفحه گروه کالا را انتخاب کنید (یا «+ تعریف گروه تازه...»).";
			// With no grouped rows at all the page cannot move on; otherwise the user may
			// continue, with No as default.
			if (grouped == 0)
			{
				AppMessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				cmbGroup.Focus();
				return false;
			}
			if (AppMessageBox.Show(this, message + "\n\nبدون آن‌ها ادامه می‌دهید؟ (این سطرها در مرحله بعد خطا می‌خورند و ثبت نمی‌شوند)", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				return true;
			cmbGroup.Focus();
			return false;
		}

		// =====================================================================
		// Step 4 — check and save
		// =====================================================================

		private void BuildCheckStep()
		{
			var top = Row();
			var btnProblems = UiKit.Button("خروجی خطاها و تکراری‌ها به اکسل", false);
			top.Controls.Add(lblSummary);
			top.Controls.Add(UiKit.Label("   نمایش:"));
			top.Controls.Add(cmbFilter);
			top.Controls.Add(btnProblems);
			lblSummary.Margin = new Padding(3, 8, 12, 3);

			// Item order must follow the cases in FillCheckGrid's switch.
			cmbFilter.Items.AddRange(new object[]
			{
				"همه سطرها",
				"فقط خطاها",
				"فقط تکراری‌ها",
				"ثبت جدید و اصلاح",
				"سطرهای دارای هشدار"
			});
			cmbFilter.SelectedIndex = 0;
			cmbFilter.SelectedIndexChanged += delegate { FillCheckGrid(); };
			btnProblems.Click += delegate { SaveProblems(); };

			grdCheck.Dock = DockStyle.Fill;
			Flatten(grdCheck);
			// Columns are added in the order FillCheckGrid passes its values.
			grdCheck.Columns.Add(UiKit.TextColumn("row", "سطر اکسل", 7));
			grdCheck.Columns.Add(UiKit.TextColumn("state", "وضعیت", 13));
			grdCheck.Columns.Add(UiKit.TextColumn("code", "کد", 9));
			grdCheck.Columns.Add(UiKit.TextColumn("name", "نام", 22));
			grdCheck.Columns.Add(UiKit.TextColumn("group", "ذخیره در گروه", 14));
			grdCheck.Columns.Add(UiKit.TextColumn("message", "توضیح / هشدار", 35));

			pnlCheck.Controls.Add(grdCheck);
			pnlCheck.Controls.Add(top);
		}

		private bool PrepareRows()
		{
			// Options and map are taken before the check, so the check and the saved profiles use
			// the same choices.
			ImportOptions options = CurrentOptions();
			Dictionary<string, int> map = CurrentMap();
			try
			{
				Cursor = Cursors.WaitCursor;
				var layout = CurrentLayout();
				// Passes the unified rows of the applied layout and the sheet row of the first
				// data row, so each prepared row can carry its sheet row number.
				preparedRows = clsExcelImport.Prepare(options, fields, layout.Map, CurrentConstants(), layout.Rows, FirstDataExcelRow);
				preparedOptions = options;
				// The group profile and duplicate keys are stored only when the check succeeds.
				clsExcelImport.SaveGroupProfile(Target, groupChoices);
				clsExcelImport.SaveDuplicateKeys(Target, options.DuplicateKeys);
			}
			catch (Exception ex)
			{
				clsErrorLog.Write(ex, "ورود از اکسل: بررسی سطرها");
				AppMessageBox.Show(this, "سطرها بررسی نشدند:\n\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			finally
			{
				Cursor = Cursors.Default;
			}

			// The column mapping profile is stored with the current headers, then the check grid
			// is shown.
			clsExcelImport.SaveProfile(Target, map, headers);
			FillCheckGrid();
			return true;
		}

		// Product codes that fall in the program's reserved ranges.
		private void WarnReservedCodes()
		{
			// Runs for products only, after a successful check.
			if (Target != ImportTarget.Product || preparedRows == null)
				return;
			var reserved = preparedRows.Where(r => r.ReservedPrefix > 0).ToList();
			if (reserved.Count == 0)
				return;

			// Rows whose product type does not match the reserved range's type are counted
			// separately; the message says they will not be saved.
			int wrongType = reserved.Count(r => !r.ReservedOk);
			var text = new StringBuilder();
			text.Append("کد این کالاها با کدهای رزرو برنامه (تخفیف ۹۹۹، خدمات تعدادی - ریالی ۹۹۸، خدمات ریالی ۹۹۷، مالیات ۹۹۶) یکی است:\n");
			// At most 12 rows are listed; the rest are only counted.
			foreach (ImportRow row in reserved.Take(12))
				text.Append("\n• سطر " + row.ExcelRow + " «" + row.Get("name") + "»: " + row.ReservedText);
			if (reserved.Count > 12)
				text.Append("\n... و " + (reserved.Count - 12) + " سطر دیگر (در مرحله بعد دیده می‌شوند)");
			if (wrongType > 0)
				text.Append("\n\nنوع کالای " + wrongType + " سطر با نوع سرفصل یکی نیست؛ این سطرها ثبت نمی‌شوند تا کدشان را در فایل عوض کنید.");
			text.Append("\n\nکد کالاهای بدون کد در فایل هرگز در این بازه ساخته نمی‌شود.");
			AppMessageBox.Show(this, clsDigits.Convert(text.ToString()), Text, MessageBoxButtons.OK, wrongType > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
		}

		private void FillCheckGrid()
		{
			if (preparedRows == null)
				return;

			// Counts come from all prepared rows, so the summary does not change with the filter.
			int added = preparedRows.Count(r => r.State == ImportRowState.New);
			int updated = preparedRows.Count(r => r.State == ImportRowState.Update);
			int skipped = preparedRows.Count(r => r.State == ImportRowState.Skip);
			int errors = preparedRows.Count(r => r.State == ImportRowState.Error);
			lblSummary.Text = clsDigits.Convert(string.Format("{0} سطر:  {1} ثبت جدید،  {2} اصلاح،  {3} تکراری،  {4} خطا", preparedRows.Count, added, updated, skipped, errors));
			lblSummary.ForeColor = errors > 0 ? UiKit.Danger : UiKit.Ink;

			IEnumerable<ImportRow> rows = preparedRows;
			switch (cmbFilter.SelectedIndex)
			{
				case 1:
					rows = rows.Where(r => r.State == ImportRowState.Error);
					break;
				case 2:
					rows = rows.Where(r => r.State == ImportRowState.Skip);
					break;
				case 3:
					rows = rows.Where(r => r.State == ImportRowState.New || r.State == ImportRowState.Update);
					break;
				case 4:
					// Warnings filter: rows that are not errors but carry at least one message.
					rows = rows.Where(r => r.State != ImportRowState.Error && r.Messages.Count > 0);
					break;
			}

			grdCheck.SuspendLayout();
			grdCheck.Rows.Clear();
			foreach (ImportRow row in rows)
			{
				// A code of zero or less shows the automatic-code text.
				int i = grdCheck.Rows.Add(row.ExcelRow.ToString(), row.StateText, row.Code > 0 ? row.Code.ToString() : "خودکار", row.Get("name"), row.GroupText, row.MessageText);
				var gridRow = grdCheck.Rows[i];
				switch (row.State)
				{
					case ImportRowState.Error:
						gridRow.DefaultCellStyle.BackColor = Color.FromArgb(254, 226, 226);
						break;
					case ImportRowState.Skip:
						gridRow.DefaultCellStyle.BackColor = Color.FromArgb(254, 243, 199);
						break;
					case ImportRowState.Update:
						gridRow.DefaultCellStyle.BackColor = Color.FromArgb(219, 234, 254);
						break;
				}
			}
			grdCheck.ResumeLayout();
			// Save is enabled only when some row will be added or updated.
			btnSave.Enabled = added + updated > 0;
		}

		// Writes the rows with errors or duplicates to a new Excel file.
		private void SaveProblems()
		{
			// Only rows with errors or duplicates go to the file; with none the user is told and
			// nothing is written.
			if (preparedRows == null || !preparedRows.Any(r => r.State == ImportRowState.Error || r.State == ImportRowState.Skip))
			{
				AppMessageBox.Show(this, "سطر خطادار یا تکراری وجود ندارد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			using (var dlg = new SaveFileDialog())
			{
				dlg.Filter = "فایل اکسل|*.xlsx";
				dlg.FileName = Path.GetFileNameWithoutExtension(filePath) + " - خطاها.xlsx";
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;

				try
				{
					// Each title is the unified header, or the column letter when that header is
					// empty.
					var titles = Enumerable.Range(0, Union().Headers.Count)
						.Select(c => !string.IsNullOrEmpty(Union().Headers[c]) ? Union().Headers[c] : clsExcelReader.ColumnLetter(c))
						.ToList();
					clsExcelImport.WriteProblems(dlg.FileName, titles, DataRows, FirstDataExcelRow, preparedRows);
				}
				catch (Exception ex)
				{
					AppMessageBox.Show(this, "فایل ساخته نشد:\n\n" + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				// The written file is opened with its registered program.
				OpenWithShell(dlg.FileName);
			}
		}

		private void SaveClicked()
		{
			// Runs only after rows have been checked once.
			if (preparedRows == null)
				return;
			// Check again right before saving.
			if (!PrepareRows())
				return;

			int added = preparedRows.Count(r => r.State == ImportRowState.New);
			int updated = preparedRows.Count(r => r.State == ImportRowState.Update);
			// Everything that is neither new nor update, that is duplicates and errors.
			int rest = preparedRows.Count - added - updated;
			if (added + updated == 0)
			{
				AppMessageBox.Show(this, "سطری برای ثبت وجود ندارد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			string noun = Target == ImportTarget.Customer ? "شخص" : "کالا";
			string question = clsDigits.Convert(string.Format("{0} {1} ثبت و {2} {1} اصلاح می‌شود.", added, noun, updated))
				+ (rest > 0 ? clsDigits.Convert("\n" + rest + " سطر خطادار یا تکراری ثبت نمی‌شود.") : "")
				+ (Target == ImportTarget.Customer ? "\n\nبرای هر شخص دارای مانده، سند مانده اول دوره ثبت می‌شود." : "\n\nبرای هر کالای دارای موجودی، فاکتور موجودی اول دوره ثبت می‌شود.")
				+ "\nهمه سطرها با هم ثبت می‌شوند؛ اگر خطایی رخ دهد هیچ چیز ثبت نمی‌شود.\n\nثبت شود؟";
			if (AppMessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;

			SetBusy(true);
			ImportResult result;
			try
			{
				// Throttles screen updates: the bar moves on every callback, but the text and
				// DoEvents run at most once per 250 ms of Environment.TickCount.
				int last = Environment.TickCount;
				result = clsExcelImport.Run(preparedOptions, fields, preparedRows, delegate (int done, int total)
				{
					progress.Maximum = Math.Max(1, total);
					progress.Value = Math.Min(done, progress.Maximum);
					if (Environment.TickCount - last > 250)
					{
						last = Environment.TickCount;
						lblStepHint.Text = clsDigits.Convert(string.Format("در حال ثبت: {0} از {1}", done, total));
						// DoEvents keeps the window painting; busy blocks closing and SetBusy has
						// disabled the buttons during this.
						Application.DoEvents();
					}
				});
			}
			finally
			{
				// Runs even if Run throws, so the controls come back.
				SetBusy(false);
			}

			// A null result goes back to the last page; with step already LastStep, GoTo runs the
			// check again.
			if (result == null)
			{
				GoTo(LastStep);
				return;
			}

			string report = clsDigits.Convert(string.Format("ثبت شد.\n\n{0} {1} جدید ثبت شد{2}{3}{4}{5}{6}",
				result.Added,
				noun,
				result.Updated > 0 ? "\n" + result.Updated + " " + noun + " اصلاح شد" : "",
				result.GroupsCreated > 0 ? "\n" + result.GroupsCreated + " گروه تازه ساخته شد" : "",
				result.LookupsCreated > 0 ? "\n" + result.LookupsCreated + " تعریف تازه (واحد/شرکت/هویت) ساخته شد" : "",
				result.OpeningDocuments > 0 ? "\n" + result.OpeningDocuments + (Target == ImportTarget.Customer ? " سند مانده اول دوره" : " فاکتور موجودی اول دوره") + " ثبت شد" : "",
				result.Skipped + result.Errors > 0 ? "\n" + (result.Skipped + result.Errors) + " سطر خطادار یا تکراری ثبت نشد" : ""));
			// Custom field values are reported separately, and the message icon turns into a
			// warning.
			if (result.CustomValuesError != null)
				report = report + "\n\nفیلدهای سفارشی ذخیره نشدند:\n" + result.CustomValuesError;
			AppMessageBox.Show(this, report, Text, MessageBoxButtons.OK, result.CustomValuesError == null ? MessageBoxIcon.Information : MessageBoxIcon.Warning);

			// Start over for the next file.
			preparedRows = null;
			filePath = null;
			ShowFile(null);
			cmbSheet.Items.Clear();
			sheetRows = new List<string[]>();
			headers = new List<string>();
			mappedTarget = (ImportTarget)(-1);
			groupChoices.Clear();
			FillRawGrid();
			GoTo(0);
		}

		private void SetBusy(bool value)
		{
			// Disables the check page and all four footer buttons while set.
			busy = value;
			progress.Visible = value;
			pnlCheck.Enabled = !value;
			foreach (Button b in new[] { btnBack, btnNext, btnSave, btnClose })
				b.Enabled = !value;
			UseWaitCursor = value;
			// Progress text replaced the hint during the save; it is restored when busy ends.
			if (!value)
				lblStepHint.Text = StepHint(step);
		}

		// =====================================================================
		// Navigation
		// =====================================================================

		private static string StepHint(int step)
		{
			// Steps above 2 get the check-page hint.
			switch (step)
			{
				case 0:
					return "نوع اطلاعات را انتخاب کنید، فایل را باز کنید و سطر عنوان ستون‌ها را مشخص کنید.";
				case 1:
					return "ستون هر فیلد و مقادیر پیش‌فرض را مشخص کنید.";
				case 2:
					return "برای هر گروهی که در فایل آمده، گروه برنامه را انتخاب کنید؛ و مشخص کنید سطرهای بدون گروه کجا ذخیره شوند.";
				default:
					return "هر سطر پیش از ثبت بررسی شده است. سطرهای قرمز ثبت نمی‌شوند؛ آن‌ها را در اکسل اصلاح کنید و دوباره وارد کنید.";
			}
		}

		private void GoTo(int target)
		{
			// Targets outside 0..LastStep are ignored.
			if (target < 0 || target > LastStep)
				return;

			// Checks run only when moving forward, or when re-entering the last page from itself,
			// which rechecks the rows; moving back changes the page without checks.
			if (target > step || (target == LastStep && step == LastStep))
			{
				if (step == 0 && target >= 1)
				{
					if (filePath == null || sheetRows.Count == 0)
					{
						AppMessageBox.Show(this, "ابتدا فایل اکسل را انتخاب کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
					// Refuses to move on when every row under the header is empty; All is also
					// true when there are no rows.
					if (DataRows.All(r => r.All(string.IsNullOrEmpty)))
					{
						AppMessageBox.Show(this, "زیر سطر عنوان، سطر اطلاعاتی وجود ندارد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
					PrepareMapping();
				}
				if (step == 1 && target == 2)
				{
					// The mapping is validated before the groups are read; a failure in either
					// keeps the user on the mapping page.
					if (!ValidateMapping() || !PrepareGroups())
						return;
				}
				if ((step == 2 && target == 3) || (step == 3 && target == 3))
				{
					// Ends any open target edit so the last choice reaches groupChoices before
					// validation.
					grdGroups.EndEdit();
					if (!ValidateGroups() || !PrepareRows())
						return;
					WarnReservedCodes();
				}
			}

			// Reached only when the checks above passed or were not needed.
			step = target;
			pnlFile.Visible = step == 0;
			pnlMap.Visible = step == 1;
			pnlGroups.Visible = step == 2;
			pnlCheck.Visible = step == 3;
			lblStep.Text = StepTitles[step];
			lblStepHint.Text = StepHint(step);
			lblBadge.Text = clsDigits.Convert("مرحله " + (step + 1) + " از " + (LastStep + 1));
			stepBar.Titles = StepShort;
			stepBar.Current = step;
			btnBack.Enabled = step > 0;
			btnNext.Visible = step < LastStep;
			btnSave.Visible = step == LastStep;
			// Enter presses Next on the first pages; on the last page no accept button is set, so
			// Enter does not start a save.
			AcceptButton = step < LastStep ? btnNext : null;
		}

		// Only the kinds the user may open can be chosen.
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			bool customers = clsAccess.Can("def.customer.open");
			bool products = clsAccess.Can("def.product.open");
			optCustomer.Enabled = customers;
			optProduct.Enabled = products;
			// When only one kind is allowed, its tile is chosen; when both or neither are allowed,
			// the constructor's choice stays.
			if (!customers && products)
			{
				optProduct.Checked = true;
				return;
			}
			if (!products && customers)
				optCustomer.Checked = true;
		}

		/// <summary>
		/// Combo item pairing an id with its shown text; ToString supplies the text the combo
		/// displays.
		/// </summary>
		private sealed class Item
		{
			public readonly long Id;
			public readonly string Text;

			public Item(long id, string text)
			{
				Id = id;
				Text = text;
			}

			public override string ToString()
			{
				return Text;
			}
		}
	}
}
