/*
 * Maps option rows to dbo.TblOption, where each row carries a required name plus separate number,
 * date-time and text value columns, and no relationships.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblOptionMap : EntityTypeConfiguration<TblOption>
    {
        public TblOptionMap()
        {
            // Primary Key
            this.HasKey(t => t.OptionID);

            // Properties
            this.Property(t => t.OptionID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.OptionName)
                .IsRequired()
                .IsMaxLength();

            // decimal(18,5) allows 13 digits before the point and 5 after, so 0.00001 is the
            // smallest step kept.
            this.Property(t => t.OptionValueNumber)
                .HasPrecision(18, 5);

            // datetime2 accepts dates back to year 1, unlike the datetime columns mapped
            // elsewhere.
            this.Property(t => t.OptionValueDateTime)
                .HasColumnType("datetime2");

            this.Property(t => t.OptionValueText)
                .IsMaxLength();

            this.Property(t => t.OptionDescription)
                .IsMaxLength();

            // ControlVal is limited to 50 characters.
            this.Property(t => t.ControlVal)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("TblOption", "dbo");
        }
    }
}
