/*
 * Maps TblCar to dbo.TblCar as a standalone table whose key is the identity CarID and whose
 * required CarName holds at most 50 characters.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblCarMap : EntityTypeConfiguration<TblCar>
    {
        public TblCarMap()
        {
            // Table Name
            this.ToTable("TblCar", "dbo");

            // Primary Key
            this.HasKey(t => t.CarID);

            this.Property(t => t.CarID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(t => t.CarName).HasMaxLength(50).IsRequired();

        }
    }
}
