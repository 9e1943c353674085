namespace BellaVan.Classes
{
    /// <summary>مقصد ورود از اکسل؛ ‎-1 یعنی هنوز نگاشت نشده</summary>
    public enum ImportTarget
    {
        Customer = 0,
        Product = 1,
        Person = Customer
    }

    /// <summary>نوع مقدار یک فیلد ورود</summary>
    public enum ImportFieldKind
    {
        Text,
        Number,
        Date,
        Phone,
        Code,
        Lookup,
        Custom
    }

    /// <summary>وضعیت یک سطر آماده‌ی ورود</summary>
    public enum ImportRowState
    {
        New,
        Update,
        Skip,
        Error,
        Insert = New
    }

    /// <summary>رفتار با سطر تکراری (به ترتیب کمبو)</summary>
    public enum DuplicateAction
    {
        Error = 0,
        Update = 1,
        AddNew = 2
    }
}
