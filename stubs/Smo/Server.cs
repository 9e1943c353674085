// Replacement for SQL Server Management Objects (SMO): a server reached over its connection with T-SQL.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
    public class Server
    {
        private DatabaseCollection databases;

        /// <summary>The default instance on this machine, with Windows authentication.</summary>
        public Server()
            : this(new ServerConnection(new SqlConnection("Data Source=(local);Integrated Security=true")))
        {
        }

        public Server(ServerConnection serverConnection)
        {
            if (serverConnection == null)
                throw new ArgumentNullException("serverConnection");
            ConnectionContext = serverConnection;
        }

        public ServerConnection ConnectionContext { get; private set; }

        /// <summary>Read from sys.databases on first use, which opens the connection.</summary>
        public DatabaseCollection Databases
        {
            get
            {
                if (databases == null)
                {
                    var names = new List<string>();
                    using (var command = new SqlCommand("SELECT name FROM sys.databases", ConnectionContext.Open()))
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            names.Add(reader.GetString(0));
                    }
                    databases = new DatabaseCollection(this, names);
                }
                return databases;
            }
        }

        /// <summary>The account the database engine service runs under; empty when the server does not say.</summary>
        public string ServiceAccount
        {
            get
            {
                using (var command = new SqlCommand(
                    "SELECT service_account FROM sys.dm_server_services WHERE servicename LIKE N'SQL Server (%'",
                    ConnectionContext.Open()))
                {
                    object value = command.ExecuteScalar();
                    return value == null || value == DBNull.Value ? string.Empty : (string)value;
                }
            }
        }
    }

    public class Database
    {
        internal Database(Server parent, string name)
        {
            Parent = parent;
            Name = name;
        }

        public Server Parent { get; private set; }

        public string Name { get; private set; }
    }

    public class DatabaseCollection
    {
        private readonly List<Database> items = new List<Database>();

        internal DatabaseCollection(Server parent, IEnumerable<string> names)
        {
            foreach (string name in names)
                items.Add(new Database(parent, name));
        }

        /// <summary>The database of that name (case-insensitive), or null.</summary>
        public Database this[string name]
        {
            get { return items.Find(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
