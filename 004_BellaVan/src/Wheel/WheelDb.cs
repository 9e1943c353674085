/*
 * Keeps prize wheels, their slices and recorded spins in three SQL Server tables, and adds text
 * helpers for search input, Persian dates and Iranian mobile numbers. Every data method opens its
 * own connection through Open, which creates or extends the tables on first use for the current
 * connection string, so callers need no setup step. A wheel is written in one transaction together
 * with its slices, slices are replaced wholesale through the same insert helper, and deleting a
 * wheel only hides it. Slice colours are stored without alpha and come back fully opaque.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BellaVan.Wheel
{
    /// <summary>
    /// دسترسی به جدول‌های گردونه (ایجاد خودکار جدول‌ها).
    /// </summary>
    public static class WheelDb
    {
        /// <summary>
        /// Shared by all callers for the life of the process; together with ensuredFor it records
        /// which connection string has already had its schema checked.
        /// </summary>
        private static bool ensured;
        private static string ensuredFor;

        /// <summary>
        /// Returns an opened connection that the caller must dispose. The schema script runs on the
        /// first call and again whenever clsPublic.strConnectionString changes; later calls on the
        /// same string skip it.
        /// </summary>
        static SqlConnection Open()
        {
            var con = new SqlConnection(clsPublic.strConnectionString);
            con.Open();
            if (!ensured || ensuredFor != clsPublic.strConnectionString)
            {
                // Runs before the flags are set, so if the script throws, the next call tries it
                // again.
                EnsureTables(con);
                ensured = true;
                ensuredFor = clsPublic.strConnectionString;
            }
            return con;
        }

        static void EnsureTables(SqlConnection con)
        {
            // Each statement is guarded, so the script can run any number of times. Tables are
            // created first; the column checks afterwards only add columns to tables that existed
            // without them, and find nothing to do on freshly created ones.
            string sql = @"
IF OBJECT_ID(N'[dbo].[TblWheel]', N'U') IS NULL
CREATE TABLE [dbo].[TblWheel](
    [WheelID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Title] nvarchar(100) NOT NULL,
    [CreatedDate] datetime NOT NULL DEFAULT (GETDATE()),
    [IsActive] bit NOT NULL DEFAULT (1),
    [ValidFromDays] int NOT NULL DEFAULT (0),
    [ValidToDays] int NOT NULL DEFAULT (0));
IF OBJECT_ID(N'[dbo].[TblWheelItem]', N'U') IS NULL
CREATE TABLE [dbo].[TblWheelItem](
    [ItemID] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WheelID] int NOT NULL,
    [ItemText] nvarchar(100) NOT NULL,
    [ColorRgb] int NOT NULL,
    [SortOrder] int NOT NULL);
IF OBJECT_ID(N'[dbo].[TblWheelSpin]', N'U') IS NULL
CREATE TABLE [dbo].[TblWheelSpin](
    [SpinID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WheelID] int NOT NULL,
    [SpinDate] datetime NOT NULL DEFAULT (GETDATE()),
    [PersonName] nvarchar(100) NULL,
    [Mobile] nvarchar(20) NULL,
    [ResultText] nvarchar(100) NOT NULL,
    [ValidFrom] datetime NULL,
    [ValidTo] datetime NULL);
IF COL_LENGTH(N'dbo.TblWheel', N'ValidFromDays') IS NULL ALTER TABLE [dbo].[TblWheel] ADD [ValidFromDays] int NOT NULL DEFAULT (0);
IF COL_LENGTH(N'dbo.TblWheel', N'ValidToDays') IS NULL ALTER TABLE [dbo].[TblWheel] ADD [ValidToDays] int NOT NULL DEFAULT (0);
IF COL_LENGTH(N'dbo.TblWheelSpin', N'ValidFrom') IS NULL ALTER TABLE [dbo].[TblWheelSpin] ADD [ValidFrom] datetime NULL;
IF COL_LENGTH(N'dbo.TblWheelSpin', N'ValidTo') IS NULL ALTER TABLE [dbo].[TblWheelSpin] ADD [ValidTo] datetime NULL;";
            using (var cmd = new SqlCommand(sql, con))
                cmd.ExecuteNonQuery();
        }

        public static List<WheelInfo> GetWheels()
        {
            var list = new List<WheelInfo>();
            // Soft-deleted wheels (IsActive = 0) are left out, and rows are ordered by WheelID.
            using (var con = Open())
            using (var cmd = new SqlCommand("SELECT WheelID, Title, CreatedDate, ValidFromDays, ValidToDays FROM dbo.TblWheel WHERE IsActive = 1 ORDER BY WheelID", con))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                    list.Add(new WheelInfo { Id = r.GetInt32(0), Title = r.GetString(1), Created = r.GetDateTime(2), ValidFromDays = r.GetInt32(3), ValidToDays = r.GetInt32(4) });
            return list;
        }

        /// <summary>در اولین اجرا یک گردونه نمونه با گزینه‌های پیش‌فرض می‌سازد.</summary>
        public static List<WheelInfo> GetWheelsOrCreateDefault()
        {
            var wheels = GetWheels();
            if (wheels.Count == 0)
            {
                // Creates a default wheel whose prizes are valid from day 0 to day 30.
                int id = CreateWheel("گردونه افتتاحیه", DefaultItems(), 0, 30);
                // Re-reads the table; if it is still empty, the exception below reports the id
                // that CreateWheel returned.
                wheels = GetWheels();
                if (wheels.Count == 0)
                    throw new InvalidOperationException("ساخت گردونه ناموفق بود: " + id);
            }
            return wheels;
        }

        /// <summary>
        /// Inserts the wheel row and its slices in one transaction. If any slice insert throws, the
        /// transaction is disposed without Commit and the wheel row is rolled back too. Returns the
        /// new WheelID.
        /// </summary>
        public static int CreateWheel(string title, IEnumerable<WheelItem> items, int validFromDays = 0, int validToDays = 30)
        {
            using (var con = Open())
            using (var tx = con.BeginTransaction())
            {
                int id;
                using (var cmd = new SqlCommand("INSERT INTO dbo.TblWheel(Title, CreatedDate, IsActive, ValidFromDays, ValidToDays) VALUES (@t, GETDATE(), 1, @f, @v); SELECT CAST(SCOPE_IDENTITY() AS int)", con, tx))
                {
                    // Clip trims the title and cuts it to the 100-character column, so a null
                    // title is stored as an empty string.
                    cmd.Parameters.AddWithValue("@t", Clip(title, 100));
                    // Negative day offsets are stored as 0, e.g. -5 becomes 0.
                    cmd.Parameters.AddWithValue("@f", Math.Max(0, validFromDays));
                    cmd.Parameters.AddWithValue("@v", Math.Max(0, validToDays));
                    // SCOPE_IDENTITY in the same batch yields the id generated by this insert. It
                    // is cast to int in SQL so that the unboxing to int succeeds.
                    id = (int)cmd.ExecuteScalar();
                }
                InsertItems(con, tx, id, items);
                tx.Commit();
                return id;
            }
        }

        /// <summary>
        /// Changes only the wheel row; slices are saved separately through SaveItems. An unknown id
        /// updates nothing and raises no error.
        /// </summary>
        public static void UpdateWheel(int id, string title, int validFromDays, int validToDays)
        {
            using (var con = Open())
            using (var cmd = new SqlCommand("UPDATE dbo.TblWheel SET Title = @t, ValidFromDays = @f, ValidToDays = @v WHERE WheelID = @id", con))
            {
                cmd.Parameters.AddWithValue("@t", Clip(title, 100));
                cmd.Parameters.AddWithValue("@f", Math.Max(0, validFromDays));
                cmd.Parameters.AddWithValue("@v", Math.Max(0, validToDays));
                cmd.Parameters.AddWithValue("@id", id);
                cmd.ExecuteNonQuery();
            }
        }

        public static void DeleteWheel(int id)
        {
            // Soft delete: the row, its slices and its spins stay, and GetSpins still shows the
            // wheel's title, but GetWheels no longer returns it.
            using (var con = Open())
            using (var cmd = new SqlCommand("UPDATE dbo.TblWheel SET IsActive = 0 WHERE WheelID = @id", con))
            {
                cmd.Parameters.AddWithValue("@id", id);
                cmd.ExecuteNonQuery();
            }
        }

        public static List<WheelItem> GetItems(int wheelId)
        {
            var list = new List<WheelItem>();
            // ItemID breaks ties between equal SortOrder values.
            using (var con = Open())
            using (var cmd = new SqlCommand("SELECT ItemText, ColorRgb FROM dbo.TblWheelItem WHERE WheelID = @id ORDER BY SortOrder, ItemID", con))
            {
                cmd.Parameters.AddWithValue("@id", wheelId);
                // Stored colours have no alpha byte, so alpha is forced back to 255; without this,
                // every slice would read back fully transparent.
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        list.Add(new WheelItem(r.GetString(0),
                            System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(r.GetInt32(1)))));
            }
            return list;
        }

        /// <summary>جایگزین کردن کامل گزینه‌های یک گردونه.</summary>
        public static void SaveItems(int wheelId, IEnumerable<WheelItem> items)
        {
            // The delete and the reinsert share one transaction, so a failure part way through
            // leaves the previous slices in place. An empty sequence leaves the wheel with no
            // slices.
            using (var con = Open())
            using (var tx = con.BeginTransaction())
            {
                using (var del = new SqlCommand("DELETE FROM dbo.TblWheelItem WHERE WheelID = @id", con, tx))
                {
                    del.Parameters.AddWithValue("@id", wheelId);
                    del.ExecuteNonQuery();
                }
                InsertItems(con, tx, wheelId, items);
                tx.Commit();
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction. SortOrder is the position in the sequence,
        /// starting at 0, so GetItems returns slices in the order they were given.
        /// </summary>
        static void InsertItems(SqlConnection con, SqlTransaction tx, int wheelId, IEnumerable<WheelItem> items)
        {
            int order = 0;
            foreach (var it in items)
            {
                using (var cmd = new SqlCommand("INSERT INTO dbo.TblWheelItem(WheelID, ItemText, ColorRgb, SortOrder) VALUES (@w, @t, @c, @o)", con, tx))
                {
                    cmd.Parameters.AddWithValue("@w", wheelId);
                    cmd.Parameters.AddWithValue("@t", Clip(it.Text, 100));
                    // Keeps only the RGB bytes so the value is a positive int, e.g. opaque red
                    // 0xFFFF0000 is stored as 0xFF0000 (16711680).
                    cmd.Parameters.AddWithValue("@c", it.Color.ToArgb() & 0xFFFFFF);
                    cmd.Parameters.AddWithValue("@o", order++);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>گزینه‌های پیش‌فرض برای گردونهٔ تازه.</summary>
        public static List<WheelItem> DefaultItems()
        {
            string[] labels = { "۱۰٪ تخفیف", "پوچ", "۲۰٪ تخفیف", "هدیه ویژه", "ارسال رایگان", "۵٪ تخفیف", "یک شانس دیگر", "۳۰٪ تخفیف" };
            var list = new List<WheelItem>();
            // Resets the hue so each default set starts from a new random hue, while its eight
            // colours still step apart from each other.
            WheelStore.ReseedColors();
            foreach (var t in labels)
                list.Add(new WheelItem(t, WheelStore.NextRandomColor()));
            return list;
        }

        /// <summary>
        /// Returns the new SpinID. SpinDate comes from the database clock, not from the caller.
        /// </summary>
        public static long AddSpin(int wheelId, string person, string mobile, string result, DateTime? validFrom, DateTime? validTo)
        {
            using (var con = Open())
            using (var cmd = new SqlCommand("INSERT INTO dbo.TblWheelSpin(WheelID, SpinDate, PersonName, Mobile, ResultText, ValidFrom, ValidTo) VALUES (@w, GETDATE(), @p, @m, @r, @vf, @vt); SELECT CAST(SCOPE_IDENTITY() AS bigint)", con))
            {
                cmd.Parameters.AddWithValue("@w", wheelId);
                // Blank or whitespace-only names and mobiles are stored as NULL rather than as
                // empty strings; other values are trimmed and clipped to their column widths.
                cmd.Parameters.AddWithValue("@p", string.IsNullOrWhiteSpace(person) ? (object)DBNull.Value : Clip(person.Trim(), 100));
                cmd.Parameters.AddWithValue("@m", string.IsNullOrWhiteSpace(mobile) ? (object)DBNull.Value : Clip(mobile.Trim(), 20));
                cmd.Parameters.AddWithValue("@r", Clip(result, 100));
                cmd.Parameters.AddWithValue("@vf", validFrom.HasValue ? (object)validFrom.Value : DBNull.Value);
                cmd.Parameters.AddWithValue("@vt", validTo.HasValue ? (object)validTo.Value : DBNull.Value);
                return (long)cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// A wheelId of 0 returns spins of every wheel. A top of 0 or less omits the TOP clause and
        /// returns all rows, while top=50 gives "SELECT TOP (50) ". Newest spins come first. The
        /// LEFT JOIN keeps spins whose wheel row is absent, and their title is read as an empty
        /// string.
        /// </summary>
        public static List<WheelSpin> GetSpins(int wheelId, int top)
        {
            var list = new List<WheelSpin>();
            using (var con = Open())
            using (var cmd = new SqlCommand(
                "SELECT " + (top > 0 ? "TOP (" + top + ") " : "") +
                "s.SpinID, s.WheelID, w.Title, s.SpinDate, s.PersonName, s.Mobile, s.ResultText, s.ValidFrom, s.ValidTo " +
                "FROM dbo.TblWheelSpin s LEFT JOIN dbo.TblWheel w ON w.WheelID = s.WheelID " +
                "WHERE (@w = 0 OR s.WheelID = @w) " +
                "ORDER BY s.SpinID DESC", con))
            {
                cmd.Parameters.AddWithValue("@w", wheelId);
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        list.Add(new WheelSpin
                        {
                            Id = r.GetInt64(0),
                            WheelId = r.GetInt32(1),
                            WheelTitle = r.IsDBNull(2) ? "" : r.GetString(2),
                            Date = r.GetDateTime(3),
                            Person = r.IsDBNull(4) ? "" : r.GetString(4),
                            Mobile = r.IsDBNull(5) ? "" : r.GetString(5),
                            Result = r.GetString(6),
                            ValidFrom = r.IsDBNull(7) ? (DateTime?)null : r.GetDateTime(7),
                            ValidTo = r.IsDBNull(8) ? (DateTime?)null : r.GetDateTime(8)
                        });
            }
            return list;
        }

        /// <summary>
        /// Null becomes empty, and the value is trimmed before it is measured, e.g. a 120-character
        /// title keeps its first 100 characters.
        /// </summary>
        static string Clip(string s, int max)
        {
            s = (s ?? "").Trim();
            return s.Length > max ? s.Substring(0, max) : s;
        }

        /// <summary>نرمال‌سازی متن جستجو: ارقام فارسی/عربی→لاتین، حروف بزرگ→کوچک.</summary>
        public static string NormalizeSearch(string s)
        {
            // e.g. " ABC۱۲ " gives "abc12": the text is trimmed and lower-cased, then Persian and
            // Arabic-Indic digits are mapped to ASCII. Other characters are left unchanged.
            if (string.IsNullOrWhiteSpace(s)) return "";
            var arr = s.Trim().ToLowerInvariant().ToCharArray();
            for (int i = 0; i < arr.Length; i++)
            {
                char c = arr[i];
                if (c >= '۰' && c <= '۹') arr[i] = (char)('0' + (c - '۰'));
                else if (c >= '٠' && c <= '٩') arr[i] = (char)('0' + (c - '٠'));
            }
            return new string(arr);
        }

        /// <summary>تاریخ میلادی به شمسی (yyyy/MM/dd) با ارقام فارسی.</summary>
        public static string Shamsi(DateTime d)
        {
            // Converts through PersianCalendar, pads to yyyy/MM/dd, then swaps the ASCII digits
            // for Persian ones.
            var pc = new System.Globalization.PersianCalendar();
            return PersianDigits(string.Format("{0:0000}/{1:00}/{2:00}",
                pc.GetYear(d), pc.GetMonth(d), pc.GetDayOfMonth(d)));
        }

        /// <summary>
        /// Only ASCII 0–9 are mapped, each by its offset from '0', e.g. '3' becomes '۳'; everything
        /// else passes through.
        /// </summary>
        public static string PersianDigits(string s)
        {
            var arr = s.ToCharArray();
            for (int i = 0; i < arr.Length; i++)
                if (arr[i] >= '0' && arr[i] <= '9')
                    arr[i] = (char)('۰' + (arr[i] - '0'));
            return new string(arr);
        }

        /// <summary>
        /// نرمال‌سازی شماره موبایل ایران به فرمت ۱۱ رقمی 09xxxxxxxxx (ثبت یکدست).
        /// خروجی null یعنی شماره نامعتبر.
        /// </summary>
        public static string NormalizeMobile(string raw)
        {
            // Blank input yields an empty string, while invalid input yields null.
            if (string.IsNullOrWhiteSpace(raw)) return "";
            // ارقام لاتین و فارسی
            var sb = new System.Text.StringBuilder();
            foreach (char c in raw.Trim())
            {
                // Latin, Persian and Arabic-Indic digits are kept as ASCII, and spaces and hyphens
                // are dropped. Any other character rejects the whole input, e.g. a leading '+'
                // returns null.
                if (c >= '0' && c <= '9') sb.Append(c);
                else if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
                else if (c == ' ' || c == '-') continue;
                else return null;
            }
            // e.g. "0098 912 345 6789" becomes the digits "00989123456789", then "09123456789";
            // "989123456789" and the 10-digit "9123456789" also become "09123456789".
            string d = sb.ToString();
            // 0098 / 98 → 0
            if (d.StartsWith("0098")) d = "0" + d.Substring(4);
            else if (d.StartsWith("98")) d = "0" + d.Substring(2);
            else if (d.StartsWith("9") && d.Length == 10) d = "0" + d;
            // Only 11-digit results that start with 09 pass.
            if (d.Length != 11 || !d.StartsWith("09")) return null;
            return d;
        }
    }
}
