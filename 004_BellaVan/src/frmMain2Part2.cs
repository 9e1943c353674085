/*
 * Creates and configures the main form's menus, timers, background workers and tabs, then
 * continues setup through six further InitializeComponentPart methods in order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        /// <summary>
        /// timer1, timer2 and timDateTime tick as soon as they are created; imgTimer stays disabled
        /// until something enables it.
        /// </summary>
        private void InitializeComponent()
               {
                   this.components = new System.ComponentModel.Container();
                   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain2));
                   this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
                   this.mnuDocumentTitle = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuAddDocument = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuDocumentList = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuEditdocument = new System.Windows.Forms.ToolStripMenuItem();
                   this.timer1 = new System.Windows.Forms.Timer(this.components);
                   this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
                   this.lblTechnicalSupport = new ObvaVo.Windows.Forms.Label();
                   this.btnAppPath = new ObvaVo.Windows.Forms.Label();
                   this.lblMessage = new ObvaVo.Windows.Forms.Label();
                   this.btnTransderData = new ObvaVo.Windows.Forms.Label();
                   this.timer2 = new System.Windows.Forms.Timer(this.components);
                   this.mnuListeSerial = new System.Windows.Forms.ContextMenuStrip(this.components);
                   this.mnuEntryAndExitSerialInOneRow = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuEntryAndExitSerialInDiferentRow = new System.Windows.Forms.ToolStripMenuItem();
                   this.timDateTime = new System.Windows.Forms.Timer(this.components);
                   this.mnuFactor = new System.Windows.Forms.ContextMenuStrip(this.components);
                   this.mnuSaveInvoiceSales = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuSavePreInvoice = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuSaveInvoiceBuy = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuSaveReturnInvoiceBuy = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuSaveReturnInvoiceSales = new System.Windows.Forms.ToolStripMenuItem();
                   this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
                   this.mnuEditInvoiceSales = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuEditPreInvoice = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuEditInvoiceBuy = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuEditReturnInvoiceBuy = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuEditReturnInvoiceSales = new System.Windows.Forms.ToolStripMenuItem();
                   this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
                   this.mnuViewInvoiceSales = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuViewPreInvoice = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuViewInvoiceBuy = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuViewReturnInvoiceBuy = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuViewReturnInvoiceSales = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuBank = new System.Windows.Forms.ContextMenuStrip(this.components);
                   this.واریزوجهبهحسابToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                   this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
                   this.انتقالوجهبینبانکهاToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuVosoleCheckeMoshtari = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuPasKardaneCheckeKhodeman = new System.Windows.Forms.ToolStripMenuItem();
                   this.imageList1 = new System.Windows.Forms.ImageList(this.components);
                   this.mnuOtherFactor = new System.Windows.Forms.ContextMenuStrip(this.components);
                   this.mnuPreInvoice = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuPreInvoiceList = new System.Windows.Forms.ToolStripMenuItem();
                   this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
                   this.mnuSalesAmani = new System.Windows.Forms.ToolStripMenuItem();
                   this.btnBuyeAmani = new System.Windows.Forms.ToolStripMenuItem();
                   this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
                   this.mnuOneSaleMultiBuye = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuCheck = new System.Windows.Forms.ContextMenuStrip(this.components);
                   this.mnuGozashtaneChekBeHesab = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuSabteChekeBargashti = new System.Windows.Forms.ToolStripMenuItem();
                   this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
                   this.mnuMoshahedeMoshakhasateChek = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuGozaresheAsnad = new System.Windows.Forms.ToolStripMenuItem();
                   this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
                   this.mnuEslaheMoshakhasateChek = new System.Windows.Forms.ToolStripMenuItem();
                   this.imgTimer = new System.Windows.Forms.Timer(this.components);
                   this.imageList2 = new System.Windows.Forms.ImageList(this.components);
                   this.printDocument1 = new System.Drawing.Printing.PrintDocument();
                   this.cd = new System.Windows.Forms.ColorDialog();
                   this.fd = new System.Windows.Forms.FontDialog();
                   this.printDialog1 = new System.Windows.Forms.PrintDialog();
                   this.backChekChat = new System.ComponentModel.BackgroundWorker();
                   this.bak_Send_Message = new System.ComponentModel.BackgroundWorker();
                   this.back_News = new System.ComponentModel.BackgroundWorker();
                   this.radDesktopAlert1 = new Telerik.WinControls.UI.RadDesktopAlert(this.components);
                   this.bak_Alert_PreInvoice = new System.ComponentModel.BackgroundWorker();
                   this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
                   this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
                   this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnutransferSerial = new System.Windows.Forms.ContextMenuStrip(this.components);
                   this.mnuSaveTransferSerial = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuViewTransferSerial = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuEditTransferSerial = new System.Windows.Forms.ToolStripMenuItem();
                   this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
                   this.mnuTransferReport = new System.Windows.Forms.ToolStripMenuItem();
                   this.mnuPishkhanDocumentEdit = new System.Windows.Forms.ContextMenuStrip(this.components);
                   this.دریافتشدهToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                   this.تحویلشدهToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                   this.ابطالشدهToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                   this.tabTools = new System.Windows.Forms.TabControl();
                   this.tabConect = new System.Windows.Forms.TabPage();
                   this.panel6 = new System.Windows.Forms.Panel();
                   this.splitContainer1 = new System.Windows.Forms.SplitContainer();
                   this.webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
                   this.rich_AllChat = new System.Windows.Forms.RichTextBox();
                   this.panel17 = new System.Windows.Forms.Panel();
                   this.label30 = new ObvaVo.Windows.Forms.Label();
                   this.rich_Message_Content = new System.Windows.Forms.RichTextBox();
                   this.panel11 = new System.Windows.Forms.Panel();
                   this.label23 = new ObvaVo.Windows.Forms.Label();
                   this.panel10 = new System.Windows.Forms.Panel();
                   this.txtContactTitleName = new ObvaVo.Windows.Forms.TextBox();
                   this.cmbMessageImportance = new ObvaVo.Windows.Forms.ComboBox();
                   this.label24 = new ObvaVo.Windows.Forms.Label();
                   this.label25 = new ObvaVo.Windows.Forms.Label();
                   this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
                   this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
                   this.btnSend = new ObvaVo.Windows.Forms.Button(this.components);
                   this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
                   this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
                   this.radSendMessage_Prog = new Telerik.WinControls.UI.RadWaitingBar();
                   this.lblContactUsTitle = new ObvaVo.Windows.Forms.Label();
                   this.panel7 = new System.Windows.Forms.Panel();
                   this.panel1 = new System.Windows.Forms.Panel();
                   this.pictureBox2 = new System.Windows.Forms.PictureBox();
                   this.pnlPishKhan = new System.Windows.Forms.Panel();
                   this.btnEntryBox = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSearchBox = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnFindDocument = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnExitPishkhan = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnToolsPishkhan = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnListOfExitDocument = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnListOfEntryDocument = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnListeEbtaliha = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnBastehayeBaz = new ObvaVo.Windows.Forms.Button(this.components);
                   this.button13 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.button2 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.button18 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.button15 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnMafghodi = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnDenifationPishkhan = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnEslaeMadrakeDaryaftShodeh = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnEbtaleMadrak = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnTahvileCarteMeliHoshmand = new ObvaVo.Windows.Forms.Button(this.components);
                   this.button16 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnDaryafteMadrakKarteHoshmandeMeli = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnDeliveryOfOldNational = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnExitBox = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnExcelFile = new ObvaVo.Windows.Forms.Button(this.components);
                   this.lblEmailServiceStatus = new ObvaVo.Windows.Forms.Label();
                   this.label33 = new ObvaVo.Windows.Forms.Label();
                   this.label32 = new ObvaVo.Windows.Forms.Label();
                   this.lblVersion = new ObvaVo.Windows.Forms.Label();
                   this.lblWeb = new System.Windows.Forms.LinkLabel();
                   this.lblInternet = new ObvaVo.Windows.Forms.Label();
                   this.label13 = new ObvaVo.Windows.Forms.Label();
                   this.lblDbName = new ObvaVo.Windows.Forms.Label();
                   this.lblTime = new ObvaVo.Windows.Forms.Label();
                   this.lblDate = new ObvaVo.Windows.Forms.Label();
                   this.panel9 = new System.Windows.Forms.Panel();
                   this.lblSerial = new ObvaVo.Windows.Forms.Label();
                   this.tabControl1 = new System.Windows.Forms.TabControl();
                   this.tabPage1 = new System.Windows.Forms.TabPage();
                   this.button14 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.label6 = new System.Windows.Forms.Label();
                   this.tabHesabdari = new System.Windows.Forms.TabControl();
                   this.tabSodor = new System.Windows.Forms.TabPage();
                   this.button10 = new System.Windows.Forms.Button();
                   this.tabView = new System.Windows.Forms.TabPage();
                   this.radGroupBox3 = new Telerik.WinControls.UI.RadGroupBox();
                   this.btnReturnBuy = new System.Windows.Forms.Button();
                   this.btnReturnSell = new System.Windows.Forms.Button();
                   this.btnViewPreInvoice = new System.Windows.Forms.Button();
                   this.btnViewBuy = new System.Windows.Forms.Button();
                   this.btnViewSell = new System.Windows.Forms.Button();
                   this.tabEdit = new System.Windows.Forms.TabPage();
                   this.radGroupBox5 = new Telerik.WinControls.UI.RadGroupBox();
                   this.button4 = new System.Windows.Forms.Button();
                   this.button5 = new System.Windows.Forms.Button();
                   this.button6 = new System.Windows.Forms.Button();
                   this.button9 = new System.Windows.Forms.Button();
                   this.radGroupBox4 = new Telerik.WinControls.UI.RadGroupBox();
                   this.btnEditReturnBuy = new System.Windows.Forms.Button();
                   this.btnEditReturnSell = new System.Windows.Forms.Button();
                   this.btnEditPreInvoice = new System.Windows.Forms.Button();
                   this.btnEditBuy = new System.Windows.Forms.Button();
                   this.btnEditSell = new System.Windows.Forms.Button();
                   this.pictureBox5 = new System.Windows.Forms.PictureBox();
                   this.tabPage2 = new System.Windows.Forms.TabPage();
                   this.btnInstallerReport = new System.Windows.Forms.Button();
                   this.btnSalesManReport = new System.Windows.Forms.Button();
                   this.btnListePishFactor = new System.Windows.Forms.Button();
                   this.btnOtherReport = new System.Windows.Forms.Button();
                   this.tabPage3 = new System.Windows.Forms.TabPage();
                   this.btnRestoreBackUp = new System.Windows.Forms.Button();
                   this.button7 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnBackUp = new System.Windows.Forms.Button();
                   this.button3 = new System.Windows.Forms.Button();
                   this.btnInvoice = new System.Windows.Forms.Button();
                   this.btnSendMessageToFactory = new System.Windows.Forms.Button();
                   this.btnBayganieMadarek = new System.Windows.Forms.Button();
                   this.btnTools1 = new System.Windows.Forms.Button();
                   this.btnRasGirieChek = new System.Windows.Forms.Button();
                   this.tabPage4 = new System.Windows.Forms.TabPage();
                   this.btnContactUs = new System.Windows.Forms.Button();
                   this.btnConnectFromInternet = new System.Windows.Forms.Button();
                   this.btnLearning = new System.Windows.Forms.Button();
                   this.tabPage5 = new System.Windows.Forms.TabPage();
                   this.btnBankDefinition = new System.Windows.Forms.Button();
                   this.btnInstaller = new System.Windows.Forms.Button();
                   this.btnSalesMan = new System.Windows.Forms.Button();
                   this.btnUser = new System.Windows.Forms.Button();
                   this.btnFactory = new System.Windows.Forms.Button();
                   this.btnProductGroup = new System.Windows.Forms.Button();
                   this.btnRepository = new System.Windows.Forms.Button();
                   this.btnCustomer = new System.Windows.Forms.Button();
                   this.btnProduct = new System.Windows.Forms.Button();
                   this.tabAccounting = new System.Windows.Forms.TabPage();
                   this.btnCheck = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnDefination = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSaveSell1 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnService = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSaveBuy1 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSaveReturnBuy = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnAccounting = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSavePay1 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSaveReceipt1 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSaveReturnSell = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSavePreInvoice = new ObvaVo.Windows.Forms.Button(this.components);
                   this.label14 = new ObvaVo.Windows.Forms.Label();
                   this.lblDateOfGaranty = new ObvaVo.Windows.Forms.Label();
                   this.lblCustomerName = new ObvaVo.Windows.Forms.Label();
                   this.label7 = new ObvaVo.Windows.Forms.Label();
                   this.tabNews = new System.Windows.Forms.TabPage();
                   this.richNewsContent = new System.Windows.Forms.RichTextBox();
                   this.grdNews = new Telerik.WinControls.UI.RadGridView();
                   this.rad_News_Prog = new Telerik.WinControls.UI.RadWaitingBar();
                   this.label3 = new ObvaVo.Windows.Forms.Label();
                   this.tabNote = new System.Windows.Forms.TabPage();
                   this.richNote = new System.Windows.Forms.RichTextBox();
                   this.panel16 = new System.Windows.Forms.Panel();
                   this.label29 = new System.Windows.Forms.Label();
                   this.label28 = new System.Windows.Forms.Label();
                   this.btnfind = new System.Windows.Forms.Button();
                   this.label26 = new System.Windows.Forms.Label();
                   this.txtfind = new System.Windows.Forms.TextBox();
                   this.comboBox1 = new System.Windows.Forms.ComboBox();
                   this.comsize = new System.Windows.Forms.ComboBox();
                   this.toolStrip1 = new System.Windows.Forms.ToolStrip();
                   this.toolundo = new System.Windows.Forms.ToolStripButton();
                   this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
                   this.toolppview = new System.Windows.Forms.ToolStripButton();
                   this.toolprint = new System.Windows.Forms.ToolStripButton();
                   this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
                   this.toolRA = new System.Windows.Forms.ToolStripButton();
                   this.toolCA = new System.Windows.Forms.ToolStripButton();
                   this.pLA = new System.Windows.Forms.ToolStripButton();
                   this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
                   this.toolfind = new System.Windows.Forms.ToolStripButton();
                   this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
                   this.toolcopy = new System.Windows.Forms.ToolStripButton();
                   this.toolcut = new System.Windows.Forms.ToolStripButton();
                   this.toolpaste = new System.Windows.Forms.ToolStripButton();
                   this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
                   this.toolfontcolot = new System.Windows.Forms.ToolStripButton();
                   this.toolbackcolor = new System.Windows.Forms.ToolStripButton();
                   this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
                   this.toolbold = new System.Windows.Forms.ToolStripButton();
                   this.toolunderline = new System.Windows.Forms.ToolStripButton();
                   this.toolitalic = new System.Windows.Forms.ToolStripButton();
                   this.btnFontName = new System.Windows.Forms.ToolStripButton();
                   this.panel5 = new System.Windows.Forms.Panel();
                   this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
                   this.panel14 = new System.Windows.Forms.Panel();
                   this.btnSaveNote = new ObvaVo.Windows.Forms.Button(this.components);
                   this.panel15 = new System.Windows.Forms.Panel();
                   this.btnCancelNote = new ObvaVo.Windows.Forms.Button(this.components);
                   this.panel3 = new System.Windows.Forms.Panel();
                   this.label22 = new ObvaVo.Windows.Forms.Label();
                   this.tabTelBook = new System.Windows.Forms.TabPage();
                   this.grdCustomerTel = new Telerik.WinControls.UI.RadGridView();
                   this.lblSearchResult = new ObvaVo.Windows.Forms.Label();
                   this.panel13 = new System.Windows.Forms.Panel();
                   this.lblSearchInBox = new ObvaVo.Windows.Forms.Label();
                   this.lblSearch = new ObvaVo.Windows.Forms.Label();
                   this.txtCustomerSearch = new ObvaVo.Windows.Forms.TextBox();
                   this.panel12 = new System.Windows.Forms.Panel();
                   this.label27 = new ObvaVo.Windows.Forms.Label();
                   this.tabPictureTemplate = new System.Windows.Forms.TabPage();
                   this.lblLog = new ObvaVo.Windows.Forms.Label();
                   this.picMain = new System.Windows.Forms.PictureBox();
                   this.button11 = new System.Windows.Forms.Button();
                   this.button8 = new System.Windows.Forms.Button();
                   this.button1 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.label19 = new ObvaVo.Windows.Forms.Label();
                   this.label18 = new ObvaVo.Windows.Forms.Label();
                   this.label17 = new ObvaVo.Windows.Forms.Label();
                   this.label16 = new ObvaVo.Windows.Forms.Label();
                   this.pnlMenu = new System.Windows.Forms.Panel();
                   this.splitContainer2 = new System.Windows.Forms.SplitContainer();
                   this.button12 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSerialManegment = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnReport = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnEdit = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnDefinationAcc = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnMenuPeople = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnMenuProducts = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnTools = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnChek = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnBank = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnOtherFactor = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnMenuReturnSell = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnMenuReturnBuy = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnMenuAccounting = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSavePay = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSaveReceipt = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSaveBuy = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSaveSell = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnExit1 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
                   this.btnTools2 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnDefination1 = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnFindSerial = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnReportExistSerial = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnReportentryAndExitSerial = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnReportExitSerial = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnReportEntrySerial = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnEditEntrySerial = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnEditExitSerial = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnTransferSerial = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnMoghayerat = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnAnbarGardani = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSerialEntry = new ObvaVo.Windows.Forms.Button(this.components);
                   this.btnSerilaExit = new ObvaVo.Windows.Forms.Button(this.components);
                   this.panel4 = new System.Windows.Forms.Panel();
                   this.panel8 = new System.Windows.Forms.Panel();
                   this.label4 = new ObvaVo.Windows.Forms.Label();
                   this.pictureBox1 = new System.Windows.Forms.PictureBox();
                   this.label2 = new ObvaVo.Windows.Forms.Label();
                   this.lblTitr = new ObvaVo.Windows.Forms.Label();
                   this.label15 = new ObvaVo.Windows.Forms.Label();
                   this.pnlMain = new System.Windows.Forms.Panel();
            this.mnuBox = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.لیستکلدستههایبازToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.لیستدستههاییکدفترToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                   this.timTransferData = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.mnuListeSerial.SuspendLayout();
            this.mnuFactor.SuspendLayout();
            this.mnuBank.SuspendLayout();
            this.mnuOtherFactor.SuspendLayout();
            this.mnuCheck.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.mnutransferSerial.SuspendLayout();
            this.mnuPishkhanDocumentEdit.SuspendLayout();
            this.tabTools.SuspendLayout();
            this.tabConect.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).BeginInit();
            this.panel17.SuspendLayout();
            this.panel11.SuspendLayout();
            this.panel10.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radSendMessage_Prog)).BeginInit();
            this.panel7.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.pnlPishKhan.SuspendLayout();
            this.panel9.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabHesabdari.SuspendLayout();
            this.tabSodor.SuspendLayout();
            this.tabView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox3)).BeginInit();
            this.tabEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabAccounting.SuspendLayout();
            this.tabNews.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdNews)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdNews.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rad_News_Prog)).BeginInit();
            this.tabNote.SuspendLayout();
            this.panel16.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel5.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel14.SuspendLayout();
            this.panel15.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabTelBook.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCustomerTel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdCustomerTel.MasterTemplate)).BeginInit();
            this.panel13.SuspendLayout();
            this.panel12.SuspendLayout();
            this.tabPictureTemplate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMain)).BeginInit();
            this.pnlMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.mnuBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDocumentTitle,
            this.mnuAddDocument,
            this.mnuDocumentList,
            this.mnuEditdocument});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.contextMenuStrip1.Size = new System.Drawing.Size(272, 156);
            // 
            // mnuDocumentTitle
            // 
            this.mnuDocumentTitle.Image = ((System.Drawing.Image)(resources.GetObject("mnuDocumentTitle.Image")));
            this.mnuDocumentTitle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuDocumentTitle.Name = "mnuDocumentTitle";
            this.mnuDocumentTitle.Size = new System.Drawing.Size(271, 38);
            this.mnuDocumentTitle.Text = "مدیریت عنوان (گروه بندی مدارک)";
            this.mnuDocumentTitle.Click += new System.EventHandler(this.mnuDocumentTitle_Click);
            // 
            // mnuAddDocument
            // 
            this.mnuAddDocument.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.mnuAddDocument.Image = ((System.Drawing.Image)(resources.GetObject("mnuAddDocument.Image")));
            this.mnuAddDocument.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuAddDocument.Name = "mnuAddDocument";
            this.mnuAddDocument.Size = new System.Drawing.Size(271, 38);
            this.mnuAddDocument.Text = "افزودن مدرک جدید";
            this.mnuAddDocument.Click += new System.EventHandler(this.mnuAddDocument_Click);
            // 
            // mnuDocumentList
            // 
            this.mnuDocumentList.Image = ((System.Drawing.Image)(resources.GetObject("mnuDocumentList.Image")));
            this.mnuDocumentList.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuDocumentList.Name = "mnuDocumentList";
            this.mnuDocumentList.Size = new System.Drawing.Size(271, 38);
            this.mnuDocumentList.Text = "لیست مدارک";
            this.mnuDocumentList.Click += new System.EventHandler(this.mnuDocumentList_Click);
            // 
            // mnuEditdocument
            // 
            this.mnuEditdocument.Image = ((System.Drawing.Image)(resources.GetObject("mnuEditdocument.Image")));
            this.mnuEditdocument.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEditdocument.Name = "mnuEditdocument";
            this.mnuEditdocument.Size = new System.Drawing.Size(271, 38);
            this.mnuEditdocument.Text = "اصلاح مدرک";
            this.mnuEditdocument.Click += new System.EventHandler(this.mnuEditdocument_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 4000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lblTechnicalSupport
            // 
            this.lblTechnicalSupport.BackColor = System.Drawing.Color.Transparent;
            this.lblTechnicalSupport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblTechnicalSupport.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTechnicalSupport.ForeColor = System.Drawing.Color.Crimson;
            this.lblTechnicalSupport.Image = global::BellaVan.Properties.Resources.technicalsupportrepresentative_male_dark_48;
            this.lblTechnicalSupport.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblTechnicalSupport.Location = new System.Drawing.Point(14, 174);
            this.lblTechnicalSupport.Name = "lblTechnicalSupport";
            this.lblTechnicalSupport.Opacity = 100;
            this.lblTechnicalSupport.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTechnicalSupport.Size = new System.Drawing.Size(57, 57);
            this.lblTechnicalSupport.TabIndex = 71;
            this.lblTechnicalSupport.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblTechnicalSupport, "پشتیبانی آنلاین و آخرین اخبار");
            this.lblTechnicalSupport.Click += new System.EventHandler(this.lblTechnicalSupport_Click);
            // 
            // btnAppPath
            // 
            this.btnAppPath.BackColor = System.Drawing.Color.Transparent;
            this.btnAppPath.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAppPath.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAppPath.ForeColor = System.Drawing.Color.Crimson;
            this.btnAppPath.Image = global::BellaVan.Properties.Resources.folder_out;
            this.btnAppPath.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnAppPath.Location = new System.Drawing.Point(77, 174);
            this.btnAppPath.Name = "btnAppPath";
            this.btnAppPath.Opacity = 100;
            this.btnAppPath.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.btnAppPath.Size = new System.Drawing.Size(57, 57);
            this.btnAppPath.TabIndex = 71;
            this.btnAppPath.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.btnAppPath, "مسیر نرم افزار");
            this.btnAppPath.Click += new System.EventHandler(this.btnAppPath_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblMessage.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.ForeColor = System.Drawing.Color.Crimson;
            this.lblMessage.Image = global::BellaVan.Properties.Resources.messages_icon_48;
            this.lblMessage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMessage.Location = new System.Drawing.Point(140, 174);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Opacity = 100;
            this.lblMessage.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblMessage.Size = new System.Drawing.Size(57, 57);
            this.lblMessage.TabIndex = 71;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lblMessage, "پیامک های دریافتی");
            this.lblMessage.Click += new System.EventHandler(this.lblMessage_Click);
            // 
            // btnTransderData
            // 
            this.btnTransderData.BackColor = System.Drawing.Color.Transparent;
            this.btnTransderData.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTransderData.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTransderData.ForeColor = System.Drawing.Color.Crimson;
            this.btnTransderData.Image = global::BellaVan.Properties.Resources.data_replace1;
            this.btnTransderData.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTransderData.Location = new System.Drawing.Point(MailLogScanLimit, 174);
            this.btnTransderData.Name = "btnTransderData";
            this.btnTransderData.Opacity = 100;
            this.btnTransderData.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.btnTransderData.Size = new System.Drawing.Size(57, 57);
            this.btnTransderData.TabIndex = 71;
            this.btnTransderData.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.btnTransderData, "همگام سازی اطلاعات");
            this.btnTransderData.Click += new System.EventHandler(this.btnTransderData_Click);
            // 
            // timer2
            // 
            this.timer2.Enabled = true;
            this.timer2.Interval = 4000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // mnuListeSerial
            // 
            this.mnuListeSerial.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEntryAndExitSerialInOneRow,
            this.mnuEntryAndExitSerialInDiferentRow});
            this.mnuListeSerial.Name = "mnuListeSerial";
            this.mnuListeSerial.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnuListeSerial.Size = new System.Drawing.Size(341, 80);
            // 
            // mnuEntryAndExitSerialInOneRow
            // 
            this.mnuEntryAndExitSerialInOneRow.Image = ((System.Drawing.Image)(resources.GetObject("mnuEntryAndExitSerialInOneRow.Image")));
            this.mnuEntryAndExitSerialInOneRow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEntryAndExitSerialInOneRow.Name = "mnuEntryAndExitSerialInOneRow";
            this.mnuEntryAndExitSerialInOneRow.Size = new System.Drawing.Size(340, 38);
            this.mnuEntryAndExitSerialInOneRow.Text = "نمایش ورود و خروج هر سریال در یک ردیف";
            this.mnuEntryAndExitSerialInOneRow.Click += new System.EventHandler(this.mnuEntryAndExitSerialInOneRow_Click);
            // 
            // mnuEntryAndExitSerialInDiferentRow
            // 
            this.mnuEntryAndExitSerialInDiferentRow.Image = ((System.Drawing.Image)(resources.GetObject("mnuEntryAndExitSerialInDiferentRow.Image")));
            this.mnuEntryAndExitSerialInDiferentRow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEntryAndExitSerialInDiferentRow.Name = "mnuEntryAndExitSerialInDiferentRow";
            this.mnuEntryAndExitSerialInDiferentRow.Size = new System.Drawing.Size(340, 38);
            this.mnuEntryAndExitSerialInDiferentRow.Text = " نمایش ورود و خروج هر سریال در ردیف های جداگانه";
            this.mnuEntryAndExitSerialInDiferentRow.Click += new System.EventHandler(this.mnuEntryAndExitSerialInDiferentRow_Click);
            // 
            // timDateTime
            // 
            this.timDateTime.Enabled = true;
            this.timDateTime.Interval = 1000;
            this.timDateTime.Tick += new System.EventHandler(this.timDateTime_Tick);
            // 
            // mnuFactor
            // 
            this.mnuFactor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSaveInvoiceSales,
            this.mnuSavePreInvoice,
            this.mnuSaveInvoiceBuy,
            this.mnuSaveReturnInvoiceBuy,
            this.mnuSaveReturnInvoiceSales,
            this.toolStripMenuItem1,
            this.mnuEditInvoiceSales,
            this.mnuEditPreInvoice,
            this.mnuEditInvoiceBuy,
            this.mnuEditReturnInvoiceBuy,
            this.mnuEditReturnInvoiceSales,
            this.toolStripSeparator1,
            this.mnuViewInvoiceSales,
            this.mnuViewPreInvoice,
            this.mnuViewInvoiceBuy,
            this.mnuViewReturnInvoiceBuy,
            this.mnuViewReturnInvoiceSales});
            this.mnuFactor.Name = "mnuListeSerial";
            this.mnuFactor.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnuFactor.Size = new System.Drawing.Size(325, 586);
            // 
            // mnuSaveInvoiceSales
            // 
            this.mnuSaveInvoiceSales.Image = ((System.Drawing.Image)(resources.GetObject("mnuSaveInvoiceSales.Image")));
            this.mnuSaveInvoiceSales.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuSaveInvoiceSales.Name = "mnuSaveInvoiceSales";
            this.mnuSaveInvoiceSales.Size = new System.Drawing.Size(324, 38);
            this.mnuSaveInvoiceSales.Text = "صدور فاکتور فـــروش";
            this.mnuSaveInvoiceSales.Click += new System.EventHandler(this.mnuNewInvoiceSales_Click);
            // 
            // mnuSavePreInvoice
            // 
            this.mnuSavePreInvoice.Name = "mnuSavePreInvoice";
            this.mnuSavePreInvoice.Size = new System.Drawing.Size(324, 38);
            this.mnuSavePreInvoice.Text = "صدور پیش فاکتور";
            this.mnuSavePreInvoice.Click += new System.EventHandler(this.mnuSavePreInvoice_Click);
            // 
            // mnuSaveInvoiceBuy
            // 
            this.mnuSaveInvoiceBuy.Name = "mnuSaveInvoiceBuy";
            this.mnuSaveInvoiceBuy.Size = new System.Drawing.Size(324, 38);
            this.mnuSaveInvoiceBuy.Text = "صدور فاکتور خــریــد";
            this.mnuSaveInvoiceBuy.Click += new System.EventHandler(this.mnuSaveInvoiceBuy_Click);
            // 
            // mnuSaveReturnInvoiceBuy
            // 
            this.mnuSaveReturnInvoiceBuy.Name = "mnuSaveReturnInvoiceBuy";
            this.mnuSaveReturnInvoiceBuy.Size = new System.Drawing.Size(324, 38);
            this.mnuSaveReturnInvoiceBuy.Text = "صدور فاکتور برگشت از خرید (مرجوعی ما)";
            this.mnuSaveReturnInvoiceBuy.Click += new System.EventHandler(this.mnuSaveReturnInvoiceBuy_Click);
            // 
            // mnuSaveReturnInvoiceSales
            // 
            this.mnuSaveReturnInvoiceSales.Name = "mnuSaveReturnInvoiceSales";
            this.mnuSaveReturnInvoiceSales.Size = new System.Drawing.Size(324, 38);
            this.mnuSaveReturnInvoiceSales.Text = "صدور فاکتور برگشت از فروش (مرجوعی مشتری)";
            this.mnuSaveReturnInvoiceSales.Click += new System.EventHandler(this.mnuSaveReturnInvoiceSales_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(321, 6);
            // 
            // mnuEditInvoiceSales
            // 
            this.mnuEditInvoiceSales.Image = ((System.Drawing.Image)(resources.GetObject("mnuEditInvoiceSales.Image")));
            this.mnuEditInvoiceSales.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEditInvoiceSales.Name = "mnuEditInvoiceSales";
            this.mnuEditInvoiceSales.Size = new System.Drawing.Size(324, 38);
            this.mnuEditInvoiceSales.Text = "اصلاح فاکتور فروش";
            this.mnuEditInvoiceSales.Click += new System.EventHandler(this.mnuEditInvoiceSales_Click);
            // 
            // mnuEditPreInvoice
            // 
            this.mnuEditPreInvoice.Name = "mnuEditPreInvoice";
            this.mnuEditPreInvoice.Size = new System.Drawing.Size(324, 38);
            this.mnuEditPreInvoice.Text = "اصلاح پیش فاکتور";
            this.mnuEditPreInvoice.Click += new System.EventHandler(this.mnuEditPreInvoice_Click);
            // 
            // mnuEditInvoiceBuy
            // 
            this.mnuEditInvoiceBuy.Name = "mnuEditInvoiceBuy";
            this.mnuEditInvoiceBuy.Size = new System.Drawing.Size(324, 38);
            this.mnuEditInvoiceBuy.Text = "اصلاح فاکتور خرید";
            this.mnuEditInvoiceBuy.Click += new System.EventHandler(this.mnuEditInvoiceBuy_Click);
            // 
            // mnuEditReturnInvoiceBuy
            // 
            this.mnuEditReturnInvoiceBuy.Name = "mnuEditReturnInvoiceBuy";
            this.mnuEditReturnInvoiceBuy.Size = new System.Drawing.Size(324, 38);
            this.mnuEditReturnInvoiceBuy.Text = "اصلاح فاکتور برگشت از خرید ";
            this.mnuEditReturnInvoiceBuy.Click += new System.EventHandler(this.mnuEditReturnInvoiceBuy_Click);
            // 
            // mnuEditReturnInvoiceSales
            // 
            this.mnuEditReturnInvoiceSales.Name = "mnuEditReturnInvoiceSales";
            this.mnuEditReturnInvoiceSales.Size = new System.Drawing.Size(324, 38);
            this.mnuEditReturnInvoiceSales.Text = "اصلاح فاکتور برگشت از فروش ";
            this.mnuEditReturnInvoiceSales.Click += new System.EventHandler(this.mnuEditReturnInvoiceSales_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(321, 6);
            // 
            // mnuViewInvoiceSales
            // 
            this.mnuViewInvoiceSales.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuViewInvoiceSales.Name = "mnuViewInvoiceSales";
            this.mnuViewInvoiceSales.Size = new System.Drawing.Size(324, 38);
            this.mnuViewInvoiceSales.Text = "مشاهده فاکتور فروش";
            this.mnuViewInvoiceSales.Click += new System.EventHandler(this.mnuViewInvoiceSales_Click);
            // 
            // mnuViewPreInvoice
            // 
            this.mnuViewPreInvoice.Name = "mnuViewPreInvoice";
            this.mnuViewPreInvoice.Size = new System.Drawing.Size(324, 38);
            this.mnuViewPreInvoice.Text = "مشاهده پیش فاکتور";
            this.mnuViewPreInvoice.Click += new System.EventHandler(this.mnuViewPreInvoice_Click);
            // 
            // mnuViewInvoiceBuy
            // 
            this.mnuViewInvoiceBuy.Name = "mnuViewInvoiceBuy";
            this.mnuViewInvoiceBuy.Size = new System.Drawing.Size(324, 38);
            this.mnuViewInvoiceBuy.Text = "مشاهده فاکتور خرید";
            this.mnuViewInvoiceBuy.Click += new System.EventHandler(this.mnuViewInvoiceBuy_Click);
            // 
            // mnuViewReturnInvoiceBuy
            // 
            this.mnuViewReturnInvoiceBuy.Name = "mnuViewReturnInvoiceBuy";
            this.mnuViewReturnInvoiceBuy.Size = new System.Drawing.Size(324, 38);
            this.mnuViewReturnInvoiceBuy.Text = "مشاهده فاکتور برگشت از خرید ";
            this.mnuViewReturnInvoiceBuy.Click += new System.EventHandler(this.mnuViewReturnInvoiceBuy_Click);
            // 
            // mnuViewReturnInvoiceSales
            // 
            this.mnuViewReturnInvoiceSales.Name = "mnuViewReturnInvoiceSales";
            this.mnuViewReturnInvoiceSales.Size = new System.Drawing.Size(324, 38);
            this.mnuViewReturnInvoiceSales.Text = "مشاهده فاکتور برگشت از فروش ";
            this.mnuViewReturnInvoiceSales.Click += new System.EventHandler(this.mnuViewReturnInvoiceSales_Click);
            // 
            // mnuBank
            // 
            this.mnuBank.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.واریزوجهبهحسابToolStripMenuItem,
            this.toolStripMenuItem2,
            this.انتقالوجهبینبانکهاToolStripMenuItem,
            this.mnuVosoleCheckeMoshtari,
            this.mnuPasKardaneCheckeKhodeman});
            this.mnuBank.Name = "mnuBank";
            this.mnuBank.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnuBank.Size = new System.Drawing.Size(184, 114);
            // 
            // واریزوجهبهحسابToolStripMenuItem
            // 
            this.واریزوجهبهحسابToolStripMenuItem.Name = "واریزوجهبهحسابToolStripMenuItem";
            this.واریزوجهبهحسابToolStripMenuItem.Size = new System.Drawing.Size(183, InfoIconSize);
            this.واریزوجهبهحسابToolStripMenuItem.Text = "واریز وجه به حساب";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(183, InfoIconSize);
            this.toolStripMenuItem2.Text = "برداشت وجه  از حساب";
            // 
            // انتقالوجهبینبانکهاToolStripMenuItem
            // 
            this.انتقالوجهبینبانکهاToolStripMenuItem.Name = "انتقالوجهبینبانکهاToolStripMenuItem";
            this.انتقالوجهبینبانکهاToolStripMenuItem.Size = new System.Drawing.Size(183, InfoIconSize);
            this.انتقالوجهبینبانکهاToolStripMenuItem.Text = "انتقال وجه بین بانک ها";
            // 
            // mnuVosoleCheckeMoshtari
            // 
            this.mnuVosoleCheckeMoshtari.Name = "mnuVosoleCheckeMoshtari";
            this.mnuVosoleCheckeMoshtari.Size = new System.Drawing.Size(183, InfoIconSize);
            this.mnuVosoleCheckeMoshtari.Text = "وصول چک مشتری";
            // 
            // mnuPasKardaneCheckeKhodeman
            // 
            this.mnuPasKardaneCheckeKhodeman.Name = "mnuPasKardaneCheckeKhodeman";
            this.mnuPasKardaneCheckeKhodeman.Size = new System.Drawing.Size(183, InfoIconSize);
            this.mnuPasKardaneCheckeKhodeman.Text = "پاس کردن چک خودمان";
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Barcode1.ico");
            this.imageList1.Images.SetKeyName(1, "index_view.png");
            this.imageList1.Images.SetKeyName(2, "wrench.png");
            this.imageList1.Images.SetKeyName(3, "category_2.png");
            this.imageList1.Images.SetKeyName(4, "1409195532_barcode.png");
            this.imageList1.Images.SetKeyName(5, "feature-icon.png");
            this.imageList1.Images.SetKeyName(6, "services.png");
            this.imageList1.Images.SetKeyName(7, "reports_32.png");
            // 
            // mnuOtherFactor
            // 
            this.mnuOtherFactor.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mnuOtherFactor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPreInvoice,
            this.mnuPreInvoiceList,
            this.toolStripSeparator3,
            this.mnuSalesAmani,
            this.btnBuyeAmani,
            this.toolStripMenuItem3,
            this.mnuOneSaleMultiBuye});
            this.mnuOtherFactor.Name = "mnuOtherFactor";
            this.mnuOtherFactor.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnuOtherFactor.Size = new System.Drawing.Size(282, 198);
            // 
            // mnuPreInvoice
            // 
            this.mnuPreInvoice.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.mnuPreInvoice.Name = "mnuPreInvoice";
            this.mnuPreInvoice.Size = new System.Drawing.Size(281, InfoIconSize);
            this.mnuPreInvoice.Text = "پیش فاکتور";
            this.mnuPreInvoice.Click += new System.EventHandler(this.mnuPreInvoice_Click);
            // 
            // mnuPreInvoiceList
            // 
            this.mnuPreInvoiceList.Name = "mnuPreInvoiceList";
            this.mnuPreInvoiceList.Size = new System.Drawing.Size(281, InfoIconSize);
            this.mnuPreInvoiceList.Text = "لیست پیش فاکتورها";
            this.mnuPreInvoiceList.Click += new System.EventHandler(this.mnuPreInvoiceList_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(278, 6);
            // 
            // mnuSalesAmani
            // 
            this.mnuSalesAmani.Name = "mnuSalesAmani";
            this.mnuSalesAmani.Size = new System.Drawing.Size(281, InfoIconSize);
            this.mnuSalesAmani.Text = "فروش امانی";
            this.mnuSalesAmani.Click += new System.EventHandler(this.mnuSalesAmani_Click);
            // 
            // btnBuyeAmani
            // 
            this.btnBuyeAmani.Name = "btnBuyeAmani";
            this.btnBuyeAmani.Size = new System.Drawing.Size(281, InfoIconSize);
            this.btnBuyeAmani.Text = "خرید امانی";
            this.btnBuyeAmani.Click += new System.EventHandler(this.btnBuyeAmani_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(278, 6);
            // 
            // mnuOneSaleMultiBuye
            // 
            this.mnuOneSaleMultiBuye.Name = "mnuOneSaleMultiBuye";
            this.mnuOneSaleMultiBuye.Size = new System.Drawing.Size(281, InfoIconSize);
            this.mnuOneSaleMultiBuye.Text = "یک فروش - چند خرید در یک سند";
            this.mnuOneSaleMultiBuye.Click += new System.EventHandler(this.mnuOneSaleMultiBuye_Click);
            // 
            // mnuCheck
            // 
            this.mnuCheck.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuGozashtaneChekBeHesab,
            this.mnuSabteChekeBargashti,
            this.toolStripSeparator4,
            this.mnuMoshahedeMoshakhasateChek,
            this.mnuGozaresheAsnad,
            this.toolStripSeparator5,
            this.mnuEslaheMoshakhasateChek});
            this.mnuCheck.Name = "mnuCheck";
            this.mnuCheck.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnuCheck.Size = new System.Drawing.Size(189, 126);
            // 
            // mnuGozashtaneChekBeHesab
            // 
            this.mnuGozashtaneChekBeHesab.Name = "mnuGozashtaneChekBeHesab";
            this.mnuGozashtaneChekBeHesab.Size = new System.Drawing.Size(188, InfoIconSize);
            this.mnuGozashtaneChekBeHesab.Text = "گذاشتن چک به حساب";
            this.mnuGozashtaneChekBeHesab.Click += new System.EventHandler(this.mnuGozashtaneChekBeHesab_Click);
            // 
            // mnuSabteChekeBargashti
            // 
            this.mnuSabteChekeBargashti.Name = "mnuSabteChekeBargashti";
            this.mnuSabteChekeBargashti.Size = new System.Drawing.Size(188, InfoIconSize);
            this.mnuSabteChekeBargashti.Text = "ثبت چک برگشتی";
            this.mnuSabteChekeBargashti.Click += new System.EventHandler(this.mnuSabteChekeBargashti_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(185, 6);
            // 
            // mnuMoshahedeMoshakhasateChek
            // 
            this.mnuMoshahedeMoshakhasateChek.Name = "mnuMoshahedeMoshakhasateChek";
            this.mnuMoshahedeMoshakhasateChek.Size = new System.Drawing.Size(188, InfoIconSize);
            this.mnuMoshahedeMoshakhasateChek.Text = "مشاهده مشخصات چک";
            // 
            // mnuGozaresheAsnad
            // 
            this.mnuGozaresheAsnad.Name = "mnuGozaresheAsnad";
            this.mnuGozaresheAsnad.Size = new System.Drawing.Size(188, InfoIconSize);
            this.mnuGozaresheAsnad.Text = "گزارش اسناد";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(185, 6);
            // 
            // mnuEslaheMoshakhasateChek
            // 
            this.mnuEslaheMoshakhasateChek.Name = "mnuEslaheMoshakhasateChek";
            this.mnuEslaheMoshakhasateChek.Size = new System.Drawing.Size(188, InfoIconSize);
            this.mnuEslaheMoshakhasateChek.Text = "اصلاح مشخصات چک";
            // 
            // imgTimer
            // 
            this.imgTimer.Interval = 10000;
            this.imgTimer.Tick += new System.EventHandler(this.imgTimer_Tick);
            // 
            // imageList2
            // 
            this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "news2-24.png");
            this.imageList2.Images.SetKeyName(1, "Pictures.png");
            this.imageList2.Images.SetKeyName(2, "user_headset.png");
            this.imageList2.Images.SetKeyName(3, "date-time.png");
            this.imageList2.Images.SetKeyName(4, "calendar.png");
            this.imageList2.Images.SetKeyName(5, "address_book.png");
            this.imageList2.Images.SetKeyName(6, "desktop.png");
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // backChekChat
            // 
            this.backChekChat.WorkerReportsProgress = true;
            this.backChekChat.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backChekChat_DoWork);
            this.backChekChat.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backChekChat_RunWorkerCompleted);
            // 
            // bak_Send_Message
            // 
            this.bak_Send_Message.WorkerReportsProgress = true;
            this.bak_Send_Message.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bak_Send_Message_DoWork);
            this.bak_Send_Message.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bak_Send_Message_RunWorkerCompleted);
            // 
            // back_News
            // 
            this.back_News.DoWork += new System.ComponentModel.DoWorkEventHandler(this.back_News_DoWork);
            this.back_News.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.back_News.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.back_News_RunWorkerCompleted);
            // 
            // radDesktopAlert1
            // 
            this.radDesktopAlert1.AutoClose = false;
            this.radDesktopAlert1.IsPinned = true;
            this.radDesktopAlert1.Opacity = 1F;
            this.radDesktopAlert1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.radDesktopAlert1.ShowOptionsButton = false;
            this.radDesktopAlert1.ShowPinButton = false;
            // 
            // bak_Alert_PreInvoice
            // 
            this.bak_Alert_PreInvoice.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bak_Alert_PreInvoice_DoWork);
            this.bak_Alert_PreInvoice.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bak_Alert_PreInvoice_ProgressChanged);
            this.bak_Alert_PreInvoice.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bak_Alert_PreInvoice_RunWorkerCompleted);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem4,
            this.toolStripMenuItem5});
            this.contextMenuStrip2.Name = "mnuListeSerial";
            this.contextMenuStrip2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.contextMenuStrip2.Size = new System.Drawing.Size(341, 80);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem4.Image")));
            this.toolStripMenuItem4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(340, 38);
            this.toolStripMenuItem4.Text = "نمایش ورود و خروج هر سریال در یک ردیف";
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem5.Image")));
            this.toolStripMenuItem5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(340, 38);
            this.toolStripMenuItem5.Text = " نمایش ورود و خروج هر سریال در ردیف های جداگانه";
            // 
            // mnutransferSerial
            // 
            this.mnutransferSerial.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSaveTransferSerial,
            this.mnuViewTransferSerial,
            this.mnuEditTransferSerial,
            this.toolStripSeparator6,
            this.mnuTransferReport});
            this.mnutransferSerial.Name = "mnutransferSerial";
            this.mnutransferSerial.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnutransferSerial.Size = new System.Drawing.Size(283, 162);
            // 
            // mnuSaveTransferSerial
            // 
            this.mnuSaveTransferSerial.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.mnuSaveTransferSerial.Image = ((System.Drawing.Image)(resources.GetObject("mnuSaveTransferSerial.Image")));
            this.mnuSaveTransferSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.mnuSaveTransferSerial.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuSaveTransferSerial.Name = "mnuSaveTransferSerial";
            this.mnuSaveTransferSerial.Size = new System.Drawing.Size(282, 38);
            this.mnuSaveTransferSerial.Text = "ثبت";
            this.mnuSaveTransferSerial.Click += new System.EventHandler(this.mnuSaveTransferSerial_Click);
            // 
            // mnuViewTransferSerial
            // 
            this.mnuViewTransferSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.mnuViewTransferSerial.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.mnuViewTransferSerial.Image = ((System.Drawing.Image)(resources.GetObject("mnuViewTransferSerial.Image")));
            this.mnuViewTransferSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.mnuViewTransferSerial.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuViewTransferSerial.Name = "mnuViewTransferSerial";
            this.mnuViewTransferSerial.Size = new System.Drawing.Size(282, 38);
            this.mnuViewTransferSerial.Text = "مشاهده ";
            this.mnuViewTransferSerial.Click += new System.EventHandler(this.mnuViewAndedit_Click);
            // 
            // mnuEditTransferSerial
            // 
            this.mnuEditTransferSerial.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.mnuEditTransferSerial.Image = ((System.Drawing.Image)(resources.GetObject("mnuEditTransferSerial.Image")));
            this.mnuEditTransferSerial.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEditTransferSerial.Name = "mnuEditTransferSerial";
            this.mnuEditTransferSerial.Size = new System.Drawing.Size(282, 38);
            this.mnuEditTransferSerial.Text = "اصلاح";
            this.mnuEditTransferSerial.Click += new System.EventHandler(this.mnuEditTransferSerial_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(279, 6);
            // 
            // mnuTransferReport
            // 
            this.mnuTransferReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mnuTransferReport.Image = ((System.Drawing.Image)(resources.GetObject("mnuTransferReport.Image")));
            this.mnuTransferReport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuTransferReport.Name = "mnuTransferReport";
            this.mnuTransferReport.Size = new System.Drawing.Size(282, 38);
            this.mnuTransferReport.Text = "گزارش جابه جایی کالا در انبار";
            this.mnuTransferReport.Click += new System.EventHandler(this.mnuTransferReport_Click);
            // 
            // mnuPishkhanDocumentEdit
            // 
            this.mnuPishkhanDocumentEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.دریافتشدهToolStripMenuItem,
            this.تحویلشدهToolStripMenuItem,
            this.ابطالشدهToolStripMenuItem});
            this.mnuPishkhanDocumentEdit.Name = "mnuPishkhanDocumentEdit";
            this.mnuPishkhanDocumentEdit.Size = new System.Drawing.Size(136, MyButtonMinHeight);
            // 
            // دریافتشدهToolStripMenuItem
            // 
            this.دریافتشدهToolStripMenuItem.Name = "دریافتشدهToolStripMenuItem";
            this.دریافتشدهToolStripMenuItem.Size = new System.Drawing.Size(135, InfoIconSize);
            this.دریافتشدهToolStripMenuItem.Text = "دریافت شده";
            this.دریافتشدهToolStripMenuItem.Click += new System.EventHandler(this.دریافتشدهToolStripMenuItem_Click);
            // 
            // تحویلشدهToolStripMenuItem
            // 
            this.تحویلشدهToolStripMenuItem.Name = "تحویلشدهToolStripMenuItem";
            this.تحویلشدهToolStripMenuItem.Size = new System.Drawing.Size(135, InfoIconSize);
            this.تحویلشدهToolStripMenuItem.Text = "تحویل شده";
            this.تحویلشدهToolStripMenuItem.Click += new System.EventHandler(this.تحویلشدهToolStripMenuItem_Click);
            // 
            // ابطالشدهToolStripMenuItem
            // 
            this.ابطالشدهToolStripMenuItem.Name = "ابطالشدهToolStripMenuItem";
            this.ابطالشدهToolStripMenuItem.Size = new System.Drawing.Size(135, InfoIconSize);
            this.ابطالشدهToolStripMenuItem.Text = "ابطال شده";
            this.ابطالشدهToolStripMenuItem.Click += new System.EventHandler(this.ابطالشدهToolStripMenuItem_Click);
            // 
            // tabTools
            // 
            this.tabTools.Controls.Add(this.tabConect);
            this.tabTools.Controls.Add(this.tabNews);
            this.tabTools.Controls.Add(this.tabNote);
            this.tabTools.Controls.Add(this.tabTelBook);
            this.tabTools.Controls.Add(this.tabPictureTemplate);
            this.tabTools.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabTools.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.tabTools.ImageList = this.imageList2;
            this.tabTools.Location = new System.Drawing.Point(3, 50);
            this.tabTools.Name = "tabTools";
            this.tabTools.RightToLeftLayout = true;
            this.tabTools.SelectedIndex = 0;
            this.tabTools.Size = new System.Drawing.Size(779, 708);
            this.tabTools.TabIndex = 52;
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
            this.InitializeComponentPart5();
            this.InitializeComponentPart6();
            this.InitializeComponentPart7();
        }
    }
}
