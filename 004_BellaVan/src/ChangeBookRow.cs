/*
 * Holds one row of the audit change book as the form shows it, with settable fields for who
 * changed which record and when. It also has two read-only values derived from those fields: a
 * document title and whether the row can be restored.
 */
using System;

namespace BellaVan
{
    /// <summary>
    /// ردیفهای دفتر تغییرات ممیزی (همان صورتی که در فرم نمایش داده میشود)
    /// </summary>
    public sealed class ChangeBookRow
    {
        public long ChangeID { get; set; }
        public DateTime ChangeTime { get; set; }
        public short UserID { get; set; }
        public string UserName { get; set; }
        public string Computer { get; set; }
        public string Kind { get; set; }         // ایجاد / اصلاح / حذف
        public byte DocGroup { get; set; }
        public int? DocKind { get; set; }
        public string DocTitle
        {
            // The title is not stored; each read recomputes it from DocGroup and DocKind (which
            // may be null) through clsChangeBook.DocTitle.
            get { return clsChangeBook.DocTitle(DocGroup, DocKind); }
        }
        public string TableName { get; set; }
        public long RecordID { get; set; }
        public bool Replaced { get; set; }
        public long? DocNumber { get; set; }
        public DateTime? DocDate { get; set; }
        public string PartyName { get; set; }
        public decimal? Amount { get; set; }
        public decimal? AmountAfter { get; set; }
        public string Summary { get; set; }
        public string Reason { get; set; }
        public string FormTitle { get; set; }
        public string BatchID { get; set; }
        public long? NewID { get; set; }
        public DateTime? RestoredTime { get; set; }
        public string RestoredBy { get; set; }

        /// <summary>
        /// آیا قابل بازگردانی است (حذف و هنوز بازگردانی نشده)؟
        /// </summary>
        public bool IsRestorable
        {
            // Kind must exactly equal the Persian word for delete, so create or edit rows give
            // false. Setting RestoredTime also makes the row non-restorable.
            get { return Kind == "حذف" && !RestoredTime.HasValue; }
        }
    }
}
