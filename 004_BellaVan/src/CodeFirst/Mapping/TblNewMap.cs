/*
 * Maps TblNew to dbo.TblNews, a table name that differs from the class name. The header and text
 * are required, the image column is unbounded, the start and end dates are datetime, and the
 * serial number and web page have length caps.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblNewMap : EntityTypeConfiguration<TblNew>
    {
        public TblNewMap()
        {
            // Primary Key
            this.HasKey(t => t.NewsID);

            // Properties
            this.Property(t => t.NewsID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.NewsHeader)
                .IsRequired()
                .HasMaxLength(250);

            this.Property(t => t.NewsText)
                .IsRequired()
                .IsMaxLength();

            // IsMaxLength removes the length limit, giving a max-sized column.
            this.Property(t => t.NewsHeaderImage)
                .IsMaxLength();

            this.Property(t => t.NewsStartDate)
                .HasColumnType("datetime");

            this.Property(t => t.NewsEndDate)
                .HasColumnType("datetime");

            this.Property(t => t.SerialNumber)
                .HasMaxLength(50);

            // The web page value may be up to 500 characters.
            this.Property(t => t.NewsWebPage)
                .HasMaxLength(500);

            // Table & Column Mappings
            this.ToTable("TblNews", "dbo");
        }
    }
}
