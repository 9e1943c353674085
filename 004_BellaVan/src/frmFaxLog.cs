/*
 * Builds a fax-log form: a top-docked title header above a multiline, vertically scrolling text
 * box that fills the rest, with both exposed publicly so callers can set the title and log text.
 */
using System.Drawing;
using System.Windows.Forms;
namespace BellaVan
{
    public class frmFaxLog : frmJaltelin
    {
        public frmFaxLog()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The text box is added before the header because docking runs from the last-added
        /// control, so the top panel claims its 36 pixels first and the fill box takes the
        /// remainder.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.textBox1 = new ObvaVo.Windows.Forms.TextBox();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();

            // panelHeaderFooterBody1
            this.panelHeaderFooterBody1.BackColor = Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Location = new Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new Size(498, 36);
            this.panelHeaderFooterBody1.TabIndex = 8;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.PanelHeaderFooterBody;

            // lblTitr
            this.lblTitr.BackColor = Color.Transparent;
            this.lblTitr.Dock = DockStyle.Top;
            this.lblTitr.Font = new Font("Tahoma", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 178);
            this.lblTitr.ForeColor = Color.Black;
            this.lblTitr.Location = new Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = RightToLeft.Yes;
            this.lblTitr.Size = new Size(498, 34);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "وضعیت ارسال فکس";
            this.lblTitr.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;

            // textBox1
            this.textBox1.Back_Color_On_Focuse = Color.Yellow;
            this.textBox1.Back_Color_On_Lost_Focuse = Color.White;
            this.textBox1.DisableCopyAndPaste = false;
            this.textBox1.DisablePasteString = false;
            this.textBox1.Dock = DockStyle.Fill;
            this.textBox1.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.fa_IR;
            this.textBox1.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text_String;
            this.textBox1.Is_Require = false;
            this.textBox1.Location = new Point(0, 36);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.RightToLeft = RightToLeft.No;
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Size = new Size(498, 279);
            this.textBox1.TabIndex = 9;

            // frmFaxLog
            this.AutoScaleDimensions = new SizeF(8F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(498, 315);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Margin = new Padding(5, 8, 5, 8);
            this.Name = "frmFaxLog";
            this.Text = "وضعیت ارسال فکس";
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Windows Member
        private System.ComponentModel.IContainer components;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public ObvaVo.Windows.Forms.TextBox textBox1;
        #endregion
    }
}
