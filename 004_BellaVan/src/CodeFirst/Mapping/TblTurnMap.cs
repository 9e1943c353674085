/*
 * Maps TblTurn to dbo.TblTurn: an identity key TurnID and a required TurnName of at most 50
 * characters, with no relationships configured here.
 */
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblTurnMap : EntityTypeConfiguration<TblTurn>
    {
        public TblTurnMap()
        {
            // Primary Key
            this.HasKey(t => t.TurnID);

            // Properties
            this.Property(t => t.TurnName)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("TblTurn", "dbo");

            // Identity makes the database assign TurnID, so new rows need no key set in code.
            this.Property(t => t.TurnID)
            .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);


        }


    }
}
