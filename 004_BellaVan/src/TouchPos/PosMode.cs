namespace BellaVan.TouchPos
{
    /// <summary>حالت باز شدن صندوق لمسی: فاکتور تازه، اصلاح فاکتور یا فقط دیدن</summary>
    public enum PosMode { New, Edit, View }
}
