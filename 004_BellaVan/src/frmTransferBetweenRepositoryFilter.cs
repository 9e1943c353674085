/*
 * Dialog that collects report filters: a from/to date range in two masked text boxes, plus a
 * product picker and a repository picker. Pressing OK validates the dates and then sets
 * DialogResult to OK, which closes the form when it is shown modally. The caller then reads the
 * chosen values through the non-private control fields.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;
namespace BellaVan
{
    public class frmTransferBetweenRepositoryFilter : frmJaltelin
    {
        private System.ComponentModel.IContainer components = null;
        private ObvaVo.Windows.Forms.Label label1;
        public ObvaVo.Windows.Forms.GroupBox groupBox1;
        public ObvaVo.Windows.Forms.GroupBox grpDate;
        public System.Windows.Forms.Panel pnlToDate;
        public ObvaVo.Windows.Forms.Label lblTodate;
        public System.Windows.Forms.Panel pnlFromDate;
        private ObvaVo.Windows.Forms.Label label4;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        protected internal ucProductSelect ucProductSelect1;
        protected ucRepositorySelect ucRepositorySelect1;
        /// <summary>
        /// When checked, the date-length check in btnOk_Click is skipped; the designer hides it, so
        /// dates stay mandatory unless a caller shows it.
        /// </summary>
        protected internal ObvaVo.Windows.Forms.ChekBox chkTaTarikheSabteSerial;
        protected internal ObvaVo.Windows.Forms.MaskedTextBox mskTodate;
        protected internal ObvaVo.Windows.Forms.MaskedTextBox mskFromDate;

        public frmTransferBetweenRepositoryFilter()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Returning without setting DialogResult keeps the dialog open for correction.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!chkTaTarikheSabteSerial.Checked)
            {
                // Only text length is tested; the designer seeds both boxes with "13", so an
                // untouched box fails here.
                if (mskTodate.Text.Length < 10 || mskFromDate.Text.Length < 10)
                {
                    AppMessageBox.Show("تاریخ گزارش را کامل وارد کنید.", "تاریخ کامل وارد نشده است", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Focus goes to the from-date box even when only the to-date is short.
                    mskFromDate.Focus();
                    return;
                }
            }
            DialogResult = DialogResult.OK;
        }




        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns both buttons, which were constructed with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTransferBetweenRepositoryFilter));
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.grpDate = new ObvaVo.Windows.Forms.GroupBox();
            this.chkTaTarikheSabteSerial = new ObvaVo.Windows.Forms.ChekBox();
            this.pnlToDate = new System.Windows.Forms.Panel();
            this.mskTodate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.lblTodate = new ObvaVo.Windows.Forms.Label();
            this.pnlFromDate = new System.Windows.Forms.Panel();
            this.mskFromDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnOk = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.groupBox1 = new ObvaVo.Windows.Forms.GroupBox();
            this.ucProductSelect1 = new ucProductSelect();
            this.ucRepositorySelect1 = new ucRepositorySelect();
            this.grpDate.SuspendLayout();
            this.pnlToDate.SuspendLayout();
            this.pnlFromDate.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(244)))), ((int)(((byte)(233)))));
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(481, 53);
            this.label1.TabIndex = 64;
            this.label1.Text = "گــــــــزارشــــــات";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // grpDate
            // 
            this.grpDate.Controls.Add(this.chkTaTarikheSabteSerial);
            this.grpDate.Controls.Add(this.pnlToDate);
            this.grpDate.Controls.Add(this.pnlFromDate);
            this.grpDate.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grpDate.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grpDate.Location = new System.Drawing.Point(0, 219);
            this.grpDate.Name = "grpDate";
            this.grpDate.Size = new System.Drawing.Size(481, 77);
            this.grpDate.TabIndex = 66;
            this.grpDate.TabStop = false;
            this.grpDate.Text = "تاریخ عملیات";
            // 
            // chkTaTarikheSabteSerial
            // 
            this.chkTaTarikheSabteSerial.AutoSize = true;
            this.chkTaTarikheSabteSerial.Location = new System.Drawing.Point(6, 46);
            this.chkTaTarikheSabteSerial.Name = "chkTaTarikheSabteSerial";
            this.chkTaTarikheSabteSerial.Size = new System.Drawing.Size(169, 22);
            this.chkTaTarikheSabteSerial.TabIndex = 3;
            this.chkTaTarikheSabteSerial.Text = "بدون توجه به تاریخ ثبت";
            this.chkTaTarikheSabteSerial.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkTaTarikheSabteSerial.UseVisualStyleBackColor = true;
            this.chkTaTarikheSabteSerial.Visible = false;
            // 
            // pnlToDate
            // 
            this.pnlToDate.Controls.Add(this.mskTodate);
            this.pnlToDate.Controls.Add(this.lblTodate);
            this.pnlToDate.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlToDate.Location = new System.Drawing.Point(203, 22);
            this.pnlToDate.Name = "pnlToDate";
            this.pnlToDate.Size = new System.Drawing.Size(134, 52);
            this.pnlToDate.TabIndex = 2;
            // 
            // mskTodate
            // 
            this.mskTodate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.English_Date = new System.DateTime(((long)(0)));
            this.mskTodate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskTodate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Location = new System.Drawing.Point(3, 24);
            this.mskTodate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskTodate.Masked = ObvaVo.Windows.Forms.Mask.FullDate;
            this.mskTodate.Name = "mskTodate";
            this.mskTodate.Persian_Date = null;
            this.mskTodate.Size = new System.Drawing.Size(127, 23);
            this.mskTodate.TabIndex = 1;
            this.mskTodate.Text = "13";
            this.mskTodate.YearForMask = 0;
            // 
            // lblTodate
            // 
            this.lblTodate.BackColor = System.Drawing.Color.Transparent;
            this.lblTodate.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTodate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTodate.Location = new System.Drawing.Point(0, 0);
            this.lblTodate.Name = "lblTodate";
            this.lblTodate.Opacity = 0;
            this.lblTodate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTodate.Size = new System.Drawing.Size(134, 16);
            this.lblTodate.TabIndex = 0;
            this.lblTodate.Text = "تا تاریخ :";
            this.lblTodate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlFromDate
            // 
            this.pnlFromDate.Controls.Add(this.mskFromDate);
            this.pnlFromDate.Controls.Add(this.label4);
            this.pnlFromDate.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlFromDate.Location = new System.Drawing.Point(337, 22);
            this.pnlFromDate.Name = "pnlFromDate";
            this.pnlFromDate.Size = new System.Drawing.Size(141, 52);
            this.pnlFromDate.TabIndex = 1;
            // 
            // mskFromDate
            // 
            this.mskFromDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.English_Date = new System.DateTime(((long)(0)));
            this.mskFromDate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mskFromDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Location = new System.Drawing.Point(6, 24);
            this.mskFromDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskFromDate.Masked = ObvaVo.Windows.Forms.Mask.FullDate;
            this.mskFromDate.Name = "mskFromDate";
            this.mskFromDate.Persian_Date = null;
            this.mskFromDate.Size = new System.Drawing.Size(132, 23);
            this.mskFromDate.TabIndex = 0;
            this.mskFromDate.Text = "13";
            this.mskFromDate.YearForMask = 0;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Dock = System.Windows.Forms.DockStyle.Top;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(141, 16);
            this.label4.TabIndex = 17;
            this.label4.Text = "از تاریخ  :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 296);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(481, 48);
            this.tblLayoutJaltelin.TabIndex = 65;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnOk);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(215, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 40);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnOk.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Image = global::BellaVan.Properties.Resources.checks;
            this.btnOk.Image_On_Focuse = null;
            this.btnOk.Image_On_Lost_Focuse = null;
            this.btnOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOk.Location = new System.Drawing.Point(0, 0);
            this.btnOk.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(165, 40);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "تایید (F2)\r\n";
            this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOk.UseCompatibleTextRendering = true;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(101, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 40);
            this.pnlbtnExitJaltelin.TabIndex = 0;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
            this.btnExitJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnExitJaltelin.Image")));
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 40);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ucProductSelect1);
            this.groupBox1.Controls.Add(this.ucRepositorySelect1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.groupBox1.Location = new System.Drawing.Point(0, 63);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(481, 156);
            this.groupBox1.TabIndex = 67;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "محدود سازی گزارش بر اساس کالا و انبار";
            // 
            // ucProductSelect1
            // 
            this.ucProductSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductSelect1.CausesValidation = false;
            this.ucProductSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucProductSelect1.Location = new System.Drawing.Point(12, 32);
            this.ucProductSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucProductSelect1.Name = "ucProductSelect1";
            this.ucProductSelect1.ProductCountInSerial = 0;
            this.ucProductSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductSelect1.Size = new System.Drawing.Size(464, 50);
            this.ucProductSelect1.TabIndex = 58;
            // 
            // ucRepositorySelect1
            // 
            this.ucRepositorySelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucRepositorySelect1.CausesValidation = false;
            this.ucRepositorySelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucRepositorySelect1.Location = new System.Drawing.Point(12, 89);
            this.ucRepositorySelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucRepositorySelect1.Name = "ucRepositorySelect1";
            this.ucRepositorySelect1.ProductID = ((long)(0));
            this.ucRepositorySelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucRepositorySelect1.Size = new System.Drawing.Size(464, 50);
            this.ucRepositorySelect1.TabIndex = 59;
            // 
            // frmTransferBetweenRepositoryFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(481, 344);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpDate);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.label1);
            this.Name = "frmTransferBetweenRepositoryFilter";
            this.Text = "گزارش جا به جایی کالا بین انبار";
            this.grpDate.ResumeLayout(false);
            this.grpDate.PerformLayout();
            this.pnlToDate.ResumeLayout(false);
            this.pnlToDate.PerformLayout();
            this.pnlFromDate.ResumeLayout(false);
            this.pnlFromDate.PerformLayout();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
