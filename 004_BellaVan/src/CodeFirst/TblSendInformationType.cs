/*
 * Named send-channel type with a byte id and an image kept as raw bytes.
 */
namespace BellaVan.CodeFirst
{
    public class TblSendInformationType
    {
        public byte SendInformationTypeID { get; set; }
        public string SendInformationTypeName { get; set; }
        public byte[] SendInformationImage { get; set; }
    }
}
