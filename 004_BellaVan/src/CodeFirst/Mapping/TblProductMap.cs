/*
 * Maps the product entity onto dbo.TblProduct, setting the key, the length or SQL type of each
 * column, and links to one product type and up to three units. Entity Framework applies these
 * settings when it builds the model.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblProductMap : EntityTypeConfiguration<TblProduct>
    {
        public TblProductMap()
        {
            // Primary Key
            this.HasKey(t => t.ProductID);

            // Properties
            Property(t => t.ProductID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(t => t.ProductName)
               .IsRequired()
               .HasMaxLength(150);
            Property(t => t.ProductSerial)
               .IsRequired()
               .HasMaxLength(150);
            Property(t => t.BarcodModel)
               .HasMaxLength(50);
            Property(t => t.DateOfUpdate)
               .HasColumnType("datetime");
            Property(t => t.ProductFactoryCode)
               .HasMaxLength(50);
            // The money type keeps four decimal places, so a price of 12.5 is stored as 12.5000;
            // the percentages, counts and discounts below use the same type.
            Property(t => t.UnitPrice)
               .HasColumnType("money");
            Property(t => t.Image1)
               .HasMaxLength(150);
            Property(t => t.Image2)
               .HasMaxLength(150);
            Property(t => t.Image3)
               .HasMaxLength(150);
            Property(t => t.Description)
               .IsMaxLength();
            Property(t => t.UnitPriceSalesPercent)
               .HasColumnType("money");
            Property(t => t.UnitPriceSalesAmount)
               .HasColumnType("money");
            Property(t => t.Unit1Count)
               .HasColumnType("money");
            Property(t => t.Unit2Count)
               .HasColumnType("money");
            Property(t => t.Unit3Count)
               .HasColumnType("money");
            Property(t => t.SingleUnitPrice)
               .HasColumnType("money");
            Property(t => t.CooperationUnitPrice)
               .HasColumnType("money");
            Property(t => t.MajorUnitPrice)
               .HasColumnType("money");
            Property(t => t.AgencyUnitPrice)
               .HasColumnType("money");
            Property(t => t.PointOfOrder)
               .HasColumnType("money");
            Property(t => t.ProductBarcod)
               .HasMaxLength(75);
            Property(t => t.ProductDiscountAmount)
               .HasColumnType("money");
            Property(t => t.ProductDiscountAmountPercent)
               .HasColumnType("money");

            // Table & Column Mappings
            this.ToTable("TblProduct", "dbo");

            // Relationships
            this.HasRequired(t => t.TblProductType)
                .WithMany(p => p.TblProducts)
                .HasForeignKey(t => t.ProductTypeID)
                .WillCascadeOnDelete(false);
            // Each unit key is paired with its own navigation and collection so that Entity
            // Framework keeps the three links to one table apart: UnitID1 goes with TblUnit and
            // TblProducts, UnitID2 with TblUnit1 and TblProducts1, and UnitID3 with TblUnit2 and
            // TblProducts2. These keys are optional, so each may be null.
            this.HasOptional(t => t.TblUnit)
                .WithMany(p => p.TblProducts)
                .HasForeignKey(t => t.UnitID1)
                .WillCascadeOnDelete(false);
            this.HasOptional(t => t.TblUnit1)
                .WithMany(p => p.TblProducts1)
                .HasForeignKey(t => t.UnitID2)
                .WillCascadeOnDelete(false);
            this.HasOptional(t => t.TblUnit2)
                .WithMany(p => p.TblProducts2)
                .HasForeignKey(t => t.UnitID3)
                .WillCascadeOnDelete(false);

        }
    }
}
