using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telbebex.Logger
{
    /// <summary>
    /// A Configuration held in memory: each name keeps the values put under it in order; values
    /// that are themselves a Configuration are kept as elements of that name.
    /// </summary>
    public class SimpleConfiguration : Configuration
    {
        private readonly List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, Configuration>> elements = new List<KeyValuePair<string, Configuration>>();

        public void put(String name, Object value)
        {
            if (value is Configuration)
                elements.Add(new KeyValuePair<string, Configuration>(name, (Configuration)value));
            else
                properties.Add(new KeyValuePair<string, string>(name, value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture)));
        }

        public string[] getAll(string propertyName)
        {
            return properties.Where(p => p.Key == propertyName).Select(p => p.Value).ToArray();
        }

        /// <summary>
        /// The first value put under the name; an empty string when there is none.
        /// </summary>
        public string get(string propertyName)
        {
            return get(propertyName, "");
        }

        public string get(string propertyName, string defaultValue)
        {
            string[] all = getAll(propertyName);
            return all.Length > 0 ? all[0] : defaultValue;
        }

        public string getProperty(String name)
        {
            return get(name);
        }

        public KeyValuePair<string, string>[] getProperties()
        {
            return properties.ToArray();
        }

        public Configuration[] getElement(string ElementName)
        {
            return elements.Where(e => e.Key == ElementName).Select(e => e.Value).ToArray();
        }

        public int[] getInts(string propertyName) { return getAll(propertyName).Select(v => int.Parse(v, CultureInfo.InvariantCulture)).ToArray(); }
        public long[] getLongs(string propertyName) { return getAll(propertyName).Select(v => long.Parse(v, CultureInfo.InvariantCulture)).ToArray(); }
        public double[] getDoubles(string propertyName) { return getAll(propertyName).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray(); }
        public bool[] getBooleans(string propertyName) { return getAll(propertyName).Select(bool.Parse).ToArray(); }

        /// <summary>
        /// The nullable readers give null when the name has no value or its first value does not
        /// parse; the readers with a default give the default in those cases.
        /// </summary>
        public int? getInt(string propertyName)
        {
            int v;
            return int.TryParse(get(propertyName, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int?)null;
        }

        public int getInt(string propertyName, int defaultValue) { return getInt(propertyName) ?? defaultValue; }

        public long? getLong(string propertyName)
        {
            long v;
            return long.TryParse(get(propertyName, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (long?)null;
        }

        public long getLong(string propertyName, long defaultValue) { return getLong(propertyName) ?? defaultValue; }

        public double? getDouble(string propertyName)
        {
            double v;
            return double.TryParse(get(propertyName, null), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
        }

        public double getDouble(string propertyName, double defaultValue) { return getDouble(propertyName) ?? defaultValue; }

        public bool? getBoolean(string propertyName)
        {
            bool v;
            return bool.TryParse(get(propertyName, null), out v) ? v : (bool?)null;
        }

        public bool getBoolean(string propertyName, bool defaultValue) { return getBoolean(propertyName) ?? defaultValue; }
    }
}
