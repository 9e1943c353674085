/*
 * Maps TblCheck to dbo.TblCheck. Each check must reference one account-detail row, one bank and
 * one TblChekRefrence, and none of these parents cascades its deletion to checks. A check may also
 * have one TblCheckStatus, which is configured from the status side.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblCheckMap : EntityTypeConfiguration<TblCheck>
    {
        public TblCheckMap()
        {
            // Table Name
            this.ToTable("TblCheck", "dbo");

            // Primary Key
            this.HasKey(t => t.CheckID);

            this.Property(t => t.CheckID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // Jari is required and stored as varchar(50), unlike the nvarchar Jari column in the
            // bank mapping.
            this.Property(t => t.Jari).HasMaxLength(50).IsUnicode(false).IsRequired();
            this.Property(t => t.BranchName).HasMaxLength(50);
            this.Property(t => t.CheckDate).HasColumnType("date");
            this.Property(t => t.Description).HasMaxLength(250);


            // Relationships
            this.HasRequired(t => t.TblAccountDetail).WithMany(p => p.TblChecks).HasForeignKey(t => t.AccountDetailsID ).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblBank).WithMany(p => p.TblChecks).HasForeignKey(t => t.BankId ).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblChekRefrence).WithMany(p => p.TblChecks).HasForeignKey(t => t.RefrenceID ).WillCascadeOnDelete(false);




        }
    }
}
