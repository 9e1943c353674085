/*
 * Entity for an archive entry filed under a TblArchiveTitle, with a description, document number,
 * customer ID and change counter; ArchiveDate and LastUpGradeDate are nullable. Its files are the
 * TblArchiveDetail rows in TblArchiveDetails, which the constructor starts as an empty set.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblArchiveMain
    {
        public TblArchiveMain()
        {
            this.TblArchiveDetails = new HashSet<TblArchiveDetail>();
        }
    
        public long ArchiveMainID { get; set; }
        public long ArchiveTitleID { get; set; }
        public string ArchiveDescription { get; set; }
        public string ArchiveName { get; set; }
        public long DocumentNumber { get; set; }
        public Nullable<System.DateTime> ArchiveDate { get; set; }
        public Nullable<System.DateTime> LastUpGradeDate { get; set; }
        public int CountOfChange { get; set; }
        public long CustomerID { get; set; }
    
        public virtual TblArchiveTitle TblArchiveTitle { get; set; }
        public virtual ICollection<TblArchiveDetail> TblArchiveDetails { get; set; }
    }
}
