using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using static ObvaVo.Windows.Enumaration;

namespace BellaVan.Frm_Panel
{
    /// <summary>
    /// Opens one saved document by its number, to view it or (when Tag names the edit mode) to
    /// edit it: invoices of each kind, receipts and payments, accounting documents and store
    /// transfers; the bank operations and the change book open their own windows.
    /// </summary>
    public class frm_Panel_View_Or_Edit : frmJaltelin
    {
        private readonly TextBox txtNumber = new TextBox { Width = 160, TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
        private readonly Label lblMessage = new Label { Dock = DockStyle.Bottom, Height = 26, TextAlign = ContentAlignment.MiddleCenter };

        /// <summary>The title at the top of the window.</summary>
        public Label LblTitr { get; private set; }

        public frm_Panel_View_Or_Edit()
        {
            Text = "مشاهده سند";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            BackColor = CheckFormKit.PageBack;
            Font = CheckFormKit.Regular(9.5F);
            CloseFormWithEsc = true;
            ClientSize = new Size(560, 330);

            LblTitr = new Label { Dock = DockStyle.Top, Height = 44, Font = CheckFormKit.Bold(13F), TextAlign = ContentAlignment.MiddleCenter, Text = Text, BackColor = Color.White };
            var number = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 44, Padding = new Padding(16, 10, 16, 0), RightToLeft = RightToLeft.Yes };
            number.Controls.Add(new Label { Text = "شماره سند", AutoSize = true, Margin = new Padding(3, 4, 3, 0) });
            number.Controls.Add(txtNumber);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(12, 6, 12, 6), RightToLeft = RightToLeft.Yes };
            Add(buttons, "btnSaveSell", "فاکتور فروش", () => OpenInvoice((byte)Invoice_And_PayReceipt_Type.FactoreForosh, "فاکتور فروش"));
            Add(buttons, "btnSaveBuy", "فاکتور خرید", () => OpenInvoice((byte)Invoice_And_PayReceipt_Type.FactoreKharid, "فاکتور خرید"));
            Add(buttons, "btnSaveReturnSell", "برگشت از فروش", () => OpenInvoice((byte)Invoice_And_PayReceipt_Type.BarGashtAzForosh, "برگشت از فروش"));
            Add(buttons, "btnSaveReturnBuy", "برگشت از خرید", () => OpenInvoice((byte)Invoice_And_PayReceipt_Type.BargashtAzKharid, "برگشت از خرید"));
            Add(buttons, "btnSavePreInvoice", "پیش‌فاکتور", () => OpenInvoice((byte)Invoice_And_PayReceipt_Type.PishFactor, "پیش‌فاکتور"));
            Add(buttons, "btnReceipt", "سند دریافت", () => WithNumber(n => clsDocumentOpener.OpenAccountDocument(this, n, EnumarationAccount.AccountNoeSanad.Daryaft, Editing)));
            Add(buttons, "btnPay", "سند پرداخت", () => WithNumber(n => clsDocumentOpener.OpenAccountDocument(this, n, EnumarationAccount.AccountNoeSanad.Pardakht, Editing)));
            Add(buttons, "btnAccount", "سند حسابداری", () => WithNumber(n => clsDocumentOpener.OpenAccountDocument(this, n, EnumarationAccount.AccountNoeSanad.SanadeHesabdari, Editing)));
            Add(buttons, "btnViewTransfer", "انتقال بین انبارها", () => WithNumber(n => clsDocumentOpener.OpenTransfer(this, n, Editing)));
            Add(buttons, "btnBank", "عملیات بانکی", () => new frmBankReport().Show(this));
            Add(buttons, "btnChangeBook", "دفتر تغییرات", () => { using (frmChangeBook form = new frmChangeBook()) form.ShowDialog(this); });

            Controls.Add(buttons);
            Controls.Add(number);
            Controls.Add(LblTitr);
            Controls.Add(lblMessage);
            Shown += delegate { LblTitr.Text = string.IsNullOrEmpty(LblTitr.Text) ? Text : LblTitr.Text; txtNumber.Focus(); };
        }

        /// <summary>Tag names the edit mode ("Edit", "Edit_Mode"); anything else only views.</summary>
        private bool Editing
        {
            get { return Tag != null && Tag.ToString().StartsWith("Edit", StringComparison.OrdinalIgnoreCase); }
        }

        private void Add(FlowLayoutPanel panel, string name, string text, Action open)
        {
            Button b = CheckFormKit.NewButton(text);
            b.Name = name;
            b.Size = new Size(160, 40);
            b.Margin = new Padding(6);
            b.Click += delegate
            {
                lblMessage.Text = "";
                try { open(); }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "باز کردن سند");
                    lblMessage.Text = "سند باز نشد: " + ex.Message;
                }
            };
            panel.Controls.Add(b);
        }

        private void WithNumber(Action<long> open)
        {
            long number;
            string text = new string(txtNumber.Text.Select(c => c >= '۰' && c <= '۹' ? (char)('0' + (c - '۰')) : c).ToArray()).Trim();
            if (!long.TryParse(text, out number) || number <= 0)
            {
                lblMessage.Text = "شماره سند را وارد کنید.";
                txtNumber.Focus();
                return;
            }
            open(number);
        }

        private void OpenInvoice(byte type, string title)
        {
            WithNumber(n =>
            {
                TblInvoice invoice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
                    .FirstOrDefault(i => i.Recycle == 1 && i.InvoiceType == type && i.DocumentNumber == n);
                if (invoice == null) { lblMessage.Text = title + " با این شماره پیدا نشد."; return; }
                clsDocumentOpener.OpenInvoice(this, invoice.InvoiceID,
                    Editing ? BellaVan.Definition.frmCustomerReport.DocumentAction.Edit : BellaVan.Definition.frmCustomerReport.DocumentAction.View,
                    title + " " + n);
            });
        }
    }
}
