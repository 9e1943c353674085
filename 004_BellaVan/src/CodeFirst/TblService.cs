/*
 * Links a customer to a car service record with car, colour, dates, certificate and chassis
 * numbers, and an active flag.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblService
    {
        public int ServiceID { get; set; }
        public long CustomerID { get; set; }

        public int CarID { get; set; }
        public string CarNumber { get; set; }
        /// <summary>
        /// CarModel is nullable while ColorID is not, so a record always has a colour id but may
        /// omit the model.
        /// </summary>
        public Nullable<int> CarModel { get; set; }
        public int ColorID { get; set; }
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public bool IsActive { get; set; }
        public string CertificateNumber { get; set; }
        public string ChassisNumber { get; set; }
        public string Description { get; set; }

        public virtual TblCar TblCar { get; set; }
        public virtual TblColor TblColor { get; set; }
        public virtual TblCustomer TblCustomer { get; set; }
    }
}
