/*
 * Maps the sales man entity onto dbo.TblSalesMan, giving it an identity key, a required name of up
 * to 250 characters, contact columns, and start and end dates.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblSalesManMap : EntityTypeConfiguration<TblSalesMan>
    {
        public TblSalesManMap()
        {
            // Primary Key
            this.HasKey(t => t.SalesManID);

            // Properties
            Property(t => t.SalesManID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // Validation rejects a null name or one longer than 250 characters when SaveChanges
            // runs.
            Property(t => t.SalesManName)
                .IsRequired()
                .HasMaxLength(250);
            Property(t => t.SalesManTel)
                .HasMaxLength(50);
            Property(t => t.SalesManMob)
                .HasMaxLength(50);
            Property(t => t.SalesManAddress)
                .IsMaxLength();
            // The date column type keeps only the day, so a start at 10:30 on some day reads back
            // as midnight of that day; DateOfEnd behaves the same way.
            Property(t => t.DateOfStart)
                .HasColumnType("date");
            Property(t => t.DateOfEnd)
                .HasColumnType("date");
            Property(t => t.password)
                .HasMaxLength(50);
            Property(t => t.SalesManDescription)
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("TblSalesMan", "dbo");
        }
    }
}
