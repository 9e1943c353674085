/*
 * Holds one message text for a number, with its send state and an optional delivery time.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblMessageDetail
    {
        public long MessageDetailsID { get; set; }
        public long MessageID { get; set; }
        public string Number { get; set; }
        public string Message { get; set; }
        public string MessageRefrenceID { get; set; }
        public bool BeSent { get; set; }
        /// <summary>
        /// This is a byte, so in the default unchecked context incrementing 255 gives 0.
        /// </summary>
        public byte CountOfSent { get; set; }
        public Nullable<System.DateTime> DeliveryDateTime { get; set; }
    }
}
