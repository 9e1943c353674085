/*
 * Carries one audit log row as plain settable properties: who acted, from which computer, on which
 * table and record, plus batch, archive and restore details. IsRestorable reads three of these to
 * decide whether the row can still be restored.
 */
using System;
using System.Data.SqlClient;

namespace BellaVan
{
    // یک ردیف لاگ سیستم
    public sealed class AuditLogRow
    {
        public long LogID { get; set; }
        public DateTime LogTime { get; set; }
        public short UserID { get; set; }
        public string UserName { get; set; }
        public string Computer { get; set; }
        public string Action { get; set; }
        public string TableName { get; set; }
        public string TableTitle { get; set; }
        public string RecordKey { get; set; }
        public string FormTitle { get; set; }
        public string Details { get; set; }
        public string BatchID { get; set; }
        public long? RelatedLogID { get; set; }
        public byte? RestoreKind { get; set; }     // نوع بازگردانی؛ خالی = بازگردانی‌نشدنی
        public string RestoreMember { get; set; }
        public string RestoreValue { get; set; }
        public long? ArchiveID { get; set; }
        /// <summary>
        /// Once this has a value, IsRestorable reports false for the row.
        /// </summary>
        public DateTime? RestoredTime { get; set; }
        public string RestoredBy { get; set; }

        // فقط ردیف «حذف» که نوع بازگردانی دارد و هنوز بازگردانده نشده
        public bool IsRestorable
        {
            // All three tests must pass. A row with RestoreKind 1, no RestoredTime and Action
            // exactly "حذف" is restorable. The same row with RestoredTime set, or with any other
            // Action text, is not.
            get { return RestoreKind.HasValue && !RestoredTime.HasValue && Action == "حذف"; }
        }
    }

}
