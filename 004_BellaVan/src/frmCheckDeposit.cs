/*
 * Builds one accounting document that records a batch of checks for one of four operations, chosen
 * by the Mode given to the constructor: putting received checks into a bank account, collecting
 * deposited checks, recording bounced checks, or marking our own issued checks as passed. On Load
 * it reads the banks, the next document number, three account labels and the checks that fit the
 * mode into allChecks. The user moves checks into the picked list by typing a check number or
 * through the nested CheckPicker dialog, and every change to picked goes through RefreshPicked,
 * which redraws the grid, the totals and the voucher preview. A 15-second timer compares a
 * count-and-sum signature of the matching checks with the one taken at load and raises a banner
 * when they differ. Saving passes the picked check IDs to a clsCheckOperation call inside Db.Save,
 * reloads on failure and closes with OK on success. Picked checks can also be kept and restored as
 * a small XML draft.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using BellaVan.Classes;
using BellaVan.Core;


namespace BellaVan
{
    /// <summary>
    /// Implements IDraftForm so an unsaved set of picked checks can be written out as XML and
    /// restored later by check ID.
    /// </summary>
    public class frmCheckDeposit : frmJaltelin, IDraftForm
    {
        #region رنگ ها



        /// <summary>
        /// Shared palette; static so the nested CheckPicker, Card and NewGrid code paints with the
        /// same colors as the main form.
        /// </summary>
        private static readonly Color PageBack = Color.FromArgb( 241 , 245 , 249 );
        private static readonly Color Ink = Color.FromArgb( 17 , 24 , 39 );
        private static readonly Color Muted = Color.FromArgb( 100 , 116 , 139 );
        private static readonly Color Hairline = Color.FromArgb( 226 , 232 , 240 );
        private static readonly Color Accent = Color.FromArgb( 37 , 99 , 235 );
        private static readonly Color SelectBack = Color.FromArgb( 219 , 234 , 254 );
        private static readonly Color HeaderBack = Color.FromArgb( 248 , 250 , 252 );
        private static readonly Color Danger = Color.FromArgb( 185 , 28 , 28 );
        private static readonly Color WarnBack = Color.FromArgb( 254 , 243 , 199 );
        private static readonly Color WarnInk = Color.FromArgb( 146 , 64 , 14 );
        /// <summary>
        /// CardPad is the inset from a panel's right edge where field placement starts, InputHeight
        /// is the height of every framed input and button row, and SummaryHeight is the height of
        /// the tile row in the summary.
        /// </summary>
        private const int CardPad = 16;
        private const int InputHeight = 38;
        private const int SummaryHeight = 72;

        #endregion



        /// <summary>
        /// The mode decides which check statuses and check type are loaded, which header fields
        /// appear, how the voucher preview is built and which clsCheckOperation method saves the
        /// document.
        /// </summary>
        public enum Mode { Deposit, Collect, Bounce, Pass }
        #region متغیر های سراسری



        /// <summary>
        /// Set once in the constructor; every text, color and query helper below branches on it,
        /// with Deposit as the fallthrough case.
        /// </summary>
        private readonly Mode mode;
        private Panel pnlEntry;
        private ComboBox cmbBank;
        /// <summary>
        /// Result of the last LoadChecks and replaced as a whole on each reload, so picked entries
        /// from an earlier load are matched back to the new instances by CheckID in ReloadChecks.
        /// </summary>
        private List<DepositCheck> allChecks = new List<DepositCheck>();
        /// <summary>
        /// Checks in the document, in the order they were added; RefreshPicked numbers the grid
        /// rows in this order, and AddCheck, OpenPicker and LoadDraft skip a CheckID that is
        /// already here.
        /// </summary>
        private readonly List<DepositCheck> picked = new List<DepositCheck>();
        /// <summary>
        /// The check shown in the detail card; it can be a check previewed from the number box that
        /// is not yet in picked.
        /// </summary>
        private DepositCheck selected;
        /// <summary>
        /// Read once from the options in the constructor; it sets the summary row height and makes
        /// RefreshVoucher return at once when false.
        /// </summary>
        private readonly bool showVoucher;
        /// <summary>
        /// Shown in the read-only header box only; the number reported after saving comes back from
        /// the clsCheckOperation call.
        /// </summary>
        private long lngDocumentNumber;
        /// <summary>
        /// Default account labels for the voucher preview; LoadAccountNames replaces each one when
        /// the matching customer record has a non-empty name.
        /// </summary>
        private string strAsnadeDarJaryanName = "اسناد در جریان وصول";
        private string strAsnadeDaryaftaniName = "اسناد دریافتنی";
        private string strAsnadePardakhtaniName = "اسناد پرداختنی";
        private ToolTip headerTip;
        private TextBox txtDescription;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDate;
        private TextBox txtDocNumber;
        private TextBox txtNumber;
        private Label lblNote;
        private Label lblChanged;
        private Button btnList;
        private Button btnReload;
        /// <summary>
        /// Filled by LoadBanks and read by BankText; an ID that is not present falls back to a
        /// generic text that carries the number.
        /// </summary>
        private readonly Dictionary<int , BankItem> bankById = new Dictionary<int , BankItem>( );
        /// <summary>
        /// Created by StartWatch after loading; it is paused while the picker dialog is open and
        /// stopped when the form closes.
        /// </summary>
        private Timer tmrWatch;
        /// <summary>
        /// Signature taken by LoadChecks; the timer compares a fresh ChecksSignature against it to
        /// spot changes made elsewhere.
        /// </summary>
        private string loadedSignature = "";
        /// <summary>
        /// Raised while RefreshPicked rebuilds the grid so the grid's SelectionChanged events do
        /// not overwrite selected; PreviewNumber also returns early while it is set.
        /// </summary>
        private bool suppressSelection;
        private Panel pnlDetail;
        private Label lblDetailEmpty;
        private Label lblDetailStatus;
        private Label lblAmount;
        private Label lblAmountWords;
        private Label lblDuplicate;
        private TableLayoutPanel tblInfo;
        private Label lblHistory;
        private DataGridView grdPicked;
        private Label lblCount;
        private Label lblTotal;
        private Label lblRas;
        private Panel pnlVoucher;
        private DataGridView grdVoucher;
        private Label lblMessage;
        private Button btnSave;
        private Button btnCancel;
        #endregion



        /// <summary>
        /// Each text helper picks a caption from the mode in the order Collect, Bounce, Pass, and
        /// otherwise uses the Deposit text.
        /// </summary>
        private string TitleText() => mode == Mode.Collect ? "وصول چک" : mode == Mode.Bounce ? "ثبت چک برگشتی" : mode == Mode.Pass ? "پاس کردن چک خودمان" : "گذاشتن چک به حساب";
        private string SubtitleText() => mode == Mode.Collect ? "چک\u200Cهای به حساب گذاشته\u200Cشده را پیدا کنید و وصول آن\u200Cها در همان بانک را ثبت کنید" : mode == Mode.Bounce ? "چک برگشتی را پیدا کنید (در بانک، واگذارشده یا نزد صندوق) و برگشت یا عودت آن را ثبت کنید" : mode == Mode.Pass ? "چک\u200Cهای صادره خودمان را که از حساب بانکی پرداخت شده\u200Cاند پیدا کنید و پاس شدن آن\u200Cها را ثبت کنید" : "چک\u200Cهای دریافتی نزد صندوق را پیدا کنید و به حساب بانک بگذارید";
        private string DateCaption() => mode == Mode.Collect ? "تاریخ وصول" : mode == Mode.Bounce ? "تاریخ برگشت" : mode == Mode.Pass ? "تاریخ پاس" : "تاریخ واگذاری";
        private string PersonCaption() => mode == Mode.Pass ? "در وجه" : "از شخص";
        private string SearchTitle() => mode == Mode.Collect ? "جستجو در چک\u200Cهای در جریان وصول" : mode == Mode.Bounce ? "جستجو در چک\u200Cهای قابل برگشت" : mode == Mode.Pass ? "جستجو در چک\u200Cهای صادره پاس\u200Cنشده" : "جستجو در چک\u200Cهای دریافتی نزد صندوق";
        /// <summary>
        /// Short phrase naming the list the checks come from, embedded in the notes and warnings
        /// shown when a check number cannot be used.
        /// </summary>
        private string ListPlace() => mode == Mode.Collect ? "در جریان وصول" : mode == Mode.Bounce ? "قابل برگشت" : mode == Mode.Pass ? "صادره پاس\u200Cنشده" : "نزد صندوق";



        #region بارگذاری اطلاعات



        /// <summary>
        /// Parameterless constructor that opens the form in Deposit mode.
        /// </summary>
        public frmCheckDeposit( ) : this( Mode.Deposit )
        {
        }
        /// <summary>
        /// Builds the whole control tree here, but positions inside the entry row wait for Load,
        /// because they are computed from the measured panel width.
        /// </summary>
        public frmCheckDeposit(Mode operation)
        {
            mode = operation;
            ModernFields = false;
            showVoucher = clsOption.ShowAccountingPreviewCheckDeposit;
            Text = TitleText( );
            // Size is clamped to the primary screen's working area; for example a 1280x720 working
            // area gives min(1140, 1260) = 1140 by min(840, 660) = 660.
            Rectangle a = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size( Math.Min( 1140 , a.Width - 20 ) , Math.Min( 840 , a.Height - 60 ) );
            MinimumSize = new Size( 960 , 640 );
            StartPosition = FormStartPosition.CenterParent;
            BackColor = PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            BuildLayout( );
            FormStyler.StyleShell( this );
            Load += new EventHandler( frmCheckDeposit_Load );
            FormClosing += new FormClosingEventHandler( frmCheckDeposit_FormClosing );
        }
        /// <summary>
        /// Load order matters: PerformLayout gives pnlEntry its final width before PlaceEntry uses
        /// it, and LoadBanks fills bankById and the combo before LoadChecks computes locations and
        /// before AvailableChecks reads the bank filter.
        /// </summary>
        private void frmCheckDeposit_Load(object sender , EventArgs e)
        {
            // A failure in any loading step is logged and shown, but the form still opens with
            // whatever was loaded up to that point.
            try
            {
                PerformLayout( );
                PlaceEntry( );
                LoadBanks( );
                mskDate.Text = clsPublic.DefaultInputDate.ToShortDateString( );
                // Only a display value; it is read again after a failed save because another user
                // may have taken the number.
                lngDocumentNumber = new clsAccount( ).MaxDocumentNumber( );
                txtDocNumber.Text = lngDocumentNumber.ToString( );
                LoadAccountNames( );
                LoadChecks( );
            }
            catch (Exception ex)
            {
                clsErrorLog.Write( ex , "بارگذاری فرم گذاشتن چک به حساب" );
                AppMessageBox.Show( "اطلاعات چک\u200Cها خوانده نشد.\n" + ex.Message , "خطا" , MessageBoxButtons.OK , MessageBoxIcon.Error );
            }
            // These run even after a load failure, so the timer, the empty grid and the empty
            // detail card are always set up; the first timer tick comes 15 seconds after load.
            StartWatch( );
            RefreshPicked( );
            ShowDetail( );
        }
        /// <summary>
        /// The content table has four rows: the entry strip (66 px), the picked grid filling the
        /// remaining space, the detail card (178 px) and the summary; the summary is 80 px, or 220
        /// px when the voucher preview is shown.
        /// </summary>
        private void BuildLayout()
        {
            TableLayoutPanel tblContent = new TableLayoutPanel { Dock = DockStyle.Fill , ColumnCount = 1 };
            tblContent.ColumnStyles.Add( new ColumnStyle( SizeType.Percent , 100 ) );
            tblContent.Padding = new Padding( 14 , 0 , 14 , 0 );
            tblContent.BackColor = PageBack;
            tblContent.RowCount = 4;
            tblContent.RowStyles.Add( new RowStyle( SizeType.Absolute , 66 ) );
            tblContent.RowStyles.Add( new RowStyle( SizeType.Percent , 100 ) );
            tblContent.RowStyles.Add( new RowStyle( SizeType.Absolute , 178 ) );
            tblContent.RowStyles.Add( new RowStyle( SizeType.Absolute , 80 + ( showVoucher ? 140 : 0 ) ) );
            // The header fields are created first because BuildEntry and BuildHeader both place
            // controls that must already exist.
            CreateDocumentControls( );
            tblContent.Controls.Add( BuildEntry( ) , 0 , 0 );
            tblContent.Controls.Add( BuildPicked( ) , 0 , 1 );
            tblContent.Controls.Add( BuildDetailCard( ) , 0 , 2 );
            tblContent.Controls.Add( BuildSummary( ) , 0 , 3 );
            // WinForms docks the last added control first, so the header added last takes the top,
            // the footer takes the bottom and the content table fills what is left.
            Controls.Add( tblContent );
            Control footer = BuildFooter( );
            Controls.Add( footer );
            DocHeader header = (DocHeader) BuildHeader( );
            Controls.Add( header );
            // Puts the header fields ahead of the content in tab order even though the header was
            // added last.
            header.MakeFirstInTabOrder( );
            clsDocActions.AttachFooter( this , footer , btnCancel , btnSave ).AddTo( header );
        }
        /// <summary>
        /// Per-mode accent color used by the header, the card title bars and the picker banner;
        /// Deposit uses the shared Accent.
        /// </summary>
        private Color TypeColor() => mode == Mode.Collect ? Color.FromArgb( 22 , 163 , 74 ) : mode == Mode.Bounce ? Color.FromArgb( 220 , 38 , 38 ) : mode == Mode.Pass ? Color.FromArgb( 124 , 58 , 237 ) : Accent;
        /// <summary>
        /// Per-mode glyph character handed to DocHeader as the header icon, chosen in the same mode
        /// order as the other helpers.
        /// </summary>
        private string TypeGlyph() => mode == Mode.Collect ? '\uE73E'.ToString() : mode == Mode.Bounce ? '\uE7BA'.ToString() : mode == Mode.Pass ? '\uE930'.ToString() : '\uE825'.ToString();

        /// <summary>
        /// The bank combo is the required destination account in Deposit mode and an optional
        /// filter in Collect and Pass modes; Bounce mode has no bank field at all.
        /// </summary>
        private Control BuildHeader()
        {
            DocHeader header = new DocHeader( TitleText( ) , SubtitleText( ) , TypeGlyph( ) , TypeColor( ) );
            header.AddDocField( "شماره سند" , txtDocNumber );
            header.AddDocField( DateCaption( ) , mskDate );
            if (mode == Mode.Deposit)
            {
                header.AddField( "حساب بانکی مقصد" , cmbBank , 380 );
            }
            else if (mode == Mode.Collect || mode == Mode.Pass)
            {
                header.AddField( mode == Mode.Pass ? "حساب بانکی (فیلتر)" : "بانک واگذاری (فیلتر)" , cmbBank , 280 );
            }
            header.AddField( "شرح سند" , txtDescription , 0 );
            headerTip = new ToolTip( );
            // The whole header gets the subtitle as a tooltip.
            headerTip.SetToolTip( header , SubtitleText( ) );
            return header;
        }
        /// <summary>
        /// Only CheckPicker uses this banner; it shows the picker's title, a keyboard hint line and
        /// the mode color.
        /// </summary>
        private Panel BuildBanner(string titleText , string hintText , string glyph)
        {
            Panel banner = new Panel( ) { Name = "pnlCheckBanner" , Dock = DockStyle.Top , Height = 68 , BackColor = Color.White , RightToLeft = RightToLeft.Yes };
            Panel hairline = new Panel { Dock = DockStyle.Bottom , Height = 1 , BackColor = Hairline };
            Panel accent = new Panel { Dock = DockStyle.Right , Width = 4 , BackColor = TypeColor( ) };
            Label lblIcon = new Label();
            lblIcon.Dock = DockStyle.Right;
            lblIcon.Width = 60;
            lblIcon.BackColor = Color.Transparent;
            lblIcon.Image = ButtonStyler.RenderIcon( glyph , TypeColor( ) , 28 );
            lblIcon.ImageAlign = ContentAlignment.MiddleCenter;
            Panel col = new Panel { Dock = DockStyle.Fill , Padding = new Padding( 8 , 11 , 0 , 0 ) };
            Label lblHint = new Label();
            lblHint.Text = hintText;
            lblHint.Dock = DockStyle.Top;
            lblHint.Height = 20;
            lblHint.AutoSize = false;
            lblHint.BackColor = Color.Transparent;
            lblHint.Font = new Font( "Tahoma" , 8.25F , FontStyle.Regular , GraphicsUnit.Point , 178 );
            lblHint.ForeColor = Muted;
            lblHint.RightToLeft = RightToLeft.Yes;
            lblHint.TextAlign = ContentAlignment.MiddleLeft;
            Label lblTitle = new Label();
            lblTitle.Text = titleText;
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Height = 28;
            lblTitle.AutoSize = false;
            lblTitle.BackColor = Color.Transparent;
            lblTitle.Font = new Font( "Tahoma" , 12.75F , FontStyle.Bold , GraphicsUnit.Point , 178 );
            lblTitle.ForeColor = Ink;
            lblTitle.RightToLeft = RightToLeft.Yes;
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // Both labels dock to the top and the last one added is docked first, so the title
            // ends up above the hint.
            col.Controls.Add( lblHint );
            col.Controls.Add( lblTitle );
            // Docking again runs in reverse order of adding: the hairline spans the bottom first,
            // the accent strip takes the outer right edge, the icon sits inside it and the text
            // column fills the rest.
            banner.Controls.Add( col );
            banner.Controls.Add( lblIcon );
            banner.Controls.Add( accent );
            banner.Controls.Add( hairline );
            return banner;
        }
        /// <summary>
        /// Creates the header inputs that BuildHeader and the save logic share: the date box, the
        /// read-only document number, the description and the bank combo.
        /// </summary>
        private void CreateDocumentControls()
        {
            mskDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            mskDate.Masked = ObvaVo.Windows.Forms.Mask.Datewithslash;
            mskDate.Text = "13";
            // Days-to-due and the average are counted from the entry date (see BaseDate), so
            // leaving the date box redraws the grid and the detail card with the new date.
            mskDate.Leave += delegate { RefreshPicked( ); ShowDetail( ); };
            txtDocNumber = new TextBox();
            txtDocNumber.ReadOnly = true;
            txtDocNumber.TabStop = false;
            txtDocNumber.TextAlign = HorizontalAlignment.Center;
            txtDescription = new TextBox();
            txtDescription.RightToLeft = RightToLeft.Yes;
            txtDescription.MaxLength = 200;
            SearchCombo combo = new SearchCombo();
            // The popup shows a title and a detail line for each item; anything that is not a
            // BankItem falls back to its string form with no detail.
            combo.TitleOf = o => o is BankItem b ? b.Title : Convert.ToString(o);
            combo.DetailOf = o => o is BankItem b ? b.Detail : "";
            combo.SearchHint = "جستجوی نام بانک، شعبه یا شماره حساب";
            // After a bank is picked, focus moves on to the description so keyboard entry
            // continues without a mouse.
            combo.Picked += delegate { FocusField( txtDescription ); };
            cmbBank = combo;
            cmbBank.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbBank.RightToLeft = RightToLeft.Yes;
            // Only the Deposit voucher names the selected bank; in Collect and Pass modes the
            // combo is a filter that AvailableChecks reads on every call, so there is nothing to
            // redraw.
            if (mode == Mode.Deposit)
            {
                cmbBank.SelectedIndexChanged += delegate { RefreshVoucher( ); };
            }
        }
        /// <summary>
        /// Places an 18 px caption at top and its framed input 20 px lower at the same x and width;
        /// the caller's anchor is applied to the input only after DecorateFramed has framed it.
        /// </summary>
        private static void PlaceField(Control parent , string caption , Control input , int x , int width , int top , AnchorStyles anchor)
        {
            Label lbl = new Label();
            lbl.Parent = parent;
            lbl.AutoSize = false;
            lbl.BackColor = Color.Transparent;
            lbl.Font = new Font( "Tahoma" , 8.75F , FontStyle.Regular , GraphicsUnit.Point , 178 );
            lbl.ForeColor = Color.FromArgb( 75 , 85 , 99 );
            lbl.RightToLeft = RightToLeft.Yes;
            lbl.TextAlign = ContentAlignment.MiddleLeft;
            lbl.Text = caption;
            lbl.SetBounds( x , top , width , 18 );
            lbl.Anchor = anchor;
            input.Parent = parent;
            input.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            FieldStyler.DecorateFramed( input , new Rectangle( x , top + 20 , width , InputHeight ) , InputHeight );
            input.Anchor = anchor;
        }
        /// <summary>
        /// Creates the entry controls but does not position them; PlaceEntry does that on Load,
        /// once pnlEntry has a real width.
        /// </summary>
        private Control BuildEntry()
        {
            pnlEntry = new Panel();
            pnlEntry.Dock = DockStyle.Fill;
            pnlEntry.Margin = new Padding( 0 );
            pnlEntry.BackColor = PageBack;
            txtNumber = new TextBox();
            txtNumber.RightToLeft = RightToLeft.Yes;
            txtNumber.TextAlign = HorizontalAlignment.Center;
            txtNumber.MaxLength = 18;
            // Every keystroke in the number box runs PreviewNumber, so a unique match shows in the
            // detail card before Enter is pressed.
            txtNumber.TextChanged += delegate { PreviewNumber( ); };
            btnList = NewButton( "لیست چک\u200Cها (PageUp)" , false );
            btnList.Click += delegate { OpenPicker( ); };
            btnReload = NewButton( "بارگذاری مجدد (F5)" , false );
            btnReload.Click += delegate { ReloadChecksWithMessage( ); };
            lblChanged = new Label();
            lblChanged.Text = "چک\u200Cهای لیست در شبکه تغییر کرده است؛ بارگذاری مجدد را بزنید.";
            lblChanged.BackColor = WarnBack;
            lblChanged.ForeColor = WarnInk;
            lblChanged.AutoSize = false;
            lblChanged.TextAlign = ContentAlignment.MiddleCenter;
            lblChanged.Visible = false;
            lblNote = new Label();
            lblNote.AutoSize = false;
            lblNote.BackColor = Color.Transparent;
            lblNote.TextAlign = ContentAlignment.MiddleLeft;
            // Starts the note line with the default prompt.
            Note( null , false );
            return pnlEntry;
        }
        /// <summary>
        /// Number of caption/value cells per row in the detail info table; AddInfo uses it to wrap
        /// to a new row.
        /// </summary>
        private const int InfoColumns = 3;
        /// <summary>
        /// Lays out the entry strip from the right edge leftward: the 270 px number box, then two
        /// 150 px buttons with 8 px gaps, and the note area takes whatever is left on the left. For
        /// a 1100 px panel: box at 814, btnList at 656, btnReload at 498, note area from 16 with
        /// width max(60, 490 - 16) = 474.
        /// </summary>
        private void PlaceEntry()
        {
            AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Right;
            // PlaceField puts the caption at 4 and the input 20 px lower, at 24, so the buttons
            // use 24 to line up with the number box.
            int top = 24;
            int x = ( pnlEntry.Width - CardPad ) - 270;
            PlaceField( pnlEntry , "شماره چک (0 یا PageUp: لیست چک\u200Cها)" , txtNumber , x , 270 , 4 , anchor );
            x -= 150 + 8;
            btnList.Parent = pnlEntry;
            btnList.SetBounds( x , top , 150 , InputHeight );
            btnList.Anchor = anchor;
            x -= 150 + 8;
            btnReload.Parent = pnlEntry;
            btnReload.SetBounds( x , top , 150 , InputHeight );
            btnReload.Anchor = anchor;
            Rectangle noteArea = new Rectangle( CardPad , top , Math.Max( 60 , ( x - 8 ) - CardPad ) , InputHeight );
            // The note and the network-change warning share one rectangle; the warning is brought
            // to front so it covers the note whenever it is visible.
            Label[] overlays = new Label[] { lblNote , lblChanged };
            foreach (Label overlay in overlays)
            {
                overlay.Parent = pnlEntry;
                overlay.Bounds = noteArea;
                overlay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }
            lblChanged.BringToFront( );
        }
        /// <summary>
        /// A null text restores the default prompt; error notes use the Danger color and all others
        /// use the muted color.
        /// </summary>
        private void Note(string text , bool error)
        {
            lblNote.ForeColor = error ? Danger : Muted;
            lblNote.Text = text ?? "شماره چک را بنویسید و Enter بزنید.";
        }
        /// <summary>
        /// Deposit mode shows three tiles (count, total, average days to due); the other modes show
        /// the first two. lblRas is still created so RefreshPicked can set it in any mode.
        /// </summary>
        private Control BuildSummary()
        {
            Panel summary = new Panel();
            summary.Dock = DockStyle.Fill;
            summary.Margin = new Padding( 0 , 0 , 0 , 8 );
            int tiles = mode == Mode.Deposit ? 3 : 2;
            TableLayoutPanel tblTiles = new TableLayoutPanel();
            tblTiles.Dock = DockStyle.Top;
            tblTiles.Height = SummaryHeight;
            tblTiles.BackColor = Color.Transparent;
            tblTiles.RightToLeft = RightToLeft.Yes;
            tblTiles.ColumnCount = tiles;
            tblTiles.RowCount = 1;
            for (int i = 0; i < tiles; i++)
            {
                tblTiles.ColumnStyles.Add( new ColumnStyle( SizeType.Percent , 100F / tiles ) );
            }
            tblTiles.RowStyles.Add( new RowStyle( SizeType.Percent , 100 ) );
            lblCount = new Label();
            lblTotal = new Label();
            lblRas = new Label();
            tblTiles.Controls.Add( MakeTile( "تعداد چک\u200Cهای سند" , lblCount , false , true , 0 , tiles ) , 0 , 0 );
            tblTiles.Controls.Add( MakeTile( "جمع مبلغ چک\u200Cها" , lblTotal , true , true , 1 , tiles ) , 1 , 0 );
            if (mode == Mode.Deposit)
            {
                tblTiles.Controls.Add( MakeTile( "راس چک\u200Cها (میانگین روز تا سررسید)" , lblRas , false , false , 2 , tiles ) , 2 , 0 );
            }
            // Rows built here are a display preview only; SaveDocument passes just the check IDs,
            // the date and the description to clsCheckOperation.
            pnlVoucher = Card( "پیش\u200Cنمایش سند حسابداری" , null );
            pnlVoucher.Dock = DockStyle.Top;
            pnlVoucher.Height = 136;
            pnlVoucher.Margin = new Padding( 0 , 4 , 0 , 0 );
            pnlVoucher.Visible = showVoucher;
            grdVoucher = NewGrid( );
            grdVoucher.TabStop = false;
            AddColumn( grdVoucher , "clmAccount" , "شرح حساب" , 300 ).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            AddColumn( grdVoucher , "clmDebit" , "بدهکار" , 150 );
            AddColumn( grdVoucher , "clmCredit" , "بستانکار" , 150 );
            CardBody( pnlVoucher ).Controls.Add( grdVoucher );
            summary.Controls.Add( pnlVoucher );
            // Both panels dock to the top and the last added docks first, so the tiles sit above
            // the voucher preview.
            summary.Controls.Add( tblTiles );
            return summary;
        }
        /// <summary>
        /// Leaves a 6 px gap between neighbouring tiles and none at the outer edges; with three
        /// tiles, index 0 gets left 6 and right 0, index 1 gets 6 on both sides, and index 2 gets
        /// left 0 and right 6.
        /// </summary>
        private SettingsCard MakeTile(string caption , Label value , bool highlight , bool opposite , int index , int count)
        {
            SettingsCard tile = new SettingsCard();
            tile.Dock = DockStyle.Fill;
            tile.Margin = new Padding( index == count - 1 ? 0 : 6 , 0 , index == 0 ? 0 : 6 , 0 );
            tile.RightToLeft = RightToLeft.Yes;
            if (highlight)
            {
                tile.BorderColor = Color.FromArgb( 191 , 219 , 254 );
                tile.BackColor = Color.FromArgb( 239 , 246 , 255 );
            }
            Label lblCaption = new Label();
            lblCaption.Text = caption;
            lblCaption.AutoSize = false;
            lblCaption.Dock = DockStyle.Top;
            lblCaption.Height = 28;
            lblCaption.BackColor = Color.Transparent;
            lblCaption.Font = new Font( "Tahoma" , 8.75F , FontStyle.Regular , GraphicsUnit.Point , 178 );
            lblCaption.ForeColor = Muted;
            lblCaption.RightToLeft = RightToLeft.Yes;
            lblCaption.TextAlign = ContentAlignment.BottomLeft;
            lblCaption.Padding = new Padding( 0 , 0 , 14 , 0 );
            value.AutoSize = false;
            value.Dock = DockStyle.Fill;
            value.BackColor = Color.Transparent;
            value.Font = new Font( "Tahoma" , 14F , FontStyle.Bold , GraphicsUnit.Point , 178 );
            value.ForeColor = Ink;
            value.RightToLeft = RightToLeft.Yes;
            // The value text is aligned to the opposite side for tiles built with opposite set,
            // and its padding moves with the alignment.
            value.TextAlign = opposite ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            value.Padding = opposite ? new Padding( 14 , 0 , 0 , 0 ) : new Padding( 0 , 0 , 14 , 0 );
            tile.Controls.Add( value );
            tile.Controls.Add( lblCaption );
            return tile;
        }
        /// <summary>
        /// The footer holds the status message and the Save and Cancel buttons; Save stays disabled
        /// until RefreshPicked finds at least one picked check.
        /// </summary>
        private Control BuildFooter()
        {
            Panel footer = new Panel { Dock = DockStyle.Bottom , Height = 64 , BackColor = Color.White };
            lblMessage = new Label();
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.BackColor = Color.Transparent;
            lblMessage.ForeColor = Muted;
            lblMessage.TextAlign = ContentAlignment.MiddleRight;
            lblMessage.Padding = new Padding( CardPad , 0 , CardPad , 0 );
            FlowLayoutPanel actions = new FlowLayoutPanel();
            actions.Dock = DockStyle.Right;
            actions.Width = 290;
            actions.RightToLeft = RightToLeft.No;
            actions.FlowDirection = FlowDirection.RightToLeft;
            actions.WrapContents = false;
            actions.Padding = new Padding( 0 , 8 , 14 , 0 );
            btnSave = NewButton( "ذخیره" + Environment.NewLine + "(F2)" , true );
            btnSave.Name = "btnSaveDeposit";
            btnSave.Size = new Size( 130 , 48 );
            // F2 reaches the same save path through ProcessCmdKey, which also checks that the
            // button is enabled.
            btnSave.Click += delegate { SaveDocument( ); };
            btnCancel = NewButton( "انصراف" + Environment.NewLine + "(Esc)" , false );
            btnCancel.Name = "btnCancelDeposit";
            btnCancel.Size = new Size( 130 , 48 );
            // Closing goes through frmCheckDeposit_FormClosing, which asks for confirmation when
            // picked checks are unsaved.
            btnCancel.Click += delegate { Close( ); };
            actions.Controls.Add( btnSave );
            actions.Controls.Add( btnCancel );
            footer.Controls.Add( lblMessage );
            footer.Controls.Add( actions );
            return footer;
        }
        #endregion



        #region جزئیات و تاریخچهٔ چک



        /// <summary>
        /// The card's side label becomes lblDetailStatus, which ShowDetail fills with the selected
        /// check's status.
        /// </summary>
        private Control BuildDetailCard()
        {
            Label lblSide = new Label();
            lblDetailStatus = lblSide;
            Panel card = Card( "مشخصات چک" , lblSide );
            card.Margin = new Padding( 0 , 0 , 0 , 8 );
            pnlDetail = CardBody( card );
            BuildDetail( );
            return card;
        }
        /// <summary>
        /// The three panels tagged "detail" are shown or hidden together by ShowDetail, and
        /// lblDetailEmpty takes the whole body when no check is selected. The docking order gives
        /// the amount panel the right 230 px, the history panel the left 300 px and the info table
        /// the middle.
        /// </summary>
        private void BuildDetail()
        {
            lblDetailEmpty = new Label();
            lblDetailEmpty.Text = "شماره چک را وارد کنید یا یک ردیف را انتخاب کنید.";
            lblDetailEmpty.ForeColor = Muted;
            lblDetailEmpty.Dock = DockStyle.Fill;
            lblDetailEmpty.TextAlign = ContentAlignment.MiddleCenter;
            tblInfo = new TableLayoutPanel();
            tblInfo.Dock = DockStyle.Top;
            tblInfo.AutoSize = true;
            tblInfo.ColumnCount = InfoColumns;
            for (int i = 0; i < InfoColumns; i++)
            {
                tblInfo.ColumnStyles.Add( new ColumnStyle( SizeType.Percent , 100F / InfoColumns ) );
            }
            tblInfo.RightToLeft = RightToLeft.Yes;
            tblInfo.Padding = new Padding( 6 , 0 , 6 , 0 );
            // The Tag string is the marker ShowDetail matches to toggle visibility; a panel
            // without it stays visible.
            Panel infoScroll = new Panel { Dock = DockStyle.Fill , AutoScroll = true , Tag = "detail" };
            infoScroll.Controls.Add( tblInfo );
            lblDuplicate = new Label();
            lblDuplicate.Dock = DockStyle.Top;
            lblDuplicate.Height = 44;
            lblDuplicate.BackColor = WarnBack;
            lblDuplicate.ForeColor = WarnInk;
            lblDuplicate.TextAlign = ContentAlignment.MiddleLeft;
            lblDuplicate.Padding = new Padding( 8 , 0 , 8 , 0 );
            lblAmountWords = new Label();
            lblAmountWords.Dock = DockStyle.Top;
            lblAmountWords.Height = 36;
            lblAmountWords.ForeColor = Muted;
            lblAmountWords.Padding = new Padding( 10 , 0 , 10 , 0 );
            lblAmountWords.TextAlign = ContentAlignment.TopLeft;
            lblAmount = new Label();
            lblAmount.Dock = DockStyle.Top;
            lblAmount.Height = 34;
            lblAmount.Font = new Font( Font.FontFamily , 15F , FontStyle.Bold );
            lblAmount.ForeColor = Ink;
            lblAmount.Padding = new Padding( 10 , 4 , 10 , 0 );
            lblAmount.TextAlign = ContentAlignment.MiddleLeft;
            Panel amountPanel = new Panel { Dock = DockStyle.Right , Width = 230 , Tag = "detail" };
            // All three labels dock to the top and the last added docks first, so the amount is on
            // top, the words below it and the duplicate warning below both.
            amountPanel.Controls.Add( lblDuplicate );
            amountPanel.Controls.Add( lblAmountWords );
            amountPanel.Controls.Add( lblAmount );
            lblHistory = new Label();
            lblHistory.Dock = DockStyle.Top;
            lblHistory.AutoSize = false;
            lblHistory.ForeColor = Ink;
            lblHistory.Padding = new Padding( 10 , 2 , 10 , 2 );
            // The history title is added after the history label, so it docks above it.
            Label lblHistTitle = new Label { Text = "گردش چک" , Font = new Font( Font , FontStyle.Bold ) , ForeColor = Muted , Dock = DockStyle.Top , Height = 24 , Padding = new Padding( 10 , 4 , 10 , 0 ) };
            Panel historyPanel = new Panel { Dock = DockStyle.Left , Width = 300 , AutoScroll = true , Tag = "detail" };
            historyPanel.Controls.Add( lblHistory );
            historyPanel.Controls.Add( lblHistTitle );
            pnlDetail.Controls.Add( lblDetailEmpty );
            pnlDetail.Controls.Add( infoScroll );
            pnlDetail.Controls.Add( historyPanel );
            pnlDetail.Controls.Add( amountPanel );
        }
        /// <summary>
        /// Appends one caption/value cell at the next free position: with n cells already present
        /// the new one goes to column n % 3, row n / 3, and a new auto-size row is added when n % 3
        /// is 0. For example the seventh call (n = 6) opens row 2 and fills column 0. This assumes
        /// the table was cleared and RowCount reset to 0 first, as ShowDetail does.
        /// </summary>
        private void AddInfo(string caption , string value , Color valueColor)
        {
            Label lblCaption = new Label { Text = caption + ":" , ForeColor = Muted , AutoSize = true , Margin = new Padding( 2 , 5 , 2 , 3 ) };
            // The value label is capped at 170 px wide, so long bank or person names wrap inside
            // their cell instead of widening the column.
            Label lblValue = new Label { Text = value , ForeColor = valueColor , Font = new Font( Font , FontStyle.Bold ) , AutoSize = true , MaximumSize = new Size( 170 , 0 ) , Margin = new Padding( 2 , 5 , 2 , 3 ) };
            FlowLayoutPanel cell = new FlowLayoutPanel();
            cell.RightToLeft = RightToLeft.Yes;
            cell.FlowDirection = FlowDirection.LeftToRight;
            cell.AutoSize = true;
            cell.WrapContents = false;
            cell.Margin = new Padding( 0 );
            cell.Controls.Add( lblCaption );
            cell.Controls.Add( lblValue );
            int next = tblInfo.Controls.Count;
            if (next % InfoColumns == 0)
            {
                tblInfo.RowCount += 1;
                tblInfo.RowStyles.Add( new RowStyle( SizeType.AutoSize ) );
            }
            tblInfo.Controls.Add( cell , next % InfoColumns , next / InfoColumns );
        }
        /// <summary>
        /// Any exception from the number-to-words conversion gives an empty line, so the amount
        /// itself still shows.
        /// </summary>
        private static string AmountWords(long amount)
        {
            try
            {
                return Persian_Number_To_String.GET_Number_To_PersianString( amount.ToString( ) );
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Reads the check itself and every row whose ParentID is this check, limited to rows whose
        /// account header has Recycle equal to 1, oldest CheckID first. Each row becomes one bullet
        /// line with the document date, the operation name and the document number. This runs a
        /// database query every time ShowDetail runs, including each number-box preview.
        /// </summary>
        private string LoadHistory(long lngCheckID)
        {
            byte bytExist = 1;
            var rows = Db.Read( ( BellaVanRepositorydbmlDataContext db ) => db.TblChecks.Where( c => ( c.CheckID == lngCheckID || c.ParentID == lngCheckID ) && c.TblAccountDetail.TblAccount.Recycle == bytExist ).OrderBy( c => c.CheckID ).Select( c => new { c.RefrenceID , c.TblChekRefrence.RefrenceName , c.TblAccountDetail.TblAccount.AccountDate , c.TblAccountDetail.TblAccount.DocumentNumber , DetailBankId = c.TblAccountDetail.BankId , DetailBankName = c.TblAccountDetail.TblBank.BankName } ).ToList( ) );
            clsCheck checkClass = new clsCheck();
            StringBuilder history = new StringBuilder();
            foreach (var row in rows)
            {
                // The reference record's name is used when present; otherwise clsCheck supplies a
                // name from the reference ID.
                string kind = string.IsNullOrEmpty( row.RefrenceName ) ? checkClass.Check_Type_Name( row.RefrenceID ) : row.RefrenceName.Trim( );
                // The detail line's bank name is appended when one is set, except for rows with
                // RefrenceID 1.
                if (row.DetailBankId > 0 && !string.IsNullOrEmpty( row.DetailBankName ) && row.RefrenceID != 1)
                {
                    kind = kind + "، بانک " + row.DetailBankName;
                }
                if (history.Length > 0)
                {
                    history.Append( '\n' );
                }
                // Lines are joined with '\n' only, and ShowDetail counts those separators to size
                // the history label.
                history.Append( "● " + DateText( row.AccountDate ) + "   " + kind + "   (سند " + row.DocumentNumber.ToString( ) + ")" );
            }
            return history.Length == 0 ? "گردشی ثبت نشده است." : history.ToString( );
        }
        #endregion



        #region جدول چک\u200Cهای سند



        /// <summary>
        /// The grid of checks already in the document; the location column is visible only in
        /// Collect and Bounce modes, where checks can sit in different places.
        /// </summary>
        private Control BuildPicked()
        {
            Label lblSide = new Label();
            lblSide.Text = "فلش پایین: رفتن روی لیست  |  Delete: حذف ردیف";
            Panel card = Card( "چک\u200Cهای این سند" , lblSide );
            card.Margin = new Padding( 0 , 0 , 0 , 8 );
            grdPicked = NewGrid( );
            AddColumn( grdPicked , "clmRow" , "ردیف" , 50 );
            AddColumn( grdPicked , "clmNumber" , "شماره چک" , 100 );
            AddColumn( grdPicked , "clmBank" , "بانک و شعبه" , 150 );
            AddColumn( grdPicked , "clmAmount" , "مبلغ" , 120 );
            AddColumn( grdPicked , "clmDate" , "سررسید" , 90 );
            AddColumn( grdPicked , "clmCustomer" , PersonCaption( ) , 160 ).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            AddColumn( grdPicked , "clmDays" , "تا سررسید" , 100 );
            AddColumn( grdPicked , "clmWhere" , "وضعیت / محل" , 150 ).Visible = mode == Mode.Collect || mode == Mode.Bounce;
            DataGridViewButtonColumn colRemove = new DataGridViewButtonColumn();
            colRemove.Name = "clmRemove";
            colRemove.HeaderText = "";
            colRemove.Text = "حذف";
            colRemove.UseColumnTextForButtonValue = true;
            colRemove.Width = 60;
            colRemove.FlatStyle = FlatStyle.Flat;
            grdPicked.Columns.Add( colRemove );
            // Rebuilding the grid fires SelectionChanged, so events are ignored while
            // suppressSelection is set; otherwise the detail card follows the current row.
            grdPicked.SelectionChanged += delegate { if (suppressSelection) return; selected = grdPicked.CurrentRow == null ? null : grdPicked.CurrentRow.Tag as DepositCheck; ShowDetail( ); };
            // Only clicks in the remove-button column of a real row remove a check; header clicks
            // have RowIndex -1.
            grdPicked.CellContentClick += delegate ( object _ , DataGridViewCellEventArgs e ) { if (e.RowIndex >= 0 && grdPicked.Columns[e.ColumnIndex].Name == "clmRemove") { RemovePicked( grdPicked.Rows[e.RowIndex].Tag as DepositCheck ); } };
            // Delete removes the current row; Up on the first row hands focus back to the number
            // box with its text selected, which pairs with Down in ProcessCmdKey.
            grdPicked.KeyDown += delegate ( object _ , KeyEventArgs e )
            {
                if (e.KeyCode == Keys.Delete && grdPicked.CurrentRow != null)
                {
                    e.Handled = true;
                    RemovePicked( grdPicked.CurrentRow.Tag as DepositCheck );
                }
                else if (e.KeyCode == Keys.Up && grdPicked.CurrentRow != null && grdPicked.CurrentRow.Index == 0)
                {
                    e.Handled = true;
                    txtNumber.Focus( );
                    txtNumber.SelectAll( );
                }
            };
            // A digit typed while the grid has focus replaces the number box text with that digit
            // and moves the caret to the end, so the user can type a new check number without
            // clicking.
            grdPicked.KeyPress += delegate ( object _ , KeyPressEventArgs e )
            {
                if (char.IsDigit( e.KeyChar ))
                {
                    e.Handled = true;
                    txtNumber.Focus( );
                    txtNumber.Text = e.KeyChar.ToString( );
                    txtNumber.SelectionStart = txtNumber.Text.Length;
                }
            };
            CardBody( card ).Controls.Add( grdPicked );
            return card;
        }
        /// <summary>
        /// A white card with a title bar and a body panel named "body". The 1 px padding keeps
        /// child controls off the border that the Paint handler draws around the card.
        /// </summary>
        private Panel Card(string title , Label side)
        {
            Panel card = new Panel();
            card.Dock = DockStyle.Fill;
            card.BackColor = Color.White;
            card.Padding = new Padding( 1 );
            card.Paint += delegate ( object _ , PaintEventArgs e )
            {
                using (Pen border = new Pen( Hairline ))
                {
                    e.Graphics.DrawRectangle( border , 0 , 0 , card.Width - 1 , card.Height - 1 );
                }
            };
            // Captured once so the paint handler below keeps using the mode color.
            Color accent = TypeColor( );
            Panel head = new Panel();
            head.Dock = DockStyle.Top;
            head.Height = 40;
            head.BackColor = Color.White;
            head.Paint += delegate ( object _ , PaintEventArgs e )
            {
                using (SolidBrush brush = new SolidBrush( accent ))
                {
                    // Paints a 4x18 accent bar 20 px in from the right of the title bar, plus a
                    // thin separator two pixels above the bottom.
                    e.Graphics.FillRectangle( brush , head.Width - 20 , 11 , 4 , 18 );
                }
                using (Pen line = new Pen( Color.FromArgb( 238 , 240 , 243 ) ))
                {
                    e.Graphics.DrawLine( line , 16 , head.Height - 2 , head.Width - 17 , head.Height - 2 );
                }
            };
            // Both paint positions depend on the head's width, so a resize repaints it.
            head.Resize += delegate { head.Invalidate( ); };
            Label lblTitle = new Label();
            lblTitle.Text = title;
            lblTitle.Font = new Font( "Tahoma" , 9F , FontStyle.Bold , GraphicsUnit.Point , 178 );
            lblTitle.ForeColor = Color.FromArgb( 31 , 41 , 55 );
            lblTitle.BackColor = Color.Transparent;
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblTitle.Padding = new Padding( 0 , 0 , 26 , 2 );
            head.Controls.Add( lblTitle );
            // An optional side label is docked to the left of the title bar at 380 px and cut with
            // an ellipsis when its text is longer.
            if (side != null)
            {
                side.AutoSize = false;
                side.AutoEllipsis = true;
                side.Dock = DockStyle.Left;
                side.Width = 380;
                side.BackColor = Color.Transparent;
                side.Font = new Font( "Tahoma" , 8.25F , FontStyle.Regular , GraphicsUnit.Point , 178 );
                side.ForeColor = Muted;
                side.TextAlign = ContentAlignment.MiddleRight;
                side.Padding = new Padding( 16 , 0 , 0 , 2 );
                head.Controls.Add( side );
            }
            Panel body = new Panel();
            body.Dock = DockStyle.Fill;
            body.Name = "body";
            // The body is added before the head, so the head docks to the top first and the body
            // fills what remains.
            card.Controls.Add( body );
            card.Controls.Add( head );
            return card;
        }
        /// <summary>
        /// Finds the body by the name Card gives it; a panel that was not built by Card yields
        /// null.
        /// </summary>
        private static Panel CardBody(Panel card)
        {
            return card.Controls["body"] as Panel;
        }
        /// <summary>
        /// Columns start as not sortable; CheckPicker switches its columns to programmatic sorting
        /// afterward.
        /// </summary>
        private static DataGridViewTextBoxColumn AddColumn(DataGridView grid , string name , string header , int width)
        {
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
            col.Name = name;
            col.HeaderText = header;
            col.Width = width;
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            grid.Columns.Add( col );
            return col;
        }
        /// <summary>
        /// Read-only grid with single full-row selection and no user add, delete or row resize;
        /// CheckPicker turns MultiSelect back on for its own grid.
        /// </summary>
        private DataGridView NewGrid()
        {
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.RightToLeft = RightToLeft.Yes;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            grid.GridColor = Hairline;
            grid.RowHeadersVisible = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.ReadOnly = true;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.AutoGenerateColumns = false;
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersHeight = 32;
            grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            grid.ColumnHeadersDefaultCellStyle.BackColor = HeaderBack;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = Muted;
            grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = HeaderBack;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            grid.ColumnHeadersDefaultCellStyle.Font = new Font( "Tahoma" , 8.25F , FontStyle.Bold , GraphicsUnit.Point , 178 );
            grid.ColumnHeadersDefaultCellStyle.Padding = new Padding( 4 , 0 , 4 , 0 );
            grid.DefaultCellStyle.ForeColor = Ink;
            grid.DefaultCellStyle.SelectionBackColor = SelectBack;
            grid.DefaultCellStyle.SelectionForeColor = Ink;
            grid.DefaultCellStyle.Padding = new Padding( 4 , 0 , 4 , 0 );
            grid.RowTemplate.Height = 30;
            grid.StandardTab = true;
            // Each non-button cell is passed through clsDigits.Convert when it is painted; only
            // the displayed text changes, while the cell values and row Tags keep what was stored.
            grid.CellFormatting += delegate ( object _ , DataGridViewCellFormattingEventArgs e ) { if (e.Value != null && e.ColumnIndex >= 0 && !( grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn )) { e.Value = clsDigits.Convert( e.Value.ToString( ) ); e.FormattingApplied = true; } };
            return grid;
        }
        /// <summary>
        /// Primary buttons are filled with the accent color and white text; the others are white
        /// with a hairline border.
        /// </summary>
        private Button NewButton(string text , bool primary)
        {
            return new Button { Text = text , Height = 34 , FlatStyle = FlatStyle.Flat , Cursor = Cursors.Hand , FlatAppearance = { BorderColor = primary ? Accent : Hairline } , BackColor = primary ? Accent : Color.White , ForeColor = primary ? Color.White : Ink , Margin = new Padding( 0 , 0 , 8 , 0 ) , UseVisualStyleBackColor = false };
        }
        /// <summary>
        /// After a removal the row at the same position keeps focus, or the new last row when the
        /// last one was removed: with 5 picked, removing index 4 focuses picked[3], and removing
        /// index 1 focuses the check that moved into index 1. When nothing is left, the detail card
        /// is cleared and focus returns to the number box.
        /// </summary>
        private void RemovePicked(DepositCheck check)
        {
            if (check == null)
            {
                return;
            }
            int removedAt = picked.IndexOf( check );
            picked.Remove( check );
            if (ReferenceEquals( selected , check ))
            {
                selected = null;
            }
            DepositCheck newFocus = picked.Count == 0 ? null : picked[Math.Min( removedAt , picked.Count - 1 )];
            RefreshPicked( newFocus );
            if (newFocus == null)
            {
                ShowDetail( );
                txtNumber.Focus( );
            }
        }
        /// <summary>
        /// Redraws without forcing a row; the previous selection is kept when it is still picked.
        /// </summary>
        private void RefreshPicked()
        {
            RefreshPicked( null );
        }
        /// <summary>
        /// Rebuilds every grid row from picked, then restores the current row, then recomputes the
        /// tiles, the Save button, the message and the voucher preview. All displays of the picked
        /// list are meant to change through this method.
        /// </summary>
        private void RefreshPicked(DepositCheck focus)
        {
            if (grdPicked == null)
            {
                return;
            }
            suppressSelection = true;
            grdPicked.Rows.Clear( );
            int row = 1;
            foreach (DepositCheck c in picked)
            {
                string branchText = string.IsNullOrEmpty( c.BranchName ) ? "" : "، " + c.BranchName.Trim( );
                int daysDue = DaysToDue( c );
                // Row numbers start at 1, and the row Tag holds the DepositCheck that the remove,
                // select and picker code read back.
                int index = grdPicked.Rows.Add( row++ , c.CheckNumber.ToString( ) , c.BankName + branchText , Money( c.Amount ) , DateText( c.CheckDate ) , c.CustomerName , DueText( daysDue ) , c.Location );
                grdPicked.Rows[index].Tag = c;
                // Checks already past due relative to the entry date get a red days cell.
                if (daysDue < 0)
                {
                    grdPicked.Rows[index].Cells["clmDays"].Style.ForeColor = Danger;
                }
            }
            suppressSelection = false;
            // An explicit focus wins; otherwise the earlier selection is restored only if it is
            // still picked. When neither applies, selected and the detail card are left as they
            // were.
            DepositCheck target = focus ?? ( selected != null && picked.Contains( selected ) ? selected : null );
            if (target != null)
            {
                foreach (DataGridViewRow r in grdPicked.Rows)
                {
                    if (r.Tag == target)
                    {
                        grdPicked.CurrentCell = r.Cells[0];
                        break;
                    }
                }
                selected = target;
                ShowDetail( );
            }
            long total = picked.Sum( c => c.Amount );
            lblCount.Text = picked.Count.ToString( );
            lblTotal.Text = Money( total );
            // Weighted average of days to due, counting only checks still ahead of the entry date.
            // For example 10,000,000 due in 30 days and 5,000,000 due in 60 days give (300,000,000
            // + 300,000,000) / 15,000,000 = 40, shown as 40 days. When no check is ahead the tile
            // shows "-".
            List<DepositCheck> bearers = picked.Where( c => DaysToDue( c ) > 0 ).ToList( );
            long bearersTotal = bearers.Sum( c => c.Amount );
            lblRas.Text = bearersTotal > 0 ? Math.Round( bearers.Sum( c => (double) DaysToDue( c ) * c.Amount ) / bearersTotal ).ToString( ) + " روز" : "-";
            // Save is possible only with at least one picked check, and F2 checks this same
            // Enabled flag.
            btnSave.Enabled = picked.Count > 0;
            lblMessage.Text = picked.Count > 0 ? picked.Count.ToString( ) + " چک آماده ثبت است." : "هنوز چکی به سند اضافه نشده است.";
            RefreshVoucher( );
        }
        #endregion



        #region پیش\u200Cنمایش سند حسابداری



        /// <summary>
        /// Rebuilds the preview as debit/credit row pairs of equal amount. Deposit makes one pair
        /// for the whole total; Collect makes one pair per deposit bank; Pass makes one pair per
        /// issuing bank; Bounce makes one pair per check, chosen by where that check currently is.
        /// </summary>
        private void RefreshVoucher()
        {
            if (!showVoucher || grdVoucher == null)
            {
                return;
            }
            grdVoucher.Rows.Clear( );
            if (mode == Mode.Deposit)
            {
                BankItem bank = cmbBank.SelectedItem as BankItem;
                // The debit label includes the chosen destination bank's name when a bank is
                // selected.
                AddVoucherLine( strAsnadeDarJaryanName + ( bank != null ? "، " + bank.BankName : "" ) , strAsnadeDaryaftaniName , picked.Sum( c => c.Amount ) );
            }
            else if (mode == Mode.Collect)
            {
                // Checks are grouped by the bank they were deposited into, in ascending bank ID
                // order, so each bank gets its own pair.
                foreach (var group in picked.GroupBy( c => c.DepositBankId ).OrderBy( g => g.Key ))
                {
                    // Splitting on the Arabic comma keeps just the bank name from BankText's
                    // "name، branch، account" text; an unknown ID yields the fallback text, which
                    // has no comma, so the whole text is used.
                    AddVoucherLine( BankText( group.Key ) , strAsnadeDarJaryanName + "، " + BankText( group.Key ).Split( '،' )[0].Trim( ) , group.Sum( c => c.Amount ) );
                }
            }
            else if (mode == Mode.Pass)
            {
                foreach (var group in picked.GroupBy( c => c.BankId ).OrderBy( g => g.Key ))
                {
                    AddVoucherLine( strAsnadePardakhtaniName , BankText( group.Key ) , group.Sum( c => c.Amount ) );
                }
            }
            else
            {
                foreach (DepositCheck c in picked)
                {
                    // A check sitting in a bank is credited to the in-collection account for its
                    // deposit bank, when that bank is known.
                    if (c.Status == (int) EnumarationAccount.Check_Refrence.بانک)
                    {
                        AddVoucherLine( strAsnadeDaryaftaniName + " (چک برگشتی " + c.CheckNumber.ToString( ) + ")" , strAsnadeDarJaryanName + ( c.DepositBankId > 0 ? "، " + BankText( c.DepositBankId ).Split( '،' )[0].Trim( ) : "" ) , c.Amount );
                    }
                    else if (c.Status == (int) EnumarationAccount.Check_Refrence.صندوق)
                    {
                        AddVoucherLine( strAsnadeDaryaftaniName + " (چک برگشتی " + c.CheckNumber.ToString( ) + ")" , string.IsNullOrEmpty( c.HolderName ) ? "گیرنده چک" : c.HolderName , c.Amount );
                    }
                    else if (IsInHand( c.Status ))
                    {
                        AddVoucherLine( strAsnadeDaryaftaniName + " (چک برگشتی " + c.CheckNumber.ToString( ) + ")" , strAsnadeDaryaftaniName , c.Amount );
                    }
                }
            }
            grdVoucher.ClearSelection( );
        }
        /// <summary>
        /// Writes the debit row and then the credit row, each with "0" on the opposite side.
        /// </summary>
        private void AddVoucherLine(string debitAccount , string creditAccount , long amount)
        {
            grdVoucher.Rows.Add( debitAccount , Money( amount ) , "0" );
            grdVoucher.Rows.Add( creditAccount , "0" , Money( amount ) );
        }
        /// <summary>
        /// Only status value 1 matches; RefreshVoucher uses it to choose the third bounce pattern.
        /// </summary>
        private static bool IsInHand(int status)
        {
            return status == 1;
        }
        #endregion



        #region گرفتن چک (باکس شماره و جستجو)



        /// <summary>
        /// Asks how to record the bounce, telling the dialog how many checks there are and whether
        /// any is already bounced. If the user chooses ReturnToOther, a customer must be chosen;
        /// cancelling that search returns to the choice dialog instead of abandoning the save, and
        /// cancelling the choice dialog returns false.
        /// </summary>
        private bool AskBounceAction(out clsCheckOperation.BounceAction action , out TblCustomer person)
        {
            person = null;
            bool reused = picked.Any( c => clsCheckOperation.IsBounced( c.Status ) );
            while (true)
            {
                if (!frmCheckBounceChoice.Ask( this , picked.Count , reused , out action ))
                {
                    return false;
                }
                if (action != clsCheckOperation.BounceAction.ReturnToOther)
                {
                    return true;
                }
                using (frmSearchCustomer search = new frmSearchCustomer( false ))
                {
                    search.lblTitr.Text = "شخصی را که چک برگشتی به او عودت می\u200Cشود انتخاب کنید";
                    if (search.ShowDialog( this ) == DialogResult.OK && search.TblCustomerInstance != null)
                    {
                        person = search.TblCustomerInstance;
                        return true;
                    }
                }
            }
        }
        /// <summary>
        /// Re-reads the checks and rebuilds picked from the new instances in the same order,
        /// dropping any check no longer returned, then restores the selection by ID. Returns how
        /// many picked checks were dropped, for example 1 when 4 were picked and 3 came back, or -1
        /// on any exception.
        /// </summary>
        private int ReloadChecks()
        {
            try
            {
                // This local list of IDs shadows the field, which is why the field is written as
                // this.picked below.
                List<long> picked = this.picked.Select( c => c.CheckID ).ToList( );
                long selectedId = selected == null ? 0 : selected.CheckID;
                LoadChecks( );
                this.picked.Clear( );
                foreach (long id in picked)
                {
                    DepositCheck c = allChecks.FirstOrDefault( x => x.CheckID == id );
                    if (c != null)
                    {
                        this.picked.Add( c );
                    }
                }
                selected = this.picked.FirstOrDefault( c => c.CheckID == selectedId );
                // The fresh list matches the server, so the change warning is hidden.
                lblChanged.Visible = false;
                RefreshPicked( selected );
                ShowDetail( );
                return picked.Count - this.picked.Count;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write( ex , "بارگذاری دوباره چک\u200Cها" );
                return -1;
            }
        }
        /// <summary>
        /// Reports the reload result in the note line: a read failure, the number of checks dropped
        /// from the document, or how many checks can now be chosen.
        /// </summary>
        private void ReloadChecksWithMessage()
        {
            int removed = ReloadChecks( );
            if (removed < 0)
            {
                Note( "خواندن چک\u200Cها انجام نشد." , true );
            }
            else if (removed > 0)
            {
                Note( removed.ToString( ) + " چک این سند دیگر " + ListPlace( ) + " نیست و از سند حذف شد." , true );
            }
            else
            {
                Note( "لیست چک\u200Cها به\u200Cروز شد؛ " + AvailableChecks( ).Count.ToString( ) + " چک قابل انتخاب است." , false );
            }
            txtNumber.Focus( );
        }
        /// <summary>
        /// Runs on each keystroke: exactly one available check with that number is shown in the
        /// detail card without being added, several matches only produce a hint, and anything else
        /// restores the prompt. A previewed check that was never added is cleared once the text no
        /// longer matches it.
        /// </summary>
        private void PreviewNumber()
        {
            if (suppressSelection)
            {
                return;
            }
            DepositCheck preview = null;
            long number;
            if (long.TryParse( Normalize( txtNumber.Text ) , out number ) && number > 0)
            {
                // AvailableChecks leaves out picked checks and applies the bank filter, so a check
                // already in the document is never previewed here.
                List<DepositCheck> hits = AvailableChecks( ).Where( c => c.CheckNumber == number ).ToList( );
                if (hits.Count == 1)
                {
                    preview = hits[0];
                }
                else if (hits.Count > 1)
                {
                    Note( hits.Count.ToString( ) + " چک با این شماره هست؛ با Enter یکی را انتخاب کنید." , false );
                }
                else
                {
                    Note( null , false );
                }
            }
            else
            {
                Note( null , false );
            }
            if (preview != null)
            {
                selected = preview;
                ShowDetail( );
            }
            else if (selected != null && !picked.Contains( selected ))
            {
                selected = null;
                ShowDetail( );
            }
        }
        /// <summary>
        /// Handles Enter in the number box: empty text does nothing, non-numeric or negative text
        /// warns, 0 opens the full picker, one match is added directly, and several matches open
        /// the picker limited to that number.
        /// </summary>
        private void EnterNumber()
        {
            string text = Normalize( txtNumber.Text );
            if (text.Length == 0)
            {
                return;
            }
            long number;
            if (!long.TryParse( text , out number ) || number < 0)
            {
                AppMessageBox.Show( "شماره چک باید یک عدد باشد." , "اخطار..." , MessageBoxButtons.OK , MessageBoxIcon.Information );
                txtNumber.SelectAll( );
                return;
            }
            if (number == 0)
            {
                OpenPicker( );
                return;
            }
            // The same lookup as PreviewNumber, so what was previewed is what Enter adds.
            List<DepositCheck> hits = AvailableChecks( ).Where( c => c.CheckNumber == number ).ToList( );
            if (hits.Count == 1)
            {
                AddCheck( hits[0] );
                return;
            }
            if (hits.Count > 1)
            {
                OpenPicker( number , "چند چک با شماره " + number.ToString( ) + " " + ListPlace( ) + " است؛ چک مورد نظر را انتخاب کنید" );
                return;
            }
            // With no available match, the message tells apart a check already in the document,
            // one that exists in the loaded list but is excluded here (for example by the bank
            // filter), and a number that is not loaded at all.
            string message;
            if (picked.Any( c => c.CheckNumber == number ))
            {
                message = "چک شماره " + number.ToString( ) + " قبلاً به این سند اضافه شده است.";
            }
            else if (allChecks.Any( c => c.CheckNumber == number ))
            {
                message = "چک شماره " + number.ToString( ) + " در این عملیات قابل انتخاب نیست.";
            }
            else
            {
                message = "چکی با شماره " + number.ToString( ) + " در چک\u200Cهای " + ListPlace( ) + " پیدا نشد." + "\n" + "اگر تازه ثبت شده، بارگذاری مجدد (F5) را بزنید.";
            }
            AppMessageBox.Show( message , "اخطار..." , MessageBoxButtons.OK , MessageBoxIcon.Information );
            Note( "چک شماره " + number.ToString( ) + " پیدا نشد." , true );
            txtNumber.SelectAll( );
            txtNumber.Focus( );
        }
        /// <summary>
        /// Ignores a null check or one whose CheckID is already picked.
        /// </summary>
        private void AddCheck(DepositCheck check)
        {
            if (check == null || picked.Any( c => c.CheckID == check.CheckID ))
            {
                return;
            }
            picked.Add( check );
            // Clearing the box fires PreviewNumber, which resets the note to the prompt, so the
            // confirmation note is set on the next line; the added check is now in picked, so the
            // preview logic keeps it selected.
            txtNumber.Text = "";
            Note( check.CustomerName == null ? "چک " + check.CheckNumber.ToString( ) + " اضافه شد." : "چک " + check.CheckNumber.ToString( ) + " (" + check.CustomerName.Trim( ) + ") اضافه شد." , false );
            RefreshPicked( check );
            txtNumber.Focus( );
        }
        /// <summary>
        /// The form's change timer is paused while the modal picker runs its own, and the finally
        /// block restarts it even if the dialog throws.
        /// </summary>
        private void OpenPicker(long? exactNumber = null , string title = null)
        {
            if (tmrWatch != null)
            {
                tmrWatch.Stop( );
            }
            try
            {
                using (CheckPicker picker = new CheckPicker( this , title ?? SearchTitle( ) , exactNumber ))
                {
                    if (picker.ShowDialog( this ) == DialogResult.OK)
                    {
                        // Chosen checks are merged in selection order, skipping any already
                        // picked, and the last one becomes the focused row.
                        foreach (DepositCheck c in picker.Chosen)
                        {
                            if (!picked.Any( p => p.CheckID == c.CheckID ))
                            {
                                picked.Add( c );
                            }
                        }
                        txtNumber.Text = "";
                        RefreshPicked( picker.Chosen.LastOrDefault( ) );
                    }
                }
            }
            finally
            {
                if (tmrWatch != null)
                {
                    tmrWatch.Start( );
                }
            }
            txtNumber.Focus( );
        }
        #endregion



        #region نمایش اطلاعات چک



        /// <summary>
        /// Shows the selected check in the detail card, or the empty hint when nothing is selected.
        /// The info table is cleared and rebuilt on every call, and the history is read again from
        /// the database.
        /// </summary>
        private void ShowDetail()
        {
            if (pnlDetail == null)
            {
                return;
            }
            bool hasChoice = selected != null;
            pnlDetail.SuspendLayout( );
            foreach (Control c in pnlDetail.Controls)
            {
                if (Equals( c.Tag , "detail" ))
                {
                    c.Visible = hasChoice;
                }
            }
            lblDetailEmpty.Visible = !hasChoice;
            lblDetailStatus.Text = hasChoice ? StatusText( selected.Status ) : "";
            if (hasChoice)
            {
                DepositCheck c = selected;
                lblAmount.Text = Money( c.Amount );
                lblAmountWords.Text = AmountWords( c.Amount );
                // Counts matches across the whole loaded list, picked checks included, so the
                // duplicate warning appears even when the other check with the same number is
                // already in the document.
                int sameNumber = allChecks.Count( x => x.CheckNumber == c.CheckNumber );
                lblDuplicate.Visible = sameNumber > 1;
                lblDuplicate.Text = sameNumber.ToString( ) + " چک با شماره " + c.CheckNumber.ToString( ) + " " + ListPlace( ) + " است. بانک و نام شخص را بررسی کنید.";
                string branchText = ( c.BranchName ?? "" ).Trim( );
                // A branch code of 0 is treated as absent and not appended.
                if (c.BranchCode.HasValue && c.BranchCode.Value != 0)
                {
                    branchText = ( branchText + " " + c.BranchCode.Value.ToString( ) ).Trim( );
                }
                int daysDue = DaysToDue( c );
                tblInfo.SuspendLayout( );
                tblInfo.Controls.Clear( );
                tblInfo.RowStyles.Clear( );
                tblInfo.RowCount = 0;
                AddInfo( "شماره چک" , c.CheckNumber.ToString( ) , Ink );
                AddInfo( "بانک و شعبه" , c.BankName + ( branchText.Length > 0 ? "، " + branchText : "" ) , Ink );
                AddInfo( "شماره جاری" , string.IsNullOrEmpty( c.Jari ) ? "-" : c.Jari , Ink );
                AddInfo( "سررسید" , DateText( c.CheckDate ) + "، " + c.CheckDate.ToString( "dddd" ) , Ink );
                AddInfo( PersonCaption( ) , c.CustomerName , Ink );
                AddInfo( "تا سررسید" , DueText( daysDue ) , daysDue < 0 ? Danger : Ink );
                AddInfo( mode == Mode.Pass ? "سند پرداخت" : "سند دریافت" , c.DocumentNumber.ToString( ) + " - " + DateText( c.DocumentDate ) , Ink );
                AddInfo( "وضعیت" , StatusText( c.Status ) , clsCheckOperation.IsBounced( c.Status ) ? Danger : Ink );
                // The deposit bank is listed only while the check's status is the bank status, and
                // the holder only while it is the handed-over status, mirroring LocationText.
                if (c.DepositBankId > 0 && c.Status == (int) EnumarationAccount.Check_Refrence.بانک)
                {
                    AddInfo( "بانک واگذاری" , BankText( c.DepositBankId ) , Ink );
                }
                if (!string.IsNullOrEmpty( c.HolderName ) && c.Status == (int) EnumarationAccount.Check_Refrence.صندوق)
                {
                    AddInfo( "واگذار شده به" , c.HolderName , Ink );
                }
                tblInfo.ResumeLayout( );
                lblHistory.Text = LoadHistory( c.CheckID );
                // Height follows the line count: 22 px per line plus 6, with 24 px as the minimum;
                // three lines give 72 px.
                lblHistory.Height = Math.Max( 24 , lblHistory.Text.Split( '\n' ).Length * 22 + 6 );
            }
            pnlDetail.ResumeLayout( );
        }
        #endregion



        #region ثبت سند چک



        /// <summary>
        /// Validates and saves in this order: destination bank in Deposit mode, the date, at least
        /// one picked check, and the bounce action in Bounce mode. Then the mode's operation runs
        /// inside Db.Save; a false result reloads the checks, while success clears picked and
        /// closes the form with OK.
        /// </summary>
        private void SaveDocument()
        {
            BankItem bank = cmbBank.SelectedItem as BankItem;
            if (mode == Mode.Deposit && ( bank == null || bank.BankId <= 0 ))
            {
                AppMessageBox.Show( "حساب بانکی مقصد را انتخاب کنید." , "اخطار..." , MessageBoxButtons.OK , MessageBoxIcon.Information );
                cmbBank.Focus( );
                return;
            }
            bool validDate = false;
            DateTime dtDeposit = DateTime.Today;
            try
            {
                // A date counts only when the mask holds at least 10 characters once underscores
                // are removed and the converted year is 1900 or later; any exception during
                // conversion leaves it invalid.
                if (mskDate.Text.Replace( "_" , "" ).Length >= 10)
                {
                    dtDeposit = mskDate.English_Date;
                    validDate = dtDeposit.Year >= 1900;
                }
            }
            catch (Exception)
            {
            }
            // An invalid date is silently replaced by the default input date, and the grid and
            // detail card are redrawn because the days to due change with it.
            if (!validDate)
            {
                dtDeposit = clsPublic.DefaultInputDate.Date;
                mskDate.Text = dtDeposit.ToShortDateString( );
                RefreshPicked( );
                ShowDetail( );
            }
            if (picked.Count == 0)
            {
                AppMessageBox.Show( "برای ذخیره، حداقل یک چک به سند اضافه کنید." , "اخطار..." , MessageBoxButtons.OK , MessageBoxIcon.Information );
                txtNumber.Focus( );
                return;
            }
            clsCheckOperation.BounceAction bounceAction = clsCheckOperation.BounceAction.KeepAsBounced;
            TblCustomer bounceTo = null;
            if (mode == Mode.Bounce && !AskBounceAction( out bounceAction , out bounceTo ))
            {
                return;
            }
            long savedDocument = 0;
            // IDs, description and the chosen bounce person are copied into locals before the save
            // delegate runs.
            List<long> ids = picked.Select( c => c.CheckID ).ToList( );
            string description = txtDescription.Text;
            long otherPerson = bounceTo != null ? bounceTo.CustomerID : 0;
            if (!Db.Save( delegate
            {
                string failure;
                if (mode == Mode.Collect)
                {
                    failure = clsCheckOperation.Collect( ids , dtDeposit , description , out savedDocument );
                }
                else if (mode == Mode.Bounce)
                {
                    failure = clsCheckOperation.Bounce( ids , dtDeposit , bounceAction , otherPerson , description , out savedDocument );
                }
                else if (mode == Mode.Pass)
                {
                    failure = clsCheckOperation.Pass( ids , dtDeposit , description , out savedDocument );
                }
                else
                {
                    failure = clsCheckOperation.Deposit( ids , bank.BankId , dtDeposit , description , out savedDocument );
                }
                // A non-null string from the operation is a message for the user; returning false
                // makes Db.Save report failure, which leads to ReloadAfterFailure.
                if (failure != null)
                {
                    AppMessageBox.Show( failure , "اخطار..." , MessageBoxButtons.OK , MessageBoxIcon.Information );
                    return false;
                }
                return true;
            } ))
            {
                ReloadAfterFailure( );
                return;
            }
            // Cleared before Close so the closing handler finds nothing unsaved; DialogResult OK
            // would also skip the prompt.
            picked.Clear( );
            bool show = true;
            // The option is read inside a try; any error leaves the success message turned on.
            try
            {
                show = clsOption.ShowSuccedMessageAfterSaveOdeEdit;
            }
            catch (Exception)
            {
            }
            if (show)
            {
                AppMessageBox.Show( string.Format( "سند {0} به شماره {1} ثبت شد." , TitleText( ) , savedDocument ) , "ذخیره" , MessageBoxButtons.OK , MessageBoxIcon.Information );
            }
            DialogResult = DialogResult.OK;
            Close( );
        }
        /// <summary>
        /// After a failed save, reloads the checks (dropping ones that changed elsewhere) and
        /// refreshes the shown document number; a failure reading the number is only logged.
        /// </summary>
        private void ReloadAfterFailure()
        {
            ReloadChecks( );
            try
            {
                lngDocumentNumber = new clsAccount( ).MaxDocumentNumber( );
                txtDocNumber.Text = lngDocumentNumber.ToString( );
            }
            catch (Exception ex)
            {
                clsErrorLog.Write( ex , "بارگذاری دوباره چک\u200Cها بعد از ذخیره ناموفق" );
            }
        }
        #endregion



        /// <summary>
        /// Form-wide keys: F2 saves when Save is enabled, Esc closes through the unsaved-checks
        /// prompt, F5 reloads, and Enter first moves between header fields. In the number box, Down
        /// enters the grid, Enter runs EnterNumber, and PageUp opens the picker, limited to the
        /// typed number when it is a positive number.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg , Keys keyData)
        {
            if (keyData == Keys.F2)
            {
                if (btnSave.Enabled)
                {
                    SaveDocument( );
                }
                return true;
            }
            if (keyData == Keys.Escape)
            {
                Close( );
                return true;
            }
            if (keyData == Keys.F5)
            {
                ReloadChecksWithMessage( );
                return true;
            }
            // MoveNextOnEnter does not handle the number box, so Enter there falls through to
            // EnterNumber below.
            if (keyData == Keys.Return && MoveNextOnEnter( ))
            {
                return true;
            }
            if (txtNumber.Focused)
            {
                // Down moves into the grid only when it has rows, and selects the first row when
                // the grid has no current row.
                if (keyData == Keys.Down && grdPicked.Rows.Count > 0)
                {
                    grdPicked.Focus( );
                    if (grdPicked.CurrentRow == null)
                    {
                        grdPicked.CurrentCell = grdPicked.Rows[0].Cells[0];
                    }
                    return true;
                }
                if (keyData == Keys.Return)
                {
                    EnterNumber( );
                    return true;
                }
                if (keyData == Keys.Prior)
                {
                    long number;
                    long? exactNumber;
                    if (!long.TryParse( Normalize( txtNumber.Text ) , out number ) || number <= 0)
                    {
                        long? noHint = null;
                        exactNumber = noHint;
                    }
                    else
                    {
                        exactNumber = number;
                    }
                    OpenPicker( exactNumber , null );
                    return true;
                }
            }
            return base.ProcessCmdKey( ref msg , keyData );
        }
        /// <summary>
        /// Enter walks bank → description → date → number box; focus anywhere else returns false so
        /// normal key handling continues.
        /// </summary>
        private bool MoveNextOnEnter()
        {
            Control next = null;
            if (cmbBank.Focused)
            {
                next = txtDescription;
            }
            else if (txtDescription.Focused)
            {
                next = mskDate;
            }
            else if (mskDate.ContainsFocus)
            {
                next = txtNumber;
            }
            if (next == null)
            {
                return false;
            }
            FocusField( next );
            return true;
        }
        /// <summary>
        /// Text boxes also get their text selected so typing replaces it.
        /// </summary>
        private static void FocusField(Control c)
        {
            c.Focus( );
            TextBoxBase box = c as TextBoxBase;
            if (box != null)
            {
                box.SelectAll( );
            }
        }
        /// <summary>
        /// When DocHeader does not set the initial focus, Deposit mode starts on the bank combo if
        /// it has items, and every other case starts on the number box.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown( e );
            if (!DocHeader.FocusFirst( this , txtDocNumber , mskDate ))
            {
                ActiveControl = mode == Mode.Deposit && cmbBank.Items.Count > 0 ? (Control) cmbBank : (Control) txtNumber;
            }
        }
        /// <summary>
        /// Stops the watch timer, and asks before closing only when checks are picked and the form
        /// was not closed by a successful save. Declining the prompt cancels the close and restarts
        /// the timer.
        /// </summary>
        private void frmCheckDeposit_FormClosing(object sender , FormClosingEventArgs e)
        {
            if (tmrWatch != null)
            {
                tmrWatch.Stop( );
            }
            if (DialogResult == DialogResult.OK || picked.Count == 0)
            {
                return;
            }
            if (AppMessageBox.Show( "چک\u200Cهای اضافه\u200Cشده ذخیره نشده\u200Cاند. بدون ذخیره خارج می\u200Cشوید؟" , "خروج" , MessageBoxButtons.YesNo , MessageBoxIcon.Information , MessageBoxDefaultButton.Button2 ) != DialogResult.Yes)
            {
                e.Cancel = true;
                if (tmrWatch != null)
                {
                    tmrWatch.Start( );
                }
            }
        }
        #region پیش\u200Cنویسِ فرم



        /// <summary>
        /// Returns null when nothing is picked; otherwise one unformatted checks element holding a
        /// c element per check with its ID and number, for example two checks give two c children
        /// inside checks.
        /// </summary>
        string IDraftForm.SaveDraft()
        {
            if (picked.Count == 0)
            {
                return null;
            }
            var xml = new XElement( "checks" );
            foreach (DepositCheck c in picked)
            {
                xml.Add( new XElement( "c" , new XAttribute( "id" , c.CheckID ) , new XAttribute( "n" , c.CheckNumber ) ) );
            }
            return xml.ToString( SaveOptions.DisableFormatting );
        }
        /// <summary>
        /// Check count plus total amount, grouped with "#,0" under the current culture; for example
        /// 1,500,000 and 2,000,000 give a count of 2 and a total of 3,500,000.
        /// </summary>
        internal string DraftSummary()
        {
            return picked.Count == 0 ? "" : picked.Count.ToString( ) + " چک، جمع " + picked.Sum( c => c.Amount ).ToString( "#,0" ) + " ریال";
        }
        /// <summary>
        /// Matches each stored ID against allChecks, so it depends on the checks already being
        /// loaded. IDs that are missing or not eligible are listed by their stored check number in
        /// an error note, and IDs already picked are skipped.
        /// </summary>
        void IDraftForm.LoadDraft(string state)
        {
            XElement root = XElement.Parse( state );
            List<string> gone = new List<string>();
            foreach (XElement item in root.Elements( "c" ))
            {
                long id = (long) item.Attribute( "id" );
                DepositCheck c = allChecks.FirstOrDefault( x => x.CheckID == id );
                if (c == null || !IsEligible( c ))
                {
                    gone.Add( (string) item.Attribute( "n" ) );
                }
                else if (!picked.Any( p => p.CheckID == id ))
                {
                    picked.Add( c );
                }
            }
            RefreshPicked( );
            if (gone.Count > 0)
            {
                Note( clsDigits.Convert( "این چک\u200Cها دیگر برای این عملیات در دسترس نیستند (ممکن است کاربر دیگری روی آن\u200Cها کاری کرده باشد) و بازیابی نشدند: " + string.Join( "، " , gone ) ) , true );
            }
        }
        #endregion



        #region چک برای واریز



        /// <summary>
        /// A flattened view of one root check row with its bank, document and current status;
        /// Location is filled in after the query, from the status and the related bank or holder.
        /// </summary>
        private sealed class DepositCheck
        {
            public long CheckID { get; set; }
            public long CheckNumber { get; set; }
            public int BankId { get; set; }
            public string BankName { get; set; }
            public string BranchName { get; set; }
            public int? BranchCode { get; set; }
            public string Jari { get; set; }
            public long Amount { get; set; }
            public DateTime CheckDate { get; set; }
            public string CustomerName { get; set; }
            public long DocumentNumber { get; set; }
            public DateTime DocumentDate { get; set; }
            public int Status { get; set; }
            public int DepositBankId { get; set; }
            public string HolderName { get; set; }
            public string Location { get; set; }
        }
        /// <summary>
        /// Reduces the checks that fit the mode to the row count, the sum of their IDs and the sum
        /// of their status values; for three checks with IDs 10, 11 and 12 and status 2 each it
        /// gives "3:33:6". A change that alters any of these three numbers changes the string.
        /// </summary>
        private string ChecksSignature()
        {
            int[] statuses = ModeStatuses( );
            byte bytType = ModeCheckType( );
            byte bytExist = 1;
            bool own = mode == Mode.Pass;
            return Db.Read( ( BellaVanRepositorydbmlDataContext db ) =>
            {
                IQueryable<TblCheck> query = db.TblChecks.Where( c => c.ParentID == 0 && c.CheckType == bytType && c.TblAccountDetail.TblAccount.Recycle == bytExist && ( statuses.Contains( c.TblCheckStatus.CheckStatus ) || ( own && c.TblCheckStatus == null ) ) );
                return query.Count( ).ToString( ) + ":" + query.Sum( c => (long?) c.CheckID ).GetValueOrDefault( ).ToString( ) + ":" + query.Sum( c => (long?) c.TblCheckStatus.CheckStatus ).GetValueOrDefault( ).ToString( );
            } );
        }
        /// <summary>
        /// Any error while reading the signature counts as no change, so the timer never raises the
        /// warning on a failed read.
        /// </summary>
        private bool ChecksChangedOnServer()
        {
            try
            {
                return ChecksSignature( ) != loadedSignature;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Loads the root checks (ParentID 0) of the mode's check type whose account header has
        /// Recycle 1 and whose status is one of the mode's statuses. In Pass mode it also takes our
        /// own checks with no status record, unless a non-root passed entry with the same number
        /// and bank already exists. Results are ordered by check date, then number.
        /// </summary>
        private void LoadChecks()
        {
            int[] statuses = ModeStatuses( );
            // The signature is taken before the list is read, so a change landing between the two
            // reads is flagged on the next timer tick instead of going unnoticed.
            loadedSignature = ChecksSignature( );
            byte bytType = ModeCheckType( );
            byte bytExist = 1;
            int intDeposited = (int) EnumarationAccount.Check_Refrence.بانک;
            int intTransferred = (int) EnumarationAccount.Check_Refrence.صندوق;
            bool own = mode == Mode.Pass;
            int intIssued = (int) EnumarationAccount.Check_Refrence.پرداخت_چک_خودمان_ازطریق_بانک;
            int intPassed = (int) EnumarationAccount.Check_Refrence.پاس_شد_چک_خودمان_در_بانک;
            // A check without a status record gets the issued-status value; DepositBankId and
            // HolderName come from the newest child row of the deposit or hand-over kind, giving 0
            // or null when there is none.
            allChecks = Db.Read( ( BellaVanRepositorydbmlDataContext db ) => db.TblChecks.Where( c => c.ParentID == 0 && c.CheckType == bytType && c.TblAccountDetail.TblAccount.Recycle == bytExist && ( statuses.Contains( c.TblCheckStatus.CheckStatus ) || ( own && c.TblCheckStatus == null && !db.TblChecks.Any( x => x.ParentID != 0 && x.RefrenceID == intPassed && x.CheckType == bytType && x.CheckNumber == c.CheckNumber && x.BankId == c.BankId && x.TblAccountDetail.TblAccount.Recycle == bytExist ) ) ) ).OrderBy( c => c.CheckDate ).ThenBy( c => c.CheckNumber ).Select( c => new DepositCheck
            {
                CheckID = c.CheckID ,
                CheckNumber = c.CheckNumber ,
                BankId = c.BankId ,
                BankName = c.TblBank.BankName ,
                BranchName = c.BranchName ,
                BranchCode = c.BranchCode ,
                Jari = c.Jari ,
                Amount = c.Amount ,
                CheckDate = c.CheckDate ,
                CustomerName = own ? ( c.TblAccountDetail.TblCustomer1.CustomerName ?? c.TblAccountDetail.TblAccount.TblCustomer.CustomerName ) : c.TblAccountDetail.TblAccount.TblCustomer.CustomerName ,
                DocumentNumber = c.TblAccountDetail.TblAccount.DocumentNumber ,
                DocumentDate = c.TblAccountDetail.TblAccount.AccountDate ,
                Status = c.TblCheckStatus == null ? intIssued : c.TblCheckStatus.CheckStatus ,
                DepositBankId = db.TblChecks.Where( x => x.ParentID == c.CheckID && x.RefrenceID == intDeposited && x.TblAccountDetail.TblAccount.Recycle == bytExist ).OrderByDescending( x => x.CheckID ).Select( x => x.TblAccountDetail.BankId ).FirstOrDefault( ) ,
                HolderName = db.TblChecks.Where( x => x.ParentID == c.CheckID && x.RefrenceID == intTransferred && x.TblAccountDetail.TblAccount.Recycle == bytExist ).OrderByDescending( x => x.CheckID ).Select( x => x.TblAccountDetail.TblCustomer1.CustomerName ).FirstOrDefault( )
            } ).ToList( ) );
            // Location needs bankById, so LoadBanks has to run before this, as it does on Load.
            foreach (DepositCheck c in allChecks)
            {
                c.Location = LocationText( c );
            }
        }
        /// <summary>
        /// A check in a bank shows the bank name from BankText, a handed-over check shows the
        /// holder, and in every other case, or when that bank or holder is missing, the plain
        /// status text is shown.
        /// </summary>
        private string LocationText(DepositCheck c)
        {
            if (c.Status == (int) EnumarationAccount.Check_Refrence.بانک)
            {
                return c.DepositBankId <= 0 ? StatusText( c.Status ) : "در " + BankText( c.DepositBankId ).Split( '،' )[0].Trim( );
            }
            if (c.Status == (int) EnumarationAccount.Check_Refrence.صندوق)
            {
                return string.IsNullOrEmpty( c.HolderName ) ? StatusText( c.Status ) : "نزد " + c.HolderName.Trim( );
            }
            return StatusText( c.Status );
        }
        /// <summary>
        /// Loaded checks not yet picked, optionally limited by the bank combo: Pass filters on the
        /// issuing bank, Collect on the deposit bank, and the "all banks" item (BankId 0) applies
        /// no filter. The result is built fresh on every call, ordered by date and then number.
        /// </summary>
        private List<DepositCheck> AvailableChecks()
        {
            IEnumerable<DepositCheck> query = allChecks.Where( c => !picked.Any( p => p.CheckID == c.CheckID ) && IsEligible( c ) );
            BankItem bankFilter = ( mode == Mode.Collect || mode == Mode.Pass ) && cmbBank != null ? cmbBank.SelectedItem as BankItem : null;
            if (bankFilter != null && bankFilter.BankId > 0)
            {
                query = mode == Mode.Pass
                    ? query.Where( c => c.BankId == bankFilter.BankId )
                    : query.Where( c => c.DepositBankId == bankFilter.BankId );
            }
            return query.OrderBy( c => c.CheckDate ).ThenBy( c => c.CheckNumber ).ToList( );
        }
        /// <summary>
        /// Days to due are counted from the entered date when the mask is complete and the year is
        /// after 1900, and from today otherwise.
        /// </summary>
        private DateTime BaseDate()
        {
            try
            {
                if (mskDate.Text.Replace( "_" , "" ).Length >= 10)
                {
                    DateTime d = mskDate.English_Date;
                    if (d.Year > 1900)
                    {
                        return d.Date;
                    }
                }
            }
            catch (Exception)
            {
            }
            return DateTime.Today;
        }
        /// <summary>
        /// Whole days between the due date and the base date: a check due ten days after the base
        /// date gives 10, one due three days before gives -3.
        /// </summary>
        private int DaysToDue(DepositCheck check)
        {
            return (int) ( check.CheckDate.Date - BaseDate( ) ).TotalDays;
        }
        private bool IsEligible(DepositCheck check)
        {
            return true;
        }
        /// <summary>
        /// Bounce mode accepts checks that can bounce and also checks already bounced, so a bounced
        /// check can be recorded again; AskBounceAction tells the dialog when that is the case.
        /// </summary>
        private int[] ModeStatuses()
        {
            if (mode == Mode.Collect)
            {
                return clsCheckOperation.CollectableStatuses;
            }
            else if (mode == Mode.Bounce)
            {
                return clsCheckOperation.BounceableStatuses.Concat( clsCheckOperation.BouncedStatuses ).ToArray( );
            }
            else if (mode == Mode.Pass)
            {
                return clsCheckOperation.PassableStatuses;
            }
            else
            {
                return clsCheckOperation.DepositableStatuses;
            }
        }
        /// <summary>
        /// Pass mode reads CheckType 1 and every other mode reads CheckType 0; LoadChecks and
        /// ChecksSignature both use this value.
        /// </summary>
        private byte ModeCheckType()
        {
            return (byte) ( mode == Mode.Pass ? 1 : 0 );
        }
        /// <summary>
        /// Combo text of a known bank, or a generic label carrying the ID when the bank was not
        /// loaded.
        /// </summary>
        private string BankText(int bankId)
        {
            BankItem found;
            if (!bankById.TryGetValue( bankId , out found ))
            {
                return "بانک شماره " + bankId.ToString( );
            }
            return found.Text;
        }
        /// <summary>
        /// Loads the banks with Recycle 0, Type 0 and a positive ID, ordered by name, with text
        /// such as name, then branch and account when they are present. Collect and Pass modes get
        /// a leading "all banks" item with ID 0, and the first item is selected so Deposit mode
        /// starts with the first real bank.
        /// </summary>
        private void LoadBanks()
        {
            List<BankItem> items = Db.Read( ( BellaVanRepositorydbmlDataContext db ) => db.TblBanks.Where( b => b.Recycle == 0 && b.Type == 0 && b.BankId > 0 ).OrderBy( b => b.BankName ).Select( b => new BankItem( ) { BankId = b.BankId , BankName = b.BankName , Branch = b.Branch , Jari = b.Jari , Text = b.BankName + ( ( b.Branch != null && b.Branch != "" ) ? "، شعبه " + b.Branch : "" ) + ( ( b.Jari != null && b.Jari != "" ) ? "، حساب " + b.Jari : "" ) } ).ToList( ) );
            bankById.Clear( );
            foreach (BankItem b in items)
            {
                bankById[b.BankId] = b;
            }
            cmbBank.Items.Clear( );
            if (mode == Mode.Collect || mode == Mode.Pass)
            {
                cmbBank.Items.Add( new BankItem { BankId = 0 , Text = "همه بانک\u200Cها" } );
            }
            foreach (BankItem b in items)
            {
                cmbBank.Items.Add( b );
            }
            if (cmbBank.Items.Count > 0)
            {
                cmbBank.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Looks up three fixed customer IDs and copies each non-empty name into its matching
        /// voucher label field; a missing record or an empty name keeps the default label.
        /// </summary>
        private void LoadAccountNames()
        {
            long lngDarJaryanId = 34, lngDaryaftaniId = 48, lngPardakhtaniId = 59;
            foreach (var c in Db.Read( ( BellaVanRepositorydbmlDataContext db ) => db.TblCustomers.Where( c => c.CustomerID == lngDarJaryanId || c.CustomerID == lngDaryaftaniId || c.CustomerID == lngPardakhtaniId ).Select( c => new { c.CustomerID , c.CustomerName } ).ToList( ) ))
            {
                if (string.IsNullOrEmpty( c.CustomerName ))
                {
                    continue;
                }
                if (c.CustomerID == lngDarJaryanId)
                {
                    strAsnadeDarJaryanName = c.CustomerName;
                }
                else if (c.CustomerID == lngPardakhtaniId)
                {
                    strAsnadePardakhtaniName = c.CustomerName;
                }
                else
                {
                    strAsnadeDaryaftaniName = c.CustomerName;
                }
            }
        }
        /// <summary>
        /// Polls every 15 seconds and only shows the warning banner; reloading stays a manual F5 or
        /// button action.
        /// </summary>
        private void StartWatch()
        {
            tmrWatch = new Timer();
            tmrWatch.Interval = 15000;
            tmrWatch.Tick += delegate { if (ChecksChangedOnServer( )) { lblChanged.Visible = true; } };
            tmrWatch.Start( );
        }
        #endregion



        #region جستجوی چک



        /// <summary>
        /// Modal multi-select list over a snapshot of the owner's AvailableChecks, with a text
        /// filter, a sort order and reload. Chosen is set only by Accept; Reload goes through the
        /// owner's ReloadChecks, so the owner's picked list is refreshed too.
        /// </summary>
        private sealed class CheckPicker : Form
        {
            private readonly frmCheckDeposit owner;
            private List<DepositCheck> source;
            /// <summary>
            /// When set, only checks with this exact number are listed, until the user types into
            /// the filter.
            /// </summary>
            private long? exactNumber;
            /// <summary>
            /// Raised while code changes cmbSort, so its handler does not reset the sort direction.
            /// </summary>
            private bool syncing;
            private TextBox txtFilter;
            private ComboBox cmbSort;
            private Label lblCount;
            private Label lblChanged;
            private Label lblSelection;
            private DataGridView grid;
            private Button btnOk;
            private Button btnReload;
            private Timer tmrWatch;
            private SettingsCard cardFilter;
            /// <summary>
            /// Order matches the sort combo's items, so a combo index maps directly to a key and
            /// back through Array.IndexOf.
            /// </summary>
            private static readonly string[] SortKeys = { "date" , "person" , "bank" , "amount" , "number" };
            private string sortKey = "date";
            private bool ascending = true;
            public List<DepositCheck> Chosen { get; private set; }
            public CheckPicker(frmCheckDeposit parent , string title , long? exactNumber)
            {
                owner = parent;
                this.exactNumber = exactNumber;
                Chosen = new List<DepositCheck>();
                // Taken once here; the list changes only when Reload replaces it.
                source = parent.AvailableChecks( );
                Font = parent.Font;
                RightToLeft = RightToLeft.Yes;
                Text = title;
                Rectangle a = System.Windows.Forms.Screen.FromControl( parent ).WorkingArea;
                ClientSize = new Size( Math.Min( 1040 , a.Width - 40 ) , Math.Min( 700 , a.Height - 80 ) );
                MinimumSize = new Size( 760 , 440 );
                StartPosition = FormStartPosition.CenterParent;
                BackColor = PageBack;
                ShowInTaskbar = false;
                MinimizeBox = false;
                BuildLayout( );
                Shown += delegate { txtFilter.Focus( ); };
                // The picker's own timer is stopped and disposed when the dialog closes.
                FormClosed += delegate { tmrWatch.Stop( ); tmrWatch.Dispose( ); };
                tmrWatch = new Timer();
                tmrWatch.Interval = 15000;
                tmrWatch.Tick += delegate { if (owner.ChecksChangedOnServer( )) { lblChanged.Visible = true; } };
                tmrWatch.Start( );
                ApplyView( );
            }
            #region   کنترل ها  

            private void BuildLayout()
            {
                grid = owner.NewGrid( );
                // Turned back on so Ctrl and Shift can select several checks at once.
                grid.MultiSelect = true;
                AddColumn( grid , "clmNumber" , "شماره چک" , 100 );
                AddColumn( grid , "clmBank" , "بانک" , 130 );
                AddColumn( grid , "clmAmount" , "مبلغ" , 120 );
                AddColumn( grid , "clmDate" , "سررسید" , 100 );
                AddColumn( grid , "clmCustomer" , owner.PersonCaption( ) , 160 ).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                // Deposit and Pass modes label the last column as status only and make it
                // narrower.
                bool issued = owner.mode == Mode.Deposit || owner.mode == Mode.Pass;
                AddColumn( grid , "clmState" , issued ? "وضعیت" : "وضعیت / محل" , issued ? 90 : 150 );
                foreach (DataGridViewColumn col in grid.Columns)
                {
                    col.SortMode = DataGridViewColumnSortMode.Programmatic;
                }
                // Column headers sort through HeaderClicked instead of the grid's own sorting.
                grid.ColumnHeaderMouseClick += delegate ( object _ , DataGridViewCellMouseEventArgs e ) { HeaderClicked( grid.Columns[e.ColumnIndex].Name ); };
                grid.CellDoubleClick += delegate ( object _ , DataGridViewCellEventArgs e ) { if (e.RowIndex >= 0) { Accept( ); } };
                grid.SelectionChanged += delegate { UpdateSelectionText( ); };
                txtFilter = new TextBox();
                txtFilter.RightToLeft = RightToLeft.Yes;
                // Any edit to the filter drops the exact-number limit before the view is rebuilt.
                txtFilter.TextChanged += delegate { if (!syncing) { exactNumber = null; } ApplyView( ); };
                // Up and Down in the filter box move the grid row, so the user can filter and
                // choose without leaving the keyboard.
                txtFilter.KeyDown += delegate ( object _ , KeyEventArgs e ) { if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) { MoveRow( e.KeyCode == Keys.Down ? 1 : -1 ); e.Handled = true; e.SuppressKeyPress = true; } };
                cmbSort = new ComboBox();
                cmbSort.DropDownStyle = ComboBoxStyle.DropDownList;
                cmbSort.RightToLeft = RightToLeft.Yes;
                cmbSort.Items.AddRange( new object[] { "سررسید" , "نام شخص" , "نام بانک" , "مبلغ" , "شماره چک" } );
                cmbSort.SelectedIndex = 0;
                // Choosing a sort from the combo always starts ascending; a negative index falls
                // back to the first key.
                cmbSort.SelectedIndexChanged += delegate { if (syncing) { return; } sortKey = SortKeys[Math.Max( 0 , cmbSort.SelectedIndex )]; ascending = true; ApplyView( ); };
                btnReload = owner.NewButton( "بارگذاری مجدد (F5)" , false );
                btnReload.Click += delegate { Reload( ); };
                lblChanged = new Label();
                lblChanged.Text = "چک\u200Cهای لیست در شبکه تغییر کرده است؛ بارگذاری مجدد را بزنید.";
                lblChanged.AutoSize = false;
                lblChanged.BackColor = WarnBack;
                lblChanged.ForeColor = WarnInk;
                lblChanged.TextAlign = ContentAlignment.MiddleCenter;
                lblChanged.Visible = false;
                cardFilter = new SettingsCard();
                cardFilter.Title = "فیلتر و مرتب\u200Cسازی";
                cardFilter.AccentColor = owner.TypeColor( );
                cardFilter.RightToLeft = RightToLeft.Yes;
                cardFilter.Dock = DockStyle.Fill;
                cardFilter.Margin = new Padding( 0 , 8 , 0 , 4 );
                lblCount = new Label();
                Panel heldCard = owner.Card( "چک\u200Cهای " + owner.ListPlace( ) , lblCount );
                heldCard.Margin = new Padding( 0 , 4 , 0 , 10 );
                CardBody( heldCard ).Controls.Add( grid );
                TableLayoutPanel center = new TableLayoutPanel();
                center.Dock = DockStyle.Fill;
                center.ColumnCount = 1;
                center.ColumnStyles.Add( new ColumnStyle( SizeType.Percent , 100 ) );
                center.RowCount = 2;
                center.RowStyles.Add( new RowStyle( SizeType.Absolute , 128 ) );
                center.RowStyles.Add( new RowStyle( SizeType.Percent , 100 ) );
                center.Padding = new Padding( 14 , 0 , 14 , 0 );
                center.BackColor = PageBack;
                center.Controls.Add( cardFilter , 0 , 0 );
                center.Controls.Add( heldCard , 0 , 1 );
                Controls.Add( center );
                Controls.Add( BuildFooter( ) );
                // The banner is added last, so it docks to the top above the filter card.
                Controls.Add( owner.BuildBanner( Text , "فیلتر کنید و با فلش بالا و پایین حرکت کنید   •   Enter یا دابل\u200Cکلیک: افزودن به سند   •   Ctrl / Shift: انتخاب چند چک   •   F5 بارگذاری مجدد" , '\uE721'.ToString( ) ) );
                FormStyler.StyleShell( this );
            }
            private Control BuildFooter()
            {
                Panel footer = new Panel { Dock = DockStyle.Bottom , Height = 64 , BackColor = Color.White };
                lblSelection = new Label();
                lblSelection.Dock = DockStyle.Fill;
                lblSelection.BackColor = Color.Transparent;
                lblSelection.ForeColor = Muted;
                lblSelection.TextAlign = ContentAlignment.MiddleRight;
                lblSelection.Padding = new Padding( CardPad , 0 , CardPad , 0 );
                FlowLayoutPanel actions = new FlowLayoutPanel();
                actions.Dock = DockStyle.Right;
                actions.Width = 330;
                actions.RightToLeft = RightToLeft.No;
                actions.FlowDirection = FlowDirection.RightToLeft;
                actions.WrapContents = false;
                actions.Padding = new Padding( 0 , 8 , 14 , 0 );
                btnOk = owner.NewButton( "افزودن به سند" + Environment.NewLine + "(Enter)" , true );
                btnOk.Name = "btnOkPicker";
                btnOk.Size = new Size( 160 , 48 );
                btnOk.Click += delegate { Accept( ); };
                Button btnCancel = owner.NewButton( "انصراف" + Environment.NewLine + "(Esc)" , false );
                btnCancel.Name = "btnCancelPicker";
                btnCancel.Size = new Size( 130 , 48 );
                btnCancel.Click += delegate { DialogResult = DialogResult.Cancel; Close( ); };
                actions.Controls.Add( btnOk );
                actions.Controls.Add( btnCancel );
                footer.Controls.Add( lblSelection );
                footer.Controls.Add( actions );
                return footer;
            }

            #endregion

            /// <summary>
            /// Guards the one-time placement of the filter controls, which need the card's real
            /// width after layout.
            /// </summary>
            private bool placed;
            protected override void OnLoad(EventArgs e)
            {
                if (!placed)
                {
                    placed = true;
                    PerformLayout( );
                    int top = 44;
                    AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Right;
                    // Fields are placed from the right: for a 1012 px card the filter box starts
                    // at 656, the sort combo at 408, reload at 250, and the change warning fills
                    // from 16 to 234.
                    int x = ( cardFilter.Width - CardPad ) - 340;
                    PlaceField( cardFilter , "فیلتر: نام شخص، نام بانک، شماره یا مبلغ" , txtFilter , x , 340 , top , anchor );
                    x -= 240 + 8;
                    PlaceField( cardFilter , "مرتب\u200Cسازی (یا کلیک روی عنوان ستون)" , cmbSort , x , 240 , top , anchor );
                    x -= 150 + 8;
                    btnReload.Parent = cardFilter;
                    btnReload.SetBounds( x , top + 20 , 150 , InputHeight );
                    btnReload.Anchor = anchor;
                    lblChanged.Parent = cardFilter;
                    lblChanged.SetBounds( CardPad , top + 20 , Math.Max( 60 , ( x - 8 ) - CardPad ) , InputHeight );
                    lblChanged.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                }
                base.OnLoad( e );
            }
            /// <summary>
            /// Clicking the column already used for sorting flips the direction, and any other
            /// sortable column starts ascending; the status column has no key and is ignored.
            /// </summary>
            private void HeaderClicked(string columnName)
            {
                string key = columnName == "clmCustomer" ? "person" : columnName == "clmBank" ? "bank" : columnName == "clmAmount" ? "amount" : columnName == "clmNumber" ? "number" : columnName == "clmDate" ? "date" : "";
                if (key.Length == 0)
                {
                    return;
                }
                ascending = key == sortKey ? !ascending : true;
                sortKey = key;
                // syncing stops the combo handler from resetting the direction that was just set.
                syncing = true;
                cmbSort.SelectedIndex = Array.IndexOf( SortKeys , key );
                syncing = false;
                ApplyView( );
            }
            /// <summary>
            /// Rebuilds the grid from source while keeping selected checks selected by ID. A check
            /// number matches on any substring; an amount matches only when the query is all digits
            /// and at least 4 long; names match after Normalize. For example "1234" matches check
            /// 512345 and amount 12340000, while "123" matches numbers and names only.
            /// </summary>
            private void ApplyView()
            {
                if (grid == null || source == null)
                {
                    return;
                }
                HashSet<long> selectedIds = new HashSet<long>( grid.SelectedRows.Cast<DataGridViewRow>( ).Select( r => r.Tag ).OfType<DepositCheck>( ).Select( c => c.CheckID ) );
                // Normalize drops separators and converts digits, so a typed "۱۲٬۳۴" searches as
                // "1234".
                string query = Normalize( txtFilter.Text );
                bool numeric = query.Length > 0 && query.All( char.IsDigit );
                IEnumerable<DepositCheck> rows = source;
                if (exactNumber.HasValue)
                {
                    rows = rows.Where( c => c.CheckNumber == exactNumber.Value );
                }
                if (query.Length > 0)
                {
                    rows = rows.Where( c => c.CheckNumber.ToString( ).Contains( query ) || ( numeric && query.Length >= 4 && c.Amount.ToString( ).Contains( query ) ) || ( c.CustomerName != null && Normalize( c.CustomerName ).Contains( query ) ) || ( c.BankName != null && Normalize( c.BankName ).Contains( query ) ) || ( c.HolderName != null && Normalize( c.HolderName ).Contains( query ) ) );
                }
                IOrderedEnumerable<DepositCheck> order;
                switch (sortKey)
                {
                    case "person":
                        order = ascending ? rows.OrderBy( c => Normalize( c.CustomerName ) ) : rows.OrderByDescending( c => Normalize( c.CustomerName ) );
                        break;
                    case "bank":
                        order = ascending ? rows.OrderBy( c => Normalize( c.BankName ) ) : rows.OrderByDescending( c => Normalize( c.BankName ) );
                        break;
                    case "amount":
                        order = ascending ? rows.OrderBy( c => c.Amount ) : rows.OrderByDescending( c => c.Amount );
                        break;
                    case "number":
                        order = ascending ? rows.OrderBy( c => c.CheckNumber ) : rows.OrderByDescending( c => c.CheckNumber );
                        break;
                    default:
                        order = ascending ? rows.OrderBy( c => c.CheckDate ) : rows.OrderByDescending( c => c.CheckDate );
                        break;
                }
                // Date, then number, breaks ties in every sort order, so equal keys keep a steady
                // order.
                List<DepositCheck> shown = order.ThenBy( c => c.CheckDate ).ThenBy( c => c.CheckNumber ).ToList();
                grid.SuspendLayout( );
                grid.Rows.Clear( );
                foreach (DepositCheck c in shown)
                {
                    int index = grid.Rows.Add( c.CheckNumber.ToString( ) , c.BankName , Money( c.Amount ) , DateText( c.CheckDate ) , c.CustomerName , c.Location );
                    DataGridViewRow row = grid.Rows[index];
                    row.Tag = c;
                    if (owner.DaysToDue( c ) < 0)
                    {
                        row.Cells["clmDate"].Style.ForeColor = Danger;
                    }
                    if (clsCheckOperation.IsBounced( c.Status ))
                    {
                        row.Cells["clmState"].Style.ForeColor = Danger;
                    }
                    row.Selected = selectedIds.Contains( c.CheckID );
                }
                grid.ResumeLayout( );
                foreach (DataGridViewColumn col in grid.Columns)
                {
                    col.HeaderCell.SortGlyphDirection = SortOrder.None;
                }
                string column = KeyColumn( sortKey );
                if (column != null)
                {
                    grid.Columns[column].HeaderCell.SortGlyphDirection = ascending ? SortOrder.Ascending : SortOrder.Descending;
                }
                // When none of the earlier selection survives the filter, the first row is
                // selected so Enter still has a target.
                if (grid.Rows.Count > 0 && grid.SelectedRows.Count == 0)
                {
                    grid.CurrentCell = grid.Rows[0].Cells[0];
                    grid.Rows[0].Selected = true;
                }
                lblCount.Text = shown.Count.ToString( ) + " چک";
                UpdateSelectionText( );
            }
            /// <summary>
            /// Maps a sort key back to its column for the header sort glyph; unknown keys fall back
            /// to the date column, matching ApplyView's default sort.
            /// </summary>
            private static string KeyColumn(string key)
            {
                switch (key)
                {
                    case "person":
                        return "clmCustomer";
                    case "bank":
                        return "clmBank";
                    case "amount":
                        return "clmAmount";
                    case "number":
                        return "clmNumber";
                    default:
                        return "clmDate";
                }
            }
            /// <summary>
            /// Shows the count and total of the selected checks and enables the add button only
            /// when something is selected.
            /// </summary>
            private void UpdateSelectionText()
            {
                if (grid == null || lblSelection == null)
                {
                    return;
                }
                List<DepositCheck> selectedNow = SelectedChecks( );
                lblSelection.Text = selectedNow.Count == 0 ? "" : "انتخاب\u200Cشده: " + selectedNow.Count.ToString( ) + " چک، جمع: " + Money( selectedNow.Sum( c => c.Amount ) );
                btnOk.Enabled = selectedNow.Count > 0;
            }
            /// <summary>
            /// Returns selected checks in grid order, not in the order they were clicked.
            /// </summary>
            private List<DepositCheck> SelectedChecks()
            {
                return grid.Rows.Cast<DataGridViewRow>( ).Where( r => r.Selected ).Select( r => r.Tag ).OfType<DepositCheck>( ).ToList( );
            }
            /// <summary>
            /// Moves the single selection by delta, clamped to the grid: with no current row, Down
            /// selects row 0, and Down on the last row stays there.
            /// </summary>
            private void MoveRow(int delta)
            {
                if (grid.Rows.Count == 0)
                {
                    return;
                }
                int current = grid.CurrentRow == null ? -1 : grid.CurrentRow.Index;
                current = Math.Max( 0 , Math.Min( grid.Rows.Count - 1 , current + delta ) );
                grid.ClearSelection( );
                grid.CurrentCell = grid.Rows[current].Cells[0];
                grid.Rows[current].Selected = true;
            }
            /// <summary>
            /// Does nothing when no row is selected, so Enter on an empty result leaves the dialog
            /// open.
            /// </summary>
            private void Accept()
            {
                List<DepositCheck> selectedChecks = SelectedChecks( );
                if (selectedChecks.Count == 0)
                {
                    return;
                }
                Chosen = selectedChecks;
                DialogResult = DialogResult.OK;
                Close( );
            }
            /// <summary>
            /// A failed owner reload (-1) keeps the current list and shows an error; otherwise
            /// source becomes the owner's fresh AvailableChecks and the warning is hidden.
            /// </summary>
            private void Reload()
            {
                List<DepositCheck> reloaded = null;
                if (owner.ReloadChecks() >= 0) {
                    reloaded = owner.AvailableChecks();
                }
                if (reloaded == null)
                {
                    AppMessageBox.Show( "خواندن چک\u200Cها انجام نشد." , "خطا" , MessageBoxButtons.OK , MessageBoxIcon.Error );
                    return;
                }
                source = reloaded;
                lblChanged.Visible = false;
                ApplyView( );
            }
            protected override bool ProcessCmdKey(ref Message msg , Keys keyData)
            {
                if (keyData == Keys.Escape)
                {
                    DialogResult = DialogResult.Cancel;
                    Close( );
                    return true;
                }
                if (keyData == Keys.F5)
                {
                    Reload( );
                    return true;
                }
                // Enter accepts only while the filter box or the grid has focus; elsewhere it
                // keeps its normal behavior.
                if (keyData == Keys.Return && ( txtFilter.Focused || grid.Focused ))
                {
                    Accept( );
                    return true;
                }
                return base.ProcessCmdKey( ref msg , keyData );
            }
        }



        #region جستجوی لیستی در فرم



        /// <summary>
        /// A ComboBox whose item search goes through a SearchPopup attached in the constructor; the
        /// properties and the Picked event are passed straight through to that popup.
        /// </summary>
        internal class SearchCombo : ComboBox
        {
            private readonly SearchPopup popup;
            public Func<object , string> TitleOf
            {
                get
                {
                    return popup.TitleOf;
                }
                set
                {
                    popup.TitleOf = value;
                }
            }
            public Func<object , string> DetailOf
            {
                get
                {
                    return popup.DetailOf;
                }
                set
                {
                    popup.DetailOf = value;
                }
            }
            public string SearchHint
            {
                get
                {
                    return popup.SearchHint;
                }
                set
                {
                    popup.SearchHint = value;
                }
            }
            public event EventHandler Picked
            {
                add
                {
                    popup.Picked += value;
                }
                remove
                {
                    popup.Picked -= value;
                }
            }
            public SearchCombo()
            {
                popup = SearchPopup.Attach( this );
            }
            public void ShowPopup(string initial)
            {
                popup.Show( initial );
            }
        }
        #endregion



        #region حساب بانکی انتخاب شده



        /// <summary>
        /// One bank account in the combo; the combo shows Text through ToString, while the search
        /// popup uses Title and Detail.
        /// </summary>
        private sealed class BankItem
        {
            public int BankId { get; set; }
            public string Text { get; set; }
            public string BankName { get; set; }
            public string Branch { get; set; }
            public string Jari { get; set; }
            /// <summary>
            /// The "all banks" item has no BankName, so its Title falls back to Text.
            /// </summary>
            public string Title
            {
                get
                {
                    if (!string.IsNullOrWhiteSpace( BankName ))
                    {
                        return BankName.Trim( );
                    }
                    return Text;
                }
            }
            /// <summary>
            /// Joins the non-blank branch and account parts with a bullet separator, for example
            /// branch X and account 123 give "شعبه X   •   حساب 123"; with both blank it is an
            /// empty string.
            /// </summary>
            public string Detail
            {
                get
                {
                    List<string> parts = new List<string>();
                    if (!string.IsNullOrWhiteSpace( Branch ))
                    {
                        parts.Add( "شعبه " + Branch.Trim( ) );
                    }
                    if (!string.IsNullOrWhiteSpace( Jari ))
                    {
                        parts.Add( "حساب " + Jari.Trim( ) );
                    }
                    return string.Join( "   •   " , parts );
                }
            }
            public override string ToString()
            {
                return Text;
            }
        }
        #endregion
        #endregion



        #region ابزارهای کوچک



        /// <summary>
        /// Thousands-grouped amount formatted with the application's Farsi culture.
        /// </summary>
        private static string Money(long amount)
        {
            return amount.ToString( "#,0" , clsPublic.farsi_Languege_Culture );
        }
        private static string DateText(DateTime date)
        {
            return date.ToShortDateString( );
        }
        /// <summary>
        /// -3 gives "3 روز گذشته", 0 gives "امروز", and 5 gives "5 روز مانده".
        /// </summary>
        private static string DueText(int days)
        {
            if (days < 0)
            {
                return ( -days ).ToString( ) + " روز گذشته";
            }
            return days == 0 ? "امروز" : days.ToString( ) + " روز مانده";
        }
        /// <summary>
        /// The three own-check statuses get local labels here; every other status is named by
        /// clsCheckOperation.StatusText.
        /// </summary>
        private static string StatusText(int status)
        {
            switch (status)
            {
                case (int) EnumarationAccount.Check_Refrence.Pardakhte_Checke_Khodeman:
                    return "پاس\u200Cنشده";
                case (int) EnumarationAccount.Check_Refrence.Pas_Shodane_Checke_Khodeman:
                    return "پاس شده";
                case (int) EnumarationAccount.Check_Refrence.Bargashte_Checke_Khodeman:
                    return "برگشتی";
            }
            return clsCheckOperation.StatusText( status );
        }
        /// <summary>
        /// Makes typed and stored text comparable: Persian and Arabic-Indic digits become ASCII
        /// digits, Arabic yeh forms become Persian yeh, Arabic kaf becomes Persian kaf, ASCII
        /// commas and Arabic thousands separators and commas are dropped, and the result is
        /// trimmed. Null gives an empty string, and "۱۲٬۳۴۵" gives "12345".
        /// </summary>
        private static string Normalize(string text)
        {
            if (text == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (( c >= '۰' && c <= '۹' ))
                {
                    sb.Append( (char) ( '0' + ( c - '۰' ) ) );
                }
                else if (( c >= '٠' && c <= '٩' ))
                {
                    sb.Append( (char) ( '0' + ( c - '٠' ) ) );
                }
                else if (c == 'ي' || c == 'ى')
                {
                    sb.Append( 'ی' );
                }
                else if (c == 'ك')
                {
                    sb.Append( 'ک' );
                }
                else if (c == ',' || c == '٬' || c == '،')
                {
                    continue;
                }
                else
                {
                    sb.Append( c );
                }
            }
            return sb.ToString( ).Trim( );
        }
        #endregion
    }
}
