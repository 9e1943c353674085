/*
 * Computes sales suggestions for all customers in the background and keeps one result in a static
 * cache, keyed by connection string and day. It then shows that result as a filterable report
 * list. Compute starts at most one background run at a time, and Cached returns the stored list
 * only for the same key and while it is younger than MaxAge. Recompute swaps one customer's entry
 * into the cached list after an edit and keeps the priority order. Show fills the form from a
 * fresh cache, or else starts a load when the form opens, and passes progress and results back to
 * the UI thread with BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Forms_Report;

namespace BellaVan.Crm
{
    /// <summary>
    /// فرصت‌های فروش همه مشتریان: پیشنهاد فروش هر مشتری یک‌جا در پس‌زمینه محاسبه و در حافظه نگه داشته می‌شود.
    /// </summary>
    public static class CrmOpportunities
    {
        /// <summary>
        /// Guards cache, cacheKey, cachedAt and running. The background task writes the three cache
        /// fields together under it, so a reader never sees a list paired with another key or time.
        /// </summary>
        static readonly object cacheLock = new object();
        static List<CustomerSuggestions> cache;
        static string cacheKey;
        static DateTime cachedAt;

        /// <summary>حداکثر عمر نتیجه محاسبه‌شده در حافظه.</summary>
        public static readonly TimeSpan MaxAge = TimeSpan.FromMinutes(30);

        /// <summary>
        /// The order here fixes the filter mapping in Show: filter entries from index 2 read this
        /// array at sel - 2.
        /// </summary>
        static readonly SuggestKind[] FilterKinds = { SuggestKind.Replenish, SuggestKind.WinBack, SuggestKind.CrossSell, SuggestKind.UpSell, SuggestKind.Clearance };

        /// <summary>محاسبه شروع‌شده و هنوز تمام نشده.</summary>
        static Task<List<CustomerSuggestions>> running;

        /// <summary>
        /// A different database or another calendar day gives a different key and so misses the
        /// cache. The day is written as eight invariant-culture digits, so the key does not depend
        /// on the user's culture settings.
        /// </summary>
        static string KeyFor(DateTime today)
        {
            return clsPublic.strConnectionString + "|" + today.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>نتیجه محاسبه امروز (تازه نباشد null).</summary>
        public static List<CustomerSuggestions> Cached(DateTime today)
        {
            // A result is fresh only if its key matches and it is younger than MaxAge. For
            // example, one cached 29 minutes ago is returned, and one cached 30 minutes ago gives
            // null.
            lock (cacheLock)
                return cache != null && cacheKey == KeyFor(today) && DateTime.Now - cachedAt < MaxAge ? cache : null;
        }

        /// <summary>
        /// محاسبه همه مشتریان در پس‌زمینه. اگر همین الان در حال محاسبه است همان را برمی‌گرداند
        /// (کاربر دوبار دکمه را بزند یا فرم دوباره باز شود فاکتورها دوبار خوانده نمی‌شود).
        /// <paramref name="force"/> نتیجه حافظه را نادیده می‌گیرد.
        /// </summary>
        public static Task<List<CustomerSuggestions>> Compute(DateTime today, bool force, Action<string> progress)
        {
            string key;
            lock (cacheLock)
            {
                // Cached takes cacheLock again on the same thread; C# locks are reentrant, so this
                // does not block.
                if (!force)
                {
                    List<CustomerSuggestions> hit = Cached(today);
                    if (hit != null)
                        return Task.FromResult(hit);
                }
                // This check runs even when force is true. Pressing recompute during a run joins
                // the current task instead of starting a second one, and only the progress
                // delegate of the call that started it receives updates.
                if (running != null && !running.IsCompleted)
                    return running;
                // The key is captured when the run starts, so the result is stored under the
                // connection string and day it was computed for.
                key = KeyFor(today);
                running = Task.Run(() =>
                {
                    // The long computation runs outside the lock, so Cached, Recompute and
                    // ContactableCount are not blocked while it works.
                    List<CustomerSuggestions> list = CrmSuggest.ForAll(today, progress);
                    // If ForAll throws, this block is never reached: the old cache stays and the
                    // exception faults the returned task.
                    lock (cacheLock)
                    {
                        cache = list;
                        cacheKey = key;
                        cachedAt = DateTime.Now;
                    }
                    return list;
                });
                return running;
            }
        }

        /// <summary>محاسبه دوباره یک مشتری و همگام شدن حافظه.</summary>
        public static CustomerSuggestions Recompute(long customerId, DateTime today)
        {
            // The customer is computed before the lock is taken, so the lock is held only while
            // the list is swapped.
            CustomerSuggestions fresh = CrmSuggest.For(customerId, today);
            lock (cacheLock)
            {
                // Merges only into a cache with the same key. cachedAt is not updated, so the
                // merged list still expires with the original run; with no matching cache, the
                // fresh result is only returned.
                if (cache != null && cacheKey == KeyFor(today))  // همگام سازی با حافظه.
                {
                    // Builds a new list instead of changing cache, so a list already handed out by
                    // Cached keeps its contents. A customer whose fresh result has no items drops
                    // out of the list.
                    List<CustomerSuggestions> kept = cache.Where(c => c.CustomerId != customerId).ToList();
                    if (fresh.Items.Count > 0)
                        kept.Add(fresh);
                    cache = kept.OrderByDescending(CrmSuggest.Priority).ToList();
                }
            }
            return fresh;
        }

        /// <summary>تعداد مشتریان قابل تماس در نتیجه حافظه امروز (وگرنه null: هنوز محاسبه نشده).</summary>
        public static int? ContactableCount(DateTime today)
        {
            List<CustomerSuggestions> list = Cached(today);
            if (list == null)
                return null;
            // Counts customers who are contactable and whose account the current user may use.
            return list.Count(c => c.Contactable && AccessCheck.CurrentUser.CanUseAccount(c.CustomerId));
        }

        /// <summary>ردیف‌های فهرست: هر پیشنهاد یک سطر.</summary>
        static List<OpportunityRow> Rows(IEnumerable<CustomerSuggestions> list)
        {
            AccessCheck access = AccessCheck.CurrentUser;
            // Customers with no suggestions are skipped, and each remaining suggestion becomes a
            // row. A customer with three suggestions yields three rows, and only the row for
            // Items[0] has IsTop set.
            return list.Where(c => c.Items.Count > 0 && access.CanUseAccount(c.CustomerId))
                .SelectMany(c => c.Items.Select(s => new OpportunityRow(c, s)))
                .ToList();
        }

        /// <summary>فهرست فرصت‌های فروش همه مشتریان.</summary>
        public static void Show(IWin32Window owner)
        {
            DateTime today = clsDateInput.Today;
            // Shared by SummaryText, load and the progress callbacks. Every write to it happens on
            // the UI thread.
            string status = null;  // پیام محاسبه؛ null یعنی خلاصه شمارش‌ها.
            List<CustomerSuggestions> cached = Cached(today);
            // With a fresh cache the rows appear at once and LoadedAction is never set, so no
            // computation starts.
            frmReportList<OpportunityRow> frm = new frmReportList<OpportunityRow>("فرصت‌های فروش: به چه کسی، چه چیزی و چطور بفروشیم",
                cached != null ? Rows(cached) : new List<OpportunityRow>());
            frm.AddRowNumberColumn("ردیف", 55);
            frm.AddColumn("مشتری", "Customer", 150, null, false, true, false);
            frm.AddColumn("موبایل", "Mobile", 100, null, false, false, false);
            frm.AddColumn("گروه مشتری", "Segment", 85, null, false, false, false);
            frm.AddColumn("نوع پیشنهاد", "Kind", 100, null, false, false, true);
            frm.AddColumn("کالا", "Product", 140, null, false, true, false);
            frm.AddColumn("چرا", "Reason", 100, null, true, true, false);
            frm.AddColumn("فی پیشنهادی", "Price", 90, "#,0", false, false, false);
            frm.AddColumn("تخفیف تا", "DiscountText", 55, null, false, false, false);
            frm.AddColumn("چطور بفروشم", "Approach", 210, null, false, true, false);
            frm.AddColumn("آخرین خرید", "LastPurchase", 80, null, false, false, false);
            frm.AddColumn("وضعیت", "Status", 100, null, false, false, false);
            frm.AddColumn("پرداخت", "Payment", 65, null, false, false, false);
            frm.SettingsKey = nameof(CrmOpportunities);
            frm.MarkKey = c => c.Source.CustomerId + "|" + c.Item.ProductId;

            // Filter indexes: 0 is top suggestions of contactable customers, 1 is top suggestions
            // of all customers, 2 to 6 are the kinds, and 7 is every row. For example, sel 4 gives
            // FilterKinds[2], CrossSell; sel 7 gives 7 - 2 = 5, which is not below 5, so every row
            // passes.
            List<string> items = new List<string> { "امروز قابل پیشنهاد", "همه مشتریان" };
            items.AddRange(FilterKinds.Select(CrmSuggest.Title));
            items.Add("همه پیشنهادها");
            // «امروز قابل پیشنهاد» پیش‌فرض: مشتری‌ای که نباید حالا پیشنهاد ساخت (مشتری منصرف/صبر) نمی‌آید.
            frm.SetFilter(items.ToArray(), (c, sel) =>
                sel == 0 ? c.IsTop && c.Source.Contactable
                : sel == 1 ? c.IsTop
                : sel - 2 < FilterKinds.Length ? c.Item.Kind == FilterKinds[sel - 2] : true, 0);
            // Rows of customers who cannot be contacted now are muted instead of coloured by kind.
            frm.RowColor = c => c.Source.Contactable ? ucSalesSuggest.KindColor(c.Item.Kind) : CheckFormKit.Muted;
            frm.SummaryText = list =>
            {
                // While a computation runs or after it fails, the status text replaces the counts.
                if (status != null)
                    return status;
                int customers = list.Select(c => c.Source.CustomerId).Distinct().Count();
                return $"مشتری: {customers.ToString("#,0")}    پیشنهاد: {list.Count.ToString("#,0")}    "
                     + $"خرید دوباره: {list.Count(c => c.Item.Kind == SuggestKind.Replenish).ToString("#,0")}    "
                     + $"برگرداندن مشتری: {list.Count(c => c.Item.Kind == SuggestKind.WinBack).ToString("#,0")}    "
                     + "(دابل‌کلیک: جزئیات)";
            };

            // Clears the rows and shows a status, then runs Compute. Progress and completion
            // return to the UI thread only while the form exists with a handle.
            // InvalidOperationException is caught for the case where the handle is destroyed
            // between that check and BeginInvoke.
            Action<bool> load = force =>
            {
                status = "در حال بررسی فاکتورهای همه مشتریان ...";
                frm.Reload(new List<OpportunityRow>());
                Compute(today, force, text =>
                {
                    if (frm.IsDisposed || !frm.IsHandleCreated)
                        return;
                    try { frm.BeginInvoke((Action)(() => { status = text; frm.Reload(new List<OpportunityRow>()); })); }
                    catch (InvalidOperationException) { }
                }).ContinueWith(t =>
                {
                    // The fault is logged before the form check, so it is recorded even after the
                    // form has closed.
                    if (t.IsFaulted)
                        clsErrorLog.Write(t.Exception.GetBaseException(), "فرصت‌های فروش");
                    if (frm.IsDisposed || !frm.IsHandleCreated)
                        return;
                    try { frm.BeginInvoke((Action)(() =>
                    {
                        // A null status restores the count summary in SummaryText.
                        status = t.IsFaulted ? "فرصت‌های فروش حساب نشد: " + t.Exception.GetBaseException().Message : null;
                        frm.Reload(t.IsFaulted ? new List<OpportunityRow>() : Rows(t.Result));
                    })); }
                    catch (InvalidOperationException) { }
                });
            };
            if (cached == null)
                frm.LoadedAction = () => load(false);

            // A failed Recompute is logged and the list still reloads from the cache. If the cache
            // has expired, Cached gives null and the rows stay as they are.
            Action<long> refreshCustomer = id =>   // همگام با نتیجه تازه یک مشتری در همین حافظه.
            {
                try { Recompute(id, today); } catch (Exception x) { clsErrorLog.Write(x, "محاسبه دوباره پیشنهاد فروش مشتری"); }
                List<CustomerSuggestions> now = Cached(today);
                if (now != null)
                    frm.Reload(Rows(now));
            };
            // The detail dialog opens on the row's product, and the customer is recomputed only if
            // the dialog reports a change.
            frm.RowAction = r =>
            {
                bool changed;
                using (frmSalesSuggest dlg = new frmSalesSuggest(r.Source, r.Item.ProductId))
                {
                    dlg.ShowDialog(frm);
                    changed = dlg.Changed;
                }
                if (changed)
                    refreshCustomer(r.Source.CustomerId);
            };
            frm.AddButton("ثبت پیشنهاد", (s, e) =>
            {
                OpportunityRow r = frm.CurrentItem;
                if (r != null && ucSalesSuggest.LogOffer(frm, r.Source, r.Item))
                    refreshCustomer(r.Source.CustomerId);
            });
            frm.AddButton("کپی متن پیام", (s, e) =>
            {
                OpportunityRow r = frm.CurrentItem;
                if (r != null)
                    ucSalesSuggest.CopyText(r.Item.Message);
            });
            // force skips the cache, but it still joins a computation that is already running.
            frm.AddButton("محاسبه دوباره", (s, e) => load(true));

            string[] headers = { "ردیف", "مشتری", "موبایل", "نوع پیشنهاد", "کالا", "چرا", "فی", "تخفیف تا", "چطور بفروشم", "وضعیت" };
            // Paired by position with headers, ten columns each; a price of 0 or less prints as
            // empty.
            float[] weights = { 0.4f, 1.4f, 1.1f, 1f, 1.4f, 2.8f, 0.9f, 0.6f, 2.4f, 1f };
            frm.PrintAction = (visible, n, preview) =>
                CrmPrint.Print("فرصت‌های فروش",
                    headers, weights,
                    visible.Select((r, i) => new[] { (i + 1).ToString(), r.Customer, r.Mobile, r.Kind, r.Product,
                        r.Reason, r.Price > 0 ? r.Price.ToString("#,0") : "", r.DiscountText, r.Approach, r.Status }).ToList(),
                    preview);
            frm.ShowDialog(owner);
        }

        /// <summary>ردیف فهرست: یک پیشنهاد فروش به یک مشتری.</summary>
        public class OpportunityRow
        {
            public CustomerSuggestions Source { get; private set; }
            public SalesSuggestion Item { get; private set; }
            public bool IsTop { get; private set; }
            public string Customer { get { return Source.Name; } }
            public string Mobile { get { return Source.Mobile; } }
            public string Segment { get { return Source.Segment + (Source.PriceSensitive ? "، حساس به قیمت" : ""); } }
            public string Kind { get { return Item.KindTitle; } }
            public string Product { get { return Item.ProductName; } }
            public string Reason { get { return Item.Reason; } }
            public decimal Price { get { return Item.Price; } }
            public string DiscountText { get { return Item.MaxDiscount > 0 ? Item.MaxDiscount.ToString(CultureInfo.InvariantCulture) + "٪" : ""; } }
            public string Approach { get { return Item.Approach; } }
            public string LastPurchase { get { return Source.LastPurchase.HasValue ? clsPublic.ConvertEnglishDateToPersianDate(Source.LastPurchase.Value) : ""; } }
            public string Status
            {
                get
                {
                    // A customer's refusal takes precedence over a waiting date.
                    if (Source.NoOffers)
                        return "انصراف مشتری";
                    if (Source.NextOfferDate.HasValue)
                        return "صبر تا " + clsPublic.ConvertEnglishDateToPersianDate(Source.NextOfferDate.Value);
                    return "قابل پیشنهاد";
                }
            }
            public string Payment { get { return Source.CashOnly ? "فقط نقدی" : ""; } }
            /// <summary>
            /// Math.Round here uses banker's rounding, so a score of 2.5 shows as 2 and 3.5 shows
            /// as 4.
            /// </summary>
            public int Score { get { return (int)Math.Round(Item.Score); } }

            public OpportunityRow(CustomerSuggestions source, SalesSuggestion item)
            {
                Source = source;
                Item = item;
                // Rows creates rows only for customers with at least one item, so Items[0] exists
                // here.
                IsTop = source.Items[0] == item;
            }
        }
    }
}
