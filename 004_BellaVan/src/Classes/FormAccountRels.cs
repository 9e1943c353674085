/*
 * Works out new account numbers and holds an in-memory chart of accounts. clsAcc finds the next
 * account ID and the next child code under a parent by adding one to the current maximum. It falls
 * back to 1 when that maximum is zero or the query throws. MaxAccCod queries the shared clsPublic
 * data context, while MaxAccID opens its own. AccountNode is one account in a parent/children
 * tree, and AccountChart keeps the top-level groups plus a lookup by AccID.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Policy;
using Telerik.WinControls.UI;

namespace BellaVan.Classes
{
    internal class clsAcc
    {
        /// <summary>
        /// این متد به صورت پویا کد حسابی را تعیین می کند
        /// </summary>
        internal static long MaxAccID()
        {
            long _result = 0;
            var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
            try
            {
                // The largest AccID across all customers, recycled rows included; for example, a
                // maximum of 105 returns 106.
                _result = db.TblCustomers.Max(mx => mx.AccID);
                if (_result != 0)
                {
                    if (db != null)
                        _result = long.Parse(_result.ToString());
                    _result = _result + 1;
                }
                else
                    _result = 1;
            }
            catch (Exception ex)
            {
                _result = 1;
            }
            return _result;
        }

        /// <summary>
        /// این متد به صورت پویا کد حسابی را تعیین می کند
        /// </summary>
        internal static long MaxAccCod(long ParentID)
        {
            long _result = 0;
            var Temp = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.Recycle == false && cid.AccID == ParentID).FirstOrDefault();
            try
            {
                // Only non-recycled children of ParentID count, so the code restarts at 1 under
                // each parent that has no live children.
                _result = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(ccod => ccod.Recycle == false && ccod.AccParentID == ParentID).Max(mx => mx.CustomerCod);
                if (_result != 0)
                {
                    if (ParentID > 0 && Temp != null)
                        _result = long.Parse(_result.ToString());
                    _result = _result + 1;
                }
                else
                    _result = 1;
            }
            catch (Exception ex)
            {
                _result = 1;
            }
            return _result;
        }
    }

    internal sealed class AccountNode
    {
        public long CustomerID;
        public long AccID;
        public long ParentAccID;
        public long MainCod;
        public long Cod;
        public string Name = "";
        public string Description = "";
        public long? JoinParentID;
        public byte Nature;
        public byte TypeOfBalance;
        public byte TypeCode;
        public int RelationID;
        public int IdentityID;
        public int Level;
        public int ChildCount;
        public bool Heavy;
        public bool Linked;
        public bool IsSystem;
        public AccountNode Parent;
        public List<AccountNode> Children = new List<AccountNode>();

        public string FullCode
        {
            get
            {
                // Prefixes the parent's main code unless the node is heavy and not joined; MainCod
                // 12 and Cod 3 give "123".
                if (MainCod != 0 && (!Heavy || JoinParentID != null))
                    return MainCod.ToString() + Cod.ToString();
                return Cod.ToString();
            }
        }

        public long ChildPrefix
        {
            get
            {
                var fc = FullCode;
                // Gives -1 instead of a number when the full code is over 17 characters or is not
                // numeric, e.g. "123" gives 123.
                return fc.Length <= 17 && long.TryParse(fc, out var n) ? n : -1;
            }
        }
        /// <summary>
        /// True for heavy or linked accounts.
        /// </summary>
        public bool ReadOnlyHere => Heavy || Linked;
    }

    internal sealed class AccountChart
    {
        public readonly List<AccountNode> Groups = new List<AccountNode>();
        /// <summary>
        /// Maps each AccID to its node for direct lookup anywhere in the tree.
        /// </summary>
        public readonly Dictionary<long, AccountNode> ByAccID = new Dictionary<long, AccountNode>();
    }
}
