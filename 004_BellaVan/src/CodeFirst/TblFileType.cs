/*
 * Names a file type under a byte ID from 0 to 255.
 */
namespace BellaVan.CodeFirst
{
    public class TblFileType
    {
        public byte FileTypeID { get; set; }
        public string FileTypeName { get; set; }
    }
}
