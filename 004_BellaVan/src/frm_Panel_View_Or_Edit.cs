using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using static ObvaVo.Windows.Enumaration;

namespace BellaVan
{
    /// <summary>
    /// پنل مشاهده یا اصلاح سند: نوع سند را برمی‌گزیند، شمارهٔ آن را می‌پرسد و سند را با
    /// clsDocumentOpener در حالت اصلاح یا مشاهده (بسته به Tag) باز می‌کند.
    /// </summary>
    public class frm_Panel_View_Or_Edit : frmJaltelin
    {
        public ObvaVo.Windows.Forms.Label LblTitr;
        private readonly FlowLayoutPanel pnlButtons;
        public ObvaVo.Windows.Forms.Button btnSaveSell, btnSaveBuy, btnSavePreInvoice, btnSaveReturnSell, btnSaveReturnBuy,
            btnReceipt, btnPay, btnAccount, btnBank, btnViewTransfer, btnChangeBook;

        public frm_Panel_View_Or_Edit()
        {
            Name = "frm_Panel_View_Or_Edit";
            Size = new Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            LblTitr = new ObvaVo.Windows.Forms.Label { Dock = DockStyle.Top, Height = 48, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, 178) };
            pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(16) };
            btnSaveSell = Add("btnSaveSell", "فاکتور فروش", () => OpenInvoice(Invoice_And_PayReceipt_Type.فروش, "فـاکـتـور فــروش"));
            btnSaveBuy = Add("btnSaveBuy", "فاکتور خرید", () => OpenInvoice(Invoice_And_PayReceipt_Type.خرید, "فـاکـتـور خــریـد"));
            btnSavePreInvoice = Add("btnSavePreInvoice", "پیش فاکتور", () => OpenInvoice(Invoice_And_PayReceipt_Type.پیش_فاکتور_فروش, "پـیـش فـاکـتـور"));
            btnSaveReturnSell = Add("btnSaveReturnSell", "برگشت از فروش", () => OpenInvoice(Invoice_And_PayReceipt_Type.برگشت_فروش, "فـاکـتـور بـرگـشت از فـروش"));
            btnSaveReturnBuy = Add("btnSaveReturnBuy", "برگشت از خرید", () => OpenInvoice(Invoice_And_PayReceipt_Type.برگشت_خرید, "فـاکـتـور بـرگـشت از خـرید"));
            btnReceipt = Add("btnReceipt", "سند دریافت", () => OpenAccount(EnumarationAccount.AccountNoeSanad.Daryaft));
            btnPay = Add("btnPay", "سند پرداخت", () => OpenAccount(EnumarationAccount.AccountNoeSanad.Pardakht));
            btnAccount = Add("btnAccount", "سند حسابداری", () =>
            {
                long n = AskNumber("سند حسابداری");
                if (n > 0) clsDocumentOpener.OpenAccountingDocument(this, n, (byte)EnumarationAccount.AccountNoeSanad.SanadeHesabdari, false, null);
            });
            btnBank = Add("btnBank", "سند هزینه", () => OpenAccount(EnumarationAccount.AccountNoeSanad.HazineKala));
            btnViewTransfer = Add("btnViewTransfer", "انتقال بین انبار", () =>
            {
                long n = AskNumber("انتقال بین انبار");
                if (n > 0) clsDocumentOpener.OpenTransfer(this, n, IsEdit);
            });
            btnChangeBook = Add("btnChangeBook", "دفتر اصلاحات", () => new frmChangeBook().Show(this));
            Controls.Add(pnlButtons);
            Controls.Add(LblTitr);
        }

        private bool IsEdit
        {
            get { return Convert.ToString(Tag) == EnumarationAccount.Document_Type.Edit_Mode.ToString(); }
        }

        private ObvaVo.Windows.Forms.Button Add(string name, string text, Action click)
        {
            var b = new ObvaVo.Windows.Forms.Button { Name = name, Text = text, Size = new Size(180, 56), Margin = new Padding(6) };
            b.Click += (s, e) => click();
            pnlButtons.Controls.Add(b);
            return b;
        }

        private long AskNumber(string kind)
        {
            string text = UiKit.Prompt(this, (IsEdit ? "اصلاح " : "مشاهده ") + kind, "شماره سند", "");
            long n;
            if (text == null) return 0;
            if (!long.TryParse(clsSoftLock.NormalizeDigits(text), out n) || n <= 0)
            {
                AppMessageBox.Show("شماره سند را به عدد وارد کنید.", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return 0;
            }
            return n;
        }

        private void OpenInvoice(Invoice_And_PayReceipt_Type type, string title)
        {
            long n = AskNumber(title);
            if (n <= 0) return;
            byte t = (byte)type;
            TblInvoice invoice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
                .FirstOrDefault(i => i.DocumentNumber == n && i.InvoiceType == t && i.Recycle == 1);
            if (invoice == null)
            {
                AppMessageBox.Show("سندی با این شماره پیدا نشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            clsDocumentOpener.OpenInvoice(this, invoice.InvoiceID,
                IsEdit ? Definition.frmCustomerReport.DocumentAction.Edit : Definition.frmCustomerReport.DocumentAction.View, title);
        }

        private void OpenAccount(EnumarationAccount.AccountNoeSanad type)
        {
            long n = AskNumber(type == EnumarationAccount.AccountNoeSanad.Pardakht ? "سند پرداخت" : type == EnumarationAccount.AccountNoeSanad.Daryaft ? "سند دریافت" : "سند هزینه");
            if (n > 0) clsDocumentOpener.OpenAccountDocument(this, n, type, IsEdit);
        }
    }
}
