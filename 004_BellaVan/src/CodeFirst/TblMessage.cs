/*
 * Maps a message ID to a name, with no related collections.
 */
namespace BellaVan.CodeFirst
{
    public class TblMessage
    {
        public int MessageID { get; set; }
        public string MessageName { get; set; }
    }
}
