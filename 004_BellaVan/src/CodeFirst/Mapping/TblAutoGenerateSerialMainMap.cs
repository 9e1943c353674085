/*
 * Maps TblAutoGenerateSerialMain to dbo.TblAutoGenerateSerialMain. Each row must point to one
 * TblSerialMain and one TblInvoice, and neither parent can be deleted while rows refer to it.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblAutoGenerateSerialMainMap : EntityTypeConfiguration<TblAutoGenerateSerialMain>
    {
        public TblAutoGenerateSerialMainMap()
        {
            // Table Name
            this.ToTable("TblAutoGenerateSerialMain", "dbo");

            this.HasKey(t => t.AutoGenerateSerialMainID);
            this.Property(t => t.AutoGenerateSerialMainID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(t => t.LastDateOfPrint).HasColumnType("datetime2");
            // DateOfCreate is a date column and drops the time of day, while LastDateOfPrint, as
            // datetime2, keeps both the date and the time.
            this.Property(t => t.DateOfCreate).HasColumnType("date");


            // Relationships
            this.HasRequired(t => t.TblSerialMain).WithMany(p => p.TblAutoGenerateSerialMains).HasForeignKey(t => t.SerialMainID ).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblInvoice).WithMany(p => p.TblAutoGenerateSerialMains).HasForeignKey(t => t.InvoiceID ).WillCascadeOnDelete(false);

        }
    }
}
