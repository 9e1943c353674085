/*
 * Plain data holders for cheque records: CheckProperty groups a list of CheckPropertydt entries
 * with an optional Row value, and each CheckPropertydt carries one cheque's bank, branch, amount,
 * dates, customer and document number.
 */
using System;
using System.Collections.Generic;

namespace BellaVan
{
    public class CheckProperty
    {
        public List<CheckPropertydt> lstDt { get; set; }

        /// <summary>
        /// Nullable, so an unset Row stays null instead of zero.
        /// </summary>
        public int? Row { get; set; }

        public CheckProperty() { }
        public CheckProperty(List<CheckPropertydt> _lstDt)
        {
            // Stores the given list reference as it is; no copy is made and null is accepted.
            this.lstDt = _lstDt;
        }
    }

    public class CheckPropertydt
    {
        public long Jari { get; set; }
        public long? AccountDetailsID { get; set; }
        public decimal? Amount { get; set; }
        public int? BankId { get; set; }
        public long? BranchCode { get; set; }
        public string BranchName { get; set; }
        public DateTime? CheckDate { get; set; }
        public long? CheckID { get; set; }
        public long? CheckNumber { get; set; }
        public byte CheckType { get; set; }
        public string Description { get; set; }

        public long? CustomerID { get; set; }
        public string CustomerName { get; set; }
        public DateTime? AccountDate { get; set; }
        public long DocumentNumber { get; set; }
        public CheckPropertydt(long _Jari, long? _AccountDetailsID, 
            decimal? _Amount, int? _BankId, long? _BranchCode, string _BranchName, 
            DateTime? _CheckDate, long? _CheckID, long? _CheckNumber, byte _CheckType, string _Description, long? _CustomerID, string _CustomerName, DateTime? _AccountDate, long _DocumentNumber)
        {
            // Each argument goes unchanged into the property of the same name, with no checks or
            // conversion.
            this.Jari = _Jari;
            this.AccountDetailsID = _AccountDetailsID;
            this.Amount = _Amount;
            this.BankId = _BankId;
            this.BranchCode = _BranchCode;
            this.BranchName = _BranchName;
            this.CheckDate = _CheckDate;
            this.CheckID = _CheckID;
            this.CheckNumber = _CheckNumber;
            this.CheckType = _CheckType;
            this.Description = _Description;
            this.CustomerID = _CustomerID;
            this.CustomerName = _CustomerName;
            this.AccountDate = _AccountDate;
            this.DocumentNumber = _DocumentNumber;
        }

        /// <summary>
        /// Leaves the nullable properties null and Jari, CheckType and DocumentNumber at zero, to
        /// be filled through the property setters.
        /// </summary>
        public CheckPropertydt() { }
    }
}
