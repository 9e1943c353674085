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
    }
}
