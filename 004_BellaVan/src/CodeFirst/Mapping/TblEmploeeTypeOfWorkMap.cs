/*
 * Maps TblEmploeeTypeOfWork onto dbo.TblEmploeeTypeOfWork, with an identity key and a required
 * name capped at 50.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblEmploeeTypeOfWorkMap : EntityTypeConfiguration<TblEmploeeTypeOfWork>
    {
        public TblEmploeeTypeOfWorkMap(): base()
        {
            this.ToTable("TblEmploeeTypeOfWork", "dbo");
            this.HasKey(t => t.TypeOfWorkID);
            // The database fills TypeOfWorkID on insert. Employees refer to it through their
            // TypeOfWorkID key.
            this.Property(t => t.TypeOfWorkID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            this.Property(t => t.TypeOfWorkName)
                .HasMaxLength(50)
                .IsRequired();

      
        }
    }
}
