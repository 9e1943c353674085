/*
 * Keeps a text tied to a factory, with an active flag and a stored length. ExpressionTextLength is
 * not recomputed when ExpressionText changes.
 */
namespace BellaVan.CodeFirst
{
    public class TblExpression
    {
        public int ExpressionID { get; set; }
        public int FactoryID { get; set; }
        public string ExpressionText { get; set; }
        public int ExpressionRefrenceID { get; set; }
        public bool IsActive { get; set; }
        public int ExpressionTextLength { get; set; }
    
        public virtual TblFactory TblFactory { get; set; }
    }
}
