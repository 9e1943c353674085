/*
 * Central database access. It keeps the shared LINQ to SQL context in clsPublic and creates new
 * contexts, including read-only ones. Save wraps write work in a DbTransactionScope, checks that
 * the accounting documents it created balance, and on failure logs, resets the shared context and
 * shows or returns a readable reason. DbTransactionScope wraps a TransactionScope and opens one
 * enlisted SqlConnection per transaction. Through reflection into LINQ to SQL's private connection
 * manager it points every registered context of the same thread and database at that connection,
 * and puts the originals back on Dispose. Scopes nest through a thread-static chain, and a needed
 * reset of the shared context rises to the outermost scope.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Transactions;
using System.Windows.Forms;
using IsolationLevel = System.Transactions.IsolationLevel;

namespace BellaVan.Core
{
    public static class Db
    {
        public const string SaveFailedCaption = "اطلاعات ذخیره نشد";

        /// <summary>
        /// The timeout given to every Save transaction; work that keeps the transaction open longer
        /// makes it abort.
        /// </summary>
        private static readonly TimeSpan SaveTimeout = TimeSpan.FromHours(3);

        /// <summary>
        /// The number of Save calls running on this thread; zero means the next Save may be the
        /// outermost one.
        /// </summary>
        [ThreadStatic]
        private static int saveDepth;

        /// <summary>
        /// When true, a failed Save stores its reason in lastFailure and shows no message box;
        /// SaveQuiet sets it only while its work runs.
        /// </summary>
        [ThreadStatic]
        private static bool quietSave;

        [ThreadStatic]
        private static string lastFailure;

        private const int MaxIdsPerQuery = 2000;

        public static BellaVanRepositorydbmlDataContext Shared
        {
            get
            {
                // The shared context is created lazily. It stays null until a connection string is
                // set, which is why LastAccountId, Refetch and HasPendingChanges check for null.
                if (clsPublic.BellaVanRepositorydbmlDataContextInstance == null &&
                    !string.IsNullOrEmpty(clsPublic.strConnectionString))
                    clsPublic.BellaVanRepositorydbmlDataContextInstance = NewContext();

                return clsPublic.BellaVanRepositorydbmlDataContextInstance;
            }
        }

        public static BellaVanRepositorydbmlDataContext ResetShared()
        {
            // Replacing the instance drops every change and entity cached in the old context, so
            // later reads start from the database.
            clsPublic.BellaVanRepositorydbmlDataContextInstance = NewContext();
            return clsPublic.BellaVanRepositorydbmlDataContextInstance;
        }

        public static BellaVanRepositorydbmlDataContext NewContext()
        {
            return new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
        }

        public static BellaVanRepositorydbmlDataContext NewReadOnlyContext()
        {
            var context = NewContext();
            // With tracking off, query results are not tracked and cannot be submitted through
            // this context.
            context.ObjectTrackingEnabled = false;
            return context;
        }

        public static T Read<T>(Func<BellaVanRepositorydbmlDataContext, T> query)
        {
            // Any ambient transaction is suppressed, so the read neither enlists in an open save
            // nor sees its uncommitted rows. The context is disposed once the result returns, so
            // the query must materialize its results (for example with ToList) rather than return
            // a deferred query.
            using (var noTransaction = new TransactionScope(TransactionScopeOption.Suppress))
            using (var context = NewReadOnlyContext())
                return query(context);
        }

        public static DbTransactionScope BeginTransaction()
        {
            // TimeSpan.Zero means no explicit timeout, and the scope then falls back to the
            // TransactionScope default.
            return new DbTransactionScope(TransactionScopeOption.Required, TimeSpan.Zero);
        }

        public static DbTransactionScope BeginTransaction(TransactionScopeOption option)
        {
            return new DbTransactionScope(option, TimeSpan.Zero);
        }

        public static DbTransactionScope BeginTransaction(TransactionScopeOption option, TimeSpan timeout)
        {
            return new DbTransactionScope(option, timeout);
        }

        public static DbTransactionScope BeginTransaction(TransactionScopeOption option,
                                                          TimeSpan timeout,
                                                          IsolationLevel isolation)
        {
            return new DbTransactionScope(option, timeout, isolation);
        }

        public static bool Save(Action work)
        {
            return Save(() =>
            {
                work();
                return true;
            });
        }

        public static bool SaveQuiet(Func<bool> work, out string reason)
        {
            // The previous flag is restored in finally, so a SaveQuiet nested in a normal Save
            // does not silence the outer one. The reason is set only from the catch in Save: work
            // that just returns false gives false with a null reason.
            bool previous  = quietSave;
            quietSave      = true;
            lastFailure    = null;
            try
            {
                bool ok = Save(work);
                reason  = ok ? null : lastFailure;
                return ok;
            }
            finally
            {
                quietSave = previous;
            }
        }

        public static bool Save(Func<bool> work)
        {
            // A save is outermost only when no Save and no DbTransactionScope is already open on
            // this thread. Only the outermost save tracks numbers, checks document balance, resets
            // the shared context and logs released numbers.
            bool outermost = saveDepth == 0 && !DbTransactionScope.InTransaction;
            saveDepth++;

            // It is paired with StopTracking in the finally below, so tracking ends on every path
            // out of the outermost save.
            if (outermost)
                clsNetworkDb.StartTracking();

            try
            {
                // ReadCommitted is requested, but inside an existing Required transaction the
                // DbTransactionScope constructor uses the ambient isolation level instead.
                using (var transaction = BeginTransaction(TransactionScopeOption.Required,
                                                          SaveTimeout,
                                                          IsolationLevel.ReadCommitted))
                {
                    // The highest AccountID before the work is the baseline, and documents above
                    // it are the ones this save created. Example: with a baseline of 120,
                    // documents 121 and 122 are checked. A nested save uses -1, which skips the
                    // check.
                    long accountIdBeforeWork = outermost ? LastAccountId() : -1;
                    bool saved = work();

                    if (!saved)
                    {
                        // Work refused before anything was written is completed harmlessly. If
                        // writes happened, the scope is disposed without Complete, so the whole
                        // transaction rolls back, including an outer one. An outermost save then
                        // drops the shared context, whose tracked changes no longer match the
                        // database.
                        if (!DbTransactionScope.CurrentHasWrites && !HasPendingChanges())
                            transaction.Complete();
                        else if (outermost)
                            ResetShared();

                        if (outermost)
                            LogRolledBackNumbers(clsNetworkDb.ReleaseTracked(), "ثبت انجام نشد (اطلاعات ناقص یا مجاز نبود)");

                        return false;
                    }

                    // An unbalanced new document throws here, which the catch below turns into a
                    // rollback and a reason for the user.
                    EnsureDocumentsBalanced(accountIdBeforeWork);
                    transaction.Complete();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every exception from the work, the balance check or the commit ends here, after
                // the transaction scope was disposed without Complete, so nothing of the save is
                // kept.
                clsErrorLog.Write(ex, "ذخیره ناموفق؛ تراکنش برگشت داده شد");
                if (outermost)
                {
                    // The shared context that the document was built on is no
                    // longer trustworthy once its save fails; drop it so the
                    // screen can reload fresh data instead of retrying on it.
                    try { ResetShared(); } catch { }
                    // Numbers taken during this save are released and logged with the same reason
                    // the user is shown.
                    LogRolledBackNumbers(clsNetworkDb.ReleaseTracked(), DescribeSaveError(ex));
                }
                lastFailure = DescribeSaveError(ex);
                // A nested save reports that the outer document will not be saved either, because
                // its failure aborts the shared transaction.
                if (!quietSave)
                    ShowSaveFailed(ex, !outermost);

                return false;
            }
            finally
            {
                // The depth goes back down on every path, so a failed save does not make later
                // saves on this thread look nested.
                saveDepth--;
                if (outermost)
                    clsNetworkDb.StopTracking();
            }
        }

        private static long LastAccountId()
        {
            // Returns -1 when there is no shared context or the query fails, which turns off the
            // balance check. Returns 0 for an empty table, so every document is checked.
            try
            {
                var context = Shared;
                if (context == null)
                    return -1;

                return context
                    .ExecuteQuery<long>("SELECT ISNULL(MAX(AccountID), 0) FROM TblAccount")
                    .FirstOrDefault();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن آخرین سند برای کنترل تراز");
                return -1;
            }
        }

        private static void EnsureDocumentsBalanced(long afterAccountId)
        {
            // A negative baseline means a nested save or an unknown baseline, and the check is
            // skipped.
            if (afterAccountId < 0)
                return;

            List<UnbalancedDocument> unbalanced;
            try
            {
                // Groups the new documents whose Recycle is 1 and returns those whose detail Debit
                // and Creditor sums differ. The {0} and {1} placeholders are sent as query
                // parameters. TOP 3 limits the result, but only the first row is reported.
                // Example: Debit 1,000,000 against Creditor 900,000 throws with that document's
                // number and both totals.
                unbalanced = Shared
                    .ExecuteQuery<UnbalancedDocument>(
                        @"SELECT TOP 3 a.DocumentNumber AS DocumentNumber, SUM(d.Debit) AS TotalDebit, SUM(d.Creditor) AS TotalCredit
                          FROM TblAccount a INNER JOIN TblAccountDetails d ON d.AccountID = a.AccountID
                          WHERE a.AccountID > {0} AND a.Recycle = {1}
                          GROUP BY a.AccountID, a.DocumentNumber
                          HAVING SUM(d.Debit) <> SUM(d.Creditor)",
                        afterAccountId, (byte)1)
                    .ToList();
            }
            catch (Exception ex)
            {
                // When the check query itself fails, the failure is logged and the save goes on as
                // if balanced.
                clsErrorLog.Write(ex, "کنترل تراز سند");
                return;
            }

            if (unbalanced.Count == 0)
                return;

            var doc = unbalanced[0];
            throw new InvalidOperationException(
                $"جمع بدهکار و بستانکار سند حسابداری شماره {doc.DocumentNumber} برابر نیست " +
                $"(بدهکار {doc.TotalDebit:N0}، بستانکار {doc.TotalCredit:N0}). سند نامتوازن ثبت نمی‌شود؛ مبلغ ردیف‌ها را بررسی کنید.");
        }

        private static void LogRolledBackNumbers(List<KeyValuePair<string, long>> numbers, string reason)
        {
            // Keys shaped like "Invoice:<byte>" are shown with InvoiceTypeTitle and the number.
            // Any other key, or a type that does not parse as a byte, is shown as the number with
            // the raw key in brackets. Example: "Invoice:3" with 57 gives the title for type 3
            // followed by 57. A logging error is caught so it never hides the save error.
            if (numbers == null || numbers.Count == 0)
                return;

            try
            {
                var names = new List<string>();
                foreach (var n in numbers)
                {
                    var parts = n.Key.Split(':');
                    byte type;
                    names.Add(parts.Length > 1 && parts[0] == "Invoice" && byte.TryParse(parts[1], out type)
                        ? clsInvoicePrint.InvoiceTypeTitle(type) + " شماره " + n.Value
                        : "شماره " + n.Value + " (" + n.Key + ")");
                }

                clsAuditLog.Write("هشدار", "ذخیره ناموفق (سندی ثبت نشد)",
                    string.Join("، ", numbers.Select(n => n.Value.ToString(System.Globalization.CultureInfo.InvariantCulture))),
                    "ذخیره با خطا متوقف شد و هیچ سندی ثبت نشد (مرجوعی هم نشده). شماره‌ای که برای آن گرفته شده بود مصرف نشد و آزاد شد: " +
                    string.Join("، ", names) + "\nعلت: " + reason);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "لاگ شماره‌های برگشت‌خورده");
            }
        }

        /// <summary>
        /// The column aliases in the balance query map to these properties by name.
        /// </summary>
        private class UnbalancedDocument
        {
            public long DocumentNumber { get; set; }
            public decimal TotalDebit { get; set; }
            public decimal TotalCredit { get; set; }
        }

        public static T Refetch<T>(T entity) where T : class
        {
            // Reloads an entity through the shared context by its mapped identity members,
            // building e => e.Key1 == v1 && e.Key2 == v2.
            if (entity == null || Shared == null)
                return entity;

            var meta = Shared.Mapping.GetMetaType(typeof(T));
            var parameter = System.Linq.Expressions.Expression.Parameter(typeof(T), "e");
            System.Linq.Expressions.Expression match = null;
            foreach (var id in meta.IdentityMembers)
            {
                object value = id.MemberAccessor.GetBoxedValue(entity);
                // Activator.CreateInstance gives the default of a value type, so an unsaved row
                // whose key is still 0 comes back unchanged without a query.
                if (value == null || (id.Type.IsValueType && value.Equals(Activator.CreateInstance(id.Type))))
                    return entity;

                var eq = System.Linq.Expressions.Expression.Equal(
                    System.Linq.Expressions.Expression.MakeMemberAccess(parameter, id.Member),
                    System.Linq.Expressions.Expression.Constant(value, id.Type));
                match = match == null ? eq : System.Linq.Expressions.Expression.AndAlso(match, eq);
            }
            // A type with no identity members gives no condition and returns the entity unchanged;
            // a key with no matching row does the same.
            if (match == null)
                return entity;

            var lambda = System.Linq.Expressions.Expression.Lambda<Func<T, bool>>(match, parameter);
            return Shared.GetTable<T>().Where(lambda).FirstOrDefault() ?? entity;
        }

        public static void SaveOn(DataContext context, Action work)
        {
            // Suppressing the ambient transaction keeps this work on a local transaction of the
            // context's own connection, outside any open save. Commit happens only when work
            // returns; on an exception the transaction is disposed uncommitted and rolls back. The
            // connection is closed afterwards only if this method opened it.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                bool opened = false;
                if (context.Connection.State != ConnectionState.Open)
                {
                    context.Connection.Open();
                    opened = true;
                }

                try
                {
                    using (DbTransaction transaction = context.Connection.BeginTransaction())
                    {
                        context.Transaction = transaction;
                        try
                        {
                            work();
                            transaction.Commit();
                        }
                        finally
                        {
                            // The transaction is cleared even on failure, so later queries on the
                            // context do not use a disposed transaction.
                            context.Transaction = null;
                        }
                    }
                }
                finally
                {
                    if (opened)
                        context.Connection.Close();
                }
            }
        }

        public static bool HasPendingChanges()
        {
            // Only an existing shared instance is checked; it is never created here, and an
            // untracked context cannot hold changes.
            var context = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            if (context == null || !context.ObjectTrackingEnabled)
                return false;

            try
            {
                ChangeSet changes = context.GetChangeSet();
                return changes.Inserts.Count + changes.Updates.Count + changes.Deletes.Count > 0;
            }
            catch
            {
                // If the change set cannot be read, the answer is true, so Save rolls back rather
                // than complete a scope in an unknown state.
                return true;
            }
        }

        public static void ShowSaveFailed(Exception error)
        {
            ShowSaveFailed(error, false);
        }

        public static void ShowSaveFailed(Exception error, bool partOfOuterSave)
        {
            // partOfOuterSave picks the text telling the user that the main document in the
            // previous window is not saved either.
            AppMessageBox.Show(
                "اطلاعات ذخیره نشد.\n\n" +
                "در هنگام ذخیره خطایی رخ داد و هیچ بخشی از این اطلاعات ثبت نشد (همه تغییرات برگردانده شد).\n" +
                (partOfOuterSave
                    ? "این ذخیره بخشی از ذخیره سند اصلی (پنجره قبلی) بود؛ سند اصلی هم ذخیره نمی‌شود. این پنجره را ببندید و سند اصلی را دوباره ذخیره کنید."
                    : "پس از رفع مشکل دوباره ذخیره کنید.") +
                "\n\nعلت: " + DescribeSaveError(error),
                SaveFailedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static string DescribeSaveError(Exception error)
        {
            // A network description from clsNetworkDb takes priority. Otherwise the loop walks the
            // exception and its inner exceptions and returns at the first SqlException, timeout or
            // conversion error. The listed SQL Server error numbers get fixed texts, and any other
            // SQL number returns the server message.
            string network = clsNetworkDb.DescribeNetworkError(error);
            if (network != null)
                return network;

            for (Exception current = error; current != null; current = current.InnerException)
            {
                if (current is SqlException sql)
                {
                    switch (sql.Number)
                    {
                        case 2601:
                        case 2627:
                            return "این اطلاعات تکراری است (قبلا با همین کد یا شماره ثبت شده است).\n" + sql.Message;
                        case 547:
                            return "این اطلاعات به اطلاعات دیگری وابسته است که وجود ندارد یا قابل تغییر نیست.\n" + sql.Message;
                        case 2628:
                        case 8152:
                            return "طول متن وارد شده در یکی از کادرها بیشتر از حد مجاز است.";
                        default:
                            return sql.Message;
                    }
                }

                if (current is TransactionAbortedException || current is TransactionInDoubtException)
                {
                    // A transaction abort or in-doubt error with an inner cause does not return
                    // here; the loop moves on to that inner exception for a more specific reason.
                    if (current.InnerException == null)
                        return "تراکنش ذخیره متوقف شد (ممکن است زمان آن تمام شده یا بخشی از ذخیره ناموفق بوده باشد).";
                }
                else if (current is TimeoutException)
                {
                    return "زمان ذخیره تمام شد (پنجره ذخیره بیش از حد باز ماند یا سرور پاسخ نداد).";
                }
                else if (current is FormatException || current is OverflowException)
                {
                    return "مقدار یکی از کادرها یا ردیف‌ها معتبر نیست (عدد یا تاریخ نادرست یا خالی).\n" + current.Message;
                }
            }

            // When nothing in the chain matches, the outer exception's own message is used.
            return error.Message;
        }

        public static List<T> ByIds<TKey, T>(IEnumerable<TKey> ids,
                                             Func<List<TKey>, IEnumerable<T>> query)
        {
            // Duplicates are removed before chunking. Example: 4,500 distinct ids run the query
            // three times with 2,000, 2,000 and 500 ids, and the results are joined in order. An
            // empty sequence never calls the query and returns an empty list.
            var list = ids.Distinct().ToList();
            var result = new List<T>();

            for (int i = 0; i < list.Count; i += MaxIdsPerQuery)
                result.AddRange(query(list.GetRange(i, Math.Min(MaxIdsPerQuery, list.Count - i))));

            return result;
        }

        public static void Connect(string connectionString)
        {
            // The order matters: the new connection string must be set before the shared context
            // is rebuilt, and options are reloaded before subscribers are told the connection
            // changed.
            clsPublic.strConnectionString = connectionString;
            ResetShared();
            clsOption.Reload();
            AppEvents.RaiseConnectionChanged();
        }
    }

    /// <summary>
    /// A scope must be disposed on the thread that created it and in reverse order of creation,
    /// because current is thread-static and Dispose moves it back to parent only when this scope is
    /// innermost.
    /// </summary>
    public sealed class DbTransactionScope : IDisposable
    {
        /// <summary>
        /// These are private LINQ to SQL fields found by reflection. If any is missing, or the
        /// connection field is not a DbConnection, Supported is false, and Register, Unregister and
        /// OpenConnection do nothing, leaving a plain TransactionScope.
        /// </summary>
        private static readonly FieldInfo ProviderField;
        private static readonly FieldInfo ConManagerField;
        private static readonly FieldInfo ConnectionField;
        private static readonly FieldInfo UsersField;
        private static readonly bool Supported;
        private static readonly object registryLock = new object();
        /// <summary>
        /// The registry holds weak references, so it never keeps a context alive. Dead entries are
        /// pruned after every 256 registrations and on each Unregister.
        /// </summary>
        private static readonly List<ContextEntry> registry = new List<ContextEntry>();
        private static int registeredSinceCleanup;

        /// <summary>
        /// The innermost open scope on this thread; parent links lead to the outer ones.
        /// </summary>
        [ThreadStatic]
        private static DbTransactionScope current;

        static DbTransactionScope()
        {
            ProviderField = typeof(DataContext).GetField("provider", BindingFlags.Instance | BindingFlags.NonPublic);
            try
            {
                // If a type is not found, GetType returns null and the GetField call throws; the
                // catch then marks the feature unsupported.
                Type providerType = typeof(DataContext).Assembly.GetType("System.Data.Linq.SqlClient.SqlProvider");
                Type managerType = typeof(DataContext).Assembly.GetType("System.Data.Linq.SqlClient.SqlConnectionManager");
                ConManagerField = providerType.GetField("conManager", BindingFlags.Instance | BindingFlags.NonPublic);
                ConnectionField = managerType.GetField("connection", BindingFlags.Instance | BindingFlags.NonPublic);
                UsersField = managerType.GetField("users", BindingFlags.Instance | BindingFlags.NonPublic);
                Supported = ProviderField != null && ConManagerField != null && ConnectionField != null &&
                            UsersField != null && typeof(DbConnection).IsAssignableFrom(ConnectionField.FieldType);
            }
            catch
            {
                Supported = false;
            }
        }

        private static object ConnectionManager(DataContext context)
        {
            object provider = ProviderField.GetValue(context);
            // Returns null for a provider that is not SqlProvider, and Attach and Restore then
            // leave that context alone.
            if (provider == null || !ConManagerField.DeclaringType.IsInstanceOfType(provider))
                return null;

            return ConManagerField.GetValue(provider);
        }

        internal static void Register(DataContext context)
        {
            if (!Supported)
                return;

            // The database key lets Attach skip contexts whose connection string points at another
            // server or catalog.
            var entry = new ContextEntry
            {
                Context = new WeakReference(context),
                ThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId,
                Database = DatabaseKey(context.Connection.ConnectionString)
            };

            lock (registryLock)
            {
                if (++registeredSinceCleanup >= 256)
                {
                    registry.RemoveAll(e => !e.Context.IsAlive);
                    registeredSinceCleanup = 0;
                }

                registry.Add(entry);
            }

            // A new context may be created while an outer scope for the same
            // transaction and database is active: attach it right away and remember it for Dispose.
            var owners = ActiveOwners();
            // Attaching happens only while the innermost owner's transaction is still ambient, not
            // inside a Suppress scope. All owners attach, outermost first, so the innermost
            // owner's connection is the one left in place.
            if (owners.Count > 0 && Transaction.Current == owners[owners.Count - 1].transaction)
            {
                foreach (var owner in owners)
                    owner.Attach(context, entry.Database);
            }
        }

        internal static void Unregister(DataContext context)
        {
            if (!Supported)
                return;

            // Every scope on the chain restores its original connection for this context before
            // the entry is removed.
            for (DbTransactionScope scope = current; scope != null; scope = scope.parent)
                scope.Detach(context);

            lock (registryLock)
                registry.RemoveAll(e => !e.Context.IsAlive || e.Context.Target == context);
        }

        private static string DatabaseKey(string connectionString)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(connectionString);
                // The key is "server|catalog" in lower case, so two connection strings differing
                // only in case or surrounding spaces match. An unparsable string gives null, and
                // such a context is never attached.
                return (builder.DataSource.Trim() + "|" + builder.InitialCatalog.Trim()).ToLowerInvariant();
            }
            catch
            {
                return null;
            }
        }

        public static bool InTransaction
        {
            // True while any scope is open on this thread, including a Suppress scope, which still
            // sets current.
            get { return current != null; }
        }

        public static SqlConnection CurrentConnection
        {
            get
            {
                var owners = ActiveOwners();
                if (owners.Count == 0)
                    return null;

                DbTransactionScope scope = owners[owners.Count - 1];
                // Null inside a Suppress scope or a scope without its own connection, so callers
                // do not use a connection outside its transaction.
                return Transaction.Current == scope.transaction ? scope.connection : null;
            }
        }

        public static bool CurrentHasWrites
        {
            // Only the innermost scope is read, which is enough because NoteWrite flags every
            // scope on the chain.
            get { return current != null && current.wrote; }
        }

        internal static void NoteWrite(DataContext context)
        {
            // A write through the shared context also sets sharedWrote, so AfterEnd can drop that
            // context if the transaction does not commit.
            bool shared = context != null && context == clsPublic.BellaVanRepositorydbmlDataContextInstance;
            for (DbTransactionScope scope = current; scope != null; scope = scope.parent)
            {
                scope.wrote = true;
                scope.sharedWrote |= shared;
            }
        }

        private readonly TransactionScope scope;
        private readonly DbTransactionScope parent;
        private readonly Transaction transaction;
        private SqlConnection connection;
        private string database;
        private readonly List<KeyValuePair<DataContext, DbConnection>> attached = new List<KeyValuePair<DataContext, DbConnection>>();
        private bool disposed;
        private bool completed;
        private bool wrote;
        private bool sharedWrote;
        private bool needsReset;

        internal DbTransactionScope(TransactionScopeOption option, TimeSpan timeout)
            : this(option, timeout, null)
        {
        }

        internal DbTransactionScope(TransactionScopeOption option, TimeSpan timeout, IsolationLevel? isolation)
        {
            if (isolation.HasValue)
            {
                // A nested Required scope takes the ambient isolation level, because
                // TransactionScope rejects a nested scope that asks for a different level.
                if (option == TransactionScopeOption.Required && Transaction.Current != null)
                    isolation = Transaction.Current.IsolationLevel;

                var options = new TransactionOptions
                {
                    IsolationLevel = isolation.Value,
                    Timeout = timeout > TimeSpan.Zero ? timeout : TransactionManager.DefaultTimeout
                };
                scope = new TransactionScope(option, options);
            }
            else
                scope = timeout > TimeSpan.Zero ? new TransactionScope(option, timeout) : new TransactionScope(option);
            // The scope joins the chain before its connection opens, and transaction is read after
            // the TransactionScope exists, so a Suppress scope holds null and opens nothing.
            parent = current;
            current = this;
            transaction = Transaction.Current;

            try
            {
                OpenConnection();
            }
            catch
            {
                // On a failed open, Dispose removes this scope from the chain and disposes the
                // TransactionScope before the error goes on.
                Dispose();
                throw;
            }
        }

        private void OpenConnection()
        {
            if (!Supported || transaction == null || string.IsNullOrEmpty(clsPublic.strConnectionString))
                return;

            // Only the first scope of a transaction opens a connection; nested scopes on the same
            // transaction share the outer one's.
            foreach (var owner in ActiveOwners())
            {
                if (!ReferenceEquals(owner, this) && owner.transaction == transaction)
                    return;
            }

            // MARS allows several open readers on the one shared connection, and Enlist makes it
            // join the ambient transaction when it opens.
            var builder = new SqlConnectionStringBuilder(clsPublic.strConnectionString);
            builder.MultipleActiveResultSets = true;
            builder.Enlist = true;
            database = DatabaseKey(clsPublic.strConnectionString);

            connection = new SqlConnection(builder.ConnectionString);
            connection.Open();

            int threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            List<ContextEntry> targets;
            // Contexts are attached from this thread only, and the list is copied under the lock
            // so Attach runs without holding it.
            lock (registryLock)
                targets = registry.FindAll(e => e.ThreadId == threadId && e.Context.IsAlive);

            foreach (var target in targets)
            {
                var context = target.Context.Target as DataContext;
                if (context != null)
                    Attach(context, target.Database);
            }
        }

        private static List<DbTransactionScope> ActiveOwners()
        {
            // current is the innermost scope, parents are the scopes that were already active; the
            // outermost one attaches its connection first, so the innermost attaches last and wins.
            var owners = new List<DbTransactionScope>();
            for (DbTransactionScope scope = current; scope != null; scope = scope.parent)
            {
                if (scope.connection != null && !scope.disposed)
                    owners.Insert(0, scope);
            }
            return owners;
        }

        private void Attach(DataContext context, string contextDatabase)
        {
            // A context is taken over only for the same database, and only when its manager has no
            // active users. Its current connection must be closed or must belong to a scope on
            // this chain. The original is recorded so Detach or Dispose can put it back, and a
            // reflection error leaves the context unchanged.
            if (connection == null || contextDatabase == null || contextDatabase != database)
                return;

            try
            {
                object manager = ConnectionManager(context);
                if (manager == null)
                    return;

                var original = (DbConnection)ConnectionField.GetValue(manager);
                if (ReferenceEquals(original, connection))
                    return;

                var users = UsersField.GetValue(manager) as System.Collections.ICollection;
                if (users == null || users.Count > 0)
                    return;

                // Attach over a closed connection, or replace the connection of a
                // context that is only waiting for the very same distributed
                // transaction to get a fresh connection in the coordinated way.
                if (original == null || (original.State != ConnectionState.Closed && !IsTransactionConnection(original)))
                    return;

                ConnectionField.SetValue(manager, connection);
                attached.Add(new KeyValuePair<DataContext, DbConnection>(context, original));
            }
            catch
            {
            }
        }

        private void Detach(DataContext context)
        {
            // The list is walked backwards so that RemoveAt does not shift entries still to be
            // checked.
            for (int i = attached.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(attached[i].Key, context))
                {
                    Restore(attached[i]);
                    attached.RemoveAt(i);
                }
            }
        }

        private void Restore(KeyValuePair<DataContext, DbConnection> item)
        {
            try
            {
                // The original is put back only while the context still holds this scope's
                // connection, so a newer connection set by another scope is not overwritten.
                object manager = ConnectionManager(item.Key);
                if (manager != null && ReferenceEquals(ConnectionField.GetValue(manager), connection))
                    ConnectionField.SetValue(manager, item.Value);
            }
            catch
            {
            }
        }

        private static bool IsTransactionConnection(DbConnection connection)
        {
            // The distributed transaction is committed only when the outermost
            // scope completes; a connection closed earlier by a nested scope
            // must not be handed to a context that follows that outer scope.
            for (DbTransactionScope scope = current; scope != null; scope = scope.parent)
            {
                // True only for a connection owned by a scope still on this thread's chain.
                if (ReferenceEquals(scope.connection, connection))
                    return true;
            }
            return false;
        }

        public void Complete()
        {
            scope.Complete();
            // The flag is set after scope.Complete, so if Complete throws, Dispose treats the
            // scope as rolled back.
            completed = true;
        }

        public void Dispose()
        {
            // Dispose runs at most once; a second call does nothing.
            if (disposed)
                return;

            disposed = true;
            bool commit = completed;
            try
            {
                // Contexts get their own connections back before the shared connection is closed.
                for (int i = attached.Count - 1; i >= 0; i--)
                    Restore(attached[i]);
                attached.Clear();

                // Closed outside the ambient scope: Mono's SqlClient reads the transaction's state on
                // close, which Mono refuses once the scope is complete.
                if (connection != null)
                    using (new TransactionScope(TransactionScopeOption.Suppress)) connection.Dispose();
            }
            finally
            {
                // An out-of-order Dispose leaves current unchanged.
                if (ReferenceEquals(current, this))
                    current = parent;

                try
                {
                    // Disposing the TransactionScope commits when Complete was called and
                    // otherwise rolls back. If it throws, commit becomes false and the error is
                    // rethrown. AfterEnd still runs in every case.
                    scope.Dispose();
                }
                catch (Exception ex) when ((ex.InnerException ?? ex) is ObjectDisposedException
                    && (ex.InnerException ?? ex).StackTrace.Contains("CleanupConnectionOnTransactionCompletion"))
                {
                    // Mono's SqlClient: the commit or rollback went through; its clean-up then rolls the finished transaction back again.
                }
                catch
                {
                    commit = false;
                    throw;
                }
                finally
                {
                    AfterEnd(commit);
                }
            }
        }

        // When a save that already wrote through the shared context fails, the
        // shared context holds changes of the rolled-back transaction. They
        // are dropped when the operation that owns this context ends.
        private void AfterEnd(bool committed)
        {
            // A nested scope only passes needsReset to its parent; the outermost scope resets the
            // shared context. Example: an inner RequiresNew scope that wrote through the shared
            // context and rolled back resets it when the outer scope ends, even if the outer one
            // commits.
            if (!committed && sharedWrote)
                needsReset = true;

            if (parent != null)
            {
                parent.needsReset |= needsReset;
                return;
            }

            if (needsReset && !string.IsNullOrEmpty(clsPublic.strConnectionString))
            {
                try { Db.ResetShared(); } catch { }
            }
        }

        private sealed class ContextEntry
        {
            public WeakReference Context;
            public int ThreadId;
            public string Database;
        }
    }
}
