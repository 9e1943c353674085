/*
 * One software change entry with a date, a description, a status byte and a version string.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblSoftwareChangeLog
    {
        public int SoftwareID { get; set; }
        public DateTime DateOfOperation { get; set; }
        public string Description { get; set; }
        public int ID { get; set; }
        public byte Status { get; set; }
        public string version { get; set; }
    }
}
