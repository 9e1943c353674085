/*
 * Maps TblBox to dbo.TblBox. Each box has a required code of up to 150 characters and must
 * reference both the customer it was received from and a user, with no cascade delete on either
 * link.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblBoxMap : EntityTypeConfiguration<TblBox>
    {
        public TblBoxMap()
        {
            // Table Name
            this.ToTable("TblBox", "dbo");

            this.HasKey(t => t.BoxID);
            this.Property(t => t.BoxID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(t => t.BoxCod).HasMaxLength(150).IsRequired();
            this.Property(t => t.DateOfCreate).HasColumnType("datetime");
            // DateOfCreate keeps the time as a datetime, while DateOfDelivery is a date column and
            // drops any time part.
            this.Property(t => t.DateOfDelivery).HasColumnType("date");

            // Relationships
            this.HasRequired(t => t.TblCustomer).WithMany(p => p.TblBoxes).HasForeignKey(t => t.ReceiveFromCustomerID).WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblUser).WithMany(p => p.TblBoxes).HasForeignKey(t => t.UserID ).WillCascadeOnDelete(false);

        }
    }
}
