using System;
using System.Data.Entity;
using System.Linq;
using System.Configuration;
using System.Data.SqlClient;
using System.Data.EntityClient;

namespace BellaVan
{
    /// <summary>
    /// Extension methods for pointing a DbContext at another server, database or login.
    /// </summary>
    public static class clsConnectionTools
    {
        /// <summary>
        /// Change the current Database, Datasource, UserID and password 
        /// </summary>
        public static void ChangeDatabase(
            this DbContext source,
            string initialCatalog = "",
            string dataSource = "",
            string userId = "",
            string password = "",
            bool integratedSecuity = true,
            string configConnectionStringName = "")
        {
            try
            {
                // use the const name if it's not null, otherwise
                // using the convention of connection name = DbContext name
                string entityName = string.IsNullOrEmpty(configConnectionStringName) ?
                    source.GetType().Name : configConnectionStringName;

                // Entity Framework connection string
                // build the sqlconnection string appropriately, we have to reference the 
                // System.Configuration and System.Data.Entity for this bit and also
                //  using System.Data.SqlClient and System.Data.EntityClient;
                var entityCnxStringBuilder = new EntityConnectionStringBuilder(
                    ConfigurationManager.ConnectionStrings[entityName].ConnectionString);

                // Read the provider connection string
                var sqlCnxStringBuilder = new SqlConnectionStringBuilder(
                   entityCnxStringBuilder.ProviderConnectionString);

                // now we just set some properties for the connection based on what has been passed in, 
                // e.g. catalogue, userId, password, possibly the server and Integrated or not
                // if these values are not set then we just leave the value as it is

                if (!string.IsNullOrEmpty(initialCatalog)) { sqlCnxStringBuilder.InitialCatalog = initialCatalog; }
                // Empty arguments keep the value already in the config connection string.
                if (!string.IsNullOrEmpty(dataSource)) { sqlCnxStringBuilder.DataSource = dataSource; }
                if (!string.IsNullOrEmpty(userId)) { sqlCnxStringBuilder.UserID = userId; }
                if (!string.IsNullOrEmpty(password)) { sqlCnxStringBuilder.Password = password; }

                // Always overwritten, even when every other argument is empty, so pass false for
                // integratedSecuity when a user ID and password should be used. The context then
                // gets the plain provider string, not the EF metadata string.
                sqlCnxStringBuilder.IntegratedSecurity = integratedSecuity;

                // set the ef connection string, the connection string that the application should be
                // using from config file 
                source.Database.Connection.ConnectionString = sqlCnxStringBuilder.ConnectionString;


            }
            catch (Exception)
            {
                // Any failure, such as no config entry named entityName, leaves the context's
                // connection string unchanged and raises nothing to the caller.
                return;
            }
        }

    }

}
