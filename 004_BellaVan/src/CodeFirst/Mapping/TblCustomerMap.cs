/*
 * Maps TblCustomer onto dbo.TblCustomer and sets its length caps, column types and required links.
 * Most text columns get a fixed cap of 50, 150 or 250, and three free-text fields are unbounded.
 * The four date properties are stored as datetime2. The customer must point at one identity,
 * level, turn and store row, and none of those links cascades deletes. Other maps point back at
 * customers: relations link two of them, and each employee belongs to one.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblCustomerMap : EntityTypeConfiguration<TblCustomer>
    {
        public TblCustomerMap(): base()
        {
            this.ToTable("TblCustomer", "dbo");
            this.HasKey(t => t.CustomerID);
            this.Property(t => t.CustomerID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // CustomerName is the only column here marked required; every other text column
            // accepts null.
            this.Property(t => t.CustomerName)
                .HasMaxLength(150)
                .IsRequired();

            this.Property(t => t.CustomerWebSiteAddress)
                .HasMaxLength(150);

            this.Property(t => t.CustomerSmsCenterNumber)
                .HasMaxLength(50);

            this.Property(t => t.CustomerEmail)
                .HasMaxLength(50);

            this.Property(t => t.CustomerMob)
                .HasMaxLength(50);

            this.Property(t => t.CustomerTel)
                .HasMaxLength(50);

            this.Property(t => t.CustomerFaxNumber)
                .HasMaxLength(50);

            // IsMaxLength removes the length cap, giving an nvarchar(max) column for long text
            // such as descriptions and addresses.
            this.Property(t => t.Description)
                .IsMaxLength();

            this.Property(t => t.CustomerAddress)
                .IsMaxLength();

            this.Property(t => t.CustomerNationalCod)
                .HasMaxLength(50);

            this.Property(t => t.CustomerPostalCod)
                .HasMaxLength(50);

            // datetime2 accepts dates back to year 0001, whereas plain datetime starts at 1753, so
            // an unset DateTime value can still be stored.
            this.Property(t => t.DateOfMarried)
                .HasColumnType("datetime2");

            this.Property(t => t.BirthDay)
                .HasColumnType("datetime2");

            this.Property(t => t.Date3)
                .HasColumnType("datetime2");

            this.Property(t => t.Date4)
                .HasColumnType("datetime2");

            this.Property(t => t.Favorites)
                .IsMaxLength();

            this.Property(t => t.AccountNumber)
                .HasMaxLength(250);

            this.Property(t => t.CustomerAliasName)
                .HasMaxLength(250);

            this.Property(t => t.WebSite)
                .HasMaxLength(250);

            this.Property(t => t.Email)
                .HasMaxLength(250);

            this.Property(t => t.Codes)
                .HasMaxLength(50);

            this.Property(t => t.IDNumber)
                .HasMaxLength(50);

      
            // Each HasRequired makes the foreign key NOT NULL and ties it to a collection on the
            // other side. With cascade delete off, deleting an identity, level, turn or store row
            // that customers still use fails instead of removing those customers.
            HasRequired<tblIdentity>(t => t.tblIdentity).WithMany(p => p.TblCustomers).HasForeignKey(t => t.IdentityID).WillCascadeOnDelete(false);
            HasRequired<TblLevel>(t => t.TblLevel).WithMany(p => p.TblCustomers).HasForeignKey(t => t.LevelID).WillCascadeOnDelete(false);
            HasRequired<TblTurn>(t => t.TblTurn).WithMany(p => p.TblCustomers).HasForeignKey(t => t.TurnID).WillCascadeOnDelete(false);
            HasRequired<TblStore>(t => t.TblStore).WithMany(p => p.TblCustomers).HasForeignKey(t => t.StoreID).WillCascadeOnDelete(false);
        }
    }
}
