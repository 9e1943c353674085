/*
 * Builds accounting book reports from the posted ledger. Prepare loads the account list for one
 * day and indexes it by ID and by parent, and every report resolves account names and codes
 * through that index. Journal groups each document's detail rows under its header and prints one
 * line per debit side and one per credit side. Summary rolls period totals up the parent chain and
 * reports one row per account of the chosen level. Ledger gathers an account and all its
 * descendants and lists their postings with a running balance. Summary, Ledger and AccountsOf need
 * Prepare to have run; before that, Find and NameOf fall back to null and "-".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// Every figure in the hierarchical books comes from the same ledger tables
    /// the financial statements read, so the Kol, Moin and Tafsili books can
    /// never disagree with one another, nor with the trial balance.
    /// </summary>
    class clsAccountingBooks
    {
        // The account tree is built for one calendar day: Prepare() records the
        // day it was built for and a report for another day rebuilds it.
        private List<BookAccount> accounts;
        /// <summary>
        /// Maps each account ID to its entry. It is built from the list in Prepare, and a repeated
        /// ID keeps the last entry seen.
        /// </summary>
        private Dictionary<long, BookAccount> byId;
        /// <summary>
        /// Maps a parent ID to the IDs of its direct children, in list order. Accounts with
        /// ParentID 0 are never registered as children, and a parent with no children has no key.
        /// </summary>
        private Dictionary<long, List<long>> children;
        /// <summary>
        /// Holds a date with no time part. It is set only after both maps are built.
        /// </summary>
        private DateTime preparedTo;

        /// <summary>
        /// Only the date part is compared, so any time on the prepared day counts as prepared.
        /// Returns false before the first Prepare.
        /// </summary>
        public bool IsPrepared(DateTime to)
        {
            return accounts != null && preparedTo == to.Date;
        }

        public void Prepare(DateTime to)
        {
            BellaVanRepositorydbmlDataContext db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
            // Change tracking is switched off before any query runs, which is the only point at
            // which LINQ to SQL allows it to be changed.
            db.ObjectTrackingEnabled = false;

            // Passes midnight of the day after 'to': a report for day D hands over D+1 at 00:00.
            accounts = new clsFinancialStatements().BookAccounts(db, to.Date.AddDays(1));

            byId = new Dictionary<long, BookAccount>();
            foreach (BookAccount account in accounts)
            {
                byId[account.ID] = account;
            }

            children = new Dictionary<long, List<long>>();
            foreach (BookAccount account in accounts)
            {
                // Top-level accounts carry ParentID 0 and are left out of the child map, so
                // Ledger's walk reaches them only as its starting account.
                if (account.ParentID == 0)
                    continue;

                List<long> list;
                if (!children.TryGetValue(account.ParentID, out list))
                {
                    children[account.ParentID] = list = new List<long>();
                }
                list.Add(account.ID);
            }

            preparedTo = to.Date;
        }

        public BookAccount Find(long id)
        {
            BookAccount account;
            // Returns null both for an unknown ID and before Prepare has run, so callers need not
            // check IsPrepared first.
            return byId != null && byId.TryGetValue(id, out account) ? account : null;
        }

        /// <summary>The accounts the user can post to, in code order.</summary>
        public List<BookAccount> AccountsOf(BookLevel level)
        {
            // Needs Prepare first, because Where throws on a null list. The result keeps the order
            // of the list BookAccounts returned.
            return accounts.Where(a => a.Level == level && a.HasPostings).ToList();
        }

        private string NameOf(long id)
        {
            BookAccount account = Find(id);
            // An ID with no account in the index renders as "-".
            return account != null ? account.Name : "-";
        }

        private static BookLevel LevelOf(BookKind kind)
        {
            // A plain numeric cast: each book kind maps to the level with the same underlying
            // value, so the two enums must keep their values aligned.
            return (BookLevel)kind;
        }

        /// <summary>
        /// The chronological book: one header per document with one line per
        /// debit and one line per credit of each of its rows.
        /// </summary>
        public BookResult Journal(DateTime from, DateTime to, long? numberFrom, long? numberTo, string search)
        {
            // From and To are stored as dates. The query runs from From inclusive to the midnight
            // after To exclusive, so the whole last day is covered.
            BookResult result = new BookResult { Kind = BookKind.Journal, From = from.Date, To = to.Date };
            // A null or empty search gives no words, and then every document is kept.
            string[] words = Words(search);

            // Each result row is one detail row joined to its header. The number filters, both
            // inclusive, are appended only when given. RECOMPILE has SQL Server build a plan for
            // the actual parameter values on each run.
            string sql = @"
SELECT a.AccountID, d.AccountDetailsID, d.RowIndex, d.Debit, d.Creditor, d.DebitID, d.CreditorID, d.RowDescription,
       a.DocumentNumber, CAST(a.AccountDate AS date), a.Description, a.AccountType, a.Automatic, a.DraftID
FROM dbo.TblAccountDetails d JOIN dbo.TblAccount a ON a.AccountID = d.AccountID
WHERE a.Recycle = @exist AND a.AccountDate >= @from AND a.AccountDate < @to" +
 (numberFrom.HasValue ? " AND a.DocumentNumber >= @numberFrom" : "") +
 (numberTo.HasValue ? " AND a.DocumentNumber <= @numberTo" : "") + "\r\nOPTION (RECOMPILE)";

            // Keyed by header AccountID. The header columns are taken from the first row seen for
            // each header.
            Dictionary<long, JournalDocument> documents = new Dictionary<long, JournalDocument>();
            clsReportSql.Run(delegate(SqlConnection connection)
            {
                using (SqlCommand command = clsReportSql.Command(connection, sql))
                {
                    clsReportSql.AddDate(command, "@from", result.From);
                    clsReportSql.AddDate(command, "@to", result.To.AddDays(1));
                    // Only headers whose Recycle column equals 1 are read.
                    command.Parameters.AddWithValue("@exist", (byte)1);
                    if (numberFrom.HasValue) command.Parameters.AddWithValue("@numberFrom", numberFrom.Value);
                    if (numberTo.HasValue) command.Parameters.AddWithValue("@numberTo", numberTo.Value);

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Ordinals follow the SELECT list: 0 is the header ID, 1 to 7 are the
                            // detail columns and 8 to 13 are the header columns.
                            long headerID = reader.GetInt64(0);
                            JournalDocument document;
                            if (!documents.TryGetValue(headerID, out document))
                            {
                                documents[headerID] = document = new JournalDocument
                                {
                                    AccountID = headerID,
                                    DocumentNumber = reader.GetInt64(8),
                                    Date = reader.GetDateTime(9),
                                    Description = reader.IsDBNull(10) ? null : reader.GetString(10),
                                    DocumentType = reader.GetByte(11),
                                    Automatic = reader.GetByte(12),
                                    DraftID = reader.IsDBNull(13) ? (long?)null : reader.GetInt64(13)
                                };
                            }

                            document.Rows.Add(new Posting
                            {
                                DetailID = reader.GetInt64(1),
                                RowIndex = reader.GetInt32(2),
                                Debit = reader.GetDecimal(3),
                                Credit = reader.GetDecimal(4),
                                DebitID = reader.GetInt64(5),
                                CreditID = reader.GetInt64(6),
                                RowDescription = reader.IsDBNull(7) ? null : reader.GetString(7)
                            });
                        }
                    }
                }
            });

            // Documents print by date, then number, then header ID, so two documents sharing a
            // date and number keep a fixed order.
            foreach (JournalDocument document in documents.Values.OrderBy(d => d.Date).ThenBy(d => d.DocumentNumber).ThenBy(d => d.AccountID))
            {
                // The row order is what the document printed, so two documents
                // with several debit and credit rows still read back to back.
                document.Rows.Sort((x, y) => x.RowIndex != y.RowIndex ? x.RowIndex.CompareTo(y.RowIndex) : x.DetailID.CompareTo(y.DetailID));
                AddDocument(result, document, words);
            }

            // Zero when every listed document balances; otherwise it is the net difference of the
            // unbalanced ones.
            result.ClosingBalance = result.TotalDebit - result.TotalCredit;
            return result;
        }

        private void AddDocument(BookResult result, JournalDocument document, string[] words)
        {
            List<Posting> rows = document.Rows;
            // A document is kept when any one of its rows matches every word, and then all its
            // rows are shown, not only the matching ones.
            if (words.Length > 0 && !rows.Any(p => Matches(document, p, words)))
                return;

            // The header totals cover all rows of the document. Example: rows of 100/0 and 0/100
            // give a header of 100 debit and 100 credit.
            decimal debit = rows.Sum(p => p.Debit);
            decimal credit = rows.Sum(p => p.Credit);

            result.Rows.Add(new BookRow
            {
                Type = BookRowType.DocumentHeader,
                AccountID = document.AccountID,
                DocumentNumber = document.DocumentNumber,
                Date = document.Date,
                DocumentType = document.DocumentType,
                Automatic = document.Automatic == 1,
                DraftID = document.DraftID,
                Title = (document.Description ?? "").Trim(),
                Debit = debit,
                Credit = credit
            });

            foreach (Posting posting in rows)
            {
                // A row carrying both a debit and a credit yields two lines, debit first. A row
                // with neither yields no line.
                if (posting.Debit > 0)
                    result.Rows.Add(JournalLine(document, posting, posting.DebitID, posting.Debit, 0, false));
                if (posting.Credit > 0)
                    result.Rows.Add(JournalLine(document, posting, posting.CreditID, 0, posting.Credit, true));
            }

            result.TotalDebit += debit;
            result.TotalCredit += credit;
            // Counts printed lines, so it can exceed the number of detail rows.
            result.Lines += rows.Count(p => p.Debit > 0) + rows.Count(p => p.Credit > 0);
            result.Count++;

            // The document is still listed in full; only the counter records the mismatch.
            if (debit != credit)
                result.UnbalancedDocuments++;
        }

        private BookRow JournalLine(JournalDocument document, Posting p, long accountId, decimal debit, decimal credit, bool isCredit)
        {
            // AccountID on the line is the document header, while TargetID is the posted account.
            // An unknown account gets an empty code and "-" as its title.
            BookAccount account = Find(accountId);
            return new BookRow
            {
                Type = BookRowType.JournalLine,
                AccountID = document.AccountID,
                DocumentNumber = document.DocumentNumber,
                DocumentType = document.DocumentType,
                Automatic = document.Automatic == 1,
                DraftID = document.DraftID,
                Code = account == null ? "" : account.Code,
                Title = NameOf(accountId),
                Description = (p.RowDescription ?? "").Trim(),
                Debit = debit,
                Credit = credit,
                IsCredit = isCredit,
                TargetID = accountId
            };
        }

        private bool Matches(JournalDocument document, Posting p, string[] words)
        {
            // Null descriptions join as empty text. Matching is by substring, so the word 76 also
            // matches document number 1763.
            string haystack = Normalize(document.Description + " " + p.RowDescription + " " + NameOf(p.DebitID) + " " + NameOf(p.CreditID) + " " + document.DocumentNumber);
            // Each word must occur somewhere in the joined text, in any order.
            return words.All(w => haystack.Contains(w));
        }

        /// <summary>
        /// One ledger document as read by Journal; its detail rows are collected here before they
        /// are sorted.
        /// </summary>
        private class JournalDocument
        {
            public long AccountID;
            public long DocumentNumber;
            public DateTime Date;
            public string Description;
            public byte DocumentType;
            public byte Automatic;
            public long? DraftID;
            public List<Posting> Rows = new List<Posting>();
        }

        /// <summary>
        /// One detail row, carrying a debit amount for DebitID and a credit amount for CreditID.
        /// </summary>
        private class Posting
        {
            public long DetailID;
            public int RowIndex;
            public decimal Debit;
            public decimal Credit;
            public long DebitID;
            public long CreditID;
            public string RowDescription;
        }

        // ------------------------------------------------------------------
        // Hierarchical books
        // ------------------------------------------------------------------

        /// <summary>Normalized at both ends, so 'كد ٧٦' finds a row holding 'کد 76'.</summary>
        private static string[] Words(string search)
        {
            // Splits on the plain space only and drops empty pieces, so runs of spaces are
            // harmless, but a tab stays inside a word.
            return Normalize(search ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static string Normalize(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";

            // Trimming and lowercasing come first. Each later step swaps one char for one char, so
            // the length is kept.
            char[] chars = text.Trim().ToLowerInvariant().ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];
                switch (c)
                {
                    case (char)0x064A: // arabic yeh
                        chars[i] = 'ی';
                        break;
                    case (char)0x0643: // arabic kaf
                        chars[i] = 'ک';
                        break;
                    default:
                        // Both digit ranges map onto ASCII by offset: U+06F7 and U+0667 each
                        // become '7'.
                        if (c >= '\u06F0' && c <= '\u06F9')
                            chars[i] = (char)('0' + (c - '\u06F0'));
                        else if (c >= '\u0660' && c <= '\u0669')
                            chars[i] = (char)('0' + (c - '\u0660'));
                        break;
                }
            }

            return new string(chars);
        }

        /// <summary>
        /// The Kol or Moin book: one row per account of the level that moved in
        /// the period or still has a balance, its opening balance, both movement
        /// totals and the closing balance.
        /// </summary>
        public BookResult Summary(BookKind kind, DateTime from, DateTime to, bool onlyActive)
        {
            // Needs Prepare first, since the arrays are sized from the account list.
            BookResult result = new BookResult { Kind = kind, From = from.Date, To = to.Date };
            BookLevel level = LevelOf(kind);

            // Maps each account ID to its list position so totals and parent links can live in
            // plain arrays. A parent outside the list becomes -1, which ends a roll-up.
            Dictionary<long, int> index = new Dictionary<long, int>();
            for (int i = 0; i < accounts.Count; i++)
                index[accounts[i].ID] = i;

            // Each leaf rolls up along its own branch, so a Moin's figures belong
            // to its own Kol and nothing is counted twice.
            int[] parent = accounts.Select(a => index.ContainsKey(a.ParentID) ? index[a.ParentID] : -1).ToArray();
            // Three sums per account: the opening as debit minus credit, and the period's debit
            // and credit turnover.
            decimal[] opening = new decimal[accounts.Count];
            decimal[] debit = new decimal[accounts.Count];
            decimal[] credit = new decimal[accounts.Count];

            // Totals arrive keyed by account ID for the period's whole days. An ID not in the
            // account list is skipped.
            foreach (KeyValuePair<long, clsFinancialStatements.AccountTotal> total in clsFinancialStatements.LoadTotals(result.From, result.To.AddDays(1), false))
            {
                int i;
                if (!index.TryGetValue(total.Key, out i))
                    continue;

                // The total is added to the account itself and then to each ancestor in turn, so a
                // leaf two levels down adds to three accounts. The walk stops after 64 steps, so a
                // ParentID chain that loops cannot run forever.
                for (int up = 0; i >= 0 && up < 64; up++)
                {
                    opening[i] += total.Value.OpenD - total.Value.OpenC;
                    debit[i] += total.Value.TurnD;
                    credit[i] += total.Value.TurnC;
                    i = parent[i];
                }
            }

            for (int i = 0; i < accounts.Count; i++)
            {
                BookAccount account = accounts[i];
                if (account.Level != level)
                    continue;

                bool used = opening[i] != 0 || debit[i] != 0 || credit[i] != 0;
                if (onlyActive && !used)
                    continue;
                // Without onlyActive, an idle account is still listed with zero figures when
                // HasPostings is set.
                if (!used && !account.HasPostings)
                    continue; // an unused ledger heading is not a row of the book

                // The balance is debit-positive: an opening of 500, debit of 200 and credit of 50
                // give 650.
                result.Rows.Add(new BookRow
                {
                    Type = BookRowType.Account,
                    Code = account.Code,
                    Title = account.Name,
                    Opening = opening[i],
                    Debit = debit[i],
                    Credit = credit[i],
                    Balance = opening[i] + debit[i] - credit[i],
                    TargetID = account.ID
                });

                result.OpeningBalance += opening[i];
                result.TotalDebit += debit[i];
                result.TotalCredit += credit[i];
                result.Count++;
            }

            // Uses the same formula as each row, so the total row agrees with the listed rows.
            result.ClosingBalance = result.OpeningBalance + result.TotalDebit - result.TotalCredit;
            // No total row is added when nothing was listed.
            if (result.Count > 0)
            {
                result.Rows.Add(new BookRow
                {
                    Type = BookRowType.Total,
                    Title = "جمع",
                    Opening = result.OpeningBalance,
                    Debit = result.TotalDebit,
                    Credit = result.TotalCredit,
                    Balance = result.ClosingBalance
                });
            }

            return result;
        }

        /// <summary>
        /// The ledger of one account: every posting on the account and on every
        /// account grouped beneath it. The subsidiary account is named on each
        /// posting made to an account below the one asked for.
        /// </summary>
        public BookResult Ledger(long accountId, DateTime from, DateTime to)
        {
            // An unknown ID, or a call before Prepare, gives an empty result of kind Kol with a
            // null Account, and no query runs.
            BookAccount account = Find(accountId);
            BookResult result = new BookResult
            {
                Kind = (BookKind)(account == null ? BookLevel.Kol : account.Level),
                From = from.Date,
                To = to.Date,
                Account = account
            };
            if (account == null)
                return result;

            if (account.Level == BookLevel.Kol)
                result.Kind = BookKind.Kol;

            // A depth-first walk collects the account and every descendant. ids.Add skips an ID
            // already seen, so a repeat or a loop in the child lists is visited once.
            HashSet<long> ids = new HashSet<long>();
            Stack<long> stack = new Stack<long>();
            stack.Push(accountId);

            while (stack.Count > 0)
            {
                long id = stack.Pop();
                if (!ids.Add(id))
                    continue;

                List<long> kids;
                if (!children.TryGetValue(id, out kids))
                    continue;

                foreach (long child in kids)
                    stack.Push(child);
            }

            decimal opening = 0;

            List<BookRow> lines = new List<BookRow>();
            List<long[]> keys = new List<long[]>();

            clsReportSql.Run(delegate(SqlConnection connection)
            {
                // The collected IDs become an IN-list text used by both queries below, on the same
                // connection.
                string idSet = clsReportSql.IdSet(connection, "BookIds", ids);

                // Everything before the period is one figure, summed in the database.
                using (SqlCommand opening_command = clsReportSql.Command(connection, @"SELECT ISNULL((SELECT SUM(d.Debit) FROM dbo.TblAccountDetails d JOIN dbo.TblAccount a ON a.AccountID = d.AccountID WHERE a.Recycle = @exist AND a.AccountDate < @from AND d.Debit > 0 AND d.DebitID IN " + idSet + @"), 0) - ISNULL((SELECT SUM(d.Creditor) FROM dbo.TblAccountDetails d JOIN dbo.TblAccount a ON a.AccountID = d.AccountID WHERE a.Recycle = @exist AND a.AccountDate < @from AND d.Creditor > 0 AND d.CreditorID IN " + idSet + @"), 0)
OPTION (RECOMPILE)"))
                {
                    clsReportSql.AddDate(opening_command, "@from", result.From);
                    opening_command.Parameters.AddWithValue("@exist", (byte)1);
                    // Both sums are wrapped in ISNULL, so an account with no earlier postings
                    // opens at zero. Debits count as positive.
                    opening = Convert.ToDecimal(opening_command.ExecuteScalar());
                }

                // The draft is read as well, so a posting made from a draft can
                // link back to it.
                string sql = @"
SELECT AccountID, AccountType, Automatic, DraftID, DocumentNumber, D, DocDescription, RowDescription,
       Debit, Credit, OwnID, CounterID, RowIndex, DetailID, Side
FROM (
 SELECT a.AccountID AS AccountID, d.AccountDetailsID AS DetailID, d.RowIndex AS RowIndex, a.DocumentNumber AS DocumentNumber,
        CAST(a.AccountDate AS date) AS D, a.Description AS DocDescription, a.AccountType AS AccountType, a.Automatic AS Automatic, a.DraftID AS DraftID,
        d.RowDescription AS RowDescription, 0 AS Side, d.Debit AS Debit, CAST(0 AS money) AS Credit, d.DebitID AS OwnID, d.CreditorID AS CounterID
 FROM dbo.TblAccountDetails d JOIN dbo.TblAccount a ON a.AccountID = d.AccountID
 WHERE a.Recycle = @exist AND a.AccountDate >= @from AND a.AccountDate < @to AND d.Debit > 0 AND d.DebitID IN " + idSet + @"
 UNION ALL
 SELECT a.AccountID AS AccountID, d.AccountDetailsID AS DetailID, d.RowIndex AS RowIndex, a.DocumentNumber AS DocumentNumber,
        CAST(a.AccountDate AS date) AS D, a.Description AS DocDescription, a.AccountType AS AccountType, a.Automatic AS Automatic, a.DraftID AS DraftID,
        d.RowDescription AS RowDescription, 1, CAST(0 AS money), d.Creditor, d.CreditorID, d.DebitID
 FROM dbo.TblAccountDetails d JOIN dbo.TblAccount a ON a.AccountID = d.AccountID
 WHERE a.Recycle = @exist AND a.AccountDate >= @from AND a.AccountDate < @to AND d.Creditor > 0 AND d.CreditorID IN " + idSet + @"
) u
OPTION (RECOMPILE)";

                // The union reads the debit side (Side 0) and the credit side (Side 1) separately,
                // swapping own and counter accounts. A detail row whose debit and credit accounts
                // both lie in the set therefore appears twice, once per side.
                using (SqlCommand command = clsReportSql.Command(connection, sql))
                {
                    clsReportSql.AddDate(command, "@from", result.From);
                    clsReportSql.AddDate(command, "@to", result.To.AddDays(1));
                    command.Parameters.AddWithValue("@exist", (byte)1);

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Ordinals follow the outer SELECT: 10 is the own account, 11 the
                            // counter account, 12 RowIndex, 13 DetailID and 14 Side.
                            long ownID = reader.GetInt64(10);
                            long counterID = reader.GetInt64(11);
                            string docDescription = reader.IsDBNull(6) ? null : reader.GetString(6);
                            string rowDescription = reader.IsDBNull(7) ? null : reader.GetString(7);

                            // Tie-break keys are stored in step with the lines list for the sort
                            // below.
                            keys.Add(new long[] { reader.GetInt32(12), reader.GetInt64(13), reader.GetInt32(14) });
                            lines.Add(new BookRow
                            {
                                Type = BookRowType.Line,
                                AccountID = reader.GetInt64(0),
                                DocumentNumber = reader.GetInt64(4),
                                Date = reader.GetDateTime(5),
                                DocumentType = reader.GetByte(1),
                                Automatic = reader.GetByte(2) == 1,
                                DraftID = reader.IsDBNull(3) ? (long?)null : reader.GetInt64(3),
                                // Each line names the other side of the entry, and the
                                // account it ran through: for a sub account of the
                                // head the latter is the sub account itself, shown
                                // here as the row's own account.
                                Title = counterID == 0 ? "-" : NameOf(counterID),
                                SubAccount = ownID == accountId ? "" : NameOf(ownID),
                                Description = string.IsNullOrWhiteSpace(rowDescription) ? (docDescription ?? "").Trim() : rowDescription.Trim(),
                                Debit = reader.GetDecimal(8),
                                Credit = reader.GetDecimal(9)
                            });
                        }
                    }
                }
            });

            // Positions are sorted rather than lines, so each line stays paired with its keys.
            // Ties fall to header ID, then row index, detail ID and side, so a transfer inside the
            // set shows its debit before its credit.
            int[] order = Enumerable.Range(0, lines.Count).ToArray();
            Array.Sort(order, delegate(int x, int y)
            {
                int result_order = lines[x].Date.Value.CompareTo(lines[y].Date.Value);
                if (result_order == 0) result_order = lines[x].DocumentNumber.CompareTo(lines[y].DocumentNumber);
                if (result_order == 0) result_order = lines[x].AccountID.CompareTo(lines[y].AccountID);
                for (int k = 0; result_order == 0 && k < 3; k++) result_order = keys[x][k].CompareTo(keys[y][k]);
                return result_order;
            });
            lines = order.Select(i => lines[i]).ToList();

            // Rows always run opening, lines, total, closing, even when the period has no lines.
            result.OpeningBalance = opening;
            result.Rows.Add(new BookRow { Type = BookRowType.Opening, Description = "مانده از قبل", Balance = opening });
            decimal balance = opening;
            foreach (BookRow line in lines)
            {
                // The running balance is debit-positive: an opening of 1,000, then a 300 debit
                // gives 1,300, and a 500 credit gives 800.
                balance += line.Debit - line.Credit;
                line.Balance = balance;
                result.Rows.Add(line);
                result.TotalDebit += line.Debit;
                result.TotalCredit += line.Credit;
            }

            // Counts postings in the period only, not the opening, total or closing rows.
            result.Count = lines.Count;
            result.ClosingBalance = balance;
            result.Rows.Add(new BookRow { Type = BookRowType.Total, Description = "جمع گردش", Debit = result.TotalDebit, Credit = result.TotalCredit, Balance = balance });
            result.Rows.Add(new BookRow { Type = BookRowType.Closing, Description = "مانده پایان", Balance = balance });

            return result;
        }
    }
}
