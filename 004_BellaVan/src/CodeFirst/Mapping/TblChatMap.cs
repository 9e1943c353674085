/*
 * Maps TblChat to dbo.TblChat with a required header of up to 500 characters, required unbounded
 * content and a datetime timestamp; it declares no relationships.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblChatMap : EntityTypeConfiguration<TblChat>
    {
        public TblChatMap()
        {
            // Table Name
            this.ToTable("TblChat", "dbo");

            this.HasKey(t => t.ChatID);
            this.Property(t => t.ChatID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(t => t.ChatHeader).HasMaxLength(500).IsRequired();
            // SerialNumber is an optional varchar(30) column, so it holds non-Unicode text only.
            this.Property(t => t.SerialNumber).HasMaxLength(30).IsUnicode(false);
            this.Property(t => t.ChatContent).IsMaxLength().IsRequired();
            this.Property(t => t.DateTime).HasColumnType("datetime");

        }
    }
}
