namespace BellaVan
{
    partial class frmConvertToFile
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConvertToFile));
            this.txtFileName = new ObvaVo.Windows.Forms.TextBox();
            this.btnSeletFileName = new System.Windows.Forms.Button();
            this.groupBox2 = new ObvaVo.Windows.Forms.GroupBox();
            this.txtFileNamePath = new ObvaVo.Windows.Forms.TextBox();
            this.groupBox1 = new ObvaVo.Windows.Forms.GroupBox();
            this.chkPdf = new ObvaVo.Windows.Forms.ChekBox();
            this.chkTextFile = new ObvaVo.Windows.Forms.ChekBox();
            this.chkWord = new ObvaVo.Windows.Forms.ChekBox();
            this.chkExcel = new ObvaVo.Windows.Forms.ChekBox();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnOk = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtFileName
            // 
            this.txtFileName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFileName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFileName.DisableCopyAndPaste = false;
            this.txtFileName.DisablePasteString = false;
            this.txtFileName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtFileName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtFileName.Is_Require = false;
            this.txtFileName.Location = new System.Drawing.Point(16, 168);
            this.txtFileName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.NullableText = "";
            this.txtFileName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtFileName.Size = new System.Drawing.Size(196, 27);
            this.txtFileName.TabIndex = 11;
            // 
            // btnSeletFileName
            // 
            this.btnSeletFileName.Location = new System.Drawing.Point(217, 166);
            this.btnSeletFileName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSeletFileName.Name = "btnSeletFileName";
            this.btnSeletFileName.Size = new System.Drawing.Size(311, 32);
            this.btnSeletFileName.TabIndex = 0;
            this.btnSeletFileName.Text = "انتخاب نام و مسیر ذخیره سازی اطلاعات";
            this.btnSeletFileName.UseVisualStyleBackColor = true;
            this.btnSeletFileName.Click += new System.EventHandler(this.btnSeletFileName_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtFileNamePath);
            this.groupBox2.Location = new System.Drawing.Point(6, 171);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Size = new System.Drawing.Size(529, 148);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            // 
            // txtFileNamePath
            // 
            this.txtFileNamePath.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFileNamePath.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFileNamePath.DisableCopyAndPaste = false;
            this.txtFileNamePath.DisablePasteString = false;
            this.txtFileNamePath.Enabled = false;
            this.txtFileNamePath.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtFileNamePath.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtFileNamePath.Is_Require = false;
            this.txtFileNamePath.Location = new System.Drawing.Point(8, 35);
            this.txtFileNamePath.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFileNamePath.Multiline = true;
            this.txtFileNamePath.Name = "txtFileNamePath";
            this.txtFileNamePath.NullableText = "";
            this.txtFileNamePath.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtFileNamePath.Size = new System.Drawing.Size(518, 104);
            this.txtFileNamePath.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkPdf);
            this.groupBox1.Controls.Add(this.chkTextFile);
            this.groupBox1.Controls.Add(this.chkWord);
            this.groupBox1.Controls.Add(this.chkExcel);
            this.groupBox1.Location = new System.Drawing.Point(3, 95);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(529, 64);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "فرمت فایل";
            // 
            // chkPdf
            // 
            this.chkPdf.AutoSize = true;
            this.chkPdf.Location = new System.Drawing.Point(31, 30);
            this.chkPdf.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkPdf.Name = "chkPdf";
            this.chkPdf.Size = new System.Drawing.Size(110, 24);
            this.chkPdf.TabIndex = 0;
            this.chkPdf.Text = "PDF پی دی اف";
            this.chkPdf.UseVisualStyleBackColor = true;
            // 
            // chkTextFile
            // 
            this.chkTextFile.AutoSize = true;
            this.chkTextFile.Location = new System.Drawing.Point(171, 30);
            this.chkTextFile.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkTextFile.Name = "chkTextFile";
            this.chkTextFile.Size = new System.Drawing.Size(90, 24);
            this.chkTextFile.TabIndex = 0;
            this.chkTextFile.Text = "Text تکست";
            this.chkTextFile.UseVisualStyleBackColor = true;
            // 
            // chkWord
            // 
            this.chkWord.AutoSize = true;
            this.chkWord.Location = new System.Drawing.Point(282, 30);
            this.chkWord.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkWord.Name = "chkWord";
            this.chkWord.Size = new System.Drawing.Size(93, 24);
            this.chkWord.TabIndex = 0;
            this.chkWord.Text = "Word وٍورد";
            this.chkWord.UseVisualStyleBackColor = true;
            // 
            // chkExcel
            // 
            this.chkExcel.AutoSize = true;
            this.chkExcel.Location = new System.Drawing.Point(393, 30);
            this.chkExcel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkExcel.Name = "chkExcel";
            this.chkExcel.Size = new System.Drawing.Size(93, 24);
            this.chkExcel.TabIndex = 0;
            this.chkExcel.Text = "Excel اکسل";
            this.chkExcel.UseVisualStyleBackColor = true;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 149F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 327);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(539, 54);
            this.tblLayoutJaltelin.TabIndex = 8;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnOk);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(262, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 46);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnOk.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Image = global::BellaVan.Properties.Resources.checks;
            this.btnOk.Image_On_Focuse = null;
            this.btnOk.Image_On_Lost_Focuse = null;
            this.btnOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOk.Location = new System.Drawing.Point(0, 0);
            this.btnOk.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(165, 46);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "انتقال (F2)\r\n";
            this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOk.UseCompatibleTextRendering = true;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(113, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(143, 46);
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(143, 46);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج (انصراف)";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Controls.Add(this.label1);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(539, 74);
            this.panelHeaderFooterBody1.TabIndex = 7;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Default;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(3, 49);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(533, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "اطلاعات را با چه فرمتی استخراج میکنید ؟ ";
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
            this.lblTitr.Size = new System.Drawing.Size(539, 35);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "انتقال اطلاعات به فایل";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmConvertToFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(539, 381);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnSeletFileName);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.MaximumSize = new System.Drawing.Size(555, 420);
            this.Name = "frmConvertToFile";
            this.Text = "انتقال اطلاعات به فایل";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmConvertToFile_KeyDown);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label label1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ObvaVo.Windows.Forms.GroupBox groupBox1;
        private ObvaVo.Windows.Forms.ChekBox chkPdf;
        private ObvaVo.Windows.Forms.ChekBox chkWord;
        private ObvaVo.Windows.Forms.ChekBox chkExcel;
        private ObvaVo.Windows.Forms.GroupBox groupBox2;
        private ObvaVo.Windows.Forms.TextBox txtFileNamePath;
        private System.Windows.Forms.Button btnSeletFileName;
        private ObvaVo.Windows.Forms.TextBox txtFileName;
        private ObvaVo.Windows.Forms.ChekBox chkTextFile;
    }
}
