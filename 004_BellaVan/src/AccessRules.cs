using System;
using System.Collections.Generic;

namespace BellaVan
{
    /// <summary>
    /// Effective access rules for the current RoleID.
    /// </summary>
    public sealed class AccessRules
    {
        public int RoleID;
        public bool IsManager;
        public bool Disabled;
        public bool MobileBlocked;
        /// <summary>
        /// Starts false, so a new instance reads as unconfigured until something sets it.
        /// </summary>
        public bool Configured;

        /// <summary>حساب‌های DocHesabCode مجاز برای این نقش (از جدول §AccountsRoles).</summary>
        public readonly HashSet<long> Accounts = new HashSet<long>();

        /// <summary>
        /// Starts true, unlike the other flags, which stay false until set.
        /// </summary>
        public bool AccountsAllowOnly = true;

        /// <summary>کلیدهای <c>MenuKey</c> و <c>KeyOut</c> با نادیده گرفتن حروف بزرگ و کوچک (SQL معمولاً مورد حساس نیست).</summary>
        public readonly Dictionary<string, bool> Keys = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
    }
}
