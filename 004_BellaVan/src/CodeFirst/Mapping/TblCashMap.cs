/*
 * Maps TblCash to dbo.TblCash, where each row names a cash entry of up to 150 characters. Each row
 * must reference a salesman, a customer and a user through required foreign keys. None of those
 * parents can be deleted while cash rows still refer to it.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblCashMap : EntityTypeConfiguration<TblCash>
    {
        public TblCashMap()
        {
            // Table Name
            this.ToTable("TblCash", "dbo");

            this.HasKey(t => t.CashID);
            this.Property(t => t.CashID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(t => t.CashName).HasMaxLength(150).IsRequired();
            this.Property(t => t.Description).IsMaxLength();

            // Relationships
            this.HasRequired(t => t.TblSalesMan).WithMany(p => p.TblCashes).HasForeignKey(t => t.SalesManID ).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblCustomer).WithMany(p => p.TblCashes).HasForeignKey(t => t.CustomerID ).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblUser).WithMany(p => p.TblCashes).HasForeignKey(t => t.UserID ).WillCascadeOnDelete(false);

        }
    }
}
