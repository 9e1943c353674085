/*
 * Maps message detail rows to dbo.TblMessageDetails with an identity key and no configured
 * relationships.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblMessageDetailMap : EntityTypeConfiguration<TblMessageDetail>
    {
        public TblMessageDetailMap()
        {
            // Primary Key
            this.HasKey(t => t.MessageDetailsID);

            // Properties
            this.Property(t => t.MessageDetailsID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Number is required and limited to 50 characters; a null value fails validation on
            // save.
            this.Property(t => t.Number)
                .IsRequired()
                .HasMaxLength(50);

            // The message text is required but unbounded, stored as nvarchar(max).
            this.Property(t => t.Message)
                .IsRequired()
                .IsMaxLength();

            this.Property(t => t.MessageRefrenceID)
                .HasMaxLength(50);

            // datetime starts at 1753, so the .NET default DateTime of year 1 cannot be stored in
            // this column.
            this.Property(t => t.DeliveryDateTime)
                .HasColumnType("datetime");

            // Table & Column Mappings
            this.ToTable("TblMessageDetails", "dbo");
        }
    }
}
