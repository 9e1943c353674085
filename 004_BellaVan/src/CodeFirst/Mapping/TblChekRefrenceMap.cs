/*
 * Maps TblChekRefrence to dbo.TblChekRefrence, a lookup with an identity RefrenceID and a required
 * RefrenceName of up to 50 characters. Checks reference it without cascade delete.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblChekRefrenceMap : EntityTypeConfiguration<TblChekRefrence>
    {
        public TblChekRefrenceMap()
        {
            // Table Name
            this.ToTable("TblChekRefrence", "dbo");

            this.HasKey(t => t.RefrenceID);

            this.Property(t => t.RefrenceID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.RefrenceName).HasMaxLength(50).IsRequired();
        }
    }
}
