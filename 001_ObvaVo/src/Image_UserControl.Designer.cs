namespace ObvaVo
{
    partial class Image_UserControl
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
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.panel14 = new System.Windows.Forms.Panel();
            this.lblCaption = new ObvaVo.Windows.Forms.Label();
            this.Selected_Image = new System.Windows.Forms.PictureBox();
            this.btnDeleteImage = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnOpenImage = new ObvaVo.Windows.Forms.Button(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Selected_Image)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(162, 217);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.Selected_Image);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(160, 215);
            this.panel2.TabIndex = 131;
            // 
            // panel3
            // 
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.tableLayoutPanel1);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(158, 57);
            this.panel3.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.btnDeleteImage, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnOpenImage, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(156, 30);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.PaleVioletRed;
            this.label2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(0, 32);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(156, 23);
            this.label2.TabIndex = 0;
            this.label2.Text = "تصویر ";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel14
            // 
            this.panel14.Location = new System.Drawing.Point(0, 0);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(200, 100);
            this.panel14.TabIndex = 0;
            // 
            // lblCaption
            // 
            this.lblCaption.BackColor = System.Drawing.Color.PaleVioletRed;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCaption.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblCaption.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblCaption.Size = new System.Drawing.Size(158, 23);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "تصویر ";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Selected_Image
            // 
            this.Selected_Image.BackgroundImage = global::ObvaVo.Properties.Resources.NoPhoto;
            this.Selected_Image.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Selected_Image.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Selected_Image.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Selected_Image.Location = new System.Drawing.Point(0, 57);
            this.Selected_Image.Name = "Selected_Image";
            this.Selected_Image.Size = new System.Drawing.Size(158, 156);
            this.Selected_Image.TabIndex = 93;
            this.Selected_Image.TabStop = false;
            // 
            // btnDeleteImage
            // 
            this.btnDeleteImage.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteImage.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteImage.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnDeleteImage.FlatAppearance.BorderSize = 0;
            this.btnDeleteImage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteImage.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDeleteImage.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteImage.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteImage.Image = global::ObvaVo.Properties.Resources.delete2;
            this.btnDeleteImage.Image_On_Focuse = null;
            this.btnDeleteImage.Image_On_Lost_Focuse = null;
            this.btnDeleteImage.Location = new System.Drawing.Point(3, 3);
            this.btnDeleteImage.Name = "btnDeleteImage";
            this.btnDeleteImage.Size = new System.Drawing.Size(72, 22);
            this.btnDeleteImage.TabIndex = 90;
            this.btnDeleteImage.UseVisualStyleBackColor = true;
            this.btnDeleteImage.Click += new System.EventHandler(this.btnDeleteImage_Click);
            // 
            // btnOpenImage
            // 
            this.btnOpenImage.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOpenImage.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOpenImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOpenImage.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnOpenImage.FlatAppearance.BorderSize = 0;
            this.btnOpenImage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOpenImage.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnOpenImage.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOpenImage.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOpenImage.Image = global::ObvaVo.Properties.Resources.folder_into;
            this.btnOpenImage.Image_On_Focuse = null;
            this.btnOpenImage.Image_On_Lost_Focuse = null;
            this.btnOpenImage.Location = new System.Drawing.Point(81, 3);
            this.btnOpenImage.Name = "btnOpenImage";
            this.btnOpenImage.Size = new System.Drawing.Size(72, 22);
            this.btnOpenImage.TabIndex = 91;
            this.btnOpenImage.UseVisualStyleBackColor = true;
            this.btnOpenImage.Click += new System.EventHandler(this.btnOpenImage_Click);
            // 
            // Image_UserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel1);
            this.Name = "Image_UserControl";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Size = new System.Drawing.Size(162, 217);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Selected_Image)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel14;
        private ObvaVo.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private ObvaVo.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ObvaVo.Windows.Forms.Button btnDeleteImage;
        private ObvaVo.Windows.Forms.Button btnOpenImage;
        private System.Windows.Forms.PictureBox Selected_Image;
    }
}
