namespace BellaVan {
   partial class frm_Tools_Panel {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
         this.components = new System.ComponentModel.Container();
         this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip( this.components );
         this.mnuDocumentTitle = new System.Windows.Forms.ToolStripMenuItem();
         this.mnuAddDocument = new System.Windows.Forms.ToolStripMenuItem();
         this.mnuDocumentList = new System.Windows.Forms.ToolStripMenuItem();
         this.mnuEditdocument = new System.Windows.Forms.ToolStripMenuItem();
         this.pnlHeader = new System.Windows.Forms.Panel();
         this.pnlHeaderText = new System.Windows.Forms.Panel();
         this.lblSubtitle = new System.Windows.Forms.Label();
         this.lblTitle = new System.Windows.Forms.Label();
         this.lblHeaderIcon = new System.Windows.Forms.Label();
         this.pnlHeaderAccent = new System.Windows.Forms.Panel();
         this.pnlHeaderLine = new System.Windows.Forms.Panel();
         this.pnl = new System.Windows.Forms.FlowLayoutPanel();
         this.grpSystem = new BellaVan.DefinitionGroupHeader();
         this.btnTools1 = new BellaVan.DefinitionTile();
         this.btnBackUp = new BellaVan.DefinitionTile();
         this.btnRestoreBackUp = new BellaVan.DefinitionTile();
         this.grpDocuments = new BellaVan.DefinitionGroupHeader();
         this.btnBayganieMadarek = new BellaVan.DefinitionTile();
         this.lblPrintLabel = new BellaVan.DefinitionTile();
         this.grpSupport = new BellaVan.DefinitionGroupHeader();
         this.btnSendMessageToFactory = new BellaVan.DefinitionTile();
         this.btnLearning = new BellaVan.DefinitionTile();
         this.btnConnectFromInternet = new BellaVan.DefinitionTile();
         this.btnContactUs = new BellaVan.DefinitionTile();
         this.contextMenuStrip1.SuspendLayout();
         this.pnlHeader.SuspendLayout();
         this.pnlHeaderText.SuspendLayout();
         this.pnl.SuspendLayout();
         this.SuspendLayout();
         // 
         // contextMenuStrip1
         // 
         this.contextMenuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.mnuDocumentTitle,
            this.mnuAddDocument,
            this.mnuDocumentList,
            this.mnuEditdocument} );
         this.contextMenuStrip1.Name = "contextMenuStrip1";
         this.contextMenuStrip1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
         this.contextMenuStrip1.Size = new System.Drawing.Size( 271, 156 );
         // 
         // mnuDocumentTitle
         // 
         this.mnuDocumentTitle.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
         this.mnuDocumentTitle.Image = global::BellaVan.Properties.Resources.address_book2;
         this.mnuDocumentTitle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
         this.mnuDocumentTitle.Name = "mnuDocumentTitle";
         this.mnuDocumentTitle.Size = new System.Drawing.Size( 270, 38 );
         this.mnuDocumentTitle.Text = "مدیریت عنوان (گروه بندی مدارک)";
         this.mnuDocumentTitle.Click += new System.EventHandler( this.mnuDocumentTitle_Click );
         // 
         // mnuAddDocument
         // 
         this.mnuAddDocument.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
         this.mnuAddDocument.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
         this.mnuAddDocument.Image = global::BellaVan.Properties.Resources.document_add;
         this.mnuAddDocument.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
         this.mnuAddDocument.Name = "mnuAddDocument";
         this.mnuAddDocument.Size = new System.Drawing.Size( 270, 38 );
         this.mnuAddDocument.Text = "افزودن مدرک جدید";
         this.mnuAddDocument.Click += new System.EventHandler( this.mnuAddDocument_Click );
         // 
         // mnuDocumentList
         // 
         this.mnuDocumentList.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
         this.mnuDocumentList.Image = global::BellaVan.Properties.Resources.folder_document;
         this.mnuDocumentList.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
         this.mnuDocumentList.Name = "mnuDocumentList";
         this.mnuDocumentList.Size = new System.Drawing.Size( 270, 38 );
         this.mnuDocumentList.Text = "لیست مدارک";
         this.mnuDocumentList.Click += new System.EventHandler( this.mnuDocumentList_Click );
         // 
         // mnuEditdocument
         // 
         this.mnuEditdocument.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
         this.mnuEditdocument.Image = global::BellaVan.Properties.Resources.document_edit;
         this.mnuEditdocument.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
         this.mnuEditdocument.Name = "mnuEditdocument";
         this.mnuEditdocument.Size = new System.Drawing.Size( 270, 38 );
         this.mnuEditdocument.Text = "اصلاح مدرک";
         this.mnuEditdocument.Click += new System.EventHandler( this.mnuEditdocument_Click );
         // 
         // pnlHeader
         // 
         this.pnlHeader.BackColor = System.Drawing.Color.White;
         this.pnlHeader.Controls.Add( this.pnlHeaderText );
         this.pnlHeader.Controls.Add( this.lblHeaderIcon );
         this.pnlHeader.Controls.Add( this.pnlHeaderAccent );
         this.pnlHeader.Controls.Add( this.pnlHeaderLine );
         this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
         this.pnlHeader.Location = new System.Drawing.Point( 0, 0 );
         this.pnlHeader.Name = "pnlHeader";
         this.pnlHeader.Size = new System.Drawing.Size( 932, 68 );
         this.pnlHeader.TabIndex = 0;
         // 
         // pnlHeaderText
         // 
         this.pnlHeaderText.Controls.Add( this.lblSubtitle );
         this.pnlHeaderText.Controls.Add( this.lblTitle );
         this.pnlHeaderText.Dock = System.Windows.Forms.DockStyle.Fill;
         this.pnlHeaderText.Location = new System.Drawing.Point( 0, 0 );
         this.pnlHeaderText.Name = "pnlHeaderText";
         this.pnlHeaderText.Padding = new System.Windows.Forms.Padding( 16, 9, 0, 0 );
         this.pnlHeaderText.Size = new System.Drawing.Size( 868, 67 );
         this.pnlHeaderText.TabIndex = 0;
         // 
         // lblSubtitle
         // 
         this.lblSubtitle.Dock = System.Windows.Forms.DockStyle.Top;
         this.lblSubtitle.Font = new System.Drawing.Font( "Tahoma", 8.25F );
         this.lblSubtitle.ForeColor = System.Drawing.Color.FromArgb( ((int)(((byte)(100)))), ((int)(((byte)(116)))), ((int)(((byte)(139)))) );
         this.lblSubtitle.Location = new System.Drawing.Point( 16, 39 );
         this.lblSubtitle.Name = "lblSubtitle";
         this.lblSubtitle.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
         this.lblSubtitle.Size = new System.Drawing.Size( 852, 20 );
         this.lblSubtitle.TabIndex = 1;
         this.lblSubtitle.Text = "تنظیمات، پشتیبان‌گیری، مدارک و ارتباط با پشتیبانی   •   جابه‌جایی با کلیدهای جه" +
    "ت   •   Enter باز کردن   •   Esc خروج";
         this.lblSubtitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // lblTitle
         // 
         this.lblTitle.BackColor = System.Drawing.Color.Transparent;
         this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
         this.lblTitle.Font = new System.Drawing.Font( "Tahoma", 12.75F, System.Drawing.FontStyle.Bold );
         this.lblTitle.ForeColor = System.Drawing.Color.FromArgb( ((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))) );
         this.lblTitle.Location = new System.Drawing.Point( 16, 9 );
         this.lblTitle.Name = "lblTitle";
         this.lblTitle.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
         this.lblTitle.Size = new System.Drawing.Size( 852, 30 );
         this.lblTitle.TabIndex = 0;
         this.lblTitle.Text = "امکانات";
         this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // lblHeaderIcon
         // 
         this.lblHeaderIcon.Dock = System.Windows.Forms.DockStyle.Right;
         this.lblHeaderIcon.Font = new System.Drawing.Font( "Segoe MDL2 Assets", 20F );
         this.lblHeaderIcon.ForeColor = System.Drawing.Color.FromArgb( ((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))) );
         this.lblHeaderIcon.Location = new System.Drawing.Point( 868, 0 );
         this.lblHeaderIcon.Name = "lblHeaderIcon";
         this.lblHeaderIcon.Size = new System.Drawing.Size( 60, 67 );
         this.lblHeaderIcon.TabIndex = 1;
         this.lblHeaderIcon.Text = "\uE90F";
         this.lblHeaderIcon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // pnlHeaderAccent
         // 
         this.pnlHeaderAccent.BackColor = System.Drawing.Color.FromArgb( ((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))) );
         this.pnlHeaderAccent.Dock = System.Windows.Forms.DockStyle.Right;
         this.pnlHeaderAccent.Location = new System.Drawing.Point( 928, 0 );
         this.pnlHeaderAccent.Name = "pnlHeaderAccent";
         this.pnlHeaderAccent.Size = new System.Drawing.Size( 4, 67 );
         this.pnlHeaderAccent.TabIndex = 2;
         // 
         // pnlHeaderLine
         // 
         this.pnlHeaderLine.BackColor = System.Drawing.Color.FromArgb( ((int)(((byte)(226)))), ((int)(((byte)(232)))), ((int)(((byte)(240)))) );
         this.pnlHeaderLine.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.pnlHeaderLine.Location = new System.Drawing.Point( 0, 67 );
         this.pnlHeaderLine.Name = "pnlHeaderLine";
         this.pnlHeaderLine.Size = new System.Drawing.Size( 932, 1 );
         this.pnlHeaderLine.TabIndex = 3;
         // 
         // pnl
         // 
         this.pnl.BackColor = System.Drawing.Color.FromArgb( ((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(249)))) );
         this.pnl.Controls.Add( this.grpSystem );
         this.pnl.Controls.Add( this.btnTools1 );
         this.pnl.Controls.Add( this.btnBackUp );
         this.pnl.Controls.Add( this.btnRestoreBackUp );
         this.pnl.Controls.Add( this.grpDocuments );
         this.pnl.Controls.Add( this.btnBayganieMadarek );
         this.pnl.Controls.Add( this.lblPrintLabel );
         this.pnl.Controls.Add( this.grpSupport );
         this.pnl.Controls.Add( this.btnSendMessageToFactory );
         this.pnl.Controls.Add( this.btnLearning );
         this.pnl.Controls.Add( this.btnConnectFromInternet );
         this.pnl.Controls.Add( this.btnContactUs );
         this.pnl.Dock = System.Windows.Forms.DockStyle.Fill;
         this.pnl.Location = new System.Drawing.Point( 0, 68 );
         this.pnl.Name = "pnl";
         this.pnl.Padding = new System.Windows.Forms.Padding( 14, 4, 14, 16 );
         this.pnl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
         this.pnl.Size = new System.Drawing.Size( 932, 408 );
         this.pnl.TabIndex = 1;
         // 
         // grpSystem
         // 
         this.grpSystem.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))) );
         this.pnl.SetFlowBreak( this.grpSystem, true );
         this.grpSystem.Name = "grpSystem";
         this.grpSystem.Size = new System.Drawing.Size( 892, 34 );
         this.grpSystem.TabStop = false;
         this.grpSystem.Text = "نرم‌افزار و اطلاعات";
         // 
         // btnTools1
         // 
         this.btnTools1.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))) );
         this.btnTools1.Description = "تنظیمات عمومی، چاپ و ظاهر برنامه";
         this.btnTools1.Glyph = "\uE713";
         this.btnTools1.Name = "btnTools1";
         this.btnTools1.Size = new System.Drawing.Size( 214, 78 );
         this.btnTools1.TabIndex = 0;
         this.btnTools1.Text = "تنظیمات نرم‌افزار";
         this.btnTools1.Click += new System.EventHandler( this.btnTools1_Click );
         // 
         // btnBackUp
         // 
         this.btnBackUp.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))) );
         this.btnBackUp.Description = "تهیه کپی پشتیبان از اطلاعات";
         this.btnBackUp.Glyph = "\uE74E";
         this.btnBackUp.Name = "btnBackUp";
         this.btnBackUp.Size = new System.Drawing.Size( 214, 78 );
         this.btnBackUp.TabIndex = 1;
         this.btnBackUp.Text = "تهیه پشتیبان";
         this.btnBackUp.Click += new System.EventHandler( this.btnBackUp_Click );
         // 
         // btnRestoreBackUp
         // 
         this.btnRestoreBackUp.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))) );
         this.btnRestoreBackUp.Description = "بازیابی اطلاعات از کپی پشتیبان";
         this.btnRestoreBackUp.Glyph = "\uE777";
         this.btnRestoreBackUp.Name = "btnRestoreBackUp";
         this.btnRestoreBackUp.Size = new System.Drawing.Size( 214, 78 );
         this.btnRestoreBackUp.TabIndex = 2;
         this.btnRestoreBackUp.Text = "بازیابی پشتیبان";
         this.btnRestoreBackUp.Click += new System.EventHandler( this.btnRestoreBackUp_Click );
         // 
         // grpDocuments
         // 
         this.grpDocuments.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(5)))), ((int)(((byte)(150)))), ((int)(((byte)(105)))) );
         this.pnl.SetFlowBreak( this.grpDocuments, true );
         this.grpDocuments.Name = "grpDocuments";
         this.grpDocuments.Size = new System.Drawing.Size( 892, 34 );
         this.grpDocuments.TabStop = false;
         this.grpDocuments.Text = "مدارک و چاپ";
         // 
         // btnBayganieMadarek
         // 
         this.btnBayganieMadarek.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(5)))), ((int)(((byte)(150)))), ((int)(((byte)(105)))) );
         this.btnBayganieMadarek.Description = "عنوان‌ها، افزودن، لیست و اصلاح مدارک";
         this.btnBayganieMadarek.Glyph = "\uE8A5";
         this.btnBayganieMadarek.Name = "btnBayganieMadarek";
         this.btnBayganieMadarek.Size = new System.Drawing.Size( 214, 78 );
         this.btnBayganieMadarek.TabIndex = 3;
         this.btnBayganieMadarek.Text = "مدیریت مدارک";
         this.btnBayganieMadarek.Click += new System.EventHandler( this.btnBayganieMadarek_Click );
         // 
         // lblPrintLabel
         // 
         this.lblPrintLabel.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(5)))), ((int)(((byte)(150)))), ((int)(((byte)(105)))) );
         this.lblPrintLabel.Description = "چاپ برچسب قیمت کالاها";
         this.lblPrintLabel.Glyph = "\uE749";
         this.lblPrintLabel.Name = "lblPrintLabel";
         this.lblPrintLabel.Size = new System.Drawing.Size( 214, 78 );
         this.lblPrintLabel.TabIndex = 4;
         this.lblPrintLabel.Text = "چاپ لیبل قیمت";
         this.lblPrintLabel.Click += new System.EventHandler( this.lblPrintLabel_Click );
         // 
         // grpSupport
         // 
         this.grpSupport.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(124)))), ((int)(((byte)(58)))), ((int)(((byte)(237)))) );
         this.pnl.SetFlowBreak( this.grpSupport, true );
         this.grpSupport.Name = "grpSupport";
         this.grpSupport.Size = new System.Drawing.Size( 892, 34 );
         this.grpSupport.TabStop = false;
         this.grpSupport.Text = "آموزش و پشتیبانی";
         // 
         // btnSendMessageToFactory
         // 
         this.btnSendMessageToFactory.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(124)))), ((int)(((byte)(58)))), ((int)(((byte)(237)))) );
         this.btnSendMessageToFactory.Description = "ارسال پیام یا درخواست به شرکت";
         this.btnSendMessageToFactory.Glyph = "\uE715";
         this.btnSendMessageToFactory.Name = "btnSendMessageToFactory";
         this.btnSendMessageToFactory.Size = new System.Drawing.Size( 214, 78 );
         this.btnSendMessageToFactory.TabIndex = 5;
         this.btnSendMessageToFactory.Text = "پیام به شرکت";
         this.btnSendMessageToFactory.Click += new System.EventHandler( this.btnSendMessageToFactory_Click );
         // 
         // btnLearning
         // 
         this.btnLearning.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(124)))), ((int)(((byte)(58)))), ((int)(((byte)(237)))) );
         this.btnLearning.Description = "فیلم‌های آموزشی (به‌زودی)";
         this.btnLearning.Enabled = false;
         this.btnLearning.Glyph = "\uE714";
         this.btnLearning.Name = "btnLearning";
         this.btnLearning.Size = new System.Drawing.Size( 214, 78 );
         this.btnLearning.TabIndex = 6;
         this.btnLearning.Text = "آموزش";
         this.btnLearning.Click += new System.EventHandler( this.btnLearning_Click );
         // 
         // btnConnectFromInternet
         // 
         this.btnConnectFromInternet.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(124)))), ((int)(((byte)(58)))), ((int)(((byte)(237)))) );
         this.btnConnectFromInternet.Description = "وب‌سایت شرکت";
         this.btnConnectFromInternet.Glyph = "\uE774";
         this.btnConnectFromInternet.Name = "btnConnectFromInternet";
         this.btnConnectFromInternet.Size = new System.Drawing.Size( 214, 78 );
         this.btnConnectFromInternet.TabIndex = 7;
         this.btnConnectFromInternet.Text = "ارتباط اینترنتی";
         this.btnConnectFromInternet.Click += new System.EventHandler( this.btnConnectFromInternet_Click );
         // 
         // btnContactUs
         // 
         this.btnContactUs.AccentColor = System.Drawing.Color.FromArgb( ((int)(((byte)(124)))), ((int)(((byte)(58)))), ((int)(((byte)(237)))) );
         this.btnContactUs.Description = "پشتیبانی و شرایط استفاده";
         this.btnContactUs.Glyph = "\uE717";
         this.btnContactUs.Name = "btnContactUs";
         this.btnContactUs.Size = new System.Drawing.Size( 214, 78 );
         this.btnContactUs.TabIndex = 8;
         this.btnContactUs.Text = "درباره ما";
         this.btnContactUs.Click += new System.EventHandler( this.btnContactUs_Click );
         // 
         // frm_Tools_Panel
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.BackColor = System.Drawing.Color.FromArgb( ((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(249)))) );
         this.ClientSize = new System.Drawing.Size( 932, 476 );
         this.CloseFormWithEsc = true;
         this.Controls.Add( this.pnl );
         this.Controls.Add( this.pnlHeader );
         this.Font = new System.Drawing.Font("Vazir", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
         this.FormType = ObvaVo.Windows.Enumaration.FormType.Setting;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "frm_Tools_Panel";
         this.Text = "امکانات";
         this.Load += new System.EventHandler( this.frm_Tools_Panel_Load );
         this.contextMenuStrip1.ResumeLayout( false );
         this.pnlHeader.ResumeLayout( false );
         this.pnlHeaderText.ResumeLayout( false );
         this.pnl.ResumeLayout( false );
         this.ResumeLayout( false );

      }

     #endregion

      private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
      private System.Windows.Forms.ToolStripMenuItem mnuDocumentTitle;
      private System.Windows.Forms.ToolStripMenuItem mnuAddDocument;
      private System.Windows.Forms.ToolStripMenuItem mnuDocumentList;
      private System.Windows.Forms.ToolStripMenuItem mnuEditdocument;
      private System.Windows.Forms.Panel pnlHeader;
      private System.Windows.Forms.Panel pnlHeaderText;
      private System.Windows.Forms.Label lblHeaderIcon;
      private System.Windows.Forms.Panel pnlHeaderAccent;
      private System.Windows.Forms.Panel pnlHeaderLine;
      private System.Windows.Forms.Label lblTitle;
      private System.Windows.Forms.Label lblSubtitle;
      private System.Windows.Forms.FlowLayoutPanel pnl;
      private DefinitionGroupHeader grpSystem;
      private DefinitionGroupHeader grpDocuments;
      private DefinitionGroupHeader grpSupport;
      private DefinitionTile btnTools1;
      private DefinitionTile btnBackUp;
      private DefinitionTile btnRestoreBackUp;
      private DefinitionTile btnBayganieMadarek;
      private DefinitionTile lblPrintLabel;
      private DefinitionTile btnSendMessageToFactory;
      private DefinitionTile btnLearning;
      private DefinitionTile btnConnectFromInternet;
      private DefinitionTile btnContactUs;
   }
}
