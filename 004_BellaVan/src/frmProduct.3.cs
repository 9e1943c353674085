/*
 * Resets the product form to a blank new-entry state, and validates and saves a product. The
 * cancel handler clears every input, adapts captions to the program type, picks the next product
 * code and reloads the salesman grid. The save handler runs its checks in order and stops at the
 * first failure. It then writes the product inside Db.Save and attaches currency prices, the stuff
 * id and custom values to the saved id. It reuses the cancel handler to clear the form and finally
 * copies the chosen image into the application's image folder.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
    public partial class frmProduct : frmJaltelin
    {
        /// <summary>
        /// Also runs after a successful save, so whatever it resets decides the state the user sees
        /// after saving.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            txtBarcodProduct.Text = txtPointOfOrder.Text = "";
            txtStuffId.Text = "";
            lblLastProduct.Text = clsProductInstance.LastProductDefine(0);
            // Clearing the instances alone leaves the name and code boxes showing old text, so
            // they are blanked separately.
            ucCustomerSelect1.TblCustomerInstance =
            ucCustomerSelect2.TblCustomerInstance = null;
            ucCustomerSelect1.txtCustomerName.Text = ucCustomerSelect1.txtCustomerCod.Text =
            ucCustomerSelect2.txtCustomerName.Text = ucCustomerSelect2.txtCustomerCod.Text = string.Empty;
            radPageView1.SelectedPage = radPageView1.Pages[0];
            // Without a before-edit product, the next save is treated as a new product and the
            // duplicate-name check uses id 0.
            TblProductBeforeEdit = null;
            image_UserControl1.ImagePath = null;
            image_UserControl1.MainImage = null;
            cmbMojodieAvaleDore.SelectedIndex = 0;
            lblTotalMojodieAvaleDore.Text = "0";
            btnDeleteJaltelin.Enabled = false;
            ClearCustomValues();  // فیلدهای سفارشی را پاک کن
            // For program types 3 and 4, service cards are placed and captions on the form, the
            // property page and the basic card have one word replaced.
            if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
            {
                PlaceServiceAccountCards();
                Text = Text.Replace("کالا", "خدمت");
                lblTitr.Text = "مدیریت خدمت - جستجو و اصلاح مشخصات F3";
                pagProductProperty.Text = "مشخصات خدمت";
                foreach (Control item in pagProductProperty.Controls)
                {
                    item.Text = item.Text.Replace("کالا", "خدمت");
                }

                foreach (Control item in cardBasic.Controls)
                {
                    item.Text = item.Text.Replace("کالا", "خدمت");
                }
            }
            else
            {
                lblTitr.Text = "مدیریت کالا - جستجو و اصلاح مشخصات F3";
            }

            SetHeaderEditMode(false);
            RefreshProductList();
            txtProductSerial.Text = txtProductName.Text = "";
            mnuPercent.Value = 0;
            txtSinglePrice.Text = txtCooperationUnitPrice.Text = txtMajorUnitPrice.Text =
            txtAgencyUnitPrice.Text = txtProductDiscountAmount.Text = txtUnitPriceAddInSales.Text = "0";
            ResetProductCurrency();
            ResetPriceUnit(true);
            txtModelStart.Text = "";
            txtProductDiscountAmount.Text = "0";
            txtProductDiscountAmountPercent.Value = 0;
            // Marks the form as being in save mode rather than edit mode.
            Tag = "save";
            txtProductSerial.Focus();
            // A main-group product gets the next code at the top level (parent 0); otherwise the
            // code is computed under lngParentId.
            if (optMainGroup.Checked == true)
            {
                txtProductCod.Text = clsProduct.MaxProductCod(0).ToString();
            }
            else
            {
                txtProductCod.Text = clsProduct.MaxProductCod(lngParentId).ToString();
            }

            ApplySpecialCode(false);
            ResetOpeningStock();
            // Lists salesmen ordered by name, leaving out ids of 0 or below.
            grdSalesMan.DataSource = System.Linq.Queryable.Where(System.Linq.Queryable.OrderBy(clsPublic
            .BellaVanRepositorydbmlDataContextInstance.TblSalesMans,
            od => od.SalesManName), sid => sid.SalesManID > 0).ToList();
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // Runs before any check, so the checks see the normalized price unit.
            NormalizePriceUnitForSave();

            if (string.IsNullOrEmpty(txtProductCod.Text) ||
                txtProductCod.Text == "0")
            {
                txtProductSerial.Focus();
                AppMessageBox.Show("وارد کردن کد کالا الزامیست.", "کد کالا وارد نشده است", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (!CheckProductCodeBeforeSave())
            {
                return;
            }

            if (string.IsNullOrEmpty(txtProductName.Text))
            {
                txtProductSerial.Focus();
                AppMessageBox.Show("وارد کردن نام کالا الزامیست.", "نام کالا وارد نشده است", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (!ValidateCustomFields())
            {
                return;
            }

            if (!CheckOpeningStockBeforeSave())
            {
                return;
            }

            // With no opening quantity the amount is 0. With quantities that sum to zero it
            // becomes 1, so quantities 5 and -5 give 1 and a single 3 gives 3.
            decimal TotalAmount = OpeningHasAnyQuantity ? OpeningTotalQuantity != decimal.Zero ? OpeningTotalQuantity
                                                        : decimal.One
                                                        : decimal.Zero;
            decimal TotalUnitPrice = OpeningTotalAmount;

            // اگر نام کالا تکراری باشد
            // اگر ویرایش کالای قبلی نباشد
            if (clsPublic
                .BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(pn => pn.Recycle == 1 && pn.ProductName == txtProductName.Text && pn.ProductID != (TblProductBeforeEdit != null ? TblProductBeforeEdit.ProductID : 0)).FirstOrDefault() != null
                && !IsEditingProduct)
            {
                AppMessageBox.Show("این نام قبلا تعریف شده و امکان تعریف مجدد آن وجود نداد.", "نام تکراری", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            clsCurrency.ProductPrices productPrices;
            if (!PrepareProductCurrencyForSave(out productPrices))
            {
                return;
            }

            string stuffId;
            if (!CheckStuffIdBeforeSave(out stuffId))
            {
                return;
            }

            // When the save inside Db.Save fails, the currency boxes are refilled from the
            // prepared prices and the before-edit product is reloaded, so the user can retry.
            if (!Db.Save(delegate { SaveProduct(TotalAmount, TotalUnitPrice); }))
            {
                RestoreProductCurrencyBoxes(productPrices);
                TblProductBeforeEdit = Db.Refetch(TblProductBeforeEdit);
                return;
            }

            // These writes happen outside Db.Save and use the id held in _lastSavedProductId after
            // the save.
            SaveProductCurrency(_lastSavedProductId, productPrices);
            clsProductStuffId.Set(_lastSavedProductId, stuffId);
            SaveCustomValues(_lastSavedProductId);

            // Read before the cancel handler, which sets ImagePath to null.
            string imagePath = image_UserControl1.ImagePath;
            btnCancelJaltelin_Click(sender, null);

            // Called after the form has been reset.
            Db.ResetShared();
            string imageDirectory = System.Windows.Forms.Application.StartupPath + @"\Images\ProductImage";
            if (!System.IO.Directory.Exists(imageDirectory))
            {
                System.IO.Directory.CreateDirectory(imageDirectory);
            }

            if (!string.IsNullOrEmpty(imagePath))
            {
                string imageFileName = System.IO.Path.Combine(imageDirectory, System.IO.Path.GetFileName(imagePath));
                try
                {
                    // Copying is skipped when the source already is the target path, compared
                    // case-insensitively. Otherwise an existing file with the same name is
                    // overwritten.
                    if (!string.Equals(System.IO.Path.GetFullPath(imagePath), System.IO.Path.GetFullPath(imageFileName), StringComparison.OrdinalIgnoreCase))
                    {
                        System.IO.File.Copy(imagePath, imageFileName, true);
                    }
                }
                catch (Exception ex)
                {
                    // By this point the product is already saved, so a failed copy is logged and
                    // reported but nothing is rolled back.
                    clsErrorLog.Write(ex, "کپی عکس کالا");
                    AppMessageBox.Show("کالا ذخیره شد ولی عکس آن در پوشه برنامه کپی نشد:\n" + ex.Message, "عکس کالا", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
        }
    }
}
