/*
 * Maps the serial main entity onto dbo.TblSerialMain. Each row holds an operation date, customer
 * contact text and a system timestamp, and is tied to one customer, one operation type and one
 * store. TblSerialDetailMap links detail rows back to it through SerialMainID.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblSerialMainMap : EntityTypeConfiguration<TblSerialMain>
    {
        public TblSerialMainMap()
        {
            // Primary Key
            this.HasKey(t => t.SerialMainID);

            // Properties
            Property(t => t.SerialMainID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // OperationDate is a date column and drops the time of day, while
            // OperationSystemDateTime below is datetime and keeps it.
            Property(t => t.OperationDate)
                .HasColumnType("date");
            Property(t => t.Description)
                .IsMaxLength();
            // Customer name and phone numbers are stored as text columns on this row, in addition
            // to the CustomerID link.
            Property(t => t.CustomerName)
               .HasMaxLength(150);
            Property(t => t.CustomerMob)
               .HasMaxLength(50);
            Property(t => t.CustomerTel)
               .HasMaxLength(50);
            Property(t => t.OperationSystemDateTime)
               .HasColumnType("datetime");

            // Table & Column Mappings
            this.ToTable("TblSerialMain", "dbo");

            // Relationships
            this.HasRequired(t => t.TblCustomer)
                .WithMany(p => p.TblSerialMains)
                .HasForeignKey(t => t.CustomerID)
                .WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblOperationType)
                .WithMany(p => p.TblSerialMains)
                .HasForeignKey(t => t.OperationTypeID)
                .WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblStore)
                .WithMany(p => p.TblSerialMains)
                .HasForeignKey(t => t.StoreID)
                .WillCascadeOnDelete(false);

        }
    }
}
