/*
 * Describes an account type with its name, code, level, description, balance and nature codes, a
 * parent ID and a main code. It has no navigation properties, so it links to other records only
 * through these numbers.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblCustomerAccType
    {
        public int CustomerAccTypeID { get; set; }
        public string CustomerAccTypeName { get; set; }
        public long ParentID { get; set; }
        public long AccCod { get; set; }
        public byte Level { get; set; }
        public string AccDescription { get; set; }
        public byte TypeOfBalance { get; set; }
        public Nullable<byte> Nature { get; set; }
        public int RelationID { get; set; }
        public byte Recycle { get; set; }
        public long AccMainCod { get; set; }
    }
}
