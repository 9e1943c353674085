/*
 * Lets a user correct the number and due date of a recorded check, and for checks that are not the
 * user's own also its bank, branch, branch code and account number, then records who changed what.
 * Save validates the new values, builds a readable list of differences and writes them to the root
 * row and its child rows. It then mirrors the number, date and bank into TblSayadCheck and appends
 * an entry to TblCheckEditLog and the change book. EnsureSchema creates the log table on demand;
 * Save and LoadLog call it before touching that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
public static class clsCheckEdit
{
    public const string SchemaSql = @"
IF OBJECT_ID(N'dbo.TblCheckEditLog', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblCheckEditLog (
        EditID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblCheckEditLog PRIMARY KEY,
        CheckID BIGINT NOT NULL,
        EditedAt DATETIME NOT NULL,
        UserID INT NULL,
        UserName NVARCHAR(100) NULL,
        StatusText NVARCHAR(60) NULL,
        Changes NVARCHAR(1000) NOT NULL,
        Reason NVARCHAR(400) NULL);
    CREATE INDEX IX_TblCheckEditLog_CheckID ON dbo.TblCheckEditLog (CheckID);
END;";

    /// <summary>
    /// Connection strings whose log table has already been ensured in this process, so switching
    /// databases runs the check again.
    /// </summary>
    static readonly HashSet<string> ensured = new HashSet<string>();
    static readonly object ensureLock = new object();

    public static void EnsureSchema()
    {
        var key = clsPublic.strConnectionString ?? "";
        lock (ensureLock)
        {
            // The key is added only after the command succeeds, so a failed creation is retried on
            // the next call; the lock keeps concurrent callers from running the script twice.
            if (ensured.Contains(key)) return;
            Db.Read(db => db.ExecuteCommand(SchemaSql));
            ensured.Add(key);
        }
    }

    /// <summary>
    /// Snapshot of the editable fields of one root check plus its current status code.
    /// </summary>
    public class Specs
    {
        public long CheckID;
        public long CheckNumber;
        public int BankId;
        public string BranchName;
        public int? BranchCode;
        public string Jari;
        public DateTime CheckDate;
        public long Amount;
        public byte CheckType;
        public int Status;

        /// <summary>
        /// Type 1 counts as the user's own check; Save then keeps bank, branch and account from the
        /// stored row and ignores those fields here.
        /// </summary>
        public bool IsOwnCheck { get { return CheckType == 1; } }
    }

    /// <summary>
    /// Matches only a root row (ParentID 0) whose account has Recycle equal to 1, otherwise returns
    /// null; Status comes from the TblCheckStatus row when one exists, else from RefrenceID.
    /// </summary>
    public static Specs Load(long rootCheckId)
    {
        var exist = (byte)1;
        return Db.Read(db => db.TblChecks
            .Where(c => c.CheckID == rootCheckId && c.ParentID == 0 && c.TblAccountDetail.TblAccount.Recycle == exist)
            .Select(c => new Specs
            {
                CheckID = c.CheckID,
                CheckNumber = c.CheckNumber,
                BankId = c.BankId,
                BranchName = c.BranchName,
                BranchCode = c.BranchCode,
                Jari = c.Jari,
                CheckDate = c.CheckDate,
                Amount = c.Amount,
                CheckType = c.CheckType,
                Status = c.TblCheckStatus != null ? c.TblCheckStatus.CheckStatus : c.RefrenceID
            }).FirstOrDefault());
    }

    public static string StatusName(int status)
    {
        // A "-" from the operation table means no match, so the name lookup is tried next, and an
        // empty name falls back to "-".
        var text = clsCheckOperation.StatusText(status);
        if (text != "-") return text;

        var name = new clsCheck().Check_Type_Name(status);
        return string.IsNullOrEmpty(name) ? "-" : name;
    }

    /// <summary>
    /// Null or whitespace becomes an empty string; anything else is trimmed.
    /// </summary>
    static string Plain(string text) { return string.IsNullOrWhiteSpace(text) ? "" : text.Trim(); }

    static string BankText(BellaVanRepositorydbmlDataContext db, int bankId)
    {
        var bank = db.TblBanks.FirstOrDefault(b => b.BankId == bankId);
        if (bank == null) return "بانک " + bankId;
        return Plain(bank.BankName) + (string.IsNullOrWhiteSpace(bank.Branch) ? "" : "، شعبه " + bank.Branch.Trim());
    }

    /// <summary>
    /// Adds "caption: old ← new" only when the texts differ, showing "-" for an empty side; for
    /// example a caption X with old "12" and new "15" gives "X: 12 ← 15". Both texts must be
    /// non-null.
    /// </summary>
    static void AddChange(List<string> changes, string caption, string oldText, string newText)
    {
        if (oldText != newText) changes.Add(caption + ": " + (oldText.Length == 0 ? "-" : oldText) + " ← " + (newText.Length == 0 ? "-" : newText));
    }

    // همان سند و همان ردیف‌ها؛ فقط مشخصات اصلاح می‌شود.
    public static string Save(long rootCheckId, Specs value, string reason, out string summary)
    {
        // Stays null on every early return, so callers only get a summary after a successful save.
        summary = null;
        var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
        var exist = (byte)1;
        // The root plus its direct children only; each row receives the same new values below.
        var documentTree = db.TblChecks.Where(c => c.CheckID == rootCheckId || c.ParentID == rootCheckId).ToList();
        var root = documentTree.FirstOrDefault(c => c.CheckID == rootCheckId && c.ParentID == 0);
        if (root == null) return "چک پیدا نشد. فرم را ببندید و دوباره باز کنید.";
        // این فرم خودش خواندن سند را انجام می‌دهد؛ اگر کاربر پیش از این در همان سشن سند چک‌های
        // همین شماره را باز کرده باشد، خطوط در حافظه قدیمی می‌مانند و SubmitChanges تغییر نمی‌دهد.
        foreach (var row in documentTree) db.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues, row);
        if (!db.TblAccountDetails.Any(d => d.AccountDetailsID == root.AccountDetailsID && d.TblAccount.Recycle == exist))
            return "سند این چک حذف شده است و اصلاح آن ممکن نیست.";

        var isOwn = root.CheckType == 1;

        if (value.CheckNumber <= 0) return "شماره چک را وارد کنید.";
        // A year below 1900 covers an unset DateTime, whose year is 1.
        if (value.CheckDate.Year < 1900) return "تاریخ سررسید را وارد کنید.";

        int bankId = isOwn ? root.BankId : value.BankId;
        string jari = isOwn ? root.Jari : Plain(value.Jari);
        string branch = isOwn ? root.BranchName : Plain(value.BranchName);
        int? branchCode = isOwn ? root.BranchCode : value.BranchCode;

        if (!isOwn)
        {
            if (bankId <= 0 || !db.TblBanks.Any(b => b.BankId == bankId)) return "بانک چک را انتخاب کنید.";
            if (jari.Length > 50) return "شماره حساب بیشتر از ۵۰ نویسه نمی‌شود.";
            if (branch.Length > 50) return "نام شعبه بیشتر از ۵۰ نویسه نمی‌شود.";
            // An empty account number is stored as "0", and this happens after the length checks.
            if (jari.Length == 0) jari = "0";
        }
        string jariKey = jari;
        long number = value.CheckNumber;
        // Rejects the edit when another live root check of the same type already has this number,
        // bank and account; the check being edited is excluded.
        if (db.TblChecks.Any(c => c.ParentID == 0 && c.CheckID != rootCheckId && c.CheckNumber == number
            && c.BankId == bankId && c.Jari == jariKey && c.CheckType == root.CheckType && c.TblAccountDetail.TblAccount.Recycle == exist))
            return "چک دیگری با همین شماره، بانک و شماره حساب ثبت شده است.\nشماره را بررسی کنید.";

        var changes = new List<string>();
        AddChange(changes, "شماره چک", root.CheckNumber.ToString(), number.ToString());
        AddChange(changes, "سررسید", root.CheckDate.ToShortDateString(), value.CheckDate.ToShortDateString());
        if (!isOwn)
        {
            if (bankId != root.BankId) AddChange(changes, "بانک", BankText(db, root.BankId), BankText(db, bankId));
            AddChange(changes, "شعبه", Plain(root.BranchName), branch);
            AddChange(changes, "کد شعبه", root.BranchCode.HasValue ? root.BranchCode.Value.ToString() : "", branchCode.HasValue ? branchCode.Value.ToString() : "");
            AddChange(changes, "شماره حساب", Plain(root.Jari), jari);
        }
        // Nothing is written when no field differs.
        if (changes.Count == 0) return "هیچ مشخصاتی تغییر نکرده است.";

        var status = db.TblCheckStatus.FirstOrDefault(s => s.CheckID == rootCheckId);
        // The status is read before the update so the log shows the state in which the edit was
        // made.
        var statusText = StatusName(status != null ? status.CheckStatus : root.RefrenceID);

        foreach (var row in documentTree)
        {
            row.CheckNumber = number;
            row.CheckDate = value.CheckDate.Date;
            if (!isOwn)
            {
                row.BankId = bankId;
                // An empty branch name is stored as null, and the due date loses its time part.
                row.BranchName = branch.Length == 0 ? null : branch;
                row.BranchCode = branchCode;
                row.Jari = jari;
            }
        }
        // The rows are committed before the raw SQL that follows, so each later command runs on
        // its own.
        db.SubmitChanges();
        clsSayad.EnsureSchema();
        // Updates the Sayad record keyed by the root check id with the same number, date and bank.
        db.ExecuteCommand(@"UPDATE dbo.TblSayadCheck SET CheckNumber = {0},
            CheckDate = {1}, BankId = {2} WHERE CheckID = {3}",
            number, value.CheckDate.Date, bankId, rootCheckId);

        EnsureSchema();
        summary = string.Join("  |  ", changes);
        // Cut to 1000 characters to fit the Changes column; the reason is likewise cut to 400.
        if (summary.Length > 1000) summary = summary.Substring(0, 1000);
        var userId = clsPublic.shortUserID;
        var userName = db.TblUsers.Where(u => u.UserID == userId).Select(u => u.UserName).FirstOrDefault();
        var note = Plain(reason);
        // NULLIF stores an empty user name or reason as NULL rather than an empty string.
        db.ExecuteCommand(@"INSERT INTO dbo.TblCheckEditLog (CheckID, EditedAt, UserID, UserName,
            StatusText, Changes, Reason) VALUES ({0}, {1}, {2}, NULLIF({3}, N''), {4}, {5}, NULLIF({6}, N''))",
            rootCheckId, clsPublic.ServerDateTim(), (int)clsPublic.shortUserID, Plain(userName),
            statusText, summary, note.Length > 400 ? note.Substring(0, 400) : note);
        // The change book gets the same summary prefixed with the status text.
        clsChangeBook.RecordCheckEdit(db, rootCheckId, number, value.CheckDate, root.Amount,
            "وضعیت: " + statusText + "  |  " + summary,
            note.Length > 400 ? note.Substring(0, 400) : note);
        // Null signals success; any other return is a message for the user.
        return null;
    }

    public static List<LogEntry> LoadLog(long rootCheckId)
    {
        // Ensuring the schema first lets the query run against a database that has no log table
        // yet.
        EnsureSchema();
        // Ordering by EditID after EditedAt keeps entries with equal timestamps in insertion
        // order.
        return Db.Read(db => db.ExecuteQuery<LogEntry>(@"SELECT EditID, CheckID, EditedAt, StatusText,
            Changes, Reason, UserName FROM dbo.TblCheckEditLog WHERE CheckID = {0} ORDER BY EditedAt, EditID", rootCheckId).ToList());
    }

    /// <summary>
    /// Property names match the selected columns so ExecuteQuery can fill them.
    /// </summary>
    public class LogEntry
    {
        public long EditID { get; set; }
        public long CheckID { get; set; }
        public DateTime EditedAt { get; set; }
        public string StatusText { get; set; }
        public string Changes { get; set; }
        public string Reason { get; set; }
        public string UserName { get; set; }
    }
}
}
