using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Letters;

namespace BellaVan.Training
{
    /// <summary>
    /// پیوند چاپ‌های ثابت آموزش با قالب‌های نامه‌نگاری: انتخاب قالب و تعداد نسخه،
    /// صدور و چاپ نامه و طراحی قالب.
    /// </summary>
    internal static class TrainingTemplates
    {
        /// <summary>
        /// آیتم تنظیمات کلید «قالب نامه‌ای به‌جای این چاپ» هر چاپ ثابت.
        /// </summary>
        private static string UseKey(TrainingPrintKind kind) { return "use:" + TrainingPrint.Key(kind); }

        /// <summary>فقط گواهینامه می‌تواند با قالب نامه چاپ شود.</summary>
        public static bool CanUseTemplate(TrainingPrintKind kind)
        {
            // Only certificates may be swapped for a letter template. For every other kind,
            // TemplateFor returns 0 and CopiesFor returns 1 without reading any setting.
            return kind == TrainingPrintKind.Certificate;
        }

        /// <summary>قالب نامه‌ای که مدیر به جای این چاپ گذاشته؛ نبودن یا حذفش یعنی همان چاپ.</summary>
        public static int TemplateFor(TrainingPrintKind kind)
        {
            // Without the training-templates license the stored choice is ignored and the fixed
            // print is used, even if a template id was saved earlier.
            if (!CanUseTemplate(kind) || !clsLicenseModules.TemplatesForTraining) return 0;

            try
            {
                int id;
                // The id counts only if it parses, is positive and the template still exists. A
                // missing or deleted template gives 0, which sends the caller back to the fixed
                // print.
                return int.TryParse(TrainingDb.Layout(UseKey(kind)) ?? "", out id)
                       && id > 0 && LetterDb.Template(id) != null ? id : 0;
            }
            catch (Exception ex)
            {
                // Read failures are logged and fall back to the fixed print, so printing is never
                // blocked by a bad setting.
                clsErrorLog.Write(ex, "قالب نامه چاپ ثابت آموزش");
                return 0;
            }
        }

        /// <summary>
        /// تعداد هر چاپ ثابت به ازای هر نفر؛ پیش‌فرض یک نسخه.
        /// </summary>
        public static int CopiesFor(TrainingPrintKind kind)
        {
            if (!CanUseTemplate(kind)) return 1;

            try
            {
                int copies;
                // Unparseable values or values of 1 or less give 1, and larger values are capped
                // at 99. For example, "0" gives 1, "3" gives 3 and "150" gives 99.
                return int.TryParse(TrainingDb.Layout("copies:" + TrainingPrint.Key(kind)) ?? "", out copies) && copies > 1
                       ? Math.Min(copies, 99) : 1;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تعداد نسخه چاپ ثابت آموزش");
                return 1;
            }
        }

        public static bool SetCopiesFor(TrainingPrintKind kind, int copies)
        {
            string key = "copies:" + TrainingPrint.Key(kind);
            // Only counts above one are stored. Anything else is saved as null, which CopiesFor
            // reads back as 1. The audit entry is written only after the save succeeds.
            if (!TrainingDb.SaveLayout(key, copies > 1 ? Math.Min(copies, 99).ToString(CultureInfo.InvariantCulture) : null)) return false;
            clsAuditLog.Write("اصلاح", "طرح چاپ آموزش", key,
                              "تعداد نسخه «" + TrainingPrint.Title(kind) + "» برای هر نفر: " + Math.Max(1, copies));
            return true;
        }

        public static bool SetTemplateFor(TrainingPrintKind kind, int templateId)
        {
            // A templateId of 0 or less clears the choice, so the kind returns to the print
            // designer.
            if (!TrainingDb.SaveLayout(UseKey(kind), templateId > 0 ? templateId.ToString(CultureInfo.InvariantCulture) : null))
                return false;
            clsAuditLog.Write("اصلاح", "طرح چاپ آموزش", UseKey(kind),
                              templateId > 0
                                  ? "چاپ «" + TrainingPrint.Title(kind) + "» از قالب نامه شماره " + templateId + " چاپ می‌شود"
                                  : "چاپ «" + TrainingPrint.Title(kind) + "» به طراح چاپی برگشت");
            return true;
        }

        // ============================================================== نمونهٔ یک چاپ
        /// <summary>
        /// اگر قالب نامه‌ای برای این چاپ انتخاب شده باشد، نامه‌ها از همان قالب صادر می‌شوند؛
        /// وگرنه همان چاپ آموزش با تعداد نسخهٔ تنظیم‌شده نشان داده می‌شود.
        /// </summary>
        public static void ShowKind(IWin32Window owner, TrainingPrintKind kind, TrainingPrintData data)
        {
            int templateId = TemplateFor(kind);
            Form form = owner as Form;
            int copies = CopiesFor(kind);

            // The letter path needs a Form owner and a course. Otherwise the fixed print is shown
            // even when a template is set.
            if (templateId > 0 && form != null && data.Course != null)
            {
                // Null Members means every participant of the course. The cast lets ?? combine the
                // two lists.
                TrainingOutputs.IssueLettersFor(form, data.Course, (IList<TrainingMember>)data.Members ?? data.Course.Members,
                                                templateId, TrainingPrint.Title(kind), copies, true);
                return;
            }

            // Copies reach the fixed print only through data; the letter path passes them
            // directly.
            data.Copies = copies;
            TrainingPrint.Show(owner, kind, data);
        }

        /// <summary>ساخت پیش‌نمایش گزارش (StiReport) با قالب نامه برای چاپ آموزش مستقیم.</summary>
        public static Stimulsoft.Report.StiReport PreviewReport(TrainingCourse course, int templateId, IList<TrainingMember> members, int copies, string title)
        {
            // Returns null when the license is off or the template is gone, so callers must handle
            // null.
            if (!clsLicenseModules.TemplatesForTraining) return null;

            LetterTemplate template = LetterDb.Template(templateId);
            if (template == null) return null;

            // Each preview page is repeated back to back, with copies of 0 or less treated as 1.
            // For example, pages A, B with copies 2 become A, A, B, B.
            var letterPages = LetterBuilder.PreviewPages(template, LetterDb.Paper(template.PaperId), TrainingOutputs.Recipients(course, members));
            var pages = new List<LetterPage>();
            foreach (var p in letterPages)
                for (int i = 0; i < Math.Max(1, copies); i++) pages.Add(p);

            // The letters-module borrow covers only building the report and ends when it is
            // disposed.
            using (clsLicenseModules.BorrowLettersForTraining())
                return LetterStiPrint.Build(pages, title);
        }

        /// <summary>
        /// سرفصل شماره‌ای که برای این قالب در چاپ آموزش ذخیره شده؛ نبودنش یعنی سرفصل خود قالب.
        /// </summary>
        public static int TitleFor(LetterTemplate t)
        {
            try
            {
                int id;
                // The stored title id is used only while it still exists among the letter titles.
                // Otherwise the template's own TitleId applies. t must not be null, because
                // t.TitleId is read outside the try.
                if (int.TryParse(TrainingDb.Layout("title:tpl:" + t.Id.ToString(CultureInfo.InvariantCulture)) ?? "", out id)
                    && id > 0 && LetterDb.Titles().Any(x => x.Id == id))
                    return id;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "سرفصل نامه چاپ آموزش");
            }
            return t.TitleId;
        }

        public static bool SetTitleFor(int templateId, int titleId)
        {
            return TrainingDb.SaveLayout("title:tpl:" + templateId.ToString(CultureInfo.InvariantCulture),
                                         titleId > 0 ? titleId.ToString(CultureInfo.InvariantCulture) : null);
        }

        /// <summary>
        /// صدور نامه برای چند نفر از یک قالب و چاپ همان برگ‌ها.
        /// متن خطا را بازمی‌گرداند؛ در صورت موفقیت null.
        /// </summary>
        public static string IssueAndPrint(Form owner, TrainingCourse course, IList<TrainingMember> members,
                                           int templateId, int copies, string title)
        {
            // Checks run in this order: license, access, template, title, then participants. The
            // first failure's message is the one returned.
            if (!clsLicenseModules.TemplatesForTraining) return "مجوز قالب نامه در دسترس نیست.";
            if (!clsAccess.Can("tools.letters.open") && !clsAccess.Demand("tools.training.open", owner))
                return "دسترسی صدور نامه را ندارید.";

            LetterTemplate template = LetterDb.Template(templateId);
            if (template == null) return "قالب نامه‌ی این چاپ حذف شده است؛ در «طراحی چاپ‌ها» قالب دیگری برایش انتخاب کنید.";

            int titleId = TitleFor(template);
            LetterTitle selected = LetterDb.Titles().FirstOrDefault(x => x.Id == titleId);
            if (selected == null) return "سرفصل شماره‌ی نامه انتخاب نشده است؛ از کادر «سرفصل شماره نامه» همین پنجره انتخاب کنید.";

            if (members == null || members.Count == 0) return "نفری انتخاب نشده است.";

            // Building, issuing and printing all happen under one borrow of the letters module.
            using (clsLicenseModules.BorrowLettersForTraining())
            {
                var input = new LetterBuilder.Input
                {
                    Template = template,
                    Title = selected,
                    Date = clsDateInput.Today,
                    Subject = template.Subject,
                    Attachment = template.Attachment,
                    Description = clsDigits.Convert("دوره آموزشی شماره " + course.Number + " «" + course.Title + "»"),
                    Mission = new MissionInfo { Origin = "", Destination = "", From = clsDateInput.Today, To = clsDateInput.Today },
                    Recipients = TrainingOutputs.Recipients(course, members)
                };

                // کادرهایی که برای همه یکسان‌اند با مقدار پیش‌فرضشان پر می‌شوند
                foreach (var field in template.Fields)
                    if (!field.PerRecipient) input.Shared[field.Name] = field.Default ?? "";

                var letters = LetterBuilder.Build(input);
                // Stopping here, before Issue, means no letter number is taken when nothing was
                // built.
                if (letters.Count == 0) return "نامه‌ای ساخته نشد.";

                // شماره‌گیری و ثبت در دفتر نامه‌ها همان صدور نامه‌نگاری است
                if (!LetterDb.Issue(selected, letters))
                    return "نامه‌ها صادر نشدند (شماره‌گذاری یا ذخیره در دفتر نامه‌ها ناموفق بود).";

                var paper = LetterDb.Paper(template.PaperId);
                // Copies of one letter stay together and share the same number. For example, 2
                // letters with copies 3 give 6 pages: L1, L1, L1, L2, L2, L2.
                var pages = letters.SelectMany(l => Enumerable.Range(0, Math.Max(1, copies))
                                          .Select(i => LetterBuilder.Page(l, paper, l.NumberText))).ToList();
                LetterPrint.Print(owner, pages, title, LetterDb.MarkPrinted);
            }
            return null;
        }

        /// <summary>
        /// تعداد هر چاپ از همین قالب؛ هر نفر همان تعداد برگ می‌گیرد.
        /// </summary>
        public static int CopiesForTemplate(int templateId)
        {
            try
            {
                int copies;
                // Same rule as CopiesFor (1 to 99, default 1), but keyed per template.
                return int.TryParse(TrainingDb.Layout("copies:tpl:" + templateId.ToString(CultureInfo.InvariantCulture)) ?? "", out copies) && copies > 1
                       ? Math.Min(copies, 99) : 1;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تعداد نسخه قالب نامه آموزش");
                return 1;
            }
        }

        public static bool SetCopiesForTemplate(int templateId, int copies)
        {
            return TrainingDb.SaveLayout("copies:tpl:" + templateId.ToString(CultureInfo.InvariantCulture),
                                         copies > 1 ? Math.Min(copies, 99).ToString(CultureInfo.InvariantCulture) : null);
        }

        // ============================================================== مقدارهای قابل درج
        /// <summary>
        /// مقدارهای نمونهٔ قالب نامه برای پیش‌نمایش: نفر اول همین دوره یا دورهٔ نمونه؛
        /// کادرهای سفارشی خالی با نام خودشان در کروشه نشان داده می‌شوند.
        /// </summary>
        public static Dictionary<string, string> PreviewValues(TrainingCourse course)
        {
            // With no course or no participants, the sample certificate course is used. Members[0]
            // assumes that sample has at least one member.
            TrainingCourse sample = course != null && course.Members.Count > 0 ? course : TrainingPrint.Sample(TrainingPrintKind.Certificate).Course;
            var values = TrainingOutputs.LetterValues(sample, sample.Members[0], sample.HeldSessions());
            // Every custom field caption, trimmed, must already be a key in values, or the indexer
            // throws. Empty ones show as "[Caption]".
            foreach (var field in LetterFields.CourseCustomFields())
                if (string.IsNullOrEmpty(values[field.Caption.Trim()])) values[field.Caption.Trim()] = "[" + field.Caption.Trim() + "]";
            return values;
        }

        /// <summary>
        /// طراح همان قالب نامه با گزینه‌های دوره و چاپ آموزشی؛ شناسهٔ قالب ذخیره‌شده را برمی‌گرداند.
        /// </summary>
        public static int Design(IWin32Window owner, int templateId, string presetName, TemplateMode? mode, TrainingCourse course)
        {
            // Without the license the designer is not opened and the id comes back unchanged.
            if (!clsLicenseModules.TemplatesForTraining) return templateId;
            try
            {
                using (clsLicenseModules.BorrowLettersForTraining())
                using (var designer = new frmLetterTemplates(templateId, true)
                {
                    StartNew = templateId == 0,
                    PresetName = presetName ?? "",
                    PresetMode = mode,
                    PresetTitle = "آموزش",
                    PreviewExtra = () => PreviewValues(course),
                    StartPosition = FormStartPosition.CenterParent,
                    ShowInTaskbar = false
                })
                {
                    designer.ShowDialog(owner);
                    // A SavedTemplateId of 0 means nothing was saved, so the previous id is kept.
                    return designer.SavedTemplateId != 0 ? designer.SavedTemplateId : templateId;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown, and the id is returned unchanged.
                clsErrorLog.Write(ex, "طراحی قالب نامه برای آموزش");
                AppMessageBox.Show(owner, "طراح قالب باز نشد:\n" + ex.Message, "قالب نامه", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return templateId;
            }
        }

        /// <summary>
        /// فهرستی که نمی‌خواهد مدیر عدد قالب را حفظ کند؛ نام و نوع آن نمایش داده می‌شود.
        /// </summary>
        public static void Fill(ComboBox combo, long select)
        { Fill(combo, select, null); }
        public static void Fill(ComboBox combo, long select, string noneText)
        {
            combo.Items.Clear();
            // The optional "none" item has Id 0, the same value SetTemplateFor treats as no
            // template.
            if (noneText != null) combo.Items.Add(new LetterKit.Item { Id = 0, Text = noneText });
            try
            {
                // Inactive templates are hidden, except the one currently selected, so an existing
                // choice still appears.
                foreach (LetterTemplate t in LetterDb.Templates().Where(t => t.Active || t.Id == select))
                    combo.Items.Add(new LetterKit.Item
                    {
                        Id = t.Id,
                        Text = t.Name + "  (" + LetterKit.KindName(t.Kind) + (t.Mode == TemplateMode.Form ? "، فرم" : "") + ")"
                    });
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "قالب‌های نامه برای چاپ آموزش");
            }
            LetterKit.Select(combo, select);
        }

        /// <summary>
        /// نوار افزوده به «طراحی چاپ‌ها» برای قالب‌های نامه: ساخت، ویرایش قالب انتخاب‌شده
        /// و برگرداندن شناسهٔ تازه که فهرست را مجدد می‌سازد.
        /// </summary>
        public static FlowLayoutPanel Buttons(IWin32Window owner, ComboBox combo,
                                              Func<string> presetName, Func<TrainingCourse> course = null, Action<int> chosen = null)
        {
            // After designing, the list is rebuilt around the returned id, which is the old id
            // when nothing was saved, and chosen receives that same id.
            Action<int, TemplateMode?> run = (id, mode) =>
            {
                int saved = Design(owner, id, presetName == null ? "" : presetName(), mode, course == null ? null : course());
                Fill(combo, saved);
                if (chosen != null) chosen(saved);
            };

            var text = LetterKit.ToolButton("قالب تازه (متن)", 59157, TrainingKit.Accent, () => run(0, TemplateMode.Text));
            var visual = LetterKit.ToolButton("قالب تازه (فرم روی تصویر)", 59557, TrainingKit.Accent, () => run(0, TemplateMode.Form));
            var designer = LetterKit.ToolButton("طراحی قالب انتخاب‌شده", 59280, TrainingKit.Accent, () =>
            {
                long id = LetterKit.SelectedId(combo);
                // Id 0 means no template or the "none" item is selected.
                if (id == 0) { AppMessageBox.Show(owner, "اول یک قالب را از فهرست انتخاب کنید.", "قالب نامه", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                run((int)id, null);
            });

            var bar = LetterKit.Toolbar(text, visual, designer);
            // Dock is cleared so the host decides where the bar sits.
            bar.Dock = DockStyle.None;
            bar.BackColor = System.Drawing.Color.Transparent;
            return bar;
        }
    }
}
