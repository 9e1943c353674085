/*
 * Stores mail server settings (host, port, SSL flag, user name, password and description) and
 * starts an empty set of the factories that point to it.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblEmailSetting
    {
        public TblEmailSetting()
        {
            this.TblFactories = new HashSet<TblFactory>();
        }

        public int EmailID { get; set; }
        public byte EmailType { get; set; }
        public string SmTP { get; set; }
        /// <summary>
        /// The port is a plain int and is not range-checked here.
        /// </summary>
        public int EmailPortNumber { get; set; }
        public bool IsSsl { get; set; }
        public string EmailUserName { get; set; }
        public string EmailPassword { get; set; }
        public string EmailDescription { get; set; }

        public virtual ICollection<TblFactory> TblFactories { get; set; }
    }
}
