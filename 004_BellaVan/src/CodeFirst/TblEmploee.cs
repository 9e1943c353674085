/*
 * Holds an employee's payroll and work data, linked to a customer record, a salary method and a
 * work type. It also has optional start and end dates and a picture stored as raw bytes.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblEmploee
    {
        public int EmployeeID { get; set; }
        public long CustomerID { get; set; }
        public string PeronalCode { get; set; }
        public string Password { get; set; }
        public long InsuranceCode { get; set; }
        public int MethodOfSalaryID { get; set; }
        /// <summary>
        /// Salary and the Co* factors are decimal, so a value such as 0.1 is held exactly, unlike
        /// with double.
        /// </summary>
        public decimal Salary { get; set; }
        public decimal OverTimePrice { get; set; }
        public decimal MaxHoursOfDelay { get; set; }
        public byte TypeOfWorkTime { get; set; }
        public decimal CoOverTime { get; set; }
        public decimal CoNightWork { get; set; }
        public decimal CoHoliday { get; set; }
        public decimal CoDelay { get; set; }
        public decimal CoAbsence { get; set; }
        /// <summary>
        /// This is a byte, matching TblEmploeeTypeOfWork.TypeOfWorkID, so at most 256 values fit.
        /// </summary>
        public byte TypeOfWorkID { get; set; }
        public Nullable<System.DateTime> DateStart { get; set; }
        public Nullable<System.DateTime> DateEnd { get; set; }
        public string Description { get; set; }
        public byte[] Pic { get; set; }
        public bool IsActive { get; set; }
    
        public virtual TblEmploeeTypeOfWork TblEmploeeTypeOfWork { get; set; }
        public virtual TblMethodOfSalary TblMethodOfSalary { get; set; }
        public virtual TblCustomer TblCustomer { get; set; }
    }
}
