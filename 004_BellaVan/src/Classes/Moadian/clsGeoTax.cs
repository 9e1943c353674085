/*
 * Creates a country table and two tax columns on TblCity when they are missing, seeds them from
 * MoadianGeoData, and answers lookups against them. EnsureReady runs the schema scripts and calls
 * Seed whenever the stored seed marker differs from SeedVersion. It then remembers the connection
 * string, so later calls in the process skip all of this. Seed adds missing countries, links city
 * rows to tax city ids by normalized name, inserts unmatched tax cities as new rows, and fills
 * country codes on country rows. Each public lookup calls EnsureReady before it queries.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BellaVan.Core;

namespace BellaVan.Classes.Moadian
{
    /// <summary>
    /// جدول کشور مودیان + نگاشت تقسیمات کشوری به نِشان‌های مالیاتی.
    /// جدول TblCountry و ستونهای TaxCityID / TaxCountryCode در TblCity
    /// در صورت نبود، خودکار ساخته و مقداردهی می‌شوند.
    /// </summary>
    public static class clsGeoTax
    {
        /// <summary>
        /// Properties match the TblCountry columns selected in Countries, so ExecuteQuery can fill
        /// them by name.
        /// </summary>
        public sealed class CountryRow
        {
            public int CountryID { get; set; }
            public string TaxCode { get; set; }
            public string NameFa { get; set; }
            public string NameEn { get; set; }
        }

        /// <summary>
        /// Holds the TblCity columns that Seed reads; TaxCityID and TaxCountryCode are null until a
        /// row is linked.
        /// </summary>
        private sealed class CityRow
        {
            public int CityID { get; set; }
            public string CityName { get; set; }
            public long CityCode { get; set; }
            public string OstanCode { get; set; }
            public int? TaxCityID { get; set; }
            public string TaxCountryCode { get; set; }
        }

        public const string IranCountryCode = "033";
        /// <summary>
        /// Option key holding the last seed marker; changing SeedVersion makes the next EnsureReady
        /// run Seed again.
        /// </summary>
        private const string SeedOption = "Geo.TaxSeed";
        private const string SeedVersion = "V7.9-1";

        /// <summary>
        /// Both steps are guarded, so rerunning the script changes nothing; the two columns are
        /// added together only when TaxCityID is absent.
        /// </summary>
        private const string TableSql = @"
IF OBJECT_ID(N'dbo.TblCountry', N'U') IS NULL
    CREATE TABLE dbo.TblCountry (
        CountryID INT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblCountry PRIMARY KEY,
        TaxCode NVARCHAR(3) NOT NULL,
        NameFa NVARCHAR(100) NOT NULL,
        NameEn NVARCHAR(100) NOT NULL CONSTRAINT DF_TblCountry_NameEn DEFAULT (N''),
        CONSTRAINT UX_TblCountry_TaxCode UNIQUE (TaxCode));
IF COL_LENGTH(N'dbo.TblCity', N'TaxCityID') IS NULL
    ALTER TABLE dbo.TblCity ADD TaxCityID INT NULL, TaxCountryCode NVARCHAR(3) NULL;";

        /// <summary>
        /// This filtered unique index lets many rows keep a null TaxCityID but gives each tax id at
        /// most one row. It runs as its own batch after TableSql because it refers to a column that
        /// script may add.
        /// </summary>
        private const string IndexSql = @"
IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'UX_TblCity_TaxCityID' AND object_id = OBJECT_ID(N'dbo.TblCity'))
    CREATE UNIQUE INDEX UX_TblCity_TaxCityID ON dbo.TblCity (TaxCityID) WHERE TaxCityID IS NOT NULL;";

        /// <summary>
        /// Keyed by connection string, so switching to another database checks its schema again.
        /// </summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();
        private static readonly object ensureLock = new object();

        public static void EnsureReady()
        {
            string cs = clsPublic.strConnectionString ?? "";
            lock (ensureLock)
            {
                // The lock covers the whole setup, so concurrent first callers wait instead of
                // seeding twice.
                if (ensured.Contains(cs)) return;
                Db.Read(db => db.ExecuteCommand(TableSql));
                Db.Read(db => db.ExecuteCommand(IndexSql));
                if (clsOption.TextOptionGet(SeedOption) != SeedVersion)
                {
                    Seed();
                    clsOption.TextOptionSet(SeedOption, SeedVersion);
                }
                // The string is recorded only after every step succeeds; an exception leaves it
                // unrecorded, so the next call retries.
                ensured.Add(cs);
            }
        }

        /// <summary>
        /// Folds Arabic letter variants into the Persian forms and strips spaces, ZWNJ, tatweel,
        /// hyphens, parentheses, dots and Arabic commas, so spelling variants compare equal; for
        /// example "آذربایجان - شرقی" becomes "اذربایجانشرقی".
        /// </summary>
        private static string Key(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            s = s.Normalize(NormalizationForm.FormKC)
                 .Replace('ي', 'ی').Replace('ك', 'ک')
                 .Replace('ۀ', 'ه').Replace('ة', 'ه')
                 .Replace('آ', 'ا').Replace('أ', 'ا').Replace('ؤ', 'و').Replace('ئ', 'ی');
            return Regex.Replace(s, @"[\s\u200Cـ\-\(\)\.،]", "");
        }

        /// <summary>
        /// For "A (B)" this yields "AB" (the whole name, whose parentheses Key removes), then "A"
        /// and "B"; empty keys are dropped and duplicates removed.
        /// </summary>
        private static IEnumerable<string> CountryKeys(string name)
        {
            var keys = new List<string> { Key(name) };
            string outer = Regex.Replace(name, @"\([^)]*\)", " ");
            if (outer.Trim().Length > 0) keys.Add(Key(outer));
            foreach (Match m in Regex.Matches(name, @"\(([^)]*)\)"))
                if (m.Groups[1].Value.Trim().Length > 0) keys.Add(Key(m.Groups[1].Value));
            return keys.Where(k => k.Length > 0).Distinct();
        }

        /// <summary>
        /// Builds a T-SQL Unicode literal by doubling single quotes; null becomes an empty literal.
        /// </summary>
        private static string Literal(string s) => "N'" + (s ?? "").Replace("'", "''") + "'";

        /// <summary>
        /// Sends statements in groups of 150, each in its own transaction with XACT_ABORT, so a
        /// failing statement rolls back only its own group. For example, 320 statements run as 150,
        /// 150 and 20.
        /// </summary>
        private static void Run(IEnumerable<string> statements)
        {
            foreach (var chunk in Chunks(statements.ToList(), 150))
            {
                string sql = "SET XACT_ABORT ON; BEGIN TRAN;\n" + string.Join("\n", chunk) + "\nCOMMIT;";
                Db.Read(db => db.ExecuteCommand(sql));
            }
        }

        private static IEnumerable<List<T>> Chunks<T>(List<T> list, int size)
        {
            for (int i = 0; i < list.Count; i += size)
                yield return list.GetRange(i, Math.Min(size, list.Count - i));
        }

        private static void Seed()
        {
            var stmts = new List<string>();
            // Each line is "code|Persian name|English name"; the English part is optional.
            foreach (string ln in MoadianGeoData.Countries)
            {
                var p = ln.Split('|');
                stmts.Add("IF NOT EXISTS (SELECT 1 FROM dbo.TblCountry WHERE TaxCode = " + Literal(p[0])
                    + ") INSERT INTO dbo.TblCountry (TaxCode, NameFa, NameEn) VALUES ("
                    + Literal(p[0]) + ", " + Literal(p[1]) + ", " + Literal(p.Length > 2 ? p[2] : "") + ");");
            }
            Run(stmts);

            var cities = Db.Read(db => db.ExecuteQuery<CityRow>(
                "SELECT CityID, CityName, CityCode, OstanCode, TaxCityID, TaxCountryCode FROM dbo.TblCity").ToList());
            // The split is limited to two parts, so everything after the first '|' is the name; a
            // repeated id would make ToDictionary throw.
            var nodes = MoadianGeoData.Cities.Select(l => l.Split(new[] { '|' }, 2))
                .ToDictionary(p => int.Parse(p[0]), p => p[1]);
            // Tax ids already linked in the table are never linked or inserted again.
            var resolved = new HashSet<int>(cities.Where(r => r.TaxCityID.HasValue).Select(r => r.TaxCityID.Value));

            var nameToIds = new Dictionary<string, List<int>>();
            foreach (var nd in nodes)
            {
                string nk = Key(nd.Value);
                if (!nameToIds.TryGetValue(nk, out var l)) nameToIds[nk] = l = new List<int>();
                l.Add(nd.Key);
            }
            // A province row has a CityCode that is a positive multiple of 100000: 2300000 counts,
            // 2300001 does not.
            Func<CityRow, bool> isProvince = r => r.CityCode > 1 && r.CityCode % 100000 == 0;
            Func<CityRow, bool> isCountryRow = r => r.OstanCode == "98";
            // Candidates for linking are unlinked rows that are neither provinces nor country
            // rows, grouped by normalized name.
            var nameToRow = cities.Where(r => !r.TaxCityID.HasValue && !isProvince(r) && !isCountryRow(r))
                .GroupBy(r => Key(r.CityName)).ToDictionary(g => g.Key, g => g.ToList());

            stmts = new List<string>();
            // A link is made only when exactly one tax id and exactly one candidate row share a
            // key. The IS NULL guard keeps existing links intact.
            foreach (var kv in nameToIds)
                if (kv.Value.Count == 1 && !resolved.Contains(kv.Value[0])
                    && nameToRow.TryGetValue(kv.Key, out var rows) && rows.Count == 1)
                {
                    stmts.Add("UPDATE dbo.TblCity SET TaxCityID = " + kv.Value[0] + " WHERE CityID = " + rows[0].CityID + " AND TaxCityID IS NULL;");
                    resolved.Add(kv.Value[0]);
                }
            // Each tax id still unresolved becomes a new row with ParentID 0, CityCode 1 and no
            // province. IF NOT EXISTS skips ids that are already present.
            foreach (var nd in nodes.OrderBy(x => x.Key))
                if (!resolved.Contains(nd.Key))
                    stmts.Add("IF NOT EXISTS (SELECT 1 FROM dbo.TblCity WHERE TaxCityID = " + nd.Key
                        + ") INSERT INTO dbo.TblCity (CityName, ParentID, CityCode, OstanCode, OstanName, TaxCityID) VALUES ("
                        + Literal(nd.Value) + ", 0, 1, NULL, N'', " + nd.Key + ");");

            // Maps each country key to a tax code; any key claimed by two different codes is
            // removed later, so neither country gets matched through it.
            var countryMap = new Dictionary<string, string>();
            var ambiguous = new HashSet<string>();
            foreach (string ln in MoadianGeoData.Countries)
            {
                var p = ln.Split('|');
                foreach (string k in CountryKeys(p[1]))
                {
                    if (countryMap.TryGetValue(k, out var c) && c != p[0]) ambiguous.Add(k);
                    else countryMap[k] = p[0];
                }
            }
            foreach (string k in ambiguous) countryMap.Remove(k);
            // Only country rows with no code yet are considered, and only exact key matches are
            // written.
            foreach (var r in cities.Where(r => isCountryRow(r) && !isProvince(r) && string.IsNullOrEmpty(r.TaxCountryCode)))
            {
                string code;
                if (countryMap.TryGetValue(Key(r.CityName), out code))
                    stmts.Add("UPDATE dbo.TblCity SET TaxCountryCode = " + Literal(code) + " WHERE CityID = " + r.CityID + " AND TaxCountryCode IS NULL;");
            }
            // Links, inserts and country codes run together, in order, after the country inserts
            // have committed.
            Run(stmts);
        }

        /// <summary>
        /// Rows come back sorted by TaxCode.
        /// </summary>
        public static List<CountryRow> Countries()
        {
            EnsureReady();
            return Db.Read(db => db.ExecuteQuery<CountryRow>(
                "SELECT CountryID, TaxCode, NameFa, NameEn FROM dbo.TblCountry ORDER BY TaxCode").ToList());
        }

        /// <summary>
        /// Returns null when the city does not exist or has no link.
        /// </summary>
        public static int? TaxCityId(int cityId)
        {
            EnsureReady();
            return Db.Read(db => db.ExecuteQuery<int?>("SELECT TaxCityID FROM dbo.TblCity WHERE CityID = {0}", cityId).FirstOrDefault());
        }

        public static string TaxCountryCode(int cityId)
        {
            EnsureReady();
            return Db.Read(db => db.ExecuteQuery<string>("SELECT TaxCountryCode FROM dbo.TblCity WHERE CityID = {0}", cityId).FirstOrDefault());
        }
    }
}
