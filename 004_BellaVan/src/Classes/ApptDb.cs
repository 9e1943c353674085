/*
 * Runs raw SQL against the application's connection string and maps results for the appointment
 * code. Every call binds its positional arguments as @p0, @p1, … and then runs the command. It
 * returns one of three things: an affected-row count, a scalar, or a list of objects filled from
 * the result rows. The overloads without a connection open their own through Open, which first
 * calls clsAppt.EnsureSchema, and dispose it when done. The overloads that take a connection and a
 * transaction let a caller run several statements inside one transaction it owns.
 * Column-to-property maps are built by reflection once per type and kept in a shared dictionary
 * guarded by a lock.
 */
#pragma warning disable 1588, 1591

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace BellaVan.Classes
{
    /// <summary>
    /// لایهٔ دستورِ خام روی همان رشته اتصال برنامه.
    /// همه مقادیر به‌صورت پارامتر (@p0، @p1، …) فرستاده می‌شوند.
    /// </summary>
    internal static class ApptDb
    {
        /// <summary>اتصال تازه و باز. برای استفاده با using.</summary>
        public static SqlConnection Open()
        {
            // Every connection from Open first runs clsAppt.EnsureSchema; OpenRaw is the path that
            // connects without that step.
            clsAppt.EnsureSchema();
            return OpenRaw();
        }

        /// <summary>همان اتصال بدون بررسی جدول‌ها.</summary>
        internal static SqlConnection OpenRaw()
        {
            // The connection is returned already open, and the caller owns it and must dispose it.
            var con = new SqlConnection(clsPublic.strConnectionString);
            con.Open();
            return con;
        }

        static void Bind(SqlCommand cmd, object[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                var v = args[i];
                var p = new SqlParameter("@p" + i, v ?? DBNull.Value);
                if (v is DateTime) p.SqlDbType = SqlDbType.DateTime;
                else if (v is string) p.SqlDbType = SqlDbType.NVarChar;
                cmd.Parameters.Add(p);
            }
        }

        /// <summary>
        /// Opens a connection, runs the statement, closes the connection, and returns the
        /// ExecuteNonQuery row count.
        /// </summary>
        public static int Exec(string sql, params object[] args)
        {
            using (var con = Open())
                return Exec(con, null, sql, args);
        }

        /// <summary>
        /// Uses the caller's connection and optional transaction (tx may be null) and leaves the
        /// connection open for the caller.
        /// </summary>
        public static int Exec(SqlConnection con, SqlTransaction tx, string sql, params object[] args)
        {
            using (var cmd = new SqlCommand(sql, con, tx))
            {
                cmd.CommandTimeout = 30;
                Bind(cmd, args);
                return cmd.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (var con = Open())
            using (var cmd = new SqlCommand(sql, con))
            {
                cmd.CommandTimeout = 30;
                Bind(cmd, args);
                var v = cmd.ExecuteScalar();
                // A DBNull result comes back as null, the same as ExecuteScalar's null when there
                // are no rows, so callers test only for null.
                return v == DBNull.Value ? null : v;
            }
        }

        public static long ScalarLong(string sql, params object[] args)
        {
            var v = Scalar(sql, args);
            // Null maps to 0. Any other value is widened through Convert, so an int COUNT of 5
            // gives 5L, and a numeric string is parsed with the invariant culture.
            return v == null ? 0 : Convert.ToInt64(v, CultureInfo.InvariantCulture);
        }

        // ---------------- نگاشت به کلاس‌های POCO ----------------

        // نگاشت نام ستون به ویژگی، برای هر نوع یک‌بار ساخته می‌شود.
        static readonly Dictionary<Type, Dictionary<string, PropertyInfo>> maps =
            new Dictionary<Type, Dictionary<string, PropertyInfo>>();

        /// <summary>
        /// Builds the map on the first request for a type and reuses it afterwards. It holds only
        /// public, writable instance properties, keyed case-insensitively, and the lock keeps
        /// concurrent first calls from building the map twice.
        /// </summary>
        static Dictionary<string, PropertyInfo> Map(Type t)
        {
            lock (maps)
            {
                Dictionary<string, PropertyInfo> m;
                if (!maps.TryGetValue(t, out m))
                {
                    m = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
                    foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                        if (p.CanWrite) m[p.Name] = p;
                    maps[t] = m;
                }
                return m;
            }
        }

        /// <summary>ستون‌ها به ویژگی‌های هم‌نام (بدون حساسیت به بزرگی حروف) نگاشت می‌شوند.</summary>
        public static List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            using (var con = Open())
                return Query<T>(con, null, sql, args);
        }

        /// <summary>
        /// Resolves each result column to a property once, before any row is read. Columns with no
        /// matching property are skipped, and a DBNull cell leaves that property at its default.
        /// The timeout is 60 seconds, against 30 for Exec and Scalar.
        /// </summary>
        public static List<T> Query<T>(SqlConnection con, SqlTransaction tx, string sql, params object[] args) where T : new()
        {
            var list = new List<T>();
            var map = Map(typeof(T));
            using (var cmd = new SqlCommand(sql, con, tx))
            {
                cmd.CommandTimeout = 60;
                Bind(cmd, args);
                using (var r = cmd.ExecuteReader())
                {
                    var props = new PropertyInfo[r.FieldCount];
                    for (int i = 0; i < r.FieldCount; i++)
                        map.TryGetValue(r.GetName(i), out props[i]);
                    while (r.Read())
                    {
                        var o = new T();
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            var p = props[i];
                            if (p == null || r.IsDBNull(i)) continue;
                            // Nullable properties convert to their underlying type. A bool target
                            // goes through Convert.ToBoolean, so a bit or a numeric 1 becomes
                            // true. Any other mismatch, such as an int column feeding a long
                            // property, goes through ChangeType.
                            Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                            object v = r.GetValue(i);
                            if (t == typeof(bool))
                                v = Convert.ToBoolean(v, CultureInfo.InvariantCulture);
                            else if (t != v.GetType())
                                v = Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
                            p.SetValue(o, v, null);
                        }
                        list.Add(o);
                    }
                }
            }
            return list;
        }

        // ---------------- کمک ----------------

        public static string In(IEnumerable<long> ids)
        {
            // Joins ids as invariant text for an IN list, e.g. {3, 17} gives "3,17". Empty input
            // gives an empty string.
            return string.Join(",", ids.Select(i => i.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
