/*
 * Finds a product for every parsed PDF invoice line, stopping at the first step that succeeds. The
 * steps are, in order, this party's learned alias, a stuff ID that maps to exactly one product, a
 * serial, barcode or factory code tied to a single product, and then name similarity through
 * clsAiMatch. The memory and the code and stuff indexes are loaded once per Match call, and the
 * indexes only when some row carries the matching field. A product learned only for another party
 * is never applied automatically; it is put first among the choices. PreselectGuesses is a
 * separate later step that can fill defaults, and nothing here writes to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Classes.Ai;

namespace BellaVan.Classes.PdfInvoice
{
    /// <summary>
    /// یک سطر فاکتور PDF همراه با کالای پیدا شده و گزینه‌های پیشنهادی.
    /// </summary>
    internal sealed class PdfMatchedRow
    {
        public PdfInvoiceRow Row;
        public long ProductId;
        public double Score;
        public bool Confirmed;
        /// <summary>
        /// A row counts as matched only when ProductId is positive, whatever Source says.
        /// </summary>
        public bool Resolved { get { return ProductId > 0; } }
        public string ProductName = "";
        /// <summary>
        /// One of learned, stuff, code, similar or guess, or empty when there are no candidates;
        /// SourceTitle turns it into a label.
        /// </summary>
        public string Source = "";
        public List<AiMatch> Choices = new List<AiMatch>();
    }

    /// <summary>
    /// هم‌تراز سطرهای فاکتور با حافظه‌ی یادگیری، شناسه‌ی فنی، کد کالا و سپس نام شبیه.
    /// فقط برای آماده کردن پیش‌نمایش است؛ تا موافقت کاربر چیزی ثبت نمی‌شود.
    /// </summary>
    internal static class clsPdfInvoiceMatch
    {
        public static List<PdfMatchedRow> Match(PdfInvoiceData data, long partyId, clsAiMatch match)
        {
            clsPdfAlias.Memory memory = clsPdfAlias.Load(partyId);
            Dictionary<string, long> own = memory.Own;

            // Names are loaded for every remembered product. ProductNames keeps only products with
            // Recycle 1, so a remembered product missing from it is skipped by both memory checks
            // below.
            Dictionary<long, string> aliasNames = ProductNames(memory.Own.Values.Concat(memory.Others.Values).Distinct().ToList());
            // Each index is queried only when at least one row carries that field.
            bool anyStuff = data.Rows.Any(r => r.StuffId.Length > 0);
            Dictionary<string, List<KeyValuePair<long, string>>> stuffIndex = anyStuff
                ? StuffIndex()
                : new Dictionary<string, List<KeyValuePair<long, string>>>();
            bool anyCode = data.Rows.Any(r => r.Code.Length > 0);
            Dictionary<string, KeyValuePair<long, string>> codeIndex = anyCode ? CodeIndex() : new Dictionary<string, KeyValuePair<long, string>>();

            List<PdfMatchedRow> result = new List<PdfMatchedRow>();
            foreach (PdfInvoiceRow parsed in data.Rows)
            {
                PdfMatchedRow row = new PdfMatchedRow();
                row.Row = parsed;
                // The row is added before matching, so every parsed line appears in the result,
                // matched or not.
                result.Add(row);

                long id;
                string name;
                // This party's learned alias wins outright with score 1.0.
                if (own.TryGetValue(clsPdfAlias.KeyOf(parsed.Name), out id) && aliasNames.TryGetValue(id, out name))
                {
                    row.ProductId = id;
                    row.ProductName = name;
                    row.Score = 1.0;
                    row.Source = "learned";
                    continue;
                }

                // Declared out here so that a stuff ID shared by several products can narrow the
                // name candidates further down.
                List<KeyValuePair<long, string>> ids = null;
                KeyValuePair<long, string> code;
                // Only a stuff ID that maps to exactly one product resolves the row. StuffId is
                // looked up as is against trimmed keys, not through KeyOf.
                if (parsed.StuffId.Length > 0 && stuffIndex.TryGetValue(parsed.StuffId, out ids) && ids.Count == 1)
                {
                    row.ProductId = ids[0].Key;
                    row.ProductName = ids[0].Value;
                    row.Score = 1.0;
                    row.Source = "stuff";
                    continue;
                }
                // The code is tried first, then the stuff ID treated as a code. A key of -1 marks
                // a code shared by several products, so it never resolves a row.
                if ((parsed.Code.Length > 0 && codeIndex.TryGetValue(clsPdfAlias.KeyOf(parsed.Code), out code))
                    || (parsed.StuffId.Length > 0 && codeIndex.TryGetValue(clsPdfAlias.KeyOf(parsed.StuffId), out code)))
                    if (code.Key > 0)
                    {
                        row.ProductId = code.Key;
                        row.ProductName = code.Value;
                        row.Score = 1.0;
                        row.Source = "code";
                        continue;
                    }

                // Name similarity is asked for at most six candidates.
                List<AiMatch> hits = match.Products(new AiItem { Product = parsed.Name }, 6);
                // چند کالا شناسه‌ی یکسان دارند. هیچ‌کدام بر دیگری رجحان ندارند و تصمیم با فهرستِ نمایشی است
                if (ids != null && ids.Count > 1)
                {
                    // Keeps only candidates among the products that share the stuff ID, then
                    // appends any of those products still missing with score 0.50.
                    HashSet<long> same = new HashSet<long>(ids.Select(g => g.Key));
                    hits = hits.Where(h => same.Contains(h.ID)).ToList();
                    foreach (KeyValuePair<long, string> g in ids.Where(g => !hits.Any(h => h.ID == g.Key)))
                        hits.Add(new AiMatch { ID = g.Key, Title = g.Value, Detail = "شناسه‌ی کالای یکسان", Score = 0.50 });
                }

                // حافظه فقط برای نفر دیگر هم وجود دارد. این پیشنهاد باید در همان پیش‌نمایش بالا بیاید تا کاربر بین دو فرد اشتباه نکند.
                bool otherOnly = false;
                long otherId;
                // Reached only when this party has no usable alias. Another party's product is
                // moved to the front with score 0.90, and any duplicate of it is removed first.
                if (memory.Others.TryGetValue(clsPdfAlias.KeyOf(parsed.Name), out otherId) && aliasNames.TryGetValue(otherId, out name))
                {
                    hits.RemoveAll(h => h.ID == otherId);
                    hits.Insert(0, new AiMatch { ID = otherId, Title = name, Detail = "یادگرفته برای مشتری دیگر", Score = 0.90 });
                    otherOnly = true;
                }
                // With no candidates the row keeps ProductId 0, an empty Source and no choices.
                if (hits.Count == 0)
                    continue;

                row.Choices = hits;
                // Memory from another party blocks automatic selection even though it ranks first.
                if (!otherOnly && clsAiMatch.IsSure(hits))
                {
                    row.ProductId = hits[0].ID;
                    row.ProductName = hits[0].Title;
                    row.Score = hits[0].Score;
                    row.Source = "similar";
                }
                else
                {
                    // An unsure match keeps ProductId 0 but records the top score with Source
                    // guess.
                    row.Score = hits[0].Score;
                    row.Source = "guess";
                }
            }
            return result;
        }

        /// <summary>
        /// برای سطرهای بی‌کالا، گزینه‌ی اول را وقتی به‌قدر کافی مطمئن و از گزینه‌ی دوم جلوتر است پیش‌فرض می‌گیرد.
        /// </summary>
        public static void PreselectGuesses(List<PdfMatchedRow> rows)
        {
            foreach (PdfMatchedRow row in rows.Where(x => !x.Resolved && x.Choices.Count > 0))
            {
                AiMatch best = row.Choices[0];
                // The first choice needs at least 0.7 and a lead of 0.1 over the second. Example:
                // 0.82 against 0.70 is picked, since 0.70 <= 0.72, but 0.82 against 0.75 is not.
                // Another party's memory placed first at 0.90 is also picked when the runner-up is
                // at most 0.80.
                if (best.Score >= 0.7 && (row.Choices.Count == 1 || row.Choices[1].Score <= best.Score - 0.1))
                {
                    row.ProductId = best.ID;
                    row.ProductName = best.Title;
                    row.Score = best.Score;
                    row.Source = "guess";
                }
            }
        }

        /// <summary>
        /// فهرست سریال، بارکد و کد کارخانه‌ی کالاهای فعال. کدی که به بیش از یک کالا برسد نامعتبر علامت می‌خورد.
        /// </summary>
        static Dictionary<string, KeyValuePair<long, string>> CodeIndex()
        {
            Dictionary<string, KeyValuePair<long, string>> codes = new Dictionary<string, KeyValuePair<long, string>>();
            try
            {
                using (BellaVanRepositorydbmlDataContext db = Core.Db.NewReadOnlyContext())
                {
                    // Only products with Recycle 1 are indexed.
                    foreach (var product in db.TblProducts.Where(x => x.Recycle == 1)
                        .Select(x => new { x.ProductID, x.ProductName, x.ProductSerial, x.ProductBarcod, x.ProductFactoryCode }).ToList())
                    {
                        // Each product adds up to three keys: serial, barcode and factory code.
                        foreach (string raw in new string[] { product.ProductSerial, Convert.ToString(product.ProductBarcod), Convert.ToString(product.ProductFactoryCode) })
                        {
                            string key = clsPdfAlias.KeyOf(raw);
                            // Keys shorter than 3 characters are skipped.
                            if (key.Length < 3) continue;
                            KeyValuePair<long, string> already;
                            // A key already held by a different product becomes (-1, ""), and
                            // stays -1 for any later product. Example: A and B share barcode x, so
                            // x maps to -1, while A repeating x for itself keeps A.
                            codes[key] = codes.TryGetValue(key, out already) && already.Key != product.ProductID
                                ? new KeyValuePair<long, string>(-1, "")
                                : new KeyValuePair<long, string>(product.ProductID, product.ProductName ?? "");
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                clsErrorLog.Write(ex, "فهرست کد و بارکد کالاها برای ورود فاکتور از PDF");
            }
            return codes;
        }

        /// <summary>
        /// Its property names match the columns of the raw query so ExecuteQuery can fill it.
        /// </summary>
        sealed class StuffRow
        {
            public long ProductID { get; set; }
            public string StuffID { get; set; }
            public string ProductName { get; set; }
        }

        /// <summary>
        /// نگاشت شناسه‌ی کالای مودیان به کالا. نبودن جدول
        /// برای کاربری که برنامه را قدیمی‌تر دارد خطا نیست و همان تطبیق نام/حافظه ادامه می‌یابد.
        /// </summary>
        static Dictionary<string, List<KeyValuePair<long, string>>> StuffIndex()
        {
            Dictionary<string, List<KeyValuePair<long, string>>> ids = new Dictionary<string, List<KeyValuePair<long, string>>>();
            try
            {
                using (BellaVanRepositorydbmlDataContext db = Core.Db.NewReadOnlyContext())
                {
                    // Without the table the index stays empty and the stuff step never matches.
                    if (db.ExecuteQuery<int>("SELECT CASE WHEN OBJECT_ID(N'dbo.TblMoadianProduct', N'U') IS NULL THEN 0 ELSE 1 END").FirstOrDefault() != 1)
                        return ids;
                    foreach (StuffRow link in db.ExecuteQuery<StuffRow>(
                        "SELECT m.ProductID, m.StuffID, p.ProductName FROM dbo.TblMoadianProduct m JOIN dbo.TblProduct p ON p.ProductID = m.ProductID WHERE p.Recycle = 1"))
                    {
                        // Keys are trimmed and blanks are skipped. Every product sharing a stuff
                        // ID stays in the list, which lets Match tell a unique link from a shared
                        // one.
                        string key = (link.StuffID ?? "").Trim();
                        if (key.Length == 0)
                            continue;
                        List<KeyValuePair<long, string>> list;
                        if (!ids.TryGetValue(key, out list)) ids[key] = list = new List<KeyValuePair<long, string>>();
                        list.Add(new KeyValuePair<long, string>(link.ProductID, link.ProductName ?? ""));
                    }
                }
            }
            catch (System.Exception ex)
            {
                clsErrorLog.Write(ex, "شناسه‌ی کالاها برای ورود فاکتور از PDF");
            }
            return ids;
        }

        static Dictionary<long, string> ProductNames(List<long> ids)
        {
            Dictionary<long, string> result = new Dictionary<long, string>();
            // An empty list skips the database entirely.
            if (ids.Count == 0) return result;
            try
            {
                using (BellaVanRepositorydbmlDataContext db = Core.Db.NewReadOnlyContext())
                {
                    // Only products with Recycle 1 get a name, so the others are left out of the
                    // result.
                    foreach (var row in db.TblProducts.Where(x => ids.Contains(x.ProductID) && x.Recycle == 1).Select(x => new { x.ProductID, x.ProductName }))
                    {
                        result[row.ProductID] = row.ProductName ?? "";
                    }
                }
            }
            catch (System.Exception ex)
            {
                clsErrorLog.Write(ex, "نام کالاهای یادگرفته‌شده‌ی ورود فاکتور از PDF");
            }
            return result;
        }

        public static string SourceTitle(string source)
        {
            switch (source)
            {
                case "learned": return "یادگرفته";
                case "code": return "کد / مدل";
                case "stuff": return "شناسه کالا";
                case "similar": return "شباهت نام";
                case "guess": return "حدس";
                // Any other value, including the empty Source of a row with no candidates, is
                // shown as not found.
                default: return "پیدا نشد";
            }
        }
    }
}
