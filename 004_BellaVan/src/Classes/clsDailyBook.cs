using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;

namespace BellaVan.Classes
{
    // ======================================================================
    // Document book reports: each report is described by a DailyBookDef and
    // produces a DailyBookResult of columns, rows and summary tiles.
    // ======================================================================

    internal class DailyBookDef
    {
        public int No { get; set; }

        public string Title { get; set; }

        public string Hint { get; set; }

        public bool HasTable { get; set; }
    }

    internal class DailyColumn
    {
        public string Header { get; set; }

        public float Weight { get; set; }

        public bool Center { get; set; }

        public bool Numeric { get; set; }

        public bool Quantity { get; set; }

        public bool Summable { get; set; }
    }

    internal class DailyRow
    {
        public DailyRowType Type { get; set; }

        public string[] Text { get; set; }

        public decimal?[] Number { get; set; }

        public DailyOp? Op { get; set; }

        public DateTime? Date { get; set; }

        // The posting behind the row: the ledger document carrying it and the
        // draft it came from.
        public long AccountID { get; set; }

        public long DocumentNumber { get; set; }

        public byte DocumentType { get; set; }

        public bool Automatic { get; set; }

        public long? DraftID { get; set; }

        // A subsidiary account the row refers to. Zero everywhere else.
        public long Tag { get; set; }

        // The sale document behind the row, if any.
        public long InvoiceID { get; set; }

        public int Tone { get; set; }
    }

    internal class DailyTile
    {
        public string Title { get; set; }

        public string Value { get; set; }

        public string Note { get; set; }

        public Color Color { get; set; }
    }

    internal class DailyBookResult
    {
        /// <summary>
        /// The three lists always exist, and their setters are private, so callers fill them but
        /// never replace or null them.
        /// </summary>
        public DailyBookResult()
        {
            Columns = new List<DailyColumn>();
            Rows = new List<DailyRow>();
            Tiles = new List<DailyTile>();
        }

        public DailyBookDef Book { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public List<DailyColumn> Columns { get; private set; }

        public List<DailyRow> Rows { get; private set; }

        public List<DailyTile> Tiles { get; private set; }

        public int Count { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Wraps a decimal in its own type, so a quantity can be told apart from a plain amount by type
    /// alone.
    /// </summary>
    internal struct DailyQty
    {
        public DailyQty(decimal value)
        {
            Value = value;
        }

        public decimal Value;
    }
}
