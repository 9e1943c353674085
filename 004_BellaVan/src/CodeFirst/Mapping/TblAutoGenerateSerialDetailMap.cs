/*
 * Maps TblAutoGenerateSerialDetail to dbo.TblAutoGenerateSerialDetails. Each row holds one serial
 * number of up to 50 characters and must belong to a TblAutoGenerateSerialMain through
 * AutoGenerateSerialMainID.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblAutoGenerateSerialDetailMap : EntityTypeConfiguration<TblAutoGenerateSerialDetail>
    {
        public TblAutoGenerateSerialDetailMap()
        {
            // Table Name
            this.ToTable("TblAutoGenerateSerialDetails", "dbo");

            this.HasKey(t => t.AutoGenerateSerialDetailsID);
            this.Property(t => t.AutoGenerateSerialDetailsID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // SerialNumber is required, but this mapping declares no uniqueness, so it does not by
            // itself stop duplicate serial numbers.
            this.Property(t => t.SerialNumber).HasMaxLength(50).IsRequired();

            // Relationships
            this.HasRequired(t => t.TblAutoGenerateSerialMain).WithMany(p => p.TblAutoGenerateSerialDetails).HasForeignKey(t => t.AutoGenerateSerialMainID ).WillCascadeOnDelete(false);

        }
    }
}
