/*
 * Opens the invoice form with an existing invoice copied into it. After the controls and combo
 * lists are set up, the constructor reads the invoice whose Recycle value is 1. It fills the
 * header fields and the customer selector, then adds one grid row per detail line. If the invoice
 * has no detail lines, the user is offered its removal instead and the constructor stops early.
 * When clsOption.SelectTaxInSales is on, the user's answer decides whether each row gets a tax
 * amount. The combo lists must be loaded first, because the salesman combo's selected value is set
 * from the first detail line.
 */
using System;

using System.Linq;
using Telerik.WinControls;
using System.Windows.Forms;
using System.Linq.Expressions;
using Telerik.WinControls.UI;
using BellaVan.Classes;
using Telerik.WinControls.UI.Localization;
using System.Drawing.Drawing2D;



namespace BellaVan
{
    //------------------------------------------------------------------

    public partial class frmInvoice : frmJaltelin
    {

//--------------------------------------------------------------------
//------------------metod Laod---------------------------------

        /// <param name="lngInvoiceID">InvoiceID existing candidate</param>
        public frmInvoice(long lngInvoiceID)
        {



			InitializeComponent();
			ApplyModernTheme();
			HideLegacyLayout();

            //----------------------------------
            btnCancelJaltelin_Click(null, null);

			//----------------Combo Load----------------------

			SalesManAndInstallerLoadData();


			// ------this Section for change Faktor---------------------
			bool selectTax = false;
			// Only an invoice whose Recycle value is 1 is read. For any other value, or an unknown
			// id, query is null: no fields or rows are filled and the constructor goes straight to
			// the closing total calculation.
			TblInvoice query = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(invoiceId => invoiceId.InvoiceID == lngInvoiceID && invoiceId.Recycle == 1).FirstOrDefault();

			//------------can be cheanged---------
			if (query != null)
			{

				// Later steps index the first detail, so an invoice with no details is not shown.
				// The user is asked whether to remove it, and the constructor returns on either
				// answer, skipping the final total calculation.
				if (query.TblInvoiceDetails.Count() == 0)
				{
					if (AppMessageBox.Show("برای این پیش فاکتور جزییات پیدا نشد." + "آیا آنرا حذف میکنید؟", "پیش فاکتور بدون کالا",
						  MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
                        // The header is read again by id and its Recycle value is set to 3. That
                        // takes it out of the Recycle == 1 set this constructor loads, and the
                        // change is then submitted.
                        TblInvoice recycleTarget = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
                            .Where(iid => iid.InvoiceID == query.InvoiceID).FirstOrDefault();
                        recycleTarget.Recycle = 3;
						clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
						return;

					}
					return;

				}

				// selectTax stays false unless the option is on and the user answers Yes. It
				// decides both the tax amount and the tax percent cells of every row below.
				if (clsOption.SelectTaxInSales)
				{


					if (AppMessageBox.Show("آیا ارزش افزوده در فاکتور اعمال شود؟", "محاسبه ارزش افزوده",
				   MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
						selectTax = true;
					}
					else
					{
						selectTax = false;
					}
				}
				lngChangeFromInvoiceID = query.InvoiceID;




                txtAddress.Text = query.Address;
                txtMob.Text = query.Mob;
                txtName.Text = query.CustomerName;
                txtTel.Text = query.Tel;
                // Indexing the first detail is safe here because the empty case returned above.
                // The salesman combo already holds its list from SalesManAndInstallerLoadData.
                cmbSalesMan.SelectedValue = query.TblInvoiceDetails[0].SalesManID;
                mskDateSales.Text = query.InvoiceDate.ToShortDateString();
                txtNationalCod.Text = query.NationalCod.ToString();
                txtPostalCod.Text = query.PostalCod;

                TblCustomer tblCustomerq = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerID == query.CustomerID).FirstOrDefault();

                if (tblCustomerq != null)
                {

                    // A recycled customer is only reported. The selector stays unset, and the name
                    // and mobile already copied from the invoice are kept.
                    if (tblCustomerq.Recycle)
                    {
                        AppMessageBox.Show(tblCustomerq.CustomerName + " حذف شده است و امکان دسترسی به آن وجود ندارد.", "مشخصات شخص حذف شده است.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        ucCustomerSelect1.TblCustomerInstance = tblCustomerq;

                        ucCustomerSelect1.txtCustomerCod.Text = tblCustomerq.CustomerCod.ToString();
                        ucCustomerSelect1.txtCustomerName.Text = tblCustomerq.CustomerName.ToString();

                        // The customer's name and mobile fill only the fields the invoice left
                        // empty, so the values stored on the invoice take precedence.
                        if (string.IsNullOrEmpty(txtName.Text))
                        {
                            txtName.Text = tblCustomerq.CustomerName;
                        }
                        if (string.IsNullOrEmpty(txtMob.Text))
                        {
                            txtMob.Text = tblCustomerq.CustomerMob;
                        }
                    }
                }

                foreach (var item in query.TblInvoiceDetails)
				{


					// AddNew appends a row, and every assignment below writes to that row through
					// Rows.Count - 1.
					grdFactor.Rows.AddNew();
                    // Tax is taken on the line total after discount, at the combined state and
                    // city rate. For example, TotalAmount 1000, DiscountAmount 100, Tax 6 and
                    // TaxCity 3 give (1000 - 100) * 9 / 100 = 81; without selectTax the amount is
                    // 0.
                    var taxAmount = selectTax ?

                                            (item.TotalAmount - item.DiscountAmount) * (clsOption.Tax + clsOption.TaxCity) / 100
                                            :
                                            0;

                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmUnit1Name"].Value = item.TblProduct.TblUnit.UnitName;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmSalesManName"].Value = item.TblSalesMan.SalesManName;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmSalesManID"].Value = item.TblSalesMan.SalesManID;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cDesc].Value = item.RowDescription;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cDiscP].Value = item.DiscountPercent;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cDiscA].Value = item.DiscountAmount;
                    // This uses UnitPrice * Quantity rather than the stored TotalAmount. For
                    // example, price 250 and quantity 4, less a discount of 100, give 900.
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTotalAmountAfterDsicount"].Value = (item.UnitPrice * item.Quantity) - item.DiscountAmount;

                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmProductid"].Value = item.ProductID;
                    // ApplySavedCustomValues receives the new row and the detail's own id, after
                    // the product id cell is set.
                    ApplySavedCustomValues(grdFactor.Rows[grdFactor.Rows.Count - 1], item.InvoiceDetailsID);
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cModel].Value = item.TblProduct.ProductSerial;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cName].Value = item.TblProduct.ProductName;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cQty].Value = item.Quantity;
					// The second and third quantities come from the form's text boxes, not from
					// the detail. Latin and Arabic commas are stripped before parsing and empty
					// text counts as 0, so every row gets the same two values.
					grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cQty2].Value = decimal.Parse(txtQuantity2.Text == "" ? "0" : txtQuantity2.Text.Replace(",", "").Replace("،", ""));
					grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cQty3].Value = decimal.Parse(txtQuantity3.Text == "" ? "0" : txtQuantity3.Text.Replace(",", "").Replace("،", ""));
					grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cTotal].Value = item.TotalAmount;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells[cPrice].Value = item.UnitPrice;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmRepositoryName"].Value = item.TblRepository.RepositoryName;
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmRepositoryID"].Value = item.RepositoryID;
					grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTotalTax"].Value = taxAmount;
					grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmDateOfTsv"].Value = item.DateOfTsv == null ? (mskTarikheTasvie.Text.Length < 10 ? DateTime.Parse(mskDateSales.Text) : DateTime.Parse(mskTarikheTasvie.Text)) : DateTime.Parse(mskDateSales.Text);

					// This is the after-discount amount plus the tax amount; with the numbers
					// above, 1000 - 100 + 81 = 981.
					grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTotalAmountAnTotalTax"].Value = item.Quantity * item.UnitPrice - item.DiscountAmount + taxAmount;

                    if (selectTax == false)
                    {
                        // Without tax, the percent cells get the string "0"; with tax, they get
                        // the numeric option values.
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTaxPercent"].Value = "0";
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTaxCityPercent"].Value = "0";
                    }
                    else
                    {
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTaxPercent"].Value = clsOption.Tax;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTaxCityPercent"].Value = clsOption.TaxCity;
                    }
                    grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmSerial"].Value = "";


				}


				if (query != null)
				{
					// Called once, after all detail rows have been added, with the loaded
					// invoice's id.
					LoadInvoiceLevelValues(query.InvoiceID);
				}
            }

			if (query != null)
			{
				// A non-null query reaches this point only when the invoice had details, since the
				// empty case returned earlier.
				lngCurrencyPendingID = query.InvoiceID;
			}

			// Runs both after a loaded invoice and when no invoice matched, over whatever rows the
			// grid then holds.
			ClaculateTotalAmount();


		}
		//-------------------------------------------------

		static int ComboValueOrZero(ListControl combo) =>
			combo.SelectedValue != null && int.TryParse(combo.SelectedValue.ToString(), out var id) ? id : 0;

		/// <summary>
		/// Fills the installer, delivery type and salesman combos. Only active salesmen are listed,
		/// ordered by name.
		/// </summary>
		private void SalesManAndInstallerLoadData()
		{
            cmbInstaller.DataSource = clsInstaller.ComboList();
            cmbInstaller.ValueMember = "InstallerID";
            cmbInstaller.DisplayMember = "InstallerName";

            //'---------------------------

            cmDeliveryType.DisplayMember = "InstallerTypeName";
            cmDeliveryType.ValueMember = "InstallerTypeID";
            cmDeliveryType.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallerTypes.ToList();


            //--------------

            cmbSalesMan.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.Where(sa => sa.IsActive == true).OrderBy(sna => sna.SalesManName).ToList();
            cmbSalesMan.ValueMember = "SalesManID";
            cmbSalesMan.DisplayMember = "SalesManName";

            //------------Combo "انتخاب همه" in Row ---------
            cmbSelectSalesManInRow.DataSource = cmbSalesMan.DataSource;
            // The row-level salesman combo is bound to the same list object as cmbSalesMan, so
            // both offer the same active salesmen.
            cmbSelectSalesManInRow.ValueMember = "SalesManID";
            cmbSelectSalesManInRow.DisplayMember = "SalesManName";

        }
  
        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
