/*
 * Maps TblStore to dbo.TblStore with an identity key, a required name, optional contact fields,
 * date-only start and end dates, and a required city link.
 */
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblStoreMap : EntityTypeConfiguration<TblStore>
    {
        public TblStoreMap()
        {
            // Primary Key
            this.HasKey(t => t.StoreID);

            // Properties
            this.Property(t => t.StoreName)
                .IsRequired()
                .HasMaxLength(50);

            // Tel, Mob and Address are each capped at 50 characters and left nullable, since none
            // is marked required.
            this.Property(t => t.Tel)
                .HasMaxLength(50);

            this.Property(t => t.Mob)
                .HasMaxLength(50);

            this.Property(t => t.Address)
                .HasMaxLength(50);

            // Only the day is stored for StoreStartDate and StoreEndDate, so any time of day is
            // lost.
            this.Property(t => t.StoreStartDate)
            .HasColumnType("date");

            this.Property(t => t.StoreEndDate)
            .HasColumnType("date");

            this.Property(t => t.Description)
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("TblStore", "dbo");

            // StoreID is generated by the database on insert.
            this.Property(t => t.StoreID)
            .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);


            // CityID is a required foreign key; with cascade off, a city that still has stores
            // cannot be deleted until those stores are moved or removed.
            this.HasRequired(t => t.TblCity)
                .WithMany(t => t.TblStores)
                .HasForeignKey(d => d.CityID)
                .WillCascadeOnDelete(false);

        }


    }
}
