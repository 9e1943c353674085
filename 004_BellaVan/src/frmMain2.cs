using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading;
using System.Transactions;
using System.Windows.Forms;
using ObvaVo;
using Telerik.WinControls;
using BellaVan.Classes;
using BellaVan.NorroraServerSide;

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        // Spacing of the shortcut grid.
        private const int SideMargin = 6;
        /// <summary>
        /// With a 6 px margin at each end and a 4 px gap between neighbours, a row of three tiles
        /// spends 6 + 4 + 4 + 6 = 20 px on spacing.
        /// </summary>
        private const int TileGap = 4;

        // Sizes of the yellow serial entry/exit tiles.
        private const int SerialHeaderHeight = 40;
        /// <summary>
        /// Header and body together make a yellow tile 40 + 42 = 82 px tall, the same as
        /// BotCardMinHeight, so changing either side breaks that match.
        /// </summary>
        private const int SerialBodyHeight = 42;

        /// <summary>The tile buttons of the shortcut grid, in creation order.</summary>
        private Control[] shortcutTiles;
        /// <summary>The tile currently under the mouse, repainted with the hover colour.</summary>
        private Control hoverTile;
        /// <summary>The AI presale assistant card pinned to the bottom of the column, when on.</summary>
        private BellaVan.Classes.Ai.AiBotCard botCard;
        /// <summary>Height of the AI card beside a small column.</summary>
        private const int BotCardHeight = 110;
        /// <summary>Smallest height of the AI card - the column's own floor.</summary>
        private const int BotCardMinHeight = 82;
        /// <summary>Gap between the welcome card and the button grid below it.</summary>
        private const int SectionGap = 10;

        // ── Welcome card (activity clock) ──────────────────────────────────────
        /// <summary>False once the welcome card failed to build, so it is not tried every paint.</summary>
        private bool activityReady;
        /// <summary>The Farsi date the clock is timed against, so it restarts at the day change.</summary>
        private DateTime activityDay;
        /// <summary>The signed-in user, as the last logins list shows it.</summary>
        private string activityUserName;
        /// <summary>Last-login line of the signed-in user, held so the greeting can change it.</summary>
        private string activityLastLogin;
        /// <summary>End of the welcome greeting, after which it fades into the two rows that follow.</summary>
        private const double WelcomeEnd = 10;
        /// <summary>End of the welcome fade, when the greeting is gone and the rows have taken its place.</summary>
        private const double WelcomeFadeEnd = 10.6;
        /// <summary>When the second row takes the card, and when the tip cycle is released.</summary>
        private const double InfoStart = 10.1;
        /// <summary>When the first marketing tip of the day appears, once the custom tips are done.</summary>
        private const double TipAutoStart = 22.1;
        /// <summary>Seconds elapsed since the current day's clock began.</summary>
        private Stopwatch activityClock;
        /// <summary>Drives the welcome card's repaint.</summary>
        private System.Windows.Forms.Timer activityTimer;
        /// <summary>The clock and the tip font ladder, each fitted to the card like the tile labels.</summary>
        private Font cardSmall;
        /// <summary>
        /// Font holds a GDI handle and is IDisposable, so a Font that is replaced keeps its handle
        /// until it is disposed or finalized; this holds for every Font field in this class.
        /// </summary>
        private Font cardValue;
        private Font cardBig;
        private Font cardTitle;
        private Font cardGreet;
        private Font cardTipSmall;
        /// <summary>Marketing tip font at the current size, rebuilt when the card resizes.</summary>
        private Font tipFont;
        /// <summary>Tip topic font, bold and a little larger, so the first line stands apart.</summary>
        private Font topicFont;
        /// <summary>Card size the tip fonts were built for.</summary>
        private string tipFontKey;
        /// <summary>
        /// The topic font is keyed apart from the tip font, so each records the card size it was
        /// built for and can be rebuilt without the other.
        /// </summary>
        private string topicFontKey;
        /// <summary>The font family of the card's clock and tips.</summary>
        private string cardFontFamily;

        /// <summary>
        /// This font and its key pair up the same way tipFont and tipFontKey do, with the key
        /// recording the size the font was built for.
        /// </summary>
        private Font nameFont;
        private string nameFontKey;

        /// <summary>Marketing tips shown on the welcome card.</summary>
        private List<MarketingTip> tips;
        /// <summary>Index of the tip currently on screen.</summary>
        private int tipIndex;
        /// <summary>When the current tip began showing.</summary>
        private double tipChangeT;
        /// <summary>The page of the welcome card now shown.</summary>
        private int cardPage;
        /// <summary>True when the card page was chosen by the user rather than reached on its own.</summary>
        private bool cardPageManual;
        private int tipHover;
        /// <summary>
        /// The icon column is 18 px wider than the icon, which leaves 9 px on each side when the
        /// icon is centred (40 - 22 = 18).
        /// </summary>
        private const int InfoIconSize = 22;
        private const int InfoIconColumn = 40;
        /// <summary>
        /// Dictionary keys are unique, so a control has at most one info icon, and adding a second
        /// image under the same control replaces the first one.
        /// </summary>
        private Dictionary<Control, Image> infoIcons;
        /// <summary>
        /// The full name is needed because both System.Windows.Forms and System.Threading are
        /// imported and each has a Timer, so Timer alone would not compile. This Forms timer raises
        /// Tick on the UI thread, so its handlers can touch controls directly. The same applies to
        /// every Forms timer declared below.
        /// </summary>
        private System.Windows.Forms.Timer learningSlidesTimer;

        /// <summary>The sidebar buttons, in display order.</summary>
        private Control[] menuButtons;

        /// <summary>True while the serial entry / exit menu below the yellow tiles is showing.</summary>
        private bool serialMenuVisible;

        /// <summary>
        /// Window message that tells Windows a mouse-down landed on the caption, so the OS runs its
        /// standard move drag from there.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;

        /// <summary>HT_CAPTION (the caption area) for the WM_NCLBUTTONDOWN message above.</summary>
        public const int HT_CAPTION = 0x2;

        // ── Connection and email status (server footer) ────────────────────────
        private bool flag;
        /// <summary>How many status ticks pass between real internet checks.</summary>
        private const int InternetCheckEveryTicks = 8;
        /// <summary>How many lines the mail log scan looks at, counted from its last one.</summary>
        private const int MailLogScanLimit = 200;
        /// <summary>One probe at a time, so a slow link cannot stack up checks.</summary>
        private int statusCheckRunning;
        /// <summary>Ticks since the last internet probe, which is slower than the rest.</summary>
        private int statusTickCount;
        /// <summary>Last known internet reachability, used to speak only when it changes.</summary>
        private bool? lastInternetState;
        /// <summary>Set when no mail log exists at all.</summary>
        private bool mailLogMissing;
        /// <summary>One mail log scan at a time, for the same reason.</summary>
        private int mailLogRunning;
        /// <summary>Last text read from the mail log, kept so an unchanged file is not reparsed.</summary>
        private string lastMailLogText;
        /// <summary>The image row - internet on/off and mail service states.</summary>
        private Image imgInternetOk;
        private Image imgInternetFail;
        private Image imgMailRunning;
        private Image imgMailStopped;
        private Image imgMailMissing;
        private byte bytEmailServiceStatuse = 0;
        private int intImageCounter = 0;
        /// <summary>The wallpaper image shown behind the menu.</summary>
        private Image currentWallpaper;

        #region Dollar Rate

        /// <summary>The dollar rate viewer.</summary>
        private DollarRateView dollarRateView;

        #endregion

        private int intDepartmanID = 0;
        /// <summary>True once the telephone book page has filled its data.</summary>
        private bool telBookLoaded;
        /// <summary>True once the contact list page has been filled.</summary>
        private bool customerListShown;

        private int int_chat_row;

        private IContainer components = null;
        private TabControl tabControl1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private TabPage tabPage5;
        private PictureBox pictureBox5;
        private Button btnOtherReport;
        private Button btnSendMessageToFactory;
        private Button btnBayganieMadarek;
        private Button btnTools1;
        private Button btnRasGirieChek;
        private Button btnContactUs;
        private Button btnConnectFromInternet;
        private Button btnLearning;
        private Button btnUser;
        private Button btnFactory;
        private Button btnProductGroup;
        private Button btnRepository;
        private Button btnCustomer;
        private Button btnProduct;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem mnuDocumentTitle;
        private ToolStripMenuItem mnuAddDocument;
        private ToolStripMenuItem mnuDocumentList;
        private ToolStripMenuItem mnuEditdocument;
        private System.Windows.Forms.Timer timer1;
        private ToolTip toolTip1;
        private System.Windows.Forms.Timer timer2;
        private Button btnRestoreBackUp;
        private Button btnBackUp;
        private Label label6;
        private ContextMenuStrip mnuListeSerial;
        private ToolStripMenuItem mnuEntryAndExitSerialInOneRow;
        private ToolStripMenuItem mnuEntryAndExitSerialInDiferentRow;
        private System.Windows.Forms.Timer timDateTime;
        private TabPage tabAccounting;
        private Button btnInvoice;
        private Button btnListePishFactor;
        private Button button3;
        private TabPage tabPage1;
        private Button btnInstaller;
        private Button btnSalesMan;
        private Button btnInstallerReport;
        private Button btnSalesManReport;
        /// <summary>
        /// Button alone resolves to System.Windows.Forms.Button here, because only ObvaVo is
        /// imported and not ObvaVo.Windows.Forms. The ObvaVo buttons therefore need
        /// their full name, and the two kinds are different classes.
        /// </summary>
        private ObvaVo.Windows.Forms.Button button7;
        private ContextMenuStrip mnuFactor;
        private ToolStripMenuItem mnuSaveInvoiceSales;
        private ToolStripMenuItem mnuEditInvoiceSales;
        private ToolStripMenuItem mnuViewInvoiceSales;
        private ToolStripMenuItem mnuSaveInvoiceBuy;
        private ToolStripMenuItem mnuSaveReturnInvoiceBuy;
        private ToolStripMenuItem mnuSaveReturnInvoiceSales;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem mnuSavePreInvoice;
        private ToolStripMenuItem mnuEditPreInvoice;
        private ToolStripMenuItem mnuEditInvoiceBuy;
        private ToolStripMenuItem mnuEditReturnInvoiceBuy;
        private ToolStripMenuItem mnuEditReturnInvoiceSales;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mnuViewPreInvoice;
        private ToolStripMenuItem mnuViewInvoiceBuy;
        private ToolStripMenuItem mnuViewReturnInvoiceBuy;
        private ToolStripMenuItem mnuViewReturnInvoiceSales;
        private TabControl tabHesabdari;
        private TabPage tabSodor;
        private TabPage tabView;
        private TabPage tabEdit;
        private ContextMenuStrip mnuBank;
        private ToolStripMenuItem واریزوجهبهحسابToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem انتقالوجهبینبانکهاToolStripMenuItem;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox3;
        private Button btnReturnBuy;
        private Button btnReturnSell;
        private Button btnViewPreInvoice;
        private Button btnViewBuy;
        private Button btnViewSell;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox4;
        private Button btnEditReturnBuy;
        private Button btnEditReturnSell;
        private Button btnEditPreInvoice;
        private Button btnEditBuy;
        private Button btnEditSell;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox5;
        private Button button4;
        private Button button5;
        private Button button6;
        private Button button9;
        private Button btnBankDefinition;
        private ImageList imageList1;
        private ObvaVo.Windows.Forms.Button btnDefination;
        private ObvaVo.Windows.Forms.Button btnService;
        private ObvaVo.Windows.Forms.Button btnAccounting;
        #region Accounting Saving Buttons

        private ObvaVo.Windows.Forms.Button btnSaveReturnSell;
        private ObvaVo.Windows.Forms.Button btnSavePreInvoice;
        private ObvaVo.Windows.Forms.Button btnSaveBuy1;
        private ObvaVo.Windows.Forms.Button btnSaveSell1;
        private ObvaVo.Windows.Forms.Button btnSaveReturnBuy;

        #endregion
        private ObvaVo.Windows.Forms.Button btnCheck;
        private ObvaVo.Windows.Forms.Button btnSavePay1;
        private ObvaVo.Windows.Forms.Button btnSaveReceipt1;
        /// <summary>
        /// This panel is internal rather than private, so any class in this assembly can reach it
        /// directly.
        /// </summary>
        internal Panel pnlMain;
        private ContextMenuStrip mnuOtherFactor;
        private ToolStripMenuItem mnuPreInvoice;
        private ObvaVo.Windows.Forms.Button btnMenuReturnSell;
        private ObvaVo.Windows.Forms.Button btnMenuReturnBuy;
        private ToolStripMenuItem mnuSalesAmani;
        private ToolStripMenuItem btnBuyeAmani;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem mnuPreInvoiceList;
        private ObvaVo.Windows.Forms.Button button14;
        private Panel panel4;
        private Panel pnlMenu;
        private ObvaVo.Windows.Forms.Button btnSaveSell;
        private ObvaVo.Windows.Forms.Label lblEmailServiceStatus;
        private ObvaVo.Windows.Forms.Label lblInternet;
        private ContextMenuStrip mnuCheck;
        private ToolStripMenuItem mnuGozashtaneChekBeHesab;
        private ToolStripMenuItem mnuSabteChekeBargashti;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem mnuMoshahedeMoshakhasateChek;
        private ToolStripMenuItem mnuGozaresheAsnad;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem mnuEslaheMoshakhasateChek;
        private ObvaVo.Windows.Forms.Button btnMenuAccounting;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem mnuVosoleCheckeMoshtari;
        private ToolStripMenuItem mnuPasKardaneCheckeKhodeman;
        private ObvaVo.Windows.Forms.Label label16;
        private ObvaVo.Windows.Forms.Label label17;
        private ObvaVo.Windows.Forms.Label label18;
        private ObvaVo.Windows.Forms.Label label19;
        private System.Windows.Forms.Timer imgTimer;
        private PictureBox picMain;
        private ObvaVo.Windows.Forms.Button button1;
        private ToolStripMenuItem mnuOneSaleMultiBuye;
        private Button button8;
        private Button button10;
        private Button button11;
        private LabelMan labelMan1;
        private TabControl tabTools;
        private TabPage tabPictureTemplate;
        private TabPage tabNews;
        private TabPage tabConect;
        private TabPage tabNote;
        private ObvaVo.Windows.Forms.Label lblLog;
        private Telerik.WinControls.UI.RadGridView grdNews;
        private RichTextBox richNewsContent;
        private ObvaVo.Windows.Forms.Label label3;
        private Panel panel5;
        private Panel panel3;
        private TabPage tabTelBook;
        private ImageList imageList2;
        private Panel panel7;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.Label label15;
        private Panel panel9;
        private ObvaVo.Windows.Forms.Label label14;
        private ObvaVo.Windows.Forms.Label lblCustomerName;
        private ObvaVo.Windows.Forms.Label lblDateOfGaranty;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.Label label22;
        private Panel panel13;
        private ObvaVo.Windows.Forms.TextBox txtCustomerSearch;
        private Panel panel12;
        private ObvaVo.Windows.Forms.Label label27;
        private Telerik.WinControls.UI.RadGridView grdCustomerTel;
        /// <summary>
        /// Public fields like this one can be changed by any code that holds the form, so their
        /// layout can be altered from outside this class.
        /// </summary>
        public TableLayoutPanel tableLayoutPanel1;
        private Panel panel14;
        public ObvaVo.Windows.Forms.Button btnSaveNote;
        private Panel panel15;
        public ObvaVo.Windows.Forms.Button btnCancelNote;
        private RichTextBox richNote;
        private Panel panel16;
        private Button btnfind;
        private Label label26;
        private TextBox txtfind;
        private ComboBox comboBox1;
        private ComboBox comsize;
        private ToolStrip toolStrip1;
        private ToolStripButton toolundo;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton toolppview;
        private ToolStripButton toolprint;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton pLA;
        private ToolStripButton toolCA;
        private ToolStripButton toolRA;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripButton toolfind;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripButton toolcopy;
        private ToolStripButton toolcut;
        private ToolStripButton toolpaste;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripButton toolfontcolot;
        private ToolStripButton toolbackcolor;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripButton toolbold;
        private ToolStripButton toolunderline;
        private ToolStripButton toolitalic;
        private ws_tpir ws_tpir1;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private ColorDialog cd;
        private FontDialog fd;
        private PrintDialog printDialog1;
        private ToolStripButton btnFontName;
        private Label label29;
        private Label label28;
        private ObvaVo.Windows.Forms.Label lblTime;
        private ObvaVo.Windows.Forms.Label lblDate;
        /// <summary>
        /// BackgroundWorker runs DoWork on a thread-pool thread, so controls must not be touched
        /// there. ProgressChanged and RunWorkerCompleted come back on the UI thread when the worker
        /// was started from it, and those handlers are where controls can be updated. This applies
        /// to all the workers below.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backChekChat;
        private System.ComponentModel.BackgroundWorker bak_Send_Message;
        private System.ComponentModel.BackgroundWorker back_News;
        private Telerik.WinControls.UI.RadWaitingBar rad_News_Prog;
        private Telerik.WinControls.UI.RadDesktopAlert radDesktopAlert1;
        private System.ComponentModel.BackgroundWorker bak_Alert_PreInvoice;
        private SplitContainer splitContainer2;
        private ObvaVo.Windows.Forms.Button btnSerialManegment;
        private ObvaVo.Windows.Forms.Button btnReport;
        private ObvaVo.Windows.Forms.Button btnEdit;
        private ObvaVo.Windows.Forms.Button btnDefinationAcc;
        private ObvaVo.Windows.Forms.Button btnMenuPeople;
        private ObvaVo.Windows.Forms.Button btnMenuProducts;
        private ObvaVo.Windows.Forms.Button btnTools;
        private ObvaVo.Windows.Forms.Button btnChek;
        private ObvaVo.Windows.Forms.Button btnBank;
        private ObvaVo.Windows.Forms.Button btnOtherFactor;
        private ObvaVo.Windows.Forms.Button btnSavePay;
        private ObvaVo.Windows.Forms.Button btnSaveReceipt;
        private ObvaVo.Windows.Forms.Button btnSaveBuy;
        private ObvaVo.Windows.Forms.Button btnSerialEntry;
        private ObvaVo.Windows.Forms.Button button12;
        private ObvaVo.Windows.Forms.Button btnSerilaExit;
        private ObvaVo.Windows.Forms.Button btnExit1;
        private ObvaVo.Windows.Forms.Button btnDefination1;
        private ObvaVo.Windows.Forms.Button btnTools2;

        private TableLayoutPanel tableLayoutPanel2;
        private ObvaVo.Windows.Forms.Button btnFindSerial;
        private ObvaVo.Windows.Forms.Button btnReportExistSerial;
        private ObvaVo.Windows.Forms.Button btnReportentryAndExitSerial;
        private ObvaVo.Windows.Forms.Button btnReportExitSerial;
        private ObvaVo.Windows.Forms.Button btnReportEntrySerial;
        private ObvaVo.Windows.Forms.Button btnEditEntrySerial;
        private ObvaVo.Windows.Forms.Button btnEditExitSerial;
        private ObvaVo.Windows.Forms.Button btnTransferSerial;
        private ObvaVo.Windows.Forms.Button btnMoghayerat;
        private ObvaVo.Windows.Forms.Button btnAnbarGardani;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ContextMenuStrip mnutransferSerial;
        private ToolStripMenuItem mnuSaveTransferSerial;
        private ToolStripMenuItem mnuViewTransferSerial;
        private ToolStripMenuItem mnuEditTransferSerial;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem mnuTransferReport;
        private ObvaVo.Windows.Forms.Label lblDbName;
        private ObvaVo.Windows.Forms.Label label33;
        private ObvaVo.Windows.Forms.Label label32;
        private ObvaVo.Windows.Forms.Label lblVersion;
        private LinkLabel lblWeb;
        private ObvaVo.Windows.Forms.Label label13;
        private ObvaVo.Windows.Forms.Label lblSerial;
        private ObvaVo.Windows.Forms.Label lblMessage;
        private ObvaVo.Windows.Forms.Label btnAppPath;
        private ObvaVo.Windows.Forms.Label lblTechnicalSupport;
        private Panel pnlPishKhan;
        private ObvaVo.Windows.Forms.Button btnEslaeMadrakeDaryaftShodeh;
        private ObvaVo.Windows.Forms.Button btnEbtaleMadrak;
        private ObvaVo.Windows.Forms.Button btnTahvileCarteMeliHoshmand;
        private ObvaVo.Windows.Forms.Button btnDaryafteMadrakKarteHoshmandeMeli;
        private ObvaVo.Windows.Forms.Button button13;
        private ObvaVo.Windows.Forms.Button button2;
        private ObvaVo.Windows.Forms.Button btnFindDocument;
        private ObvaVo.Windows.Forms.Button btnListOfExitDocument;
        private ObvaVo.Windows.Forms.Button btnListOfEntryDocument;
        private ObvaVo.Windows.Forms.Button btnListeEbtaliha;
        private ObvaVo.Windows.Forms.Button btnBastehayeBaz;
        private ContextMenuStrip mnuPishkhanDocumentEdit;
        private ToolStripMenuItem دریافتشدهToolStripMenuItem;
        private ToolStripMenuItem تحویلشدهToolStripMenuItem;
        private ToolStripMenuItem ابطالشدهToolStripMenuItem;
        private ObvaVo.Windows.Forms.Button btnExitPishkhan;
        private ObvaVo.Windows.Forms.Button btnDenifationPishkhan;
        private ObvaVo.Windows.Forms.Button btnToolsPishkhan;
        private Panel panel6;
        private SplitContainer splitContainer1;
        private Panel panel8;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.Label label2;
        private PictureBox pictureBox1;
        private RichTextBox rich_AllChat;
        private Panel panel17;
        private ObvaVo.Windows.Forms.Label label30;
        private RichTextBox rich_Message_Content;
        private Panel panel11;
        private ObvaVo.Windows.Forms.Label label23;
        private Panel panel10;
        private ObvaVo.Windows.Forms.TextBox txtContactTitleName;
        private ObvaVo.Windows.Forms.ComboBox cmbMessageImportance;
        private ObvaVo.Windows.Forms.Label label24;
        private ObvaVo.Windows.Forms.Label label25;
        public TableLayoutPanel tblLayoutJaltelin;
        private Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSend;
        private Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private Telerik.WinControls.UI.RadWaitingBar radSendMessage_Prog;
        private ObvaVo.Windows.Forms.Label lblContactUsTitle;
        private ObvaVo.Windows.Forms.Button btnExcelFile;
        private ObvaVo.Windows.Forms.Button btnDeliveryOfOldNational;
        private ObvaVo.Windows.Forms.Button button16;
        private ObvaVo.Windows.Forms.Label lblSearch;
        private ObvaVo.Windows.Forms.Label lblSearchInBox;
        private ObvaVo.Windows.Forms.Label lblSearchResult;
        private ObvaVo.Windows.Forms.Button btnSearchBox;
        private ObvaVo.Windows.Forms.Button button18;
        private ObvaVo.Windows.Forms.Button button15;
        private ObvaVo.Windows.Forms.Button btnExitBox;
        private ObvaVo.Windows.Forms.Button btnEntryBox;
        private ObvaVo.Windows.Forms.Button btnMafghodi;
        private ContextMenuStrip mnuBox;
        private ToolStripMenuItem لیستکلدستههایبازToolStripMenuItem;
        private ToolStripMenuItem لیستدستههاییکدفترToolStripMenuItem;
        private ObvaVo.Windows.Forms.Label btnTransderData;
        private System.Windows.Forms.Timer timTransferData;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;
        private PictureBox pictureBox2;
        private Panel panel1;

        // ── New layout components ──────────────────────────────────────────────
        private NavStrip navStrip;
        private SoftCard noteHeader;
        private SoftCard noteTools;
        private SoftCard noteEditor;
        private SoftCard noteFooter;
        private Label lblNoteInfo;
        private SoftCard telHeader;
        private SoftCard telSearch;
        private SoftCard telGrid;
        private PillButton btnTelSearchList;
        private PillButton btnTelSearchBox;
        private Label lblTelSearchIcon;
        /// <summary>
        /// These two fonts are IDisposable like the card fonts above, and a replaced instance keeps
        /// its GDI handle until it is disposed.
        /// </summary>
        private Font telHeaderFont;
        private Font telCellFont;
        private TabPage tabMyButtons;
        private FlowLayoutPanel myButtonTiles;
        private Label myButtonsEmpty;

        private const int MyButtonMinHeight = 70;
        private bool equalizingMyButtons;
        private bool sideKeysHooked;
        private bool formTabsReady;
        private bool syncingFormTabs;

        // The CRM page and its two tiles.
        private TabPage tabCrm;
        private FlowLayoutPanel crmTiles;
        private DefinitionTile tileCrmFollowUps;
        private DefinitionTile tileCrmOpportunities;
        private TabPage tabWheel;
        private BellaVan.Wheel.WheelPanel wheelPanel;

        /// <summary>
        /// All these code points lie in the Unicode Private Use Area, which runs from U+E000 to
        /// U+F8FF. They only draw as icons in a font that defines them, and in an ordinary text
        /// font they show as empty boxes or nothing.
        /// </summary>
        private const int GlyphBank = 0xE825;
        private const int GlyphDown = 0xE896;
        private const int GlyphUp = 0xE898;
        private const int GlyphSwap = 0xE8AB;
        private const int GlyphCheck = 0xE73E;
        private const int GlyphDone = 0xE930;
        private const int GlyphUndo = 0xE7A7;
        private const int GlyphView = 0xE7B3;
        private const int GlyphReport = 0xE9F9;
        private const int GlyphEdit = 0xE70F;
        private const int GlyphDocument = 0xE8A5;
        private const int GlyphList = 0xE8FD;
        private const int GlyphBag = 0xE719;
        private const int GlyphCart = 0xE7BF;
        private const int GlyphStack = 0xE8B9;
        private const int GlyphTag = 0xE8EC;
        private const int GlyphAdd = 0xE710;
        private const int GlyphArchive = 0xE7B8;
        private const int GlyphTable = 0xE80A;
        /// <summary>
        /// At 0xE14C this value sits well below the 0xE7xx to 0xE9xx run of the other glyphs, but
        /// it is still inside the Private Use Area.
        /// </summary>
        private const int GlyphRows = 0xE14C;
        private const int GlyphCancel = 0xE711;
        private const int GlyphLibrary = 0xE8F1;
        private const int GlyphBook = 0xE736;
        private const int GlyphPeople = 0xE716;
        private const int GlyphTrack = 0xE81C;
        private const int GlyphPrint = 0xE749;
        private const int GlyphSettings = 0xE713;
        private const int GlyphMoney = 0xE8C7;
        private const int GlyphClock = 0xE823;
        // ── Persian calendar tab ────────────────────────────────────────────────
        /// <summary>The calendar page.</summary>
        private TabPage tabCalendar;

        private SoftCard calHeader;
        private SoftCard calGridCard;
        private SoftCard calEventsCard;
        /// <summary>Side panel holding the day card and the day's events list.</summary>
        private System.Windows.Forms.Panel calSide;
        private CalendarMonthView calView;
        private DayInfoCard calDayCard;
        private CalendarEventList calEventList;
        private Label lblCalEventsTitle;
        private Label lblCalEventsEmpty;
        private System.Windows.Forms.Timer calClock;
        /// <summary>Popup host of the converter panel.</summary>
        private ToolStripDropDown calConvDrop;
        private Panel calConvPanel;
        private Label lblCalConvTitle;
        private Label lblCalConvError;
        private PillButton[] calConvKinds;
        private NumericUpDown calConvDay;
        private NumericUpDown calConvYear;
        /// <summary>
        /// The month is a DomainUpDown, so it steps through a list of items instead of a numeric
        /// range the way the day and year boxes do.
        /// </summary>
        private DomainUpDown calConvMonth;
        private PillButton btnCalConvert;
        /// <summary>Calendar system shown in the converter panel.</summary>
        private CalendarKind calConvKind = CalendarKind.Shamsi;
        private Font calEventsTitleFont;
        private Font calEventsTitleLatin;
        private Font calConvFont;
        private Font calConvLatin;

        // ── Calendar notes (یادداشت‌های مراسم) ────────────────────────────────
        /// <summary>The inline note input.</summary>
        private Panel calNoteInput;
        private TextBox txtCalNote;
        private PillButton btnCalNoteSave;
        /// <summary>The note being edited (null = new).</summary>
        private CalendarNote calNoteEditing;
        /// <summary>True once the notes table has been prepared.</summary>
        private bool calNotesReady;
        /// <summary>Day reminders already shown this session (a day warns once, not every open).</summary>
        private bool calReminderShown;

        /// <summary>The tile buttons shown for each module.</summary>
        private Dictionary<string, frmMain2.MainShortcut> mainShortcuts;

        /// <summary>
        /// This value is negative and far from zero, so it can never equal a positive key. Even
        /// 999999 added to it still gives -1.
        /// </summary>
        private const int ApptNoteBase = -1000000;

        /// <summary>
        /// This import pairs with ReleaseCapture below for dragging a window that has no standard
        /// caption. The mouse capture has to be released first; otherwise the window keeps the
        /// capture, and the WM_NCLBUTTONDOWN with HT_CAPTION never becomes the system's move drag.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Releasing the capture has to come before the SendMessage call, since the order of the
        /// two calls is what lets Windows take over the drag.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// SendMessageW is imported a second time so that lParam can be a string. With
        /// CharSet.Unicode the runtime passes that string as a pointer to UTF-16 text, which keeps
        /// Persian characters intact. The int-typed SendMessage above cannot carry a string at all.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendCueMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
    }
}
