/*
 * Plain data holders for a book report: a BookResult carries the report kind, date range and
 * optional BookAccount, together with a list of BookRow entries and the totals, balances and
 * counts that describe them. Nothing here computes anything; whoever builds the report sets each
 * value.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.Classes
{
    internal class BookAccount
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public int Depth { get; set; }
        public int GroupNo { get; set; }
        public bool IsPerson { get; set; }
        public long ParentID { get; set; }
        public BookLevel Level { get; set; }
        public bool HasPostings { get; set; }
    }

    internal class BookRow
    {
        public BookRowType Type { get; set; }
        public long AccountID { get; set; }
        public long DocumentNumber { get; set; }
        public DateTime? Date { get; set; }
        public byte DocumentType { get; set; }
        public bool Automatic { get; set; }
        public long? DraftID { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string SubAccount { get; set; }
        public string Description { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public decimal Balance { get; set; }
        public decimal Opening { get; set; }
        public long TargetID { get; set; }
        public bool IsCredit { get; set; }
    }

    internal class BookResult
    {
        public BookResult()
        {
            Rows = new List<BookRow>();
        }
        public BookKind Kind { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public BookAccount Account { get; set; }
        /// <summary>
        /// Created empty in the constructor and settable only inside this class, so it starts
        /// non-null and callers add rows to this list rather than replace it.
        /// </summary>
        public List<BookRow> Rows { get; private set; }
        public decimal TotalDebit { get; set; }
        public decimal TotalCredit { get; set; }
        public decimal OpeningBalance { get; set; }
        public decimal ClosingBalance { get; set; }
        public int Count { get; set; }
        public int Lines { get; set; }
        public int UnbalancedDocuments { get; set; }
        /// <summary>
        /// True only when the kind is not ByAccount and no Account is set; a ByAccount report is
        /// never a summary, even when Account is null.
        /// </summary>
        public bool IsSummary { get { return Kind != BookKind.ByAccount && Account == null; } }
    }
}
