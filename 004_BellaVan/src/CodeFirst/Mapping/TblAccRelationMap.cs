/*
 * Configures how Entity Framework maps TblAccRelation to dbo.TblAccRelation, where RelationID is a
 * database-generated identity key and RelationName is a required column of at most 150 characters.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblAccRelationMap : EntityTypeConfiguration<TblAccRelation>
    {
        public TblAccRelationMap()
        {
            // Table Name
            this.ToTable("TblAccRelation", "dbo");

            this.HasKey(t => t.RelationID);

            this.Property(t => t.RelationID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.RelationName).HasMaxLength(150).IsRequired();
        }
    }
}
