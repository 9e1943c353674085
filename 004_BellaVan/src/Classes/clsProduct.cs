/*
 * Looks up products and product types and works out new product codes through the shared data
 * context in clsPublic. Codes form a hierarchy in which a child's code starts with its parent's
 * digits. MaxProductCod picks the next code under a parent, asking NextMainGroupCod first when the
 * parent is the root (ParentID 0), and falls back to its catch branch when a maximum can't be
 * read. Every maximum search skips codes of 100 or below and codes 9960000–9999999 of product
 * types 2 to 5.
 */
namespace BellaVan.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    partial class clsProduct
    {
        /// <summary>
        /// For ParentID 0 it reports the product with the highest ProductID among Recycle 1 rows
        /// and labels the group with the fixed root text. For other IDs the group label is the
        /// parent's ProductName. With no match the code shows as 0 and the name as ---.
        /// </summary>
        internal string LastProductDefine(long ParentID)
        {
            TblProduct objLastProductDefine = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                .Where(cp => ParentID > 0 ? cp.ProductID == ParentID : cp.ProductID > 0 && cp.Recycle == 1)
                .OrderByDescending(od => od.ProductID).FirstOrDefault();

            return string.Format("آخرین کالای تعریف شده در گروه {0} کد {1} {2} ", ParentID == 0 ? " اصلی " : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(cp => cp.ProductID == ParentID).FirstOrDefault().ProductName, objLastProductDefine != null ? objLastProductDefine.ProductCod : 0, objLastProductDefine != null ? objLastProductDefine.ProductName : "---");
        }

        /// <summary>
        /// Reads every product type into memory, then sorts by ProductTypeName there rather than in
        /// SQL.
        /// </summary>
        internal static List<TblProductType> ProductTypeList()
        {
            List<TblProductType> ProductTypeList = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProductTypes.ToList().OrderBy(tp => tp.ProductTypeName).ToList();

            return ProductTypeList;
        }

        /// <summary>
        /// Returns null when no type has that ID.
        /// </summary>
        internal static TblProductType TblProductType(int ProductTypeID)
        {
            TblProductType ProductTypeList = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProductTypes.Where(pid => pid.ProductTypeID == ProductTypeID).FirstOrDefault();

            return ProductTypeList;
        }

        /// <summary>
        /// Only active rows (Recycle 1) with codes above 100 match, so any code of 100 or less
        /// yields null.
        /// </summary>
        internal TblProduct TblProductProperty(long lngProductCode)
        {
            TblProduct objProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(ct => ct.ProductCod == lngProductCode && ct.ProductCod > 100 && ct.Recycle == 1).FirstOrDefault();

            return objProduct;
        }

        /// <summary>
        /// Returns the next free main-group code, or 0 when there are no main-group codes or the
        /// query fails; 0 sends MaxProductCod on to its general path. Example: codes 101, 102 and
        /// 1011 leave out 1011 because it starts with 101, so the result is 103.
        /// </summary>
        private static long NextMainGroupCod()
        {
            try
            {
                var cods = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                    .Where(c => c.Recycle == 1 && c.ProductCod > 100 && c.ParentID == 0
                        && !(c.ProductCod >= 9960000 && c.ProductCod <= 9999999
                            && (c.ProductTypeID == 2 || c.ProductTypeID == 3 || c.ProductTypeID == 4 || c.ProductTypeID == 5)))
                    .Select(c => c.ProductCod).Distinct().ToList();

                if (cods.Count == 0)
                {
                    return 0;
                }

                // کدهایی که با کد کوتاه‌تری از همین فهرست شروع می‌شوند کنار گذاشته می‌شوند
                var strCods = cods.Select(c => c.ToString()).ToList();
                long maxValid = 0;
                foreach (var cod in cods)
                {
                    string strCod = cod.ToString();
                    bool isPrefix = strCods.Any(t => t.Length < strCod.Length && strCod.StartsWith(t));
                    if (!isPrefix && cod > maxValid)
                    {
                        maxValid = cod;
                    }
                }

                return maxValid > 0 ? maxValid + 1 : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        internal static long MaxProductCod(long ParentID)
        {
            long Result = 0;
            TblProduct objParent = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(cid => cid.ProductID == ParentID).FirstOrDefault();

            // برای گروه اصلی، کد بزرگترین گروه اصلی + 1
            if (ParentID == 0)
            {
                var mainGroupCod = NextMainGroupCod();
                // A positive main-group code is returned at once, without going through
                // ReserveNumber below.
                if (mainGroupCod > 0)
                {
                    return mainGroupCod;
                }
            }

            try
            {
                // Gets the highest active code directly under ParentID. With no matching rows, Max
                // has nothing to return and throws under LINQ to SQL, which moves the work into
                // the catch block.
                Result = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                    .Where(ccod => ccod.Recycle == 1 && ccod.ProductCod > 100 && ccod.ParentID == ParentID
                        && !(ccod.ProductCod >= 9960000 && ccod.ProductCod <= 9999999
                            && (ccod.ProductTypeID == 2 || ccod.ProductTypeID == 3 || ccod.ProductTypeID == 4 || ccod.ProductTypeID == 5)))
                    .Max(mx => mx.ProductCod);

                if (Result != 0)
                {
                    if (ParentID > 0 && objParent != null)
                    {
                        // Keeps child codes prefixed by the parent's code. Example: parent 101 and
                        // highest child 2003 give 1012003, then 1012004 after the increment. A
                        // highest child of 1010005 already starts with 101 and becomes 1010006. A
                        // Result shorter than the parent code makes Substring throw, which also
                        // leads to the catch path.
                        if (Result.ToString().Substring(0, objParent.ProductCod.ToString().Length) != objParent.ProductCod.ToString())
                        {
                            Result = long.Parse(objParent.ProductCod.ToString() + Result.ToString());
                        }
                    }
                    Result += 1;
                }
                else
                {
                    Result = 101;
                }
            }
            catch (Exception)
            {
                // On failure the root gets 101, the first main-group code.
                if (ParentID == 0)
                {
                    Result = 101;
                }
                else
                {
                    // With no parent row, these fallbacks ignore Recycle. If no code above 100
                    // sits under ParentID, the largest main-group code is used; otherwise the
                    // largest code under ParentID is used.
                    if (objParent == null)
                    {
                        if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(ccod => ccod.ProductCod > 100 && ccod.ParentID == ParentID).FirstOrDefault() == null)
                        {
                            Result = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                .Where(ccod => ccod.ProductCod > 100
                                    && ccod.ParentID == 0
                                    && !(ccod.ProductCod >= 9960000 && ccod.ProductCod <= 9999999
                                        && (ccod.ProductTypeID == 2 || ccod.ProductTypeID == 3 || ccod.ProductTypeID == 4 || ccod.ProductTypeID == 5)))
                                .Max(mx => mx.ProductCod);
                        }
                        else
                        {
                            Result = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                .Where(ccod => ccod.ProductCod > 100
                                    && ccod.ParentID == ParentID
                                    && !(ccod.ProductCod >= 9960000 && ccod.ProductCod <= 9999999
                                        && (ccod.ProductTypeID == 2 || ccod.ProductTypeID == 3 || ccod.ProductTypeID == 4 || ccod.ProductTypeID == 5)))
                                .Max(mx => mx.ProductCod);
                        }
                    }
                    else
                    {
                        // When the child maximum couldn't be read, for example when there are no
                        // children yet, the first code is the parent's code followed by 0001, so
                        // 101 gives 1010001. Parent codes of 18 or more digits give 0 and a
                        // warning box instead.
                        if (objParent.ProductCod.ToString().Length < 18)
                        {
                            Result = long.Parse(objParent.ProductCod.ToString() + "0001");
                        }
                        else
                        {
                            Result = 0;
                            AppMessageBox.Show("تعداد سطح قابل تعریف 5 سطح میباشد. و بیش از آن امکان تعریف وجود ندارد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }
            // The caller gets ReserveNumber's result for a per-parent key, such as ProductCod:12
            // for ParentID 12, rather than Result itself.
            return clsNetworkDb.ReserveNumber("ProductCod:" + ParentID.ToString(), Result);
        }
    }
}
