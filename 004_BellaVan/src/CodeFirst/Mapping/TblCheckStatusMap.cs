/*
 * Maps TblCheckStatus as an optional one-to-one extension of TblCheck. Its key CheckID is also the
 * foreign key to the check, so the value is not generated and must be set to an existing check's
 * ID.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblCheckStatusMap : EntityTypeConfiguration<TblCheckStatus>
    {
        public TblCheckStatusMap()
        {
            // Table Name
            this.ToTable("TblCheckStatus", "dbo");
            this.HasKey(t => t.CheckID);

            this.Property(t => t.CheckID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.HasRequired(t => t.TblCheck).WithOptional(p => p.TblCheckStatus).WillCascadeOnDelete(false);


        }
    }
}
