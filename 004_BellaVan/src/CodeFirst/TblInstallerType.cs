/*
 * Pairs an installer type ID with a number and a name.
 */
namespace BellaVan.CodeFirst
{
    public class TblInstallerType
    {
        public int InstallerTypeID { get; set; }
        public int InstallerTypeNumber { get; set; }
        public string InstallerTypeName { get; set; }
    }
}
