/*
 * Holds one chat entry: department, header, content, status and type codes, a serial number, an
 * optional timestamp and the ID of a chat it links to.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblChat
    {
        public long ChatID { get; set; }
        public int DepartmentID { get; set; }
        public string ChatHeader { get; set; }
        public byte Status { get; set; }
        public string SerialNumber { get; set; }
        public byte ChatType { get; set; }
        public long LinkWithChatID { get; set; }
        public string ChatContent { get; set; }
        public Nullable<System.DateTime> DateTime { get; set; }
    }
}
