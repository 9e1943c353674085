/*
 * Builds installment schedules from a set of terms and handles payments and late fees against
 * them. Build checks the inputs, takes or derives each due date (Persian calendar months or plain
 * days), and turns every date into months from the base date. It then computes total interest by
 * the chosen method: none, the Ras average, a flat term, a compounding bank annuity, or a user
 * formula read by the nested recursive-descent parser. SplitAmounts divides the total, and each
 * line gets its share of interest and balance; Rebalance redoes that split after hand edits.
 * Allocate spreads a payment over open items and Penalty prices lateness, and all calendar math
 * shares the one static PersianCalendar.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BellaVan.Classes
{
  /// <summary>موتور محاسبه اقساط (روش دلخواه و چند روش آماده)، تخصیص پرداخت‌ها و جریمه دیرکرد.</summary>
  public static class InstallmentCalc
  {
    // ====================================================================== روش‌های محاسبه
    /// <summary>راهنمای فرمول‌نویسی</summary>
    public const string FormulaHelp =
      "متغیرها: P یا مبلغ (مبلغ قابل تقسیط)، N یا تعداد، R یا نرخ (درصد سالانه)، r یا نرخ_ماهانه (R÷۱۲۰۰)، " +
      "M یا فاصله (ماه)، D یا مهلت (ماه تا قسط اول)، T یا مدت (ماه تا آخرین قسط)، Ras یا راس.   " +
      "عملگرها: + − × ÷ ^ و پرانتز؛ تابع‌ها: round، floor، ceil، min، max، pow، abs، sqrt.   " +
      "نمونه سود با راس: P*R*(N+1)/2400   " +
      "نمونه قسط بانکی (خروجی «مبلغ هر قسط»): P*r*(1+r)^N/((1+r)^N-1)";

    /// <summary>
    /// Maps a method to its display label; a value that matches no case gets an empty string.
    /// </summary>
    public static string MethodName(InstallmentMethod method)
    {
      switch (method)
      {
        case InstallmentMethod.NoInterest: return "بدون سود";
        case InstallmentMethod.WithRas: return "با راس";
        case InstallmentMethod.WithoutRas: return "بدون راس (سود ثابت)";
        case InstallmentMethod.Bank: return "روش بانکی";
        case InstallmentMethod.Formula: return "فرمول دلخواه";
      }
      return "";
    }

    /// <summary>
    /// Gives a one-sentence explanation per method for the UI; a value that matches no case gets an
    /// empty string.
    /// </summary>
    public static string MethodHint(InstallmentMethod method)
    {
      switch (method)
      {
        case InstallmentMethod.NoInterest:
          return "مانده بدون سود به تعداد اقساط تقسیم می‌شود.";
        case InstallmentMethod.WithRas:
          return "سود = مبلغ × نرخ ماهانه × راس (میانگین ماه‌های سررسید اقساط)؛ مثلاً ۱۲ قسط ماهانه: راس ۶٫۵ ماه.";
        case InstallmentMethod.WithoutRas:
          return "سود ثابت روی کل مبلغ تا آخرین قسط = مبلغ × نرخ ماهانه × مدت (ماه).";
        case InstallmentMethod.Bank:
          return "اقساط مساوی با سود مرکب ماهانه روی مانده بدهی (فرمول تسهیلات بانکی)؛ سهم سود اقساط اول بیشتر است.";
        case InstallmentMethod.Formula:
          return "فرمول خودتان با متغیرهای P (مبلغ)، N (تعداد)، R (نرخ سالانه٪)، r (نرخ ماهانه)، M (فاصله ماه)، D (مهلت قسط اول)، T (مدت)، Ras (راس).";
      }
      return "";
    }

    /// <summary>
    /// Any mode not matched by a case, whatever its value, falls through to the final label.
    /// </summary>
    public static string SurplusName(InstallmentSurplus mode)
    {
      switch (mode)
      {
        case InstallmentSurplus.NextInOrder: return "از قسط‌های بعدی (به ترتیب)";
        case InstallmentSurplus.LastBackward: return "از آخرین قسط (کوتاه شدن مدت)";
        case InstallmentSurplus.Spread: return "سرشکن روی همه اقساط باقیمانده";
      }
      return "هر بار پرسیده شود";
    }

    /// <summary>
    /// None, and any value not matched by a case, falls through to the final label.
    /// </summary>
    public static string PenaltyName(InstallmentPenalty mode)
    {
      switch (mode)
      {
        case InstallmentPenalty.MonthlyPercent: return "درصد ماهانه (روزشمار)";
        case InstallmentPenalty.DailyAmount: return "مبلغ ثابت برای هر روز";
        case InstallmentPenalty.OncePercent: return "درصد یک‌باره";
      }
      return "بدون جریمه";
    }

    // ====================================================================== تاریخ‌ها
    /// <summary>افزودن ماه شمسی (سال/ماه روی هم و برش روز به آخر ماه)</summary>
    public static DateTime AddPersianMonths(DateTime date, int months)
    {
      // The time of day is dropped, because the result is rebuilt from year, month and day at
      // midnight.
      int year = Pc.GetYear(date), month = Pc.GetMonth(date), day = Pc.GetDayOfMonth(date);
      // Year and month are folded into one month index so that adding months carries across years.
      // Example: month 11 of 1402 plus 3 gives idx 1402*12+10+3 = 16837, which is year 1403, month
      // 2.
      int idx = year * 12 + (month - 1) + months;
      int y = idx / 12, m = idx % 12 + 1;
      // The day is clamped to the target month's length, so day 31 of month 6 plus one month
      // becomes day 30 of month 7.
      int last = Pc.GetDaysInMonth(y, m);
      return Pc.ToDateTime(y, m, Math.Min(day, last), 0, 0, 0, 0);
    }

    /// <summary>فاصله دو تاریخ شمسی بر حسب ماه (از، تا) — کسر ماه جاری به نسبت روزها.</summary>
    public static double MonthsBetween(DateTime from, DateTime to)
    {
      // Both dates are cut to midnight so that the fractional part counts whole days only.
      from = from.Date;
      to = to.Date;
      // A reversed range gives the same magnitude with a negative sign.
      if (to < from) return -MonthsBetween(to, from);
      // This counts whole calendar-month steps and ignores the day of month, so it can overshoot
      // by one.
      int m = Pc.GetYear(to) * 12 + Pc.GetMonth(to) - (Pc.GetYear(from) * 12 + Pc.GetMonth(from));
      DateTime anchor = AddPersianMonths(from, m);
      // When the target's day of month comes before the start's day, the anchor lands past `to`,
      // so it steps back one month.
      while (anchor > to && m > 0)
      {
        m--;
        anchor = AddPersianMonths(from, m);
      }
      // Leftover days are divided by a nominal 30-day month. Example: from 1402/01/10 to
      // 1402/03/05, the anchor is 1402/02/10, which leaves 26 days, giving about 1.867 months.
      return m + (to - anchor).TotalDays / 30.0;
    }

    /// <summary>سررسید قسط k (۱-مبنا) به تقویم شمسی.</summary>
    public static DateTime DueOf(InstallmentTerms t, int no)
    {
      // The interval is clamped to at least 1, and installment 1 has step 0, so it falls exactly
      // on FirstDue. Example: interval 2 and no = 3 give a step of 4 units.
      int step = Math.Max(1, t.Interval) * (no - 1);
      return t.Unit == InstallmentUnit.Day
        ? t.FirstDue.Date.AddDays(step)
        : AddPersianMonths(t.FirstDue.Date, step);
    }

    /// <summary>ماه‌ها از مبنا تا سررسید — به روزشمار برای اقساط روزانه (۳۰ روز ≈ یک ماه).</summary>
    public static double MonthsFromBase(InstallmentTerms t, DateTime due)
    {
      // Day-based terms use a nominal 30-day month, while monthly terms use calendar months
      // through MonthsBetween.
      return t.Unit == InstallmentUnit.Day
        ? (due.Date - t.BaseDate.Date).TotalDays / 30.0
        : MonthsBetween(t.BaseDate, due);
    }

    /// <summary>فاصله بازه اقساط به ماه (در روزانه کسری می‌شود).</summary>
    public static double IntervalMonths(InstallmentTerms t)
    {
      // Example: an interval of 15 days gives 0.5 month.
      return t.Unit == InstallmentUnit.Day ? Math.Max(1, t.Interval) / 30.0 : Math.Max(1, t.Interval);
    }

    public static decimal Round(decimal value, int decimals)
    {
      // Decimals are clamped to 0–4, and a midpoint rounds away from zero, so Round(2.5, 0) is 3
      // and a negative decimals value acts like 0.
      return Math.Round(value, Math.Max(0, Math.Min(4, decimals)), MidpointRounding.AwayFromZero);
    }

    // ====================================================================== محاسبه برنامه
    public static InstallmentSchedule Build(InstallmentTerms t)
    {
      // This overload computes every due date from the terms.
      return Build(t, null);
    }

    /// <summary>
    /// محاسبه برنامه اقساط.
    /// اگر تاریخ‌های سررسید داده شود، هر قسطی که تاریخ دارد همان تاریخ را می‌گیرد و بقیه محاسبه می‌شوند.
    /// </summary>
    public static InstallmentSchedule Build(InstallmentTerms t, IList<DateTime> dueDates)
    {
      // Every validation failure returns early with only Error set and no lines added, so callers
      // must check Error before reading the schedule.
      var s = new InstallmentSchedule();
      if (t.Principal <= 0) { s.Error = "مبلغ قابل تقسیط صفر است (همه مبلغ فاکتور دریافت یا پیش‌پرداخت شده است)."; return s; }
      if (t.Count < 1 || t.Count > 600) { s.Error = "تعداد اقساط باید بین ۱ و ۶۰۰ باشد."; return s; }
      if (t.Interval < 1) { s.Error = "فاصله اقساط باید دست‌کم ۱ باشد."; return s; }
      if (t.AnnualRate < 0 || t.AnnualRate > 1000) { s.Error = "نرخ سود باید بین صفر و ۱۰۰۰ درصد باشد."; return s; }
      if (t.FirstDue.Date < t.BaseDate.Date) { s.Error = "سررسید قسط اول نمی‌تواند قبل از تاریخ تبدیل باشد."; return s; }

      int n = t.Count;
      // تاریخ سررسید هر قسط (ویرایش‌شده یا محاسبه‌شده)
      var dues = new List<DateTime>();
      // A supplied date is used by position; if the list is shorter than Count, the later
      // installments fall back to DueOf.
      for (int k = 1; k <= n; k++)
        dues.Add(dueDates != null && dueDates.Count >= k ? dueDates[k - 1].Date : DueOf(t, k));
      // Dates must be non-decreasing; two installments on the same day are allowed.
      for (int k = 1; k < n; k++)
        if (dues[k] < dues[k - 1]) { s.Error = string.Format("تاریخ سررسید قسط {0} قبل از قسط {1} است.", k + 1, k); return s; }

      // Each due date becomes months from the base date, and every interest method works from
      // these times.
      var kms = dues.Select(d => MonthsFromBase(t, d)).ToArray();
      // Ras is the mean of those times. Example: 12 monthly installments starting one month after
      // the base give months 1..12, so Ras is 6.5.
      s.RasMonths = kms.Average();
      s.TermMonths = kms[n - 1];
      // This is the monthly rate as a fraction, so 24% a year gives 0.02.
      double r = (double)t.AnnualRate / 1200.0;
      decimal principal = t.Principal;

      decimal interest;
      switch (t.Method)
      {
        case InstallmentMethod.NoInterest: interest = 0m; break;
        // Example: a principal of 1,000,000 at 24% with Ras 6.5 gives 1,000,000 × 0.02 × 6.5 =
        // 130,000.
        case InstallmentMethod.WithRas: interest = (decimal)((double)principal * r * s.RasMonths); break;
        // With a 12-month term, the same principal gives 1,000,000 × 0.02 × 12 = 240,000.
        case InstallmentMethod.WithoutRas: interest = (decimal)((double)principal * r * s.TermMonths); break;
        case InstallmentMethod.Bank: interest = BankInterest(principal, r, kms); break;
        case InstallmentMethod.Formula:
          string ferror;
          // The formula reads Ras and Term from s, so RasMonths and TermMonths must already be set
          // above.
          double fout = EvaluateFormula(t, s, out ferror);
          if (ferror != null) { s.Error = ferror; return s; }
          // This rejects non-finite results and keeps the value well inside decimal range before
          // the cast.
          if (double.IsNaN(fout) || double.IsInfinity(fout) || Math.Abs(fout) > 1e17)
          { s.Error = "نتیجه فرمول عدد معتبری نیست."; return s; }
          // When the formula yields one installment's amount, interest is that amount times N
          // minus the principal.
          interest = t.FormulaTarget == InstallmentFormulaTarget.Installment
            ? (decimal)fout * n - principal        // سود = مجموع اقساط منهای مبلغ
            : (decimal)fout;                        // سود کل
          break;
        default: interest = 0m; break;
      }

      // Interest is rounded before the sign check, and a formula can produce a negative value,
      // which is rejected.
      interest = Round(interest, t.Decimals);
      if (interest < 0) { s.Error = "سود محاسبه‌شده منفی است؛ نرخ یا فرمول را بررسی کنید."; return s; }

      s.TotalInterest = interest;
      s.Total = principal + interest;

      // SplitAmounts makes the amounts sum exactly to Total, so the final balance below ends at
      // zero.
      var amounts = SplitAmounts(s.Total, n, t.RoundTo, t.RemainderOnFirst, t.Decimals);
      // Typical is the regular amount, taken from the end that does not hold the odd remainder.
      s.Typical = n == 1 ? amounts[0] : amounts[t.RemainderOnFirst ? n - 1 : 0];

      // Bank terms with a positive rate get an amortizing split of interest per line; every other
      // case spreads interest in proportion to each amount.
      decimal[] interests = t.Method == InstallmentMethod.Bank && r > 0
        ? BankInterestParts(principal, r, kms, amounts, t.Decimals)
        : FlatInterestParts(interest, s.Total, amounts, t.Decimals);

      decimal balance = s.Total;
      for (int k = 0; k < n; k++)
      {
        // Balance is the amount still owed after this line is paid.
        balance -= amounts[k];
        s.Lines.Add(new ScheduleLine
        {
          No = k + 1,
          Due = dues[k],
          Amount = amounts[k],
          Interest = interests[k],
          Principal = amounts[k] - interests[k],
          Balance = balance,
        });
      }
      // The effective annual rate is worked out from the final rounded amounts and their due
      // times.
      s.EffectiveAnnualRate = EffectiveAnnual(principal, amounts, kms);
      return s;
    }

    /// <summary>
    /// بازتوزیع اختلاف رند روی اقساطی که دستی تغییر نداده‌اند؛ اگر همه دستی عوض شده باشند و جمع با کل برابر نباشد خطا برمی‌گرداند.
    /// </summary>
    public static string Rebalance(InstallmentSchedule s, int decimals)
    {
      // Returning null means success, and an absent or empty schedule is left as it is.
      if (s == null || s.Lines.Count == 0) return null;
      decimal edited = s.Lines.Where(l => l.Edited).Sum(l => l.Amount);
      var free = s.Lines.Where(l => !l.Edited).ToList();
      // With every line hand-edited, nothing can absorb a difference, so the edited sum must equal
      // Total exactly.
      if (free.Count == 0)
      {
        if (edited != s.Total)
          return "جمع اقساط (" + edited.ToString("#,0.####", CultureInfo.InvariantCulture) +
                 ") با کل بدهی برابر نیست؛ مبلغ دست‌کم یک قسط را دستی عوض نکنید تا اختلاف به آن برسد.";
      }
      else
      {
        // The gap between the target and the current free lines is split over the free lines with
        // no round-to step, and it may be negative. Example: with Total 1000, edited 400 and free
        // lines of 250 and 250, adjust is [50, 50].
        var adjust = SplitAmounts(s.Total - edited - free.Sum(l => l.Amount), free.Count, 0, false, decimals);
        // Every adjusted line is checked before any is changed, so a failure leaves all lines
        // untouched.
        for (int k = 0; k < free.Count; k++)
          if (free[k].Amount + adjust[k] < 0)
            return "جمع قسط‌هایی که دستی وارد کرده‌اید از کل بدهی بیشتر است.";
        for (int k = 0; k < free.Count; k++) free[k].Amount += adjust[k];
      }
      // سود و اصل و مانده باید سطر به سطر با مبالغ نهایی بازمحاسبه شوند
      decimal[] amounts = s.Lines.Select(l => l.Amount).ToArray();
      // Interest is always re-split in proportion to the final amounts, whichever method built the
      // schedule.
      decimal[] interests = FlatInterestParts(s.TotalInterest, s.Total, amounts, decimals);
      decimal balance = s.Total;
      for (int k = 0; k < s.Lines.Count; k++)
      {
        balance -= amounts[k];
        s.Lines[k].Interest = interests[k];
        s.Lines[k].Principal = amounts[k] - interests[k];
        s.Lines[k].Balance = balance;
      }
      return null;
    }

    /// <summary>سود کل در روش بانکی (اقساط مساوی با تنزیل هر قسط تا سررسیدش).</summary>
    private static decimal BankInterest(decimal principal, double r, double[] times)
    {
      // Solves the annuity equation P = A·Σ(1+r)^-t for the equal payment A, and interest is n·A −
      // P. Example: P = 1000, r = 0.01 and one payment at t = 1 give A = 1010, so interest is 10.
      if (r <= 0) return 0;
      double sum = times.Sum(t => Math.Pow(1 + r, -t));
      return (decimal)((double)principal / sum * times.Length) - principal;
    }

    /// <summary>سهم هر قسط از سود در روش بانکی: سود دوره × مانده بدهی قبل از آن قسط؛ آخرین قسط بقیه است.</summary>
    private static decimal[] BankInterestParts(decimal principal, double r, double[] times, decimal[] amounts, int decimals)
    {
      int n = amounts.Length;
      var parts = new decimal[n];
      decimal balance = principal;
      // The first period is measured from the base date, because prev starts at 0.
      double prev = 0;
      for (int k = 0; k < n; k++)
      {
        // The last line's principal is set to the remaining balance, so the principal parts sum
        // exactly to the principal.
        if (k == n - 1) { parts[k] = amounts[k] - balance; break; }
        // The period factor compounds over the gap between consecutive due times, and a negative
        // gap is clamped to zero.
        double v = Math.Pow(1 + r, Math.Max(0, times[k] - prev)) - 1;
        parts[k] = Round((decimal)((double)balance * v), decimals);
        // Only the principal part of the payment reduces the balance.
        balance -= amounts[k] - parts[k];
        prev = times[k];
      }
      return parts;
    }

    /// <summary>توزیع ثابت کل سود به زیر اقساط (آخرین قسط باقیمانده تا جمع دقیق بماند).</summary>
    private static decimal[] FlatInterestParts(decimal interest, decimal total, decimal[] amounts, int decimals)
    {
      int n = amounts.Length;
      var parts = new decimal[n];
      // Zero interest or zero total gives all-zero parts, which also avoids dividing by zero.
      if (interest == 0 || total == 0) return parts;
      decimal sum = 0;
      for (int k = 0; k < n - 1; k++)
      {
        // Example: interest 120, total 1120 and amount 280 give 280 × 120 / 1120 = 30.
        parts[k] = Round(amounts[k] * interest / total, decimals);
        sum += parts[k];
      }
      // The last part takes the rounding residue, so the parts sum exactly to the interest.
      parts[n - 1] = interest - sum;
      return parts;
    }

    /// <summary>
    /// تقسیم مبلغ کل بین n قسط.
    /// همه اقساط مضرب گرد (یا رند به تعداد اعشار) هستند و فقط قسط اول یا آخر باقیمانده را می‌گیرد.
    /// </summary>
    public static decimal[] SplitAmounts(decimal total, int n, decimal roundTo, bool remainderOnFirst, int decimals)
    {
      var result = new decimal[n];
      // A single installment takes the whole total.
      if (n == 1) { result[0] = total; return result; }

      decimal baseAmt = total / n;
      decimal core = 0;
      if (roundTo > 0)
      {
        // نزدیک‌ترین مضرب گرد که برای قسط باقیمانده مثبت بماند
        decimal up = Math.Ceiling(baseAmt / roundTo) * roundTo;
        decimal down = Math.Floor(baseAmt / roundTo) * roundTo;
        // When rounding up would leave the odd installment zero or negative, the rounded-down
        // multiple is used if it is positive.
        if (total - up * (n - 1) > 0) core = up;
        else if (down > 0) core = down;
      }
      // Without a usable step, the base is rounded to decimals: 333,333.33 with 0 decimals becomes
      // 333,333, and the odd installment becomes 333,334.
      if (core <= 0)
        core = Round(baseAmt, decimals);

      // The odd installment is first or last, depending on remainderOnFirst.
      int odd = remainderOnFirst ? 0 : n - 1;
      for (int k = 0; k < n; k++) result[k] = core;
      result[odd] = total - core * (n - 1);
      return result;
    }

    /// <summary>سود سالانه موثر مرکب — برای نمایش در قرارداد/فاکتور.</summary>
    private static double EffectiveAnnual(decimal principal, decimal[] amounts, double[] times)
    {
      double pv = (double)principal, paid = amounts.Sum(a => (double)a);
      // No interest paid (within a tiny tolerance) gives a rate of 0.
      if (pv <= 0 || paid <= pv + 0.0001) return 0;
      // f is the present value of all amounts at monthly rate x, and due times are floored at
      // 0.0001 month.
      Func<double, double> f = x =>
      {
        double sum = 0;
        for (int k = 0; k < amounts.Length; k++) sum += (double)amounts[k] / Math.Pow(1 + x, Math.Max(0.0001, times[k]));
        return sum;
      };
      double lo = 0, hi = 1;
      while (f(hi) > pv && hi < 64) hi *= 2;          // یافتن کران بالای نرخ ماهانه
      // 200 bisection steps narrow the bracket far below double precision.
      for (int i = 0; i < 200; i++)
      {
        double mid = (lo + hi) / 2;
        if (f(mid) > pv) lo = mid; else hi = mid;     // نرخ کمتر ⇒ ارزش فعلی بیشتر
      }
      double monthly = (lo + hi) / 2;
      // The monthly rate is compounded over 12 months and shown as a percent, so 1% a month gives
      // about 12.68%.
      return (Math.Pow(1 + monthly, 12) - 1) * 100;
    }

    // ====================================================================== فرمول دلخواه
    /// <summary>
    /// متغیرهای فرمول؛ هر مقدار با نام انگلیسی و نام فارسی (و در برخی، نام‌های دیگر) ثبت می‌شود.
    /// </summary>
    public static Dictionary<string, double> FormulaVariables(
      InstallmentTerms t, double rasMonths, double termMonths, double firstMonths)
    {
      double r = (double)t.AnnualRate / 1200.0;
      // Ordinal comparison keeps names case-sensitive, so r (monthly) and R (annual) stay
      // distinct.
      var vars = new Dictionary<string, double>(StringComparer.Ordinal);
      // The helper writes the same value under every listed name.
      Action<double, string[]> alias = (value, names) =>
      {
        foreach (var n in names) vars[n] = value;
      };
      alias((double)t.Principal, new[] { "P", "مبلغ" });
      alias(t.Count, new[] { "N", "n", "تعداد" });
      alias((double)t.AnnualRate, new[] { "R", "نرخ" });
      alias(r, new[] { "r", "نرخ_ماهانه" });
      // M is in months, so day-based intervals become fractions of a month.
      alias(IntervalMonths(t), new[] { "M", "فاصله" });
      alias(firstMonths, new[] { "D", "مهلت" });
      alias(termMonths, new[] { "T", "مدت" });
      alias(rasMonths, new[] { "Ras", "RAS", "راس" });
      return vars;
    }

    private static double EvaluateFormula(InstallmentTerms t, InstallmentSchedule s, out string error)
    {
      // D is the number of months from the base date to the first due date.
      double firstMonths = MonthsFromBase(t, t.FirstDue);
      var vars = FormulaVariables(t, s.RasMonths, s.TermMonths, firstMonths);
      return Evaluate(t.Formula, vars, out error);
    }

    /// <summary>ارزیابی فرمول دلخواه (شامل اعداد فارسی/عربی و متغیرهای فارسی).</summary>
    public static double Evaluate(string formula, IDictionary<string, double> variables, out string error)
    {
      error = null;
      // A blank formula is reported as an error and evaluates to 0.
      if (string.IsNullOrWhiteSpace(formula)) { error = "فرمول را وارد کنید."; return 0; }
      try
      {
        var p = new FormulaParser(Normalize(formula), variables);
        return p.Parse();
      }
      catch (FormatException ex)
      {
        error = "فرمول نادرست است: " + ex.Message;
        return 0;
      }
    }

    /// <summary>اعداد فارسی/عربی و عملگرهای فارسی (×، ÷، −) به انگلیسی تبدیل می‌شوند</summary>
    private static string Normalize(string text)
    {
      // Works character by character, so the output has the same length as the input and parser
      // positions still match the user's text.
      var sb = new StringBuilder(text.Length);
      foreach (char c in text)
      {
        if (c >= '\u06F0' && c <= '\u06F9') sb.Append((char)('0' + (c - '\u06F0')));      // ۰-۹
        else if (c >= '\u0660' && c <= '\u0669') sb.Append((char)('0' + (c - '\u0660')));  // ٠-٩
        else if (c == '×') sb.Append('*');
        else if (c == '÷') sb.Append('/');
        else if (c == '−' || c == '–') sb.Append('-');
        else if (c == '\u066B') sb.Append('.');                                            // ٫
        else if (c == '\u060C') sb.Append(',');                                            // ،
        else if (c == '\u200C') sb.Append('_');                                            // نیم‌فاصله ⇒ زیرخط
        else sb.Append(c);
      }
      return sb.ToString();
    }

    // ====================================================================== تخصیص پرداخت
    /// <summary>قسط باز (دارای مانده)</summary>
    public sealed class OpenItem
    {
      /// <summary>
      /// Id keys the allocation result, and No breaks ties between items due on the same date.
      /// </summary>
      public long Id;
      public int No;
      public DateTime Due;
      public decimal Remaining;
    }

    public sealed class Allocation
    {
      /// <summary>مبلغ مربوط به اقساط سررسیدشده</summary>
      public decimal DuePortion;
      /// <summary>مبلغ مازاد (جلوافتاده)</summary>
      public decimal Surplus;
      /// <summary>مبلغ تخصیص نیافته</summary>
      public decimal Unapplied;
      /// <summary>سهم هر قسط از این پرداخت (کلید = شناسه قسط)</summary>
      public Dictionary<long, decimal> Amounts = new Dictionary<long, decimal>();
    }

    /// <summary>
    /// تخصیص یک پرداخت به اقساط باز: اول اقساطی که این تاریخ سررسیدشده‌اند (قدیمی‌ترین اول)،
    /// مازاد طبق روش انتخابی (بعدی / از آخر / سرشکن).
    /// </summary>
    public static Allocation Allocate(IList<OpenItem> items, DateTime payDate, decimal amount, InstallmentSurplus mode, int decimals)
    {
      var a = new Allocation();
      // Only items with something still owed take part, oldest due date first.
      var open = items.Where(i => i.Remaining > 0).OrderBy(i => i.Due).ThenBy(i => i.No).ToList();
      // A non-positive payment returns an empty allocation.
      if (amount <= 0) return a;
      // With nothing open, the whole payment is left unapplied.
      if (open.Count == 0) { a.Unapplied = amount; return a; }

      var due = open.Where(i => i.Due.Date <= payDate.Date).ToList();
      // When nothing is due yet, the earliest open item is treated as due, so it is paid first.
      if (due.Count == 0) due.Add(open[0]);
      // DuePortion is the total still owed on the due items, not the part of this payment that
      // went to them.
      a.DuePortion = due.Sum(i => i.Remaining);

      // A working copy of what is owed, so the caller's items are never changed.
      var left = open.ToDictionary(i => i.Id, i => i.Remaining);
      decimal remain = amount;
      // ابتدا اقساط سررسیدشده
      foreach (var it in due)
      {
        if (remain <= 0) break;
        decimal take = Math.Min(remain, left[it.Id]);
        Give(a, left, it.Id, take);
        remain -= take;
      }
      // Surplus is what is left after the due items; it may be zero.
      a.Surplus = remain;
      if (remain <= 0) return a;

      // مازاد طبق روش انتخابی
      var operands = open.Where(i => left[i.Id] > 0).ToList();
      // Reversing the list makes the surplus fill from the last installment backward.
      if (mode == InstallmentSurplus.LastBackward) operands.Reverse();

      if (mode == InstallmentSurplus.Spread)
      {
        // The smallest unit: 2 decimals give 0.01, and 0 or fewer give 1.
        decimal step = decimals <= 0 ? 1 : (decimal)Math.Pow(10, -Math.Min(4, decimals));
        while (remain > 0)
        {
          var live = operands.Where(i => left[i.Id] > 0).ToList();
          if (live.Count == 0) break;
          // The equal share is floored to the unit. Example: 100 over 3 items with unit 1 gives 33
          // each and leaves 1; the next pass gives a share of 0.
          decimal share = Math.Floor(remain / live.Count / step) * step;
          // A remainder too small to split is handed out one item at a time from the last.
          if (share <= 0)
          {
            // باقیمانده ناچیز ⇒ یک‌به‌یک از آخر
            for (int k = live.Count - 1; k >= 0 && remain > 0; k--)
            {
              decimal take = Math.Min(remain, left[live[k].Id]);
              Give(a, left, live[k].Id, take);
              remain -= take;
            }
            break;
          }
          foreach (var it in live)
          {
            decimal take = Math.Min(share, left[it.Id]);
            Give(a, left, it.Id, take);
            remain -= take;
          }
        }
      }
      else
      {
        // Any mode other than Spread fills the items in list order until the money runs out.
        foreach (var it in operands)
        {
          if (remain <= 0) break;
          decimal take = Math.Min(remain, left[it.Id]);
          Give(a, left, it.Id, take);
          remain -= take;
        }
      }
      // Money is left unapplied only when every open item is fully paid.
      a.Unapplied = Math.Max(0, remain);
      return a;
    }

    /// <summary>
    /// Adds to the item's running share and lowers its working balance; a non-positive take is
    /// ignored.
    /// </summary>
    private static void Give(Allocation a, Dictionary<long, decimal> left, long id, decimal take)
    {
      if (take <= 0) return;
      decimal cur;
      a.Amounts.TryGetValue(id, out cur);
      a.Amounts[id] = cur + take;
      left[id] -= take;
    }

    // ====================================================================== جریمه دیرکرد
    /// <summary>
    /// جریمه دیرکرد یک قسط تا تاریخ مورد نظر.
    /// MonthlyPercent: درصد ماهانه روی مانده قسط (۳۰ روز ≈ یک ماه)؛ DailyAmount: مبلغ ثابت روزانه؛ OncePercent: یک‌باره.
    /// </summary>
    public static decimal Penalty(decimal remaining, DateTime due, DateTime asOf, InstallmentPenalty mode, decimal value, int graceDays, int decimals)
    {
      // Nothing owed, no penalty mode, or a non-positive rate gives no penalty.
      if (remaining <= 0 || mode == InstallmentPenalty.None || value <= 0) return 0;
      // Late days are counted after the grace period, and negative grace is treated as 0. Example:
      // 15 days past due with 5 days of grace gives 10.
      int late = (int)(asOf.Date - due.Date).TotalDays - Math.Max(0, graceDays);
      if (late <= 0) return 0;
      decimal pen;
      switch (mode)
      {
        // Example: 10,000,000 owed at 2% a month for 10 days gives 10,000,000 × 0.02 × 10 / 30 ≈
        // 66,666.67, before rounding.
        case InstallmentPenalty.MonthlyPercent: pen = remaining * value / 100 * late / 30; break;
        case InstallmentPenalty.DailyAmount: pen = value * late; break;
        // The one-time fee does not depend on the number of days, but it applies only after the
        // grace period.
        case InstallmentPenalty.OncePercent: pen = remaining * value / 100; break;
        default: pen = 0; break;
      }
      return Round(pen, decimals);
    }

    /// <summary>روزهای دیرکرد (مثبت) یا مانده تا سررسید (منفی)</summary>
    public static int DaysLate(DateTime due, DateTime asOf)
    {
      // No grace period is applied here.
      return (int)(asOf.Date - due.Date).TotalDays;
    }

    /// <summary>
    /// One PersianCalendar shared by all the date helpers.
    /// </summary>
    private static readonly PersianCalendar Pc = new PersianCalendar();

    // ------------------------------------------------------------------ پارسر فرمول
    private sealed class FormulaParser
    {
      /// <summary>
      /// A grammar read by recursive descent: Expr handles + and −, Term handles * / %, Power
      /// handles ^ (right-associative), Unary handles signs, and Primary handles numbers, names,
      /// calls and parentheses.
      /// </summary>
      private readonly string s;
      private readonly IDictionary<string, double> vars;
      /// <summary>
      /// The read cursor; each rule consumes input from here forward.
      /// </summary>
      private int pos;

      public FormulaParser(string text, IDictionary<string, double> variables)
      {
        s = text;
        vars = variables;
      }

      public double Parse()
      {
        double v = Expr();
        Skip();
        // Any text left after a complete expression is an error, reported at its 1-based position.
        if (pos < s.Length) throw new FormatException("نویسه اضافه «" + s[pos] + "» در جای " + (pos + 1));
        return v;
      }

      private void Skip()
      {
        while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
      }

      /// <summary>
      /// Skips whitespace, then consumes c only if it is next; otherwise the position stays past
      /// the whitespace.
      /// </summary>
      private bool Eat(char c)
      {
        Skip();
        if (pos < s.Length && s[pos] == c) { pos++; return true; }
        return false;
      }

      private double Expr()
      {
        double v = Term();
        while (true)
        {
          if (Eat('+')) v += Term();
          else if (Eat('-')) v -= Term();
          else break;
        }
        return v;
      }

      private double Term()
      {
        double v = Power();
        while (true)
        {
          if (Eat('*')) v *= Power();
          else if (Eat('/'))
          {
            double d = Power();
            // Only / checks for a zero divisor; % by zero gives NaN, which Build then rejects.
            if (d == 0) throw new FormatException("تقسیم بر صفر");
            v /= d;
          }
          else if (Eat('%')) v = v % Power();
          else break;
        }
        return v;
      }

      private double Power()
      {
        double v = Unary();
        // The exponent recurses into Power, so 2^3^2 is 2^9 = 512. The base comes from Unary, so
        // -2^2 is (-2)^2 = 4.
        if (Eat('^')) return Math.Pow(v, Power()); // راست‌شرکت
        return v;
      }

      private double Unary()
      {
        if (Eat('-')) return -Unary();
        if (Eat('+')) return Unary();
        return Primary();
      }

      private double Primary()
      {
        Skip();
        // The expression ended where an operand was expected.
        if (pos >= s.Length) throw new FormatException("فرمول ناتمام است");
        char c = s[pos];
        if (c == '(')
        {
          pos++;
          double v = Expr();
          if (!Eat(')')) throw new FormatException("پرانتز بسته نشده است");
          return v;
        }
        // Digits and dots are read greedily, so "1.2.3" fails TryParse, and exponent notation is
        // not supported.
        if (char.IsDigit(c) || c == '.')
        {
          int start = pos;
          while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.')) pos++;
          double num;
          if (!double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out num))
            throw new FormatException("عدد نادرست در جای " + (start + 1));
          return num;
        }
        // Names may contain letters (Persian letters included), digits and underscores.
        if (char.IsLetter(c) || c == '_')
        {
          int start = pos;
          while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '_')) pos++;
          string name = s.Substring(start, pos - start);
          double v;
          // A name followed by '(' is a function call; function names are matched
          // case-insensitively, unlike variables.
          if (Eat('('))
          {
            var args = new List<double>();
            if (!Eat(')'))
            {
              // Arguments are full expressions separated by commas.
              do { args.Add(Expr()); } while (Eat(','));
              if (!Eat(')')) throw new FormatException("پرانتز تابع " + name + " بسته نشده است");
            }
            return Call(name, args);
          }
          if (vars.TryGetValue(name, out v)) return v;
          throw new FormatException("متغیر ناشناخته «" + name + "»");
        }
        throw new FormatException("نویسه نامعتبر «" + c + "» در جای " + (pos + 1));
      }

      /// <summary>
      /// Each function checks its argument count; a wrong count breaks out to the error at the end.
      /// </summary>
      private static double Call(string name, List<double> a)
      {
        switch (name.ToLowerInvariant())
        {
          case "round":
            if (a.Count == 1) return Math.Round(a[0], MidpointRounding.AwayFromZero);
            // The second argument is the number of digits, so round(1234.567, 2) gives 1234.57 and
            // round(1234, -2) gives 1200.
            if (a.Count == 2) { double k = Math.Pow(10, a[1]); return Math.Round(a[0] * k, MidpointRounding.AwayFromZero) / k; }
            break;
          case "floor": if (a.Count == 1) return Math.Floor(a[0]); break;
          case "ceil": case "ceiling": if (a.Count == 1) return Math.Ceiling(a[0]); break;
          case "abs": if (a.Count == 1) return Math.Abs(a[0]); break;
          case "sqrt": if (a.Count == 1) return Math.Sqrt(a[0]); break;
          case "pow": if (a.Count == 2) return Math.Pow(a[0], a[1]); break;
          case "min": if (a.Count > 0) return a.Min(); break;
          case "max": if (a.Count > 0) return a.Max(); break;
          default: throw new FormatException("تابع ناشناخته «" + name + "»");
        }
        throw new FormatException("تعداد ورودی تابع " + name + " درست نیست");
      }
    }
  }
}
