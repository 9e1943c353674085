/*
 * Builds Stimulsoft reports for the training module by filling named DataTables from course,
 * member, session and stage data and registering them on a StiReport. CreateReport is the single
 * path for previewing, designing and building. It loads the layout saved under the print's key if
 * one exists, registers the data, and generates a default layout in code only when nothing saved
 * was loaded. Public entry points wrap a private Spec that is either a built-in TrainingPrintKind
 * or a custom print, and custom prints always receive the Certificate data set. The default
 * builders share one Ctx holding the page, the usable width, the colours and a name counter, so
 * Setup must run before any U or Width use. Displayed numbers pass through D or Digits, which
 * switch to Persian digits unless English-digit mode is on.
 */
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BellaVan.Training
{
    /// <summary>
    /// چاپ‌های ماژول آموزش. هر چاپ طرح خود را جداگانه نگه می‌دارد و از منوی دستور طراحی و به پیش‌فرض برگردانده می‌شود.
    /// گروه «members» بین همه چاپ‌ها مشترک است: ستون‌های انتخابی جدول شرکت‌کنندگان در چاپ‌های دیگر هم می‌آیند.
    /// </summary>
    internal static class TrainingPrint
    {
        /// <summary>دامنهٔ ذخیرهٔ ستون‌های انتخابی شرکت‌کنندگان؛ مشترک با همهٔ جدول‌های ماژول آموزش.</summary>
        public const string MemberScope = "members";

        /// <summary>کلید طرح چاپ یک چاپ داخلی.</summary>
        public static string Key(TrainingPrintKind kind)
        {
            // Builds the key from the lower-cased enum name, so CourseList gives
            // "print:courselist". CreateReport, Design and Reset all use this key, so renaming an
            // enum member orphans any layout already saved under the old name.
            return "print:" + kind.ToString().ToLowerInvariant();
        }

        /// <summary>عنوان فارسی چاپ.</summary>
        public static string Title(TrainingPrintKind kind)
        {
            // The default branch serves PersonHistory and any other value; Describe and GlyphOf
            // follow the same pattern, so a new kind added without its own case gets the history
            // texts.
            switch (kind)
            {
                case TrainingPrintKind.CourseList: return "فهرست دوره‌های آموزشی";
                case TrainingPrintKind.CourseSheet: return "مشخصات دوره و شرکت‌کنندگان";
                case TrainingPrintKind.Attendance: return "جدول حضور و غیاب";
                case TrainingPrintKind.SessionSheet: return "برگه حضور جلسه (با امضا)";
                case TrainingPrintKind.Certificate: return "گواهی پایان دوره";
                default: return "سوابق آموزشی اشخاص";
            }
        }

        /// <summary>توضیح کوتاه محتوای هر چاپ – برای منوی دستور.</summary>
        public static string Describe(TrainingPrintKind kind)
        {
            switch (kind)
            {
                case TrainingPrintKind.CourseList: return "دوره‌های فهرست با استاد، تاریخ، ساعت، نفرات و پیشرفت مراحل";
                case TrainingPrintKind.CourseSheet: return "مشخصات دوره، شرکت‌کنندگان با ستون‌های انتخابی، جلسه‌ها و مراحل";
                case TrainingPrintKind.Attendance: return "هر نفر یک ردیف و هر جلسه یک ستون؛ جمع حضور و درصد";
                case TrainingPrintKind.SessionSheet: return "برای هر جلسه یک صفحه با ستون امضا؛ پر یا خالی";
                case TrainingPrintKind.Certificate: return "یک صفحه برای هر شرکت‌کننده (قبول‌شده‌ها یا انتخاب‌شده‌ها)";
                default: return "دوره‌های هر شخص با ساعت حضور، وضعیت و نمره";
            }
        }

        /// <summary>نماد فلوئنت هر چاپ در منوی دستور.</summary>
        public static int GlyphOf(TrainingPrintKind kind)
        {
            // Returns an int code point rather than a character; the menu turns it into an icon,
            // and the default branch again covers PersonHistory.
            switch (kind)
            {
                case TrainingPrintKind.CourseList: return 0xE8FD;
                case TrainingPrintKind.CourseSheet: return 0xE7BE;
                case TrainingPrintKind.Attendance: return 0xE9D5;
                case TrainingPrintKind.SessionSheet: return 0xEE56;
                case TrainingPrintKind.Certificate: return 0xEB95;
                default: return 0xE8D4;
            }
        }

        /// <summary>متن گواهی در چاپ «گواهی پایان دوره».</summary>
        private const string CertificateBody = "بدین‌وسیله گواهی می‌شود {Certificates.Name} به کد ملی {Certificates.NationalCode} دوره آموزشی «{Certificates.CourseTitle}» را به مدت {Certificates.Hours} ساعت از تاریخ {Certificates.StartDate} تا {Certificates.EndDate}{Certificates.ScoreText}{Certificates.QualityText} با موفقیت به پایان رسانده است.";

        /// <summary>متن تقدیر‌نامه (طرح آماده).</summary>
        private const string AppreciationBody = "بدین‌وسیله از {Certificates.Name} به کد ملی {Certificates.NationalCode} که در دوره آموزشی «{Certificates.CourseTitle}» از تاریخ {Certificates.StartDate} تا {Certificates.EndDate} با جدیت و حضور مؤثر شرکت نموده است، تقدیر و تشکر می‌شود.\nتوفیق روزافزون ایشان را از خداوند متعال خواستاریم.";

        /// <summary>ستون‌های انتخابی شخص – همان ستون‌هایی که در جدول شرکت‌کنندگان هست.</summary>
        public static List<PersonColumn> MemberColumns()
        {
            // Takes the saved key list of the shared "members" scope, with PersonalCode and Mobile
            // supplied as the default list. It drops NationalCode because every table and default
            // layout already prints that in its own fixed column, so keeping it would show it
            // twice.
            return TrainingKit.Columns(TrainingKit.SavedColumns(MemberScope, new[] { "PersonalCode", "Mobile" })
                .Where(k => k != "NationalCode"));
        }

        /// <summary>رقم فارسی برای متن چاپ؛ در حالت ارقام انگلیسی تغییری نمی‌دهد.</summary>
        private static string D(string text)
        {
            // A null text becomes empty before conversion, so table cells built through D never
            // hold null.
            return clsDigits.Convert(text ?? "");
        }

        /// <summary>
        /// The decimal overload leaves formatting and digit handling entirely to
        /// TrainingKit.Number, so decimals look the same here as elsewhere in the module.
        /// </summary>
        private static string D(decimal value)
        {
            return TrainingKit.Number(value);
        }

        private static string D(int value)
        {
            // Formats with the invariant culture first so no culture-specific digits or separators
            // reach the conversion.
            return clsDigits.Convert(value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>مقدار هر فیلد سفارشی دورهٔ فعال در یک ردیف جدول؛ با پیشوند برای جدول‌هایی که چند دوره دارند.</summary>
        private static void FillCourseCustom(DataRow r, string prefix, TrainingCourse c)
        {
            // Writes one cell per active course field under the name prefix + "CF" + FieldID,
            // which must match Table.CourseCustomCols called with the same prefix; otherwise the
            // DataRow indexer finds no such column and throws.
            foreach (var f in TrainingDb.ActiveCourseFields())
            {
                string value;
                // A course that has no stored value for a field gets an empty string; stored
                // values are shown through TrainingFieldInput.Display for that field.
                r[prefix + "CF" + f.FieldID.ToString(CultureInfo.InvariantCulture)] =
                    c.Custom.TryGetValue(f.FieldID, out value) ? TrainingFieldInput.Display(f, value) : "";
            }
        }

        /// <summary>پر کردن ستون‌های اطلاعات شخص با پیشوند (برای جدول دوره یا شخص).</summary>
        private static void FillPerson(DataRow r, string prefix, TrainingMember m, bool skipCode)
        {
            // Fills every person column from AllColumns, not just the user-selected ones, so a
            // designed layout can reference any person field. With skipCode the NationalCode
            // column is left for the caller, which fills it itself; the prefix and skipCode must
            // match the Table.PersonCols call that created the columns.
            foreach (var c in TrainingKit.AllColumns())
                if (!skipCode || c.Key != "NationalCode")
                    r[prefix + c.Key] = D(TrainingKit.Value(m, c));
        }

        /// <summary>
        /// Overload for a TrainingPerson, used for the course teacher; it writes NationalCode as
        /// well, matching PersonCols("Teacher_", …, false) in CourseTable.
        /// </summary>
        private static void FillPerson(DataRow r, string prefix, TrainingPerson p)
        {
            foreach (var c in TrainingKit.AllColumns())
                r[prefix + c.Key] = D(TrainingKit.Value(p, c.Key));
        }

        // --------------------------------------------------------------- جدول‌های داده

        /// <summary>جدول اطلاعات سربرگ.</summary>
        private static DataTable InfoTable(TrainingPrintData data, TrainingPrintKind kind)
        {
            // The Info table always has exactly one row, which every layout reads for header and
            // footer texts.
            var t = new Table("Info");
            t.Col("Title", "عنوان چاپ"); t.Col("Company", "نام شرکت"); t.Col("CompanySubtitle", "زیرعنوان شرکت"); t.Col("CompanyAddress", "آدرس شرکت"); t.Col("CompanyTel", "تلفن شرکت");
            t.Col("PrintDate", "تاریخ و ساعت چاپ"); t.Col("UserName", "کاربر");
            t.Col("FromDate", "از تاریخ"); t.Col("ToDate", "تا تاریخ"); t.Col("Filter", "فیلترها");
            var r = t.New();
            // A title given in the data overrides the built-in title of the kind.
            r["Title"] = data.Title.Length > 0 ? data.Title : Title(kind);
            // Each store setting is read through this guard: any exception becomes an empty
            // string, so missing company settings never stop a print, and values are trimmed and
            // digit-converted.
            Func<Func<string>, string> safe = get => { try { return D((get() ?? "").Trim()); } catch (Exception) { return ""; } };
            r["Company"] = safe(() => clsOption.StoreName);
            r["CompanySubtitle"] = safe(() => clsOption.StoreNameSubTitle);
            r["CompanyAddress"] = safe(() => clsOption.StoreAddress);
            r["CompanyTel"] = safe(() => clsOption.StoreTel);
            // Today's date text, two spaces, then the 24-hour time such as "14:05", converted as
            // one string.
            r["PrintDate"] = D(clsDateInput.ToText(clsDateInput.Today) + "  " + DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture));
            r["UserName"] = safe(() => clsAccess.UserName(clsPublic.shortUserID));
            r["FromDate"] = TrainingKit.DateText(data.From);
            r["ToDate"] = TrainingKit.DateText(data.To);
            r["Filter"] = D(data.Filter);
            t.Add(r);
            return t.T;
        }

        /// <summary>جدول دوره‌ها؛ در چاپ فهرست همهٔ دوره‌ها و در چاپ دوره تک ردیف.</summary>
        private static DataTable CourseTable(string name, IEnumerable<TrainingCourse> courses)
        {
            // Serves both the many-row "Courses" table of the list and history prints and the
            // single-row "Course" table of per-course prints; only the table name differs.
            var t = new Table(name);
            t.Col("Row", "ردیف", typeof(int)); t.Col("Number", "شماره دوره"); t.Col("Title", "عنوان دوره"); t.Col("Category", "گروه آموزشی");
            t.Col("Teacher", "استاد"); t.Col("ExecutorRank", "رده اجرا کننده"); t.Col("ApproverRank", "رده تایید کننده");
            // HoursValue is the numeric twin of the Hours text, so report aggregates such as the
            // list footer's Sum can work on it.
            t.Col("Location", "محل برگزاری"); t.Col("StartDate", "تاریخ شروع"); t.Col("EndDate", "تاریخ پایان"); t.Col("Hours", "مدت (ساعت)"); t.Col("HoursValue", "مدت (عدد)", typeof(decimal));
            t.Col("Sessions", "تعداد جلسه"); t.Col("Members", "تعداد شرکت‌کننده"); t.Col("Passed", "قبول‌شده‌ها"); t.Col("Capacity", "ظرفیت");
            t.Col("PassScore", "حد نصاب نمره"); t.Col("Status", "وضعیت"); t.Col("Progress", "مراحل انجام‌شده"); t.Col("Description", "توضیحات");
            // Teacher columns carry the "Teacher_" prefix and include NationalCode, matching the
            // FillPerson overload for TrainingPerson.
            t.PersonCols("Teacher_", "استاد ← ", false);
            t.CourseCustomCols("");
            int n = 0;
            foreach (var c in courses)
            {
                var r = t.New();
                // Row numbers start at 1 and follow the order of the courses sequence.
                r["Row"] = ++n;
                r["Number"] = D(c.Number.ToString(CultureInfo.InvariantCulture));
                r["Title"] = D(c.Title); r["Category"] = D(c.Category); r["Teacher"] = D(c.TeacherName);
                r["ExecutorRank"] = D(c.ExecutorRank ?? ""); r["ApproverRank"] = D(c.ApproverRank ?? "");
                r["Location"] = D(c.Location);
                r["StartDate"] = TrainingKit.DateText(c.Start); r["EndDate"] = TrainingKit.DateText(c.End);
                // Zero hours prints as an empty cell rather than 0; HoursValue still receives the
                // raw value.
                r["Hours"] = c.TotalHours > 0 ? D(c.TotalHours) : "";
                r["HoursValue"] = c.TotalHours;
                // When the Sessions list is empty the stored SessionCount is shown instead, so
                // courses loaded without their sessions still show a count; Members and Passed use
                // the same fallback on the Members list.
                r["Sessions"] = D(c.Sessions.Count > 0 ? c.Sessions.Count : c.SessionCount);
                r["Members"] = D(c.Members.Count > 0 ? c.Members.Count : c.MemberCount);
                // With loaded members, Passed counts those whose status is Passed; otherwise the
                // stored PassedCount is used.
                r["Passed"] = D(c.Members.Count > 0 ? c.Members.Count(m => m.Status == MemberStatus.Passed) : c.PassedCount);
                r["Capacity"] = c.Capacity > 0 ? D(c.Capacity) : "";
                r["PassScore"] = c.PassScore.HasValue ? D(c.PassScore.Value) : "";
                r["Status"] = TrainingKit.Name(c.Status); r["Progress"] = D(c.Progress); r["Description"] = D(c.Description);
                FillPerson(r, "Teacher_", c.Teacher);
                FillCourseCustom(r, "", c);
                t.Add(r);
            }
            return t.T;
        }

        /// <summary>شرکت‌کنندگان چاپ: همه یا گزیدهٔ انتخاب‌شده.</summary>
        private static IEnumerable<TrainingMember> Chosen(TrainingPrintData data, TrainingCourse c)
        {
            // A null selection means all members. Otherwise members are filtered by Contains while
            // keeping the course's own order, not the order of the selection.
            return data.Members == null ? c.Members : c.Members.Where(m => data.Members.Contains(m));
        }

        /// <summary>جدول شرکت‌کنندگان؛ وضعیت و نمره/کیفیت همیشه میان ستون‌های اطلاعات شخص و درصد می‌نشیند.</summary>
        private static DataTable MembersTable(TrainingCourse c, IEnumerable<TrainingMember> members)
        {
            var t = new Table("Members");
            // Name and NationalCode come first and PersonCols skips NationalCode, so the code
            // column is created once and stays in front of the person columns.
            t.Col("Row", "ردیف", typeof(int)); t.Col("Name", "نام"); t.Col("NationalCode", "کد ملی"); t.PersonCols("", "", true);
            t.Col("Status", "وضعیت");
            // Score and ScoreValue mirror Hours/HoursValue: text for display, decimal for
            // aggregates.
            t.Col("Score", "نمره"); t.Col("ScoreValue", "نمره (عدد)", typeof(decimal)); t.Col("Quality", "کیفیت");
            t.Col("CertificateNo", "شماره گواهی"); t.Col("CertificateDate", "تاریخ گواهی"); t.Col("Description", "توضیحات");
            t.Col("Held", "جلسه‌های برگزارشده"); t.Col("Present", "حاضر"); t.Col("Absent", "غایب"); t.Col("Late", "تأخیر"); t.Col("Excused", "غیبت موجه");
            t.Col("AttendedHours", "ساعت حضور"); t.Col("Percent", "درصد حضور"); t.Col("PercentValue", "درصد حضور (عدد)", typeof(decimal));
            // Held sessions are computed once per course and passed to Sum for every member
            // instead of being recomputed per row.
            var held = c.HeldSessions();
            int n = 0;
            foreach (var m in members)
            {
                var sum = c.Sum(m, held);
                var r = t.New();
                r["Row"] = ++n; r["Name"] = D(m.Name); r["NationalCode"] = D(m.NationalCode);
                FillPerson(r, "", m, true);
                r["Status"] = TrainingKit.Name(m.Status);
                r["Score"] = m.Score.HasValue ? D(m.Score.Value) : "";
                // ScoreValue stays DBNull when there is no score, so numeric aggregates in a
                // layout skip unscored members instead of counting them as zero.
                if (m.Score.HasValue) r["ScoreValue"] = m.Score.Value;
                r["Quality"] = D(m.Quality ?? "");
                r["CertificateNo"] = D(m.CertificateNo); r["CertificateDate"] = TrainingKit.DateText(m.CertificateDate); r["Description"] = D(m.Description);
                r["Held"] = D(sum.Held); r["Present"] = D(sum.Present); r["Absent"] = D(sum.Absent); r["Late"] = D(sum.Late); r["Excused"] = D(sum.Excused);
                r["AttendedHours"] = sum.Hours > 0 ? D(sum.Hours) : "";
                // The percent text gets the Persian percent sign only when at least one session
                // was held; PercentValue is always written, so it is 0 in that case.
                r["Percent"] = sum.Held > 0 ? D(sum.Percent) + "٪" : "";
                r["PercentValue"] = sum.Percent;
                t.Add(r);
            }
            return t.T;
        }

        /// <summary>
        /// One row per session in the order of c.Sessions, with presence counts taken over all
        /// course members rather than the chosen subset.
        /// </summary>
        private static DataTable SessionsTable(TrainingCourse c)
        {
            var t = new Table("Sessions");
            t.Col("Row", "ردیف", typeof(int)); t.Col("Date", "تاریخ"); t.Col("WeekDay", "روز هفته"); t.Col("FromTime", "از ساعت"); t.Col("ToTime", "تا ساعت");
            t.Col("Hours", "مدت (ساعت)"); t.Col("Topic", "موضوع جلسه"); t.Col("Description", "توضیحات"); t.Col("PresentCount", "تعداد حاضر"); t.Col("AbsentCount", "تعداد غایب");
            int n = 0;
            foreach (var s in c.Sessions)
            {
                var r = t.New();
                r["Row"] = ++n;
                r["Date"] = TrainingKit.DateText(s.Date); r["WeekDay"] = TrainingKit.WeekDay(s.Date);
                r["FromTime"] = D(s.From); r["ToTime"] = D(s.To);
                r["Hours"] = s.Hours > 0 ? D(s.Hours) : "";
                r["Topic"] = D(s.Topic); r["Description"] = D(s.Description);
                // Present counts both Present and Late, and the next line counts Absent and
                // Excused together; members with any other state for the session fall in neither
                // count.
                r["PresentCount"] = D(c.Members.Count(m => m.At(s.Key) == Presence.Present || m.At(s.Key) == Presence.Late));
                r["AbsentCount"] = D(c.Members.Count(m => m.At(s.Key) == Presence.Absent || m.At(s.Key) == Presence.Excused));
                t.Add(r);
            }
            return t.T;
        }

        /// <summary>
        /// One row per stage in c.Stages order, showing both separate date and time fields and
        /// combined From/To texts.
        /// </summary>
        private static DataTable StagesTable(TrainingCourse c)
        {
            var t = new Table("Stages");
            t.Col("Row", "ردیف", typeof(int)); t.Col("Title", "مرحله"); t.Col("Teacher", "استاد مرحله"); t.Col("Location", "محل آموزش مرحله");
            t.Col("PlannedDate", "تاریخ برنامه"); t.Col("DoneDate", "تاریخ شروع اجرا"); t.Col("StartTime", "ساعت شروع");
            t.Col("EndDate", "تاریخ پایان اجرا"); t.Col("EndTime", "ساعت پایان");
            t.Col("From", "از (تاریخ و ساعت)"); t.Col("To", "تا (تاریخ و ساعت)");
            t.Col("Days", "تعداد روز"); t.Col("Hours", "جمع ساعت"); t.Col("Done", "انجام شد"); t.Col("Description", "توضیحات");
            int n = 0;
            foreach (var s in c.Stages)
            {
                var r = t.New();
                r["Row"] = ++n; r["Title"] = D(s.Title);
                r["Teacher"] = D(s.TeacherName ?? "");
                // A stage without its own location shows the course location.
                r["Location"] = D(string.IsNullOrWhiteSpace(s.Location) ? c.Location : s.Location);
                r["PlannedDate"] = TrainingKit.DateText(s.Planned);
                r["DoneDate"] = TrainingKit.DateText(s.DoneDate);
                r["StartTime"] = D(s.StartTime ?? "");
                r["EndDate"] = TrainingKit.DateText(s.EndDate);
                r["EndTime"] = D(s.EndTime ?? "");
                // Joins the start date and start time with a space; Trim removes that space when
                // either side is empty.
                r["From"] = (TrainingKit.DateText(s.DoneDate) + " " + D(s.StartTime ?? "")).Trim();
                // The end falls back to DoneDate when EndDate is missing, so a stage without an
                // end date shows its start date on both sides.
                r["To"] = (TrainingKit.DateText(s.EndDate ?? s.DoneDate) + " " + D(s.EndTime ?? "")).Trim();
                r["Days"] = s.Days.HasValue ? D(s.Days.Value) : "";
                r["Hours"] = s.Hours.HasValue ? D(s.Hours.Value) : "";
                // Done prints as a check mark and not-done as an empty cell.
                r["Done"] = s.Done ? "✓" : "";
                r["Description"] = D(s.Description);
                t.Add(r);
            }
            return t.T;
        }

        /// <summary>
        /// Column caption for a session, shared by MatrixTable and BuildMatrix so table captions
        /// and layout headers match.
        /// </summary>
        private static string SessionCaption(TrainingSession s, int n)
        {
            string d = clsDateInput.ToText(s.Date);
            // For date texts of ten or more characters the first five are dropped to keep the
            // caption narrow; shorter texts are used whole. The whole caption, including the
            // session number n, is digit-converted.
            return D("ج " + n + "  " + (d.Length >= 10 ? d.Substring(5) : d));
        }

        /// <summary>جدول ماتریس حضور و غیاب؛ در حالت خالی ستون‌های علامت و جمع خالی می‌مانند.</summary>
        private static DataTable MatrixTable(TrainingCourse c, IEnumerable<TrainingMember> members, bool blank)
        {
            // Wide attendance grid: one row per member and one column per session.
            var t = new Table("Matrix");
            t.Col("Row", "ردیف", typeof(int)); t.Col("Name", "نام"); t.Col("NationalCode", "کد ملی"); t.PersonCols("", "", true);
            // Session columns are named S1 … Sn in c.Sessions order; BuildMatrix binds to
            // "{Matrix.Sk}" with the same numbering.
            for (int i = 0; i < c.Sessions.Count; i++) t.Col("S" + (i + 1), SessionCaption(c.Sessions[i], i + 1));
            t.Col("Present", "تعداد حضور"); t.Col("Absent", "تعداد غیبت"); t.Col("Percent", "درصد حضور");
            var held = c.HeldSessions();
            int n = 0;
            foreach (var m in members)
            {
                var r = t.New();
                r["Row"] = ++n; r["Name"] = D(m.Name); r["NationalCode"] = D(m.NationalCode);
                FillPerson(r, "", m, true);
                // In blank mode every mark is empty, giving a sheet to fill in by hand.
                for (int i = 0; i < c.Sessions.Count; i++) r["S" + (i + 1)] = blank ? "" : TrainingKit.Mark(m.At(c.Sessions[i].Key));
                // In blank mode the totals are not written at all and stay DBNull.
                if (!blank)
                {
                    var s = c.Sum(m, held);
                    // Present uses the Attended total; Absent adds plain absences and excused
                    // ones, so one absence plus one excused absence prints 2.
                    r["Present"] = D(s.Attended);
                    r["Absent"] = D(s.Absent + s.Excused);
                    r["Percent"] = s.Held > 0 ? D(s.Percent) + "٪" : "";
                }
                t.Add(r);
            }
            return t.T;
        }

        /// <summary>جدول حضور و غیاب – هر ردیف جلسه × نفر.</summary>
        private static DataTable AttendanceTable(TrainingCourse c, IEnumerable<TrainingMember> members)
        {
            // Long form of the attendance data in session-major order: for 3 sessions and 2
            // members the 6 rows run S1M1, S1M2, S2M1, S2M2, S3M1, S3M2.
            var t = new Table("Attendance");
            t.Col("SessionRow", "شماره جلسه", typeof(int)); t.Col("SessionDate", "تاریخ جلسه"); t.Col("Topic", "موضوع جلسه");
            t.Col("MemberRow", "ردیف شرکت‌کننده", typeof(int)); t.Col("Name", "نام"); t.Col("NationalCode", "کد ملی");
            t.Col("State", "وضعیت حضور"); t.Col("Mark", "نشانه");
            // The members are materialized once so they can be indexed and enumerated again for
            // every session.
            var list = members.ToList();
            for (int s = 0; s < c.Sessions.Count; s++)
                for (int m = 0; m < list.Count; m++)
                {
                    var p = list[m].At(c.Sessions[s].Key);
                    var r = t.New();
                    r["SessionRow"] = s + 1; r["SessionDate"] = TrainingKit.DateText(c.Sessions[s].Date); r["Topic"] = D(c.Sessions[s].Topic);
                    r["MemberRow"] = m + 1; r["Name"] = D(list[m].Name); r["NationalCode"] = D(list[m].NationalCode);
                    r["State"] = TrainingKit.Name(p); r["Mark"] = TrainingKit.Mark(p);
                    t.Add(r);
                }
            return t.T;
        }

        /// <summary>جدول برگه‌های امضا: هر جلسه سپس شرکت‌کنندگان.</summary>
        private static DataTable SessionMembersTable(TrainingCourse c, IEnumerable<TrainingMember> members, TrainingSession only, bool blank)
        {
            // Rows are grouped by session, then members, matching the SessionNo grouping in
            // BuildSessionSheet.
            var t = new Table("SessionMembers");
            t.Col("SessionNo", "شماره جلسه", typeof(int)); t.Col("SessionDate", "تاریخ جلسه"); t.Col("WeekDay", "روز هفته");
            t.Col("FromTime", "از ساعت"); t.Col("ToTime", "تا ساعت"); t.Col("Topic", "موضوع جلسه");
            t.Col("Row", "ردیف", typeof(int)); t.Col("Name", "نام"); t.Col("NationalCode", "کد ملی"); t.PersonCols("", "", true);
            t.Col("State", "وضعیت حضور");
            var list = members.ToList();
            // A given single session prints only that session. Otherwise all sessions are printed,
            // and a course with no sessions gets one null placeholder so a blank signature sheet
            // is still produced for every member.
            foreach (var s in only == null ? (c.Sessions.Count == 0 ? (IEnumerable<TrainingSession>)new TrainingSession[] { null } : c.Sessions) : new[] { only })
            {
                // The placeholder is numbered 1; a real session is numbered by its position in
                // c.Sessions plus one, so a session not found in the list would get 0.
                int no = s == null ? 1 : c.Sessions.IndexOf(s) + 1;
                for (int m = 0; m < list.Count; m++)
                {
                    var r = t.New();
                    r["SessionNo"] = no;
                    r["SessionDate"] = s == null ? "" : TrainingKit.DateText(s.Date);
                    r["WeekDay"] = s == null ? "" : TrainingKit.WeekDay(s.Date);
                    r["FromTime"] = s == null ? "" : D(s.From); r["ToTime"] = s == null ? "" : D(s.To); r["Topic"] = s == null ? "" : D(s.Topic);
                    r["Row"] = m + 1; r["Name"] = D(list[m].Name); r["NationalCode"] = D(list[m].NationalCode);
                    FillPerson(r, "", list[m], true);
                    // The presence state is empty for blank sheets and for the placeholder;
                    // otherwise it is the named state of that member for that session.
                    r["State"] = blank || s == null ? "" : TrainingKit.Name(list[m].At(s.Key));
                    t.Add(r);
                }
            }
            return t.T;
        }

        /// <summary>جدول گواهی‌ها؛ هر شرکت‌کننده به تعداد نسخه ردیف دارد.</summary>
        private static DataTable CertificatesTable(TrainingCourse c, IEnumerable<TrainingMember> members, int copies = 1)
        {
            // Copies are clamped to 1..99, so 0 gives 1 and 150 gives 99.
            int times = Math.Max(1, Math.Min(copies, 99));
            // Each member is repeated consecutively, so two copies give A, A, B, B; Row then
            // numbers every copy, 1 to 4.
            members = members.SelectMany(m => Enumerable.Repeat(m, times)).ToList();
            var t = new Table("Certificates");
            t.Col("Row", "ردیف", typeof(int)); t.Col("Name", "نام"); t.Col("NationalCode", "کد ملی"); t.PersonCols("", "", true);
            t.Col("CourseNumber", "شماره دوره"); t.Col("CourseTitle", "عنوان دوره"); t.Col("Category", "گروه آموزشی");
            t.Col("Teacher", "استاد"); t.Col("ExecutorRank", "رده اجرا کننده"); t.Col("ApproverRank", "رده تایید کننده");
            t.Col("Location", "محل برگزاری"); t.Col("StartDate", "تاریخ شروع"); t.Col("EndDate", "تاریخ پایان");
            t.Col("Hours", "مدت دوره (ساعت)"); t.Col("AttendedHours", "ساعت حضور"); t.Col("Percent", "درصد حضور");
            t.Col("Status", "وضعیت"); t.Col("Score", "نمره"); t.Col("ScoreText", "جمله نمره"); t.Col("Quality", "کیفیت"); t.Col("QualityText", "جمله کیفیت");
            // Course custom fields get the "Course" prefix here so their names cannot clash with
            // the person columns; FillCourseCustom below uses the same prefix.
            t.Col("CertificateNo", "شماره گواهی"); t.Col("CertificateDate", "تاریخ گواهی"); t.CourseCustomCols("Course");
            var held = c.HeldSessions();
            int n = 0;
            foreach (var m in members)
            {
                var sum = c.Sum(m, held);
                var r = t.New();
                r["Row"] = ++n; r["Name"] = D(m.Name); r["NationalCode"] = D(m.NationalCode);
                FillPerson(r, "", m, true);
                FillCourseCustom(r, "Course", c);
                r["CourseNumber"] = D(c.Number.ToString(CultureInfo.InvariantCulture)); r["CourseTitle"] = D(c.Title);
                r["Category"] = D(c.Category); r["Teacher"] = D(c.TeacherName);
                r["ExecutorRank"] = D(c.ExecutorRank ?? ""); r["ApproverRank"] = D(c.ApproverRank ?? "");
                r["Location"] = D(c.Location);
                // A course without an end date shows its start date as the end, so the certificate
                // sentence never has an empty end date.
                r["StartDate"] = TrainingKit.DateText(c.Start); r["EndDate"] = TrainingKit.DateText(c.End ?? c.Start);
                r["Hours"] = c.TotalHours > 0 ? D(c.TotalHours) : "";
                r["AttendedHours"] = sum.Hours > 0 ? D(sum.Hours) : "";
                r["Percent"] = sum.Held > 0 ? D(sum.Percent) + "٪" : "";
                r["Status"] = TrainingKit.Name(m.Status);
                r["Score"] = m.Score.HasValue ? D(m.Score.Value) : "";
                // ScoreText begins with a space and is empty without a score, so it slots into
                // CertificateBody after the end date without leaving stray words; QualityText
                // follows the same rule.
                r["ScoreText"] = m.Score.HasValue ? D(" با نمره " + TrainingKit.Number(m.Score.Value)) : "";
                r["Quality"] = D(m.Quality ?? ""); r["QualityText"] = string.IsNullOrEmpty(m.Quality) ? "" : D(" با کیفیت " + m.Quality);
                r["CertificateNo"] = D(m.CertificateNo);
                // The certificate date falls back to the course end, then the course start.
                r["CertificateDate"] = TrainingKit.DateText(m.CertificateDate ?? c.End ?? c.Start);
                t.Add(r);
            }
            return t.T;
        }

        /// <summary>کلید شخص در تاریخچه: شناسهٔ مشتری، وگرنه کد ملی، وگرنه نام.</summary>
        public static string PersonKey(TrainingMember m)
        {
            // A non-zero customer id wins. The one-letter prefixes p, n and x keep the three key
            // kinds apart, so an id and a normalized national code with the same digits never
            // produce the same key.
            if (m.CustomerId != 0L) return "p" + m.CustomerId.ToString(CultureInfo.InvariantCulture);
            string code = BellaVan.Letters.LetterDb.NormalizeCode(m.NationalCode);
            // Without a usable code the trimmed name is the key, so two entries with identical
            // names and no code or id are treated as one person.
            return code.Length > 0 ? "n" + code : "x" + m.Name.Trim();
        }

        /// <summary>جدول سوابق آموزشی؛ هر ردیف یک شخص + دوره با ساعت حضور.</summary>
        private static DataTable HistoryTable(TrainingPrintData data)
        {
            // One row per person-and-course pair; per-person values are repeated on every row of
            // that person.
            var t = new Table("History");
            t.Col("PersonKey", "کلید شخص"); t.Col("PersonRow", "ردیف شخص", typeof(int));
            t.Col("Name", "نام"); t.Col("NationalCode", "کد ملی"); t.PersonCols("", "", true);
            t.Col("PersonInfo", "مشخصات شخص (ستون‌های انتخابی)");
            t.Col("Row", "ردیف دوره", typeof(int)); t.Col("CourseNumber", "شماره دوره"); t.Col("CourseTitle", "عنوان دوره"); t.Col("Category", "گروه آموزشی");
            t.Col("Teacher", "استاد"); t.Col("StartDate", "تاریخ شروع"); t.Col("EndDate", "تاریخ پایان"); t.Col("Hours", "مدت دوره (ساعت)");
            t.Col("AttendedHours", "ساعت حضور"); t.Col("AttendedValue", "ساعت حضور (عدد)", typeof(decimal));
            t.Col("Percent", "درصد حضور"); t.Col("Status", "وضعیت"); t.Col("Score", "نمره"); t.Col("CertificateNo", "شماره گواهی");
            t.Col("PersonCourses", "تعداد دوره‌های شخص"); t.Col("PersonHours", "جمع ساعت حضور شخص");
            // The selected member columns are read once and used for the PersonInfo summary text.
            var columns = MemberColumns();
            // Flattens every course's members into one list, computing each course's held sessions
            // once for all of its members.
            var rows = data.Courses.SelectMany(c =>
            {
                var held = c.HeldSessions();
                return c.Members.Select(m => new { Course = c, Member = m, Sum = c.Sum(m, held), Key = PersonKey(m) });
            }).Where(x => data.PersonKeys == null || data.PersonKeys.Contains(x.Key)).ToList();
            int person = 0;
            // Persons are ordered by the name on their first entry, and PersonRow numbers them in
            // that order.
            foreach (var g in rows.GroupBy(x => x.Key).OrderBy(g => g.First().Member.Name))
            {
                person++;
                // The person's total attended hours across all of their courses, repeated on each
                // of their rows as PersonHours.
                var attended = g.Sum(x => x.Sum.Hours);
                var m0 = g.First().Member;
                // Builds the summary from the first entry: the national code and each selected
                // column that has a value, as "caption: value", joined by a bullet separator with
                // empty parts dropped. Digit conversion is applied when the text is stored.
                string info = string.Join("   •   ", new[] { m0.NationalCode.Length > 0 ? "کد ملی: " + m0.NationalCode : "" }
                    .Concat(columns.Select(c => { string v = TrainingKit.Value(m0, c); return v.Length > 0 ? c.Caption + ": " + v : ""; })).Where(s => s.Length > 0));
                int n = 0;
                // Within one person, courses are ordered by start date and Row restarts at 1.
                foreach (var x in g.OrderBy(x => x.Course.Start))
                {
                    var r = t.New();
                    r["PersonKey"] = g.Key; r["PersonRow"] = person;
                    r["Name"] = D(x.Member.Name); r["NationalCode"] = D(x.Member.NationalCode);
                    FillPerson(r, "", x.Member, true);
                    r["PersonInfo"] = D(info);
                    r["Row"] = ++n; r["CourseNumber"] = D(x.Course.Number.ToString(CultureInfo.InvariantCulture));
                    r["CourseTitle"] = D(x.Course.Title); r["Category"] = D(x.Course.Category); r["Teacher"] = D(x.Course.TeacherName);
                    r["StartDate"] = TrainingKit.DateText(x.Course.Start); r["EndDate"] = TrainingKit.DateText(x.Course.End);
                    r["Hours"] = x.Course.TotalHours > 0 ? D(x.Course.TotalHours) : "";
                    r["AttendedHours"] = x.Sum.Hours > 0 ? D(x.Sum.Hours) : "";
                    r["AttendedValue"] = x.Sum.Hours;
                    r["Percent"] = x.Sum.Held > 0 ? D(x.Sum.Percent) + "٪" : "";
                    r["Status"] = TrainingKit.Name(x.Member.Status);
                    r["Score"] = x.Member.Score.HasValue ? D(x.Member.Score.Value) : "";
                    r["CertificateNo"] = D(x.Member.CertificateNo);
                    // The course count and hours totals are stored on every row so the group
                    // footer can print them from whichever row it reads.
                    r["PersonCourses"] = D(g.Count());
                    r["PersonHours"] = D(attended);
                    t.Add(r);
                }
            }
            return t.T;
        }

        // ---------------------------------------------------------- داده‌های پایه گزارش و طرح پیش‌فرض

        private static void Register(StiReport report, TrainingPrintKind kind, TrainingPrintData data)
        {
            // Info is registered for every kind, because both title and footer bands read it.
            report.RegData("Info", InfoTable(data, kind));
            if (kind == TrainingPrintKind.CourseList)
            {
                report.RegData("Courses", CourseTable("Courses", data.Courses));
            }
            else if (kind == TrainingPrintKind.PersonHistory)
            {
                // The history print also gets the Courses table, so a designed layout can list the
                // courses beside the history.
                report.RegData("Courses", CourseTable("Courses", data.Courses));
                report.RegData("History", HistoryTable(data));
            }
            else
            {
                // Every other kind, including custom prints which come here as Certificate, gets
                // the full set of per-course tables whether or not its layout uses them. A missing
                // course is replaced by a new TrainingCourse so every table still gets its
                // columns.
                var c = data.Course ?? new TrainingCourse();
                // The selection is materialized once so every table below works from the same
                // members in the same order.
                var members = Chosen(data, c).ToList();
                report.RegData("Course", CourseTable("Course", new[] { c }));
                report.RegData("Members", MembersTable(c, members));
                report.RegData("Sessions", SessionsTable(c));
                report.RegData("Stages", StagesTable(c));
                report.RegData("Matrix", MatrixTable(c, members, data.Blank));
                report.RegData("Attendance", AttendanceTable(c, members));
                report.RegData("SessionMembers", SessionMembersTable(c, members, data.Session, data.Blank));
                report.RegData("Certificates", CertificatesTable(c, members, data.Copies));
            }
            // Synchronize brings the report dictionary in line with the registered tables, so the
            // designer and text expressions can see their columns.
            report.Dictionary.Synchronize();
        }

        /// <summary>شیء گزارش یک چاپ؛ طرح ذخیره‌شده بر طرح پیش‌فرض اولویت دارد و نبود آن طرح پیش‌فرض را می‌سازد.</summary>
        private static StiReport CreateReport(Spec spec, TrainingPrintData data, out bool isDefault)
        {
            // isDefault reports whether the default layout was generated rather than a saved one
            // loaded.
            var report = new StiReport();
            isDefault = true;
            string saved = null;
            // A read failure is logged and treated as having no saved layout.
            try { saved = TrainingDb.Layout(spec.Key); } catch (Exception ex) { clsErrorLog.Write(ex, "خواندن طرح چاپ آموزش"); }
            if (!string.IsNullOrEmpty(saved))
            {
                // If a saved layout fails to load, the error is logged and a fresh report replaces
                // the partly loaded one; isDefault stays true, so the default layout is built.
                try { report.LoadFromString(saved); isDefault = false; }
                catch (Exception ex) { clsErrorLog.Write(ex, "خواندن طرح چاپ «" + spec.Title + "»"); report = new StiReport(); }
            }
            // An empty title is filled with the spec title on the caller's data object itself, and
            // the name and alias both take it.
            if (data.Title.Length == 0) data.Title = spec.Title;
            report.ReportName = data.Title;
            report.ReportAlias = data.Title;
            // Data is registered after any saved layout is loaded, so Synchronize runs against
            // that layout's dictionary.
            Register(report, spec.DataKind, data);
            if (isDefault)
            {
                // The default layout is generated only when nothing saved was loaded; custom
                // prints build from their starter type and built-in prints from their kind.
                if (spec.Custom != null) BuildCustom(report, spec.Custom);
                else BuildDefault(report, spec.Kind, data);
            }
            return report;
        }

        /// <summary>شیء گزارش یک چاپ با داده‌های مشخص، بدون نمایش.</summary>
        public static StiReport Build(TrainingPrintKind kind, TrainingPrintData data)
        {
            bool unused;
            // The report is returned without being shown and the isDefault flag is ignored, so the
            // caller receives either the saved or the default layout.
            return CreateReport(new Spec { Kind = kind }, data, out unused);
        }

        public static StiReport Build(TrainingCustomPrint custom, TrainingPrintData data)
        {
            bool unused;
            return CreateReport(new Spec { Custom = custom }, data, out unused);
        }

        // -------------------------------------------------------------- اجرا و طراحی

        /// <summary>نمایش پیش‌نمایش چاپ.</summary>
        public static void Show(IWin32Window owner, TrainingPrintKind kind, TrainingPrintData data)
        {
            // Wraps the built-in kind in a Spec; the overload below does the same for a custom
            // print.
            Show(owner, new Spec { Kind = kind }, data);
        }

        public static void Show(IWin32Window owner, TrainingCustomPrint custom, TrainingPrintData data)
        {
            Show(owner, new Spec { Custom = custom }, data);
        }

        private static void Show(IWin32Window owner, Spec spec, TrainingPrintData data)
        {
            // Any exception from building or showing the preview is logged and reported in a
            // message box; nothing propagates to the caller.
            try
            {
                bool isDefault;
                CreateReport(spec, data, out isDefault).Show();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چاپ «" + spec.Title + "»");
                AppMessageBox.Show(owner, "چاپ با خطا روبرو شد:\n" + ex.Message, spec.Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>طراحی و ذخیرهٔ همگانی طرح یک چاپ.</summary>
        public static bool Design(IWin32Window owner, TrainingPrintKind kind, TrainingPrintData data)
        {
            return Design(owner, new Spec { Kind = kind }, data);
        }

        public static bool Design(IWin32Window owner, TrainingCustomPrint custom, TrainingPrintData data)
        {
            return Design(owner, new Spec { Custom = custom }, data);
        }

        /// <summary>
        /// Returns true only when the designed layout has been saved for everyone.
        /// </summary>
        private static bool Design(IWin32Window owner, Spec spec, TrainingPrintData data)
        {
            try
            {
                // Without real data, sample data for the spec's data kind is used, so custom
                // prints are designed against the Certificate sample.
                if (data == null)
                {
                    data = Sample(spec.DataKind);
                    data.Title = spec.Title;
                }
                bool unused;
                var report = CreateReport(spec, data, out unused);
                // The save question is asked only after Design returns, and it applies whatever
                // state the report is in then.
                report.Design();
                if (AppMessageBox.Show(owner, "طرح «" + spec.Title + "» برای همه کاربران ذخیره شود؟",
                        "طراحی چاپ", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return false;
                // The whole layout is saved as a string under the spec key; a failed save returns
                // false and writes no audit entry.
                if (!TrainingDb.SaveLayout(spec.Key, report.SaveToString()))
                    return false;
                // The audit entry is written only after a successful save.
                clsAuditLog.Write("اصلاح", "طرح چاپ آموزش", spec.Key, "طرح «" + spec.Title + "» با طراح چاپ تغییر کرد");
                return true;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "طراحی چاپ «" + spec.Title + "»");
                AppMessageBox.Show(owner, "طراح چاپ باز نشد:\n" + ex.Message, "طراحی چاپ", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
        }

        /// <summary>برگرداندن طرح یک چاپ به پیش‌فرض با پاک کردن طرح ذخیره‌شده.</summary>
        public static bool Reset(TrainingPrintKind kind)
        {
            // Built-in prints reset under the key and title of their kind; custom prints use their
            // own key and name.
            return Reset(Key(kind), Title(kind));
        }

        public static bool Reset(TrainingCustomPrint custom)
        {
            return Reset(custom.Key, custom.Name);
        }

        private static bool Reset(string key, string title)
        {
            // Saving a null layout clears it, so the next CreateReport finds nothing saved and
            // builds the default layout.
            if (!TrainingDb.SaveLayout(key, null))
                return false;
            clsAuditLog.Write("اصلاح", "طرح چاپ آموزش", key, "طرح «" + title + "» به پیش‌فرض برگشت");
            return true;
        }

        /// <summary>داده‌های نمونه برای طراحی چاپ وقتی دادهٔ واقعی داده نشده است.</summary>
        public static TrainingPrintData Sample(TrainingPrintKind kind)
        {
            // Builds one course with four sessions, three members and the default stages so that
            // every table has rows while a layout is being designed.
            const int passScore = 12;
            var today = clsDateInput.Today;
            var c = new TrainingCourse
            {
                Number = 1,
                Title = "آموزش ایمنی و بهداشت کار",
                Category = "ایمنی",
                TeacherName = "استاد نمونه",
                Location = "سالن آموزش",
                Start = today,
                End = today.AddDays(14),
                Capacity = 20,
                PassScore = passScore,
                Status = CourseStatus.Running
            };
            // Four two-hour sessions, 08:00 to 10:00, four days apart starting today.
            for (int i = 0; i < 4; i++)
                c.Sessions.Add(new TrainingSession { Date = today.AddDays(i * 4), From = "08:00", To = "10:00", Hours = 2, Topic = "جلسه " + (i + 1) });
            string[] names = { "علی رضایی", "مریم احمدی", "حسین کریمی" };
            for (int i = 0; i < names.Length; i++)
            {
                var m = new TrainingMember
                {
                    Name = names[i],
                    NationalCode = "00" + (12345678 + i),
                    Status = i == 2 ? MemberStatus.Studying : MemberStatus.Passed,
                    Score = 15 + i,
                    Quality = i == 0 ? "عالی" : i == 1 ? "خوب" : "",
                    CertificateNo = i == 2 ? "" : "۱۴۰۵-" + (i + 1),
                };
                // Only the first three sessions get marks, so the fourth appears unmarked.
                // (i+s)%4==3 gives Absent and otherwise (i+s)%5==4 gives Late: member 0 is present
                // throughout, member 1 is absent in session 3, and member 2 is absent in session 2
                // and late in session 3 since 4%5 is 4.
                for (int s = 0; s < 3; s++)
                    m.Attendance[c.Sessions[s].Key] = (i + s) % 4 == 3 ? Presence.Absent : (i + s) % 5 == 4 ? Presence.Late : Presence.Present;
                c.Members.Add(m);
            }
            // The stage count is read before each Add, so the first two stages are marked done
            // with today's date and the rest stay open.
            foreach (var title in TrainingKit.DefaultStages)
            {
                c.Stages.Add(new TrainingStage
                {
                    Title = title,
                    Planned = today,
                    Done = c.Stages.Count < 2,
                    DoneDate = c.Stages.Count < 2 ? today : (DateTime?)null
                });
            }
            // Course and Courses hold the same course, so the sample serves both per-course and
            // list-style prints, with a 30-day range ending today.
            return new TrainingPrintData
            {
                Title = Title(kind),
                Course = c,
                Courses = new List<TrainingCourse> { c },
                From = today.AddDays(-30),
                To = today
            };
        }

        // ---------------------------------------------------------- سازنده‌های گزارش پیش‌فرض

        /// <summary>آکولاد متن ثابت نباید عبارت گزارش شود.</summary>
        private static string Safe(string text)
        {
            // Stimulsoft reads {…} in a text as an expression, so braces in literal text are
            // turned into parentheses; for example "a{b}" prints as "a(b)".
            return (text ?? "").Replace("{", "(").Replace("}", ")");
        }

        private static StiText Text(string name, double x, double y, double w, double h, string text, Font font, Color color)
        {
            // Every text is created right-to-left, vertically centred and wrapping; callers change
            // alignment, wrapping or borders afterwards where needed.
            var t = new StiText(new RectangleD(x, y, w, h));
            t.Name = name;
            t.Text = text;
            t.Font = font;
            t.TextBrush = new StiSolidBrush(color);
            t.HorAlignment = StiTextHorAlignment.Left;
            t.VertAlignment = StiVertAlignment.Center;
            t.WordWrap = true;
            t.TextOptions.RightToLeft = true;
            return t;
        }

        /// <summary>عبارت عددی گزارش؛ در حالت ارقام فارسی هر رقم جایگزین می‌شود.</summary>
        private static string Digits(string expression)
        {
            // In English-digit mode the expression is wrapped as it stands; otherwise the value is
            // converted to a string and each digit 0–9 is replaced by the matching Persian digit
            // through ten chained Replace calls.
            if (clsDigits.English) return "{" + expression + "}";
            var sb = new StringBuilder("{" + expression + ".ToString()");
            // Each loop pass appends a Replace from the ASCII digit i to the character '۰' + i,
            // giving ten replacements in all.
            for (int i = 0; i <= 9; i++)
                sb.Append(".Replace(\"").Append((char)('0' + i)).Append("\", \"").Append((char)('۰' + i)).Append("\")");
            // The choice is made when the layout is built, so a saved layout keeps the digit mode
            // it was designed in.
            return sb.Append("}").ToString();
        }

        private static void Setup(Ctx x, StiReport report, bool landscape)
        {
            // Only the report's first page is used; Width is the page width minus both side
            // margins, in page units.
            x.Page = report.Pages[0];
            x.Page.Orientation = landscape ? StiPageOrientation.Landscape : StiPageOrientation.Portrait;
            x.Width = x.Page.Width - x.Page.Margins.Left - x.Page.Margins.Right;
        }

        private static void TitleBand(Ctx x, string subtitle)
        {
            // The band is 27 mm tall with a subtitle and 20 mm without: the company is at 0–7 mm,
            // the title at 7–17 mm with an accent underline, and the subtitle at 19–26 mm.
            var band = new StiReportTitleBand { Name = "TitleBand", Height = x.U(subtitle != null ? 27 : 20) };
            x.Page.Components.Add(band);
            var company = Text("CompanyText", 0, 0, x.Width, x.U(7), "{Info.Company}", new Font("Tahoma", 10f, FontStyle.Bold), x.Muted);
            company.HorAlignment = StiTextHorAlignment.Center;
            band.Components.Add(company);
            var title = Text("TitleText", 0, x.U(7), x.Width, x.U(10), "{Info.Title}", new Font("Tahoma", 14f, FontStyle.Bold), x.Accent);
            title.HorAlignment = StiTextHorAlignment.Center;
            title.Border = new StiBorder(StiBorderSides.Bottom, x.Accent, 2, StiPenStyle.Solid);
            band.Components.Add(title);
            if (subtitle != null)
            {
                var sub = Text("SubtitleText", 0, x.U(19), x.Width, x.U(7), subtitle, new Font("Tahoma", 9f), x.Ink);
                sub.HorAlignment = StiTextHorAlignment.Center;
                band.Components.Add(sub);
            }
        }

        private static void FooterBand(Ctx x)
        {
            // The print date and user occupy the half that starts at mid-width, and the page
            // number the half that starts at zero, right-aligned; both have a hairline top border.
            var band = new StiPageFooterBand { Name = "FooterBand", Height = x.U(7) };
            x.Page.Components.Add(band);
            var font = new Font("Tahoma", 7.5f);
            var info = Text("PrintInfo", x.Width / 2, x.U(1), x.Width / 2, x.U(5.5), "چاپ: {Info.PrintDate}   {Info.UserName}", font, x.Muted);
            info.Border = new StiBorder(StiBorderSides.Top, x.Hairline, 1, StiPenStyle.Solid);
            band.Components.Add(info);
            // Page number and page total go through Digits because they are report variables that
            // D never touched.
            var page = Text("PageNumberText", 0, x.U(1), x.Width / 2, x.U(5.5), "صفحه " + Digits("PageNumber") + " از " + Digits("TotalPageCount"), font, x.Muted);
            page.HorAlignment = StiTextHorAlignment.Right;
            page.Border = new StiBorder(StiBorderSides.Top, x.Hairline, 1, StiPenStyle.Solid);
            band.Components.Add(page);
        }

        private static StiText Boxed(Ctx x, StiText t)
        {
            // Gives a cell a hairline border on all sides and small inner margins; returns the
            // same object for chaining.
            t.Border = new StiBorder(StiBorderSides.All, x.Hairline, 1, StiPenStyle.Solid);
            t.Margins = new StiMargins(3, 3, 1, 1);
            return t;
        }

        /// <summary>عرض ستون‌ها به نسبت وزن هر ستون از عرض صفحه.</summary>
        private static double[] Widths(Ctx x, List<Col> cols)
        {
            // Splits the usable width in proportion to the weights, so weights 1, 1 and 2 on a
            // width of 200 give 50, 50 and 100.
            double total = cols.Sum(c => c.Weight);
            return cols.Select(c => x.Width * c.Weight / total).ToArray();
        }

        /// <summary>خانه‌های سرستون؛ از راست به چپ چیده می‌شوند.</summary>
        private static void HeaderCells(Ctx x, StiContainer band, List<Col> cols, double y, double h, float size)
        {
            var widths = Widths(x, cols);
            // Columns are laid out from the right edge: the first column ends at the page's right
            // side and each next one sits to its left.
            double right = x.Width;
            var font = new Font("Tahoma", size, FontStyle.Bold);
            for (int i = 0; i < cols.Count; i++)
            {
                right -= widths[i];
                // Captions pass through Safe, so braces in a column caption print literally; each
                // cell gets a unique "Head" name from the context counter.
                var cell = Boxed(x, Text(x.Name("Head"), right, y, widths[i], h, Safe(cols[i].Caption), font, x.Muted));
                cell.Brush = new StiSolidBrush(x.HeadBack);
                cell.HorAlignment = StiTextHorAlignment.Center;
                band.Components.Add(cell);
            }
        }

        private static void DataCells(Ctx x, StiContainer band, List<Col> cols, double h, float size)
        {
            var widths = Widths(x, cols);
            double right = x.Width;
            var font = new Font("Tahoma", size);
            for (int i = 0; i < cols.Count; i++)
            {
                right -= widths[i];
                // Only an expression that is exactly "{Source.Row}" or "{Source.PersonRow}" goes
                // through Digits, because those int columns are the ones D never converted; every
                // other expression, including an empty signature column, is used as given.
                string expr = Regex.IsMatch(cols[i].Expr, @"^\{\w+\.(Row|PersonRow)\}$") ? Digits(cols[i].Expr.Trim('{', '}')) : cols[i].Expr;
                var cell = Boxed(x, Text(x.Name("Cell"), right, 0, widths[i], h, expr, font, x.Ink));
                // Grow sets both CanGrow and WordWrap, so cells that cannot grow stay on a single
                // line.
                cell.CanGrow = cols[i].Grow;
                cell.WordWrap = cols[i].Grow;
                if (cols[i].Center) cell.HorAlignment = StiTextHorAlignment.Center;
                band.Components.Add(cell);
            }
        }

        /// <summary>جدول ساده با سرستون تکرارشونده در همه صفحه‌ها و عنوان اختیاری.</summary>
        private static StiDataBand AddTable(Ctx x, string source, string caption, List<Col> cols, float size = 8.5f)
        {
            // Rows are 6 mm tall for font sizes below 8 and 7 mm otherwise.
            double rowHeight = x.U(size < 8f ? 6 : 7);
            // With a caption, the column headers start 9 mm down to leave room for it; without one
            // they start 2 mm down.
            double top = caption != null ? x.U(9) : x.U(2);
            // The header repeats on every page; its height covers the caption space plus one
            // header row.
            var header = new StiHeaderBand { Name = x.Name("Header" + source), Height = top + rowHeight, PrintOnAllPages = true };
            x.Page.Components.Add(header);
            if (caption != null)
                header.Components.Add(Text(x.Name("Caption" + source), 0, x.U(2), x.Width, x.U(6), Safe(caption), new Font("Tahoma", 10f, FontStyle.Bold), x.Accent));
            // Header text is half a point smaller than the data text.
            HeaderCells(x, header, cols, top, rowHeight, size - 0.5f);
            // The data band binds to the registered table by name; the counter suffix from x.Name
            // lets the same source get several tables, as in the split attendance matrix.
            var data = new StiDataBand { Name = x.Name("Data" + source), DataSourceName = source, Height = rowHeight, CanGrow = true };
            x.Page.Components.Add(data);
            DataCells(x, data, cols, rowHeight, size);
            return data;
        }

        private static List<Col> PersonCols(string source, IEnumerable<PersonColumn> columns)
        {
            // Address is weighted 2.2 and may grow, other columns 1.1. Columns are centred unless
            // they are custom fields, Address or WorkType.
            return columns.Select(c => new Col(c.Caption, "{" + source + "." + c.Key + "}", c.Key == "Address" ? 2.2 : 1.1,
                !c.IsCustom && c.Key != "Address" && c.Key != "WorkType", c.Key == "Address")).ToList();
        }

        private static void BuildDefault(StiReport report, TrainingPrintKind kind, TrainingPrintData data)
        {
            // One context per layout, so component names stay unique inside this report.
            var x = new Ctx();
            switch (kind)
            {
                case TrainingPrintKind.CourseList:
                {
                    Setup(x, report, true);
                    TitleBand(x, "از {Info.FromDate} تا {Info.ToDate}   {Info.Filter}");
                    var table = AddTable(x, "Courses", null, new List<Col>
                    {
                        new Col("ردیف", "{Courses.Row}", 0.5, true, false),
                        new Col("شماره", "{Courses.Number}", 0.6, true, false),
                        new Col("عنوان دوره", "{Courses.Title}", 2.6, false, true),
                        new Col("گروه", "{Courses.Category}", 1.2, false, false),
                        new Col("استاد", "{Courses.Teacher}", 1.6, false, true),
                        new Col("شروع", "{Courses.StartDate}", 0.95, true, false),
                        new Col("پایان", "{Courses.EndDate}", 0.95, true, false),
                        new Col("ساعت", "{Courses.Hours}", 0.6, true, false),
                        new Col("جلسه", "{Courses.Sessions}", 0.55, true, false),
                        new Col("نفرات", "{Courses.Members}", 0.6, true, false),
                        new Col("قبول", "{Courses.Passed}", 0.55, true, false),
                        new Col("مراحل", "{Courses.Progress}", 0.75, true, false),
                        new Col("وضعیت", "{Courses.Status}", 1.1, true, false)
                    }, 8.5f);
                    // The footer counts the rows of the data band and sums HoursValue with format
                    // "0.##", so 12.5 prints as 12.5 and 12 as 12.
                    var total = new StiFooterBand { Name = "TotalBand", Height = x.U(8) };
                    x.Page.Components.Add(total);
                    total.Components.Add(Text("TotalText", 0, x.U(1), x.Width, x.U(6),
                        "تعداد دوره‌ها: " + Digits("Count(" + table.Name + ")") + "     جمع ساعت: " + Digits("Sum(" + table.Name + ", Courses.HoursValue).ToString(\"0.##\")"),
                        new Font("Tahoma", 9f, FontStyle.Bold), x.Ink));
                    break;
                }
                case TrainingPrintKind.CourseSheet:
                {
                    // The course sheet is portrait: the course information grid, then members,
                    // sessions and stages tables in that order.
                    Setup(x, report, false);
                    TitleBand(x, "دوره شماره {Course.Number}   «{Course.Title}»");
                    CourseInfo(x);
                    var members = new List<Col>
                    {
                        new Col("ردیف", "{Members.Row}", 0.5, true, false),
                        new Col("نام", "{Members.Name}", 2.2, false, true),
                        new Col("کد ملی", "{Members.NationalCode}", 1.2, true, false)
                    };
                    // Only the first four selected member columns fit beside the fixed ones in the
                    // members table.
                    members.AddRange(PersonCols("Members", MemberColumns().Take(4)));
                    members.Add(new Col("وضعیت", "{Members.Status}", 1, true, false));
                    members.Add(new Col("نمره", "{Members.Score}", 0.6, true, false));
                    members.Add(new Col("حضور", "{Members.Percent}", 0.6, true, false));
                    AddTable(x, "Members", "شرکت‌کنندگان", members, 8f);
                    AddTable(x, "Sessions", "جلسه‌ها", new List<Col>
                    {
                        new Col("ردیف", "{Sessions.Row}", 0.5, true, false),
                        new Col("تاریخ", "{Sessions.Date}", 1, true, false),
                        new Col("روز", "{Sessions.WeekDay}", 0.9, true, false),
                        new Col("از", "{Sessions.FromTime}", 0.6, true, false),
                        new Col("تا", "{Sessions.ToTime}", 0.6, true, false),
                        new Col("ساعت", "{Sessions.Hours}", 0.55, true, false),
                        new Col("موضوع", "{Sessions.Topic}", 3, false, true),
                        new Col("حاضر", "{Sessions.PresentCount}", 0.55, true, false),
                        new Col("غایب", "{Sessions.AbsentCount}", 0.55, true, false)
                    }, 8f);
                    AddTable(x, "Stages", "مراحل دوره", new List<Col>
                    {
                        new Col("ردیف", "{Stages.Row}", 0.5, true, false),
                        new Col("مرحله", "{Stages.Title}", 2, false, true),
                        new Col("استاد", "{Stages.Teacher}", 1.3, false, true),
                        new Col("تاریخ برنامه", "{Stages.PlannedDate}", 1.1, true, false),
                        new Col("از", "{Stages.From}", 1.5, true, false),
                        new Col("تا", "{Stages.To}", 1.5, true, false),
                        new Col("روز", "{Stages.Days}", 0.5, true, false),
                        new Col("ساعت", "{Stages.Hours}", 0.6, true, false),
                        new Col("انجام", "{Stages.Done}", 0.6, true, false),
                        new Col("توضیحات", "{Stages.Description}", 1.8, false, true)
                    }, 8f);
                    break;
                }
                case TrainingPrintKind.Attendance:
                    // Attendance needs the data because its column layout depends on the current
                    // number of sessions.
                    BuildMatrix(x, report, data);
                    break;
                case TrainingPrintKind.SessionSheet:
                    BuildSessionSheet(x, report);
                    break;
                case TrainingPrintKind.Certificate:
                    // The certificate returns early so certificate pages get no page footer; every
                    // other case falls through to FooterBand.
                    BuildCertificate(x, report, "گواهی‌نامه پایان دوره آموزشی", CertificateBody, true);
                    return;
                default:
                    BuildHistory(x, report);
                    break;
            }
            FooterBand(x);
        }

        /// <summary>مشخصات دوره در دو ستون برچسب/مقدار و توضیحات زیر آن.</summary>
        private static void CourseInfo(Ctx x)
        {
            // Twelve label/value pairs laid out in two columns.
            string[][] items =
            {
                new[] { "گروه آموزشی", "{Course.Category}" },
                new[] { "استاد", "{Course.Teacher}" },
                new[] { "تاریخ شروع", "{Course.StartDate}" },
                new[] { "تاریخ پایان", "{Course.EndDate}" },
                new[] { "مدت (ساعت)", "{Course.Hours}" },
                new[] { "تعداد جلسه", "{Course.Sessions}" },
                new[] { "محل برگزاری", "{Course.Location}" },
                new[] { "وضعیت", "{Course.Status}" },
                new[] { "تعداد شرکت‌کننده", "{Course.Members}" },
                new[] { "مراحل انجام‌شده", "{Course.Progress}" },
                new[] { "رده اجرا کننده", "{Course.ExecutorRank}" },
                new[] { "رده تایید کننده", "{Course.ApproverRank}" }
            };
            double rowHeight = x.U(7);
            double half = x.Width / 2;
            double labelWidth = x.U(30);
            // Rows are (12 + 1) / 2 = 6, so the band is 6 × 7 mm + 12 mm = 54 mm, leaving space
            // for the description beneath the grid.
            var band = new StiDataBand { Name = "CourseInfoBand", DataSourceName = "Course", Height = rowHeight * ((items.Length + 1) / 2) + x.U(12) };
            x.Page.Components.Add(band);
            var labelFont = new Font("Tahoma", 8.5f);
            var valueFont = new Font("Tahoma", 9f, FontStyle.Bold);
            for (int i = 0; i < items.Length; i++)
            {
                // Even items go in the right half and odd items in the left; item i sits in row i
                // / 2, so item 5 is in row 2 of the left half.
                double right = i % 2 == 0 ? x.Width : half;
                double top = x.U(2) + rowHeight * (i / 2);
                // The label takes the rightmost 30 mm of its half on a header-coloured background,
                // and the value fills the rest of that half.
                var label = Boxed(x, Text(x.Name("InfoLabel"), right - labelWidth, top, labelWidth, rowHeight, items[i][0], labelFont, x.Muted));
                label.Brush = new StiSolidBrush(x.HeadBack);
                band.Components.Add(label);
                band.Components.Add(Boxed(x, Text(x.Name("InfoValue"), right - half, top, half - labelWidth, rowHeight, items[i][1], valueFont, x.Ink)));
            }
            // The description starts 4 mm below the grid and can grow, and the band grows with it.
            var description = Text("CourseDescription", 0, x.U(4) + rowHeight * ((items.Length + 1) / 2), x.Width, x.U(6), "{Course.Description}", new Font("Tahoma", 8.5f), x.Ink);
            description.CanGrow = true;
            band.Components.Add(description);
            band.CanGrow = true;
        }

        /// <summary>ماتریس حضور؛ جلسه‌هایی که در عرض صفحه جا نشوند به جدول‌های بعدی می‌روند.</summary>
        private static void BuildMatrix(Ctx x, StiReport report, TrainingPrintData data)
        {
            Setup(x, report, true);
            TitleBand(x, "دوره شماره {Course.Number}   «{Course.Title}»   استاد: {Course.Teacher}   از {Course.StartDate} تا {Course.EndDate}");
            // The session count comes from the data when the layout is built, so the default
            // layout's columns match only the course it was built for.
            int sessions = data.Course == null ? 0 : data.Course.Sessions.Count;
            var extra = MemberColumns().Take(2).ToList();
            // Fixed widths in millimetres: 73 for row, name and code (9 + 42 + 22), 22 per extra
            // member column, and 39 for the three 13 mm total columns.
            double fixedWidth = 73 + extra.Count * 22 + 39;
            // The usable width converted to millimetres so it can be compared with those fixed
            // widths.
            double pageWidth = x.Width / x.U(1);
            // Each session column takes 11 mm, with at least 4 per table. For example, a usable
            // width of 277 mm with two extra columns gives fixed = 156 and (277 − 156) / 11 = 11
            // sessions per table.
            int perTable = Math.Max(4, (int)((pageWidth - fixedWidth) / 11));
            // Rounds up, so 25 sessions at 11 per table need 3 tables, and zero sessions still
            // produce one table.
            int tables = Math.Max(1, (sessions + perTable - 1) / perTable);
            for (int t = 0; t < tables; t++)
            {
                var cols = new List<Col>
                {
                    new Col("ردیف", "{Matrix.Row}", 9, true, false),
                    new Col("نام", "{Matrix.Name}", 42, false, true),
                    new Col("کد ملی", "{Matrix.NationalCode}", 22, true, false)
                };
                cols.AddRange(extra.Select(c => new Col(c.Caption, "{Matrix." + c.Key + "}", 22, !c.IsCustom, false)));
                // Table t covers sessions from t × perTable up to, but not including, the smaller
                // of the session count and the next block start.
                int from = t * perTable;
                int to = Math.Min(sessions, from + perTable);
                for (int s = from; s < to; s++)
                    cols.Add(new Col(SessionCaption(data.Course.Sessions[s], s + 1), "{Matrix.S" + (s + 1) + "}", 11, true, false));
                // The present, absent and percent totals appear only in the last table.
                if (t == tables - 1)
                {
                    cols.Add(new Col("حضور", "{Matrix.Present}", 13, true, false));
                    cols.Add(new Col("غیبت", "{Matrix.Absent}", 13, true, false));
                    cols.Add(new Col("درصد", "{Matrix.Percent}", 13, true, false));
                }
                // Weights here are millimetres, but Widths rescales them to the full width. When
                // the sessions are split, each table gets a digit-converted caption naming its
                // session range.
                AddTable(x, "Matrix", tables > 1 ? clsDigits.Convert("جلسه‌های " + (from + 1) + " تا " + to) : null, cols, 7.5f);
            }
            var legend = new StiFooterBand { Name = "LegendBand", Height = x.U(8) };
            x.Page.Components.Add(legend);
            // A footer band after the tables explains the marks.
            legend.Components.Add(Text("LegendText", 0, x.U(1), x.Width, x.U(6), "✓ حاضر    ✗ غایب    تأخیر    موجه = غیبت موجه", new Font("Tahoma", 8f), x.Muted));
        }

        /// <summary>برگهٔ امضای هر جلسه در یک صفحه.</summary>
        private static void BuildSessionSheet(Ctx x, StiReport report)
        {
            // Portrait signature sheets, one group per session, with title, page footer and
            // signature block.
            Setup(x, report, false);
            TitleBand(x, "دوره شماره {Course.Number}   «{Course.Title}»   استاد: {Course.Teacher}");
            var cols = new List<Col>
            {
                new Col("ردیف", "{SessionMembers.Row}", 0.65, true, false),
                new Col("نام", "{SessionMembers.Name}", 2.3, false, true),
                new Col("کد ملی", "{SessionMembers.NationalCode}", 1.2, true, false)
            };
            // Two selected member columns fit beside the fixed columns, the state column and the
            // wide signature column.
            cols.AddRange(PersonCols("SessionMembers", MemberColumns().Take(2)));
            cols.Add(new Col("حضور", "{SessionMembers.State}", 0.9, true, false));
            // The signature column has an empty expression, so its cells print as empty boxes to
            // sign in.
            cols.Add(new Col("امضا", "", 2, false, false));
            double rowHeight = x.U(9);
            // The group header holds the session line and the column headers, so the headers
            // repeat for each session.
            var group = new StiGroupHeaderBand { Name = "SessionGroup", Height = x.U(12) + x.U(7), KeepGroupTogether = false };
            group.Condition = new StiGroupConditionExpression("{SessionMembers.SessionNo}");
            // No sorting keeps the session-major order produced by SessionMembersTable.
            group.SortDirection = StiGroupSortDirection.None;
            // Each session starts on a new page; with SkipFirst set, the first group does not push
            // a blank page in front.
            group.NewPageBefore = true;
            group.SkipFirst = true;
            x.Page.Components.Add(group);
            // The session number goes through Digits because SessionNo is an int column; the other
            // session fields were already converted by D.
            group.Components.Add(Text("SessionInfo", 0, x.U(2), x.Width, x.U(8),
                "جلسه " + Digits("SessionMembers.SessionNo") + "   {SessionMembers.WeekDay} {SessionMembers.SessionDate}   از ساعت {SessionMembers.FromTime} تا {SessionMembers.ToTime}   {SessionMembers.Topic}",
                new Font("Tahoma", 10f, FontStyle.Bold), x.Accent));
            HeaderCells(x, group, cols, x.U(12), x.U(7), 8f);
            var data = new StiDataBand { Name = "SessionData", DataSourceName = "SessionMembers", Height = rowHeight, CanGrow = true };
            x.Page.Components.Add(data);
            DataCells(x, data, cols, rowHeight, 9f);
            // The group footer adds teacher and manager signature areas under each session's list.
            var footer = new StiGroupFooterBand { Name = "SessionFooter", Height = x.U(22) };
            x.Page.Components.Add(footer);
            footer.Components.Add(Text("TeacherSign", x.Width / 2, x.U(6), x.Width / 2, x.U(14), "امضای استاد: {Course.Teacher}", new Font("Tahoma", 9f), x.Ink));
            footer.Components.Add(Text("ManagerSign", 0, x.U(6), x.Width / 2, x.U(14), "امضای مسئول آموزش", new Font("Tahoma", 9f), x.Ink));
        }

        /// <summary>طرح پیش‌فرض چاپ‌های سفارشی بر پایهٔ نوع آغازگر.</summary>
        private static void BuildCustom(StiReport report, TrainingCustomPrint custom)
        {
            // Chooses a default layout from the custom print's starter type; the custom name
            // becomes the heading after Safe removes braces.
            var x = new Ctx();
            switch (custom.Starter)
            {
                case TrainingStarter.Appreciation:
                    BuildCertificate(x, report, Safe(custom.Name), AppreciationBody, false);
                    return;
                case TrainingStarter.Certificate:
                    BuildCertificate(x, report, Safe(custom.Name), CertificateBody, true);
                    return;
                case TrainingStarter.PersonPage:
                    // A person page uses the certificate frame with a body of just the name and
                    // national code.
                    BuildCertificate(x, report, Safe(custom.Name), "{Certificates.Name}\nکد ملی: {Certificates.NationalCode}", false);
                    return;
                // Any other starter gets a member list with a signature column.
                default:
                {
                    Setup(x, report, false);
                    TitleBand(x, "دوره شماره {Course.Number}   «{Course.Title}»   استاد: {Course.Teacher}   از {Course.StartDate} تا {Course.EndDate}");
                    var cols = new List<Col>
                    {
                        new Col("ردیف", "{Members.Row}", 0.6, true, false),
                        new Col("نام", "{Members.Name}", 2.2, false, true),
                        new Col("کد ملی", "{Members.NationalCode}", 1.2, true, false)
                    };
                    cols.AddRange(PersonCols("Members", MemberColumns().Take(3)));
                    cols.Add(new Col("وضعیت", "{Members.Status}", 1, true, false));
                    cols.Add(new Col("امضا", "", 1.8, false, false));
                    var band = AddTable(x, "Members", null, cols, 9f);
                    // Rows are set to 11 mm and every cell is resized to match, leaving room to
                    // sign; the header row keeps its default height.
                    band.Height = x.U(11);
                    // The band holds only the cells added by DataCells, so every component here is
                    // a data cell.
                    foreach (StiComponent cell in band.Components)
                        cell.Height = band.Height;
                    // This branch adds its own page footer because each case returns from the
                    // method directly.
                    FooterBand(x);
                    return;
                }
            }
        }

        /// <summary>یک صفحهٔ افقی با قاب برای هر ردیف جدول گواهی‌ها.</summary>
        private static void BuildCertificate(Ctx x, StiReport report, string heading, string text, bool withNumber)
        {
            // Landscape, one data band whose height fills the printable page minus 2 mm, so each
            // row of the Certificates table takes one page.
            Setup(x, report, true);
            double pageHeight = x.Page.Height - x.Page.Margins.Top - x.Page.Margins.Bottom;
            var band = new StiDataBand { Name = "CertificateBand", DataSourceName = "Certificates", Height = pageHeight - x.U(2) };
            x.Page.Components.Add(band);
            double w = x.Width;
            double h = band.Height;
            var frame = Text("Frame", 0, 0, w, h, "", new Font("Tahoma", 8f), x.Ink);
            // A thick double outer frame and a hairline inner frame inset by 5 mm, both as empty
            // text boxes.
            frame.Border = new StiBorder(StiBorderSides.All, x.Accent, 4, StiPenStyle.Double);
            band.Components.Add(frame);
            var inner = Text("InnerFrame", x.U(5), x.U(5), w - x.U(10), h - x.U(10), "", new Font("Tahoma", 8f), x.Ink);
            inner.Border = new StiBorder(StiBorderSides.All, x.Hairline, 1, StiPenStyle.Solid);
            band.Components.Add(inner);
            // The number line is included only when withNumber is set; the date line always
            // appears.
            var number = Text("CertNumber", x.U(14), x.U(12), x.U(70), x.U(16), (withNumber ? "شماره: {Certificates.CertificateNo}\n" : "") + "تاریخ: {Certificates.CertificateDate}", new Font("Tahoma", 10f), x.Ink);
            number.LineSpacing = 1.3f;
            number.HorAlignment = StiTextHorAlignment.Right;
            band.Components.Add(number);
            var company = Text("CertCompany", x.U(40), x.U(16), w - x.U(80), x.U(10), "{Info.Company}", new Font("Tahoma", 14f, FontStyle.Bold), x.Muted);
            company.HorAlignment = StiTextHorAlignment.Center;
            band.Components.Add(company);
            var title = Text("CertTitle", x.U(20), x.U(30), w - x.U(40), x.U(18), heading, new Font("Tahoma", 24f, FontStyle.Bold), x.Accent);
            title.HorAlignment = StiTextHorAlignment.Center;
            band.Components.Add(title);
            // The body is a template full of Certificates expressions, so it must not go through
            // Safe; it is centred and top-aligned with wide line spacing.
            var body = Text("CertBody", x.U(25), x.U(56), w - x.U(50), x.U(60), text, new Font("Tahoma", 15f), x.Ink);
            body.HorAlignment = StiTextHorAlignment.Center;
            body.VertAlignment = StiVertAlignment.Top;
            body.LineSpacing = 1.6f;
            band.Components.Add(body);
            // The teacher signature block sits in the right half and the manager block in the
            // left, both 42 mm above the bottom of the frame.
            var teacher = Text("CertTeacher", w / 2 + x.U(10), h - x.U(42), w / 2 - x.U(30), x.U(24), "استاد دوره\n{Certificates.Teacher}", new Font("Tahoma", 11f, FontStyle.Bold), x.Ink);
            teacher.HorAlignment = StiTextHorAlignment.Center;
            band.Components.Add(teacher);
            var manager = Text("CertManager", x.U(20), h - x.U(42), w / 2 - x.U(30), x.U(24), "مسئول آموزش\n{Info.Company}", new Font("Tahoma", 11f, FontStyle.Bold), x.Ink);
            manager.HorAlignment = StiTextHorAlignment.Center;
            band.Components.Add(manager);
        }

        /// <summary>سوابق آموزشی گروه‌بندی‌شده بر پایهٔ شخص.</summary>
        private static void BuildHistory(Ctx x, StiReport report)
        {
            // Portrait history with one group per person: a name line, the person summary, column
            // headers, that person's courses and a totals footer.
            Setup(x, report, false);
            TitleBand(x, "از {Info.FromDate} تا {Info.ToDate}   {Info.Filter}");
            var cols = new List<Col>
            {
                new Col("ردیف", "{History.Row}", 0.6, true, false),
                new Col("شماره", "{History.CourseNumber}", 0.75, true, false),
                new Col("عنوان دوره", "{History.CourseTitle}", 2.3, false, true),
                new Col("استاد", "{History.Teacher}", 1.3, false, true),
                new Col("شروع", "{History.StartDate}", 1, true, false),
                new Col("پایان", "{History.EndDate}", 1, true, false),
                new Col("ساعت", "{History.Hours}", 0.7, true, false),
                new Col("حضور", "{History.AttendedHours}", 0.7, true, false),
                new Col("٪", "{History.Percent}", 0.6, true, false),
                new Col("وضعیت", "{History.Status}", 1.25, true, false),
                new Col("نمره", "{History.Score}", 0.6, true, false)
            };
            // Groups change on PersonKey and each person's group is kept together on one page
            // where possible.
            var group = new StiGroupHeaderBand { Name = "PersonGroup", Height = x.U(22), KeepGroupTogether = true };
            group.Condition = new StiGroupConditionExpression("{History.PersonKey}");
            // No sorting keeps the name order already set in HistoryTable.
            group.SortDirection = StiGroupSortDirection.None;
            x.Page.Components.Add(group);
            // The person number goes through Digits because PersonRow is an int column.
            var name = Text("PersonName", 0, x.U(3), x.Width, x.U(7), Digits("History.PersonRow") + "- {History.Name}", new Font("Tahoma", 10.5f, FontStyle.Bold), x.Accent);
            name.Brush = new StiSolidBrush(Color.FromArgb(240, 253, 250));
            group.Components.Add(name);
            var info = Text("PersonInfo", 0, x.U(10), x.Width, x.U(5.5), "{History.PersonInfo}", new Font("Tahoma", 8f), x.Muted);
            info.CanGrow = true;
            group.Components.Add(info);
            // Column headers sit inside the group header, so they repeat for every person.
            HeaderCells(x, group, cols, x.U(16), x.U(6), 7.5f);
            var data = new StiDataBand { Name = "HistoryData", DataSourceName = "History", Height = x.U(6.5), CanGrow = true };
            x.Page.Components.Add(data);
            DataCells(x, data, cols, x.U(6.5), 8f);
            var footer = new StiGroupFooterBand { Name = "PersonFooter", Height = x.U(8) };
            x.Page.Components.Add(footer);
            // Footer values come from the PersonCourses and PersonHours fields already converted
            // by D, which are the same on every row of the group.
            footer.Components.Add(Text("PersonTotal", 0, x.U(1), x.Width, x.U(6), "{History.PersonCourses} دوره   •   جمع ساعت حضور: {History.PersonHours}", new Font("Tahoma", 8.5f, FontStyle.Bold), x.Ink));
        }

        /// <summary>سازندهٔ جدول دادهٔ گزارش با برچسب فارسی هر ستون.</summary>
        private sealed class Table
        {
            /// <summary>
            /// The wrapped table that Register hands to the report.
            /// </summary>
            public readonly DataTable T;
            public Table(string name) { T = new DataTable(name); }
            public void Col(string name, string caption) { Col(name, caption, typeof(string)); }
            public void Col(string name, string caption, Type type)
            {
                // A name that already exists is ignored, so the first caption and type win;
                // explicit columns therefore have to be added before any helper that could repeat
                // them.
                if (!T.Columns.Contains(name))
                    T.Columns.Add(new DataColumn(name, type) { Caption = caption });
            }
            /// <summary>ستون‌های همهٔ اطلاعات شخص با پیشوند دلخواه.</summary>
            public void PersonCols(string prefix, string captionPrefix, bool skipCode)
            {
                // Adds a column for every person field, not only the selected ones; prefix and
                // skipCode must match the later FillPerson call.
                foreach (var c in TrainingKit.AllColumns())
                    if (!skipCode || c.Key != "NationalCode")
                        Col(prefix + c.Key, captionPrefix + c.Caption);
            }
            /// <summary>ستون‌های «<c>CF</c>+FieldID» با برچسب هر فیلد سفارشی دورهٔ فعال.</summary>
            public void CourseCustomCols(string prefix)
            {
                // Column names are prefix + "CF" + FieldID with each field's trimmed caption,
                // matching FillCourseCustom.
                foreach (var f in TrainingDb.ActiveCourseFields())
                    Col(prefix + "CF" + f.FieldID.ToString(CultureInfo.InvariantCulture), f.Caption.Trim());
            }

            /// <summary>
            /// New only creates the row; it joins the table only through Add.
            /// </summary>
            public DataRow New() { return T.NewRow(); }
            public void Add(DataRow r) { T.Rows.Add(r); }
        }

        /// <summary>چاپ داخلی یا سفارشی که ساخته می‌شود.</summary>
        private sealed class Spec
        {
            /// <summary>
            /// Kind is used only while Custom is null.
            /// </summary>
            public TrainingPrintKind Kind;
            public TrainingCustomPrint Custom;

            public string Key
            {
                // Custom prints use their own key and name; built-in prints derive both from the
                // kind.
                get { return Custom == null ? TrainingPrint.Key(Kind) : Custom.Key; }
            }

            public string Title
            {
                get { return Custom == null ? TrainingPrint.Title(Kind) : Custom.Name; }
            }

            /// <summary>چاپ‌های سفارشی دادهٔ چاپ گواهی را می‌گیرند.</summary>
            public TrainingPrintKind DataKind
            {
                // A custom print always gets the Certificate data set, whatever its starter.
                get { return Custom == null ? Kind : TrainingPrintKind.Certificate; }
            }
        }

        /// <summary>صفحه، عرض و رنگ‌های طرح در حال ساخت.</summary>
        private sealed class Ctx
        {
            /// <summary>
            /// Page and Width are set by Setup; U and Width are meaningless before that call.
            /// </summary>
            public StiPage Page;
            public double Width;
            /// <summary>
            /// A counter shared by all components of one layout, so generated names never repeat.
            /// </summary>
            public int Seq;

            /// <summary>تبدیل میلی‌متر به واحد صفحه.</summary>
            public double U(double mm)
            {
                // Millimetres to hundredths of an inch (25.4 mm = 100), then to the page unit; 7
                // mm is about 27.56 hundredths of an inch.
                return Page.Unit.ConvertFromHInches(mm / 25.4 * 100);
            }

            /// <summary>نام یکتای جزء با شمارهٔ پیاپی.</summary>
            public string Name(string prefix)
            {
                // Increments before use, so names run Head1, Cell2, and so on across the whole
                // layout.
                Seq++;
                return prefix + Seq.ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// The accent colour comes from the module; the other colours are fixed RGB values used
            /// for text, muted text, borders and header backgrounds.
            /// </summary>
            public readonly Color Accent = TrainingKit.Accent;
            public readonly Color Ink = Color.FromArgb(17, 24, 39);
            public readonly Color Muted = Color.FromArgb(100, 116, 139);
            public readonly Color Hairline = Color.FromArgb(203, 213, 225);
            public readonly Color HeadBack = Color.FromArgb(241, 245, 249);
        }

        /// <summary>ستون جدول طرح پیش‌فرض؛ عرض به نسبت وزن.</summary>
        private sealed class Col
        {
            /// <summary>
            /// Caption is header text and Expr the cell expression; Weight is a relative width, not
            /// an absolute one.
            /// </summary>
            public string Caption;
            public string Expr;
            public double Weight;
            public bool Center;
            public bool Grow;

            /// <summary>
            /// Center and Grow default to false, giving a right-aligned single-line cell.
            /// </summary>
            public Col(string caption, string expr, double weight, bool center = false, bool grow = false)
            {
                Caption = caption;
                Expr = expr;
                Weight = weight;
                Center = center;
                Grow = grow;
            }
        }
    }
}
