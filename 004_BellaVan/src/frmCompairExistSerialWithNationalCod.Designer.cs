namespace BellaVan
{
    partial class frmCompairExistSerialWithNationalCod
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

            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);

            this.lblSubTitle = new ObvaVo.Windows.Forms.Label();

            this.lblTitr = new ObvaVo.Windows.Forms.Label();

            this.button1 = new ObvaVo.Windows.Forms.Button(this.components);

            this.button2 = new ObvaVo.Windows.Forms.Button(this.components);

            this.panelHeaderFooterBody1.SuspendLayout();

            this.SuspendLayout();

            // 

            // panelHeaderFooterBody1

            // 

            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));

            this.panelHeaderFooterBody1.Controls.Add(this.lblSubTitle);

            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);

            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;

            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;

            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));

            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);

            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);

            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";

            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(550, 96);

            this.panelHeaderFooterBody1.TabIndex = 7;

            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;

            // 

            // lblSubTitle

            // 

            this.lblSubTitle.BackColor = System.Drawing.Color.Transparent;

            this.lblSubTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            this.lblSubTitle.ForeColor = System.Drawing.Color.Navy;

            this.lblSubTitle.Location = new System.Drawing.Point(3, 49);

            this.lblSubTitle.Name = "lblSubTitle";

            this.lblSubTitle.Opacity = 0;

            this.lblSubTitle.RightToLeft = System.Windows.Forms.RightToLeft.Yes;

            this.lblSubTitle.Size = new System.Drawing.Size(533, 46);

            this.lblSubTitle.TabIndex = 1;

            this.lblSubTitle.Text = "جهت فیلتر سریال ها می توانید هر یک از آیتم های زیر را انتخاب کنید در غیر اینصورت فقط بر روی گزینه تایید کلیک کنید\r\n";

            this.lblSubTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // 

            // lblTitr

            // 

            this.lblTitr.BackColor = System.Drawing.Color.Transparent;

            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;

            this.lblTitr.Font = new System.Drawing.Font("2  Titr", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));

            this.lblTitr.ForeColor = System.Drawing.Color.Black;

            this.lblTitr.Location = new System.Drawing.Point(0, 0);

            this.lblTitr.Name = "lblTitr";

            this.lblTitr.Opacity = 0;

            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;

            this.lblTitr.Size = new System.Drawing.Size(550, 49);

            this.lblTitr.TabIndex = 0;

            this.lblTitr.Text = "کنترل مدارک موجود با فایل اکسل";

            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.lblTitr.UseCompatibleTextRendering = true;

            // 

            // button1

            // 

            this.button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;

            this.button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;

            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;

            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);

            this.button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;

            this.button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;

            this.button1.Image_On_Focuse = null;

            this.button1.Image_On_Lost_Focuse = null;

            this.button1.Location = new System.Drawing.Point(372, 121);

            this.button1.Name = "button1";

            this.button1.Size = new System.Drawing.Size(161, 74);

            this.button1.TabIndex = 8;

            this.button1.Text = "انتخاب فایل مرجع";

            this.button1.UseVisualStyleBackColor = true;

            // 

            // button2

            // 

            this.button2.Back_Color_On_Focuse = System.Drawing.Color.Empty;

            this.button2.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;

            this.button2.Cursor = System.Windows.Forms.Cursors.Hand;

            this.button2.Font = new System.Drawing.Font("Tahoma", 10F);

            this.button2.Fore_Color_On_Focuse = System.Drawing.Color.Empty;

            this.button2.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;

            this.button2.Image_On_Focuse = null;

            this.button2.Image_On_Lost_Focuse = null;

            this.button2.Location = new System.Drawing.Point(205, 121);

            this.button2.Name = "button2";

            this.button2.Size = new System.Drawing.Size(161, 74);

            this.button2.TabIndex = 9;

            this.button2.Text = "انتقال به فایل Excel";

            this.button2.UseVisualStyleBackColor = true;

            this.button2.Click += new System.EventHandler(this.button2_Click);

            // 

            // frmCompairExistSerialWithNationalCod

            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.ClientSize = new System.Drawing.Size(550, 358);

            this.Controls.Add(this.button2);

            this.Controls.Add(this.button1);

            this.Controls.Add(this.panelHeaderFooterBody1);

            this.Name = "frmCompairExistSerialWithNationalCod";

            this.Text = "کنترل مدارک موجود با فایل اکسل";

            this.Load += new System.EventHandler(this.frmCompairExistSerialWithNationalCod_Load);

            this.panelHeaderFooterBody1.ResumeLayout(false);

            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public ObvaVo.Windows.Forms.Label lblSubTitle;
        public ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.Button button1;
        private ObvaVo.Windows.Forms.Button button2;
    }
}
