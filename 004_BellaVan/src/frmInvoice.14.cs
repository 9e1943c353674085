/*
 * Builds an invoice form that settles or returns the quantities still outstanding on a consignment
 * source invoice, and relabels a consignment-type form's amounts as approximate. ForConsignment
 * checks the source invoice, picks the target type through clsConsignment, sets the title and
 * stores the source ID in lngConsignmentPrefillID. When the form is shown, FillFromConsignment
 * runs through BeginInvoke. It copies the counterparty fields and adds one grid row per
 * outstanding product through AddConsignmentRow. The stored ID is consumed once, because
 * FillFromConsignment clears it before doing any work.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BellaVan;
using BellaVan.Classes;
using BellaVan.Core;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmInvoice
    {
        /// <summary>
        /// صدور سند قطعیِ امانت/عودت امانت برای فاکتور امانی مبدأ.
        /// قواعد کامل در clsConsignment.
        /// </summary>
        public static frmInvoice ForConsignment(long lngSourceInvoiceID, bool bolReturn)
        {
            // FirstOrDefault gives null when no invoice has this ID, and the next check handles
            // that case.
            TblInvoice source = clsPublic.BellaVanRepositorydbmlDataContextInstance
                .TblInvoices.Where(t => t.InvoiceID == lngSourceInvoiceID).FirstOrDefault();
            // Callers get null instead of a form when the invoice is missing or its type is not a
            // consignment source, so they must check the result.
            if (source == null || !BellaVan.Classes.clsConsignment.IsSource(source.InvoiceType))
            {
                return null;
            }
            // bolReturn decides whether the new document takes the return type or the final type
            // that clsConsignment maps from the source type.
            Invoice_And_PayReceipt_Type targetType = bolReturn
                ? BellaVan.Classes.clsConsignment.ReturnTypeOf(source.InvoiceType)
                : BellaVan.Classes.clsConsignment.FinalTypeOf(source.InvoiceType);
            frmInvoice fi = new frmInvoice(targetType);
            fi.Tag = Document_Type.New.ToString();
            // The whole concatenated title goes through clsDigits.Convert, so the source document
            // number is part of the converted text too.
            fi.lblTitr.Text = clsDigits.Convert((bolReturn
                ? "ثبت " + BellaVan.Classes.clsConsignment.Title((byte)targetType)
                : "صدور " + BellaVan.Classes.clsConsignment.Title((byte)targetType) + " قطعی")
                + " برای " + BellaVan.Classes.clsConsignment.Title(source.InvoiceType)
                + " شماره " + source.DocumentNumber.ToString());
            // FillFromConsignment reads this later. Zero means there is nothing to prefill.
            fi.lngConsignmentPrefillID = lngSourceInvoiceID;
            // BeginInvoke puts the fill on the UI message queue, so it runs after the Shown
            // handlers return and the form is already on screen.
            fi.Shown += (s, e) => fi.BeginInvoke((MethodInvoker)fi.FillFromConsignment);
            return fi;
        }

        /// <summary>
        /// در حالت امانی عنوان‌ها و سرستون‌های مبلغ به «حدود» تغییر می‌کند.
        /// </summary>
        private void ApplyConsignmentMode()
        {
            // The clsConsignment helpers take the invoice type as a byte, so the enum is cast once
            // here.
            byte type = (byte)_InvoiceType;
            // A non-consignment form keeps its normal captions and the print-receipt button.
            if (!BellaVan.Classes.clsConsignment.IsConsignment(type))
            {
                return;
            }
            strInvoiceTypeName = BellaVan.Classes.clsConsignment.Title(type);
            grpKoliateFactor.Text = "کلیات " + strInvoiceTypeName
                + " (حدود قیمت؛ بدون اثر در حساب و سود و زیان)";
            // IsSupplierSide picks which party caption the customer group shows.
            grpMoshakhasateKharidar.Text = BellaVan.Classes.clsConsignment.IsSupplierSide(type)
                ? "مشخصات امانت‌دهنده" : "مشخصات امانت‌گیرنده";
            // Price and total columns are found by the cPrice and cTotal keys, while the two
            // derived amount columns are looked up by literal column name.
            grdFactor.Columns[cPrice].HeaderText = "حدود فی";
            grdFactor.Columns[cTotal].HeaderText = "حدود مبلغ";
            grdFactor.Columns["clmTotalAmountAfterDsicount"].HeaderText = "حدود مبلغ بعد از تخفیف";
            grdFactor.Columns["clmTotalAmountAnTotalTax"].HeaderText = "حدود مبلغ + مالیات";
            label25.Text = "حدود فی :";
            label16.Text = "حدود جمع";
            btnSaveReciptAndPrint.Visible = false;
        }

        private void FillFromConsignment()
        {
            // The field is read and reset to zero before any check, so a repeated Shown or a
            // second queued call finds zero and returns at once.
            long lngSourceID = lngConsignmentPrefillID;
            lngConsignmentPrefillID = 0;
            // The queued call can arrive after the form has been closed, so a disposed form is
            // left alone.
            if (lngSourceID == 0 || IsDisposed)
            {
                return;
            }
            try
            {
                // Only consignment lines with a positive Remaining are kept. A fully settled
                // product produces no grid row.
                List<ConsignmentLine> outstanding = Db.Read(db => BellaVan.Classes.clsConsignment.Lines(db, lngSourceID, 0))
                    .Where(l => l.Remaining > 0).ToList();
                TblInvoice source = clsPublic.BellaVanRepositorydbmlDataContextInstance
                    .TblInvoices.Where(t => t.InvoiceID == lngSourceID).FirstOrDefault();
                // A missing source invoice and a source with nothing outstanding both show the
                // same fully settled message.
                if (source == null || outstanding.Count == 0)
                {
                    AppMessageBox.Show(this, "همه کالاهای این فاکتور امانی تسویه شده و مانده‌ای ندارد.",
                        "مانده امانی", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // This is set only after the outstanding check passes, so an invoice with nothing
                // left leaves lngChangeFromInvoiceID untouched.
                lngChangeFromInvoiceID = lngSourceID;

                // طرف حساب: همان طرف سند مادر
                ucCustomerSelect1.TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance
                    .TblCustomers.Where(c => c.CustomerID == source.CustomerID).FirstOrDefault();
                // The customer code and name boxes are filled only when the source's CustomerID
                // matches a customer row.
                if (ucCustomerSelect1.TblCustomerInstance != null)
                {
                    ucCustomerSelect1.txtCustomerCod.Text = ucCustomerSelect1.TblCustomerInstance.CustomerCod.ToString();
                    ucCustomerSelect1.txtCustomerName.Text = ucCustomerSelect1.TblCustomerInstance.CustomerName;
                }
                txtName.Text = source.CustomerName;
                txtMob.Text = source.Mob;
                txtTel.Text = source.Tel;
                txtAddress.Text = source.Address;
                txtDescription.Text = clsDigits.Convert("بابت " + BellaVan.Classes.clsConsignment.Title(source.InvoiceType)
                    + " شماره " + source.DocumentNumber.ToString()
                    + " تاریخ " + source.InvoiceDate.ToShortDateString());

                if (bolInlineReady)
                {
                    RemoveEntryRows();
                }
                // مانده ردیف‌به‌ردیف با قیمت حدودی سند مادر و بدون تخفیف
                foreach (ConsignmentLine line in outstanding)
                {
                    // When a product appears in several detail rows, the earliest one by
                    // InvoiceDetailsID supplies its attributes. An outstanding line with no
                    // matching detail is skipped without a message.
                    TblInvoiceDetail detail = source.TblInvoiceDetails
                        .Where(d => d.ProductID == line.ProductID)
                        .OrderBy(d => d.InvoiceDetailsID).FirstOrDefault();
                    if (detail != null)
                    {
                        AddConsignmentRow(detail, line);
                    }
                }
                LoadInvoiceLevelValues(lngSourceID);
                if (bolInlineReady && !grdFactor.ReadOnly)
                {
                    EnsureEntryRow();
                }
                // Totals are recalculated once after all rows and invoice-level values are in
                // place.
                ClaculateTotalAmount();
            }
            catch (Exception ex)
            {
                // Any exception is only shown as a message, so the form stays open with whatever
                // was filled before the failure.
                AppMessageBox.Show(this, ex.Message, "خطا در خواندن فاکتور امانی",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void AddConsignmentRow(TblInvoiceDetail detail, ConsignmentLine line)
        {
            decimal remaining = line.Remaining;
            // ratio scales the second and third quantities to the remaining share. For example,
            // Quantity 10, Quantity2 4 and remaining 5 give ratio 0.5 and Qty2 2.00. A zero
            // Quantity falls back to ratio 1.
            decimal ratio = detail.Quantity != 0 ? remaining / detail.Quantity : 1;
            decimal unitPrice = line.ApproxUnitPrice;
            // Amounts use the consignment's approximate unit price, not the detail price. For
            // example, unit 1200 and remaining 3 give total 3600. With 1% city tax and 9% tax, the
            // tax is 360 and total plus tax is 3960.
            decimal total = decimal.Round((unitPrice * remaining), 2);
            decimal tax = decimal.Round(total * (detail.TaxCityPercent + detail.TaxPercent) / 100m, 2);

            GridViewRowInfo row = grdFactor.Rows.AddNew();
            // The row number is taken from the new row's index, so it continues after any rows
            // already in the grid.
            row.Cells["clmRowNumber"].Value = row.Index + 1;
            row.Cells["clmFactoryName"].Value = detail.TblFactory != null ? detail.TblFactory.FactoryName : "";
            row.Cells["clmFactoryID"].Value = detail.FactoryID;
            row.Cells["clmTaxCityPercent"].Value = detail.TaxCityPercent;
            row.Cells["clmTaxPercent"].Value = detail.TaxPercent;
            // Product, repository and unit are read without null checks, while factory and
            // salesman fall back to an empty name.
            row.Cells[cModel].Value = detail.TblProduct.ProductSerial;
            row.Cells[cName].Value = detail.TblProduct.ProductName;
            row.Cells["clmRepositoryName"].Value = detail.TblRepository.RepositoryName;
            row.Cells[cQty].Value = remaining;
            row.Cells[cQty2].Value = decimal.Round((detail.Quantity2 ?? 0) * ratio, 2);
            row.Cells[cQty3].Value = decimal.Round((detail.Quantity3 ?? 0) * ratio, 2);
            row.Cells[cDesc].Value = detail.RowDescription;
            // Both discounts are zero, so the after-discount amount equals total.
            row.Cells[cDiscP].Value = 0m;
            row.Cells[cDiscA].Value = 0m;
            row.Cells["clmTotalAmountAfterDsicount"].Value = total;
            row.Cells["clmTotalTax"].Value = tax;
            row.Cells["clmDateOfTsv"].Value = detail.DateOfTsv;
            row.Cells["clmTotalAmountAnTotalTax"].Value = total + tax;
            row.Cells["clmSerial"].Value = "";
            row.Cells[cPrice].Value = unitPrice;
            row.Cells[cTotal].Value = total;
            row.Cells["clmProductid"].Value = detail.ProductID;
            row.Cells["clmRepositoryID"].Value = detail.RepositoryID;
            row.Cells["clmSalesManID"].Value = detail.SalesManID;
            row.Cells["clmSalesManName"].Value = detail.TblSalesMan != null ? detail.TblSalesMan.SalesManName : "";
            row.Cells["clmUnit1Name"].Value = detail.TblProduct.TblUnit.UnitName;
            // Saved custom field values are keyed by the source detail ID, not by the new row.
            ApplySavedCustomValues(row, detail.InvoiceDetailsID);
        }
    }
}
