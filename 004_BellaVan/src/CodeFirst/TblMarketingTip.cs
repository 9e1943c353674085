/*
 * Holds a tip's topic and text, an active flag and an int SortOrder.
 */
namespace BellaVan.CodeFirst
{
    public class TblMarketingTip
    {
        public int TipID { get; set; }
        public string Topic { get; set; }
        public string TipText { get; set; }
        public int SortOrder { get; set; }
        public bool IsActive { get; set; }
    }
}
