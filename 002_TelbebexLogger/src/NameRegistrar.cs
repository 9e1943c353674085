/*
 * Process-wide map from string keys to objects, reached through a single static instance that is
 * created when the type is first used. Logger stores itself here under logger.<name>, and other
 * objects can be registered the same way. register and unregister lock the shared Hashtable. The
 * dump methods also lock it while they list each key with its value's type name.
 */
using System;
using System.Collections;

namespace Telbebex.Logger
{
    public class NameRegistrar : Loggeable
    {
        /// <summary>
        /// Created by the static initializer, so every caller shares one registry.
        /// </summary>
        private static NameRegistrar instance = new NameRegistrar();
        private Hashtable registrar;

        private NameRegistrar()
        {
            registrar = new Hashtable();
        }

        /// <summary>
        /// Returns the live table, not a copy.
        /// </summary>
        public static Hashtable getMap()
        {
            return getInstance().registrar;
        }

        public static NameRegistrar getInstance()
        {
            return instance;
        }

        public override String ToString()
        {
            return instance.GetType().ToString();
        }

        public static void register(String key, Object value)
        {
            Hashtable r = getMap();
            // Hashtable.Add throws ArgumentException on a duplicate or null key, so a name can be
            // registered only once until it is unregistered.
            lock (r) { r.Add(key, value); }
        }

        public static void unregister(String key)
        {
            Hashtable r = getMap();
            // Removing a key that is not present does nothing.
            lock (r) { r.Remove(key); }
        }

        public static Object get(String key)
        {
            // The Hashtable indexer returns null for a missing key, so an absent key and a key
            // stored with a null value both raise NotFoundException.
            Object obj = getMap()[key];
            if (obj == null)
            {
                throw new NotFoundException(key);
            }
            return obj;
        }

        public static Object getIfExists(String key)
        {
            // Returns null instead of throwing when the key is absent.
            return getMap()[key];
        }

        public void dump(System.IO.StreamWriter p, String indent)
        {
            // The Loggeable entry points always pass detail false, so nested objects are listed by
            // type name only.
            dump(p, indent, false);
        }

        public void dump(System.Text.StringBuilder p, String indent, string tableName)
        {
            dump(p, indent, false, tableName);
        }

        public void dump(System.IO.StreamWriter p, String indent, Boolean detail)
        {
            String inner = indent + "  ";
            p.WriteLine(indent + "--- name-registrar ---");
            lock (registrar)
            {
                IEnumerator it = registrar.GetEnumerator();
                while (it.MoveNext())
                {
                    DictionaryEntry e = (DictionaryEntry)it.Current;
                    Object val = e.Value;
                    // Example: a Logger registered as logger.main appears as "  logger.main:
                    // Logger" when indent is empty.
                    p.WriteLine(inner + e.Key.ToString() + ": " + val.GetType().Name);
                    if (detail && val is Loggeable)
                        ((Loggeable)val).dump(p, inner + "  ");
                }
            }
        }

        public void dump(System.Text.StringBuilder p, String indent, Boolean detail, string tableName)
        {
            String inner = indent + "  ";
            p.Append(System.Environment.NewLine + indent + "--- name-registrar ---");
            lock (registrar)
            {
                IEnumerator it = registrar.GetEnumerator();
                while (it.MoveNext())
                {
                    DictionaryEntry e = (DictionaryEntry)it.Current;
                    Object val = e.Value;
                    p.Append(System.Environment.NewLine + inner + e.Key.ToString() + ": " + val.GetType().Name);
                    // With detail set, Loggeable values are rendered beneath their entry with two
                    // more spaces of indent.
                    if (detail && val is Loggeable)
                        ((Loggeable)val).dump(p, inner + "  ", tableName);
                }
            }
        }
    }
}
