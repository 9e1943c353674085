/*
 * Builds a fixed layout on top of frmJaltelin: a bordered header panel docked at the top holds a
 * right-to-left title label, with a toolstrip below it that holds a help button, a separator and a
 * text label. An empty panel is docked at the bottom as a footer.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan.Definition
{
    public class frmJaltelinHeaderFooter : frmJaltelin
    {
        private IContainer components;
        public Panel panel2;
        public Panel pnlTitleJaltelin;
        public ObvaVo.Windows.Forms.Label lblTitrJaltelin;
        public ToolStrip toolStrip1;
        public ToolStripButton btnHelpJaltelin;
        private ToolStripSeparator toolStripSeparator1;
        public ToolStripLabel lblHelpJaltelin;

        public frmJaltelinHeaderFooter()=> this.InitializeComponent();

        private void frmJaltelinHeaderFooter_Load(object sender, System.EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel2 = new Panel();
            this.pnlTitleJaltelin = new Panel();
            this.toolStrip1 = new ToolStrip();
            this.btnHelpJaltelin = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.lblHelpJaltelin = new ToolStripLabel();
            this.lblTitrJaltelin = new ObvaVo.Windows.Forms.Label();
            this.pnlTitleJaltelin.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 422);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(586, 48);
            this.panel2.TabIndex = 3;
            this.pnlTitleJaltelin.BackColor = SystemColors.Control;
            this.pnlTitleJaltelin.BorderStyle = BorderStyle.FixedSingle;
            this.pnlTitleJaltelin.Controls.Add((Control)this.toolStrip1);
            this.pnlTitleJaltelin.Controls.Add((Control)this.lblTitrJaltelin);
            this.pnlTitleJaltelin.Dock = DockStyle.Top;
            this.pnlTitleJaltelin.Location = new Point(0, 0);
            this.pnlTitleJaltelin.Name = "pnlTitleJaltelin";
            this.pnlTitleJaltelin.Size = new Size(586, 83);
            this.pnlTitleJaltelin.TabIndex = 7;
            this.toolStrip1.Dock = DockStyle.Bottom;
            this.toolStrip1.Items.AddRange(new ToolStripItem[3]
            {
        (ToolStripItem) this.btnHelpJaltelin,
        (ToolStripItem) this.toolStripSeparator1,
        (ToolStripItem) this.lblHelpJaltelin
            });
            this.toolStrip1.Location = new Point(0, 42);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(584, 39);
            this.toolStrip1.TabIndex = 8;
            this.toolStrip1.Text = "toolStrip1";
            this.btnHelpJaltelin.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnHelpJaltelin.ImageScaling = ToolStripItemImageScaling.None;
            this.btnHelpJaltelin.ImageTransparentColor = Color.Magenta;
            this.btnHelpJaltelin.Name = "btnHelpJaltelin";
            this.btnHelpJaltelin.Size = new Size(36, 36);
            this.btnHelpJaltelin.Text = "راهنما";
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 39);
            this.lblHelpJaltelin.ForeColor = Color.Black;
            this.lblHelpJaltelin.Name = "lblHelpJaltelin";
            this.lblHelpJaltelin.Size = new Size(12, 36);
            this.lblHelpJaltelin.Text = "-";
            this.lblTitrJaltelin.BackColor = Color.Transparent;
            this.lblTitrJaltelin.Dock = DockStyle.Top;
            this.lblTitrJaltelin.Font = new Font("B Sina", 15.75f, FontStyle.Bold, GraphicsUnit.Point, (byte)178);
            this.lblTitrJaltelin.Location = new Point(0, 0);
            this.lblTitrJaltelin.Name = "lblTitrJaltelin";
            this.lblTitrJaltelin.RightToLeft = RightToLeft.Yes;
            this.lblTitrJaltelin.Size = new Size(584, 36);
            this.lblTitrJaltelin.TabIndex = 5;
            this.lblTitrJaltelin.Text = "تیتر";
            this.lblTitrJaltelin.TextAlign = ContentAlignment.MiddleLeft;
            this.AutoScaleDimensions = new SizeF(7f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(586, 470);
            this.Controls.Add((Control)this.pnlTitleJaltelin);
            this.Controls.Add((Control)this.panel2);
            this.Margin = new Padding(3, 5, 3, 5);
            this.Name = "frmJaltelinHeaderFooter";
            this.Text = "frmJaltelinHeaderFooter";
            this.Load += new System.EventHandler(this.frmJaltelinHeaderFooter_Load);
            this.pnlTitleJaltelin.ResumeLayout(false);
            this.pnlTitleJaltelin.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
