/*
 * Saves the customer form into the shared LINQ to SQL data context, either inserting a new
 * customer or updating the one loaded for editing. SaveCustomer first builds detached TblCustomer,
 * TblEmploee and TblService objects from the controls. The form's Tag then picks the path: "save"
 * inserts the customer, submits to obtain its CustomerID and then adds the driver and employee
 * rows. Otherwise a non-null TblCustomerBeforeEdit is refetched, patched field by field, and its
 * opening accounting entry is reconciled through SaveAccount. Both paths write the resulting id
 * into the form field lngCustomerID, which the final loop uses to sync location links. Every write
 * goes through clsPublic.BellaVanRepositorydbmlDataContextInstance, mostly with a SubmitChanges
 * after each step, so earlier steps stay stored if a later one throws.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;
using Telerik.WinControls.UI;
using Telerik.WinControls.Primitives;

namespace BellaVan
{
    public partial class frmCustomer
    {
        /// <summary>
        /// Returns false only when a changed customer code is rejected by
        /// clsCodeChange.ApplyCustomer in edit mode; every other path ends with true after the
        /// location sync.
        /// </summary>
        private bool SaveCustomer()
        {

            // Parent account id chosen from the account type combo; types with no mapping,
            // including "1", keep 0.
            long? AccParenID = 0;

            // Separate ifs rather than else-if, but the values are distinct so at most one
            // matches; for example "5" and "7" both give 1.
            if (cmbAccType.SelectedValue.ToString() == "2")
                AccParenID = 58;
            if (cmbAccType.SelectedValue.ToString() == "3")
                AccParenID = 59;
            if (cmbAccType.SelectedValue.ToString() == "4")
                AccParenID = 60;
            if (cmbAccType.SelectedValue.ToString() == "5")
                AccParenID = 1;
            if (cmbAccType.SelectedValue.ToString() == "6")
                AccParenID = 17;
            if (cmbAccType.SelectedValue.ToString() == "7")
                AccParenID = 1;

            // Dates are taken only when the masked text is exactly 10 characters, otherwise null.
            // Credit texts have both the Latin comma and the Arabic comma "،" removed before
            // long.Parse, so "1,250,000" is stored as 1250000, and an empty box gives 0.
            // CustomerTypeCode 1 marks this main row, unlike the code 2 used for the extra rows
            // below.
            TblCustomer TblCustomer = new TblCustomer
            {
                AccID = clsAcc.MaxAccID(),
                AccParentID = AccParenID,
                RelationID = 1,

                Recycle = false,
                Active = true,
                CustomerCod = long.Parse(txtCustomerCod.Text),
                CustomerName = txtCustomerName.Text,
                CustomerMob = txtMob.Text,
                Description = txtDescription.Text,
                CustomerTel = txtTel.Text,
                CustomerAddress = txtAddress.Text,
                CustomerNationalCod = txtNationalCod.Text,
                CustomerPostalCod = txtPostalCod.Text,
                IdentityID = byte.Parse(cmbsex.SelectedValue.ToString()),
                CustomerAccType = int.Parse(cmbAccType.SelectedValue.ToString()),
                CustomerAliasName = txtAliasName.Text,
                WebSite = txtWebSite.Text,
                Email = txtEmail.Text,
                Codes = txtCodes.Text,
                Date3 = mskDate3.Text.Length == 10 ? mskDate3.English_Date : (DateTime?)null,
                Date4 = mskDate4.Text.Length == 10 ? mskDate4.English_Date : (DateTime?)null,
                BirthDay = mskBirthDay.Text.Length == 10 ? mskBirthDay.English_Date : (DateTime?)null,
                DateOfMarried = mskMarriedDate.Text.Length == 10 ? mskMarriedDate.English_Date : (DateTime?)null,
                CreditWithCheck = !string.IsNullOrEmpty(txtTotalCreditWithCheck.Text) ? long.Parse(txtTotalCreditWithCheck.Text.Replace(",", "").Replace("،", "")) : 0,
                CreditWithoutCheck = !string.IsNullOrEmpty(txtTotalCreditWithOutCheck.Text) ? long.Parse(txtTotalCreditWithOutCheck.Text.Replace(",", "").Replace("،", "")) : 0,
                SettlementAccount1 = chkSettlementAccount1.Checked,
                SettlementAccount2 = chkSettlementAccount2.Checked,
                SettlementAccount3 = chkSettlementAccount3.Checked,
                SettlementAccount4 = chkSettlementAccount4.Checked,
                SettlementAccount5 = chkSettlementAccount5.Checked,
                SettlementAccount6 = chkSettlementAccount6.Checked,
                SettlementAccount7 = chkSettlementAccount7.Checked,
                Favorites = txtFavorites.Text,
                AccountNumber = txtAccountNumber.Text,
                CustomerParentID = lngParentId,
                CustomerTypeCode = 1,
                CustomerType = (byte)cmbCustomerType.SelectedIndex,
                LevelID = cmbLevel.SelectedValue != null ? int.Parse(cmbLevel.SelectedValue.ToString()) : 1,
                TurnID = cmbTurn.SelectedValue != null ? int.Parse(cmbTurn.SelectedValue.ToString()) : 1,
                StoreID = clsPublic.StoreId
            };

            // Built on every save even when chkIsEmploee is unchecked, so all numeric boxes must
            // hold parseable text. A maximum delay of "0" is stored as 1, and TypeOfWorkTime is 0
            // when optWorkOfDay is checked, else 1.
            TblEmploee TblEmploee = new TblEmploee
            {
                IsActive = chkIsEmploee.Checked,
                CoAbsence = decimal.Parse(txtCoAbsence.Text),
                CoDelay = decimal.Parse(txtCoDelay.Text),
                CoHoliday = decimal.Parse(txtCoHoliday.Text),
                CoNightWork = decimal.Parse(txtCoNightWork.Text),
                CoOverTime = decimal.Parse(txtCoOverTime.Text),
                InsuranceCode = long.Parse(txtInsuranceCode.Text),
                MaxHoursOfDelay = decimal.Parse(txtMaxHoursOfDelay.Text == "0" ? "1" : txtMaxHoursOfDelay.Text),
                MethodOfSalaryID = cmbMethodOfSalary.SelectedValue != null ? int.Parse(cmbMethodOfSalary.SelectedValue.ToString()) : 2,
                OverTimePrice = decimal.Parse(txtOverTimePrice.Text),
                Password = txtPassword.Text,
                PeronalCode = txtPeronalCode.Text,
                Salary = decimal.Parse(txtSalary.Text),
                TypeOfWorkTime = (byte)(optWorkOfDay.Checked ? 0 : 1),
                CustomerID = lngCustomerID,
                DateEnd = mskEmploeeEndDate.Text.Length != 10 ? (DateTime?)null : mskEmploeeEndDate.English_Date,
                DateStart = mskEmploeeStartDate.Text.Length != 10 ? (DateTime?)null : mskEmploeeStartDate.English_Date,
                Description = txtEmploeeDescription.Text,
                TypeOfWorkID = cmbEmploeeTypeOfWorks.SelectedValue != null ? byte.Parse(cmbEmploeeTypeOfWorks.SelectedValue.ToString()) : (byte)2,
            };


            // The plate number joins the four plate controls with single spaces, so "12", "X",
            // "345" and "67" become "12 X 345 67"; an empty model box gives 0.
            TblService TblService = new TblService
            {
                CarID = cmbCar.SelectedValue != null ? int.Parse(cmbCar.SelectedValue.ToString()) : 0,
                CarModel = int.Parse(string.IsNullOrEmpty(txtCarModel.Text) ? "0" : txtCarModel.Text),
                CarNumber = txtPelaqPart1.Text + " " + cmbPelaqPart2.Text + " " + txtPelaqPart3.Text + " " + txtPelaqPart4.Text,
                CertificateNumber = txtCertificate.Text,
                ChassisNumber = txtChassisNumber.Text,
                ColorID = cmbCarColor.SelectedValue != null ? int.Parse(cmbCarColor.SelectedValue.ToString()) : 0,
                CustomerID = lngCustomerID,
                EndDate = mskDriverEndDate.English_Date,
                IsActive = chkIsDriver.Checked,
                StartDate = mskDriverStartDate.English_Date,
                Description = txtDriverDescription.Text,
            };
            // Tag "save" means a new customer; any other tag falls to the edit branch, which needs
            // TblCustomerBeforeEdit.
            if (Tag.ToString() == "save")
            {

                // The customer is submitted on its own first, because its generated CustomerID is
                // needed by every row that follows.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                    .InsertOnSubmit(TblCustomer);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                // After SubmitChanges the inserted entity carries its database id, which becomes
                // the form's current customer id.
                lngCustomerID = TblCustomer.CustomerID;

                // The employee and service objects were built with the old lngCustomerID, so they
                // are repointed at the new id before insertion.
                TblEmploee.CustomerID = TblService.CustomerID = lngCustomerID;

                // Driver and employee rows are inserted only when their checkboxes are set;
                // unchecked tabs leave no rows.
                if (chkIsDriver.Checked)
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblServices
                        .InsertOnSubmit(TblService);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                if (chkIsEmploee.Checked)
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmploees
                       .InsertOnSubmit(TblEmploee);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }

                #region حساب های جداگانه
                // Account type "1" also creates two child customer rows linked to the new customer
                // through CustomerParentID and CustomerJoinParentID.
                if (cmbAccType.SelectedValue.ToString() == "1")
                {
                    // Child row under parent account 12, with its code taken from
                    // clsAcc.MaxAccCod(12) and the customer name plus a fixed suffix.
                    TblCustomer = new TblCustomer
                    {
                        AccMainCod = 3,
                        AccID = clsAcc.MaxAccID(),
                        AccParentID = 12,
                        RelationID = 1,

                        Recycle = false,
                        Active = true,
                        CustomerCod = clsAcc.MaxAccCod(12),
                        CustomerName = txtCustomerName.Text + " - حساب ها و اسناد دریافتنی تجاری",
                        IdentityID = 7,
                        CustomerAccType = int.Parse(cmbAccType.SelectedValue.ToString()),
                        CustomerParentID = lngCustomerID,
                        CustomerJoinParentID = lngCustomerID,
                        CustomerTypeCode = 2,
                        CustomerType = (byte)(cmbCustomerType.SelectedIndex),
                        LevelID = cmbLevel.SelectedValue != null ? int.Parse(cmbLevel.SelectedValue.ToString()) : 1,
                        TurnID = cmbTurn.SelectedValue != null ? int.Parse(cmbTurn.SelectedValue.ToString()) : 1,
                        StoreID = clsPublic.StoreId
                    };

                    // Submitted before the second row is built, so the second MaxAccID and
                    // MaxAccCod calls run after this row is stored.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                        .InsertOnSubmit(TblCustomer);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                    // Second child row, the same as the first but under parent account 23, with
                    // its own suffix and main code 1.
                    TblCustomer = new TblCustomer
                    {
                        AccMainCod = 1,
                        AccID = clsAcc.MaxAccID(),
                        AccParentID = 23,
                        RelationID = 1,

                        Recycle = false,
                        Active = true,
                        CustomerCod = clsAcc.MaxAccCod(23),
                        CustomerName = txtCustomerName.Text + " - حساب ها و اسناد پرداختنی تجاری",
                        IdentityID = 7,
                        CustomerAccType = int.Parse(cmbAccType.SelectedValue.ToString()),
                        CustomerParentID = lngCustomerID,
                        CustomerJoinParentID = lngCustomerID,
                        CustomerTypeCode = 2,
                        CustomerType = (byte)(cmbCustomerType.SelectedIndex),
                        LevelID = cmbLevel.SelectedValue != null ? int.Parse(cmbLevel.SelectedValue.ToString()) : 1,
                        TurnID = cmbTurn.SelectedValue != null ? int.Parse(cmbTurn.SelectedValue.ToString()) : 1,
                        StoreID = clsPublic.StoreId
                    };

                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers
                        .InsertOnSubmit(TblCustomer);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                #endregion
                #region حساب
                // The opening account entry for a new customer is dated now.
                SaveAccount(DateTime.Now);
                #endregion

            }
            else if (TblCustomerBeforeEdit != null)
            {
                // The stored entity is refetched before it is modified, so edits apply to a
                // current copy rather than the one loaded when the form opened.
                TblCustomerBeforeEdit = Db.Refetch(TblCustomerBeforeEdit);
                // A code change is applied through clsCodeChange first; if it refuses, nothing of
                // this save has been written yet.
                if (TblCustomerBeforeEdit.CustomerCod != TblCustomer.CustomerCod)
                    if (clsCodeChange.ApplyCustomer(TblCustomerBeforeEdit, TblCustomer.CustomerCod) == false)
                    {
                        // Focus returns to the code box so the user can correct it, and the caller
                        // sees false.
                        txtCustomerCod.Focus();
                        return false;
                    }
                // Some fields come from the detached TblCustomer and some straight from the
                // controls; both read the same inputs.
                TblCustomerBeforeEdit.CustomerType = (byte)(cmbCustomerType.SelectedIndex);
                TblCustomerBeforeEdit.CustomerName = TblCustomer.CustomerName;
                TblCustomerBeforeEdit.Description = TblCustomer.Description;
                TblCustomerBeforeEdit.CustomerEmail = TblCustomer.CustomerEmail;
                TblCustomerBeforeEdit.CustomerFaxNumber = TblCustomer.CustomerFaxNumber;
                TblCustomerBeforeEdit.CustomerTel = TblCustomer.CustomerTel;
                TblCustomerBeforeEdit.CustomerMob = TblCustomer.CustomerMob;
                TblCustomerBeforeEdit.CustomerEmail = TblCustomer.CustomerEmail;
                TblCustomerBeforeEdit.CustomerSmsCenterNumber = TblCustomer.CustomerSmsCenterNumber;
                TblCustomerBeforeEdit.CustomerWebSiteAddress = TblCustomer.CustomerWebSiteAddress;
                TblCustomerBeforeEdit.CustomerNationalCod = TblCustomer.CustomerNationalCod;
                TblCustomerBeforeEdit.CustomerAddress = TblCustomer.CustomerAddress;
                TblCustomerBeforeEdit.IdentityID = byte.Parse(cmbsex.SelectedValue.ToString());
                TblCustomerBeforeEdit.CustomerNationalCod = txtNationalCod.Text;
                TblCustomerBeforeEdit.CustomerAccType = int.Parse(cmbAccType.SelectedValue.ToString());
                TblCustomerBeforeEdit.CustomerPostalCod = txtPostalCod.Text;
                TblCustomerBeforeEdit.CustomerAliasName = txtAliasName.Text;
                TblCustomerBeforeEdit.WebSite = txtWebSite.Text;
                TblCustomerBeforeEdit.Email = txtEmail.Text;
                TblCustomerBeforeEdit.Codes = txtCodes.Text;
                TblCustomerBeforeEdit.Date3 = mskDate3.Text.Length != 10 ? (DateTime?)null : mskDate3.English_Date;
                TblCustomerBeforeEdit.Date4 = mskDate4.Text.Length != 10 ? (DateTime?)null : mskDate4.English_Date;
                TblCustomerBeforeEdit.BirthDay = mskBirthDay.Text.Length != 10 ? (DateTime?)null : mskBirthDay.English_Date;
                TblCustomerBeforeEdit.DateOfMarried = mskMarriedDate.Text.Length != 10 ? (DateTime?)null : mskMarriedDate.English_Date;
                // Unlike insert mode, the emptiness test runs on the text with separators removed,
                // so a box holding only commas also gives 0.
                TblCustomerBeforeEdit.CreditWithCheck = !string.IsNullOrEmpty(txtTotalCreditWithCheck.Text.Replace(",", "").Replace("،", "")) ? long.Parse(txtTotalCreditWithCheck.Text.Replace(",", "").Replace("،", "")) : 0;
                TblCustomerBeforeEdit.CreditWithoutCheck = !string.IsNullOrEmpty(txtTotalCreditWithOutCheck.Text.Replace(",", "").Replace("،", "")) ? long.Parse(txtTotalCreditWithOutCheck.Text.Replace(",", "").Replace("،", "")) : 0;
                TblCustomerBeforeEdit.SettlementAccount1 = chkSettlementAccount1.Checked;
                TblCustomerBeforeEdit.SettlementAccount2 = chkSettlementAccount2.Checked;
                TblCustomerBeforeEdit.SettlementAccount3 = chkSettlementAccount3.Checked;
                TblCustomerBeforeEdit.SettlementAccount4 = chkSettlementAccount4.Checked;
                TblCustomerBeforeEdit.SettlementAccount5 = chkSettlementAccount5.Checked;
                TblCustomerBeforeEdit.SettlementAccount6 = chkSettlementAccount6.Checked;
                TblCustomerBeforeEdit.SettlementAccount7 = chkSettlementAccount7.Checked;
                TblCustomerBeforeEdit.Favorites = txtFavorites.Text;
                TblCustomerBeforeEdit.AccountNumber = txtAccountNumber.Text;

                // The parent link is always overwritten with the form's current lngParentId.
                TblCustomerBeforeEdit.CustomerParentID = lngParentId;

                // The updated entity is persisted through clsCustomer rather than by a direct
                // SubmitChanges in this method.
                new clsCustomer().UpdateCustomer(TblCustomerBeforeEdit);

                lngCustomerID = TblCustomerBeforeEdit.CustomerID;
                TblEmploee.CustomerID = TblService.CustomerID = lngCustomerID;
                // Shared state in Db is reset after the update and before the account lookup on
                // the shared context.
                Db.ResetShared();
                #region حساب
                // Finds the first detail row of an account with Recycle 1 that either uses id 89
                // on either side or has this customer as a debtor or creditor with a positive
                // amount.
                var TblAccountDetail = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails
                  .Where(ccd => ccd.TblAccount.Recycle == 1
                  && (ccd.DebitID == 89 || ccd.CreditorID == 89
                  || ((ccd.DebitID == TblCustomerBeforeEdit.CustomerID && ccd.Debit > 0)
                  || (ccd.CreditorID == TblCustomerBeforeEdit.CustomerID && ccd.Creditor > 0))))
                  .FirstOrDefault();


                // A row matched only through id 89, with neither customer condition true, falls
                // through every branch below and changes nothing.
                if (TblAccountDetail != null)
                {
                    // When the customer is on the row and the nature combo is at index 0, the
                    // whole account is marked Recycle 2 and submitted at once.
                    if ((TblAccountDetail.Debit > 0 && TblAccountDetail.DebitID == TblCustomerBeforeEdit.CustomerID)
                        || (TblAccountDetail.Creditor > 0 && TblAccountDetail.CreditorID == TblCustomerBeforeEdit.CustomerID))
                    {
                        // Index 0 also differs from 1 and 2, so the debit or credit block below
                        // runs too and calls SaveAccount with the old date.
                        if (cmbMahiateHesab.SelectedIndex == 0)
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts
                                .Where(atd => atd.AccountID == TblAccountDetail.AccountID)
                                .FirstOrDefault().Recycle = 2;
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                        }
                    }

                    // Debit side: index 1 with an unchanged amount keeps the entry as is. For
                    // example, a stored debit of 5000000 and an amount box of "5,000,000" parse
                    // equal, so nothing happens; "6,000,000" differs, so the entry is replaced.
                    if (TblAccountDetail.Debit > 0 && TblAccountDetail.DebitID == TblCustomerBeforeEdit.CustomerID)
                    {
                        // Both the Arabic and Latin commas are stripped before decimal.Parse, and
                        // an empty amount box compares as 0.
                        if (cmbMahiateHesab.SelectedIndex != 1
                            || decimal.Parse(!string.IsNullOrEmpty(txtTotalAmount.Text) ? txtTotalAmount.Text.Replace("،", "").Replace(",", "") : "0") != TblAccountDetail.Debit)
                        {
                            // This Recycle 2 mark is left pending on the shared context and is not
                            // submitted here.
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts
                                .Where(atd => atd.AccountID == TblAccountDetail.AccountID)
                                .FirstOrDefault().Recycle = 2;

                            // The replacement entry keeps the old account's date rather than the
                            // current date.
                            SaveAccount(TblAccountDetail.TblAccount.AccountDate);
                        }
                    }
                    else if (TblAccountDetail.Creditor > 0 && TblAccountDetail.CreditorID == TblCustomerBeforeEdit.CustomerID)
                    {
                        // Credit side mirrors the debit side, keeping the entry only when index 2
                        // is selected and the amount equals the stored Creditor.
                        if (cmbMahiateHesab.SelectedIndex != 2
                            || decimal.Parse(!string.IsNullOrEmpty(txtTotalAmount.Text) ? txtTotalAmount.Text.Replace("،", "").Replace(",", "") : "0") != TblAccountDetail.Creditor)
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts
                                .Where(atd => atd.AccountID == TblAccountDetail.AccountID)
                                .FirstOrDefault().Recycle = 2;

                            SaveAccount(TblAccountDetail.TblAccount.AccountDate);
                        }
                    }
                }
                else
                {

                    // With no existing entry, a new one dated now is created only when a nature
                    // other than index 0 is chosen.
                    if (cmbMahiateHesab.SelectedIndex != 0)
                    {
                        SaveAccount(DateTime.Now);
                    }
                }
                #endregion

                // Existing employee and service rows are looked up by customer id to choose
                // between insert and update.
                var TblEmploee1 = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmploees.Where(wh => wh.CustomerID == lngCustomerID).FirstOrDefault();
                var TblService1 = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblServices.Where(wh => wh.CustomerID == lngCustomerID).FirstOrDefault();

                // A missing service row is inserted only when the driver box is checked.
                if (TblService1 == null && chkIsDriver.Checked)
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblServices
                        .InsertOnSubmit(TblService);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                else if (TblService1 != null)
                {
                    // An existing service row is always updated, even with the driver box cleared;
                    // IsActive then becomes false instead of the row being removed.
                    TblService1.CarID = TblService.CarID;
                    TblService1.CarModel = TblService.CarModel;
                    TblService1.CarNumber = TblService.CarNumber;
                    TblService1.CertificateNumber = TblService.CertificateNumber;
                    TblService1.ChassisNumber = TblService.ChassisNumber;
                    TblService1.ColorID = TblService.ColorID;
                    TblService1.EndDate = TblService.EndDate;
                    TblService1.IsActive = TblService.IsActive;
                    TblService1.StartDate = TblService.StartDate;
                    TblService1.Description = TblService.Description;
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }

                // Same rule for the employee row: insert only when checked, otherwise update any
                // existing row in place.
                if (TblEmploee1 == null && chkIsEmploee.Checked)
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmploees
                        .InsertOnSubmit(TblEmploee);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                else if (TblEmploee1 != null)
                {
                    // Unchecking the employee box keeps the row and stores IsActive false.
                    TblEmploee1.IsActive = TblEmploee.IsActive;
                    TblEmploee1.CoAbsence = TblEmploee.CoAbsence;
                    TblEmploee1.CoDelay = TblEmploee.CoDelay;
                    TblEmploee1.CoHoliday = TblEmploee.CoHoliday;
                    TblEmploee1.CoNightWork = TblEmploee.CoNightWork;
                    TblEmploee1.CoOverTime = TblEmploee.CoOverTime;
                    TblEmploee1.DateEnd = TblEmploee.DateEnd;
                    TblEmploee1.DateStart = TblEmploee.DateStart;
                    TblEmploee1.Description = TblEmploee.Description;
                    TblEmploee1.InsuranceCode = TblEmploee.InsuranceCode;
                    TblEmploee1.MaxHoursOfDelay = TblEmploee.MaxHoursOfDelay;
                    TblEmploee1.MethodOfSalaryID = TblEmploee.MethodOfSalaryID;
                    TblEmploee1.OverTimePrice = TblEmploee.OverTimePrice;
                    TblEmploee1.Password = TblEmploee.Password;
                    TblEmploee1.PeronalCode = TblEmploee.PeronalCode;
                    TblEmploee1.Pic = TblEmploee.Pic;
                    TblEmploee1.Salary = TblEmploee.Salary;
                    TblEmploee1.TypeOfWorkID = TblEmploee.TypeOfWorkID;
                    TblEmploee1.TypeOfWorkTime = TblEmploee.TypeOfWorkTime;
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }

            }
            // Runs after either branch, and also when neither branch ran, using whatever
            // lngCustomerID holds; each checkbox's Tag holds a location id.
            foreach (var item in flowPossetion.Controls.OfType<ObvaVo.Windows.Forms.ChekBox>())
            {
                // At most one link per customer and location is expected, so only the first match
                // is used.
                var qrtblldPossetion = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblLocationDetails
                      .Where(cc => cc.CustomerID == lngCustomerID && cc.LocationID == long.Parse(item.Tag.ToString())).FirstOrDefault();
                // A checked box with no link adds one, and each change is submitted at once.
                if (qrtblldPossetion == null && item.Checked)
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblLocationDetails.InsertOnSubmit(new TblLocationDetail
                    {
                        LocationID = int.Parse(item.Tag.ToString()),
                        CustomerID = lngCustomerID
                    });
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                else if (!item.Checked && qrtblldPossetion != null)
                {
                    // An unchecked box removes an existing link; checked boxes that already have a
                    // link and unchecked ones without a link are left alone.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblLocationDetails
                        .DeleteOnSubmit(qrtblldPossetion);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
            }
            // Reaching this point means every write in the chosen branch and every location change
            // has been submitted.
            return true;
        }
    }
}
