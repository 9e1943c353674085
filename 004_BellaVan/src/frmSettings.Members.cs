namespace BellaVan
{
    public partial class frmSettings
    {
        /// <summary>نوع فاکتور فروش (معمولی یا لمسی) را در گزینهٔ TouchInvoiceMode می‌نویسد؛ بی‌انتخاب چیزی عوض نمی‌شود.</summary>
        private void SaveInvoiceMode()
        {
            if (cmbInvoiceMode.SelectedIndex < 0) return;
            clsOption.TextOptionSet(TouchPos.PosSettings.TouchInvoiceModeOption, cmbInvoiceMode.SelectedIndex == 1 ? "1" : "0");
        }

        /// <summary>فیلد تمام‌عرض کارت (تا ۱۶ پیکسل مانده به لبه) کنار برچسب MyEmailLabel.</summary>
        private T MyEmailField<T>(SettingsCard card, T c, int top) where T : System.Windows.Forms.Control
        {
            return MyEmailField(card, c, top, System.Math.Max(120, card.Width - 176 - 8 - 16));
        }

        private void button1_Click_1(object sender, System.EventArgs e)
        {
        }
    }
}
