/*
 * Maps TblDepartment onto dbo.TblDepartment, with an identity key and a required name capped at
 * 250.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblDepartmentMap : EntityTypeConfiguration<TblDepartment>
    {
        public TblDepartmentMap(): base()
        {
            this.ToTable("TblDepartment", "dbo");
            this.HasKey(t => t.DepartmentID);
            // The database assigns DepartmentID on insert.
            this.Property(t => t.DepartmentID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            this.Property(t => t.DepartmentName)
                .HasMaxLength(250)
                .IsRequired();

      
        }
    }
}
