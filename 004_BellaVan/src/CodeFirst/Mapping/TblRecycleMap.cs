/*
 * Maps the recycle entity onto dbo.TblRecycle, keyed by a database-generated RecycleID, with a
 * timestamp and a required computer name of up to 50 characters.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblRecycleMap : EntityTypeConfiguration<TblRecycle>
    {
        public TblRecycleMap()
        {
            // Primary Key
            this.HasKey(t => t.RecycleID);

            // Properties
            Property(t => t.RecycleID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // The datetime type rounds to about 1/300 of a second, so 12:00:00.001 is stored as
            // 12:00:00.000.
            Property(t => t.RecycleDateTime)
                .HasColumnType("datetime");
            Property(t => t.ComputerName)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("TblRecycle", "dbo");
        }
    }
}
