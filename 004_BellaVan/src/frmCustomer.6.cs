/*
 * Lays out the credit, settlement-day and employee tabs of the customer form, setting positions,
 * input types and event handlers.
 */
using ObvaVo.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Forms;
using SSP1126.PcPos;
using Newtonsoft.Json;
namespace BellaVan
{
    public partial class frmCustomer : frmJaltelin
    {
        /// <summary>
        /// The controls must already be constructed, since this only sets their properties, nests
        /// them and wires handlers.
        /// </summary>
        private void InitializeComponentPart3()
        {
            rpvSaghfeEtebar.ItemSize = new System.Drawing.SizeF(132F, 38F);
            rpvSaghfeEtebar.Location = new System.Drawing.Point(6, 44);
            rpvSaghfeEtebar.Size = new System.Drawing.Size(824, 448);
            rpvSaghfeEtebar.Text = "سقف اعتبار وتسویه";
            rpvSaghfeEtebar.Name = "rpvSaghfeEtebar";
            rpvSaghfeEtebar.TabIndex = 3;
            this.cardCredit.Controls.Add(this.label25);
            this.cardCredit.Controls.Add(this.txtTotalCreditWithCheck);
            this.cardCredit.Controls.Add(this.label26);
            this.cardCredit.Controls.Add(this.txtTotalCreditWithOutCheck);
            this.cardCredit.BackColor = System.Drawing.Color.White;
            this.cardCredit.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardCredit.Location = new System.Drawing.Point(10, 10);
            this.cardCredit.Title = "اعتبارات";
            this.cardCredit.Size = new System.Drawing.Size(804, 105);
            this.cardCredit.Name = "cardCredit";
            this.cardCredit.TabIndex = 0;
            // 
            // label25
            // 
            this.label25.BackColor = System.Drawing.Color.Transparent;
            this.label25.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label25.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label25.Location = new System.Drawing.Point(408, 48);
            this.label25.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label25.Size = new System.Drawing.Size(380, 20);
            this.label25.Text = "اعتبار کل با سند :";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label25.Name = "label25";
            this.label25.TabIndex = 0;
            // 
            // txtTotalCreditWithCheck
            // 
            this.txtTotalCreditWithCheck.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtTotalCreditWithCheck.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTotalCreditWithCheck.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtTotalCreditWithCheck.DisableCopyAndPaste = false;
            this.txtTotalCreditWithCheck.DisablePasteString = true;
            this.txtTotalCreditWithCheck.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtTotalCreditWithCheck.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtTotalCreditWithCheck.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTotalCreditWithCheck.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.int_32;
            this.txtTotalCreditWithCheck.Is_Require = false;
            this.txtTotalCreditWithCheck.Location = new System.Drawing.Point(408, 68);
            this.txtTotalCreditWithCheck.NullableText = "0";
            this.txtTotalCreditWithCheck.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTotalCreditWithCheck.Size = new System.Drawing.Size(380, 23);
            this.txtTotalCreditWithCheck.Text = "0";
            this.txtTotalCreditWithCheck.Name = "txtTotalCreditWithCheck";
            this.txtTotalCreditWithCheck.TabIndex = 1;
            // 
            // label26
            // 
            this.label26.BackColor = System.Drawing.Color.Transparent;
            this.label26.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label26.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label26.Location = new System.Drawing.Point(16, 48);
            this.label26.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label26.Size = new System.Drawing.Size(380, 20);
            this.label26.Text = "اعتبار بدون سند :";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label26.Name = "label26";
            this.label26.TabIndex = 2;
            // 
            // txtTotalCreditWithOutCheck
            // 
            this.txtTotalCreditWithOutCheck.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtTotalCreditWithOutCheck.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTotalCreditWithOutCheck.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtTotalCreditWithOutCheck.DisableCopyAndPaste = false;
            this.txtTotalCreditWithOutCheck.DisablePasteString = true;
            this.txtTotalCreditWithOutCheck.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtTotalCreditWithOutCheck.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtTotalCreditWithOutCheck.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTotalCreditWithOutCheck.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.int_32;
            this.txtTotalCreditWithOutCheck.Is_Require = false;
            this.txtTotalCreditWithOutCheck.Location = new System.Drawing.Point(16, 68);
            this.txtTotalCreditWithOutCheck.NullableText = "0";
            this.txtTotalCreditWithOutCheck.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTotalCreditWithOutCheck.Size = new System.Drawing.Size(380, 23);
            this.txtTotalCreditWithOutCheck.Text = "0";
            this.txtTotalCreditWithOutCheck.Name = "txtTotalCreditWithOutCheck";
            this.txtTotalCreditWithOutCheck.TabIndex = 3;
            // 
            // cardSettle
            // 
            this.cardSettle.Controls.Add(this.chkSettlementAccount1);
            this.cardSettle.Controls.Add(this.chkSettlementAccount2);
            this.cardSettle.Controls.Add(this.chkSettlementAccount3);
            this.cardSettle.Controls.Add(this.chkSettlementAccount4);
            this.cardSettle.Controls.Add(this.chkSettlementAccount5);
            this.cardSettle.Controls.Add(this.chkSettlementAccount6);
            this.cardSettle.Controls.Add(this.chkSettlementAccount7);
            this.cardSettle.BackColor = System.Drawing.Color.White;
            this.cardSettle.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardSettle.Location = new System.Drawing.Point(10, 125);
            this.cardSettle.Title = "این شخص در چه روزهایی حساب خود را تسویه میکند";
            this.cardSettle.Size = new System.Drawing.Size(804, 132);
            this.cardSettle.Name = "cardSettle";
            this.cardSettle.TabIndex = 1;
            // 
            // chkSettlementAccount1
            // 
            this.chkSettlementAccount1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkSettlementAccount1.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkSettlementAccount1.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.chkSettlementAccount1.Location = new System.Drawing.Point(604, 52);
            this.chkSettlementAccount1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkSettlementAccount1.Size = new System.Drawing.Size(184, 28);
            this.chkSettlementAccount1.Text = "شنبه";
            this.chkSettlementAccount1.UseVisualStyleBackColor = true;
            this.chkSettlementAccount1.Name = "chkSettlementAccount1";
            this.chkSettlementAccount1.TabIndex = 0;
            // 
            // chkSettlementAccount2
            // 
            this.chkSettlementAccount2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkSettlementAccount2.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkSettlementAccount2.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.chkSettlementAccount2.Location = new System.Drawing.Point(408, 52);
            this.chkSettlementAccount2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkSettlementAccount2.Size = new System.Drawing.Size(184, 28);
            this.chkSettlementAccount2.Text = "یکشنبه";
            this.chkSettlementAccount2.UseVisualStyleBackColor = true;
            this.chkSettlementAccount2.Name = "chkSettlementAccount2";
            this.chkSettlementAccount2.TabIndex = 1;
            // 
            // chkSettlementAccount3
            // 
            this.chkSettlementAccount3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkSettlementAccount3.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkSettlementAccount3.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.chkSettlementAccount3.Location = new System.Drawing.Point(212, 52);
            this.chkSettlementAccount3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkSettlementAccount3.Size = new System.Drawing.Size(184, 28);
            this.chkSettlementAccount3.Text = "دوشنبه";
            this.chkSettlementAccount3.UseVisualStyleBackColor = true;
            this.chkSettlementAccount3.Name = "chkSettlementAccount3";
            this.chkSettlementAccount3.TabIndex = 2;
            // 
            // chkSettlementAccount4
            // 
            this.chkSettlementAccount4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkSettlementAccount4.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkSettlementAccount4.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.chkSettlementAccount4.Location = new System.Drawing.Point(16, 52);
            this.chkSettlementAccount4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkSettlementAccount4.Size = new System.Drawing.Size(184, 28);
            this.chkSettlementAccount4.Text = "سه شنبه";
            this.chkSettlementAccount4.UseVisualStyleBackColor = true;
            this.chkSettlementAccount4.Name = "chkSettlementAccount4";
            this.chkSettlementAccount4.TabIndex = 3;
            // 
            // chkSettlementAccount5
            // 
            this.chkSettlementAccount5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkSettlementAccount5.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkSettlementAccount5.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.chkSettlementAccount5.Location = new System.Drawing.Point(604, 90);
            this.chkSettlementAccount5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkSettlementAccount5.Size = new System.Drawing.Size(184, 28);
            this.chkSettlementAccount5.Text = "چهارشنبه";
            this.chkSettlementAccount5.UseVisualStyleBackColor = true;
            this.chkSettlementAccount5.Name = "chkSettlementAccount5";
            this.chkSettlementAccount5.TabIndex = 4;
            // 
            // chkSettlementAccount6
            // 
            this.chkSettlementAccount6.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkSettlementAccount6.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkSettlementAccount6.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.chkSettlementAccount6.Location = new System.Drawing.Point(408, 90);
            this.chkSettlementAccount6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkSettlementAccount6.Size = new System.Drawing.Size(184, 28);
            this.chkSettlementAccount6.Text = "پنج شنبه";
            this.chkSettlementAccount6.UseVisualStyleBackColor = true;
            this.chkSettlementAccount6.Name = "chkSettlementAccount6";
            this.chkSettlementAccount6.TabIndex = 5;
            // 
            // chkSettlementAccount7
            // 
            this.chkSettlementAccount7.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkSettlementAccount7.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkSettlementAccount7.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.chkSettlementAccount7.Location = new System.Drawing.Point(212, 90);
            this.chkSettlementAccount7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkSettlementAccount7.Size = new System.Drawing.Size(184, 28);
            this.chkSettlementAccount7.Text = "جمعه";
            this.chkSettlementAccount7.UseVisualStyleBackColor = true;
            this.chkSettlementAccount7.Name = "chkSettlementAccount7";
            this.chkSettlementAccount7.TabIndex = 6;
            // 
            // radPageViewPage5
            // 
            this.radPageViewPage5.Controls.Add(this.cardEmployee);
            this.radPageViewPage5.Controls.Add(this.cardCoef);
            this.radPageViewPage5.BackColor = System.Drawing.Color.FromArgb(248, 250, 252);
            this.radPageViewPage5.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.radPageViewPage5.ItemSize = new System.Drawing.SizeF(126F, 38F);
            this.radPageViewPage5.Location = new System.Drawing.Point(6, 44);
            this.radPageViewPage5.Size = new System.Drawing.Size(824, 448);
            this.radPageViewPage5.Text = "مشخصات کارمندی";
            this.radPageViewPage5.Name = "radPageViewPage5";
            this.radPageViewPage5.TabIndex = 4;
            // 
            // cardEmployee
            // 
            this.cardEmployee.Controls.Add(this.chkIsEmploee);
            this.cardEmployee.Controls.Add(this.btnSaateKari);
            this.cardEmployee.Controls.Add(this.button2);
            this.cardEmployee.Controls.Add(this.btnFingerPrint);
            this.cardEmployee.Controls.Add(this.button3);
            this.cardEmployee.Controls.Add(this.label44);
            this.cardEmployee.Controls.Add(this.txtPeronalCode);
            this.cardEmployee.Controls.Add(this.label54);
            this.cardEmployee.Controls.Add(this.txtInsuranceCode);
            this.cardEmployee.Controls.Add(this.label50);
            this.cardEmployee.Controls.Add(this.txtPassword);
            this.cardEmployee.Controls.Add(this.label59);
            this.cardEmployee.Controls.Add(this.cmbEmploeeTypeOfWorks);
            this.cardEmployee.Controls.Add(this.label58);
            this.cardEmployee.Controls.Add(this.mskEmploeeStartDate);
            this.cardEmployee.Controls.Add(this.label57);
            this.cardEmployee.Controls.Add(this.mskEmploeeEndDate);
            this.cardEmployee.Controls.Add(this.label49);
            this.cardEmployee.Controls.Add(this.cmbMethodOfSalary);
            this.cardEmployee.Controls.Add(this.label45);
            this.cardEmployee.Controls.Add(this.txtSalary);
            this.cardEmployee.Controls.Add(this.label48);
            this.cardEmployee.Controls.Add(this.txtOverTimePrice);
            this.cardEmployee.Controls.Add(this.label56);
            this.cardEmployee.Controls.Add(this.txtMaxHoursOfDelay);
            this.cardEmployee.Controls.Add(this.lblWorkShift);
            this.cardEmployee.Controls.Add(this.optWorkOfDay);
            this.cardEmployee.Controls.Add(this.optWorkOfNight);
            this.cardEmployee.Controls.Add(this.label72);
            this.cardEmployee.Controls.Add(this.txtEmploeeDescription);
            this.cardEmployee.BackColor = System.Drawing.Color.White;
            this.cardEmployee.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardEmployee.Location = new System.Drawing.Point(10, 10);
            this.cardEmployee.Title = "اطلاعات استخدام";
            this.cardEmployee.Size = new System.Drawing.Size(804, 307);
            this.cardEmployee.Name = "cardEmployee";
            this.cardEmployee.TabIndex = 0;
            //
            // chkIsEmploee
            //
            this.chkIsEmploee.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkIsEmploee.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkIsEmploee.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.chkIsEmploee.Location = new System.Drawing.Point(528, 46);
            this.chkIsEmploee.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkIsEmploee.Size = new System.Drawing.Size(260, 28);
            this.chkIsEmploee.Text = "تعریف بعنوان کارمند";
            this.chkIsEmploee.UseVisualStyleBackColor = true;
            this.chkIsEmploee.Name = "chkIsEmploee";
            this.chkIsEmploee.TabIndex = 0;
            //
            // btnSaateKari
            //
            this.btnSaateKari.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaateKari.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaateKari.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaateKari.FlatAppearance.BorderSize = 0;
            this.btnSaateKari.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaateKari.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.btnSaateKari.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaateKari.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaateKari.Image_On_Focuse = null;
            this.btnSaateKari.Image_On_Lost_Focuse = null;
            this.btnSaateKari.Location = new System.Drawing.Point(16, 45);
            this.btnSaateKari.Size = new System.Drawing.Size(104, 30);
            this.btnSaateKari.Text = "ساعت کاری";
            this.btnSaateKari.UseVisualStyleBackColor = true;
            this.btnSaateKari.Name = "btnSaateKari";
            this.btnSaateKari.TabIndex = 4;
            //
            // button2
            //
            this.button2.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button2.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button2.FlatAppearance.BorderSize = 0;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.button2.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button2.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button2.Image_On_Focuse = null;
            this.button2.Image_On_Lost_Focuse = null;
            this.button2.Location = new System.Drawing.Point(126, 45);
            this.button2.Size = new System.Drawing.Size(104, 30);
            this.button2.Text = "اطلاعات پایه";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Name = "button2";
            this.button2.TabIndex = 3;
            //
            // btnFingerPrint
            //
            this.btnFingerPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnFingerPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnFingerPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnFingerPrint.FlatAppearance.BorderSize = 0;
            this.btnFingerPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFingerPrint.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.btnFingerPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnFingerPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnFingerPrint.Image_On_Focuse = null;
            this.btnFingerPrint.Image_On_Lost_Focuse = null;
            this.btnFingerPrint.Location = new System.Drawing.Point(236, 45);
            this.btnFingerPrint.Size = new System.Drawing.Size(104, 30);
            this.btnFingerPrint.Text = "اثر انگشت";
            this.btnFingerPrint.UseVisualStyleBackColor = true;
            this.btnFingerPrint.Name = "btnFingerPrint";
            this.btnFingerPrint.TabIndex = 2;
            this.btnFingerPrint.Click += new System.EventHandler(this.btnFingerPrint_Click);
            //
            // button3
            //
            this.button3.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button3.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button3.FlatAppearance.BorderSize = 0;
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.button3.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button3.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button3.Image_On_Focuse = null;
            this.button3.Image_On_Lost_Focuse = null;
            this.button3.Location = new System.Drawing.Point(346, 45);
            this.button3.Size = new System.Drawing.Size(104, 30);
            this.button3.Text = "مدیریت وام";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Name = "button3";
            this.button3.TabIndex = 1;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            //
            // label44
            //
            this.label44.BackColor = System.Drawing.Color.Transparent;
            this.label44.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label44.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label44.Location = new System.Drawing.Point(604, 88);
            this.label44.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label44.Size = new System.Drawing.Size(184, 20);
            this.label44.Text = "کد پرسنلی :";
            this.label44.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label44.Name = "label44";
            this.label44.TabIndex = 5;
            //
            // txtPeronalCode
            //
            this.txtPeronalCode.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtPeronalCode.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtPeronalCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPeronalCode.DisableCopyAndPaste = false;
            this.txtPeronalCode.DisablePasteString = true;
            this.txtPeronalCode.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtPeronalCode.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtPeronalCode.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtPeronalCode.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.int_64;
            this.txtPeronalCode.Is_Require = false;
            this.txtPeronalCode.Location = new System.Drawing.Point(604, 108);
            this.txtPeronalCode.NullableText = "0";
            this.txtPeronalCode.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtPeronalCode.Size = new System.Drawing.Size(184, 23);
            this.txtPeronalCode.Text = "0";
            this.txtPeronalCode.Name = "txtPeronalCode";
            this.txtPeronalCode.TabIndex = 6;
            this.txtPeronalCode.Validating += new System.ComponentModel.CancelEventHandler(this.txtPeronalCode_Validating);
            this.txtPeronalCode.Validated += new System.EventHandler(this.txtPeronalCode_Validated);
            //
            // label54
            //
            this.label54.BackColor = System.Drawing.Color.Transparent;
            this.label54.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label54.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label54.Location = new System.Drawing.Point(408, 88);
            this.label54.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label54.Size = new System.Drawing.Size(184, 20);
            this.label54.Text = "شماره بیمه :";
            this.label54.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label54.Name = "label54";
            this.label54.TabIndex = 7;
            //
            // txtInsuranceCode
            //
            this.txtInsuranceCode.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtInsuranceCode.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtInsuranceCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtInsuranceCode.DisableCopyAndPaste = false;
            this.txtInsuranceCode.DisablePasteString = true;
            this.txtInsuranceCode.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtInsuranceCode.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtInsuranceCode.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtInsuranceCode.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.int_64;
            this.txtInsuranceCode.Is_Require = false;
            this.txtInsuranceCode.Location = new System.Drawing.Point(408, 108);
            this.txtInsuranceCode.NullableText = "0";
            this.txtInsuranceCode.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtInsuranceCode.Size = new System.Drawing.Size(184, 23);
            this.txtInsuranceCode.Text = "0";
            this.txtInsuranceCode.Name = "txtInsuranceCode";
            this.txtInsuranceCode.TabIndex = 8;
            //
            // label50
            //
            this.label50.BackColor = System.Drawing.Color.Transparent;
            this.label50.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label50.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label50.Location = new System.Drawing.Point(212, 88);
            this.label50.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label50.Size = new System.Drawing.Size(184, 20);
            this.label50.Text = "رمز عبور :";
            this.label50.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label50.Name = "label50";
            this.label50.TabIndex = 9;
            //
            // txtPassword
            //
            this.txtPassword.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtPassword.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPassword.DisableCopyAndPaste = false;
            this.txtPassword.DisablePasteString = true;
            this.txtPassword.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtPassword.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtPassword.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtPassword.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.AllPersianLetter;
            this.txtPassword.Is_Require = false;
            this.txtPassword.Location = new System.Drawing.Point(212, 108);
            this.txtPassword.NullableText = "";
            this.txtPassword.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtPassword.Size = new System.Drawing.Size(184, 23);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.TabIndex = 10;
            //
            // label59
            //
            this.label59.BackColor = System.Drawing.Color.Transparent;
            this.label59.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label59.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label59.Location = new System.Drawing.Point(16, 88);
            this.label59.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label59.Size = new System.Drawing.Size(184, 20);
            this.label59.Text = "زمان کاری :";
            this.label59.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label59.Name = "label59";
            this.label59.TabIndex = 11;
            //
            // cmbEmploeeTypeOfWorks
            //
            this.cmbEmploeeTypeOfWorks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEmploeeTypeOfWorks.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cmbEmploeeTypeOfWorks.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.cmbEmploeeTypeOfWorks.FormattingEnabled = true;
            this.cmbEmploeeTypeOfWorks.Items.AddRange(new object[] {
            "ساعتی",
            "روزانه",
            "ماهانه"});
            this.cmbEmploeeTypeOfWorks.Location = new System.Drawing.Point(16, 108);
            this.cmbEmploeeTypeOfWorks.Size = new System.Drawing.Size(184, 24);
            this.cmbEmploeeTypeOfWorks.Name = "cmbEmploeeTypeOfWorks";
            this.cmbEmploeeTypeOfWorks.TabIndex = 12;
            //
            // label58
            //
            this.label58.BackColor = System.Drawing.Color.Transparent;
            this.label58.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label58.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label58.Location = new System.Drawing.Point(604, 142);
            this.label58.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label58.Size = new System.Drawing.Size(184, 20);
            this.label58.Text = "تاریخ شروع :";
            this.label58.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label58.Name = "label58";
            this.label58.TabIndex = 13;
            //
            // mskEmploeeStartDate
            //
            this.mskEmploeeStartDate.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.mskEmploeeStartDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.mskEmploeeStartDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mskEmploeeStartDate.English_Date = new System.DateTime(0L);
            this.mskEmploeeStartDate.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.mskEmploeeStartDate.Fore_Color_On_Focuse = System.Drawing.Color.FromArgb(17, 24, 39);
            this.mskEmploeeStartDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(17, 24, 39);
            this.mskEmploeeStartDate.Location = new System.Drawing.Point(604, 162);
            this.mskEmploeeStartDate.Masked = ObvaVo.Windows.Forms.Mask.Date_OnlyRealDate;
            this.mskEmploeeStartDate.Persian_Date = null;
            this.mskEmploeeStartDate.Size = new System.Drawing.Size(184, 23);
            this.mskEmploeeStartDate.Text = "13";
            this.mskEmploeeStartDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.mskEmploeeStartDate.YearForMask = 0;
            this.mskEmploeeStartDate.Name = "mskEmploeeStartDate";
            this.mskEmploeeStartDate.TabIndex = 14;
            //
            // label57
            //
            this.label57.BackColor = System.Drawing.Color.Transparent;
            this.label57.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label57.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label57.Location = new System.Drawing.Point(408, 142);
            this.label57.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label57.Size = new System.Drawing.Size(184, 20);
            this.label57.Text = "تاریخ پایان :";
            this.label57.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label57.Name = "label57";
            this.label57.TabIndex = 15;
            //
            // mskEmploeeEndDate
            //
            this.mskEmploeeEndDate.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.mskEmploeeEndDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.mskEmploeeEndDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mskEmploeeEndDate.English_Date = new System.DateTime(0L);
            this.mskEmploeeEndDate.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.mskEmploeeEndDate.Fore_Color_On_Focuse = System.Drawing.Color.FromArgb(17, 24, 39);
            this.mskEmploeeEndDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.FromArgb(17, 24, 39);
            this.mskEmploeeEndDate.Location = new System.Drawing.Point(408, 162);
            this.mskEmploeeEndDate.Masked = ObvaVo.Windows.Forms.Mask.Date_OnlyRealDate;
            this.mskEmploeeEndDate.Persian_Date = null;
            this.mskEmploeeEndDate.Size = new System.Drawing.Size(184, 23);
            this.mskEmploeeEndDate.Text = "13";
            this.mskEmploeeEndDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.mskEmploeeEndDate.YearForMask = 0;
            this.mskEmploeeEndDate.Name = "mskEmploeeEndDate";
            this.mskEmploeeEndDate.TabIndex = 16;
            //
            // label49
            //
            this.label49.BackColor = System.Drawing.Color.Transparent;
            this.label49.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label49.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label49.Location = new System.Drawing.Point(212, 142);
            this.label49.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label49.Size = new System.Drawing.Size(184, 20);
            this.label49.Text = "روش محاسبه حقوق :";
            this.label49.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label49.Name = "label49";
            this.label49.TabIndex = 17;
            //
            // cmbMethodOfSalary
            //
            this.cmbMethodOfSalary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMethodOfSalary.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cmbMethodOfSalary.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.cmbMethodOfSalary.FormattingEnabled = true;
            this.cmbMethodOfSalary.Items.AddRange(new object[] {
            "ساعتی",
            "روزانه",
            "ماهانه"});
            this.cmbMethodOfSalary.Location = new System.Drawing.Point(212, 162);
            this.cmbMethodOfSalary.Size = new System.Drawing.Size(184, 24);
            this.cmbMethodOfSalary.Name = "cmbMethodOfSalary";
            this.cmbMethodOfSalary.TabIndex = 18;
            //
            // label45
            //
            this.label45.BackColor = System.Drawing.Color.Transparent;
            this.label45.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label45.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label45.Location = new System.Drawing.Point(16, 142);
            this.label45.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label45.Size = new System.Drawing.Size(184, 20);
            this.label45.Text = "میزان حقوق :";
            this.label45.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label45.Name = "label45";
            this.label45.TabIndex = 19;
            //
            // txtSalary
            //
            this.txtSalary.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtSalary.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSalary.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSalary.DisableCopyAndPaste = false;
            this.txtSalary.DisablePasteString = true;
            this.txtSalary.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtSalary.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtSalary.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtSalary.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.int_64;
            this.txtSalary.Is_Require = false;
            this.txtSalary.Location = new System.Drawing.Point(16, 162);
            this.txtSalary.NullableText = "0";
            this.txtSalary.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtSalary.Size = new System.Drawing.Size(184, 23);
            this.txtSalary.Text = "0";
            this.txtSalary.Name = "txtSalary";
            this.txtSalary.TabIndex = 20;
            //
            // label48
            //
            this.label48.BackColor = System.Drawing.Color.Transparent;
            this.label48.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label48.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label48.Location = new System.Drawing.Point(538, 196);
            this.label48.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label48.Size = new System.Drawing.Size(250, 20);
            this.label48.Text = "مبلغ فی اضافه کاری :";
            this.label48.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label48.Name = "label48";
            this.label48.TabIndex = 21;
            //
            // txtOverTimePrice
            //
            this.txtOverTimePrice.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtOverTimePrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtOverTimePrice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtOverTimePrice.DisableCopyAndPaste = false;
            this.txtOverTimePrice.DisablePasteString = true;
            this.txtOverTimePrice.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtOverTimePrice.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtOverTimePrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtOverTimePrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.int_64;
            this.txtOverTimePrice.Is_Require = false;
            this.txtOverTimePrice.Location = new System.Drawing.Point(538, 216);
            this.txtOverTimePrice.NullableText = "0";
            this.txtOverTimePrice.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtOverTimePrice.Size = new System.Drawing.Size(250, 23);
            this.txtOverTimePrice.Text = "0";
            this.txtOverTimePrice.Name = "txtOverTimePrice";
            this.txtOverTimePrice.TabIndex = 22;
            //
            // label56
            //
            this.label56.BackColor = System.Drawing.Color.Transparent;
            this.label56.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label56.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label56.Location = new System.Drawing.Point(277, 196);
            this.label56.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label56.Size = new System.Drawing.Size(250, 20);
            this.label56.Text = "حداکثر ساعت تاخیر در ماه (ساعت) :";
            this.label56.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label56.Name = "label56";
            this.label56.TabIndex = 23;
            //
            // txtMaxHoursOfDelay
            //
            this.txtMaxHoursOfDelay.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtMaxHoursOfDelay.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtMaxHoursOfDelay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMaxHoursOfDelay.DisableCopyAndPaste = false;
            this.txtMaxHoursOfDelay.DisablePasteString = true;
            this.txtMaxHoursOfDelay.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtMaxHoursOfDelay.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtMaxHoursOfDelay.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtMaxHoursOfDelay.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.int_64;
            this.txtMaxHoursOfDelay.Is_Require = false;
            this.txtMaxHoursOfDelay.Location = new System.Drawing.Point(277, 216);
            this.txtMaxHoursOfDelay.NullableText = "0";
            this.txtMaxHoursOfDelay.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtMaxHoursOfDelay.Size = new System.Drawing.Size(250, 23);
            this.txtMaxHoursOfDelay.Text = "0";
            this.txtMaxHoursOfDelay.Name = "txtMaxHoursOfDelay";
            this.txtMaxHoursOfDelay.TabIndex = 24;
            //
            // lblWorkShift
            //
            this.lblWorkShift.BackColor = System.Drawing.Color.Transparent;
            this.lblWorkShift.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblWorkShift.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.lblWorkShift.Location = new System.Drawing.Point(16, 196);
            this.lblWorkShift.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblWorkShift.Size = new System.Drawing.Size(250, 20);
            this.lblWorkShift.Text = "شیفت کاری :";
            this.lblWorkShift.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblWorkShift.Name = "lblWorkShift";
            this.lblWorkShift.TabIndex = 25;
            //
            // optWorkOfDay
            //
            this.optWorkOfDay.Appearance = System.Windows.Forms.Appearance.Button;
            this.optWorkOfDay.BackColor = System.Drawing.Color.White;
            this.optWorkOfDay.Checked = true;
            this.optWorkOfDay.Cursor = System.Windows.Forms.Cursors.Hand;
            this.optWorkOfDay.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(203, 213, 225);
            this.optWorkOfDay.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(219, 234, 254);
            this.optWorkOfDay.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(241, 245, 249);
            this.optWorkOfDay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.optWorkOfDay.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.optWorkOfDay.ForeColor = System.Drawing.Color.FromArgb(30, 41, 59);
            this.optWorkOfDay.Location = new System.Drawing.Point(144, 216);
            this.optWorkOfDay.Size = new System.Drawing.Size(122, 24);
            this.optWorkOfDay.TabStop = true;
            this.optWorkOfDay.Text = "روزکار";
            this.optWorkOfDay.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.optWorkOfDay.UseVisualStyleBackColor = false;
            this.optWorkOfDay.Name = "optWorkOfDay";
            this.optWorkOfDay.TabIndex = 26;
            //
            // optWorkOfNight
            //
            this.optWorkOfNight.Appearance = System.Windows.Forms.Appearance.Button;
            this.optWorkOfNight.BackColor = System.Drawing.Color.White;
            this.optWorkOfNight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.optWorkOfNight.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(203, 213, 225);
            this.optWorkOfNight.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(219, 234, 254);
            this.optWorkOfNight.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(241, 245, 249);
            this.optWorkOfNight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.optWorkOfNight.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.optWorkOfNight.ForeColor = System.Drawing.Color.FromArgb(30, 41, 59);
            this.optWorkOfNight.Location = new System.Drawing.Point(16, 216);
            this.optWorkOfNight.Size = new System.Drawing.Size(122, 24);
            this.optWorkOfNight.TabStop = true;
            this.optWorkOfNight.Text = "شب کار";
            this.optWorkOfNight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.optWorkOfNight.UseVisualStyleBackColor = false;
            this.optWorkOfNight.Name = "optWorkOfNight";
            this.optWorkOfNight.TabIndex = 27;
            //
            // label72
            //
            this.label72.BackColor = System.Drawing.Color.Transparent;
            this.label72.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label72.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label72.Location = new System.Drawing.Point(16, 250);
            this.label72.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label72.Size = new System.Drawing.Size(772, 20);
            this.label72.Text = "توضیحات :";
            this.label72.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label72.Name = "label72";
            this.label72.TabIndex = 28;
            //
            // txtEmploeeDescription
            //
            this.txtEmploeeDescription.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtEmploeeDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtEmploeeDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtEmploeeDescription.DisableCopyAndPaste = false;
            this.txtEmploeeDescription.DisablePasteString = true;
            this.txtEmploeeDescription.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtEmploeeDescription.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtEmploeeDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtEmploeeDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.AllPersianLetter;
            this.txtEmploeeDescription.Is_Require = false;
            this.txtEmploeeDescription.Location = new System.Drawing.Point(16, 270);
            this.txtEmploeeDescription.NullableText = "";
            this.txtEmploeeDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtEmploeeDescription.Size = new System.Drawing.Size(772, 23);
            this.txtEmploeeDescription.Name = "txtEmploeeDescription";
            this.txtEmploeeDescription.TabIndex = 29;
            // 
            // cardCoef
            // 
            this.cardCoef.Controls.Add(this.label53);
            this.cardCoef.Controls.Add(this.txtCoAbsence);
            this.cardCoef.Controls.Add(this.label52);
            this.cardCoef.Controls.Add(this.txtCoDelay);
            this.cardCoef.Controls.Add(this.label51);
            this.cardCoef.Controls.Add(this.txtCoOverTime);
            this.cardCoef.Controls.Add(this.label47);
            this.cardCoef.Controls.Add(this.txtCoHoliday);
            this.cardCoef.Controls.Add(this.label46);
            this.cardCoef.Controls.Add(this.txtCoNightWork);
            this.cardCoef.BackColor = System.Drawing.Color.White;
            this.cardCoef.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardCoef.Location = new System.Drawing.Point(10, 327);
            this.cardCoef.Title = "ضرایب ساعت کاری";
            this.cardCoef.Size = new System.Drawing.Size(804, 105);
            this.cardCoef.Name = "cardCoef";
            this.cardCoef.TabIndex = 1;
            //
            // label53
            //
            this.label53.BackColor = System.Drawing.Color.Transparent;
            this.label53.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label53.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label53.Location = new System.Drawing.Point(644, 48);
            this.label53.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label53.Size = new System.Drawing.Size(144, 20);
            this.label53.Text = "غیبت :";
            this.label53.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label53.Name = "label53";
            this.label53.TabIndex = 0;
            //
            // txtCoAbsence
            //
            this.txtCoAbsence.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtCoAbsence.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCoAbsence.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCoAbsence.DisableCopyAndPaste = false;
            this.txtCoAbsence.DisablePasteString = true;
            this.txtCoAbsence.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtCoAbsence.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtCoAbsence.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtCoAbsence.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.int_64;
            this.txtCoAbsence.Is_Require = false;
            this.txtCoAbsence.Location = new System.Drawing.Point(644, 68);
            this.txtCoAbsence.NullableText = "0";
            this.txtCoAbsence.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCoAbsence.Size = new System.Drawing.Size(144, 23);
            this.txtCoAbsence.Text = "0";
            this.txtCoAbsence.Name = "txtCoAbsence";
            this.txtCoAbsence.TabIndex = 1;
            //
            // label52
            //
            this.label52.BackColor = System.Drawing.Color.Transparent;
            this.label52.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label52.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label52.Location = new System.Drawing.Point(487, 48);
            this.label52.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label52.Size = new System.Drawing.Size(144, 20);
            this.label52.Text = "دیرکرد :";
            this.label52.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label52.Name = "label52";
            this.label52.TabIndex = 2;
            //
            // txtCoDelay
            //
            this.txtCoDelay.Back_Color_On_Focuse = System.Drawing.Color.FromArgb(239, 246, 255);
            this.txtCoDelay.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCoDelay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCoDelay.DisableCopyAndPaste = false;
            this.txtCoDelay.DisablePasteString = true;
            this.txtCoDelay.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.txtCoDelay.ForeColor = System.Drawing.Color.FromArgb(17, 24, 39);
            this.txtCoDelay.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtCoDelay.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.int_64;
            this.txtCoDelay.Is_Require = false;
            this.txtCoDelay.Location = new System.Drawing.Point(487, 68);
            this.txtCoDelay.NullableText = "0";
            this.txtCoDelay.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCoDelay.Size = new System.Drawing.Size(144, 23);
            this.txtCoDelay.Text = "0";
            this.txtCoDelay.Name = "txtCoDelay";
            this.txtCoDelay.TabIndex = 3;
            //
            // label51
            //
            this.label51.BackColor = System.Drawing.Color.Transparent;
            this.label51.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label51.ForeColor = System.Drawing.Color.FromArgb(75, 85, 99);
            this.label51.Location = new System.Drawing.Point(330, 48);
            this.label51.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label51.Size = new System.Drawing.Size(144, 20);
            this.label51.Text = "اضافه کاری :";
        }
    }
}
