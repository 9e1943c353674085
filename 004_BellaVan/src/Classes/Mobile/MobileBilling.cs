/*
 * Plain data holders for phone billing: a per-device subscription flag with an end text, and the
 * fetched licence status holding a string-keyed device map.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.Classes.Mobile
{
    /// <summary>اشتراک یک گوشی.</summary>
    internal sealed class MobileDeviceSub
    {
        public bool Allowed;
        public string Until = "";
    }

    /// <summary>وضعیت صورتحساب گوشی‌ها.</summary>
    internal sealed class MobileBillingStatus
    {
        public bool Licensed;
        public int ActivePhones;
        public int TrialDays;
        public DateTime FetchedAtUtc;

        /// <summary>
        /// Ok needs both Licensed and a Code of exactly "ok"; the comparison is case-sensitive.
        /// </summary>
        public bool Ok { get { return Licensed && Code == "ok"; } }

        public string Code = "";
        public string Message = "";
        public string PanelCode = "";
        public string PanelUrl = "";
        public string Day = "";
        public Dictionary<string, MobileDeviceSub> Devices = new Dictionary<string, MobileDeviceSub>();
    }
}
