/*
 * Entity Framework code-first mapping that binds the TblService entity to the dbo.TblServices
 * table. It sets a database-generated key, length limits and date-only columns. It also declares
 * three required links to cars, colours and customers, none of which cascades on delete.
 */
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblServiceMap : EntityTypeConfiguration<TblService>
    {
        public TblServiceMap()
        {
            // Primary Key
            this.HasKey(t => t.ServiceID);

            // Properties
            // Table & Column Mappings
            this.ToTable("TblServices", "dbo");

            // Identity means SQL Server assigns ServiceID on insert, and EF reads the generated
            // value back after SaveChanges.
            this.Property(t => t.ServiceID)
            .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            this.Property(t => t.CarNumber)
            .HasMaxLength(50);

            // The "date" column type keeps only the day, so any time part of StartDate or EndDate
            // is dropped when saved.
            this.Property(t => t.StartDate)
            .HasColumnType("date");

            this.Property(t => t.EndDate)
            .HasColumnType("date");

            this.Property(t => t.CertificateNumber)
            .HasMaxLength(50);

            this.Property(t => t.ChassisNumber)
            .HasMaxLength(50);

            // IsMaxLength gives the column no length cap, as nvarchar(max) on SQL Server.
            this.Property(t => t.Description)
            .IsMaxLength();

            // Relationships
            this.HasRequired(t => t.TblCar)
                .WithMany(t => t.TblServices)
                .HasForeignKey(d => d.CarID)
                .WillCascadeOnDelete(false);

            // HasRequired makes ColorID non-nullable, and with cascade off, deleting a colour that
            // still has services fails instead of removing those services; the car and customer
            // links behave the same.
            this.HasRequired(t => t.TblColor)
                .WithMany(t => t.TblServices)
                .HasForeignKey(d => d.ColorID)
                .WillCascadeOnDelete(false);

            this.HasRequired(t => t.TblCustomer)
                .WithMany(t => t.TblServices)
                .HasForeignKey(d => d.CustomerID)
                .WillCascadeOnDelete(false);

        }


    }
}
