namespace BellaVan
{
    public partial class TblInvoice
    {
        /// <summary>The text sent to Mob after the invoice is saved (clsPublic.SendSms); not a column.</summary>
        public string SMSMessage { get; set; }
    }
}
