/*
 * Defines small data holders for roles, users and account-sheet entries, an exception for refused
 * actions, and AccessCheck, which answers permission questions through two injected predicates.
 * CurrentUser binds those predicates to clsAccess.Can and clsAccess.CanUseAccount, so a caller can
 * also build a check from any other pair of functions.
 */
using System;
using System.Data.SqlClient;
using System.Transactions;

namespace BellaVan
{
    // ساخت خطا وقتی کاربر اجازه انجام کار را ندارد
    public sealed class AccessDeniedException : System.InvalidOperationException
    {
        /// <summary>
        /// Derives from InvalidOperationException, so handlers that catch that base type also catch
        /// a refusal.
        /// </summary>
        public AccessDeniedException(string message)
            : base(message)
        {
        }
    }

    // نقش
    public sealed class AccessRole
    {
        public int RoleID;
        public string Name;

        public override string ToString()
        {
            return Name;
        }
    }

    // کاربر
    public sealed class AccessUser
    {
        public short UserID;
        public string Name;
        public bool IsMain;

        public override string ToString()
        {
            return Name;
        }
    }

    // یک حساب در برگه دسترسی حساب‌ها
    public sealed class AccessAccountItem
    {
        public long CustomerID;
        public string Code;
        public string Name;
        public AccessAccountCategory Category;
    }

    // دسترسی یک کاربر
    public sealed class AccessCheck
    {
        private readonly System.Func<string, bool> can;
        private readonly System.Func<long, bool> account;

        public AccessCheck(System.Func<string, bool> can, System.Func<long, bool> account)
        {
            this.can = can;
            this.account = account;
        }

        /// <summary>
        /// Builds a new instance on every read; the instance holds no state of its own beyond the
        /// two delegates.
        /// </summary>
        public static AccessCheck CurrentUser => new AccessCheck(clsAccess.Can, clsAccess.CanUseAccount);

        public bool Can(string key)
        {
            return can(key);
        }

        public bool CanUseAccount(long customerId)
        {
            return account(customerId);
        }
    }
}
