/*
 * Holds one section's document, row, empty and deleted counts with an optional date span, marks
 * total rows, and derives the average rows per document.
 */
using System;

namespace BellaVan.Classes
{
    public sealed class RecordControlRow
    {
        public string Section { get; set; }
        public string Title { get; set; }
        public int Docs { get; set; }
        public long Rows { get; set; }
        public int Empty { get; set; }
        public int Deleted { get; set; }
        public DateTime? FirstDate { get; set; }
        public DateTime? LastDate { get; set; }
        public bool IsTotal { get; set; }

        public decimal AverageRows
        {
            // Yields 0 when Docs is zero, avoiding division by zero; otherwise rounds to one
            // decimal, e.g. 10 rows over 3 docs gives 3.3.
            get { return Docs == 0 ? 0 : Math.Round((decimal)Rows / Docs, 1); }
        }
    }
}
