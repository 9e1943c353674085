/*
 * Declares the state of an invoice form (grid column ids, layout constants, party, totals,
 * currency and custom-field collections) and implements its construction and its PDF import. The
 * constructor runs InitializeComponent, ApplyModernTheme, HideLegacyLayout and
 * SalesManAndInstallerLoadData, then stores the requested invoice type and finally runs the cancel
 * button's handler. A PDF import starts at the button built by NewPdfButton. It passes through a
 * file dialog in ImportFromPdf, then through a modal frmPdfInvoiceImport in ImportFromPdfFile. It
 * ends by storing the returned draft in aiDraft and calling FillFromAi. Native PostMessage and
 * SendMessageW bindings sit beside the reflection-based MonoPostMessage.
 */
using ObvaVo;
using ObvaVo.Windows;
using static ObvaVo.Windows.Enumaration;
using SSP1126.PcPos;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Net.Http;
using System.Runtime.InteropServices;
using BellaVan.Classes;
using static BellaVan.Classes.EnumarationAccount;
using BellaVan.Properties;
using BellaVan.Forms;
using Telerik.WinControls.Export.GridViewExcelML.Serializer;
using Telerik.WinControls.UI;
using Byte = System.Byte;
using static Stimulsoft.Report.StiOptions.Engine;
using System.Windows.Forms;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report.Engine;
using Stimulsoft.Report.Print;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        private const char GlyphPdf = '\uE8E5';
        /// <summary>
        /// PdfText becomes the caption of every button that NewPdfButton builds.
        /// </summary>
        private const string PdfText = "از PDF";
        /// <summary>
        /// NewPdfButton overwrites this field on each call, so it refers to the most recently built
        /// import button; any earlier button keeps its own click handler.
        /// </summary>
        private System.Windows.Forms.Button btnPdfImport;

        long lngChangeFromInvoiceID = 0;
        frmSerial frmSerialInEditOrViewMode;
        decimal dclTotalAmount, dclgridTotalAmount, dclDiscount, dclTransfer, dclTax;

        #region InvoiceTypeAndSaveButtonsIsVisible

        /// <summary>
        /// This field is assigned in the constructor only after InitializeComponent,
        /// ApplyModernTheme, HideLegacyLayout and SalesManAndInstallerLoadData have run. Anything
        /// those calls read from it sees the enum's default value, not the requested type.
        /// </summary>
        ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type _InvoiceType;
        /// <summary>
        /// These are internal rather than private, so other types in the same assembly can read or
        /// set these ids directly; both start at 0.
        /// </summary>
        internal long lngInvoiceIDForPrint = 0, lngPayReceiptIDForPrint = 0;
        byte bytInvoiceType = 0;

        #endregion

        #region

        bool bolSplashOpen = false;
        /// <summary>
        /// This is one second, written as 1000 milliseconds and fixed at compile time.
        /// </summary>
        const int InvoiceSplashDelayMs = 1000;

        #endregion

        protected bool bolShowPreInvoiceData = false;
        bool bolPrint = false;
        bool bolShowReceipt = false;
        bool bolGenrateSerial = false;

        internal bool bolLastSaveFailed = false;
        string strInvoiceTypeName;
        System.Action afterInvoiceSaveWork;

        decimal dclTaxPercent = 0, dclTaxCityPercent = 0;

        int int_Selected_Row = 0;
        bool bolEditRow = false;

        bool bolLastAddMerged = false;

        // grid column ids
        const string cModel = "clmProductModel", cName = "clmProductName", cQty = "clmQuantity", cPrice = "clmUnitPrice",
            cDiscP = "clmRowDiscountPercent", cDiscA = "clmRowDiscountAmount", cDesc = "clmRowDescription",
            cTotal = "clmTotalAmount", cQty2 = "clmQuantity2", cQty3 = "clmQuantity3";

        bool bolInlineReady = false;
        System.Windows.Forms.Panel pnlInlineBar;
        System.Windows.Forms.CheckBox chkRowTax;
        System.Windows.Forms.Label lblUnitPriceHint;
        bool bolTypeToEdit = false;
        bool bolRowGuard = false;
        bool bolFormattingNumber = false;
        bool bolViewOnly = false;

        bool settleWithPayment = false;
        Classes.EnumarationAccount.AccountNoeSanad? settleKind = null;
        decimal settleAmount = 0;
        string settleTitle, settleCaption;
        string paymentSaveKind;
        string paymentSaveText = "";
        bool convertPreInvoiceAfterSave = false;

        bool bolSalePriceRejected = false;
        bool bolDeferRowSalePrice = false;
        bool bolSalePriceChecking = false;
        int intSalePriceAsked = 0;

        const string ZeroAmountHint = "برای ثبت فاکتور بدون مبلغ، در تنظیمات ← فاکتور گزینه «ثبت فاکتور خرید و فروش بدون مبلغ مجاز باشد» را روشن کنید.";
        /// <summary>
        /// These are internal byte constants, so other types in the assembly compare against the
        /// same codes, and they fit byte-typed values without a cast.
        /// </summary>
        internal const byte ProductTypeDiscount = 2, ProductTypeRialService = 4;

        const string DiscountDescSuffix = "٪ از جمع فاکتور";
        private const string ColumnLayoutPrefix = "InvoiceGridColumns_";
        private bool bolColumnLayoutReady = false;
        private bool bolApplyingColumnLayout = false;

        // geometry
        private const int FieldH = 36, CaptionH = 20, CaptionGap = 4, RowGap = 12, CardPad = 16, Gutter = 12;
        private System.Windows.Forms.Panel pnlHead, pnlInfo, pnlItemsHost, pnlTotalsHost;
        private SettingsCard cardParty, cardSummary, cardItems, cardTotals;
        private bool bolLayoutBusy = false, bolTotalsBusy = false, bolTotalsPending = false;
        /// <summary>
        /// This field is static, so one value is shared by every open frmInvoice instead of being
        /// held per form.
        /// </summary>
        internal static string LayoutError;
        private int partyHeight = 0;
        private int partyBaseWidth = 0;
        private bool partySelectorOnly = false;
        private frmInvoice.TotalsCell descriptionCell;
        private System.Windows.Forms.Panel tileTotal, tileMande;

        /// <summary>
        /// This font is static and is shared by all invoice forms, so a change made through one
        /// form is seen by the others.
        /// </summary>
        static System.Drawing.Font gridHeaderFont;

        double gridNaturalWidth = 0;

        long lngConsignmentPrefillID = 0;
        AiInvoiceDraft aiDraft;

        /// <summary>
        /// The initial stripTileW below (168) equals StripTileMinW, so the tile width starts at its
        /// minimum.
        /// </summary>
        private const int StripPad = 16, StripCaptionTop = 12, StripTileMinW = 168, StripTileH = 64, StripRowH = 30,
            StripRowGap = 4, StripRow2Top = 88, StripRow2Pad = 10, StripHeight = 144;
        private const char GlyphChevronDown = '\uE70D';
        private const char GlyphChevronUp = '\uE70E';
        private const char GlyphProduct = '\uE7B8';
        private const char GlyphPerson = '\uE77B';
        private const char GlyphSearch = '\uE721';
        private const char GlyphBuy = '\uE7BF';
        private const char GlyphSale = '\uE8A5';
        private System.Windows.Forms.Panel pnlStrip, pnlMore;
        private ObvaVo.Windows.Forms.TextBox txtParty, txtPartyCode;
        private System.Windows.Forms.Label capDocNo, capDate, capParty, capPartyCode, lblDocNoText, capCustomerProperty;
        private frmInvoice.BalanceChip chipParty;
        private System.Windows.Forms.Button btnMore, btnPartySearch;
        private System.Drawing.Image imgStripType;
        private System.Drawing.Color clrTypeStrong, clrTypeSoft;
        private bool bolDetailsAlwaysOpen = false, bolDetailsOpen = false, bolHasDetails = false;
        private bool bolPartySync = false, bolPartyResolving = false, bolPartyLocked = false;
        private bool bolMoreBusy = false, bolStripBusy = false;
        private System.Drawing.Rectangle stripTile;
        private long lngShownPartyID = 0;
        /// <summary>
        /// This dictionary is null until something assigns it, unlike the readonly collections
        /// here, which are created with the form. Code that reads it must handle null.
        /// </summary>
        private Dictionary<long, decimal> partyBalances;
        private bool bolPartyBalanceFailed = false;
        private System.Windows.Forms.ToolTip stripTips;
        private bool bolMorePending = false;
        private int stripTileW = 168;
        /// <summary>
        /// The readonly modifier fixes only the reference; the list and dictionary contents can
        /// still be added to and cleared during the form's life.
        /// </summary>
        private readonly List<frmInvoice.MoreField> moreFields = new List<frmInvoice.MoreField>();
        private readonly Dictionary<System.Windows.Forms.Button, string> stripButtonText = new Dictionary<System.Windows.Forms.Button, string>();

        private System.Windows.Forms.Button btnMessenger;
        private long lngLastSavedInvoiceID = 0;
        /// <summary>
        /// This public constant lets other classes use the same F11 shortcut; as a const, its value
        /// is copied into the code that uses it.
        /// </summary>
        public const System.Windows.Forms.Keys MessengerKey = System.Windows.Forms.Keys.F11;
        private bool bolSendingByHand = false;

        private const char GlyphActions = '\uE700';
        private System.Windows.Forms.Button btnActions;
        private clsDocActions docActions;
        private const string ActionsText = "عملیات  (Esc)";
        private const string ActionsTip = "ذخیره، چاپ، ارسال در پیام\u200Cرسان، منصرف و خروج (Esc)";

        private System.Windows.Forms.Panel tilePrevBalance, tileFinalBalance;
        private System.Windows.Forms.Label lblAmountWords;
        private bool bolBalanceTiles = false;
        private long lngFooterPartyID = 0;
        private int footerBalanceVersion = 0;
        private long lngSavedInvoiceCustomerID = 0;
        private decimal dclSavedInvoiceAmount = 0;

        private const string CustomColumnPrefix = "clmProductField_";
        private const string InvoiceFieldPrefix = "txtInvoiceField_";
        private const int MaxPerUnitValues = 1000;

        /// <summary>
        /// This field starts as a new TblInvoice rather than null, so it can be dereferenced before
        /// any invoice is loaded.
        /// </summary>
        private TblInvoice TblInvoiceForEditOrView = new TblInvoice();
        /// <summary>
        /// This cache is keyed by a long id and is created empty with the form; entries stay until
        /// code removes them or the form is discarded.
        /// </summary>
        private readonly Dictionary<long, TblProduct> productCache = new Dictionary<long, TblProduct>();
        private readonly HashSet<string> salePriceAccepted = new HashSet<string>();
        private readonly HashSet<Telerik.WinControls.UI.GridViewRowInfo> salePricePending = new HashSet<Telerik.WinControls.UI.GridViewRowInfo>();
        private readonly Dictionary<string, bool> columnSettingVisible = new Dictionary<string, bool>();
        private readonly List<string> columnDefaultOrder = new List<string>();
        private readonly List<frmInvoice.SummaryField> summaryFields = new List<frmInvoice.SummaryField>();
        private readonly List<frmInvoice.TotalsCell> totalsCells = new List<frmInvoice.TotalsCell>();

        /// <summary>
        /// This id starts at -1, while the other invoice ids in this class start at 0.
        /// </summary>
        long lngSavedAmountInvoiceID = -1;
        List<ProductCustomField> invoiceCustomFields = new List<ProductCustomField>();
        /// <summary>
        /// These maps go from a long key to a map of int to string. Per-key inner dictionaries are
        /// created separately, so a missing key simply has no values yet.
        /// </summary>
        readonly Dictionary<long, Dictionary<int, string>> invoiceCustomValues = new Dictionary<long, Dictionary<int, string>>();
        readonly Dictionary<Telerik.WinControls.UI.GridViewRowInfo, long> invoiceCustomDetailIds = new Dictionary<Telerik.WinControls.UI.GridViewRowInfo, long>();
        readonly Dictionary<long, Dictionary<int, string>> invoiceCustomSaved = new Dictionary<long, Dictionary<int, string>>();
        List<ProductCustomField> invoiceLevelFields = new List<ProductCustomField>();
        readonly Dictionary<int, Control> invoiceLevelInputs = new Dictionary<int, Control>();
        readonly HashSet<int> invoiceLevelLocked = new HashSet<int>();
        bool bolFillingCustomCells = false;
        bool bolFillingInvoiceLevel = false;
        long lngInvoiceLevelPendingID = 0;

        private long apptId = 0;
        private long apptEditedInvoiceId = 0;
        private bool settleInstallment = false;
        private string installmentEditNote;

        /// <summary>
        /// The list is created empty, so it can be enumerated before any currency is loaded.
        /// </summary>
        List<clsCurrency.Currency> docCurrencies = new List<clsCurrency.Currency>();
        private System.Windows.Forms.ComboBox cmbDocCurrency;
        private System.Windows.Forms.TextBox txtDocRate, txtDocForeign;
        private bool bolDocRateEdited = false;
        private bool bolDocCurrencyBusy = false;
        private long lngCurrencyPendingID = 0;

        private System.ComponentModel.IContainer components;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDateSales;
        private ObvaVo.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panel2;
        private ObvaVo.Windows.Forms.Label lblKarshenaseForosh;
        private ObvaVo.Windows.Forms.ComboBox cmbSalesMan;
        private ObvaVo.Windows.Forms.MaskedTextBox mskDateDelivery;
        private ObvaVo.Windows.Forms.TextBox txtDocumentNumber;
        private ObvaVo.Windows.Forms.Label label7;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ObvaVo.Windows.Forms.Label lblInstaller;
        private ObvaVo.Windows.Forms.ComboBox cmbInstaller;
        private ObvaVo.Windows.Forms.Label lblDateDelivery;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private ucProductSelect ucProductSelect1;
        private System.Windows.Forms.Button btnAdd;
        private ObvaVo.Windows.Forms.ComboBox cmbSerialOperationType;
        private ObvaVo.Windows.Forms.Label label12;
        private ObvaVo.Windows.Forms.TextBox txtHamloNaghl;
        private Stimulsoft.Report.StiReport stiReport1;
        private ObvaVo.Windows.Forms.ComboBox cmbDiscountType;
        private System.Windows.Forms.NumericUpDown numDiscountPercent;
        private System.Windows.Forms.NumericUpDown numTax;
        private Telerik.WinControls.UI.RadGridView grdFactor;
        private System.Windows.Forms.Panel panel4;
        public ObvaVo.Windows.Forms.Button btnSaveReciptAndPrint;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public ObvaVo.Windows.Forms.Button btnSaveAndGenrateSerial;
        public ObvaVo.Windows.Forms.Button btnSaveAndPrint;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox3;
        private Telerik.WinControls.UI.RadGroupBox grpKoliateFactor;
        private Telerik.WinControls.UI.RadGroupBox grpMoshakhasateKharidar;
        private System.Windows.Forms.Panel pnlCustomerProperty;
        private ObvaVo.Windows.Forms.TextBox txtPostalCod;
        private ObvaVo.Windows.Forms.TextBox txtAddress;
        private ObvaVo.Windows.Forms.TextBox txtTel;
        private ObvaVo.Windows.Forms.TextBox txtNationalCod;
        private ObvaVo.Windows.Forms.Label label17;
        private ObvaVo.Windows.Forms.TextBox txtMob;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.Label lblCustomerName;
        private ucCustomerSelect ucCustomerSelect1;
        private ObvaVo.Windows.Forms.TextBox txtName;
        private ObvaVo.Windows.Forms.TextBox txtRowDiscountPercent;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.Label lblSelectSalesManInRow;
        private ObvaVo.Windows.Forms.ComboBox cmbSelectSalesManInRow;
        private System.Windows.Forms.Panel pnlSerial;
        private System.Windows.Forms.Panel pnlDarsadeTakhfifRadif;
        private System.Windows.Forms.Panel pnlSalesManInRow;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel9;
        private ObvaVo.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel8;
        private ObvaVo.Windows.Forms.TextBox txtRowDiscountTotal;
        private System.Windows.Forms.Panel panel12;
        private ObvaVo.Windows.Forms.TextBox txtRowDescription;
        private ObvaVo.Windows.Forms.Label label20;
        private System.Windows.Forms.Panel pnlTedadRozeTasvie;
        private ObvaVo.Windows.Forms.Label lblTedadRozeTasvie;
        private System.Windows.Forms.Panel pnlTax;
        private ObvaVo.Windows.Forms.ComboBox cmbTax;
        private ObvaVo.Windows.Forms.Label label22;
        private ObvaVo.Windows.Forms.Label label21;
        private System.Windows.Forms.Panel panel10;
        private ObvaVo.Windows.Forms.TextBox txtTaxTotal;
        private System.Windows.Forms.Panel panel11;
        private ObvaVo.Windows.Forms.TextBox txtTedadRozeTasvie;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTarikheTasvie;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Panel panel24;
        private System.Windows.Forms.Panel panel16;
        private System.Windows.Forms.Panel pnlDiscountInKosoratAndEzafatPanel;
        private ObvaVo.Windows.Forms.Label label13;
        private ObvaVo.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel panel25;
        private ObvaVo.Windows.Forms.TextBox txtDiscount;
        private System.Windows.Forms.Panel panel26;
        private System.Windows.Forms.Panel panel18;
        private ObvaVo.Windows.Forms.Label label16;
        private System.Windows.Forms.Panel panel27;
        private ObvaVo.Windows.Forms.TextBox txtTotalAmount;
        private System.Windows.Forms.Panel pnlTaxInpnlKosoratEzafat;
        private ObvaVo.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel29;
        private ObvaVo.Windows.Forms.Label label15;
        private System.Windows.Forms.Panel panel30;
        private ObvaVo.Windows.Forms.Label label27;
        private System.Windows.Forms.Panel panel31;
        private Telerik.WinControls.UI.RadGroupBox radGroupBox1;
        private System.Windows.Forms.Panel panel32;
        private ObvaVo.Windows.Forms.TextBox txtCustomerCodes;
        private ObvaVo.Windows.Forms.Label label14;
        private System.Windows.Forms.Panel pnlFactoryName;
        private System.Windows.Forms.Panel pnlFactoryName0;
        private ObvaVo.Windows.Forms.ComboBox cmbFactory;
        private ObvaVo.Windows.Forms.Label label18;
        private ucRepositorySelect ucRepositorySelect1;
        private System.Windows.Forms.Panel panel22;
        private System.Windows.Forms.Panel panel23;
        private ObvaVo.Windows.Forms.TextBox txtTotalAmountProduct;
        private ObvaVo.Windows.Forms.Label label26;
        private System.Windows.Forms.Panel pnlUnitPrice;
        private System.Windows.Forms.Panel panel21;
        private ObvaVo.Windows.Forms.TextBox txtUnitPrice;
        private ObvaVo.Windows.Forms.Label label25;
        private System.Windows.Forms.Panel pnlQuantity3;
        private System.Windows.Forms.Panel panel19;
        private ObvaVo.Windows.Forms.TextBox txtQuantity3;
        private ObvaVo.Windows.Forms.Label label24;
        private System.Windows.Forms.Panel pnlQuantity2;
        private System.Windows.Forms.Panel panel17;
        private ObvaVo.Windows.Forms.TextBox txtQuantity2;
        private ObvaVo.Windows.Forms.Label label23;
        private System.Windows.Forms.Panel pnlQuantity1;
        private System.Windows.Forms.Panel panel15;
        private ObvaVo.Windows.Forms.TextBox txtQuantity;
        private ObvaVo.Windows.Forms.Label label9;
        private System.Windows.Forms.Button btnProduct;
        private System.Windows.Forms.Button btnCustomer;
        private System.Windows.Forms.Button btnDeleteRow;
        private System.Windows.Forms.Button btnCancelRow;
        private ObvaVo.Windows.Forms.Label lblDeliveryType;
        private ObvaVo.Windows.Forms.ComboBox cmDeliveryType;
        private ObvaVo.Windows.Forms.Label label28;
        private ObvaVo.Windows.Forms.ComboBox cmbFactorStatus;
        private ObvaVo.Windows.Forms.Label label19;
        private ObvaVo.Windows.Forms.TextBox txtPrePay;
        private ObvaVo.Windows.Forms.Label label29;
        private ObvaVo.Windows.Forms.TextBox txtMande;

        /// <summary>
        /// This binds the Unicode entry point SendMessageW under a different managed name.
        /// CharSet.Unicode marshals lParam as a UTF-16 string, which that W entry point expects.
        /// SendMessage waits until the target window has handled the message.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendCueMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// Unlike SendMessageW above, PostMessage only queues the message and returns at once. Its
        /// bool result says whether the message was queued, not whether it was handled.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Mono's own PostMessage (its XplatUI, which has no public face), where user32 is missing.
        /// </summary>
        private static void MonoPostMessage(IntPtr hWnd, Message m)
        {
            // Both types are looked up by name in the assembly that defines Control. If either
            // lookup returns null, the next statement throws a NullReferenceException instead of
            // posting anything.
            Type xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI"), kind = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            // The method is picked by its exact parameter list (IntPtr, Msg, IntPtr, IntPtr),
            // static, public or not. Enum.ToObject turns the integer m.Msg into the Msg enum so
            // the reflected call gets the right argument type. The window handle comes from hWnd,
            // not from m.HWnd.
            xplat.GetMethod("PostMessage", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public,
                null, new[] { typeof(IntPtr), kind, typeof(IntPtr), typeof(IntPtr) }, null).Invoke(null, new object[] { hWnd, Enum.ToObject(kind, m.Msg), m.WParam, m.LParam });
        }

        public frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type InvoiceType)
        {
            // InitializeComponent runs first because it creates the designer controls that the
            // following calls work on.
            InitializeComponent();
            ApplyModernTheme();
            HideLegacyLayout();
            SalesManAndInstallerLoadData();
            // The type is stored before the cancel handler runs, so that handler can read the
            // requested invoice type.
            _InvoiceType = InvoiceType;
            // This calls the cancel button's handler directly with null sender and event args, so
            // the handler must not depend on either argument.
            btnCancelJaltelin_Click(null, null);
        }

        /// <summary>
        /// Each call creates a new button and replaces btnPdfImport. The lambda calls
        /// ImportFromPdf, so a click never looks at sender or args. The returned button still has
        /// to be added to a container by the caller.
        /// </summary>
        private System.Windows.Forms.Button NewPdfButton()
        {
            btnPdfImport = new System.Windows.Forms.Button();
            btnPdfImport.Name = "btnPdfImport";
            btnPdfImport.Text = PdfText;
            btnPdfImport.Click += (sender, e) => ImportFromPdf();
            return btnPdfImport;
        }

        /// <summary>
        /// The button is shown only when both checks are false. For example, bolViewOnly false with
        /// IsViewMode() false gives true, while either one being true gives false.
        /// </summary>
        private bool PdfButtonShown()
        {
            return !bolViewOnly && !IsViewMode();
        }

        private void ImportFromPdf()
        {
            // The using block disposes the dialog when the method leaves. The filter shows only
            // files ending in .pdf, under the label PDF.
            using (var dlgOpen = new System.Windows.Forms.OpenFileDialog { Title = "فایل PDF فاکتور", Filter = "PDF|*.pdf" })
            {
                // A result other than OK, such as cancelling or closing the dialog, returns
                // without touching the form.
                if (dlgOpen.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                    return;

                // This call runs while the dialog object still exists, but its window has already
                // closed, so the next modal dialog opens on this form alone.
                ImportFromPdfFile(dlgOpen.FileName);
            }
        }

        /// <summary>
        /// Because this is internal, other code in the assembly can import a known path directly,
        /// without going through the file dialog.
        /// </summary>
        internal void ImportFromPdfFile(string path)
        {
            // When no customer is selected, the import dialog receives id 0 and an empty name.
            TblCustomer customer = ucCustomerSelect1.TblCustomerInstance;
            AiInvoiceDraft draftResult;
            // The name is passed through ?? and Trim, so a null name becomes "" and surrounding
            // spaces are dropped: "  X  " becomes "X". IsBuyType() tells the dialog whether this
            // is a buy invoice.
            using (var frmImport = new frmPdfInvoiceImport(path, IsBuyType(),
                customer != null ? customer.CustomerID : 0L,
                customer != null ? (customer.CustomerName ?? "").Trim() : ""))
            {
                // Nothing changes unless the dialog returns OK and also supplies a non-null
                // Result; either failing check leaves the form as it was.
                if (frmImport.ShowDialog(this) != System.Windows.Forms.DialogResult.OK || frmImport.Result == null)
                    return;

                // The draft is copied into a local variable so that it survives the using block
                // disposing frmImport.
                draftResult = frmImport.Result;
            }

            // The form can be disposed while the modal dialog is open. In that case the draft is
            // dropped instead of being written into disposed controls.
            if (this.IsDisposed)
                return;

            // FillFromAi takes no argument, so the draft reaches it through aiDraft, which must be
            // assigned before the call.
            aiDraft = draftResult;
            FillFromAi();
        }
    }
}
