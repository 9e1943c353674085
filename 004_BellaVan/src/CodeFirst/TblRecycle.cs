/*
 * Records one recycle event: when it happened, by which user and computer, its type, the document
 * main ids before and after an edit, and a server-side id.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblRecycle
    {
        public long RecycleID { get; set; }
        public int RefrenceID { get; set; }
        public System.DateTime RecycleDateTime { get; set; }
        public short UserID { get; set; }
        public byte RecycleType { get; set; }
        public long DocumetMainIDBeforeEdit { get; set; }
        public long DocumetMainIDAfterEdit { get; set; }
        public string ComputerName { get; set; }
        public long ServerRecycleID { get; set; }
    }
}
