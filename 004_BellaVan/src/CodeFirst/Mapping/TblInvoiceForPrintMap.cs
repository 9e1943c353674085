/*
 * Maps the print entry entity to dbo.TblInvoiceForPrint with a database-generated identity key and
 * no relationships.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblInvoiceForPrintMap : EntityTypeConfiguration<TblInvoiceForPrint>
    {
        public TblInvoiceForPrintMap()
        {
            // Primary Key
            this.HasKey(t => t.PrintID);

            // Properties
            this.Property(t => t.PrintID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Optional label of up to 150 characters; nothing here marks it required, so null is
            // allowed.
            this.Property(t => t.PrintLable)
                .HasMaxLength(150);

            // Table & Column Mappings
            this.ToTable("TblInvoiceForPrint", "dbo");
        }
    }
}
