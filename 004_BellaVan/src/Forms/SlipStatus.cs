namespace BellaVan.Classes.BankSlip
{
    /// <summary>The state of a slip in the bank slip inbox (TblBankSlipInbox.Status).</summary>
    public enum SlipStatus : byte
    {
        New = 0,
        Ignored = 1,
        Done = 2,
        Duplicate = 3
    }
}
