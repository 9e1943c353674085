/*
 * Part of the person management form: it loads and binds the lookup lists, switches between adding
 * a new person and editing a loaded one, soft-deletes a person after checking reserved codes and
 * ledger history, writes a balancing opening account document, and lays out and paints the
 * floating accounts box. TblCustomerBeforeEdit holds the record loaded for editing and is null in
 * add mode. lngCustomerID is the ID that SaveAccount posts against, and btnCancelJaltelin_Click
 * sets both back to their add-mode values. Loading must bind cmbsex before it calls the reset,
 * because the reset picks a default identity from that list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using ObvaVo.Windows;
using Telerik.WinControls.UI;
using BellaVan.Core;
using BellaVan.Properties;
using BellaVan.Classes;
namespace BellaVan
{
    public partial class frmCustomer : frmJaltelin
    {

        #region Seapration

        /// <summary>
        /// Only selections above 0 in cmbMahiateHesab post anything. The header row is inserted and
        /// submitted first so that AccountID is filled in before the detail rows refer to it. The
        /// detail rows are queued and then saved by the second SubmitChanges at the end.
        /// </summary>
        void SaveAccount(DateTime AccountDateTimeOfDocument)
        {
            if (cmbMahiateHesab.SelectedIndex > 0)
            {

                var _clsAccount = new Classes.clsAccount();
                // The header has CustomerID 0 and Recycle 1. Recycle 1 is the same value the
                // delete checks treat as a live row. The document number comes from
                // MaxDocumentNumber at the moment the header is built.
                var addAccount = new TblAccount
                {
                    StoreID = clsPublic.StoreId,
                    AccountDate = AccountDateTimeOfDocument,
                    AccountType = 12,
                    DocumentNumber = _clsAccount.MaxDocumentNumber(),
                    CustomerID = 0,
                    Recycle = 1,
                    UserID = clsPublic.shortUserID,
                    AccountDateTimeRegister = DateTime.Now
                };
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.InsertOnSubmit(addAccount);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                Db.ResetShared();

                long xAccountID = addAccount.AccountID;
                decimal result; result = 0;
                // Both the Arabic comma and the Latin comma are stripped before parsing, so
                // "1،250,000" becomes 1250000. An empty box parses as 0. Any other non-numeric
                // text makes decimal.Parse throw before any detail row is queued.
                result = decimal.Parse(!string.IsNullOrEmpty(txtTotalAmount.Text) ? txtTotalAmount.Text.Replace("،", "").Replace(",", "") : "0");
                // Choice 1 writes two rows for the same amount. Row 1 is the debit on the customer
                // and row 2 is the matching credit. Both rows name the customer as debit side and
                // account 89 as credit side, so the document balances: for 500, the total debit is
                // 500 and the total credit is 500.
                if (cmbMahiateHesab.SelectedIndex == 1)
                {
                    var _TblAccountDetail = new TblAccountDetail
                    {
                        CashID = 0,
                        SalesManID = 1,
                        AccountID = xAccountID,
                        BankId = 0,
                        Creditor = 0,
                        CreditorID = 89, //حساب گردش
                        CustomerID = lngCustomerID,
                        Debit = result,
                        DebitID = lngCustomerID,
                        PayReceiptID = 4, //پرداخت مبلغ
                        RowIndex = 1

                    };
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.InsertOnSubmit(_TblAccountDetail);

                    _TblAccountDetail = new TblAccountDetail
                    {
                        CashID = 0,
                        SalesManID = 1,
                        AccountID = xAccountID,
                        BankId = 0,
                        Creditor = result,
                        CreditorID = 89, //حساب گردش
                        CustomerID = lngCustomerID,
                        Debit = 0,
                        DebitID = lngCustomerID,
                        PayReceiptID = 5, //دریافت مبلغ
                        RowIndex = 2
                    };

                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.InsertOnSubmit(_TblAccountDetail);

                }
                else if (cmbMahiateHesab.SelectedIndex == 2)
                {
                    var _TblAccountDetail = new TblAccountDetail
                    {
                        CashID = 0,
                        SalesManID = 1,
                        AccountID = xAccountID,
                        BankId = 0,
                        Creditor = result,
                        CreditorID = lngCustomerID,
                        CustomerID = lngCustomerID,
                        Debit = 0,
                        DebitID = 89,
                        PayReceiptID = 5,
                        RowIndex = 1

                    };
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.InsertOnSubmit(_TblAccountDetail);

                    _TblAccountDetail = new TblAccountDetail
                    {
                        CashID = 0,
                        SalesManID = 1,
                        AccountID = xAccountID,
                        BankId = 0,
                        Creditor = 0,
                        CreditorID = lngCustomerID,
                        CustomerID = lngCustomerID,
                        Debit = result,
                        DebitID = 89,
                        PayReceiptID = 4,
                        RowIndex = 2
                    };
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.InsertOnSubmit(_TblAccountDetail);

                }

                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }
        }


        #endregion
        private void radGridView1_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // Enter in the grid also comes here with a null e. That is harmless because only the
            // current row is read, not the event arguments.
            if (radGridView1.Rows != null && radGridView1.CurrentRow.Cells["clmCustomerName"].Value != null)
            {
                cmbCustomerDocumentType.SelectedIndex = (int)Enumaration.Document_Type.Edit_Document;
                // The customer ID is read from the hidden ID column as text and parsed, so the
                // cell must hold a whole number.
                CustomerProperty(long.Parse(radGridView1.CurrentRow.Cells["clmCustomerid"].Value.ToString()));
            }
        }

        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            // If the form is already in add mode, only focus moves. Otherwise the document type is
            // switched back to add, which puts the form in add mode again.
            if (cmbCustomerDocumentType.SelectedIndex == (int)Enumaration.Document_Type.Add_Document) txtCustomerCod.Focus();
            else
            {
                cmbCustomerDocumentType.SelectedIndex = (int)Enumaration.Document_Type.Add_Document;
                cmbCustomerDocumentType.Focus();
            }
            radPageView1.SelectedPage = radPageView1.Pages[0];
            LastCustomerDefine();
            // Clearing the loaded record puts the form in add mode. btnDeleteJaltelin_Click
            // returns at once while this is null.
            TblCustomerBeforeEdit = null;
            SetHeaderEditMode(false);
            lngCustomerID = 0;
            ClearCustomValues();
            ClearCrm();
            ClearPersonDocs();
            if (Program.int_Program_Type == (int)Enumaration.ProgramType.Student || Program.int_Program_Type == (int)Enumaration.ProgramType.DevelopmentCompanyEitelaf)
                lblTitr.Text = "مدیریت ادارات";
            else
                lblTitr.Text = "مدیریت اشخاص";
            // These assignment chains give every listed text box the empty string.
            txtWebSite.Text = txtEmail.Text = txtAliasName.Text = txtDescription.Text = txtTel.Text = txtMob.Text = txtCustomerName.Text = txtNationalCod.Text = txtPostalCod.Text = txtDescription.Text = txtAddress.Text = "";
            mskDate3.Text = mskDate4.Text = mskMarriedDate.Text = mskBirthDay.Text = "";
            txtFavorites.Text = txtAccountNumber.Text = txtTotalCreditWithCheck.Text = txtTotalCreditWithOutCheck.Text = "";
            chkAghsateMoavagheEmail.Checked = chkAghsateMoavagheSms.Checked = chkBargashteChekEmail.Checked = chkBargashteChekSms.Checked =
            chkFactorForoshEmail.Checked = chkFactorForoshSms.Checked = chkFactorKharidEmail.Checked = chkFactorKharidSms.Checked = chkMablagheDaryaftiEmail.Checked = chkMablagheDaryaftiSms.Checked = chkMablaghePardakhtiEmail.Checked = chkMablaghePardakhtiSms.Checked = chkMandeHesabEmail.Checked = chkMandeHesabSms.Checked =
            chkSettlementAccount1.Checked = chkSettlementAccount2.Checked = chkSettlementAccount3.Checked = chkSettlementAccount4.Checked = chkSettlementAccount5.Checked = chkSettlementAccount6.Checked = chkSettlementAccount7.Checked = false;
            ClearEmploeeAndDriver();
            txtTotalAmount.Text = "";
            // The opening balance is reset to zero with an empty text.
            SetOpening(0, "");
            // This runs after the combos are cleared. It needs cmbsex to be bound already, which
            // is why frmCustomer_Load binds cmbsex before calling this method.
            SelectDefaultIdentity();
            // Tag carries the form's mode. "save" here is a string, while the F3 path stores an
            // enum value.
            Tag = "save";
            btnDeleteJaltelin.Enabled = false;
            // The next free code is proposed under the current parent, lngParentId.
            txtCustomerCod.Text = clsCustomer.MaxCustomerCod(lngParentId).ToString();
            txtCustomerCod.Focus();
            // Checkboxes whose Tag is "1" keep their state and all others are cleared. Every
            // checkbox in the box needs a non-null Tag, or ToString throws.
            foreach (ChekBox chk in flowPossetion.Controls.OfType<ChekBox>())
            {
                if (chk.Tag.ToString() != "1")
                    chk.Checked = false;
            }
            var wasEditing = TblCustomerBeforeEdit != null;
            TblCustomerBeforeEdit = null;
            if (cmbAccType.SelectedValue != null)
            {
                // The account type code is reapplied only when the selected type has a non-zero
                // head code or a record was being edited. When the combo is not yet bound,
                // SelectedValue is null and this is skipped.
                if (wasEditing || clsCustomer.AccTypeHeadCod(Convert.ToInt32(cmbAccType.SelectedValue)) != 0) ApplyAccTypeCode(false);
            }
        }

        // The employee and driver tabs back to the designer's defaults, before the next person or a loaded one.
        private void ClearEmploeeAndDriver()
        {
            // Numeric boxes reset to "0" rather than empty, so later number parsing of these
            // fields still sees a value. Text and date boxes reset to empty.
            chkIsEmploee.Checked = chkIsDriver.Checked = false;
            txtPeronalCode.Text = txtInsuranceCode.Text = txtSalary.Text = txtOverTimePrice.Text = txtMaxHoursOfDelay.Text = txtCoAbsence.Text = txtCoDelay.Text = txtCoHoliday.Text = txtCoNightWork.Text = txtCoOverTime.Text =
            txtCarModel.Text = txtChassisNumber.Text = txtPelaqPart1.Text = txtPelaqPart3.Text = txtPelaqPart4.Text = "0";
            txtPassword.Text = txtEmploeeDescription.Text = mskEmploeeStartDate.Text = mskEmploeeEndDate.Text =
            txtCertificate.Text = txtDriverDescription.Text = mskDriverStartDate.Text = mskDriverEndDate.Text = "";
        }

        /// <summary>
        /// This picks the first real identity after the placeholder with ID 0, which
        /// frmCustomer_Load inserts at position 1. For [A, placeholder, B] the placeholder is at
        /// index 1, so index 2 (B) is chosen. For [A, placeholder] it falls back to index 0 (A). If
        /// the placeholder is the only entry, nothing is selected. If no placeholder exists,
        /// FindIndex returns -1 and index 0 is chosen.
        /// </summary>
        private void SelectDefaultIdentity()
        {
            var ids = cmbsex.DataSource as List<tblIdentity>;
            if (ids == null || ids.Count == 0) return;
            int zeroIndex = ids.FindIndex(i => i.IdentityID == 0);
            if (zeroIndex + 1 < ids.Count)
                cmbsex.SelectedIndex = zeroIndex + 1;
            else if (zeroIndex != 0)
                cmbsex.SelectedIndex = 0;
        }

        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                radGridView1_CellDoubleClick(sender, null);
        }

        private void txtCustomerName_TextChanged(object sender, EventArgs e)
        {
            UpdateOpeningCaptions();
            // The grid is filtered on the name column as the user types, so a matching person can
            // be chosen from the grid.
            clsSearchWords.Apply(radGridView1, txtCustomerName.Text, "clmCustomerName");
        }

        private void frmCustomer_KeyDown(object sender, KeyEventArgs e)
        {

            // F2 runs the same save as the save button, with a null e.
            if (e.KeyCode == Keys.F2) btnSaveJaltelin_Click(sender, null);
            if (e.KeyCode == Keys.F3)
            {
                // F3 opens the person search. Confirming it makes the chosen row the edit baseline
                // and loads its fields. Cancelling loads ID 0 instead.
                frmSearchCustomerInstance = new frmSearchCustomer(false);
                frmSearchCustomerInstance.lblTitr.Text = string.Format("نام شخص و یا حساب مورد نظر را جهت {0} انتخاب نمایید", "اصلاح و یا مشاهده مشخصات");
                if (frmSearchCustomerInstance.ShowDialog(this) == DialogResult.OK)
                {
                    Tag = Enumaration.Document_Type.Edit_Document;
                    TblCustomerBeforeEdit = frmSearchCustomerInstance.TblCustomerInstance;
                    CustomerProperty(TblCustomerBeforeEdit.CustomerID);
                }
                else CustomerProperty(0);
                return;
            }
        }

        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            // Deletion only applies to a person loaded for editing.
            if (TblCustomerBeforeEdit == null) return;
            // CustomerID 1 and any code below 100 are treated as reserved and are never recycled.
            if (TblCustomerBeforeEdit.CustomerID == 1 || TblCustomerBeforeEdit.CustomerCod < 100)
            {
                AppMessageBox.Show("از این نام بابت  " + TblCustomerBeforeEdit.CustomerName + " استفاده میشود و قابل حذف نمیباشد.", "حذف کد رزرو شده", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            else
            {
                // Only live rows whose CustomerParentID points at this person are collected. When
                // none match, nothing is recycled and the method goes straight to resetting the
                // form.
                var tcSearch = clsPublic.BellaVanRepositorydbmlDataContextInstance
                    .TblCustomers.Where(cp => cp.Recycle == false && cp.CustomerParentID > 0 && cp.CustomerParentID == TblCustomerBeforeEdit.CustomerID).ToList();
                if (tcSearch.Count() > 0)
                {
                    // A child with AccParentID equal to this person and CustomerAccType 0 blocks
                    // deletion until that child is removed first.
                    if (tcSearch.Where(tc => tc.AccParentID == TblCustomerBeforeEdit.CustomerID && tc.CustomerAccType == 0).ToList().Count() > 0)
                    {
                        AppMessageBox.Show("زیر مجموعه این کد حساب تعریف شده و جهت حذف این حساب باید در ابتدا زیر مجموعه ها را حذف نمایید.", "حذف حساب دارای زیر مجموعه", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // The No button is the default, so pressing Enter does not delete.
                    if (AppMessageBox.Show("آیا  " + txtCustomerName.Text + " از سیستم حذف شود؟ ", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        return;
                    // The lambda returns false on the first child with history, and Db.Save's
                    // result decides what happens next. The parent is marked recycled and
                    // submitted before the children are checked.
                    if (!Db.Save(() =>
                           {
                               // The record is refetched before Recycle is set so that the change
                               // applies to the current copy of the row rather than the one loaded
                               // earlier.
                               TblCustomerBeforeEdit = Db.Refetch(TblCustomerBeforeEdit);
                               TblCustomerBeforeEdit.Recycle = true;
                               clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                               foreach (var item in tcSearch)
                               {
                                   // A child counts as having history if any invoice, any account,
                                   // or any account detail on a live account mentions it with
                                   // Recycle 1, on either the debit or the credit side. Each such
                                   // case shows the same message and stops.
                                   if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(wh => wh.CustomerID == item.CustomerID && wh.Recycle == 1).FirstOrDefault() == null)
                                   {
                                       if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.Where(wh => wh.CustomerID == item.CustomerID && wh.Recycle == 1).FirstOrDefault() == null)
                                       {
                                           if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.Where(id => id.TblAccount.Recycle == 1 && (id.DebitID == item.CustomerID || id.CreditorID == item.CustomerID)).FirstOrDefault() == null) item.Recycle = true;
                                           else { AppMessageBox.Show("این حساب در دفاتر سابقه دارد و امکان حذف آن وجود ندارد.", "حذف حساب", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); return false; }
                                       }
                                       else { AppMessageBox.Show("این حساب در دفاتر سابقه دارد و امکان حذف آن وجود ندارد.", "حذف حساب", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); return false; }
                                   }
                                   else { AppMessageBox.Show("این حساب در دفاتر سابقه دارد و امکان حذف آن وجود ندارد.", "حذف حساب", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); return false; }
                                   // Each child that passes is submitted on its own.
                                   clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                               }
                               return true;
                           }))
                    {
                        // On failure the baseline is reloaded, so the form shows the stored state,
                        // and the form is not reset.
                        TblCustomerBeforeEdit = Db.Refetch(TblCustomerBeforeEdit);
                        return;
                    }
                }
            }
            btnCancelJaltelin_Click(sender, null);
        }

        private void frmCustomer_Load(object sender, EventArgs e)
        {
            // Any change to TblCustomer elsewhere refreshes the last-defined person display on
            // this form.
            AppEvents.Subscribe(this, changed => LastCustomerDefine(), typeof(TblCustomer));
            radPageView1.SelectedPage = radPageView1.Pages[0];
            // The Student and DevelopmentCompanyEitelaf program types turn the form into an office
            // form. Five tabs are removed and the labels are reworded.
            if (Program.int_Program_Type == (int)Enumaration.ProgramType.Student || Program.int_Program_Type == (int)Enumaration.ProgramType.DevelopmentCompanyEitelaf)
            {
                radPageView1.Pages.Remove(radPageViewPage2);
                radPageView1.Pages.Remove(radPageViewPage3);
                radPageView1.Pages.Remove(rpvDocument);
                radPageView1.Pages.Remove(radPageViewPage5);
                radPageView1.Pages.Remove(rpvSaghfeEtebar);
                ApplyOfficeLayout();
                lblTitr.Text = "مدیریت ادارات";
                radPageViewPage1.Text = "مشخصات اداره";
                label1.Text = label1.Text.Replace("شخص", "اداره");
                label2.Text = label2.Text.Replace("شخص", "اداره");
            }
            else
            {
                lblTitr.Text = "مدیریت اشخاص";
            }
            // Only the GroupTicket and Transportation types keep the driver tab, and they lose the
            // credit limit tab. Every other type loses the driver tab.
            if ((Program.int_Program_Type == (int)Enumaration.ProgramType.GroupTicket) || (Program.int_Program_Type == (int)Enumaration.ProgramType.Transportation))
            {
                radPageView1.Pages.Remove(rpvSaghfeEtebar);
            }
            else
            {
                radPageView1.Pages.Remove(rpvDriver);
            }
            AddCrmTab();
            cmbMahiateHesab.SelectedIndex = cmbCustomerDocumentType.SelectedIndex = 0;
            optMainGroup.Checked = true;
            cmbLevel.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblLevels.ToList();
            cmbLevel.ValueMember = "LevelID";
            cmbLevel.DisplayMember = "LevelName";
            var lstArchiveTitle = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblArchiveTitles.OrderBy(od => od.ArchiveTitleName).ToList();
            // A placeholder with ID 0 sits at the top of the document type list, so "nothing
            // chosen" has a value of its own.
            lstArchiveTitle.Insert(0, new TblArchiveTitle { ArchiveTitleID = 0, ArchiveTitleName = "نوع مدرک را انتخاب نمایید." });
            cmbDocumentType.DataSource = lstArchiveTitle;
            cmbDocumentType.DisplayMember = "ArchiveTitleName";
            cmbDocumentType.ValueMember = "ArchiveTitleID";
            cmbTurn.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblTurns.ToList();
            cmbTurn.DisplayMember = "TurnName";
            cmbTurn.ValueMember = "TurnID";
            cmbEmploeeTypeOfWorks.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmploeeTypeOfWorks.ToList();
            cmbEmploeeTypeOfWorks.DisplayMember = "TypeOfWorkName";
            cmbEmploeeTypeOfWorks.ValueMember = "TypeOfWorkID";
            cmbMethodOfSalary.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMethodOfSalaries.ToList();
            cmbMethodOfSalary.DisplayMember = "MethodOfSalaryName";
            cmbMethodOfSalary.ValueMember = "MethodOfSalaryID";

            var lstCar = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCars.OrderBy(od => od.CarName).ToList();
            // The "new" entry goes at position 1, after the first sorted car, or at 0 when the
            // list is empty. The same is done for colors and identities below.
            lstCar.Insert(Math.Min(1, lstCar.Count), new TblCar { CarName = " ** جدید ** ", CarID = 0, CompanyID = 0 });
            cmbCar.DataSource = lstCar;
            cmbCar.DisplayMember = "CarName";
            cmbCar.ValueMember = "CarID";

            var lstColor = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblColors.OrderBy(od => od.ColorName).ToList();
            lstColor.Insert(Math.Min(1, lstColor.Count), new TblColor { ColorName = " ** جدید ** ", ColorID = 0 });
            cmbCarColor.DataSource = lstColor;
            cmbCarColor.DisplayMember = "ColorName";
            cmbCarColor.ValueMember = "ColorID";

            var lstidentity = clsPublic.BellaVanRepositorydbmlDataContextInstance.tblIdentities.OrderBy(od => od.IdentityName).ToList();
            lstidentity.Insert(Math.Min(1, lstidentity.Count), new tblIdentity { IdentityName = " ** جدید ** ", IdentityID = 0 });
            cmbsex.DataSource = lstidentity;
            cmbsex.ValueMember = "IdentityID";
            cmbsex.DisplayMember = "IdentityName";
            // The reset runs after cmbsex is bound, so it can select an identity. It runs before
            // cmbAccType is bound, so its account type step sees no selection and skips.
            btnCancelJaltelin_Click(sender, null);
            cmbAccType.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomerAccTypes.ToList();
            cmbAccType.DisplayMember = "CustomerAccTypeName";
            cmbAccType.ValueMember = "CustomerAccTypeID";
            LastCustomerDefine();
            cmbAccType.Focus();
            // These handlers are attached only after the initial setup, so the binding and reset
            // above run without them. ApplyAccTypeCode(false) below then applies the first account
            // type once.
            cmbAccType.SelectionChangeCommitted += (a, b) => ApplyAccTypeCode(true);
            txtOpeningDebt.TextChanged += (a, b) => OpeningBoxChanged(true);
            txtOpeningCredit.TextChanged += (a, b) => OpeningBoxChanged(false);
            UpdateOpeningCaptions();

            ApplyAccTypeCode(false);
            cmbCustomerType.SelectedIndex = (int)enCustomerType.ctHaghighi;
            LoadLocationChips();
            InitCustomization();
        }

        /// <summary>سطر موقعیت جغرافیایی (آدرس + حساب‌های شناور) در کارت اطلاعات</summary>
        void PlaceLocationRow()
        {
            // The address, its label, the floating accounts label and the accounts box are all
            // stretched from txtMob.Left to txtAddress.Right. For 20 and 420 each gets a width of
            // 400. The box sits directly under label41, which is pinned at a top of 102, with a
            // fixed height of 66.
            int left = txtMob.Left;
            int right = txtAddress.Right;
            txtAddress.SetBounds(left, txtAddress.Top, right - left, txtAddress.Height);
            label5.SetBounds(left, label5.Top, right - left, label5.Height);
            label41.SetBounds(left, 102, right - left, label41.Height);
            flowPossetion.SetBounds(left, label41.Bottom, right - left, 66);
        }

        /// <summary>سبک حساب‌های شناور: کادر یکدست مثل فیلدها داخل کارت،
        /// تغییر عنوان به "حساب‌های شناور"</summary>
        void StyleLocationBox()
        {
            label41.Text = "حساب‌های شناور :";
            // کادر دور عنصر: حاشیه ظریف + سایهٔ نرم
            var r = flowPossetion.Bounds;
            flowPossetion.BorderStyle = BorderStyle.None;
            flowPossetion.BackColor = Color.White;
            flowPossetion.FlowDirection = FlowDirection.LeftToRight;
            flowPossetion.WrapContents = true;
            flowPossetion.Padding = new Padding(4);
            // The box is shrunk by 2 on every side, and the card's paint handler grows it back by
            // 2. For bounds 10,100,400×66 the control becomes 12,102,396×62, and the frame is
            // drawn at 10,100,400×66 so it surrounds the control.
            flowPossetion.Bounds = Rectangle.Inflate(r, -2, -2);

            cardPersonKind.Paint += (s, pe) =>
            {
                // Nothing is drawn while the box is hidden or has been moved to another parent, so
                // the frame never appears without its box.
                if (!flowPossetion.Visible || flowPossetion.Parent != cardPersonKind) return;
                var box = Rectangle.Inflate(flowPossetion.Bounds, 2, 2);
                pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // The half-pixel offset and the width and height reduced by 1 put the 1.25 pen on
                // pixel centres. For the frame above the path is 10.5,100.5,399×65 with a corner
                // radius of 10. The shadow is drawn first, then the white fill, then the border on
                // top.
                using (var path = LoginPaint.RoundedRect(new RectangleF(box.X + .5f, box.Y + .5f, box.Width - 1, box.Height - 1), 10f))
                {
                    LoginPaint.DrawFieldShadow(pe.Graphics, new RectangleF(box.X + .5f, box.Y + .5f, box.Width - 1, box.Height - 1), 10f);
                    using (var bg = new SolidBrush(Color.White)) pe.Graphics.FillPath(bg, path);
                    using (var pen = new Pen(LoginPaint.FieldBorder, 1.25f))
                        pe.Graphics.DrawPath(pen, path);
                }
            };
        }
    }
}
