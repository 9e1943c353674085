/*
 * Holds an operation type keyed by a byte, the same type as TblSerialMain.OperationTypeID. The
 * constructor starts its serial-main collection empty, not null.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblOperationType
    {
        public TblOperationType()
        {
            // Empty set, so serial mains can be added to a new instance without a null check.
            this.TblSerialMains = new HashSet<TblSerialMain>();
        }

        public byte OperationTypeID { get; set; }
        public string OperationTypeName { get; set; }

        public virtual ICollection<TblSerialMain> TblSerialMains { get; set; }
    }
}
