/*
 * Shows a form for recording employee fingerprints: a header label, a body with a hand picture and
 * ten check boxes placed over it, and a footer panel. The constructor builds every control through
 * InitializeComponent, which also attaches the one event handler, so all controls exist before any
 * handler can fire. Checking chR1 raises a Yes/No prompt, and Dispose releases the component
 * container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace BellaVan
{
    public class frmEmployeeFingers : frmJaltelin
    {
        private System.ComponentModel.IContainer components = null;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private ObvaVo.Windows.Forms.ChekBox chR1;
        private ObvaVo.Windows.Forms.ChekBox chR2;
        private ObvaVo.Windows.Forms.ChekBox chR3;
        private ObvaVo.Windows.Forms.ChekBox chR4;
        private ObvaVo.Windows.Forms.ChekBox chR5;
        private ObvaVo.Windows.Forms.ChekBox chL5;
        private ObvaVo.Windows.Forms.ChekBox chL4;
        private ObvaVo.Windows.Forms.ChekBox chL3;
        private ObvaVo.Windows.Forms.ChekBox chL2;
        private ObvaVo.Windows.Forms.ChekBox chL1;

        public frmEmployeeFingers()
        {
            InitializeComponent();
        }

        private void chR1_CheckedChanged(object sender, EventArgs e)
        {

            // The cast expects the sender to be a CheckBox; the prompt defaults to the second
            // button and its result is not read, so the box stays checked either way, while
            // unchecking shows nothing.
            if (((CheckBox)sender).Checked)

            {
                AppMessageBox.Show("", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
                return;
            }

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is null when InitializeComponent has not run; base.Dispose is called in
            // both cases.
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
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.chR1 = new ObvaVo.Windows.Forms.ChekBox();
            this.chR2 = new ObvaVo.Windows.Forms.ChekBox();
            this.chR3 = new ObvaVo.Windows.Forms.ChekBox();
            this.chR4 = new ObvaVo.Windows.Forms.ChekBox();
            this.chR5 = new ObvaVo.Windows.Forms.ChekBox();
            this.chL5 = new ObvaVo.Windows.Forms.ChekBox();
            this.chL4 = new ObvaVo.Windows.Forms.ChekBox();
            this.chL3 = new ObvaVo.Windows.Forms.ChekBox();
            this.chL2 = new ObvaVo.Windows.Forms.ChekBox();
            this.chL1 = new ObvaVo.Windows.Forms.ChekBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 343);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(445, 37);
            this.panelHeaderFooterBody3.TabIndex = 2;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.chR1);
            this.panelHeaderFooterBody2.Controls.Add(this.chR2);
            this.panelHeaderFooterBody2.Controls.Add(this.chR3);
            this.panelHeaderFooterBody2.Controls.Add(this.chR4);
            this.panelHeaderFooterBody2.Controls.Add(this.chR5);
            this.panelHeaderFooterBody2.Controls.Add(this.chL5);
            this.panelHeaderFooterBody2.Controls.Add(this.chL4);
            this.panelHeaderFooterBody2.Controls.Add(this.chL3);
            this.panelHeaderFooterBody2.Controls.Add(this.chL2);
            this.panelHeaderFooterBody2.Controls.Add(this.chL1);
            this.panelHeaderFooterBody2.Controls.Add(this.pictureBox1);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 44);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(445, 336);
            this.panelHeaderFooterBody2.TabIndex = 1;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // chR1
            // 
            this.chR1.AutoSize = true;
            this.chR1.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chR1.Location = new System.Drawing.Point(405, 110);
            this.chR1.Name = "chR1";
            this.chR1.Size = new System.Drawing.Size(15, 14);
            this.chR1.TabIndex = 12;
            this.chR1.UseVisualStyleBackColor = true;
            this.chR1.CheckedChanged += new System.EventHandler(this.chR1_CheckedChanged);
            // 
            // chR2
            // 
            this.chR2.AutoSize = true;
            this.chR2.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chR2.Location = new System.Drawing.Point(345, 20);
            this.chR2.Name = "chR2";
            this.chR2.Size = new System.Drawing.Size(15, 14);
            this.chR2.TabIndex = 11;
            this.chR2.UseVisualStyleBackColor = true;
            // 
            // chR3
            // 
            this.chR3.AutoSize = true;
            this.chR3.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chR3.Location = new System.Drawing.Point(302, 7);
            this.chR3.Name = "chR3";
            this.chR3.Size = new System.Drawing.Size(15, 14);
            this.chR3.TabIndex = 10;
            this.chR3.UseVisualStyleBackColor = true;
            // 
            // chR4
            // 
            this.chR4.AutoSize = true;
            this.chR4.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chR4.Location = new System.Drawing.Point(259, 23);
            this.chR4.Name = "chR4";
            this.chR4.Size = new System.Drawing.Size(15, 14);
            this.chR4.TabIndex = 9;
            this.chR4.UseVisualStyleBackColor = true;
            // 
            // chR5
            // 
            this.chR5.AutoSize = true;
            this.chR5.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chR5.Location = new System.Drawing.Point(223, 56);
            this.chR5.Name = "chR5";
            this.chR5.Size = new System.Drawing.Size(15, 14);
            this.chR5.TabIndex = 8;
            this.chR5.UseVisualStyleBackColor = true;
            // 
            // chL5
            // 
            this.chL5.AutoSize = true;
            this.chL5.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chL5.Location = new System.Drawing.Point(190, 56);
            this.chL5.Name = "chL5";
            this.chL5.Size = new System.Drawing.Size(15, 14);
            this.chL5.TabIndex = 7;
            this.chL5.UseVisualStyleBackColor = true;
            // 
            // chL4
            // 
            this.chL4.AutoSize = true;
            this.chL4.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chL4.Location = new System.Drawing.Point(156, 23);
            this.chL4.Name = "chL4";
            this.chL4.Size = new System.Drawing.Size(15, 14);
            this.chL4.TabIndex = 6;
            this.chL4.UseVisualStyleBackColor = true;
            // 
            // chL3
            // 
            this.chL3.AutoSize = true;
            this.chL3.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chL3.Location = new System.Drawing.Point(113, 10);
            this.chL3.Name = "chL3";
            this.chL3.Size = new System.Drawing.Size(15, 14);
            this.chL3.TabIndex = 5;
            this.chL3.UseVisualStyleBackColor = true;
            // 
            // chL2
            // 
            this.chL2.AutoSize = true;
            this.chL2.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chL2.Location = new System.Drawing.Point(73, 18);
            this.chL2.Name = "chL2";
            this.chL2.Size = new System.Drawing.Size(15, 14);
            this.chL2.TabIndex = 4;
            this.chL2.UseVisualStyleBackColor = true;
            // 
            // chL1
            // 
            this.chL1.AutoSize = true;
            this.chL1.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chL1.Location = new System.Drawing.Point(14, 110);
            this.chL1.Name = "chL1";
            this.chL1.Size = new System.Drawing.Size(15, 14);
            this.chL1.TabIndex = 3;
            this.chL1.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = global::BellaVan.Properties.Resources.Hands;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(445, 336);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Controls.Add(this.label1);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(445, 44);
            this.panelHeaderFooterBody1.TabIndex = 0;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Font = new System.Drawing.Font("2  Titr", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(445, 44);
            this.label1.TabIndex = 0;
            this.label1.Text = "ثبت اثر انگشت کارمندان";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmEmployeeFingers
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(445, 380);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Name = "frmEmployeeFingers";
            this.Text = "ثبت اثر انگشت کارمندان";
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.panelHeaderFooterBody2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
