namespace BellaVan
{
    partial class frmTotalProductFilter
    {
        private System.ComponentModel.IContainer components = null;

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.ComboBox comboBox1;
        private ObvaVo.Windows.Forms.Label label1;
        public ObvaVo.Windows.Forms.GroupBox grpDate;
        public System.Windows.Forms.Panel pnlToDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTodate;
        public ObvaVo.Windows.Forms.Label lblTodate;
        public System.Windows.Forms.Panel pnlFromDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskFromDate;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.ChekBox chkTaTarikheSabteSerial;

        private ucRepositorySelect ucRepositorySelect1;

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
            panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(components);
            panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(components);
            panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(components);
            label1 = new ObvaVo.Windows.Forms.Label();
            comboBox1 = new ObvaVo.Windows.Forms.ComboBox();
            grpDate = new ObvaVo.Windows.Forms.GroupBox();
            pnlToDate = new System.Windows.Forms.Panel();
            mskTodate = new ObvaVo.Windows.Forms.MaskedTextBox();
            lblTodate = new ObvaVo.Windows.Forms.Label();
            pnlFromDate = new System.Windows.Forms.Panel();
            mskFromDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            label2 = new ObvaVo.Windows.Forms.Label();
            chkTaTarikheSabteSerial = new ObvaVo.Windows.Forms.ChekBox();
            ucRepositorySelect1 = new ucRepositorySelect();
            panelHeaderFooterBody3.SuspendLayout();
            grpDate.SuspendLayout();
            pnlToDate.SuspendLayout();
            pnlFromDate.SuspendLayout();
            SuspendLayout();
            // 
            // panelHeaderFooterBody1
            // 
            panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            panelHeaderFooterBody1.Size = new System.Drawing.Size(624, 46);
            panelHeaderFooterBody1.TabIndex = 0;
            panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.HeaderBody;
            // 
            // panelHeaderFooterBody2
            // 
            panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 312);
            panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            panelHeaderFooterBody2.Size = new System.Drawing.Size(624, 46);
            panelHeaderFooterBody2.TabIndex = 1;
            panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.FooterBody;
            // 
            // panelHeaderFooterBody3
            // 
            panelHeaderFooterBody3.Controls.Add(grpDate);
            panelHeaderFooterBody3.Controls.Add(ucRepositorySelect1);
            panelHeaderFooterBody3.Controls.Add(comboBox1);
            panelHeaderFooterBody3.Controls.Add(label1);
            panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 46);
            panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            panelHeaderFooterBody3.Size = new System.Drawing.Size(624, 266);
            panelHeaderFooterBody3.TabIndex = 2;
            panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Tahoma", 9F);
            label1.Location = new System.Drawing.Point(463, 30);
            label1.Name = "label1";
            label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            label1.Size = new System.Drawing.Size(59, 14);
            label1.TabIndex = 0;
            label1.Text = "گزارش از :";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox1
            // 
            comboBox1.FormattingEnabled = true;
            comboBox1.Items.AddRange(new object[] { "آمار کلیه کالاها", "فقط کالاهای دارای موجودی", "کالاهای دارای موجودی منفی", "کالاهای به نقطه سفارش رسیده", "کنترل موجودی کالا با اقلام پیش فاکتور شده" });
            comboBox1.Location = new System.Drawing.Point(290, 56);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new System.Drawing.Size(237, 26);
            comboBox1.TabIndex = 1;
            // 
            // grpDate
            // 
            grpDate.Controls.Add(pnlToDate);
            grpDate.Controls.Add(pnlFromDate);
            grpDate.Controls.Add(chkTaTarikheSabteSerial);
            grpDate.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            grpDate.Location = new System.Drawing.Point(-7, 122);
            grpDate.Name = "grpDate";
            grpDate.Size = new System.Drawing.Size(564, 93);
            grpDate.TabIndex = 7;
            grpDate.TabStop = false;
            grpDate.Text = "تاریخ عملیات";
            // 
            // pnlToDate
            // 
            pnlToDate.Controls.Add(mskTodate);
            pnlToDate.Controls.Add(lblTodate);
            pnlToDate.Dock = System.Windows.Forms.DockStyle.Right;
            pnlToDate.Location = new System.Drawing.Point(14, 22);
            pnlToDate.Name = "pnlToDate";
            pnlToDate.Size = new System.Drawing.Size(200, 68);
            pnlToDate.TabIndex = 2;
            // 
            // mskTodate
            // 
            mskTodate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            mskTodate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            mskTodate.English_Date = new System.DateTime(((long)0));
            mskTodate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            mskTodate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            mskTodate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            mskTodate.Location = new System.Drawing.Point(70, 24);
            mskTodate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            mskTodate.Masked = ObvaVo.Windows.Forms.Mask.Persian;
            mskTodate.Name = "mskTodate";
            mskTodate.Persian_Date = null;
            mskTodate.Size = new System.Drawing.Size(127, 23);
            mskTodate.TabIndex = 1;
            mskTodate.Text = "13";
            mskTodate.YearForMask = 0;
            // 
            // lblTodate
            // 
            lblTodate.Dock = System.Windows.Forms.DockStyle.Top;
            lblTodate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            lblTodate.Location = new System.Drawing.Point(0, 0);
            lblTodate.Name = "lblTodate";
            lblTodate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            lblTodate.Size = new System.Drawing.Size(200, 16);
            lblTodate.TabIndex = 0;
            lblTodate.Text = "تا تاریخ :";
            lblTodate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlFromDate
            // 
            pnlFromDate.Controls.Add(mskFromDate);
            pnlFromDate.Controls.Add(label2);
            pnlFromDate.Dock = System.Windows.Forms.DockStyle.Right;
            pnlFromDate.Location = new System.Drawing.Point(214, 22);
            pnlFromDate.Name = "pnlFromDate";
            pnlFromDate.Size = new System.Drawing.Size(178, 68);
            pnlFromDate.TabIndex = 1;
            // 
            // mskFromDate
            // 
            mskFromDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            mskFromDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            mskFromDate.English_Date = new System.DateTime(((long)0));
            mskFromDate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            mskFromDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            mskFromDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            mskFromDate.Location = new System.Drawing.Point(40, 24);
            mskFromDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            mskFromDate.Masked = ObvaVo.Windows.Forms.Mask.Persian;
            mskFromDate.Name = "mskFromDate";
            mskFromDate.Persian_Date = null;
            mskFromDate.Size = new System.Drawing.Size(132, 23);
            mskFromDate.TabIndex = 0;
            mskFromDate.Text = "13";
            mskFromDate.YearForMask = 0;
            // 
            // label2
            // 
            label2.Dock = System.Windows.Forms.DockStyle.Top;
            label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            label2.Location = new System.Drawing.Point(0, 0);
            label2.Name = "label2";
            label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            label2.Size = new System.Drawing.Size(178, 16);
            label2.TabIndex = 17;
            label2.Text = "از تاریخ  :";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkTaTarikheSabteSerial
            // 
            chkTaTarikheSabteSerial.AutoSize = true;
            chkTaTarikheSabteSerial.Dock = System.Windows.Forms.DockStyle.Right;
            chkTaTarikheSabteSerial.Location = new System.Drawing.Point(392, 22);
            chkTaTarikheSabteSerial.Name = "chkTaTarikheSabteSerial";
            chkTaTarikheSabteSerial.Size = new System.Drawing.Size(169, 68);
            chkTaTarikheSabteSerial.TabIndex = 0;
            chkTaTarikheSabteSerial.Text = "بدون توجه به تاریخ ثبت";
            chkTaTarikheSabteSerial.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            chkTaTarikheSabteSerial.UseVisualStyleBackColor = true;
            // 
            // ucRepositorySelect1
            // 
            ucRepositorySelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            ucRepositorySelect1.CausesValidation = false;
            ucRepositorySelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            ucRepositorySelect1.Location = new System.Drawing.Point(11, 51);
            ucRepositorySelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            ucRepositorySelect1.Name = "ucRepositorySelect1";
            ucRepositorySelect1.ProductID = 0L;
            ucRepositorySelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            ucRepositorySelect1.Size = new System.Drawing.Size(531, 53);
            ucRepositorySelect1.TabIndex = 6;
            // 
            // frmTotalProductFilter
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 18F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(624, 358);
            Controls.Add(panelHeaderFooterBody3);
            Controls.Add(panelHeaderFooterBody2);
            Controls.Add(panelHeaderFooterBody1);
            Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            Name = "frmTotalProductFilter";
            Text = "frmTotalProductFilter";
            panelHeaderFooterBody3.ResumeLayout(false);
            panelHeaderFooterBody3.PerformLayout();
            grpDate.ResumeLayout(false);
            grpDate.PerformLayout();
            pnlToDate.ResumeLayout(false);
            pnlToDate.PerformLayout();
            pnlFromDate.ResumeLayout(false);
            pnlFromDate.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
