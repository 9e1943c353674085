/*
 * Maps TblCustomerAccType onto dbo.TblCustomerAccType, with an identity key, a required name and
 * an optional description.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblCustomerAccTypeMap : EntityTypeConfiguration<TblCustomerAccType>
    {
        public TblCustomerAccTypeMap(): base()
        {
            this.ToTable("TblCustomerAccType", "dbo");
            this.HasKey(t => t.CustomerAccTypeID);
      
            // The database generates CustomerAccTypeID on insert, so a value set before saving is
            // not what gets stored.
            this.Property(t => t.CustomerAccTypeID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            this.Property(t => t.CustomerAccTypeName)
                .HasMaxLength(150)
                .IsRequired();

            // No IsRequired here, so AccDescription may be null, up to 250 long.
            this.Property(t => t.AccDescription)
                .HasMaxLength(250);

       
        }
    }
}
