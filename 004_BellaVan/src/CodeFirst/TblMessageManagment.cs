/*
 * Describes a message batch by its send and message types, creation time, optional send window,
 * user, document and reference IDs, and a Recycle byte.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblMessageManagment
    {
        public long MessageID { get; set; }
        public int SendTypeID { get; set; }
        public int MessageType { get; set; }
        public System.DateTime MessageDateTime { get; set; }
        /// <summary>
        /// UserID is an int here, while TblInvoice, TblNote and others hold UserID as a short.
        /// </summary>
        public int UserID { get; set; }
        public Nullable<System.DateTime> MessageSendFromDateTime { get; set; }
        public Nullable<System.DateTime> MessageSendToDateTime { get; set; }
        public string Description { get; set; }
        public byte Recycle { get; set; }
        public long DocumentID { get; set; }
        public long RefrenceID { get; set; }
    }
}
