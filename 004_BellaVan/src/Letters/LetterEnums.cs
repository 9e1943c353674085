namespace BellaVan.Letters
{
    /// <summary>نوع قالب و نامه؛ عدد در ستون Kind جدول‌ها ذخیره می‌شود</summary>
    public enum LetterKind : byte { Letter = 1, Mission = 2 }

    /// <summary>حالت قالب؛ عدد در ستون Mode ذخیره می‌شود</summary>
    public enum TemplateMode : byte { Text = 1, Form = 2 }

    /// <summary>وضعیت نامهٔ صادرشده؛ عدد در ستون Status ذخیره می‌شود</summary>
    public enum LetterStatus : byte { Issued = 1, Cancelled = 2 }

    /// <summary>نوع فیلد دلخواه قالب؛ در XML فیلدها به عدد ذخیره می‌شود و نبودنش یعنی متن (۱)</summary>
    public enum LetterFieldType : byte { Text = 1, Number = 2, Date = 3, Money = 4, Person = 5 }
}
