/*
 * Keeps, per user, a database list of which forms appear as tabs on the main screen, drawn from a
 * fixed catalog of tab items, each gated by a licence or permission check. The catalog is built on
 * first use. ReadKeys loads the current user's saved keys in stored order, and Mine filters them
 * down to known items that are available now. Save replaces the user's rows in one transaction and
 * then raises Changed. Every database call goes through Open, which opens a connection and, once
 * per connection string, creates the tab table if it is missing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using BellaVan;
using BellaVan.Classes;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// فرمی که کاربر می‌تواند به صورت تب در صفحه اصلی بگذارد؛ انتخاب هر کاربر
    /// در پایگاه داده ذخیره می‌شود.
    /// </summary>
    internal sealed class MainTabItem
    {
        /// <summary>
        /// کلید پایدار.
        /// </summary>
        public string Key;

        /// <summary>
        /// Evaluated whenever the title is needed, so an entry can build it from values read at
        /// that moment.
        /// </summary>
        public Func<string> Title;
        public string Description;
        public char Glyph;

        /// <summary>
        /// Callers treat an exception thrown from this check the same as false.
        /// </summary>
        public Func<bool> Available;

        /// <summary>
        /// Builds a new form instance on each call.
        /// </summary>
        public Func<Form> Create;
    }

    internal static class clsMainTabs
    {
        /// <summary>پیشوند نام برگه — برگه‌های فرم‌ها به این شکل از برگه‌های اصلی جدا می‌شوند.</summary>
        public const string PagePrefix = "tabForm_";
        /// <summary>
        /// Null until Catalog is first read, then reused for the rest of the process.
        /// </summary>
        static List<MainTabItem> catalog;

        static readonly object sync = new object();
        /// <summary>
        /// Connection string for which the table check last succeeded; Open repeats the check
        /// whenever the current connection string differs from it.
        /// </summary>
        static string ensuredFor;

        /// <summary>
        /// Raised only after Save commits, never when saving fails.
        /// </summary>
        public static event Action Changed;

        public static IList<MainTabItem> Catalog
        {
            get { return catalog ?? (catalog = BuildCatalog()); }
        }

        /// <summary>
        /// Wraps the permission check so that an exception hides the item instead of propagating to
        /// the caller.
        /// </summary>
        static bool Can(string key)
        {
            try { return clsAccess.Can(key); }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// The appointments entry needs both the appointments option and the appt.open permission,
        /// and the letters and training entries also need their licence module.
        /// </summary>
        static List<MainTabItem> BuildCatalog()
        {
            return new List<MainTabItem>
            {
                new MainTabItem { Key = "appt", Title = () => "مدیریت " + Classes.ApptText.Section, Description = "برنامه‌ی روز، رزروها، لغوها، لیست انتظار، گزارش و پیام‌ها", Glyph = '\uE787', Available = () => clsOption.ApptEnabled && Can("appt.open"), Create = () => new frmAppointments() },
                new MainTabItem { Key = "profit2", Title = () => "تراز سود و زیان دو ستونی", Description = "خرید، فروش، موجودی اول و پایان دوره، هزینه‌ها و درآمدها با سود ویژه، از تاریخ تا تاریخ", Glyph = '\uE9D2', Available = () => Can("rep.financial.open"), Create = () => new frmTwoColumnProfit() },
                new MainTabItem { Key = "trial2", Title = () => "تراز کل دو ستونی", Description = "مانده صندوق، بانک، اشخاص، اسناد، سرمایه و سود ویژه از اولین سند تا تاریخ", Glyph = '\uE9D2', Available = () => Can("rep.financial.open"), Create = () => new frmTwoColumnTrial() },
                new MainTabItem { Key = "stats", Title = () => "آمار و نمودارها", Description = "رتبه‌بندی و روند کالا، اشخاص و هزینه‌ها", Glyph = '\uE9D9', Available = () => Can("rep.financial.open"), Create = () => new frmStatsDashboard() },
                new MainTabItem { Key = "letters", Title = () => "دفتر نامه‌ها و احکام", Description = "گزارش نامه‌ها، اشخاص و روزهای ماموریت؛ چاپ دوباره و ابطال", Glyph = '\uE8A5', Available = () => clsLicenseModules.Letters && Can("tools.letters.open"), Create = () => new frmLetterList() },
                new MainTabItem { Key = "training", Title = () => "فهرست آموزش‌ها", Description = "همه دوره‌ها با استاد، تاریخ، نفرات و پیشرفت مراحل", Glyph = '\uE7BE', Available = () => clsLicenseModules.Training && Can("tools.training.open"), Create = () => new frmTrainingList(0) },
                new MainTabItem { Key = "archive", Title = () => "فهرست مدارک", Description = "جستجو و بازکردن مدارک بایگانی‌شده‌ی اشخاص و اسناد", Glyph = '\uE7B8', Available = () => Can("tools.archive.open"), Create = () => new frmArchiveList() },
                new MainTabItem { Key = "archivetitles", Title = () => "عنوان‌های مدارک", Description = "درخت عنوان‌ها و گروه‌بندی مدارک بایگانی", Glyph = '\uE8EC', Available = () => Can("tools.archive.open"), Create = () => new frmArchive() }
            };
        }

        /// <summary>
        /// Returns null for a key that is not in the catalog.
        /// </summary>
        public static MainTabItem Find(string key)
        {
            return Catalog.FirstOrDefault(i => i.Key == key);
        }

        /// <summary>
        /// تب‌های ذخیره‌شده‌ی کاربر که الان در دسترس هستند.
        /// </summary>
        public static List<MainTabItem> Mine()
        {
            var list = new List<MainTabItem>();
            // Keeps the order returned by ReadKeys.
            foreach (var k in ReadKeys())
            {
                var item = Find(k);
                bool ok = false;
                // Unknown keys, and items whose Available returns false or throws, are skipped
                // silently.
                try { ok = item != null && item.Available(); }
                catch (Exception) { }
                if (ok) list.Add(item);
            }
            return list;
        }

        public static List<string> ReadKeys()
        {
            var result = new List<string>();
            try
            {
                // The query orders by TabOrder and then TabKey, so rows with equal order fall back
                // to key order.
                using (var cn = Open())
                using (var cmd = new SqlCommand("SELECT TabKey FROM [dbo].[TblUserTab] WHERE UserID = @u ORDER BY TabOrder, TabKey", cn))
                {
                    cmd.Parameters.Add("@u", System.Data.SqlDbType.Int).Value = clsPublic.shortUserID;
                    using (var r = cmd.ExecuteReader())
                        while (r.Read()) result.Add(r.GetString(0));
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن تب‌های فرمی صفحه اصلی"); }
            // On any error, including a failure in Open, the error is logged and the keys read so
            // far are returned, possibly none, so callers cannot tell a failure from an empty
            // list.
            return result;
        }

        /// <summary>
        /// Writes the given keys first, then the stored keys that are unknown or unavailable now
        /// and not in the list. For example, with keys stats and appt and a stored letters entry
        /// that is unavailable, the rows become stats=1, appt=2 and letters=3.
        /// </summary>
        public static bool Save(IList<string> keys)
        {
            try
            {
                /*
                 * فرم‌هایی که الان برای این کاربر باز نمی‌شوند (مجوزشان برداشته شده یا
                 * در دسترس نیستند) نگه داشته می‌شوند تا اگر دوباره در دسترس شدند
                 * سر جایشان باشند.
                 */
                var locked = ReadKeys().Where(k => { var it = Find(k); bool ok = false; try { ok = it != null && it.Available(); } catch (Exception) { } return !ok && !keys.Contains(k); }).ToList();
                // The delete and all inserts share one transaction. If any insert throws, the
                // transaction is disposed without Commit, so the user's earlier rows remain.
                using (var cn = Open())
                using (var tx = cn.BeginTransaction())
                {
                    using (var del = new SqlCommand("DELETE FROM [dbo].[TblUserTab] WHERE UserID = @u", cn, tx))
                    { del.Parameters.Add("@u", System.Data.SqlDbType.Int).Value = clsPublic.shortUserID; del.ExecuteNonQuery(); }
                    // TabOrder starts at 1 and increases by one per written key, in write order.
                    int order = 1;
                    foreach (var k in keys.Concat(locked))
                    using (var ins = new SqlCommand("INSERT INTO [dbo].[TblUserTab] (UserID, TabKey, TabOrder) VALUES (@u, @k, @o)", cn, tx))
                    {
                        ins.Parameters.Add("@u", System.Data.SqlDbType.Int).Value = clsPublic.shortUserID;
                        // A key repeated in the list breaks the (UserID, TabKey) primary key,
                        // which makes the whole save fail.
                        ins.Parameters.Add("@k", System.Data.SqlDbType.NVarChar, 100).Value = k;
                        ins.Parameters.Add("@o", System.Data.SqlDbType.Int).Value = order++;
                        ins.ExecuteNonQuery();
                    }
                    tx.Commit();
                }
            }
            catch (Exception ex)
            {
                // After logging and warning the user, the method returns false without raising
                // Changed.
                clsErrorLog.Write(ex, "ذخیره تب‌های فرمی صفحه اصلی");
                AppMessageBox.Show("ذخیره‌ی تب‌ها در پایگاه داده انجام نشد.", "تب‌های فرم‌ها", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            var ev = Changed; if (ev != null) ev();
            return true;
        }

        /// <summary>
        /// اتصال را باز می‌کند و در اولین بار برای هر رشته‌ی اتصال، جدول تب‌ها را
        /// در صورت نبودن ایجاد می‌کند.
        /// </summary>
        static SqlConnection Open()
        {
            // The caller owns the returned open connection and must dispose it.
            var cn = new SqlConnection(clsPublic.strConnectionString);
            cn.Open();
            // The lock runs the check-and-create one caller at a time. ensuredFor is set only
            // after success, so a failed check is retried on the next call.
            lock (sync)
            {
                if (ensuredFor != clsPublic.strConnectionString)
                {
                    try
                    {
                        using (var c = new SqlCommand(@"IF OBJECT_ID(N'[dbo].[TblUserTab]', N'U') IS NULL CREATE TABLE [dbo].[TblUserTab] ( [UserID] INT NOT NULL, [TabKey] NVARCHAR(100) NOT NULL, [TabOrder] INT NOT NULL CONSTRAINT [DF_TblUserTab_TabOrder] DEFAULT 0, CONSTRAINT [PK_TblUserTab] PRIMARY KEY ([UserID], [TabKey]));", cn)) c.ExecuteNonQuery();
                    }
                    catch (SqlException)
                    {
                        /*
                         * اگر ایجاد جدول ممکن نبود ولی جدول از قبل وجود دارد، ادامه می‌دهیم.
                         */
                        using (var c = new SqlCommand(@"SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblUserTab]', N'U') IS NULL THEN 0 ELSE 1 END", cn))
                        {
                            // When the create failed and the table does not exist, the original
                            // SqlException is rethrown to the caller.
                            int exists = (int)c.ExecuteScalar();
                            if (exists == 0) throw;
                        }
                    }
                    ensuredFor = clsPublic.strConnectionString;
                }
            }
            return cn;
        }
    }
}
