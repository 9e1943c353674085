/*
 * Maps invoice line rows to dbo.TblInvoiceDetails and fixes the SQL types of the amount, quantity,
 * percentage and tax columns. Each line is tied to five required parents: a factory, a repository,
 * a salesman, a product and its invoice. All five foreign keys are non-null and none of the links
 * cascades on delete. A parent row that still has lines therefore cannot be removed until those
 * lines are deleted or moved.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblInvoiceDetailMap : EntityTypeConfiguration<TblInvoiceDetail>
    {
        public TblInvoiceDetailMap()
        {
            // Primary Key
            this.HasKey(t => t.InvoiceDetailsID);

            // Properties
            this.Property(t => t.InvoiceDetailsID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Quantities use money rather than an integer type, so fractional amounts such as 2.5
            // are kept, to four decimal places.
            this.Property(t => t.Quantity)
                .HasColumnType("money");

            this.Property(t => t.UnitPrice)
                .HasColumnType("money");

            this.Property(t => t.TotalAmount)
                .HasColumnType("money");

            this.Property(t => t.DiscountAmount)
                .HasColumnType("money");

            // Percentages use smallmoney, which also keeps four decimals but tops out near
            // 214,748, ample for values like 12.5.
            this.Property(t => t.DiscountPercent)
                .HasColumnType("smallmoney");

            this.Property(t => t.Quantity2)
                .HasColumnType("money");

            this.Property(t => t.Quantity3)
                .HasColumnType("money");

            // IsMaxLength makes this an unbounded nvarchar(max) column.
            this.Property(t => t.RowDescription)
                .IsMaxLength();

            this.Property(t => t.DateOfTsv)
                .HasColumnType("datetime");

            this.Property(t => t.TotalAmountTaxDiscount)
                .HasColumnType("money");

            this.Property(t => t.TaxCityPercent)
                .HasColumnType("smallmoney");

            this.Property(t => t.TaxCityAmount)
                .HasColumnType("money");

            this.Property(t => t.TaxPercent)
                .HasColumnType("smallmoney");

            this.Property(t => t.TaxAmount)
                .HasColumnType("money");

            // Table & Column Mappings
            this.ToTable("TblInvoiceDetails", "dbo");

            // Relationships
            this.HasRequired(t => t.TblFactory)
                .WithMany(t => t.TblInvoiceDetails)
                .HasForeignKey(t => t.FactoryID)
                .WillCascadeOnDelete(false);

            this.HasRequired(t => t.TblRepository)
                .WithMany(t => t.TblInvoiceDetails)
                .HasForeignKey(t => t.RepositoryID)
                .WillCascadeOnDelete(false);

            this.HasRequired(t => t.TblSalesMan)
                .WithMany(t => t.TblInvoiceDetails)
                .HasForeignKey(t => t.SalesManID)
                .WillCascadeOnDelete(false);

            this.HasRequired(t => t.TblProduct)
                .WithMany(t => t.TblInvoiceDetails)
                .HasForeignKey(t => t.ProductID)
                .WillCascadeOnDelete(false);

            // Deleting an invoice does not remove its lines; with cascade off, the database
            // rejects the delete while lines still reference it.
            this.HasRequired(t => t.TblInvoice)
                .WithMany(t => t.TblInvoiceDetails)
                .HasForeignKey(t => t.InvoiceID)
                .WillCascadeOnDelete(false);

        }
    }
}
