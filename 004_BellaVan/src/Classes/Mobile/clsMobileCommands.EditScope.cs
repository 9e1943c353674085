using System;

namespace BellaVan.Classes.Mobile
{
    internal static partial class clsMobileCommands
    {
        /// <summary>The state of one invoice edit from a phone, read by the checks in the other part.</summary>
        private sealed partial class InvoiceEditScope
        {
            /// <summary>The command being answered.</summary>
            public Guid id;
            public string device = "", kind = "";
            public short userId;
            /// <summary>The invoice being edited, and the version of it the app based the edit on.</summary>
            public long invoiceId, baseVersion;
            /// <summary>The invoice the edit replaces; its rows carry the custom fields.</summary>
            public long oldId, oldIdForCustom;
            public int defaultRepository;
            /// <summary>Request keys the quick edit does not handle.</summary>
            public string[] extraKeys = new string[0];
        }
    }
}
