/*
 * Entity for an archive title that groups TblArchiveMain entries. It stores a parent title ID, an
 * importance ID and a nullable creation date, and starts with an empty set of entries.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblArchiveTitle
    {
        public TblArchiveTitle()
        {
            this.TblArchiveMains = new HashSet<TblArchiveMain>();
        }
    
        public long ArchiveTitleID { get; set; }
        public long ArchiveTitleParentID { get; set; }
        public string ArchiveTitleName { get; set; }
        public string ArchiveDescription { get; set; }
        public Nullable<System.DateTime> DateOfCreate { get; set; }
        public int ImportanceID { get; set; }

        public virtual ICollection<TblArchiveMain> TblArchiveMains { get; set; }
    }
}
