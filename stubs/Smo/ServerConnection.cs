// Replacement for SQL Server Management Objects (SMO): the connection a Server works through.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.SqlServer.Management.Common
{
    public delegate void ServerMessageEventHandler(object sender, ServerMessageEventArgs e);

    /// <summary>A message the server sent while a command ran.</summary>
    public class ServerMessageEventArgs : EventArgs
    {
        public ServerMessageEventArgs(SqlError error)
        {
            Error = error;
        }

        public SqlError Error { get; private set; }
    }

    /// <summary>Wraps the caller's SqlConnection and opens it on first use.</summary>
    public class ServerConnection
    {
        public ServerConnection(SqlConnection sqlConnection)
        {
            if (sqlConnection == null)
                throw new ArgumentNullException("sqlConnection");
            SqlConnectionObject = sqlConnection;
        }

        public SqlConnection SqlConnectionObject { get; private set; }

        internal SqlConnection Open()
        {
            if (SqlConnectionObject.State != ConnectionState.Open)
                SqlConnectionObject.Open();
            return SqlConnectionObject;
        }
    }
}
