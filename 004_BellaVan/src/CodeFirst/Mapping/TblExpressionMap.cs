/*
 * Maps TblExpression onto dbo.TblExpression, with an identity key, required text and a required
 * link to one factory.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblExpressionMap : EntityTypeConfiguration<TblExpression>
    {
        public TblExpressionMap(): base()
        {
            this.ToTable("TblExpression", "dbo");
            this.HasKey(t => t.ExpressionID);
            this.Property(t => t.ExpressionID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // ExpressionText is NOT NULL and capped at 150.
            this.Property(t => t.ExpressionText)
                .HasMaxLength(150)
                .IsRequired();

      
            // Every expression must belong to a factory. Deleting a factory that still has
            // expressions fails rather than removing them.
            HasRequired<TblFactory>(t => t.TblFactory).WithMany(p => p.TblExpressions).HasForeignKey(t => t.FactoryID).WillCascadeOnDelete(false);
        }
    }
}
