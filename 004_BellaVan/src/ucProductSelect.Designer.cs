using static ObvaVo.Windows.Enumaration;

namespace BellaVan
{
    partial class ucProductSelect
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblModel = new ObvaVo.Windows.Forms.Label();
            this.lblProductName = new ObvaVo.Windows.Forms.Label();
            this.txtProductSerial = new ObvaVo.Windows.Forms.TextBox();
            this.txtProductName = new ObvaVo.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel1.Controls.Add(this.lblModel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblProductName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtProductSerial, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtProductName, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(291, 53);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblModel
            // 
            this.lblModel.AutoSize = true;
            this.lblModel.BackColor = System.Drawing.Color.Transparent;
            this.lblModel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblModel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblModel.ForeColor = System.Drawing.Color.Black;
            this.lblModel.Location = new System.Drawing.Point(193, 0);
            this.lblModel.Name = "lblModel";
            this.lblModel.Opacity = 0;
            this.lblModel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblModel.Size = new System.Drawing.Size(95, 21);
            this.lblModel.TabIndex = 1;
            this.lblModel.Text = "مدل کالا F3 :";
            this.lblModel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblModel.UseCompatibleTextRendering = true;
            // 
            // lblProductName
            // 
            this.lblProductName.BackColor = System.Drawing.Color.Transparent;
            this.lblProductName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblProductName.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblProductName.ForeColor = System.Drawing.Color.Black;
            this.lblProductName.Location = new System.Drawing.Point(3, 0);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Opacity = 0;
            this.lblProductName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblProductName.Size = new System.Drawing.Size(184, 21);
            this.lblProductName.TabIndex = 2;
            this.lblProductName.Text = "نام کالا :";
            this.lblProductName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblProductName.UseCompatibleTextRendering = true;
            // 
            // txtProductSerial
            // 
            this.txtProductSerial.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtProductSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtProductSerial.DisableCopyAndPaste = false;
            this.txtProductSerial.DisablePasteString = false;
            this.txtProductSerial.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtProductSerial.ForeColor = System.Drawing.Color.Black;
            this.txtProductSerial.Input_Languge = Input_Languege.English;
            this.txtProductSerial.Input_Text_Type = Text_Input_Type.Text;
            this.txtProductSerial.Is_Require = false;
            this.txtProductSerial.Location = new System.Drawing.Point(193, 25);
            this.txtProductSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtProductSerial.Name = "txtProductSerial";
            this.txtProductSerial.NullableText = "";
            this.txtProductSerial.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtProductSerial.Size = new System.Drawing.Size(95, 23);
            this.txtProductSerial.TabIndex = 3;
            this.toolTip1.SetToolTip(this.txtProductSerial, "جستجو کلید F3");
            this.txtProductSerial.Enter += new System.EventHandler(this.txtProductSerial_Enter);
            this.txtProductSerial.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtProductSerial_KeyDown);
            this.txtProductSerial.Leave += new System.EventHandler(this.txtProductSerial_Leave);
            this.txtProductSerial.Validating += new System.ComponentModel.CancelEventHandler(this.txtProductSerial_Validating);
            this.txtProductSerial.Validated += new System.EventHandler(this.txtProductSerial_Validated);
            // 
            // txtProductName
            // 
            this.txtProductName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtProductName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtProductName.DisableCopyAndPaste = false;
            this.txtProductName.DisablePasteString = false;
            this.txtProductName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtProductName.Enabled = false;
            this.txtProductName.ForeColor = System.Drawing.Color.Black;
            this.txtProductName.Input_Languge = Input_Languege.Persian;
            this.txtProductName.Input_Text_Type = Text_Input_Type.Text;
            this.txtProductName.Is_Require = false;
            this.txtProductName.Location = new System.Drawing.Point(3, 25);
            this.txtProductName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtProductName.Name = "txtProductName";
            this.txtProductName.NullableText = "";
            this.txtProductName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtProductName.Size = new System.Drawing.Size(184, 23);
            this.txtProductName.TabIndex = 4;
            // 
            // ucProductSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.CausesValidation = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ucProductSelect";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Size = new System.Drawing.Size(291, 53);
            this.toolTip1.SetToolTip(this, "جستجو کلید F3");
            this.Validating += new System.ComponentModel.CancelEventHandler(this.ProductSelect_Validating);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip1;
        public ObvaVo.Windows.Forms.TextBox txtProductSerial;
        public ObvaVo.Windows.Forms.TextBox txtProductName;
        internal ObvaVo.Windows.Forms.Label lblModel;
        internal ObvaVo.Windows.Forms.Label lblProductName;
    }
}
