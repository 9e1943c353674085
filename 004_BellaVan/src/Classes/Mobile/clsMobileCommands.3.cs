/*
 * Handles phone commands that edit or delete receipt and payment vouchers, checking the voucher
 * kind, permissions, blocking links and the phone's baseVersion before anything is written.
 * ModifyMoney sends edits to EditMoney; a delete goes through custom-form ownership, MoneyBlocker
 * and CheckCurrent, then RunModify. RunModify re-checks the version inside the save, sets the
 * shared clsPublic.shortUserID to the phone user for its duration and records the reply in the
 * same save, so a retried command is answered from the stored reply as a duplicate. Conflict
 * builds the stale-copy reply and, for edited documents, looks for the document that replaced it.
 * MoneyPairs and ParseChecks read an existing voucher's rows and a phone's cheque list.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;
using BellaVan.CustomForms;
using BellaVan.Core;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// Mobile commands that rewrite an existing document. Each command carries
    /// baseVersion; the server compares it with the entity's current version and
    /// answers "conflict" when the phone's copy is stale.
    /// </summary>
    internal static partial class clsMobileCommands
    {
        /// <summary>
        /// Editing and deleting a receipt/payment. Same wire shape for edit/delete.
        /// Edits go to EditMoney; deletes recycle the voucher after the blockers
        /// and the version check.
        /// </summary>
        private static JObject ModifyMoney(Guid id, string kind, string device, short userId, JObject data, long entityId, long baseVersion)
        {
            // Any kind that does not start with "receipt." is handled as a payment, so
            // "payment.delete" checks for atPyament.
            bool receipt = kind.StartsWith("receipt.", StringComparison.Ordinal);
            byte wantType = receipt ? (byte)Enums.enumAccountType.atReceipt : (byte)Enums.enumAccountType.atPyament;
            TblAccount acc = Db.Read(db => db.TblAccounts.FirstOrDefault(a => a.AccountID == entityId));
            if (acc == null) { return Reject(id, kind, device, userId, "سند پیدا نشد.", null); }
            // A voucher whose stored type differs from the command's, or whose Automatic is not 0,
            // is refused before any permission or version check.
            if (acc.AccountType != wantType || acc.Automatic != 0)
            { return Reject(id, kind, device, userId, receipt ? "این سند، سند دریافت نیست." : "این سند، سند پرداخت نیست.", null); }
            AccessCheck access = clsAccess.For(userId);
            // Edits return here before the delete path's version and blocker checks; baseVersion
            // is passed on to EditMoney.
            if (kind.EndsWith(".edit", StringComparison.Ordinal))
            { return EditMoney(id, kind, device, userId, data, acc, access, baseVersion); }
            // A null current means the voucher is live and at the phone's baseVersion. The blocker
            // rejections below apply only while it is null, so a stale copy gets a conflict reply
            // rather than a refusal, and the phone can refresh first.
            JObject current = CheckCurrent(id, "Account", entityId, baseVersion, acc.Recycle, 0);
            // Money captured through a custom form belongs to that form: the only
            // delete accepted here is the whole form record, asked for with
            // deleteFormRecord = true.
            CustomFormDb.Owner formOwner = CustomFormDb.FindOwner(3, entityId);
            if (formOwner != null && current == null)
            {
                JToken wholeRecord = data["deleteFormRecord"];
                // Only a JSON boolean true is accepted; a string "true" or the number 1 is
                // rejected.
                if (wholeRecord == null || wholeRecord.Type != JTokenType.Boolean || !(bool)wholeRecord)
                {
                    return Reject(id, kind, device, userId,
                        OwnedMessage(formOwner, "این سند") + " حذف آن یعنی حذف کل رکورد فرم همراه فاکتور و سندهایش. برای این کار deleteFormRecord = true بفرستید.",
                        null);
                }
                // These are the same two permission checks MoneyBlocker makes. They are repeated
                // here because this path returns before MoneyBlocker, whose last step would refuse
                // any form-owned voucher.
                string accessProblem = !access.Can(acc.AccountType == (byte)Enums.enumAccountType.atPyament ? "doc.pay.delete" : "doc.receipt.delete")
                    ? "دسترسی حذف این سند داده نشده است."
                    : !access.CanUseAccount(acc.CustomerID) ? "دسترسی به حساب این سند داده نشده است." : null;
                if (accessProblem != null) { return Reject(id, kind, device, userId, accessProblem, null); }
                // DeleteFormRecord runs inside RunModify's save, so it is covered by the same
                // version re-check and reply record.
                return RunModify(id, kind, device, userId, "Account", entityId, baseVersion, 0,
                    () => DeleteFormRecord(formOwner), acc.DocumentNumber);
            }
            // blockers is filled only when cheques were passed on to later vouchers; the other
            // reasons come back with a null array.
            string blocker = MoneyBlocker(acc, access, out JArray blockers);
            if (blocker != null && current == null)
            {
                return Reject(id, kind, device, userId, blocker, blockers == null ? null : new JObject { { "blockers", blockers } });
            }
            if (current != null) { return current; }
            // The id and type are copied into locals so the delete lambda, which runs later inside
            // the save, uses plain values rather than the acc object read earlier.
            long accountId = acc.AccountID;
            byte accountType = acc.AccountType;
            // The desktop's delete: recycle = 3 plus a TblRecycles row of
            // RecycleType 3, RefrenceID 4 for receipts / 5 for payments.
            return RunModify(id, kind, device, userId, "Account", accountId, baseVersion, 0, () =>
            {
                BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                TblAccount live = db.TblAccounts.First(a => a.AccountID == accountId);
                // Refresh overwrites the cached row with database values, so a desktop delete or
                // edit that landed after the earlier read is seen here. The throw below makes the
                // save fail and nothing is written.
                db.Refresh(RefreshMode.OverwriteCurrentValues, live);
                if (live.Recycle != (byte)Enums.enumAccountStatus.asNormal)
                { throw new InvalidOperationException("سند همزمان حذف یا اصلاح شد."); }
                live.Recycle = (byte)Enums.enumAccountStatus.asRecycle;
                // The recycle row records the voucher's MainDocumentID as the before-edit id with
                // 0 as the after id. UserID reads the shared user id, which RunModify has set to
                // the phone user.
                db.TblRecycles.InsertOnSubmit(new TblRecycle
                {
                    ComputerName = Environment.MachineName,
                    DocumetMainIDAfterEdit = 0,
                    DocumetMainIDBeforeEdit = live.MainDocumentID,
                    RecycleDateTime = DateTime.Now,
                    RecycleType = (byte)Enums.enumRecycle.rcDeleteDocument,
                    RefrenceID = accountType == (byte)Enums.enumAccountType.atPyament
                        ? (byte)Enums.enumDocRefrence.readhPayment
                        : (byte)Enums.enumDocRefrence.reacptReceipt,
                    UserID = clsPublic.shortUserID
                });
                db.SubmitChanges();
                return "حذف " + (accountType == (byte)Enums.enumAccountType.atPyament ? "پرداخت" : "دریافت")
                    + " شماره " + live.DocumentNumber.ToString();
            }, acc.DocumentNumber);
        }

        /// <summary>Why a money voucher cannot be deleted on a phone, or null.</summary>
        private static string MoneyBlocker(TblAccount acc, AccessCheck access)
        {
            // Gives only the reason text; the blockers list is discarded.
            return MoneyBlocker(acc, access, out JArray blockers);
        }

        /// <summary>
        /// Blocks deletion without permission, when the voucher's cheques were passed
        /// on in a later live voucher, when it paid an instalment, or when a custom
        /// form owns it.
        /// </summary>
        private static string MoneyBlocker(TblAccount acc, AccessCheck access, out JArray blockers)
        {
            blockers = null;
            // Any type other than payment needs the receipt delete permission.
            string need = acc.AccountType == (byte)Enums.enumAccountType.atPyament ? "doc.pay.delete" : "doc.receipt.delete";
            if (!access.Can(need))
            {
                return "دسترسی حذف این سند داده نشده است.";
            }
            if (!access.CanUseAccount(acc.CustomerID))
            {
                return "دسترسی به حساب این سند داده نشده است.";
            }
            long accountId = acc.AccountID;
            List<TblAccount> laterChecks = Db.Read(db =>
            {
                // Collects the ids of every cheque attached to this voucher's detail rows.
                List<long> checks = db.TblAccountDetails.Where(x => x.AccountID == accountId).SelectMany(x => x.TblChecks).Select(c => c.CheckID).ToList();
                // Finds cheques whose ParentID is one of those ids and whose own voucher is still
                // live; ParentID 0 is excluded. For example, receipt 10 takes cheque 55 and
                // payment 12 holds a cheque with ParentID 55, so payment 12 blocks the delete.
                return db.TblChecks.Where(c => c.ParentID != 0 && checks.Contains(c.ParentID) && c.TblAccountDetail.TblAccount.Recycle == (byte)Enums.enumAccountStatus.asNormal)
                    .Select(c => c.TblAccountDetail.TblAccount).Distinct().ToList();
            });
            if (laterChecks.Count > 0)
            {
                // Each blocking voucher is listed in AccountID order with its type, id, number and
                // account type, so the phone can point to it.
                blockers = new JArray(laterChecks.OrderBy(a => a.AccountID).Select(a => new JObject
                {
                    { "type", "Account" },
                    { "id", a.AccountID },
                    { "number", a.DocumentNumber },
                    { "accountType", (int)a.AccountType }
                }));
                // Document numbers are de-duplicated because two blocking vouchers of different
                // types can share a number.
                return "چک\u200Cهای این سند در سند(های) بعدی شماره " + string.Join("، ", laterChecks.Select(a => a.DocumentNumber.ToString()).Distinct())
                    + " گردش داده شده\u200Cاند؛ اول آن\u200Cها را حذف کنید (دسکتاپ هم همین را می\u200Cخواهد).";
            }
            long number = acc.DocumentNumber;
            // The query answers 0 when either instalment table does not exist, so databases
            // without them skip this check. Otherwise it counts pays whose DocNumber equals this
            // voucher's number and whose plan has Recycle 1. The {0} placeholder is sent as a
            // query parameter.
            int installmentPays = Db.Read(db => db.ExecuteQuery<int>(
                "IF OBJECT_ID(N'dbo.TblInstallmentPay', N'U') IS NULL OR OBJECT_ID(N'dbo.TblInstallmentPlan', N'U') IS NULL "
                + "SELECT 0 ELSE SELECT COUNT(*) FROM dbo.TblInstallmentPay a "
                + "JOIN dbo.TblInstallmentPlan p ON p.PlanID = a.PlanID "
                + "WHERE p.Recycle = 1 AND a.DocNumber = {0}", number).First());
            if (installmentPays > 0)
            {
                return "این سند قسط یک پرونده اقساط را پوشانده؛ در دسکتاپ از مدیریت اقساط انجام شود.";
            }
            // Reached in ModifyMoney only when the form path was skipped because the version was
            // already stale; that blocker is then ignored in favour of the conflict reply.
            if (CustomFormDb.FindOwner(3, accountId) != null)
            {
                return "این سند از یک فرم سفارشی ثبت شده و فقط از همان فرم قابل تغییر است.";
            }
            return null;
        }

        /// <summary>
        /// Null while the document is live and still at the phone's baseVersion;
        /// otherwise the conflict reply with the document's current state.
        /// </summary>
        private static JObject CheckCurrent(Guid id, string type, long entityId, long baseVersion, byte recycle, byte invoiceType)
        {
            // Both conditions are needed: a voucher no longer at its normal status answers
            // conflict even if its stored version still matches.
            if (recycle == (byte)Enums.enumDocumentStatus.dsNormal && clsMobileStore.EntityVersion(type, entityId) == baseVersion)
            {
                return null;
            }
            return Conflict(id, type, entityId, invoiceType);
        }

        private static JObject Conflict(Guid id, string type, long entityId, byte invoiceType)
        {
            // Re-reads the status fresh. The "Invoice" type reads invoices and any other type
            // reads accounts. A missing row gives null.
            byte? recycle = type == "Invoice"
                ? Db.Read(db => db.TblInvoices.Where(i => i.InvoiceID == entityId).Select(i => (byte?)i.Recycle).FirstOrDefault())
                : Db.Read(db => db.TblAccounts.Where(a => a.AccountID == entityId).Select(a => (byte?)a.Recycle).FirstOrDefault());
            // && binds tighter than ||, so deleted is true when the row is recycled or no longer
            // exists.
            bool deleted = recycle != null && recycle == (byte)Enums.enumDocumentStatus.dsRecycle || recycle == null;
            bool edited = recycle != null && recycle == (byte)Enums.enumDocumentStatus.dsRecycleAftreEdit;
            // When the phone's link has been edited away, follow the chain to its
            // current head so the phone can target that document instead of only
            // restating "changed".
            long currentId = entityId;
            // For vouchers, the replacement is the live manual voucher of the same type and number
            // with the highest id. For example, voucher 40 numbered 7 is edited and the desktop
            // creates voucher 52 numbered 7, so the reply carries replacedBy 52. With no match,
            // currentId stays as entityId and no replacedBy is sent.
            if (edited && type == "Account")
            {
                currentId = Db.Read(db =>
                {
                    TblAccount old = db.TblAccounts.FirstOrDefault(a => a.AccountID == entityId);
                    if (old == null) { return entityId; }
                    long replacement = db.TblAccounts.Where(a => a.AccountType == old.AccountType && a.DocumentNumber == old.DocumentNumber
                            && a.Automatic == (byte)Enums.enumAccountAutomaticType.atManual && a.Recycle == (byte)Enums.enumDocumentStatus.dsNormal)
                        .OrderByDescending(a => a.AccountID).Select(a => a.AccountID).FirstOrDefault();
                    return replacement > 0 ? replacement : entityId;
                });
            }
            else if (edited)
            {
                // For invoices, the loop follows edit records from before-id to after-id, taking
                // the newest record at each step and matching RefrenceID to invoiceType. It stops
                // after 10 hops, at 0, or when a record points back to the same id.
                for (int step = 0; step < 10; step++)
                {
                    long from = currentId;
                    long next = Db.Read(db => db.TblRecycles
                        .Where(r => r.DocumetMainIDBeforeEdit == from && r.RecycleType == (byte)Enums.enumRecycle.rcEditDocument && r.RefrenceID == invoiceType)
                        .OrderByDescending(r => r.RecycleDateTime).Select(r => r.DocumetMainIDAfterEdit).FirstOrDefault());
                    if (next <= 0 || next == currentId) { break; }
                    currentId = next;
                }
            }
            // The version reported is that of the phone's original entity, not of the replacement.
            JObject current = new JObject
            {
                { "type", type },
                { "id", entityId },
                { "version", clsMobileStore.EntityVersion(type, entityId) },
                { "deleted", deleted },
                { "edited", edited }
            };
            if (edited && currentId != entityId) { current["replacedBy"] = currentId; }
            // The message goes by priority: deleted, then edited, then simply changed since the
            // phone's last sync.
            JObject reply = Reply(id, "conflict",
                deleted ? "این سند در دسکتاپ حذف شده است." : edited ? "این سند در دسکتاپ اصلاح شده و نسخه تازه\u200Cای دارد." : "این سند بعد از آخرین همگام\u200Cسازی گوشی در دسکتاپ تغییر کرده است.");
            reply["current"] = current;
            return reply;
        }

        /// <summary>
        /// Applies a modification in one save, re-checking the version inside it and
        /// recording the reply there; answers conflict, a stored duplicate or an error
        /// when the save does not go through.
        /// </summary>
        private static JObject RunModify(Guid id, string kind, string device, short userId, string type, long entityId, long baseVersion, byte invoiceType,
            Func<string> work, long number)
        {
            // When Db reports pending changes, the command answers busy instead of saving, so the
            // phone's work is not committed together with those changes.
            if (Db.HasPendingChanges())
            {
                return Reply(id, "busy", "الان کاربری در برنامه مشغول ثبت است؛ چند لحظه بعد دوباره تلاش می\u200Cشود.");
            }
            bool changed = false;
            string text = null;
            // shortUserID is shared state. It is set to the phone user so rows written during the
            // save carry that user, and the finally block restores it even when the save throws.
            short previousUser = clsPublic.shortUserID;
            clsPublic.shortUserID = userId;
            bool saved;
            string saveError;
            try
            {
                saved = Db.SaveQuiet(() =>
                {
                    // The version is read again inside the save, and changed marks a version race
                    // apart from other failures, so a change made after CheckCurrent still ends in
                    // a conflict reply.
                    if (clsMobileStore.EntityVersion(type, entityId) != baseVersion)
                    {
                        changed = true;
                        return false;
                    }
                    text = work();
                    // The reply is recorded inside the same save, so it commits or rolls back
                    // together with the change. VersionInTransaction gives the version as of this
                    // save. deleted is always true because this path only deletes.
                    JObject entity = Reply(id, "done", null);
                    entity["text"] = text;
                    entity["entity"] = new JObject
                    {
                        { "type", type },
                        { "id", entityId },
                        { "number", number },
                        { "version", VersionInTransaction(type, entityId) },
                        { "deleted", true }
                    };
                    RecordInTransaction(id, device, kind, userId, StoredDone, entity);
                    return true;
                }, out saveError);
            }
            finally
            {
                clsPublic.shortUserID = previousUser;
            }
            if (!saved)
            {
                if (changed) { return Conflict(id, type, entityId, invoiceType); }
                // A retry after a committed record must answer done, not "changed since".
                JObject saved2 = Stored(id);
                if (saved2 != null && (string)saved2["state"] != "review")
                {
                    saved2["duplicate"] = true;
                    return saved2;
                }
                // Without a save error text, a fixed message says nothing changed.
                return Reply(id, "error", string.IsNullOrWhiteSpace(saveError)
                    ? "ذخیره با خطا متوقف شد؛ چیزی تغییر نکرد (جزئیات در لاگ برنامه)." : saveError.Trim());
            }
            // The audit entry is written only after a successful commit, naming the device when
            // one was given and the command kind.
            clsAuditLog.Write("حذف", PhotoMark, id.ToString(),
                text + (device.Length > 0 ? " (دستگاه " + device + ")" : "") + " — فرمان " + kind);
            // Returns the reply recorded in the save, or a bare done when none can be read back.
            return Stored(id) ?? Reply(id, "done", null);
        }

        private static JObject Finish(Guid id, string kind, string device, short userId, string type, long entityId, long baseVersion, byte invoiceType,
            string text, string state, string message)
        {
            // A non-null text means the edit went through; the entry is audited and the stored
            // reply is returned.
            if (text != null)
            {
                clsAuditLog.Write("اصلاح", PhotoMark, id.ToString(), text + (device.Length > 0 ? " (دستگاه " + device + ")" : "") + " — فرمان " + kind);
                return Stored(id) ?? Reply(id, "done", null);
            }
            // The stored-duplicate check comes before the state mapping, so a retried command that
            // already committed is not reported as a conflict.
            JObject saved = Stored(id);
            if (saved != null && (string)saved["state"] != "review") { saved["duplicate"] = true; return saved; }
            if (state == "conflict") { return Conflict(id, type, entityId, invoiceType); }
            if (state == "rejected") { return Reject(id, kind, device, userId, message, null); }
            return Reply(id, state, message);
        }

        /// <summary>True when no cheque in a live voucher descends from this cheque
        /// and its recorded status, if it has one, still equals its reference.</summary>
        private static bool CheckUntouched(TblCheck root)
        {
            long id = root.CheckID;
            const byte exist = (byte)Enums.enumAccountStatus.asNormal;
            return Db.Read(db =>
            {
                // Any child cheque sitting in a live voucher means the cheque has been passed on.
                if (db.TblChecks.Any(c => c.ParentID == id && c.TblAccountDetail.TblAccount.Recycle == exist)) { return false; }
                int? state = db.TblCheckStatus.Where(s => s.CheckID == id).Select(s => (int?)s.CheckStatus).FirstOrDefault();
                // A cheque with no status row counts as untouched; otherwise its status must still
                // equal its RefrenceID.
                return state == null || state == root.RefrenceID;
            });
        }

        /// <summary>
        /// Reads each ledger row of a receipt/payment voucher as a (credit, debit)
        /// pair. Any other shape, a row other than cash, bank or cheque, or a party
        /// that differs from the voucher's, is refused with a reason.
        /// </summary>
        private static List<MoneyPair> MoneyPairs(TblAccount acc, out string error)
        {
            error = null;
            long accountId = acc.AccountID;
            // Rows are ordered by RowIndex and then by id, and GroupBy keeps first-appearance
            // order, so the pairs come out in row order.
            List<TblAccountDetail> almost = Db.Read(db => db.TblAccountDetails.Where(x => x.AccountID == accountId).OrderBy(x => x.RowIndex).ThenBy(x => x.AccountDetailsID).ToList());
            List<MoneyPair> list = new List<MoneyPair>();
            bool receipt = acc.AccountType == (byte)Enums.enumAccountType.atReceipt;
            int checkRef = receipt ? (int)Enums.enumDocRefrence.reacptCheque : (int)Enums.enumDocRefrence.readhCheque;
            foreach (IGrouping<int, TblAccountDetail> sorted in almost.GroupBy(x => x.RowIndex))
            {
                List<TblAccountDetail> group = sorted.ToList();
                TblAccountDetail credit = group.FirstOrDefault(x => x.Creditor > 0 && x.Debit == 0);
                TblAccountDetail debit = group.FirstOrDefault(x => x.Debit > 0 && x.Creditor == 0);
                // Each RowIndex must have exactly two details: one pure credit and one pure debit
                // of equal amount. Credit 500 with debit 500 passes, while three details, or 500
                // against 400, refuse the whole voucher.
                if (group.Count != 2 || credit == null || debit == null || credit.Creditor != debit.Debit)
                {
                    error = "ردیف\u200Cهای این سند ساختار ساده (یک جفت بدهکار و بستانکار برای هر ردیف) ندارد؛ در دسکتاپ ویرایش شود.";
                    return null;
                }
                // A cheque row is recognised by the credit side's PayReceiptID, using the receipt
                // or payment cheque reference depending on the voucher type.
                bool isCheck = credit.PayReceiptID == checkRef;
                if (credit.PayReceiptID != (byte)Enums.enumPayReceiptID.prNone
                    && credit.PayReceiptID != (byte)Enums.enumPayReceiptID.prCash
                    && !isCheck)
                {
                    error = "این سند ردیفی غیر از نقد، بانک و چک (مثل چک واگذارشده یا سند دیگر) دارد؛ ویرایشش فقط در دسکتاپ ممکن است.";
                    return null;
                }
                // For receipts, the voucher's party must be the credit detail's CreditorID; for
                // payments, it must be that detail's DebitID.
                bool partyMatches = receipt ? credit.CreditorID == acc.CustomerID : credit.DebitID == acc.CustomerID;
                if (!partyMatches)
                {
                    error = "حساب طرف\u200Cحساب در ردیف\u200Cهای این سند با طرف حساب سند یکی نیست؛ در دسکتاپ ویرایش شود.";
                    return null;
                }
                MoneyPair pair = new MoneyPair { Index = sorted.Key, Credit = credit, Debit = debit, IsCheck = isCheck };
                if (isCheck)
                {
                    long debitDetail = debit.AccountDetailsID;
                    // Only root cheques (ParentID 0) on the debit detail are counted, and they
                    // must sum to the row amount. For example, cheques of 300 and 200 match a row
                    // of 500.
                    pair.Checks = Db.Read(db => db.TblChecks.Where(c => c.AccountDetailsID == debitDetail && c.ParentID == 0).OrderBy(c => c.CheckID).ToList());
                    if (pair.Checks.Count == 0 || pair.Checks.Sum(c => c.Amount) != (long)credit.Creditor)
                    {
                        error = "چک\u200Cهای ردیف چک این سند با مبلغ ردیف نمی\u200Cخواند؛ در دسکتاپ بررسی شود.";
                        return null;
                    }
                }
                list.Add(pair);
            }
            // A voucher with no rows sets error but returns an empty list rather than null, so
            // callers must check error and not only the list.
            if (list.Count == 0) { error = "این سند ردیف ندارد."; }
            return list;
        }

        /// <summary>Reads the cheques sent by the phone; Gregorian due dates are
        /// turned into Shamsi strings and, for receipts, the issuing banks must
        /// exist.</summary>
        private static List<AiCheck> ParseChecks(JArray checks, bool receipt, out string error)
        {
            error = null;
            List<AiCheck> list = new List<AiCheck>();
            PersianCalendar pc = new PersianCalendar();
            // Array entries that are not JSON objects are skipped without an error.
            foreach (JObject c in checks.OfType<JObject>())
            {
                decimal amount = Dec(c["amount"]);
                if (amount <= 0) { error = "مبلغ چک نادرست است."; return null; }
                // Due dates are parsed with the invariant culture and must fall in years 1900 to
                // 2200. They are stored as zero-padded Shamsi yyyy/MM/dd strings.
                if (!DateTime.TryParse((string)c["dueDate"], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime due) || due.Year < 1900 || due.Year > 2200)
                { error = "سررسید چک نادرست است (قالب درست: 2026-11-03)."; return null; }
                list.Add(new AiCheck
                {
                    Amount = amount,
                    DueDate = pc.GetYear(due).ToString("0000") + "/" + pc.GetMonth(due).ToString("00") + "/" + pc.GetDayOfMonth(due).ToString("00"),
                    BankId = (int)Long(c["bankId"]),
                    Bank = ((string)c["bank"] ?? "").Trim(),
                    Number = ((string)c["number"] ?? "").Trim(),
                    Sayad = ((string)c["sayad"] ?? "").Trim()
                });
            }
            // Only receipts are checked, and only cheques with a positive BankId; each must match
            // a TblBanks row of bank type, while a missing or zero bankId passes.
            if (receipt && list.Any(c => c.BankId > 0)
                && !Db.Read(db => list.Where(c => c.BankId > 0).All(c => db.TblBanks.Any(b => b.BankId == c.BankId && b.Type == (byte)Enums.enumBankType.btBank))))
            { error = "بانک صادرکننده\u200Cی چک پیدا نشد."; return null; }
            return list;
        }
    }
}
