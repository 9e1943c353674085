using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// One searchable product-detail field. <c>Custom</c> is a user
    /// defined (<c>ProductCustomField</c>) column.
    /// </summary>
    internal class ProductSearchField
    {
        public string Caption;
        public string ColumnName;
        public string FieldName;
        public bool IsNumber;
        public bool IsCode;
        public Func<ProductSearchRow, ProductSearchLookups, object> Get;
        public ProductCustomField Custom;    // null for the built-in fields
        public string Needs;
        public bool IsCustom { get { return Custom != null; } }
        // numbers are also exposed as a *_s column
        public string SearchColumnName { get { return IsNumber ? ColumnName + "_s" : ColumnName; } }
        /// <summary>
        /// Same suffix rule as SearchColumnName. For example, a number field "Stock" is searched as
        /// "Stock_s".
        /// </summary>
        public string SearchFieldName { get { return IsNumber ? FieldName + "_s" : FieldName; } }
        /// <summary>
        /// Groups thousands and keeps at most two decimals. For example, 1234.567 shows as
        /// "1,234.57", though the separators follow the current culture.
        /// </summary>
        public string NumberFormat = "{0:#,0.##}";
    }

    /// <summary>Lookup maps shared by every row.</summary>
    internal class ProductSearchLookups
    {
        public Dictionary<long, string> ProductNames;
        public Dictionary<long, string> StuffIds;
        public Dictionary<int, string> Factories = new Dictionary<int, string>();
        public Dictionary<int, string> Units = new Dictionary<int, string>();
        public Dictionary<int, string> Types = new Dictionary<int, string>();
        public Dictionary<long, Dictionary<int, string>> CustomValues;
        /// <summary>
        /// Returns an empty string, never null, when the map is null or has no entry for the key.
        /// This lets rows read ProductNames, StuffIds and CustomValues before those maps are
        /// assigned.
        /// </summary>
        public static string Name<TKey>(Dictionary<TKey, string> map, TKey key) { string v; return map != null && map.TryGetValue(key, out v) ? v : ""; }
    }
}
