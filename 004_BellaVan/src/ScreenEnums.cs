using System;

namespace BellaVan
{
    /// <summary>
    /// What the system log records for a user (clsLogSettings). Stored as a number per user, so the
    /// bits stay fixed.
    /// </summary>
    [Flags]
    public enum LogCategory
    {
        None = 0,
        Login = 1,
        OpenForm = 2,
        Insert = 4,
        Update = 8,
        Send = 16
    }

    /// <summary>
    /// The optional columns of the product search list (clsOption.SearchProductColumns, stored as a
    /// number). A missing setting means Stock only.
    /// </summary>
    [Flags]
    public enum SearchProductColumn
    {
        None = 0,
        Stock = 1,
        StockDetail = 2,
        WeightedAverage = 4,
        LastPurchase = 8,
        Fifo = 16,
        Lifo = 32
    }

    /// <summary>What kind of account an access rule names (clsAccess): a person, a bank, a cash box or another account.</summary>
    public enum AccessAccountCategory
    {
        Other = 0,
        Person = 1,
        Bank = 2,
        Cash = 3
    }

    /// <summary>How a chat bubble of the AI assistant is coloured.</summary>
    public enum AiTone
    {
        Normal = 0,
        Success = 1,
        Error = 2
    }

    /// <summary>The calendar a date is shown in. The month view cycles through them in this order.</summary>
    public enum CalendarKind
    {
        Persian = 0,
        Hijri = 1,
        Gregorian = 2,
        /// <summary>Another name of the Persian (solar) calendar.</summary>
        Shamsi = Persian
    }

    /// <summary>What was asked of a note row in the calendar's event list.</summary>
    public enum NoteCommandKind
    {
        Generic = 0,
        ToggleDone = 1,
        Edit = 2,
        Menu = 3
    }

    /// <summary>The small pictures drawn in the footer cells of the sign-in window.</summary>
    public enum LoginFooterIcon
    {
        Key = 0,
        Info = 1,
        Phone = 2
    }

    /// <summary>
    /// What a date box holds, which sets the date it starts with: the working date for a document,
    /// the first or last day of a report range.
    /// </summary>
    public enum DateRole
    {
        Operation = 0,
        ReportStart = 1,
        ReportEnd = 2
    }

    /// <summary>What a row of TblInstallmentPay records (its Kind): a received instalment or a late penalty.</summary>
    public enum InstallmentPayKind : byte
    {
        Installment = 1,
        Penalty = 2
    }
}
