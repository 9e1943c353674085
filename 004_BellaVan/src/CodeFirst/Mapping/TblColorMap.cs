/*
 * Maps the TblColor entity onto the dbo.TblColor table, with a database-generated ColorID key and
 * a required ColorName.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblColorMap : EntityTypeConfiguration<TblColor>
    {
        public TblColorMap(): base()
        {
            this.ToTable("TblColor", "dbo");
            this.HasKey(t => t.ColorID);
            this.Property(t => t.ColorID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // IsRequired makes the column NOT NULL, and the name's length is capped at 50.
            this.Property(t => t.ColorName)
                .HasMaxLength(50)
                .IsRequired();

      
        }
    }
}
