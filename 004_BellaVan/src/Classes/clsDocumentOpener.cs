/*
 * Opens stored documents (invoices, accounting vouchers, pay/receipt documents and serial
 * transfers) in their own forms, and asks the user what to do with a document. Ask builds a
 * throwaway modal dialog and returns the chosen action, or null. Each Open method looks up what it
 * needs through the shared data context, sets up a form's title, its Tag mode text and its view or
 * edit state, then hands a load callback and a print callback to Show. Show runs the form modally
 * and disposes it afterwards. An automatic accounting voucher linked to a draft is redirected to
 * OpenInvoice.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ObvaVo.Windows;
using Norrora.Forms;
using BellaVan.Definition;

namespace BellaVan.Classes
{
    /// <summary>
    /// باز کردن هر مدل سند با فرم آن.
    /// </summary>
	public static class clsDocumentOpener
	{
		/// <summary>پرسش «مشاهده / ویرایش / چاپ / هیچ کار».</summary>
		public static BellaVan.Definition.frmCustomerReport.DocumentAction? Ask(IWin32Window owner, string strIcon, string strTitle)
		{
			// Only a button click sets result, so closing with Escape or the title-bar close box
			// returns null, the same as the fourth button.
			BellaVan.Definition.frmCustomerReport.DocumentAction? result = null;
			using (Form d = new Form())
			{
				d.Text = "عملیات سند";
				d.RightToLeft = RightToLeft.Yes;
				d.RightToLeftLayout = false;
				d.StartPosition = FormStartPosition.CenterParent;
				d.FormBorderStyle = FormBorderStyle.FixedDialog;
				d.MaximizeBox = false;
				d.MinimizeBox = false;
				d.ShowInTaskbar = false;
				// KeyPreview lets the form's KeyDown handler see Escape even while a button has
				// focus.
				d.KeyPreview = true;
				// The height is the 68-pixel header plus four 54-pixel buttons (68 + 4 × 54 =
				// 284), so the buttons fill the client area exactly.
				d.ClientSize = new Size(320, 284);
				d.BackColor = Color.FromArgb(243, 245, 249);
				d.Padding = Padding.Empty;
				Panel head = new Panel();
				head.Dock = DockStyle.Top;
				head.Height = 68;
				head.BackColor = Color.FromArgb(222, 232, 245);
				head.RightToLeft = RightToLeft.Yes;
				PictureBox ic = new PictureBox();
				ic.Image = MenuIcons.Make(strIcon);
				ic.SizeMode = PictureBoxSizeMode.Zoom;
				ic.Size = new Size(44, 44);
				// RightToLeftLayout is false, so coordinates are not mirrored; x = 262 plus width
				// 44 ends at 306, which puts the icon against the right edge.
				ic.Location = new Point(262, 12);
				ic.BackColor = Color.Transparent;
				head.Controls.Add(ic);
				Label t = new Label();
				t.Text = strTitle;
				t.AutoSize = false;
				t.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, 178);
				t.ForeColor = Color.FromArgb(28, 40, 64);
				t.TextAlign = ContentAlignment.BottomLeft;
				t.Location = new Point(10, 8);
				t.Size = new Size(242, 30);
				head.Controls.Add(t);
				Label s = new Label();
				s.Text = "چه کاری انجام شود؟";
				s.AutoSize = false;
				s.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
				s.ForeColor = Color.FromArgb(96, 110, 134);
				s.TextAlign = ContentAlignment.TopLeft;
				s.Location = new Point(10, 38);
				s.Size = new Size(242, 22);
				head.Controls.Add(s);
				// These three arrays are parallel: index i gives the button text, the icon key and
				// the returned action, so their order must stay aligned.
				string[] words = new string[] { "مشاهده", "ویرایش", "چاپ", "هیچ کار" };
				string[] icons = new string[] { strIcon, "edit", "print", "exit" };
				BellaVan.Definition.frmCustomerReport.DocumentAction?[] actions = new BellaVan.Definition.frmCustomerReport.DocumentAction?[]
				{
					BellaVan.Definition.frmCustomerReport.DocumentAction.View,
					BellaVan.Definition.frmCustomerReport.DocumentAction.Edit,
					BellaVan.Definition.frmCustomerReport.DocumentAction.Print,
					null
				};
				System.Collections.Generic.List<Control> focusable = new System.Collections.Generic.List<Control>();
				for (int i = 0; i < 4; i++)
				{
					// The action is copied into a loop-local variable because the for-loop
					// variable i is shared by all closures. Reading actions[i] inside the click
					// handler would see i = 4 and index past the array.
					BellaVan.Definition.frmCustomerReport.DocumentAction? action = actions[i];
					ObvaVo.Windows.Forms.Button b = new ObvaVo.Windows.Forms.Button();
					b.Text = words[i];
					b.Size = new Size(320, 54);
					// Button i's top is 68 + i × 54, so i = 2 sits at y = 176, directly under the
					// header and the first two buttons.
					b.Location = new Point(0, 68 + i * 54);
					b.Margin = new Padding(0);
					b.TabIndex = i;
					b.Cursor = Cursors.Hand;
					MenuButtonSkin.ApplyIcon(b, MenuIcons.Make(icons[i]));
					b.Click += delegate { result = action; d.Close(); };
					d.Controls.Add(b);
					focusable.Add(b);
				}
				d.Controls.Add(head);
				MenuButtonSkin.Chain(focusable.ToArray());
				// Focus starts on the first button, which returns View.
				d.ActiveControl = focusable[0];
				d.KeyDown += delegate(object sender, KeyEventArgs ke)
				{
					if (ke.KeyCode == Keys.Escape) { ke.Handled = true; d.Close(); }
				};
				// ShowDialog blocks until a click or Escape closes d; result is read after the
				// using block has disposed the dialog.
				d.ShowDialog(owner);
			}
			return result;
		}
		/// <summary>
		/// Handlers are attached before ShowDialog because Shown fires during it. Load runs on
		/// Shown, when the form's controls exist. With bolPrint, print runs right after load, and
		/// Close is queued through BeginInvoke so the form closes after the Shown handler returns,
		/// not inside it. Print is invoked only when bolPrint is true, so callers pass null
		/// otherwise. The form is disposed once the dialog ends, so callers must not reuse it.
		/// </summary>
		public static void Show(IWin32Window owner, Form frm, Action load, Action print, bool bolPrint)
		{
			frm.Shown += delegate
			{
				load();
				if (bolPrint)
				{
					print();
					frm.BeginInvoke(new Action(frm.Close));
				}
			};
			frm.StartPosition = FormStartPosition.CenterParent;
			frm.KeyPreview = true;
			frm.KeyDown += delegate(object s, KeyEventArgs ke)
			{
				if (ke.KeyCode == Keys.Escape) { ke.Handled = true; frm.Close(); }
			};
			frm.ShowDialog(owner);
			frm.Dispose();
		}

        #region رسید و فاکت

        /// <summary>
        /// Print opens the invoice in view mode: bolEdit is false, so the form is loaded, made
        /// view-only, printed and closed. The invoice is found by id, but the form is built for the
        /// invoice's stored type and opened by its document number. A missing invoice shows a
        /// message and opens no form.
        /// </summary>
        public static void OpenInvoice(IWin32Window owner, long lngInvoiceId, BellaVan.Definition.frmCustomerReport.DocumentAction action, string strTitle)
		{
			bool b = action == BellaVan.Definition.frmCustomerReport.DocumentAction.Print;
            bool bolEdit = action == BellaVan.Definition.frmCustomerReport.DocumentAction.Edit;
			#region Open
			// Tag carries the mode as the enum name text; the title prefix is chosen from the same
			// flag.
			string strOpen = (bolEdit == true) ? (Enumaration.Document_Type.Edit).ToString() : (Enumaration.Document_Type.View).ToString();
			string strTitr = (bolEdit == true) ? "اصلاح " : "مشاهده ";
			#endregion
			#region Load Factor
			TblInvoice objInvoice = BellaVan.clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
				.Where(i => (i.InvoiceID == lngInvoiceId)).FirstOrDefault();
			if (objInvoice == null)
			{
				AppMessageBox.Show("فاکتور پیدا نشد.", "اخطار...",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Asterisk);
				return;
			}
			long lngNumber = Convert.ToInt64(objInvoice.DocumentNumber);
			int intInvoiceType = (int)objInvoice.InvoiceType;
			#endregion
			frmInvoice frmInvoice = new frmInvoice((Enumaration.Invoice_And_PayReceipt_Type)intInvoiceType);
			frmInvoice.lblTitr.Text = strTitr + strTitle;
			frmInvoice.Tag = strOpen;
			// The load callback opens the document first and only then applies view-only, so the
			// fields are filled before they are locked.
			BellaVan.Classes.clsDocumentOpener.Show(owner, frmInvoice,
				delegate() { frmInvoice.OpenDocument(lngNumber); if (!bolEdit) frmInvoice.ApplyViewOnly(); },
				frmInvoice.PrintLoaded, b);
		}
		#endregion

		#region حسابداری

		/// <summary>
		/// سند حسابداری را در فرم مشاهده فقط-خواندنی آن باز می‌کند.
		/// حساب خودکار اگر به فاکتوری وابسته باشد، همان فاکتور باز می‌شود.
		/// </summary>
		public static bool OpenAccountingDocument(IWin32Window owner, long lngDocumentNumber, byte bytDocumentType, bool bolAutomatic, long? lngDraftId)
		{
			// Returns false, showing nothing, for any type other than SanadeHesabdari, Daryaft,
			// Pardakht or HazineKala, and true otherwise. Everything here opens read-only.
			EnumarationAccount.AccountNoeSanad type = (EnumarationAccount.AccountNoeSanad)bytDocumentType;
			// An automatic voucher with a positive draft id opens that invoice by id in View mode
			// instead of the voucher form.
			if (type == EnumarationAccount.AccountNoeSanad.SanadeHesabdari && bolAutomatic && lngDraftId.HasValue && lngDraftId.Value > 0)
			{
				OpenInvoice(owner, lngDraftId.Value, BellaVan.Definition.frmCustomerReport.DocumentAction.View, "فاکتور");
				return true;
			}
            string strTitle;
			Form frm;
			Action load;
			Action print;
			if (type == EnumarationAccount.AccountNoeSanad.SanadeHesabdari)
			{
				strTitle = "مشاهده سند حسابداری " + lngDocumentNumber.ToString();
				frmAccounting frmAccount = new frmAccounting();
				frmAccount.lblTitr.Text = strTitle;
				frmAccount.Text = strTitle;
				frmAccount.Tag = Enumaration.Document_Type.View.ToString().ToLower();
				// The temporary-save button is relabelled and given a printer image, and delete
				// and save are hidden, so the accounting form offers printing only.
				frmAccount.btnSaveMovaghat.Text = "چاپ (F4)";
				frmAccount.btnSaveMovaghat.Image = global::BellaVan.Properties.Resources.printer2;
				frmAccount.btnDelete.Visible = false;
				frmAccount.btnSave.Visible = false;
				frm = frmAccount;
				load = delegate() { frmAccount.OpenDocument(lngDocumentNumber); frmAccount.ApplyViewOnly(); };
				print = frmAccount.PrintLoaded;
			}
			else if (type == EnumarationAccount.AccountNoeSanad.Daryaft
				|| type == EnumarationAccount.AccountNoeSanad.Pardakht
				|| type == EnumarationAccount.AccountNoeSanad.HazineKala)
			{
				// Title example: type Daryaft with number 42 gives the view prefix, the receipt
				// text and then "42".
				strTitle = "مشاهده " + (type == EnumarationAccount.AccountNoeSanad.Pardakht ? "سند پرداخت "
					: (type == EnumarationAccount.AccountNoeSanad.Daryaft ? "سند دریافت " : "سند هزینه ")) + lngDocumentNumber.ToString();
				Norrora.Forms.frmPayReceipt frmPayReceipt = new Norrora.Forms.frmPayReceipt(type);
				frmPayReceipt.DraftCostType = EnumarationAccount.Document_Type.View_Mode;
				// The pay-receipt form's Tag holds the Edit name even here; view mode is set
				// through DraftCostType and ApplyViewOnly.
				frmPayReceipt.Tag = Enumaration.Document_Type.Edit.ToString();
				frmPayReceipt.lblTitrJaltelin.Text = strTitle;
				frm = frmPayReceipt;
				load = delegate() { frmPayReceipt.OpenDocument(lngDocumentNumber); frmPayReceipt.ApplyViewOnly(); };
				print = frmPayReceipt.PrintLoaded;
			}
			else
			{
				return false;
			}
			// bolPrint is false, so the print callback is stored but never run from here.
			BellaVan.Classes.clsDocumentOpener.Show(owner, frm, load, print, false);
			return true;
		}

		/// <summary>
		/// The TblAccounts row is matched by document number with Recycle == 1. It is used only to
		/// confirm that the voucher exists and to read Automatic and DraftID; the form type comes
		/// from the type argument.
		/// </summary>
		public static void OpenAccountDocument(IWin32Window owner, long lngDocumentNumber, EnumarationAccount.AccountNoeSanad type, bool bolEdit)
		{
            string strTitr = (bolEdit == true) ? "اصلاح " : "مشاهده ";
            string strOpen = (bolEdit == true) ? (Enumaration.Document_Type.Edit).ToString() : (Enumaration.Document_Type.View).ToString();
			TblAccount objAccount = (from a in BellaVan.clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts
									 where a.DocumentNumber == lngDocumentNumber && a.Recycle == 1
									 select a).FirstOrDefault();
			if (objAccount == null)
			{
				AppMessageBox.Show("سند وارد شده پیدا نشد.", "اخطار...",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Asterisk);
				return;
			}
			// حساب خودکار اگر به فاکتوری وابسته باشد، همان فاکتور باز می‌شود.
			if (type == EnumarationAccount.AccountNoeSanad.SanadeHesabdari
				&& objAccount.Automatic == 1
				&& objAccount.DraftID.HasValue && objAccount.DraftID.Value > 0)
			{
				// The redirect keeps the caller's mode, so editing an automatic voucher edits its
				// invoice.
				OpenInvoice(owner, objAccount.DraftID.Value, bolEdit ? BellaVan.Definition.frmCustomerReport.DocumentAction.Edit : BellaVan.Definition.frmCustomerReport.DocumentAction.View, "فاکتور");
				return;
			}
			Form frm;
			Action load;
			Action print;
            // In edit mode the accounting form keeps its save and delete buttons; only view mode
            // swaps them for printing.
            if (type == EnumarationAccount.AccountNoeSanad.SanadeHesabdari)
			{
				#region Open Account
				string strTitle = strTitr + "سند حسابداری " + lngDocumentNumber.ToString();
				frmAccounting frmAccount = new frmAccounting();
				frmAccount.lblTitr.Text = strTitle;
				frmAccount.Text = strTitle;
				frmAccount.Tag = strOpen.ToLower();
				if (!bolEdit)
				{
				    frmAccount.btnSaveMovaghat.Text = "چاپ (F4)";
				    frmAccount.btnSaveMovaghat.Image = global::BellaVan.Properties.Resources.printer2;
				    frmAccount.btnDelete.Visible = false;
				    frmAccount.btnSave.Visible = false;
				}
				frm = frmAccount;
				load = delegate()
				{
					frmAccount.OpenDocument(lngDocumentNumber);
					if (bolEdit == false) frmAccount.ApplyViewOnly();
				};
				print = frmAccount.PrintLoaded;
                #endregion
            }
            else
			{
                #region Open Pay Receipt
                // Any type other than SanadeHesabdari reaches this branch; anything that is
                // neither Pardakht nor Daryaft gets the cost-document title text.
                string strTitle = strTitr + (type == EnumarationAccount.AccountNoeSanad.Pardakht ? "سند پرداخت " : (type == EnumarationAccount.AccountNoeSanad.Daryaft ? "سند دریافت " : "سند هزینه ")) + lngDocumentNumber.ToString();
                Norrora.Forms.frmPayReceipt frmPayReceipt = new Norrora.Forms.frmPayReceipt(type);
                // The mode reaches this form through DraftCostType, while Tag stays at the Edit
                // name for both modes.
                frmPayReceipt.DraftCostType = bolEdit ? EnumarationAccount.Document_Type.Edit_Mode : EnumarationAccount.Document_Type.View_Mode;
                frmPayReceipt.Tag = Enumaration.Document_Type.Edit.ToString();
                frmPayReceipt.lblTitrJaltelin.Text = strTitle;
				frm = frmPayReceipt;
				load = delegate()
				{
					frmPayReceipt.OpenDocument(lngDocumentNumber);
					if (bolEdit == false) frmPayReceipt.ApplyViewOnly();
				};
				print = frmPayReceipt.PrintLoaded;
                #endregion
            }
			BellaVan.Classes.clsDocumentOpener.Show(owner, frm, load, print, false);
        }

		#endregion

		#region انتقال سریال

		/// <summary>
		/// No record lookup is done here, and no view-only call is made; the mode reaches the form
		/// only through Tag. Print is null, which is allowed because bolPrint is false.
		/// </summary>
		public static void OpenTransfer(IWin32Window owner, long lngDocumentNumber, bool bolEdit)
		{
			frm_Transfer_Serial_Or_Product_InRepository frmInvoice = new frm_Transfer_Serial_Or_Product_InRepository();
			frmInvoice.lblTitr.Text = (bolEdit ? "اصلاح انتقال سریال بین انبار " : "مـشـاهـده انتقال سریال بین انبار ") + lngDocumentNumber.ToString();
			frmInvoice.Tag = bolEdit ? Enumaration.Document_Type.Edit.ToString() : Enumaration.Document_Type.View.ToString();
			BellaVan.Classes.clsDocumentOpener.Show(owner, frmInvoice, delegate() { frmInvoice.OpenDocument(lngDocumentNumber); }, null, false);
		}

		#endregion

		#region icon
		/// <summary>آیکان سند به‌تفکیک نوع فاکتور؛ نوع ناشناخته → other.</summary>
		public static string InvoiceIcon(long lngInvoiceId)
		{
			TblInvoice objInvoice = BellaVan.clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
				.Where(i => (i.InvoiceID == lngInvoiceId)).FirstOrDefault();
			if (objInvoice == null) return "other";
			switch ((Enumaration.Invoice_And_PayReceipt_Type)objInvoice.InvoiceType)
			{
				case Enumaration.Invoice_And_PayReceipt_Type.Sell: return "sell";
				case Enumaration.Invoice_And_PayReceipt_Type.Buy: return "buy";
				case Enumaration.Invoice_And_PayReceipt_Type.ReturnSell: return "returnSell";
				case Enumaration.Invoice_And_PayReceipt_Type.ReturnBuy: return "returnBuy";
				default: return "other";
			}
		}
		#endregion
	}
}
