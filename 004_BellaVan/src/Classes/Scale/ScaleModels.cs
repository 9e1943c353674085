using System;
using System.Collections.Generic;
using Telerik.WinControls.UI;

namespace BellaVan.Classes.Scale
{
    // یک ردیف سند در TblScaleImport
    internal sealed class ScaleImportRow
    {
        /// <summary>
        /// These must match the State column values. MarkPending only ever updates rows in
        /// StatePending, so a Done or Skipped row is never reopened by it.
        /// </summary>
        public const byte StateDone = 1;
        public const byte StatePending = 2;
        public const byte StateSkipped = 3;

        public long Id;
        public int LinkId;
        public string Key = "";
        public char Kind;
        public int ScaleNo;
        public long ReceiptNo;
        public DateTime? SaleDate;
        public decimal Amount;
        public byte State;
        public long? InvoiceId;
        public long? DocNumber;
        public string Message = "";
        public int Tries;
        public DateTime UpdatedAt;
    }

    // وضعیت پیمایش اسناد ترازو
    internal sealed class ScaleCursor
    {
        /// <summary>
        /// MAX(SourceNum) for one Source and Kind, or 0 when there are none.
        /// </summary>
        public long LastSeen; // بزرگ‌ترین شماره ثبت شده
        /// <summary>
        /// Only numbers above LastSeen minus the window. For example, LastSeen 500 and window 100
        /// keep 401 to 500.
        /// </summary>
        public HashSet<long> Seen = new HashSet<long>(); // شماره‌های ثبت شده در بازه اخیر
        /// <summary>
        /// Holds SourceId values, oldest UpdatedAt first, capped by retryTake.
        /// </summary>
        public List<string> Retry = new List<string>(); // شناسه اسناد در انتظار برای تلاش دوباره
    }
}
