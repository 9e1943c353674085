/*
 * Simple row holding an integer id and a settlement text.
 */
namespace BellaVan.CodeFirst
{
    public class tblSettlement
    {
        public int ID { get; set; }
        public string Settlement { get; set; }
    }
}
