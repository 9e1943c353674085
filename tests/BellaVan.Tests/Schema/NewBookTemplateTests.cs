/*
 * Checks that the new-book template, read through clsFinancialBook's private ReadTemplate by
 * reflection, has DATA and FOREIGNKEYS statements. Its SCHEMA section must also create every table
 * and column that the LINQ to SQL entity classes in the program assembly map. Each type with a
 * Table attribute is matched to a CREATE TABLE statement by name, then each Column member to a
 * bracketed name inside it. All gaps are collected, so one failure lists them all.
 */
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Reflection;
using Xunit;

namespace BellaVan.Tests.Schema
{
    public class NewBookTemplateTests
    {
        /// <summary>
        /// The embedded template, read and split by clsFinancialBook itself, has its three sections,
        /// and SCHEMA creates every table and column that the LINQ to SQL entity classes map.
        /// </summary>
        [Fact]
        public void TemplateCreatesEveryMappedTableAndColumn()
        {
            var read = typeof(clsFinancialBook).GetMethod("ReadTemplate", BindingFlags.NonPublic | BindingFlags.Static);
            var sections = (Dictionary<string, List<string>>)read.Invoke(null, null);
            Assert.NotEmpty(sections["DATA"]);
            Assert.NotEmpty(sections["FOREIGNKEYS"]);

            var missing = new List<string>();
            foreach (var type in typeof(clsFinancialBook).Assembly.GetTypes())
            {
                var table = type.GetCustomAttribute<TableAttribute>();
                if (table == null)
                    continue;
                // A mapped name such as dbo.TblProduct becomes TblProduct and is searched as
                // CREATE TABLE [dbo].[TblProduct] ( in the statements.
                var name = table.Name.Replace("dbo.", "");
                var create = sections["SCHEMA"].FirstOrDefault(b => b.Contains("CREATE TABLE [dbo].[" + name + "] ("));
                if (create == null)
                {
                    missing.Add(name);
                    continue;
                }
                foreach (var member in type.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    var column = member.GetCustomAttribute<ColumnAttribute>();
                    // Without a mapped Name the member name is used. Brackets are trimmed and the
                    // name is searched as [Name] followed by a space, so [ProductCod] does not
                    // match inside [ProductCode].
                    if (column != null && !create.Contains("[" + (column.Name ?? member.Name).Trim('[', ']') + "] "))
                        missing.Add(name + "." + (column.Name ?? member.Name));
                }
            }
            Assert.Empty(missing);
        }
    }
}
