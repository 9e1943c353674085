/*
 * Maps TblAccountDetail rows to dbo.TblAccountDetails and stores Debit and Creditor as SQL money.
 * Each row must link to a bank, a cash entry, an account and two customers. Every one of these
 * links is required, and none of them cascades on delete.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblAccountDetailMap : EntityTypeConfiguration<TblAccountDetail>
    {
        public TblAccountDetailMap()
        {
            // Table Name
            this.ToTable("TblAccountDetails", "dbo");

            // Primary Key
            this.HasKey(t => t.AccountDetailsID);
            // The database assigns AccountDetailsID on insert, and EF reads the value back after
            // SaveChanges, so a new entity's key is unset until then.
            this.Property(t => t.AccountDetailsID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(t => t.Debit).HasColumnType("money");
            this.Property(t => t.Creditor).HasColumnType("money");
            this.Property(t => t.RowDescription).IsMaxLength();

            // Relationships
            this.HasRequired(t => t.TblBank).WithMany(p => p.TblAccountDetails).HasForeignKey(t => t.BankId ).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblCash).WithMany(p => p.TblAccountDetails).HasForeignKey(t => t.CashID).WillCascadeOnDelete(false);
            // Two required links go to the customer table, one through CreditorID and one through
            // DebitID. Each has its own collection on TblCustomer, so EF keeps them as separate
            // relationships.
            this.HasRequired(t => t.TblCustomer).WithMany(p => p.TblAccountDetails).HasForeignKey(t => t.CreditorID).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblCustomer1).WithMany(p => p.TblAccountDetails1).HasForeignKey(t => t.DebitID).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblAccount).WithMany(p => p.TblAccountDetails).HasForeignKey(t => t.AccountID).WillCascadeOnDelete(false);

        }
    }
}
