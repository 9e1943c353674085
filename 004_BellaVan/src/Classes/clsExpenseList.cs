/*
 * Totals posted ledger amounts over a date range for a chosen set of customer accounts: those of
 * type 2 plus those whose group value is 7 or 8, minus the ids in purchaseSide. Build and ByDay
 * use the same filters and signs: documents with any line on account 90 are skipped whole, lines
 * debiting 99 against 89 are skipped, debits add and credits subtract. Build first lays out empty
 * buckets, then Post adds each signed amount to the account's item and to the bucket BucketOf
 * finds, then rounds and computes each share. ByDay instead keeps unrounded per-day, per-account
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

//--------------------------------------------------------------------------------------
// List of Expenses over a date range: per-account totals with their share of the whole,
// and the same amounts spread over day or month buckets.
//--------------------------------------------------------------------------------------
namespace BellaVan.Classes
{
	public static class clsExpenseList
	{
		/// <summary> Below this many days the range is spread over days, not months. </summary>
		private const int DailyMaxDays = 62;

		private static readonly System.Globalization.PersianCalendar Pc = new System.Globalization.PersianCalendar();

		/// <summary>
		/// Code and name kept per account id so Post can fill a new ExpenseItem without another
		/// query.
		/// </summary>
		private class ExpenseAccount { public long Code; public string Name; }

		public static ExpenseListResult Build(DateTime dateFrom, DateTime dateTo)
		{
			var start = dateFrom.Date;
			// Exclusive upper bound, so postings carrying a time on the last day still count:
			// dateTo at the 10th 15:00 gives a bound of the 11th 00:00.
			var toExclusive = dateTo.Date.AddDays(1);

			const long lngClosing = 90;

			const long lngSkipCreditorID = 89;
			const long lngSkipDebitID = 99;

			var purchaseSide = new HashSet<long> { lngSkipDebitID, 19, 100 };

			const byte bytExist = 1;

			var result = new ExpenseListResult { From = start, To = dateTo.Date, Daily = (dateTo.Date - start).Days < DailyMaxDays };
			// Buckets must exist before any Post, because Post only adds to buckets and never
			// creates them.
			BuildBuckets(result);

			var items = new Dictionary<long, ExpenseItem>();

			using (var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
			{
				// ObjectTrackingEnabled = false: this is a read only.
				db.ObjectTrackingEnabled = false;

				var groups = new clsFinancialStatements().AccountGroups(db);
				// groups maps a group id to its value; only ids valued 7 or 8 are kept.
				var groupIds = groups.Where(g => (g.Value == 7 || g.Value == 8) && !purchaseSide.Contains(g.Key)).Select(g => g.Key).ToList();

				// purchaseSide is applied again after ToList because a type-2 account can carry
				// one of those ids; ToDictionary throws if a CustomerID repeats.
				var accounts = db.TblCustomers
					.Where(c => c.CustomerAccType == 2 || groupIds.Contains(c.CustomerID))
					.Select(c => new { c.CustomerID, c.CustomerCod, c.CustomerName })
					.ToList()
					.Where(c => !purchaseSide.Contains(c.CustomerID))
					.ToDictionary(c => c.CustomerID, c => new ExpenseAccount { Code = c.CustomerCod, Name = c.CustomerName });

				// Collects the document ids, not the lines, so every line of a document that
				// touches account 90 is dropped.
				var skipDetails = new HashSet<long>(db.TblAccountDetails.Where(d => d.DebitID == lngClosing || d.CreditorID == lngClosing).Select(d => d.AccountID));

				// Only documents with Recycle equal to 1 and a date in [start, toExclusive) are
				// read.
				var rows = db.TblAccountDetails.Join(db.TblAccounts, tad => tad.AccountID, ta => ta.AccountID,
						(tad, ta) => new { tad, ta })
					.Where(h => h.ta.Recycle == bytExist && h.ta.AccountDate >= start && h.ta.AccountDate < toExclusive)
					.Select(h => new { h.ta.AccountID, h.ta.AccountDate, h.tad.Debit, h.tad.Creditor, h.tad.DebitID, h.tad.CreditorID })
					.ToList();

				// Each side of a row is its own candidate, signed so that a debit adds
				// and a credit removes.
				foreach (var r in rows)
				{
					if (skipDetails.Contains(r.AccountID)) continue;
					if (r.DebitID == lngSkipDebitID && r.CreditorID == lngSkipCreditorID) continue;

					// A debit of 500 to a listed account and a credit of 500 from an unlisted one
					// adds +500 once, because Post ignores ids missing from accounts.
					if (r.Debit > 0) Post(result, items, accounts, r.DebitID, r.AccountDate, r.Debit);
					if (r.Creditor > 0) Post(result, items, accounts, r.CreditorID, r.AccountDate, -r.Creditor);
				}

				// Rounding comes after all sums, so fractions add up before being cut to whole
				// units.
				foreach (var i in items.Values) i.Amount = Math.Round(i.Amount, 0);

				// Accounts whose debits and credits cancel to zero are left out; ties in amount
				// are ordered by name.
				result.Items.AddRange(items.Values.Where(i => i.Amount != 0).OrderByDescending(i => i.Amount).ThenBy(i => i.Name));
			}

			// Buckets are rounded on their own, so their sum can differ by a unit or so from the
			// item totals.
			foreach (var b in result.Buckets) b.Amount = Math.Round(b.Amount, 0);

			var total = result.Total;
			// Share is a percentage: 250 of a total of 1000 gives 25; with a zero total every
			// Share keeps its default and no division happens.
			if (total != 0) foreach (var i in result.Items) i.Share = i.Amount * 100m / total;

			return result;
		}

		/// <summary> Every account a posting moved, per day, signed. </summary>
		public static List<ExpenseDay> ByDay(DateTime dateFrom, DateTime dateTo)
		{
			var start = dateFrom.Date;
			var toExclusive = dateTo.Date.AddDays(1);

			const long lngClosing = 90;

			const long lngSkipCreditorID = 89;
			const long lngSkipDebitID = 99;

			var purchaseSide = new HashSet<long> { lngSkipDebitID, 19, 100 };

			const byte bytExist = 1;

			// One entry per calendar day and account, keyed by day ticks and account id.
			var map = new Dictionary<string, ExpenseDay>();

			using (var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
			{
				db.ObjectTrackingEnabled = false;

				var groups = new clsFinancialStatements().AccountGroups(db);
				var groupIds = groups.Where(g => (g.Value == 7 || g.Value == 8) && !purchaseSide.Contains(g.Key)).Select(g => g.Key).ToList();

				var accounts = db.TblCustomers
					.Where(c => c.CustomerAccType == 2 || groupIds.Contains(c.CustomerID))
					.Select(c => new { c.CustomerID, c.CustomerName })
					.ToList()
					.Where(c => !purchaseSide.Contains(c.CustomerID))
					.ToDictionary(c => c.CustomerID, c => (c.CustomerName ?? "").Trim());

				var skipDetails = new HashSet<long>(db.TblAccountDetails.Where(d => d.DebitID == lngClosing || d.CreditorID == lngClosing).Select(d => d.AccountID));

				var rows = db.TblAccountDetails.Join(db.TblAccounts, tad => tad.AccountID, ta => ta.AccountID,
						(tad, ta) => new { tad, ta })
					.Where(h => h.ta.Recycle == bytExist && h.ta.AccountDate >= start && h.ta.AccountDate < toExclusive)
					.Select(h => new { h.ta.AccountID, h.ta.AccountDate, h.tad.Debit, h.tad.Creditor, h.tad.DebitID, h.tad.CreditorID })
					.ToList();

				// Same rule as Build, so the per-day series and the summary figure cannot disagree.
				Action<long, DateTime, decimal> post = (accountId, date, signed) =>
				{
					if (!accounts.TryGetValue(accountId, out var name)) return;

					// A posting at 14:30 on a day for account 512 joins the same entry as one at
					// 09:00 that day, since only the date part goes into the key.
					var key = date.Date.Ticks + ":" + accountId;
					if (!map.TryGetValue(key, out var day)) map[key] = day = new ExpenseDay { Date = date.Date, AccountID = accountId, Name = name };
					day.Amount += signed;
					day.Count++;
				};

				foreach (var r in rows)
				{
					if (skipDetails.Contains(r.AccountID)) continue;
					if (r.DebitID == lngSkipDebitID && r.CreditorID == lngSkipCreditorID) continue;

					if (r.Debit > 0) post(r.DebitID, r.AccountDate, r.Debit);
					if (r.Creditor > 0) post(r.CreditorID, r.AccountDate, -r.Creditor);
				}
			}

			// Amounts here are left unrounded and zero nets are kept, unlike Build.
			return map.Values.ToList();
		}

		private static void Post(ExpenseListResult result, Dictionary<long, ExpenseItem> items, Dictionary<long, ExpenseAccount> accounts, long accountId, DateTime date, decimal signed)
		{
			// Sides on accounts outside the chosen set are dropped here, so callers can post both
			// sides of every row.
			if (!accounts.TryGetValue(accountId, out var account)) return;

			if (!items.TryGetValue(accountId, out var item)) { item = new ExpenseItem { AccountID = accountId, Code = account.Code, Name = account.Name }; items.Add(accountId, item); }
			item.Amount += signed; item.Count++;
			if (date > item.LastDate) item.LastDate = date;

			var bucket = BucketOf(result, date);
			// BucketOf returns null for a date outside the bucket range, and such an amount then
			// still counts in the item.
			if (bucket != null) bucket.Amount += signed;
		}

		//--------------------------------------------------------------------------------------
		// Buckets span the whole range, empty ones included, so the chart does not jump when a
		// month has nothing in it.
		//--------------------------------------------------------------------------------------
		private static void BuildBuckets(ExpenseListResult result)
		{
			if (result.Daily)
			{
				// One bucket per calendar day, so BucketOf() can index by the day offset.
				for (var d = result.From; d <= result.To; d = d.AddDays(1))
					result.Buckets.Add(new ExpenseBucket { Start = d, End = d, Label = Pc.GetDayOfMonth(d).ToString(CultureInfo.InvariantCulture), Title = clsPublic.ConvertEnglishDateToPersianDate(d) });
				return;
			}

			// Months are numbered as year*12+month so a range across a Persian new year compares
			// in order.
			var lastMonth = Pc.GetYear(result.To) * 12 + Pc.GetMonth(result.To);

			{
				var y = Pc.GetYear(result.From);
				var m = Pc.GetMonth(result.From);
				while (y * 12 + m <= lastMonth)
				{
					result.Buckets.Add(new ExpenseBucket
					{
						Start = new DateTime(y, m, 1, Pc),
						End = new DateTime(y, m, Pc.GetDaysInMonth(y, m), Pc),
						Label = clsIncomeExpenseSummary.MonthName(m) + (m == 1 ? " " + y : ""),
						Title = clsIncomeExpenseSummary.MonthName(m) + " " + y
					});
					// After month 12 the count wraps to month 1 of the next year.
					if (++m > 12) { m = 1; y++; }
				}
			}
		}

		public static ExpenseBucket BucketOf(ExpenseListResult result, DateTime date)
		{
			date = date.Date;
			if (result.Daily)
			{
				// Daily buckets are laid out one per day from From, so the day offset is the
				// index: From on the 1st and a date on the 3rd give index 2.
				var index = (date - result.From).Days;
				return index >= 0 && index < result.Buckets.Count ? result.Buckets[index] : null;
			}
			// Monthly lookup is a linear search; since date is cut to midnight, comparing with
			// End, the last day of the month, still includes that whole day.
			return result.Buckets.FirstOrDefault(b => date >= b.Start && date <= b.End);
		}
	}
}
