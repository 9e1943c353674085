/*
 * Holds fifteen auto-properties and no logic. They are a serial and a description, factory,
 * product and repository IDs each paired with a name, a product serial, two boolean flags and four
 * integer counts. Nothing here computes or checks the counts or flags; whatever fills the object
 * sets them.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlTypes;
using System.ServiceProcess;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// مدل سریال در گزارش مغایرت
    /// </summary>
    internal class clsMoghayeratSerial
    {
        public string SerialNumber { get; set; }
        public string Description { get; set; }
        public int FactoryID { get; set; }
        public string FactoryName { get; set; }
        public long ProductID { get; set; }
        public string ProductName { get; set; }
        public int RepositoryID { get; set; }
        public string RepositoryName { get; set; }
        public string ProductSerial { get; set; }
        public bool SerialInNewTotal { get; set; }
        public bool ExitInRepository { get; set; }
        public int DiferentSerialCount { get; set; }
        public int SameSerialCount { get; set; }
        public int RepositoryTotalCount { get; set; }
        public int NewTotalCount { get; set; }
    }
}
