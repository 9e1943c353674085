/*
 * Keeps a SQL Server change log, dbo.TblMobileChange, in which each row names an entity type, an
 * entity id and an op, and whose identity ChangeID is the version that readers poll. The static
 * Watches table drives TriggerSql, which builds one AFTER INSERT, UPDATE, DELETE trigger per
 * watched table that writes log rows for each of its targets. Enable drops and recreates those
 * triggers and seeds an empty log. EnsureFeedLevel re-logs whole data sets once for each 'Level'
 * marker row that is missing. CurrentVersion, EntityVersion, Since and Prune read and trim the
 * log. Every public call goes through Run, which opens its own connection outside any ambient
 * transaction and creates the log tables once per connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Transactions;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// The <c>TblMobileChange</c> change log the mobile feed polls: one per-table trigger per watched
    /// table. Each trigger resolves, from the changed rows, the <c>(type, id)</c> pairs to log. Owned
    /// rows log their own key with the statement's op (I, U or D); every other target is logged as
    /// <c>U</c>. Installed only when mobile is enabled.
    /// </summary>
    internal static class clsMobileStore
    {
        /// <summary>
        /// Entity type names written to EntityType, a VARCHAR(12) column, so a new name must stay
        /// within 12 characters. Since, EntityVersion and the seeding SQL match these strings
        /// literally.
        /// </summary>
        public const string Invoice = "Invoice";
        public const string Account = "Account";
        public const string Customer = "Customer";
        public const string Product = "Product";
        public const string Schema = "Schema";
        /// <summary>
        /// Ids of the two Schema rows. A Fix target needs a positive id because TriggerSql only
        /// treats a target as fixed when Fixed &gt; 0.
        /// </summary>
        public const long SchemaCustomer = 1;
        public const long SchemaProduct = 2;
        public const string Day = "Day";
        public const string Profit = "Profit";
        public const string Fund = "Fund";
        public const string Checks = "Checks";
        public const string Note = "Note";
        public const string Installment = "Installment";
        public const string Payroll = "Payroll";
        public const string Appt = "Appt";
        public const string ApptWait = "ApptWait";
        public const string ApptSetup = "ApptSetup";

        /// <summary>
        /// Style 112 of CONVERT gives yyyymmdd, so casting it turns a date into an eight-digit
        /// number, year*10000 + month*100 + day. Callers replace {col} with the date column, and
        /// the key carries no time part.
        /// </summary>
        private const string DayKey = "CAST(CONVERT(CHAR(8), {col}, 112) AS BIGINT)";
        /// <summary>
        /// {src} is replaced by the trigger's inserted or deleted pseudo-table. The header variant
        /// reads the date off the changed row itself.
        /// </summary>
        private static readonly string InvoiceDayOfHeader = "SELECT " + DayKey.Replace("{col}", "x.InvoiceDate") + " AS k FROM {src} x";
        /// <summary>
        /// Detail rows have no date of their own, so the day comes from joining back to the invoice
        /// header. A detail whose header no longer exists yields no key.
        /// </summary>
        private static readonly string InvoiceDayOfDetail = "SELECT " + DayKey.Replace("{col}", "h.InvoiceDate") + " AS k FROM {src} x JOIN dbo.TblInvoice h ON h.InvoiceID = x.InvoiceID";
        private static readonly string AccountDayOfHeader = "SELECT " + DayKey.Replace("{col}", "x.AccountDate") + " AS k FROM {src} x";

        /// <summary>
        /// Two paths lead to the affected accounts: a check row's own AccountDetailsID, and a child
        /// check whose ParentID leads to a parent check's AccountDetailsID. UNION merges the two
        /// and drops duplicate account ids.
        /// </summary>
        private const string CheckAccounts = "SELECT d.AccountID AS k FROM dbo.TblAccountDetails d JOIN {src} x ON x.AccountDetailsID = d.AccountDetailsID "
            + "UNION SELECT d.AccountID FROM dbo.TblCheck p JOIN {src} x ON x.ParentID = p.CheckID JOIN dbo.TblAccountDetails d ON d.AccountDetailsID = p.AccountDetailsID";
        private static readonly string AccountDayOfDetail = "SELECT " + DayKey.Replace("{col}", "h.AccountDate") + " AS k FROM {src} x JOIN dbo.TblAccount h ON h.AccountID = x.AccountID";
        /// <summary>
        /// Logs every distinct invoice day from the earliest changed invoice date onward, not just
        /// the changed day. For example, with invoices on days D, D+1 and D+3, a change to an
        /// invoice on D writes three Profit rows. Days without invoices are never logged.
        /// </summary>
        private static readonly string ProfitDaysOfHeader = "SELECT DISTINCT " + DayKey.Replace("{col}", "t.InvoiceDate") + " AS k FROM dbo.TblInvoice t WHERE t.InvoiceDate >= (SELECT MIN(InvoiceDate) FROM {src})";
        private static readonly string ProfitDaysOfDetail = "SELECT DISTINCT " + DayKey.Replace("{col}", "t.InvoiceDate") + " AS k FROM dbo.TblInvoice t "
            + "WHERE t.InvoiceDate >= (SELECT MIN(h.InvoiceDate) FROM {src} x JOIN dbo.TblInvoice h ON h.InvoiceID = x.InvoiceID)";

        /// <summary>
        /// One trigger is built per entry, and its log inserts run in the order of Targets.
        /// IsEnabled compares the installed trigger count with this array's length, so adding an
        /// entry makes an existing install look partial and causes Enable to rebuild every trigger.
        /// </summary>
        private static readonly Watch[] Watches =
        {
            new Watch { Table = "TblCustomer", Targets = new[] { Own(Customer, "CustomerID") } },
            new Watch { Table = "TblProduct", Targets = new[] { Own(Product, "ProductID") } },
            new Watch { Table = "TblInvoice", Targets = new[] { Own(Invoice, "InvoiceID"), Touch(Customer, "CustomerID"), Keyed(Day, InvoiceDayOfHeader), Keyed(Profit, ProfitDaysOfHeader) } },
            new Watch { Table = "TblInvoiceDetails", Targets = new[] { Touch(Invoice, "InvoiceID"), Touch(Product, "ProductID"), Keyed(Day, InvoiceDayOfDetail), Keyed(Profit, ProfitDaysOfDetail) } },
            new Watch
            {
                Table = "TblAccount",
                Targets = new[]
                {
                    Own(Account, "AccountID"), Keyed(Day, AccountDayOfHeader), Fix(Fund, 1), Keyed(Installment, "SELECT a.PlanID AS k FROM dbo.TblInstallmentPay a JOIN {src} x ON x.DocumentNumber = a.DocNumber"),
                    Keyed(Payroll, "SELECT p.PayrollID AS k FROM dbo.TblPayroll p JOIN {src} x ON x.DocumentNumber = p.DocumentNumber")
                }
            },
            new Watch { Table = "TblAccountDetails", Targets = new[] { Touch(Account, "AccountID"), Touch(Customer, "DebitID", "CreditorID"), Keyed(Day, AccountDayOfDetail), Fix(Fund, 1), Fix(Checks, 1) } },
            new Watch
            {
                Table = "TblCheck",
                Targets = new[] { Fix(Fund, 1), Fix(Checks, 1), Keyed(Account, CheckAccounts) }
            },
            new Watch { Table = "TblCheckStatus", Targets = new[] { Fix(Fund, 1), Fix(Checks, 1), Keyed(Account, "SELECT d.AccountID AS k FROM dbo.TblCheck c JOIN dbo.TblAccountDetails d ON d.AccountDetailsID = c.AccountDetailsID JOIN {src} x ON x.CheckID = c.CheckID") } },
            new Watch { Table = "TblBank", Targets = new[] { Fix(Fund, 1), Fix(Checks, 1) } },
            new Watch { Table = "TblCash", Targets = new[] { Fix(Fund, 1) } },
            new Watch { Table = "TblCalendarNote", Targets = new[] { Own(Note, "NoteID") } },
            new Watch { Table = "TblInstallmentPlan", Targets = new[] { Own(Installment, "PlanID") } },
            new Watch { Table = "TblInstallment", Targets = new[] { Touch(Installment, "PlanID") } },
            new Watch { Table = "TblInstallmentPay", Targets = new[] { Touch(Installment, "PlanID") } },
            new Watch { Table = "TblApptBooking", Targets = new[] { Own(Appt, "BookingID") } },
            new Watch { Table = "TblApptWait", Targets = new[] { Own(ApptWait, "WaitID") } },
            new Watch { Table = "TblApptProvider", Targets = new[] { Fix(ApptSetup, 1) } },
            new Watch { Table = "TblApptShift", Targets = new[] { Fix(ApptSetup, 1) } },
            new Watch { Table = "TblApptOff", Targets = new[] { Fix(ApptSetup, 1) } },
            new Watch { Table = "TblSalesMan", Targets = new[] { Fix(ApptSetup, 1) } },
            new Watch { Table = "TblOption", Targets = new[] { Fix(ApptSetup, 1) } },
            new Watch { Table = "TblPayroll", Targets = new[] { Own(Payroll, "PayrollID") } },
            new Watch { Table = "TblPayrollRow", Targets = new[] { Touch(Payroll, "PayrollID") } },
            new Watch { Table = "TblLocationDetails", Targets = new[] { Touch(Customer, "CustomerID") } },
            new Watch { Table = "TblLocation", Targets = new[] { Keyed(Customer, "SELECT d.CustomerID AS k FROM dbo.TblLocationDetails d JOIN {src} x ON x.LocationID = d.LocationID") } },
            new Watch { Table = "TblCustomerCustomValue", Targets = new[] { Touch(Customer, "CustomerID") } },
            new Watch { Table = "TblProductCustomValue", Targets = new[] { Touch(Product, "ProductID") } },
            new Watch { Table = "TblCustomerCustomField", Targets = new[] { Fix(Schema, SchemaCustomer) } },
            new Watch { Table = "TblCustomerCustomTab", Targets = new[] { Fix(Schema, SchemaCustomer) } },
            new Watch { Table = "TblCustomerFormLayout", Targets = new[] { Fix(Schema, SchemaCustomer) } },
            new Watch { Table = "tblIdentity", Targets = new[] { Fix(Schema, SchemaCustomer) } },
            new Watch { Table = "TblCustomerAccType", Targets = new[] { Fix(Schema, SchemaCustomer) } },
            new Watch { Table = "TblProductCustomField", Targets = new[] { Fix(Schema, SchemaProduct) } },
            new Watch { Table = "TblProductCustomTab", Targets = new[] { Fix(Schema, SchemaProduct) } },
            new Watch { Table = "TblProductFormLayout", Targets = new[] { Fix(Schema, SchemaProduct) } },
            new Watch { Table = "TblUnit", Targets = new[] { Fix(Schema, SchemaProduct) } },
            new Watch { Table = "TblFactory", Targets = new[] { Fix(Schema, SchemaProduct) } },
            new Watch { Table = "TblProductType", Targets = new[] { Fix(Schema, SchemaProduct) } },
            new Watch { Table = "TblRepository", Targets = new[] { Fix(Schema, SchemaProduct) } }
        };

        private const long FeedLevel = 5;

        /// <summary>One entity type a change to a watched row is logged under.</summary>
        private sealed class Target
        {
            /// <summary>
            /// The EntityType value written for this target.
            /// </summary>
            public string Type;
            /// <summary>
            /// Columns read from both inserted and deleted. This array is empty for Keyed and Fix
            /// targets, which TriggerSql handles before it reaches the columns.
            /// </summary>
            public string[] Columns;
            public bool Own;
            /// A fixed id logged on any change — for a watched table with no key of its own.
            public long Fixed;
            /// SQL resolving the changed rows (<c>{src}</c>) to keys (<c>k</c>).
            public string KeySql;
        }

        /// <summary>Logged on a watched row's own INSERT/UPDATE/DELETE.</summary>
        private static Target Own(string type, string column)
        {
            return new Target { Type = type, Columns = new[] { column }, Own = true };
        }

        /// <summary>Logs as <c>U</c> when the change touches any of them — for a row that references
        /// something but owns no key of its own.</summary>
        private static Target Touch(string type, params string[] columns)
        {
            // params lets one target watch several columns. For example, Touch(Customer,
            // "DebitID", "CreditorID") logs both customers named on an account detail.
            return new Target { Type = type, Columns = columns, Own = false };
        }

        /// <summary>Keys resolved by SQL from the changed rows, as <c>U</c> — used where the key is
        /// not a column on the row itself.</summary>
        private static Target Keyed(string type, string keySql)
        {
            return new Target { Type = type, Columns = new string[0], Own = false, KeySql = keySql };
        }

        /// <summary>A fixed id, as <c>U</c>, on any change at all — for a table with no key and no
        /// parents.</summary>
        private static Target Fix(string type, long id)
        {
            // The id must be positive, because TriggerSql reads a Fixed of 0 as "not a fixed
            // target".
            return new Target { Type = type, Columns = new string[0], Own = false, Fixed = id };
        }

        /// <summary>
        /// The Table name serves both as the table the trigger is created on and as the suffix of
        /// the trigger's name.
        /// </summary>
        private sealed class Watch
        {
            public string Table;
            public Target[] Targets;
        }

        /// <summary>
        /// IsEnabled finds the triggers by this prefix. In its LIKE, [_] matches a literal
        /// underscore rather than any character.
        /// </summary>
        private static string TriggerName(string table) { return "TrgMobile_" + table; }

        /// <summary>Runs `work` on a new connection with the change log's tables ensured, outside any
        /// ambient transaction.</summary>
        internal static void Run(Action<SqlConnection> work)
        {
            // With Suppress, the new connection does not enlist in a caller's TransactionScope.
            // Table creation and log reads or writes therefore commit on their own and are not
            // rolled back with the caller's work.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection connection = new SqlConnection(clsPublic.strConnectionString))
            {
                connection.Open();
                // Runs before work, so every callback can assume both log tables exist.
                EnsureTables(connection);
                work(connection);
            }
        }

        /// <summary>Connection strings whose tables have already been ensured — the creates run once
        /// per connection string.</summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();

        private static void EnsureTables(SqlConnection connection)
        {
            // Coalesced so the cache key is never null.
            string key = clsPublic.strConnectionString ?? "";
            // ensured is shared by all threads. Holding the lock across the DDL makes a concurrent
            // first caller wait, then find the key present and return.
            lock (ensured)
            {
                if (ensured.Contains(key)) return;
                // The OBJECT_ID guard makes this a no-op when the table exists. The index column
                // order matches the per-entity filter and ChangeID order used by EntityVersion,
                // Since and Prune.
                Exec(connection, "IF OBJECT_ID(N'dbo.TblMobileChange', N'U') IS NULL BEGIN "
                    + "CREATE TABLE dbo.TblMobileChange (ChangeID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblMobileChange PRIMARY KEY, EntityType VARCHAR(12) NOT NULL, EntityID BIGINT NOT NULL, Op CHAR(1) NOT NULL, ChangedAt DATETIME NOT NULL); "
                    + "CREATE INDEX IX_TblMobileChange_Entity ON dbo.TblMobileChange (EntityType, EntityID, ChangeID); END");
                // Also created only when absent. It is created alongside the change log, not by
                // the triggers.
                Exec(connection, "IF OBJECT_ID(N'dbo.TblMobileCommand', N'U') IS NULL CREATE TABLE dbo.TblMobileCommand "
                    + "(CommandID UNIQUEIDENTIFIER NOT NULL CONSTRAINT PK_TblMobileCommand PRIMARY KEY, DeviceID NVARCHAR(60) NULL, Kind VARCHAR(30) NOT NULL, "
                    + "UserID SMALLINT NOT NULL, State TINYINT NOT NULL, ResultJson NVARCHAR(MAX) NOT NULL, CreatedAt DATETIME NOT NULL)");
                // Added only after both creates succeed. If either throws, the key stays out and
                // the next Run retries.
                ensured.Add(key);
            }
        }

        private static void Exec(SqlConnection connection, string sql)
        {
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                // A long timeout, because creating triggers and seeding inserts can run against
                // entire tables.
                command.CommandTimeout = 600;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row and uses SqlCommand's default timeout.
        /// </summary>
        private static object Scalar(SqlConnection connection, string sql)
        {
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>Ensures the change log's tables exist.</summary>
        public static void EnsureReady()
        {
            // The work is empty; Run's EnsureTables call is the whole effect.
            Run(connection => { });
        }

        /// <summary>True when every watched table has its trigger; a complete set is then brought up to
        /// the current feed level, and a partially installed set is rebuilt through <see cref="Enable"/>.</summary>
        public static bool IsEnabled()
        {
            bool enabled = false;
            int count = 0;
            Run(connection =>
            {
                // parent_id <> 0 counts only triggers attached to a table or view, which excludes
                // database-level triggers that might share the prefix.
                count = Convert.ToInt32(Scalar(connection, "SELECT COUNT(*) FROM sys.triggers WHERE name LIKE N'TrgMobile[_]%' AND parent_id <> 0"));
            });
            // A count at or above the number of watches counts as fully installed, and only then
            // is the log brought up to the feed level.
            enabled = count >= Watches.Length;
            if (enabled) EnsureFeedLevel();
            // Some but not all triggers found, for example after an interrupted Enable, means a
            // rebuild; the method then reports true. A count of 0 returns false and changes
            // nothing.
            if (count > 0 && !enabled)
            {
                Enable();
                enabled = true;
            }
            return enabled;
        }

        /// <summary>Drops and recreates every watched table's trigger, seeds an empty log, and makes sure
        /// both schema rows are logged.</summary>
        public static void Enable()
        {
            clsCustomerCustomization.AllFields();
            clsProductCustomization.AllFields();
            clsMobileExtraData.EnsureTables();
            Run(connection =>
            {
                foreach (Watch watch in Watches)
                {
                    // The drop makes Enable safe to rerun and picks up edited target lists. CREATE
                    // TRIGGER must be the first statement of its batch, so it goes in its own
                    // Exec.
                    Exec(connection, "IF OBJECT_ID(N'dbo." + TriggerName(watch.Table) + "', N'TR') IS NOT NULL DROP TRIGGER dbo." + TriggerName(watch.Table));
                    Exec(connection, TriggerSql(watch));
                }
                // Seed only into an empty log.
                if (Convert.ToInt64(Scalar(connection, "SELECT COUNT_BIG(*) FROM dbo.TblMobileChange")) == 0L)
                {
                    // Existing rows are logged as inserts. The triggers created just above do not
                    // fire here, because TblMobileChange is not a watched table.
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Customer', CustomerID, 'I', GETDATE() FROM dbo.TblCustomer");
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Product', ProductID, 'I', GETDATE() FROM dbo.TblProduct");
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Invoice', InvoiceID, 'I', GETDATE() FROM dbo.TblInvoice");
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Account', AccountID, 'I', GETDATE() FROM dbo.TblAccount");
                    ReportRows(connection, 'I');
                    ExtraRows(connection, 'I');
                    // A fresh seed already holds every feed level.
                    for (long level = 2; level <= 5; level++) Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) VALUES ('Level', " + level + ", 'I', GETDATE())");
                }
                // Both schema rows must exist, whether the log was just seeded or not.
                foreach (long fixedId in new long[] { SchemaCustomer, SchemaProduct })
                    Exec(connection, "IF NOT EXISTS (SELECT 1 FROM dbo.TblMobileChange WHERE EntityType = 'Schema' AND EntityID = " + fixedId + ") "
                        + "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) VALUES ('Schema', " + fixedId + ", 'I', GETDATE())");
            });
        }

        /// <summary>Logs every report day, every profit day, and the fund and checks rows with the given op.</summary>
        private static void ReportRows(SqlConnection c, char op)
        {
            // UNION merges days found in both invoices and accounts, so each day is logged once by
            // the next insert.
            string allDays = "SELECT " + DayKey.Replace("{col}", "InvoiceDate") + " AS k FROM dbo.TblInvoice UNION SELECT " + DayKey.Replace("{col}", "AccountDate") + " FROM dbo.TblAccount";
            // k <> 0 drops zero keys and also NULL ones, since a NULL date yields a NULL key that
            // fails the comparison.
            Exec(c, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Day', k, '" + op + "', GETDATE() FROM (" + allDays + ") d WHERE k <> 0");
            Exec(c, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT DISTINCT 'Profit', " + DayKey.Replace("{col}", "InvoiceDate") + ", '" + op + "', GETDATE() FROM dbo.TblInvoice");
            // Id 1 matches the Fix(Fund, 1) and Fix(Checks, 1) targets, so the triggers later
            // update these same entities.
            Exec(c, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) VALUES ('Fund', 1, '" + op + "', GETDATE()), ('Checks', 1, '" + op + "', GETDATE())");
        }

        /// <summary>Logs every existing note, installment plan and payroll, plus the appointment rows,
        /// with the given op.</summary>
        private static void ExtraRows(SqlConnection c, char op)
        {
            Exec(c, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Note', NoteID, '" + op + "', GETDATE() FROM dbo.TblCalendarNote");
            Exec(c, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Installment', PlanID, '" + op + "', GETDATE() FROM dbo.TblInstallmentPlan");
            // Payroll and installment ids here are the same keys that their Own targets and the
            // Keyed lookups on TblAccount log.
            Exec(c, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Payroll', PayrollID, '" + op + "', GETDATE() FROM dbo.TblPayroll");
            ApptRows(c, op);
        }

        /// <summary>Logs the bookings of the last 90 days, every waitlist entry and the appointment setup
        /// with the given op.</summary>
        private static void ApptRows(SqlConnection c, char op)
        {
            // Only bookings dated within 90 days of the server clock are logged. Older bookings
            // enter the log only when the trigger sees them change.
            Exec(c, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Appt', BookingID, '" + op + "', GETDATE() FROM dbo.TblApptBooking WHERE BookDate >= DATEADD(day, -90, GETDATE())");
            Exec(c, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'ApptWait', WaitID, '" + op + "', GETDATE() FROM dbo.TblApptWait");
            // Id 1 matches the Fix(ApptSetup, 1) targets of the setup tables.
            Exec(c, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) VALUES ('ApptSetup', 1, '" + op + "', GETDATE())");
        }

        /// <summary>Brings an already seeded log up to the current feed level: each missing level logs
        /// its rows once and then records itself.</summary>
        private static void EnsureFeedLevel()
        {
            // Called only from IsEnabled, once all triggers are present.
            Run(connection =>
            {
                // An empty log is seeded at the current level by the next enable.
                if (Convert.ToInt64(Scalar(connection, "SELECT COUNT_BIG(*) FROM dbo.TblMobileChange")) == 0L) return;
                // Level markers are ordinary log rows with type 'Level', so Since also returns
                // them to readers. Each marker is the only row for its entity, so Prune never
                // removes it.
                Func<long, bool> has = level => Convert.ToInt64(Scalar(connection, "SELECT COUNT_BIG(*) FROM dbo.TblMobileChange WHERE EntityType = 'Level' AND EntityID = " + level)) > 0L;
                // Each level writes its marker only after its rows. If a step throws, the level
                // reruns on the next call and may log some rows twice; Since collapses those
                // duplicates to one row per entity.
                if (!has(2))
                {
                    // Level 2 re-logs every customer as an update.
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Customer', CustomerID, 'U', GETDATE() FROM dbo.TblCustomer");
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) VALUES ('Level', 2, 'I', GETDATE())");
                }
                // Level 3: every product and every report row again.
                if (!has(3))
                {
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Product', ProductID, 'U', GETDATE() FROM dbo.TblProduct");
                    ReportRows(connection, 'U');
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) VALUES ('Level', 3, 'I', GETDATE())");
                }
                // Level 4: every customer again, plus the extra data sets.
                if (!has(4))
                {
                    // Called before the level's rows are logged, as Enable does before seeding.
                    clsMobileExtraData.EnsureTables();
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT 'Customer', CustomerID, 'U', GETDATE() FROM dbo.TblCustomer");
                    ExtraRows(connection, 'U');
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) VALUES ('Level', 4, 'I', GETDATE())");
                }
                // Level 5: the appointment rows again.
                if (!has(5))
                {
                    clsMobileExtraData.EnsureTables();
                    // Only the appointment set is re-logged here, with the same 90-day window used
                    // for bookings.
                    ApptRows(connection, 'U');
                    Exec(connection, "INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) VALUES ('Level', 5, 'I', GETDATE())");
                }
            });
        }

        /// <summary>
        /// Drops every watched table's trigger but keeps both tables and all log rows. IsEnabled
        /// then finds no triggers and returns false, and a later Enable does not reseed because the
        /// log is not empty.
        /// </summary>
        public static void Disable()
        {
            Run(connection =>
            {
                foreach (Watch watch in Watches)
                {
                    Exec(connection, "IF OBJECT_ID(N'dbo." + TriggerName(watch.Table) + "', N'TR') IS NOT NULL DROP TRIGGER dbo." + TriggerName(watch.Table));
                }
            });
        }

        private static string TriggerSql(Watch w)
        {
            StringBuilder sb = new StringBuilder();
            // SET NOCOUNT ON keeps the log inserts' row counts out of the results seen by whoever
            // changed the watched table.
            sb.Append("CREATE TRIGGER dbo.").Append(TriggerName(w.Table)).Append(" ON dbo.").Append(w.Table).Append(" AFTER INSERT, UPDATE, DELETE AS BEGIN SET NOCOUNT ON; ");
            // Rows in both inserted and deleted mean 'U', rows only in inserted mean 'I', and
            // anything else means 'D'. A statement that touches no rows therefore gets 'D', but
            // its column and key inserts select from empty sets and log nothing.
            sb.Append("DECLARE @op CHAR(1) = CASE WHEN EXISTS (SELECT 1 FROM inserted) THEN CASE WHEN EXISTS (SELECT 1 FROM deleted) THEN 'U' ELSE 'I' END ELSE 'D' END; ");
            foreach (Target t in w.Targets)
            {
                // Written once per statement, not once per row, and only if some row was affected.
                // For example, a 50-row update on TblBank logs one Fund row and one Checks row.
                if (t.Fixed > 0)
                {
                    sb.Append("INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT '")
                        .Append(t.Type).Append("', ").Append(t.Fixed)
                        .Append(", 'U', GETDATE() WHERE EXISTS (SELECT 1 FROM inserted) OR EXISTS (SELECT 1 FROM deleted); ");
                    continue;
                }
                // The key query runs against both pseudo-tables, and UNION drops repeats. An
                // update that keeps the same key logs it once, while moving an invoice to another
                // date logs both the old day and the new day.
                if (t.KeySql != null)
                {
                    sb.Append("INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT '")
                        .Append(t.Type).Append("', k, 'U', GETDATE() FROM (")
                        .Append(t.KeySql.Replace("{src}", "inserted")).Append(" UNION ").Append(t.KeySql.Replace("{src}", "deleted"))
                        .Append(") x WHERE k <> 0; ");
                    continue;
                }
                // Each column is read from inserted and deleted, so changing a detail's ProductID
                // from 7 to 9 logs Product 7 and Product 9. The BIGINT cast lines narrower key
                // columns up with EntityID.
                List<string> sources = new List<string>();
                foreach (string column in t.Columns)
                {
                    sources.Add("SELECT CAST(" + column + " AS BIGINT) AS k FROM inserted");
                    sources.Add("SELECT CAST(" + column + " AS BIGINT) AS k FROM deleted");
                }
                // k <> 0 also drops NULL keys, such as an unset CreditorID.
                sb.Append("INSERT dbo.TblMobileChange (EntityType, EntityID, Op, ChangedAt) SELECT '")
                    .Append(t.Type).Append("', k, ").Append(t.Own ? "@op" : "'U'")
                    .Append(", GETDATE() FROM (").Append(string.Join(" UNION ", sources)).Append(") x WHERE k <> 0; ");
            }
            sb.Append("END");
            return sb.ToString();
        }

        /// <summary>The newest change's version — `0` while the log is empty.</summary>
        public static long CurrentVersion()
        {
            long version = 0;
            Run(connection =>
            {
                // ChangeID is an identity, so its maximum is the newest change; ISNULL turns the
                // empty-table NULL into 0. Level and Schema marker rows count as changes too.
                version = Convert.ToInt64(Scalar(connection, "SELECT ISNULL(MAX(ChangeID), 0) FROM dbo.TblMobileChange"));
            });
            return version;
        }

        /// <summary>The newest version logged for one entity — `0` when none is logged.</summary>
        public static long EntityVersion(string type, long id)
        {
            long version = 0;
            Run(connection =>
            {
                using (SqlCommand command = new SqlCommand("SELECT ISNULL(MAX(ChangeID), 0) FROM dbo.TblMobileChange WHERE EntityType = @t AND EntityID = @i", connection))
                {
                    // Parameter types match the EntityType VARCHAR(12) and EntityID BIGINT
                    // columns.
                    command.Parameters.Add("@t", SqlDbType.VarChar, 12).Value = type;
                    command.Parameters.Add("@i", SqlDbType.BigInt).Value = id;
                    version = Convert.ToInt64(command.ExecuteScalar());
                }
            });
            return version;
        }

        /// <summary>The last change of each entity after a given version, oldest first, at most `limit` rows.</summary>
        public static List<Change> Since(long since, int limit)
        {
            return Since(since, limit, null);
        }

        /// <summary>As <see cref="Since(long, int)"/>, optionally limited to one entity type.</summary>
        public static List<Change> Since(long since, int limit, string type)
        {
            List<Change> rows = new List<Change>();
            Run(connection =>
            {
                // ROW_NUMBER keeps only each entity's newest row after @s, and TOP then takes the
                // oldest of those by ChangeID. For example, with since = 100, Customer 5 logged at
                // 101 (I) and 140 (U) comes back once as version 140 with op U, so an insert
                // followed by a delete reports only D.
                using (SqlCommand command = new SqlCommand("SELECT TOP (@n) EntityType, EntityID, ChangeID, Op FROM "
                    + "(SELECT EntityType, EntityID, ChangeID, Op, ROW_NUMBER() OVER (PARTITION BY EntityType, EntityID ORDER BY ChangeID DESC) AS rn "
                    + "FROM dbo.TblMobileChange WHERE ChangeID > @s" + (type != null ? " AND EntityType = @t" : "") + ") x WHERE rn = 1 ORDER BY ChangeID", connection))
                {
                    command.CommandTimeout = 300;
                    // A caller pages by passing the last Version returned as the next since. An
                    // entity whose newest row lies past the page cut is left out here and appears
                    // on a later page.
                    command.Parameters.Add("@n", SqlDbType.Int).Value = limit;
                    command.Parameters.Add("@s", SqlDbType.BigInt).Value = since;
                    if (type != null) command.Parameters.Add("@t", SqlDbType.VarChar, 12).Value = type;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            rows.Add(new Change
                            {
                                Type = reader.GetString(0).Trim(),
                                Id = reader.GetInt64(1),
                                Version = reader.GetInt64(2),
                                Op = reader.GetString(3)
                            });
                        }
                    }
                }
            });
            return rows;
        }

        /// <summary>Deletes log rows older than the cutoff, always keeping each entity's newest row.</summary>
        public static int Prune(DateTime cutoff)
        {
            int removed = 0;
            Run(connection =>
            {
                // A row is deleted only when it is older than the cutoff and a newer row for the
                // same entity exists, so each entity's newest row survives however old it is.
                // Since only ever returns that newest row, its results after any version are
                // unchanged by pruning.
                using (SqlCommand command = new SqlCommand("DELETE o FROM dbo.TblMobileChange o WHERE o.ChangedAt < @cut "
                    + "AND EXISTS (SELECT 1 FROM dbo.TblMobileChange n WHERE n.EntityType = o.EntityType AND n.EntityID = o.EntityID AND n.ChangeID > o.ChangeID)", connection))
                {
                    command.CommandTimeout = 600;
                    command.Parameters.Add("@cut", SqlDbType.DateTime).Value = cutoff;
                    // The count of rows deleted is returned to the caller.
                    removed = command.ExecuteNonQuery();
                }
            });
            return removed;
        }

        /// <summary>
        /// One row returned by Since. Version is its ChangeID, which a reader passes back as the
        /// next since.
        /// </summary>
        internal sealed class Change
        {
            public string Type;
            public long Id;
            public long Version;
            public string Op;
        }
    }
}
