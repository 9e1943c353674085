namespace BellaVan
{
    partial class frmSerialList
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSerialList));
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn7 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn8 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn9 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn10 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn2 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn11 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn3 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn4 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn12 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn13 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn14 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn15 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn16 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn17 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn18 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn19 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn5 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn20 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn21 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn22 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn23 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn24 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn25 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn26 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn27 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn28 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn29 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn30 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn31 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn32 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn33 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn34 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn35 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn36 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn37 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn6 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn7 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn38 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn39 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.mnuTransferToFile = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.excelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTransferToCompany = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.webSiteوبسایتToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.emailایمیلToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smsاساماسToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SerialExistReport = new Stimulsoft.Report.StiReport();
            this.ExitAndEntryReport = new Stimulsoft.Report.StiReport();
            this.stTotalProductReport = new Stimulsoft.Report.StiReport();
            this.stiReport1 = new Stimulsoft.Report.StiReport();
            this.stiReport2 = new Stimulsoft.Report.StiReport();
            this.grdReportSerial_1_Row = new Telerik.WinControls.UI.RadGridView();
            this.grdSerialList = new Telerik.WinControls.UI.RadGridView();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnAmar2 = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnPrintTotalProduct = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnPrint = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveSerialToFile = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSendSerialToFactory = new ObvaVo.Windows.Forms.Button(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblRowCount = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnSearchSerial = new ObvaVo.Windows.Forms.Button(this.components);
            this.lblHelp = new ObvaVo.Windows.Forms.Label();
            this.chkFilterCells = new ObvaVo.Windows.Forms.ChekBox();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.mnuTransferToFile.SuspendLayout();
            this.mnuTransferToCompany.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdReportSerial_1_Row)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdReportSerial_1_Row.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList.MasterTemplate)).BeginInit();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuTransferToFile
            // 
            this.mnuTransferToFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.excelToolStripMenuItem,
            this.wordToolStripMenuItem,
            this.pDFToolStripMenuItem});
            this.mnuTransferToFile.Name = "mnuTransferToFile";
            this.mnuTransferToFile.Size = new System.Drawing.Size(149, 70);
            // 
            // excelToolStripMenuItem
            // 
            this.excelToolStripMenuItem.Name = "excelToolStripMenuItem";
            this.excelToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.excelToolStripMenuItem.Text = "Excel اکسل";
            // 
            // wordToolStripMenuItem
            // 
            this.wordToolStripMenuItem.Name = "wordToolStripMenuItem";
            this.wordToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.wordToolStripMenuItem.Text = "Word ورد";
            // 
            // pDFToolStripMenuItem
            // 
            this.pDFToolStripMenuItem.Name = "pDFToolStripMenuItem";
            this.pDFToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.pDFToolStripMenuItem.Text = "PDF پی دی اف";
            // 
            // mnuTransferToCompany
            // 
            this.mnuTransferToCompany.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.webSiteوبسایتToolStripMenuItem,
            this.emailایمیلToolStripMenuItem,
            this.smsاساماسToolStripMenuItem});
            this.mnuTransferToCompany.Name = "mnuTransferToCompany";
            this.mnuTransferToCompany.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnuTransferToCompany.Size = new System.Drawing.Size(185, 94);
            // 
            // webSiteوبسایتToolStripMenuItem
            // 
            this.webSiteوبسایتToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.webSiteوبسایتToolStripMenuItem.Name = "webSiteوبسایتToolStripMenuItem";
            this.webSiteوبسایتToolStripMenuItem.Size = new System.Drawing.Size(184, 30);
            this.webSiteوبسایتToolStripMenuItem.Text = "Web Site وب سایت";
            // 
            // emailایمیلToolStripMenuItem
            // 
            this.emailایمیلToolStripMenuItem.Image = global::BellaVan.Properties.Resources.mail_attachment;
            this.emailایمیلToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.emailایمیلToolStripMenuItem.Name = "emailایمیلToolStripMenuItem";
            this.emailایمیلToolStripMenuItem.Size = new System.Drawing.Size(184, 30);
            this.emailایمیلToolStripMenuItem.Text = "      Email ایمیل";
            // 
            // smsاساماسToolStripMenuItem
            // 
            this.smsاساماسToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.smsاساماسToolStripMenuItem.Name = "smsاساماسToolStripMenuItem";
            this.smsاساماسToolStripMenuItem.Size = new System.Drawing.Size(184, 30);
            this.smsاساماسToolStripMenuItem.Text = "         Sms اس ام اس";
            // 
            // SerialExistReport
            // 
            this.SerialExistReport.EngineVersion = Stimulsoft.Report.Engine.StiEngineVersion.EngineV2;
            this.SerialExistReport.ReferencedAssemblies = new string[] {
        "System.Dll",
        "System.Drawing.Dll",
        "System.Windows.Forms.Dll",
        "System.Data.Dll",
        "System.Xml.Dll",
        "Stimulsoft.Controls.Dll",
        "Stimulsoft.Base.Dll",
        "Stimulsoft.Report.Dll"};
            this.SerialExistReport.ReportAlias = "Report";
            this.SerialExistReport.ReportGuid = "569b7a704c484d17822cea123b2a59ea";
            this.SerialExistReport.ReportName = "Report";
            this.SerialExistReport.ReportSource = resources.GetString("SerialExistReport.ReportSource");
            this.SerialExistReport.ReportUnit = Stimulsoft.Report.StiReportUnitType.Centimeters;
            this.SerialExistReport.ScriptLanguage = Stimulsoft.Report.StiReportLanguageType.CSharp;
            this.SerialExistReport.UseProgressInThread = false;
            // 
            // ExitAndEntryReport
            // 
            this.ExitAndEntryReport.EngineVersion = Stimulsoft.Report.Engine.StiEngineVersion.EngineV2;
            this.ExitAndEntryReport.ReferencedAssemblies = new string[] {
        "System.Dll",
        "System.Drawing.Dll",
        "System.Windows.Forms.Dll",
        "System.Data.Dll",
        "System.Xml.Dll",
        "Stimulsoft.Controls.Dll",
        "Stimulsoft.Base.Dll",
        "Stimulsoft.Report.Dll"};
            this.ExitAndEntryReport.ReportAlias = "Report";
            this.ExitAndEntryReport.ReportGuid = "6fb27554a1ed4450abe35970600db36a";
            this.ExitAndEntryReport.ReportName = "Report";
            this.ExitAndEntryReport.ReportSource = resources.GetString("ExitAndEntryReport.ReportSource");
            this.ExitAndEntryReport.ReportUnit = Stimulsoft.Report.StiReportUnitType.Centimeters;
            this.ExitAndEntryReport.ScriptLanguage = Stimulsoft.Report.StiReportLanguageType.CSharp;
            this.ExitAndEntryReport.UseProgressInThread = false;
            // 
            // stTotalProductReport
            // 
            this.stTotalProductReport.EngineVersion = Stimulsoft.Report.Engine.StiEngineVersion.EngineV2;
            this.stTotalProductReport.ReferencedAssemblies = new string[] {
        "System.Dll",
        "System.Drawing.Dll",
        "System.Windows.Forms.Dll",
        "System.Data.Dll",
        "System.Xml.Dll",
        "Stimulsoft.Controls.Dll",
        "Stimulsoft.Base.Dll",
        "Stimulsoft.Report.Dll"};
            this.stTotalProductReport.ReportAlias = "Report";
            this.stTotalProductReport.ReportGuid = "5dfc94a86c5140598f0a8478236882cf";
            this.stTotalProductReport.ReportName = "Report";
            this.stTotalProductReport.ReportSource = resources.GetString("stTotalProductReport.ReportSource");
            this.stTotalProductReport.ReportUnit = Stimulsoft.Report.StiReportUnitType.Centimeters;
            this.stTotalProductReport.ScriptLanguage = Stimulsoft.Report.StiReportLanguageType.CSharp;
            this.stTotalProductReport.UseProgressInThread = false;
            // 
            // stiReport1
            // 
            this.stiReport1.EngineVersion = Stimulsoft.Report.Engine.StiEngineVersion.EngineV2;
            this.stiReport1.ReferencedAssemblies = new string[] {
        "System.Dll",
        "System.Drawing.Dll",
        "System.Windows.Forms.Dll",
        "System.Data.Dll",
        "System.Xml.Dll",
        "Stimulsoft.Controls.Dll",
        "Stimulsoft.Base.Dll",
        "Stimulsoft.Report.Dll"};
            this.stiReport1.ReportAlias = "Report";
            this.stiReport1.ReportGuid = "93debdf138a44570a98ea95eb1837b8c";
            this.stiReport1.ReportName = "Report";
            this.stiReport1.ReportSource = resources.GetString("stiReport1.ReportSource");
            this.stiReport1.ReportUnit = Stimulsoft.Report.StiReportUnitType.Centimeters;
            this.stiReport1.ScriptLanguage = Stimulsoft.Report.StiReportLanguageType.CSharp;
            this.stiReport1.UseProgressInThread = false;
            // 
            // stiReport2
            // 
            this.stiReport2.EngineVersion = Stimulsoft.Report.Engine.StiEngineVersion.EngineV2;
            this.stiReport2.ReferencedAssemblies = new string[] {
        "System.Dll",
        "System.Drawing.Dll",
        "System.Windows.Forms.Dll",
        "System.Data.Dll",
        "System.Xml.Dll",
        "Stimulsoft.Controls.Dll",
        "Stimulsoft.Base.Dll",
        "Stimulsoft.Report.Dll"};
            this.stiReport2.ReportAlias = "Report";
            this.stiReport2.ReportGuid = "0aa16f1058c84f759c79b83b19054653";
            this.stiReport2.ReportName = "Report";
            this.stiReport2.ReportSource = resources.GetString("stiReport2.ReportSource");
            this.stiReport2.ReportUnit = Stimulsoft.Report.StiReportUnitType.Centimeters;
            this.stiReport2.ScriptLanguage = Stimulsoft.Report.StiReportLanguageType.CSharp;
            this.stiReport2.UseProgressInThread = false;
            // 
            // grdReportSerial_1_Row
            // 
            this.grdReportSerial_1_Row.AutoGenerateHierarchy = true;
            this.grdReportSerial_1_Row.AutoSizeRows = true;
            this.grdReportSerial_1_Row.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grdReportSerial_1_Row.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdReportSerial_1_Row.Location = new System.Drawing.Point(0, 319);
            this.grdReportSerial_1_Row.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.grdReportSerial_1_Row.MasterTemplate.AllowAddNewRow = false;
            this.grdReportSerial_1_Row.MasterTemplate.AllowCellContextMenu = false;
            this.grdReportSerial_1_Row.MasterTemplate.AllowDeleteRow = false;
            this.grdReportSerial_1_Row.MasterTemplate.AllowEditRow = false;
            this.grdReportSerial_1_Row.MasterTemplate.AutoExpandGroups = true;
            gridViewTextBoxColumn1.FieldName = "ProductID";
            gridViewTextBoxColumn1.HeaderText = "ProductID";
            gridViewTextBoxColumn1.IsVisible = false;
            gridViewTextBoxColumn1.Name = "clmProductID";
            gridViewTextBoxColumn1.VisibleInColumnChooser = false;
            gridViewTextBoxColumn2.FieldName = "ParentID";
            gridViewTextBoxColumn2.HeaderText = "ParentID";
            gridViewTextBoxColumn2.IsVisible = false;
            gridViewTextBoxColumn2.Name = "clmParentID";
            gridViewTextBoxColumn2.VisibleInColumnChooser = false;
            gridViewTextBoxColumn3.FieldName = "RepositoryID";
            gridViewTextBoxColumn3.HeaderText = "RepositoryID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmRepositoryID";
            gridViewTextBoxColumn3.VisibleInColumnChooser = false;
            gridViewTextBoxColumn4.FieldName = "FactoryID";
            gridViewTextBoxColumn4.HeaderText = "FactoryID";
            gridViewTextBoxColumn4.IsVisible = false;
            gridViewTextBoxColumn4.Name = "clmFactoryID";
            gridViewTextBoxColumn4.VisibleInColumnChooser = false;
            gridViewTextBoxColumn5.FieldName = "EntryCustomerID";
            gridViewTextBoxColumn5.HeaderText = "EntryCustomerID";
            gridViewTextBoxColumn5.IsVisible = false;
            gridViewTextBoxColumn5.Name = "clmEntryCustomerID";
            gridViewTextBoxColumn5.VisibleInColumnChooser = false;
            gridViewTextBoxColumn5.Width = 52;
            gridViewTextBoxColumn6.FieldName = "ExitCustomerID";
            gridViewTextBoxColumn6.HeaderText = "ExitCustomerID";
            gridViewTextBoxColumn6.IsVisible = false;
            gridViewTextBoxColumn6.Name = "clmExitCustomerID";
            gridViewTextBoxColumn6.VisibleInColumnChooser = false;
            gridViewTextBoxColumn6.Width = 47;
            gridViewTextBoxColumn7.FieldName = "ProductGroupName";
            gridViewTextBoxColumn7.HeaderText = "نام گروه کالا";
            gridViewTextBoxColumn7.IsVisible = false;
            gridViewTextBoxColumn7.Name = "clmProductGroupName";
            gridViewTextBoxColumn7.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewTextBoxColumn7.Width = 120;
            gridViewTextBoxColumn8.FieldName = "ProductSerial";
            gridViewTextBoxColumn8.HeaderText = "کد فنی کالا";
            gridViewTextBoxColumn8.IsVisible = false;
            gridViewTextBoxColumn8.Name = "clmProductSerial";
            gridViewTextBoxColumn8.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewTextBoxColumn8.Width = 120;
            gridViewTextBoxColumn8.WrapText = true;
            gridViewTextBoxColumn9.FieldName = "ProductName";
            gridViewTextBoxColumn9.HeaderText = "نام کالا";
            gridViewTextBoxColumn9.Name = "clmProductName";
            gridViewTextBoxColumn9.Width = 182;
            gridViewTextBoxColumn9.WrapText = true;
            gridViewTextBoxColumn10.FieldName = "SerialNumber";
            gridViewTextBoxColumn10.HeaderText = "سریال";
            gridViewTextBoxColumn10.Name = "clmSerialNumber";
            gridViewTextBoxColumn10.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewTextBoxColumn10.Width = 164;
            gridViewTextBoxColumn10.WrapText = true;
            gridViewDateTimeColumn1.FieldName = "EntryDate";
            gridViewDateTimeColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ ورود";
            gridViewDateTimeColumn1.Name = "clmEntryDate";
            gridViewDateTimeColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            gridViewDateTimeColumn1.Width = 92;
            gridViewDateTimeColumn1.WrapText = true;
            gridViewDateTimeColumn2.CustomFormat = "{0:HH:mm}";
            gridViewDateTimeColumn2.EditorType = Telerik.WinControls.UI.GridViewDateTimeEditorType.TimePicker;
            gridViewDateTimeColumn2.FieldName = "OperationSystemDateTime";
            gridViewDateTimeColumn2.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn2.FormatString = "{0:HH:mm}";
            gridViewDateTimeColumn2.HeaderText = "ساعت ورود";
            gridViewDateTimeColumn2.Name = "clmEntryTime";
            gridViewDateTimeColumn2.Width = 60;
            gridViewDateTimeColumn2.WrapText = true;
            gridViewTextBoxColumn11.FieldName = "EntryDocumentNumber";
            gridViewTextBoxColumn11.HeaderText = "شماره ثبت ورود";
            gridViewTextBoxColumn11.Name = "clmEntryDocumentNumber";
            gridViewTextBoxColumn11.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewTextBoxColumn11.Width = 70;
            gridViewTextBoxColumn11.WrapText = true;
            gridViewDateTimeColumn3.FieldName = "ExitDate";
            gridViewDateTimeColumn3.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn3.FormatString = "{0:d}";
            gridViewDateTimeColumn3.HeaderText = "تاریخ خروج";
            gridViewDateTimeColumn3.Name = "clmExitDate";
            gridViewDateTimeColumn3.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            gridViewDateTimeColumn3.Width = 92;
            gridViewDateTimeColumn4.EditorType = Telerik.WinControls.UI.GridViewDateTimeEditorType.TimePicker;
            gridViewDateTimeColumn4.FieldName = "ExitTime";
            gridViewDateTimeColumn4.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            gridViewDateTimeColumn4.FormatString = "{0:HH:mm}";
            gridViewDateTimeColumn4.HeaderText = "ساعت خروج";
            gridViewDateTimeColumn4.Name = "clmExitTime";
            gridViewDateTimeColumn4.Width = 60;
            gridViewDateTimeColumn4.WrapText = true;
            gridViewTextBoxColumn12.FieldName = "ExitDocumentNumber";
            gridViewTextBoxColumn12.HeaderText = "شماره ثبت خروج";
            gridViewTextBoxColumn12.Name = "clmExitDocumentNumber";
            gridViewTextBoxColumn12.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewTextBoxColumn12.Width = 70;
            gridViewTextBoxColumn12.WrapText = true;
            gridViewTextBoxColumn13.FieldName = "EntryCustomerName";
            gridViewTextBoxColumn13.HeaderText = "ورود از";
            gridViewTextBoxColumn13.Name = "clmEntryCustomerName";
            gridViewTextBoxColumn13.Width = 142;
            gridViewTextBoxColumn13.WrapText = true;
            gridViewTextBoxColumn14.FieldName = "ExitCustomerName";
            gridViewTextBoxColumn14.HeaderText = "خروج توسط";
            gridViewTextBoxColumn14.Name = "clmExitCustomerName";
            gridViewTextBoxColumn14.Width = 154;
            gridViewTextBoxColumn14.WrapText = true;
            gridViewTextBoxColumn15.FieldName = "RepositoryName";
            gridViewTextBoxColumn15.HeaderText = "نام انبار";
            gridViewTextBoxColumn15.IsVisible = false;
            gridViewTextBoxColumn15.Name = "clmRepositoryName";
            gridViewTextBoxColumn15.Width = 113;
            gridViewTextBoxColumn15.WrapText = true;
            gridViewTextBoxColumn16.FieldName = "FactoryName";
            gridViewTextBoxColumn16.HeaderText = "نام شرکت";
            gridViewTextBoxColumn16.IsVisible = false;
            gridViewTextBoxColumn16.Name = "clmFactoryName";
            gridViewTextBoxColumn16.Width = 97;
            gridViewTextBoxColumn16.WrapText = true;
            gridViewTextBoxColumn17.FieldName = "Description";
            gridViewTextBoxColumn17.HeaderText = "توضیحات";
            gridViewTextBoxColumn17.Name = "clmDescription";
            gridViewTextBoxColumn17.Width = 200;
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn1);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn2);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn3);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn4);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn5);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn6);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn7);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn8);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn9);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn10);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewDateTimeColumn1);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewDateTimeColumn2);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn11);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewDateTimeColumn3);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewDateTimeColumn4);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn12);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn13);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn14);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn15);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn16);
            this.grdReportSerial_1_Row.MasterTemplate.Columns.Add(gridViewTextBoxColumn17);
            this.grdReportSerial_1_Row.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdReportSerial_1_Row.Name = "grdReportSerial_1_Row";
            this.grdReportSerial_1_Row.Size = new System.Drawing.Size(1124, 185);
            this.grdReportSerial_1_Row.TabIndex = 11;
            this.grdReportSerial_1_Row.Text = "radGridView1";
            // 
            // grdSerialList
            // 
            this.grdSerialList.AutoGenerateHierarchy = true;
            this.grdSerialList.Dock = System.Windows.Forms.DockStyle.Top;
            this.grdSerialList.EnableCustomSorting = true;
            this.grdSerialList.EnableFastScrolling = true;
            this.grdSerialList.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdSerialList.Location = new System.Drawing.Point(0, 52);
            this.grdSerialList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.grdSerialList.MasterTemplate.AllowAddNewRow = false;
            this.grdSerialList.MasterTemplate.AllowCellContextMenu = false;
            this.grdSerialList.MasterTemplate.AllowDeleteRow = false;
            this.grdSerialList.MasterTemplate.AllowEditRow = false;
            this.grdSerialList.MasterTemplate.AutoExpandGroups = true;
            gridViewTextBoxColumn18.FieldName = "ProductID";
            gridViewTextBoxColumn18.HeaderText = "ProductID";
            gridViewTextBoxColumn18.IsVisible = false;
            gridViewTextBoxColumn18.Name = "clmProductID";
            gridViewTextBoxColumn18.VisibleInColumnChooser = false;
            gridViewTextBoxColumn19.FieldName = "DocumentNumber";
            gridViewTextBoxColumn19.HeaderText = "شماره ثبت";
            gridViewTextBoxColumn19.Name = "clmDocumentNumber";
            gridViewTextBoxColumn19.Width = 61;
            gridViewTextBoxColumn19.WrapText = true;
            gridViewDateTimeColumn5.FieldName = "operationdate";
            gridViewDateTimeColumn5.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn5.FormatString = "{0:d}";
            gridViewDateTimeColumn5.HeaderText = "تاریخ";
            gridViewDateTimeColumn5.Name = "clmDate";
            gridViewDateTimeColumn5.Width = 73;
            gridViewDateTimeColumn5.WrapText = true;
            gridViewTextBoxColumn20.FieldName = "OperationSystemDateTime";
            gridViewTextBoxColumn20.FormatString = "{0:HH:mm}";
            gridViewTextBoxColumn20.HeaderText = "ساعت";
            gridViewTextBoxColumn20.Name = "clmTime";
            gridViewTextBoxColumn20.Width = 49;
            gridViewTextBoxColumn21.FieldName = "ProductSerial";
            gridViewTextBoxColumn21.HeaderText = "مدل دستگاه";
            gridViewTextBoxColumn21.Name = "clmProductModel";
            gridViewTextBoxColumn21.Width = 81;
            gridViewTextBoxColumn21.WrapText = true;
            gridViewTextBoxColumn22.FieldName = "StoreName";
            gridViewTextBoxColumn22.HeaderText = "نام دفتر";
            gridViewTextBoxColumn22.IsVisible = false;
            gridViewTextBoxColumn22.Name = "clmStoreName";
            gridViewTextBoxColumn22.Width = 120;
            gridViewTextBoxColumn23.FieldName = "ProductName";
            gridViewTextBoxColumn23.HeaderText = "نام کالا";
            gridViewTextBoxColumn23.Name = "clmProductName";
            gridViewTextBoxColumn23.Width = 146;
            gridViewTextBoxColumn23.WrapText = true;
            gridViewTextBoxColumn24.FieldName = "OperationTypeID";
            gridViewTextBoxColumn24.HeaderText = "OperationTypeID";
            gridViewTextBoxColumn24.IsVisible = false;
            gridViewTextBoxColumn24.Name = "clmOperationTypeID";
            gridViewTextBoxColumn24.VisibleInColumnChooser = false;
            gridViewTextBoxColumn24.Width = 40;
            gridViewTextBoxColumn25.FieldName = "SerialNumber";
            gridViewTextBoxColumn25.HeaderText = "سریال";
            gridViewTextBoxColumn25.Name = "clmSerialNumber";
            gridViewTextBoxColumn25.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewTextBoxColumn25.Width = 130;
            gridViewTextBoxColumn25.WrapText = true;
            gridViewTextBoxColumn26.FieldName = "RowIndex";
            gridViewTextBoxColumn26.HeaderText = "ردیف";
            gridViewTextBoxColumn26.IsVisible = false;
            gridViewTextBoxColumn26.Name = "clmRowNumber";
            gridViewTextBoxColumn27.FieldName = "BoxCod";
            gridViewTextBoxColumn27.HeaderText = "کد بسته";
            gridViewTextBoxColumn27.IsVisible = false;
            gridViewTextBoxColumn27.Name = "clmBoxCode";
            gridViewTextBoxColumn28.FieldName = "BoxCount";
            gridViewTextBoxColumn28.HeaderText = "تعداد در دسته";
            gridViewTextBoxColumn28.IsVisible = false;
            gridViewTextBoxColumn28.Name = "clmBoxCount";
            gridViewTextBoxColumn28.Width = 105;
            gridViewTextBoxColumn29.FieldName = "ExitBoxount";
            gridViewTextBoxColumn29.HeaderText = "تعداد تحویل شده";
            gridViewTextBoxColumn29.IsVisible = false;
            gridViewTextBoxColumn29.Name = "clmExitBoxount";
            gridViewTextBoxColumn30.FieldName = "OperationTypeName";
            gridViewTextBoxColumn30.HeaderText = "نوع عملکرد";
            gridViewTextBoxColumn30.Name = "clmOperationTypeName";
            gridViewTextBoxColumn30.Width = 77;
            gridViewTextBoxColumn30.WrapText = true;
            gridViewTextBoxColumn31.FieldName = "CustomerName";
            gridViewTextBoxColumn31.HeaderText = "نام شخص";
            gridViewTextBoxColumn31.Name = "clmCustomerName";
            gridViewTextBoxColumn31.Width = 130;
            gridViewTextBoxColumn31.WrapText = true;
            gridViewTextBoxColumn32.FieldName = "ProductGroupName";
            gridViewTextBoxColumn32.HeaderText = "گروه کالا";
            gridViewTextBoxColumn32.Name = "clmProductGroupName";
            gridViewTextBoxColumn32.Width = 82;
            gridViewTextBoxColumn32.WrapText = true;
            gridViewTextBoxColumn33.FieldName = "FactoryID";
            gridViewTextBoxColumn33.HeaderText = "FactoryID";
            gridViewTextBoxColumn33.IsVisible = false;
            gridViewTextBoxColumn33.Name = "clmFactoryID";
            gridViewTextBoxColumn34.FieldName = "FactoryName";
            gridViewTextBoxColumn34.HeaderText = "نام شرکت";
            gridViewTextBoxColumn34.Name = "clmFactoryName";
            gridViewTextBoxColumn34.Width = 81;
            gridViewTextBoxColumn34.WrapText = true;
            gridViewTextBoxColumn35.FieldName = "RepositoryID";
            gridViewTextBoxColumn35.HeaderText = "RepositoryID";
            gridViewTextBoxColumn35.IsVisible = false;
            gridViewTextBoxColumn35.Name = "clmRepositpryID";
            gridViewTextBoxColumn36.FieldName = "RepositoryName";
            gridViewTextBoxColumn36.HeaderText = "نام انبار";
            gridViewTextBoxColumn36.Name = "clmRepositoryName";
            gridViewTextBoxColumn36.Width = 81;
            gridViewTextBoxColumn36.WrapText = true;
            gridViewTextBoxColumn37.FieldName = "ParentID";
            gridViewTextBoxColumn37.HeaderText = "ParentID";
            gridViewTextBoxColumn37.IsVisible = false;
            gridViewTextBoxColumn37.Name = "clmParentID";
            gridViewDateTimeColumn6.FieldName = "MaxEntryDate";
            gridViewDateTimeColumn6.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn6.FormatString = "{0:d}";
            gridViewDateTimeColumn6.HeaderText = "آخرین ورود";
            gridViewDateTimeColumn6.IsVisible = false;
            gridViewDateTimeColumn6.Name = "clmMaxEntryDate";
            gridViewDateTimeColumn6.Width = 60;
            gridViewDateTimeColumn7.FieldName = "MaxExitDate";
            gridViewDateTimeColumn7.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn7.FormatString = "{0:d}";
            gridViewDateTimeColumn7.HeaderText = "آخرین خروج";
            gridViewDateTimeColumn7.IsVisible = false;
            gridViewDateTimeColumn7.Name = "clmMaxExitDate";
            gridViewDateTimeColumn7.Width = 60;
            gridViewTextBoxColumn38.FieldName = "Description";
            gridViewTextBoxColumn38.HeaderText = "توضیحات ";
            gridViewTextBoxColumn38.Name = "clmDescription";
            gridViewTextBoxColumn38.Width = 124;
            gridViewTextBoxColumn39.FieldName = "StoreID";
            gridViewTextBoxColumn39.HeaderText = "StoreID";
            gridViewTextBoxColumn39.IsVisible = false;
            gridViewTextBoxColumn39.Name = "clmStoreID";
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn18);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn19);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDateTimeColumn5);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn20);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn21);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn22);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn23);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn24);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn25);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn26);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn27);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn28);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn29);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn30);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn31);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn32);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn33);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn34);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn35);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn36);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn37);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDateTimeColumn6);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewDateTimeColumn7);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn38);
            this.grdSerialList.MasterTemplate.Columns.Add(gridViewTextBoxColumn39);
            this.grdSerialList.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdSerialList.MasterTemplate.EnableCustomSorting = true;
            this.grdSerialList.Name = "grdSerialList";
            this.grdSerialList.Size = new System.Drawing.Size(1124, 237);
            this.grdSerialList.TabIndex = 11;
            this.grdSerialList.Text = "radGridView1";
            this.grdSerialList.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdSerialList_CellClick);
            this.grdSerialList.FilterChanged += new Telerik.WinControls.UI.GridViewCollectionChangedEventHandler(this.grdSerialList_FilterChanged);
            this.grdSerialList.CustomFiltering += new Telerik.WinControls.UI.GridViewCustomFilteringEventHandler(this.grdSerialList_CustomFiltering);
            this.grdSerialList.Click += new System.EventHandler(this.grdSerialList_Click);
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 370F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 123F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.Controls.Add(this.btnExitJaltelin, 4, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.btnSaveSerialToFile, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.btnSendSerialToFactory, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.panel1, 0, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 504);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(1124, 70);
            this.tblLayoutJaltelin.TabIndex = 8;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
            this.btnExitJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnExitJaltelin.Image")));
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(131, 4);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(90, 62);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnAmar2);
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnPrintTotalProduct);
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnPrint);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(656, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(364, 62);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnAmar2
            // 
            this.btnAmar2.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnAmar2.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnAmar2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAmar2.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAmar2.FlatAppearance.BorderSize = 0;
            this.btnAmar2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAmar2.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnAmar2.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnAmar2.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnAmar2.Image = global::BellaVan.Properties.Resources.printer2;
            this.btnAmar2.Image_On_Focuse = null;
            this.btnAmar2.Image_On_Lost_Focuse = null;
            this.btnAmar2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAmar2.Location = new System.Drawing.Point(3, 0);
            this.btnAmar2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnAmar2.Name = "btnAmar2";
            this.btnAmar2.Size = new System.Drawing.Size(156, 62);
            this.btnAmar2.TabIndex = 2;
            this.btnAmar2.Text = "چاپ آمار2";
            this.btnAmar2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAmar2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAmar2.UseCompatibleTextRendering = true;
            this.btnAmar2.UseVisualStyleBackColor = true;
            this.btnAmar2.Click += new System.EventHandler(this.button1_Click_2);
            // 
            // btnPrintTotalProduct
            // 
            this.btnPrintTotalProduct.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrintTotalProduct.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrintTotalProduct.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrintTotalProduct.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPrintTotalProduct.FlatAppearance.BorderSize = 0;
            this.btnPrintTotalProduct.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrintTotalProduct.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnPrintTotalProduct.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrintTotalProduct.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrintTotalProduct.Image = global::BellaVan.Properties.Resources.printer2;
            this.btnPrintTotalProduct.Image_On_Focuse = null;
            this.btnPrintTotalProduct.Image_On_Lost_Focuse = null;
            this.btnPrintTotalProduct.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrintTotalProduct.Location = new System.Drawing.Point(159, 0);
            this.btnPrintTotalProduct.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnPrintTotalProduct.Name = "btnPrintTotalProduct";
            this.btnPrintTotalProduct.Size = new System.Drawing.Size(116, 62);
            this.btnPrintTotalProduct.TabIndex = 1;
            this.btnPrintTotalProduct.Text = "چاپ آمار";
            this.btnPrintTotalProduct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrintTotalProduct.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrintTotalProduct.UseCompatibleTextRendering = true;
            this.btnPrintTotalProduct.UseVisualStyleBackColor = true;
            this.btnPrintTotalProduct.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrint.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPrint.FlatAppearance.BorderSize = 0;
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Image = global::BellaVan.Properties.Resources.printer2;
            this.btnPrint.Image_On_Focuse = null;
            this.btnPrint.Image_On_Lost_Focuse = null;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(275, 0);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(89, 62);
            this.btnPrint.TabIndex = 0;
            this.btnPrint.Text = "چاپ";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseCompatibleTextRendering = true;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // btnSaveSerialToFile
            // 
            this.btnSaveSerialToFile.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSerialToFile.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSerialToFile.CausesValidation = false;
            this.btnSaveSerialToFile.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveSerialToFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSaveSerialToFile.FlatAppearance.BorderSize = 0;
            this.btnSaveSerialToFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveSerialToFile.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveSerialToFile.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSerialToFile.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSerialToFile.Image = global::BellaVan.Properties.Resources.export1;
            this.btnSaveSerialToFile.Image_On_Focuse = null;
            this.btnSaveSerialToFile.Image_On_Lost_Focuse = null;
            this.btnSaveSerialToFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveSerialToFile.Location = new System.Drawing.Point(454, 4);
            this.btnSaveSerialToFile.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveSerialToFile.Name = "btnSaveSerialToFile";
            this.btnSaveSerialToFile.Size = new System.Drawing.Size(196, 62);
            this.btnSaveSerialToFile.TabIndex = 1;
            this.btnSaveSerialToFile.Text = "انتقال سریال به فایل";
            this.btnSaveSerialToFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveSerialToFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveSerialToFile.UseVisualStyleBackColor = true;
            this.btnSaveSerialToFile.Visible = false;
            this.btnSaveSerialToFile.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnSendSerialToFactory
            // 
            this.btnSendSerialToFactory.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSendSerialToFactory.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSendSerialToFactory.CausesValidation = false;
            this.btnSendSerialToFactory.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSendSerialToFactory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSendSerialToFactory.FlatAppearance.BorderSize = 0;
            this.btnSendSerialToFactory.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSendSerialToFactory.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSendSerialToFactory.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSendSerialToFactory.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSendSerialToFactory.Image = global::BellaVan.Properties.Resources.document_exchange2;
            this.btnSendSerialToFactory.Image_On_Focuse = null;
            this.btnSendSerialToFactory.Image_On_Lost_Focuse = null;
            this.btnSendSerialToFactory.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSendSerialToFactory.Location = new System.Drawing.Point(227, 4);
            this.btnSendSerialToFactory.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSendSerialToFactory.Name = "btnSendSerialToFactory";
            this.btnSendSerialToFactory.Size = new System.Drawing.Size(221, 62);
            this.btnSendSerialToFactory.TabIndex = 3;
            this.btnSendSerialToFactory.Text = "ارسال سریال به شرکت";
            this.btnSendSerialToFactory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSendSerialToFactory.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSendSerialToFactory.UseVisualStyleBackColor = true;
            this.btnSendSerialToFactory.Visible = false;
            this.btnSendSerialToFactory.Click += new System.EventHandler(this.button3_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblRowCount);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(1026, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(95, 64);
            this.panel1.TabIndex = 4;
            // 
            // lblRowCount
            // 
            this.lblRowCount.BackColor = System.Drawing.Color.Transparent;
            this.lblRowCount.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblRowCount.Location = new System.Drawing.Point(5, 28);
            this.lblRowCount.Name = "lblRowCount";
            this.lblRowCount.Opacity = 0D;
            this.lblRowCount.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblRowCount.Size = new System.Drawing.Size(89, 31);
            this.lblRowCount.TabIndex = 1;
            this.lblRowCount.Text = "0";
            this.lblRowCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(15, 6);
            this.label1.Name = "label1";
            this.label1.Opacity = 0D;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(73, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "تعداد ردیف";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Controls.Add(this.btnSearchSerial);
            this.panelHeaderFooterBody1.Controls.Add(this.lblHelp);
            this.panelHeaderFooterBody1.Controls.Add(this.chkFilterCells);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(1124, 52);
            this.panelHeaderFooterBody1.TabIndex = 7;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Search;
            this.panelHeaderFooterBody1.Paint += new System.Windows.Forms.PaintEventHandler(this.panelHeaderFooterBody1_Paint);
            // 
            // btnSearchSerial
            // 
            this.btnSearchSerial.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSearchSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSearchSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSearchSerial.FlatAppearance.BorderSize = 0;
            this.btnSearchSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearchSerial.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSearchSerial.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSearchSerial.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSearchSerial.Image = global::BellaVan.Properties.Resources.index_view1;
            this.btnSearchSerial.Image_On_Focuse = null;
            this.btnSearchSerial.Image_On_Lost_Focuse = null;
            this.btnSearchSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSearchSerial.Location = new System.Drawing.Point(306, 12);
            this.btnSearchSerial.Name = "btnSearchSerial";
            this.btnSearchSerial.Size = new System.Drawing.Size(175, 40);
            this.btnSearchSerial.TabIndex = 12;
            this.btnSearchSerial.Text = "جستجوی شناسه جدید";
            this.btnSearchSerial.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSearchSerial.UseVisualStyleBackColor = true;
            this.btnSearchSerial.Click += new System.EventHandler(this.btnSearchSerial_Click);
            // 
            // lblHelp
            // 
            this.lblHelp.AutoSize = true;
            this.lblHelp.BackColor = System.Drawing.Color.Transparent;
            this.lblHelp.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHelp.ForeColor = System.Drawing.Color.Navy;
            this.lblHelp.Location = new System.Drawing.Point(493, 31);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Opacity = 0D;
            this.lblHelp.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblHelp.Size = new System.Drawing.Size(637, 16);
            this.lblHelp.TabIndex = 2;
            this.lblHelp.Text = " جهت چاپ مشخصات دفتر یشخوان بر روی ردیف مورد نظر کلیک کنید و سپس بر روی چاپ دفتر" +
    " پیشخوان کلیک کنید ";
            this.lblHelp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHelp.Visible = false;
            // 
            // chkFilterCells
            // 
            this.chkFilterCells.AutoSize = true;
            this.chkFilterCells.Location = new System.Drawing.Point(3, 20);
            this.chkFilterCells.Name = "chkFilterCells";
            this.chkFilterCells.Size = new System.Drawing.Size(300, 24);
            this.chkFilterCells.TabIndex = 1;
            this.chkFilterCells.Text = "امکان جستجو در ستون ها وجود داشته باشد";
            this.chkFilterCells.UseVisualStyleBackColor = true;
            this.chkFilterCells.CheckedChanged += new System.EventHandler(this.chkFilterCells_CheckedChanged);
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0D;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(1124, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "ورود سریال";
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmSerialList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1124, 574);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdReportSerial_1_Row);
            this.Controls.Add(this.grdSerialList);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Search;
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Name = "frmSerialList";
            this.Text = "لیست سریال ها";
            this.Load += new System.EventHandler(this.frmSerialList_Load);
            this.Shown += new System.EventHandler(this.frmSerialList_Shown);
            this.mnuTransferToFile.ResumeLayout(false);
            this.mnuTransferToCompany.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdReportSerial_1_Row.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdReportSerial_1_Row)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList)).EndInit();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnPrint;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveSerialToFile;
        public ObvaVo.Windows.Forms.Button btnSendSerialToFactory;
        private System.Windows.Forms.ContextMenuStrip mnuTransferToFile;
        private System.Windows.Forms.ToolStripMenuItem excelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wordToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pDFToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip mnuTransferToCompany;
        private System.Windows.Forms.ToolStripMenuItem webSiteوبسایتToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem emailایمیلToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem smsاساماسToolStripMenuItem;
        public Telerik.WinControls.UI.RadGridView grdSerialList;
        public Stimulsoft.Report.StiReport SerialExistReport;
        private ObvaVo.Windows.Forms.ChekBox chkFilterCells;
        private Stimulsoft.Report.StiReport ExitAndEntryReport;
        public ObvaVo.Windows.Forms.Button btnPrintTotalProduct;
        private Stimulsoft.Report.StiReport stTotalProductReport;
        private Stimulsoft.Report.StiReport stiReport1;
        public Telerik.WinControls.UI.RadGridView grdReportSerial_1_Row;
        private Stimulsoft.Report.StiReport stiReport2;
        public ObvaVo.Windows.Forms.Button btnAmar2;
        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.Label lblRowCount;
        private ObvaVo.Windows.Forms.Label label1;
        public ObvaVo.Windows.Forms.Label lblHelp;
        private ObvaVo.Windows.Forms.Button btnSearchSerial;
    }
}
