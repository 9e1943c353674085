/*
 * Maps TblMethodOfSalary to the dbo table of the same name, whose key is an identity that the
 * database assigns on insert and that is read back after the save.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblMethodOfSalaryMap : EntityTypeConfiguration<TblMethodOfSalary>
    {
        public TblMethodOfSalaryMap()
        {
            // Primary Key
            this.HasKey(t => t.MethodOfSalaryID);

            // Properties
            this.Property(t => t.MethodOfSalaryID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // The name is required and capped at 50 characters.
            this.Property(t => t.MethodOfSalaryName)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("TblMethodOfSalary", "dbo");
        }
    }
}
