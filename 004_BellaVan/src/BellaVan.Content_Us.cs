/*
 * Builds a fixed-size dialog with a title header, a body holding a one-line and a multiline text
 * box, and a footer table with send and exit buttons. The exit button sets DialogResult to No, and
 * it skips validation of the text boxes because CausesValidation is off.
 */
using System;
using System.Windows.Forms;
using ObvaVo.Windows;
using ObvaVo.Windows.Forms;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI;
using BellaVan;

namespace BellaVan
{
    public class frm_Content_Us : frmJaltelin
    {
        private System.ComponentModel.IContainer components;
        private PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private PanelHeaderFooterBody panelHeaderFooterBody2;
        private PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.TextBox txtCustomerName;
        private ObvaVo.Windows.Forms.TextBox txtAddress;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;

        public frm_Content_Us()
        {
            InitializeComponent();
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            // On a form shown modally, setting DialogResult closes it and hands No back to the
            // caller of ShowDialog.
            this.DialogResult = System.Windows.Forms.DialogResult.No;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // When disposing is false the call comes from the finalizer, so managed members are
            // not touched.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The body panel is added to Controls first, so it is docked last and fills whatever space
        /// the top header and bottom footer leave.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.txtCustomerName = new ObvaVo.Windows.Forms.TextBox();
            this.txtAddress = new ObvaVo.Windows.Forms.TextBox();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSend = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(228, 231, 248);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(228, 231, 248);
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(496, 44);
            this.panelHeaderFooterBody1.TabIndex = 2;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Font_Color_Button;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("2  Kamran", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(496, 44);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مدیریت اشخاص ";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.HeaderBackColor = System.Drawing.Color.FromArgb(228, 231, 248);
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 332);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(496, 44);
            this.panelHeaderFooterBody2.TabIndex = 3;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.FooterPanel;
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.Controls.Add(this.txtCustomerName);
            this.panelHeaderFooterBody3.Controls.Add(this.txtAddress);
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Controls.Add(this.label1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.HeaderBackColor = System.Drawing.Color.FromArgb(228, 231, 248);
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 44);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(496, 288);
            this.panelHeaderFooterBody3.TabIndex = 4;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(404, 6);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(87, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "موضوع پیام :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(417, 74);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(69, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "متن پیام :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // txtCustomerName
            // 
            this.txtCustomerName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtCustomerName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCustomerName.DisableCopyAndPaste = false;
            this.txtCustomerName.DisablePasteString = false;
            this.txtCustomerName.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCustomerName.ForeColor = System.Drawing.Color.Black;
            this.txtCustomerName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtCustomerName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtCustomerName.Is_Require = false;
            this.txtCustomerName.Location = new System.Drawing.Point(12, 35);
            this.txtCustomerName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCustomerName.Name = "txtCustomerName";
            this.txtCustomerName.NullableText = "";
            this.txtCustomerName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCustomerName.Size = new System.Drawing.Size(474, 26);
            this.txtCustomerName.TabIndex = 11;
            // 
            // txtAddress
            // 
            this.txtAddress.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtAddress.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtAddress.DisableCopyAndPaste = false;
            this.txtAddress.DisablePasteString = false;
            this.txtAddress.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAddress.ForeColor = System.Drawing.Color.Black;
            this.txtAddress.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtAddress.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtAddress.Is_Require = false;
            this.txtAddress.Location = new System.Drawing.Point(12, 101);
            this.txtAddress.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtAddress.Multiline = true;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.NullableText = "";
            this.txtAddress.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtAddress.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAddress.Size = new System.Drawing.Size(474, 179);
            this.txtAddress.TabIndex = 12;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 135F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(496, 44);
            this.tblLayoutJaltelin.TabIndex = 1;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSend);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(241, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(129, 36);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnSend
            // 
            this.btnSend.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSend.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSend.FlatAppearance.BorderSize = 0;
            this.btnSend.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSend.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSend.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSend.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSend.Image = global::BellaVan.Properties.Resources.checks;
            this.btnSend.Image_On_Focuse = null;
            this.btnSend.Image_On_Lost_Focuse = null;
            this.btnSend.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSend.Location = new System.Drawing.Point(0, 0);
            this.btnSend.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(129, 36);
            this.btnSend.TabIndex = 0;
            this.btnSend.Text = "ارسال (F2)";
            this.btnSend.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSend.UseCompatibleTextRendering = true;
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(127, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 36);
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
            this.btnExitJaltelin.Image = global::BellaVan.Properties.Resources.door32;
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 36);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // frm_Content_Us
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(496, 376);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frm_Content_Us";
            this.Text = "ارسال پیام";
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
