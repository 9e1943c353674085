namespace BellaVan
{
    partial class frmSystemPassSecurity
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
            this.txtPass = new ObvaVo.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.button1 = new ObvaVo.Windows.Forms.Button(this.components);
            this.SuspendLayout();
            // 
            // txtPass
            // 
            this.txtPass.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtPass.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtPass.DisableCopyAndPaste = false;
            this.txtPass.DisablePasteString = false;
            this.txtPass.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtPass.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtPass.Is_Require = false;
            this.txtPass.Location = new System.Drawing.Point(2, 55);
            this.txtPass.Name = "txtPass";
            this.txtPass.NullableText = "";
            this.txtPass.PasswordChar = '*';
            this.txtPass.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtPass.Size = new System.Drawing.Size(212, 27);
            this.txtPass.TabIndex = 0;
            this.txtPass.UseSystemPasswordChar = true;
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label5.Dock = System.Windows.Forms.DockStyle.Top;
            this.label5.Font = new System.Drawing.Font("2  Homa", 14.25F);
            this.label5.Location = new System.Drawing.Point(0, 0);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(216, 41);
            this.label5.TabIndex = 4;
            this.label5.Text = "کد تایید عملیات را وارد کنید.";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button1
            // 
            this.button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Image = global::BellaVan.Properties.Resources.check;
            this.button1.Image_On_Focuse = null;
            this.button1.Image_On_Lost_Focuse = null;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(12, 93);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(183, 39);
            this.button1.TabIndex = 5;
            this.button1.Text = "تایید";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // frmSystemPassSecurity
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(216, 137);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtPass);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSystemPassSecurity";
            this.Text = "کد تایید عملیات";
            this.Load += new System.EventHandler(this.frmSystemPassSecurity_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private ObvaVo.Windows.Forms.TextBox txtPass;
        private System.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.Button button1;
    }
}
