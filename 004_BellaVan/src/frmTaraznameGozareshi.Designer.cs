namespace BellaVan
{
    partial class frmTaraznameGozareshi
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTaraznameGozareshi));
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(573, 49);
            this.panelHeaderFooterBody1.TabIndex = 9;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = ((byte)(0));
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(573, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "ترازنامه گزارشی";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 510);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(573, 49);
            this.panelHeaderFooterBody2.TabIndex = 10;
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
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(573, 49);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(318, 4);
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
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(204, 4);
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
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(90, 4);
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
            // 
            // radGridView1
            // 
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Location = new System.Drawing.Point(0, 49);
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(573, 461);
            this.radGridView1.TabIndex = 11;
            this.radGridView1.Text = "radGridView1";
            // 
            // frmTaraznameGozareshi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(573, 559);
            this.Controls.Add(this.radGridView1);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frmTaraznameGozareshi";
            this.Text = "ترازنامه گزارشی";
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private Telerik.WinControls.UI.RadGridView radGridView1;
    }
}
