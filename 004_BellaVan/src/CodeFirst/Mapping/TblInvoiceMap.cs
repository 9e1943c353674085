/*
 * Maps the invoice header entity to dbo.TblInvoice and sets column types for its customer details,
 * dates and totals. Each invoice must link to a customer, a store and a user, and may link to an
 * installer. Cascading deletes are switched off on every link, so removing any of those parent
 * rows fails while an invoice still points at it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblInvoiceMap : EntityTypeConfiguration<TblInvoice>
    {
        public TblInvoiceMap()
        {
            // Primary Key
            this.HasKey(t => t.InvoiceID);

            // Properties
            this.Property(t => t.InvoiceID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.CustomerName)
                .HasMaxLength(250);

            this.Property(t => t.Address)
                .IsMaxLength();

            this.Property(t => t.Mob)
                .HasMaxLength(50);

            this.Property(t => t.Tel)
                .HasMaxLength(50);

            // InvoiceDate is a date column that drops the time of day, while the two datetime
            // columns below keep it.
            this.Property(t => t.InvoiceDate)
                .HasColumnType("date");

            this.Property(t => t.Description)
                .IsMaxLength();

            this.Property(t => t.InvoiceSystemDateTime)
                .HasColumnType("datetime");

            this.Property(t => t.DeliveryDate)
                .HasColumnType("datetime");

            this.Property(t => t.DiscountAmount)
                .HasColumnType("money");

            // smallmoney keeps four decimals, so a 7.5 percent discount is stored as 7.5000.
            this.Property(t => t.DiscountPercent)
                .HasColumnType("smallmoney");

            this.Property(t => t.TotalAmount)
                .HasColumnType("money");

            this.Property(t => t.PostalCod)
                .HasMaxLength(50);

            this.Property(t => t.NationalCod)
                .HasMaxLength(50);

            this.Property(t => t.CustomerCodes)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("TblInvoice", "dbo");

            // Relationships

            this.HasRequired(t => t.TblCustomer)
                .WithMany(t => t.TblInvoices)
                .HasForeignKey(t => t.CustomerID)
                .WillCascadeOnDelete(false);

            // HasOptional makes InstallerID a nullable foreign key, so an invoice can be saved
            // before any installer is assigned.
            this.HasOptional(t => t.TblInstaller)
                .WithMany(t => t.TblInvoices)
                .HasForeignKey(t => t.InstallerID)
                .WillCascadeOnDelete(false);

            this.HasRequired(t => t.TblStore)
                .WithMany(t => t.TblInvoices)
                .HasForeignKey(t => t.StoreID)
                .WillCascadeOnDelete(false);

            this.HasRequired(t => t.TblUser)
                .WithMany(t => t.TblInvoices)
                .HasForeignKey(t => t.UserID)
                .WillCascadeOnDelete(false);
        }
    }
}
