using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>دریافت و پرداخت (نسخهٔ آزمایشی): همان سند Norrora.Forms.frmPayReceipt، با نوع سند پس از ساخت.</summary>
    public class frm_PayReceipt_New : Norrora.Forms.frmPayReceipt
    {
        private EnumarationAccount.AccountNoeSanad noe = EnumarationAccount.AccountNoeSanad.Daryaft;

        public frm_PayReceipt_New() : base(EnumarationAccount.AccountNoeSanad.Daryaft)
        {
        }

        public EnumarationAccount.AccountNoeSanad _noesanad
        {
            get { return noe; }
            set { noe = value; SetKind(value); }
        }
    }
}
