/*
 * Builds letter records from a template, a title, shared and per-person field values and a
 * recipient list, and later turns stored letters back into printable pages. Build gets the values
 * common to the batch from Common, splits recipients into groups of GroupSize (or one recipient
 * per letter when the template is not a group template), adds per-recipient values, and then
 * either fills the body text or stores the form layout. Page reads the saved Letter, including the
 * "@auto", "@gap" and "@float" keys that Build writes into Values, so both methods must agree on
 * those keys. Sample and PreviewPages fill an Input with placeholder values and send it through
 * Build and then Page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BellaVan.Letters
{
    /// <summary>
    /// تولید متن نامه/نامه‌های گروهی و صفحه چاپ از روی الگو + سرفصل + اطلاعات بندها.
    /// </summary>
    internal static class LetterBuilder
    {
        /// <summary>تعداد جایگاه تولیدی نامه برای n دریافت‌کننده.</summary>
        public static int LetterCount(LetterTemplate t, int recipients)
        {
            // Zero recipients return 0 before the division. For a group template this is ceiling
            // division: 7 recipients with GroupSize 3 gives (7+2)/3 = 3, which matches the i /
            // GroupSize grouping in Build.
            if (recipients == 0) return 0;
            return t.IsGroup ? (recipients + t.GroupSize - 1) / t.GroupSize : recipients;
        }

        /// <summary>
        /// All inputs for one Build call. Template is dereferenced without a null check, so it must
        /// be set. Title may be null, and then an empty name and TitleId 0 are used.
        /// </summary>
        public sealed class Input
        {
            public LetterTemplate Template;
            public LetterTitle Title;            // سرفصل نامه
            public DateTime Date;                // تاریخ نامه (روی خود نامه)
            public string Subject = "";
            public string Attachment = "";
            public string Description = "";
            public MissionInfo Mission = new MissionInfo();
            /// <summary>
            /// When not null, this text replaces the template body, but only text-mode templates
            /// use it, because a form-mode Body is always the layout XML.
            /// </summary>
            public string BodyOverride;          // متن جایگزین متن الگو
            public Dictionary<string, string> Shared = new Dictionary<string, string>();   // مقدار fieldهای مشترک
            public Dictionary<string, LetterDb.PersonRow> People = new Dictionary<string, LetterDb.PersonRow>();
            public List<Recipient> Recipients = new List<Recipient>();

        }

        /// <summary>
        /// Collects the values shared by every letter in the batch: company fields, letter fields,
        /// and each template field that is not per-recipient. Build copies this dictionary once per
        /// letter.
        /// </summary>
        private static Dictionary<string, string> Common(Input input)
        {
            var d = new Dictionary<string, string>();
            LetterFields.AddCompany(d);
            LetterFields.AddLetter(d, input.Date, "", input.Attachment,
                                   input.Title == null ? "" : input.Title.Name, input.Template.Kind, input.Mission);
            foreach (var f in input.Template.Fields.Where(f => !f.PerRecipient))
            {
                if (f.IsPerson)
                {
                    LetterDb.PersonRow p;
                    // A person field with no entry in People leaves p null, and that null is
                    // passed on to AddPersonAs unchanged.
                    input.People.TryGetValue(f.Name, out p);
                    LetterFields.AddPersonAs(d, f.Name, p);
                }
                else
                {
                    string v;
                    input.Shared.TryGetValue(f.Name, out v);
                    // A key that is missing from Shared, or holds null, falls back to the field's
                    // Default. An empty string that is present is kept as it is.
                    d[f.Name] = LetterFields.FormatCustom(f, v ?? f.Default);
                }
            }
            return d;
        }

        /// <summary>
        /// Fields whose value is asked for at print time. Person fields are always excluded, and
        /// per-recipient fields are excluded only in group templates.
        /// </summary>
        public static List<LetterCustomField> AtPrint(LetterTemplate t) => t.Fields.Where(f => f.AskOnPrint && !f.IsPerson && !(f.PerRecipient && t.IsGroup)).ToList();

        public static List<Letter> Build(Input input)
        {
            var t = input.Template;
            var letters = new List<Letter>();
            // With no recipients, an empty list is returned and Common is never evaluated.
            if (input.Recipients.Count == 0) return letters;

            var common = Common(input);
            var dateNames = LetterFields.DynamicDateNames(t);
            var body = input.BodyOverride ?? t.Body;
            var atPrint = AtPrint(t);
            var blanks = new HashSet<string>(atPrint.Select(f => f.Name));

            // Recipient index divided by GroupSize picks the group. With GroupSize 3, indexes 0–2
            // go to group 0 and 3–5 to group 1, so 7 recipients give groups of 3, 3 and 1.
            // Non-group templates get one single-member list per recipient.
            var groups = t.IsGroup
                ? input.Recipients.Select((r, i) => new { r, i })
                                  .GroupBy(x => x.i / t.GroupSize)
                                  .Select(g => g.Select(x => x.r).ToList()).ToList()
                : input.Recipients.Select(r => new List<Recipient> { r }).ToList();

            foreach (var group in groups)
            {
                // Each letter gets its own copy of the common values, so keys added for one group
                // never carry into the next.
                var values = new Dictionary<string, string>(common);
                var members = new List<LetterMember>();

                // Precedence differs by mode. In group letters, the first member's values only
                // fill keys that are still absent, so common values win. In single letters,
                // recipient values overwrite common ones.
                if (t.IsGroup)
                {
                    for (int i = 0; i < group.Count; i++)
                    {
                        var mv = group[i].Values(t);
                        // Row numbers start at 1 and restart in every group. Each member keeps its
                        // own value dictionary for list filling.
                        mv["ردیف"] = (i + 1).ToString(CultureInfo.InvariantCulture);
                        members.Add(new LetterMember
                        {
                            Row = i + 1,
                            CustomerId = group[i].CustomerId,
                            Name = group[i].Name,
                            NationalCode = group[i].NationalCode,
                            PersonalCode = group[i].PersonalCode,
                            Values = mv
                        });
                    }
                    // مقدارهای ردیف اول برای نام‌هایی که هنوز مقدار ندارند
                    foreach (var kv in members[0].Values)
                        if (!values.ContainsKey(kv.Key)) values[kv.Key] = kv.Value;
                }
                else
                {
                    foreach (var kv in group[0].Values(t)) values[kv.Key] = kv.Value;
                    // A single-recipient letter always has row 1.
                    values["ردیف"] = "1";
                }

                values["تعداد اشخاص"] = group.Count.ToString(CultureInfo.InvariantCulture);
                LetterFields.SetAtPrint(values, atPrint);
                LetterFields.AddDateParts(values, dateNames);
                foreach (var m in members) LetterFields.AddDateParts(m.Values, dateNames);
                // Page reads "0" here to replace the paper with LetterPrint.Bare.
                values["@auto"] = t.ShowsPaperText ? "1" : "0";
                if (t.ListGap > 0)
                    values["@gap"] = t.ListGap.ToString("0.##", CultureInfo.InvariantCulture);
                // Only text-mode templates that have floating items store their layout XML, which
                // Page parses into floating items.
                if (t.Mode == TemplateMode.Text && t.Items.Count > 0)
                    values["@float"] = LetterTemplate.LayoutToXml(t.Items, null);

                // The subject is filled from the letter's values and then stored under its own
                // key, so the body can show the already-filled subject.
                var subject = LetterFields.FillText(input.Subject, values);
                values["موضوع"] = subject;

                var letter = new Letter
                {
                    Date = input.Date,
                    Kind = t.Kind,
                    TemplateId = t.Id,
                    PaperId = t.PaperId,
                    TitleId = input.Title == null ? 0 : input.Title.Id,
                    Subject = subject,
                    Attachment = input.Attachment,
                    Description = input.Description,
                    Mission = input.Mission,
                    Values = values,
                    Members = members
                };

                if (t.IsGroup)
                {
                    // A group letter has no single customer, so CustomerId is 0 and the name lists
                    // the member count followed by all member names.
                    letter.RecipientName = "گروه " + clsDigits.Convert(group.Count.ToString(CultureInfo.InvariantCulture))
                                           + " نفره: " + string.Join("، ", group.Select(r => r.Name));
                    letter.CustomerId = 0;
                }
                else
                {
                    var r = group[0];
                    letter.RecipientName = r.Name;
                    letter.CustomerId = r.CustomerId;
                    // The normalized national code is used when it is non-empty. Otherwise the raw
                    // value is kept.
                    letter.NationalCode = LetterDb.NormalizeCode(r.NationalCode).Length > 0
                                          ? LetterDb.NormalizeCode(r.NationalCode) : r.NationalCode;
                    letter.PersonalCode = r.PersonalCode;
                    letter.Mobile = r.Mobile;
                }

                // A form-mode body stores only the layout, and values are applied when printing. A
                // text-mode body is filled now, with the at-print names passed as blanks.
                letter.Body = t.Mode == TemplateMode.Form
                    ? t.LayoutXml()
                    : LetterFields.Fill(body, values, members, t.List, blanks, t.ListGap);
                letters.Add(letter);
            }
            return letters;
        }

        // ───────── صفحه چاپ ─────────

        /// <summary>صفحه چاپ یک نامه که قبلاً تولید شده (بازسازی از دادهٔ ذخیره‌شده).</summary>
        public static LetterPage Page(Letter l, LetterPaper paper, string number)
        {
            // Rebuilds a print page purely from the saved letter. A cancelled status is carried
            // over to the page.
            var p = new LetterPage
            {
                LetterId = l.Id, Paper = paper, Number = number,
                Date = clsDateInput.ToText(l.Date), Attachment = l.Attachment,
                Cancelled = l.Status == LetterStatus.Cancelled
            };
            // The values are copied so that writing the number into the page does not change the
            // letter's own dictionary.
            p.Values = new Dictionary<string, string>(l.Values);
            string auto;
            if (l.Values.TryGetValue("@auto", out auto) && auto == "0")
                p.Paper = LetterPrint.Bare(paper);
            string gapT; float gap;
            // A missing, unparseable or non-positive "@gap" gives 0.
            p.ListGap = l.Values.TryGetValue("@gap", out gapT)
                        && float.TryParse(gapT, NumberStyles.Float, CultureInfo.InvariantCulture, out gap) && gap > 0
                        ? gap : 0f;
            if (l.IsForm)
            {
                List<FormItem> items; ListSpec ls;
                // In form letters the body is layout XML. The ListSpec output is not used here,
                // and the number is added as a value for the layout to show.
                LetterTemplate.ParseLayout(l.Body, out items, out ls);
                p.Items = items;
                p.Values["شماره نامه"] = number;
                p.Members = l.Members;
            }
            else
            {
                // The number is substituted into the body first, and then the at-print fields are
                // filled from the stored values.
                p.Rtf = LetterFields.FillAtPrint(LetterFields.ReplaceNumber(l.Body, number), l.Values);
                // قالبِ متنی با فرم شناور
                string layout;
                // Floating items, the number and the members are attached only when the stored
                // layout parses to at least one item.
                if (l.Values.TryGetValue("@float", out layout)
                    && !string.IsNullOrEmpty(layout))
                {
                    List<FormItem> fitems; ListSpec fls;
                    LetterTemplate.ParseLayout(layout, out fitems, out fls);
                    if (fitems.Count > 0)
                    {
                        p.Floating = fitems;
                        p.Values["شماره نامه"] = number;
                        p.Members = l.Members;
                    }
                }
            }
            return p;
        }

        /// <summary>
        /// Each letter is paired with the paper found by its own PaperId and with its own number
        /// text.
        /// </summary>
        public static List<LetterPage> Pages(IEnumerable<Letter> letters)
            => letters.Select(l => Page(l, LetterDb.Paper(l.PaperId), l.NumberText)).ToList();

        /// <summary>
        /// صفحه نمونه برای پیش‌نمایش در زمان طراحی: دریافت‌کننده واقعی (یا نمونه ثابت)
        /// و برای هر فیلدِ بی‌پیش‌فرض، نماد «[نام]» تا دیده شود متغیر در کجا پر می‌شود.
        /// </summary>
        public static LetterPage Sample(LetterTemplate t, LetterPaper paper, LetterDb.PersonRow person,
                                         Dictionary<string, string> extra = null)
        {
            // The title, today's date and fixed mission values are placeholders. Shared fields
            // without a default show as "[name]" so the designer can see where they land.
            var input = new Input
            {
                Template = t,
                Title = new LetterTitle { Name = "سرفصل نمونه" },
                Date = clsDateInput.Today,
                Subject = t.Subject,
                Attachment = t.Attachment,
                Mission = new MissionInfo
                {
                    Origin = "تهران", Destination = "اصفهان",
                    From = clsDateInput.Today, To = clsDateInput.Today.AddDays(2),
                    Vehicle = "قطار", Purpose = "بازدید از نمایندگی"
                }
            };
            foreach (var f in t.Fields)
            {
                if (f.IsPerson) input.People[f.Name] = SamplePerson(f.Name);
                else if (!f.PerRecipient)
                    input.Shared[f.Name] = string.IsNullOrEmpty(f.Default) ? "[" + f.Name + "]" : f.Default;
            }
            // Group templates show at most three members, or fewer when GroupSize is smaller.
            // Other templates show one.
            int count = t.IsGroup ? Math.Min(3, t.GroupSize) : 1;
            for (int i = 0; i < count; i++)
            {
                // The given person is used only as the first recipient. The others get fixed
                // sample names and a national code of "00" plus 12345678 + i*1111, so i = 1 gives
                // "0012346789".
                var r = (person != null && i == 0) ? Recipient.From(person)
                        : new Recipient
                        {
                            Name = i == 0 ? "علی رضایی" : (i == 1 ? "مریم احمدی" : "حسین کریمی"),
                            NationalCode = "00" + (12345678 + i * 1111)
                        };
                // Per-recipient fields are overwritten on every sample recipient, and any extra
                // values are copied into r.Extra.
                foreach (var f in t.Fields.Where(f => f.PerRecipient))
                    r.Custom[f.Name] = string.IsNullOrEmpty(f.Default) ? "[" + f.Name + "]" : f.Default;
                if (extra != null)
                    foreach (var kv in extra) r.Extra[kv.Key] = kv.Value;
                input.Recipients.Add(r);
            }
            // Only the first built letter is rendered, with a fixed sample number.
            return Page(Build(input).First(), paper, "۱۲۳");
        }

        /// <summary>
        /// صفحاتِ پیش‌نمایش برای دریافت‌کنندگان داده‌شده: همان مسیرِ
        /// <see cref="Sample"/> و <see cref="Build"/> با سرفصلِ ساختگی.
        /// </summary>
        public static List<LetterPage> PreviewPages(LetterTemplate t, LetterPaper paper, IList<Recipient> recipients)
        {
            // Follows the same path as Sample, but with the caller's recipients, a fixed preview
            // title and an empty mission.
            var input = new Input
            {
                Template = t,
                Title = new LetterTitle { Name = "پیش‌نمایش" },
                Date = clsDateInput.Today,
                Subject = t.Subject,
                Attachment = t.Attachment,
                Mission = new MissionInfo { Origin = "", Destination = "", From = clsDateInput.Today, To = clsDateInput.Today }
            };
            foreach (var f in t.Fields)
            {
                if (f.IsPerson) input.People[f.Name] = SamplePerson(f.Name);
                else if (!f.PerRecipient)
                    input.Shared[f.Name] = string.IsNullOrEmpty(f.Default) ? "[" + f.Name + "]" : f.Default;
            }
            foreach (var r in recipients)
            {
                // Only missing per-recipient keys are filled, so existing values are kept. These
                // writes change the caller's Recipient objects.
                foreach (var f in t.Fields.Where(f => f.PerRecipient))
                    if (!r.Custom.ContainsKey(f.Name))
                        r.Custom[f.Name] = string.IsNullOrEmpty(f.Default) ? "[" + f.Name + "]" : f.Default;
                input.Recipients.Add(r);
            }
            // Every built letter becomes a page, and each page has an empty number.
            return Build(input).Select(l => Page(l, paper, "")).ToList();
        }

        private static LetterDb.PersonRow SamplePerson(string field)
        {
            // Each sub-field is shown as "[...]" around the name that SubField builds from the
            // field and the sub-field label.
            Func<string, string> f = n => "[" + LetterFields.SubField(field, n) + "]";
            return new LetterDb.PersonRow
            {
                CustomerName = f("نام"), CustomerNationalCod = f("کد ملی"), PeronalCode = f("کد پرسنلی"),
                CustomerMob = f("موبایل"), CustomerTel = f("تلفن"), CustomerAddress = f("آدرس"),
                CustomerPostalCod = f("کد پستی"), IDNumber = f("شماره شناسنامه"),
                CustomerEmail = f("ایمیل"), TypeOfWork = f("نوع کار"),
            };
        }
    }
}
