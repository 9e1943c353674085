/*
 * Holds one row of document data as plain properties: document number, date and ID, descriptions,
 * debit and creditor amounts, and group and account names. SystemRegisterDate is nullable, so a
 * row may have none.
 */
namespace BellaVan.Classes
{
    using System;

    class clsDafater
    {
        public long DocumentNumber { get; set; }
        public DateTime DocumentDate { get; set; }
        public string ArtiklDescription { get; set; }
        public decimal Debit { get; set; }
        public decimal Creditor { get; set; }
        public string RowDescription { get; set; }
        public string Description { get; set; }
        public long DocumentID { get; set; }
        public string GroupName { get; set; }
        public string AccName { get; set; }
        public DateTime? SystemRegisterDate { get; set; }
    }

}
