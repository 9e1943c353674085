/*
 * Maps tblIdentity onto dbo.tblIdentity, with an identity key and a required IdentityName.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class tblIdentityMap : EntityTypeConfiguration<tblIdentity>
    {
        public tblIdentityMap(): base()
        {
            this.ToTable("tblIdentity", "dbo");
            this.HasKey(t => t.IdentityID);
            this.Property(t => t.IdentityID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // Capped at 50. Customers point at this table through their required IdentityID key.
            this.Property(t => t.IdentityName)
                .HasMaxLength(50)
                .IsRequired();

      
        }
    }
}
