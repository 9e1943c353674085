/*
 * Maps TblDiningTable onto dbo.TblDiningTable, with an identity TableID key and an optional Title.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblDiningTableMap : EntityTypeConfiguration<TblDiningTable>
    {
        public TblDiningTableMap(): base()
        {
            this.ToTable("TblDiningTable", "dbo");
            this.HasKey(t => t.TableID);
            this.Property(t => t.TableID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // Title is not required, so a table row may have no title, and one is capped at 50.
            this.Property(t => t.Title)
                .HasMaxLength(50);

      
        }
    }
}
