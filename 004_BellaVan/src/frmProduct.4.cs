/*
 * Saves a product edited on this form and then keeps an opening-stock purchase invoice for that
 * product in step with the entered quantities. It either inserts a new product row or updates the
 * one loaded for editing, together with its per-salesman share rows. The form's Tag picks the
 * path: "save" inserts, while an edit with a loaded TblProductBeforeEdit updates that tracked
 * entity in place. Every write goes through the shared data context on clsPublic, so SubmitChanges
 * persists whatever that context is tracking. Double-clicking a grid row or pressing Enter opens a
 * product for editing, F2 saves, and loading the form runs the cancel handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmProduct : frmJaltelin
    {
        /// <summary>
        /// TotalAmount decides whether an opening-stock invoice is written (non-zero) or an
        /// existing one is retired (zero), and TotalUnitPrice becomes the new invoice's
        /// TotalAmount. The opening quantities themselves come from _openingRows, not from these
        /// parameters.
        /// </summary>
        private void SaveProduct(decimal TotalAmount, decimal TotalUnitPrice)
        {
            // The edit snapshot is replaced with what Refetch returns before any field is copied
            // onto it, so the update branch below works on that returned entity.
            TblProductBeforeEdit = BellaVan.Core.Db.Refetch<TblProduct>(TblProductBeforeEdit);

            List<TblSalesManShare> TblSalesManShareLst = new List<TblSalesManShare>();
            // Cleared first, so a save that returns early from the code-change check leaves 0 here
            // rather than the id from an earlier save.
            _lastSavedProductId = 0;

            // Built from the controls on both paths: inserted as-is when saving, and used as a
            // source of already-parsed values when editing. Numeric text has both the Arabic comma
            // and the ASCII comma stripped before decimal.Parse, and empty text becomes "0"; for
            // example "1،250,000" parses as 1250000. GroupID is a fresh MaxProductGroupID for a
            // main group, otherwise the parent product's GroupID, or 0 if no product matches
            // lngParentId. Image1 stores a relative path built from the file name only, while
            // Image2 keeps the full path.
            var TblProductInstance = new TblProduct
            {
                AgencyUnitPrice = decimal.Parse(!string.IsNullOrEmpty(txtAgencyUnitPrice.Text) ? txtAgencyUnitPrice.Text.Replace("،", "").Replace(",", "") : "0"),
                CooperationUnitPrice = decimal.Parse(!string.IsNullOrEmpty(txtCooperationUnitPrice.Text) ? txtCooperationUnitPrice.Text.Replace("،", "").Replace(",", "") : "0"),
                MajorUnitPrice = decimal.Parse(!string.IsNullOrEmpty(txtMajorUnitPrice.Text) ? txtMajorUnitPrice.Text.Replace("،", "").Replace(",", "") : "0"),
                SingleUnitPrice = decimal.Parse(!string.IsNullOrEmpty(txtSinglePrice.Text) ? txtSinglePrice.Text.Replace("،", "").Replace(",", "") : "0"),
                Unit1Count = 1,
                Unit2Count = decimal.Parse(!string.IsNullOrEmpty(txtUnitValue2.Text) ? txtUnitValue2.Text.Replace("،", "").Replace(",", "") : "0"),
                Unit3Count = StoredUnit3ForSave(0),
                PointOfOrder = decimal.Parse(!string.IsNullOrEmpty(txtPointOfOrder.Text) ? txtPointOfOrder.Text.Replace("،", "").Replace(",", "") : "0"),
                ProductCod = long.Parse(txtProductCod.Text.ToString()),
                ProductBarcod = txtBarcodProduct.Text,
                ProductTypeID = byte.Parse(cmbProductType.SelectedValue.ToString()),
                UnitPriceSalesAmount = string.IsNullOrEmpty(txtUnitPriceAddInSales.Text) ? 0 : decimal.Parse(txtUnitPriceAddInSales.Text.Replace("،", "").Replace(",", "")),
                UnitPriceSalesPercent = mnuPercent.Value,
                UnitID2 = int.Parse(cmbUnit2.SelectedValue.ToString()),
                UnitID3 = int.Parse(cmbUnit3.SelectedValue.ToString()),
                UnitID1 = int.Parse(cmbUnit1.SelectedValue.ToString()),
                ProductFactoryType = (byte)cmbProductFactoryType.SelectedIndex,
                Image1 = image_UserControl1.ImagePath != null ? @"~/Images/productImage/" + System.IO.Path.GetFileName(image_UserControl1.ImagePath) : "",
                Image2 = image_UserControl1.ImagePath,
                FactoryID = cmbFactory.SelectedValue == null ? 0 : Convert.ToInt32(cmbFactory.SelectedValue.ToString()),
                ParentID = lngParentId,
                ProductName = txtProductName.Text,
                ProductSerial = txtProductSerial.Text,
                showInList = chkShwoInOnlineList.Checked,
                SerialCharacterCount = byte.Parse(numSerialCaracterCount.Value.ToString()),
                BarcodModel = txtModelStart.Text,
                IsGroup = optMainGroup.Checked ? true : false,
                GroupID = optMainGroup.Checked ? clsPublic.MaxProductGroupID() :
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(pid => pid.ProductID == lngParentId).FirstOrDefault() == null ? 0 : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(pid => pid.ProductID == lngParentId).FirstOrDefault().GroupID,
                Recycle = 1,
                ProductDiscountAmount = decimal.Parse(!string.IsNullOrEmpty(txtProductDiscountAmount.Text) ? txtProductDiscountAmount.Text.Replace("،", "").Replace(",", "") : "0"),
                ProductDiscountAmountPercent = txtProductDiscountAmountPercent.Value,
                LinkToCustomerIDInEntry = ucCustomerSelect1.TblCustomerInstance != null ? ucCustomerSelect1.TblCustomerInstance.CustomerID : 0,
                LinkToCustomerIDInExit = ucCustomerSelect2.TblCustomerInstance != null ? ucCustomerSelect2.TblCustomerInstance.CustomerID : 0
            };

            // This is an exact, case-sensitive match on "save". Any other Tag value falls through
            // to the edit branch, which runs only when a snapshot was loaded.
            if (this.Tag.ToString() == "save")
            {
                // Submitted immediately so the data context fills in the database-generated
                // ProductID, which the share rows and the opening invoice lines below need.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.InsertOnSubmit(TblProductInstance);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                _lastSavedProductId = TblProductInstance.ProductID;
                BellaVan.Core.Db.ResetShared();

                // One share row is built per salesman grid row, keyed by the new ProductID. Empty
                // percent or amount cells are stored as 0, but an empty salesman id cell throws.
                foreach (var item in grdSalesMan.Rows)
                {
                    TblSalesManShareLst.Add(new TblSalesManShare
                    {
                        ProductID = TblProductInstance.ProductID,
                        SalesManID = int.Parse(item.Cells["clmSalesManId"].Value.ToString()),
                        SharePercent = decimal.Parse(item.Cells["clmPercentOfSales"].Value == null ? "0" : item.Cells["clmPercentOfSales"].Value.ToString()),
                        ShareTotal = decimal.Parse(item.Cells["clmSalesManShareToamAmount"].Value == null ? "0" : item.Cells["clmSalesManShareToamAmount"].Value.ToString()),
                        ProfitPercentOfRepresentation = decimal.Parse(item.Cells["ProfitPercentOfRepresentation"].Value == null ? "0" : item.Cells["ProfitPercentOfRepresentation"].Value.ToString()),
                        SharePercentOfProfit = decimal.Parse(item.Cells["clmPercentOfProfit"].Value == null ? "0" : item.Cells["clmPercentOfProfit"].Value.ToString())
                    });
                }
                // The shares are queued as one batch and written by a single SubmitChanges after
                // the loop.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesManShares.InsertAllOnSubmit(TblSalesManShareLst);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }
            else if (TblProductBeforeEdit != null)
            {
                // A changed product code has to be applied through clsCodeChange first. If that
                // returns false, the code box gets focus and the method returns, so neither the
                // product, its shares nor the opening invoice are touched.
                if (TblProductBeforeEdit.ProductCod != TblProductInstance.ProductCod && !clsCodeChange.ApplyProduct(TblProductBeforeEdit, TblProductInstance.ProductCod))
                {
                    txtProductCod.Focus();
                    return;

                }
                // Fields are copied onto the tracked entity rather than inserting
                // TblProductInstance, so SubmitChanges issues an update of the existing row.
                // Unlike the insert path, empty txtUnitValue2 and txtPointOfOrder text default to
                // 1 here, and StoredUnit3ForSave gets 1 instead of 0.
                _lastSavedProductId = TblProductBeforeEdit.ProductID;
                TblProductBeforeEdit.Image2 = image_UserControl1.ImagePath;
                TblProductBeforeEdit.Image1 = @"~/Images/productImage/" + System.IO.Path.GetFileName(image_UserControl1.ImagePath);
                TblProductBeforeEdit.ProductBarcod = txtBarcodProduct.Text;
                TblProductBeforeEdit.ProductFactoryType = (byte)cmbProductFactoryType.SelectedIndex;
                TblProductBeforeEdit.Unit2Count = decimal.Parse(!string.IsNullOrEmpty(txtUnitValue2.Text) ? txtUnitValue2.Text.Replace("،", "").Replace(",", "") : "1");
                TblProductBeforeEdit.Unit3Count = StoredUnit3ForSave(1);
                TblProductBeforeEdit.PointOfOrder = decimal.Parse(!string.IsNullOrEmpty(txtPointOfOrder.Text) ? txtPointOfOrder.Text.Replace("،", "").Replace(",", "") : "1");
                TblProductBeforeEdit.UnitID1 = int.Parse(cmbUnit1.SelectedValue.ToString());
                TblProductBeforeEdit.UnitID2 = int.Parse(cmbUnit2.SelectedValue.ToString());
                TblProductBeforeEdit.UnitID3 = int.Parse(cmbUnit3.SelectedValue.ToString());
                TblProductBeforeEdit.ProductTypeID = byte.Parse(cmbProductType.SelectedValue.ToString());
                TblProductBeforeEdit.UnitPriceSalesPercent = mnuPercent.Value;
                TblProductBeforeEdit.UnitPriceSalesAmount = string.IsNullOrEmpty(txtUnitPriceAddInSales.Text) ? 0 : decimal.Parse(txtUnitPriceAddInSales.Text.Replace("،", "").Replace(",", ""));
                TblProductBeforeEdit.ProductName = TblProductInstance.ProductName;
                TblProductBeforeEdit.AgencyUnitPrice = decimal.Parse(!string.IsNullOrEmpty(txtAgencyUnitPrice.Text) ? txtAgencyUnitPrice.Text.Replace("،", "").Replace(",", "") : "0");
                TblProductBeforeEdit.CooperationUnitPrice = decimal.Parse(!string.IsNullOrEmpty(txtCooperationUnitPrice.Text) ? txtCooperationUnitPrice.Text.Replace("،", "").Replace(",", "") : "0");
                TblProductBeforeEdit.MajorUnitPrice = decimal.Parse(!string.IsNullOrEmpty(txtMajorUnitPrice.Text) ? txtMajorUnitPrice.Text.Replace("،", "").Replace(",", "") : "0");
                TblProductBeforeEdit.SingleUnitPrice = decimal.Parse(!string.IsNullOrEmpty(txtSinglePrice.Text) ? txtSinglePrice.Text.Replace("،", "").Replace(",", "") : "0");
                TblProductBeforeEdit.ProductSerial = TblProductInstance.ProductSerial;
                TblProductBeforeEdit.FactoryID = TblProductInstance.FactoryID;
                TblProductBeforeEdit.ParentID = lngParentId;
                TblProductBeforeEdit.GroupID = TblProductInstance.GroupID;
                TblProductBeforeEdit.BarcodModel = TblProductInstance.BarcodModel;
                TblProductBeforeEdit.SerialCharacterCount = TblProductInstance.SerialCharacterCount;
                TblProductBeforeEdit.ProductDiscountAmount = TblProductInstance.ProductDiscountAmount;
                TblProductBeforeEdit.ProductDiscountAmountPercent = TblProductInstance.ProductDiscountAmountPercent;
                TblProductBeforeEdit.LinkToCustomerIDInEntry = TblProductInstance.LinkToCustomerIDInEntry;
                TblProductBeforeEdit.LinkToCustomerIDInExit = TblProductInstance.LinkToCustomerIDInExit;
                TblProductBeforeEdit.showInList = TblProductInstance.showInList;
                // Existing shares for this product are matched to grid rows by SalesManID. A
                // salesman without a share gets a new row, and one that already has a share gets
                // its four values overwritten. Shares whose salesman is no longer in the grid are
                // left unchanged.
                TblSalesManShareLst = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesManShares.Where(pid => pid.ProductID == TblProductBeforeEdit.ProductID).ToList();
                foreach (var item in grdSalesMan.Rows)
                {
                    if (TblSalesManShareLst.Where(sid => sid.SalesManID == int.Parse(item.Cells["clmSalesManid"].Value.ToString())).FirstOrDefault() == null)
                    {
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesManShares.InsertOnSubmit(new TblSalesManShare
                        {
                            ProductID = TblProductInstance.ProductID,
                            SalesManID = int.Parse(item.Cells["clmSalesManId"].Value.ToString()),
                            SharePercent = decimal.Parse(item.Cells["clmPercentOfSales"].Value == null ? "0" : item.Cells["clmPercentOfSales"].Value.ToString()),
                            ShareTotal = decimal.Parse(item.Cells["clmSalesManShareToamAmount"].Value == null ? "0" : item.Cells["clmSalesManShareToamAmount"].Value.ToString()),
                            ProfitPercentOfRepresentation = decimal.Parse(item.Cells["ProfitPercentOfRepresentation"].Value == null ? "0" : item.Cells["ProfitPercentOfRepresentation"].Value.ToString()),
                            SharePercentOfProfit = decimal.Parse(item.Cells["clmPercentOfProfit"].Value == null ? "0" : item.Cells["clmPercentOfProfit"].Value.ToString())
                        });
                    }
                    else
                    {
                        TblSalesManShareLst.Where(sid => sid.SalesManID == int.Parse(item.Cells["clmSalesManid"].Value.ToString())).FirstOrDefault().SharePercent = decimal.Parse(item.Cells["clmPercentOfSales"].Value == null ? "0" : item.Cells["clmPercentOfSales"].Value.ToString());
                        TblSalesManShareLst.Where(sid => sid.SalesManID == int.Parse(item.Cells["clmSalesManid"].Value.ToString())).FirstOrDefault().ShareTotal = decimal.Parse(item.Cells["clmSalesManShareToamAmount"].Value == null ? "0" : item.Cells["clmSalesManShareToamAmount"].Value.ToString());
                        TblSalesManShareLst.Where(sid => sid.SalesManID == int.Parse(item.Cells["clmSalesManid"].Value.ToString())).FirstOrDefault().ProfitPercentOfRepresentation = decimal.Parse(item.Cells["ProfitPercentOfRepresentation"].Value == null ? "0" : item.Cells["ProfitPercentOfRepresentation"].Value.ToString());
                        TblSalesManShareLst.Where(sid => sid.SalesManID == int.Parse(item.Cells["clmSalesManid"].Value.ToString())).FirstOrDefault().SharePercentOfProfit = decimal.Parse(item.Cells["clmPercentOfProfit"].Value == null ? "0" : item.Cells["clmPercentOfProfit"].Value.ToString());
                    }
                }
                // One SubmitChanges persists the product update together with every share insert
                // and update.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }

            //به روز رسانی فاکتور های مربوط به موجودی اول دوره
            TblInvoice TblInvoice = new TblInvoice
            {
            };

            // TblInvoice starts as an unsaved instance with InvoiceID 0. This checks for any
            // invoice line for this product that belongs to customer 89 or to a customer whose
            // parent is 89. The product id used is the snapshot's when editing and the newly
            // inserted product's otherwise. From here on, TblInvoice.InvoiceID > 0 is what the
            // method treats as an existing opening invoice.
            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where
                (tid => tid.ProductID == ((this.Tag.ToString().ToLower() == Document_Type.Edit.ToString().ToLower() && TblProductBeforeEdit != null) ? TblProductBeforeEdit.ProductID : TblProductInstance.ProductID) && (tid.TblInvoice != null && tid.TblInvoice.CustomerID == 89 || tid.TblInvoice.TblCustomer.CustomerParentID == 89)).FirstOrDefault() != null)
            {
                // Among those lines, only an invoice still marked Recycle 1 is reused; otherwise
                // TblInvoice stays a fresh instance with InvoiceID 0. Invoices set to Recycle 2
                // further down no longer pass this filter.
                if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where
                    (tid => tid.ProductID == TblProductBeforeEdit.ProductID && (tid.TblInvoice.CustomerID == 89 || tid.TblInvoice.TblCustomer.CustomerParentID == 89) && tid.TblInvoice.Recycle == 1).FirstOrDefault() != null)
                {
                    TblInvoice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where
                (tid => tid.ProductID == TblProductBeforeEdit.ProductID && (tid.TblInvoice.CustomerID == 89 || tid.TblInvoice.TblCustomer.CustomerParentID == 89) && tid.TblInvoice.Recycle == 1).FirstOrDefault().TblInvoice;
                }
                else
                {
                    TblInvoice = new TblInvoice();
                }
            }

            // اگر موجودی اول دوره 0 باشد دیگر نیاز  نیست فاکتور  موجودی اول دوره ایجاد شود و این فیلد دارای مقدار می باشد
            if (TotalAmount != 0)
            {
                // A replacement invoice is written every time a non-zero opening total is saved,
                // even when one already exists. If TblInvoice holds an earlier invoice, its
                // document number, installer and date carry over; otherwise the next purchase
                // document number and the current date are used. Example: editing a product whose
                // opening invoice is numbered 40 produces a new invoice also numbered 40, and the
                // old one is retired below.
                TblInvoice TblInvoiceNew = new TblInvoice
                {
                    StoreID = clsPublic.StoreId,
                    CustomerID = 89, // Person Custome Id for Opeing
                    DocumentNumber = TblInvoice.InvoiceID == 0 ? clsPublic.MaxDocumentNumberInvoice(Invoice_And_PayReceipt_Type.InvoicePurchase) : TblInvoice.DocumentNumber,
                    InstallerID = TblInvoice.InvoiceID == 0 ? null : TblInvoice.InstallerID,
                    InvoiceDate = TblInvoice.InvoiceID == 0 ? clsPublic.CurrentDateTime : TblInvoice.InvoiceDate,
                    InvoiceSystemDateTime = DateTime.Now,
                    InvoiceType = (byte)Invoice_And_PayReceipt_Type.InvoicePurchase,
                    IsPreInvoice = false,
                    IsDelivery = 0,
                    Recycle = 1,
                    UserID = clsPublic.shortUserID,
                    Description = "موجودی اول دوره",
                    TotalAmount = TotalUnitPrice
                };
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.InsertOnSubmit(TblInvoiceNew);
                // Submitted on its own so InvoiceID is generated before the detail lines reference
                // it.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                // Uses the same product-id choice as the lookup above: the snapshot's id when
                // editing, otherwise the id just assigned to the inserted product.
                long ProductId = this.Tag.ToString().ToLower() == Document_Type.Edit.ToString().ToLower() && TblProductBeforeEdit != null ? TblProductBeforeEdit.ProductID : TblProductInstance.ProductID;

                // Only opening rows with a non-zero quantity in at least one of the three units
                // become invoice lines. Each line's TotalAmount and TotalAmountTaxDiscount both
                // take the row total, and SalesManID is fixed at 1.
                foreach (var row in _openingRows.Where(r => r.Quantity != 0 || r.Quantity2 != 0 || r.Quantity3 != 0))
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.InsertOnSubmit(new TblInvoiceDetail
                    {
                        InvoiceID = TblInvoiceNew.InvoiceID,
                        ProductID = ProductId,
                        Quantity = row.Quantity,
                        Quantity2 = row.Quantity2,
                        Quantity3 = row.Quantity3,
                        RepositoryID = row.RepositoryID,
                        SalesManID = 1,
                        TotalAmount = row.Total,
                        UnitPrice = row.UnitPrice,
                        TotalAmountTaxDiscount = row.Total
                    });
                }
                // On edit, the previous invoice is set to Recycle 2 and a TblRecycle entry links
                // its id (before) to the new invoice's id (after). When no earlier invoice
                // existed, the before id is 0.
                if (TblProductBeforeEdit != null)
                {
                    if (this.Tag.ToString().ToLower() == Document_Type.Edit.ToString().ToLower())
                    {
                        if (TblInvoice != null)
                        {
                            TblInvoice.Recycle = 2;
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                        }
                        TblRecycle TblRecycleInstance = new TblRecycle
                        {
                            ComputerName = Environment.MachineName,
                            DocumetMainIDAfterEdit = TblInvoiceNew.InvoiceID,
                            DocumetMainIDBeforeEdit = TblInvoice.InvoiceID,
                            RecycleDateTime = DateTime.Now,
                            RecycleType = (byte)Recycle_Type.Invoice,
                            RefrenceID = (byte)Recycle_RefrenceID.InvoiceId,
                            UserID = clsPublic.shortUserID
                        };
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRecycles.InsertOnSubmit(TblRecycleInstance);
                    }
                }
                // Persists the detail lines, the recycle entry and any other pending change before
                // the accounting document is generated from the new InvoiceID.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();


                clsAccount BellaVanClassaccountInstance = new clsAccount();
                // Passes the new and the previous invoice ids. The mode is Edit only when an
                // earlier invoice with a real id exists; otherwise it is Save with a previous id
                // of 0.
                BellaVanClassaccountInstance.Invoice_AccountingDocumentAtumatic(TblInvoiceNew.InvoiceID, Invoice_And_PayReceipt_Type.InvoicePurchase, TblInvoice != null ? TblInvoice.InvoiceID : 0, TblInvoice != null && TblInvoice.InvoiceID > 0 ? Document_Type.Edit : Document_Type.Save);
            }
            else
            {
                // A zero opening total with an active earlier invoice retires that invoice. The
                // accounting document is generated in Delete mode with 0 as the new id, and the
                // invoice is set to Recycle 2. The recycle entry records the same id as both
                // before and after, since there is no replacement.
                if (TblInvoice != null && TblInvoice.InvoiceID > 0)
                {
                    clsAccount BellaVanClassaccountInstance = new clsAccount();
                    BellaVanClassaccountInstance.Invoice_AccountingDocumentAtumatic(0, Invoice_And_PayReceipt_Type.InvoicePurchase, TblInvoice.InvoiceID, Document_Type.Delete);
                    TblInvoice.Recycle = 2;
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                    TblRecycle TblRecycleInstance = new TblRecycle
                    {
                        ComputerName = Environment.MachineName,
                        DocumetMainIDAfterEdit = TblInvoice.InvoiceID,
                        DocumetMainIDBeforeEdit = TblInvoice.InvoiceID,
                        RecycleDateTime = DateTime.Now,
                        RecycleType = (byte)Recycle_Type.Invoice,
                        RefrenceID = (byte)Recycle_RefrenceID.InvoiceId,
                        UserID = clsPublic.shortUserID
                    };
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRecycles.InsertOnSubmit(TblRecycleInstance);
                }
            }
            // Persists the recycle entry queued in the zero-total branch, which no earlier
            // SubmitChanges covers.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
        }

        /// <summary>
        /// Opens the product under the grid's current row for editing. The event args are never
        /// read, which is why the Enter-key handler can call this with null.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            if (radGridView1.CurrentRow == null)
                return;
            // Looks the product up by the id in the clmProductid cell; a row whose id matches no
            // product is ignored.
            var TblProductInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.FirstOrDefault(fid => fid.ProductID == long.Parse(radGridView1.CurrentRow.Cells["clmProductid"].Value.ToString()));
            if (TblProductInstance == null)
                return;
            OpenProductForEdit(TblProductInstance);
        }

        //خالی کردن شمارنده های فرم
        private void frmProductGroup_Load(object sender, EventArgs e)
        {
            // Runs the cancel handler on load with null event args, so the form starts from
            // whatever state that handler sets.
            StartPosition = FormStartPosition.CenterScreen;
            btnCancelJaltelin_Click(sender, null);
        }

        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter on the grid acts like a double-click on the current row.
            if (e.KeyCode == Keys.Return)
            {
                radGridView1_CellDoubleClick(sender, null);


            }
        }

        private void frmProductGroup_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 calls the save handler directly, with null event args.
            if (e.KeyCode == Keys.F2)
            {
                btnSaveJaltelin_Click(sender, null);
            }
        }
    }
}
