/*
 * Handles the product form's grouping choice, suggests product codes, validates the typed code and
 * adds extra barcodes to the product being edited. lngParentId holds the chosen parent's
 * ProductID, with 0 meaning main group. TblProductBeforeEdit holds the product currently open.
 * bolShowFrmProductSearchInEditSearch is a one-shot flag: code sets it before checking optSubGroup
 * itself, so optSubGroup_CheckedChanged clears it and skips the parent search dialog.
 * bolSubGroupWasChecked is recorded on mouse down or Space key down, so that clicking an already
 * checked subgroup option opens the dialog again. All reads and writes go through the shared
 * clsPublic.BellaVanRepositorydbmlDataContextInstance.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.Linq;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmProduct : frmJaltelin
    {
        private void button1_Click(object sender, EventArgs e)
        {
           

        }

        private void label10_Click(object sender, EventArgs e)
        {

        }

        private void cmbUnit1_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        private void cmbUnit2_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        private void optMainGroup_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires when the option is unchecked, so the handler acts only
            // when optMainGroup itself has just become checked. It then resets the parent to none
            // and fills the code box with clsProduct.MaxProductCod(0).
            if (optMainGroup.Checked && sender == optMainGroup)
            {
                lngParentId = 0;
                ShowProductProperty(0);
                txtProductCod.Text = clsProduct.MaxProductCod(0).ToString();
                return;
            }
        }

        private void optSubGroup_CheckedChanged(object sender, EventArgs e)
        {
           // Acts only on becoming checked. optSubGroup_MouseClick and optSubGroup_KeyUp also call
           // this handler directly with null event args, which is fine because e is never read.
           if (optSubGroup.Checked)
            {
                // Set by FillSubGroupCode and FillMainGroupCode around their own programmatic
                // checks, and by frmProduct_FormClosing. Consuming the flag here lets those checks
                // happen without a dialog popping up.
                if (bolShowFrmProductSearchInEditSearch)
                {
                    bolShowFrmProductSearchInEditSearch = false;
                    return;
                }

                frmSearchProductInstance = new frmSearchProduct();
                frmSearchProductInstance.OpenSubLists = false;
                frmSearchProductInstance.lblTitr.Text = "سرگروه (کالای بالادستی) را انتخاب نمایید";

                // Cancelling, or closing the dialog without a selection, falls back to main group.
                // Setting optMainGroup.Checked runs optMainGroup_CheckedChanged, which resets
                // lngParentId to 0 and refills the code.
                if (frmSearchProductInstance.ShowDialog(this) != DialogResult.OK || frmSearchProductInstance.TblProductInstance == null)
                {
                    optMainGroup.Checked = true;
                    return;
                }

                // ثبت کالا زیر همان کالا مجاز نیست — کالا نمی‌تواند سرگروه خودش باشد
                if (TblProductBeforeEdit != null
                    && TblProductBeforeEdit.ProductID == frmSearchProductInstance.TblProductInstance.ProductID)
                {
                    optMainGroup.Checked = true;
                    AppMessageBox.Show("این کالا نمیتواند زیر گروه خودش باشد.",
                        "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                lngParentId = frmSearchProductInstance.TblProductInstance != null
                    ? frmSearchProductInstance.TblProductInstance.ProductID
                    : 0;

                // The parent's properties are shown first, and then the code box is filled with
                // the value clsProduct.MaxProductCod returns for that parent. Focus moves to the
                // code box so the suggestion can be edited straight away.
                ShowProductProperty(lngParentId);
                txtProductCod.Text = clsProduct.MaxProductCod(lngParentId).ToString();
                txtProductCod.Focus();

                // سرگروه بدون کد زیرمجموعه ندارد — زیرگروه نباید تیک بخورد
                if (string.IsNullOrEmpty(txtProductCod.Text) || txtProductCod.Text == "0")
                {
                    optMainGroup.Checked = true;
                }
            }
           
            
        }

        private void cmbProductDocumentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 puts the form back to a fresh state: title, main group, header not in edit
            // mode. It then runs the cancel handler, passing null event args.
            if (cmbProductDocumentType.SelectedIndex == 0)
            {
                lblTitr.Text = "مدیریت کالا";
                bolShowFrmProductSearchInEditSearch = false;
                optMainGroup.Checked = true;
                SetHeaderEditMode(false);
                btnCancelJaltelin_Click(sender, null);
            }
        }

        private void cmbProductDocumentType_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
  
        }


        /// <summary>
        /// با کلید بالا (Up) روی کد کالا، کد بعدی به صورت اتوماتیک نمایش داده می‌شود.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey sees Up before the focused text box does. FillSubGroupCode returns
            // true on every path, so Up pressed in the code box is always consumed and never
            // reaches the text box.
            if (keyData == Keys.Up && txtProductCod.Focused && FillSubGroupCode())
                return true;

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// همان منطق کلید Up را روی کد نشان می‌دهد.
        /// برای گروه اصلی (None) از کدهای کالاهای بدون پدر، برای زیرگروه (سرگروه انتخاب‌شده) از کد زیرگروه‌های همان سرگروه استفاده می‌شود.
        /// </summary>
        private bool FillSubGroupCode()
        {
            long lngCurrent;
            // A failed parse leaves lngCurrent at 0. An empty or non-numeric code therefore takes
            // the main-group branch below.
            long.TryParse(txtProductCod.Text?.Trim() ?? "", out lngCurrent);

            if (lngCurrent <= 0)
            {
                FillMainGroupCode();
                return true;
            }

            // Special-type prefixes are tried first. Only when FillSpecialGroupCode declines does
            // the typed code get treated as a possible parent.
            if (FillSpecialGroupCode(txtProductCod.Text?.Trim() ?? "", lngCurrent))
                return true;

            // Finds the active product whose code equals the typed code. If several match, the
            // lowest ProductID wins. That product becomes the parent of the suggested code.
            TblProduct objLastProduct = (from p in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                         where p.ProductCod == lngCurrent && p.Recycle == (byte)1
                                         orderby p.ProductID
                                         select p).FirstOrDefault();

            if (objLastProduct == null)
            {
                System.Media.SystemSounds.Beep.Play();
                return true;
            }

            // Example: typing 101 where an active product with code 101 has ProductID 5 makes
            // lngNext equal MaxProductCod(5). lngParentId becomes 5. A result of 0 or less leaves
            // the text and grouping untouched but still consumes the key.
            long lngNext = clsProduct.MaxProductCod(objLastProduct.ProductID);
            if (lngNext <= 0)
                return true;

            lngParentId = objLastProduct.ProductID;
            if (!optSubGroup.Checked)
            {
                // The flag is raised only for the duration of the Checked assignment. This keeps
                // the subgroup handler from opening the parent search dialog here.
                bolShowFrmProductSearchInEditSearch = true;
                optSubGroup.Checked = true;
                bolShowFrmProductSearchInEditSearch = false;
            }

            // Assigned again after the programmatic check. lngParentId is therefore the found
            // product's ID regardless of what the CheckedChanged handlers raised by that check
            // did.
            lngParentId = objLastProduct.ProductID;
            txtProductCod.Text = lngNext.ToString();
            txtProductCod.SelectAll();
            return true;
        }

        /// <summary>
        /// اگر سه رقم اول کد، پیش‌شماره یک نوع کالای خاص باشد، کد بعدی آن نوع نمایش داده می‌شود.
        /// </summary>
        private bool FillSpecialGroupCode(string typed, long current)
        {
           
            // Only codes of 3 to 7 characters can carry a special prefix. Returning false hands
            // control back to FillSubGroupCode's ordinary parent lookup.
            if (typed.Length < 3 || typed.Length > 7)
                return false;

            int groupPrefix;
            // The first three characters are read as the type prefix. A non-numeric prefix, or one
            // for which ProductTypeOfPrefix returns 0, is not special. For example, typing 12345
            // tests prefix 123.
            if (!int.TryParse(typed.Substring(0, 3), out groupPrefix))
                return false;
            if (ProductTypeOfPrefix(groupPrefix) == 0)
                return false;

            // نوع 3 رقم وقتی کد آن برای کالای موجود باشد، کد بعدی نشان داده نمی‌شود
            if (typed.Length == 3 && (from p in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                      where p.ProductCod == current && p.Recycle == (byte)1
                                      select p).Any())
                return false;

            // نوع 4 تا 6 رقمی نیز همین‌طور
            if (typed.Length > 3 && typed.Length < 7 && (from p in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                         where p.ProductCod == current && p.Recycle == (byte)1
                                         select p).Any())
                return false;

            // نوع 7 رقمی فقط وقتی ادامه پیدا می‌کند که خود کد، کد خاص باشد
            if (typed.Length == 7 && !IsSpecialCode(current))
                return false;

            // Beyond this point the key counts as handled even when no next code exists. In that
            // case the user hears a beep and the text is left as typed.
            long next = NextSpecialCode(groupPrefix);
            if (next <= 0)
            {
                System.Media.SystemSounds.Beep.Play();
                return true;
            }

            txtProductCod.Text = next.ToString();
            txtProductCod.SelectAll();
            return true;
        }

        /// <summary>کد بعدی گروه اصلی (بدون پدر).</summary>
        private void FillMainGroupCode()
        {
            // When main group is not yet selected, checking it runs optMainGroup_CheckedChanged,
            // which resets the parent and fills the code itself. Otherwise the same reset is done
            // here directly, because no CheckedChanged event would fire.
            if (!optMainGroup.Checked)
            {
                bolShowFrmProductSearchInEditSearch = true;
                optMainGroup.Checked = true;
                bolShowFrmProductSearchInEditSearch = false;
            }
            else
            {
                lngParentId = 0;
                txtProductCod.Text = clsProduct.MaxProductCod(0).ToString();
            }

            txtProductCod.SelectAll();
        }

        /// <summary>آیا فرم در حالت ویرایش کالا است (نه تعریف جدید).</summary>
        private bool IsEditingProduct
        {
            // A null Tag or the value "save" means a new product. OpenProductForEdit sets Tag to
            // "edit".
            get { return Tag != null && Tag.ToString() != "save"; }
        }

        private void OpenProductForEdit(TblProduct product)
        {
            if (product == null)
                return;

            // The product is remembered as TblProductBeforeEdit. This is what lets the duplicate
            // checks below accept the product's own code, and what btnAdd_Click attaches barcodes
            // to.
            Tag = "edit";
            TblProductBeforeEdit = product;
            bolShowFrmProductSearchInEditSearch = false;
            ShowProductProperty(product.ProductID);
        }

        /// <summary>
        /// قبل از نمایش/ذخیره، بررسی می‌کند کد کالا قبلا به کالای دیگری تعلق ندارد.
        /// کدهایی که با کد سرگروه دیگری شروع می‌شوند زیرمجموعه هستند (مگر انتخاب‌شده باشند)،
        /// و برای گروه اصلی نباید با کد یک کالای ریشه شروع شوند.
        /// </summary>
        private bool CheckProductCodeBeforeSave()
        {
            long code;
            // Empty, non-numeric, zero and negative codes are all rejected before any database
            // query runs.
            if (!long.TryParse((txtProductCod.Text ?? "").Trim(), out code) || code <= 0)
            {
                AppMessageBox.Show("کد کالا معتبر نیست.",
                    "کد کالا", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtProductCod.Focus();
                return false;
            }

            // When editing, the product's own row is excluded so that re-saving it with an
            // unchanged code is not reported as a duplicate. For a new product selfId is 0, and
            // the ProductID > 0 condition below also skips any row with ID 0.
            long selfId = IsEditingProduct && TblProductBeforeEdit != null
                ? TblProductBeforeEdit.ProductID
                : 0;

            TblProduct duplicate = (from p in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                    where p.ProductCod == code && p.Recycle == (byte)1
                                          && p.ProductID > 0 && p.ProductID != selfId
                                    orderby p.ProductID
                                    select p).FirstOrDefault();

            if (duplicate != null)
            {
                AppMessageBox.Show(
                    string.Format("کد {0} قبلا به نام «{1}» تعریف شده است و کد کالا نمی‌تواند تکراری باشد.\nکد دیگری وارد کنید یا برای اصلاح، همان کالا را باز کنید.",
                        clsDigits.Convert(code.ToString()), duplicate.ProductName),
                    "کد تکراری", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtProductCod.Focus();
                txtProductCod.SelectAll();
                return false;
            }

            // The root-prefix rule applies only to main-group codes that IsSpecialCode does not
            // accept; subgroup codes are checked against their parent in txtProductCod_Validating.
            if (lngParentId == 0 && !IsSpecialCode(code))
            {
                // اگر کد با کد یک کالای ریشه شروع شود، زیرمجموعه آن است
                // و گروه اصلی محسوب نمی‌شود
                string codText = code.ToString();
                // Root codes are loaded into memory and then matched as strict text prefixes. When
                // several match, the longest numeric value wins. Example: for 10105 with roots 101
                // and 1010, both are prefixes and 1010 is reported. With no match, FirstOrDefault
                // on long gives 0, which the next test relies on.
                long rootCode = (from p in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                 where p.ParentID == 0 && p.Recycle == (byte)1
                                       && p.ProductID > 0 && p.ProductID != selfId
                                       && p.ProductCod > 100
                                 select p.ProductCod)
                    .Distinct().ToList()
                    .Where(h => h.ToString().Length < codText.Length
                                 && codText.StartsWith(h.ToString()))
                    .OrderByDescending(h => h)
                    .FirstOrDefault();

                if (rootCode != 0)
                {
                    AppMessageBox.Show(
                        string.Format("کد {0} با کد سرگروه {1} شروع می‌شود، پس زیرمجموعه آن است.\nگزینه «زیرمجموعه» را بزنید و سرگروه {1} را انتخاب کنید، یا کد دیگری برای گروه اصلی وارد کنید.",
                            clsDigits.Convert(codText), clsDigits.Convert(rootCode.ToString())),
                        "گروه اصلی", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    txtProductCod.Focus();
                    txtProductCod.SelectAll();
                    return false;
                }
            }

            return true;
        }

        private void txtProductCod_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The checks run only when the form's active control is no longer the code box.
            if (this.ActiveControl.Equals(sender))
                return;

            // برای مثال اگر کسی کد 101 را قبلا تعریف کرده است و مثال 101 را در زیر مجموعه دیگری وارد کرده بود
            // قطعا موفق به ذخیره آن نمی شود.
            // همیشه کد با پدر خودش شروع میشود . بنابراین بایستی این مقدار را چک کرد.

            if (string.IsNullOrEmpty(txtProductCod.Text) || txtProductCod.Text == "0")
                return;

            TblProduct objParentCategory;
           
            // With a parent chosen, the typed code must be strictly longer than the parent's code
            // and start with it. Example: for parent 101, 10101 passes, while both 101 and 20101
            // are rejected. e.Cancel keeps focus in the box.
            if (this.lngParentId != 0)
            {
                objParentCategory = (from cid in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                     where cid.ProductID == lngParentId
                                     select cid).FirstOrDefault();

                if (objParentCategory != null && !string.IsNullOrEmpty(txtProductCod.Text))
                {
                    // اگر کد وارد شده شروع آن با کد گروه اصلی انتخاب شده شروع نشده باشد
                    if (txtProductCod.Text.Length <= objParentCategory.ProductCod.ToString().Length ||
                        txtProductCod.Text.Substring(0, objParentCategory.ProductCod.ToString().Length) != objParentCategory.ProductCod.ToString())
                    {
                        AppMessageBox.Show("زیر مجموعه های " + objParentCategory.ProductName
                            + " باید با کد " + objParentCategory.ProductCod.ToString() + " شروع شود.",
                            "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // This lower limit matches the ProductCod > 100 filter in CheckProductCodeBeforeSave's
            // root lookup.
            if (!string.IsNullOrEmpty(txtProductCod.Text) && long.Parse(txtProductCod.Text) < 101)
            {
                AppMessageBox.Show("حداقل کد جهت تعریف کالا 101 میباشد.",
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            clsProduct clsProduct = new clsProduct();
            
            // objParentCategory is reused here to hold the product, if any, that
            // clsProduct.TblProductProperty returns for the typed code.
            objParentCategory = clsProduct.TblProductProperty(long.Parse(string.IsNullOrEmpty(txtProductCod.Text) ? "0" : txtProductCod.Text));
            if (objParentCategory == null)
                return;

            // A match that is the product already being edited is its own code and passes
            // silently.
            if (TblProductBeforeEdit == null || TblProductBeforeEdit.ProductID != objParentCategory.ProductID)
            {
                // The default button is No, so pressing Enter on the prompt keeps the user in the
                // code box rather than switching products.
                if (AppMessageBox.Show("کد " + txtProductCod.Text
                    + " قبلا به نام "+ objParentCategory.ProductName +" تعریف شده است آیا آن را اصلاح میکنید؟",
                    "کد تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                    == DialogResult.Yes)
                {
                    TblProduct existingProduct = objParentCategory;
                    // Opening the other product is posted with BeginInvoke. It therefore runs
                    // after this Validating handler and the focus change have finished, not inside
                    // them.
                    this.BeginInvoke((MethodInvoker)(() =>
                    {
                        OpenProductForEdit(existingProduct);
                        // بعد از باز شدن کالای تکراری، فوکوس روی کد می‌ماند که کاربر اصلاحش کند.
                        if (txtProductCod.CanFocus)
                            txtProductCod.Focus();
                    }));
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void cmbMojodieAvaleDore_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
 

        private void cmbProductDocumentType_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Tab are left unhandled so normal processing continues. optMainGroup is
            // focused, and then ActiveControl is set back to the combo box.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
            {
                // به گروه بندی ریشه تب می شود
                e.Handled = false;
                optMainGroup.Focus();
                this.ActiveControl = cmbProductDocumentType;
            }
        }

        private void optMainGroup_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the main-group option moves straight to the code box.
            if (e.KeyCode == Keys.Return)
            {
                txtProductCod.Focus();
            }
        }

        private void optSubGroup_MouseDown(object sender, MouseEventArgs e)
        {
            // قبل از ایونت تغییر وضعیت یادداشت می شود که آیا از قبل تیک بوده یا نه
            // تا کلیک دوباره روی گزینه زیرمجموعه که از قبل انتخاب شده،
            // پنجره انتخاب سرگروه را دوباره باز کند
            bolSubGroupWasChecked = optSubGroup.Checked;
        }

        private void optSubGroup_MouseClick(object sender, MouseEventArgs e)
        {
            if (bolSubGroupWasChecked && optSubGroup.Checked)
            {
                // گزینه از قبل انتخاب بوده؛ پنجره انتخاب سرگروه دوباره باز می شود
                bolSubGroupWasChecked = false;
                optSubGroup_CheckedChanged(sender, null);
            }
        }

        private void optSubGroup_KeyDown(object sender, KeyEventArgs e)
        {
            // با کلید فاصله هم همان رفتار کلیک موس اعمال می شود
            if (e.KeyCode == Keys.Space)
                bolSubGroupWasChecked = optSubGroup.Checked;
        }

        private void optSubGroup_KeyUp(object sender, KeyEventArgs e)
        {
            // Mirrors the mouse path. The state recorded on Space key down decides whether
            // releasing Space on an already checked option reopens the parent dialog.
            if (e.KeyCode == Keys.Space && bolSubGroupWasChecked && optSubGroup.Checked)
            {
                bolSubGroupWasChecked = false;
                optSubGroup_CheckedChanged(sender, null);
            }
        }

 

        private void frmProduct_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Raising the flag while closing makes any subgroup CheckedChanged fired during
            // teardown return at once, without opening the search dialog.
            bolShowFrmProductSearchInEditSearch = true;
        }

 
 
        private void grdSalesMan_CellBeginEdit(object sender, Telerik.WinControls.UI.GridViewCellCancelEventArgs e)
        {
            // The row-number and salesman-name columns are read-only in the grid; any edit attempt
            // on them is cancelled.
            if (e.Column.Name == "clmRowIndex" || e.Column.Name == "clmSalesManName")
            {
                e.Cancel = true;
            }
        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        private void pagUnitPrice_Paint(object sender, PaintEventArgs e)
        {

        }

        private void lblTitr_Click(object sender, EventArgs e)
        {

        }

        private void groupBox4_Enter(object sender, EventArgs e)
        {

        }

        private void radGridView2_Click(object sender, EventArgs e)
        {

        }

        private void btnAdd_Click(object sender, EventArgs e)
        {

            // Extra barcodes attach to TblProductBeforeEdit, so a product must have been opened or
            // defined first.
            if (TblProductBeforeEdit == null)
            {
                AppMessageBox.Show(".در ابتدا باید نام کالا را تعریف کنید", "شروع بارکد تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (!string.IsNullOrEmpty(txtMoreSerial.Text))
            {
                // Barcodes are compared case-insensitively by lowercasing both sides. Each typed
                // barcode is checked first against every product's main BarcodModel and then
                // against the extra barcodes already stored.
                TblProduct tbluser = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(wh => wh.BarcodModel.ToLower() == txtMoreSerial.Text.ToLower()).FirstOrDefault();
                if (tbluser != null)
                {
                    AppMessageBox.Show(string.Format("این بارکد قبلا برای {0} تعریف شده است.",tbluser.ProductName), "شروع بارکد تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtMoreSerial.Focus();
                    return;
                }

                TblMoreSerial tpm = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMoreSerials.Where(wh => wh.BarcodModel.ToLower() == txtMoreSerial.Text.ToLower()).FirstOrDefault();
                if (tpm != null)
                {
                    TblProduct tp = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(wh => wh.ProductID == tpm.ProductID).FirstOrDefault();
                    AppMessageBox.Show(string.Format("این بارکد قبلا برای {0} تعریف شده است.", tp.ProductName), "شروع بارکد تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    txtMoreSerial.Focus();
                    return;
                }

                // The barcode is stored in upper case. Example: "ab12" is saved as "AB12", and a
                // later "Ab12" is still caught by the lowercase comparison above.
                TblMoreSerial tbl = new TblMoreSerial
                {
                    BarcodModel = txtMoreSerial.Text.ToUpper(),
                    ProductID = TblProductBeforeEdit.ProductID
                };

                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMoreSerials.InsertOnSubmit(tbl);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

            }

            // The grid is reloaded even when the barcode box is empty. It shows all extra barcodes
            // of the current product.
            grdMoreSerial.DataSource = (from eh in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMoreSerials
                                        where eh.ProductID == TblProductBeforeEdit.ProductID
                                        select eh).ToList();
        }

        protected override void Dispose(bool disposing)
        {
            // The standard Windows Forms disposal pattern: the components container is released
            // only on explicit disposal, then the base form disposes itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
