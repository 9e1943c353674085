namespace BellaVan.Crm
{
    /// <summary>نوع پیشنهاد فروش</summary>
    public enum SuggestKind { Replenish, WinBack, CrossSell, UpSell, Clearance, Popular }
}
