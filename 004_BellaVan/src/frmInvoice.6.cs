/*
 * Deletes the invoice shown in the form by marking it as recycled instead of removing it, after
 * asking the user to confirm. Each deletion adds a TblRecycle entry naming the machine, user,
 * document ID and invoice type, and sets the document's Recycle field to 3. The writes run inside
 * a delegate passed to Db.Save, whose boolean result decides whether the form closes, is reset, or
 * is reloaded. A document that has only a print ID uses a short path. A loaded document must first
 * pass posting, consignment, installment and serial checks, and it also clears its automatic
 * accounting document.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Linq.SqlClient;
using System.Linq;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using Stimulsoft.Report;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
	public partial class frmInvoice : frmJaltelin
	{
		private void btnDeleteJaltelin_Click(object sender, EventArgs e)
		{
			// This short path runs when nothing is loaded for editing (InvoiceID is 0) but the
			// form still holds a document ID for printing.
			if (TblInvoiceForEditOrView.InvoiceID == 0L && lngInvoiceIDForPrint > 0L)
			{
				TblInvoice tblInvoice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where((TblInvoice iid) => iid.InvoiceID == lngInvoiceIDForPrint).FirstOrDefault();
				if (AppMessageBox.Show($" آیا از حذف پیش فاکتور شماره {tblInvoice.DocumentNumber.ToString()} مطمئن هستید.", "پیغام سیستم", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					return;
				}
				if (BellaVan.Core.Db.Save(() =>
				{
					TblRecycle entity = new TblRecycle
					{
						ComputerName = Environment.MachineName,
						DocumetMainIDAfterEdit = 0L,
						DocumetMainIDBeforeEdit = lngInvoiceIDForPrint,
						RecycleDateTime = DateTime.Now,
						RecycleType = 3,
						RefrenceID = (int)_InvoiceType,
						UserID = clsPublic.shortUserID
					};
					clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRecycles.InsertOnSubmit(entity);
					tblInvoice.Recycle = 3;
					clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
				}))
				{
					// Only after a successful save is the draft close confirmed and the form
					// closed. A failed save leaves the form open.
					clsDraftRecovery.CloseConfirmed(this);
					Close();
				}
			}
			else
			{
				// If no document has been saved yet, there is nothing to delete.
				if (lngInvoiceIDForPrint <= 0)
				{
					return;
				}
				// Each of these three checks can veto the delete, and the method then returns with
				// no change made.
				if (BellaVan.CustomForms.CustomFormPosting.BlockNativeChange(this, 1, TblInvoiceForEditOrView.InvoiceID, "حذف"))
				{
					return;
				}
				if (!ConsignmentCanBeDeleted(TblInvoiceForEditOrView.InvoiceID))
				{
					return;
				}
				if (clsInstallment.BlockInvoiceDelete(this, TblInvoiceForEditOrView.InvoiceID))
				{
					return;
				}
				string text = null;
				string text2 = null;
				Invoice_And_PayReceipt_Type _PayReceipt_Type = Invoice_And_PayReceipt_Type.None;
				// Chooses the document title for the prompts and the pay/receipt type recorded if
				// a linked payment is also deleted. For example, SaleInvoice gives the receipt
				// wording and InReceiptCash. Proforma and Consignment leave the type as None and
				// the second prompt word null.
				switch (_InvoiceType)
				{
				case Invoice_And_PayReceipt_Type.PurchaseInvoice:
					text = "فاکتور خرید";
					text2 = "پرداخت";
					_PayReceipt_Type = Invoice_And_PayReceipt_Type.PayReceiptCash;
					break;
				case Invoice_And_PayReceipt_Type.SaleInvoice:
					text = "فاکتور فروش";
					text2 = "دریافت";
					_PayReceipt_Type = Invoice_And_PayReceipt_Type.InReceiptCash;
					break;
				case Invoice_And_PayReceipt_Type.PurchaseReturnInvoice:
					text = "فاکتور برگشت از خرید";
					text2 = "دریافت";
					_PayReceipt_Type = Invoice_And_PayReceipt_Type.InReceiptCash;
					break;
				case Invoice_And_PayReceipt_Type.SaleReturnInvoice:
					text = "فاکتور برگشت از فروش";
					_PayReceipt_Type = Invoice_And_PayReceipt_Type.PayReceiptCash;
					text2 = "پرداخت";
					break;
				case Invoice_And_PayReceipt_Type.Proforma:
					text = "پیش فاکتور";
					break;
				case Invoice_And_PayReceipt_Type.Consignment:
					break;
				}

				// For consignment types, the consignment title replaces whatever the switch chose.
				if (clsConsignment.IsConsignment((byte)_InvoiceType))
				{
					text = clsConsignment.Title((byte)_InvoiceType);
				}

				if (AppMessageBox.Show($" آیا از حذف {text} شماره {txtDocumentNumber.Text} مطمئن هستید.", "پیغام سیستم", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					return;
				}
				if (!ConfirmChangeOfPurchase(true))
				{
					return;
				}
				// If serials were generated from this invoice, the delete is refused. The message
				// names the serial document that must be cancelled first.
				TblAutoGenerateSerialMain tblAutoGenerateSerialMain = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAutoGenerateSerialMains.Where((TblAutoGenerateSerialMain iid) => iid.InvoiceID == lngInvoiceIDForPrint).FirstOrDefault();
				if (tblAutoGenerateSerialMain != null)
				{
					AppMessageBox.Show("با این شماره سند سریال تولید شده و امکان حذف این سند وجود ندارد.\n\nدر صورت نیاز به حذف این سند در ابتدا باید سند ورود " + tblAutoGenerateSerialMain.TblSerialMain.DocumentNumber.ToString() + " این سریال ها را از مدیریت سریال ابطال نمایید.", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					// The user is asked only when a linked pay/receipt ID exists. The answer is
					// taken before Db.Save, so no dialog opens inside the save delegate.
					bool bolDeletePayReceipt = (lngPayReceiptIDForPrint != 0L && AppMessageBox.Show($" برای این فاکتور سند {text2} ثبت شده است آیا آنرا حذف میکنید؟.", "پیغام سیستم", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes);
					// The ID is copied into a local so every query lambda below filters on one
					// fixed value.
					long lngInvoiceIDForDelete = TblInvoiceForEditOrView.InvoiceID;
					if (BellaVan.Core.Db.Save(() =>
					{
						TblRecycle entity = new TblRecycle
						{
							ComputerName = Environment.MachineName,
							DocumetMainIDAfterEdit = 0L,
							DocumetMainIDBeforeEdit = lngInvoiceIDForDelete,
							RecycleDateTime = DateTime.Now,
							RecycleType = 3,
							RefrenceID = (int)_InvoiceType,
							UserID = clsPublic.shortUserID
						};
						clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRecycles.InsertOnSubmit(entity);
						clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where((TblInvoice iid) => iid.InvoiceID == lngInvoiceIDForDelete).FirstOrDefault().Recycle = 3;
						if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where((TblSerialMain iid) => iid.InvoiceID == lngInvoiceIDForDelete).FirstOrDefault() != null)
						{
							clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where((TblSerialMain iid) => iid.InvoiceID == lngInvoiceIDForDelete).FirstOrDefault().Recycle = 3;
						}
						// This first SubmitChanges stores the invoice and serial marks before the
						// automatic accounting document is processed with the Delete type.
						clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
						new clsAccount().Invoice_AccountingDocumentAtumatic(0L, _InvoiceType, lngInvoiceIDForDelete, ObvaVo.Windows.Enumaration.Document_Type.Delete);
						if (bolDeletePayReceipt)
						{
							TblRecycle entity2 = new TblRecycle
							{
								ComputerName = Environment.MachineName,
								DocumetMainIDAfterEdit = 0L,
								DocumetMainIDBeforeEdit = lngPayReceiptIDForPrint,
								RecycleDateTime = DateTime.Now,
								RecycleType = 3,
								RefrenceID = (int)_PayReceipt_Type,
								UserID = clsPublic.shortUserID
							};
							clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRecycles.InsertOnSubmit(entity2);
							// Only manual (Automatic == 0), still-active (Recycle == 1) account
							// rows drafted from this invoice are marked. They are written by the
							// second SubmitChanges.
							foreach (TblAccount item in (from iid in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts
							where iid.DraftID == lngInvoiceIDForDelete && iid.Automatic == 0 && iid.Recycle == 1
							select iid).ToList())
							{
								item.Recycle = 3;
							}
							clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
						}
					}))
					{
						// On success the form is reset through the cancel handler. On failure the
						// invoice is reloaded so the form matches the stored data.
						btnCancelJaltelin_Click(sender, null);
					}
					else
					{
						ReloadInvoiceForEditAfterFailedSave();
					}
				}
			}
		}
	}
}
