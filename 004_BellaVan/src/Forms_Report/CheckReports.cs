/*
 * Builds a read-only check ledger report in which Run repeats a cycle of filter dialog, load, grid
 * list and optional print until the user stops. Load queries the original check rows and narrows
 * them in SQL by type, status and due or receive date, then applies the bank, account and person
 * text filters in memory. It then fetches the movement rows of those checks in chunks and reduces
 * them to the latest move, latest holder, latest bank movement and latest transfer date per check.
 * RowOf turns each check and those lookups into a CheckLedgerRow with display text for status and
 * location. Print pages the visible rows right to left, reusing the grid's row marks as colors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan.Forms_Report
{
    /// <summary>گزارش اسناد (دفتر چک) — فقط خواندنی</summary>
    public static class CheckReports
    {
        /// <summary>چک‌هایی که تا تاریخ داده‌شده سررسید دارند و هنوز تصفیه نشده‌اند</summary>
        public static List<CheckLedgerRow> LoadDue(DateTime untilDate)
        {
            // These codes equal Received, Deposited, OwnIssued and OwnBounced below, and the
            // bounced codes are added to them, so both customer and own checks still in play are
            // covered.
            var statuse = new List<int> { 1, 3, 8, 10 };
            statuse.AddRange(clsCheckOperation.BouncedStatuses);
            // BothTypes skips the check-type filter, OnlyStatuses takes precedence over the view's
            // statuses, and DueToDate bypasses parsing of the DueTo text, so this call needs no
            // filter dialog.
            return Load(new Criteria { BothTypes = true, OnlyStatuses = statuse.ToArray(), DueToDate = untilDate });
        }

        /// <summary>
        /// Status codes compared both against the check's current CheckStatus and against the
        /// RefrenceID of movement rows in Load.
        /// </summary>
        private const int Received = 1, Transferred = 2, Deposited = 3, Collected = 4;
        private const int ReturnedToOwner = 7, ReturnedToOther = 16;
        private const int OwnIssued = 8, OwnPassed = 9, OwnBounced = 10;

        /// <summary>
        /// Row colors in the list grid: bounced first, then collected or passed, then returned;
        /// RowColor applies them in that precedence.
        /// </summary>
        private static readonly Color BouncedColor = Color.FromArgb(185, 28, 28);
        private static readonly Color CollectedColor = Color.FromArgb(4, 120, 87);
        private static readonly Color SettledColor = Color.FromArgb(100, 116, 139);

        /// <summary>نمای اسناد پرداختی (چک‌های خودمان)</summary>
        public const int OwnView = 5;

        /// <summary>
        /// Indexed by Criteria.View, so the order must match ViewStatuses and OwnView: index 0 has
        /// no status filter and index 5 is the own-checks view.
        /// </summary>
        private static readonly string[] ViewNames =
        {
            "دفتر اسناد دریافتنی (همه چک‌های مشتری)",
            "اسناد دریافتی (موجود نزد ما)",
            "اسناد واگذار شده",
            "اسناد در جریان وصول",
            "اسناد وصول شده",
            "اسناد پرداختی (چک‌های خودمان)"
        };

        /// <summary>
        /// Returns the same array instance rather than a copy; Criteria.ViewName reads from it.
        /// </summary>
        public static string[] Views { get { return ViewNames; } }

        /// <summary>
        /// اجرای گزارش اسناد — مرحله فیلتر، فهرست و پیش‌نمایش چاپ در یک جریان
        /// </summary>
        public static void Run(IWin32Window owner, int view = 0)
        {
            // The criteria object survives every loop pass, so reopening the filter starts from
            // the user's previous choices.
            var criteria = new Criteria { View = view };
            while (true)
            {
                List<CheckLedgerRow> rows;
                using (var filter = new frmCheckReportFilter(criteria))
                {
                    // Cancelling the filter dialog is the only exit before any loading happens.
                    if (filter.ShowDialog(owner) != DialogResult.OK)
                        return;
                    criteria = filter.Result;
                }

                // WaitCursor restores the previous cursor when disposed, even if Load throws.
                using (new WaitCursor())
                {
                    rows = Load(criteria);
                }
                // An empty result is reported and the loop returns to the filter dialog instead of
                // opening an empty list.
                if (rows.Count == 0)
                {
                    AppMessageBox.Show(owner, "چکی با این فیلترها پیدا نشد.", "گزارش اسناد",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    continue;
                }

                using (var list = BuildList(rows, criteria))
                {
                    list.ShowDialog(owner);
                    // The list's "change filter" button sets Retry, which loops back to the
                    // filter; closing the list any other way ends the report.
                    if (list.DialogResult != DialogResult.Retry)
                        return;
                }
            }
        }

        /// <summary>
        /// Configures the generic grid with the ledger columns, row colors, summary line, mark keys
        /// and print action, and returns it undisplayed so Run can own its lifetime.
        /// </summary>
        private static Form BuildList(List<CheckLedgerRow> rows, Criteria criteria)
        {
            var title = "گزارش اسناد - " + criteria.ViewName;
            var form = new frmReportList<CheckLedgerRow>(title, rows);
            form.AddRowNumberColumn("ردیف", 55);
            form.AddColumn("شماره چک", "CheckNumber", 90);
            form.AddColumn("بانک", "BankName", 110);
            form.AddColumn("شعبه", "BranchName", 90);
            form.AddColumn("حساب جاری", "Jari", 90);
            form.AddColumn("مبلغ", "Amount", 110, "#,0.##");
            form.AddColumn("سررسید", "CheckDate", 90, "d");
            form.AddColumn("صاحب چک", "OwnerName", 100, null, true, true, false);
            form.AddColumn("گیرنده", "RecipientName", 140, null, false, true, false);
            form.AddColumn("تاریخ دریافت", "ReceiveDate", 90, "d");
            form.AddColumn("تاریخ واگذاری", "TransferDate", 90, "d");
            form.AddColumn("شماره سند", "DocumentNumber", 80);
            form.AddColumn("آخرین وضعیت", "Status", 100, null, false, false, true);
            form.AddColumn("محل فعلی چک", "Location", 150, null, false, true, false);
            form.AddColumn("تاریخ آخرین گردش", "LastMoveDate", 100, "d");
            form.AddColumn("سند آخرین گردش", "LastMoveDocument", 90);
            form.SettingsKey = "CheckLedger";
            form.RowColor = RowColor;
            // Computed once so the summary and the print title show the filters that produced
            // these rows.
            var filterText = criteria.Describe();
            // The summary is rebuilt from whatever list the grid supplies, counting rows and
            // summing Amount.
            form.SummaryText = list =>
                string.Format("تعداد: {0}      جمع مبلغ: {1}      فیلتر: {2}",
                    list.Count.ToString("#,0"),
                    ReportLists.Money(list.Sum(r => r.Amount)),
                    filterText);
            // Prefixing the id keys each check's mark in the grid, and MarkOf later returns that
            // mark for printing.
            form.MarkKey = r => "C" + r.CheckID;
            // The row-count argument of the grid's print callback is not used; only the rows
            // passed in are printed.
            form.PrintAction = (visible, n, preview) =>
                Print(visible, criteria.ViewName + " (" + filterText + ")", preview, form.MarkOf);
            // Closing with Retry is what Run checks to reopen the filter dialog.
            form.AddButton("تغییر فیلتر", delegate { form.DialogResult = DialogResult.Retry; });
            return form;
        }

        /// <summary>
        /// Maps a view index to the CheckStatus codes it shows; view 0, OwnView and any other index
        /// return null, which means no status filter in Load.
        /// </summary>
        private static int[] ViewStatuses(int view)
        {
            switch (view)
            {
                case 1: return BellaVan.Classes.clsCheckOperation.DepositableStatuses;
                case 2: return new[] { Transferred };
                case 3: return new[] { Deposited };
                case 4: return new[] { Collected };
                default: return null;
            }
        }

        /// <summary>تاریخ فارسی «1404/11/03» به تاریخ Gregorian؛ ارقام فارسی و عربی مجاز است.</summary>
        public static DateTime? ParseDate(string text)
        {
            // Persian or Arabic-Indic digits are turned into ASCII first so int.TryParse can read
            // them; a null text becomes empty and splits into one part, which fails the length
            // test.
            var parts = DigitsToAscii(text).Trim().Split('/');
            int year;
            int month;
            int day;
            // The year must be exactly four digits, while month and day may be one or two digits,
            // so "1404/1/3" parses but "04/11/03" does not.
            if (parts.Length != 3 || parts[0].Length != 4 || !int.TryParse(parts[0], out year)
                || !int.TryParse(parts[1], out month) || !int.TryParse(parts[2], out day))
                return null;
            try
            {
                // The parts are read as Persian calendar values; for example 1404/11/03 becomes
                // the matching Gregorian DateTime at midnight.
                return new DateTime(year, month, day, new System.Globalization.PersianCalendar());
            }
            catch (Exception)
            {
                // Values out of the calendar's range, such as month 13 or day 31 in a 30-day
                // month, make the constructor throw and are reported as no date.
                return null;
            }
        }

        /// <summary>
        /// Replaces each Persian digit (U+06F0 to U+06F9) and Arabic-Indic digit (U+0660 to U+0669)
        /// with its ASCII digit by offset, e.g. U+06F5 minus U+06F0 gives 5, so '0' + 5 yields '5';
        /// other characters pass unchanged.
        /// </summary>
        private static string DigitsToAscii(string text)
        {
            var builder = new System.Text.StringBuilder();
            foreach (var character in text ?? "")
            {
                if (character >= '\u06F0' && character <= '\u06F9')
                    builder.Append((char)('0' + (character - '\u06F0')));
                else if (character >= '\u0660' && character <= '\u0669')
                    builder.Append((char)('0' + (character - '\u0660')));
                else
                    builder.Append(character);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Both sides of every text comparison go through the same folding so Has compares like
        /// with like.
        /// </summary>
        private static string Normalize(string text)
        {
            return clsSearchWords.Fold(text).Trim();
        }

        /// <summary>
        /// A blank or whitespace-only term matches every value; otherwise the folded value must
        /// contain the folded term as a substring.
        /// </summary>
        private static bool Has(string value, string term)
        {
            term = Normalize(term);
            return term.Length == 0 || Normalize(value).Contains(term);
        }

        /// <summary>
        /// With no bounds every value passes, even a missing one; with any bound a missing value
        /// fails; bounds are compared by date only and are inclusive.
        /// </summary>
        private static bool InRange(DateTime? value, DateTime? from, DateTime? to)
        {
            if (!from.HasValue && !to.HasValue) return true;
            if (!value.HasValue) return false;
            var date = value.Value.Date;
            return (!from.HasValue || date >= from.Value.Date) && (!to.HasValue || date <= to.Value.Date);
        }

        /// <summary>
        /// Returns null for statuses that keep the grid's default color.
        /// </summary>
        private static Color? RowColor(CheckLedgerRow r)
        {
            if (r.StatusCode == OwnBounced || clsCheckOperation.IsBounced(r.StatusCode)) return BouncedColor;
            if (r.StatusCode == Collected || r.StatusCode == OwnPassed) return CollectedColor;
            if (r.StatusCode == ReturnedToOwner || r.StatusCode == ReturnedToOther) return SettledColor;
            return null;
        }

        /// <summary>
        /// One report line; customer and own checks share it, with IsOwn telling them apart.
        /// </summary>
        public class CheckLedgerRow
        {
            public long CheckID { get; set; }

            public bool IsOwn { get; set; }
            public int StatusCode { get; set; }
            public long CheckNumber { get; set; }
            public string BankName { get; set; }
            public string BranchName { get; set; }
            public long Amount { get; set; }
            public DateTime CheckDate { get; set; }
            /// <summary>کسی که چک را داده (دریافتی) یا گرفته (پرداختی)</summary>
            public string Person { get; set; }
            /// <summary>نام صاحب حساب چک دریافتی — اطلاعات ستون دفتر</summary>
            public string OwnerName { get; set; }
            public string RecipientName { get; set; }
            public string Jari { get; set; }
            /// <summary>
            /// Same value as DocumentDate, exposed under the name the ledger column binds to.
            /// </summary>
            public DateTime ReceiveDate { get { return DocumentDate; } }
            public DateTime? TransferDate { get; set; }
            public long DocumentNumber { get; set; }
            public DateTime DocumentDate { get; set; }
            public string Status { get; set; }
            public string Location { get; set; }
            public DateTime LastMoveDate { get; set; }
            public long LastMoveDocument { get; set; }
        }

        /// <summary>
        /// Filter settings passed between the filter dialog, Load, Describe and the report titles;
        /// date bounds are kept as Persian date text and parsed with ParseDate when used.
        /// </summary>
        public class Criteria
        {
            /// <summary>
            /// Set only by LoadDue; when true Load ignores View for the type filter and the owner
            /// test.
            /// </summary>
            public bool BothTypes;
            public int[] OnlyStatuses;
            /// <summary>
            /// صاحب چک
            /// </summary>
            public string Owner = "";
            /// <summary>
            /// کسی که چک را به او واگذار یا برگشت داده شده.
            /// </summary>
            public string Recipient = "";
            public string Bank = "";
            public string Jari = "";
            public string DueFrom = "", DueTo = "";
            /// <summary>
            /// When set, Load uses it in place of the DueTo text.
            /// </summary>
            public DateTime? DueToDate;
            public string ReceiveFrom = "", ReceiveTo = "";
            public string TransferFrom = "", TransferTo = "";
            public int View;

            /// <summary>
            /// Throws if View is outside the six entries of ViewNames.
            /// </summary>
            public string ViewName { get { return Views[View]; } }

            /// <summary>
            /// Builds a human-readable list of the active filters for the summary line and print
            /// title, or the no-filter text when none apply.
            /// </summary>
            public string Describe()
            {
                var parts = new List<string>();
                if (Owner.Trim().Length > 0) parts.Add("صاحب چک: " + Owner.Trim());
                if (Recipient.Trim().Length > 0) parts.Add("گیرنده: " + Recipient.Trim());
                if (Bank.Trim().Length > 0) parts.Add("بانک: " + Bank.Trim());
                if (Jari.Trim().Length > 0) parts.Add("جاری: " + Jari.Trim());
                AddRange(parts, "سررسید", DueFrom, DueTo);
                AddRange(parts, "دریافت", ReceiveFrom, ReceiveTo);
                AddRange(parts, "واگذاری", TransferFrom, TransferTo);
                return parts.Count == 0 ? "بدون فیلتر" : string.Join("، ", parts);
            }

            /// <summary>
            /// A bound whose text does not parse is left out of the description, matching Load,
            /// which also ignores unparsable bounds; the original trimmed text is shown, not the
            /// parsed date.
            /// </summary>
            private static void AddRange(List<string> parts, string title, string from, string to)
            {
                var fromDate = ParseDate(from);
                var toDate = ParseDate(to);
                if (fromDate.HasValue && toDate.HasValue) parts.Add(title + " " + from.Trim() + " تا " + to.Trim());
                else if (fromDate.HasValue) parts.Add(title + " از " + from.Trim());
                else if (toDate.HasValue) parts.Add(title + " تا " + to.Trim());
            }
        }

        /// <summary>
        /// One movement row: a TblChecks row whose ParentID points to the original check, with the
        /// movement kind in Refrence and the counterparty in DebitName.
        /// </summary>
        private class MoveInfo
        {
            public long ParentID;
            public long CheckID;
            public int Refrence;
            public int BankId;
            public DateTime Date;
            public long DocumentNumber;
            public string DebitName;
        }

        /// <summary>
        /// Check ids are sent to the database in groups of this size; for example 2,500 ids become
        /// queries for 1,000, 1,000 and 500.
        /// </summary>
        private const int ChunkSize = 1000;

        /// <summary>
        /// The field initializer captures the current cursor before the constructor swaps in the
        /// wait cursor, and Dispose puts the captured one back.
        /// </summary>
        private class WaitCursor : IDisposable
        {
            private readonly Cursor old = Cursor.Current;
            public WaitCursor() { Cursor.Current = Cursors.WaitCursor; }
            public void Dispose() { Cursor.Current = old; }
        }

        /// <summary>
        /// All database work runs in one Db.Read callback, and the returned rows are already fully
        /// built and sorted.
        /// </summary>
        private static List<CheckLedgerRow> Load(Criteria criteria)
        {
            const byte bytExist = 1, bytOwn = 1;
            return Db.Read(delegate(BellaVanRepositorydbmlDataContext db)
            {
                // ParentID 0 selects the original checks rather than their movement rows; only
                // checks whose account Recycle flag equals bytExist and that have a status row are
                // kept.
                var query = db.TblChecks.Where(c => c.ParentID == 0
                    && c.TblAccountDetail.TblAccount.Recycle == bytExist && c.TblCheckStatus != null);
                // Without BothTypes, OwnView shows only checks of type bytOwn and every other view
                // shows only the rest.
                if (!criteria.BothTypes)
                {
                    if (criteria.View != OwnView)
                        query = query.Where(c => c.CheckType != bytOwn);
                    else
                        query = query.Where(c => c.CheckType == bytOwn);
                }

                // Explicit statuses from LoadDue take precedence; a null from ViewStatuses leaves
                // the status filter off.
                int[] statuses = criteria.OnlyStatuses ?? ViewStatuses(criteria.View);
                if (statuses != null)
                    query = query.Where(c => statuses.Contains(c.TblCheckStatus.CheckStatus));

                var dueFrom = ParseDate(criteria.DueFrom);
                var dueTo = criteria.DueToDate ?? ParseDate(criteria.DueTo);
                var receiveFrom = ParseDate(criteria.ReceiveFrom);
                var receiveTo = ParseDate(criteria.ReceiveTo);
                if (dueFrom.HasValue)
                {
                    var value = dueFrom.Value.Date;
                    query = query.Where(c => c.CheckDate >= value);
                }
                if (dueTo.HasValue)
                {
                    // The upper bound is the start of the following day and is exclusive, so
                    // checks due at any time on the chosen end day are included.
                    var dueEnd = dueTo.Value.Date.AddDays(1);
                    query = query.Where(c => c.CheckDate < dueEnd);
                }
                if (receiveFrom.HasValue)
                {
                    var from = receiveFrom.Value.Date;
                    query = query.Where(c => c.TblAccountDetail.TblAccount.AccountDate >= from);
                }
                if (receiveTo.HasValue)
                {
                    var toDate = receiveTo.Value.Date.AddDays(1);
                    query = query.Where(c => c.TblAccountDetail.TblAccount.AccountDate < toDate);
                }

                // Materializes the candidate checks; the text filters after this run in memory on
                // the folded strings.
                var checks = query.Select(c => new
                {
                    c.CheckID,
                    c.CheckType,
                    c.CheckNumber,
                    c.BankId,
                    BankName = c.TblBank.BankName,
                    c.BranchName,
                    c.Jari,
                    c.Amount,
                    c.CheckDate,
                    Status = c.TblCheckStatus.CheckStatus,
                    Person = c.TblAccountDetail.TblAccount.TblCustomer.CustomerName,
                    DocumentNumber = c.TblAccountDetail.TblAccount.DocumentNumber,
                    DocumentDate = c.TblAccountDetail.TblAccount.AccountDate
                }).ToList();
                // The owner filter is applied here only to customer checks in a single-type view;
                // for OwnView it is applied after the rows are built, and with BothTypes it is
                // never applied.
                checks = checks.Where(r => Has(r.BankName, criteria.Bank)
                    && Has(r.Jari, criteria.Jari) && (criteria.BothTypes || criteria.View == OwnView || Has(r.Person, criteria.Owner))).ToList();
                var ids = checks.Select(r => r.CheckID).ToList();

                var moves = new List<MoveInfo>();
                // Loads the movement rows of all kept checks in chunks so each Contains list stays
                // at most ChunkSize ids long.
                for (int start = 0; start < ids.Count; start += ChunkSize)
                {
                    var chunk = ids.GetRange(start, Math.Min(ChunkSize, ids.Count - start));
                    moves.AddRange(db.TblChecks.Where(c => c.ParentID != 0 && c.TblAccountDetail.TblAccount.Recycle == bytExist
                        && chunk.Contains(c.ParentID))
                        .Select(c => new MoveInfo
                        {
                            ParentID = c.ParentID,
                            CheckID = c.CheckID,
                            Refrence = c.RefrenceID,
                            BankId = c.TblAccountDetail.BankId,
                            Date = c.TblAccountDetail.TblAccount.AccountDate,
                            DocumentNumber = c.TblAccountDetail.TblAccount.DocumentNumber,
                            DebitName = c.TblAccountDetail.TblCustomer1.CustomerName
                        }).ToList());
                }

                // The movement with the highest CheckID per parent is treated as the latest; the
                // lookups below use the same rule on narrower sets of movements.
                var lastMove = moves.GroupBy(m => m.ParentID).ToDictionary(g => g.Key, g =>
                    g.OrderByDescending(m => m.CheckID).First());
                // Only transfer and return movements name a holder, so the latest of those gives
                // the check's current holder.
                var lastHolder = moves.Where(m => m.Refrence == Transferred || m.Refrence == ReturnedToOwner
                    || m.Refrence == ReturnedToOther)
                    .GroupBy(m => m.ParentID).ToDictionary(g => g.Key, g => g.OrderByDescending(m => m.CheckID).First());
                var transferDate = moves.Where(m => m.Refrence == Transferred)
                    .GroupBy(m => m.ParentID).ToDictionary(g => g.Key, g =>
                        g.OrderByDescending(m => m.CheckID).First().Date);
                // The latest deposit or collection movement supplies the bank shown for customer
                // checks in the bank.
                var lastBank = moves.Where(m => m.Refrence == Deposited || m.Refrence == Collected)
                    .GroupBy(m => m.ParentID).ToDictionary(g => g.Key, g =>
                        g.OrderByDescending(m => m.CheckID).First());
                // All banks are loaded once so RowOf can name a movement's bank without more
                // queries; a null name becomes empty.
                var banks = db.TblBanks.ToList().ToDictionary(b => b.BankId, b => (b.BankName ?? "").Trim());

                // Recipient, the own-view owner and transfer-date filters need values that exist
                // only after RowOf, so they run last; rows are ordered by due date then check
                // number.
                var rows = checks.Select(r => RowOf(r, criteria, bytOwn, lastMove, lastHolder, lastBank, banks, transferDate))
                    .Where(r => Has(r.RecipientName, criteria.Recipient)
                        && (criteria.View != OwnView || Has(r.Person, criteria.Owner))
                        && InRange(r.TransferDate, ParseDate(criteria.TransferFrom), ParseDate(criteria.TransferTo)))
                    .OrderBy(r => r.CheckDate).ThenBy(r => r.CheckNumber).ToList();
                return rows;
            });
        }

        /// <summary>
        /// Takes the anonymous projection as dynamic and combines it with the movement lookups; a
        /// check with no movements gets empty holder and bank text and falls back to its own
        /// document.
        /// </summary>
        private static CheckLedgerRow RowOf(dynamic r, Criteria criteria, byte bytOwn,
            Dictionary<long, MoveInfo> lastMove, Dictionary<long, MoveInfo> lastHolder, Dictionary<long, MoveInfo> lastBank,
            Dictionary<int, string> banks, Dictionary<long, DateTime> transferDate)
        {
            var own = r.CheckType == bytOwn;
            MoveInfo move; lastMove.TryGetValue(r.CheckID, out move);
            MoveInfo holder; lastHolder.TryGetValue(r.CheckID, out holder);
            MoveInfo bank; lastBank.TryGetValue(r.CheckID, out bank);
            // Empty when there is no deposit or collection movement or its bank id is not in the
            // bank table.
            var sanadBank = bank != null && banks.ContainsKey(bank.BankId) ? banks[bank.BankId] : "";
            DateTime transferred;
            var issuedTo = (r.Person ?? "").Trim();
            var current = holder != null ? (holder.DebitName ?? "").Trim() : "";
            // For own checks the recipient is the customer on the document; for customer checks in
            // the bank it is the bank name, otherwise the latest transfer or return counterparty.
            var recipient = own ? issuedTo : (r.Status == Deposited || r.Status == Collected ? sanadBank : current);
            return new CheckLedgerRow
            {
                CheckID = r.CheckID,
                IsOwn = own,
                StatusCode = r.Status,
                CheckNumber = r.CheckNumber,
                BankName = (r.BankName ?? "").Trim(),
                BranchName = (r.BranchName ?? "").Trim(),
                Amount = r.Amount,
                CheckDate = r.CheckDate,
                Person = issuedTo,
                OwnerName = own ? "خودمان" : issuedTo,
                RecipientName = recipient,
                Jari = (r.Jari ?? "").Trim(),
                TransferDate = transferDate.TryGetValue(r.CheckID, out transferred) ? (DateTime?)transferred : null,
                DocumentNumber = r.DocumentNumber,
                DocumentDate = r.DocumentDate,
                Status = own ? OwnStatusText(r.Status) : clsCheckOperation.StatusText(r.Status),
                Location = own ? OwnLocation(r.Status, r.Person) : Location(r.Status, holder, sanadBank),
                LastMoveDate = move != null ? move.Date : r.DocumentDate,
                LastMoveDocument = move != null ? move.DocumentNumber : r.DocumentNumber
            };
        }

        /// <summary>
        /// Describes where a customer check is now from its status; any status not listed,
        /// including Received and bounced codes, falls to the cash-box text.
        /// </summary>
        private static string Location(int status, MoveInfo holder, string bank)
        {
            var holderName = holder != null ? (holder.DebitName ?? "").Trim() : "";
            switch (status)
            {
                case Transferred:
                    return holderName.Length > 0 ? "نزد " + holderName : "واگذار شده";
                case Deposited:
                    return bank.Length > 0 ? "در بانک " + bank : "در جریان وصول";
                case Collected:
                    return bank.Length > 0 ? "وصول شده در بانک " + bank : "وصول شده";
                case ReturnedToOwner: case ReturnedToOther:
                    return holderName.Length > 0 ? "عودت به " + holderName : "عودت شده";
                default:
                    return "نزد صندوق";
            }
        }

        /// <summary>
        /// Status text for own checks; codes other than OwnIssued, OwnPassed and OwnBounced show as
        /// "-".
        /// </summary>
        private static string OwnStatusText(int status)
        {
            switch (status)
            {
                case OwnIssued: return "پرداخت شده";
                case OwnPassed: return "پاس شده";
                case OwnBounced: return "برگشتی";
                default: return "-";
            }
        }

        /// <summary>
        /// Location of an own check, naming the customer when there is one; unknown codes show as
        /// "-".
        /// </summary>
        private static string OwnLocation(int status, string person)
        {
            var name = (person ?? "").Trim();
            switch (status)
            {
                case OwnIssued: return name.Length == 0 ? "پاس نشده" : "نزد " + name + " (پاس نشده)";
                case OwnPassed: return "از حساب خارج شده";
                case OwnBounced: return name.Length == 0 ? "برگشتی" : "برگشتی نزد " + name;
                default: return "-";
            }
        }

        /// <summary>
        /// Prints the given rows, usually those visible in the grid, in landscape, with each row's
        /// mark choosing its text and background brushes.
        /// </summary>
        private static void Print(List<CheckLedgerRow> rows, string title, bool preview, Func<CheckLedgerRow, int> markOf)
        {
            var headers = new[] { "ردیف", "شماره چک", "بانک", "مبلغ", "سررسید", "دریافت از / پرداخت به", "آخرین وضعیت", "محل فعلی چک" };
            // Relative column widths; they total 11.1, so on a 1,000-unit-wide page the first
            // column gets about 1000 × 0.5 / 11.1 ≈ 45 units.
            var weights = new[] { 0.5f, 1.0f, 1.1f, 1.2f, 1.0f, 2.2f, 1.1f, 2.0f };
            // Declared outside the page handler so each PrintPage call resumes at the first row
            // not yet printed.
            var index = 0;
            using (var document = new PrintDocument())
            {
                document.DefaultPageSettings.Landscape = true;
                document.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
                document.DocumentName = title;
                BellaVan.clsPrintCredit.Attach(document);
                document.PrintPage += (s, e) =>
                {
                    var area = e.MarginBounds;
                    var total = weights.Sum();
                    var widths = weights.Select(w => area.Width * w / total).ToArray();
                    var y = (float)area.Top;
                    var header = new StringFormat(StringFormatFlags.DirectionRightToLeft)
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center,
                        Trimming = StringTrimming.EllipsisCharacter
                    };
                    using (var titleFont = new Font("Tahoma", 13, FontStyle.Bold))
                    using (var headerFont = new Font("Tahoma", 9, FontStyle.Bold))
                    using (var bodyFont = new Font("Tahoma", 9))
                    {
                        // The title and the current Persian date are printed at the top of every
                        // page, followed by the repeated header row.
                        e.Graphics.DrawString(clsDigits.Convert(title + "      " + BellaVan.clsPublic.ConvertEnglishDateToPersianDate(DateTime.Now)),
                            titleFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 30), header);
                        y += 36;
                        var rowHeight = 24f;
                        DrawRow(e.Graphics, headers, widths, area.Right, y, rowHeight, headerFont, Brushes.Black, header, true, null);
                        y += rowHeight;
                        // Rows are added only while a whole row still fits above the bottom
                        // margin; the rest move to the next page.
                        while (index < rows.Count && y + rowHeight <= area.Bottom)
                        {
                            var r = rows[index];
                            var cells = new[] { (index + 1).ToString(), r.CheckNumber.ToString(), r.BankName,
                                r.Amount.ToString("#,0"), CheckDate(r.CheckDate), r.Person, r.Status, r.Location };
                            var mark = markOf(r);
                            // Every cell passes through clsDigits.Convert before drawing; a mark
                            // of 0 means plain black text with no background.
                            DrawRow(e.Graphics, cells.Select(clsDigits.Convert).ToArray(), widths, area.Right,
                                y, rowHeight, bodyFont, mark == 0 ? Brushes.Black : clsGridMarks.PrintTextBrush(mark), header, false,
                                mark == 0 ? null : clsGridMarks.PrintBackBrush(mark));
                            y += rowHeight;
                            index++;
                        }
                    }
                    // Another page is requested while unprinted rows remain.
                    e.HasMorePages = index < rows.Count;
                };
                // Preview shows a maximized preview dialog; otherwise the printer dialog is shown
                // and printing happens only if it returns OK.
                if (preview)
                    using (var dialog = new PrintPreviewDialog { Document = document, WindowState = FormWindowState.Maximized })
                        dialog.ShowDialog();
                else
                    using (var dialog = new PrintDialog { Document = document })
                        if (dialog.ShowDialog() == DialogResult.OK) document.Print();
            }
        }

        /// <summary>
        /// Formats due dates on the printout as Persian dates through the shared converter.
        /// </summary>
        private static string CheckDate(DateTime date)
        {
            return BellaVan.clsPublic.ConvertEnglishDateToPersianDate(date);
        }

        private static void DrawRow(Graphics g, string[] cells, float[] widths, float right, float y,
            float height, Font font, Brush brush, StringFormat format, bool header, Brush back)
        {
            // سطرها از راست شروع می‌شوند تا گزارش فارسی راست‌به‌چپ چاپ شود
            float x = right;
            // Each cell takes its width off the running x, so cell i ends where cell i − 1 began;
            // the text is inset 2 units on each side inside the bordered rectangle.
            for (int i = 0; i < cells.Length; i++)
            {
                x -= widths[i];
                var rect = new RectangleF(x, y, widths[i], height);
                // Header cells always get a light gray fill; body cells are filled only when a
                // mark brush is given.
                if (header) g.FillRectangle(Brushes.Gainsboro, rect);
                else if (back != null) g.FillRectangle(back, rect);
                g.DrawRectangle(Pens.Gray, rect.X, rect.Y, rect.Width, rect.Height);
                g.DrawString(cells[i], font, brush, new RectangleF(rect.X + 2, rect.Y, rect.Width - 4, rect.Height), format);
            }
        }
    }
}
