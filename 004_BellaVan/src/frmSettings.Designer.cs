namespace BellaVan
{
    partial class frmSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private System.Windows.Forms.TabControl tab;
        private System.Windows.Forms.TabPage tabEmailSetting;
        private SettingsCard cardEmailAccount;
        private ToggleSwitch chkSsl;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.TextBox txtEmailPassword;
        private ObvaVo.Windows.Forms.TextBox txtEmailPortNumber;
        private ObvaVo.Windows.Forms.TextBox txtEmailSmtpAddress;
        private ObvaVo.Windows.Forms.TextBox txtEmailDescription;
        private ObvaVo.Windows.Forms.ComboBox cmbEmailOperationType;
        private ObvaVo.Windows.Forms.ComboBox cmbEmailType;
        private ObvaVo.Windows.Forms.TextBox txtEmailUserName;
        private ObvaVo.Windows.Forms.Button button1;
        private ToggleSwitch chkShowPassword;
        private SettingsCard cardEmailList;
        private Telerik.WinControls.UI.RadGridView grdEmail;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        private ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        private ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        private ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.TabPage tabSmsSetting;
        private SettingsCard cardSmsAccount;
        private ObvaVo.Windows.Forms.ComboBox cmbSmsCenter;
        private ObvaVo.Windows.Forms.Label label22;
        private ObvaVo.Windows.Forms.TextBox txtsmsLineNumber;
        private ObvaVo.Windows.Forms.Label label20;
        private ObvaVo.Windows.Forms.TextBox txtSmsUserName;
        private ObvaVo.Windows.Forms.Label label18;
        private ObvaVo.Windows.Forms.TextBox txtSmsPass;
        private ObvaVo.Windows.Forms.Label label17;
        private SettingsCard cardSmsText;
        private ObvaVo.Windows.Forms.Label label38;
        private ObvaVo.Windows.Forms.TextBox txtSmsMassegaeSales;
        private ObvaVo.Windows.Forms.Label label39;
        private ObvaVo.Windows.Forms.Label label41;
        private ObvaVo.Windows.Forms.TextBox txtSmsMassegaInDelivery;
        private System.Windows.Forms.TabPage tabSerial;
        private System.Windows.Forms.TabPage tabDeleteData;
        private System.Windows.Forms.TabPage tabPage1;
        private ToggleSwitch chkEnabledProductNameInEntry;
        private ToggleSwitch chkShoCustomerNameAndTelInExitSerial;
        private ToggleSwitch chkSelectRepositoryNameAutomatic;
        private ToggleSwitch chkRegardlessFactoryPatternInEntry;
        private ToggleSwitch chkRapidSerialEntry;
        private ToggleSwitch chkShowSerialManagement;
        private ToggleSwitch chkEnableLoginProductUpdate;
        private ToggleSwitch chkEnableLoginOnlySerial;
        private SettingsCard cardSerialEntry;
        private SettingsCard cardSerialProduct;
        private ToggleSwitch chkSelectFactroyInProductDefine;
        private ObvaVo.Windows.Forms.Label label23;
        private ObvaVo.Windows.Forms.ComboBox cmb_UnitCount;
        private ObvaVo.Windows.Forms.Label label9;
        private ObvaVo.Windows.Forms.TextBox txtInvoiceMessage;
        private SettingsCard cardLoginOptions;
        private SettingsCard cardDeleteItems;
        private ToggleSwitch chkDeleteEntryAndExitSerial;
        private ToggleSwitch chkDeleteSendInformation;
        private ToggleSwitch chkDeleteEmailSetting;
        private ToggleSwitch chkDeleteArchive;
        private ToggleSwitch chkDeleteFactory;
        private ToggleSwitch chkDeleteRepository;
        private ToggleSwitch chkDeleteProduct;
        private ToggleSwitch chkDeleteCustomer;
        private ToggleSwitch chkResetSettings;
        private ObvaVo.Windows.Forms.Label lblDeleteHint;
        private SettingsCard cardDeleteConfirm;
        private ObvaVo.Windows.Forms.Label lblDeleteWarning;
        private ObvaVo.Windows.Forms.Button btnDeleteData;
        private SettingsCard cardStoreInfo;
        private ObvaVo.Windows.Forms.Label label21;
        private ObvaVo.Windows.Forms.TextBox txtStoreSubTitelName;
        private ObvaVo.Windows.Forms.Label label15;
        private ObvaVo.Windows.Forms.TextBox txtTel;
        private ObvaVo.Windows.Forms.Label label14;
        private ObvaVo.Windows.Forms.TextBox txtFax;
        private ObvaVo.Windows.Forms.Label label12;
        private ObvaVo.Windows.Forms.TextBox txtShoppingWebSite;
        private ObvaVo.Windows.Forms.Label label16;
        private ObvaVo.Windows.Forms.TextBox txtShoppingEmail;
        private ObvaVo.Windows.Forms.Label label19;
        private ObvaVo.Windows.Forms.TextBox txtShoppingCodes;
        private ObvaVo.Windows.Forms.Label label27;
        private ObvaVo.Windows.Forms.TextBox txtNationalCod;
        private ObvaVo.Windows.Forms.Label label11;
        private ObvaVo.Windows.Forms.TextBox txtShoppingPostalCod;
        private ObvaVo.Windows.Forms.Label label13;
        private ObvaVo.Windows.Forms.TextBox txtAddress;
        private ObvaVo.Windows.Forms.Label label10;
        private ObvaVo.Windows.Forms.TextBox txtShoppingName;
        private SettingsCard cardFinancial;
        private ObvaVo.Windows.Forms.Label label34;
        private ObvaVo.Windows.Forms.TextBox txtAccName;
        private ObvaVo.Windows.Forms.Label label35;
        private ObvaVo.Windows.Forms.MaskedTextBox mskSaleMaliAz;
        private ObvaVo.Windows.Forms.Label label36;
        private ObvaVo.Windows.Forms.MaskedTextBox mskSaleMaliTa;
        private ObvaVo.Windows.Forms.Label label28;
        private ObvaVo.Windows.Forms.ComboBox cmbUnitPrice;
        private ObvaVo.Windows.Forms.Label label40;
        private ObvaVo.Windows.Forms.TextBox txtServerConnectionStringForTotalProduct;
        private SettingsCard cardPaths;
        private ObvaVo.Windows.Forms.Label label37;
        private System.Windows.Forms.TextBox txtAutoBackupPath;
        private System.Windows.Forms.Button btnSelectAutoBackPath;
        private ObvaVo.Windows.Forms.Label label29;
        private System.Windows.Forms.TextBox txtWallPaperPath;
        private System.Windows.Forms.Button btnSelectWallPaperPath;
        private System.Windows.Forms.Button btnUsers;
        private System.Windows.Forms.TabPage tabPage2;
        private SettingsCard cardInvoiceItems;
        private ToggleSwitch chkSelectDateOfDelivery;
        private ToggleSwitch chkSelectInestallerInSales;
        private ToggleSwitch chkSelectCustomerPropertyInSales;
        private ToggleSwitch chkSelectSerialInInvoice;
        private ToggleSwitch chkSelectDiscountRowInInvoice;
        private ToggleSwitch chkSelectDateOfTsvInRowInvoice;
        private ToggleSwitch chkSelectDifferenteFactoryNameForProduct;
        private ToggleSwitch chkShowProductListWithTypeInModelBox;
        private SettingsCard cardInvoiceBehavior;
        private ToggleSwitch chkShowSuccedMessageAfterSaveOdeEdit;
        private ToggleSwitch chkClosFormAfterSaveData;
        private ToggleSwitch chkUseBarCodeDeviceInBuye;
        private ToggleSwitch chkUseBarCodeDeviceInSales;
        private SettingsCard cardInvoicePricing;
        private ObvaVo.Windows.Forms.Label label30;
        private ObvaVo.Windows.Forms.ComboBox cmbTypeOfShowUnitPriceInSales;
        private ObvaVo.Windows.Forms.Label label26;
        private ObvaVo.Windows.Forms.ComboBox cmbSelectSalesManInSales;
        private ObvaVo.Windows.Forms.Label label33;
        private ObvaVo.Windows.Forms.ComboBox cmbCalculateProductDiscountInSalesFromTblProduct;
        private SettingsCard cardInvoiceTax;
        private ToggleSwitch chkSelectTaxInSales;
        private ObvaVo.Windows.Forms.Label label25;
        private System.Windows.Forms.NumericUpDown mnuTax;
        private ObvaVo.Windows.Forms.Label label24;
        private System.Windows.Forms.NumericUpDown mnuTaxCity;
        private ToggleSwitch chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane;
        private SettingsCard cardInvoiceNumberPrint;
        private ToggleSwitch chkEntryFactorNumberSalesByUser;
        private ToggleSwitch chkEntryFactorNumberBuyeByUser;
        private ToggleSwitch chkEntryFactorNumberInPayReceipt;
        private ToggleSwitch chkShowPrintDialogInInvoiceSale;
        private ObvaVo.Windows.Forms.Label label31;
        private System.Windows.Forms.NumericUpDown txtInvoiceSalesPrintCount;
        private ObvaVo.Windows.Forms.Label label32;
        private SettingsCard cardInvoiceTotals;
        private ToggleSwitch chkShowInvoiceTotalDiscount;
        private ToggleSwitch chkShowInvoiceShipping;
        private ToggleSwitch chkShowInvoicePrePay;
        private SettingsCard groupBox1;
        private SettingsCard groupBox2;
        private ToggleSwitch chkRapidSales;
        private ucCustomerSelect cuRapidSalecustomerselect;
        private ucCustomerSelect ucCustomerForOnlineSales;
        private SettingsCard cardTouchInvoice;
        private ObvaVo.Windows.Forms.Label label42;
        private System.Windows.Forms.ComboBox cmbInvoiceMode;
        private ToggleSwitch chkAskCustomerMobile;
        private ObvaVo.Windows.Forms.Label lblTouchInvoiceHint;
        private SettingsCard pnlAdmin;
        private ToggleSwitch chkEachStoreUseOwnFactor;
        private ToggleSwitch chkEachStoreOnlyEditOwnData;
        private ToggleSwitch chkCreateUserOnCreateStore;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.Label lblOnlineSalesHint;
        private System.Windows.Forms.Label lblFinancialBooksHint;
        private System.Windows.Forms.TabPage tabFinancialBooks;
        private SettingsCard cardFinancialBooks;
        private System.Windows.Forms.ListBox lstFinancialBooks;
        private System.Windows.Forms.Button btnCreateFinancialBook;
        private System.Windows.Forms.Panel pnlSettingsSearch;
        private System.Windows.Forms.TextBox txtSettingsSearch;
        private System.Windows.Forms.ListBox lstSettingsSearch;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettings));
            Telerik.WinControls.UI.GridViewTextBoxColumn telerikGridViewColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn telerikGridViewColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn telerikGridViewColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn telerikGridViewColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn telerikGridViewColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.tab = new System.Windows.Forms.TabControl();
            this.tabEmailSetting = new System.Windows.Forms.TabPage();
            this.cardEmailAccount = new BellaVan.SettingsCard();
            this.cardEmailList = new BellaVan.SettingsCard();
            this.grdEmail = new Telerik.WinControls.UI.RadGridView();
            this.chkShowPassword = new BellaVan.ToggleSwitch();
            this.chkSsl = new BellaVan.ToggleSwitch();
            this.cmbEmailOperationType = new ObvaVo.Windows.Forms.ComboBox();
            this.cmbEmailType = new ObvaVo.Windows.Forms.ComboBox();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.txtEmailPassword = new ObvaVo.Windows.Forms.TextBox();
            this.txtEmailPortNumber = new ObvaVo.Windows.Forms.TextBox();
            this.txtEmailSmtpAddress = new ObvaVo.Windows.Forms.TextBox();
            this.txtEmailDescription = new ObvaVo.Windows.Forms.TextBox();
            this.txtEmailUserName = new ObvaVo.Windows.Forms.TextBox();
            this.button1 = new ObvaVo.Windows.Forms.Button(this.components);
            this.tabSmsSetting = new System.Windows.Forms.TabPage();
            this.cardSmsAccount = new BellaVan.SettingsCard();
            this.cardSmsText = new BellaVan.SettingsCard();
            this.txtSmsMassegaInDelivery = new ObvaVo.Windows.Forms.TextBox();
            this.label41 = new ObvaVo.Windows.Forms.Label();
            this.label39 = new ObvaVo.Windows.Forms.Label();
            this.txtSmsMassegaeSales = new ObvaVo.Windows.Forms.TextBox();
            this.label38 = new ObvaVo.Windows.Forms.Label();
            this.cmbSmsCenter = new ObvaVo.Windows.Forms.ComboBox();
            this.label17 = new ObvaVo.Windows.Forms.Label();
            this.txtSmsPass = new ObvaVo.Windows.Forms.TextBox();
            this.txtSmsUserName = new ObvaVo.Windows.Forms.TextBox();
            this.txtsmsLineNumber = new ObvaVo.Windows.Forms.TextBox();
            this.label18 = new ObvaVo.Windows.Forms.Label();
            this.label20 = new ObvaVo.Windows.Forms.Label();
            this.label22 = new ObvaVo.Windows.Forms.Label();
            this.tabSerial = new System.Windows.Forms.TabPage();
            this.cardSerialEntry = new BellaVan.SettingsCard();
            this.cardSerialProduct = new BellaVan.SettingsCard();
            this.cardLoginOptions = new BellaVan.SettingsCard();
            this.chkEnableLoginProductUpdate = new BellaVan.ToggleSwitch();
            this.chkEnableLoginOnlySerial = new BellaVan.ToggleSwitch();
            this.chkRapidSerialEntry = new BellaVan.ToggleSwitch();
            this.chkShowSerialManagement = new BellaVan.ToggleSwitch();
            this.chkSelectFactroyInProductDefine = new BellaVan.ToggleSwitch();
            this.cmb_UnitCount = new ObvaVo.Windows.Forms.ComboBox();
            this.label23 = new ObvaVo.Windows.Forms.Label();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.txtInvoiceMessage = new ObvaVo.Windows.Forms.TextBox();
            this.chkEnabledProductNameInEntry = new BellaVan.ToggleSwitch();
            this.chkRegardlessFactoryPatternInEntry = new BellaVan.ToggleSwitch();
            this.chkShoCustomerNameAndTelInExitSerial = new BellaVan.ToggleSwitch();
            this.chkSelectRepositoryNameAutomatic = new BellaVan.ToggleSwitch();
            this.tabDeleteData = new System.Windows.Forms.TabPage();
            this.cardDeleteItems = new BellaVan.SettingsCard();
            this.cardDeleteConfirm = new BellaVan.SettingsCard();
            this.lblDeleteHint = new ObvaVo.Windows.Forms.Label();
            this.lblDeleteWarning = new ObvaVo.Windows.Forms.Label();
            this.btnDeleteData = new ObvaVo.Windows.Forms.Button(this.components);
            this.chkResetSettings = new BellaVan.ToggleSwitch();
            this.chkDeleteCustomer = new BellaVan.ToggleSwitch();
            this.chkDeleteProduct = new BellaVan.ToggleSwitch();
            this.chkDeleteArchive = new BellaVan.ToggleSwitch();
            this.chkDeleteRepository = new BellaVan.ToggleSwitch();
            this.chkDeleteEmailSetting = new BellaVan.ToggleSwitch();
            this.chkDeleteFactory = new BellaVan.ToggleSwitch();
            this.chkDeleteSendInformation = new BellaVan.ToggleSwitch();
            this.chkDeleteEntryAndExitSerial = new BellaVan.ToggleSwitch();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cardStoreInfo = new BellaVan.SettingsCard();
            this.cardFinancial = new BellaVan.SettingsCard();
            this.cardPaths = new BellaVan.SettingsCard();
            this.mskSaleMaliTa = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.mskSaleMaliAz = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.label36 = new ObvaVo.Windows.Forms.Label();
            this.label35 = new ObvaVo.Windows.Forms.Label();
            this.label34 = new ObvaVo.Windows.Forms.Label();
            this.txtAccName = new ObvaVo.Windows.Forms.TextBox();
            this.label37 = new ObvaVo.Windows.Forms.Label();
            this.label29 = new ObvaVo.Windows.Forms.Label();
            this.txtAutoBackupPath = new System.Windows.Forms.TextBox();
            this.txtWallPaperPath = new System.Windows.Forms.TextBox();
            this.btnSelectWallPaperPath = new System.Windows.Forms.Button();
            this.cmbUnitPrice = new ObvaVo.Windows.Forms.ComboBox();
            this.label28 = new ObvaVo.Windows.Forms.Label();
            this.txtNationalCod = new ObvaVo.Windows.Forms.TextBox();
            this.label27 = new ObvaVo.Windows.Forms.Label();
            this.label21 = new ObvaVo.Windows.Forms.Label();
            this.txtStoreSubTitelName = new ObvaVo.Windows.Forms.TextBox();
            this.label19 = new ObvaVo.Windows.Forms.Label();
            this.txtShoppingPostalCod = new ObvaVo.Windows.Forms.TextBox();
            this.label16 = new ObvaVo.Windows.Forms.Label();
            this.txtShoppingEmail = new ObvaVo.Windows.Forms.TextBox();
            this.label15 = new ObvaVo.Windows.Forms.Label();
            this.txtFax = new ObvaVo.Windows.Forms.TextBox();
            this.label14 = new ObvaVo.Windows.Forms.Label();
            this.txtTel = new ObvaVo.Windows.Forms.TextBox();
            this.label13 = new ObvaVo.Windows.Forms.Label();
            this.txtAddress = new ObvaVo.Windows.Forms.TextBox();
            this.label12 = new ObvaVo.Windows.Forms.Label();
            this.txtShoppingWebSite = new ObvaVo.Windows.Forms.TextBox();
            this.label11 = new ObvaVo.Windows.Forms.Label();
            this.txtShoppingCodes = new ObvaVo.Windows.Forms.TextBox();
            this.label40 = new ObvaVo.Windows.Forms.Label();
            this.label10 = new ObvaVo.Windows.Forms.Label();
            this.txtServerConnectionStringForTotalProduct = new ObvaVo.Windows.Forms.TextBox();
            this.txtShoppingName = new ObvaVo.Windows.Forms.TextBox();
            this.btnSelectAutoBackPath = new System.Windows.Forms.Button();
            this.btnUsers = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabFinancialBooks = new System.Windows.Forms.TabPage();
            this.cardFinancialBooks = new BellaVan.SettingsCard();
            this.lblFinancialBooksHint = new System.Windows.Forms.Label();
            this.lstFinancialBooks = new System.Windows.Forms.ListBox();
            this.btnCreateFinancialBook = new System.Windows.Forms.Button();
            this.cardInvoiceItems = new BellaVan.SettingsCard();
            this.cardInvoiceBehavior = new BellaVan.SettingsCard();
            this.cardInvoicePricing = new BellaVan.SettingsCard();
            this.cardInvoiceTax = new BellaVan.SettingsCard();
            this.cardInvoiceNumberPrint = new BellaVan.SettingsCard();
            this.cardInvoiceTotals = new BellaVan.SettingsCard();
            this.chkShowInvoiceTotalDiscount = new BellaVan.ToggleSwitch();
            this.chkShowInvoiceShipping = new BellaVan.ToggleSwitch();
            this.chkShowInvoicePrePay = new BellaVan.ToggleSwitch();
            this.cardTouchInvoice = new BellaVan.SettingsCard();
            this.label42 = new ObvaVo.Windows.Forms.Label();
            this.cmbInvoiceMode = new System.Windows.Forms.ComboBox();
            this.chkAskCustomerMobile = new BellaVan.ToggleSwitch();
            this.lblTouchInvoiceHint = new ObvaVo.Windows.Forms.Label();
            this.lblOnlineSalesHint = new ObvaVo.Windows.Forms.Label();
            this.pnlAdmin = new BellaVan.SettingsCard();
            this.chkEachStoreUseOwnFactor = new BellaVan.ToggleSwitch();
            this.chkEachStoreOnlyEditOwnData = new BellaVan.ToggleSwitch();
            this.chkCreateUserOnCreateStore = new BellaVan.ToggleSwitch();
            this.chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane = new BellaVan.ToggleSwitch();
            this.chkEntryFactorNumberInPayReceipt = new BellaVan.ToggleSwitch();
            this.chkShowProductListWithTypeInModelBox = new BellaVan.ToggleSwitch();
            this.groupBox2 = new BellaVan.SettingsCard();
            this.ucCustomerForOnlineSales = new BellaVan.ucCustomerSelect();
            this.chkEntryFactorNumberBuyeByUser = new BellaVan.ToggleSwitch();
            this.chkEntryFactorNumberSalesByUser = new BellaVan.ToggleSwitch();
            this.label33 = new ObvaVo.Windows.Forms.Label();
            this.cmbCalculateProductDiscountInSalesFromTblProduct = new ObvaVo.Windows.Forms.ComboBox();
            this.label32 = new ObvaVo.Windows.Forms.Label();
            this.txtInvoiceSalesPrintCount = new System.Windows.Forms.NumericUpDown();
            this.label31 = new ObvaVo.Windows.Forms.Label();
            this.chkShowPrintDialogInInvoiceSale = new BellaVan.ToggleSwitch();
            this.groupBox1 = new BellaVan.SettingsCard();
            this.cuRapidSalecustomerselect = new BellaVan.ucCustomerSelect();
            this.chkRapidSales = new BellaVan.ToggleSwitch();
            this.label30 = new ObvaVo.Windows.Forms.Label();
            this.cmbTypeOfShowUnitPriceInSales = new ObvaVo.Windows.Forms.ComboBox();
            this.chkUseBarCodeDeviceInSales = new BellaVan.ToggleSwitch();
            this.chkUseBarCodeDeviceInBuye = new BellaVan.ToggleSwitch();
            this.chkClosFormAfterSaveData = new BellaVan.ToggleSwitch();
            this.chkShowSuccedMessageAfterSaveOdeEdit = new BellaVan.ToggleSwitch();
            this.chkSelectDifferenteFactoryNameForProduct = new BellaVan.ToggleSwitch();
            this.chkSelectDateOfTsvInRowInvoice = new BellaVan.ToggleSwitch();
            this.chkSelectTaxInSales = new BellaVan.ToggleSwitch();
            this.chkSelectDiscountRowInInvoice = new BellaVan.ToggleSwitch();
            this.label26 = new ObvaVo.Windows.Forms.Label();
            this.cmbSelectSalesManInSales = new ObvaVo.Windows.Forms.ComboBox();
            this.mnuTax = new System.Windows.Forms.NumericUpDown();
            this.label25 = new ObvaVo.Windows.Forms.Label();
            this.mnuTaxCity = new System.Windows.Forms.NumericUpDown();
            this.label24 = new ObvaVo.Windows.Forms.Label();
            this.chkSelectCustomerPropertyInSales = new BellaVan.ToggleSwitch();
            this.chkSelectDateOfDelivery = new BellaVan.ToggleSwitch();
            this.chkSelectInestallerInSales = new BellaVan.ToggleSwitch();
            this.chkSelectSerialInInvoice = new BellaVan.ToggleSwitch();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.pnlSettingsSearch = new System.Windows.Forms.Panel();
            this.txtSettingsSearch = new System.Windows.Forms.TextBox();
            this.lstSettingsSearch = new System.Windows.Forms.ListBox();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.tab.SuspendLayout();
            this.tabEmailSetting.SuspendLayout();
            this.cardEmailAccount.SuspendLayout();
            this.cardEmailList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdEmail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdEmail.MasterTemplate)).BeginInit();
            this.tabSmsSetting.SuspendLayout();
            this.cardSmsAccount.SuspendLayout();
            this.cardSmsText.SuspendLayout();
            this.tabSerial.SuspendLayout();
            this.cardSerialEntry.SuspendLayout();
            this.cardSerialProduct.SuspendLayout();
            this.cardLoginOptions.SuspendLayout();
            this.tabDeleteData.SuspendLayout();
            this.cardDeleteItems.SuspendLayout();
            this.cardDeleteConfirm.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.cardStoreInfo.SuspendLayout();
            this.cardFinancial.SuspendLayout();
            this.cardPaths.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabFinancialBooks.SuspendLayout();
            this.cardFinancialBooks.SuspendLayout();
            this.cardInvoiceItems.SuspendLayout();
            this.cardInvoiceBehavior.SuspendLayout();
            this.cardInvoicePricing.SuspendLayout();
            this.cardInvoiceTax.SuspendLayout();
            this.cardInvoiceNumberPrint.SuspendLayout();
            this.cardInvoiceTotals.SuspendLayout();
            this.cardTouchInvoice.SuspendLayout();
            this.pnlAdmin.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtInvoiceSalesPrintCount)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mnuTax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mnuTaxCity)).BeginInit();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.pnlSettingsSearch.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "black-sms-24.png");
            this.imageList1.Images.SetKeyName(1, "mail.png");
            this.imageList1.Images.SetKeyName(2, "Home.png");
            this.imageList1.Images.SetKeyName(3, "data_delete.png");
            this.imageList1.Images.SetKeyName(4, "Tools-3.gif");
            // 
            // tab
            // 
            this.tab.Controls.Add(this.tabEmailSetting);
            this.tab.Controls.Add(this.tabSmsSetting);
            this.tab.Controls.Add(this.tabSerial);
            this.tab.Controls.Add(this.tabDeleteData);
            this.tab.Controls.Add(this.tabPage1);
            this.tab.Controls.Add(this.tabPage2);
            this.tab.Controls.Add(this.tabFinancialBooks);
            this.tab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tab.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.tab.ImageList = this.imageList1;
            this.tab.Location = new System.Drawing.Point(0, 49);
            this.tab.Name = "tab";
            this.tab.Padding = new System.Drawing.Point(10, 5);
            this.tab.RightToLeftLayout = true;
            this.tab.SelectedIndex = 0;
            this.tab.Size = new System.Drawing.Size(860, 602);
            this.tab.TabIndex = 0;
            // 
            // tabEmailSetting
            // 
            this.tabEmailSetting.AutoScroll = true;
            this.tabEmailSetting.AutoScrollMargin = new System.Drawing.Size(0, 12);
            this.tabEmailSetting.BackColor = System.Drawing.Color.FromArgb(243, 245, 248);
            this.tabEmailSetting.Controls.Add(this.cardEmailAccount);
            this.tabEmailSetting.Controls.Add(this.cardEmailList);
            this.tabEmailSetting.ImageIndex = 1;
            this.tabEmailSetting.Location = new System.Drawing.Point(4, 31);
            this.tabEmailSetting.Name = "tabEmailSetting";
            this.tabEmailSetting.Padding = new System.Windows.Forms.Padding(3);
            this.tabEmailSetting.Size = new System.Drawing.Size(852, 567);
            this.tabEmailSetting.TabIndex = 0;
            this.tabEmailSetting.Text = "ایمیل (Email)";
            // 
            // cardEmailAccount
            // 
            this.cardEmailAccount.BackColor = System.Drawing.Color.White;
            this.cardEmailAccount.Controls.Add(this.label6);
            this.cardEmailAccount.Controls.Add(this.cmbEmailOperationType);
            this.cardEmailAccount.Controls.Add(this.label3);
            this.cardEmailAccount.Controls.Add(this.cmbEmailType);
            this.cardEmailAccount.Controls.Add(this.label4);
            this.cardEmailAccount.Controls.Add(this.txtEmailSmtpAddress);
            this.cardEmailAccount.Controls.Add(this.label5);
            this.cardEmailAccount.Controls.Add(this.txtEmailPortNumber);
            this.cardEmailAccount.Controls.Add(this.chkSsl);
            this.cardEmailAccount.Controls.Add(this.label1);
            this.cardEmailAccount.Controls.Add(this.txtEmailUserName);
            this.cardEmailAccount.Controls.Add(this.label2);
            this.cardEmailAccount.Controls.Add(this.txtEmailPassword);
            this.cardEmailAccount.Controls.Add(this.chkShowPassword);
            this.cardEmailAccount.Controls.Add(this.label7);
            this.cardEmailAccount.Controls.Add(this.txtEmailDescription);
            this.cardEmailAccount.Controls.Add(this.button1);
            this.cardEmailAccount.Location = new System.Drawing.Point(12, 12);
            this.cardEmailAccount.Name = "cardEmailAccount";
            this.cardEmailAccount.Size = new System.Drawing.Size(806, 280);
            this.cardEmailAccount.TabIndex = 0;
            this.cardEmailAccount.Title = "تنظیمات حساب ایمیل";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label6.Location = new System.Drawing.Point(415, 48);
            this.label6.Name = "label6";
            this.label6.Opacity = 0;
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(375, 20);
            this.label6.TabIndex = 20;
            this.label6.Text = "نوع عملکرد :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbEmailOperationType
            // 
            this.cmbEmailOperationType.FormattingEnabled = true;
            this.cmbEmailOperationType.Items.AddRange(new object[] {
            "--------",
            "ایمیل جدید",
            "اصلاح ایمیل"});
            this.cmbEmailOperationType.Location = new System.Drawing.Point(415, 70);
            this.cmbEmailOperationType.Name = "cmbEmailOperationType";
            this.cmbEmailOperationType.Size = new System.Drawing.Size(375, 24);
            this.cmbEmailOperationType.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label3.Location = new System.Drawing.Point(16, 48);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(375, 20);
            this.label3.TabIndex = 21;
            this.label3.Text = "نوع ایمیل :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbEmailType
            // 
            this.cmbEmailType.FormattingEnabled = true;
            this.cmbEmailType.Items.AddRange(new object[] {
            "------------------",
            "Yahoo    (یاهو)",
            "Gmail     (جی میل)",
            "HotMail (هات میل)",
            "دیگر مراکز"});
            this.cmbEmailType.Location = new System.Drawing.Point(16, 70);
            this.cmbEmailType.Name = "cmbEmailType";
            this.cmbEmailType.Size = new System.Drawing.Size(375, 24);
            this.cmbEmailType.TabIndex = 1;
            this.cmbEmailType.SelectedIndexChanged += new System.EventHandler(this.cmbEmailType_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label4.Location = new System.Drawing.Point(415, 104);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(375, 20);
            this.label4.TabIndex = 22;
            this.label4.Text = "آدرس اس ام تی پی (SMTP) :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtEmailSmtpAddress
            // 
            this.txtEmailSmtpAddress.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtEmailSmtpAddress.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtEmailSmtpAddress.DisableCopyAndPaste = false;
            this.txtEmailSmtpAddress.DisablePasteString = false;
            this.txtEmailSmtpAddress.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtEmailSmtpAddress.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtEmailSmtpAddress.Is_Require = false;
            this.txtEmailSmtpAddress.Location = new System.Drawing.Point(415, 126);
            this.txtEmailSmtpAddress.Name = "txtEmailSmtpAddress";
            this.txtEmailSmtpAddress.NullableText = "";
            this.txtEmailSmtpAddress.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtEmailSmtpAddress.Size = new System.Drawing.Size(375, 23);
            this.txtEmailSmtpAddress.TabIndex = 2;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label5.Location = new System.Drawing.Point(231, 104);
            this.label5.Name = "label5";
            this.label5.Opacity = 0;
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(160, 20);
            this.label5.TabIndex = 23;
            this.label5.Text = "شماره پورت :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtEmailPortNumber
            // 
            this.txtEmailPortNumber.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtEmailPortNumber.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtEmailPortNumber.DisableCopyAndPaste = false;
            this.txtEmailPortNumber.DisablePasteString = false;
            this.txtEmailPortNumber.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtEmailPortNumber.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtEmailPortNumber.Is_Require = false;
            this.txtEmailPortNumber.Location = new System.Drawing.Point(231, 126);
            this.txtEmailPortNumber.Name = "txtEmailPortNumber";
            this.txtEmailPortNumber.NullableText = "";
            this.txtEmailPortNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtEmailPortNumber.Size = new System.Drawing.Size(160, 23);
            this.txtEmailPortNumber.TabIndex = 3;
            // 
            // chkSsl
            // 
            this.chkSsl.Location = new System.Drawing.Point(16, 124);
            this.chkSsl.Name = "chkSsl";
            this.chkSsl.Size = new System.Drawing.Size(200, 28);
            this.chkSsl.TabIndex = 4;
            this.chkSsl.Text = "حالت امن (SSL)";
            this.chkSsl.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label1.Location = new System.Drawing.Point(415, 160);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(375, 20);
            this.label1.TabIndex = 24;
            this.label1.Text = "نام کاربری :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtEmailUserName
            // 
            this.txtEmailUserName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtEmailUserName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtEmailUserName.DisableCopyAndPaste = false;
            this.txtEmailUserName.DisablePasteString = false;
            this.txtEmailUserName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtEmailUserName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtEmailUserName.Is_Require = false;
            this.txtEmailUserName.Location = new System.Drawing.Point(415, 182);
            this.txtEmailUserName.Name = "txtEmailUserName";
            this.txtEmailUserName.NullableText = "";
            this.txtEmailUserName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtEmailUserName.Size = new System.Drawing.Size(375, 23);
            this.txtEmailUserName.TabIndex = 5;
            this.txtEmailUserName.TextChanged += new System.EventHandler(this.txtEmailUserName_TextChanged);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label2.Location = new System.Drawing.Point(196, 160);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(195, 20);
            this.label2.TabIndex = 25;
            this.label2.Text = "کلمه عبور :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtEmailPassword
            // 
            this.txtEmailPassword.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtEmailPassword.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtEmailPassword.DisableCopyAndPaste = false;
            this.txtEmailPassword.DisablePasteString = false;
            this.txtEmailPassword.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtEmailPassword.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtEmailPassword.Is_Require = false;
            this.txtEmailPassword.Location = new System.Drawing.Point(196, 182);
            this.txtEmailPassword.Name = "txtEmailPassword";
            this.txtEmailPassword.NullableText = "";
            this.txtEmailPassword.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtEmailPassword.Size = new System.Drawing.Size(195, 23);
            this.txtEmailPassword.TabIndex = 6;
            this.txtEmailPassword.UseSystemPasswordChar = true;
            // 
            // chkShowPassword
            // 
            this.chkShowPassword.Location = new System.Drawing.Point(16, 180);
            this.chkShowPassword.Name = "chkShowPassword";
            this.chkShowPassword.Size = new System.Drawing.Size(170, 28);
            this.chkShowPassword.TabIndex = 7;
            this.chkShowPassword.Text = "نمایش کلمه عبور";
            this.chkShowPassword.UseVisualStyleBackColor = true;
            this.chkShowPassword.CheckedChanged += new System.EventHandler(this.chkShowPassword_CheckedChanged);
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label7.Location = new System.Drawing.Point(16, 216);
            this.label7.Name = "label7";
            this.label7.Opacity = 0;
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(774, 20);
            this.label7.TabIndex = 26;
            this.label7.Text = "توضیحات :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtEmailDescription
            // 
            this.txtEmailDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtEmailDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtEmailDescription.DisableCopyAndPaste = false;
            this.txtEmailDescription.DisablePasteString = false;
            this.txtEmailDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtEmailDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtEmailDescription.Is_Require = false;
            this.txtEmailDescription.Location = new System.Drawing.Point(16, 238);
            this.txtEmailDescription.Name = "txtEmailDescription";
            this.txtEmailDescription.NullableText = "";
            this.txtEmailDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtEmailDescription.Size = new System.Drawing.Size(774, 23);
            this.txtEmailDescription.TabIndex = 8;
            // 
            // button1
            // 
            this.button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Image_On_Focuse = null;
            this.button1.Image_On_Lost_Focuse = null;
            this.button1.Location = new System.Drawing.Point(16, 8);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 27;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // cardEmailList
            // 
            this.cardEmailList.BackColor = System.Drawing.Color.White;
            this.cardEmailList.Controls.Add(this.grdEmail);
            this.cardEmailList.Location = new System.Drawing.Point(12, 304);
            this.cardEmailList.Name = "cardEmailList";
            this.cardEmailList.Padding = new System.Windows.Forms.Padding(12, 44, 12, 12);
            this.cardEmailList.Size = new System.Drawing.Size(806, 250);
            this.cardEmailList.TabIndex = 1;
            this.cardEmailList.Title = "ایمیل های ثبت شده (برای ویرایش روی ردیف دوبار کلیک کنید)";
            // 
            // grdEmail
            // 
            this.grdEmail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdEmail.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdEmail.Location = new System.Drawing.Point(12, 44);
            // 
            // 
            // 
            this.grdEmail.MasterTemplate.AllowAddNewRow = false;
            this.grdEmail.MasterTemplate.AllowColumnChooser = false;
            this.grdEmail.MasterTemplate.AllowDeleteRow = false;
            this.grdEmail.MasterTemplate.AllowEditRow = false;
            this.grdEmail.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            telerikGridViewColumn1.HeaderText = "نوع ایمیل";
            telerikGridViewColumn1.Name = "clmEmailType";
            telerikGridViewColumn1.Width = 160;
            telerikGridViewColumn2.FieldName = "EmailUserName";
            telerikGridViewColumn2.HeaderText = "نام کاربری";
            telerikGridViewColumn2.Name = "clmUserName";
            telerikGridViewColumn2.Width = 260;
            telerikGridViewColumn3.FieldName = "EmailDescription";
            telerikGridViewColumn3.HeaderText = "توضیحات";
            telerikGridViewColumn3.Name = "clmDescription";
            telerikGridViewColumn3.Width = 362;
            telerikGridViewColumn4.FieldName = "EmailID";
            telerikGridViewColumn4.HeaderText = "EmailID";
            telerikGridViewColumn4.IsVisible = false;
            telerikGridViewColumn4.Name = "clmEmailID";
            telerikGridViewColumn5.FieldName = "EmailType";
            telerikGridViewColumn5.HeaderText = "column1";
            telerikGridViewColumn5.IsVisible = false;
            telerikGridViewColumn5.Name = "clmnoeemail";
            telerikGridViewColumn5.VisibleInColumnChooser = false;
            telerikGridViewColumn5.Width = 46;
            this.grdEmail.MasterTemplate.Columns.Add(telerikGridViewColumn1);
            this.grdEmail.MasterTemplate.Columns.Add(telerikGridViewColumn2);
            this.grdEmail.MasterTemplate.Columns.Add(telerikGridViewColumn3);
            this.grdEmail.MasterTemplate.Columns.Add(telerikGridViewColumn4);
            this.grdEmail.MasterTemplate.Columns.Add(telerikGridViewColumn5);
            this.grdEmail.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdEmail.Name = "grdEmail";
            this.grdEmail.Size = new System.Drawing.Size(782, 194);
            this.grdEmail.TabIndex = 9;
            this.grdEmail.Text = "radGridView1";
            this.grdEmail.CellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.grdEmail_CellFormatting);
            this.grdEmail.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdEmail_CellDoubleClick);
            // 
            // tabSmsSetting
            // 
            this.tabSmsSetting.AutoScroll = true;
            this.tabSmsSetting.AutoScrollMargin = new System.Drawing.Size(0, 12);
            this.tabSmsSetting.BackColor = System.Drawing.Color.FromArgb(243, 245, 248);
            this.tabSmsSetting.Controls.Add(this.cardSmsAccount);
            this.tabSmsSetting.Controls.Add(this.cardSmsText);
            this.tabSmsSetting.ImageKey = "black-sms-24.png";
            this.tabSmsSetting.Location = new System.Drawing.Point(4, 31);
            this.tabSmsSetting.Name = "tabSmsSetting";
            this.tabSmsSetting.Padding = new System.Windows.Forms.Padding(3);
            this.tabSmsSetting.Size = new System.Drawing.Size(852, 567);
            this.tabSmsSetting.TabIndex = 1;
            this.tabSmsSetting.Text = "Sms پیامک";
            // 
            // cardSmsAccount
            // 
            this.cardSmsAccount.BackColor = System.Drawing.Color.White;
            this.cardSmsAccount.Controls.Add(this.label17);
            this.cardSmsAccount.Controls.Add(this.cmbSmsCenter);
            this.cardSmsAccount.Controls.Add(this.label22);
            this.cardSmsAccount.Controls.Add(this.txtsmsLineNumber);
            this.cardSmsAccount.Controls.Add(this.label20);
            this.cardSmsAccount.Controls.Add(this.txtSmsUserName);
            this.cardSmsAccount.Controls.Add(this.label18);
            this.cardSmsAccount.Controls.Add(this.txtSmsPass);
            this.cardSmsAccount.Location = new System.Drawing.Point(12, 12);
            this.cardSmsAccount.Name = "cardSmsAccount";
            this.cardSmsAccount.Size = new System.Drawing.Size(806, 160);
            this.cardSmsAccount.TabIndex = 0;
            this.cardSmsAccount.Title = "اتصال به سامانه پیامک";
            // 
            // label17
            // 
            this.label17.BackColor = System.Drawing.Color.Transparent;
            this.label17.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label17.Location = new System.Drawing.Point(415, 48);
            this.label17.Name = "label17";
            this.label17.Opacity = 0;
            this.label17.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label17.Size = new System.Drawing.Size(375, 20);
            this.label17.TabIndex = 20;
            this.label17.Text = "مرکز پیام :";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbSmsCenter
            // 
            this.cmbSmsCenter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSmsCenter.FormattingEnabled = true;
            this.cmbSmsCenter.Items.AddRange(new object[] {
            "یک"});
            this.cmbSmsCenter.Location = new System.Drawing.Point(415, 70);
            this.cmbSmsCenter.Name = "cmbSmsCenter";
            this.cmbSmsCenter.Size = new System.Drawing.Size(375, 24);
            this.cmbSmsCenter.TabIndex = 0;
            this.cmbSmsCenter.Tag = "تعداد واحد";
            // 
            // label22
            // 
            this.label22.BackColor = System.Drawing.Color.Transparent;
            this.label22.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label22.Location = new System.Drawing.Point(16, 48);
            this.label22.Name = "label22";
            this.label22.Opacity = 0;
            this.label22.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label22.Size = new System.Drawing.Size(375, 20);
            this.label22.TabIndex = 21;
            this.label22.Text = "شماره خط :";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtsmsLineNumber
            // 
            this.txtsmsLineNumber.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtsmsLineNumber.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtsmsLineNumber.BackColor = System.Drawing.Color.White;
            this.txtsmsLineNumber.DisableCopyAndPaste = false;
            this.txtsmsLineNumber.DisablePasteString = true;
            this.txtsmsLineNumber.ForeColor = System.Drawing.Color.Black;
            this.txtsmsLineNumber.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtsmsLineNumber.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Numeric;
            this.txtsmsLineNumber.Is_Require = false;
            this.txtsmsLineNumber.Location = new System.Drawing.Point(16, 70);
            this.txtsmsLineNumber.Name = "txtsmsLineNumber";
            this.txtsmsLineNumber.NullableText = "0";
            this.txtsmsLineNumber.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtsmsLineNumber.Size = new System.Drawing.Size(375, 23);
            this.txtsmsLineNumber.TabIndex = 1;
            this.txtsmsLineNumber.Text = "0";
            // 
            // label20
            // 
            this.label20.BackColor = System.Drawing.Color.Transparent;
            this.label20.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label20.Location = new System.Drawing.Point(415, 104);
            this.label20.Name = "label20";
            this.label20.Opacity = 0;
            this.label20.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label20.Size = new System.Drawing.Size(375, 20);
            this.label20.TabIndex = 22;
            this.label20.Text = "نام کاربری :";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSmsUserName
            // 
            this.txtSmsUserName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtSmsUserName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSmsUserName.DisableCopyAndPaste = false;
            this.txtSmsUserName.DisablePasteString = false;
            this.txtSmsUserName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtSmsUserName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtSmsUserName.Is_Require = false;
            this.txtSmsUserName.Location = new System.Drawing.Point(415, 126);
            this.txtSmsUserName.Name = "txtSmsUserName";
            this.txtSmsUserName.NullableText = "";
            this.txtSmsUserName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtSmsUserName.Size = new System.Drawing.Size(375, 23);
            this.txtSmsUserName.TabIndex = 2;
            // 
            // label18
            // 
            this.label18.BackColor = System.Drawing.Color.Transparent;
            this.label18.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label18.Location = new System.Drawing.Point(16, 104);
            this.label18.Name = "label18";
            this.label18.Opacity = 0;
            this.label18.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label18.Size = new System.Drawing.Size(375, 20);
            this.label18.TabIndex = 23;
            this.label18.Text = "کلمه عبور سامانه :";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSmsPass
            // 
            this.txtSmsPass.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtSmsPass.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSmsPass.DisableCopyAndPaste = false;
            this.txtSmsPass.DisablePasteString = false;
            this.txtSmsPass.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtSmsPass.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtSmsPass.Is_Require = false;
            this.txtSmsPass.Location = new System.Drawing.Point(16, 126);
            this.txtSmsPass.Name = "txtSmsPass";
            this.txtSmsPass.NullableText = "";
            this.txtSmsPass.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtSmsPass.Size = new System.Drawing.Size(375, 23);
            this.txtSmsPass.TabIndex = 3;
            this.txtSmsPass.UseSystemPasswordChar = true;
            // 
            // cardSmsText
            // 
            this.cardSmsText.BackColor = System.Drawing.Color.White;
            this.cardSmsText.Controls.Add(this.label38);
            this.cardSmsText.Controls.Add(this.txtSmsMassegaeSales);
            this.cardSmsText.Controls.Add(this.label41);
            this.cardSmsText.Controls.Add(this.txtSmsMassegaInDelivery);
            this.cardSmsText.Controls.Add(this.label39);
            this.cardSmsText.Location = new System.Drawing.Point(12, 192);
            this.cardSmsText.Name = "cardSmsText";
            this.cardSmsText.Size = new System.Drawing.Size(806, 366);
            this.cardSmsText.TabIndex = 1;
            this.cardSmsText.Title = "متن پیامک ها";
            // 
            // txtSmsMassegaInDelivery
            // 
            this.txtSmsMassegaInDelivery.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtSmsMassegaInDelivery.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSmsMassegaInDelivery.DisableCopyAndPaste = false;
            this.txtSmsMassegaInDelivery.DisablePasteString = false;
            this.txtSmsMassegaInDelivery.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtSmsMassegaInDelivery.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtSmsMassegaInDelivery.Is_Require = false;
            this.txtSmsMassegaInDelivery.Location = new System.Drawing.Point(16, 162);
            this.txtSmsMassegaInDelivery.Multiline = true;
            this.txtSmsMassegaInDelivery.Name = "txtSmsMassegaInDelivery";
            this.txtSmsMassegaInDelivery.NullableText = "";
            this.txtSmsMassegaInDelivery.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtSmsMassegaInDelivery.Size = new System.Drawing.Size(774, 60);
            this.txtSmsMassegaInDelivery.TabIndex = 1;
            // 
            // label41
            // 
            this.label41.BackColor = System.Drawing.Color.Transparent;
            this.label41.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label41.Location = new System.Drawing.Point(16, 140);
            this.label41.Name = "label41";
            this.label41.Opacity = 0;
            this.label41.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label41.Size = new System.Drawing.Size(774, 20);
            this.label41.TabIndex = 21;
            this.label41.Text = "متن تحویل کالا :";
            this.label41.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label39
            // 
            this.label39.BackColor = System.Drawing.Color.Transparent;
            this.label39.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label39.ForeColor = System.Drawing.Color.FromArgb(107, 114, 128);
            this.label39.Location = new System.Drawing.Point(16, 232);
            this.label39.Name = "label39";
            this.label39.Opacity = 0;
            this.label39.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label39.Size = new System.Drawing.Size(774, 122);
            this.label39.TabIndex = 22;
            this.label39.Text = resources.GetString("label39.Text");
            this.label39.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // label38
            // 
            this.label38.BackColor = System.Drawing.Color.Transparent;
            this.label38.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label38.Location = new System.Drawing.Point(16, 48);
            this.label38.Name = "label38";
            this.label38.Opacity = 0;
            this.label38.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label38.Size = new System.Drawing.Size(774, 20);
            this.label38.TabIndex = 20;
            this.label38.Text = "متن فروش کالا :";
            this.label38.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSmsMassegaeSales
            // 
            this.txtSmsMassegaeSales.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtSmsMassegaeSales.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSmsMassegaeSales.DisableCopyAndPaste = false;
            this.txtSmsMassegaeSales.DisablePasteString = false;
            this.txtSmsMassegaeSales.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtSmsMassegaeSales.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtSmsMassegaeSales.Is_Require = false;
            this.txtSmsMassegaeSales.Location = new System.Drawing.Point(16, 70);
            this.txtSmsMassegaeSales.Multiline = true;
            this.txtSmsMassegaeSales.Name = "txtSmsMassegaeSales";
            this.txtSmsMassegaeSales.NullableText = "";
            this.txtSmsMassegaeSales.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtSmsMassegaeSales.Size = new System.Drawing.Size(774, 60);
            this.txtSmsMassegaeSales.TabIndex = 0;
            // 
            // tabSerial
            // 
            this.tabSerial.AutoScroll = true;
            this.tabSerial.AutoScrollMargin = new System.Drawing.Size(0, 12);
            this.tabSerial.BackColor = System.Drawing.Color.FromArgb(243, 245, 248);
            this.tabSerial.Controls.Add(this.cardSerialEntry);
            this.tabSerial.Controls.Add(this.cardSerialProduct);
            this.tabSerial.Controls.Add(this.cardLoginOptions);
            this.tabSerial.ImageKey = "Home.png";
            this.tabSerial.Location = new System.Drawing.Point(4, 31);
            this.tabSerial.Name = "tabSerial";
            this.tabSerial.Padding = new System.Windows.Forms.Padding(3);
            this.tabSerial.Size = new System.Drawing.Size(852, 567);
            this.tabSerial.TabIndex = 3;
            this.tabSerial.Text = "ورود و خروج سریال";
            // 
            // cardSerialEntry
            // 
            this.cardSerialEntry.BackColor = System.Drawing.Color.White;
            this.cardSerialEntry.Controls.Add(this.chkEnabledProductNameInEntry);
            this.cardSerialEntry.Controls.Add(this.chkShoCustomerNameAndTelInExitSerial);
            this.cardSerialEntry.Controls.Add(this.chkSelectRepositoryNameAutomatic);
            this.cardSerialEntry.Controls.Add(this.chkRegardlessFactoryPatternInEntry);
            this.cardSerialEntry.Controls.Add(this.chkRapidSerialEntry);
            this.cardSerialEntry.Controls.Add(this.chkShowSerialManagement);
            this.cardSerialEntry.Location = new System.Drawing.Point(12, 12);
            this.cardSerialEntry.Name = "cardSerialEntry";
            this.cardSerialEntry.Size = new System.Drawing.Size(806, 258);
            this.cardSerialEntry.TabIndex = 0;
            this.cardSerialEntry.Title = "ثبت ورود و خروج سریال";
            // 
            // chkEnabledProductNameInEntry
            // 
            this.chkEnabledProductNameInEntry.Location = new System.Drawing.Point(16, 48);
            this.chkEnabledProductNameInEntry.Name = "chkEnabledProductNameInEntry";
            this.chkEnabledProductNameInEntry.Size = new System.Drawing.Size(774, 28);
            this.chkEnabledProductNameInEntry.TabIndex = 0;
            this.chkEnabledProductNameInEntry.Text = "در هنگام ورود سریال انتخاب کالا به صورت دستی فعال باشد";
            this.chkEnabledProductNameInEntry.UseVisualStyleBackColor = true;
            // 
            // chkShoCustomerNameAndTelInExitSerial
            // 
            this.chkShoCustomerNameAndTelInExitSerial.Location = new System.Drawing.Point(16, 82);
            this.chkShoCustomerNameAndTelInExitSerial.Name = "chkShoCustomerNameAndTelInExitSerial";
            this.chkShoCustomerNameAndTelInExitSerial.Size = new System.Drawing.Size(774, 28);
            this.chkShoCustomerNameAndTelInExitSerial.TabIndex = 1;
            this.chkShoCustomerNameAndTelInExitSerial.Text = "امکان ثبت نام و شماره تماس خریدار در خروج سریال فعال باشد";
            this.chkShoCustomerNameAndTelInExitSerial.UseVisualStyleBackColor = true;
            this.chkShoCustomerNameAndTelInExitSerial.CheckedChanged += new System.EventHandler(this.chkShoCustomerNameAndTelInExitSerial_CheckedChanged);
            // 
            // chkSelectRepositoryNameAutomatic
            // 
            this.chkSelectRepositoryNameAutomatic.Location = new System.Drawing.Point(16, 116);
            this.chkSelectRepositoryNameAutomatic.Name = "chkSelectRepositoryNameAutomatic";
            this.chkSelectRepositoryNameAutomatic.Size = new System.Drawing.Size(774, 28);
            this.chkSelectRepositoryNameAutomatic.TabIndex = 2;
            this.chkSelectRepositoryNameAutomatic.Text = "در هنگام ثبت ورود و خروج سریال ، انبار اول به صورت اتوماتیک انتخاب شود";
            this.chkSelectRepositoryNameAutomatic.UseVisualStyleBackColor = true;
            // 
            // chkRegardlessFactoryPatternInEntry
            // 
            this.chkRegardlessFactoryPatternInEntry.Location = new System.Drawing.Point(16, 150);
            this.chkRegardlessFactoryPatternInEntry.Name = "chkRegardlessFactoryPatternInEntry";
            this.chkRegardlessFactoryPatternInEntry.Size = new System.Drawing.Size(774, 28);
            this.chkRegardlessFactoryPatternInEntry.TabIndex = 3;
            this.chkRegardlessFactoryPatternInEntry.Text = "امکان ثبت سریال هایی که با استاندارد شرکت مغایر است وجود داشته باشد (فقط جهت کنترل" +
    " انبار)";
            this.chkRegardlessFactoryPatternInEntry.UseVisualStyleBackColor = true;
            this.chkRegardlessFactoryPatternInEntry.CheckedChanged += new System.EventHandler(this.chekBox1_CheckedChanged);
            // 
            // chkRapidSerialEntry
            // 
            this.chkRapidSerialEntry.Location = new System.Drawing.Point(16, 184);
            this.chkRapidSerialEntry.Name = "chkRapidSerialEntry";
            this.chkRapidSerialEntry.Size = new System.Drawing.Size(774, 28);
            this.chkRapidSerialEntry.TabIndex = 4;
            this.chkRapidSerialEntry.Text = "ثبت سریع سریال";
            this.chkRapidSerialEntry.UseVisualStyleBackColor = true;
            // 
            // chkShowSerialManagement
            // 
            this.chkShowSerialManagement.Location = new System.Drawing.Point(16, 218);
            this.chkShowSerialManagement.Name = "chkShowSerialManagement";
            this.chkShowSerialManagement.Size = new System.Drawing.Size(774, 28);
            this.chkShowSerialManagement.TabIndex = 5;
            this.chkShowSerialManagement.Text = "نمایش دکمه مدیریت سریال در منوی صفحه اصلی";
            this.chkShowSerialManagement.UseVisualStyleBackColor = true;
            // 
            // cardSerialProduct
            // 
            this.cardSerialProduct.BackColor = System.Drawing.Color.White;
            this.cardSerialProduct.Controls.Add(this.chkSelectFactroyInProductDefine);
            this.cardSerialProduct.Controls.Add(this.label23);
            this.cardSerialProduct.Controls.Add(this.cmb_UnitCount);
            this.cardSerialProduct.Controls.Add(this.label9);
            this.cardSerialProduct.Controls.Add(this.txtInvoiceMessage);
            this.cardSerialProduct.Location = new System.Drawing.Point(12, 282);
            this.cardSerialProduct.Name = "cardSerialProduct";
            this.cardSerialProduct.Size = new System.Drawing.Size(806, 206);
            this.cardSerialProduct.TabIndex = 1;
            this.cardSerialProduct.Title = "معرفی کالا و پیغام فاکتور";
            // 
            // cardLoginOptions
            // 
            this.cardLoginOptions.BackColor = System.Drawing.Color.White;
            this.cardLoginOptions.Controls.Add(this.chkEnableLoginProductUpdate);
            this.cardLoginOptions.Controls.Add(this.chkEnableLoginOnlySerial);
            this.cardLoginOptions.Location = new System.Drawing.Point(12, 500);
            this.cardLoginOptions.Name = "cardLoginOptions";
            this.cardLoginOptions.Size = new System.Drawing.Size(806, 128);
            this.cardLoginOptions.TabIndex = 2;
            this.cardLoginOptions.Title = "گزینه\u200Cهای صفحه ورود";
            // 
            // chkEnableLoginProductUpdate
            // 
            this.chkEnableLoginProductUpdate.Location = new System.Drawing.Point(16, 48);
            this.chkEnableLoginProductUpdate.Name = "chkEnableLoginProductUpdate";
            this.chkEnableLoginProductUpdate.Size = new System.Drawing.Size(774, 28);
            this.chkEnableLoginProductUpdate.TabIndex = 0;
            this.chkEnableLoginProductUpdate.Text = "فعال بودن گزینه «کالاهای جدید را به لیست من اضافه کن» در صفحه ورود";
            this.chkEnableLoginProductUpdate.UseVisualStyleBackColor = true;
            // 
            // chkEnableLoginOnlySerial
            // 
            this.chkEnableLoginOnlySerial.Location = new System.Drawing.Point(16, 82);
            this.chkEnableLoginOnlySerial.Name = "chkEnableLoginOnlySerial";
            this.chkEnableLoginOnlySerial.Size = new System.Drawing.Size(774, 28);
            this.chkEnableLoginOnlySerial.TabIndex = 1;
            this.chkEnableLoginOnlySerial.Text = "فعال بودن گزینه «فقط سیستم ثبت سریال» در صفحه ورود";
            this.chkEnableLoginOnlySerial.UseVisualStyleBackColor = true;
            // 
            // chkSelectFactroyInProductDefine
            // 
            this.chkSelectFactroyInProductDefine.Location = new System.Drawing.Point(16, 48);
            this.chkSelectFactroyInProductDefine.Name = "chkSelectFactroyInProductDefine";
            this.chkSelectFactroyInProductDefine.Size = new System.Drawing.Size(774, 28);
            this.chkSelectFactroyInProductDefine.TabIndex = 0;
            this.chkSelectFactroyInProductDefine.Text = "انتخاب نام شرکت در معرفی کالا";
            this.chkSelectFactroyInProductDefine.UseVisualStyleBackColor = true;
            // 
            // label23
            // 
            this.label23.BackColor = System.Drawing.Color.Transparent;
            this.label23.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label23.Location = new System.Drawing.Point(415, 86);
            this.label23.Name = "label23";
            this.label23.Opacity = 0;
            this.label23.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label23.Size = new System.Drawing.Size(375, 20);
            this.label23.TabIndex = 20;
            this.label23.Text = "تعداد واحد مورد نیاز جهت معرفی کالا :";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmb_UnitCount
            // 
            this.cmb_UnitCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_UnitCount.FormattingEnabled = true;
            this.cmb_UnitCount.Items.AddRange(new object[] {
            "یک واحد",
            "دو واحد",
            "سه واحد"});
            this.cmb_UnitCount.Location = new System.Drawing.Point(415, 108);
            this.cmb_UnitCount.Name = "cmb_UnitCount";
            this.cmb_UnitCount.Size = new System.Drawing.Size(375, 24);
            this.cmb_UnitCount.TabIndex = 1;
            this.cmb_UnitCount.Tag = "تعداد واحد";
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label9.Location = new System.Drawing.Point(16, 142);
            this.label9.Name = "label9";
            this.label9.Opacity = 0;
            this.label9.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label9.Size = new System.Drawing.Size(774, 20);
            this.label9.TabIndex = 21;
            this.label9.Text = "پیغام در فاکتور :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtInvoiceMessage
            // 
            this.txtInvoiceMessage.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtInvoiceMessage.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtInvoiceMessage.DisableCopyAndPaste = false;
            this.txtInvoiceMessage.DisablePasteString = false;
            this.txtInvoiceMessage.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtInvoiceMessage.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtInvoiceMessage.Is_Require = false;
            this.txtInvoiceMessage.Location = new System.Drawing.Point(16, 164);
            this.txtInvoiceMessage.Name = "txtInvoiceMessage";
            this.txtInvoiceMessage.NullableText = "";
            this.txtInvoiceMessage.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtInvoiceMessage.Size = new System.Drawing.Size(774, 23);
            this.txtInvoiceMessage.TabIndex = 2;
            // 
            // tabDeleteData
            // 
            this.tabDeleteData.AutoScroll = true;
            this.tabDeleteData.AutoScrollMargin = new System.Drawing.Size(0, 12);
            this.tabDeleteData.BackColor = System.Drawing.Color.FromArgb(243, 245, 248);
            this.tabDeleteData.Controls.Add(this.cardDeleteItems);
            this.tabDeleteData.Controls.Add(this.cardDeleteConfirm);
            this.tabDeleteData.ImageKey = "data_delete.png";
            this.tabDeleteData.Location = new System.Drawing.Point(4, 31);
            this.tabDeleteData.Name = "tabDeleteData";
            this.tabDeleteData.Padding = new System.Windows.Forms.Padding(3);
            this.tabDeleteData.Size = new System.Drawing.Size(852, 567);
            this.tabDeleteData.TabIndex = 4;
            this.tabDeleteData.Text = "پاک نمودن اطلاعات";
            // 
            // cardDeleteItems
            // 
            this.cardDeleteItems.BackColor = System.Drawing.Color.White;
            this.cardDeleteItems.Controls.Add(this.chkDeleteEntryAndExitSerial);
            this.cardDeleteItems.Controls.Add(this.chkDeleteSendInformation);
            this.cardDeleteItems.Controls.Add(this.chkDeleteEmailSetting);
            this.cardDeleteItems.Controls.Add(this.chkDeleteArchive);
            this.cardDeleteItems.Controls.Add(this.chkDeleteFactory);
            this.cardDeleteItems.Controls.Add(this.chkDeleteRepository);
            this.cardDeleteItems.Controls.Add(this.chkDeleteProduct);
            this.cardDeleteItems.Controls.Add(this.chkDeleteCustomer);
            this.cardDeleteItems.Controls.Add(this.chkResetSettings);
            this.cardDeleteItems.Controls.Add(this.lblDeleteHint);
            this.cardDeleteItems.Location = new System.Drawing.Point(12, 12);
            this.cardDeleteItems.Name = "cardDeleteItems";
            this.cardDeleteItems.Size = new System.Drawing.Size(806, 258);
            this.cardDeleteItems.TabIndex = 0;
            this.cardDeleteItems.Title = "اطلاعات قابل حذف";
            // 
            // chkDeleteEntryAndExitSerial
            // 
            this.chkDeleteEntryAndExitSerial.Location = new System.Drawing.Point(415, 48);
            this.chkDeleteEntryAndExitSerial.Name = "chkDeleteEntryAndExitSerial";
            this.chkDeleteEntryAndExitSerial.Size = new System.Drawing.Size(375, 28);
            this.chkDeleteEntryAndExitSerial.TabIndex = 0;
            this.chkDeleteEntryAndExitSerial.Text = "ورود و خروج سریال ها";
            this.chkDeleteEntryAndExitSerial.UseVisualStyleBackColor = true;
            this.chkDeleteEntryAndExitSerial.CheckedChanged += new System.EventHandler(this.chkDeleteEntryAndExitSerial_CheckedChanged);
            // 
            // chkDeleteSendInformation
            // 
            this.chkDeleteSendInformation.Location = new System.Drawing.Point(415, 82);
            this.chkDeleteSendInformation.Name = "chkDeleteSendInformation";
            this.chkDeleteSendInformation.Size = new System.Drawing.Size(375, 28);
            this.chkDeleteSendInformation.TabIndex = 1;
            this.chkDeleteSendInformation.Text = "اطلاعات ارسال شده به شرکت";
            this.chkDeleteSendInformation.UseVisualStyleBackColor = true;
            // 
            // chkDeleteEmailSetting
            // 
            this.chkDeleteEmailSetting.Location = new System.Drawing.Point(415, 116);
            this.chkDeleteEmailSetting.Name = "chkDeleteEmailSetting";
            this.chkDeleteEmailSetting.Size = new System.Drawing.Size(375, 28);
            this.chkDeleteEmailSetting.TabIndex = 2;
            this.chkDeleteEmailSetting.Text = "تنظیمات ایمیل";
            this.chkDeleteEmailSetting.UseVisualStyleBackColor = true;
            // 
            // chkDeleteArchive
            // 
            this.chkDeleteArchive.Location = new System.Drawing.Point(415, 150);
            this.chkDeleteArchive.Name = "chkDeleteArchive";
            this.chkDeleteArchive.Size = new System.Drawing.Size(375, 28);
            this.chkDeleteArchive.TabIndex = 3;
            this.chkDeleteArchive.Text = "آرشیو مدارک";
            this.chkDeleteArchive.UseVisualStyleBackColor = true;
            // 
            // chkDeleteFactory
            // 
            this.chkDeleteFactory.Enabled = false;
            this.chkDeleteFactory.Location = new System.Drawing.Point(16, 48);
            this.chkDeleteFactory.Name = "chkDeleteFactory";
            this.chkDeleteFactory.Size = new System.Drawing.Size(375, 28);
            this.chkDeleteFactory.TabIndex = 4;
            this.chkDeleteFactory.Text = "اطلاعات شرکت ها";
            this.chkDeleteFactory.UseVisualStyleBackColor = true;
            // 
            // chkDeleteRepository
            // 
            this.chkDeleteRepository.Enabled = false;
            this.chkDeleteRepository.Location = new System.Drawing.Point(16, 82);
            this.chkDeleteRepository.Name = "chkDeleteRepository";
            this.chkDeleteRepository.Size = new System.Drawing.Size(375, 28);
            this.chkDeleteRepository.TabIndex = 5;
            this.chkDeleteRepository.Text = "اطلاعات انبار ها";
            this.chkDeleteRepository.UseVisualStyleBackColor = true;
            // 
            // chkDeleteProduct
            // 
            this.chkDeleteProduct.Enabled = false;
            this.chkDeleteProduct.Location = new System.Drawing.Point(16, 116);
            this.chkDeleteProduct.Name = "chkDeleteProduct";
            this.chkDeleteProduct.Size = new System.Drawing.Size(375, 28);
            this.chkDeleteProduct.TabIndex = 6;
            this.chkDeleteProduct.Text = "کالاها";
            this.chkDeleteProduct.UseVisualStyleBackColor = true;
            // 
            // chkDeleteCustomer
            // 
            this.chkDeleteCustomer.Enabled = false;
            this.chkDeleteCustomer.Location = new System.Drawing.Point(16, 150);
            this.chkDeleteCustomer.Name = "chkDeleteCustomer";
            this.chkDeleteCustomer.Size = new System.Drawing.Size(375, 28);
            this.chkDeleteCustomer.TabIndex = 7;
            this.chkDeleteCustomer.Text = "اشخاص";
            this.chkDeleteCustomer.UseVisualStyleBackColor = true;
            // 
            // chkResetSettings
            // 
            this.chkResetSettings.Location = new System.Drawing.Point(415, 184);
            this.chkResetSettings.Name = "chkResetSettings";
            this.chkResetSettings.Size = new System.Drawing.Size(375, 28);
            this.chkResetSettings.TabIndex = 8;
            this.chkResetSettings.Text = "بازگرداندن تنظیمات به حالت پیش فرض";
            this.chkResetSettings.UseVisualStyleBackColor = true;
            // 
            // lblDeleteHint
            // 
            this.lblDeleteHint.BackColor = System.Drawing.Color.Transparent;
            this.lblDeleteHint.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblDeleteHint.ForeColor = System.Drawing.Color.FromArgb(107, 114, 128);
            this.lblDeleteHint.Location = new System.Drawing.Point(16, 226);
            this.lblDeleteHint.Name = "lblDeleteHint";
            this.lblDeleteHint.Opacity = 0;
            this.lblDeleteHint.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDeleteHint.Size = new System.Drawing.Size(774, 20);
            this.lblDeleteHint.TabIndex = 20;
            this.lblDeleteHint.Text = "حذف شرکت ها، انبارها، کالاها و اشخاص فقط همراه با «ورود و خروج سریال ها» امکان پ" +
    "ذیر است.";
            this.lblDeleteHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cardDeleteConfirm
            // 
            this.cardDeleteConfirm.AccentColor = System.Drawing.Color.FromArgb(200, 38, 38);
            this.cardDeleteConfirm.BackColor = System.Drawing.Color.White;
            this.cardDeleteConfirm.Controls.Add(this.lblDeleteWarning);
            this.cardDeleteConfirm.Controls.Add(this.btnDeleteData);
            this.cardDeleteConfirm.Location = new System.Drawing.Point(12, 282);
            this.cardDeleteConfirm.Name = "cardDeleteConfirm";
            this.cardDeleteConfirm.Size = new System.Drawing.Size(806, 150);
            this.cardDeleteConfirm.TabIndex = 1;
            this.cardDeleteConfirm.Title = "تایید حذف اطلاعات";
            // 
            // lblDeleteWarning
            // 
            this.lblDeleteWarning.BackColor = System.Drawing.Color.Transparent;
            this.lblDeleteWarning.ForeColor = System.Drawing.Color.FromArgb(185, 28, 28);
            this.lblDeleteWarning.Location = new System.Drawing.Point(16, 48);
            this.lblDeleteWarning.Name = "lblDeleteWarning";
            this.lblDeleteWarning.Opacity = 0;
            this.lblDeleteWarning.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDeleteWarning.Size = new System.Drawing.Size(774, 20);
            this.lblDeleteWarning.TabIndex = 20;
            this.lblDeleteWarning.Text = "هشدار: اطلاعات حذف شده قابل بازگشت نیست. قبل از حذف حتماً نسخه پشتیبان تهیه کنید" +
    ". رمز حذف، رمز ورود اولین کاربر برنامه است.";
            this.lblDeleteWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnDeleteData
            // 
            this.btnDeleteData.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(185, 28, 28);
            this.btnDeleteData.Back_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(200, 38, 38);
            this.btnDeleteData.BackColor = System.Drawing.Color.FromArgb(200, 38, 38);
            this.btnDeleteData.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteData.FlatAppearance.BorderSize = 0;
            this.btnDeleteData.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteData.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.btnDeleteData.Fore_Color_On_Focuse = System.Drawing.Color.White;
            this.btnDeleteData.Fore_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.btnDeleteData.ForeColor = System.Drawing.Color.White;
            this.btnDeleteData.Image_On_Focuse = null;
            this.btnDeleteData.Image_On_Lost_Focuse = null;
            this.btnDeleteData.Location = new System.Drawing.Point(580, 88);
            this.btnDeleteData.Name = "btnDeleteData";
            this.btnDeleteData.Size = new System.Drawing.Size(210, 30);
            this.btnDeleteData.TabIndex = 0;
            this.btnDeleteData.Text = "اطلاعات پاک شود";
            this.btnDeleteData.UseVisualStyleBackColor = false;
            this.btnDeleteData.Click += new System.EventHandler(this.btnDeleteData_Click);
            // 
            // tabPage1
            // 
            this.tabPage1.AutoScroll = true;
            this.tabPage1.AutoScrollMargin = new System.Drawing.Size(0, 12);
            this.tabPage1.BackColor = System.Drawing.Color.FromArgb(243, 245, 248);
            this.tabPage1.Controls.Add(this.cardStoreInfo);
            this.tabPage1.Controls.Add(this.cardFinancial);
            this.tabPage1.Controls.Add(this.cardPaths);
            this.tabPage1.ImageKey = "Tools-3.gif";
            this.tabPage1.Location = new System.Drawing.Point(4, 31);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(852, 567);
            this.tabPage1.TabIndex = 5;
            this.tabPage1.Text = "دیگر امکانات";
            // 
            // cardStoreInfo
            // 
            this.cardStoreInfo.BackColor = System.Drawing.Color.White;
            this.cardStoreInfo.Controls.Add(this.label10);
            this.cardStoreInfo.Controls.Add(this.txtShoppingName);
            this.cardStoreInfo.Controls.Add(this.label21);
            this.cardStoreInfo.Controls.Add(this.txtStoreSubTitelName);
            this.cardStoreInfo.Controls.Add(this.label15);
            this.cardStoreInfo.Controls.Add(this.txtTel);
            this.cardStoreInfo.Controls.Add(this.label14);
            this.cardStoreInfo.Controls.Add(this.txtFax);
            this.cardStoreInfo.Controls.Add(this.label12);
            this.cardStoreInfo.Controls.Add(this.txtShoppingWebSite);
            this.cardStoreInfo.Controls.Add(this.label16);
            this.cardStoreInfo.Controls.Add(this.txtShoppingEmail);
            this.cardStoreInfo.Controls.Add(this.label19);
            this.cardStoreInfo.Controls.Add(this.txtShoppingCodes);
            this.cardStoreInfo.Controls.Add(this.label27);
            this.cardStoreInfo.Controls.Add(this.txtNationalCod);
            this.cardStoreInfo.Controls.Add(this.label11);
            this.cardStoreInfo.Controls.Add(this.txtShoppingPostalCod);
            this.cardStoreInfo.Controls.Add(this.label13);
            this.cardStoreInfo.Controls.Add(this.txtAddress);
            this.cardStoreInfo.Location = new System.Drawing.Point(12, 12);
            this.cardStoreInfo.Name = "cardStoreInfo";
            this.cardStoreInfo.Size = new System.Drawing.Size(806, 310);
            this.cardStoreInfo.TabIndex = 0;
            this.cardStoreInfo.Title = "مشخصات فروشگاه";
            // 
            // label10
            // 
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label10.Location = new System.Drawing.Point(415, 48);
            this.label10.Name = "label10";
            this.label10.Opacity = 0;
            this.label10.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label10.Size = new System.Drawing.Size(375, 20);
            this.label10.TabIndex = 20;
            this.label10.Text = "نام فروشگاه :";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtShoppingName
            // 
            this.txtShoppingName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtShoppingName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtShoppingName.DisableCopyAndPaste = false;
            this.txtShoppingName.DisablePasteString = false;
            this.txtShoppingName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtShoppingName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtShoppingName.Is_Require = false;
            this.txtShoppingName.Location = new System.Drawing.Point(415, 70);
            this.txtShoppingName.Name = "txtShoppingName";
            this.txtShoppingName.NullableText = "";
            this.txtShoppingName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtShoppingName.Size = new System.Drawing.Size(375, 23);
            this.txtShoppingName.TabIndex = 1;
            // 
            // label21
            // 
            this.label21.BackColor = System.Drawing.Color.Transparent;
            this.label21.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label21.Location = new System.Drawing.Point(16, 48);
            this.label21.Name = "label21";
            this.label21.Opacity = 0;
            this.label21.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label21.Size = new System.Drawing.Size(375, 20);
            this.label21.TabIndex = 21;
            this.label21.Text = "متن زیر نام فروشگاه :";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtStoreSubTitelName
            // 
            this.txtStoreSubTitelName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtStoreSubTitelName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtStoreSubTitelName.DisableCopyAndPaste = false;
            this.txtStoreSubTitelName.DisablePasteString = false;
            this.txtStoreSubTitelName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtStoreSubTitelName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtStoreSubTitelName.Is_Require = false;
            this.txtStoreSubTitelName.Location = new System.Drawing.Point(16, 70);
            this.txtStoreSubTitelName.Name = "txtStoreSubTitelName";
            this.txtStoreSubTitelName.NullableText = "";
            this.txtStoreSubTitelName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtStoreSubTitelName.Size = new System.Drawing.Size(375, 23);
            this.txtStoreSubTitelName.TabIndex = 2;
            // 
            // label15
            // 
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label15.Location = new System.Drawing.Point(606, 104);
            this.label15.Name = "label15";
            this.label15.Opacity = 0;
            this.label15.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label15.Size = new System.Drawing.Size(184, 20);
            this.label15.TabIndex = 22;
            this.label15.Text = "تلفن :";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTel
            // 
            this.txtTel.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTel.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTel.DisableCopyAndPaste = false;
            this.txtTel.DisablePasteString = false;
            this.txtTel.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTel.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtTel.Is_Require = false;
            this.txtTel.Location = new System.Drawing.Point(606, 126);
            this.txtTel.Name = "txtTel";
            this.txtTel.NullableText = "";
            this.txtTel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTel.Size = new System.Drawing.Size(184, 23);
            this.txtTel.TabIndex = 3;
            // 
            // label14
            // 
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label14.Location = new System.Drawing.Point(410, 104);
            this.label14.Name = "label14";
            this.label14.Opacity = 0;
            this.label14.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label14.Size = new System.Drawing.Size(184, 20);
            this.label14.TabIndex = 23;
            this.label14.Text = "فکس :";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtFax
            // 
            this.txtFax.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFax.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFax.DisableCopyAndPaste = false;
            this.txtFax.DisablePasteString = false;
            this.txtFax.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtFax.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtFax.Is_Require = false;
            this.txtFax.Location = new System.Drawing.Point(410, 126);
            this.txtFax.Name = "txtFax";
            this.txtFax.NullableText = "";
            this.txtFax.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFax.Size = new System.Drawing.Size(184, 23);
            this.txtFax.TabIndex = 4;
            // 
            // label12
            // 
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label12.Location = new System.Drawing.Point(214, 104);
            this.label12.Name = "label12";
            this.label12.Opacity = 0;
            this.label12.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label12.Size = new System.Drawing.Size(184, 20);
            this.label12.TabIndex = 24;
            this.label12.Text = "وب سایت :";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtShoppingWebSite
            // 
            this.txtShoppingWebSite.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtShoppingWebSite.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtShoppingWebSite.DisableCopyAndPaste = false;
            this.txtShoppingWebSite.DisablePasteString = false;
            this.txtShoppingWebSite.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtShoppingWebSite.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtShoppingWebSite.Is_Require = false;
            this.txtShoppingWebSite.Location = new System.Drawing.Point(214, 126);
            this.txtShoppingWebSite.Name = "txtShoppingWebSite";
            this.txtShoppingWebSite.NullableText = "";
            this.txtShoppingWebSite.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtShoppingWebSite.Size = new System.Drawing.Size(184, 23);
            this.txtShoppingWebSite.TabIndex = 5;
            // 
            // label16
            // 
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label16.Location = new System.Drawing.Point(18, 104);
            this.label16.Name = "label16";
            this.label16.Opacity = 0;
            this.label16.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label16.Size = new System.Drawing.Size(184, 20);
            this.label16.TabIndex = 25;
            this.label16.Text = "ایمیل :";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtShoppingEmail
            // 
            this.txtShoppingEmail.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtShoppingEmail.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtShoppingEmail.DisableCopyAndPaste = false;
            this.txtShoppingEmail.DisablePasteString = false;
            this.txtShoppingEmail.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtShoppingEmail.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtShoppingEmail.Is_Require = false;
            this.txtShoppingEmail.Location = new System.Drawing.Point(18, 126);
            this.txtShoppingEmail.Name = "txtShoppingEmail";
            this.txtShoppingEmail.NullableText = "";
            this.txtShoppingEmail.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtShoppingEmail.Size = new System.Drawing.Size(184, 23);
            this.txtShoppingEmail.TabIndex = 6;
            // 
            // label19
            // 
            this.label19.BackColor = System.Drawing.Color.Transparent;
            this.label19.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label19.Location = new System.Drawing.Point(606, 160);
            this.label19.Name = "label19";
            this.label19.Opacity = 0;
            this.label19.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label19.Size = new System.Drawing.Size(184, 20);
            this.label19.TabIndex = 26;
            this.label19.Text = "کد اقتصادی :";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtShoppingCodes
            // 
            this.txtShoppingCodes.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtShoppingCodes.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtShoppingCodes.DisableCopyAndPaste = false;
            this.txtShoppingCodes.DisablePasteString = false;
            this.txtShoppingCodes.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtShoppingCodes.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtShoppingCodes.Is_Require = false;
            this.txtShoppingCodes.Location = new System.Drawing.Point(606, 182);
            this.txtShoppingCodes.Name = "txtShoppingCodes";
            this.txtShoppingCodes.NullableText = "";
            this.txtShoppingCodes.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtShoppingCodes.Size = new System.Drawing.Size(184, 23);
            this.txtShoppingCodes.TabIndex = 7;
            // 
            // label27
            // 
            this.label27.BackColor = System.Drawing.Color.Transparent;
            this.label27.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label27.Location = new System.Drawing.Point(410, 160);
            this.label27.Name = "label27";
            this.label27.Opacity = 0;
            this.label27.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label27.Size = new System.Drawing.Size(184, 20);
            this.label27.TabIndex = 27;
            this.label27.Text = "کد ملی :";
            this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtNationalCod
            // 
            this.txtNationalCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtNationalCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtNationalCod.DisableCopyAndPaste = false;
            this.txtNationalCod.DisablePasteString = false;
            this.txtNationalCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtNationalCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtNationalCod.Is_Require = false;
            this.txtNationalCod.Location = new System.Drawing.Point(410, 182);
            this.txtNationalCod.Name = "txtNationalCod";
            this.txtNationalCod.NullableText = "";
            this.txtNationalCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtNationalCod.Size = new System.Drawing.Size(184, 23);
            this.txtNationalCod.TabIndex = 8;
            // 
            // label11
            // 
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label11.Location = new System.Drawing.Point(214, 160);
            this.label11.Name = "label11";
            this.label11.Opacity = 0;
            this.label11.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label11.Size = new System.Drawing.Size(184, 20);
            this.label11.TabIndex = 28;
            this.label11.Text = "کد پستی :";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtShoppingPostalCod
            // 
            this.txtShoppingPostalCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtShoppingPostalCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtShoppingPostalCod.DisableCopyAndPaste = false;
            this.txtShoppingPostalCod.DisablePasteString = false;
            this.txtShoppingPostalCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtShoppingPostalCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtShoppingPostalCod.Is_Require = false;
            this.txtShoppingPostalCod.Location = new System.Drawing.Point(214, 182);
            this.txtShoppingPostalCod.Name = "txtShoppingPostalCod";
            this.txtShoppingPostalCod.NullableText = "";
            this.txtShoppingPostalCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtShoppingPostalCod.Size = new System.Drawing.Size(184, 23);
            this.txtShoppingPostalCod.TabIndex = 9;
            // 
            // label13
            // 
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label13.Location = new System.Drawing.Point(16, 216);
            this.label13.Name = "label13";
            this.label13.Opacity = 0;
            this.label13.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label13.Size = new System.Drawing.Size(774, 20);
            this.label13.TabIndex = 29;
            this.label13.Text = "آدرس :";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAddress
            // 
            this.txtAddress.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtAddress.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtAddress.DisableCopyAndPaste = false;
            this.txtAddress.DisablePasteString = false;
            this.txtAddress.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtAddress.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtAddress.Is_Require = false;
            this.txtAddress.Location = new System.Drawing.Point(16, 238);
            this.txtAddress.Multiline = true;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.NullableText = "";
            this.txtAddress.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtAddress.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAddress.Size = new System.Drawing.Size(774, 56);
            this.txtAddress.TabIndex = 10;
            // 
            // cardFinancial
            // 
            this.cardFinancial.BackColor = System.Drawing.Color.White;
            this.cardFinancial.Controls.Add(this.label34);
            this.cardFinancial.Controls.Add(this.txtAccName);
            this.cardFinancial.Controls.Add(this.label35);
            this.cardFinancial.Controls.Add(this.mskSaleMaliAz);
            this.cardFinancial.Controls.Add(this.label36);
            this.cardFinancial.Controls.Add(this.mskSaleMaliTa);
            this.cardFinancial.Controls.Add(this.label28);
            this.cardFinancial.Controls.Add(this.cmbUnitPrice);
            this.cardFinancial.Controls.Add(this.label40);
            this.cardFinancial.Controls.Add(this.txtServerConnectionStringForTotalProduct);
            this.cardFinancial.Location = new System.Drawing.Point(12, 334);
            this.cardFinancial.Name = "cardFinancial";
            this.cardFinancial.Size = new System.Drawing.Size(806, 160);
            this.cardFinancial.TabIndex = 1;
            this.cardFinancial.Title = "دفتر مالی و سرور آمار";
            // 
            // label34
            // 
            this.label34.BackColor = System.Drawing.Color.Transparent;
            this.label34.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label34.Location = new System.Drawing.Point(410, 48);
            this.label34.Name = "label34";
            this.label34.Opacity = 0;
            this.label34.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label34.Size = new System.Drawing.Size(380, 20);
            this.label34.TabIndex = 20;
            this.label34.Text = "نام دفتر :";
            this.label34.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAccName
            // 
            this.txtAccName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtAccName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtAccName.DisableCopyAndPaste = false;
            this.txtAccName.DisablePasteString = false;
            this.txtAccName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtAccName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtAccName.Is_Require = false;
            this.txtAccName.Location = new System.Drawing.Point(410, 70);
            this.txtAccName.Name = "txtAccName";
            this.txtAccName.NullableText = "";
            this.txtAccName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtAccName.Size = new System.Drawing.Size(380, 23);
            this.txtAccName.TabIndex = 0;
            // 
            // label35
            // 
            this.label35.BackColor = System.Drawing.Color.Transparent;
            this.label35.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label35.Location = new System.Drawing.Point(214, 48);
            this.label35.Name = "label35";
            this.label35.Opacity = 0;
            this.label35.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label35.Size = new System.Drawing.Size(184, 20);
            this.label35.TabIndex = 21;
            this.label35.Text = "سال مالی از :";
            this.label35.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mskSaleMaliAz
            // 
            this.mskSaleMaliAz.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskSaleMaliAz.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskSaleMaliAz.English_Date = new System.DateTime(((long)(0)));
            this.mskSaleMaliAz.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskSaleMaliAz.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskSaleMaliAz.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskSaleMaliAz.Location = new System.Drawing.Point(214, 70);
            this.mskSaleMaliAz.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskSaleMaliAz.Masked = ObvaVo.Windows.Forms.Mask.Persian_Date;
            this.mskSaleMaliAz.Name = "mskSaleMaliAz";
            this.mskSaleMaliAz.Persian_Date = null;
            this.mskSaleMaliAz.Size = new System.Drawing.Size(184, 23);
            this.mskSaleMaliAz.TabIndex = 1;
            this.mskSaleMaliAz.Text = "13";
            this.mskSaleMaliAz.YearForMask = 0;
            // 
            // label36
            // 
            this.label36.BackColor = System.Drawing.Color.Transparent;
            this.label36.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label36.Location = new System.Drawing.Point(18, 48);
            this.label36.Name = "label36";
            this.label36.Opacity = 0;
            this.label36.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label36.Size = new System.Drawing.Size(184, 20);
            this.label36.TabIndex = 22;
            this.label36.Text = "سال مالی تا :";
            this.label36.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mskSaleMaliTa
            // 
            this.mskSaleMaliTa.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskSaleMaliTa.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskSaleMaliTa.English_Date = new System.DateTime(((long)(0)));
            this.mskSaleMaliTa.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskSaleMaliTa.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskSaleMaliTa.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskSaleMaliTa.Location = new System.Drawing.Point(18, 70);
            this.mskSaleMaliTa.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskSaleMaliTa.Masked = ObvaVo.Windows.Forms.Mask.Persian_Date;
            this.mskSaleMaliTa.Name = "mskSaleMaliTa";
            this.mskSaleMaliTa.Persian_Date = null;
            this.mskSaleMaliTa.Size = new System.Drawing.Size(184, 23);
            this.mskSaleMaliTa.TabIndex = 2;
            this.mskSaleMaliTa.Text = "13";
            this.mskSaleMaliTa.YearForMask = 0;
            // 
            // label28
            // 
            this.label28.BackColor = System.Drawing.Color.Transparent;
            this.label28.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label28.Location = new System.Drawing.Point(606, 104);
            this.label28.Name = "label28";
            this.label28.Opacity = 0;
            this.label28.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label28.Size = new System.Drawing.Size(184, 20);
            this.label28.TabIndex = 23;
            this.label28.Text = "واحد پول :";
            this.label28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbUnitPrice
            // 
            this.cmbUnitPrice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUnitPrice.FormattingEnabled = true;
            this.cmbUnitPrice.Items.AddRange(new object[] {
            "ریال",
            "تومان"});
            this.cmbUnitPrice.Location = new System.Drawing.Point(606, 126);
            this.cmbUnitPrice.Name = "cmbUnitPrice";
            this.cmbUnitPrice.Size = new System.Drawing.Size(184, 24);
            this.cmbUnitPrice.TabIndex = 3;
            this.cmbUnitPrice.Tag = "تعداد واحد";
            // 
            // label40
            // 
            this.label40.BackColor = System.Drawing.Color.Transparent;
            this.label40.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label40.Location = new System.Drawing.Point(18, 104);
            this.label40.Name = "label40";
            this.label40.Opacity = 0;
            this.label40.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label40.Size = new System.Drawing.Size(576, 20);
            this.label40.TabIndex = 24;
            this.label40.Text = "آدرس سرور آمار :";
            this.label40.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtServerConnectionStringForTotalProduct
            // 
            this.txtServerConnectionStringForTotalProduct.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtServerConnectionStringForTotalProduct.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtServerConnectionStringForTotalProduct.DisableCopyAndPaste = false;
            this.txtServerConnectionStringForTotalProduct.DisablePasteString = false;
            this.txtServerConnectionStringForTotalProduct.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtServerConnectionStringForTotalProduct.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.String;
            this.txtServerConnectionStringForTotalProduct.Is_Require = false;
            this.txtServerConnectionStringForTotalProduct.Location = new System.Drawing.Point(18, 126);
            this.txtServerConnectionStringForTotalProduct.Name = "txtServerConnectionStringForTotalProduct";
            this.txtServerConnectionStringForTotalProduct.NullableText = "";
            this.txtServerConnectionStringForTotalProduct.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtServerConnectionStringForTotalProduct.Size = new System.Drawing.Size(576, 23);
            this.txtServerConnectionStringForTotalProduct.TabIndex = 4;
            // 
            // cardPaths
            // 
            this.cardPaths.BackColor = System.Drawing.Color.White;
            this.cardPaths.Controls.Add(this.label37);
            this.cardPaths.Controls.Add(this.txtAutoBackupPath);
            this.cardPaths.Controls.Add(this.btnSelectAutoBackPath);
            this.cardPaths.Controls.Add(this.label29);
            this.cardPaths.Controls.Add(this.txtWallPaperPath);
            this.cardPaths.Controls.Add(this.btnSelectWallPaperPath);
            this.cardPaths.Controls.Add(this.btnUsers);
            this.cardPaths.Location = new System.Drawing.Point(12, 514);
            this.cardPaths.Name = "cardPaths";
            this.cardPaths.Size = new System.Drawing.Size(806, 222);
            this.cardPaths.TabIndex = 2;
            this.cardPaths.Title = "مسیرها و کاربران";
            // 
            // label37
            // 
            this.label37.BackColor = System.Drawing.Color.Transparent;
            this.label37.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label37.Location = new System.Drawing.Point(16, 48);
            this.label37.Name = "label37";
            this.label37.Opacity = 0;
            this.label37.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label37.Size = new System.Drawing.Size(774, 20);
            this.label37.TabIndex = 20;
            this.label37.Text = "مسیر کپی پشتیبان اتوماتیک :";
            this.label37.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAutoBackupPath
            // 
            this.txtAutoBackupPath.Enabled = false;
            this.txtAutoBackupPath.Location = new System.Drawing.Point(112, 70);
            this.txtAutoBackupPath.Name = "txtAutoBackupPath";
            this.txtAutoBackupPath.ReadOnly = true;
            this.txtAutoBackupPath.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtAutoBackupPath.Size = new System.Drawing.Size(678, 23);
            this.txtAutoBackupPath.TabIndex = 21;
            // 
            // btnSelectAutoBackPath
            // 
            this.btnSelectAutoBackPath.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSelectAutoBackPath.Location = new System.Drawing.Point(16, 68);
            this.btnSelectAutoBackPath.Name = "btnSelectAutoBackPath";
            this.btnSelectAutoBackPath.Size = new System.Drawing.Size(88, 27);
            this.btnSelectAutoBackPath.TabIndex = 0;
            this.btnSelectAutoBackPath.Text = "انتخاب";
            this.btnSelectAutoBackPath.UseVisualStyleBackColor = true;
            this.btnSelectAutoBackPath.Click += new System.EventHandler(this.btnSelectAutoBackPath_Click);
            // 
            // label29
            // 
            this.label29.BackColor = System.Drawing.Color.Transparent;
            this.label29.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label29.Location = new System.Drawing.Point(16, 104);
            this.label29.Name = "label29";
            this.label29.Opacity = 0;
            this.label29.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label29.Size = new System.Drawing.Size(774, 20);
            this.label29.TabIndex = 22;
            this.label29.Text = "مسیر قاب عکس :";
            this.label29.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtWallPaperPath
            // 
            this.txtWallPaperPath.Enabled = false;
            this.txtWallPaperPath.Location = new System.Drawing.Point(112, 126);
            this.txtWallPaperPath.Name = "txtWallPaperPath";
            this.txtWallPaperPath.ReadOnly = true;
            this.txtWallPaperPath.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtWallPaperPath.Size = new System.Drawing.Size(678, 23);
            this.txtWallPaperPath.TabIndex = 23;
            // 
            // btnSelectWallPaperPath
            // 
            this.btnSelectWallPaperPath.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSelectWallPaperPath.Location = new System.Drawing.Point(16, 124);
            this.btnSelectWallPaperPath.Name = "btnSelectWallPaperPath";
            this.btnSelectWallPaperPath.Size = new System.Drawing.Size(88, 27);
            this.btnSelectWallPaperPath.TabIndex = 1;
            this.btnSelectWallPaperPath.Text = "انتخاب";
            this.btnSelectWallPaperPath.UseVisualStyleBackColor = true;
            this.btnSelectWallPaperPath.Click += new System.EventHandler(this.btnSelectWallPaperPath_Click);
            // 
            // btnUsers
            // 
            this.btnUsers.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnUsers.Image = global::BellaVan.Properties.Resources.User_icon32;
            this.btnUsers.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnUsers.Location = new System.Drawing.Point(620, 166);
            this.btnUsers.Name = "btnUsers";
            this.btnUsers.Size = new System.Drawing.Size(170, 40);
            this.btnUsers.TabIndex = 2;
            this.btnUsers.Text = "مدیریت کاربران";
            this.btnUsers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnUsers.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnUsers.UseVisualStyleBackColor = true;
            this.btnUsers.Click += new System.EventHandler(this.btnUsers_Click);
            // 
            // tabFinancialBooks
            // 
            this.tabFinancialBooks.AutoScroll = true;
            this.tabFinancialBooks.AutoScrollMargin = new System.Drawing.Size(0, 12);
            this.tabFinancialBooks.BackColor = System.Drawing.Color.FromArgb(243, 245, 248);
            this.tabFinancialBooks.Controls.Add(this.cardFinancialBooks);
            this.tabFinancialBooks.ImageKey = "Home.png";
            this.tabFinancialBooks.Location = new System.Drawing.Point(4, 31);
            this.tabFinancialBooks.Name = "tabFinancialBooks";
            this.tabFinancialBooks.Padding = new System.Windows.Forms.Padding(3);
            this.tabFinancialBooks.Size = new System.Drawing.Size(852, 567);
            this.tabFinancialBooks.TabIndex = 7;
            this.tabFinancialBooks.Text = "دفتر مالی";
            // 
            // cardFinancialBooks
            // 
            this.cardFinancialBooks.BackColor = System.Drawing.Color.White;
            this.cardFinancialBooks.Controls.Add(this.lblFinancialBooksHint);
            this.cardFinancialBooks.Controls.Add(this.lstFinancialBooks);
            this.cardFinancialBooks.Controls.Add(this.btnCreateFinancialBook);
            this.cardFinancialBooks.Location = new System.Drawing.Point(12, 12);
            this.cardFinancialBooks.Name = "cardFinancialBooks";
            this.cardFinancialBooks.Size = new System.Drawing.Size(806, 360);
            this.cardFinancialBooks.TabIndex = 0;
            this.cardFinancialBooks.Title = "ساخت دفتر مالی";
            // 
            // lblFinancialBooksHint
            // 
            this.lblFinancialBooksHint.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.lblFinancialBooksHint.Location = new System.Drawing.Point(16, 48);
            this.lblFinancialBooksHint.Name = "lblFinancialBooksHint";
            this.lblFinancialBooksHint.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblFinancialBooksHint.Size = new System.Drawing.Size(774, 44);
            this.lblFinancialBooksHint.TabIndex = 0;
            this.lblFinancialBooksHint.Text = "برای هر سال مالی یک دفتر جدا (بانک اطلاعاتی جدا) ساخته می\u200Cشود. وقتی بیش از یک دفتر باشد، هنگام اجرای برنامه فهرست دفترها برای انتخاب باز می\u200Cشود.";
            // 
            // lstFinancialBooks
            // 
            this.lstFinancialBooks.IntegralHeight = false;
            this.lstFinancialBooks.Location = new System.Drawing.Point(16, 98);
            this.lstFinancialBooks.Name = "lstFinancialBooks";
            this.lstFinancialBooks.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lstFinancialBooks.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lstFinancialBooks.Size = new System.Drawing.Size(774, 196);
            this.lstFinancialBooks.TabIndex = 1;
            // 
            // btnCreateFinancialBook
            // 
            this.btnCreateFinancialBook.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCreateFinancialBook.Image = global::BellaVan.Properties.Resources.data_add1;
            this.btnCreateFinancialBook.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCreateFinancialBook.Location = new System.Drawing.Point(590, 304);
            this.btnCreateFinancialBook.Name = "btnCreateFinancialBook";
            this.btnCreateFinancialBook.Size = new System.Drawing.Size(200, 40);
            this.btnCreateFinancialBook.TabIndex = 2;
            this.btnCreateFinancialBook.Text = "ساخت دفتر مالی جدید";
            this.btnCreateFinancialBook.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCreateFinancialBook.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCreateFinancialBook.UseVisualStyleBackColor = true;
            this.btnCreateFinancialBook.Click += new System.EventHandler(this.btnCreateFinancialBook_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.AutoScroll = true;
            this.tabPage2.AutoScrollMargin = new System.Drawing.Size(0, 12);
            this.tabPage2.BackColor = System.Drawing.Color.FromArgb(243, 245, 248);
            this.tabPage2.Controls.Add(this.cardInvoiceItems);
            this.tabPage2.Controls.Add(this.cardInvoiceBehavior);
            this.tabPage2.Controls.Add(this.cardInvoicePricing);
            this.tabPage2.Controls.Add(this.cardInvoiceTax);
            this.tabPage2.Controls.Add(this.cardInvoiceNumberPrint);
            this.tabPage2.Controls.Add(this.cardInvoiceTotals);
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Controls.Add(this.cardTouchInvoice);
            this.tabPage2.Controls.Add(this.pnlAdmin);
            this.tabPage2.Location = new System.Drawing.Point(4, 31);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(852, 567);
            this.tabPage2.TabIndex = 6;
            this.tabPage2.Text = "فاکتور";
            // 
            // cardInvoiceItems
            // 
            this.cardInvoiceItems.BackColor = System.Drawing.Color.White;
            this.cardInvoiceItems.Controls.Add(this.chkSelectDateOfDelivery);
            this.cardInvoiceItems.Controls.Add(this.chkSelectInestallerInSales);
            this.cardInvoiceItems.Controls.Add(this.chkSelectCustomerPropertyInSales);
            this.cardInvoiceItems.Controls.Add(this.chkSelectSerialInInvoice);
            this.cardInvoiceItems.Controls.Add(this.chkSelectDiscountRowInInvoice);
            this.cardInvoiceItems.Controls.Add(this.chkSelectDateOfTsvInRowInvoice);
            this.cardInvoiceItems.Controls.Add(this.chkSelectDifferenteFactoryNameForProduct);
            this.cardInvoiceItems.Controls.Add(this.chkShowProductListWithTypeInModelBox);
            this.cardInvoiceItems.Location = new System.Drawing.Point(12, 12);
            this.cardInvoiceItems.Name = "cardInvoiceItems";
            this.cardInvoiceItems.Size = new System.Drawing.Size(806, 312);
            this.cardInvoiceItems.TabIndex = 0;
            this.cardInvoiceItems.Title = "اقلام و اطلاعات فاکتور";
            // 
            // chkSelectDateOfDelivery
            // 
            this.chkSelectDateOfDelivery.Location = new System.Drawing.Point(16, 48);
            this.chkSelectDateOfDelivery.Name = "chkSelectDateOfDelivery";
            this.chkSelectDateOfDelivery.Size = new System.Drawing.Size(774, 28);
            this.chkSelectDateOfDelivery.TabIndex = 0;
            this.chkSelectDateOfDelivery.Text = "ثبت تاریخ تحویل در صدور فاکتور فروش و پیش فاکتور فعال باشد";
            this.chkSelectDateOfDelivery.UseVisualStyleBackColor = true;
            // 
            // chkSelectInestallerInSales
            // 
            this.chkSelectInestallerInSales.Location = new System.Drawing.Point(16, 80);
            this.chkSelectInestallerInSales.Name = "chkSelectInestallerInSales";
            this.chkSelectInestallerInSales.Size = new System.Drawing.Size(774, 28);
            this.chkSelectInestallerInSales.TabIndex = 1;
            this.chkSelectInestallerInSales.Text = "انتخاب نصاب در فاکتور فروش و پیش فاکتور فعال باشد";
            this.chkSelectInestallerInSales.UseVisualStyleBackColor = true;
            // 
            // chkSelectCustomerPropertyInSales
            // 
            this.chkSelectCustomerPropertyInSales.Location = new System.Drawing.Point(16, 112);
            this.chkSelectCustomerPropertyInSales.Name = "chkSelectCustomerPropertyInSales";
            this.chkSelectCustomerPropertyInSales.Size = new System.Drawing.Size(774, 28);
            this.chkSelectCustomerPropertyInSales.TabIndex = 2;
            this.chkSelectCustomerPropertyInSales.Text = "ثبت مشخصات خریدار در فاکتور فروش";
            this.chkSelectCustomerPropertyInSales.UseVisualStyleBackColor = true;
            // 
            // chkSelectSerialInInvoice
            // 
            this.chkSelectSerialInInvoice.Location = new System.Drawing.Point(16, 144);
            this.chkSelectSerialInInvoice.Name = "chkSelectSerialInInvoice";
            this.chkSelectSerialInInvoice.Size = new System.Drawing.Size(774, 28);
            this.chkSelectSerialInInvoice.TabIndex = 3;
            this.chkSelectSerialInInvoice.Text = "ثبت سریال نامبر کالا در هنگام صدور فاکتور";
            this.chkSelectSerialInInvoice.UseVisualStyleBackColor = true;
            // 
            // chkSelectDiscountRowInInvoice
            // 
            this.chkSelectDiscountRowInInvoice.Location = new System.Drawing.Point(16, 176);
            this.chkSelectDiscountRowInInvoice.Name = "chkSelectDiscountRowInInvoice";
            this.chkSelectDiscountRowInInvoice.Size = new System.Drawing.Size(774, 28);
            this.chkSelectDiscountRowInInvoice.TabIndex = 4;
            this.chkSelectDiscountRowInInvoice.Text = "ثبت درصد تخفیف برای هر کالا به صورت جداگانه در هنگام صدور فاکتور";
            this.chkSelectDiscountRowInInvoice.UseVisualStyleBackColor = true;
            // 
            // chkSelectDateOfTsvInRowInvoice
            // 
            this.chkSelectDateOfTsvInRowInvoice.Location = new System.Drawing.Point(16, 208);
            this.chkSelectDateOfTsvInRowInvoice.Name = "chkSelectDateOfTsvInRowInvoice";
            this.chkSelectDateOfTsvInRowInvoice.Size = new System.Drawing.Size(774, 28);
            this.chkSelectDateOfTsvInRowInvoice.TabIndex = 5;
            this.chkSelectDateOfTsvInRowInvoice.Text = "ثبت مدت زمان تسویه برای هر کالا در صدور فاکتور";
            this.chkSelectDateOfTsvInRowInvoice.UseVisualStyleBackColor = true;
            // 
            // chkSelectDifferenteFactoryNameForProduct
            // 
            this.chkSelectDifferenteFactoryNameForProduct.Location = new System.Drawing.Point(16, 240);
            this.chkSelectDifferenteFactoryNameForProduct.Name = "chkSelectDifferenteFactoryNameForProduct";
            this.chkSelectDifferenteFactoryNameForProduct.Size = new System.Drawing.Size(774, 28);
            this.chkSelectDifferenteFactoryNameForProduct.TabIndex = 6;
            this.chkSelectDifferenteFactoryNameForProduct.Text = "در هنگام صدور فاکتور امکان انتخاب نام شرکت\u200C(کارخانه) برای هر کالا به صورت مستقل" +
    " وجود داشته باشد";
            this.chkSelectDifferenteFactoryNameForProduct.UseVisualStyleBackColor = true;
            // 
            // chkShowProductListWithTypeInModelBox
            // 
            this.chkShowProductListWithTypeInModelBox.Location = new System.Drawing.Point(16, 272);
            this.chkShowProductListWithTypeInModelBox.Name = "chkShowProductListWithTypeInModelBox";
            this.chkShowProductListWithTypeInModelBox.Size = new System.Drawing.Size(774, 28);
            this.chkShowProductListWithTypeInModelBox.TabIndex = 7;
            this.chkShowProductListWithTypeInModelBox.Text = "نمایش لیست کالا هنگام تایپ در مدل کالا";
            this.chkShowProductListWithTypeInModelBox.UseVisualStyleBackColor = true;
            // 
            // cardInvoiceBehavior
            // 
            this.cardInvoiceBehavior.BackColor = System.Drawing.Color.White;
            this.cardInvoiceBehavior.Controls.Add(this.chkShowSuccedMessageAfterSaveOdeEdit);
            this.cardInvoiceBehavior.Controls.Add(this.chkClosFormAfterSaveData);
            this.cardInvoiceBehavior.Controls.Add(this.chkUseBarCodeDeviceInBuye);
            this.cardInvoiceBehavior.Controls.Add(this.chkUseBarCodeDeviceInSales);
            this.cardInvoiceBehavior.Location = new System.Drawing.Point(12, 336);
            this.cardInvoiceBehavior.Name = "cardInvoiceBehavior";
            this.cardInvoiceBehavior.Size = new System.Drawing.Size(806, 184);
            this.cardInvoiceBehavior.TabIndex = 1;
            this.cardInvoiceBehavior.Title = "ثبت سند و بارکد خوان";
            // 
            // chkShowSuccedMessageAfterSaveOdeEdit
            // 
            this.chkShowSuccedMessageAfterSaveOdeEdit.Location = new System.Drawing.Point(16, 48);
            this.chkShowSuccedMessageAfterSaveOdeEdit.Name = "chkShowSuccedMessageAfterSaveOdeEdit";
            this.chkShowSuccedMessageAfterSaveOdeEdit.Size = new System.Drawing.Size(774, 28);
            this.chkShowSuccedMessageAfterSaveOdeEdit.TabIndex = 0;
            this.chkShowSuccedMessageAfterSaveOdeEdit.Text = "نمایش پیغام در صورت موفقیت آمیز بودن ثبت سند";
            this.chkShowSuccedMessageAfterSaveOdeEdit.UseVisualStyleBackColor = true;
            // 
            // chkClosFormAfterSaveData
            // 
            this.chkClosFormAfterSaveData.Location = new System.Drawing.Point(16, 80);
            this.chkClosFormAfterSaveData.Name = "chkClosFormAfterSaveData";
            this.chkClosFormAfterSaveData.Size = new System.Drawing.Size(774, 28);
            this.chkClosFormAfterSaveData.TabIndex = 1;
            this.chkClosFormAfterSaveData.Tag = "";
            this.chkClosFormAfterSaveData.Text = "پس از ثبت اطلاعات پنجره بسته شود";
            this.chkClosFormAfterSaveData.UseVisualStyleBackColor = true;
            // 
            // chkUseBarCodeDeviceInBuye
            // 
            this.chkUseBarCodeDeviceInBuye.Location = new System.Drawing.Point(16, 112);
            this.chkUseBarCodeDeviceInBuye.Name = "chkUseBarCodeDeviceInBuye";
            this.chkUseBarCodeDeviceInBuye.Size = new System.Drawing.Size(774, 28);
            this.chkUseBarCodeDeviceInBuye.TabIndex = 2;
            this.chkUseBarCodeDeviceInBuye.Text = "استفاده از دستگاه بارکد خوان در هنگام فاکتور خرید";
            this.chkUseBarCodeDeviceInBuye.UseVisualStyleBackColor = true;
            // 
            // chkUseBarCodeDeviceInSales
            // 
            this.chkUseBarCodeDeviceInSales.Location = new System.Drawing.Point(16, 144);
            this.chkUseBarCodeDeviceInSales.Name = "chkUseBarCodeDeviceInSales";
            this.chkUseBarCodeDeviceInSales.Size = new System.Drawing.Size(774, 28);
            this.chkUseBarCodeDeviceInSales.TabIndex = 3;
            this.chkUseBarCodeDeviceInSales.Tag = "";
            this.chkUseBarCodeDeviceInSales.Text = "استفاده از دستگاه بارکد خوان در هنگام فاکتور فروش";
            this.chkUseBarCodeDeviceInSales.UseVisualStyleBackColor = true;
            // 
            // cardInvoicePricing
            // 
            this.cardInvoicePricing.BackColor = System.Drawing.Color.White;
            this.cardInvoicePricing.Controls.Add(this.label30);
            this.cardInvoicePricing.Controls.Add(this.cmbTypeOfShowUnitPriceInSales);
            this.cardInvoicePricing.Controls.Add(this.label26);
            this.cardInvoicePricing.Controls.Add(this.cmbSelectSalesManInSales);
            this.cardInvoicePricing.Controls.Add(this.label33);
            this.cardInvoicePricing.Controls.Add(this.cmbCalculateProductDiscountInSalesFromTblProduct);
            this.cardInvoicePricing.Location = new System.Drawing.Point(12, 532);
            this.cardInvoicePricing.Name = "cardInvoicePricing";
            this.cardInvoicePricing.Size = new System.Drawing.Size(806, 160);
            this.cardInvoicePricing.TabIndex = 2;
            this.cardInvoicePricing.Title = "قیمت، تخفیف و کارشناس فروش";
            // 
            // label30
            // 
            this.label30.BackColor = System.Drawing.Color.Transparent;
            this.label30.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label30.Location = new System.Drawing.Point(415, 48);
            this.label30.Name = "label30";
            this.label30.Opacity = 0;
            this.label30.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label30.Size = new System.Drawing.Size(375, 20);
            this.label30.TabIndex = 20;
            this.label30.Text = "نمایش قیمت فروش در صدور فاکتور بر اساس :";
            this.label30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbTypeOfShowUnitPriceInSales
            // 
            this.cmbTypeOfShowUnitPriceInSales.FormattingEnabled = true;
            this.cmbTypeOfShowUnitPriceInSales.Items.AddRange(new object[] {
            "غیر فعال باشد",
            "آخرین فروش",
            "آخرین فروش به شخص",
            "فروش تکی",
            "فروش همکاری",
            "فروش عمده",
            "نمایندگی",
            "افزایش قیمت نسبت به آخرین خرید(مبلغی)",
            "افزایش قیمت نسبت به آخرین خرید(درصدی)"});
            this.cmbTypeOfShowUnitPriceInSales.Location = new System.Drawing.Point(415, 70);
            this.cmbTypeOfShowUnitPriceInSales.Name = "cmbTypeOfShowUnitPriceInSales";
            this.cmbTypeOfShowUnitPriceInSales.Size = new System.Drawing.Size(375, 24);
            this.cmbTypeOfShowUnitPriceInSales.TabIndex = 0;
            // 
            // label26
            // 
            this.label26.BackColor = System.Drawing.Color.Transparent;
            this.label26.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label26.Location = new System.Drawing.Point(16, 48);
            this.label26.Name = "label26";
            this.label26.Opacity = 0;
            this.label26.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label26.Size = new System.Drawing.Size(375, 20);
            this.label26.TabIndex = 21;
            this.label26.Text = "انتخاب کارشناس فروش :";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbSelectSalesManInSales
            // 
            this.cmbSelectSalesManInSales.FormattingEnabled = true;
            this.cmbSelectSalesManInSales.Items.AddRange(new object[] {
            "غیر فعال باشد",
            "در ابتدای فاکتور فقط یکبار",
            "در ازای انتخاب هر  ردیف کالا نام کارشناس سوال شود"});
            this.cmbSelectSalesManInSales.Location = new System.Drawing.Point(16, 70);
            this.cmbSelectSalesManInSales.Name = "cmbSelectSalesManInSales";
            this.cmbSelectSalesManInSales.Size = new System.Drawing.Size(375, 24);
            this.cmbSelectSalesManInSales.TabIndex = 1;
            // 
            // label33
            // 
            this.label33.BackColor = System.Drawing.Color.Transparent;
            this.label33.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label33.Location = new System.Drawing.Point(16, 104);
            this.label33.Name = "label33";
            this.label33.Opacity = 0;
            this.label33.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label33.Size = new System.Drawing.Size(774, 20);
            this.label33.TabIndex = 22;
            this.label33.Text = "محاسبه تخفیف کالا در هنگام فروش بر اساس مبلغ تعیین شده در معرفی کالا :";
            this.label33.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label33.Click += new System.EventHandler(this.label33_Click);
            // 
            // cmbCalculateProductDiscountInSalesFromTblProduct
            // 
            this.cmbCalculateProductDiscountInSalesFromTblProduct.FormattingEnabled = true;
            this.cmbCalculateProductDiscountInSalesFromTblProduct.Items.AddRange(new object[] {
            "غیر فعال باشد",
            "بر اساس درصد",
            "بر اساس مبلغ"});
            this.cmbCalculateProductDiscountInSalesFromTblProduct.Location = new System.Drawing.Point(415, 126);
            this.cmbCalculateProductDiscountInSalesFromTblProduct.Name = "cmbCalculateProductDiscountInSalesFromTblProduct";
            this.cmbCalculateProductDiscountInSalesFromTblProduct.Size = new System.Drawing.Size(375, 24);
            this.cmbCalculateProductDiscountInSalesFromTblProduct.TabIndex = 2;
            // 
            // cardInvoiceTax
            // 
            this.cardInvoiceTax.BackColor = System.Drawing.Color.White;
            this.cardInvoiceTax.Controls.Add(this.chkSelectTaxInSales);
            this.cardInvoiceTax.Controls.Add(this.label25);
            this.cardInvoiceTax.Controls.Add(this.mnuTax);
            this.cardInvoiceTax.Controls.Add(this.label24);
            this.cardInvoiceTax.Controls.Add(this.mnuTaxCity);
            this.cardInvoiceTax.Controls.Add(this.chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane);
            this.cardInvoiceTax.Location = new System.Drawing.Point(12, 712);
            this.cardInvoiceTax.Name = "cardInvoiceTax";
            this.cardInvoiceTax.Size = new System.Drawing.Size(806, 164);
            this.cardInvoiceTax.TabIndex = 3;
            this.cardInvoiceTax.Title = "مالیات و ارزش افزوده";
            // 
            // chkSelectTaxInSales
            // 
            this.chkSelectTaxInSales.Location = new System.Drawing.Point(16, 48);
            this.chkSelectTaxInSales.Name = "chkSelectTaxInSales";
            this.chkSelectTaxInSales.Size = new System.Drawing.Size(774, 28);
            this.chkSelectTaxInSales.TabIndex = 0;
            this.chkSelectTaxInSales.Text = "ثبت عوارض و ارزش افزوده در فاکتور فروش";
            this.chkSelectTaxInSales.UseVisualStyleBackColor = true;
            this.chkSelectTaxInSales.CheckedChanged += new System.EventHandler(this.chkSelectTaxInSales_CheckedChanged);
            // 
            // label25
            // 
            this.label25.BackColor = System.Drawing.Color.Transparent;
            this.label25.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label25.Location = new System.Drawing.Point(600, 86);
            this.label25.Name = "label25";
            this.label25.Opacity = 0;
            this.label25.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label25.Size = new System.Drawing.Size(190, 24);
            this.label25.TabIndex = 20;
            this.label25.Text = "درصد ارزش افزوده :";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mnuTax
            // 
            this.mnuTax.DecimalPlaces = 1;
            this.mnuTax.Enabled = false;
            this.mnuTax.Location = new System.Drawing.Point(510, 86);
            this.mnuTax.Name = "mnuTax";
            this.mnuTax.Size = new System.Drawing.Size(84, 23);
            this.mnuTax.TabIndex = 1;
            // 
            // label24
            // 
            this.label24.BackColor = System.Drawing.Color.Transparent;
            this.label24.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label24.Location = new System.Drawing.Point(300, 86);
            this.label24.Name = "label24";
            this.label24.Opacity = 0;
            this.label24.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label24.Size = new System.Drawing.Size(190, 24);
            this.label24.TabIndex = 21;
            this.label24.Text = "درصد عوارض شهرداری :";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mnuTaxCity
            // 
            this.mnuTaxCity.DecimalPlaces = 1;
            this.mnuTaxCity.Enabled = false;
            this.mnuTaxCity.Location = new System.Drawing.Point(210, 86);
            this.mnuTaxCity.Name = "mnuTaxCity";
            this.mnuTaxCity.Size = new System.Drawing.Size(84, 23);
            this.mnuTaxCity.TabIndex = 2;
            // 
            // chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane
            // 
            this.chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane.Location = new System.Drawing.Point(16, 122);
            this.chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane.Name = "chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane";
            this.chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane.Size = new System.Drawing.Size(774, 28);
            this.chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane.TabIndex = 3;
            this.chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane.Text = "ارزش افزوده از مبلغ فی کسر گردد و جداگانه محاسبه شود";
            this.chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane.UseVisualStyleBackColor = true;
            // 
            // cardInvoiceNumberPrint
            // 
            this.cardInvoiceNumberPrint.BackColor = System.Drawing.Color.White;
            this.cardInvoiceNumberPrint.Controls.Add(this.chkEntryFactorNumberSalesByUser);
            this.cardInvoiceNumberPrint.Controls.Add(this.chkEntryFactorNumberBuyeByUser);
            this.cardInvoiceNumberPrint.Controls.Add(this.chkEntryFactorNumberInPayReceipt);
            this.cardInvoiceNumberPrint.Controls.Add(this.chkShowPrintDialogInInvoiceSale);
            this.cardInvoiceNumberPrint.Controls.Add(this.label31);
            this.cardInvoiceNumberPrint.Controls.Add(this.txtInvoiceSalesPrintCount);
            this.cardInvoiceNumberPrint.Controls.Add(this.label32);
            this.cardInvoiceNumberPrint.Location = new System.Drawing.Point(12, 888);
            this.cardInvoiceNumberPrint.Name = "cardInvoiceNumberPrint";
            this.cardInvoiceNumberPrint.Size = new System.Drawing.Size(806, 222);
            this.cardInvoiceNumberPrint.TabIndex = 4;
            this.cardInvoiceNumberPrint.Title = "شماره فاکتور و چاپ";
            // 
            // chkEntryFactorNumberSalesByUser
            // 
            this.chkEntryFactorNumberSalesByUser.Location = new System.Drawing.Point(16, 48);
            this.chkEntryFactorNumberSalesByUser.Name = "chkEntryFactorNumberSalesByUser";
            this.chkEntryFactorNumberSalesByUser.Size = new System.Drawing.Size(774, 28);
            this.chkEntryFactorNumberSalesByUser.TabIndex = 0;
            this.chkEntryFactorNumberSalesByUser.Text = "تغییر شماره فاکتور فروش در هنگام فروش";
            this.chkEntryFactorNumberSalesByUser.UseVisualStyleBackColor = true;
            // 
            // chkEntryFactorNumberBuyeByUser
            // 
            this.chkEntryFactorNumberBuyeByUser.Location = new System.Drawing.Point(16, 80);
            this.chkEntryFactorNumberBuyeByUser.Name = "chkEntryFactorNumberBuyeByUser";
            this.chkEntryFactorNumberBuyeByUser.Size = new System.Drawing.Size(774, 28);
            this.chkEntryFactorNumberBuyeByUser.TabIndex = 1;
            this.chkEntryFactorNumberBuyeByUser.Tag = "";
            this.chkEntryFactorNumberBuyeByUser.Text = "تغییر شماره فاکتور خرید در هنگام خرید";
            this.chkEntryFactorNumberBuyeByUser.UseVisualStyleBackColor = true;
            // 
            // chkEntryFactorNumberInPayReceipt
            // 
            this.chkEntryFactorNumberInPayReceipt.Location = new System.Drawing.Point(16, 112);
            this.chkEntryFactorNumberInPayReceipt.Name = "chkEntryFactorNumberInPayReceipt";
            this.chkEntryFactorNumberInPayReceipt.Size = new System.Drawing.Size(774, 28);
            this.chkEntryFactorNumberInPayReceipt.TabIndex = 2;
            this.chkEntryFactorNumberInPayReceipt.Text = "ثبت شماره فاکتور در هنگام دریافت و پرداخت";
            this.chkEntryFactorNumberInPayReceipt.UseVisualStyleBackColor = true;
            // 
            // chkShowPrintDialogInInvoiceSale
            // 
            this.chkShowPrintDialogInInvoiceSale.Location = new System.Drawing.Point(16, 144);
            this.chkShowPrintDialogInInvoiceSale.Name = "chkShowPrintDialogInInvoiceSale";
            this.chkShowPrintDialogInInvoiceSale.Size = new System.Drawing.Size(774, 28);
            this.chkShowPrintDialogInInvoiceSale.TabIndex = 3;
            this.chkShowPrintDialogInInvoiceSale.Text = "مشاهده پیش نمایش فاکتور فروش قبل از چاپ";
            this.chkShowPrintDialogInInvoiceSale.UseVisualStyleBackColor = true;
            this.chkShowPrintDialogInInvoiceSale.CheckedChanged += new System.EventHandler(this.chkShowPrintDialogInInvoiceSale_CheckedChanged);
            // 
            // label31
            // 
            this.label31.BackColor = System.Drawing.Color.Transparent;
            this.label31.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label31.Location = new System.Drawing.Point(600, 182);
            this.label31.Name = "label31";
            this.label31.Opacity = 0;
            this.label31.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label31.Size = new System.Drawing.Size(190, 24);
            this.label31.TabIndex = 20;
            this.label31.Text = "تعداد چاپ فاکتور فروش :";
            this.label31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtInvoiceSalesPrintCount
            // 
            this.txtInvoiceSalesPrintCount.Enabled = false;
            this.txtInvoiceSalesPrintCount.Location = new System.Drawing.Point(520, 182);
            this.txtInvoiceSalesPrintCount.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.txtInvoiceSalesPrintCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtInvoiceSalesPrintCount.Name = "txtInvoiceSalesPrintCount";
            this.txtInvoiceSalesPrintCount.Size = new System.Drawing.Size(74, 23);
            this.txtInvoiceSalesPrintCount.TabIndex = 4;
            this.txtInvoiceSalesPrintCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label32
            // 
            this.label32.BackColor = System.Drawing.Color.Transparent;
            this.label32.Location = new System.Drawing.Point(16, 182);
            this.label32.Name = "label32";
            this.label32.Opacity = 0;
            this.label32.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label32.Size = new System.Drawing.Size(88, 18);
            this.label32.TabIndex = 21;
            this.label32.Text = "----------------";
            this.label32.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label32.Visible = false;
            // 
            // cardInvoiceTotals
            // 
            this.cardInvoiceTotals.BackColor = System.Drawing.Color.White;
            this.cardInvoiceTotals.Controls.Add(this.chkShowInvoiceTotalDiscount);
            this.cardInvoiceTotals.Controls.Add(this.chkShowInvoiceShipping);
            this.cardInvoiceTotals.Controls.Add(this.chkShowInvoicePrePay);
            this.cardInvoiceTotals.Location = new System.Drawing.Point(12, 1122);
            this.cardInvoiceTotals.Name = "cardInvoiceTotals";
            this.cardInvoiceTotals.Size = new System.Drawing.Size(806, 160);
            this.cardInvoiceTotals.TabIndex = 5;
            this.cardInvoiceTotals.Title = "آیتم\u200Cهای جمع فاکتور";
            // 
            // chkShowInvoiceTotalDiscount
            // 
            this.chkShowInvoiceTotalDiscount.Location = new System.Drawing.Point(16, 48);
            this.chkShowInvoiceTotalDiscount.Name = "chkShowInvoiceTotalDiscount";
            this.chkShowInvoiceTotalDiscount.Size = new System.Drawing.Size(774, 28);
            this.chkShowInvoiceTotalDiscount.TabIndex = 0;
            this.chkShowInvoiceTotalDiscount.Text = "نمایش تخفیف کلی در فاکتور";
            this.chkShowInvoiceTotalDiscount.UseVisualStyleBackColor = true;
            // 
            // chkShowInvoiceShipping
            // 
            this.chkShowInvoiceShipping.Location = new System.Drawing.Point(16, 80);
            this.chkShowInvoiceShipping.Name = "chkShowInvoiceShipping";
            this.chkShowInvoiceShipping.Size = new System.Drawing.Size(774, 28);
            this.chkShowInvoiceShipping.TabIndex = 1;
            this.chkShowInvoiceShipping.Text = "نمایش حمل و نقل در فاکتور";
            this.chkShowInvoiceShipping.UseVisualStyleBackColor = true;
            // 
            // chkShowInvoicePrePay
            // 
            this.chkShowInvoicePrePay.Location = new System.Drawing.Point(16, 112);
            this.chkShowInvoicePrePay.Name = "chkShowInvoicePrePay";
            this.chkShowInvoicePrePay.Size = new System.Drawing.Size(774, 28);
            this.chkShowInvoicePrePay.TabIndex = 2;
            this.chkShowInvoicePrePay.Text = "نمایش بیعانه در فاکتور";
            this.chkShowInvoicePrePay.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Controls.Add(this.chkRapidSales);
            this.groupBox1.Controls.Add(this.cuRapidSalecustomerselect);
            this.groupBox1.Location = new System.Drawing.Point(421, 1294);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(397, 147);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.Title = "فروش سریع";
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // chkRapidSales
            // 
            this.chkRapidSales.Location = new System.Drawing.Point(16, 48);
            this.chkRapidSales.Name = "chkRapidSales";
            this.chkRapidSales.Size = new System.Drawing.Size(365, 28);
            this.chkRapidSales.TabIndex = 0;
            this.chkRapidSales.Text = "فروش سریع فعال باشد";
            this.chkRapidSales.UseVisualStyleBackColor = true;
            this.chkRapidSales.CheckedChanged += new System.EventHandler(this.chkRapidSales_CheckedChanged);
            // 
            // cuRapidSalecustomerselect
            // 
            this.cuRapidSalecustomerselect.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.cuRapidSalecustomerselect.CausesValidation = false;
            this.cuRapidSalecustomerselect.CustomerCodeHeader = "کد شخص  :";
            this.cuRapidSalecustomerselect.Enabled = false;
            this.cuRapidSalecustomerselect.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cuRapidSalecustomerselect.Location = new System.Drawing.Point(16, 82);
            this.cuRapidSalecustomerselect.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cuRapidSalecustomerselect.Name = "cuRapidSalecustomerselect";
            this.cuRapidSalecustomerselect.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cuRapidSalecustomerselect.Size = new System.Drawing.Size(365, 53);
            this.cuRapidSalecustomerselect.TabIndex = 1;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.White;
            this.groupBox2.Controls.Add(this.lblOnlineSalesHint);
            this.groupBox2.Controls.Add(this.ucCustomerForOnlineSales);
            this.groupBox2.Location = new System.Drawing.Point(12, 1294);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(397, 147);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.Title = "شخص پیش فرض جهت فروش آنلاین";
            // 
            // lblOnlineSalesHint
            // 
            this.lblOnlineSalesHint.BackColor = System.Drawing.Color.Transparent;
            this.lblOnlineSalesHint.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblOnlineSalesHint.ForeColor = System.Drawing.Color.FromArgb(107, 114, 128);
            this.lblOnlineSalesHint.Location = new System.Drawing.Point(16, 48);
            this.lblOnlineSalesHint.Name = "lblOnlineSalesHint";
            this.lblOnlineSalesHint.Opacity = 0;
            this.lblOnlineSalesHint.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblOnlineSalesHint.Size = new System.Drawing.Size(365, 28);
            this.lblOnlineSalesHint.TabIndex = 20;
            this.lblOnlineSalesHint.Text = "در صورت خالی بودن کد شخص، شخص پیش فرضی ثبت نمی شود.";
            this.lblOnlineSalesHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ucCustomerForOnlineSales
            // 
            this.ucCustomerForOnlineSales.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucCustomerForOnlineSales.CausesValidation = false;
            this.ucCustomerForOnlineSales.CustomerCodeHeader = "کد شخص  :";
            this.ucCustomerForOnlineSales.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucCustomerForOnlineSales.Location = new System.Drawing.Point(16, 82);
            this.ucCustomerForOnlineSales.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucCustomerForOnlineSales.Name = "ucCustomerForOnlineSales";
            this.ucCustomerForOnlineSales.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucCustomerForOnlineSales.Size = new System.Drawing.Size(365, 53);
            this.ucCustomerForOnlineSales.TabIndex = 0;
            // 
            // cardTouchInvoice
            // 
            this.cardTouchInvoice.BackColor = System.Drawing.Color.White;
            this.cardTouchInvoice.Controls.Add(this.label42);
            this.cardTouchInvoice.Controls.Add(this.cmbInvoiceMode);
            this.cardTouchInvoice.Controls.Add(this.chkAskCustomerMobile);
            this.cardTouchInvoice.Controls.Add(this.lblTouchInvoiceHint);
            this.cardTouchInvoice.Location = new System.Drawing.Point(12, 1453);
            this.cardTouchInvoice.Name = "cardTouchInvoice";
            this.cardTouchInvoice.Size = new System.Drawing.Size(806, 136);
            this.cardTouchInvoice.TabIndex = 7;
            this.cardTouchInvoice.Title = "نوع فاکتور فروش و فروش تاچ";
            // 
            // label42
            // 
            this.label42.BackColor = System.Drawing.Color.Transparent;
            this.label42.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label42.Location = new System.Drawing.Point(415, 48);
            this.label42.Name = "label42";
            this.label42.Opacity = 0;
            this.label42.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label42.Size = new System.Drawing.Size(375, 20);
            this.label42.TabIndex = 20;
            this.label42.Text = "نوع فاکتور فروش :";
            this.label42.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbInvoiceMode
            // 
            this.cmbInvoiceMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInvoiceMode.FormattingEnabled = true;
            this.cmbInvoiceMode.Items.AddRange(new object[] {
            "معمولی (فرم فاکتور فروش فعلی)",
            "تاچ (صفحه فروش لمسی - چند فاکتور هم\u200Cزمان)"});
            this.cmbInvoiceMode.Location = new System.Drawing.Point(415, 70);
            this.cmbInvoiceMode.Name = "cmbInvoiceMode";
            this.cmbInvoiceMode.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cmbInvoiceMode.Size = new System.Drawing.Size(375, 24);
            this.cmbInvoiceMode.TabIndex = 0;
            // 
            // chkAskCustomerMobile
            // 
            this.chkAskCustomerMobile.Location = new System.Drawing.Point(16, 68);
            this.chkAskCustomerMobile.Name = "chkAskCustomerMobile";
            this.chkAskCustomerMobile.Size = new System.Drawing.Size(375, 28);
            this.chkAskCustomerMobile.TabIndex = 1;
            this.chkAskCustomerMobile.Text = "دریافت شماره موبایل مشتری در فروش تاچ";
            this.chkAskCustomerMobile.UseVisualStyleBackColor = true;
            // 
            // lblTouchInvoiceHint
            // 
            this.lblTouchInvoiceHint.BackColor = System.Drawing.Color.Transparent;
            this.lblTouchInvoiceHint.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTouchInvoiceHint.ForeColor = System.Drawing.Color.FromArgb(107, 114, 128);
            this.lblTouchInvoiceHint.Location = new System.Drawing.Point(16, 104);
            this.lblTouchInvoiceHint.Name = "lblTouchInvoiceHint";
            this.lblTouchInvoiceHint.Opacity = 0;
            this.lblTouchInvoiceHint.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTouchInvoiceHint.Size = new System.Drawing.Size(774, 20);
            this.lblTouchInvoiceHint.TabIndex = 21;
            this.lblTouchInvoiceHint.Text = "این دو تنظیم فقط روی همین کامپیوتر ذخیره می شوند.";
            this.lblTouchInvoiceHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlAdmin
            // 
            this.pnlAdmin.BackColor = System.Drawing.Color.White;
            this.pnlAdmin.Controls.Add(this.chkCreateUserOnCreateStore);
            this.pnlAdmin.Controls.Add(this.chkEachStoreOnlyEditOwnData);
            this.pnlAdmin.Controls.Add(this.chkEachStoreUseOwnFactor);
            this.pnlAdmin.Location = new System.Drawing.Point(12, 1601);
            this.pnlAdmin.Name = "pnlAdmin";
            this.pnlAdmin.Size = new System.Drawing.Size(806, 152);
            this.pnlAdmin.TabIndex = 8;
            this.pnlAdmin.Title = "دفاتر فروش";
            // 
            // chkCreateUserOnCreateStore
            // 
            this.chkCreateUserOnCreateStore.Location = new System.Drawing.Point(16, 48);
            this.chkCreateUserOnCreateStore.Name = "chkCreateUserOnCreateStore";
            this.chkCreateUserOnCreateStore.Size = new System.Drawing.Size(774, 28);
            this.chkCreateUserOnCreateStore.TabIndex = 0;
            this.chkCreateUserOnCreateStore.Text = "در هنگام ایجاد دفتر فروش ، نام کاربری به صورت اتوماتیک ایجاد شود";
            this.chkCreateUserOnCreateStore.UseVisualStyleBackColor = true;
            // 
            // chkEachStoreOnlyEditOwnData
            // 
            this.chkEachStoreOnlyEditOwnData.Location = new System.Drawing.Point(16, 80);
            this.chkEachStoreOnlyEditOwnData.Name = "chkEachStoreOnlyEditOwnData";
            this.chkEachStoreOnlyEditOwnData.Size = new System.Drawing.Size(774, 28);
            this.chkEachStoreOnlyEditOwnData.TabIndex = 1;
            this.chkEachStoreOnlyEditOwnData.Text = "هر دفتر فروش فقط بتواند اطلاعات مربوط به خودش را اصلاح نماید";
            this.chkEachStoreOnlyEditOwnData.UseVisualStyleBackColor = true;
            // 
            // chkEachStoreUseOwnFactor
            // 
            this.chkEachStoreUseOwnFactor.Location = new System.Drawing.Point(16, 112);
            this.chkEachStoreUseOwnFactor.Name = "chkEachStoreUseOwnFactor";
            this.chkEachStoreUseOwnFactor.Size = new System.Drawing.Size(774, 28);
            this.chkEachStoreUseOwnFactor.TabIndex = 2;
            this.chkEachStoreUseOwnFactor.Text = "هر دفتر فروش فقط بتواند از دسته فاکتور مرتبط به خودش فاکتور صادر نماید";
            this.chkEachStoreUseOwnFactor.UseVisualStyleBackColor = true;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(30, 49, 95);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Controls.Add(this.pnlSettingsSearch);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.White;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(30, 49, 95);
            this.panelHeaderFooterBody1.HeaderForeColor = System.Drawing.Color.White;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(860, 49);
            this.panelHeaderFooterBody1.TabIndex = 8;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.White;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.Padding = new System.Windows.Forms.Padding(16, 0, 16, 0);
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(860, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "تنظیمات نرم افزار";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // pnlSettingsSearch
            // 
            this.pnlSettingsSearch.BackColor = System.Drawing.Color.Transparent;
            this.pnlSettingsSearch.Controls.Add(this.txtSettingsSearch);
            this.pnlSettingsSearch.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSettingsSearch.Location = new System.Drawing.Point(0, 0);
            this.pnlSettingsSearch.Name = "pnlSettingsSearch";
            this.pnlSettingsSearch.Size = new System.Drawing.Size(440, 49);
            this.pnlSettingsSearch.TabIndex = 1;
            // 
            // txtSettingsSearch
            // 
            this.txtSettingsSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSettingsSearch.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtSettingsSearch.Location = new System.Drawing.Point(16, 12);
            this.txtSettingsSearch.Name = "txtSettingsSearch";
            this.txtSettingsSearch.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtSettingsSearch.Size = new System.Drawing.Size(420, 24);
            this.txtSettingsSearch.TabIndex = 0;
            this.txtSettingsSearch.TextChanged += new System.EventHandler(this.txtSettingsSearch_TextChanged);
            this.txtSettingsSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSettingsSearch_KeyDown);
            // 
            // lstSettingsSearch
            // 
            this.lstSettingsSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstSettingsSearch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lstSettingsSearch.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lstSettingsSearch.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lstSettingsSearch.IntegralHeight = false;
            this.lstSettingsSearch.ItemHeight = 44;
            this.lstSettingsSearch.Location = new System.Drawing.Point(16, 40);
            this.lstSettingsSearch.Name = "lstSettingsSearch";
            this.lstSettingsSearch.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lstSettingsSearch.Size = new System.Drawing.Size(520, 268);
            this.lstSettingsSearch.TabIndex = 9;
            this.lstSettingsSearch.TabStop = false;
            this.lstSettingsSearch.Visible = false;
            this.lstSettingsSearch.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lstSettingsSearch_DrawItem);
            this.lstSettingsSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstSettingsSearch_KeyDown);
            this.lstSettingsSearch.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstSettingsSearch_MouseClick);
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(233, 236, 241);
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(233, 236, 241);
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 651);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(860, 49);
            this.panelHeaderFooterBody2.TabIndex = 7;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 5;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 3, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(860, 49);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(462, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 41);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnSaveJaltelin
            // 
            this.btnSaveJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSaveJaltelin.FlatAppearance.BorderSize = 0;
            this.btnSaveJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Image = global::BellaVan.Properties.Resources.checks;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(165, 41);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(348, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(108, 41);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
            this.btnCancelJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image = global::BellaVan.Properties.Resources.redo1;
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(108, 41);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(234, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 41);
            this.pnlbtnExitJaltelin.TabIndex = 0;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
            this.btnExitJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnExitJaltelin.Image")));
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 41);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // frmSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(860, 700);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.lstSettingsSearch);
            this.Controls.Add(this.tab);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmSettings";
            this.Text = "تنظیمات نرم افزار";
            this.Load += new System.EventHandler(this.frmSettings_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSettings_KeyDown);
            this.tab.ResumeLayout(false);
            this.tabEmailSetting.ResumeLayout(false);
            this.cardEmailAccount.ResumeLayout(false);
            this.cardEmailAccount.PerformLayout();
            this.cardEmailList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdEmail.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdEmail)).EndInit();
            this.tabSmsSetting.ResumeLayout(false);
            this.cardSmsAccount.ResumeLayout(false);
            this.cardSmsAccount.PerformLayout();
            this.cardSmsText.ResumeLayout(false);
            this.cardSmsText.PerformLayout();
            this.tabSerial.ResumeLayout(false);
            this.cardSerialEntry.ResumeLayout(false);
            this.cardLoginOptions.ResumeLayout(false);
            this.cardSerialProduct.ResumeLayout(false);
            this.cardSerialProduct.PerformLayout();
            this.tabDeleteData.ResumeLayout(false);
            this.cardDeleteItems.ResumeLayout(false);
            this.cardDeleteConfirm.ResumeLayout(false);
            this.cardDeleteConfirm.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.cardStoreInfo.ResumeLayout(false);
            this.cardStoreInfo.PerformLayout();
            this.cardFinancial.ResumeLayout(false);
            this.cardFinancial.PerformLayout();
            this.cardPaths.ResumeLayout(false);
            this.cardPaths.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabFinancialBooks.ResumeLayout(false);
            this.cardFinancialBooks.ResumeLayout(false);
            this.cardInvoiceItems.ResumeLayout(false);
            this.cardInvoiceBehavior.ResumeLayout(false);
            this.cardInvoicePricing.ResumeLayout(false);
            this.cardInvoiceTax.ResumeLayout(false);
            this.cardInvoiceNumberPrint.ResumeLayout(false);
            this.cardInvoiceTotals.ResumeLayout(false);
            this.cardTouchInvoice.ResumeLayout(false);
            this.pnlAdmin.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtInvoiceSalesPrintCount)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mnuTax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mnuTaxCity)).EndInit();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.pnlSettingsSearch.ResumeLayout(false);
            this.pnlSettingsSearch.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
