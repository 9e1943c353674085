using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BellaVan
{
    public class ucRepositorySelect : UserControl
    {
        public TblRepository TblRepositoryInstance;
        private bool bolNoValidateLeave;
        private bool nonNumberEntered;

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
            components = new System.ComponentModel.Container();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            label2 = new ObvaVo.Windows.Forms.Label();
            label1 = new ObvaVo.Windows.Forms.Label();
            txtRepositoryCod = new ObvaVo.Windows.Forms.TextBox();
            txtRepositoryName = new ObvaVo.Windows.Forms.TextBox();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(label2, 0, 0);
            tableLayoutPanel1.Controls.Add(label1, 1, 0);
            tableLayoutPanel1.Controls.Add(txtRepositoryCod, 0, 1);
            tableLayoutPanel1.Controls.Add(txtRepositoryName, 1, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Font = new System.Drawing.Font("Tahoma", 10F);
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 49F));
            tableLayoutPanel1.Size = new System.Drawing.Size(297, 53);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.Color.Transparent;
            label2.Font = new System.Drawing.Font("Tahoma", 10F);
            label2.ForeColor = System.Drawing.Color.Black;
            label2.Location = new System.Drawing.Point(236, 0);
            label2.Name = "label2";
            label2.Opacity = 0;
            label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            label2.Size = new System.Drawing.Size(58, 21);
            label2.TabIndex = 1;
            label2.Text = "کد انبار  :";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            toolTip1.SetToolTip(label2, "جهت جستجو F3 و یا یک حرف غیر از عدد را تایپ نمایید.");
            label2.UseCompatibleTextRendering = true;
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.Color.Transparent;
            label1.Dock = System.Windows.Forms.DockStyle.Fill;
            label1.Font = new System.Drawing.Font("Tahoma", 10F);
            label1.ForeColor = System.Drawing.Color.Black;
            label1.Location = new System.Drawing.Point(3, 0);
            label1.Name = "label1";
            label1.Opacity = 0;
            label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            label1.Size = new System.Drawing.Size(205, 21);
            label1.TabIndex = 2;
            label1.Text = "نام انبار  :";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label1.UseCompatibleTextRendering = true;
            // 
            // txtRepositoryCod
            // 
            txtRepositoryCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            txtRepositoryCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            txtRepositoryCod.DisableCopyAndPaste = false;
            txtRepositoryCod.DisablePasteString = false;
            txtRepositoryCod.Dock = System.Windows.Forms.DockStyle.Fill;
            txtRepositoryCod.ForeColor = System.Drawing.Color.Black;
            txtRepositoryCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            txtRepositoryCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            txtRepositoryCod.Is_Require = false;
            txtRepositoryCod.Location = new System.Drawing.Point(214, 25);
            txtRepositoryCod.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            txtRepositoryCod.Name = "txtRepositoryCod";
            txtRepositoryCod.NullableText = "";
            txtRepositoryCod.RightToLeft = System.Windows.Forms.RightToLeft.No;
            txtRepositoryCod.Size = new System.Drawing.Size(80, 24);
            txtRepositoryCod.TabIndex = 3;
            toolTip1.SetToolTip(txtRepositoryCod, "جستجو کلید F3");
            txtRepositoryCod.Enter += txtRepositorySerial_Enter;
            txtRepositoryCod.KeyDown += txtRepositorySerial_KeyDown;
            txtRepositoryCod.KeyPress += txtRepositoryCod_KeyPress;
            txtRepositoryCod.Leave += txtRepositorySerial_Leave;
            txtRepositoryCod.Validating += txtRepositorySerial_Validating;
            txtRepositoryCod.Validated += txtRepositorySerial_Validated;
            // 
            // txtRepositoryName
            // 
            txtRepositoryName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            txtRepositoryName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            txtRepositoryName.DisableCopyAndPaste = false;
            txtRepositoryName.DisablePasteString = false;
            txtRepositoryName.Dock = System.Windows.Forms.DockStyle.Fill;
            txtRepositoryName.Enabled = false;
            txtRepositoryName.ForeColor = System.Drawing.Color.Black;
            txtRepositoryName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            txtRepositoryName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            txtRepositoryName.Is_Require = false;
            txtRepositoryName.Location = new System.Drawing.Point(3, 25);
            txtRepositoryName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            txtRepositoryName.Name = "txtRepositoryName";
            txtRepositoryName.NullableText = "";
            txtRepositoryName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            txtRepositoryName.Size = new System.Drawing.Size(205, 24);
            txtRepositoryName.TabIndex = 4;
            // 
            // ucRepositorySelect
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            CausesValidation = false;
            Controls.Add(tableLayoutPanel1);
            Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            Name = "ucRepositorySelect";
            RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            Size = new System.Drawing.Size(297, 53);
            toolTip1.SetToolTip(this, "جستجو کلید F3");
            Validating += RepositorySelect_Validating;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        public ucRepositorySelect()
        {
            InitializeComponent();
        }

        public long ProductID { get; set; }

        public void Get_RepositoryProperty(long RepositoryID)
        {
            TblRepositoryInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Where(repid => repid.RepositoryID == RepositoryID).FirstOrDefault();
            txtRepositoryName.Text = TblRepositoryInstance.RepositoryName;
            txtRepositoryCod.Text = TblRepositoryInstance.RepositoryCod.ToString();
        }
        private void txtRepositorySerial_Validating(object sender, CancelEventArgs e)
        {



        }
        private void txtRepositorySerial_KeyDown(object sender, KeyEventArgs e)
        {
            nonNumberEntered = false;
            if (e.KeyCode == Keys.F3)
            {
                nonNumberEntered = true;
                txtRepositoryCod_KeyPress(sender, new KeyPressEventArgs('A') { KeyChar = 'A', Handled = true });
            }
        }
        private void txtRepositorySerial_Enter(object sender, EventArgs e)
        {
            toolTip1.Show("جستجو کلید F3", txtRepositoryCod, 1200);
        }

        private void txtRepositorySerial_Validated(object sender, EventArgs e)
        {
            toolTip1.Hide(txtRepositoryCod);

        }
        private void RepositorySelect_Validating(object sender, CancelEventArgs e)
        {


        }
        public void txtRepositorySerial_Leave(object sender, EventArgs e)
        {
            if (bolNoValidateLeave)
            {
                bolNoValidateLeave = false;
                return;
            }

            if (string.IsNullOrEmpty(txtRepositoryCod.Text))
            {
                TblRepositoryInstance = null;
                txtRepositoryName.Text = "";
                return;
            }

            List<TblRepository> TblRepositoryInstanceList = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Where(ps => ps.RepositoryCod.ToString() == txtRepositoryCod.Text).ToList();
            if (TblRepositoryInstanceList.Count() == 0 || TblRepositoryInstanceList == null)
            {
                bolNoValidateLeave = true;
                AppMessageBox.Show("انبار با کد وارد شده پیدا نشد.", "عدم شناسایی کد انبار", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtRepositoryCod.Focus();
                txtRepositoryCod.SelectAll();
                TblRepositoryInstance = null;
                return;
            }
            else if (TblRepositoryInstanceList.Count() == 1)
            {
                txtRepositoryName.Text = TblRepositoryInstanceList.FirstOrDefault().RepositoryName;
                TblRepositoryInstance = TblRepositoryInstanceList.FirstOrDefault();
            }
            else if (TblRepositoryInstanceList.Count() > 1)
            {
                frmSearchRepository frm = new frmSearchRepository(TblRepositoryInstanceList);
                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    txtRepositoryCod.Focus();
                    txtRepositoryCod.SelectAll();
                    return;
                }

                if (frm.TblRepositoryInstance != null)
                {
                    TblRepositoryInstance = frm.TblRepositoryInstance;
                    txtRepositoryName.Text = TblRepositoryInstance.RepositoryName;
                    txtRepositoryCod.Text = TblRepositoryInstance.RepositoryCod.ToString();
                }
            }
        }
        private void txtRepositoryCod_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (nonNumberEntered == true)
            {
                e.Handled = true;
            }

            if ((e.KeyChar == '\b' || e.KeyChar == 13 || e.KeyChar == 9 || e.KeyChar == 27))
                return;
            else if (Regex.IsMatch(Convert.ToString(e.KeyChar), @"[^0-9]"))
            {
                e.Handled = true;

                frmSearchRepository frm = new frmSearchRepository(this.ProductID > 0 ? this.ProductID : 9999999999999, false);


                if (frm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    if (frm.TblRepositoryInstance != null)
                    {
                        TblRepositoryInstance = frm.TblRepositoryInstance;
                        txtRepositoryName.Text = TblRepositoryInstance.RepositoryName;
                        txtRepositoryCod.Text = TblRepositoryInstance.RepositoryCod.ToString();
                        SendKeys.Send("{Tab}");
                        bolNoValidateLeave = true;
                        e.Handled = true;
                    }
                }
            }
        }



        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ObvaVo.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private ObvaVo.Windows.Forms.Label label2;
        public ObvaVo.Windows.Forms.TextBox txtRepositoryName;
        public ObvaVo.Windows.Forms.TextBox txtRepositoryCod;
    }
}
