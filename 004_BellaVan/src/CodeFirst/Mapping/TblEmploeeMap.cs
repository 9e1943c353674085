/*
 * Maps TblEmploee onto dbo.TblEmploee and chooses explicit SQL Server types for its pay, rate,
 * date and picture columns. Each employee must reference one type-of-work row, one salary-method
 * row and one customer row. None of these links cascades deletes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblEmploeeMap : EntityTypeConfiguration<TblEmploee>
    {
        public TblEmploeeMap(): base()
        {
            this.ToTable("TblEmploee", "dbo");
            this.HasKey(t => t.EmployeeID);
            this.Property(t => t.EmployeeID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // PeronalCode is the only required text column.
            this.Property(t => t.PeronalCode)
                .HasMaxLength(50)
                .IsRequired();

            this.Property(t => t.Password)
                .HasMaxLength(1500);

            // money holds four decimal places, so a salary such as 1234.56789 is stored as
            // 1234.5679.
            this.Property(t => t.Salary)
                .HasColumnType("money");

            this.Property(t => t.OverTimePrice)
                .HasColumnType("money");

            // smallmoney also keeps four decimals but is limited to about plus or minus
            // 214,748.3648, and a larger value fails when it is written.
            this.Property(t => t.MaxHoursOfDelay)
                .HasColumnType("smallmoney");

            this.Property(t => t.CoOverTime)
                .HasColumnType("smallmoney");

            this.Property(t => t.CoNightWork)
                .HasColumnType("smallmoney");

            this.Property(t => t.CoHoliday)
                .HasColumnType("smallmoney");

            this.Property(t => t.CoDelay)
                .HasColumnType("smallmoney");

            this.Property(t => t.CoAbsence)
                .HasColumnType("smallmoney");

            // datetime covers years 1753 to 9999, narrower than the datetime2 columns in
            // TblCustomerMap, so a DateTime left at its default cannot be saved here.
            this.Property(t => t.DateStart)
                .HasColumnType("datetime");

            this.Property(t => t.DateEnd)
                .HasColumnType("datetime");

            this.Property(t => t.Description)
                .IsMaxLength();

            // The image column type stores Pic as binary data.
            this.Property(t => t.Pic)
                .HasColumnType("image");

      
            // All three foreign keys are NOT NULL. With cascade off, deleting a type of work,
            // salary method or customer that an employee still uses fails.
            HasRequired<TblEmploeeTypeOfWork>(t => t.TblEmploeeTypeOfWork).WithMany(p => p.TblEmploees).HasForeignKey(t => t.TypeOfWorkID).WillCascadeOnDelete(false);
            HasRequired<TblMethodOfSalary>(t => t.TblMethodOfSalary).WithMany(p => p.TblEmploees).HasForeignKey(t => t.MethodOfSalaryID).WillCascadeOnDelete(false);
            HasRequired<TblCustomer>(t => t.TblCustomer).WithMany(p => p.TblEmploees).HasForeignKey(t => t.CustomerID).WillCascadeOnDelete(false);
        }
    }
}
