using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ObvaVo.Windows.Forms;

using Telerik.WinControls.UI;

namespace BellaVan
{
    partial class frmEntrySerialGroup
    {
        IContainer components;

        PanelHeaderFooterBody panelHeaderFooterBody1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        System.Windows.Forms.Panel panel1;
        public RadGridView radGridView1;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        public ObvaVo.Windows.Forms.Label lblSerialProblemCount;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            GridViewTextBoxColumn clmRowIndex = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            GridViewTextBoxColumn clmProductSerial = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            GridViewTextBoxColumn clmWrongSerialDescription = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEntrySerialGroup));
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSerialProblemCount = new ObvaVo.Windows.Forms.Label();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // radGridView1
            // 
            this.radGridView1.AutoSizeRows = true;
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.EnableFastScrolling = true;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radGridView1.Location = new System.Drawing.Point(0, 59);
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            clmRowIndex.FieldName = "RowIndex";
            clmRowIndex.HeaderText = "ردیف";
            clmRowIndex.Name = "clmRowIndex";
            clmRowIndex.Width = 63;
            clmRowIndex.WrapText = true;
            clmProductSerial.FieldName = "ProductSerial";
            clmProductSerial.HeaderText = "سریال";
            clmProductSerial.Name = "clmProductSerial";
            clmProductSerial.Width = 256;
            clmProductSerial.WrapText = true;
            clmWrongSerialDescription.FieldName = "WrongSerialDescription";
            clmWrongSerialDescription.HeaderText = "شرح خطا";
            clmWrongSerialDescription.Name = "clmWrongSerialDescription";
            clmWrongSerialDescription.Width = 498;
            clmWrongSerialDescription.WrapText = true;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            clmRowIndex,
            clmProductSerial,
            clmWrongSerialDescription});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(835, 496);
            this.radGridView1.TabIndex = 9;
            this.radGridView1.Text = "radGridView1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblSerialProblemCount);
            this.panel1.Controls.Add(this.btnExitJaltelin);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 555);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(835, 51);
            this.panel1.TabIndex = 8;
            // 
            // lblSerialProblemCount
            // 
            this.lblSerialProblemCount.BackColor = Color.Transparent;
            this.lblSerialProblemCount.Dock = DockStyle.Fill;
            this.lblSerialProblemCount.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, 178);
            this.lblSerialProblemCount.ForeColor = Color.Red;
            this.lblSerialProblemCount.Location = new System.Drawing.Point(110, 0);
            this.lblSerialProblemCount.Name = "lblSerialProblemCount";
            this.lblSerialProblemCount.RightToLeft = RightToLeft.Yes;
            this.lblSerialProblemCount.Size = new Size(725, 51);
            this.lblSerialProblemCount.TabIndex = 11;
            this.lblSerialProblemCount.Text = "تعداد سریال های ناقص  عدد";
            this.lblSerialProblemCount.TextAlign = ContentAlignment.MiddleCenter;
            this.lblSerialProblemCount.UseCompatibleTextRendering = true;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
            this.btnExitJaltelin.Cursor = Cursors.Hand;
            this.btnExitJaltelin.Dock = DockStyle.Left;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = FlatStyle.Flat;
            this.btnExitJaltelin.Font = new Font("Tahoma", 10F);
            this.btnExitJaltelin.Fore_Color_On_Focuse = Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = Color.Empty;
            this.btnExitJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnExitJaltelin.Image")));
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(110, 51);
            this.btnExitJaltelin.TabIndex = 10;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new Size(835, 59);
            this.panelHeaderFooterBody1.TabIndex = 1;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Transparent;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = Color.Transparent;
            this.lblTitr.Dock = DockStyle.Fill;
            this.lblTitr.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, 178);
            this.lblTitr.ForeColor = Color.Red;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = RightToLeft.Yes;
            this.lblTitr.Size = new Size(835, 59);
            this.lblTitr.TabIndex = 6;
            this.lblTitr.Text = "سریال های زیر صحیح وارد نشده اند. این سریال ها از لیست سریال های موجود خارج شد.\r\n";
            this.lblTitr.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmEntrySerialGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(835, 606);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.radGridView1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Report;
            this.Name = "frmEntrySerialGroup";
            this.Text = "سریال های نا درست";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEntrySerialGroup_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
