namespace BellaVan
{
    partial class ucCustomerSelect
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblCustomerCode = new ObvaVo.Windows.Forms.Label();
            this.lblCustomerName = new ObvaVo.Windows.Forms.Label();
            this.txtCustomerCod = new ObvaVo.Windows.Forms.TextBox();
            this.txtCustomerName = new ObvaVo.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanel1.Controls.Add(this.lblCustomerCode, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblCustomerName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtCustomerCod, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtCustomerName, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 49F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(445, 53);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblCustomerCode
            // 
            this.lblCustomerCode.AutoSize = true;
            this.lblCustomerCode.BackColor = System.Drawing.Color.Transparent;
            this.lblCustomerCode.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblCustomerCode.ForeColor = System.Drawing.Color.Black;
            this.lblCustomerCode.Location = new System.Drawing.Point(374, 0);
            this.lblCustomerCode.Name = "lblCustomerCode";
            this.lblCustomerCode.Opacity = 0;
            this.lblCustomerCode.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblCustomerCode.Size = new System.Drawing.Size(68, 19);
            this.lblCustomerCode.TabIndex = 1;
            this.lblCustomerCode.Text = "کد شخص  :";
            this.lblCustomerCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCustomerCode.UseCompatibleTextRendering = true;
            // 
            // lblCustomerName
            // 
            this.lblCustomerName.BackColor = System.Drawing.Color.Transparent;
            this.lblCustomerName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCustomerName.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblCustomerName.ForeColor = System.Drawing.Color.Black;
            this.lblCustomerName.Location = new System.Drawing.Point(3, 0);
            this.lblCustomerName.Name = "lblCustomerName";
            this.lblCustomerName.Opacity = 0;
            this.lblCustomerName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblCustomerName.Size = new System.Drawing.Size(306, 21);
            this.lblCustomerName.TabIndex = 2;
            this.lblCustomerName.Text = "نام شخص :";
            this.lblCustomerName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCustomerName.UseCompatibleTextRendering = true;
            // 
            // txtCustomerCod
            // 
            this.txtCustomerCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtCustomerCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCustomerCod.DisableCopyAndPaste = false;
            this.txtCustomerCod.DisablePasteString = false;
            this.txtCustomerCod.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCustomerCod.ForeColor = System.Drawing.Color.Black;
            this.txtCustomerCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtCustomerCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtCustomerCod.Is_Require = false;
            this.txtCustomerCod.Location = new System.Drawing.Point(315, 25);
            this.txtCustomerCod.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCustomerCod.Name = "txtCustomerCod";
            this.txtCustomerCod.NullableText = "";
            this.txtCustomerCod.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtCustomerCod.Size = new System.Drawing.Size(127, 23);
            this.txtCustomerCod.TabIndex = 3;
            this.toolTip1.SetToolTip(this.txtCustomerCod, "جهت جستجو کلید F3 و یا یک حرف تایپ نمایید که عدد نباشد.");
            this.txtCustomerCod.Enter += new System.EventHandler(this.txtCustomerSerial_Enter);
            this.txtCustomerCod.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCustomerSerial_KeyDown);
            this.txtCustomerCod.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCustomerCod_KeyPress);
            this.txtCustomerCod.Leave += new System.EventHandler(this.txtCustomerSerial_Leave);
            this.txtCustomerCod.Validating += new System.ComponentModel.CancelEventHandler(this.txtCustomerCod_Validating);
            this.txtCustomerCod.Validated += new System.EventHandler(this.txtCustomerSerial_Validated);
            // 
            // txtCustomerName
            // 
            this.txtCustomerName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtCustomerName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCustomerName.DisableCopyAndPaste = false;
            this.txtCustomerName.DisablePasteString = false;
            this.txtCustomerName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCustomerName.Enabled = false;
            this.txtCustomerName.ForeColor = System.Drawing.Color.Black;
            this.txtCustomerName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtCustomerName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtCustomerName.Is_Require = false;
            this.txtCustomerName.Location = new System.Drawing.Point(3, 25);
            this.txtCustomerName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCustomerName.Name = "txtCustomerName";
            this.txtCustomerName.NullableText = "";
            this.txtCustomerName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCustomerName.Size = new System.Drawing.Size(306, 23);
            this.txtCustomerName.TabIndex = 4;
            // 
            // ucCustomerSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.CausesValidation = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ucCustomerSelect";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Size = new System.Drawing.Size(445, 53);
            this.toolTip1.SetToolTip(this, "جستجو کلید F3");
            this.Validating += new System.ComponentModel.CancelEventHandler(this.CustomerSelect_Validating);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ObvaVo.Windows.Forms.Label lblCustomerCode;
        private ObvaVo.Windows.Forms.Label lblCustomerName;
        private System.Windows.Forms.ToolTip toolTip1;
        public ObvaVo.Windows.Forms.TextBox txtCustomerCod;
        public ObvaVo.Windows.Forms.TextBox txtCustomerName;
    }
}
