namespace BellaVan
{
    partial class frmSerial
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSerial));
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnSearchBarcode = new System.Windows.Forms.Button();
            this.btnReadSerialFromFile = new System.Windows.Forms.Button();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnDeleteSerialList = new System.Windows.Forms.Button();
            this.txtSerial = new System.Windows.Forms.RichTextBox();
            this.btnDeleteSerialText = new System.Windows.Forms.Button();
            this.btnAddSerial = new System.Windows.Forms.Button();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.lblSerialCount = new ObvaVo.Windows.Forms.Label();
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.lblError = new ObvaVo.Windows.Forms.Label();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSearchBarcode
            // 
            this.btnSearchBarcode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnSearchBarcode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSearchBarcode.FlatAppearance.BorderSize = 0;
            this.btnSearchBarcode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearchBarcode.Image = global::BellaVan.Properties.Resources.search_barcode1;
            this.btnSearchBarcode.Location = new System.Drawing.Point(224, 4);
            this.btnSearchBarcode.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSearchBarcode.Name = "btnSearchBarcode";
            this.btnSearchBarcode.Size = new System.Drawing.Size(162, 56);
            this.btnSearchBarcode.TabIndex = 0;
            this.btnSearchBarcode.TabStop = false;
            this.btnSearchBarcode.Text = "جستجو سریال (F3)";
            this.btnSearchBarcode.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnSearchBarcode, "جستجوی سریال F3");
            this.btnSearchBarcode.UseVisualStyleBackColor = true;
            this.btnSearchBarcode.Click += new System.EventHandler(this.btnSearchBarcode_Click);
            this.btnSearchBarcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnReadSerialFromFile_KeyDown);
            // 
            // btnReadSerialFromFile
            // 
            this.btnReadSerialFromFile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnReadSerialFromFile.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReadSerialFromFile.FlatAppearance.BorderSize = 0;
            this.btnReadSerialFromFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReadSerialFromFile.Image = global::BellaVan.Properties.Resources.document_into;
            this.btnReadSerialFromFile.Location = new System.Drawing.Point(4, 4);
            this.btnReadSerialFromFile.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnReadSerialFromFile.Name = "btnReadSerialFromFile";
            this.btnReadSerialFromFile.Size = new System.Drawing.Size(211, 56);
            this.btnReadSerialFromFile.TabIndex = 1;
            this.btnReadSerialFromFile.TabStop = false;
            this.btnReadSerialFromFile.Text = "انتقال سریال از فایل (F5)";
            this.btnReadSerialFromFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnReadSerialFromFile, "دریافت سریال از فایل F5");
            this.btnReadSerialFromFile.UseVisualStyleBackColor = true;
            this.btnReadSerialFromFile.Click += new System.EventHandler(this.btnReadSerialFromFile_Click);
            this.btnReadSerialFromFile.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnReadSerialFromFile_KeyDown);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.btnDeleteSerialList);
            this.panelHeaderFooterBody1.Controls.Add(this.txtSerial);
            this.panelHeaderFooterBody1.Controls.Add(this.btnDeleteSerialText);
            this.panelHeaderFooterBody1.Controls.Add(this.btnAddSerial);
            this.panelHeaderFooterBody1.Controls.Add(this.label1);
            this.panelHeaderFooterBody1.Controls.Add(this.btnSearchBarcode);
            this.panelHeaderFooterBody1.Controls.Add(this.btnReadSerialFromFile);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Controls.Add(this.label2);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(629, 193);
            this.panelHeaderFooterBody1.TabIndex = 0;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // btnDeleteSerialList
            // 
            this.btnDeleteSerialList.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnDeleteSerialList.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteSerialList.Enabled = false;
            this.btnDeleteSerialList.FlatAppearance.BorderSize = 0;
            this.btnDeleteSerialList.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteSerialList.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteSerialList.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteSerialList.Location = new System.Drawing.Point(0, 159);
            this.btnDeleteSerialList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteSerialList.Name = "btnDeleteSerialList";
            this.btnDeleteSerialList.Size = new System.Drawing.Size(183, 33);
            this.btnDeleteSerialList.TabIndex = 10;
            this.btnDeleteSerialList.Text = "حذف لیست سریال ها";
            this.btnDeleteSerialList.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteSerialList.UseVisualStyleBackColor = true;
            this.btnDeleteSerialList.Click += new System.EventHandler(this.btnDeleteSerialList_Click);
            // 
            // txtSerial
            // 
            this.txtSerial.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSerial.Location = new System.Drawing.Point(194, 88);
            this.txtSerial.Name = "txtSerial";
            this.txtSerial.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtSerial.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.txtSerial.Size = new System.Drawing.Size(430, 102);
            this.txtSerial.TabIndex = 1;
            this.txtSerial.Text = "";
            this.txtSerial.TextChanged += new System.EventHandler(this.txtSerial_TextChanged);
            this.txtSerial.Enter += new System.EventHandler(this.txtSerial_Enter);
            this.txtSerial.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSerial_KeyDown);
            this.txtSerial.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSerial_KeyPress);
            this.txtSerial.Leave += new System.EventHandler(this.txtSerial_Leave);
            this.txtSerial.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtSerial_MouseDown);
            // 
            // btnDeleteSerialText
            // 
            this.btnDeleteSerialText.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnDeleteSerialText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteSerialText.Enabled = false;
            this.btnDeleteSerialText.FlatAppearance.BorderSize = 0;
            this.btnDeleteSerialText.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteSerialText.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteSerialText.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteSerialText.Location = new System.Drawing.Point(0, 119);
            this.btnDeleteSerialText.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteSerialText.Name = "btnDeleteSerialText";
            this.btnDeleteSerialText.Size = new System.Drawing.Size(183, 33);
            this.btnDeleteSerialText.TabIndex = 9;
            this.btnDeleteSerialText.Text = "پاک کردن متن سریال";
            this.btnDeleteSerialText.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteSerialText.UseVisualStyleBackColor = true;
            this.btnDeleteSerialText.Click += new System.EventHandler(this.btnDeleteSerialText_Click);
            // 
            // btnAddSerial
            // 
            this.btnAddSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAddSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddSerial.FlatAppearance.BorderSize = 0;
            this.btnAddSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSerial.Image = global::BellaVan.Properties.Resources.add21;
            this.btnAddSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddSerial.Location = new System.Drawing.Point(0, 82);
            this.btnAddSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnAddSerial.Name = "btnAddSerial";
            this.btnAddSerial.Size = new System.Drawing.Size(183, 33);
            this.btnAddSerial.TabIndex = 8;
            this.btnAddSerial.Text = "افزودن سریال به لیست";
            this.btnAddSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAddSerial.UseVisualStyleBackColor = true;
            this.btnAddSerial.Click += new System.EventHandler(this.btnAddSerial_Click);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.Location = new System.Drawing.Point(0, 54);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(629, 28);
            this.label1.TabIndex = 5;
            this.label1.Text = "جهت اضافه شدن سریال به لیست پس از وارد کردن آن در کادر زیر کلید Enter را بزنید و یا بر روی علامت بعلاوه کلیک کنید";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(629, 54);
            this.lblTitr.TabIndex = 6;
            this.lblTitr.Text = "ثبت سریال";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(191, 86);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(436, 106);
            this.label2.TabIndex = 11;
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.progressBar});
            this.statusStrip1.Location = new System.Drawing.Point(0, 581);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(467, 27);
            this.statusStrip1.TabIndex = 12;
            this.statusStrip1.Text = "statusStrip1";
            this.statusStrip1.Visible = false;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(250, 22);
            this.toolStripStatusLabel1.Text = "لطفا چند لحظه صبر کنید در حال انتقال سریال ها";
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(200, 21);
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 561);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(629, 47);
            this.panelHeaderFooterBody2.TabIndex = 14;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 93F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.Controls.Add(this.lblSerialCount, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.lblError, 0, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(629, 47);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // lblSerialCount
            // 
            this.lblSerialCount.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.lblSerialCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSerialCount.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblSerialCount.Location = new System.Drawing.Point(3, 0);
            this.lblSerialCount.Name = "lblSerialCount";
            this.lblSerialCount.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblSerialCount.Size = new System.Drawing.Size(200, 47);
            this.lblSerialCount.TabIndex = 1;
            this.lblSerialCount.Text = "تعداد سریال  :";
            this.lblSerialCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(302, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(119, 39);
            this.pnlbtnDeleteJaltelin.TabIndex = 0;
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
            this.btnSaveJaltelin.Image = global::BellaVan.Properties.Resources.check;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(119, 39);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "تایید  (F2)\r\n";
            this.btnSaveJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(209, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(87, 39);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(87, 39);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // lblError
            // 
            this.lblError.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblError.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(427, 0);
            this.lblError.Name = "lblError";
            this.lblError.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblError.Size = new System.Drawing.Size(199, 47);
            this.lblError.TabIndex = 1;
            this.lblError.Text = "اخطار کلیک کنید";
            this.lblError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblError.Visible = false;
            this.lblError.Click += new System.EventHandler(this.lblError_Click);
            // 
            // radGridView1
            // 
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radGridView1.Location = new System.Drawing.Point(0, 193);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "ProductSerial";
            gridViewTextBoxColumn1.HeaderText = "سریال";
            gridViewTextBoxColumn1.Name = "clmProductSerial";
            gridViewTextBoxColumn1.Width = 497;
            gridViewTextBoxColumn2.FieldName = "RowIndex";
            gridViewTextBoxColumn2.HeaderText = "ردیف";
            gridViewTextBoxColumn2.Name = "clmRowIndex";
            gridViewTextBoxColumn2.Width = 113;
            gridViewTextBoxColumn3.FieldName = "ProductID";
            gridViewTextBoxColumn3.HeaderText = "ProductID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmProductid";
            gridViewTextBoxColumn3.VisibleInColumnChooser = false;
            gridViewTextBoxColumn4.FieldName = "RepositoryID";
            gridViewTextBoxColumn4.HeaderText = "RepositoryID";
            gridViewTextBoxColumn4.IsVisible = false;
            gridViewTextBoxColumn4.Name = "clmRepositoryID";
            gridViewTextBoxColumn4.VisibleInColumnChooser = false;
            gridViewTextBoxColumn4.Width = 40;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4});
            this.radGridView1.MasterTemplate.EnableFiltering = true;
            this.radGridView1.MasterTemplate.EnableSorting = false;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.radGridView1.Size = new System.Drawing.Size(629, 368);
            this.radGridView1.TabIndex = 15;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.UserDeletingRow += new Telerik.WinControls.UI.GridViewRowCancelEventHandler(this.radGridView1_UserDeletingRow);
            this.radGridView1.UserDeletedRow += new Telerik.WinControls.UI.GridViewRowEventHandler(this.radGridView1_UserDeletedRow);
            this.radGridView1.DataError += new Telerik.WinControls.UI.GridViewDataErrorEventHandler(this.radGridView1_DataError);
            this.radGridView1.DataBindingComplete += new Telerik.WinControls.UI.GridViewBindingCompleteEventHandler(this.radGridView1_DataBindingComplete);
            this.radGridView1.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.radGridView1_ControlRemoved);
            this.radGridView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.radGridView1_PreviewKeyDown);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // frmSerial
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(629, 608);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.radGridView1);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Name = "frmSerial";
            this.Text = "ثبت سریال";
            this.Activated += new System.EventHandler(this.frmSerial_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmSerial_FormClosed);
            this.Load += new System.EventHandler(this.frmSerial_Load);
            this.Shown += new System.EventHandler(this.frmSerial_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSerial_KeyDown);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public System.Windows.Forms.Button btnReadSerialFromFile;
        public System.Windows.Forms.Button btnSearchBarcode;
        public System.Windows.Forms.Button btnAddSerial;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripProgressBar progressBar;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        public Telerik.WinControls.UI.RadGridView radGridView1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private ObvaVo.Windows.Forms.Label lblError;
        private ObvaVo.Windows.Forms.Label lblSerialCount;
        public System.Windows.Forms.Button btnDeleteSerialList;
        public System.Windows.Forms.Button btnDeleteSerialText;
        public System.Windows.Forms.RichTextBox txtSerial;
        private ObvaVo.Windows.Forms.Label label2;
    }
}
