/*
 * Maps TblAccount to dbo.TblAccount with an identity key, two datetime2 date columns and an
 * unbounded description. Each account must belong to one customer and one store. Deleting either
 * of them while accounts still refer to it is blocked rather than cascaded.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblAccountMap : EntityTypeConfiguration<TblAccount>
    {
        public TblAccountMap()
        {
            // Table Name
            this.ToTable("TblAccount", "dbo");
            this.HasKey(t => t.AccountID);
            this.Property(t => t.AccountID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // A datetime2 column keeps the full .NET DateTime range, so dates before 1753 are
            // stored rather than rejected as a datetime column would reject them.
            this.Property(t => t.AccountDate).HasColumnType("datetime2");
            this.Property(t => t.AccountDateTimeRegister).HasColumnType("datetime2");
            this.Property(t => t.Description).IsMaxLength();

            this.HasRequired(t => t.TblCustomer).WithMany(p => p.TblAccounts).HasForeignKey(t => t.CustomerID).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblStore).WithMany(p => p.TblAccounts).HasForeignKey(t => t.StoreID).WillCascadeOnDelete(false);

        }
    }
}
