namespace BellaVan
{
    partial class frmPrintLabel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private System.Windows.Forms.Button btnProduct;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDesign;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ucProductSelect ucProductSelect1;
        private ObvaVo.Windows.Forms.TextBox txtQuantity;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.TextBox txtUnitPrice;
        private ObvaVo.Windows.Forms.Label label1;
        private Stimulsoft.Report.StiReport stiReport1;
        private ObvaVo.Windows.Forms.ComboBox cmbTarh;
        private ObvaVo.Windows.Forms.Label label2;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrintLabel));
            this.stiReport1 = new Stimulsoft.Report.StiReport();
            this.txtUnitPrice = new ObvaVo.Windows.Forms.TextBox();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.txtQuantity = new ObvaVo.Windows.Forms.TextBox();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnPrint = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnDesign = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnProduct = new System.Windows.Forms.Button();
            this.cmbTarh = new ObvaVo.Windows.Forms.ComboBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.ucProductSelect1 = new BellaVan.ucProductSelect();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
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
            this.stiReport1.ReportGuid = "b8321ad7bcab416b817f6b8c16a4845e";
            this.stiReport1.ReportName = "Report";
            this.stiReport1.ReportSource = null;
            this.stiReport1.ReportUnit = Stimulsoft.Report.StiReportUnitType.Centimeters;
            this.stiReport1.ScriptLanguage = Stimulsoft.Report.StiReportLanguageType.CSharp;
            this.stiReport1.UseProgressInThread = false;
            // 
            // txtUnitPrice
            // 
            this.txtUnitPrice.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtUnitPrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtUnitPrice.DisableCopyAndPaste = false;
            this.txtUnitPrice.DisablePasteString = true;
            this.txtUnitPrice.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtUnitPrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtUnitPrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Only_Number_With_Coma;
            this.txtUnitPrice.Is_Require = false;
            this.txtUnitPrice.Location = new System.Drawing.Point(162, 155);
            this.txtUnitPrice.Name = "txtUnitPrice";
            this.txtUnitPrice.NullableText = "0";
            this.txtUnitPrice.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtUnitPrice.Size = new System.Drawing.Size(114, 23);
            this.txtUnitPrice.TabIndex = 2;
            this.txtUnitPrice.Text = "0";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(180, 132);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(99, 16);
            this.label1.TabIndex = 23;
            this.label1.Text = "مبلغ فی فروش :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtQuantity
            // 
            this.txtQuantity.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtQuantity.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtQuantity.DisableCopyAndPaste = false;
            this.txtQuantity.DisablePasteString = true;
            this.txtQuantity.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtQuantity.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtQuantity.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Only_Number;
            this.txtQuantity.Is_Require = false;
            this.txtQuantity.Location = new System.Drawing.Point(282, 155);
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.NullableText = "0";
            this.txtQuantity.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtQuantity.Size = new System.Drawing.Size(114, 23);
            this.txtQuantity.TabIndex = 1;
            this.txtQuantity.Text = "0";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label6.Location = new System.Drawing.Point(356, 132);
            this.label6.Name = "label6";
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(43, 16);
            this.label6.TabIndex = 21;
            this.label6.Text = "تعداد :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 5;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 157F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 128F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 3, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 254);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(428, 48);
            this.tblLayoutJaltelin.TabIndex = 4;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnPrint);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(260, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(151, 40);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnPrint
            // 
            this.btnPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnPrint.FlatAppearance.BorderSize = 0;
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Image_On_Focuse = null;
            this.btnPrint.Image_On_Lost_Focuse = null;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(0, 0);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(151, 40);
            this.btnPrint.TabIndex = 0;
            this.btnPrint.Text = "چاپ";
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseCompatibleTextRendering = true;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnDesign);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(132, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(122, 40);
            this.pnlbtnDeleteJaltelin.TabIndex = 0;
            // 
            // btnDesign
            // 
            this.btnDesign.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDesign.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDesign.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDesign.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDesign.FlatAppearance.BorderSize = 0;
            this.btnDesign.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDesign.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDesign.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDesign.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDesign.Image_On_Focuse = null;
            this.btnDesign.Image_On_Lost_Focuse = null;
            this.btnDesign.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDesign.Location = new System.Drawing.Point(0, 0);
            this.btnDesign.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDesign.Name = "btnDesign";
            this.btnDesign.Size = new System.Drawing.Size(122, 40);
            this.btnDesign.TabIndex = 0;
            this.btnDesign.Text = "طراحی لیبل";
            this.btnDesign.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDesign.UseCompatibleTextRendering = true;
            this.btnDesign.UseVisualStyleBackColor = true;
            this.btnDesign.Click += new System.EventHandler(this.btnDeleteJaltelin_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(18, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 40);
            this.pnlbtnExitJaltelin.TabIndex = 0;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.btnProduct);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(428, 49);
            this.panelHeaderFooterBody1.TabIndex = 1;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.frmJaltelin;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(146, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(282, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "چاپ لیبل قیمت";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 40);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // btnProduct
            // 
            this.btnProduct.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnProduct.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnProduct.FlatAppearance.BorderSize = 0;
            this.btnProduct.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProduct.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnProduct.ForeColor = System.Drawing.Color.Black;
            this.btnProduct.Image = global::BellaVan.Properties.Resources.box;
            this.btnProduct.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnProduct.Location = new System.Drawing.Point(21, 0);
            this.btnProduct.Name = "btnProduct";
            this.btnProduct.Size = new System.Drawing.Size(125, 49);
            this.btnProduct.TabIndex = 32;
            this.btnProduct.TabStop = false;
            this.btnProduct.Text = "مدیریت کالا";
            this.btnProduct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnProduct.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnProduct.UseVisualStyleBackColor = true;
            // 
            // cmbTarh
            // 
            this.cmbTarh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTarh.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cmbTarh.FormattingEnabled = true;
            this.cmbTarh.Items.AddRange(new object[] {
            "چاپ لیبل 1",
            "چاپ لیبل 2",
            "چاپ لیبل 3",
            "طرح دلخواه"});
            this.cmbTarh.Location = new System.Drawing.Point(21, 155);
            this.cmbTarh.Name = "cmbTarh";
            this.cmbTarh.Size = new System.Drawing.Size(135, 24);
            this.cmbTarh.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(120, 132);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(39, 16);
            this.label2.TabIndex = 25;
            this.label2.Text = "طرح :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ucProductSelect1
            // 
            this.ucProductSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductSelect1.CausesValidation = false;
            this.ucProductSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucProductSelect1.Location = new System.Drawing.Point(18, 69);
            this.ucProductSelect1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucProductSelect1.Name = "ucProductSelect1";
            this.ucProductSelect1.ProductCountInSerial = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ucProductSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductSelect1.Size = new System.Drawing.Size(382, 53);
            this.ucProductSelect1.TabIndex = 0;
            this.ucProductSelect1.Leave += new System.EventHandler(this.ucProductSelect1_Leave);
            // 
            // frmPrintLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(428, 302);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbTarh);
            this.Controls.Add(this.txtUnitPrice);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtQuantity);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.ucProductSelect1);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPrintLabel";
            this.Text = "چاپ لیبل قیمت";
            this.Load += new System.EventHandler(this.frmPrintLabel_Load);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
