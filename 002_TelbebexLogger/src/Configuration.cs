/*
 * Declares access to named configuration properties: typed single and array getters, nullable
 * variants, overloads that take a default value, nested elements, and writes through put.
 * SimpleLogListener2.setConfiguration reads its Folder property through getProperty.
 */
using System;

namespace Telbebex.Logger
{
    public interface Configuration
    {
        string get(string propertyName);
        string[] getAll(string propertyName);
        int[] getInts(string propertyName);
        long[] getLongs(string propertyName);
        double[] getDoubles(string propertyName);
        bool[] getBooleans(string propertyName);
        string get(string propertyName, string defaultValue);
        int? getInt(string propertyName);
        int getInt(string propertyName, int defaultValue);
        long? getLong(string propertyName);
        long getLong(string propertyName, long defaultValue);
        double? getDouble(string propertyName);
        double getDouble(string propertyName, double defaultValue);
        bool? getBoolean(string propertyName);
        bool getBoolean(string propertyName, bool defaultValue);
        /// <summary>
        /// Returns an array, so one element name can map to several nested configurations.
        /// </summary>
        Configuration[] getElement(string ElementName);
        void put(String name, Object value);
        string getProperty(String name);
        System.Collections.Generic.KeyValuePair<string, string>[] getProperties();
    }
}
