/*
 * Maps the product type entity onto dbo.TblProductType with an identity key, a required name of up
 * to 150 characters and a description of up to 250.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblProductTypeMap : EntityTypeConfiguration<TblProductType>
    {
        public TblProductTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.ProductTypeID);

            // Properties
            Property(t => t.ProductTypeID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(t => t.ProductTypeName)
                .IsRequired()
                .HasMaxLength(150);
            // Description has no IsRequired, so this column may be null.
            Property(t => t.Description)
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("TblProductType", "dbo");
        }
    }
}
