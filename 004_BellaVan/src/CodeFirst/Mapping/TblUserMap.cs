/*
 * Maps TblUser to dbo.TblUser: identity key, required user name and password, optional short
 * colour-setting strings, an optional Edit_Password, and a required link to a store.
 */
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblUserMap : EntityTypeConfiguration<TblUser>
    {
        public TblUserMap()
        {
            // Primary Key
            this.HasKey(t => t.UserID);

            // Properties
            this.Property(t => t.UserName)
                .IsRequired()
                .HasMaxLength(50);

            // Password is NOT NULL and allows up to 500 characters.
            this.Property(t => t.Password)
                .IsRequired()
                .HasMaxLength(500);

            this.Property(t => t.TitleColor)
                .HasMaxLength(20);

            this.Property(t => t.HeaderColor)
                .HasMaxLength(20);

            this.Property(t => t.FooterColor)
                .HasMaxLength(20);

            this.Property(t => t.BodyColor)
                .HasMaxLength(20);

            // SpecificColor and focuscolor allow 10 characters, while the four other colour fields
            // allow 20.
            this.Property(t => t.SpecificColor)
                .HasMaxLength(10);

            this.Property(t => t.focuscolor)
                .HasMaxLength(10);

            // Edit_Password is nullable and capped at 50 characters.
            this.Property(t => t.Edit_Password)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("TblUser", "dbo");
            this.Property(t => t.UserID).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);


            // Every user must reference a store through a non-nullable StoreID; with cascade off,
            // deleting a store that still has users fails.
            this.HasRequired(t => t.TblStore)
                .WithMany(t => t.TblUsers)
                .HasForeignKey(d => d.StoreID)
                .WillCascadeOnDelete(false);

        }


    }
}
