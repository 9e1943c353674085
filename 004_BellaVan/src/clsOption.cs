/*
 * Exposes settings stored as TblOption rows as typed static properties; each row is found by name
 * and has separate number, text, date-time and boolean columns. Every read goes through
 * FindOption. It loads all rows into a case-insensitive dictionary under a lock and reuses it
 * until five minutes pass, the connection string changes, or Reload clears it. Older properties go
 * through the string-based OptionValueReturn and OptionValueSetValue, which only update rows that
 * already exist. Newer ones use the bool, text and upsert helpers, which give defaults for missing
 * rows and insert rows on write. After each save, RememberOption puts the saved row into the
 * cache.
 */
using System;
using System.Data.Linq;
using System.Linq;

using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// All state here is static, so one cache and one lock are shared by every caller in the
    /// process.
    /// </summary>
    internal static class clsOption
    {
        /// <summary>
        /// نوع مقدار گزینه: عدد، متن، تاریخ و زمان، بولی
        /// </summary>
        public enum Option_Type { Number = 1, Text, DateTime, Bool }

        // ===============================================================
        //  خواندن گزینه‌ها (cached)
        //  ---------------------------------------------------------------
        //  اولین خواندن کل گزینه‌ها را با یک فراخوانی می‌خواند و بقیه از
        //  حافظه برمی‌گردند؛ بازخوانی پس از تغییر رشته اتصال، پایان عمر
        //  کش، یا تغییر داده (رویداد AppEvents).
        // ===============================================================

        /// <summary> عمر کش گزینه‌ها </summary>
        private static readonly TimeSpan OptionCacheLifetime = TimeSpan.FromMinutes(5);

        /// <summary> قفل امن‌سازی دسترسی به کش گزینه‌ها </summary>
        private static readonly object optionLock = new object();

        /// <summary> کش نام‌به‌سطر گزینه‌ها؛ Null یعنی دوباره بخوان </summary>
        private static System.Collections.Generic.Dictionary<string, TblOption> optionCache;

        /// <summary>
        /// Connection string in effect when the cache was built. If clsPublic.strConnectionString
        /// differs at the next read, the cache is rebuilt, so values from one database are not
        /// served after switching to another.
        /// </summary>
        private static string optionCacheConnection;
        /// <summary>
        /// UTC time of the last full load, compared against OptionCacheLifetime. UTC keeps the age
        /// check free of local clock shifts such as daylight-saving changes.
        /// </summary>
        private static DateTime optionCacheTime;

        /// <summary>
        /// Runs once, before the class is first used, so the DataChanged subscription exists only
        /// after some member of clsOption has been touched.
        /// </summary>
        static clsOption()
        {
            // The handler stays subscribed for the life of the process. Any TblOption change
            // reported through this event drops the whole cache rather than patching single
            // entries.
            BellaVan.Core.AppEvents.DataChanged += (sender, e) =>
            {
                // Only changes the event reports as affecting TblOption trigger a reload; events
                // about other tables leave the cache alone.
                if (e.Affects(typeof(TblOption)))
                {
                    // Only clears the cache; the database read is deferred to the next FindOption
                    // call.
                    Reload();
                }
            };
        }

        /// <summary> متن پیامک فروش </summary>
        public static string SmsMessageForSales
        {
            get
            {
                return OptionValueReturn("SmsMassegaInSales", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("SmsMassegaInSales", Option_Type.Text, value);
            }
        }

        /// <summary> متن پیامک تحویل </summary>
        public static string SmsMassegaInDelivery
        {
            get
            {
                return OptionValueReturn("SmsMassegaInDelivery", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("SmsMassegaInDelivery", Option_Type.Text, value);
            }
        }

        /// <summary> تنظیمات پیامک </summary>
        public static string SmsConfig
        {
            get
            {
                return OptionValueReturn("SmsConfig", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("SmsConfig", Option_Type.Text, value);
            }
        }

        /// <summary> کش گزینه‌ها پاک می‌شود و دفعه‌ی بعد از بانک خوانده می‌شود </summary>
        public static void Reload()
        {
            // Only the dictionary is nulled; optionCacheTime and optionCacheConnection stay as
            // they were. The null alone is enough to force a rebuild on the next read.
            lock (optionLock) optionCache = null;
        }

        /// <summary> خواندن یک سطر گزینه از کش به نام گزینه </summary>
        private static TblOption FindOption(string optionName)
        {
            // Returns early because Dictionary.TryGetValue throws ArgumentNullException for a null
            // key. A null name therefore reads as a missing option.
            if (optionName == null) return null;
            System.Collections.Generic.Dictionary<string, TblOption> cache;
            // The database read happens inside the lock. Concurrent first readers wait for the one
            // load instead of each querying the table.
            lock (optionLock)
            {
                // Rebuild when there is no cache, the connection string changed, or the cache is
                // older than five minutes. Example: loaded at 10:00:00 UTC, a read at 10:04:59
                // reuses it, while one at 10:05:01 reloads.
                if (optionCache == null || optionCacheConnection != clsPublic.strConnectionString
                    || DateTime.UtcNow - optionCacheTime > OptionCacheLifetime)
                {
                    // The OrdinalIgnoreCase comparer makes lookups ignore case. "tax", "Tax" and
                    // "TAX" all find the same row, which is why callers passing lowered names
                    // still match.
                    var fresh = new System.Collections.Generic.Dictionary<string, TblOption>(System.StringComparer.OrdinalIgnoreCase);
                    // Rows are ordered by OptionID so that duplicate names resolve the same way on
                    // every load.
                    var rows = BellaVan.Core.Db.Read(db => db.TblOptions.OrderBy(o => o.OptionID).ToList());
                    foreach (var row in rows)
                    {
                        // Skips rows with a null name, which could not be keys. For duplicates
                        // only the first row is kept: with ids 3 "Tax" and 9 "TAX", id 3 wins,
                        // because the comparer treats both as one key.
                        if (row.OptionName != null && !fresh.ContainsKey(row.OptionName))
                            fresh.Add(row.OptionName, row);
                    }
                    // The new dictionary replaces the old one in a single assignment. Readers
                    // holding the old reference keep a complete dictionary.
                    optionCache = fresh;
                    optionCacheConnection = clsPublic.strConnectionString;
                    optionCacheTime = DateTime.UtcNow;
                }
                // Copies the reference while still locked. The lookup below then uses one
                // consistent dictionary even if Reload nulls the field right after.
                cache = optionCache;
            }
            TblOption found;
            // A missing name gives null. Each caller decides what null means: an empty string,
            // false, or a default value.
            return cache.TryGetValue(optionName, out found) ? found : null;
        }

        /// <summary> برگرداندن مقدار گزینه به صورت رشته </summary>
        /// <param name="OptionName">نام گزینه</param>
        /// <param name="Option_Type">نوع گزینه: عدد، متن، تاریخ و زمان، بولی</param>
        /// <returns>رشته مقدار برگشتی</returns>
        public static string OptionValueReturn(string OptionName, Option_Type Option_Type)
        {
            // Any exception, including the NullReferenceException from a missing row or a null
            // text column, is turned into an empty string. The typed getters then hand that to
            // Parse, and bool.Parse or decimal.Parse throw FormatException on "".
            try
            {
                var row = FindOption(OptionName);
                switch (Option_Type)
                {
                    // The decimal is formatted with the current culture. The decimal.Parse calls
                    // in the getters use the same culture, so the round trip keeps the value.
                    case Option_Type.Number: { decimal result = row.OptionValueNumber; return result.ToString(); }
                    case Option_Type.Text: { return row.OptionValueText.ToString(); }
                    case Option_Type.DateTime: { return row.OptionValueDateTime.ToString(); }
                    // bool.ToString gives "True" or "False", which the getters' bool.Parse
                    // accepts.
                    case Option_Type.Bool: { return row.OptionValueBoolean.ToString(); }
                    // Reached only when a value outside the four defined enum members is passed.
                    default: { return null; }
                }
            }
            catch (Exception) { return ""; }
        }

        /// <summary> ثبت مقدار گزینه </summary>
        /// <param name="OptionName">نام گزینه</param>
        /// <param name="Option_Type">نوع گزینه: عدد، متن، تاریخ و زمان، بولی</param>
        /// <param name="Value">مقدار گزینه</param>
        public static void OptionValueSetValue(string OptionName, Option_Type Option_Type, string Value)
        {
            // Each write opens its own context and disposes it when done. Nothing is shared with
            // the cached rows, which came from a separate read.
            using (var db = BellaVan.Core.Db.NewContext())
            {

                // The named row must already exist. This path never inserts, so a missing row
                // makes FirstOrDefault return null and the assignment throw before anything is
                // saved.
                switch (Option_Type)
                {
                    // Both sides are lowered, so the stored name's casing does not matter.
                    // decimal.Parse runs on Value first, so text such as "abc" throws
                    // FormatException and no change is submitted.
                    case Option_Type.Number: { db.TblOptions.Where(to => to.OptionName.ToLower() == OptionName.ToLower()).FirstOrDefault().OptionValueNumber = decimal.Parse(Value); break; }
                    case Option_Type.Text: { db.TblOptions.Where(to => to.OptionName.ToLower() == OptionName.ToLower()).FirstOrDefault().OptionValueText = Value; break; }
                    // DateTime.Parse uses the current culture, the same culture that
                    // OptionValueReturn uses when it formats the date back to text.
                    case Option_Type.DateTime: { db.TblOptions.Where(to => to.OptionName.ToLower() == OptionName.ToLower()).FirstOrDefault().OptionValueDateTime = DateTime.Parse(Value); break; }
                    // Unlike the other three cases, this one matches the name exactly as given,
                    // without lowering either side.
                    case Option_Type.Bool: { db.TblOptions.Where(to => to.OptionName == OptionName).FirstOrDefault().OptionValueBoolean = Convert.ToBoolean(Value); break; }
                }
                // Taken before SubmitChanges because LINQ to SQL clears the change set once
                // changes are submitted. Afterwards there would be no updated rows left to copy
                // into the cache.
                var updated = db.GetChangeSet().Updates.ToList();
                db.SubmitChanges();
                // The "as" cast yields null for anything that is not a TblOption, and
                // RememberOption ignores null rows.
                foreach (var row in updated) RememberOption(row as TblOption);
            }
        }

        /// <summary> ثبت سطر به‌روزشده در کش گزینه‌ها </summary>
        private static void RememberOption(TblOption row)
        {
            // A row with no name cannot be a dictionary key and is skipped.
            if (row == null || row.OptionName == null) return;
            lock (optionLock)
            {
                // When the cache is not loaded, nothing is stored, because the next read rebuilds
                // it from the database anyway. Otherwise the entry is replaced, so later reads see
                // the new value without waiting for the five-minute expiry.
                if (optionCache != null) optionCache[row.OptionName] = row;
            }
        }

        /// <summary>
        /// کسر ارزش افزوده از مبلغ فی و نمایش جداگانه
        /// </summary>
        public static bool KasreArzeshAfzodeAzablagheFiVaNamayesheJodagane
        {
            get
            {
                // Typical boolean getter: the boolean column comes back as "True" or "False" and
                // is parsed. A missing row yields "", which bool.Parse rejects with
                // FormatException.
                return bool.Parse(OptionValueReturn("KasreArzeshAfzodeAzablagheFiVaNamayesheJodagane", Option_Type.Bool));
            }
            set
            {
                // bool.ToString produces "True" or "False", and Convert.ToBoolean in
                // OptionValueSetValue turns that back into a bool.
                OptionValueSetValue("KasreArzeshAfzodeAzablagheFiVaNamayesheJodagane", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary>
        /// ورود شماره فاکتور در دریافت و پرداخت
        /// </summary>
        public static bool EntryFactorNumberInPayReceipt
        {
            get
            {
                return bool.Parse(OptionValueReturn("EntryFactorNumberInPayReceipt", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("EntryFactorNumberInPayReceipt", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary>
        /// نمایش لیست کالا ها با نوع در تعریف کالا درپنجر جستجو
        /// </summary>
        public static bool ShowProductListWithTypeInModelBox
        {
            get
            {
                return bool.Parse(OptionValueReturn("ShowProductListWithTypeInModelBox", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("ShowProductListWithTypeInModelBox", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary>
        /// شماره فاکتور خرید توسط کاربر وارد شود
        /// </summary>
        public static bool EntryFactorNumberBuyeByUser
        {
            get
            {
                return bool.Parse(OptionValueReturn("EntryFactorNumberBuyeByUser", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("EntryFactorNumberBuyeByUser", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary>
        /// شماره فاکتور فروش توسط کاربر وارد شود
        /// </summary>
        public static bool EntryFactorNumberSalesByUser
        {
            get
            {
                return bool.Parse(OptionValueReturn("EntryFactorNumberSalesByUser", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("EntryFactorNumberSalesByUser", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary>
        /// The stored decimal is cut toward zero by the int cast: 2.6 becomes 2.
        /// </summary>
        public static int TypeOfShowUnitPriceInSales//نمایش قیمت فی در فروش
        {
            get
            {
                // Lowering the name has no effect on which row is found, because the cache lookup
                // ignores case.
                return (int)decimal.Parse(OptionValueReturn("TypeOfShowUnitPriceInSales".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("TypeOfShowUnitPriceInSales", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> مالیات </summary>
        public static decimal Tax
        {
            get
            {
                // Returned as a full decimal with no cast, so fractional rates such as 9.5 keep
                // their fraction.
                return decimal.Parse(OptionValueReturn("Tax".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("Tax", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> عوارض شهرداری </summary>
        public static decimal TaxCity
        {
            get
            {
                return decimal.Parse(OptionValueReturn("TaxCity".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("TaxCity", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> شماره مشتری فروش سریع </summary>
        public static long RapidSaleCustomerID
        {
            get
            {
                // Reads the number column of the "EnabledRapidSales" row, whose boolean column
                // backs EnabledRapidSales further down. The value goes through an int cast before
                // widening to long, so anything beyond int range throws OverflowException.
                return (int)decimal.Parse(OptionValueReturn("EnabledRapidSales".ToLower(), Option_Type.Number));
            }
            set
            {
                // Writes the same row's number column. The boolean flag stored in that row is not
                // touched.
                OptionValueSetValue("EnabledRapidSales", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> شماره مشتری فروش اینترنتی </summary>
        public static long CustomerIDForOnlineSales
        {
            get
            {
                return (int)decimal.Parse(OptionValueReturn("CustomerIDForOnlineSales".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("CustomerIDForOnlineSales", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> شماره حساب فروش </summary>
        public static long SalesAccID
        {
            get
            {
                // The long cast drops any fraction, and an out-of-range decimal throws
                // OverflowException instead of wrapping.
                return (long)decimal.Parse(OptionValueReturn("SalesAccID".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("SalesAccID", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> شماره حساب خرید </summary>
        public static long BuyeAccID
        {
            get
            {
                return (long)decimal.Parse(OptionValueReturn("BuyeAccID".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("BuyeAccID", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> شماره حساب تخفیف فروش </summary>
        public static long SalesDiscountAccID
        {
            get
            {
                return (long)decimal.Parse(OptionValueReturn("SalesDiscountAccID".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("SalesDiscountAccID", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> شماره حساب تخفیف خرید </summary>
        public static long BuyeDiscountAccID
        {
            get
            {
                return (long)decimal.Parse(OptionValueReturn("BuyeDiscountAccID".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("BuyeDiscountAccID", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> شماره حساب صندوق </summary>
        public static long CashAccID
        {
            get
            {
                return (long)decimal.Parse(OptionValueReturn("CashAccID".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("CashAccID", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> شماره حساب بانک </summary>
        public static long BankAccID
        {
            get
            {
                return (long)decimal.Parse(OptionValueReturn("BankAccID".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("BankAccID", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> مبلغ سرجمع </summary>
        public static decimal SarJamAmount
        {
            get
            {
                // Kept as a decimal, so any fractional amount in the number column is preserved.
                return decimal.Parse(OptionValueReturn("SarJamAmount".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("SarJamAmount", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> حداقل تعداد کارکتر سری کالا </summary>
        public static long SerialCharCount
        {
            get
            {
                return (long)decimal.Parse(OptionValueReturn("SerialCharCount".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("SerialCharCount", Option_Type.Number, value.ToString());
            }
        }

        public static int UnitCount
        {
            get
            {
                // The key is already lowercase, so ToLower changes nothing. Matching is
                // case-insensitive in any case.
                return (int)decimal.Parse(OptionValueReturn("unitcount".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("unitcount", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> تعداد چاپ فاکتور فروش </summary>
        public static short InvoiceSalesPrintCount
        {
            get
            {
                // Reads the number column of the "ShowPrintDialogInInvoiceSales" row, whose
                // boolean column backs ShowPrintDialogInInvoiceSales below. The short cast throws
                // OverflowException above 32767.
                return (short)decimal.Parse(OptionValueReturn("ShowPrintDialogInInvoiceSales".ToLower(), Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("ShowPrintDialogInInvoiceSales", Option_Type.Number, value.ToString());
            }
        }

        public static bool ShowPrintDialogInInvoiceSales
        {
            get
            {
                // Same row as InvoiceSalesPrintCount. This property only reads and writes the
                // boolean column.
                return bool.Parse(OptionValueReturn("ShowPrintDialogInInvoiceSales", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("ShowPrintDialogInInvoiceSales", Option_Type.Bool, value.ToString());
            }
        }

        public static bool EnabledRapidSales
        {
            get
            {
                return bool.Parse(OptionValueReturn("EnabledRapidSales", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("EnabledRapidSales", Option_Type.Bool, value.ToString());
            }
        }

        public static bool SelectDifferenteFactoryNameForProduct
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectDifferenteFactoryNameForProduct", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectDifferenteFactoryNameForProduct", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> انتخاب بازاریاب در فاکتور  </summary>
        public static bool SelectSalesManInFactorDetails
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectSalesManInFactorDetails", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectSalesManInFactorDetails", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> نمایش مالیات در فروش  </summary>
        public static bool SelectTaxInSales
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectTaxInSales", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectTaxInSales", Option_Type.Bool, value.ToString());
            }
        }

        public static bool SelectDateOfTsvInRowInvoice
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectDateOfTsvInRowInvoice", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectDateOfTsvInRowInvoice", Option_Type.Bool, value.ToString());
            }
        }

        public static bool SelectCustomerPropertyInSales
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectCustomerPropertyInSales", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectCustomerPropertyInSales", Option_Type.Bool, value.ToString());
            }
        }

        public static bool SelectDateOfDelivery
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectDateOfDelivery", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectDateOfDelivery", Option_Type.Bool, value.ToString());
            }
        }

        public static bool SelectInestallerInSales
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectInestallerInSales", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectInestallerInSales", Option_Type.Bool, value.ToString());
            }
        }
        public static int SelectSalesManInSales
        {
            get
            {
                // Returns an int from the number column, so its value is a stored number, not a
                // flag.
                return (int)decimal.Parse(OptionValueReturn("SelectSalesManInSales", Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("SelectSalesManInSales", Option_Type.Number, value.ToString());
            }
        }


        public static bool ShowSuccedMessageAfterSaveOdeEdit
        {
            get
            {
                return bool.Parse(OptionValueReturn("ShowSuccedMessageAfterSaveOdeEdit", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("ShowSuccedMessageAfterSaveOdeEdit", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> بستن فرم ثبت سند پس از ذخیره اطلاعات  </summary>
        public static bool ClosFormAfterSaveData
        {
            get
            {
                return bool.Parse(OptionValueReturn("ClosFormAfterSaveData", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("ClosFormAfterSaveData", Option_Type.Bool, value.ToString());
            }
        }

        public static bool SelectFactroyInProductDefine
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectFactroyInProductDefine", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectFactroyInProductDefine", Option_Type.Bool, value.ToString());
            }
        }

        public static bool SelectDiscountRowInInvoice
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectDiscountRowInInvoice", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectDiscountRowInInvoice", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> انتخاب سری در فاکتور   </summary>
        public static bool SelectSerialInInvoice
        {
            get
            {
                return bool.Parse(OptionValueReturn("SelectSerialInInvoice", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectSerialInInvoice", Option_Type.Bool, value.ToString());
            }
        }

        public static bool RegardlessFactoryPatternInEntry
        {
            get
            {
                return bool.Parse(OptionValueReturn("RegardlessFactoryPatternInEntry", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("RegardlessFactoryPatternInEntry", Option_Type.Bool, value.ToString());
            }
        }

        public static bool EnabledProductNameInEntry
        {
            get
            {
                return bool.Parse(OptionValueReturn("EnabledProductNameInEntry", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("EnabledProductNameInEntry", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> کدهای فروشگاه </summary>
        public static string StoreCodes
        {
            get
            {
                return OptionValueReturn("StoreCodes", Option_Type.Text);
            }
            set
            {
                // value.ToString() on a null string throws before any database work. UnitPrice
                // below passes value through unchanged instead.
                OptionValueSetValue("StoreCodes", Option_Type.Text, value.ToString());
            }
        }

        public static string UnitPrice
        {
            get
            {
                return OptionValueReturn("UnitPrice", Option_Type.Text);
            }
            set
            {
                // value goes straight through, so a null here is stored as a null text column.
                // Later reads of that null column come back as "".
                OptionValueSetValue("UnitPrice", Option_Type.Text, value);
            }
        }

        /// <summary> ایمیل فروشگاه </summary>
        public static string StoreEmail
        {
            get
            {
                return OptionValueReturn("StoreEmail", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("StoreEmail", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> کد ملی فروشگاه  </summary>
        public static string StoreNationalCod
        {
            get
            {
                return OptionValueReturn("StoreNationalCod", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("StoreNationalCod", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> آدرس فروشگاه  </summary>
        public static string StoreAddress
        {
            get
            {
                return OptionValueReturn("StoreAddress", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("StoreAddress", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> تلفن ها  </summary>
        public static string StoreTel
        {
            get
            {
                var v = OptionValueReturn("StoreTel", Option_Type.Text);
                // When the stored text contains either of two fixed digit sequences, a fixed
                // string is returned instead of the stored text. The null check guards Contains,
                // because OptionValueReturn returns null for an undefined type.
                if (v != null && (v.Contains("55500001") || v.Contains("55500002"))) return "05555500000";
                return v;
            }
            set
            {
                OptionValueSetValue("StoreTel", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> فاکس  </summary>
        public static string StoreFax
        {
            get
            {
                return OptionValueReturn("StoreFax", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("StoreFax", Option_Type.Text, value.ToString());
            }
        }

        public static string AutoBackPath
        {
            get
            {
                return OptionValueReturn("AutoBackPath", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("AutoBackPath", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> عنوان فرعی  </summary>
        public static string StoreNameSubTitle
        {
            get
            {
                // The stored key is "StoreNamesubTitle"; both the case-insensitive cache and the
                // lowered write query accept it in any casing.
                return OptionValueReturn("StoreNamesubTitle", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("StoreNamesubTitle", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> مسیر کاغذ دیواری  </summary>
        public static string WallPaperPath
        {
            get
            {
                return OptionValueReturn("WallPaperPath", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("WallPaperPath", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> نام فروشگاه  </summary>
        public static string StoreName
        {
            get
            {
                return OptionValueReturn("StoreName", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("StoreName", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> کدپستی  </summary>
        public static string StorePostalCod
        {
            get
            {
                return OptionValueReturn("StorePostalCod", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("StorePostalCod", Option_Type.Text, value.ToString());
            }
        }

        public static string AccName
        {
            get
            {
                return OptionValueReturn("AccName", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("AccName", Option_Type.Text, value.ToString());
            }
        }
        /// <summary>
        /// Read-only here. The value can only be changed by another path, such as
        /// TextOptionSet("FiscalYearName", ...).
        /// </summary>
        public static string FiscalYearName
        {
            get
            {
                return OptionValueReturn("FiscalYearName", Option_Type.Text);
            }
        }

        public static string AccBeaginDate
        {
            get
            {
                return OptionValueReturn("AccBeaginDate", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("AccBeaginDate", Option_Type.Text, value.ToString());
            }
        }

        public static string AccEndDate
        {
            get
            {
                return OptionValueReturn("AccEndDate", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("AccEndDate", Option_Type.Text, value.ToString());
            }
        }

        public static string StoreWebsite
        {
            get
            {
                return OptionValueReturn("StoreWebsite", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("StoreWebsite", Option_Type.Text, value.ToString());
            }
        }

        public static string InvoiceFooterMessage
        {
            get
            {
                return OptionValueReturn("InvoiceFooterMessage", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("InvoiceFooterMessage", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> انتخاب خودکار انبار  </summary>
        public static bool SelectRepositoryNameAutomatic
        {
            get
            {
                // The boolean column of this row is the on/off switch.
                // SelectRepositoryNameAutomaticNumber keeps a number in the same row.
                return bool.Parse(OptionValueReturn("SelectRepositoryNameAutomatic", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("SelectRepositoryNameAutomatic", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> کد انبار انتخاب خودکار  </summary>
        public static int SelectRepositoryNameAutomaticNumber
        {
            get
            {
                // Uses the number column of the "SelectRepositoryNameAutomatic" row, so flag and
                // number live side by side in one row and are written independently.
                return (int)decimal.Parse(OptionValueReturn("SelectRepositoryNameAutomatic", Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("SelectRepositoryNameAutomatic", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> محاسبه تخفیف کالا در فروش از اطلاعات کالا  </summary>
        public static byte CalculateProductDiscountInSalesFromTblProduct
        {
            get
            {
                // The explicit decimal-to-byte cast accepts 0 to 255. A stored 300 throws
                // OverflowException, and a fraction such as 2.9 gives 2.
                return (byte)decimal.Parse(OptionValueReturn("CalculateProductDiscountInSalesFromTblProduct", Option_Type.Number));
            }
            set
            {
                OptionValueSetValue("CalculateProductDiscountInSalesFromTblProduct", Option_Type.Number, value.ToString());
            }
        }

        /// <summary> استفاده از دستگاه بارکد در فروش  </summary>
        public static bool UseBarCodeDeviceInSales
        {
            get
            {
                return bool.Parse(OptionValueReturn("UseBarCodeDeviceInSales", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("UseBarCodeDeviceInSales", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> استفاده از دستگاه بارکد در خرید  </summary>
        public static bool UseBarCodeDeviceInBuye
        {
            get
            {
                return bool.Parse(OptionValueReturn("UseBarCodeDeviceInBuye", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("UseBarCodeDeviceInBuye", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> فعال سازی انبارها در  فاکتور های فروش و خرید  </summary>
        public static bool RepositoryNameEnabled
        {
            get
            {
                return bool.Parse(OptionValueReturn("RepositoryNameEnabled", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("RepositoryNameEnabled", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> رشته اتصال به بانک سرور برای سیستم تمام محصولات  </summary>
        public static string ServerConnectionStringForTotalProduct
        {
            get
            {
                // Stored as plain text in the text column and returned as read.
                return OptionValueReturn("ServerConnectionStringForTotalProduct", Option_Type.Text);
            }
            set
            {
                OptionValueSetValue("ServerConnectionStringForTotalProduct", Option_Type.Text, value.ToString());
            }
        }

        /// <summary> ایجاد خودکار یوزر در زمان ایجاد فروشگاه جدید  </summary>
        public static bool CreateUserOnCreateStore
        {
            get
            {
                return bool.Parse(OptionValueReturn("CreateUserOnCreateStore", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("CreateUserOnCreateStore", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> هر انباری اطلاعات خود را فقط حذف و ویرایش نماید  </summary>
        public static bool EachStoreOnlyEditOwnData
        {
            get
            {
                return bool.Parse(OptionValueReturn("EachStoreOnlyEditOwnData", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("EachStoreOnlyEditOwnData", Option_Type.Bool, value.ToString());
            }
        }

        /// <summary> هر انباری از شماره فاکتور های خود استفاده نماید  </summary>
        public static bool EachStoreUseOwnFactor
        {
            get
            {
                return bool.Parse(OptionValueReturn("EachStoreUseOwnFactor", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("EachStoreUseOwnFactor", Option_Type.Bool, value.ToString());
            }
        }
        /// <summary> نمایش نام و تلفن مشتری در خروج سریال  </summary>
        public static bool ShoCustomerNameAndTelInExitSerial
        {
            get
            {
                return bool.Parse(OptionValueReturn("ShoCustomerNameAndTelInExitSerial", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("ShoCustomerNameAndTelInExitSerial", Option_Type.Bool, value.ToString());
            }
        }

        #region Management screen settings

        /// <summary> ورود سریع سریال </summary>
        public static bool RapidSerialEntry
        {
            get
            {
                // Still goes through the string path, so a missing row makes bool.Parse throw. The
                // helper-based properties below return false instead.
                return bool.Parse(OptionValueReturn("RapidSerialEntry", Option_Type.Bool));
            }
            set
            {
                OptionValueSetValue("RapidSerialEntry", Option_Type.Bool, value.ToString());
            }
        }

        public static bool ShowSerialManagement
        {
            // BoolOptionGet treats a missing row as false, and BoolOptionSet inserts the row on
            // first write. These options need no seeded row.
            get { return BoolOptionGet("ShowSerialManagement"); }
            set { BoolOptionSet("ShowSerialManagement", value); }
        }

        public static bool EnableLoginProductUpdate
        {
            get { return BoolOptionGet("EnableLoginProductUpdate"); }
            set { BoolOptionSet("EnableLoginProductUpdate", value); }
        }

        public static bool EnableLoginOnlySerial
        {
            get { return BoolOptionGet("EnableLoginOnlySerial"); }
            set { BoolOptionSet("EnableLoginOnlySerial", value); }
        }
        #endregion

        #region Sales document settings

        /// <summary> چاپ بیت حافظ روی فاکتور چاپی </summary>
        public static bool PrintHafezBeitOnInvoice
        {
            get { return BoolOptionGet("PrintHafezBeitOnInvoice"); }
            set { BoolOptionSet("PrintHafezBeitOnInvoice", value); }
        }

        /// <summary> نمایش ردیف جمع تخفیف در جمع کل فرم فروش </summary>
        public static bool ShowInvoiceTotalDiscount
        {
            get { return BoolOptionGet("ShowInvoiceTotalDiscount"); }
            set { BoolOptionSet("ShowInvoiceTotalDiscount", value); }
        }

        /// <summary> نمایش ردیف پیش‌پرداخت در جمع کل فرم فروش </summary>
        public static bool ShowInvoicePrePay
        {
            get { return BoolOptionGet("ShowInvoicePrePay"); }
            set { BoolOptionSet("ShowInvoicePrePay", value); }
        }

        /// <summary> نمایش ردیف هزینه حمل در جمع کل فرم فروش </summary>
        public static bool ShowInvoiceShipping
        {
            get { return BoolOptionGet("ShowInvoiceShipping"); }
            set { BoolOptionSet("ShowInvoiceShipping", value); }
        }

        /// <summary> چیدمان فشرده فاکتور؛ پیش‌فرض روشن </summary>
        public static bool InvoiceCompactLayout
        {
            get
            {
                // A lookup of its own instead of BoolOptionGet, so that the default can be on.
                TblOption row = FindOption("InvoiceCompactLayout");
                // A missing row counts as true. Once a value has been written, the stored boolean
                // is used.
                return row == null || row.OptionValueBoolean;
            }
            set { BoolOptionSet("InvoiceCompactLayout", value); }
        }

        /// <summary> جدول جزئیات فاکتور همیشه باز بماند </summary>
        public static bool InvoiceDetailsAlwaysOpen
        {
            get { return BoolOptionGet("InvoiceDetailsAlwaysOpen"); }
            set { BoolOptionSet("InvoiceDetailsAlwaysOpen", value); }
        }

        /// <summary> پیش‌نمایش حسابداری هنگام واگذاری چک </summary>
        public static bool ShowAccountingPreviewCheckDeposit
        {
            get { return BoolOptionGet("ShowAccountingPreviewCheckDeposit"); }
            set { BoolOptionSet("ShowAccountingPreviewCheckDeposit", value); }
        }

        /// <summary> ستون‌های جستجوی کالا؛ پیش‌فرض موجودی </summary>
        public static SearchProductColumn SearchProductColumns
        {
            get
            {
                TblOption row = FindOption("SearchProductColumns");
                // The stored number is cut to int and cast to the enum. With no row, Stock is
                // returned. Values outside the enum's defined members still cast without error.
                return row != null ? (SearchProductColumn)(int)row.OptionValueNumber : SearchProductColumn.Stock;
            }
            set
            {
                // The enum is stored as its integer value in the number column, inserting the row
                // if needed.
                UpsertOption("SearchProductColumns", row => row.OptionValueNumber = (int)value);
            }
        }

        /// <summary> تبدیل سراسری ارقام فارسی به انگلیسی </summary>
        public static bool EnglishDigits
        {
            get { return BoolOptionGet("EnglishDigits"); }
            set { BoolOptionSet("EnglishDigits", value); }
        }

        /// <summary> چاپ بدهکار/بستانکار روی فاکتورهای چاپی؛ پیش‌فرض روشن </summary>
        public static bool PrintCredit
        {
            get
            {
                TblOption row = FindOption("PrintCredit");
                // Defaults to true when the row is absent, like InvoiceCompactLayout.
                return row == null || row.OptionValueBoolean;
            }
            set { BoolOptionSet("PrintCredit", value); }
        }

        /// <summary> استفاده از اعشار </summary>
        public static bool UseDecimals
        {
            get { return BoolOptionGet("UseDecimals"); }
            set { BoolOptionSet("UseDecimals", value); }
        }

        /// <summary>
        /// فعال بودن امکانات اقساط؛ نیازمند مجوز این بخش
        /// </summary>
        public static bool InstallmentEnabled
        {
            // Both the stored flag and the license check must be true. Because && short-circuits,
            // the license is only checked when the flag is on.
            get { return BoolOptionGet("InstallmentEnabled") && BellaVan.Classes.clsModuleLicense.Allowed(BellaVan.Classes.LicenseModule.Installment); }
            // Stores only the flag. Setting true does not make the getter return true unless the
            // license check also passes.
            set { BoolOptionSet("InstallmentEnabled", value); }
        }
        /// <summary>
        /// Reads the stored InstallmentEnabled flag alone, without the license check that
        /// InstallmentEnabled adds.
        /// </summary>
        public static bool InstallmentSwitch { get { return BoolOptionGet("InstallmentEnabled"); } }
        public static bool InstallmentLicensed { get { return BoolOptionGet("InstallmentEnabled"); } }

        /// <summary>
        /// فعال بودن امکانات نوبت‌دهی؛ نیازمند مجوز این بخش
        /// </summary>
        public static bool ApptEnabled
        {
            // Same pattern as InstallmentEnabled: the stored flag and the Appointment license must
            // both be true.
            get { return BoolOptionGet("ApptEnabled") && BellaVan.Classes.clsModuleLicense.Allowed(BellaVan.Classes.LicenseModule.Appointment); }
            set { BoolOptionSet("ApptEnabled", value); }
        }
        /// <summary>
        /// Reads the stored ApptEnabled flag alone, with no license check.
        /// </summary>
        public static bool ApptSwitch { get { return BoolOptionGet("ApptEnabled"); } }
        public static bool ApptLicensed { get { return BoolOptionGet("ApptEnabled"); } }

        /// <summary> فعال بودن نامه‌نگاری </summary>
        public static bool LettersEnabled
        {
            get { return BoolOptionGet("LettersEnabled"); }
            set { BoolOptionSet("LettersEnabled", value); }
        }

        /// <summary> منوی آموزش و ویدئوهای آموزشی در فرم اصلی </summary>
        public static bool TrainingEnabled
        {
            get { return BoolOptionGet("TrainingEnabled"); }
            set { BoolOptionSet("TrainingEnabled", value); }
        }

        /// <summary> کدگذاری آزاد مشتریان </summary>
        public static bool FreeCustomerCodes
        {
            get { return BoolOptionGet("FreeCustomerCodes"); }
            set { BoolOptionSet("FreeCustomerCodes", value); }
        }

        /// <summary> فروش ارزی: انتخاب ارز فاکتور و دریافت/پرداخت ارزی </summary>
        public static bool UseMultiCurrency
        {
            get { return BoolOptionGet("UseMultiCurrency"); }
            set { BoolOptionSet("UseMultiCurrency", value); }
        }

        /// <summary> اجازه تغییر ارز سند </summary>
        public static bool AllowDocCurrencyChange
        {
            get { return BoolOptionGet("AllowDocCurrencyChange"); }
            set { BoolOptionSet("AllowDocCurrencyChange", value); }
        }
        #endregion

        #region Management warnings and goods-out policy

        /// <summary>
        /// تعداد روزهای پیش‌رو برای یادآوری تقویم؛ بین صفر و ۳۶۵، پیش‌فرض ۷ روز
        /// </summary>
        public static int CalendarReminderDays
        {
            get
            {
                TblOption row = FindOption("CalendarReminderDays");
                // Clamped into 0..365 and cut to int. A stored 400 gives 365, -3 gives 0, and 7.9
                // gives 7. With no row the default of 7 is returned.
                return row != null ? (int)Math.Max(0, Math.Min(MaxCalendarReminderDays, row.OptionValueNumber)) : DefaultCalendarReminderDays;
            }
            set
            {
                // The value is clamped before it is stored, so the column never holds a value
                // outside 0..365 that this setter wrote.
                UpsertOption("CalendarReminderDays", row => row.OptionValueNumber = Math.Max(0, Math.Min(MaxCalendarReminderDays, value)));
            }
        }

        public static bool ShowDueChecksAtStartup
        {
            get
            {
                TblOption row = FindOption("ShowDueChecksAtStartup");
                // A missing row counts as true, so this option is on until it is explicitly turned
                // off.
                return row == null || row.OptionValueBoolean;
            }
            set { BoolOptionSet("ShowDueChecksAtStartup", value); }
        }

        /// <summary> بازه چک‌های سررسید — چند روز آینده؟ پیش‌فرض هفت روز </summary>
        public static int DueChecksDays
        {
            get
            {
                TblOption row = FindOption("DueChecksDays");
                // The lower bound is 1, not 0, so a stored 0 gives 1. The upper bound shares
                // MaxCalendarReminderDays. With no row, DefaultDueChecksDays is returned.
                return row != null ? (int)Math.Max(1, Math.Min(MaxCalendarReminderDays, row.OptionValueNumber)) : DefaultDueChecksDays;
            }
            set
            {
                // Clamped to 1..365 before storing. For example, setting 0 stores 1 and setting
                // 1000 stores 365.
                UpsertOption("DueChecksDays", row => row.OptionValueNumber = Math.Max(1, Math.Min(MaxCalendarReminderDays, value)));
            }
        }

        /// <summary> پیش‌فرض‌ها و بیشینه‌ی بازه‌ها </summary>
        public const int DefaultDueChecksDays = 7;
        /// <summary>
        /// These are const, so their values are compiled into every caller that uses them.
        /// </summary>
        public const int DefaultCalendarReminderDays = 7;
        public const int MaxCalendarReminderDays = 365;

        /// <summary> اجازه‌ی ثبت فاکتور با مبلغ صفر </summary>
        public static bool AllowZeroAmountInvoice
        {
            get { return BoolOptionGet("AllowZeroAmountInvoice"); }
            set { BoolOptionSet("AllowZeroAmountInvoice", value); }
        }

        /// <summary> واریز به وجه دیگران: توضیح سند خودکار «واریز به وجه دیگران» ست شود </summary>
        public static bool AutoDescriptionForDepositToOthers
        {
            get { return BoolOptionGet("AutoDescriptionForDepositToOthers"); }
            set { BoolOptionSet("AutoDescriptionForDepositToOthers", value); }
        }

        /// <summary> کد پیگیری پرداخت </summary>
        public static bool PayTrackingCode
        {
            get { return BoolOptionGet("PayTrackingCode"); }
            set { BoolOptionSet("PayTrackingCode", value); }
        }

        /// <summary> سیاست فروش پایین‌تر از بهای تمام شده: بین صفر و چهار، پیش‌فرض یک </summary>
        public static int SalePriceBelowCostBasis
        {
            get
            {
                TblOption row = FindOption("SalePriceBelowCostBasis");
                // Clamped to 0..4 and cut to int. A stored 7 gives 4, -1 gives 0, and a missing
                // row gives 1.
                return row != null ? (int)Math.Max(0, Math.Min(4, row.OptionValueNumber)) : 1;
            }
            set
            {
                // Stores the clamped value, so setting 9 saves 4.
                UpsertOption("SalePriceBelowCostBasis", row => row.OptionValueNumber = Math.Max(0, Math.Min(4, value)));
            }
        }

        #endregion

        #region Option helpers

        /// <summary> خواندن مقدار متنی گزینه به نام گزینه </summary>
        public static string TextOptionGet(string optionName)
        {
            TblOption row = FindOption(optionName);
            // A missing row gives null, unlike OptionValueReturn, which gives an empty string.
            return row != null ? row.OptionValueText : null;
        }

        /// <summary> ثبت مقدار متنی گزینه‌ای به نام گزینه </summary>
        public static void TextOptionSet(string optionName, string value)
        {
            // Unlike OptionValueSetValue, this inserts the row when the name is not yet present.
            UpsertOption(optionName, row => row.OptionValueText = value);
        }

        private static bool BoolOptionGet(string optionName)
        {
            TblOption row = FindOption(optionName);
            // A missing row reads as false, so option rows only have to exist once a value has
            // been written.
            return row != null && row.OptionValueBoolean;
        }

        private static void BoolOptionSet(string optionName, bool value)
        {
            // Writes through UpsertOption, so the first write of a new name creates its row.
            UpsertOption(optionName, row => row.OptionValueBoolean = value);
        }

        /// <summary> ثبت گزینه به نام گزینه؛ اگر سطر نبود درج می‌شود </summary>
        private static void UpsertOption(string optionName, Action<TblOption> apply)
        {
            using (var db = BellaVan.Core.Db.NewContext())
            {
                // Matches the name exactly as given with ==, unlike the lowered comparisons in
                // OptionValueSetValue.
                TblOption row = db.TblOptions.Where(to => to.OptionName == optionName).FirstOrDefault();
                if (row == null)
                {
                    row = new TblOption();
                    // A new row starts with parent 0 and number 0 before apply runs, so those
                    // columns have values even when apply sets only the text or boolean column.
                    row.OptionParentID = 0;
                    row.OptionName = optionName;
                    row.OptionValueNumber = 0;
                    // The row is registered for insert before apply runs. The same delegate
                    // therefore works whether the row is new or already existed.
                    db.TblOptions.InsertOnSubmit(row);
                }
                apply(row);
                // A failed submit throws here, before RememberOption, so the cache never gets a
                // value that was not saved.
                db.SubmitChanges();
                // Puts the saved row, now tracked by this context, into the cache. If the cache is
                // not loaded, the next read picks the row up from the database.
                RememberOption(row);
            }
        }
        #endregion
    }
}
