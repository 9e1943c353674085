/*
 * Maps the TblCity entity onto the dbo.TblCity table, with a database-generated CityID key and
 * length and null rules for its text columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblCityMap : EntityTypeConfiguration<TblCity>
    {
        public TblCityMap(): base()
        {
            this.ToTable("TblCity", "dbo");
            this.HasKey(t => t.CityID);
            // Identity makes the database assign CityID on insert, and EF reads the new value back
            // into the entity after SaveChanges.
            this.Property(t => t.CityID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            this.Property(t => t.CityName)
                .HasMaxLength(50)
                .IsRequired();

            // OstanCode has the same 50 cap but is not required, so unlike CityName and OstanName
            // its column accepts null.
            this.Property(t => t.OstanCode)
                .HasMaxLength(50);

            this.Property(t => t.OstanName)
                .HasMaxLength(50)
                .IsRequired();
        }
    }
}
