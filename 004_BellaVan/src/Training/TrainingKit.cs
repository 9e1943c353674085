/*
 * Shared helpers for the training screens: fixed colors, icon character codes and Persian labels
 * for course, member and presence states, plus parsing of solar-calendar dates, clock times and
 * numbers typed with Persian, Arabic-Indic or ASCII digits. It also builds the column catalogs for
 * people lists and course lists, each made of fixed base columns followed by active custom fields
 * keyed "CF" plus the field id. Person custom fields are cached in static fields for 60 seconds
 * per connection string, and each person's display values are computed once and kept on the
 * person. Column choices are saved as comma-joined keys under a "cols:" layout name, and both
 * catalogs are picked through the same frmTrainingColumns dialog, which returns null on cancel.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Forms_Report;
using BellaVan.Letters;
using static BellaVan.FormStyler;

#endregion

namespace BellaVan.Training;

/// <summary>
///     پایه مشترک ماژول آموزش: آیکون\u200Cها، رنگ\u200Cها، نام وضعیت\u200Cها، تاریخ و زمان و
///     ستون\u200Cهای اشخاص (اطلاعات پایه + فیلدهای سفارشی) و فهرست دوره\u200Cها.
/// </summary>
internal static class TrainingKit
{
    /// <summary>
    /// StageAccent also colors planned courses and late presence, and AttendAccent colors excused
    /// presence.
    /// </summary>
    public static readonly Color Accent = Color.FromArgb(13, 148, 136), AttendAccent = Color.FromArgb(79, 70, 229), StageAccent = Color.FromArgb(217, 119, 6);
    /// <summary>
    /// Four quality ratings ordered from lowest to highest.
    /// </summary>
    public static readonly string[] Qualities = { "ضعیف", "متوسط", "خوب", "عالی" };

    /// <summary>
    /// Default stage names in order: registration and introduction, holding the sessions, final
    /// exam, issuing certificates.
    /// </summary>
    public static string[] DefaultStages =
        { "ثبت\u200Cنام و معرفی شرکت\u200Cکنندگان", "برگزاری جلسه\u200Cها", "آزمون پایانی", "صدور گواهی" };

    /// <summary>
    /// Index order follows DayOfWeek (Sunday = 0 through Saturday = 6), so WeekDay can index the
    /// array with the enum value directly.
    /// </summary>
    private static readonly string[] WeekDays =
        { "یکشنبه", "دوشنبه", "سه\u200Cشنبه", "چهارشنبه", "پنجشنبه", "جمعه", "شنبه" };

    /// <summary>
    /// Each pair is a stable key, which is what saved column lists store, and a caption. Values
    /// also uses the caption as the lookup key into the row filled by LetterFields.AddPerson, so a
    /// caption that differs from the key written there shows as empty.
    /// </summary>
    private static readonly string[][] BuiltIn =
    {
        new[] { "NationalCode", "کد ملی" }, new[] { "PersonalCode", "کد پرسنلی" }, new[] { "PersonCode", "کد شخص" },
        new[] { "IdNumber", "شماره شناسنامه" }, new[] { "BirthDate", "تاریخ تولد" }, new[] { "Insurance", "شماره بیمه" },
        new[] { "WorkStart", "تاریخ شروع کار" }, new[] { "WorkType", "نوع کار" }, new[] { "Mobile", "موبایل" },
        new[] { "Tel", "تلفن" }, new[] { "Address", "آدرس" }, new[] { "PostalCode", "کد پستی" }, new[] { "Email", "ایمیل" }
    };

    /// <summary>
    /// Every key here matches a base column built in AllCourseColumns.
    /// </summary>
    public static readonly string[] DefaultCourseColumns =
        { "Number", "Title", "Category", "Teacher", "Start", "End", "Hours", "Sessions", "Members", "Passed", "Progress", "Status", "Location" };

    #region آیکون و عنوان

    /// <summary>
    /// Character codes for icon glyphs, turned into one-character strings by Glyph. GList and
    /// GSteps share a code, as do GTeacher and GContact.
    /// </summary>
    public const int GCourse = 0xE7BE, GPeople = 0xE716, GCalendar = 0xE787, GCheck = 0xE9D5,
        GCertificate = 0xEB95, GPrint = 0xE749, GDesign = 0xE790, GTeacher = 0xE77B, GList = 0xE8FD,
        GReport = 0xE9F9, GSave = 0xE74E, GAdd = 0xE710, GDelete = 0xE74D, GClose = 0xE711, GColumns = 0xE8A9,
        GRefresh = 0xE72C, GExcel = 0xE80A, GUp = 0xE70E, GDown = 0xE70D, GEdit = 0xE70F,
        GClock = 0xE823, GSteps = 0xE8FD, GPreview = 0xE890, GIdCard = 0xE8D4, GContact = 0xE77B,
        GAuto = 0xE945, GUndo = 0xE7A7;

    public static string Glyph(int code)
    {
        // The cast keeps the low 16 bits, which is enough because every code above fits in one
        // char.
        return ((char)code).ToString();
    }

    public static string Name(CourseStatus s)
    {
        // The default branch labels the planned state and any value not listed.
        switch (s)
        {
            case CourseStatus.Running: return "در حال برگزاری";
            case CourseStatus.Finished: return "پایان\u200Cیافته";
            case CourseStatus.Cancelled: return "لغو شده";
            default: return "برنامه\u200Cریزی\u200Cشده";
        }
    }

    public static Color ColorOf(CourseStatus s)
    {
        switch (s)
        {
            case CourseStatus.Running: return CheckFormKit.Accent;
            case CourseStatus.Finished: return CheckFormKit.Success;
            case CourseStatus.Cancelled: return CheckFormKit.Danger;
            default: return StageAccent;
        }
    }

    public static string Name(MemberStatus s)
    {
        switch (s)
        {
            case MemberStatus.Studying: return "در حال آموزش";
            case MemberStatus.Passed: return "قبول";
            case MemberStatus.Failed: return "مردود";
            case MemberStatus.Withdrawn: return "انصراف";
            default: return "ثبت\u200Cنام";
        }
    }

    /// <summary>
    /// Reverse of Name(MemberStatus): returns the first status whose label equals the text exactly.
    /// Unmatched text, including null or extra spaces, falls back to Registered.
    /// </summary>
    public static MemberStatus MemberStatusOf(string text)
    {
        foreach (MemberStatus s in Enum.GetValues(typeof(MemberStatus)))
            if (Name(s) == text)
                return s;
        return MemberStatus.Registered;
    }

    public static string Name(Presence p)
    {
        switch (p)
        {
            case Presence.Present: return "حاضر";
            case Presence.Absent: return "غایب";
            case Presence.Late: return "تأخیر";
            case Presence.Excused: return "غیبت موجه";
            // Unlisted presence values get an empty label, as in Mark, and white background and
            // muted color in BackOf and ColorOf.
            default: return "";
        }
    }

    /// <summary>نشانک کوتاه حضور روی دکمه\u200Cها.</summary>
    public static string Mark(Presence p)
    {
        switch (p)
        {
            case Presence.Present: return "✓";
            case Presence.Absent: return "✗";
            case Presence.Late: return "تأخیر";
            case Presence.Excused: return "موجه";
            default: return "";
        }
    }

    public static Color ColorOf(Presence p)
    {
        switch (p)
        {
            case Presence.Present: return CheckFormKit.Success;
            case Presence.Absent: return CheckFormKit.Danger;
            case Presence.Late: return StageAccent;
            case Presence.Excused: return AttendAccent;
            default: return CheckFormKit.Muted;
        }
    }

    public static Color BackOf(Presence p)
    {
        switch (p)
        {
            case Presence.Present: return Color.FromArgb(220, 252, 231);
            case Presence.Absent: return Color.FromArgb(254, 226, 226);
            case Presence.Late: return Color.FromArgb(254, 243, 199);
            case Presence.Excused: return Color.FromArgb(224, 231, 255);
            default: return Color.White;
        }
    }

    #endregion

    #region ارقام و تاریخ و زمان

    /// <summary>عدد با ارقام سیستم و جداکننده سه\u200Cرقمی.</summary>
    public static string Number(decimal value)
    {
        // Formats with thousands separators and at most two decimals before digit conversion, e.g.
        // 1234.567 becomes "1,234.57" and 5.00 becomes "5".
        return clsDigits.Convert(value.ToString("#,0.##", CultureInfo.InvariantCulture));
    }

    public static string DateText(DateTime? d)
    {
        // Null dates and years up to 1900 (such as DateTime.MinValue) are treated as no date and
        // shown as an empty string.
        return d.HasValue && d.Value.Year > 1900 ? clsDigits.Convert(clsDateInput.ToText(d.Value)) : "";
    }

    /// <summary>
    /// Maps Extended Arabic-Indic digits (U+06F0–U+06F9) and Arabic-Indic digits (U+0660–U+0669) to
    /// ASCII 0–9, keeps other characters, and trims. Null gives an empty string.
    /// </summary>
    private static string Ascii(string text)
    {
        StringBuilder b = new StringBuilder();
        string s = text ?? "";
        for (int i = 0; i < s.Length; i++)
            if (s[i] >= '\u06f0' && s[i] <= '\u06f9')
                b.Append((char)('0' + (s[i] - '\u06f0')));
            else if (s[i] >= '\u0660' && s[i] <= '\u0669')
                b.Append((char)('0' + (s[i] - '\u0660')));
            else
                b.Append(s[i]);
        return b.ToString().Trim();
    }

    /// <summary>ورودی تاریخ شمسی با ارقام فارسی یا انگلیسی (۱۴۰۵/۰۳/۱۵ یا ۰۵-۳-۱۵ یا ۱۴۰۵۰۳۱۵) به تاریخ.</summary>
    public static DateTime? ParseDate(string text)
    {
        string s = Ascii(text);
        if (s.Length == 0)
            return null;
        // Empty entries are dropped, so "1405//03/15" or "1405 / 3 / 15" still yields three parts.
        string[] p = s.Split(new[] { '/', '-', '.', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // A single eight-character run is cut as 4+2+2, e.g. "14050315" becomes 1405, 03, 15.
        if (p.Length == 1 && p[0].Length == 8)
            p = new[] { p[0].Substring(0, 4), p[0].Substring(4, 2), p[0].Substring(6, 2) };
        if (p.Length != 3)
            return null;
        int y, m, d;
        if (!int.TryParse(p[0], out y) || !int.TryParse(p[1], out m) || !int.TryParse(p[2], out d))
            return null;
        // Two-digit years are widened: 5 becomes 1405, 98 becomes 1398 (below 70 maps to the
        // 1400s, otherwise the 1300s).
        if (y < 100)
            y += y < 70 ? 1400 : 1300;
        // Rebuilt as zero-padded yyyy/MM/dd, e.g. 1405/3/5 becomes "1405/03/05". Checking that
        // month and day are valid is left to CheckReports.ParseDate.
        return CheckReports.ParseDate(y.ToString("0000", CultureInfo.InvariantCulture) + "/" + m.ToString("00", CultureInfo.InvariantCulture) + "/" + d.ToString("00", CultureInfo.InvariantCulture));
    }

    /// <summary>زمان با ارقام دلخواه (۹, ۹:۳۰, ۰۹۳۰, ۱۳.۱۵) به شکل HH:mm.</summary>
    public static string ParseTime(string text)
    {
        // Dots and slashes act as the hour/minute separator, so "13.15" is read as "13:15".
        string s = Ascii(text).Replace('.', ':').Replace('/', ':');
        if (s.Length == 0)
            return "";
        int h, mi = 0;
        string[] p = s.Split(':');
        // A compact three- or four-digit time takes its last two digits as minutes: "930" gives 9
        // and 30, "0930" gives 09 and 30.
        if (p.Length == 1 && p[0].Length >= 3 && p[0].Length <= 4)
            p = new[] { p[0].Substring(0, p[0].Length - 2), p[0].Substring(p[0].Length - 2) };
        // Hours must be 0–24 and minutes 0–59, and 24 is accepted only as 24:00. Missing minutes
        // stay 0 ("9" gives "09:00"), and parts after the second are not read ("9:30:45" gives
        // "09:30"). Any failure returns an empty string.
        if (!int.TryParse(p[0], out h) || (p.Length > 1 && !int.TryParse(p[1], out mi)) || h < 0 || h > 24 || mi < 0 || mi > 59 || (h == 24 && mi != 0))
            return "";
        return h.ToString("00", CultureInfo.InvariantCulture) + ":" + mi.ToString("00", CultureInfo.InvariantCulture);
    }

    /// <summary>ساعت بین دو زمان (HH:mm) — به ربع ساعت گرد می\u200Cشود.</summary>
    public static decimal HoursBetween(string from, string to)
    {
        from = ParseTime(from);
        to = ParseTime(to);
        if (from.Length == 0 || to.Length == 0)
            return 0;
        // Converts the normalized HH:mm to minutes since midnight.
        int a = int.Parse(from.Substring(0, 2), CultureInfo.InvariantCulture) * 60 + int.Parse(from.Substring(3), CultureInfo.InvariantCulture);
        int b = int.Parse(to.Substring(0, 2), CultureInfo.InvariantCulture) * 60 + int.Parse(to.Substring(3), CultureInfo.InvariantCulture);
        // An end of 00:00 after a later start counts as midnight, so 22:00–00:00 gives 2 hours.
        // Other spans where the end is not after the start return 0.
        if (b == 0 && a > 0)
            b = 24 * 60;
        if (b <= a)
            return 0;
        // Rounds the minute difference to whole quarter hours: 08:00–09:40 is 100 minutes, 100/15
        // ≈ 6.67 rounds to 7, giving 1.75.
        return Math.Round((b - a) / 15m) / 4m;
    }

    /// <summary>عدد از متن (ارقام فارسی/انگلیسی، جداکننده هزارگان می\u200Cپذیرد) — موفقیت و مقدار.</summary>
    public static bool TryDecimal(string text, out decimal value)
    {
        // Commas are stripped after LetterKit.Latin, and the rest is parsed invariantly with
        // NumberStyles.Number, so "1,250.5" yields 1250.5.
        string s = LetterKit.Latin(text).Replace(",", "");
        return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>نام فارسی روز هفته یک تاریخ میلادی.</summary>
    public static string WeekDay(DateTime d)
    {
        return WeekDays[(int)d.DayOfWeek];
    }

    #endregion

    #region فیلدهای سفارشی اشخاص

    /// <summary>
    /// Cache for CustomFields: the list, the connection string it was read for, and when it was
    /// read.
    /// </summary>
    private static List<ProductCustomField> customFields;
    private static string customFieldsFor;
    private static DateTime customFieldsAt;

    /// <summary>
    ///     فیلدهای سفارشی فعال اشخاص؛ با تغییر بانک یا پس از ۶۰ ثانیه دوباره خوانده می\u200Cشوند.
    /// </summary>
    public static List<ProductCustomField> CustomFields()
    {
        // Reloads when nothing is cached, when the database connection string has changed, or when
        // the cached list is more than 60 seconds old.
        if (customFields == null || customFieldsFor != clsPublic.strConnectionString || (DateTime.Now - customFieldsAt).TotalSeconds > 60)
        {
            try
            {
                // InvalidateCache is called before ActiveFields on every reload.
                clsCustomerCustomization.InvalidateCache();
                customFields = clsCustomerCustomization.ActiveFields();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فیلدهای سفارشی اشخاص");
                // A failed read is logged and cached as an empty list with a fresh timestamp, so
                // it is not retried until 60 seconds pass or the connection changes.
                customFields = new List<ProductCustomField>();
            }

            customFieldsFor = clsPublic.strConnectionString;
            customFieldsAt = DateTime.Now;
        }

        return customFields;
    }

    /// <summary>همه ستون\u200Cهای قابل نمایش: اطلاعات پایه شخص + فیلدهای سفارشی.</summary>
    public static List<PersonColumn> AllColumns()
    {
        // Base person columns come first, in BuiltIn order, followed by custom fields in the order
        // CustomFields returns them.
        List<PersonColumn> all = BuiltIn.Select(b => new PersonColumn { Key = b[0], Caption = b[1] }).ToList();
        // Holds every caption used so far, including custom ones added in the loop, so two custom
        // fields with the same caption are also told apart.
        HashSet<string> used = new HashSet<string>(all.Select(c => c.Caption));
        foreach (ProductCustomField f in CustomFields())
        {
            string caption = (f.Caption ?? "").Trim();
            // A blank caption falls back to a generic label with the field id.
            if (caption.Length == 0)
                caption = "فیلد " + f.FieldID;
            if (!used.Add(caption))
                caption += " (سفارشی)"; // اگر با ستون\u200Cهای پایه تکراری بود، کاربر هر دو را جدا ببیند
            // Custom keys are "CF" plus the field id, and only custom columns get a FieldId.
            all.Add(new PersonColumn { Key = "CF" + f.FieldID, Caption = caption, FieldId = f.FieldID });
        }

        return all;
    }

    /// <summary>ستون\u200Cها به ترتیب کلید ذخیره\u200Cشده (کلیدهای حذف\u200Cشده نادیده گرفته می\u200Cشوند).</summary>
    public static List<PersonColumn> Columns(IEnumerable<string> keys)
    {
        // Builds the full catalog on each call, so custom fields added since the last call are
        // included.
        Dictionary<string, PersonColumn> byKey = AllColumns().ToDictionary(c => c.Key, c => c);
        List<PersonColumn> list = new List<PersonColumn>();
        // Keeps the saved order, drops keys no longer in the catalog and adds a repeated key only
        // once.
        foreach (string key in keys)
            if (byKey.TryGetValue(key, out PersonColumn c) && !list.Contains(c))
                list.Add(c);
        return list;
    }

    /// <summary>مقدار همه ستون\u200Cها (نمایش) برای یک شخص — یک بار محاسبه و در شخص نگه\u200Cداشته می\u200Cشود.</summary>
    public static Dictionary<string, string> Values(TrainingPerson p)
    {
        if (p == null)
            return new Dictionary<string, string>();
        // The first computed map is stored on the person and returned from then on, and setting
        // Display back to null forces it to be recomputed.
        if (p.Display != null)
            return p.Display;
        Dictionary<string, string> row = new Dictionary<string, string>();
        // AddPerson fills a row keyed by display captions from the person's data row.
        Letters.LetterFields.AddPerson(row, p.Row);
        Dictionary<string, string> map = new Dictionary<string, string>();
        foreach (string[] b in BuiltIn)
            map[b[0]] = row.TryGetValue(b[1], out string v) ? v : "";
        foreach (ProductCustomField f in CustomFields())
            map["CF" + f.FieldID] = p.Custom.TryGetValue(f.FieldID, out string raw) ? clsProductCustomization.Display(f, raw) : "";
        p.Display = map;
        return map;
    }

    /// <summary>مقدار یک ستون برای یک نفر — نفر بدون شخص فقط کد ملی را دارد.</summary>
    public static string Value(TrainingMember m, PersonColumn c)
    {
        // A member with no linked person has only a national code, so every other column is empty.
        if (m.Person == null)
            return c.Key == "NationalCode" ? m.NationalCode : "";
        return Values(m.Person).TryGetValue(c.Key, out string v) ? v : "";
    }

    public static string Value(TrainingPerson p, string key)
    {
        return p != null && Values(p).TryGetValue(key, out string v) ? v : "";
    }

    /// <summary>ستون\u200Cهای ذخیره\u200Cشده یک نمایش؛ اگر ذخیره نشده باشد، ستون\u200Cهای پیش\u200Cفرض.</summary>
    public static List<string> SavedColumns(string scope, params string[] defaults)
    {
        try
        {
            // Each view saves under its own "cols:" plus scope layout name.
            string saved = TrainingDb.Layout("cols:" + scope);
            // Only a missing layout (null) falls back to defaults, while a saved empty string
            // gives an empty list.
            if (saved != null)
                return saved.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
        catch (Exception ex)
        {
            clsErrorLog.Write(ex, "ستون\u200Cهای اشخاص آموزش");
        }

        // Reached when nothing was saved or reading failed, and the failure is logged first.
        return defaults.ToList();
    }

    public static void SaveColumns(string scope, IEnumerable<string> keys)
    {
        // Stored as comma-joined keys, the form SavedColumns splits.
        try { TrainingDb.SaveLayout("cols:" + scope, string.Join(",", keys)); }
        catch (Exception ex) { clsErrorLog.Write(ex, "ذخیره ستون\u200Cهای اشخاص آموزش"); }
    }

    /// <summary>
    ///     فرم انتخاب و چیدمان ستون\u200Cهای اشخاص (بالا/پایین، تیک\u200Cدار، بستن با تأیید).
    /// </summary>
    public static List<string> PickColumns(IWin32Window owner, string title, IList<string> current)
    {
        // Returns the checked keys in their on-screen order, or null when the dialog is cancelled.
        using (frmTrainingColumns frm = new frmTrainingColumns(title, current))
            return frm.ShowDialog(owner) == DialogResult.OK ? frm.Result : null;
    }

    #endregion

    #region ستون\u200Cهای فهرست دوره\u200Cها

    /// <summary>
    ///     همه ستون\u200Cهای قابل نمایش فهرست دوره\u200Cها: فیلدهای پایه + فیلدهای دلخواه فعال دوره.
    /// </summary>
    public static List<CourseColumn> AllCourseColumns()
    {
        // Zero hours show as empty, and counts use invariant digits.
        Func<decimal, string> hours = h => h > 0 ? LetterKit.Text(h) : "";
        Func<int, string> count = n => n.ToString(CultureInfo.InvariantCulture);
        // Members shows the count with the capacity when one is set, e.g. "12 / 20", and zero
        // capacity shows the count alone.
        List<CourseColumn> all = new List<CourseColumn>
        {
            new CourseColumn("Number", "شماره", 64, c => count((int)c.Number)),
            new CourseColumn("Title", "عنوان دوره", 250, c => c.Title),
            new CourseColumn("Category", "گروه", 120, c => c.Category),
            new CourseColumn("Teacher", "استاد", 160, c => c.TeacherName),
            new CourseColumn("Location", "محل", 150, c => c.Location),
            new CourseColumn("Start", "شروع", 90, c => clsDateInput.ToText(c.Start)),
            new CourseColumn("End", "پایان", 90, c => c.End.HasValue ? clsDateInput.ToText(c.End.Value) : ""),
            new CourseColumn("Hours", "ساعت", 60, c => hours(c.TotalHours)),
            new CourseColumn("Sessions", "جلسه", 56, c => count(c.SessionCount)),
            new CourseColumn("SessionHours", "ساعت جلسه\u200Cها", 90, c => hours(c.SessionHours)),
            new CourseColumn("Members", "نفرات", 70, c => count(c.MemberCount) + (c.Capacity > 0 ? " / " + c.Capacity : "")),
            new CourseColumn("Capacity", "ظرفیت", 64, c => c.Capacity > 0 ? count(c.Capacity) : ""),
            new CourseColumn("Passed", "قبول", 56, c => count(c.PassedCount)),
            new CourseColumn("PassScore", "حد نصاب نمره", 90, c => c.PassScore.HasValue ? LetterKit.Text(c.PassScore.Value) : ""),
            new CourseColumn("Progress", "مراحل", 70, c => c.Progress),
            new CourseColumn("Stages", "تعداد مراحل", 80, c => c.StageCount > 0 ? count(c.StageCount) : ""),
            new CourseColumn("Status", "وضعیت", 120, c => Name(c.Status)),
            new CourseColumn("Description", "توضیحات", 220, c => c.Description),
            new CourseColumn("CreatedAt", "تاریخ ثبت", 90, c => c.CreatedAt.Year > 1900 ? clsDateInput.ToText(c.CreatedAt) : ""),
            new CourseColumn("Changes", "تعداد ویرایش", 80, c => c.CountOfChange > 0 ? count(c.CountOfChange) : "")
        };
        // Caption clash check: a custom field named like a base column, or like an earlier custom
        // field, gets the "(دلخواه)" suffix.
        HashSet<string> used = new HashSet<string>(all.Select(c => c.Caption));
        try
        {
            // Only active course fields become columns, and if reading them fails the error is
            // logged and only the base columns are returned.
            foreach (ProductCustomField f in TrainingDb.CourseFields().Where(f => f.IsActive))
            {
                string caption = (f.Caption ?? "").Trim();
                if (caption.Length == 0) caption = "فیلد " + f.FieldID;
                if (!used.Add(caption)) caption += " (دلخواه)"; // جلوگیری از نام تکراری با ستون\u200Cهای پایه
                // Each column's value function keeps its own field for reading the course's Custom
                // values.
                ProductCustomField field = f;
                all.Add(new CourseColumn("CF" + f.FieldID, caption, 130,
                        c => c.Custom.TryGetValue(field.FieldID, out string v) ? TrainingFieldInput.Display(field, v) : "")
                    { FieldId = f.FieldID });
            }
        }
        catch (Exception ex)
        {
            clsErrorLog.Write(ex, "فیلدهای دلخواه دوره برای ستون\u200Cهای فهرست");
        }

        return all;
    }

    public static List<CourseColumn> CourseColumns(IEnumerable<string> keys)
    {
        // Same order, unknown-key and duplicate rules as Columns, but over the course catalog.
        Dictionary<string, CourseColumn> byKey = AllCourseColumns().ToDictionary(c => c.Key, c => c);
        List<CourseColumn> list = new List<CourseColumn>();
        foreach (string key in keys)
            if (byKey.TryGetValue(key, out CourseColumn c) && !list.Contains(c))
                list.Add(c);
        return list;
    }

    /// <summary>
    ///     فرم چیدمان ستون\u200Cهای فهرست دوره\u200Cها (همان فرم اشخاص با ستون\u200Cهای دوره
    ///     — دلخواه با ★ مشخص).
    /// </summary>
    public static List<string> PickCourseColumns(IWin32Window owner, IList<string> current)
    {
        // Course columns are copied into PersonColumn so the people dialog can be reused, and
        // FieldId is kept so custom fields can be starred.
        List<PersonColumn> all = AllCourseColumns().Select(c => new PersonColumn { Key = c.Key, Caption = c.Caption, FieldId = c.FieldId }).ToList();
        using (frmTrainingColumns frm = new frmTrainingColumns("ستون\u200Cهای فهرست دوره\u200Cها", current, all, "★ فیلد دلخواه دوره"))
            return frm.ShowDialog(owner) == DialogResult.OK ? frm.Result : null;
    }

    #endregion
}
