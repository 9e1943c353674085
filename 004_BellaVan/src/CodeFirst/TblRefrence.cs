/*
 * Named reference row with an id and a description.
 */
namespace BellaVan.CodeFirst
{
    public class TblRefrence
    {
        public int RefrenceID { get; set; }
        public string RefrenceName { get; set; }
        public string RefrenceDescription { get; set; }
    }
}
