/*
 * Maps TblCustomerRelation onto dbo.TblCustomerRelation, a link row joining two customers through
 * CustomerID and LinkToCustomerID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblCustomerRelationMap : EntityTypeConfiguration<TblCustomerRelation>
    {
        public TblCustomerRelationMap(): base()
        {
            this.ToTable("TblCustomerRelation", "dbo");
            this.HasKey(t => t.RelationID);
            this.Property(t => t.RelationID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

      
            // Both keys point at TblCustomer and feed two separate collections on it. With cascade
            // turned on for both, SQL Server would reject them as multiple cascade paths, so
            // deleting a linked customer fails instead.
            HasRequired<TblCustomer>(t => t.TblCustomer).WithMany(p => p.TblCustomerRelations).HasForeignKey(t => t.CustomerID).WillCascadeOnDelete(false);
            HasRequired<TblCustomer>(t => t.TblCustomer1).WithMany(p => p.TblCustomerRelations1).HasForeignKey(t => t.LinkToCustomerID).WillCascadeOnDelete(false);
        }
    }
}
