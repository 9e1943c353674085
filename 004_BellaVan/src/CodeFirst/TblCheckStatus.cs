/*
 * Pairs a check ID with a numeric status and a reference back to that check.
 */
namespace BellaVan.CodeFirst
{
    public class TblCheckStatus
    {
        public long CheckID { get; set; }
        public int CheckStatus { get; set; }
    
        public virtual TblCheck TblCheck { get; set; }
    }
}
