/*
 * Holds a database's name, account name, fiscal-year name and icon image.
 */
using System.Drawing;

namespace BellaVan
{
    public class clsDataBasePropperty
    {
        public string DataBaseName { get; set; }
        public string AccName { get; set; }
        public string  FiscalYearName { get; set; }
        public Image  AccIconImage { get; set; }
    }
}
