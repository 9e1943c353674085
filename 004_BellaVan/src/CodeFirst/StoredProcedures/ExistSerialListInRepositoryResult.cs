/*
 * Holds one row of serial numbers in a repository. Only INDEX can be null; the other value
 * properties default to zero.
 */
namespace BellaVan.CodeFirst.StoredProcedures
{
    public class ExistSerialListInRepositoryResult
    {
        public string ProductName { get; set; }
        public long productid { get; set; }
        public long? INDEX { get; set; }
        public byte OperationTypeID { get; set; }
        public string SerialNumber { get; set; }
    }
}
