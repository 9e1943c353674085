/*
 * Plain row pairing a pay/receipt name with a reference id and an integer value.
 */
namespace BellaVan.CodeFirst
{
    public class TblPayReceiptType
    {
        public long PayReceiptID { get; set; }
        public string PayReceiptName { get; set; }
        public int RefrenceID { get; set; }
        public int PayReceiptValue { get; set; }
    }
}
