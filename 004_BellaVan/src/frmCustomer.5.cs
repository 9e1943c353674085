/*
 * Loads an existing person record into the customer form for editing and handles the
 * main-group/subgroup choice, the reset to a new entry, personnel-code duplicate checks and
 * disposal. CustomerProperty takes a customer either by id or from the search form's
 * TblCustomerInstance, keeps it in TblCustomerBeforeEdit, and fills the header, employee, driver,
 * general, credit, settlement, opening-balance and possession controls from it and its related
 * rows. The group radio handlers share lngParentId with LastCustomerDefine and
 * clsCustomer.MaxCustomerCod, which propose the next code under the chosen parent. They also share
 * bolShowFrmProductSearchInEditSearch and bolFirstSubGroupClick, which decide when a subgroup
 * radio event may open the search dialog.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Security.Principal;
using BellaVan.Classes;
using static BellaVan.Classes.EnumarationAccount;
using Telerik.WinControls.UI;
using System.Transactions;

#endregion

namespace BellaVan
    {
        public partial class frmCustomer : frmJaltelin
        {
            #region UDF

            /// <summary>
            /// Fills the form from one customer only when Tag parses to Edit_Mode; with
            /// lngCustomerID 0 it uses the record already held by frmSearchCustomerInstance,
            /// otherwise it loads the non-recycled customer with that id (null if none).
            /// </summary>
            private void CustomerProperty(long lngCustomerID)
            {
                // Tag names a mode (F3 stores Edit_Document, a replaced code "edit"); it is read by
                // value, since a mode may print as another of its aliases. Any other mode does nothing.
                ObvaVo.Windows.Enumaration.Document_Type mode;
                if (Enum.TryParse(Convert.ToString(this.Tag), true, out mode) && mode == ObvaVo.Windows.Enumaration.Document_Type.Edit_Mode)
                {
                    // An id of 0 skips the query, so whatever TblCustomerInstance the search form
                    // last selected is edited.
                    if (lngCustomerID != 0)
                    {
                        frmSearchCustomerInstance.TblCustomerInstance =
                            (from cid in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                             where cid.Recycle == false && cid.CustomerID == lngCustomerID
                             select cid).FirstOrDefault();
                    }

                    // If no record was found, the field filling is skipped, but the possession
                    // checkboxes and the delete button below are still updated.
                    if (frmSearchCustomerInstance.TblCustomerInstance != null)
                    {
                        // TblCustomerBeforeEdit is the record every field below reads from and the
                        // one other handlers compare against, such as the self-parent check in
                        // optSubGroup_CheckedChanged.
                        TblCustomerBeforeEdit = frmSearchCustomerInstance.TblCustomerInstance;

                        ShowParentGroup(TblCustomerBeforeEdit.CustomerParentID);
                        txtCustomerCod.Text = TblCustomerBeforeEdit.CustomerCod.ToString();
                        lblTitr.Text = "اصلاح مشخصات : " + TblCustomerBeforeEdit.CustomerName;
                        SetHeaderEditMode(true);



                        //هدر مدت فصل اشخاص و سهامداران و کد مشخصات
                        LoadCustomValues(TblCustomerBeforeEdit.CustomerID);

                        LoadCrm(TblCustomerBeforeEdit.CustomerID, TblCustomerBeforeEdit.CustomerName);
                        //مدارک همراه شخص
                        LoadPersonDocs(TblCustomerBeforeEdit.CustomerID);
                        //استخدامی
                        ClearEmploeeAndDriver();
                        // Employee and driver rows are matched on the lngCustomerID argument; the
                        // first match of each, or null, decides whether that tab is filled.
                        TblEmploee tblEmploeeInstance = (from wh in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmploees
                                                         where wh.CustomerID == lngCustomerID
                                                         select wh).FirstOrDefault();

                        TblService tblServiceInstance = (from wh in
                                                             clsPublic.BellaVanRepositorydbmlDataContextInstance
                                                             .TblServices
                                                         where wh.CustomerID == lngCustomerID
                                                         select wh).FirstOrDefault();

                        // Without an employee row, these fields keep whatever
                        // ClearEmploeeAndDriver left in them.
                        if (tblEmploeeInstance != null)
                        {
                            txtCoAbsence.Text = tblEmploeeInstance.CoAbsence.ToString();
                            txtCoDelay.Text = tblEmploeeInstance.CoDelay.ToString();
                            txtCoHoliday.Text = tblEmploeeInstance.CoHoliday.ToString();
                            txtCoNightWork.Text = tblEmploeeInstance.CoNightWork.ToString();
                            txtCoOverTime.Text = tblEmploeeInstance.CoOverTime.ToString();

                            // A null date leaves the mask control untouched; when set, both the
                            // stored English_Date and its short-date text are written so the two
                            // agree.
                            if (tblEmploeeInstance.DateEnd != null)
                            {
                                mskEmploeeEndDate.English_Date = tblEmploeeInstance.DateEnd.Value;
                                mskEmploeeEndDate.Text =
                                    tblEmploeeInstance.DateEnd.Value.ToShortDateString();
                            }

                            if (tblEmploeeInstance.DateStart != null)
                            {
                                mskEmploeeStartDate.English_Date = tblEmploeeInstance.DateStart.Value;
                                mskEmploeeStartDate.Text =
                                    tblEmploeeInstance.DateStart.Value.ToShortDateString();
                            }
                            txtEmploeeDescription.Text = tblEmploeeInstance.Description != null ? tblEmploeeInstance.Description : "";
                            txtInsuranceCode.Text = tblEmploeeInstance.InsuranceCode.ToString();
                            txtMaxHoursOfDelay.Text = tblEmploeeInstance.MaxHoursOfDelay.ToString();
                            cmbMethodOfSalary.SelectedValue = tblEmploeeInstance.MethodOfSalaryID;
                            txtOverTimePrice.Text = tblEmploeeInstance.OverTimePrice.ToString();
                            txtPassword.Text = tblEmploeeInstance.Password;
                            txtPeronalCode.Text = tblEmploeeInstance.PeronalCode;
                            txtSalary.Text = tblEmploeeInstance.Salary.ToString();
                            cmbEmploeeTypeOfWorks.SelectedValue = tblEmploeeInstance.TypeOfWorkID;

                            // Only 0 (day) and 1 (night) select a radio; any other value leaves
                            // both as they were.
                            if (tblEmploeeInstance.TypeOfWorkTime == 0)
                            {
                                optWorkOfDay.Checked = true;
                            }
                            else if (tblEmploeeInstance.TypeOfWorkTime == 1)
                            {
                                optWorkOfNight.Checked = true;
                            }

                            chkIsEmploee.Checked = tblEmploeeInstance.IsActive;
                        }

                        if (tblServiceInstance != null)
                        {
                            cmbCar.SelectedValue = tblServiceInstance.CarID;
                            txtCarModel.Text = tblServiceInstance.CarModel.ToString();
                            // CarNumber is read as four space-separated tokens, e.g. "a b c d"
                            // puts a in part 1, b as the selected item of the part-2 combo, c in
                            // part 3 and d in part 4.
                            string[] arrayNumberPelaq = tblServiceInstance.CarNumber.Split(' ');
                            txtPelaqPart1.Text = arrayNumberPelaq[0];
                            cmbPelaqPart2.SelectedItem = arrayNumberPelaq[1];
                            txtPelaqPart3.Text = arrayNumberPelaq[2];
                            txtPelaqPart4.Text = arrayNumberPelaq[3];
                            txtCertificate.Text = tblServiceInstance.CertificateNumber;
                            txtChassisNumber.Text = tblServiceInstance.ChassisNumber;
                            cmbCarColor.SelectedValue = tblServiceInstance.ColorID;

                            if (tblServiceInstance.StartDate != null)
                            {
                                mskDriverStartDate.English_Date = tblServiceInstance.StartDate.Value;
                                mskDriverStartDate.Text =
                                    tblServiceInstance.StartDate.Value.ToShortDateString();
                            }
                            if (tblServiceInstance.EndDate != null)
                            {
                                mskDriverEndDate.English_Date = tblServiceInstance.EndDate.Value;
                                mskDriverEndDate.Text =
                                    tblServiceInstance.EndDate.Value.ToShortDateString();
                            }

                            chkIsDriver.Checked = tblServiceInstance.IsActive;
                            txtDriverDescription.Text = tblServiceInstance.Description;
                        }

                        //عمومی
                        txtCustomerCod.Text = TblCustomerBeforeEdit.CustomerCod.ToString();
                        cmbAccType.SelectedValue = TblCustomerBeforeEdit.CustomerAccType;
                        cmbsex.SelectedValue = TblCustomerBeforeEdit.IdentityID;
                        txtCustomerName.Text = TblCustomerBeforeEdit.CustomerName;
                        txtAliasName.Text = TblCustomerBeforeEdit.CustomerAliasName;
                        txtMob.Text = TblCustomerBeforeEdit.CustomerMob;
                        txtFavorites.Text = TblCustomerBeforeEdit.Favorites;
                        txtAccountNumber.Text = TblCustomerBeforeEdit.AccountNumber;
                        txtDescription.Text = TblCustomerBeforeEdit.Description;

                        //مدارک شناسایی
                        txtAddress.Text = TblCustomerBeforeEdit.CustomerAddress;

                        txtWebSite.Text = TblCustomerBeforeEdit.WebSite;
                        txtEmail.Text = TblCustomerBeforeEdit.Email;
                        txtCodes.Text = TblCustomerBeforeEdit.Codes;

                        txtNationalCod.Text = TblCustomerBeforeEdit.CustomerNationalCod;
                        txtPostalCod.Text = TblCustomerBeforeEdit.CustomerPostalCod;

                        //عمومی
                        txtCustomerCod.Text = TblCustomerBeforeEdit.CustomerCod.ToString();
                        txtTel.Text = TblCustomerBeforeEdit.CustomerTel;
                        // Each optional date is copied only when present; the text is rebuilt from
                        // English_Date so it follows the current short-date format.
                        if (TblCustomerBeforeEdit.Date3 != null)
                        {
                            mskDate3.English_Date = TblCustomerBeforeEdit.Date3.Value;
                            mskDate3.Text = mskDate3.English_Date.ToShortDateString();
                        }
                        if (TblCustomerBeforeEdit.Date4 != null)
                        {
                            mskDate4.English_Date = TblCustomerBeforeEdit.Date4.Value;
                            mskDate4.Text = mskDate4.English_Date.ToShortDateString();
                        }
                        if (TblCustomerBeforeEdit.BirthDay != null)
                        {
                            mskBirthDay.English_Date = TblCustomerBeforeEdit.BirthDay.Value;
                            mskBirthDay.Text = mskBirthDay.English_Date.ToShortDateString();
                        }
                        if (TblCustomerBeforeEdit.DateOfMarried != null)
                        {
                            mskMarriedDate.English_Date = TblCustomerBeforeEdit.DateOfMarried.Value;
                            mskMarriedDate.Text = mskMarriedDate.English_Date.ToShortDateString();
                        }


                        //سطح دسترسی

                        txtTotalCreditWithCheck.Text = TblCustomerBeforeEdit.CreditWithCheck.ToString();
                        txtTotalCreditWithOutCheck.Text =
                            TblCustomerBeforeEdit.CreditWithoutCheck.ToString();

                        // The seven settlement flags map one-to-one onto the seven checkboxes.
                        chkSettlementAccount1.Checked = TblCustomerBeforeEdit.SettlementAccount1;
                        chkSettlementAccount2.Checked = TblCustomerBeforeEdit.SettlementAccount2;
                        chkSettlementAccount3.Checked = TblCustomerBeforeEdit.SettlementAccount3;
                        chkSettlementAccount4.Checked = TblCustomerBeforeEdit.SettlementAccount4;
                        chkSettlementAccount5.Checked = TblCustomerBeforeEdit.SettlementAccount5;
                        chkSettlementAccount6.Checked = TblCustomerBeforeEdit.SettlementAccount6;
                        chkSettlementAccount7.Checked = TblCustomerBeforeEdit.SettlementAccount7;

                        txtCustomerCod.Focus();
                        //اگر مانده حساب وجود داشته باشد.
                        var accd =
                            (from ccd in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails
                             where ccd.TblAccount.Recycle == 1 &&
                                   (ccd.DebitID == 89 || ccd.CreditorID == 89) && (ccd.DebitID == TblCustomerBeforeEdit.CustomerID || ccd.CreditorID == TblCustomerBeforeEdit.CustomerID)
                             select ccd).FirstOrDefault();
                        // Finds the first detail row of an account with Recycle 1 that links this
                        // customer with account 89 on either side, and shows it as an opening
                        // balance. No row, or a row whose positive amount is not on the customer's
                        // side, gives SetOpening(0, "").
                        if (accd == null)
                        {
                            SetOpening(0, "");
                        }
                        else
                        {
                            // Debit takes precedence: a row with Debit 1500000 and DebitID equal
                            // to the customer's id gives SetOpening(1, "1,500,000"), grouped with
                            // the separators of farsi_Languege_Culture. A positive Creditor on the
                            // customer's side gives mode 2 instead.
                            if (accd.Debit > 0 && accd.DebitID == TblCustomerBeforeEdit.CustomerID)
                            {
                                SetOpening(1, accd.Debit.ToString("#,#", clsPublic.farsi_Languege_Culture));
                            }
                            else if (accd.Creditor > 0 && accd.CreditorID == TblCustomerBeforeEdit.CustomerID)
                            {
                                SetOpening(2, accd.Creditor.ToString("#,#", clsPublic.farsi_Languege_Culture));
                            }
                            else
                            {
                                SetOpening(0, "");

                            }
                        }
                    }
                    // Each possession checkbox is ticked when a TblLocationDetails row pairs
                    // lngCustomerID with the location id in its Tag; every Tag must hold a number,
                    // or long.Parse throws.
                    foreach (ObvaVo.Windows.Forms.ChekBox ch in flowPossetion.Controls.OfType<ObvaVo.Windows.Forms.ChekBox>())
                    {
                        if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblLocationDetails.Where(cc => cc.CustomerID == lngCustomerID && cc.LocationID == long.Parse(ch.Tag.ToString())).FirstOrDefault() == null)
                        {
                            ch.Checked = false;
                        }
                        else
                        {
                            ch.Checked = true;
                        }
                    }
                    // Deleting becomes possible once the form is in edit mode, whether or not a
                    // record was loaded.
                    btnDeleteJaltelin.Enabled = true;
                }
            }
            #endregion
            #region Event
            /// <summary>
            /// Opens the customer search when the subgroup radio becomes checked; a chosen parent
            /// sets lngParentId and proposes the next code under it. Cancelling, picking the edited
            /// record itself, or getting no code falls back to the main group.
            /// </summary>
            private void optSubGroup_CheckedChanged(object sender, EventArgs e)
            {
                if (optSubGroup.Checked)
                {
                    // A set flag consumes exactly one checking of the radio without showing the
                    // dialog and is then cleared, so the next one opens it.
                    if (bolShowFrmProductSearchInEditSearch)
                    {
                        bolShowFrmProductSearchInEditSearch = false;
                        return; //Stop it
                    }

                    // A fresh search form replaces the shared frmSearchCustomerInstance, so
                    // CustomerProperty called with id 0 afterwards reads this selection.
                    this.frmSearchCustomerInstance = new frmSearchCustomer(false);
                    if (this.frmSearchCustomerInstance.ShowDialog(this) == DialogResult.OK)
                    {
                        if (TblCustomerBeforeEdit != null)
                        {
                            // An account cannot become its own parent; checking optMainGroup here
                            // also resets lngParentId and the code through
                            // optMainGroup_CheckedChanged.
                            if (TblCustomerBeforeEdit.CustomerID == frmSearchCustomerInstance.TblCustomerInstance.CustomerID)
                            {
                                optMainGroup.Checked = true;
                                AppMessageBox.Show("این حساب نمیتواند زیر گروه خودش باشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                        }

                        // A null selection gives parent 0, the same as a main group.
                        lngParentId = frmSearchCustomerInstance.TblCustomerInstance != null ? frmSearchCustomerInstance.TblCustomerInstance.CustomerID : 0;

                        LastCustomerDefine(); //شماره خودکار گروه پدروتعداد فرزندان

                        txtCustomerCod.Text = BellaVan.Classes.clsCustomer.MaxCustomerCod(lngParentId).ToString();
                        txtCustomerCod.Focus();
                        // An empty or "0" code means no code could be proposed under that parent,
                        // so the form reverts to the main group, whose handler writes
                        // MaxCustomerCod(0) instead.
                        if (string.IsNullOrEmpty(txtCustomerCod.Text) || txtCustomerCod.Text == "0")
                        {
                            optMainGroup.Checked = true;
                            return;
                        }
                    }
                    else
                    {
                        optMainGroup.Checked = true;

                    }
                }
            }

            /// <summary>
            /// Switching to a main group clears the parent to 0 and proposes the next top-level
            /// code.
            /// </summary>
            private void optMainGroup_CheckedChanged(object sender, EventArgs e)
            {
                if (optMainGroup.Checked)
                {
                    // Arms the flag that makes optSubGroup_Click ignore the click that will next
                    // check the subgroup radio, because that click already ran
                    // optSubGroup_CheckedChanged.
                    bolFirstSubGroupClick = true;
                    lngParentId = 0; //شماره خودکار می باید حتما باشند
                    LastCustomerDefine(); //شماره خودکار گروه پدروتعداد فرزندان

                    txtCustomerCod.Text = BellaVan.Classes.clsCustomer.MaxCustomerCod(0).ToString();
                }
            }
            #endregion

            private void cmbCustomerDocumentType_SelectedIndexChanged(object sender, EventArgs e)
            {
                // Selecting the first document type returns the form to new-entry mode: flag
                // cleared, main group checked, title chosen by program type, header out of edit
                // mode, then the cancel handler run with null event arguments.
                if (cmbCustomerDocumentType.SelectedIndex == 0)
                {
                    bolShowFrmProductSearchInEditSearch = false;
                    optMainGroup.Checked = true;
                    // Program types 3 and 4 get one title, every other type the other.
                    if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
                    {
                        lblTitr.Text = "مدیریت ادارات";
                    }
                    else
                    {
                        lblTitr.Text = "مدیریت اشخاص";
                    }
                    SetHeaderEditMode(false);
                    btnCancelJaltelin_Click(sender, null);
                }
            }

            /// <summary>
            /// Enter on the main-group radio moves straight to the code box.
            /// </summary>
            private void optMainGroup_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    txtCustomerCod.Focus();
                }
            }



            /// <summary>
            /// Clicking an unchecked radio raises CheckedChanged before Click, so the first click
            /// after optMainGroup was checked is swallowed here to avoid a second dialog. Later
            /// clicks on the already checked radio raise no CheckedChanged, so the handler is
            /// called directly to reopen the search.
            /// </summary>
            private void optSubGroup_Click(object sender, EventArgs e)
            {
                if (bolFirstSubGroupClick)
                {
                    bolFirstSubGroupClick = false;
                    return;
                }
                optSubGroup_CheckedChanged(sender, null);
            }

            private void optSubGroup_MouseDown(object sender, MouseEventArgs e)
            {
            }
            /// <summary>
            /// Closes the form by disposing it, which runs the Dispose override below.
            /// </summary>
            private void btnExitJaltelin_Click(object sender, EventArgs e)
            {
                this.Dispose();
            }




            private void txtPeronalCode_Validated(object sender, EventArgs e)
            {
            }

            /// <summary>
            /// Rejects a personnel code already held by another employee row. Empty or "0" is never
            /// checked.
            /// </summary>
            private void txtPeronalCode_Validating(object sender, CancelEventArgs e)
            {
                if (string.IsNullOrEmpty(txtPeronalCode.Text) || txtPeronalCode.Text == "0")
                {
                    return;
                }

                // When editing a record whose CustomerCod is not 0, the person's own row and
                // recycled people are excluded. Otherwise any employee row with this code counts
                // as a duplicate, recycled or not.
                // The edited person's id is read first: inside the query it was read even for a new
                // person (no TblCustomerBeforeEdit), which threw.
                long editedId = TblCustomerBeforeEdit != null && TblCustomerBeforeEdit.CustomerCod != 0 ? TblCustomerBeforeEdit.CustomerID : 0;
                // E.g. editing customer 12 whose code is not 0: a row with the same code belonging
                // to customer 12, or to a recycled customer, is ignored, while one of active
                // customer 30 is a duplicate. With no edited record, any row with the code counts.
                TblEmploee tblEmploeeInstance = (from wh in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmploees
                                                 where editedId != 0 ? wh.PeronalCode == txtPeronalCode.Text
                                                         && wh.TblCustomer.CustomerID != editedId
                                                         && wh.TblCustomer.Recycle == false : wh.PeronalCode == txtPeronalCode.Text
                                                 select wh).FirstOrDefault();
                if (tblEmploeeInstance != null)
                {
                    // The warning names the owner's identity and name through the row's
                    // TblCustomer navigation.
                    AppMessageBox.Show(string.Format("کد پرسنلی {0} قبلا برای {1} {2} ثبت شده است. و امکان تعریف مجدد آن وجود ندارد.", txtPeronalCode.Text, tblEmploeeInstance.TblCustomer.tblIdentity.IdentityName, tblEmploeeInstance.TblCustomer.CustomerName), "کد پرسنل تکراری وارد شده است", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtPeronalCode.Focus();
                    // Cancelling validation keeps focus in the box until the code is changed.
                    e.Cancel = true;
                }
            }

            /// <summary>
            /// Adds an entry to the person's accompanying documents through AddPersonDocument.
            /// </summary>
            private void btnAdd_Click(object sender, EventArgs e)
            {
                AddPersonDocument();
            }

            private void txtDescription_TextChanged(object sender, EventArgs e)
            {

            }
            private void button3_Click(object sender, EventArgs e)
            {

            }
            /// <summary>
            /// Shows the shared fingerprint form modally, owned by this form.
            /// </summary>
            private void btnFingerPrint_Click(object sender, EventArgs e)
            {
                frmEmployeeFingersInstance.ShowDialog(this);
            }

            /// <summary>
            /// Standard form disposal: the designer's components container is released only on an
            /// explicit dispose, then the base form releases its controls.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

        }
    }
