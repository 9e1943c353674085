/*
 * Finds checks by printed number or by Sayad ID and builds a dated history for one check. Ledger
 * data comes from check rows with ParentID 0 whose account has Recycle 1, called roots. Rows that
 * point to a root through ParentID are its later operations. Records that exist only in the
 * clsSayad archive become a CheckRef with CheckID 0, and StatusText and Timeline treat that as
 * having no ledger history. Timeline merges document rows, Sayad registrations and edit-log
 * entries into one list sorted by day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Core;
using static BellaVan.Core.Db;

namespace BellaVan.Classes
{
    public static class clsCheckTrack
    {
        /// <summary>
        /// The result lists the roots first, newest CheckDate first, then Sayad-only entries.
        /// Example: roots 5 and 9, plus Sayad records linked to 5, linked to 40, and unlinked,
        /// gives root 5, root 9 and two Sayad-only refs.
        /// </summary>
        public static List<CheckRef> FindByNumber(long checkNumber)
        {
            var roots = Roots(c => c.CheckNumber == checkNumber);
            // One batch lookup covers all root IDs; a root with no entry in the returned map keeps
            // SayadID null.
            var ids = clsSayad.SayadIdsForChecks(roots.Select(c => c.CheckID));
            foreach (var root in roots)
                if (ids.TryGetValue(root.CheckID, out string id))
                    root.SayadID = id;
            foreach (var s in clsSayad.FindByCheckNumber(checkNumber))
            {
                // A record linked to a root already in the list is skipped, so that root is not
                // listed twice. A record linked to a check that is not a returned root (a child
                // row or a check whose account does not have Recycle 1) is still added as
                // Sayad-only.
                if (!s.CheckID.HasValue || !roots.Any(c => c.CheckID == s.CheckID.Value))
                    roots.Add(FromSayad(s));
            }
            return roots;
        }

        /// <summary>
        /// Returns null when the archive has no such ID. The ledger view is preferred when the
        /// linked check is a qualifying root; otherwise this falls back to the Sayad-only view.
        /// </summary>
        public static CheckRef FindBySayadId(string sayadId)
        {
            var s = clsSayad.FindBySayadId(sayadId);
            if (s == null)
                return null;
            if (s.CheckID.HasValue)
            {
                var root = FindRoot(s.CheckID.Value);
                if (root != null)
                {
                    root.SayadID = s.SayadID;
                    return root;
                }
            }
            return FromSayad(s);
        }

        /// <summary>
        /// Returns null for a child row ID or for a root whose account does not have Recycle 1. The
        /// Sayad ID is attached with a per-check lookup.
        /// </summary>
        public static CheckRef FindRoot(long checkId)
        {
            var root = Roots(c => c.CheckID == checkId).FirstOrDefault();
            if (root != null)
            {
                var s = clsSayad.FindByCheckId(checkId);
                if (s != null)
                    root.SayadID = s.SayadID;
            }
            return root;
        }

        /// <summary>
        /// CheckID 0 marks the result as Sayad-only, and customer and last-party fields stay empty
        /// or default. The bank name is looked up only for a positive BankId, and an unknown bank
        /// gives "". Direction 2 maps to CheckType 1, which IsOwnCheck reads as an own check; any
        /// other direction maps to 0.
        /// </summary>
        private static CheckRef FromSayad(clsSayad.SayadCheck s)
        {
            // پنل صرفاً صیادی (فاقد پنل مالی): همان اطلاعاتی که در بایگانی صیاد برای چک ثبت شده
            string bank = null;
            if (s.BankId.HasValue && s.BankId.Value > 0)
            {
                int bankId = s.BankId.Value;
                bank = Read(db => db.TblBanks.Where(b => b.BankId == bankId).Select(b => b.BankName).FirstOrDefault());
            }
            return new CheckRef
            {
                CheckID = 0,
                CheckNumber = s.CheckNumber,
                BankId = s.BankId.GetValueOrDefault(),
                BankName = bank ?? "",
                Amount = s.Amount.GetValueOrDefault(),
                CheckDate = s.CheckDate,
                CheckType = s.Direction == 2 ? (byte)1 : (byte)0,
                CustomerName = "",
                SayadID = s.SayadID
            };
        }

        /// <summary>
        /// The caller's filter is an expression tree, so it is combined with the root condition
        /// inside the database query. Everything runs inside a single Read call, but each root then
        /// costs one more query to find its last child.
        /// </summary>
        private static List<CheckRef> Roots(System.Linq.Expressions.Expression<Func<TblCheck, bool>> filter)
        {
            // Recycle value 1 is the only account state included; Timeline applies the same rule.
            byte exist = 1;
            return Read(db =>
            {
                // Status uses the joined status row's value when one exists and otherwise falls
                // back to RefrenceID.
                var roots = db.TblChecks
                    .Where(c => c.ParentID == 0 && c.TblAccountDetail.TblAccount.Recycle == exist)
                    .Where(filter)
                    .OrderByDescending(c => c.CheckDate)
                    .Select(c => new CheckRef
                    {
                        CheckID = c.CheckID,
                        CheckNumber = c.CheckNumber,
                        BankId = c.BankId,
                        BankName = c.TblBank.BankName,
                        Amount = c.Amount,
                        CheckDate = c.CheckDate,
                        CheckType = c.CheckType,
                        CustomerName = c.TblAccountDetail.TblAccount.TblCustomer.CustomerName,
                        CustomerID = c.TblAccountDetail.TblAccount.CustomerID,
                        DocumentNumber = c.TblAccountDetail.TblAccount.DocumentNumber,
                        DocumentDate = c.TblAccountDetail.TblAccount.AccountDate,
                        Status = c.TblCheckStatus != null ? c.TblCheckStatus.CheckStatus : c.RefrenceID
                    })
                    .ToList();
                foreach (var root in roots)
                {
                    long id = root.CheckID;
                    // The child with the highest CheckID counts as the latest operation, and the
                    // customer on its document becomes the last party. Example: children 12 and 15
                    // give customer of 15.
                    var last = db.TblChecks
                        .Where(x => x.ParentID == id && x.TblAccountDetail.TblAccount.Recycle == exist)
                        .OrderByDescending(x => x.CheckID)
                        .Select(x => new
                        {
                            x.TblAccountDetail.TblAccount.CustomerID,
                            x.TblAccountDetail.TblAccount.TblCustomer.CustomerName
                        })
                        .FirstOrDefault();
                    // A root with no children takes the issuing customer as last party only if it
                    // is an own check. A received check with no children keeps LastPartyID 0 and
                    // LastPartyName null.
                    if (last != null)
                    {
                        root.LastPartyID = last.CustomerID;
                        root.LastPartyName = last.CustomerName;
                    }
                    else if (root.IsOwnCheck)
                    {
                        root.LastPartyID = root.CustomerID;
                        root.LastPartyName = root.CustomerName;
                    }
                }
                return roots;
            });
        }

        public class CheckRef
        {
            public long CheckID { get; set; }
            public long CheckNumber { get; set; }
            public int BankId { get; set; }
            public string BankName { get; set; }
            public long Amount { get; set; }
            public DateTime? CheckDate { get; set; }
            public byte CheckType { get; set; }
            public string CustomerName { get; set; }
            public long CustomerID { get; set; }
            public long DocumentNumber { get; set; }
            public DateTime? DocumentDate { get; set; }
            public int Status { get; set; }
            public string SayadID { get; set; }
            // نفر مقابل آخرین واگذاری: گیرنده از روی سند خود واگذاری خوانده می‌شود
            public long LastPartyID { get; set; }
            public string LastPartyName { get; set; }
            public bool IsOwnCheck => CheckType == 1;
            /// <summary>
            /// CheckID 0 means the record exists only in the Sayad archive, so a fixed label
            /// replaces the status text from clsCheckOperation.
            /// </summary>
            public string StatusText => CheckID == 0 ? "فقط ثبت صیادی" : clsCheckOperation.StatusText(Status);
        }

        /// <summary>
        /// A null check gives an empty list. Document rows need CheckID &gt; 0. Sayad registrations
        /// need a non-empty SayadID that still resolves in the archive.
        /// </summary>
        public static List<TimelineRow> Timeline(CheckRef check)
        {
            var list = new List<TimelineRow>();
            if (check == null)
                return list;
            if (check.CheckID > 0)
            {
                long rootId = check.CheckID;
                byte exist = 1;
                // Loads the root and only its direct children, skipping accounts whose Recycle is
                // not 1, in CheckID order.
                var rows = Read(db => db.TblChecks
                    .Where(c => (c.CheckID == rootId || c.ParentID == rootId) && c.TblAccountDetail.TblAccount.Recycle == exist)
                    .OrderBy(c => c.CheckID)
                    .Select(c => new
                    {
                        c.CheckID,
                        c.RefrenceID,
                        RefrenceName = c.TblChekRefrence.RefrenceName,
                        c.TblAccountDetail.TblAccount.AccountDate,
                        c.TblAccountDetail.TblAccount.DocumentNumber,
                        Customer = c.TblAccountDetail.TblAccount.TblCustomer.CustomerName,
                        NationalCode = c.TblAccountDetail.TblAccount.TblCustomer.CustomerNationalCod,
                        DetailBankId = c.TblAccountDetail.BankId,
                        DetailBankName = c.TblAccountDetail.TblBank.BankName,
                        c.Description
                    })
                    .ToList());
                var cc = new clsCheck();
                foreach (var r in rows)
                {
                    // The event name comes from the reference table and falls back to
                    // clsCheck.Check_Type_Name by RefrenceID when that name is blank.
                    string evt = string.IsNullOrWhiteSpace(r.RefrenceName) ? cc.Check_Type_Name(r.RefrenceID) : r.RefrenceName.Trim();
                    string party = (r.Customer ?? "").Trim();
                    // The detail row's bank is shown when it has a positive ID and a name, except
                    // when RefrenceID is 1. When the bank is shown, the national-code column is
                    // left blank.
                    bool acctBank = r.DetailBankId > 0 && !string.IsNullOrWhiteSpace(r.DetailBankName) && r.RefrenceID != 1;
                    // The root row gets a prefix chosen by IsOwnCheck. Children with RefrenceID 2
                    // or 7 get their own prefixes, and other children show only the name.
                    if (r.CheckID == rootId)
                        party = (check.IsOwnCheck ? "صادره برای: " : "دریافت از: ") + party;
                    else if (r.RefrenceID == 2)
                        party = "واگذار شده به: " + party;
                    else if (r.RefrenceID == 7)
                        party = "عودت به: " + party;
                    // The separator is added only when a party name exists, so a nameless row
                    // shows just the bank.
                    if (acctBank)
                        party = "بانک " + r.DetailBankName.Trim() + (party.Length > 0 ? "  •  " + party : "");
                    list.Add(new TimelineRow
                    {
                        Date = r.AccountDate,
                        Event = evt,
                        Party = party,
                        Codes = acctBank ? "" : clsSayad.Digits(r.NationalCode),
                        Document = r.DocumentNumber.ToString(),
                        Source = "سند",
                        Order = 0,
                        Key = r.CheckID
                    });
                }
            }
            if (check.CheckID > 0)
            {
                foreach (var lg in clsCheckEdit.LoadLog(check.CheckID))
                {
                    // The status suffix is left out when the logged StatusText is empty or "-".
                    // The user name, if present, replaces the generic source label.
                    list.Add(new TimelineRow
                    {
                        Date = lg.EditedAt,
                        Event = "اصلاح مشخصات چک" + (string.IsNullOrEmpty(lg.StatusText) || lg.StatusText == "-" ? "" : " (چک " + lg.StatusText + " بود)"),
                        Party = lg.Changes + (string.IsNullOrWhiteSpace(lg.Reason) ? "" : "  |  علت: " + lg.Reason.Trim()),
                        Codes = "",
                        Document = "-",
                        Source = string.IsNullOrWhiteSpace(lg.UserName) ? "اصلاح" : lg.UserName.Trim(),
                        Edit = true,
                        Order = 2,
                        Key = lg.EditID
                    });
                }
            }
            if (!string.IsNullOrEmpty(check.SayadID))
            {
                var s = clsSayad.FindBySayadId(check.SayadID);
                if (s != null)
                {
                    // Holder names and national codes are joined in the same holder order, so the
                    // two columns line up position by position.
                    foreach (var r in clsSayad.LoadRegistrations(s.SayadCheckID))
                        list.Add(new TimelineRow
                        {
                            Date = r.RegisterDate,
                            Event = clsSayad.KindText(r.Kind) + " (صیاد)",
                            Party = string.Join("،  ", r.Holders.Select(h => h.Name + " (" + clsSayad.PersonTypeText(h.PersonType) + ")")),
                            Codes = string.Join("،  ", r.Holders.Select(h => h.NationalCode)),
                            Document = r.DocumentNumber == null ? "-" : r.DocumentNumber.Value.ToString(),
                            Source = "صیادی",
                            Sayad = true,
                            Order = 1,
                            Key = r.RegistrationID
                        });
                }
            }
            // Sorting ignores time of day. On the same date, document rows (Order 0) come before
            // Sayad entries (1), which come before edits (2), whatever their times. Key then
            // orders rows within each source.
            return list.OrderBy(r => r.Date.Date).ThenBy(r => r.Order).ThenBy(r => r.Key).ToList();
        }

        /// <summary>
        /// Sayad and Edit flag the source of a row. Order and Key only decide sort position.
        /// </summary>
        public class TimelineRow
        {
            public DateTime Date;
            public string Event;
            public string Party;
            public string Codes;
            public string Document;
            public string Source;
            public bool Sayad;
            public bool Edit;
            /// <summary>
            /// 0 marks a document row, 1 a Sayad registration and 2 an edit-log entry.
            /// </summary>
            public int Order;
            /// <summary>
            /// Holds CheckID, RegistrationID or EditID depending on the source. Keys are only
            /// compared within the same Order, so values from different sources are never ranked
            /// against each other.
            /// </summary>
            public long Key;
        }

    }
}
