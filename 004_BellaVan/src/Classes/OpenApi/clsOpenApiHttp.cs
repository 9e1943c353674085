/*
 * Plain data holders carry one request into the gateway and its reply back out. Header and query
 * lookups ignore letter case.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace BellaVan.Classes.OpenApi
{
    /// <summary>درخواست خام ورودی درگاه</summary>
    internal sealed class OpenApiRequest
    {
        public string Method = "";
        public string Path = "";
        public string RemoteIp = "";
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Body = "";

        /// <summary>
        /// Q returns null for a missing query key, while H returns an empty string for a missing
        /// header.
        /// </summary>
        public string Q(string name) { string v; return Query.TryGetValue(name, out v) ? v : null; }
        public string H(string name) { string v; return Headers.TryGetValue(name, out v) ? v : ""; }
    }

    /// <summary>پاسخ درگاه</summary>
    internal sealed class OpenApiResponse
    {
        /// <summary>
        /// A reply is 200 with an empty JSON object until the caller changes it.
        /// </summary>
        public int Status = (int)HttpStatusCode.OK;
        public string Json = "{}";
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }
}
