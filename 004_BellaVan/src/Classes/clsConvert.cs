/*
 * Fills in product code 0 on groups and their members. Each group (IsGroup true) with code 0 gets
 * MaxProductCod(0). Then its code-0 members, in ProductRefrenceID order, get MaxProductCod of the
 * group's ProductID.
 */
namespace BellaVan.Classes
{
    using System.Linq;
    using System.Windows.Forms;

    class clsConvert
    {
        public void ConvertProductCod()
        {
            foreach (TblProduct objGroup in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(gid => gid.IsGroup == true))
            {
                if (objGroup.ProductCod == 0)
                {
                    objGroup.ProductCod = clsProduct.MaxProductCod(0);
                    // Each new code is saved at once because MaxProductCod queries the database,
                    // and LINQ to SQL queries don't see unsubmitted changes, so the next call
                    // could compute the same code again.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }

                foreach (TblProduct objProduct in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.OrderBy(od => od.ProductRefrenceID).Where(pid => pid.ParentID == objGroup.ProductID && pid.ProductCod == 0))
                {
                    objProduct.ProductCod = clsProduct.MaxProductCod(objGroup.ProductID);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                }
            }
        }
    }
}
