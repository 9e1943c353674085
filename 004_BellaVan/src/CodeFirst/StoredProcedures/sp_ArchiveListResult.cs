/*
 * Holds one row of an archive title listing, with a parent link, a generation number and a
 * hierarchy string. All values are nullable or strings, so any of them may be null.
 */
using System;
using System.Data.Linq;
using System.Windows.Forms;

namespace BellaVan.CodeFirst.StoredProcedures
{
    public partial class sp_ArchiveListResult
    {

        public System.String ArchiveTitleName { get; set; }

        public System.Nullable<long> ArchiveTitleParentID { get; set; }

        public System.Nullable<long> ArchiveTitleID { get; set; }

        public System.Nullable<int> GENERATION { get; set; }

        public string hierarchy { get; set; }

        public string ArchiveName { get; set; }
    }
}
