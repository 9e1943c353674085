namespace BellaVan.Training
{
    /// <summary>وضعیت دوره؛ عدد در ستون Status جدول دوره‌ها (پیش‌فرض ۱)</summary>
    public enum CourseStatus : byte { Planned = 1, Running = 2, Finished = 3, Cancelled = 4 }

    /// <summary>وضعیت عضو دوره؛ عدد در ستون Status (پیش‌فرض ۱، قبول ۳)</summary>
    public enum MemberStatus : byte { Registered = 1, Studying = 2, Passed = 3, Failed = 4, Withdrawn = 5 }

    /// <summary>حضور عضو در یک جلسه؛ عدد در ستون State، صفر یعنی ثبت نشده</summary>
    public enum Presence : byte { None = 0, Present = 1, Absent = 2, Late = 3, Excused = 4 }

    /// <summary>چاپ‌های آموزش (با کلید متنی TrainingPrint.Key ذخیره می‌شوند)</summary>
    public enum TrainingPrintKind { CourseList, CourseSheet, Attendance, SessionSheet, Certificate, PersonHistory }

    /// <summary>آغازگر چاپ دلخواه آموزش (با نام در کاتالوگ ذخیره می‌شود)</summary>
    public enum TrainingStarter { MemberList, Certificate, Appreciation, PersonPage, LetterTemplate }
}
