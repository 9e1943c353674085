/*
 * Turns chosen files into archive documents, each assigned to a person. Expand collects the files
 * from the selected paths. BuildIndex takes a snapshot of non-deleted people whose CustomerCod is
 * above 100 and builds one lookup map per chosen field, keyed through Key. Find runs a file's stem
 * through the same Key and looks it up in those maps. ExistingByPerson lists each person's current
 * numbers under a title. Save writes every document and its file bytes inside one Db.Save call,
 * using consecutive document numbers.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>هستهٔ افزودن گروهی مدرک — فاقد کنترل که بتوان آزمودش</summary>
    internal static class ArchiveBatch
    {
        /// <summary>پسوند شمارهٔ کپی در نام فایل — فقط پرانتز یا کروشه دور عدد، یا نقطه و آندرلاین و خط تیره پیش از آن، تا «سال 2026» و «مدل 14» بریده نشوند</summary>
        static readonly Regex TrailingNumber = new Regex(
            @"^(?<base>.*?)\s*(?:[\(\[]\s*\d{1,3}\s*[\)\]]|[_\-.]\s*\d{1,3})$",
            RegexOptions.Compiled);

        #region میدان‌های مطابقت

        /// <summary>فیلدی که نام فایل به آن می‌خورد</summary>
        internal sealed class MatchField
        {
            /// <summary>
            /// Key is either a built-in name handled by BuildIndex's switch or "cf" plus the custom
            /// field id. Caption is shown to the user and copied into FileMatch.FieldCaption.
            /// </summary>
            public string Key, Caption;
            /// <summary>
            /// Only the five code and name fields start as Default.
            /// </summary>
            public bool Default;
            public int CustomFieldId;   // صفر = فیلد درونی بالا
        }

        /// <summary>همهٔ فیلدهایی که می‌شود به نام فایل گره زد؛ کد شخص و نام شخص و کدهای ملی/اقتصادی/پرسنلی
        /// با نام فایل دقیق جور می‌آید و خودش پیشنهاد می‌شود</summary>
        internal static List<MatchField> Fields()
        {
            var list = new List<MatchField>
            {
                new MatchField { Key = "code", Caption = "کد شخص", Default = true },
                new MatchField { Key = "national", Caption = "کد ملی / شناسه ملی", Default = true },
                new MatchField { Key = "economic", Caption = "کد اقتصادی", Default = true },
                new MatchField { Key = "personnel", Caption = "کد پرسنلی", Default = true },
                new MatchField { Key = "name", Caption = "نام شخص", Default = true },
                new MatchField { Key = "mobile", Caption = "شماره همراه" },
                new MatchField { Key = "tel", Caption = "تلفن" },
                new MatchField { Key = "postal", Caption = "کد پستی" },
                new MatchField { Key = "account", Caption = "شماره کارت یا حساب بانکی" },
                new MatchField { Key = "alias", Caption = "نام مستعار" }
            };
            // If loading custom fields fails, the error is logged and the built-in list is still
            // returned.
            try
            {
                // A "cf" key matches no case in BuildIndex's switch, so it reaches the default
                // branch, which uses CustomFieldId to pick the values.
                foreach (var f in clsCustomerCustomization.ActiveFields())
                    list.Add(new MatchField { Key = "cf" + f.FieldID, Caption = f.Caption, CustomFieldId = f.FieldID });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فیلدهای سفارشی اشخاص در افزودن گروهی مدرک"); }
            return list;
        }

        #endregion

        #region تطبیق نام فایل با شخص

        /// <summary>کلید مقایسه: یکسان‌سازی متن، نگه داشتن فقط حرف و رقم و حذف صفرهای آغاز عدد</summary>
        public static string Key(string text)
        {
            string f = clsSearchWords.Fold(text);
            if (f.Length == 0) return null;
            var sb = new StringBuilder(f.Length);
            // Spaces, dashes and punctuation are dropped, so "0912-345 6789" and "09123456789"
            // give the same key.
            foreach (char c in f) if (char.IsLetterOrDigit(c)) sb.Append(c);
            string key = sb.ToString();
            // Leading zeros are stripped only when the key is all digits, so "00123" and "123"
            // both give "123" while a key mixing letters and digits keeps its zeros. "000" ends up
            // empty and so returns null.
            if (key.Length > 0 && key.All(c => c >= '0' && c <= '9')) key = key.TrimStart('0');
            return key.Length == 0 ? null : key;
        }

        /// <summary>شخص پیدا شده به همراه فیلدی که جور شده</summary>
        internal sealed class FileMatch
        {
            /// <summary>
            /// Holds every person, and only those allowed by clsAccess.CanUseAccount, who share the
            /// matched key. There can be more than one, and the user then has to choose.
            /// </summary>
            public List<Person> Candidates;
            public string FieldCaption;
            /// <summary>
            /// True when the match came only after the trailing copy number was removed.
            /// </summary>
            public bool ByTrimmedName;
        }

        /// <summary>پیدا کردن صاحب فایل بر اساس نام آن — اول با نام کامل و بعد با نام بدون شمارهٔ کپی</summary>
        public static FileMatch Find(Index index, string stem)
        {
            // Strings are tried in priority order: the full stem first, then the base without a
            // copy number.
            var short_ = new List<string> { stem };
            // For example, "Report (2)" and "Ali_3" give the bases "Report" and "Ali". "مدل 14"
            // has only a space before its digits, and "2026" has four digits, so neither is
            // trimmed. A null stem is tried as an empty string, which never matches.
            var m = ArchiveBatch.TrailingNumber.Match(stem ?? "");
            // A stem that is only a number, such as "(3)", has an empty base and adds nothing.
            if (m.Success && m.Groups["base"].Value.Trim().Length > 0)
                short_.Add(m.Groups["base"].Value.Trim());

            // The first hit wins. For each string, fields are scanned in the order they were
            // chosen, so an earlier field takes precedence over a later one.
            for (int i = 0; i < short_.Count; i++)
            {
                string key = Key(short_[i]);
                if (key == null) continue;
                foreach (var f in index.Fields)
                {
                    if (!f.Value.TryGetValue(key, out var people)) continue;
                    // If nobody under this key is accessible, the search moves on to the next
                    // field instead of stopping.
                    var list = people.Where(p => clsAccess.CanUseAccount(p.Id)).ToList();
                    if (list.Count > 0)
                        return new FileMatch { Candidates = list, FieldCaption = f.Key.Caption, ByTrimmedName = i > 0 };
                }
            }
            // Null means neither string matched an accessible person in any field.
            return null;
        }

        #endregion

        #region پوشه و فرمت و محدودیت نام

        /// <summary>بازکردن مسیرهای انتخاب‌شده به فایل‌های داخلشان، بدون فایل‌های مخفی و موقت</summary>
        public static List<string> Expand(IEnumerable<string> paths, bool subFolders)
        {
            var result = new List<string>();
            // A null path list is treated as empty.
            foreach (string p in paths ?? new string[0])
            {
                try
                {
                    // An error while listing one path is logged, and the remaining paths are still
                    // processed.
                    if (Directory.Exists(p))
                        result.AddRange(Directory.EnumerateFiles(p, "*",
                            subFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
                    else if (File.Exists(p)) result.Add(p);
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "خواندن پوشه در افزودن گروهی مدرک"); }
            }
            // Duplicates are removed case-insensitively, so a file reached both through a folder
            // and by direct selection appears once, in the position where it first appeared.
            return result.Where(p =>
            {
                string name = Path.GetFileName(p);
                if (name.StartsWith("~$", StringComparison.Ordinal)) return false;   // فایل موقت آفیس
                if (string.Equals(name, "Thumbs.db", StringComparison.OrdinalIgnoreCase)) return false;
                if (string.Equals(name, "desktop.ini", StringComparison.OrdinalIgnoreCase)) return false;
                // A file whose attributes cannot be read is excluded along with hidden ones.
                try { return (File.GetAttributes(p) & FileAttributes.Hidden) == 0; }
                catch (Exception) { return false; }   // خواندن ناموفق را هم مخفی بگیر و ردش کن
            }).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>کوتاه کردن نام فایل به اندازهٔ ستون، با نگه داشتن پسوند</summary>
        public static string Fit(string text, int max)
        {
            text = text ?? "";
            if (text.Length <= max) return text;
            // پسوند را حتماً نگه می‌داریم تا بشود فایل را باز کرد
            string ext = Path.GetExtension(text) ?? "";
            // If the extension alone reaches max, the text is plainly cut and the extension is
            // lost. Otherwise the stem is shortened: Fit("longname.pdf", 8) gives "long.pdf".
            if (ext.Length >= max) return text.Substring(0, max);
            return text.Substring(0, max - ext.Length) + ext;
        }

        #endregion

        #region شخص‌های موجود در کارتکس

        /// <summary>نشانی هر شخص برای تصمیم‌گرفتن در جدول — درون متن به صورت یکنواخت «نام (کد n ـ گروه)»</summary>
        internal sealed class Person
        {
            /// <summary>
            /// Id is CustomerID and Code is CustomerCod.
            /// </summary>
            public long Id;
            public string Name;
            public long Code;
            /// <summary>
            /// Name of the parent customer record. It is null when the parent is not among the
            /// loaded rows, and Display then leaves it out.
            /// </summary>
            public string Group;
            public string Display(bool withGroup) => clsDigits.Convert(
                Name + " (کد " + Code + (withGroup && !string.IsNullOrEmpty(Group) ? " ـ " + Group : "") + ")");
        }

        /// <summary>شماره و نام فعلی یک مدرک بایگانی شخص در این کارتکس؛ برای کنترل شماره‌های تکراری</summary>
        internal sealed class Existing { public long Number; public string Name; }

        /// <summary>اسنپ‌شات فهرست اشخاص و همهٔ فیلدهای مطابقت</summary>
        internal sealed class Index
        {
            /// <summary>
            /// Number of people with a code above 100 who were loaded.
            /// </summary>
            public int PersonCount;
            /// <summary>
            /// One entry per chosen field, in the given order, which Find relies on for precedence.
            /// Each entry maps a Key value to every person holding that value.
            /// </summary>
            public readonly List<KeyValuePair<MatchField, Dictionary<string, List<Person>>>> Fields =
                new List<KeyValuePair<MatchField, Dictionary<string, List<Person>>>>();
        }

        #endregion

        #region ساخت فهرست از پایگاه داده

        /// <summary>یک اسنپ‌شات از فهرست اشخاص با فیلدهای مطابقت تعیین‌شده</summary>
        public static Index BuildIndex(IList<MatchField> chosen)
        {
            var index = new Index();

            // فهرست اشخاص حذف‌نشده با همهٔ فیلدهای مطابقت درونی
            var rows = Db.Read(db => (from c in db.TblCustomers
                                      where c.Recycle == false
                                      select new
                                      {
                                          c.CustomerID, c.CustomerName, c.CustomerCod, c.CustomerParentID,
                                          c.CustomerNationalCod, c.Codes, c.CustomerMob, c.CustomerTel,
                                          c.CustomerPostalCod, c.AccountNumber, c.CustomerAliasName
                                      }).ToList());
            // Built from all non-deleted rows, including codes of 100 or less, so parent records
            // that are not people themselves still supply group names.
            var groupName = rows
                .ToDictionary(c => c.CustomerID, c => (c.CustomerName ?? "").Trim());

            var people = new List<Person>();
            var byId = new Dictionary<long, Person>();
            // Only codes above 100 become people that can be matched.
            foreach (var r in rows.Where(r => r.CustomerCod > 100))
            {
                string group;
                groupName.TryGetValue(r.CustomerParentID, out group);
                var p = new Person { Id = r.CustomerID, Name = (r.CustomerName ?? "").Trim(), Code = r.CustomerCod, Group = group };
                people.Add(p); byId[p.Id] = p;
            }
            index.PersonCount = people.Count;

            // کدهای پرسنلی و مقادیر فیلدهای سفارشی فقط در صورت نیاز خوانده می‌شوند
            Dictionary<long, string> personnel = null;
            // Personnel codes and custom values are loaded at most once and shared across all the
            // chosen fields that need them.
            Dictionary<long, Dictionary<int, string>> custom = null;

            foreach (var chosenField in chosen)
            {
                var map = new Dictionary<string, List<Person>>();
                // Values that give a null Key are skipped. Different people with the same key
                // share one list, and the Contains check stops a person being listed twice under
                // one key.
                Action<Person, string> add = (p, value) =>
                {
                    string key = Key(value);
                    if (key == null) return;
                    List<Person> list;
                    if (!map.TryGetValue(key, out list)) map[key] = list = new List<Person>();
                    if (!list.Contains(p)) list.Add(p);
                };

                switch (chosenField.Key)
                {
                    case "code":
                        foreach (var p in people) add(p, p.Code.ToString());
                        break;
                    case "name":
                        foreach (var p in people) add(p, p.Name);
                        break;
                    case "personnel":
                        if (personnel == null)
                        {
                            // If a customer has several employee rows, only the first personnel
                            // code is kept.
                            personnel = Db.Read(db => (from e in db.TblEmploees
                                                       select new { e.CustomerID, e.PeronalCode }).ToList())
                                .GroupBy(e => e.CustomerID)
                                .ToDictionary(g => g.Key, g => g.First().PeronalCode);
                        }
                        foreach (var kv in personnel)
                            if (byId.TryGetValue(kv.Key, out var p)) add(p, kv.Value);
                        break;
                    default:
                        if (chosenField.CustomFieldId != 0)
                        {
                            if (custom == null) custom = clsCustomerCustomization.AllValues();
                            foreach (var kv in custom)
                            {
                                // As with personnel, custom values belonging to people outside
                                // byId are ignored.
                                if (!byId.TryGetValue(kv.Key, out var p)) continue;
                                if (kv.Value.TryGetValue(chosenField.CustomFieldId, out string value)) add(p, value);
                            }
                        }
                        else foreach (var r in rows.Where(r => r.CustomerCod > 100))
                            {
                                string value;
                                switch (chosenField.Key)
                                {
                                    case "national": value = r.CustomerNationalCod; break;
                                    case "economic": value = r.Codes; break;
                                    case "mobile": value = r.CustomerMob; break;
                                    case "tel": value = r.CustomerTel; break;
                                    case "postal": value = r.CustomerPostalCod; break;
                                    case "account": value = r.AccountNumber; break;
                                    case "alias": value = r.CustomerAliasName; break;
                                    default: value = null; break;
                                }
                                // This lookup cannot miss, because rows are filtered by the same
                                // CustomerCod > 100 condition that built byId. An unknown key
                                // gives a null value, which add drops.
                                add(byId[r.CustomerID], value);
                            }
                        break;
                }
                // The field is added even when its map is empty.
                index.Fields.Add(new KeyValuePair<MatchField, Dictionary<string, List<Person>>>(chosenField, map));
            }
            return index;
        }

        /// <summary>شماره و نام فعلی مدارک هر شخص در این کارتکس، برای کنترل شماره تکراری</summary>
        public static Dictionary<long, List<Existing>> ExistingByPerson(long titleId)
        {
            // Documents with CustomerID 0 have no person and are left out.
            return Db.Read(db => (from m in db.TblArchiveMains
                                  where m.ArchiveTitleID == titleId && m.CustomerID != 0
                                  select new { m.CustomerID, m.DocumentNumber, m.ArchiveName })
                .ToList())
                .OrderBy(r => r.DocumentNumber)
                .GroupBy(r => r.CustomerID)
                .ToDictionary(g => g.Key, g => g.Select(r => new Existing
                {
                    Number = r.DocumentNumber,
                    Name = (r.ArchiveName ?? "").Trim()
                }).ToList());
        }

        #endregion

        #region ثبت

        /// <summary>یک مدرک که از فایل‌ها ساخته می‌شود</summary>
        internal sealed class NewDocument
        {
            public Person Person;
            public string Name, Description;
            public List<string> Paths = new List<string>();
        }

        /// <summary>ثبت همهٔ مدارک به‌صورت یک‌جا، با شماره‌های پشت سر هم.
        /// هر فایل بلافاصله خوانده می‌شود و حتماً بسته می‌شود</summary>
        public static bool Save(IList<NewDocument> documents, long titleId, DateTime date,
            Action<int, int> progress, List<string> skipped, out int savedDocuments)
        {
            // Reset at the start of the callback so the count covers only the documents written in
            // that run.
            int done = 0;
            bool ok = Db.Save(() =>
            {
                var db = Db.Shared;
                // The number used is the larger of the suggested next number and the highest
                // existing one plus one. For example, a suggestion of 50 with a maximum of 57
                // starts at 58.
                long number = clsArchive.NextDocumentNumber();
                // The nullable cast makes an empty table give 0 instead of throwing.
                long max = db.TblArchiveMains.Max(m => (long?)m.DocumentNumber) ?? 0L;
                if (number <= max) number = max + 1;
                done = 0;
                foreach (var doc in documents)
                {
                    var details = new List<TblArchiveDetail>();
                    foreach (string path in doc.Paths)
                    {
                        byte[] bytes;
                        try
                        {
                            var info = new FileInfo(path);
                            // Files over 104857600 bytes (100 × 1024 × 1024) are skipped, with the
                            // reason added to skipped, which must therefore not be null.
                            if (info.Length > 104857600L) { skipped.Add(Path.GetFileName(path) + " (بزرگ‌تر از " + ArchiveKit.SizeText(104857600L) + ")"); continue; }
                            // The sharing flags allow reading files that other programs still have
                            // open for writing or deleting.
                            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                            using (var ms = new MemoryStream())
                            {
                                stream.CopyTo(ms);
                                bytes = ms.ToArray();
                            }
                        }
                        catch (Exception ex) { clsErrorLog.Write(ex, "خواندن فایل در افزودن گروهی مدرک"); skipped.Add(Path.GetFileName(path) + " (خوانده نشد)"); continue; }

                        string name = Path.GetFileName(path);
                        details.Add(new TblArchiveDetail
                        {
                            FileName = Fit(name, 150),
                            Path = Path.GetDirectoryName(path) ?? "",
                            FileTypeID = ArchiveKit.KindOfFile(name).Code,
                            ArchiveFileExtension = Fit((Path.GetExtension(name) ?? "").ToLowerInvariant(), 10),
                            ArchiveFile = new Binary(bytes),
                            ArchiveDetialsDescription = ""
                        });
                    }
                    // A document with no readable files creates no record, uses no number and is
                    // not reported to progress.
                    if (details.Count == 0) continue;

                    var main = new TblArchiveMain
                    {
                        DocumentNumber = number++,
                        CustomerID = doc.Person.Id,
                        CountOfChange = 0,
                        ArchiveTitleID = titleId,
                        ArchiveName = Fit(doc.Name, 250),
                        ArchiveDescription = doc.Description ?? "",
                        ArchiveDate = date
                    };
                    db.TblArchiveMains.InsertOnSubmit(main);
                    // This first submit produces main's ArchiveMainID, which the detail rows need
                    // before they can be inserted.
                    db.SubmitChanges();
                    foreach (var d in details) { d.ArchiveMainID = main.ArchiveMainID; db.TblArchiveDetails.InsertOnSubmit(d); }
                    db.SubmitChanges();
                    // The total reported is documents.Count, so when documents are skipped the
                    // final call stays below the total.
                    if (progress != null) progress(++done, documents.Count);
                }
            });
            // On failure the count reported is 0, even for documents the loop had already
            // submitted.
            savedDocuments = ok ? done : 0;
            if (ok) Db.ResetShared();
            return ok;
        }

        #endregion
    }
}
