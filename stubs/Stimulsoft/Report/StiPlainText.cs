// Stand-in for the report engine (Stimulsoft): writes what a report holds as plain text, for the preview and for exports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report
{
    /// <summary>
    /// The listing of a report: its name and template, each registered data source with its
    /// columns and rows, the variables, and the texts placed on its pages.
    /// </summary>
    internal static class StiPlainText
    {
        /// <summary>Cells are cut to this many characters so wide rows stay readable.</summary>
        private const int MaxCell = 40;

        /// <summary>
        /// Stimulsoft renders a PDF export as PDF and a PNG export as images, but in this stub both
        /// exports and the preview get this text listing; the purpose string only labels the title
        /// line.
        /// </summary>
        public static string Write(StiReport report, string purpose)
        {
            StringBuilder sb = new StringBuilder();
            string title = !string.IsNullOrEmpty(report.ReportAlias) ? report.ReportAlias
                : !string.IsNullOrEmpty(report.ReportName) ? report.ReportName
                : report.TemplatePath != null ? Path.GetFileNameWithoutExtension(report.TemplatePath.Replace('\\', '/')) : "Report";
            sb.AppendLine(title + "   [" + purpose + "]");
            if (report.TemplatePath != null)
                sb.AppendLine("Template: " + report.TemplatePath + (File.Exists(report.TemplatePath) ? "" : "   (not found)"));
            sb.AppendLine();

            foreach (StiRegisteredData data in report.BusinessObjectsStore.Concat(report.DataStore))
                WriteData(sb, data.Name, data.Value);

            sb.AppendLine("== Variables (" + report.Dictionary.Variables.Count + ") ==");
            foreach (StiVariable variable in report.Dictionary.Variables)
                if (variable != null)
                    sb.AppendLine((string.IsNullOrEmpty(variable.Category) ? "" : variable.Category + ".") + variable.Name + " = " + variable.Value);
            sb.AppendLine();

            StiPagesCollection pages = report.RenderedPages.Count > 0 ? report.RenderedPages : report.Pages;
            for (int i = 0; i < pages.Count; i++)
            {
                List<string> lines = new List<string>();
                foreach (StiComponent component in pages[i].GetComponents())
                {
                    StiText text = component as StiText;
                    if (text != null && text.Text != null && !string.IsNullOrEmpty(text.Text.Value))
                        lines.Add(text.Name + ": " + OneLine(text.Text.Value));
                    else if (component is StiImage)
                        lines.Add(component.Name + ": [image]");
                }
                if (lines.Count == 0) continue;
                sb.AppendLine("== Page " + (i + 1) + " (" + pages[i].Name + ") ==");
                foreach (string line in lines) sb.AppendLine(line);
                sb.AppendLine();
            }
            return sb.ToString();
        }

        private static void WriteData(StringBuilder sb, string name, object value)
        {
            DataSet set = value as DataSet;
            if (set != null)
            {
                foreach (DataTable table in set.Tables) WriteData(sb, name + "." + table.TableName, table);
                return;
            }
            List<string> columns = new List<string>();
            List<string[]> rows = new List<string[]>();
            DataTable dataTable = value as DataTable;
            DataView view = value as DataView ?? (dataTable != null ? dataTable.DefaultView : null);
            if (view != null)
            {
                foreach (DataColumn column in view.Table.Columns) columns.Add(column.ColumnName);
                foreach (DataRowView row in view)
                    rows.Add(view.Table.Columns.Cast<DataColumn>().Select(c => Cell(row[c.ColumnName])).ToArray());
            }
            else if (value != null)
            {
                // A list gives one row per item; any other object is one row by itself.
                IEnumerable items = value is string ? null : value as IEnumerable;
                List<object> list = items != null ? items.Cast<object>().ToList() : new List<object> { value };
                Type itemType = ItemType(value, list);
                if (IsSimple(itemType))
                {
                    columns.Add("Value");
                    foreach (object item in list) rows.Add(new[] { Cell(item) });
                }
                else
                {
                    // Only plain-valued properties are read, so related records are never loaded.
                    PropertyInfo[] properties = itemType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType)).ToArray();
                    columns.AddRange(properties.Select(p => p.Name));
                    foreach (object item in list)
                        rows.Add(properties.Select(p => item == null || !p.DeclaringType.IsInstanceOfType(item) ? "" : Cell(p.GetValue(item, null))).ToArray());
                }
            }
            sb.AppendLine("== " + name + " (" + rows.Count + " rows) ==");
            WriteTable(sb, columns, rows);
            sb.AppendLine();
        }

        private static Type ItemType(object value, List<object> list)
        {
            if (!(value is IEnumerable) || value is string) return value.GetType();
            Type enumerable = value.GetType().GetInterfaces().Concat(new[] { value.GetType() })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (enumerable != null) return enumerable.GetGenericArguments()[0];
            object first = list.FirstOrDefault(o => o != null);
            return first != null ? first.GetType() : typeof(object);
        }

        private static bool IsSimple(Type type)
        {
            Type inner = Nullable.GetUnderlyingType(type) ?? type;
            return inner.IsPrimitive || inner.IsEnum || inner == typeof(string) || inner == typeof(decimal)
                || inner == typeof(DateTime) || inner == typeof(DateTimeOffset) || inner == typeof(TimeSpan)
                || inner == typeof(Guid) || inner == typeof(object);
        }

        private static string Cell(object value)
        {
            if (value == null || value is DBNull) return "";
            IFormattable formattable = value as IFormattable;
            string text = formattable != null ? formattable.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
            text = OneLine(text);
            return text.Length > MaxCell ? text.Substring(0, MaxCell - 1) + "…" : text;
        }

        private static string OneLine(string text)
        {
            return (text ?? "").Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ').Replace('\t', ' ');
        }

        /// <summary>Columns padded to their widest cell and parted by " | ".</summary>
        private static void WriteTable(StringBuilder sb, List<string> columns, List<string[]> rows)
        {
            if (columns.Count == 0) return;
            int[] widths = columns.Select((c, i) => Math.Max(c.Length, rows.Count == 0 ? 0 : rows.Max(r => r[i].Length))).ToArray();
            Func<IList<string>, string> line = cells => string.Join(" | ", cells.Select((c, i) => c.PadRight(widths[i]))).TrimEnd();
            sb.AppendLine(line(columns));
            sb.AppendLine(string.Join("-+-", widths.Select(w => new string('-', w))));
            foreach (string[] row in rows) sb.AppendLine(line(row));
        }
    }
}
