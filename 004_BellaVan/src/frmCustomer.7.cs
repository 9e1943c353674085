/*
 * Sets up the footer buttons, the header and the form's own properties, then resumes layout on the
 * form's containers. The cancel and exit buttons skip validation, so they still respond while a
 * field is invalid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmCustomer : frmJaltelin
    {
        private void InitializeComponentPart5()
        {
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.TabIndex = 1;
            //
            // btnDeleteJaltelin
            // 
            this.btnDeleteJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDeleteJaltelin.Enabled = false;
            this.btnDeleteJaltelin.FlatAppearance.BorderSize = 0;
            this.btnDeleteJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteJaltelin.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnDeleteJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Image_On_Focuse = null;
            this.btnDeleteJaltelin.Image_On_Lost_Focuse = null;
            this.btnDeleteJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(114, 41);
            this.btnDeleteJaltelin.Text = "حذف";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;

            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.TabIndex = 0;

            this.btnDeleteJaltelin.Click += new System.EventHandler(this.btnDeleteJaltelin_Click);
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(0, 11);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(5, 11, 5, 11);
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(114, 41);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.TabIndex = 2;
            //
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
            this.btnCancelJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Size = new System.Drawing.Size(114, 41);
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;

            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.TabIndex = 0;

            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            //
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(0, 11);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(5, 11, 5, 11);
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(114, 41);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.TabIndex = 3;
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
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Size = new System.Drawing.Size(114, 41);
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;

            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.TabIndex = 0;

            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            //
            // pnlFooterLine
            // 
            this.pnlFooterLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(232)))), ((int)(((byte)(240)))));
            this.pnlFooterLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFooterLine.Location = new System.Drawing.Point(0, 0);
            this.pnlFooterLine.Size = new System.Drawing.Size(860, 1);
            this.pnlFooterLine.Name = "pnlFooterLine";
            this.pnlFooterLine.TabIndex = 1;
            //
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.pnlHeaderText);
            this.pnlHeader.Controls.Add(this.lblHeaderIcon);
            this.pnlHeader.Controls.Add(this.pnlHeaderAccent);
            this.pnlHeader.Controls.Add(this.pnlHeaderLine);
            this.pnlHeader.BackColor = System.Drawing.Color.White;
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Size = new System.Drawing.Size(860, 68);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.TabIndex = 2;
            // pnlHeaderText
            this.pnlHeaderText.Controls.Add(this.lblSubTitle);
            this.pnlHeaderText.Controls.Add(this.lblTitr);
            this.pnlHeaderText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHeaderText.Location = new System.Drawing.Point(0, 0);
            this.pnlHeaderText.Padding = new System.Windows.Forms.Padding(16, 9, 0, 0);
            this.pnlHeaderText.Size = new System.Drawing.Size(796, 67);
            this.pnlHeaderText.Name = "pnlHeaderText";
            this.pnlHeaderText.TabIndex = 0;
            // lblSubTitle
            this.lblSubTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSubTitle.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblSubTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(116)))), ((int)(((byte)(139)))));
            this.lblSubTitle.Location = new System.Drawing.Point(16, 39);
            this.lblSubTitle.Size = new System.Drawing.Size(780, 20);
            this.lblSubTitle.Text = "کد و نام را وارد کنید   •   F3 جستجو و اصلاح   •   F2 ذخیره   •   Esc عملیات و خروج";
            this.lblSubTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.TabIndex = 1;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 12.75F, System.Drawing.FontStyle.Bold);
            this.lblTitr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.lblTitr.Location = new System.Drawing.Point(16, 9);
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(780, 30);
            this.lblTitr.Text = "مدیریت اشخاص";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.lblTitr.Name = "lblTitr";
            this.lblTitr.TabIndex = 0;
            // lblHeaderIcon
            this.lblHeaderIcon.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblHeaderIcon.Font = new System.Drawing.Font("Segoe MDL2 Assets", 20F);
            this.lblHeaderIcon.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))));
            this.lblHeaderIcon.Location = new System.Drawing.Point(796, 0);
            this.lblHeaderIcon.Size = new System.Drawing.Size(60, 67);
            this.lblHeaderIcon.Text = "\uE77B";
            this.lblHeaderIcon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblHeaderIcon.Name = "lblHeaderIcon";
            this.lblHeaderIcon.TabIndex = 1;
            // pnlHeaderAccent
            this.pnlHeaderAccent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))));
            this.pnlHeaderAccent.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlHeaderAccent.Location = new System.Drawing.Point(856, 0);
            this.pnlHeaderAccent.Size = new System.Drawing.Size(4, 67);
            this.pnlHeaderAccent.Name = "pnlHeaderAccent";
            this.pnlHeaderAccent.TabIndex = 2;
            // pnlHeaderLine
            this.pnlHeaderLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(232)))), ((int)(((byte)(240)))));
            this.pnlHeaderLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlHeaderLine.Location = new System.Drawing.Point(0, 67);
            this.pnlHeaderLine.Size = new System.Drawing.Size(860, 1);
            this.pnlHeaderLine.Name = "pnlHeaderLine";
            this.pnlHeaderLine.TabIndex = 3;
            //
            // frmCustomer
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(249)))));
            this.ClientSize = new System.Drawing.Size(860, 720);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.pnlFooter);
            this.Controls.Add(this.pnlHeader);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.MaximizeBox = false;
            this.Name = "frmCustomer";
            this.Tag = "save";
            this.Text = "مدیریت اشخاص";
            this.Load += new System.EventHandler(this.frmCustomer_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmCustomer_KeyDown);

            this.pnlBody.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radPageView1)).EndInit();
            this.radPageView1.ResumeLayout(false);
            this.radPageViewPage1.ResumeLayout(false);
            this.cardIdentity.ResumeLayout(false);
            this.cardContact.ResumeLayout(false);
            this.radPageViewPage2.ResumeLayout(false);
            this.cardIds.ResumeLayout(false);
            this.cardDates.ResumeLayout(false);
            this.cardNotes.ResumeLayout(false);
            this.cardOpening.ResumeLayout(false);
            this.cardLevelTurn.ResumeLayout(false);
            this.radPageViewPage3.ResumeLayout(false);
            this.cardNotify.ResumeLayout(false);
            this.rpvSaghfeEtebar.ResumeLayout(false);
            this.cardCredit.ResumeLayout(false);
            this.cardSettle.ResumeLayout(false);
            this.radPageViewPage5.ResumeLayout(false);
            this.cardEmployee.ResumeLayout(false);
            this.cardCoef.ResumeLayout(false);
            this.rpvDocument.ResumeLayout(false);
            this.flAddDocument.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.rpvDriver.ResumeLayout(false);
            this.cardDriver.ResumeLayout(false);
            this.pnlHiddenHost.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.panel3.ResumeLayout(false);
            this.cardPlacement.ResumeLayout(false);
            this.pnlFooter.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeaderText.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
