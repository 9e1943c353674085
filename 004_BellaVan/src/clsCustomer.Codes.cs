using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>The person's legal kind, in the order of the person form's type list.</summary>
    internal enum enCustomerType
    {
        /// <summary>حقیقی</summary>
        ctHaghighi = 0,
        /// <summary>حقوقی</summary>
        ctHoghoghi = 1,
        /// <summary>حقوقی دولتی (وزارتخانه‌ها و سازمان‌ها)</summary>
        ctDolati = 2
    }

    internal partial class clsCustomer
    {
        /// <summary>
        /// The code of the general account (حساب کل) an account type belongs under: the type's own
        /// code when it is a main code of 110 to 119, else the code of the head account its ParentID
        /// names; 0 for the main level (persons) or an unknown type.
        /// </summary>
        internal static long AccTypeHeadCod(int accType)
        {
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            TblCustomerAccType type = db.TblCustomerAccTypes.FirstOrDefault(t => t.CustomerAccTypeID == accType);
            if (type == null) return 0;
            if (type.AccCod >= 110 && type.AccCod <= 119) return type.AccCod;
            if (type.ParentID == 0) return 0;
            return db.TblCustomers.Where(c => c.CustomerID == type.ParentID).Select(c => c.CustomerCod).FirstOrDefault();
        }

        /// <summary>Writes the edited person (an entity of the shared context, as Db.Refetch gives it).</summary>
        internal void UpdateCustomer(TblCustomer customer)
        {
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
        }
    }
}
