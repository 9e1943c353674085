using System;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace BellaVan.CodeFirst.Migrations
{
    /// <summary>
    /// First migration of a book. The tables come from the SCHEMA section of
    /// NewBook/NewBookTemplate.sql, so Up has nothing to add; the migration records the
    /// model of NorroraDbContext as the book's starting point. Its target model is the model
    /// as built now, against the same book, so it always equals what the migrator compares with.
    /// </summary>
    public sealed class InitialBook : DbMigration, IMigrationMetadata
    {
        string IMigrationMetadata.Id
        {
            get { return "202610100000000_InitialBook"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get
            {
                var info = Configuration.LastTarget == null
                    ? new DbContextInfo(typeof(NorroraDbContext))
                    : new DbContextInfo(typeof(NorroraDbContext), Configuration.LastTarget);
                using (var context = info.CreateInstance())
                using (var buffer = new MemoryStream())
                {
                    // Same form as a stored migration model: the EDMX, gzip-compressed, in base 64.
                    using (var gzip = new GZipStream(buffer, CompressionMode.Compress))
                    using (var writer = XmlWriter.Create(gzip, new XmlWriterSettings { Indent = true }))
                        EdmxWriter.WriteEdmx(context, writer);
                    return Convert.ToBase64String(buffer.ToArray());
                }
            }
        }

        public override void Up()
        {
        }

        public override void Down()
        {
        }
    }
}
