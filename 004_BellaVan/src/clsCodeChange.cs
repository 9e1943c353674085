/*
 * Changes a product's or a person's code in edit mode, after checking that the new code is not
 * already taken. For a product, every live descendant is found breadth-first through ParentID.
 * Those whose code begins with the old code get the new code plus the same suffix, and all of
 * these moves are checked against other products before any is applied. Nothing is saved here:
 * entities of the shared data context change, each change writes an audit entry, and the form's
 * save commits them. A refusal shows a warning and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// تغییر کد کالا یا شخص در حالت اصلاح: کد تازه نباید تکراری باشد. زیرمجموعه‌های کالا که کدشان
    /// با کد قبلی سرگروه شروع می‌شود همان پسوند را زیر کد تازه می‌گیرند. ثبت در پایگاه با ذخیرهٔ فرم است.
    /// </summary>
    internal static class clsCodeChange
    {
        public static bool ApplyProduct(TblProduct product, long newCode)
        {
            var dc = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            if (newCode <= 0) return Refuse("کد کالا معتبر نیست.");
            if (dc.TblProducts.Any(p => p.ProductCod == newCode && p.Recycle == 1 && p.ProductID != product.ProductID))
                return Refuse("کد " + newCode + " به کالای دیگری تعلق دارد.");
            string oldText = product.ProductCod.ToString(), newText = newCode.ToString();
            var moves = new List<KeyValuePair<TblProduct, long>>();
            var queue = new Queue<long>();
            queue.Enqueue(product.ProductID);
            while (queue.Count > 0)
            {
                long parent = queue.Dequeue();
                // The edited product itself is never queued again, though its descendants are
                // walked level by level.
                foreach (TblProduct child in dc.TblProducts.Where(p => p.ParentID == parent && p.Recycle == 1 && p.ProductID != product.ProductID).ToList())
                {
                    queue.Enqueue(child.ProductID);
                    string code = child.ProductCod.ToString();
                    // Example: old 12, new 30. A child coded 1205 becomes 3005, while a child
                    // coded 12 or 4512 keeps its code, but its own children are still visited.
                    if (code.Length > oldText.Length && code.StartsWith(oldText, StringComparison.Ordinal))
                        moves.Add(new KeyValuePair<TblProduct, long>(child, long.Parse(newText + code.Substring(oldText.Length))));
                }
            }
            var movedIds = moves.Select(m => m.Key.ProductID).ToList();
            foreach (var m in moves)
            {
                long code = m.Value;
                // Products that are moving themselves are not counted as clashes, since their
                // codes change too; the edited product is left out as well.
                if (dc.TblProducts.Any(p => p.ProductCod == code && p.Recycle == 1 && !movedIds.Contains(p.ProductID) && p.ProductID != product.ProductID))
                    return Refuse("کد " + code + " برای زیرمجموعهٔ «" + m.Key.ProductName + "» تکراری می‌شود.");
            }
            // Codes change only after every check has passed, so a refusal leaves all codes as
            // they were.
            foreach (var m in moves) m.Key.ProductCod = m.Value;
            long old = product.ProductCod;
            product.ProductCod = newCode;
            clsAuditLog.Write("تغییر کد", "کالا", product.ProductID.ToString(), old + " ← " + newCode);
            return true;
        }

        public static bool ApplyCustomer(TblCustomer customer, long newCode)
        {
            var dc = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            if (newCode <= 0) return Refuse("کد شخص معتبر نیست.");
            long main = customer.AccMainCod;
            // A person's code only has to be unique among persons with the same AccMainCod.
            if (dc.TblCustomers.Any(c => c.CustomerCod == newCode && c.AccMainCod == main && c.CustomerID != customer.CustomerID))
                return Refuse("کد " + newCode + " به شخص دیگری در همین گروه حساب تعلق دارد.");
            long old = customer.CustomerCod;
            customer.CustomerCod = newCode;
            clsAuditLog.Write("تغییر کد", "اشخاص", customer.CustomerID.ToString(), old + " ← " + newCode);
            return true;
        }

        private static bool Refuse(string message)
        {
            AppMessageBox.Show(message, "تغییر کد", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
    }
}
