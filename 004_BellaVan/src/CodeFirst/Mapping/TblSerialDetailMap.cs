/*
 * Maps the serial detail entity onto dbo.TblSerialDetails, linking each serial number to one
 * repository, one product and one serial main row.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblSerialDetailMap : EntityTypeConfiguration<TblSerialDetail>
    {
        public TblSerialDetailMap()
        {
            // Primary Key
            this.HasKey(t => t.SerialDetailsID);

            // Properties
            Property(t => t.SerialDetailsID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // IsUnicode(false) makes this column varchar(70) rather than nvarchar, so characters
            // outside the column's code page are not kept as typed.
            Property(t => t.SerialNumber)
               .IsRequired()
               .HasMaxLength(70)
               .IsUnicode(false);
            
            // Table & Column Mappings
            this.ToTable("TblSerialDetails", "dbo");

            // Relationships
            this.HasRequired(t => t.TblRepository)
                .WithMany(p => p.TblSerialDetails)
                .HasForeignKey(t => t.RepositoryID)
                .WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblProduct)
                .WithMany(p => p.TblSerialDetails)
                .HasForeignKey(t => t.ProductID)
                .WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblSerialMain)
                .WithMany(p => p.TblSerialDetails)
                .HasForeignKey(t => t.SerialMainID)
                .WillCascadeOnDelete(false);

        }
    }
}
