namespace BellaVan.Classes
{
    /// <summary>سطح حساب در چارت: کل، معین، تفصیلی</summary>
    public enum BookLevel
    {
        Kol = 1,
        Moin = 2,
        Tafsili = 3
    }

    /// <summary>
    /// نوع دفتر. Kol و Moin هم‌مقدار BookLevel هستند (LevelOf به این تکیه دارد).
    /// </summary>
    public enum BookKind
    {
        Journal = 0,
        Kol = BookLevel.Kol,
        Moin = BookLevel.Moin,
        ByAccount = 3
    }

    /// <summary>نوع سطر دفتر</summary>
    public enum BookRowType
    {
        Line,
        DocumentHeader,
        JournalLine,
        Account,
        Opening,
        Total,
        Closing
    }

    /// <summary>نوع عملیات در دفتر روزانه</summary>
    public enum DailyOp
    {
        Sale,
        Purchase,
        SaleReturn,
        PurchaseReturn,
        Receipt,
        Payment,
        Expense,
        CheckDeposit,
        CheckBounce,
        CheckCollect,
        CheckPass,
        ConsignmentBuy,
        ConsignmentSell,
        ConsignmentReturnSell,
        ConsignmentReturnBuy,
        Transfer,
        Manual,
        ConsignmentPurchase = ConsignmentBuy,
        ConsignmentSale = ConsignmentSell,
        ConsignmentSaleReturn = ConsignmentReturnSell,
        ConsignmentPurchaseReturn = ConsignmentReturnBuy
    }

    /// <summary>نوع سطر دفتر روزانه</summary>
    public enum DailyRowType
    {
        Normal,
        Group,
        Detail,
        Opening,
        Total
    }

    /// <summary>نوع سطر صورت‌های مالی</summary>
    public enum StatementLineType
    {
        Header,
        Item,
        Subtotal,
        Total,
        Warning
    }

    /// <summary>روش بهای تمام‌شده کالا (کد در تنظیمات به صورت عدد ذخیره می‌شود)</summary>
    public enum CostMethod
    {
        WeightedAverage = 0,
        Fifo = 1,
        Lifo = 2,
        LastPurchase = 3,
        SpecificIdentification = 4
    }

    /// <summary>نوع گردش کالا در محاسبه بهای تمام‌شده</summary>
    public enum CostMovementType
    {
        Purchase,
        PurchaseReturn,
        Sale,
        SaleReturn
    }

    /// <summary>فیلتر موجودی در لیست قیمت (به ترتیب کمبو)</summary>
    public enum PriceListStock
    {
        All = 0,
        InStock = 1,
        OutOfStock = 2
    }

    /// <summary>مرتب‌سازی لیست قیمت (به ترتیب کمبو)</summary>
    public enum PriceListSort
    {
        Name = 0,
        Code = 1,
        Group = 2,
        PriceLow = 3,
        PriceHigh = 4,
        StockHigh = 5
    }

    /// <summary>نوع سطر تراز دو ستونی؛ Other حساب کلی است که زیر گروه‌های ترازنامه نیامده است</summary>
    public enum TwoColumnRow
    {
        Account,
        Inventory,
        Other
    }
}
