using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;

namespace BellaVan.CodeFirst.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<NorroraDbContext>
    {
        public Configuration()
        {
            // Model changes apply only through coded migrations, never automatically.
            AutomaticMigrationsEnabled = false;
            MigrationsNamespace = "BellaVan.CodeFirst.Migrations";
            CommandTimeout = 600;
        }

        /// <summary>The book the last migrator was set to; the initial migration reads its model there.</summary>
        internal static DbConnectionInfo LastTarget { get; private set; }

        public new DbConnectionInfo TargetDatabase
        {
            get { return base.TargetDatabase; }
            set { base.TargetDatabase = value; LastTarget = value; }
        }
    }
}
