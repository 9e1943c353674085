/*
 * Entity for one archived file: its bytes in ArchiveFile plus extension, name, path and file type,
 * linked to its parent TblArchiveMain by ArchiveMainID.
 */
namespace BellaVan.CodeFirst
{
    public class TblArchiveDetail
    {
        public long ArchiveDetailsID { get; set; }
        public string ArchiveDetialsDescription { get; set; }
        public byte[] ArchiveFile { get; set; }
        public string ArchiveFileExtension { get; set; }
        public int FileTypeID { get; set; }
        public string FileName { get; set; }
        public string Path { get; set; }
        public long ArchiveMainID { get; set; }

        public virtual TblArchiveMain TblArchiveMain { get; set; }
    }
}
