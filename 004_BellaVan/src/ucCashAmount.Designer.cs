namespace BellaVan
{
    partial class ucCashAmount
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.txtCashAmount = new ObvaVo.Windows.Forms.TextBox();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.cmbCashName = new ObvaVo.Windows.Forms.ComboBox();
            this.pnlCashName = new System.Windows.Forms.Panel();
            this.pnlCashAmount = new System.Windows.Forms.Panel();
            this.txtCashDescription = new ObvaVo.Windows.Forms.TextBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.pnlCashName.SuspendLayout();
            this.pnlCashAmount.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtCashAmount
            // 
            this.txtCashAmount.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtCashAmount.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCashAmount.DisableCopyAndPaste = false;
            this.txtCashAmount.DisablePasteString = false;
            this.txtCashAmount.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtCashAmount.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtCashAmount.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtCashAmount.Is_Require = false;
            this.txtCashAmount.Location = new System.Drawing.Point(191, 0);
            this.txtCashAmount.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCashAmount.Name = "txtCashAmount";
            this.txtCashAmount.NullableText = "";
            this.txtCashAmount.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCashAmount.Size = new System.Drawing.Size(119, 23);
            this.txtCashAmount.TabIndex = 0;
            this.txtCashAmount.TextChanged += new System.EventHandler(this.txtCashAmount_TextChanged);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Right;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(310, 0);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(94, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "مبلغ نقد :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Right;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.Location = new System.Drawing.Point(310, 0);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(94, 26);
            this.label3.TabIndex = 4;
            this.label3.Text = "صندوق :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbCashName
            // 
            this.cmbCashName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbCashName.FormattingEnabled = true;
            this.cmbCashName.Location = new System.Drawing.Point(0, 0);
            this.cmbCashName.Name = "cmbCashName";
            this.cmbCashName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cmbCashName.Size = new System.Drawing.Size(310, 24);
            this.cmbCashName.TabIndex = 5;
            this.cmbCashName.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // pnlCashName
            // 
            this.pnlCashName.Controls.Add(this.cmbCashName);
            this.pnlCashName.Controls.Add(this.label3);
            this.pnlCashName.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCashName.Location = new System.Drawing.Point(0, 0);
            this.pnlCashName.Name = "pnlCashName";
            this.pnlCashName.Size = new System.Drawing.Size(404, 26);
            this.pnlCashName.TabIndex = 6;
            // 
            // pnlCashAmount
            // 
            this.pnlCashAmount.Controls.Add(this.txtCashDescription);
            this.pnlCashAmount.Controls.Add(this.label2);
            this.pnlCashAmount.Controls.Add(this.txtCashAmount);
            this.pnlCashAmount.Controls.Add(this.label1);
            this.pnlCashAmount.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCashAmount.Location = new System.Drawing.Point(0, 26);
            this.pnlCashAmount.Name = "pnlCashAmount";
            this.pnlCashAmount.Size = new System.Drawing.Size(404, 25);
            this.pnlCashAmount.TabIndex = 7;
            // 
            // txtCashDescription
            // 
            this.txtCashDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtCashDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCashDescription.DisableCopyAndPaste = false;
            this.txtCashDescription.DisablePasteString = false;
            this.txtCashDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCashDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtCashDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtCashDescription.Is_Require = false;
            this.txtCashDescription.Location = new System.Drawing.Point(0, 0);
            this.txtCashDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCashDescription.Name = "txtCashDescription";
            this.txtCashDescription.NullableText = "";
            this.txtCashDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCashDescription.Size = new System.Drawing.Size(148, 23);
            this.txtCashDescription.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Right;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(148, 0);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(43, 25);
            this.label2.TabIndex = 4;
            this.label2.Text = "شرح :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ucCashAmount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlCashAmount);
            this.Controls.Add(this.pnlCashName);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ucCashAmount";
            this.Size = new System.Drawing.Size(404, 58);
            this.Load += new System.EventHandler(this.ucCashAmount_Load);
            this.SizeChanged += new System.EventHandler(this.ucCashAmount_SizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ucCashAmount_KeyDown);
            this.pnlCashName.ResumeLayout(false);
            this.pnlCashAmount.ResumeLayout(false);
            this.pnlCashAmount.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public ObvaVo.Windows.Forms.TextBox txtCashAmount;
        public ObvaVo.Windows.Forms.Label label1;
        public ObvaVo.Windows.Forms.Label label3;
        public ObvaVo.Windows.Forms.ComboBox cmbCashName;
        private System.Windows.Forms.Panel pnlCashName;
        private System.Windows.Forms.Panel pnlCashAmount;
        public ObvaVo.Windows.Forms.TextBox txtCashDescription;
        public ObvaVo.Windows.Forms.Label label2;
    }
}
