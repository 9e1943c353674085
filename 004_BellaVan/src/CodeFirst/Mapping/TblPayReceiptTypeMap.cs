/*
 * Configures how Entity Framework maps the pay receipt type entity onto dbo.TblPayReceiptType,
 * with a database-generated key and a required name.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblPayReceiptTypeMap : EntityTypeConfiguration<TblPayReceiptType>
    {
        public TblPayReceiptTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.PayReceiptID);

            // Properties
            Property(t => t.PayReceiptID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // IsRequired makes the column NOT NULL, and validation rejects a name longer than 150
            // characters before the insert runs.
            Property(t => t.PayReceiptName)
                .IsRequired()
                .HasMaxLength(150);

            // Table & Column Mappings
            this.ToTable("TblPayReceiptType", "dbo");
        }
    }
}
