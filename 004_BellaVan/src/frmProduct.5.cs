/*
 * Handles the event logic of the product (or service) definition form: deleting a product,
 * filtering the product grid by name and technical serial, loading and laying out the form,
 * filling the editor from a chosen product, validating the serial box and handling keyboard
 * shortcuts. Deletion is a soft delete. It runs only after three reference checks and a
 * confirmation, inside a delegate passed to BellaVan.Core.Db.Save, and then resets the form
 * through btnCancelJaltelin_Click. ShowProductProperty is the central loader. It resolves
 * TblProductBeforeEdit from an id, switches the main/sub group options while the flag
 * bolShowFrmProductSearchInEditSearch blocks re-entry, rebinds the product grid and, in edit mode,
 * copies the stored fields into the controls. The F3 shortcut opens the product search dialog and
 * either opens the chosen product for editing or clears the form with ShowProductProperty(0).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Telerik.WinControls.UI;
using Telerik.WinControls.Data;
using Telerik.WinControls;
using ObvaVo.Windows.Forms;
using System.Data.Linq;
using ObvaVo;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmProduct : frmJaltelin
    {
        #region [| Jaltelin Events |]

        /// <summary>
        /// Deletion goes ahead only when four conditions hold: the product has no line on an
        /// invoice whose Recycle is 1, no other row with Recycle 1 names it as parent, it has no
        /// serial detail under a serial header with Recycle 1, and the user answers Yes. Each
        /// failed check shows a warning and returns before the database is touched.
        /// </summary>
        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            // Only invoices with Recycle == 1 are counted, so lines on invoices with any other
            // Recycle value do not block the delete.
            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(p => p.ProductID == TblProductBeforeEdit.ProductID && p.TblInvoice.Recycle == 1).FirstOrDefault() != null)
            {
                AppMessageBox.Show("این نام در دفاتر سابقه دارد و امکان حذف آن وجود ندارد.", "اخطار", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            else if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(p => p.ParentID == TblProductBeforeEdit.ProductID && p.ProductID != TblProductBeforeEdit.ProductID && p.Recycle == 1).Count() > 0)
            {
                // Reached when another active row has this product as its ParentID. The check
                // excludes the product's own row, so a row whose ParentID equals its own ProductID
                // does not count as its child.
                AppMessageBox.Show("این نام دارای زیر مجموعه میباشد و امکان حذف آن وجود ندارد.", "اخطار", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // بررسی اینکه آیا این کالا دارای سریال است یا خیر 
            else if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.Where(p => p.TblSerialMain.Recycle == 1 && p.ProductID == TblProductBeforeEdit.ProductID).Count() > 0)
            {
                // Reached when serial detail lines for this product exist under a serial header
                // whose Recycle is 1.
                AppMessageBox.Show("این نام دارای سریال میباشد و امکان حذف آن وجود ندارد.", "اخطار", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            else if (AppMessageBox.Show("آیا " + TblProductBeforeEdit.ProductName + " از سیستم حذف شود؟ ", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                // The confirmation uses Button2 (No) as its default, so pressing Enter on the
                // dialog cancels the delete.
                return;
            }


            // When Save returns false, the entity is refetched so the form's copy matches the
            // stored row rather than the Recycle value set inside the delegate. The method then
            // returns without resetting the form.
            if (!BellaVan.Core.Db.Save(delegate ()
            {
                // Refetching before the change applies the update to the current stored row, not
                // to the copy loaded when the product was opened.
                TblProductBeforeEdit = BellaVan.Core.Db.Refetch<TblProduct>(TblProductBeforeEdit);
                // Marks as deleted (Recycle = 3) — does NOT physically delete the row.
                TblProductBeforeEdit.Recycle = 3;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

            }))
            {
                TblProductBeforeEdit = BellaVan.Core.Db.Refetch<TblProduct>(TblProductBeforeEdit);
                return;
            }

            // On success the cancel handler is called with the original sender and a null
            // EventArgs to return the form to its empty state.
            btnCancelJaltelin_Click(sender, null);
        }
        #endregion
        #region [| private void txtProductSerial_TextChanged(object sender, EventArgs e) |]
        /// <summary>
        /// Rebuilds grid filtering from both the name box and the serial box on every change, so
        /// the result always reflects both texts and not only the box that changed.
        /// </summary>
        private void txtProductSerial_TextChanged(object sender, EventArgs e)
        {
            // Clearing first stops descriptors from earlier keystrokes from piling up on the grid.
            radGridView1.FilterDescriptors.Clear();

            var nameFilter = clsSearchWords.BuildFilter(txtProductName.Text, new string[] { "clmProductName" });
            var serialFilter = clsSearchWords.BuildFilter(txtProductSerial.Text, new string[] { "clmProductSerial" });

            // When BuildFilter yields null for both texts, filtering is turned off so the grid
            // shows every bound row.
            if (nameFilter == null && serialFilter == null)
            {
                radGridView1.EnableFiltering = false;
                return;
            }

            // The filters are joined with OR. For example, name "abc" and serial "12" show rows
            // whose name matches "abc" together with rows whose serial matches "12".
            radGridView1.FilterDescriptors.LogicalOperator = FilterLogicalOperator.Or;
            if (nameFilter != null) radGridView1.FilterDescriptors.Add(nameFilter);
            if (serialFilter != null) radGridView1.FilterDescriptors.Add(serialFilter);
            radGridView1.EnableFiltering = true;
        }
        #endregion

        #region [| protected override void OnShown(EventArgs e) |]
        /// <summary>
        /// This runs after frmProduct_Load, so it overrides the optMainGroup focus set there and
        /// leaves the cursor in the product code box. The DesignMode and CanFocus checks stop it
        /// from acting in the designer or on a box that cannot take focus.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // در اینجا فوکوس را در زمان لود فرم اجرا می کنیم
            // جهت جلو گیری از بروز خطا باید باردی فرم در دسترس باشد
            if (!this.DesignMode && txtProductCod.CanFocus)
            {
                this.ActiveControl = txtProductCod;
                txtProductCod.Focus();
            }
        }
        #endregion
        #region private void frmProduct_Load(object sender, EventArgs e)
        private void frmProduct_Load(object sender, EventArgs e)
        {
            // Registers OnProductsChanged for TblProduct change notifications, with this form
            // passed as the subscriber.
            BellaVan.Core.AppEvents.Subscribe(this, OnProductsChanged, typeof(TblProduct));

            // Layout/scaling first, once, in a controlled order
            FitToScreen();
            SetupProductCurrency();
            EnableResponsiveLayout();

            // Service mode: visual reorganization for services
            if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
            {
                // Program types 3 and 4 take the service path: the account cards are placed, three
                // pages are removed, the form is shortened and the wording of captions is changed.
                PlaceServiceAccountCards();
                // Remove tabs not meaningful for services
                radPageView1.Pages.Remove(pagSerial);
                radPageView1.Pages.Remove(pagUnitPrice);
                // After this removal the height shrinks by panel3's height plus any extra height
                // pagProductProperty has beyond cardBasic.Bottom + GridCols + the entry customer
                // group + TabRowTolerance. Math.Max keeps that extra from going negative and
                // growing the form.
                radPageView1.Pages.Remove(pagVisitor);
                // Shorten the form when the properties tab is empty (service mode)
                this.Height -= panel3.Height + Math.Max(0, pagProductProperty.Height - (cardBasic.Bottom + GridCols + grpCustomerIdEntry.Height + TabRowTolerance));
                // Wording: ("کالا" → "خدمت").
                this.Text = this.Text.Replace("کالا", "خدمت");
                lblTitr.Text = "مدیریت خدمت - جستجو و اصلاح مشخصات F3";
                pagProductProperty.Text = "مشخصات خدمت";
                // Replacing the word in the captions of the direct child controls of both
                // containers covers labels not set one by one above. Nested controls are not
                // visited.
                foreach (Control c in pagProductProperty.Controls) c.Text = c.Text.Replace("کالا", "خدمت");
                foreach (Control c in cardBasic.Controls) c.Text = c.Text.Replace("کالا", "خدمت");
            }
            this.ActiveControl = optMainGroup;
            optMainGroup.Focus();
            // The factory selection panel is shown or hidden by the
            // clsOption.SelectFactroyInProductDefine setting.
            pnlSelectFactroyInProductDefine.Visible = clsOption.SelectFactroyInProductDefine;

            // UnitCountSafe decides how many unit levels show. A value of 1 hides both the second
            // and third unit panels, 2 hides only the third, and any other value leaves all three
            // visible.
            if (UnitCountSafe == 1)
            {
                pnlUnit2_Unit.Visible = pnlUnit3_Unit.Visible = false;
                pnlUnit2.Visible = pnlUnit3.Visible = false;
            }
            else if (UnitCountSafe == 2)
            {
                pnlUnit3_Unit.Visible = false;
                pnlUnit3.Visible = false;
            }


            cmbProductDocumentType.SelectedIndex = 0;
            // Calls the main group option handler directly with a null EventArgs, so its effects
            // apply at load without a user click.
            optMainGroup_CheckedChanged(sender, null);
            // نمایش کد آخرین کالای تعریف شده در رده اصلی
            lblLastProduct.Text = clsProductInstance.LastProductDefine(0);
            this.radPageView1.SelectedPage = radPageView1.Pages[0];
            cmbProductType.DataSource = clsProduct.ProductTypeList();
            cmbProductType.ValueMember = "ProductTypeID";
            cmbProductType.DisplayMember = "ProductTypeName";
            // The chained assignment sets both the document type combo and the factory type combo
            // to their first entry.
            cmbProductDocumentType.SelectedIndex = cmbProductFactoryType.SelectedIndex = 0;



            cmbMojodieAvaleDore.SelectedIndex = 0;

            cmbProductType.SelectedIndex = 0;

            // Lists salesmen with an id above 0, ordered by name. ShowProductProperty later
            // matches these rows by clmSalesManId to fill in commission cells, so this grid must
            // be bound before a product is shown.
            this.grdSalesMan.DataSource = (from od in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans orderby od.SalesManName where od.SalesManID > 0 select od).ToList();

            #region Dim ProductFactoryTypeList()
            // cmbProductType is bound again here. After load, the combo holds the list from
            // clsProductReport.ProductFactoryTypeList, and selection 0 refers to that list.
            cmbProductType.DataSource = BellaVan.Classes.clsProductReport.ProductFactoryTypeList();
            cmbProductType.ValueMember = "ProductTypeID";
            cmbProductType.DisplayMember = "ProductTypeName";
            cmbProductType.SelectedIndex = 0;
            #endregion

            #region ListDataFactory()
            // Factories are listed by name. ucProductGroupSelect1_Leave reads
            // cmbFactory.SelectedValue as an int to filter the grid.
            this.cmbFactory.DataSource = (from fn in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories orderby fn.FactoryName select fn).ToList();
            this.cmbFactory.DisplayMember = "FactoryName";
            this.cmbFactory.ValueMember = "FactoryID";
            #endregion

            #region ListDataUnit()

            // Three separate queries give each unit combo its own list object.
            this.cmbUnit1.DataSource = (from od in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUnits orderby od.UnitName select od).ToList();
            this.cmbUnit2.DataSource = (from od in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUnits orderby od.UnitName select od).ToList();
            this.cmbUnit3.DataSource = (from od in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUnits orderby od.UnitName select od).ToList();

            this.cmbUnit1.DisplayMember = "UnitName";
            this.cmbUnit1.ValueMember = "UnitID";
            this.cmbUnit2.DisplayMember = "UnitName";
            this.cmbUnit2.ValueMember = "UnitID";
            this.cmbUnit3.DisplayMember = "UnitName";
            this.cmbUnit3.ValueMember = "UnitID";
            // Only the first unit combo gets a default selection here; the other two keep their
            // bound state until a product is loaded.
            this.cmbUnit1.SelectedIndex = 0;
            #endregion

            this.radPageView1.SelectedPage = radPageView1.Pages[0];


            // The entry and exit customer groups are visible only for program types 3 and 4, the
            // same service condition used above.
            grpCustomerIdExit.Visible = grpCustomerIdEntry.Visible = (Program.int_Program_Type == 3 || Program.int_Program_Type == 4);

            // Unit captions and customization run last, after every combo is bound and the unit
            // panels have been hidden.
            UpdateUnitCaptions(sender, e);
            ApplyCustomizationOnLoad();
        }

        #endregion

        #region [| private void ucProductGroupSelect1_Leave(object sender, EventArgs e) |]
        /// <summary>
        /// When a group is chosen, the grid lists the non-group products of that group and of the
        /// factory selected in cmbFactory, ordered by name and then serial. Unlike the lists in
        /// ShowProductProperty, this query does not filter on Recycle or showInList.
        /// </summary>
        private void ucProductGroupSelect1_Leave(object sender, EventArgs e)
        {
            if (ucProductGroupSelect1.TblProductInstance != null)
            {
                radGridView1.DataSource = (from od in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                           where od.FactoryID == Convert.ToInt32(cmbFactory.SelectedValue.ToString())
                                           && od.GroupID == ucProductGroupSelect1.TblProductInstance.GroupID && od.IsGroup == false
                                           orderby od.ProductName, od.ProductSerial
                                           select od).ToList();
            }
        }
        #endregion

        #region [| private void txtProductSerial_KeyDown(object sender, KeyEventArgs e) |]
        private void txtProductSerial_KeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Loads a product into the form by id. Called with 0 (as after a cancelled F3 search), it
        /// clears the form through the cancel handler unless a product is already held in
        /// TblProductBeforeEdit.
        /// </summary>
        private void ShowProductProperty(long lngProductId)
        {
            // The extra serial grid is refilled before any early return, so it is updated even on
            // calls that stop at the checks below.
            grdMoreSerial.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMoreSerials.Where(eh => eh.ProductID == lngProductId).ToList();

            // The method itself sets this flag just before it checks optMainGroup or optSubGroup.
            // Any call that arrives while that option is changing clears the flag and returns
            // here, after refilling only the extra serial grid.
            if (bolShowFrmProductSearchInEditSearch)
            {
                bolShowFrmProductSearchInEditSearch = false;
                return;
            }
            // A non-zero id loads the entity only when none is held yet. If IsEditingProduct is
            // false, the product list is refreshed instead and nothing is loaded.
            if (lngProductId != 0 && TblProductBeforeEdit == null)
            {
                if (IsEditingProduct == false)
                {
                    RefreshProductList();
                    return;
                }
                TblProductBeforeEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(cid => cid.ProductID == lngProductId).FirstOrDefault();
            }

            // Tag is compared case-insensitively with "edit". Once the edit block below has
            // replaced Tag with Document_Type.Edit_Mode, its text becomes "edit_mode" and this
            // branch no longer runs.
            if (TblProductBeforeEdit != null && this.Tag.ToString().ToLower() == "edit")
            {

                // A ParentID of 0 marks a top-level product, which selects the main group option.
                // Any other value selects the sub group option.
                if (TblProductBeforeEdit.ParentID == 0)
                {
                    if (optMainGroup.Checked == false)
                    {
                        bolShowFrmProductSearchInEditSearch = true;
                        optMainGroup.Checked = true;
                    }
                    bolShowFrmProductSearchInEditSearch = false;
                }
                else
                {
                    if (optSubGroup.Checked == false)
                    {
                        bolShowFrmProductSearchInEditSearch = true;
                        optSubGroup.Checked = true;
                    }
                    bolShowFrmProductSearchInEditSearch = false;
                    // For a child product, lngParentId briefly holds the product's own id. The
                    // edit block below overwrites it with ParentID.
                    lngParentId = TblProductBeforeEdit.ProductID;

                    txtProductCod.Text = TblProductBeforeEdit.ProductCod.ToString();

                    optSubGroup.Focus();
                    clsProductInstance.LastProductDefine(lngParentId);

                }
            }

            // With no product resolved, the cancel handler resets the form and the method stops.
            if (TblProductBeforeEdit == null)
            {
                btnCancelJaltelin_Click(null, null);
                return;
            }

            // The grid shows rows whose ParentID is this product when the product has a parent,
            // and top-level rows otherwise. Both queries keep only ProductID > 0, Recycle 1 and
            // showInList true.
            if (TblProductBeforeEdit.ParentID != 0)
            {
                radGridView1.DataSource = (from od in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                           where od.ProductID > 0
                                           && od.Recycle == 1 && od.showInList == true && od.ParentID == TblProductBeforeEdit.ProductID
                                           orderby od.ProductName, od.ProductSerial
                                           select od).ToList();
            }
            else
            {
                radGridView1.DataSource = (from od in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                           where od.ProductID > 0
                                           && od.Recycle == 1 && od.showInList == true && od.ParentID == 0
                                           orderby od.ProductName, od.ProductSerial
                                           select od).ToList();
            }


            // Tag as string yields null once Tag holds the enum value, so this block runs only
            // while Tag is still the string "edit".
            if (this.Tag as string == "edit")
            {

                //  کارمزد فروشندگان 
                // برسی تعریف شدن مقدار در صورتی که قبلا تعریف نشده باشد چون ایجاد نشده مقداری درج نمی شود
                List<TblSalesManShare> lstsmshr = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesManShares.Where(pid => pid.ProductID == TblProductBeforeEdit.ProductID).ToList();
                // Each salesman row looks up its share by clmSalesManId in the list loaded once
                // above. Rows with no share record keep whatever values their cells already hold.
                TblSalesManShare objsmshare = new TblSalesManShare();
                foreach (GridViewRowInfo rowInfo in grdSalesMan.Rows)
                {
                    objsmshare = lstsmshr.Where(sid => sid.SalesManID == int.Parse(rowInfo.Cells["clmSalesManId"].Value.ToString())).FirstOrDefault();
                    if (objsmshare != null)
                    {
                        rowInfo.Cells["clmPercentOfSales"].Value = objsmshare.SharePercent;
                        rowInfo.Cells["clmSalesManShareToamAmount"].Value = objsmshare.ShareTotal;

                        rowInfo.Cells["ProfitPercentOfRepresentation"].Value = objsmshare.ProfitPercentOfRepresentation;
                        rowInfo.Cells["clmPercentOfProfit"].Value = objsmshare.SharePercentOfProfit;

                    }
                }

                btnDeleteJaltelin.Enabled = true;

                // A LinkToCustomerIDInEntry of 0 means no linked entry customer, so the selector
                // and its code and name boxes are cleared. The exit customer below follows the
                // same rule.
                if (TblProductBeforeEdit.LinkToCustomerIDInEntry != 0)
                {
                    ucCustomerSelect1.TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(wh => wh.CustomerID == TblProductBeforeEdit.LinkToCustomerIDInEntry).FirstOrDefault();
                    ucCustomerSelect1.txtCustomerCod.Text = ucCustomerSelect1.TblCustomerInstance.CustomerCod.ToString();
                    ucCustomerSelect1.txtCustomerName.Text = ucCustomerSelect1.TblCustomerInstance.CustomerName;
                }
                else
                {
                    ucCustomerSelect1.TblCustomerInstance = null;
                    ucCustomerSelect1.txtCustomerCod.Text = ucCustomerSelect1.txtCustomerName.Text = String.Empty;
                }

                if (TblProductBeforeEdit.LinkToCustomerIDInExit != 0)
                {
                    ucCustomerSelect2.TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(wh => wh.CustomerID == TblProductBeforeEdit.LinkToCustomerIDInExit).FirstOrDefault();
                    ucCustomerSelect2.txtCustomerCod.Text = ucCustomerSelect2.TblCustomerInstance.CustomerCod.ToString();
                    ucCustomerSelect2.txtCustomerName.Text = ucCustomerSelect2.TblCustomerInstance.CustomerName;
                }
                else
                {
                    ucCustomerSelect2.TblCustomerInstance = null;
                    ucCustomerSelect2.txtCustomerCod.Text = ucCustomerSelect2.txtCustomerName.Text = String.Empty;
                }

                // The "##.##" format drops a zero entirely and keeps at most two decimals. For
                // example, 12.5 shows as 12.5, 3.456 as 3.46, and 0 as an empty box.
                txtProductDiscountAmountPercent.Text = TblProductBeforeEdit.ProductDiscountAmountPercent.ToString("##.##", clsPublic.farsi_Languege_Culture);
                txtProductDiscountAmount.Text = TblProductBeforeEdit.ProductDiscountAmount.ToString("##.##", clsPublic.farsi_Languege_Culture);
                // طبقه بندی کالا 
                this.cmbProductType.SelectedValue = TblProductBeforeEdit.ProductTypeID;
                txtBarcodProduct.Text = TblProductBeforeEdit.ProductBarcod;


                txtUnitPriceAddInSales.Text = TblProductBeforeEdit.UnitPriceSalesAmount.ToString("##.##", clsPublic.farsi_Languege_Culture);
                txtProductCod.Text = TblProductBeforeEdit.ProductCod.ToString();
                txtBarcodProduct.Text = TblProductBeforeEdit.ProductBarcod;
                txtStuffId.Text = clsProductStuffId.Get(TblProductBeforeEdit.ProductID);
                // The "#,#" format rounds to a whole number and inserts group separators from
                // clsPublic.farsi_Languege_Culture. For example, 1234567 is grouped as 1 / 234 /
                // 567, and 0 gives an empty box.
                txtAgencyUnitPrice.Text = TblProductBeforeEdit.AgencyUnitPrice.ToString("#,#", clsPublic.farsi_Languege_Culture);
                txtCooperationUnitPrice.Text = TblProductBeforeEdit.CooperationUnitPrice.ToString("#,#", clsPublic.farsi_Languege_Culture);
                txtMajorUnitPrice.Text = TblProductBeforeEdit.MajorUnitPrice.ToString("#,#", clsPublic.farsi_Languege_Culture);
                txtSinglePrice.Text = TblProductBeforeEdit.SingleUnitPrice.ToString("#,#", clsPublic.farsi_Languege_Culture);
                LoadProductCurrency(TblProductBeforeEdit.ProductID);
                txtPointOfOrder.Text = TblProductBeforeEdit.PointOfOrder.ToString("#,#", clsPublic.farsi_Languege_Culture);
                // درصد سود کالا
                mnuPercent.Value = TblProductBeforeEdit.UnitPriceSalesPercent;
                //--------------------------
                cmbUnit1.SelectedValue = TblProductBeforeEdit.UnitID1.HasValue ? TblProductBeforeEdit.UnitID1 : 1;
                // A unit id missing on the record defaults to 1 in all three unit combos.
                cmbUnit2.SelectedValue = TblProductBeforeEdit.UnitID2.HasValue ? TblProductBeforeEdit.UnitID2 : 1;
                cmbUnit3.SelectedValue = TblProductBeforeEdit.UnitID3.HasValue ? TblProductBeforeEdit.UnitID3 : 1;

                // مقدار واحد دوم
                txtUnitValue2.Text = (TblProductBeforeEdit.Unit2Count.HasValue ? TblProductBeforeEdit.Unit2Count.Value.ToString("#.#", clsPublic.farsi_Languege_Culture) : "0");
                // Missing second or third unit counts are passed to ShowUnit3 as 0 through
                // GetValueOrDefault.
                ShowUnit3(TblProductBeforeEdit.Unit2Count.GetValueOrDefault(), TblProductBeforeEdit.Unit3Count.GetValueOrDefault());
                //--------------------------

                // تعداد سریال
                numSerialCaracterCount.Value = TblProductBeforeEdit.SerialCharacterCount;

                // شماره شروع مدل
                txtModelStart.Text = TblProductBeforeEdit.BarcodModel;
                // نوع فعالیت در چرخه اقتصادی
                this.cmbProductFactoryType.SelectedIndex = (TblProductBeforeEdit.ProductFactoryType >= 255) ? 0 : TblProductBeforeEdit.ProductFactoryType;



                // A ProductFactoryType of 255 or more is shown as index 0 in the factory type
                // combo on the line above.
                image_UserControl1.ImagePath = TblProductBeforeEdit.Image2;
                lngParentId = TblProductBeforeEdit.ParentID;
                // Collects this product's lines from active invoices of type 1 whose customer is
                // 89 or a child of customer 89. LoadOpeningStock fills the opening stock fields
                // from these lines.
                var lstInvoiceDetail = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(pr => pr.ProductID == TblProductBeforeEdit.ProductID
                        && (pr.TblInvoice.CustomerID == 89 || pr.TblInvoice.TblCustomer.CustomerParentID == 89) && pr.TblInvoice.InvoiceType == 1 && pr.TblInvoice.Recycle == 1).ToList();

                LoadOpeningStock(lstInvoiceDetail);
                OnProductLoadedForGrid();
                // A missing file shows the Delete_Photo resource, and a null path clears the
                // image. Any exception raised while loading is caught and ignored, which leaves
                // the image control as it was.
                try
                {
                    if (TblProductBeforeEdit.Image2 != null)
                    {
                        if (System.IO.File.Exists(TblProductBeforeEdit.Image2))
                        {
                            this.image_UserControl1.MainImage = Image.FromFile(TblProductBeforeEdit.Image2);
                        }
                        else
                            this.image_UserControl1.MainImage = Properties.Resources.Delete_Photo;
                    }
                    else
                        this.image_UserControl1.MainImage = null;
                }
                catch (Exception)
                {
                }

                txtProductName.Text = TblProductBeforeEdit.ProductName;
                txtProductSerial.Text = TblProductBeforeEdit.ProductSerial;
                chkShwoInOnlineList.Checked = TblProductBeforeEdit.showInList;
                // FactoryID is passed through its string form to an int before it is used as the
                // combo's selected value.
                cmbFactory.SelectedValue = int.Parse(TblProductBeforeEdit.FactoryID.ToString());

                var lstProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(pid => pid.ProductID ==
                    TblProductBeforeEdit.ParentID).FirstOrDefault();

                // Replacing the string Tag with the enum value makes the string "edit" checks in
                // this method fail on later calls.
                this.Tag = BellaVan.Classes.EnumarationAccount.Document_Type.Edit_Mode;

                lblTitr.Text = "اصلاح مشخصات : " + TblProductBeforeEdit.ProductName;
                SetHeaderEditMode(true);
                LoadCustomValues(TblProductBeforeEdit.ProductID);
            }
        }
        #region [| private void txtProductSerial_Validating(object sender, CancelEventArgs e) |]
        private void txtProductSerial_Validating(object sender, CancelEventArgs e)
        {
            // Returns at once while the serial box itself is still the active control, so the
            // checks below run only when focus has moved elsewhere.
            if (this.ActiveControl.Equals(sender))
            {
                return;
            }
            // The literal serial "---" is rejected. Setting e.Cancel keeps focus in the box until
            // the user changes it.
            if (!string.IsNullOrEmpty(txtProductSerial.Text) && txtProductSerial.Text == "---")
            {
                AppMessageBox.Show("کد فنی وارد شده مورد قبول نیست.", "اشکال در کد فنی", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                txtProductSerial.Focus();
                return;
            }
            // An empty name is filled from the group selector's serial, uppercased, followed by
            // "-" and this serial. For example, group serial "ab" with serial "100" gives
            // "AB-100".
            if (string.IsNullOrEmpty(txtProductName.Text) && !string.IsNullOrEmpty(txtProductSerial.Text))
            {
                txtProductName.Text = ucProductGroupSelect1.txtProductSerial.Text.ToUpper() + "-" + txtProductSerial.Text;
            }
        }
        #endregion

        #region [| private void frmProduct_KeyDown(object sender, KeyEventArgs e) |]
        private void frmProduct_KeyDown(object sender, KeyEventArgs e)
        {

            // F2 saves only while the save button is enabled, so the shortcut follows the same
            // rule as clicking the button.
            if (e.KeyCode == Keys.F2 && this.btnSaveJaltelin.Enabled == true)
            {
                btnSaveJaltelin_Click(sender, null);
            }
            if (e.KeyCode == Keys.F3)
            {

                frmSearchProductInstance = new frmSearchProduct();
                // OpenSubLists is set to false on this search dialog before it is shown.
                frmSearchProductInstance.OpenSubLists = false;
                frmSearchProductInstance.lblTitr.Text = string.Format("نام کالای مورد نظر را جهت {0} انتخاب نمایید", "مشاهده و یا اصلاح مشخصات");

                // Editing opens only when the dialog returns OK and a product was chosen. Any
                // other result calls ShowProductProperty(0) to clear the form.
                if (frmSearchProductInstance.ShowDialog(this) == DialogResult.OK && frmSearchProductInstance.TblProductInstance != null)
                {
                    OpenProductForEdit(frmSearchProductInstance.TblProductInstance);
                }
                else
                {
                    // برای پاک سازی
                    ShowProductProperty(0);
                }
            }
        }
        #endregion

        #region [| private void chkSabteSerialEjbari_CheckedChanged(object sender, EventArgs e) |]
        private void chkSabteSerialEjbari_CheckedChanged(object sender, EventArgs e)
        {
            // The model start box and the serial length selector are usable only while forced
            // serial entry is checked.
            txtModelStart.Enabled = numSerialCaracterCount.Enabled = chkSabteSerialEjbari.Checked;
        }
        #endregion

        #region [| private void btnExitJaltelin_Click(object sender, EventArgs e) |]
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
