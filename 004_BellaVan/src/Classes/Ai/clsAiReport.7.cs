/*
 * Builds, once, every shared parser and lookup table that the report engine reads to interpret
 * free-form Persian requests. Compiled regular expressions detect the kind of request: inactive or
 * stale customers, comparison and range phrases, "top N" limits, sort direction, group names, list
 * reports, account statements, sale suggestions and follow-up opportunities. Token tables and word
 * sets hold the bound words, units and price or stock words. A catalogue of currency, coin, gold
 * and crypto codes with user-facing aliases sits beside named groups of those codes and a default
 * set. The static constructor runs before any static member is first used, so all these fields are
 * set before any report method reads them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// موتور گزارش‌های متنی هوش مصنوعی:
    /// لیست اشخاص/مشتریان با مانده‌حساب، تاپ مشتریان، آمار کالاها/انبار (کم‌موجودی)،
    /// پیش‌فاکتورها، گردش حساب، پیشنهاد فروش و نرخ ارز و طلا.
    /// </summary>
    internal static partial class clsAiReport
    {
        /// <summary>
        /// The runtime runs this once per application domain, on whichever thread first touches the
        /// class. Any exception here, such as an invalid pattern, surfaces as a
        /// TypeInitializationException, and the whole class stays unusable for the rest of the
        /// process.
        /// </summary>
        static clsAiReport()
        {
            // This one shared calendar instance serves every Persian date conversion in the class.
            Pc = new PersianCalendar();
            InactiveWords = new Regex(@"(?:خرید|خرید\s*ی)\s*(?:ن\s*کرد|نکرد|نداشت|ن\s*داشت)|(?:مشتری|مشتریان|مشتریای|مشتری\u200cهای)\s*(?:غیر\s*فعال|غیرفعال|راکد)", RegexOptions.Compiled);
            // Group n accepts ASCII, Persian (۰-۹) or Arabic-Indic (٠-٩) digits, or one Persian
            // word optionally joined to a second by "و". Group u is the unit. For example, "بیست و
            // پنج روز" gives n = "بیست و پنج" and u = "روز", and "۳ ماه" gives n = "۳" and u =
            // "ماه".
            InactivePeriod = new Regex(@"(?<n>[\d۰-۹٠-٩]+|[آ-ی]+(?:\s+و\s+[آ-ی]+)?)\s*(?<u>روز|هفته|ماه|سال)", RegexOptions.Compiled);
            // This finds comparatives and superlatives written with a space, such as "بیش ترین",
            // and captures stem and suffix separately. With "ترین", the alternative "تر" is tried
            // first but fails the lookahead because "ی" follows, so the engine backtracks to
            // "ترین". A following Persian letter, as in "کم ترش", rejects the match.
            Joined = new Regex(@"(کم|بیش|پایین|بالا|کوچک|بزرگ|پرفروش|پرخرید|بدهکار|به)\s+(تر|ترین)(?![\u0600-\u06FF])", RegexOptions.Compiled);
            // The class holds both Latin and Persian question marks, the Persian comma, guillemets
            // and the double quote; the doubled "" inside the verbatim string is one quote
            // character.
            Punctuation = new Regex(@"[؟?!:;()«»""،]", RegexOptions.Compiled);
            // Each inner array is a sequence of tokens in order, so {"کمتر","از"} needs two
            // consecutive words. The single-token entries such as "کمتراز" cover joined spellings.
            // These are the "less than / under / lower than" words.
            MaxWords = new[] { new[] { "کمتر", "از" }, new[] { "کمتراز" }, new[] { "زیر" }, new[] { "پایینتر", "از" }, new[] { "کوچکتر", "از" }, new[] { "کمتر", "ز" } };
            // These are the "at most / ceiling / maximum" words; "تا سقف" is a two-token entry.
            MaxInclusive = new[] { new[] { "حداکثر" }, new[] { "نهایتا" }, new[] { "تا", "سقف" }, new[] { "سقف" }, new[] { "ماکزیمم" } };
            // These are the "more than / above / higher than" words. The pair {"بالا","ی"} covers
            // "بالای" typed with a space before the suffix.
            MinWords = new[] { new[] { "بیشتر", "از" }, new[] { "بیش", "از" }, new[] { "بالای" }, new[] { "بالاتر", "از" }, new[] { "بزرگتر", "از" }, new[] { "فراتر", "از" }, new[] { "بالا", "ی" } };
            // These are the "at least / minimum" words; both the split "دست کم" and the joined
            // "دستکم" are listed.
            MinInclusive = new[] { new[] { "حداقل" }, new[] { "دست", "کم" }, new[] { "دستکم" }, new[] { "مینیمم" } };
            // These are the range openers "between" and "from". "از" also appears as the second
            // token of several entries above, so the same word can play either role depending on
            // what precedes it.
            RangeWords = new[] { new[] { "بین" }, new[] { "مابین" }, new[] { "از" } };
            // These are trailing phrases that follow a number and mean "and above" / "or more", as
            // in "۱۰۰ به بالا".
            AfterMin = new[] { new[] { "به", "بالا" }, new[] { "به", "بالاتر" }, new[] { "و", "بیشتر" }, new[] { "یا", "بیشتر" }, new[] { "و", "بالاتر" }, new[] { "به", "بیشتر" } };
            // These trailing phrases mirror AfterMin and mean "and below" / "or less".
            AfterMax = new[] { new[] { "به", "پایین" }, new[] { "به", "پایینتر" }, new[] { "و", "کمتر" }, new[] { "یا", "کمتر" }, new[] { "و", "پایینتر" }, new[] { "به", "کمتر" } };
            // The toman and rial forms include the adjectival "-ی" endings ("تومانی") and the
            // colloquial "تومن". HashSet uses the default ordinal comparer here, so only exact
            // spellings match.
            MoneyUnits = new HashSet<string> { "تومان", "تومن", "ریال", "تومانی", "ریالی", "تومنی" };
            // These are count and packaging units. "تا" is also a token in MaxInclusive, so the
            // same word can be read as a unit or as part of "تا سقف".
            QuantityUnits = new HashSet<string> { "عدد", "عددی", "تا", "تای", "دونه", "دانه", "کارتن", "بسته", "واحد", "کیلو", "متر", "قلم", "جعبه", "شاخه" };
            // Besides day, week, month, year and hour with their "-ه" adjectival forms, the set
            // also holds "درصد" (percent).
            TimeUnits = new HashSet<string> { "روز", "روزه", "هفته", "ماه", "ماهه", "سال", "ساله", "درصد", "ساعت" };
            // This set holds price nouns with possessive endings ("its price", "their price"),
            // plus "فی" and "نرخ".
            PriceWords = new HashSet<string> { "قیمت", "قیمتش", "قیمتشون", "قیمتشان", "فی", "نرخ" };
            // This set holds stock and count nouns with possessive endings.
            QuantityWords = new HashSet<string> { "موجودی", "موجودیش", "موجودیشون", "موجودیشان", "تعداد", "تعدادش" };
            // All four patterns capture the count in group n, and the first three also capture the
            // direction word in group w. The number words cover 1–19 and the tens 20–90 plus "صد",
            // each optionally followed by "و" and a unit. Because .NET \d matches any Unicode
            // decimal digit, "۵ نفر اول" matches the first rule with n = "۵" and w = "اول". "۱۰ تا
            // از بیشترین" matches the third rule, and "TOP 10" matches the fourth through
            // IgnoreCase.
            LimitRules = new[]
            {
                // ۱) «۵ نفر/تا/کالا/مشتری [ی/ه] اول/برتر/آخر/پایانی»
                new Regex(@"(?<![\u0600-\u06FF\d])(?<n>(?:\d+|(?:بیست|سی|چهل|پنجاه|شصت|هفتاد|هشتاد|نود|صد)(?:\s*و\s*(?:یک|دو|سه|چهار|پنج|شش|هفت|هشت|نه))?|یازده|دوازده|سیزده|چهارده|پانزده|پونزده|شانزده|هفده|هجده|نوزده|یک|دو|سه|چهار|پنج|شش|شیش|هفت|هشت|نه|ده))\s*(?:تا|تای|نفر|مورد|قلم|ردیف|کالا|کالای|شخص|مشتری|بدهکار|بستانکار|طلبکار)?\s*(?:ی|ه)?\s*(?<w>اول|برتر|آخر|پایانی)(?![\u0600-\u06FF])", RegexOptions.Compiled),
                // ۲) «بیشترین ۱۰» / «۱۰ تا از بیشترین»
                new Regex(@"(?<w>(?:بیشترین|بزرگترین|برترین|بهترین|پرفروشترین|بدهکارترین|پرخریدترین)|(?:کمترین|کوچکترین))\s*(?<n>(?:\d+|(?:بیست|سی|چهل|پنجاه|شصت|هفتاد|هشتاد|نود|صد)(?:\s*و\s*(?:یک|دو|سه|چهار|پنج|شش|هفت|هشت|نه))?|یازده|دوازده|سیزده|چهارده|پانزده|پونزده|شانزده|هفده|هجده|نوزده|یک|دو|سه|چهار|پنج|شش|شیش|هفت|هشت|نه|ده))(?![\u0600-\u06FF\d])\s*(?!میلیون|هزار|میلیارد|تومان|ریال)", RegexOptions.Compiled),
                new Regex(@"(?<![\u0600-\u06FF\d])(?<n>(?:\d+|(?:بیست|سی|چهل|پنجاه|شصت|هفتاد|هشتاد|نود|صد)(?:\s*و\s*(?:یک|دو|سه|چهار|پنج|شش|هفت|هشت|نه))?|یازده|دوازده|سیزده|چهارده|پانزده|پونزده|شانزده|هفده|هجده|نوزده|یک|دو|سه|چهار|پنج|شش|شیش|هفت|هشت|نه|ده))\s*(?:تا|نفر|مورد|قلم|ردیف|عدد)\s*(?:ی\s*)?(?:از\s*)?(?:بین\s*)?(?<w>(?:بیشترین|بزرگترین|برترین|بهترین|پرفروشترین|بدهکارترین|پرخریدترین)|(?:کمترین|کوچکترین))", RegexOptions.Compiled),
                // ۳) «top 10» / «تاپ 10»
                new Regex(@"(?:تاپ|top)\s*(?<n>\d+)", RegexOptions.IgnoreCase | RegexOptions.Compiled),
            };
            // These phrases mark ascending order: "lowest", "smallest", "from low to high" and
            // "صعودی".
            LowestWords = new Regex(@"(?:کمترین|کوچکترین)|از\s*کم\s*به\s*زیاد|صعودی", RegexOptions.Compiled);
            // These phrases mark descending order and mirror the superlatives used in LimitRules,
            // plus "from high to low" and "نزولی". A request can contain phrases from both sets.
            HighestWords = new Regex(@"(?:بیشترین|بزرگترین|برترین|بهترین|پرفروشترین|بدهکارترین|پرخریدترین)|از\s*زیاد\s*به\s*کم|نزولی", RegexOptions.Compiled);
            // راکد: «N روز/هفته/ماه/سال (است/هست)? که پرداخت … (نشده/نداده/نداشته/نزده/نکرده)» یا
            // «پرداخت … (نکرده/نشده) (در) N روز/هفته/ماه/سال»؛ N اختیاری (عدد/یک/نوزده/بیست و پنج/یه).
            StaleRules = new Regex(@"(?:(?<n>(?:\d+|(?:بیست|سی|چهل|پنجاه|شصت|هفتاد|هشتاد|نود|صد)(?:\s*و\s*(?:یک|دو|سه|چهار|پنج|شش|هفت|هشت|نه))?|یازده|دوازده|سیزده|چهارده|پانزده|پونزده|شانزده|هفده|هجده|نوزده|یک|دو|سه|چهار|پنج|شش|شیش|هفت|هشت|نه|ده)|یه)\s*)?(?<u>روز|هفته|ماه|سال)\S*\s*(?:است|هست)?\s*(?:که\s*)?(?:هیچ\s*)?(?:پرداخت|واریز|دریافت|تسویه|پول)\S*\s*(?:ی\s*)?(?:ن\s*کرده|نکرد|نداشت|ن\s*داشت|نداد|ن\s*داد|نریخت|نزد)|(?:پرداخت|واریز|دریافت|تسویه)\S*\s*(?:ی\s*)?(?:نکرد|ن\s*کرد|نداشت|ن\s*داشت|نداد|نریخت)\S*\s*(?:در\s*|تو\s*|طی\s*)?(?:این\s*)?(?:(?<n>(?:\d+|(?:بیست|سی|چهل|پنجاه|شصت|هفتاد|هشتاد|نود|صد)(?:\s*و\s*(?:یک|دو|سه|چهار|پنج|شش|هفت|هشت|نه))?|یازده|دوازده|سیزده|چهارده|پانزده|پونزده|شانزده|هفده|هجده|نوزده|یک|دو|سه|چهار|پنج|شش|شیش|هفت|هشت|نه|ده)|یه)\s*)?(?<u>روز|هفته|ماه|سال)", RegexOptions.Compiled);
            // گروه: واژه + نام گروه (آمار کالاها به‌تفکیک گروه)
            GroupRule = new Regex(@"(?:گروه|سرگروه|سر\s*گروه|دسته|دسته\s*بندی|زیر\s*مجموعه|زیرمجموعه|زیر\s*گروه|زیرگروه)\s*(?:ی\s*)?(?<g>[^\s،.؟?].*?)(?=\s*(?:$|رو(?![\u0600-\u06FF])|را(?![\u0600-\u06FF])|چقدر|چنده|چیه|چیا|بده|بگو|بفرست|بیار|نشون|که|با(?![\u0600-\u06FF])|،|\.|؟|\?|\s+و\s|موجود|کمتر|بیشتر|زیر|بالای|حداقل|حداکثر|بین|قیمت|تعداد))", RegexOptions.Compiled);
            // لیست‌/گزارش کلی (مانده حسابها، بدهکاران، بستانکاران، بدون گردش، تاپ مشتریان، پیش‌فاکتورها، آمار موجودی، لیست اشخاص و کالاها)
            ListRules = new[]
            {
                new ListRule { Type = Balances, Words = new Regex(@"بدهکار\S*\s*(?:و|یا|،)\s*(?:بستانکار|طلبکار)\S*|(?:بستانکار|طلبکار)\S*\s*(?:و|یا|،)\s*بدهکار\S*|(?:لیست|فهرست|گزارش)?\s*مانده\s*(?:ی\s*)?(?:حساب\s*)?(?:ها\s*)?(?:ی\s*)?(?:همه\s*|کل\s*|تمام\s*|کلیه\s*)?(?:ی\s*)?(?:اشخاص|افراد|افرادی|مشتریان|مشتریانی|مشتریا|مشتری\s*ها|مشتری\s*های|طرف\s*حساب\s*ها|طرف\s*حساب\s*های|طرف\s*حسابا|حساب\s*ها|حسابها|حسابای|آدم\s*ها|کسانی)|(?:لیست|فهرست)\s*(?:ی\s*)?(?:مانده|مانده\s*حساب|مانده\s*حساب\s*ها|مانده\s*حسابها|بدهی\s*و\s*طلب)(?=\s*(?:$|رو|را|بده|بگو|بفرست|بیار|و\s|،|\.|؟))", RegexOptions.Compiled) },
                new ListRule { Type = Debtors, Words = new Regex(@"بدهکاران|بدهکارا|بدهکار\s*ها|بدهکارهای|(?:کی|کیا|چه\s*کسانی)\s*(?:به\s*ما|بهمون|به\s*من|بهم)\s*بدهکار|طلب\s*(?:های\s*)?(?:ما|مون)\b|طلبامون|طلب\s*هامون|(?:کسانی|کسایی|اشخاصی|افرادی|مشتریانی|مشتریایی|مشتری\s*هایی|طرف\s*حساب\s*هایی|حساب\s*هایی|کیا|بدهکارانی|بستانکارانی|طلبکارانی)\s*(?:ی\s*)?که\s*[^،.؟]{0,60}?(?:بدهکار(?!یم)|بدهی\s*(?:دارن|دارند|داره|دارد))", RegexOptions.Compiled) },
                new ListRule { Type = Creditors, Words = new Regex(@"بستانکاران|بستانکارا|بستانکار\s*ها|طلبکاران|طلبکارا|طلبکار\s*ها|(?:به\s*)?(?:کی|کیا|چه\s*کسانی)\s*بدهکاریم|بدهی\s*(?:های\s*)?(?:ما|مون)\b|بدهیامون|بدهی\s*هامون|(?:کسانی|کسایی|اشخاصی|افرادی|مشتریانی|مشتریایی|مشتری\s*هایی|طرف\s*حساب\s*هایی|حساب\s*هایی|کیا|بدهکارانی|بستانکارانی|طلبکارانی)\s*(?:ی\s*)?که\s*[^،.؟]{0,60}?(?:بستانکار|طلبکار|طلب\s*(?:دارن|دارند|داره|دارد)|(?:بهشون|ازشون|به\s*آنها)\s*بدهکاریم)", RegexOptions.Compiled) },
                // «اشخاص/مشتریان [ی] که هیچ عملکرد/گردش/تراکنشی ندارن/ندارند/نداره»
                new ListRule { Type = IdleAccounts, Words = new Regex(@"(?:اشخاص|افراد|افرادی|مشتریان|مشتریانی|مشتریا|مشتری\s*ها|مشتری\s*های|طرف\s*حساب\s*ها|طرف\s*حساب\s*های|طرف\s*حسابا|حساب\s*ها|حسابها|حسابای|آدم\s*ها|کسانی)?\s*(?:ی\s*)?(?:که\s*)?(?:هیچ\s*)?(?:عملکرد|عمل\s*کرد|گردش|تراکنش|حساب\s*و\s*کتاب)\s*(?:ی\s*)?(?:ندارن|ندارند|نداره|ندارد|نداشتن|نداشتند|نداشته)|بدون\s*(?:عملکرد|عمل\s*کرد|گردش|تراکنش)", RegexOptions.Compiled) },
                // «بهترین/برترین/بزرگترین مشتری[ها]» = مشتریان پرگردش/پرفروش
                new ListRule { Type = TopCustomers, Words = new Regex(@"(?:بهترین|بزرگترین|بزرگ\s*ترین|برترین|مهمترین|مهم\s*ترین|بیشترین|پرخریدترین|پر\s*خرید\s*ترین)\s*(?:مشتری|مشتریان|مشتریا|مشتری\s*ها|مشتری\s*های|خریدار|خریداران)|(?:کی|کیا|چه\s*کسانی)\s*(?:از\s*ما\s*|ازمون\s*)?بیشتر(?:ین)?\s*(?:خرید|ازمون\s*خرید)|(?:کسانی|کسایی|اشخاصی|افرادی|مشتریانی|مشتریایی|مشتری\s*هایی|طرف\s*حساب\s*هایی|حساب\s*هایی|کیا|بدهکارانی|بستانکارانی|طلبکارانی)\s*(?:ی\s*)?که\s*[^،.؟]{0,50}?(?:کمتر|کم\s*تر|بیشتر|بیش\s*تر|بیش\s*از|زیر|بالای|بالاتر|حداقل|حداکثر|بین)[^،.؟]{0,40}?خرید\s*(?:شون|شان)?\s*(?:کرده|کردن|کردند|داشته|داشتن|داشتند)", RegexOptions.Compiled) },
                new ListRule { Type = PreInvoices, Words = new Regex(@"(?:لیست|فهرست|گزارش|همه|تعداد)?\s*(?:ی\s*)?پیش\s*(?:فاکتور|فاکتورها|فاکتورای|فاکتور\s*ها|فاکتورهای)(?=\s*(?:ها|های|ای|ی)?\s*(?:$|رو|را|امروز|دیروز|این|ماه|هفته|امسال|چند|چقدر|بده|بگو|بفرست|بیار|نشون|که|و|،|\.|؟|\d|بالای|زیر|کمتر|بیشتر|بیش|بین|حداقل|حداکثر|با))", RegexOptions.Compiled) },
                new ListRule { Type = StockSummary, Words = new Regex(@"آمار\s*(?:ی\s*)?(?:کالا|کالاها|کالاهامون|اجناس|انبار|موجودی)(?=\s*(?:$|رو|را|و|،|\.|؟|بده|بگو|بفرست|چطور|چیه|چی|چه|کل|همه))|موجودی\s*(?:ی\s*)?(?:انبار|انبارها|همه\s*(?:ی\s*)?کالا\S*|کل\s*(?:ی\s*)?کالا\S*|کالاها|اجناس|کالاهامون)|(?:کالا|کالاها|کالاهای|کالاهایی|اجناس|جنس\s*ها|جنسا|محصولات|محصولا)\s*(?:ی\s*)?(?:که|با)\s*(?:موجودی|موجودیشون|موجودیشان|تعداد)|موجودی\s*(?:ی\s*)?(?:شون\s*|شان\s*)?(?:کمتر|کم\s*تر|بیشتر|بیش\s*تر|بیش\s*از|زیر|بالای|بالاتر|حداقل|حداکثر|بین)|(?:کالا|کالاها|کالاهایی|اجناس|جنس\s*ها)\s*(?:ی\s*)?(?:که\s*)?(?:تمام|تموم|ته|منفی|کسری|کم)\s*(?:شده|شدن|شدند|کشیده|کشیدن|دارن|دارند|اومده|آمده)?|نقطه\s*(?:ی\s*)?سفارش|کسری\s*(?:ی\s*)?(?:انبار|کالا|موجودی)", RegexOptions.Compiled) },
                new ListRule { Type = PersonList, Words = new Regex(@"(?:لیست|لیسته|فهرست|اسامی|اسم|اسمای|اسم\s*های|نام\s*های)\s*(?:ی\s*)?(?:همه\s*(?:ی\s*)?)?(?:اشخاص|افراد|افرادی|مشتریان|مشتریانی|مشتریا|مشتری\s*ها|مشتری\s*های|طرف\s*حساب\s*ها|طرف\s*حساب\s*های|طرف\s*حسابا|حساب\s*ها|حسابها|حسابای|آدم\s*ها|کسانی)(?![\u0600-\u06FF])(?!\s*(?:ی\s*)?(?:که\s*)?(?:خرید|بدهکار|بستانکار|طلبکار))|(?:اشخاص|افراد|افرادی|مشتریان|مشتریانی|مشتریا|مشتری\s*ها|مشتری\s*های|طرف\s*حساب\s*ها|طرف\s*حساب\s*های|طرف\s*حسابا|حساب\s*ها|حسابها|حسابای|آدم\s*ها|کسانی)\s*(?:ی\s*)?(?:که\s*)?(?:تعریف|معرفی|ثبت)\s*(?:شده|شدن|کردیم|کردم|کردی|کرده|داریم)", RegexOptions.Compiled) },
                new ListRule { Type = ProductList, Words = new Regex(@"(?:لیست|لیسته|فهرست|اسامی|اسم|اسمای|اسم\s*های|نام\s*های)\s*(?:ی\s*)?(?:همه\s*(?:ی\s*)?)?(?:کالا|کالاها|کالاهای|کالاهایی|اجناس|جنس\s*ها|جنسا|محصولات|محصولا)(?![\u0600-\u06FF])(?!\s*(?:ی\s*)?(?:فروخته|فروش|پرفروش|خریده|خرید|موجود))|(?:کالا|کالاها|کالاهای|کالاهایی|اجناس|جنس\s*ها|جنسا|محصولات|محصولا)\s*(?:ی\s*)?(?:که\s*)?(?:تعریف|معرفی|ثبت)\s*(?:شده|شدن|کردیم|کردم|کردی|کرده|داریم)|(?:کالا|کالاها|کالاهای|کالاهایی|اجناس|جنس\s*ها|جنسا|محصولات|محصولا)\s*(?:ی\s*)?(?:گروه|سرگروه|دسته|زیر\s*مجموعه|زیرمجموعه|زیر\s*گروه|زیرگروه)|(?:کالا|کالاها|کالاهای|کالاهایی|اجناس|جنس\s*ها|جنسا|محصولات|محصولا)\s*(?:ی\s*)?(?:که|با)\s*(?:قیمت|قیمتشون|قیمتشان|قیمت\s*فروش)", RegexOptions.Compiled) },
            };
            // This matches "delete/clear" followed by an imperative or passive verb form. The bare
            // noun without a verb, such as "حذف" alone, does not match.
            DeleteWords = new Regex(@"(?:پاک|حذف)\s*(?:کن|کنید|بکن|بشه|بشن|شود|شوند|کنیم)", RegexOptions.Compiled);
            SaleKinds = new[] { 3, 4, 5, 6, 1 };
            // These are two JSON endpoints of the same quote service, kept in this order.
            RateUrls = new[] { "https://call1.tgju.org/ajax.json", "https://call2.tgju.org/ajax.json" };
            // The static constructor runs once, so every caller that locks on rateLock shares this
            // single object.
            rateLock = new object();
            // Code is the key in the service's JSON. Title is the display name, and Aliases are
            // the user words that select the item. Per is set for yen, 18k gold and 24k gold, and
            // Usd is set for ounce gold, bitcoin and ethereum. Several aliases overlap: "دلار"
            // sits inside "دلار کانادا", "دینار" inside "دینار کویت", "سکه" inside "سکه بهار", and
            // "طلا" inside "طلا و سکه". A new alias should not make one item's phrase resolve to
            // another.
            RateItems = new[]
            {
                new RateItem { Code = "price_dollar_rl", Title = "دلار آمریکا", Aliases = new[] { "دلار", "دلار آمریکا", "دلار امریکا", "دلار آزاد", "usd" } },
                new RateItem { Code = "price_eur", Title = "یورو", Aliases = new[] { "یورو", "eur" } },
                new RateItem { Code = "price_aed", Title = "درهم امارات", Aliases = new[] { "درهم", "درهم امارات", "درهم دبی" } },
                new RateItem { Code = "price_gbp", Title = "پوند انگلیس", Aliases = new[] { "پوند", "پوند انگلیس", "پوند انگلستان" } },
                new RateItem { Code = "price_try", Title = "لیر ترکیه", Aliases = new[] { "لیر", "لیر ترکیه", "لیره", "لیره ترکیه" } },
                new RateItem { Code = "price_cny", Title = "یوان چین", Aliases = new[] { "یوان", "یوان چین" } },
                new RateItem { Code = "price_iqd", Title = "دینار عراق", Aliases = new[] { "دینار", "دینار عراق" } },
                new RateItem { Code = "price_kwd", Title = "دینار کویت", Aliases = new[] { "دینار کویت" } },
                new RateItem { Code = "price_bhd", Title = "دینار بحرین", Aliases = new[] { "دینار بحرین" } },
                new RateItem { Code = "price_sar", Title = "ریال عربستان", Aliases = new[] { "ریال عربستان", "ریال سعودی" } },
                new RateItem { Code = "price_omr", Title = "ریال عمان", Aliases = new[] { "ریال عمان" } },
                new RateItem { Code = "price_qar", Title = "ریال قطر", Aliases = new[] { "ریال قطر" } },
                new RateItem { Code = "price_afn", Title = "افغانی", Aliases = new[] { "افغانی" } },
                new RateItem { Code = "price_rub", Title = "روبل روسیه", Aliases = new[] { "روبل", "روبل روسیه" } },
                new RateItem { Code = "price_cad", Title = "دلار کانادا", Aliases = new[] { "دلار کانادا", "دلار کانادایی" } },
                new RateItem { Code = "price_aud", Title = "دلار استرالیا", Aliases = new[] { "دلار استرالیا", "دلار استرالیایی" } },
                new RateItem { Code = "price_chf", Title = "فرانک سوئیس", Aliases = new[] { "فرانک", "فرانک سوئیس" } },
                new RateItem { Code = "price_jpy", Title = "ین ژاپن", Per = "۱۰۰ ین", Aliases = new[] { "ین", "ین ژاپن" } },
                new RateItem { Code = "price_inr", Title = "روپیه هند", Aliases = new[] { "روپیه", "روپیه هند" } },
                new RateItem { Code = "price_azn", Title = "منات آذربایجان", Aliases = new[] { "منات", "منات آذربایجان" } },
                new RateItem { Code = "price_amd", Title = "درام ارمنستان", Aliases = new[] { "درام", "درام ارمنستان" } },
                new RateItem { Code = "sekee", Title = "سکه امامی", Aliases = new[] { "سکه", "سکه امامی", "سکه طرح جدید", "سکه تمام", "تمام سکه" } },
                new RateItem { Code = "sekeb", Title = "سکه بهار آزادی", Aliases = new[] { "سکه بهار", "سکه بهار آزادی", "سکه طرح قدیم" } },
                new RateItem { Code = "nim", Title = "نیم سکه", Aliases = new[] { "نیم سکه" } },
                new RateItem { Code = "rob", Title = "ربع سکه", Aliases = new[] { "ربع سکه" } },
                new RateItem { Code = "gerami", Title = "سکه گرمی", Aliases = new[] { "سکه گرمی", "گرمی" } },
                new RateItem { Code = "geram18", Title = "طلای ۱۸ عیار", Per = "هر گرم", Aliases = new[] { "طلا", "طلای 18", "طلا 18", "18 عیار", "هجده عیار", "طلای هجده", "طلای هیجده", "هیجده عیار", "گرم طلا" } },
                new RateItem { Code = "geram24", Title = "طلای ۲۴ عیار", Per = "هر گرم", Aliases = new[] { "طلای 24", "طلا 24", "24 عیار", "بیست و چهار عیار", "طلای بیست و چهار" } },
                new RateItem { Code = "mesghal", Title = "مثقال طلا", Aliases = new[] { "مثقال", "مثقال طلا" } },
                new RateItem { Code = "ons", Title = "انس طلا", Usd = true, Aliases = new[] { "انس", "انس طلا", "اونس", "اونس طلا" } },
                new RateItem { Code = "crypto-tether-irr", Title = "تتر", Aliases = new[] { "تتر", "usdt" } },
                new RateItem { Code = "crypto-bitcoin", Title = "بیت کوین", Usd = true, Aliases = new[] { "بیت کوین", "بیتکوین", "بیت کوئین", "bitcoin" } },
                new RateItem { Code = "crypto-ethereum", Title = "اتریوم", Usd = true, Aliases = new[] { "اتریوم", "اتریم" } },
            };
            // Each group maps its aliases to a list of codes, all of which are defined in
            // RateItems. The coin codes "sekee", "sekeb", "nim" and "rob" appear in both the coin
            // group and the gold-and-coin group. Group aliases such as "سکه ها" overlap the
            // single-item alias "سکه".
            RateGroups = new[]
            {
                new RateGroup { Codes = new[] { "price_dollar_rl", "price_eur", "price_aed", "price_gbp", "price_try", "price_cny", "price_iqd" }, Aliases = new[] { "ارز", "ارزها", "نرخ ارز", "قیمت ارز", "ارزهای خارجی" } },
                new RateGroup { Codes = new[] { "sekee", "sekeb", "nim", "rob", "gerami" }, Aliases = new[] { "سکه ها", "انواع سکه", "سکه\u200cها", "قیمت سکه ها" } },
                new RateGroup { Codes = new[] { "geram18", "geram24", "mesghal", "ons", "sekee", "sekeb", "nim", "rob" }, Aliases = new[] { "طلا و سکه", "سکه و طلا", "بازار طلا", "طلا سکه" } },
                new RateGroup { Codes = new[] { "crypto-tether-irr", "crypto-bitcoin", "crypto-ethereum" }, Aliases = new[] { "ارز دیجیتال", "ارزهای دیجیتال", "رمز ارز", "رمزارز", "کریپتو" } },
            };
            // This list holds seven codes, each defined in RateItems: five currencies, the Emami
            // coin and 18k gold.
            RateDefault = new[] { "price_dollar_rl", "price_eur", "price_aed", "price_gbp", "price_try", "sekee", "geram18" };
            // This is a broad trigger made of "rate", "price", "currency", "market" and several
            // "how much is it" forms. It carries no word-boundary guards, so it also fires inside
            // longer words.
            RateWords = new Regex(@"نرخ|قیمت|ارز|چنده|چند\s*شد|چند\s*است|چقدره|چقدر\s*شد|بازار", RegexOptions.Compiled);
            // This matches ledger and statement keywords only as whole words. The second lookahead
            // rejects them when a goods or warehouse noun follows, with optional "ی" and plural
            // endings, so "کاردکس کالا" does not count as a party statement.
            StatementWords = new Regex(@"(?:کاردکس|کارتکس|ریز\s*عملکرد|ریز\s*حساب|ریز\s*گردش|گردش\s*حساب|صورت\s*حساب)(?![\u0600-\u06FF])(?!\s*(?:ی\s*)?(?:کالا|جنس|اجناس|محصول|انبار)(?:ی|ها|های|ها\u200cی)?(?![\u0600-\u06FF]))", RegexOptions.Compiled);
            // After the keyword, optional filler words and an honorific are skipped. Group p then
            // takes the shortest run without digits or punctuation that ends before a stop word,
            // punctuation or end of text. For example, "گردش حساب آقای {name} رو بده" gives p =
            // "{name}", and "ریز حساب {name}" gives p = "{name}" at the end of the input.
            StatementPartyAfter = new Regex(@"(?:کاردکس|کارتکس|ریز\s*عملکرد|ریز\s*حساب|ریز\s*گردش|گردش\s*حساب|صورت\s*حساب)\s*(?:ی\s*)?(?:حساب\s*)?(?:شخص\s*)?(?:(?:خانم|آقای|آقا|جناب|سرکار\s*خانم|سرکار)\s+)?(?<p>[^،.؟?!\d]+?)(?=\s+(?:رو|را|از|تا|در|برای|بده|بگو|بفرست|بیار|نشون|این|امروز|دیروز|پریروز|امسال|پارسال|ریز|عملکرد|بهم|برام|برامون)(?![\u0600-\u06FF])|\s*[،.؟?!]|$)", RegexOptions.Compiled);
            // This accepts only the three relative days "today", "yesterday" and "the day before
            // yesterday", with a as the start and b as the end. Explicit calendar dates are not
            // matched by this pattern.
            StatementRange = new Regex(@"از\s*(?:تاریخ\s*)?(?<a>امروز|دیروز|پریروز)\s*تا\s*(?:تاریخ\s*)?(?<b>امروز|دیروز|پریروز)", RegexOptions.Compiled);
            // پیشنهاد فروش: کالا برای مشتری (خلاف پیگیری: مشتری برای کالا)
            SuggestWords = new Regex(@"(?:چی|چه|چه\s*چیزی|چه\s*کالایی|کدوم\s*کالا|کدام\s*کالا)\s*(?:رو\s*|را\s*)?(?:بهش\s*|به\s*او\s*)?(?:بفروشم|بفروشیم|بفروشه|پیشنهادی?\s*(?:بدم|بدیم|بده|کنم|کنیم|بدهم|بدهیم))|پیشنهاد\s*فروش|چطور\s*(?:بهش\s*)?بفروشم", RegexOptions.Compiled);
            // «به {طرف} چی … بفروشم»
            SuggestPartyBefore = new Regex(@"(?:^|\s)(?:به|برای)\s+(?<p>.+?)\s+(?:چی|چه|کدوم|کدام|چطور)", RegexOptions.Compiled);
            // «پیشنهاد فروش به {طرف}»
            SuggestPartyAfter = new Regex(@"پیشنهاد\s*فروش\s*(?:به|برای)?\s*(?<p>.+)$", RegexOptions.Compiled);
            OpportunityWords = new Regex(@"فرصت\s*(?:های|ها)?\s*(?:ی\s*)?فروش|به\s*(?:کی|کیا|کیها|کی\s*ها|چه\s*کسی|چه\s*کسانی|کدوم\s*مشتری|کدام\s*مشتری)(?:\s*ها)?\s*(?:زنگ\s*بزنم|زنگ\s*بزنیم|پیام\s*بدم|پیام\s*بدیم|چی\s*بفروشم|چه\s*بفروشم|چی\s*بفروشیم|پیشنهاد)|(?:کی|کیا|چه\s*کسانی)\s*(?:رو|را)\s*(?:امروز\s*)?(?:پیگیری|تماس|زنگ)", RegexOptions.Compiled);
        }
    }
}
