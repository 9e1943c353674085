/*
 * A five-step dialog for creating or editing a ScaleLink, the settings that connect the program to
 * a scale vendor's software. Its pages cover the brand, the SQL connection, how invoices are
 * posted, which scales and options apply, and a final review. The constructor builds every page
 * once, Fills the controls from the link, and GoTo then shows one page at a time. Next checks each
 * step before moving on. Detection, database lookup and connection tests run on Task.Run, and
 * their results come back to the UI thread through BeginInvoke. Current gathers the control values
 * into a fresh clone, and Save checks it again, tests it if needed, and Commits it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes.Scale;
using BellaVan.Core;
using BellaVan.Classes;
using System.Globalization;

namespace BellaVan
{
    /// <summary>
    /// ویزارد مرحله به مرحلهٔ اتصال ترازو:
    /// هر مرحله فقط همان چیزی که آن مرحله لازم دارد را می‌خواهد؛ چیزهای فنی پشت پرده می‌مانند.
    /// </summary>
    internal sealed class frmScaleLink : Form
    {
        /// <summary>
        /// Working copy of the link: a Clone of the edited link, or a new one whose StartFrom is
        /// now. Every later edit reads from the controls, and Current clones this object again to
        /// build each candidate.
        /// </summary>
        private readonly ScaleLink link;
        /// <summary>
        /// Fixed in the constructor. It decides whether every step is reachable at once, whether
        /// the start-date option is preselected, and whether GoTo tests the connection or
        /// auto-detects it when step 1 opens.
        /// </summary>
        private readonly bool editing;
        /// <summary>
        /// Set by Busy while background work runs. Step-bar clicks, Back, Next and the action
        /// buttons all check it so that a second operation cannot start.
        /// </summary>
        private bool busy;
        /// <summary>
        /// Raised while Apply or StartDetect write connection fields from code, so their
        /// TextChanged and SelectedIndexChanged handlers neither clear testedOk nor re-apply a
        /// found link.
        /// </summary>
        private bool applying;
        /// <summary>
        /// True only after the last Test succeeded. It is cleared by any typed change to the
        /// server, user, password or database, by switching to SQL-login mode, and by Apply.
        /// </summary>
        private bool testedOk;
        /// <summary>
        /// Set when auto-detection starts, so that GoTo(1) runs it only on the first visit. Later
        /// searches use the "search again" button.
        /// </summary>
        private bool detected;
        /// <summary>
        /// In edit mode, stops GoTo from re-testing the saved connection each time step 1 is shown.
        /// </summary>
        private bool testedOnce;
        /// <summary>
        /// The Key of the link that last tested OK. Next and Save skip a new test only when
        /// testedOk is set and the current Key still equals this.
        /// </summary>
        private string testedKey = "";

        // ـــــــــــــــــــــــــــ شکل ظاهر ـــــــــــــــــــــــــــ

        private Label lblHeadTitle, lblHeadSub;
        /// <summary>
        /// Clicking a step jumps straight to it without Next's checks. This is why Save checks
        /// brand, connection, customer and date again.
        /// </summary>
        private WizardSteps stepBar;
        /// <summary>
        /// One host panel per step, indexed 0 to 4 and filled by MakePage. GoTo hides all of them
        /// and shows the one at index step.
        /// </summary>
        private readonly Panel[] pages = new Panel[5];
        private readonly List<BrandTile> tiles = new List<BrandTile>();
        /// <summary>
        /// Value labels on the review page, keyed by the first column of the key table in
        /// BuildFinishPage. BuildSummary writes into them by those same keys.
        /// </summary>
        private readonly Dictionary<string, Label> summary = new Dictionary<string, Label>();
        /// <summary>
        /// Brand chosen by clicking a tile or set in Fill. Its Ready flag gates Next from step 0,
        /// detection and Test, and its Key is written into the link by Current.
        /// </summary>
        private ScaleBrand brand;
        private Label lblBrandNote;
        private SettingsCard cardConnect;
        private Panel pnlStatus, pnlFound;
        private ProgressBar bar;
        private Label lblStatus;
        private ComboBox cmbFound;
        private ComboBox cmbDatabase;

        // ـــــــــــــــــــــــــــ کادر طرف حساب ـــــــــــــــــــــــــــ

        private TextBox txtCustCode;
        private TextBox txtCustName;
        private Button btnCustSearch;
        /// <summary>
        /// Id of the chosen counterparty. 0 means none is chosen; that blocks Next at step 2 and
        /// Save.
        /// </summary>
        private long customerId;
        private string customerName = "";
        /// <summary>
        /// The code belonging to the chosen customer. It is compared against the typed code, so
        /// editing the text to a different number drops the selection.
        /// </summary>
        private long customerCodeShown;
        // رویدادهای همگام جعبهٔ کد و جعبهٔ نام را به هم نیندازد
        private bool customerSync;
        /// <summary>
        /// Raised while a code lookup or the search dialog is running, so that the Leave handler,
        /// fired when focus moves to a dialog, does not start another lookup.
        /// </summary>
        private bool customerResolving;
        private TextBox txtServer, txtUser, txtPass;
        private RadioButton rdoWindows, rdoSql;
        private Button btnDetect, btnManual, btnFindDb, btnTest;
        private Panel pnlManual, pnlDevices, pnlButtons;
        private Label lblDevices;
        private ComboBox cmbRepository, cmbMatch, cmbFactor;
        private RadioButton rdoSettleScale, rdoSettleCash, rdoSettleCredit;
        private RadioButton rdoFromNow, rdoFromDate;
        private MaskedTextBox txtFromDate;
        private CheckedListBox lstScales;
        private CheckBox chkReturns, chkPush, chkItems, chkEnabled;
        private TextBox txtTitle;
        private Panel footer;
        private Button btnNext, btnBack, btnCancel;

        // نام هر مرحله در سر برگه
        private static readonly string[] HeadTitles = new[]
        {
            "برند ترازو",
            "اتصال به نرم‌افزار ترازو",
            "ثبت فاکتورها",
            "ترازوها و گزینه‌ها",
            "مرور و پایان"
        };
        private static readonly string[] HeadSubs = new[]
        {
            "ترازوی فروشگاه شما از کدام برند است؟",
            "نرم‌افزار ترازو خودش پیدا می‌شود؛ نیازی به وارد کردن آدرس، پورت یا رمز نیست.",
            "فاکتورهای ترازو به نام چه کسی و چگونه در برنامه ثبت شوند؟",
            "کدام ترازوها و با چه تنظیماتی؟ پیش‌فرض‌ها معمولاً درست‌اند.",
            "تنظیمات را مرور کنید و اتصال را ذخیره کنید."
        };
        /// <summary>
        /// Starts at -1 so the constructor's GoTo(0) is not dropped by the "same step" early
        /// return.
        /// </summary>
        private int step = -1;

        /// <summary>
        /// Returns the constructor's working clone. Commit copies only the saved Id back onto it;
        /// the other saved values are in the copy that Current built.
        /// </summary>
        public ScaleLink Result { get { return link; } }

        /// <summary>
        /// Passing null opens the wizard in add mode. Otherwise the given link is cloned, so
        /// cancelling leaves the caller's object untouched.
        /// </summary>
        public frmScaleLink(ScaleLink existing)
        {
            editing = existing != null;
            // A new link starts with an empty Title, so BuildSummary and Current fall back to
            // DefaultTitle until the user types a name.
            link = editing ? existing.Clone() : new ScaleLink { StartFrom = DateTime.Now, Title = "" };
            BuildUi();
            Fill();
            GoTo(0);
            // در حالت اصلاح همه مراحل دم دست هستند؛ در افزودن فقط تا جایی که کاربر رسیده
            stepBar.Reach = editing ? 4 : 0;
        }

        // ـــــــــــــــــــــــــــ ساخت برگ‌ها ـــــــــــــــــــــــــــ

        private const int StepCount = 5;          // برند، اتصال، فاکتور، گزینه، پایان
        /// <summary>
        /// Fixed card width. MakePage centres the card in its page and never lets it move closer
        /// than 8 pixels to the left edge.
        /// </summary>
        private const int CardWidth = 640;
        /// <summary>
        /// Row height in pixels for ordinary field rows in the Table grids. Other heights passed to
        /// Table are spacers or taller rows such as the scale list.
        /// </summary>
        private const int Row = 36;               // ارتفاع هر سطر فیلد در یک کادر

        private static Label FieldLabel(string text)
        {
            return new Label
            {
                Text = text,
                AutoSize = false,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = UiKit.Ink
            };
        }

        /// <summary>
        /// Docks the control to fill its grid cell and gives it a uniform margin. It returns the
        /// same instance, so it can wrap a constructor call inline.
        /// </summary>
        private static T Field<T>(T c) where T : Control
        {
            c.Dock = DockStyle.Fill;
            c.Margin = new Padding(3, 5, 3, 5);
            return c;
        }

        private static ComboBox List()
        {
            return Field(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes });
        }

        private static CheckBox Check(string text)
        {
            return new CheckBox
            {
                Text = text,
                AutoSize = false,
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.Transparent,
                ForeColor = UiKit.Ink,
                Margin = new Padding(3, 4, 3, 2)
            };
        }

        private static RadioButton Radio(string text)
        {
            return new RadioButton
            {
                Text = text,
                AutoSize = false,
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.Transparent,
                ForeColor = UiKit.Ink,
                Margin = new Padding(3, 3, 3, 1)
            };
        }

        private static Label Note(string text, int height)
        {
            return new Label
            {
                Text = text,
                AutoSize = false,
                Dock = DockStyle.Fill,
                ForeColor = UiKit.Muted,
                TextAlign = ContentAlignment.MiddleLeft,
                Height = height
            };
        }

        /// <summary>
        /// Builds the shared three-column right-to-left grid: a 150-pixel label column, a
        /// stretching middle, and a 150-pixel side column. It adds one fixed-height row per
        /// argument, so the argument count sets RowCount.
        /// </summary>
        private static TableLayoutPanel Table(params int[] rowHeights)
        {
            var t = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                RowCount = rowHeights.Length,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.Transparent
            };
            t.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            t.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            t.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            foreach (int h in rowHeights)
                t.RowStyles.Add(new RowStyle(SizeType.Absolute, h));
            return t;
        }

        // هر برگ یک جعبهٔ سفید هم‌عرض با سرتیتر استاندارد نرم‌افزار
        private SettingsCard MakePage(int index, string title, int height)
        {
            // The page starts hidden and scrolls, so a card taller than the client area, for
            // example after the height cap in BuildUi, can still be reached.
            var page = new Panel { Dock = DockStyle.Fill, BackColor = UiKit.Page, AutoScroll = true, Visible = false };
            var card = new SettingsCard
            {
                Title = title,
                Width = CardWidth, Height = height,
                RightToLeft = RightToLeft.Yes, BackColor = Color.White,
                Padding = new Padding(18, 46, 18, 12)
            };
            // کارت را همیشه وسط نگه می‌داریم، حتّی موقع تغییر اندازهٔ فرم
            Action place = () =>
            {
                // Centres the card horizontally. With a 700-pixel page the card's left is
                // (700-640)/2 = 30; below 656 pixels the Max keeps it at 8.
                card.Left = Math.Max(8, (page.ClientSize.Width - card.Width) / 2);
                card.Top = 14;
            };
            page.Resize += (s, e) => place();
            page.Controls.Add(card);
            place();
            pages[index] = page;
            // Every page is added to pageHost, which must exist before any Build*Page call.
            // BuildUi creates it just before them for this reason.
            pageHost.Controls.Add(page);
            return card;
        }

        private Panel pageHost;

        /// <summary>
        /// Creates header, step bar, footer and page host, then the five pages in index order.
        /// Docked controls are added last-to-first, so the header ends up on top.
        /// </summary>
        private void BuildUi()
        {
            UiKit.Form(this, editing ? "اصلاح اتصال ترازو" : "افزودن ترازو", new Size(780, 684));
            FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = false;

            // سقف ارتفاع فرم بر اساس ارتفاع صفحه
            {
                // Caps the client height at the primary screen's working area minus 60 pixels, so
                // the dialog fits on short screens. Pages scroll to make up for it.
                int maxH = Screen.PrimaryScreen.WorkingArea.Height - 60;
                if (ClientSize.Height > maxH) ClientSize = new Size(ClientSize.Width, maxH);
            }

            // ـــــــــــــــــــــــــــ سر برگه ـــــــــــــــــــــــــــ
            var header = new Panel { Dock = DockStyle.Top, Height = 84, BackColor = UiKit.Accent };
            lblHeadTitle = new Label
            {
                ForeColor = Color.White, Font = new Font("Tahoma", 13.5F, FontStyle.Bold),
                AutoSize = false, TextAlign = ContentAlignment.MiddleLeft,
                Dock = DockStyle.Top, Height = 44, Padding = new Padding(20, 10, 20, 0)
            };
            lblHeadSub = new Label
            {
                ForeColor = Color.FromArgb(219, 234, 254), AutoSize = false,
                TextAlign = ContentAlignment.TopLeft,
                Dock = DockStyle.Fill, Padding = new Padding(20, 0, 20, 0)
            };
            header.Controls.Add(lblHeadSub);
            header.Controls.Add(lblHeadTitle);

            // ـــــــــــــــــــــــــــ نوار مراحل ـــــــــــــــــــــــــــ
            stepBar = new WizardSteps
            {
                Dock = DockStyle.Top,
                Titles = new[] { "برند ترازو", "اتصال", "ثبت فاکتور", "گزینه‌ها", "پایان" }
            };
            // Step jumps are ignored while background work runs, because its callback still writes
            // into the connection page.
            stepBar.StepClicked += i => { if (!busy) GoTo(i); };

            // ـــــــــــــــــــــــــــ پایین فرم ـــــــــــــــــــــــــــ
            footer = new Panel { Dock = DockStyle.Bottom, Height = 64, BackColor = Color.White };
            footer.Paint += (s, e) => e.Graphics.DrawLine(
                new Pen(UiKit.Border), 0, 0, footer.Width, 0);

            btnNext = UiKit.Button("بعدی", true, false);
            btnBack = UiKit.Button("قبلی", false, false);
            btnCancel = UiKit.Button("انصراف", false, false);
            // The footer buttons only route. Next does validation and saving, Back moves down one
            // step when not busy and not on the first step, and Cancel closes with
            // DialogResult.Cancel.
            btnNext.Click += (s, e) => Next();
            btnBack.Click += (s, e) => { if (!busy && step > 0) GoTo(step - 1); };
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            footer.Controls.AddRange(new Control[] { btnNext, btnBack, btnCancel });
            footer.Resize += (s, e) => LayoutFooter();
            Shown += (s, e) => LayoutFooter();

            pageHost = new Panel { Dock = DockStyle.Fill, BackColor = UiKit.Page };
            BuildBrandPage();
            BuildConnectPage();
            BuildPostingPage();
            BuildOptionsPage();
            BuildFinishPage();

            // WinForms docks controls in reverse order of addition. Adding the fill host first and
            // the top-docked header last gives a layout, top to bottom, of header, step bar, pages
            // and footer.
            Controls.Add(pageHost);
            Controls.Add(footer);
            Controls.Add(stepBar);
            Controls.Add(header);
            // With no AcceptButton, Enter reaches the focused field. The customer-code box relies
            // on this to resolve the typed code.
            CancelButton = btnCancel; AcceptButton = null;
            LayoutFooter();
        }

        /// <summary>
        /// Centres the buttons vertically and right-aligns Next, with Back 10 pixels to its left
        /// and Cancel 20 pixels from the left edge. Next is widened to at least 150 pixels on the
        /// last step for its longer caption, and the Max never shrinks it again.
        /// </summary>
        private void LayoutFooter()
        {
            int y = (footer.Height - btnNext.Height) / 2;
            btnNext.Width = Math.Max(btnNext.Width, step == StepCount - 1 ? 150 : 110);
            btnNext.Location = new Point(footer.Width - 20 - btnNext.Width, y);
            btnBack.Location = new Point(btnNext.Left - 10 - btnBack.Width, y);
            btnCancel.Location = new Point(20, y);
        }

        // ـــــــــــــــــــــــــــ مرحله ١: برند ـــــــــــــــــــــــــــ

        private void BuildBrandPage()
        {
            var page = MakePage(0, "ترازوی شما از کدام برند است؟", 270);

            var flow = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 128, FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes, WrapContents = true, BackColor = Color.Transparent
            };
            // One tile per brand in ScaleBrands.All. The tiles list keeps them so that SelectBrand
            // can move the highlight.
            foreach (ScaleBrand b in ScaleBrands.All)
            {
                var tile = new BrandTile(b);
                ScaleBrand captured = b;
                // The loop variable is copied into a local so each click handler keeps its own
                // brand.
                tile.Click += (s, e) => SelectBrand(captured);
                tiles.Add(tile);
                flow.Controls.Add(tile);
            }

            lblBrandNote = new Label
            {
                Dock = DockStyle.Fill, AutoSize = false, ForeColor = UiKit.Muted,
                TextAlign = ContentAlignment.TopLeft, Padding = new Padding(8, 8, 8, 0)
            };
            page.Controls.Add(lblBrandNote);
            page.Controls.Add(flow);
        }

        /// <summary>
        /// Ignores null. Otherwise it records the brand, highlights only the tile whose Brand is
        /// the same object, and shows the brand's Note, in an amber colour when the brand is not
        /// Ready.
        /// </summary>
        private void SelectBrand(ScaleBrand b)
        {
            if (b == null)
                return;
            brand = b;
            foreach (BrandTile tile in tiles)
                tile.Selected = (object)tile.Brand == b;
            lblBrandNote.ForeColor = b.Ready ? UiKit.Muted : Color.FromArgb(180, 83, 9);
            lblBrandNote.Text = b.Note;
        }

        // ـــــــــــــــــــــــــــ مرحله ٢: اتصال ـــــــــــــــــــــــــــ

        private void BuildConnectPage()
        {
            cardConnect = MakePage(1, "نرم‌افزار ترازو", 400);

            // آدرس و ورود — فقط وقتی معلوم نشد، یا می‌خواهید دستی بنویسید
            pnlManual = new Panel { Dock = DockStyle.Top, Height = 190, BackColor = Color.Transparent };
            pnlManual.Controls.Add(BuildManual());

            pnlButtons = new Panel { Dock = DockStyle.Top, Height = 46, BackColor = Color.Transparent };
            btnDetect = UiKit.Button("جستجوی دوباره", false, false);
            btnManual = UiKit.Button("اتصال دستی...", false, false);
            btnDetect.Click += (s, e) => { if (!busy) StartDetect(); };
            // Toggles the manual connection panel. ShowManual also updates the button caption and
            // the card height.
            btnManual.Click += (s, e) => ShowManual(!pnlManual.Visible);
            var flow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes, WrapContents = false,
                BackColor = Color.Transparent, Padding = new Padding(0, 8, 0, 0)
            };
            flow.Controls.Add(btnDetect); flow.Controls.Add(btnManual);
            pnlButtons.Controls.Add(flow);

            // ترازوهای پیداشده روی این دستگاه
            pnlDevices = new Panel { Dock = DockStyle.Top, Height = 76, BackColor = Color.Transparent, Padding = new Padding(0, 4, 0, 4) };
            lblDevices = new Label
            {
                Dock = DockStyle.Fill, AutoSize = false, BackColor = Color.FromArgb(241, 245, 249),
                ForeColor = UiKit.Ink, Padding = new Padding(12, 6, 12, 6),
                TextAlign = ContentAlignment.MiddleLeft
            };
            pnlDevices.Controls.Add(lblDevices);
            pnlDevices.Visible = false;

            // اگر چند نرم‌افزار ترازو پیدا شود، انتخاب کنید
            pnlFound = new Panel { Dock = DockStyle.Top, Height = 44, BackColor = Color.Transparent, Padding = new Padding(0, 4, 0, 4) };
            var foundRow = Table(34);
            cmbFound = List();
            // Picking another detected installation fills the fields and tests it at once. This is
            // skipped while StartDetect itself sets the index under applying, or while busy.
            cmbFound.SelectedIndexChanged += (s, e) =>
            {
                var f = cmbFound.SelectedItem as Found;
                if (f != null && !applying && !busy) Apply(f.Link, true);
            };
            foundRow.Controls.Add(FieldLabel("نرم‌افزار ترازو :"), 0, 0);
            foundRow.Controls.Add(cmbFound, 1, 0);
            foundRow.SetColumnSpan(cmbFound, 2);
            pnlFound.Controls.Add(foundRow);
            pnlFound.Visible = false;

            // نتیجهٔ آخرین کوشش
            pnlStatus = new Panel { Dock = DockStyle.Top, Height = 66, BackColor = Color.Transparent };
            lblStatus = new Label
            {
                Dock = DockStyle.Fill, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = UiKit.Muted, Font = new Font("Tahoma", 10F, FontStyle.Bold),
                Padding = new Padding(2, 0, 2, 0)
            };
            bar = new ProgressBar
            {
                Dock = DockStyle.Bottom, Height = 6, Style = ProgressBarStyle.Marquee,
                MarqueeAnimationSpeed = 30, Visible = false
            };
            pnlStatus.Controls.Add(lblStatus);
            pnlStatus.Controls.Add(bar);

            // Because of reverse docking order, the status panel added last sits at the top of the
            // card. Below it come the found-list, the devices panel, the buttons and the manual
            // panel.
            cardConnect.Controls.Add(pnlManual);
            cardConnect.Controls.Add(pnlButtons);
            cardConnect.Controls.Add(pnlDevices);
            cardConnect.Controls.Add(pnlFound);
            cardConnect.Controls.Add(pnlStatus);
            // The manual panel starts hidden. GoTo or a failed detection or test opens it through
            // ShowManual(true).
            pnlManual.Visible = false;

            // Card height is the 64-pixel chrome plus every visible panel. Hidden panels add
            // nothing, and the result never drops below 220.
            ResizeConnectCard();
        }

        // ـــــــــــــــــــــــــــ طرف حساب ـــــــــــــــــــــــــــ
        //
        // کادر کد عددی + نام، و جستجوی گفتگویی با F3 / دکمه.

        private Control BuildPartyPicker()
        {
            // A one-row grid holding the numeric code box (112 pixels), the read-only name box
            // that stretches, and a 48-pixel search button.
            var row = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1,
                RightToLeft = RightToLeft.Yes, Margin = new Padding(0), BackColor = Color.Transparent,
                ColumnStyles = {
                    new ColumnStyle(SizeType.Absolute, 112F),
                    new ColumnStyle(SizeType.Percent, 100F),
                    new ColumnStyle(SizeType.Absolute, 48F)
                }
            };
            txtCustCode = Field(new TextBox
            {
                RightToLeft = RightToLeft.No, MaxLength = 12,
                TextAlign = HorizontalAlignment.Center
            });
            txtCustName = Field(new TextBox
            {
                RightToLeft = RightToLeft.Yes, ReadOnly = true, TabStop = false,
                BackColor = Color.FromArgb(243, 244, 246)
            });
            btnCustSearch = UiKit.Button("", false, false);
            btnCustSearch.Text = "";
            btnCustSearch.Image = ButtonStyler.RenderIcon('\uE721'.ToString(), UiKit.Accent, 16);
            btnCustSearch.AutoSize = false;
            btnCustSearch.MinimumSize = new Size(0, 0);
            btnCustSearch.ImageAlign = ContentAlignment.MiddleCenter;
            btnCustSearch.Width = 40;
            btnCustSearch.Dock = DockStyle.Fill;
            btnCustSearch.Margin = new Padding(3, 4, 3, 4); btnCustSearch.Padding = new Padding(0);
            new ToolTip().SetToolTip(btnCustSearch, "جستجوی اشخاص (F3)");
            btnCustSearch.Click += (s, e) => SearchCustomerDialog();
            // Only digits and control keys reach the code box. Any other character is swallowed
            // and opens the search dialog instead, so typing a letter starts a name search.
            txtCustCode.KeyPress += (s, e) =>
            {
                if (char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar))
                    return;
                e.Handled = true;   // این جعبه فقط عدد می‌پذیرد — بقیه مسیر جستجو
                SearchCustomerDialog();
            };
            // F3 always opens the search. Enter with no valid code opens the search; with a code
            // typed and no customer chosen yet, Enter looks the code up. Enter on an
            // already-matched code does nothing.
            txtCustCode.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F3) { e.Handled = e.SuppressKeyPress = true; SearchCustomerDialog(); }
                else if (e.KeyCode == Keys.Enter)
                {
                    e.Handled = e.SuppressKeyPress = true;
                    if (ParseCode(txtCustCode.Text) == 0)
                        SearchCustomerDialog();
                    else if (customerId == 0)
                        ResolveCustomerCode();
                }
            };
            // When a customer is chosen and the user edits the code to a different number, the
            // selection is cleared but the typed text is kept (writeCode false). Updates written
            // by SetCustomer are skipped through customerSync.
            txtCustCode.TextChanged += (s, e) =>
            {
                if (customerSync)
                    return;
                if (customerId > 0 && ParseCode(txtCustCode.Text) != customerCodeShown)
                    SetCustomer(null, false);
            };
            // Leaving the box with an unresolved non-zero code triggers a lookup. The check on
            // customerResolving keeps a dialog opened during a lookup from starting a second one.
            txtCustCode.Leave += (s, e) =>
            {
                if (!customerResolving && customerId == 0 && ParseCode(txtCustCode.Text) != 0)
                    ResolveCustomerCode();
            };
            row.Controls.Add(txtCustCode, 0, 0);
            row.Controls.Add(txtCustName, 1, 0);
            row.Controls.Add(btnCustSearch, 2, 0);
            return row;
        }

        /// <summary>
        /// Runs the text through clsSms.Latin, trims it, and accepts 1 to 12 characters that parse
        /// as a long. Otherwise it returns 0. For example, " 0042 " gives 42, while "abc", an empty
        /// box or a 13-digit text give 0.
        /// </summary>
        private static long ParseCode(string text)
        {
            string c = (clsSms.Latin(text ?? "")).Trim();
            long code;
            // 0 doubles as "no code" for every caller, so a typed code of 0 is treated as an empty
            // box.
            return c.Length > 0 && c.Length <= 12 && long.TryParse(c, out code) ? code : 0;
        }

        /// <summary>طرف حساب را نمایش می‌دهد؛ null یعنی «هنوز طرف حساب ندارم».</summary>
        private void SetCustomer(TblCustomer c, bool writeCode = true)
        {
            // Writes the id, name and shown code, or zeros them for null. The code text is written
            // only when writeCode is true, and the name box always shows the name after
            // clsDigits.Convert. customerSync is raised for the whole update so the code box's
            // TextChanged does not clear what is being set.
            customerSync = true;
            try
            {
                customerId = c == null ? 0 : c.CustomerID;
                customerName = c == null ? "" : (c.CustomerName ?? "").Trim();
                customerCodeShown = c == null ? 0 : c.CustomerCod;
                if (c != null && writeCode)
                    txtCustCode.Text = c.CustomerCod.ToString(CultureInfo.InvariantCulture);
                txtCustName.Text = clsDigits.Convert(customerName);
            }
            finally { customerSync = false; }
        }

        /// <summary>
        /// Looks up the typed code and returns true only when a customer ends up selected. Failing
        /// lookups clear the box, and a cancelled pick among several matches returns false with no
        /// change.
        /// </summary>
        private bool ResolveCustomerCode()
        {
            long code = ParseCode(txtCustCode.Text);
            if (code <= 0)
                return false;
            customerResolving = true;
            try
            {
                // Only customers that are not recycled, whose code equals the typed one and is
                // above 100, and whose CustomerTypeCode is 1 can match. A typed code of 100 or
                // less therefore always ends in "not found".
                List<TblCustomer> matches = Db.Read(db =>
                    (from c in db.TblCustomers
                     where c.Recycle == false
                           && c.CustomerCod == code && c.CustomerCod > 100
                           && c.CustomerTypeCode == 1
                     select c).ToList());
                // Under account restrictions the matches are narrowed to accounts the user may
                // use. If none remain, access is requested for the first match through
                // clsAccess.DemandAccount and the code is rejected.
                if (matches.Count > 0 && clsAccess.HasAccountRestriction)
                {
                    var mine = matches.Where(c => clsAccess.CanUseAccount(c.CustomerID)).ToList();
                    if (mine.Count == 0)
                    {
                        clsAccess.DemandAccount(matches[0].CustomerID, matches[0].CustomerName, this);
                        RejectCustomerCode();
                        return false;
                    }
                    matches = mine;
                }
                if (matches.Count == 0)
                {
                    AppMessageBox.Show(this, "شخص با کد وارد شده پیدا نشد.",
                        "عدم شناسایی کد شخص", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    RejectCustomerCode();
                    return false;
                }
                TblCustomer picked = matches[0];
                // Several matches for one code open the search dialog limited to those rows.
                // Cancelling it, or closing it with no row, leaves the previous state.
                if (matches.Count > 1)
                {
                    using (var dlg = new frmSearchCustomer(matches, false))
                    {
                        if (dlg.ShowDialog(this) != DialogResult.OK || dlg.TblCustomerInstance == null)
                            return false;
                        picked = dlg.TblCustomerInstance;
                    }
                }
                SetCustomer(picked);
                return true;
            }
            finally { customerResolving = false; }
        }

        /// <summary>
        /// Clears the code text under customerSync, drops the selection, and moves focus back to
        /// the box.
        /// </summary>
        private void RejectCustomerCode()
        {
            customerSync = true;
            try { txtCustCode.Text = ""; }
            finally { customerSync = false; }
            SetCustomer(null, false);
            // Focus is posted with BeginInvoke, after the current event such as Leave has
            // finished, so it is not taken away again. The post is made only once a window handle
            // exists.
            if (IsHandleCreated)
                BeginInvoke(new Action(() => txtCustCode.Focus()));
        }

        /// <summary>
        /// Opens the full search. A confirmed pick fills both boxes, and the code box gets focus
        /// back either way.
        /// </summary>
        private void SearchCustomerDialog()
        {
            // Guards the Leave handler, which fires as focus moves to the dialog and would
            // otherwise start a code lookup at the same time.
            customerResolving = true;
            try
            {
                using (var dlg = new frmSearchCustomer(false))
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK && dlg.TblCustomerInstance != null)
                        SetCustomer(dlg.TblCustomerInstance);
                }
            }
            finally { customerResolving = false; }
            txtCustCode.Focus();
        }

        /// <summary>
        /// Manual connection grid with rows for server, login type, user and password, database
        /// with its find button, and the test button. The connection fields clear testedOk on any
        /// change.
        /// </summary>
        private Control BuildManual()
        {
            var t = Table(Row, Row, Row, Row, 46);

            txtServer = Field(new TextBox
            {
                RightToLeft = RightToLeft.No, MaxLength = 200
            });
            new ToolTip().SetToolTip(txtServer,
                "نام یا IP کامپیوتر نرم‌افزار ترازو با نام instance؛ مثل 192.168.1.20\\SQLEXPRESS");
            t.Controls.Add(FieldLabel("آدرس سرور SQL :"), 0, 0);
            t.Controls.Add(txtServer, 1, 0);
            t.SetColumnSpan(txtServer, 2);

            rdoWindows = new RadioButton { Text = "حساب ویندوز", AutoSize = true, Margin = new Padding(8, 8, 8, 0) };
            rdoSql = new RadioButton { Text = "حساب SQL Server", AutoSize = true, Margin = new Padding(8, 8, 8, 0) };
            // Switching login mode enables the user and password boxes only for SQL login. It
            // always clears testedOk, even while Apply runs; Apply clears it anyway afterwards.
            rdoSql.CheckedChanged += (s, e) => { txtUser.Enabled = txtPass.Enabled = rdoSql.Checked; testedOk = false; };
            var authRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes, WrapContents = false, BackColor = Color.Transparent
            };
            authRow.Controls.Add(rdoSql); authRow.Controls.Add(rdoWindows);
            t.Controls.Add(FieldLabel("نوع ورود :"), 0, 1);
            t.Controls.Add(authRow, 1, 1);
            t.SetColumnSpan(authRow, 2);

            txtUser = Field(new TextBox { RightToLeft = RightToLeft.No, MaxLength = 128 });
            txtPass = Field(new TextBox { RightToLeft = RightToLeft.No, MaxLength = 128, UseSystemPasswordChar = true });
            var creds = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1, RightToLeft = RightToLeft.Yes,
                Margin = new Padding(0), BackColor = Color.Transparent
            };
            creds.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            creds.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            creds.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            creds.Controls.Add(txtUser, 0, 0);
            creds.Controls.Add(FieldLabel("رمز :"), 1, 0);
            creds.Controls.Add(txtPass, 2, 0);
            t.Controls.Add(FieldLabel("نام کاربری :"), 0, 2);
            t.Controls.Add(creds, 1, 2);
            t.SetColumnSpan(creds, 2);

            cmbDatabase = Field(new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, RightToLeft = RightToLeft.No });
            btnFindDb = UiKit.Button("یافتن بانک", false, false);
            btnFindDb.Dock = DockStyle.Fill; btnFindDb.Margin = new Padding(3,3,3,3);
            btnFindDb.Click += (s, e) => { if (!busy) FindDatabases(); };
            t.Controls.Add(FieldLabel("بانک اطلاعاتی :"), 0, 3);
            t.Controls.Add(cmbDatabase, 1, 3);
            t.Controls.Add(btnFindDb, 2, 3);

            btnTest = UiKit.Button("آزمایش اتصال", true, false);
            btnTest.Anchor = AnchorStyles.Left;
            btnTest.Margin = new Padding(3, 8, 3, 3);
            btnTest.Click += (s, e) => { if (!busy) Test(null); };
            t.Controls.Add(btnTest, 1, 4);

            // Typing in any connection field invalidates the last successful test. Changes made by
            // Apply under applying are skipped.
            foreach (Control c in new Control[] { txtServer, txtUser, txtPass, cmbDatabase })
                c.TextChanged += (s, e) => { if (!applying) testedOk = false; };
            return t;
        }

        /// <summary>
        /// For example, with only the button row (46) and status panel (66) visible: 64 + 46 + 66 =
        /// 176, raised to the 220 minimum. Showing the 190-pixel manual panel gives 366.
        /// </summary>
        private void ResizeConnectCard()
        {
            int h = 64;
            foreach (Control c in cardConnect.Controls)
                if (c.Visible) h += c.Height;
            cardConnect.Height = Math.Max(220, h);
        }

        // ـــــــــــــــــــــــــــ مرحله ٣: فاکتورها ـــــــــــــــــــــــــــ

        private void BuildPostingPage()
        {
            var page = MakePage(2, "فاکتورهای ترازو چگونه ثبت شوند؟", 386);

            // Twelve rows: customer picker, its help text, repository, a spacer, the settlement
            // caption, three rows for the settlement radios, a spacer, the start caption, and two
            // rows for the start-time choice with the date box in the last one.
            var t = Table(Row, 26, Row, 12, 24, 28, 28, 28, 12, 24, 28, 34);

            t.Controls.Add(FieldLabel("طرف حساب فاکتورها :"), 0, 0);
            var partyPicker = BuildPartyPicker();
            t.Controls.Add(partyPicker, 1, 0);
            t.SetColumnSpan(partyPicker, 2);
            var partyHelp = Note("همه فاکتورهای ترازو به نام این شخص ثبت می‌شوند. کد شخص را بنویسید، یا F3 / دکمه جستجو (مثل دریافت و پرداخت).", 26);
            t.Controls.Add(partyHelp, 0, 1);
            t.SetColumnSpan(partyHelp, 3);

            cmbRepository = List();
            t.Controls.Add(FieldLabel("انبار :"), 0, 2);
            t.Controls.Add(cmbRepository, 1, 2);
            t.SetColumnSpan(cmbRepository, 2);

            var badge = FieldLabel("تسویه فاکتورها :");
            badge.TextAlign = ContentAlignment.BottomLeft;
            t.Controls.Add(badge, 0, 4);
            t.SetColumnSpan(badge, 3);
            rdoSettleScale = Radio("طبق روش پرداخت روی ترازو (کارت ← کارتخوان، بقیه نقد)");
            rdoSettleCash = Radio("همه نقد (صندوق)");
            rdoSettleCredit = Radio("نسیه (به حساب طرف حساب، بدون دریافت)");
            var settleBox = new Panel { Dock = DockStyle.Fill, BackColor = Color.Transparent, Margin = new Padding(0) };
            // The radios are docked Top in reverse order, so they appear as scale method, cash,
            // credit, top to bottom. Sharing one panel makes them a single exclusive group.
            foreach (var r in new[] { rdoSettleCredit, rdoSettleCash, rdoSettleScale })
            {
                r.Dock = DockStyle.Top; r.Height = 28;
                settleBox.Controls.Add(r);
            }
            t.Controls.Add(settleBox, 0, 5);
            t.SetColumnSpan(settleBox, 3);
            // The settlement box spans rows 5 to 7, so each of the three 28-pixel rows holds one
            // radio.
            t.SetRowSpan(settleBox, 3);

            var fromLabel = FieldLabel("دریافت فاکتورها از چه زمانی؟");
            fromLabel.TextAlign = ContentAlignment.BottomLeft;
            t.Controls.Add(fromLabel, 0, 9);
            t.SetColumnSpan(fromLabel, 3);
            rdoFromNow = Radio("فقط فاکتورهایی که از همین لحظه صادر می‌شوند");
            rdoFromDate = Radio("فاکتورهای قبلی هم از این تاریخ دریافت شود:");
            txtFromDate = Field(new MaskedTextBox { Mask = "0000/00/00", RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center });
            // The date box can be edited only while the start-date radio is checked. Fill sets its
            // starting state directly.
            rdoFromDate.CheckedChanged += (s, e) => txtFromDate.Enabled = rdoFromDate.Checked;
            var fromBox = new Panel { Dock = DockStyle.Fill, BackColor = Color.Transparent, Margin = new Padding(0) };
            rdoFromDate.Dock = DockStyle.Top; rdoFromDate.Height = 30;
            rdoFromNow.Dock = DockStyle.Top; rdoFromNow.Height = 28;
            fromBox.Controls.Add(rdoFromDate);
            fromBox.Controls.Add(rdoFromNow);
            t.Controls.Add(fromBox, 0, 10);
            t.SetColumnSpan(fromBox, 2);
            t.SetRowSpan(fromBox, 2);
            t.Controls.Add(txtFromDate, 2, 11);

            page.Controls.Add(t);
        }

        // ـــــــــــــــــــــــــــ مرحله ۴: ترازوها و گزینه‌ها ـــــــــــــــــــــــــــ

        private void BuildOptionsPage()
        {
            var page = MakePage(3, "ترازوها و گزینه‌ها", 392);

            // Eight rows: caption, the 118-pixel scale list, a spacer, the match and price-unit
            // rows, and three checkbox rows.
            var t = Table(24, 118, 10, Row, Row, 30, 30, 30);

            var scalesTitle = Note("ترازوهایی که فاکتورشان دریافت شود (هیچ‌کدام تیک نخورد = همه):", 24);
            scalesTitle.TextAlign = ContentAlignment.BottomLeft;
            t.Controls.Add(scalesTitle, 0, 0);
            t.SetColumnSpan(scalesTitle, 3);
            lstScales = new CheckedListBox
            {
                Dock = DockStyle.Fill, CheckOnClick = true,
                BorderStyle = BorderStyle.FixedSingle, RightToLeft = RightToLeft.Yes,
                IntegralHeight = false, Margin = new Padding(3, 4, 3, 3)
            };
            t.Controls.Add(lstScales, 0, 1);
            t.SetColumnSpan(lstScales, 3);

            cmbMatch = List();
            cmbMatch.Items.AddRange(new object[] {
                "کد فنی کالا در برنامه = شماره PLU ترازو",
                "بارکد کالا",
                "کد کالا در برنامه = کد کالا (ItemCode) ترازو" });
            t.Controls.Add(FieldLabel("پیدا کردن کالا با :"), 0, 3);
            t.Controls.Add(cmbMatch, 1, 3);
            t.SetColumnSpan(cmbMatch, 2);

            cmbFactor = List();
            cmbFactor.Items.AddRange(new object[] {
                "یکسان (ترازو و برنامه هر دو ریال یا هر دو تومان)",
                "ترازو تومان، برنامه ریال (× ۱۰)",
                "ترازو ریال، برنامه تومان (÷ ۱۰)" });
            t.Controls.Add(FieldLabel("واحد مبلغ ترازو :"), 0, 4);
            t.Controls.Add(cmbFactor, 1, 4);
            t.SetColumnSpan(cmbFactor, 2);

            chkReturns = Check("مرجوعی‌های ترازو هم «برگشت از فروش» ثبت شوند");
            t.Controls.Add(chkReturns, 0, 5);
            t.SetColumnSpan(chkReturns, 3);
            chkPush = Check("نام و قیمت کالاها از برنامه به ترازو فرستاده شود (فقط کالاهای تعریف‌شده در ترازو، با تطبیق PLU)");
            t.Controls.Add(chkPush, 0, 6);
            t.SetColumnSpan(chkPush, 3);
            // فرستادن فقط با تطبیق PLU معنی دارد و بر اساس بارکد یا کد کالا معنی ندارد
            cmbMatch.SelectedIndexChanged += (s, e) => { chkPush.Enabled = cmbMatch.SelectedIndex == 0; if (!chkPush.Enabled) chkPush.Checked = false; };
            chkItems = Check("کالاهای تازه‌ی ترازو خودکار در برنامه ساخته شوند (گروه، واحد و کد خودکار؛ کد فنی = PLU)");
            t.Controls.Add(chkItems, 0, 7);
            t.SetColumnSpan(chkItems, 3);

            page.Controls.Add(t);
        }

        // ـــــــــــــــــــــــــــ مرحله ۵: مرور و پایان ـــــــــــــــــــــــــــ

        private void BuildFinishPage()
        {
            var page = MakePage(4, "مرور و پایان", 422);

            // Pairs of summary key and caption. The keys index the summary dictionary that
            // BuildSummary fills, so both places must use the same strings.
            var key = new[]
            {
                new[]{ "brand",   "برند ترازو" },
                new[]{ "where",   "نرم‌افزار ترازو" },
                new[]{ "scales",  "ترازوها" },
                new[]{ "customer","طرف حساب" },
                new[]{ "repo",    "انبار" },
                new[]{ "settle",  "تسویه" },
                new[]{ "from",    "دریافت فاکتور" },
                new[]{ "returns", "مرجوعی" },
                new[]{ "push",    "ارسال نام و قیمت به ترازو" },
                new[]{ "items",   "ساخت کالاهای تازه‌ی ترازو" }
            };
            // Height is 26 pixels per row plus 6. With the 10 keys that is 266 pixels.
            var table = new TableLayoutPanel
            {
                Dock = DockStyle.Top, Height = key.Length * 26 + 6,
                ColumnCount = 2, RowCount = key.Length,
                RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent
            };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170F));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            for (int i = 0; i < key.Length; i++)
            {
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
                var name = new Label
                {
                    Text = key[i][1] + " :", AutoSize = false, Dock = DockStyle.Fill,
                    ForeColor = UiKit.Muted, TextAlign = ContentAlignment.MiddleLeft
                };
                var value = new Label
                {
                    AutoSize = false, Dock = DockStyle.Fill, ForeColor = UiKit.Ink,
                    Font = new Font("Tahoma", 9F, FontStyle.Bold),
                    TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true
                };
                // Only the value label is stored. The caption label is static after it is built.
                summary[key[i][0]] = value;
                table.Controls.Add(name, 0, i);
                table.Controls.Add(value, 1, i);
            }

            // خطِ ملایم بینِ خلاصه و نام‌گذاری
            var line = new Panel { Dock = DockStyle.Top, Height = 14, BackColor = Color.Transparent };
            line.Paint += (s, e) => e.Graphics.DrawLine(
                new Pen(Color.FromArgb(226, 232, 240)), 0, 7, line.Width, 7);

            var naming = Table(Row, 32);
            txtTitle = Field(new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 80 });
            naming.Controls.Add(FieldLabel("نام این اتصال :"), 0, 0);
            naming.Controls.Add(txtTitle, 1, 0);
            naming.SetColumnSpan(txtTitle, 2);
            chkEnabled = Check("اتصال فعال باشد و فاکتورها از همین حالا خودکار دریافت شوند");
            naming.Controls.Add(chkEnabled, 0, 1);
            naming.SetColumnSpan(chkEnabled, 3);
            var namingBox = new Panel { Dock = DockStyle.Top, Height = 74, BackColor = Color.Transparent };
            namingBox.Controls.Add(naming);

            // Added in reverse docking order, so the summary table is on top, then the divider
            // line, then the name and enable box.
            page.Controls.Add(namingBox);
            page.Controls.Add(line);
            page.Controls.Add(table);
        }

        // ـــــــــــــــــــــــــــ حرکت میان مرحله‌ها ـــــــــــــــــــــــــــ

        internal void GoTo(int index)
        {
            // Clamps the index to 0 to 4. Repeating the current step returns early, so the step-1
            // actions and the summary rebuild run only on an actual change of page.
            index = Math.Max(0, Math.Min(StepCount - 1, index));
            if (index == step) return;
            foreach (var p in pages) p.Visible = false;
            step = index;
            pages[step].Visible = true;
            stepBar.Current = step;
            // Edit mode makes every step reachable. When adding, Reach only grows to the furthest
            // step visited.
            stepBar.Reach = editing ? StepCount - 1 : Math.Max(stepBar.Reach, step);
            lblHeadTitle.Text = HeadTitles[step];
            lblHeadSub.Text = HeadSubs[step];
            btnBack.Visible = step > 0;
            btnNext.Text = step == StepCount - 1 ? "ذخیره و فعال‌سازی" : "بعدی";
            LayoutFooter();

            // On entering step 1: when adding with a Ready brand, detection runs automatically
            // once. When editing, the saved connection is tested once, and the manual panel opens
            // if that test fails.
            if (step == 1)
            {
                if (!editing && !detected && brand != null && brand.Ready)
                    // یک بار، خودکار؛ برای بار دوم دکمهٔ «جستجوی دوباره» هست
                    StartDetect();
                else if (editing && !testedOnce)
                {
                    testedOnce = true;
                    Test(ok => { if (!ok) ShowManual(true); });
                }
            }
            else if (step == StepCount - 1)
                BuildSummary();
        }

        /// <summary>
        /// Checks the current step before advancing. At step 1 the move may wait for an
        /// asynchronous test, and on the last step Next saves. It does nothing while busy.
        /// </summary>
        private void Next()
        {
            if (busy) return;
            switch (step)
            {
                case 0:
                {
                    if (brand == null || !brand.Ready)
                    {
                        // همان متن توضیحِ برندی که انتخاب کرده
                        AppMessageBox.Show(this, brand != null ? brand.Note : "برند ترازو را انتخاب کنید.",
                            "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    GoTo(1);
                    return;
                }
                case 1:
                {
                    // Validation uses the values built by Current, so an empty server or database
                    // after trimming blocks the step.
                    ScaleLink l = Current();
                    if (l.Server.Length == 0 || l.Database.Length == 0)
                    {
                        AppMessageBox.Show(this,
                            "نرم‌افزار ترازو هنوز پیدا نشده است. «جستجوی دوباره» را بزنید یا آدرس سرور را در «اتصال دستی» بنویسید.",
                            "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // When the last successful test matches the current connection Key, the test
                    // is skipped. Otherwise a test runs, and on failure the user may still
                    // continue after seeing the status text.
                    if (testedOk && testedKey == Key(l))
                        GoTo(2);
                    else
                        Test(ok =>
                        {
                            if (ok || AppMessageBox.Show(this,
                                clsDigits.Convert(lblStatus.Text) +
                                "\n\nبا وجود برقرار نشدن اتصال ادامه می‌دهید؟ (سرویس هر ۳۰ ثانیه دوباره امتحان می‌کند)",
                                "ترازو", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                                GoTo(2);
                        });
                    return;
                }
                case 2:
                    // کد را نوشته و بی‌آنکه با Enter تأیید کنیم، «بعدی» را زده‌ایم
                    if (customerId == 0 && ParseCode(txtCustCode.Text) != 0)
                        ResolveCustomerCode();
                    // A typed but unconfirmed code is looked up first. Only when that lookup also
                    // leaves no customer does the message appear and focus return to the code box.
                    if (customerId == 0)
                    {
                        AppMessageBox.Show(this,
                            "طرف حساب فاکتورهای ترازو را انتخاب کنید: کد شخص را بنویسید یا F3 را بزنید.",
                            "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtCustCode.Focus();
                        return;
                    }
                    DateTime parsedDate;
                    // The date is checked only when the start-date option is chosen. The parsed
                    // value is not kept here; Save parses it again.
                    if (rdoFromDate.Checked && !TryPersianDate(txtFromDate.Text, out parsedDate))
                    {
                        AppMessageBox.Show(this, "تاریخ شروع دریافت درست نیست (مثل ۱۴۰۵/۰۸/۰۱).",
                            "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        txtFromDate.Focus();
                        return;
                    }
                    GoTo(3);
                    return;
                case 3:
                    GoTo(4);
                    return;
                default:
                    Save();
                    return;
            }
        }

        // ـــــــــــــــــــــــــــ خلاصه ـــــــــــــــــــــــــــ

        private void BuildSummary()
        {
            // Fills the review labels from Current and the controls. It runs each time the last
            // step is entered, so it reflects the latest edits.
            ScaleLink l = Current();
            var settle = new[] { "طبق روش پرداخت روی ترازو", "همه نقد (صندوق)", "نسیه (بدون دریافت)" };
            var repoPick = cmbRepository.SelectedItem as Item;
            Action<string, string> set = (k, v) => summary[k].Text = clsDigits.Convert(v);
            set("brand", brand != null ? brand.Title : "—");
            set("where", l.Server.Length > 0 ? l.Server + "  /  " + l.Database : "—");
            // The scale line reads the built link's filter. An empty filter reads as "all", with
            // the count of listed scales when there are any. The settlement caption index is
            // capped at 2 so an out-of-range Settle value still finds a caption.
            var scales = l.ScaleFilter();
            int listed = lstScales.Items.Count;
            set("scales", scales.Count == 0
                ? (listed > 0 ? "همه (" + listed + " ترازو)" : "همه ترازوها")
                : string.Join("، ", scales.OrderBy(x => x).Select(x => "ترازو " + x)));
            set("customer", customerId > 0 ? customerName + "  (" + customerCodeShown + ")" : "—");
            set("repo", repoPick != null ? repoPick.Text : "انبار پیش‌فرض");
            set("settle", settle[Math.Min((int)l.Settle, 2)]);
            DateTime d;
            set("from", rdoFromDate.Checked && TryPersianDate(txtFromDate.Text, out d)
                ? "از تاریخ " + clsDateInput.ToText(d) : "از همین لحظه");
            set("returns", l.ImportReturns
                ? "ثبت می‌شود (برگشت از فروش)" : "ثبت نمی‌شود");
            set("push", l.PushPrices ? "بله" : "خیر");
            set("items", l.ImportProducts ? "بله، خودکار" : "خیر");
            // Fills a default name only when the box is blank, so a name the user typed is never
            // overwritten.
            if (txtTitle.Text.Trim().Length == 0)
                txtTitle.Text = DefaultTitle();
        }

        private string DefaultTitle()
        {
            // Uses the brand title up to its first '(' after trimming. A title such as "Abc
            // (model)" adds " Abc" after the prefix, and with no brand the prefix stands alone.
            return "ترازو" + (brand != null ? " " + brand.Title.Split('(')[0].Trim() : "");
        }

        // ـــــــــــــــــــــــــــ داده ـــــــــــــــــــــــــــ

        private void Fill()
        {
            // The link's saved brand is preferred, then the first Ready brand, then the first
            // brand of all.
            var first = ScaleBrands.Find(link.Brand)
                ?? ScaleBrands.All.FirstOrDefault(b => b.Ready) ?? ScaleBrands.All[0];
            SelectBrand(first);
            txtTitle.Text = link.Title;
            Apply(link, false);
            // A new link (Id 0) starts enabled. An edited one keeps its saved state.
            chkEnabled.Checked = link.Id == 0 || link.Enabled;

            // The saved scale filter is listed with every entry checked. Current later turns "all
            // checked" back into an empty filter when there is more than one entry.
            foreach (int id in link.ScaleFilter())
                lstScales.Items.Add(new Item { Id = id, Text = "ترازو " + clsDigits.Convert(id.ToString(CultureInfo.InvariantCulture)) }, true);

            try
            {
                // طرف حساب پیش‌فرض = مشتری فروش سریع
                long chosen = link.CustomerId > 0 ? link.CustomerId : clsOption.RapidSaleCustomerID;
                // Loads the saved customer, or the rapid-sale customer as the default. Recycled
                // customers are not loaded, so the picker stays empty and Next will ask for one.
                if (chosen > 0)
                {
                    TblCustomer c = Db.Read(db =>
                        db.TblCustomers.FirstOrDefault(x => x.CustomerID == chosen
                            && x.Recycle == false));
                    if (c != null)
                        SetCustomer(c);
                }

                // The "default repository" entry has Id 0 and is selected first. A listed
                // repository replaces it only when its id equals the link's RepositoryId.
                cmbRepository.Items.Add(new Item { Id = 0, Text = "انبار پیش‌فرض" });
                cmbRepository.SelectedIndex = 0;
                foreach (var r in Db.Read(db =>
                    (from x in db.TblRepositories orderby x.RepositoryID select new { x.RepositoryID, x.RepositoryName }).ToList()))
                {
                    var item = new Item { Id = r.RepositoryID, Text = (r.RepositoryName ?? "").Trim() };
                    cmbRepository.Items.Add(item);
                    if (r.RepositoryID == link.RepositoryId)
                        cmbRepository.SelectedItem = item;
                }
            }
            catch (Exception error)
            {
                // A failing database read is logged and the wizard opens anyway. The customer and
                // repository lists are then left as far as they got.
                clsErrorLog.Write(error, "فهرست اشخاص و انبارها در اتصال ترازو");
            }
            // ProductMatch maps directly to the index, capped at 2 so a larger stored value still
            // selects an item.
            cmbMatch.SelectedIndex = Math.Min((int)link.ProductMatch, 2);
            // Price factor 10 selects the second item and -10 the third. Any other value, 1 for
            // instance, selects "same unit". Current maps them back the same way.
            cmbFactor.SelectedIndex = link.PriceFactor == 10 ? 1 : link.PriceFactor == -10 ? 2 : 0;
            rdoSettleScale.Checked = link.Settle == 0;
            rdoSettleCash.Checked = link.Settle == 1;
            rdoSettleCredit.Checked = link.Settle == 2;
            chkReturns.Checked = link.ImportReturns;
            chkPush.Checked = link.PushPrices && link.ProductMatch == 0;
            chkItems.Checked = link.ImportProducts;
            // Editing starts on the saved start date, and adding starts on "from now" with today's
            // date pre-filled in the box.
            rdoFromDate.Checked = editing;
            rdoFromNow.Checked = !editing;
            txtFromDate.Enabled = editing;
            txtFromDate.Text = clsDateInput.ToText(editing ? link.StartFrom : DateTime.Today);
        }

        private void Apply(ScaleLink l, bool test)
        {
            // Writes the server, database and credentials of a link under applying, so the
            // TextChanged handlers do not fire their reset, and enables the credential boxes only
            // for SQL login.
            applying = true;
            txtServer.Text = l.Server;
            cmbDatabase.Text = l.Database;
            rdoWindows.Checked = l.WindowsAuth;
            rdoSql.Checked = !l.WindowsAuth;
            txtUser.Text = l.User;
            txtPass.Text = l.Password;
            txtUser.Enabled = txtPass.Enabled = !l.WindowsAuth;
            applying = false;
            // Any connection put in by code counts as untested. With test true, a test is started
            // at once.
            testedOk = false;
            if (test)
                Test(null);
        }

        private ScaleLink Current()
        {
            // Starts from a clone of the working link, so fields the wizard never shows are
            // carried over unchanged, and overwrites every shown setting from the controls.
            ScaleLink l = link.Clone();
            l.Brand = brand != null ? brand.Key : "sadr";
            l.Title = txtTitle.Text.Trim().Length > 0 ? txtTitle.Text.Trim() : DefaultTitle();
            l.Server = txtServer.Text.Trim();
            l.Database = cmbDatabase.Text.Trim();
            l.WindowsAuth = rdoWindows.Checked;
            l.User = txtUser.Text.Trim();
            l.Password = txtPass.Text;
            l.CustomerId = customerId;
            // A selected Item gives its Id, and the default entry gives 0.
            l.RepositoryId = cmbRepository.SelectedItem is Item ? (int)((Item)cmbRepository.SelectedItem).Id : 0;
            // With no selection the index is -1, and Max turns it into 0.
            l.ProductMatch = (byte)Math.Max(0, cmbMatch.SelectedIndex);
            // Second item gives 10, third gives -10, anything else gives 1: the reverse of the
            // mapping in Fill.
            l.PriceFactor = cmbFactor.SelectedIndex == 1 ? 10
                : cmbFactor.SelectedIndex == 2 ? -10 : 1;
            l.Settle = rdoSettleCash.Checked ? (byte)1
                : rdoSettleCredit.Checked ? (byte)2 : (byte)0;
            l.ImportReturns = chkReturns.Checked;
            // Price pushing is stored only together with PLU matching (ProductMatch 0), matching
            // the checkbox rule on cmbMatch.
            l.PushPrices = chkPush.Checked && l.ProductMatch == 0;
            l.ImportProducts = chkItems.Checked;
            l.Enabled = chkEnabled.Checked;

            // اگر همهٔ ترازوها تیک خورده یا هیچ‌کدام، فیلتر معنی ندارد
            var ids = lstScales.CheckedItems.OfType<Item>().Select(i => i.Id).ToList();
            // For example, with 3 listed scales and ids 2 and 7 checked the result is "2,7". With
            // none checked, or all 3 checked, it is empty, meaning all scales. A single listed
            // scale that is checked stays as its own id.
            l.ScaleIds = ids.Count == 0 || (ids.Count == lstScales.Items.Count && lstScales.Items.Count > 1)
                ? "" : string.Join(",", ids);
            return l;
        }

        private static string Key(ScaleLink l)
        {
            // Joins exactly the fields that affect the connection. A change to any of them makes
            // Next and Save test again.
            return l.Brand + "|" + l.Server + "|" + l.Database + "|" + l.WindowsAuth + "|" + l.User + "|" + l.Password;
        }

        // ـــــــــــــــــــــــــــ کارهای پس‌زمینه ـــــــــــــــــــــــــــ

        private void ShowManual(bool visible)
        {
            pnlManual.Visible = visible;
            btnManual.Text = visible ? "بستن اتصال دستی" : "اتصال دستی...";
            ResizeConnectCard();
        }

        private void Busy(bool value)
        {
            busy = value;
            // Cancel stays enabled, so the dialog can be closed while a task is still running.
            btnTest.Enabled = btnFindDb.Enabled = btnDetect.Enabled = btnBack.Enabled
                = btnNext.Enabled = !value;
            bar.Visible = value;
            UseWaitCursor = value;
        }

        private void Status(bool? ok, string text)
        {
            // null shows the neutral colour for progress, true green, false red.
            lblStatus.ForeColor = ok == null ? UiKit.Muted
                : ok.Value ? Color.FromArgb(21, 128, 61) : Color.FromArgb(185, 28, 28);
            lblStatus.Text = clsDigits.Convert(text ?? "");
        }

        private void ShowDevices(List<ScaleDevice> devices)
        {
            // Shows up to 3 devices as lines and summarises the rest. For 5 devices the height is
            // 14 + 3×18 + 18 + 12 = 98, for 2 devices 14 + 36 + 12 = 62.
            pnlDevices.Visible = devices != null && devices.Count > 0;
            if (pnlDevices.Visible)
            {
                var lines = devices.Take(3).Select(d =>
                    "• ترازو " + d.Id + (d.Model.Length > 0 ? " — " + d.Model : "") +
                    (d.Name.Length > 0 ? " — " + d.Name : "") + (d.Ip.Length > 0 ? " (" + d.Ip + ")" : ""));
                lblDevices.Text = clsDigits.Convert(string.Join("\n", lines) +
                    (devices.Count > 3 ? "\n… و " + (devices.Count - 3) + " ترازوی دیگر" : ""));
                // The panel height follows the number of text lines so that ResizeConnectCard can
                // size the card to fit.
                pnlDevices.Height = 14 + Math.Min(devices.Count, 3) * 18 + (devices.Count > 3 ? 18 : 0) + 12;
            }
            ResizeConnectCard();
        }

        /// <summary>
        /// شناسایی نرم‌افزار ترازو روی این دستگاه — در پس‌زمینه
        /// </summary>
        private void StartDetect()
        {
            if (brand == null || !brand.Ready)
                return;
            // Marked as detected before the work starts, so leaving and re-entering step 1 does
            // not start a second automatic search.
            detected = true;
            Busy(true);
            ShowDevices(null);
            Status(null, "در حال جستجوی نرم‌افزار ترازو روی این کامپیوتر...");

            IScaleSource source = brand.Create();
            // Detect runs on a worker thread. Each progress text is posted to the UI only while
            // the form is alive and has a handle.
            Task.Run(() =>
                source.Detect(text =>
                {
                    if (!IsDisposed && IsHandleCreated)
                        BeginInvoke(new Action(() =>
                        {
                            if (!IsDisposed)
                                Status(null, text);
                        }));
                }))
                .ContinueWith(t =>
                {
                    if (IsDisposed)
                        return;
                    BeginInvoke(new Action(() =>
                    {
                        Busy(false);
                        // A faulted detection counts as "nothing found". The found list is rebuilt
                        // from the result.
                        var list = t.IsFaulted ? new List<ScaleLink>() : t.Result;
                        cmbFound.Items.Clear();
                        foreach (ScaleLink l in list)
                            cmbFound.Items.Add(new Found { Link = l });
                        // The chooser appears only when more than one installation is found. A
                        // single result is applied directly.
                        pnlFound.Visible = list.Count > 1;
                        ResizeConnectCard();

                        if (list.Count == 0)
                        {
                            Status(false, "نرم‌افزار ترازو پیدا نشد.\nاگر ترازو روی کامپیوتر دیگری است، آدرس آن را در «اتصال دستی» بنویسید.");
                            ShowManual(true);
                            return;
                        }
                        // Selecting the first entry under applying keeps the SelectedIndexChanged
                        // handler from applying and testing it. Apply then does that exactly once.
                        applying = true;
                        cmbFound.SelectedIndex = 0;
                        applying = false;
                        Apply(list[0], true);
                    }));
                });
        }

        /// <summary>بانک‌های ترازو روی سرور نوشته‌شده</summary>
        private void FindDatabases()
        {
            ScaleLink l = Current();
            if (l.Server.Length == 0)
            {
                Status(false, "ابتدا آدرس سرور SQL نرم‌افزار ترازو را بنویسید.");
                return;
            }
            Busy(true);
            Status(null, "در حال جستجوی بانک‌های ترازو روی سرور...");
            Task.Run(() =>
            {
                string why;
                // Runs the lookup on a worker thread and returns the database names together with
                // the reason text set through the out parameter. 15 is passed as given.
                return Tuple.Create(clsSadrScales.FindDatabases(l, out why, 15), why);
            }).ContinueWith(t =>
            {
                if (IsDisposed)
                    return;
                BeginInvoke(new Action(() =>
                {
                    Busy(false);
                    if (t.IsFaulted)
                    {
                        // A thrown exception shows its innermost message. The database list is
                        // left as it was.
                        Status(false, t.Exception.GetBaseException().Message);
                        return;
                    }
                    cmbDatabase.Items.Clear();
                    foreach (string name in t.Result.Item1)
                        cmbDatabase.Items.Add(name);
                    // The first name fills the box. A single database is tested at once, several
                    // are reported by count, and none shows the returned reason.
                    if (t.Result.Item1.Count > 0)
                    {
                        cmbDatabase.Text = t.Result.Item1[0];
                        // تنها بانک ترازوی پیداشده خودبه‌خود آزمایش می‌شود
                        if (t.Result.Item1.Count == 1)
                            Test(null);
                        else
                            Status(true, t.Result.Item1.Count + " بانک ترازو پیدا شد؛ از فهرست «بانک اطلاعاتی» انتخاب کنید.");
                    }
                    else
                        Status(false, t.Result.Item2);
                }));
            });
        }

        /// <summary>اتصال را با منبع همان برند می‌آزماید</summary>
        private void Test(Action<bool> after)
        {
            // Builds the candidate from the controls at call time. Later Key comparisons use this
            // same snapshot, even if fields change during the test.
            ScaleLink l = Current();
            if (brand == null || !brand.Ready)
            {
                Status(false, brand != null ? brand.Note : "برند ترازو را انتخاب کنید.");
                // A failed precondition reports false to the callback at once, on the same call,
                // without starting a task.
                if (after != null) after(false);
                return;
            }
            if (l.Server.Length == 0 || l.Database.Length == 0)
            {
                Status(false, "هنوز نرم‌افزار ترازو پیدا نشده است؛ «جستجوی دوباره» یا «اتصال دستی» را بزنید.");
                if (after != null) after(false);
                return;
            }
            Busy(true);
            Status(null, "در حال آزمایش اتصال به نرم‌افزار ترازو...");
            IScaleSource source = brand.Create();
            // The test runs on a worker thread. The result is handled on the UI thread, after
            // which the callback gets the outcome.
            Task.Run(() => source.Test(l)).ContinueWith(t =>
            {
                if (IsDisposed)
                    return;
                BeginInvoke(new Action(() =>
                {
                    Busy(false);
                    // A thrown exception becomes a probe that carries only its innermost message.
                    ScaleProbe r = t.IsFaulted
                        ? new ScaleProbe { Message = t.Exception.GetBaseException().Message }
                        : t.Result;
                    testedOk = r.Ok;
                    // On success the tested connection's Key is remembered. On failure it is
                    // cleared, so Next and Save test again.
                    testedKey = r.Ok ? Key(l) : "";
                    Status(r.Ok, r.Message);
                    ShowDevices(r.Ok ? r.Devices : null);
                    if (r.Ok)
                    {
                        // On success the scale list is rebuilt from the reported devices. Ids that
                        // were checked before stay checked, and inactive devices are marked in
                        // their text.
                        var ticked = new HashSet<long>(lstScales.CheckedItems.OfType<Item>().Select(i => i.Id));
                        lstScales.Items.Clear();
                        foreach (ScaleDevice d in r.Devices)
                        {
                            string text = "ترازو " + d.Id + (d.Model.Length > 0 ? " — " + d.Model : "") +
                                (d.Name.Length > 0 ? " — " + d.Name : "") +
                                (d.Ip.Length > 0 ? " (" + d.Ip + ")" : "") + (d.Active ? "" : " [غیرفعال]");
                            lstScales.Items.Add(new Item { Id = d.Id, Text = clsDigits.Convert(text) }, ticked.Contains(d.Id));
                        }
                    }
                    // The callback runs after the status and lists are updated, so a message built
                    // from lblStatus shows this test's text.
                    if (after != null) after(r.Ok);
                }));
            });
        }

        // ـــــــــــــــــــــــــــ ذخیره ـــــــــــــــــــــــــــ

        private void Save()
        {
            // Checks everything again, because the step bar allows jumping past Next's checks. On
            // the first failure it moves to the step that owns the field and explains the problem.
            ScaleLink l = Current();

            // اگر فیلد لازمی کم بود، به مرحلهٔ مربوط همان‌جا می‌بریم
            if (brand == null || !brand.Ready)
            {
                GoTo(0);
                AppMessageBox.Show(this, brand != null ? brand.Note : "برند ترازو را انتخاب کنید.",
                    "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (l.Server.Length == 0 || l.Database.Length == 0)
            {
                GoTo(1);
                AppMessageBox.Show(this, "نرم‌افزار ترازو هنوز پیدا نشده است. «جستجوی دوباره» را بزنید یا آدرس سرور را در «اتصال دستی» بنویسید.",
                    "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (l.CustomerId <= 0)
            {
                GoTo(2);
                AppMessageBox.Show(this, "طرف حساب فاکتورهای ترازو را انتخاب کنید.",
                    "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // A chosen start date is parsed into StartFrom. "From now" sets the current time when
            // adding, but keeps the saved StartFrom when editing.
            if (rdoFromDate.Checked)
            {
                DateTime from;
                if (!TryPersianDate(txtFromDate.Text, out from))
                {
                    GoTo(2);
                    AppMessageBox.Show(this, "تاریخ شروع دریافت درست نیست (مثل ۱۴۰۵/۰۸/۰۱).",
                        "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                l.StartFrom = from;
            }
            else if (!editing)
                l.StartFrom = DateTime.Now;

            // Commits right away when the current connection passed its last test. Otherwise it
            // tests first and, on failure, asks before committing.
            if (!testedOk || testedKey != Key(l))
                Test(ok =>
                {
                    if (ok || AppMessageBox.Show(this, clsDigits.Convert(lblStatus.Text) +
                        "\n\nبا وجود برقرار نشدن اتصال ذخیره شود؟ (سرویس هر ۳۰ ثانیه دوباره امتحان می‌کند)",
                        "ترازو", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        Commit(l);
                });
            else
                Commit(l);
        }

        private void Commit(ScaleLink l)
        {
            try
            {
                // A non-positive Id marks an insert; the audit log records an add or an edit from
                // this.
                bool adding = l.Id <= 0;
                if (l.UserId <= 0) l.UserId = clsPublic.shortUserID;
                clsScaleStore.Save(l);
                // Copies the Id after clsScaleStore.Save onto the working link that Result
                // returns.
                link.Id = l.Id;
                clsAuditLog.Write(adding ? "ثبت" : "اصلاح", "ترازو",
                    l.Id.ToString(CultureInfo.InvariantCulture),
                    "اتصال ترازو «" + l.Title + "» (" + l.Server + " / " + l.Database + ")" +
                    (l.Enabled ? " فعال" : " غیرفعال") + " ذخیره شد.");
                // After the audit record the import is started, and the dialog closes with OK. Any
                // exception leaves the dialog open with the error message.
                clsScaleImport.RunNow(false);
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception error)
            {
                AppMessageBox.Show(this, "اتصال ترازو ذخیره نشد:\n" + error.Message,
                    "ترازو", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Parses "y/m/d" in the Persian calendar. It rejects text that does not have exactly three
        /// integer parts, invalid calendar values such as month 13 (the ArgumentException case),
        /// dates whose Gregorian year is 1990 or earlier, and dates more than a day ahead of now.
        /// </summary>
        private static bool TryPersianDate(string text, out DateTime date)
        {
            date = DateTime.MinValue;
            // The text is run through clsSms.Latin before splitting on '/'. The MaskedTextBox
            // supplies the slashes, so empty parts fail int.TryParse.
            string[] p = clsSms.Latin(text ?? "").Split('/');
            int y, m, d;
            if (p.Length != 3 || !int.TryParse(p[0].Trim(), out y)
                || !int.TryParse(p[1].Trim(), out m) || !int.TryParse(p[2].Trim(), out d))
                return false;
            try
            {
                date = new PersianCalendar().ToDateTime(y, m, d, 0, 0, 0, 0);
                // The upper bound is now plus one day, so today's date always passes whatever the
                // time.
                return date.Year > 1990 && date <= DateTime.Now.AddDays(1);
            }
            catch (ArgumentException) { return false; }
        }

        /// <summary>
        /// A display entry used by the repository combo and the scale list. ToString supplies the
        /// shown text, and Id carries the repository or scale id.
        /// </summary>
        private sealed class Item
        {
            public long Id;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// An entry in the detected-installations combo. It shows server and database, and carries
        /// the whole detected link for Apply.
        /// </summary>
        private sealed class Found
        {
            public ScaleLink Link;

            public override string ToString()
            {
                return Link.Server + "  /  " + Link.Database;
            }
        }
    }
}
