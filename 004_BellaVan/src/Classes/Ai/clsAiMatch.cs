/*
 * Matches spoken commands against accounting records. Load reads customers, products and group
 * headings from a database context once and stores precomputed phonetic tokens for each record. It
 * also builds a hint text from recently frequent names plus fixed words. People, Products, Groups
 * and RankGroups pass the spoken text through Latin, Phonetic and Split, score it word by word
 * with TokenScore against the cached entries, keep scores of at least 0.6 and rank them; IsSure
 * then decides whether the top hit is clear enough to accept automatically. AddPerson and
 * AddProduct extend the cached lists after a save. A separate set of static helpers turns spoken
 * number words into decimals or digit strings and pulls an amount out before or after a keyword.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BellaVan.Core;

namespace BellaVan.Classes.Ai {
    /// <summary>
    /// تطبیق دستور گفتاری با موجودیت‌های واقعی حسابداری با نام‌گردانی تلفظی.
    /// سه نقش: مشتری، کالای برگ، واسطه/گروه. نام مشتری و کالا را فقط از همین پایگاه می‌گیرد.
    /// </summary>
    internal sealed class clsAiMatch {
        /// <summary>
        /// Cached search entries filled by Load: people holds customers and products holds every
        /// product row, group rows included, each with precomputed tokens. The search methods
        /// iterate these without null checks, so they need an instance returned by Load.
        /// </summary>
        private List<Entry> people;
        private List<Entry> products;
        /// <summary>
        /// groups holds the top-level headings. parents holds products that other products point to
        /// as parent but that are not already in groups. Groups searches both lists, while
        /// RankGroups and AllGroups use groups only.
        /// </summary>
        private List<AiMatch> groups = new List<AiMatch>();
        private List<AiMatch> parents = new List<AiMatch>();

        /// <summary>
        /// Set once in Load: comma-joined titles of recently frequent customers and products, kept
        /// to about 300 characters, followed by the fixed HintWords.
        /// </summary>
        public string Hint { get; private set; }

        public static clsAiMatch Load() {
            var m = new clsAiMatch();
            // The context is disposed when this block ends, so every query result is materialized
            // with ToList inside it.
            using (var db = Db.NewReadOnlyContext()) {
                // The anonymous projection is materialized with ToList before NewEntry runs, so
                // the phonetic work happens in memory. Detail shows the code and, when present,
                // the trimmed mobile number.
                m.people = db.TblCustomers.Where(c => c.Recycle == false && c.CustomerCod > 100 && c.CustomerTypeCode == 1)
                    .Select(c => new { c.CustomerID, c.CustomerCod, c.CustomerName, c.CustomerMob }).ToList()
                    .Select(c => NewEntry(new AiMatch {
                        ID = c.CustomerID, Code = c.CustomerCod, Title = c.CustomerName ?? "",
                        Detail = "کد " + c.CustomerCod + ((c.CustomerMob ?? "").Trim().Length > 0 ? "، " + c.CustomerMob.Trim() : "")
                    }, c.CustomerName, "", c.CustomerMob)).ToList();

                var list = db.TblProducts.Where(p => p.Recycle == 1 && p.ProductID > 0)
                    .Select(p => new { p.ProductID, p.ProductCod, p.ProductName, p.ProductSerial, p.ParentID, p.IsGroup, p.showInList }).ToList();
                // A product's searchable text is its name followed by its serial, so model words
                // also become tokens. The serial is kept separately in compact form for exact and
                // substring model matches, and ParentID is kept for RankGroups.
                m.products = list.Select(p => {
                    var e = NewEntry(
                        new AiMatch { ID = p.ProductID, Code = p.ProductCod, Title = p.ProductName ?? "", Detail = ((p.ProductSerial ?? "").Trim().Length > 0 ? "مدل " + p.ProductSerial.Trim() + "، " : "") + "کد " + p.ProductCod },
                        p.ProductName + " " + p.ProductSerial, p.ProductSerial, "");
                    e.Parent = p.ParentID;
                    return e;
                }).ToList();
                // A row counts as a top-level group when it is flagged IsGroup, or when its
                // ParentID is 0 and showInList is set.
                m.groups = list.Where(p => p.IsGroup || (p.ParentID == 0 && p.showInList))
                    .Select(p => new AiMatch { ID = p.ProductID, Code = p.ProductCod, Title = (p.ProductName ?? "").Trim(), Detail = "کد " + p.ProductCod }).ToList();
                var topIds = new HashSet<long>(m.groups.Select(g => g.ID));
                // Every ParentID that some product points to; a row in this set that is not
                // already a top-level group becomes an intermediate parent.
                var parentIds = new HashSet<long>(list.Where(p => p.ParentID > 0).Select(p => p.ParentID));
                m.parents = list.Where(p => parentIds.Contains(p.ProductID) && !topIds.Contains(p.ProductID))
                    .Select(p => new AiMatch { ID = p.ProductID, Code = p.ProductCod, Title = (p.ProductName ?? "").Trim(), Detail = "کد " + p.ProductCod }).ToList();

                m.Hint = "";
                // The hint queries sit in their own try block, so a failure is only logged and
                // Load still returns the lists with the fixed words as the hint.
                try {
                    // The window is the 90 days before today's date. Customers are ranked by
                    // invoice count and products by invoice-line count, taking 25 of each.
                    var since = DateTime.Today.AddDays(-90);
                    var topC = db.TblInvoices.Where(i => i.InvoiceDate >= since).GroupBy(i => i.CustomerID)
                        .OrderByDescending(g => g.Count()).Select(g => g.Key).Take(25).ToList();
                    var topP = db.TblInvoiceDetails.Where(d => d.TblInvoice.InvoiceDate >= since).GroupBy(d => d.ProductID)
                        .OrderByDescending(g => g.Count()).Select(g => g.Key).Take(25).ToList();
                    // Ids are looked up in the lists already built, so an id with no loaded entry
                    // (for example a customer excluded by the filter above) yields null and is
                    // dropped. Customers come before products, and a repeated title is kept once.
                    var names = topC.Select(id => m.people.FirstOrDefault(e => e.Item.ID == id))
                        .Concat(topP.Select(id => m.products.FirstOrDefault(e => e.Item.ID == id)))
                        .Where(e => e != null).Select(e => e.Item.Title.Trim()).Where(t => t.Length > 0).Distinct();
                    var sb = new StringBuilder();
                    foreach (var n in names) {
                        // Appending stops at the first title that would pass 300 characters, so
                        // later titles are skipped even if they are shorter.
                        if (sb.Length + n.Length > 300) break;
                        sb.Append((sb.Length > 0 ? "، " : "")).Append(n);
                    }
                    m.Hint = sb.ToString();
                } catch (Exception Ex) { clsErrorLog.Write(Ex, "نام‌های راهنمای گفتار به متن"); }
                // The fixed words are always appended, after a ". " separator when any names were
                // found.
                m.Hint += (m.Hint.Length > 0 ? ". " : "") + HintWords;
            }
            return m;
        }

        /// <summary>واژه‌های راهنمای گفتار به متن: فعل‌ها و سرفصل‌های ثابت که مشتری/کالا نیستند.</summary>
        private const string HintWords = "فاکتور فروش، پیش‌فاکتور، بدهکاران، بستانکاران، طلبکاران، مانده حساب اشخاص، آمار کالا، موجودی انبار، سرفصل، زیرمجموعه، معرفی، تعریف کن، تسویه، کارتخوان، سررسید، تومان.";

        /// <summary>
        /// Precomputes the matching forms of one record. Tokens is the split phonetic text and
        /// Joined is the same text without spaces, for whole-name equality. Serial is the compacted
        /// model. Mobile keeps only digits, after Persian or Arabic digits are turned into ASCII.
        /// </summary>
        private static Entry NewEntry(AiMatch item, string text, string serial, string mobile) {
            string tx = Phonetic(text);
            return new Entry {
                Item = item,
                Tokens = Split(tx), Joined = tx.Replace(" ", ""),
                Serial = Compact(Latin(serial)),
                Mobile = new string(Latin(mobile).Where(char.IsDigit).ToArray())
            };
        }

        // ----------------------- جستجو -----------------------

        /// <summary>مشتری (حساب‌های اشخاص): نام یا همراه و یا کد.</summary>
        public List<AiMatch> People(string spoken, int max = 8) {
            // Honorifics are removed after phonetic normalization, which is why the Honorifics
            // list is stored in phonetic spelling.
            string[] p = Split(Phonetic(spoken)).Where(t => !Honorifics.Contains(t)).ToArray();
            // All digits in the utterance are concatenated, so "12 34" gives "1234". The same
            // string serves for both the mobile lookup and the code lookup.
            string digits = new string(Latin(spoken).Where(char.IsDigit).ToArray());
            var hits = new List<AiMatch>();
            foreach (var e in people) {
                double s = 0;
                // A run of at least four digits found anywhere in the stored mobile scores 0.95;
                // otherwise an exact match with the customer code scores 1.0.
                if (digits.Length >= 4 && e.Mobile.Length > 0 && e.Mobile.Contains(digits)) s = 0.95;
                else if (digits.Length > 0 && digits == e.Item.Code.ToString()) s = 1.0;
                if (p.Length > 0) {
                    // Name scoring can only raise the digit score. Equality of the space-free
                    // forms sets the score to 1.0, so a name spoken with or without its inner
                    // spaces still matches fully.
                    s = Math.Max(s, TokenScore(p, e.Tokens));
                    if (string.Join("", p) == e.Joined) s = 1.0;   // رکورد یکتا با فشردهٔ بدونفاصله
                }
                // Entries below 0.6 are dropped before ranking.
                if (s >= 0.6) hits.Add(Copy(e.Item, s));
            }
            return Rank(hits, max);
        }

        /// <summary>کالای برگ: نام + مدل؛ برابری یا همپوشانی مدل یا کد امتیاز را بالا می‌برد.</summary>
        public List<AiMatch> Products(AiItem item, int max = 8) {
            // Number words in the spoken product and model become digit tokens ("دو" becomes "2"),
            // so they can equal digit tokens from stored serials. Stored tokens are not converted.
            string[] t = Split(Phonetic(item.Product + " " + item.Model)).Select(NumberWordToDigits).ToArray();
            string serial = Compact(Latin(item.Model));
            var hits = new List<AiMatch>();
            foreach (var e in products) {
                double s = t.Length > 0 ? TokenScore(t, e.Tokens) : 0;
                if (serial.Length > 0) {
                    // An exact model or code match adds 0.25, and an overlap of at least three
                    // characters adds 0.10, both capped at 1. A name score of 0.5 plus 0.25 gives
                    // 0.75, which passes 0.6; 0.5 plus 0.10 does not.
                    if (serial == e.Serial || serial == e.Item.Code.ToString()) s = Math.Min(1, s + 0.25);
                    else if (e.Serial.Length >= 3 && serial.Length >= 3 && (e.Serial.Contains(serial) || serial.Contains(e.Serial))) s = Math.Min(1, s + 0.10);
                }
                if (s >= 0.6) hits.Add(Copy(e.Item, s));
            }
            return Rank(hits, max);
        }

        /// <summary>واژه‌های پرکنندهٔ گفتار گروه را برمی‌دارد: «لوازم جانبی گوشی سر گروه» → «لوازم جانبی گوشی».</summary>
        public static string WithoutGroupWords(string spoken) => string.Join(" ", Split(Phonetic(spoken)).Where(t => !GroupFillerKeys.Contains(t)));

        /// <summary>همهٔ نام‌های «سرگروه / واسطه» برای نمایش به صورت فهرست.</summary>
        public List<AiMatch> AllGroups() => groups.Select(g => Copy(g, 0)).ToList();

        /// <summary>واسطه (سرگروه): فقط نام مهم است؛ واژه‌های پرکننده نادیده گرفته می‌شوند.</summary>
        public List<AiMatch> Groups(string spoken, int max = 6) {
            // An utterance made only of filler words returns an empty list instead of matching
            // every title.
            string[] g = Split(Phonetic(spoken)).Where(t => !GroupFillerKeys.Contains(t)).ToArray();
            if (g.Length == 0) return new List<AiMatch>();
            string gp = string.Join("", g);
            // Titles from groups and parents are normalized on every call, since neither list
            // caches tokens.
            var pool = groups.Concat(parents);
            var hits = new List<AiMatch>();
            foreach (var e in pool) {
                string[] et = Split(Phonetic(e.Title));
                double s = TokenScore(g, et);
                // Equality of the joined forms overrides the token score, so spacing differences
                // between spoken and stored titles do not matter.
                if (gp == string.Join("", et)) s = 1;
                if (s >= 0.6) hits.Add(Copy(e, s));
            }
            return Rank(hits, max);
        }

        /// <summary>سرگروه‌های محتمل برای نام کالا را رتبه می‌دهد و فهرست را با دیگر سرگروه‌ها به ترتیب کد پر می‌کند.</summary>
        public List<AiMatch> RankGroups(string productName, int max = 6) {
            // Number words become digits, and then all purely numeric tokens are dropped, here and
            // from the stored tokens below, so sizes or model numbers do not steer the group
            // choice.
            string[] t = Split(Phonetic(productName)).Select(NumberWordToDigits).Where(w => !w.All(char.IsDigit)).ToArray();
            var best = new Dictionary<long, double>();
            if (t.Length > 0) {
                foreach (var e in products) {
                    // Each existing product with a parent and a name score of at least 0.6 votes
                    // for its ParentID, and the highest score per parent is kept.
                    if (e.Parent <= 0) continue;
                    double s = TokenScore(t, e.Tokens.Where(w => !w.All(char.IsDigit)).ToArray());
                    if (s >= 0.6 && (!best.TryGetValue(e.Parent, out var old) || s > old)) best[e.Parent] = s;
                }
                foreach (var g in groups) {
                    // Here the group title is the query and the product name the target, so the
                    // score measures how many title words appear in the name. The threshold
                    // applies before the 0.9 discount: 0.6 is stored as 0.54, and 0.8 as 0.72,
                    // which replaces only a sibling score below 0.72.
                    double s = TokenScore(Split(Phonetic(g.Title)), t);
                    if (s >= 0.6 && (!best.TryGetValue(g.ID, out var old) || s * 0.9 > old)) best[g.ID] = s * 0.9;
                }
            }
            // Only ids that are in groups are returned; a score recorded for an intermediate
            // parent id is dropped here.
            var hits = groups.Where(g => best.ContainsKey(g.ID)).Select(g => Copy(g, best[g.ID])).OrderByDescending(g => g.Score).ToList();
            // The list is padded up to max with the remaining groups in code order at score 0, so
            // callers get a full menu even with no match.
            foreach (var g in groups.OrderBy(g => g.Code)) if (hits.Count < max && !hits.Any(h => h.ID == g.ID)) hits.Add(Copy(g, 0));
            return hits.Take(max).ToList();
        }

        /// <summary>پس از ثبت، نام تازه فوراً در فهرست برای دستورهای بعد در همین نشست هم دیده شود.</summary>
        public void AddPerson(long id, long code, string name) {
            // The field is replaced with a new list instead of being appended to, so an
            // enumeration already running over the old list is not changed. The new person has no
            // mobile, so only the name or the code can find it.
            people = new List<Entry>(people) { NewEntry(
                new AiMatch { ID = id, Code = code, Title = name ?? "", Detail = "کد " + code }, name, "", "") };
        }

        /// <summary>
        /// The product is always added to the search list. Its trimmed title also goes to groups
        /// when group is true, or to parents otherwise, so later commands can offer it as a
        /// heading. No serial is stored, so model matching gives it no bonus.
        /// </summary>
        public void AddProduct(long id, long code, string name, long parent, bool group) {
            var e = NewEntry(
                new AiMatch { ID = id, Code = code, Title = name ?? "", Detail = "کد " + code }, name, "", "");
            e.Parent = parent;
            products = new List<Entry>(products) { e };
            var hit = new AiMatch { ID = id, Code = code, Title = (name ?? "").Trim(), Detail = "کد " + code };
            if (group) groups = new List<AiMatch>(groups) { hit };
            else     parents = new List<AiMatch>(parents) { hit };
        }

        /// <summary>یکسانی فشرده‌بر تلفظی دو نام (برای نشان‌دادن مورد آشنا وقتی تطبیق قطعی بود).</summary>
        public static bool SameName(string a, string b) {
            // A name that normalizes to nothing never counts as equal, even to another empty name.
            string x = string.Join("", Split(Phonetic(a)));
            return x.Length > 0 && x == string.Join("", Split(Phonetic(b)));
        }

        /// <summary>قبول خودکار: بالاترین امتیاز دست‌کم ۰٫۸۵ باشد و نفر دوم، اگر هست، دست‌کم ۰٫۱ پایین‌تر باشد.</summary>
        public static bool IsSure(List<AiMatch> hits) {
            // Scores 0.95 and 0.80 are sure. Scores 0.90 and 0.85 are not, because the second is
            // within 0.10 of the first. A lone hit needs only 0.85.
            if (hits.Count == 0 || hits[0].Score < 0.85) return false;
            return hits.Count == 1 || hits[1].Score <= hits[0].Score - 0.10;
        }

        /// <summary>
        /// Each returned hit is a new object carrying the score, so the stored items never hold a
        /// score and callers can change results without touching the cache.
        /// </summary>
        private static AiMatch Copy(AiMatch m, double score) {
            return new AiMatch { ID = m.ID, Code = m.Code, Title = m.Title, Detail = m.Detail, Score = score };
        }

        /// <summary>
        /// Equal scores go to the shorter title first.
        /// </summary>
        private static List<AiMatch> Rank(List<AiMatch> hits, int max) {
            return hits.OrderByDescending(h => h.Score).ThenBy(h => h.Title.Length).Take(max).ToList();
        }

        /// <summary>میانگین بهترین امتیاز هر واژهٔ گفتار در برابر واژه‌های نام.</summary>
        private static double TokenScore(string[] query, string[] name) {
            // For each pair of words, equal words score 1. If either word is all digits, only a
            // digit query and a target both three or more long, one containing the other, score
            // 0.7. A query of three or more characters that starts the name word scores 0.9; any
            // other pair gets edit similarity. Example: query [ab, dell] against [dall] gives 0
            // and 0.75, an average of 0.375.
            if (query.Length == 0 || name.Length == 0) return 0;
            double sum = 0;
            foreach (var q in query) {
                bool qn = q.All(char.IsDigit);
                double best = 0;
                foreach (var t in name) {
                    double s;
                    if (q == t) { s = 1; }
                    else if (qn || t.All(char.IsDigit)) s = qn && q.Length >= 3 && t.Length >= 3 && (t.Contains(q) || q.Contains(t)) ? 0.7 : 0;
                    else if (q.Length >= 3 && t.StartsWith(q, StringComparison.Ordinal)) s = 0.9;
                    else s = Similarity(q, t);
                    if (s > best) best = s;
                }
                sum += best;
            }
            // Dividing by the query length means unmatched spoken words lower the score, while
            // extra words in the name do not: [dell] against [dell, laptop] scores 1.
            return sum / query.Length;
        }

        private static double Similarity(string a, string b) {
            int max = Math.Max(a.Length, b.Length);
            if (max == 0) return 0;
            // Pairs where the shorter word has three characters or fewer score 0 here, so such
            // words match only exactly or as a prefix. Example: "dell" against "dall" gives 1 -
            // 1/4 = 0.75.
            if (Math.Min(a.Length, b.Length) <= 3) return 0;   // واژهٔ کوتاه هرگز با واژهٔ کوتاه دیگر جابه‌جا نمی‌شود
            return 1.0 - (double)Levenshtein(a, b) / max;
        }

        /// <summary>
        /// Edit distance where insertion, deletion and substitution each cost 1. It keeps only two
        /// rows of length b+1, so memory depends on b alone.
        /// </summary>
        private static int Levenshtein(string a, string b) {
            var prev = new int[b.Length + 1];
            var cur = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++) prev[j] = j;
            for (int i = 1; i <= a.Length; i++) {
                cur[0] = i;
                for (int j = 1; j <= b.Length; j++)
                    cur[j] = Math.Min(Math.Min(cur[j - 1] + 1, prev[j] + 1), prev[j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
                // The rows are swapped rather than copied; after the final swap prev holds the
                // last row, which is why the result is read from prev.
                var t = prev; prev = cur; cur = t;
            }
            return prev[b.Length];
        }

        // ----------------------- عدد گفتاری -----------------------
        // عدد گفتاری فارسی با جمع و ضرب واژه‌ها ساخته می‌شود.
        private static readonly Dictionary<string, decimal> NumberWords = new Dictionary<string, decimal> {
            {"صفر",0},{"یک",1},{"یه",1},{"یکی",1},{"دو",2},{"سه",3},{"چهار",4},{"چار",4},{"پنج",5},{"شش",6},{"شیش",6},
            {"هفت",7},{"هشت",8},{"نه",9},{"ده",10},{"یازده",11},{"دوازده",12},{"سیزده",13},{"چهارده",14},{"چارده",14},{"پانزده",15},{"پونزده",15},
            {"شانزده",16},{"شونزده",16},{"هفده",17},{"هیفده",17},{"هجده",18},{"هیجده",18},{"نوزده",19},{"بیست",20},{"بیس",20},{"سی",30},
            {"چهل",40},{"پنجاه",50},{"پنجا",50},{"شصت",60},{"شصد",60},{"هفتاد",70},{"هشتاد",80},{"نود",90},{"یکصد",100},{"دویست",200},
            {"سیصد",300},{"چهارصد",400},{"چارصد",400},{"پانصد",500},{"پونصد",500},{"ششصد",600},{"شیشصد",600},{"هفتصد",700},{"هشتصد",800},{"نهصد",900},
            {"نیم",0.5m},{"یدونه",1},{"دوتا",2},{"ستا",3},{"سه‌تا",3},{"چارتا",4},{"پنجتا",5}
        };
        /// <summary>
        /// A multiplier scales everything gathered in the current part, and with nothing before it
        /// counts as one, so "هزار" alone is 1000.
        /// </summary>
        private static readonly Dictionary<string, decimal> Multipliers = new Dictionary<string, decimal> {
            {"هزار",1000},{"هزاری",1000},{"میلیون",1e6m},{"ملیون",1e6m},{"میلیونی",1e6m},{"ملیونی",1e6m},{"میلیارد",1e9m},{"میلیاردی",1e9m},{"ملیارد",1e9m}
        };

        /// <summary>
        /// Returns only the value and discards the digit form; text without any number gives 0.
        /// </summary>
        public static decimal NumberValue(string spoken) {
            string digits;
            return ParseSpoken(spoken, out digits);
        }

        /// <summary>واژهٔ عددی تنها را رقم می‌کند؛ «نیم»، «یه» و «نه» دست نمی‌خورند.</summary>
        private static string NumberWordToDigits(string token) {
            // Only exact dictionary words are converted, written without decimals, so "بیست"
            // becomes "20". "صد" and the multiplier words are not in NumberWords and stay as
            // words.
            return token != "نیم" && token != "یه" && token != "نه" && NumberWords.TryGetValue(token, out var n)
                ? n.ToString("0", CultureInfo.InvariantCulture) : token;
        }

        /// <summary>مدل گفتاری که فقط از واژه‌های عددی باشد به رقم تبدیل می‌شود؛ وگرنه دست‌نخورده برمی‌گردد.</summary>
        public static string ModelText(string spoken) {
            string t = Latin(spoken ?? "").Trim();
            if (t.Length == 0) return "";
            // Example: "دو هزار" gives "2000", while "سه چهار" gives "34", because adjacent
            // numbers without "و" are read as separate digit groups.
            var words = NumberTokens(t);
            if (words.Length == 0 || words.Any(w => w != "و" && !IsNumberToken(w))) return t;   // رشتهٔ ترکیبی مثل P50: دست نخورده
            string digits;
            ParseSpoken(t, out digits);
            return digits.Length > 0 ? digits : t;
        }

        private static string[] NumberTokens(string s) {
            // Commas and the Persian separators are removed so "1,500,000" stays one token. The
            // Persian decimal sign becomes ".", Arabic yeh and kaf become their Persian forms, and
            // the zero-width non-joiner splits words.
            return Split(Latin(s).Replace('ي', 'ی').Replace('ك', 'ک').Replace('\u200C', ' ')
                .Replace(",", "").Replace("،", "").Replace("٬", "").Replace('٫', '.').Trim());
        }

        /// <summary>مبلغ پیش از واژه (بدهکار / بستانکار).</summary>
        public static decimal AmountBefore(string sentence, string keyword) {
            var toks = NumberTokens(sentence ?? "");
            // Only the first token that starts with the keyword counts. If there is none, or it is
            // the first token, nothing precedes it and the result is 0.
            int at = Array.FindIndex(toks, t => t.StartsWith(keyword, StringComparison.Ordinal));
            if (at <= 0) return 0;
            int hi = at - 1;
            while (hi >= 0 && (toks[hi] == "تومان" || toks[hi] == "تومن" || toks[hi] == "ریال")) hi--;
            // lo starts just after the amount's last token and moves left while the previous token
            // is a number, or is "و" preceded by a number word not written in digits.
            int lo = hi + 1;
            // «و» فقط هنگامی واژهٔ جمع است که پیش از آن واژهٔ عددی (نه رقم) باشد
            while (lo - 1 >= 0 && (IsNumberToken(toks[lo - 1]) ||
                   (toks[lo - 1] == "و" && lo - 2 >= 0 && IsNumberToken(toks[lo - 2]) && !toks[lo - 2].Any(char.IsDigit))))
            {
                // رقم پیش از واژهٔ عددی (جز ضریب) جزو همین مبلغ نیست
                if (toks[lo - 1] != "و" && toks[lo - 1].Any(char.IsDigit) && lo <= hi && !toks[lo].Any(char.IsDigit) && toks[lo] != "و" && !Multipliers.ContainsKey(toks[lo])) break;
                // Example: in "2 سه میلیون بدهکار" with keyword "بدهکار", the walk takes "میلیون"
                // and "سه" and stops before "2", giving 3,000,000. In "5 میلیون بدهکار" the digit
                // is kept because a multiplier follows it, giving 5,000,000.
                lo--;
            }
            // No number right before the keyword, after currency words are skipped, gives 0.
            if (lo > hi) return 0;
            return NumberValue(string.Join(" ", toks.Skip(lo).Take(hi - lo + 1)));
        }

        public static decimal AmountAfter(string sentence, string keyword) {
            var toks = NumberTokens(sentence ?? "");
            // Unlike AmountBefore, a keyword at index 0 is accepted, since the amount follows it.
            int at = Array.FindIndex(toks, t => t.StartsWith(keyword, StringComparison.Ordinal));
            if (at < 0) return 0;
            int lo = at + 1;
            while (lo < toks.Length && (toks[lo] == "بدهکار" || toks[lo] == "بستانکار" || toks[lo] == "بدهی" || toks[lo] == "طلب")) lo++;
            // Account-side words after the keyword are skipped first. hi then extends over number
            // tokens, and over "و" only when it is not first and a number token follows. Example:
            // "مانده بدهکار بیست و پنج هزار" with keyword "مانده" takes "بیست و پنج هزار", which
            // is 25,000.
            int hi = lo;
            while (hi < toks.Length && (IsNumberToken(toks[hi]) || (toks[hi] == "و" && hi > lo && hi + 1 < toks.Length && IsNumberToken(toks[hi + 1])))) hi++;
            if (hi <= lo) return 0;
            return NumberValue(string.Join(" ", toks.Skip(lo).Take(hi - lo)));
        }

        public static bool IsNumberWord(string t) => IsNumberToken(t);

        /// <summary>ضریب واژه (هزار، میلیون، میلیارد)؛ برای واژهٔ دیگر صفر.</summary>
        public static decimal MultiplierOf(string t) => Multipliers.TryGetValue(t ?? "", out var m) ? m : 0;

        public static string[] Words(string s) => NumberTokens(s ?? "");

        private static bool IsNumberToken(string t) {
            // A token is numeric if it is a number word, a multiplier, "صد", or parses as an
            // invariant decimal such as "12" or "2.5".
            return NumberWords.ContainsKey(t) || Multipliers.ContainsKey(t) || t == "صد" || decimal.TryParse(t, NumberStyles.Number, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>گفتار عدد را می‌سازد و در خروجی رقم‌های عدد «گفته‌شده» را می‌دهد تا مدل کالا دست نخورده بماند.</summary>
        private static decimal ParseSpoken(string spoken, out string digits) {
            digits = "";
            // toplam collects finished parts when numbers are spoken back to back. jame holds the
            // multiplied total of the current part, cur the value since the last multiplier, and
            // lastMul the last multiplier, which "نیم" uses.
            var toplam = new List<decimal>();
            decimal jame = 0, cur = 0, lastMul = 0;
            bool any = false, wordy = false, andSeen = false;
            foreach (var t in NumberTokens(spoken)) {
                // "و" only marks that the next token joins the current part. The flag is cleared
                // after every other token, so it reaches just one token.
                if (t == "و") { andSeen = true; continue; }
                // Number words are looked up first; a digit string is parsed only when that lookup
                // fails, and both paths set v.
                bool isNum = NumberWords.TryGetValue(t, out var v);
                bool isDigit = !isNum && decimal.TryParse(t, NumberStyles.Number, CultureInfo.InvariantCulture, out v);
                // "نیم" right after a multiplier adds half of it, so "دو هزار و نیم" is 2000 + 500
                // = 2500. Elsewhere "نیم" is 0.5 from NumberWords, so "یک نیم" is 1.5.
                if (t == "نیم" && cur == 0 && lastMul > 0) { jame += lastMul / 2; any = wordy = true; }
                else if (isNum || isDigit) {
                    // دو عدد پشت‌سرهم بی «و» و بی ضریب، دو بخش جدا از رقم‌ها هستند
                    if (wordy && !andSeen && v != 0.5m && jame == 0) { toplam.Add(jame + cur); cur = jame = 0; }
                    // A new part starts only when the previous token was numeric, no "و" came
                    // between, and the part has no multiplier yet. So "بیست و پنج" stays 25, "دو
                    // هزار سه" is 2003, and "سه چهار" becomes parts 3 and 4.
                    cur += v;
                    any = wordy = true;
                }
                else if (t == "صد") { cur = (cur == 0 ? 1 : cur) * 100; any = wordy = true; }
                else if (Multipliers.TryGetValue(t, out var mul)) { jame += (cur == 0 ? 1 : cur) * mul; cur = 0; lastMul = mul; any = wordy = true; }
                else wordy = false;
                andSeen = false;
            }
            // Without any numeric token the result is 0 and digits stays empty.
            if (!any) return 0;
            toplam.Add(jame + cur);
            // A single part is returned as is. Its digit form is set only when the part is whole,
            // so 2.5 leaves digits empty.
            if (toplam.Count == 1) {
                digits = toplam[0] == Math.Floor(toplam[0]) ? toplam[0].ToString("0", CultureInfo.InvariantCulture) : "";
                return toplam[0];
            }
            // Multiple parts are joined as whole-number digit strings: parts 3 and 4 give "34" and
            // the value 34. If that text fails to parse, the first part is returned.
            digits = string.Concat(toplam.Select(p => Math.Floor(p).ToString("0", CultureInfo.InvariantCulture)));
            return decimal.TryParse(digits, NumberStyles.Number, CultureInfo.InvariantCulture, out var r) ? r : toplam[0];
        }

        // ----------------------- تلفظ فارسی -----------------------

        public static string Latin(string s) {
            if (string.IsNullOrEmpty(s)) return "";
            var sb = new StringBuilder(s.Length);
            foreach (char c in s) {
                // Persian and Arabic-Indic digits become ASCII digits by offset; every other
                // character passes through unchanged.
                if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>فقط حرف و رقم را نگه می‌دارد و کوچک می‌کند: «DH-Minifan-2.4» ← «dhminifan24».</summary>
        private static string Compact(string s) {
            return new string((s ?? "").Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
        }

        /// <summary>فشردهٔ تلفظی نام فارسی: حروف هم‌آوا یکی، اعداد فارسی و عربی لاتین، اعراب و نشانه‌ها حذف.</summary>
        public static string Phonetic(string s) {
            if (string.IsNullOrEmpty(s)) return "";
            var sb = new StringBuilder(s.Length);
            // Digits are converted and the text is lowercased first. Then letters that sound alike
            // are merged ("ص" and "ث" both become "س"), so spellings that differ only in such
            // letters compare equal.
            foreach (char raw in Latin(s).ToLowerInvariant()) {
                char c = raw;
                switch (c) {
                    case 'ي': case 'ى': case 'ئ': c = 'ی'; break;
                    case 'ك': c = 'ک'; break;
                    case 'ة': c = 'ه'; break;
                    case 'ؤ': c = 'و'; break;
                    case 'ث': case 'ص': c = 'س'; break;
                    case 'ذ': case 'ض': case 'ظ': c = 'ز'; break;
                    case 'ط': c = 'ت'; break;
                    case 'ح': c = 'ه'; break;
                    case 'غ': c = 'ق'; break;
                    case 'ع': case 'آ': case 'أ': case 'إ': c = 'ا'; break;
                    case ',': case '،': case '-': case '_': case '/': case '\u200C': case '.': c = ' '; break;
                }
                // Tatweel, the short-vowel marks and a lone hamza are dropped without leaving a
                // space; any other character that is not a letter or digit becomes a space.
                if (c == 'ـ' || (c >= '\u064B' && c <= '\u0652') || c == '\u0621') continue;
                if (char.IsLetterOrDigit(c) || c == ' ') sb.Append(c); else sb.Append(' ');
            }
            // Passing the result through Split collapses repeated spaces and separates digits from
            // letters, so "model7" ends as "model 7".
            return string.Join(" ", Split(sb.ToString()));
        }

        /// <summary>جداکننده: فاصله، و مرز میان رقم و حرف (Model7 باید مدل 7 شود).</summary>
        private static string[] Split(string s) {
            var sb = new StringBuilder();
            char prev = ' ';
            foreach (char c in s ?? "") {
                if (prev != ' ' && c != ' ') {
                    // A space goes in wherever the text switches between digit-or-dot and any
                    // other character; dots count with digits, so "2.4" stays one token.
                    bool pd = char.IsDigit(prev) || prev == '.', cd = char.IsDigit(c) || c == '.';
                    if (pd != cd) sb.Append(' ');
                }
                sb.Append(c);
                prev = c;
            }
            return sb.ToString().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Per-record search data made by NewEntry. Parent is set only for products and stays 0 for
        /// people.
        /// </summary>
        private sealed class Entry {
            public AiMatch Item;
            public string[] Tokens;
            public string Joined;
            public string Serial = "";
            public string Mobile = "";
            public long Parent;
        }

        // عنوان‌های احترام که در تطبیق نام اشخاص نادیده گرفته می‌شوند
        private static readonly string[] Honorifics = { "اقای", "اقا", "خانم", "جناب", "سرکار", "مهندس", "دکتر", "هاج", "هاجی", "اوستا", "استاد" };

        /// <summary>واژه‌های پوچ گفتار معرفی گروه/واسطه؛ با فشردهٔ تلفظی تا شکل‌ها یکسان باشند.</summary>
        private static readonly string[] GroupFiller = {
            "گروه", "سرگروه", "سر", "زیر", "مجموعه", "زیرمجموعه", "مجموعی", "زیرمجموعی", "مجموع", "فصل", "بساز",
            "نه", "کد", "کدهای", "کد‌های", "اصلی", "بله", "اره", "آره", "تعریف", "کن", "کنم", "را", "رو", "به", "عنوان", "از", "در", "هست", "است", "باشه", "مال", "مربوط"
        };

        /// <summary>
        /// Filler words are stored in everyday spelling and normalized once here, so variants such
        /// as "آره" and "اره" become the same key and match tokens produced by Phonetic.
        /// </summary>
        private static readonly HashSet<string> GroupFillerKeys = new HashSet<string>(GroupFiller.Select(f => Phonetic(f)));
    }
}
