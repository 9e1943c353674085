/*
 * Stores user-defined training print designs as one XML catalog under a single training layout
 * key, and drives printing and letter issue for a course's participants. TrainingCustomPrint reads
 * the whole catalog with All, and Put and Remove rewrite it through Save, writing an audit entry
 * only after the save succeeds. PrintCustom sends letter designs to IssueLetters and all other
 * designs through a participant pick dialog into TrainingPrint.Show. Letter issue picks members
 * and turns them into recipients whose Extra dictionary holds course, attendance, stage and
 * custom-field values. It then opens the letter form and feeds it those recipients, the copy count
 * and a description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace BellaVan.Training
{
    // چاپ دلخواه آموزش: فهرست با ستون امضا، صفحه برای هر نفر، لوح تقدیر، گواهی یا قالب نامه؛ فهرست این چاپ\u200cها در چیدمان\u200cهای آموزش نگه داشته می\u200cشود.
    internal sealed class TrainingCustomPrint
    {
        /// <summary>
        /// Id is the first 12 hex digits of a new Guid in "N" format, so each new design gets a
        /// fresh id unless All overwrites it from the catalog. Copies starts at 1, the same floor
        /// All applies when reading.
        /// </summary>
        public string Id = Guid.NewGuid().ToString("N").Substring(0, 12); public string Name = ""; public TrainingStarter Starter; public bool PassedOnly; public int LetterTemplateId; public int Copies = 1;
        const string CatalogKey = "custom:catalog";
        /// <summary>
        /// A letter design takes precedence over its starter. MemberList and PersonPage each have
        /// their own glyph, and Appreciation and Certificate share the final value.
        /// </summary>
        public int Glyph { get { return IsLetter ? 59157 : Starter == TrainingStarter.MemberList ? 59645 : Starter == TrainingStarter.PersonPage ? 59604 : 60309; } }
        /// <summary>
        /// Every starter except MemberList counts as per-person, LetterTemplate included. That
        /// decides whether the copy count is asked for and used.
        /// </summary>
        public bool PerPerson { get { return Starter != TrainingStarter.MemberList; } }
        public bool IsLetter { get { return Starter == TrainingStarter.LetterTemplate; } }
        public string Key { get { return "custom:" + Id;} }
        /// <summary>
        /// The default branch covers MemberList and any value not listed.
        /// </summary>
        public static string StarterName(TrainingStarter s) { switch (s) { case TrainingStarter.LetterTemplate: return "قالب نامه (از نامه\u200Cنگاری؛ سربرگ و کاغذ خود قالب)"; case TrainingStarter.Appreciation: return "لوح تقدیر (یک صفحه برای هر نفر)"; case TrainingStarter.Certificate: return "گواهی با شماره (یک صفحه برای هر نفر)"; case TrainingStarter.PersonPage: return "صفحه خالی برای هر نفر (فقط نام و کد ملی)"; default: return "فهرست شرکت\u200Cکنندگان با ستون امضا"; } }
        /// <summary>
        /// The text joins the kind, the audience and, only for per-person designs with more than
        /// one copy, a copy count converted through clsDigits. For example, Copies 3 on a
        /// Certificate adds the copies part, while Copies 3 on MemberList adds nothing.
        /// </summary>
        public string Describe() { return (IsLetter ? "قالب نامه «" + LetterTemplateName() + "»" : StarterName(Starter)) + (PassedOnly ? "؛ قبول\u200Cشده\u200Cها" : "؛ همه شرکت\u200Cکنندگان") + (Copies > 1 && PerPerson ? clsDigits.Convert("؛ " + Copies + " نسخه برای هر نفر") : ""); }
        /// <summary>
        /// An id of 0 skips the lookup and, like a lookup that returns null, yields the
        /// deleted-template text. A failing lookup is logged and gives an empty name.
        /// </summary>
        public string LetterTemplateName() { try { var t = LetterTemplateId == 0 ? null : BellaVan.Letters.LetterDb.Template(LetterTemplateId); return t == null ? "(قالب حذف شده)" : t.Name; } catch (Exception ex) { clsErrorLog.Write(ex, "نام قالب نامه چاپ آموزش"); return ""; } }
        /// <summary>
        /// A parse failure keeps the entries read before it. Missing or unknown fields fall back:
        /// an unrecognised starter becomes MemberList, a bad template id becomes 0, and copies are
        /// clamped to 1..99 (for example "150" gives 99, and "0" or "abc" gives 1). Entries with an
        /// empty id are dropped.
        /// </summary>
        public static List<TrainingCustomPrint> All() { var list = new List<TrainingCustomPrint>(); try { var v = TrainingDb.Layout(CatalogKey); if (string.IsNullOrEmpty(v)) return list; foreach (var e in XElement.Parse(v).Elements("print")) { TrainingStarter s; int tpl, copies; list.Add(new TrainingCustomPrint { Id = (string)e.Attribute("id") ?? "", Name = (string)e.Attribute("name") ?? "", Starter = Enum.TryParse((string)e.Attribute("starter") ?? "", out s) ? s : TrainingStarter.MemberList, PassedOnly = (string)e.Attribute("passed") == "1", LetterTemplateId = int.TryParse((string)e.Attribute("template") ?? "", out tpl) ? tpl : 0, Copies = int.TryParse((string)e.Attribute("copies") ?? "", out copies) && copies > 1 ? Math.Min(copies, 99) : 1 }); } } catch (Exception ex) { clsErrorLog.Write(ex, "فهرست چاپ\u200Cهای دلخواه آموزش"); } return list.Where(p => p.Id.Length > 0).ToList(); }
        /// <summary>
        /// Attribute names and formats match what All parses back: passed is written as "1" or "0",
        /// and template and copies are written as integers. An empty list passes null to SaveLayout
        /// instead of an empty prints element.
        /// </summary>
        static bool Save(List<TrainingCustomPrint> list) { var el = new XElement("prints", list.Select(p => new XElement("print", new XAttribute("id", p.Id), new XAttribute("name", p.Name), new XAttribute("starter", p.Starter.ToString()), new XAttribute("passed", p.PassedOnly ? "1" : "0"), new XAttribute("template", p.LetterTemplateId), new XAttribute("copies", p.Copies)))); return TrainingDb.SaveLayout(CatalogKey, list.Count == 0 ? null : el.ToString(SaveOptions.DisableFormatting)); }
        /// <summary>
        /// The catalog is reread in full, so entries All dropped or clamped are saved in their
        /// normalised form. A matching Id is replaced in place, otherwise the design is appended.
        /// The audit action follows that choice, and nothing is audited when Save fails.
        /// </summary>
        public static bool Put(TrainingCustomPrint print) { var all = All(); int i = all.FindIndex(p => p.Id == print.Id); if (i >= 0) { all[i] = print; } else { all.Add(print); } if (!Save(all)) return false; clsAuditLog.Write(i >= 0 ? "اصلاح" : "ثبت", "طرح چاپ آموزش", print.Key, "چاپ دلخواه «" + print.Name + "» (" + StarterName(print.Starter) + ")"); return true; }
        /// <summary>
        /// Removal first saves the catalog without this Id, then clears the layout stored under the
        /// design's own Key. If the catalog save fails, the second call is skipped and false is
        /// returned.
        /// </summary>
        public static bool Remove(TrainingCustomPrint print) { var all = All(); all.RemoveAll(p => p.Id == print.Id); if (!Save(all) || !TrainingDb.SaveLayout(print.Key, null)) return false; clsAuditLog.Write("حذف", "طرح چاپ آموزش", print.Key, "چاپ دلخواه «" + print.Name + "» حذف شد"); return true; }
    }

    // خروجی\u200cهای آموزش: چاپ دلخواه و نامه برای شرکت\u200cکنندگان، از همان صفحه آموزش.
    internal static class TrainingOutputs
    {
        // گزینش شرکت\u200cکنندگان پیش از چاپ؛ اگر دوره شرکت\u200cکننده\u200cای نداشته باشد پیام می\u200cدهد.
        public static List<TrainingMember> Pick(IWin32Window owner, TrainingCourse course, string title, IEnumerable<TrainingMember> preselected) { if (course.Members.Count == 0) { AppMessageBox.Show(owner, "این دوره هنوز شرکت\u200Cکننده\u200Cای ندارد.", title, MessageBoxButtons.OK, MessageBoxIcon.Information); return null; } using (var dlg = new frmTrainingMemberPick(title, course, preselected, 0)) return dlg.ShowDialog(owner) == DialogResult.OK ? dlg.Result : null; }
        // گزینش شرکت\u200cکنندگان همراه با شمار نسخه برای هر نفر.
        public static List<TrainingMember> Pick(IWin32Window owner, TrainingCourse course, string title, IEnumerable<TrainingMember> preselected, ref int copies) { if (course.Members.Count == 0) return Pick(owner, course, title, preselected); using (var dlg = new frmTrainingMemberPick(title, course, preselected, Math.Max(1, copies))) { if (dlg.ShowDialog(owner) != DialogResult.OK) return null; copies = dlg.Copies; return dlg.Result; } }
        // گیرندگان پیش\u200cفرض: گزیده\u200cها اگر بیش از یکی باشند، وگرنه قبول\u200cشده\u200cها (اگر خواسته شده و باشند) یا همه شرکت\u200cکنندگان.
        public static IEnumerable<TrainingMember> Default(TrainingCourse course, List<TrainingMember> selected, bool passedOnly) { return selected != null && selected.Count > 1 ? selected : (passedOnly && course.Members.Any(m => m.Status == MemberStatus.Passed) ? course.Members.Where(m => m.Status == MemberStatus.Passed) : course.Members); }
        // چاپ یک قالب دلخواه روی آموزش.
        public static void PrintCustom(IWin32Window owner, TrainingCustomPrint print, TrainingCourse course, List<TrainingMember> selected) { if (print.IsLetter) { IssueLetters(owner as Form, course, selected, print.LetterTemplateId, print.PassedOnly, print.Name, print.Copies); return; } int copies = print.Copies; var members = print.PerPerson ? Pick(owner, course, print.Name, Default(course, selected, print.PassedOnly), ref copies) : Pick(owner, course, print.Name, Default(course, selected, print.PassedOnly)); if (members == null) return; TrainingPrint.Show(owner, print, new TrainingPrintData { Title = print.Name, Course = course, Courses = new List<TrainingCourse> { course }, Members = members, Copies = print.PerPerson ? copies : 1 }); }
        /// <summary>
        /// All nonzero customer ids are looked up in one call. If that call throws, including on a
        /// duplicate CustomerID in ToDictionary, the error is logged and every member falls back to
        /// a bare recipient with only name and national code. Members with CustomerId 0 or not
        /// found get the same fallback. Held sessions are computed once and shared by every member,
        /// and the output keeps the members' order.
        /// </summary>
        public static List<BellaVan.Letters.Recipient> Recipients(TrainingCourse course, IList<TrainingMember> members) { Dictionary<long, BellaVan.Letters.LetterDb.PersonRow> map; try { map = BellaVan.Letters.LetterDb.PersonsByIds(members.Where(m => m.CustomerId != 0).Select(m => m.CustomerId)).ToDictionary(p => p.CustomerID); } catch (Exception ex) { clsErrorLog.Write(ex, "نامه برای شرکت\u200Cکنندگان دوره"); map = new Dictionary<long, BellaVan.Letters.LetterDb.PersonRow>(); } var held = course.HeldSessions(); var list = new List<BellaVan.Letters.Recipient>(); foreach (var m in members) { BellaVan.Letters.LetterDb.PersonRow p; var r = m.CustomerId != 0 && map.TryGetValue(m.CustomerId, out p) ? BellaVan.Letters.Recipient.From(p) : new BellaVan.Letters.Recipient { Name = m.Name, NationalCode = m.NationalCode }; r.Extra = LetterValues(course, m, held); list.Add(r); } return list; }
        /// <summary>
        /// Keys are the captions that letter templates use. Missing or zero values become empty
        /// strings. The end date falls back to the start date, and the certificate date falls back
        /// to the course end, then the start. The percent appears only when Held is above zero.
        /// Custom fields are written by trimmed caption after the stage values, so a caption equal
        /// to an earlier key replaces that value. A course with no value for a field gets "".
        /// </summary>
        public static Dictionary<string, string> LetterValues(TrainingCourse c, TrainingMember m, HashSet<Guid> held) { var a = c.Sum(m, held); var values = new Dictionary<string, string> { {"عنوان دوره", c.Title}, {"شماره دوره", clsDigits.Convert(c.Number.ToString(System.Globalization.CultureInfo.InvariantCulture))}, {"گروه آموزشی", c.Category}, {"استاد دوره", c.TeacherName}, {"رده اجرا کننده", c.ExecutorRank ?? ""}, {"رده تایید کننده", c.ApproverRank ?? ""}, {"محل برگزاری", c.Location}, {"توضیحات دوره", c.Description ?? ""}, {"تاریخ شروع دوره", TrainingKit.DateText(c.Start)}, {"تاریخ پایان دوره", TrainingKit.DateText(c.End ?? c.Start)}, {"مدت دوره", c.TotalHours > 0 ? TrainingKit.Number(c.TotalHours) : ""}, {"تعداد جلسه", clsDigits.Convert(c.Sessions.Count.ToString(System.Globalization.CultureInfo.InvariantCulture))}, {"وضعیت آموزش", TrainingKit.Name(m.Status)}, {"نمره", m.Score.HasValue ? TrainingKit.Number(m.Score.Value) : ""}, {"کیفیت", m.Quality ?? ""}, {"ساعت حضور", a.Hours > 0 ? TrainingKit.Number(a.Hours) : ""}, {"درصد حضور", a.Held > 0 ? TrainingKit.Number(a.Percent) + "٪" : ""}, {"شماره گواهی", clsDigits.Convert(m.CertificateNo)}, {"تاریخ گواهی", TrainingKit.DateText(m.CertificateDate ?? c.End ?? c.Start)} }; AddStageValues(values, c); foreach (var field in BellaVan.Letters.LetterFields.CourseCustomFields()) { string text; values[field.Caption.Trim()] = c.Custom.TryGetValue(field.FieldID, out text) ? TrainingFieldInput.Display(field, text) : ""; } return values; }
        // مرحله\u200cهای دوره، هم به صورت فهرست متنی و خلاصه و هم به صورت فهرست ردیفی (مناسب چاپ\u200cهای جدولی): در هر خانه از جدول مربوط، برای هر مرحله یک سطر.
        static void AddStageValues(Dictionary<string, string> values, TrainingCourse c) {
            // Counts completed stages for the "done of total" text below.
            int done = c.Stages.Count(s => s.Done);
            // Stages with no hours add 0, so the total is 0 when none has hours.
            decimal hours = c.Stages.Sum(s => s.Hours ?? 0);
            // Written with invariant digits and not passed through clsDigits.
            values["تعداد مراحل"] = c.Stages.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Empty when the course has no stages; otherwise, for example, 2 done of 5 stages
            // gives "2 of 5" in the template's wording.
            values["مراحل انجام\u200Cشده"] = c.Stages.Count == 0 ? "" : done + " از " + c.Stages.Count;
            // Always written, giving "0" when no stage has days.
            values["جمع روز مراحل"] = c.Stages.Sum(s => s.Days ?? 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
            values["جمع ساعت مراحل"] = hours > 0 ? TrainingKit.Number(hours) : "";
            var lines = new List<string>();
            // Each stage becomes one numbered line of parts joined by " - ". The teacher part
            // appears only when a name is set. The date range appears only when DoneDate is set,
            // with the end date falling back to DoneDate and times added only when present. Hours
            // are shown only alongside days, so a stage with hours but no days shows neither.
            for (int i = 0; i < c.Stages.Count; i++) { var s = c.Stages[i]; var parts = new List<string> { (i + 1) + ") " + s.Title }; if (!string.IsNullOrEmpty(s.TeacherName)) parts.Add("استاد: " + s.TeacherName); if (s.DoneDate.HasValue) parts.Add("از " + TrainingKit.DateText(s.DoneDate) + (string.IsNullOrEmpty(s.StartTime) ? "" : " ساعت " + s.StartTime) + " تا " + TrainingKit.DateText(s.EndDate ?? s.DoneDate) + (string.IsNullOrEmpty(s.EndTime) ? "" : " ساعت " + s.EndTime)); if (s.Days.HasValue) parts.Add(s.Days + " روز" + (s.Hours.HasValue ? "، " + TrainingKit.Number(s.Hours.Value) + " ساعت" : "")); lines.Add(string.Join(" - ", parts)); }
            values["فهرست مراحل"] = string.Join("\n", lines);
            // Joins one value per stage, so every StageList column has exactly one line per stage
            // and line i of each column belongs to stage i.
            Func<Func<TrainingStage, string>, string> list = pick => string.Join("\n", c.Stages.Select(pick));
            // Row numbers run from 1 to the stage count.
            values[BellaVan.Letters.LetterFields.StageList("ردیف")] = string.Join("\n", c.Stages.Select((s, i) => (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            // A blank stage location falls back to the course location, or to "" when that is
            // null.
            values[BellaVan.Letters.LetterFields.StageList("محل")] = list(s => string.IsNullOrWhiteSpace(s.Location) ? c.Location ?? "" : s.Location);
            values[BellaVan.Letters.LetterFields.StageList("عنوان")] = list(s => s.Title);
            values[BellaVan.Letters.LetterFields.StageList("استاد")] = list(s => s.TeacherName ?? "");
            values[BellaVan.Letters.LetterFields.StageList("از تاریخ")] = list(s => TrainingKit.DateText(s.DoneDate));
            values[BellaVan.Letters.LetterFields.StageList("از ساعت")] = list(s => s.StartTime ?? "");
            // Like the summary lines, the end date falls back to the stage's start date.
            values[BellaVan.Letters.LetterFields.StageList("تا تاریخ")] = list(s => TrainingKit.DateText(s.EndDate ?? s.DoneDate));
            values[BellaVan.Letters.LetterFields.StageList("تا ساعت")] = list(s => s.EndTime ?? "");
            values[BellaVan.Letters.LetterFields.StageList("روز")] = list(s => s.Days.HasValue ? s.Days.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "");
            values[BellaVan.Letters.LetterFields.StageList("ساعت")] = list(s => s.Hours.HasValue ? TrainingKit.Number(s.Hours.Value) : "");
            values[BellaVan.Letters.LetterFields.StageList("وضعیت")] = list(s => s.Done ? "انجام شد" : "انجام نشده");
            // Line breaks are flattened to spaces so a multi-line description does not shift the
            // rows of the other columns.
            values[BellaVan.Letters.LetterFields.StageList("توضیحات")] = list(s => (s.Description ?? "").Replace("\r", "").Replace("\n", " "));
        }
        // نامه برای شرکت\u200Cکنندگان یک دوره: گیرندگان و مقادیر می\u200cرسند و فرم نامه\u200cنگاری با همان فیلدهای آماده باز می\u200cشود.
        public static void IssueLetters(Form owner, TrainingCourse course, List<TrainingMember> selected) { IssueLetters(owner, course, selected, 0, false, "نامه برای شرکت\u200Cکنندگان", 1); }
        // نامه برای شرکت\u200Cکنندگان با قالب نامه یک چاپ دلخواه.
        public static void IssueLetters(Form owner, TrainingCourse course, List<TrainingMember> selected, int templateId, bool passedOnly, string title, int copies = 1) { IssueLettersFor(owner, course, Default(course, selected, passedOnly), templateId, title, copies, true); }
        // نامه برای دسته گزیده\u200cای از شرکت\u200Cکنندگان؛ اگر pick نادرست باشد همان فهرست بی\u200cپرسش به کار می\u200cرود.
        public static void IssueLettersFor(Form owner, TrainingCourse course, IEnumerable<TrainingMember> preselected, int templateId, string title, int copies = 1, bool pick = true)
        {
            // نامه\u200cها به فرم نامه\u200cنگاری می\u200cرسند، با همان گیرندگان و فیلدهای آماده دوره.
            if (!BellaVan.Classes.clsLicenseModules.TemplatesForTraining) return;
            // Letter-opening permission lets the flow continue directly; otherwise the
            // training-open permission is demanded with the owner window.
            if (!clsAccess.Can("tools.letters.open") && !clsAccess.Demand("tools.training.open", owner)) return;
            // قالب نامه\u200cی این چاپ دیگر در میان قالب\u200cها نیست.
            if (templateId != 0 && BellaVan.Letters.LetterDb.Template(templateId) == null) { AppMessageBox.Show(owner, "قالب نامه\u200cی این چاپ حذف شده است؛ در «طراحی چاپ\u200cها» قالب دیگری برایش انتخاب کنید.", title, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            // With pick the dialog may change copies through ref. Without it the given list, or
            // all members when null, is used as is and copies is unchanged.
            var members = pick ? Pick(owner, course, title, preselected, ref copies) : (preselected ?? course.Members).ToList();
            // A cancelled dialog or an empty list stops before any recipient is built or form is
            // shown.
            if (members == null || members.Count == 0) return;
            // Recipients and their field values are built before the form opens.
            var recipients = Recipients(course, members);
            // The template id is set on the form before it is shown.
            var form = new frmLetterIssue { PresetTemplate = templateId };
            // فرم نامه\u200cنگاری با مجوز ماژول آموزش باز می\u200cشود.
            using (BellaVan.Classes.clsLicenseModules.BorrowLettersForTraining()) form.Show(owner.Owner ?? owner);
            // Recipients, copies and description are passed only after Show has returned.
            form.AddRecipients(recipients);
            form.SetCopies(copies);
            // The course number is converted together with the rest of the text.
            form.SetDescription(clsDigits.Convert("دوره آموزشی شماره " + course.Number + " «" + course.Title + "»"));
        }
    }
}
