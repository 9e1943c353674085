/*
 * Helpers for report queries. Run opens a fresh connection outside any ambient transaction and
 * hands it to a callback, while Command and AddDate build commands with a long timeout and typed
 * date parameters. IdSet turns a set of ids into SQL text usable after IN, switching to a session
 * temp table for large sets, so it must be called on the same connection the query runs on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;

namespace BellaVan.Classes
{
    internal static class clsReportSql
    {
        /// <summary>
        /// Five minutes, used for every command made by Command and for the bulk copy in IdSet.
        /// </summary>
        private const int CommandTimeoutSeconds = 300;
        /// <summary>
        /// Id sets up to this size are written inline; larger ones go through a temp table.
        /// </summary>
        private const int InlineIdLimit = 100;

        public static void Run(Action<SqlConnection> work)
        {
            // Suppress keeps the connection from enlisting in any ambient transaction; the
            // connection is disposed before the scope ends, and an exception from work propagates
            // after both are disposed.
            using (var suppress = new TransactionScope(TransactionScopeOption.Suppress))
            using (var connection = new SqlConnection(clsPublic.strConnectionString))
            {
                connection.Open();
                work(connection);
            }
        }

        public static SqlCommand Command(SqlConnection connection, string sql)
        {
            return new SqlCommand(sql, connection)
            {
                CommandTimeout = CommandTimeoutSeconds,
            };
        }

        public static void AddDate(SqlCommand command, string name, DateTime value)
        {
            // DateTime2 carries the full .NET DateTime range and precision.
            command.Parameters.Add(name, System.Data.SqlDbType.DateTime2).Value = value;
        }

        public static string IdSet(SqlConnection connection, string tempName, ICollection<long> ids)
        {
            // An empty set yields a subquery with no rows, since IN () is not valid SQL, so the
            // filter matches nothing.
            if (ids.Count == 0)
            {
                return "(SELECT CAST(NULL AS bigint) WHERE 1 = 0)";
            }

            if (ids.Count <= InlineIdLimit)
            {
                // Example: ids 3 and 7 give (3,7).
                return "(" + string.Join(",", ids) + ")";
            }

            // The # table lives as long as the connection's session, so the returned text works
            // only on this connection. tempName must not already be in use there, and the ids must
            // be distinct because of the primary key.
            using (var command = Command(
                connection,
                "CREATE TABLE #" + tempName + " (id bigint NOT NULL PRIMARY KEY)"))
            {
                command.ExecuteNonQuery();
            }

            var table = new DataTable();
            table.Columns.Add("id", typeof(long));
            foreach (var id in ids)
            {
                table.Rows.Add(id);
            }

            using (var bulk = new SqlBulkCopy(connection))
            {
                bulk.DestinationTableName = "#" + tempName;
                bulk.BulkCopyTimeout = CommandTimeoutSeconds;
                bulk.WriteToServer(table);
            }
            return "(SELECT id FROM #" + tempName + ")";
        }
    }
}
