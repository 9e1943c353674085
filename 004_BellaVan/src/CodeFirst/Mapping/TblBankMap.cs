/*
 * Maps TblBank to dbo.TblBank with an identity BankId, a required name of up to 150 characters and
 * several optional text columns of 50 characters. Each bank must belong to one customer, and that
 * customer cannot be deleted while banks refer to it.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblBankMap : EntityTypeConfiguration<TblBank>
    {
        public TblBankMap()
        {
            // Table Name
            this.ToTable("TblBank", "dbo");

            this.HasKey(t => t.BankId);
            this.Property(t => t.BankId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(t => t.BankName).HasMaxLength(150).IsRequired();
            this.Property(t => t.Branch).HasMaxLength(50);
            this.Property(t => t.Jari).HasMaxLength(50);
            // Address and Description are nvarchar(max) and have no length cap.
            this.Property(t => t.Address).IsMaxLength();
            this.Property(t => t.Tel).HasMaxLength(50);
            this.Property(t => t.BankCod).HasMaxLength(50);
            this.Property(t => t.Description).IsMaxLength();

            this.HasRequired(t => t.TblCustomer).WithMany(p => p.TblBanks).HasForeignKey(t => t.CustomerID).WillCascadeOnDelete(false);
        }
    }
}
