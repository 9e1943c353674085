/*
 * Repository entity with contact fields and a code. It links to invoice details and to serial
 * details, whose int RepositoryID matches this key. Both collections start as empty sets, so
 * children can be added without a null check.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblRepository
    {
        public TblRepository()
        {
            this.TblInvoiceDetails = new HashSet<TblInvoiceDetail>();
            this.TblSerialDetails = new HashSet<TblSerialDetail>();
        }

        public int RepositoryID { get; set; }
        public string RepositoryName { get; set; }
        public string RepositoryAddress { get; set; }
        public string RepositoryTel { get; set; }
        public string RepositoryMob { get; set; }
        public string RepositoryDescription { get; set; }
        public int RepositoryCod { get; set; }
    
        public virtual ICollection<TblInvoiceDetail> TblInvoiceDetails { get; set; }
        public virtual ICollection<TblSerialDetail> TblSerialDetails { get; set; }
    }
}
