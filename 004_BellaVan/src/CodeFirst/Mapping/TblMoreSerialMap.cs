/*
 * Maps TblMoreSerial rows to dbo.TblMoreSerial, each required to reference one product and carry a
 * non-null BarcodModel. The product link does not cascade, so a product that still has these rows
 * cannot be deleted.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblMoreSerialMap : EntityTypeConfiguration<TblMoreSerial>
    {
        public TblMoreSerialMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Properties
            this.Property(t => t.BarcodModel)
                .IsRequired()
                .HasMaxLength(50);

            // Properties may be configured in any order; ID, the key set above, is generated by
            // the database as an identity.
            this.Property(t => t.ID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Table & Column Mappings
            this.ToTable("TblMoreSerial", "dbo");

            // Relationships
            this.HasRequired(t => t.TblProduct)
                .WithMany(t => t.TblMoreSerials)
                .HasForeignKey(t => t.ProductID)
                .WillCascadeOnDelete(false);

        }
    }
}
