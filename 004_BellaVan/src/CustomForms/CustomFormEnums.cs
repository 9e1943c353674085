namespace BellaVan.CustomForms
{
    /// <summary>نوع قطعهٔ فرم (در XML به نام ذخیره می‌شود)</summary>
    public enum FieldType
    {
        Text, Memo, Number, Money, Date, Time, Check, Choice, Radio, MultiChoice,
        Person, Product, Formula, Grid, Attachment, Section, Note, AutoNumber, DocNumber
    }

    /// <summary>
    /// نوع نتیجهٔ فرمول؛ ترتیب همان CustomFormText.Results است
    /// </summary>
    public enum FormulaResult { Number, Money, Date, Time, YesNo }

    /// <summary>
    /// قالب و کنترل ورود متن کوتاه؛ ترتیب همان CustomFormText.Formats است
    /// </summary>
    public enum TextFormat { Any, Mobile, Phone, Email, NationalCode, Digits, PostalCode }

    /// <summary>
    /// جمع پایین ستون جدول؛ ترتیب همان CustomFormText.Totals است
    /// </summary>
    public enum ColumnTotal { None, Sum, Average, Count, Min, Max }

    /// <summary>محل نمایش فرم پیوندی نسبت به فرم برنامه</summary>
    public enum LinkPlacement { Before, Inside, AfterSave }

    /// <summary>جای پنل فرم پیوندی داخل فرم برنامه</summary>
    public enum InsideDock { Bottom, Right, Left }

    /// <summary>سبک نمای فرم: طراحی، ثبت رکورد، پنل فشرده</summary>
    public enum ViewStyle { Entry, Design, Compact }

    /// <summary>اثر ثبت فرم در حسابداری؛ صفر یعنی بی‌اثر</summary>
    public enum PostingKind { None, Invoice, Accounting }

    /// <summary>طرف ردیف سند: صفر بدهکار، یک بستانکار</summary>
    public enum PostingSide { Debit, Credit }

    /// <summary>حساب ردیف سند: ثابت، فیلد شخص فرم، ستون شخص جدول</summary>
    public enum PostingAccount { Fixed, Field, Column }

    /// <summary>مبلغ ردیف فاکتور از فی یا از مبلغ کل ردیف</summary>
    public enum InvoicePriceMode { UnitPrice, LineAmount }

    /// <summary>مالیات ردیف فاکتور</summary>
    public enum InvoiceTaxMode { None, Percent, Amount }
}
