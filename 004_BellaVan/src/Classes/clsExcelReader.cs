/*
 * Reads a workbook's sheets as rows of cell texts by opening the .xlsx as a zip and parsing its
 * workbook, relationships, shared-strings and sheet parts with LINQ to XML, or splits a CSV/TSV
 * text file with its own quoted-field parser. SheetNames and ReadSheet share Sheets, which pairs
 * each sheet name with its part path in workbook order. An .xls path is refused before any zip is
 * opened, and any other extension outside the text list is opened as a zip. WriteXlsx builds the
 * smallest package it needs: three fixed parts, the workbook, and one right-to-left sheet whose
 * cells are all inline strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// Reads the sheets of an Excel workbook (.xlsx/.xlsm, read straight from its XML parts) or a
    /// CSV/TSV text file as rows of cell texts, and writes a simple one-sheet .xlsx.
    /// </summary>
    internal static class clsExcelReader
    {
        private static readonly XNamespace Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private static readonly XNamespace RelNs = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace PkgRel = "http://schemas.openxmlformats.org/package/2006/relationships";

        /// <summary>
        /// The extension test ignores case; a null path counts as having no extension.
        /// </summary>
        private static bool IsText(string path)
        {
            string ext = Path.GetExtension(path ?? "").ToLowerInvariant();
            return ext == ".csv" || ext == ".txt" || ext == ".tsv";
        }

        private static void CheckFormat(string path)
        {
            // Only .xls is refused here; any other extension outside the text list is opened as a
            // zip.
            if (Path.GetExtension(path ?? "").Equals(".xls", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("فایل xls قدیمی خوانده نمی‌شود؛ آن را در اکسل با قالب xlsx ذخیره کنید.");
        }

        /// <summary>A = 0, Z = 25, AA = 26 …</summary>
        public static string ColumnLetter(int index)
        {
            var sb = new StringBuilder();
            // Bijective base 26: index 27 gives n = 28, first 'B' (27 % 26 = 1), then n = 1 gives
            // 'A', so "AB".
            for (int n = index + 1; n > 0; n = (n - 1) / 26) sb.Insert(0, (char)('A' + (n - 1) % 26));
            return sb.ToString();
        }

        /// <summary>
        /// Reads the letters of a reference such as "AB12" up to the first non-letter: 1 × 26 + 2 =
        /// 28, minus 1 is 27; no letters give −1.
        /// </summary>
        private static int ColumnIndex(string reference)
        {
            int n = 0;
            foreach (char c in reference)
            {
                if (c < 'A' || c > 'Z') break;
                n = n * 26 + (c - 'A' + 1);
            }
            return n - 1;
        }

        public static List<string> SheetNames(string path)
        {
            // A text file is treated as one sheet named after the file.
            if (IsText(path)) return new List<string> { Path.GetFileNameWithoutExtension(path) };
            CheckFormat(path);
            using (var zip = ZipFile.OpenRead(path))
                return Sheets(zip).Select(s => s.Key).ToList();
        }

        /// <summary>Sheet names with the path of each sheet's part, in workbook order.</summary>
        private static List<KeyValuePair<string, string>> Sheets(ZipArchive zip)
        {
            XDocument book = Load(zip, "xl/workbook.xml");
            XDocument rels = Load(zip, "xl/_rels/workbook.xml.rels");
            // Maps each relationship Id to its Target path.
            var targets = rels.Root.Elements(PkgRel + "Relationship").ToDictionary(r => (string)r.Attribute("Id"), r => (string)r.Attribute("Target"));
            var list = new List<KeyValuePair<string, string>>();
            foreach (var sheet in book.Root.Element(Main + "sheets").Elements(Main + "sheet"))
            {
                string target;
                // A sheet with no matching relationship is left out.
                if (!targets.TryGetValue((string)sheet.Attribute(RelNs + "id") ?? "", out target)) continue;
                target = target.TrimStart('/');
                // Example: "worksheets/sheet1.xml" becomes "xl/worksheets/sheet1.xml", and
                // "/xl/worksheets/sheet1.xml" loses only its leading slash.
                if (!target.StartsWith("xl/", StringComparison.OrdinalIgnoreCase)) target = "xl/" + target;
                list.Add(new KeyValuePair<string, string>((string)sheet.Attribute("name") ?? "", target));
            }
            return list;
        }

        private static XDocument Load(ZipArchive zip, string name)
        {
            // Part names match without regard to case; a missing part gives null.
            var entry = zip.Entries.FirstOrDefault(e => string.Equals(e.FullName, name, StringComparison.OrdinalIgnoreCase));
            if (entry == null) return null;
            using (var s = entry.Open()) return XDocument.Load(s);
        }

        /// <summary>Every row of the sheet as cell texts; empty cells are empty strings.</summary>
        public static List<string[]> ReadSheet(string path, string sheetName)
        {
            if (IsText(path)) return ReadText(path);
            CheckFormat(path);
            using (var zip = ZipFile.OpenRead(path))
            {
                var sheets = Sheets(zip);
                var sheet = sheets.FirstOrDefault(s => s.Key == sheetName);
                // An unknown sheet name falls back to the first sheet; a workbook with no sheets
                // gives no rows.
                if (sheet.Value == null) sheet = sheets.FirstOrDefault();
                if (sheet.Value == null) return new List<string[]>();
                var shared = new List<string>();
                XDocument sst = Load(zip, "xl/sharedStrings.xml");
                if (sst != null)
                    foreach (var si in sst.Root.Elements(Main + "si"))
                        shared.Add(string.Concat(si.Descendants(Main + "t").Select(t => (string)t)));
                XDocument doc = Load(zip, sheet.Value);
                var rows = new List<string[]>();
                if (doc == null) return rows;
                foreach (var row in doc.Root.Descendants(Main + "row"))
                {
                    int number;
                    // The r attribute pads skipped rows with empty arrays, keeping list index
                    // equal to row number minus 1: after row 2, a row 5 adds rows 3 and 4 first.
                    if (int.TryParse((string)row.Attribute("r"), out number))
                        while (rows.Count < number - 1) rows.Add(new string[0]);
                    var cells = new List<string>();
                    foreach (var c in row.Elements(Main + "c"))
                    {
                        // A cell without an r attribute takes the next free column.
                        int col = ColumnIndex((string)c.Attribute("r") ?? ColumnLetter(cells.Count));
                        while (cells.Count < col) cells.Add("");
                        string type = (string)c.Attribute("t") ?? "";
                        string value = (string)c.Element(Main + "v") ?? "";
                        string text;
                        // A shared-string index that is not a number or is out of range gives an
                        // empty text.
                        if (type == "s") { int i; text = int.TryParse(value, out i) && i >= 0 && i < shared.Count ? shared[i] : ""; }
                        else if (type == "inlineStr") text = string.Concat(c.Descendants(Main + "t").Select(t => (string)t));
                        else if (type == "b") text = value == "1" ? "TRUE" : "FALSE";
                        else text = value;
                        // A cell at the next position is appended; a reference to an earlier
                        // column overwrites that cell.
                        if (cells.Count == col) cells.Add(text); else cells[col] = text;
                    }
                    rows.Add(cells.ToArray());
                }
                return rows;
            }
        }

        /// <summary>CSV (comma or semicolon) or tab-separated text, with quoted fields; UTF-8 unless a BOM says otherwise.</summary>
        private static List<string[]> ReadText(string path)
        {
            // Encoding.UTF8 here is the default; a byte-order mark in the file still decides the
            // encoding.
            string text = File.ReadAllText(path, Encoding.UTF8);
            string firstLine = text.Split('\n')[0];
            // Tab wins for .tsv or any tab in the first line; otherwise semicolon only when it
            // outnumbers commas, so a tie picks comma.
            char sep = path.EndsWith(".tsv", StringComparison.OrdinalIgnoreCase) || firstLine.Contains('\t') ? '\t'
                : firstLine.Count(ch => ch == ';') > firstLine.Count(ch => ch == ',') ? ';' : ',';
            var rows = new List<string[]>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    // Inside quotes a doubled quote adds one quote, a single quote ends quoting,
                    // and separators and newlines stay in the cell.
                    if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else cell.Append(ch);
                }
                else if (ch == '"' && cell.Length == 0) quoted = true;
                else if (ch == sep) { row.Add(cell.ToString()); cell.Clear(); }
                else if (ch == '\n') { row.Add(cell.ToString().TrimEnd('\r')); cell.Clear(); rows.Add(row.ToArray()); row = new List<string>(); }
                else cell.Append(ch);
            }
            // Adds a last line that has no newline; a file ending in a newline adds no empty row.
            if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString().TrimEnd('\r')); rows.Add(row.ToArray()); }
            return rows;
        }

        /// <summary>Writes a right-to-left one-sheet workbook: a header row, then the rows, all as text.</summary>
        public static void WriteXlsx(string path, string sheetName, IList<string> headers, IEnumerable<IList<string>> rows)
        {
            // The archive is opened in Create mode, so an existing file is deleted first.
            if (File.Exists(path)) File.Delete(path);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // Content types, root relationships and workbook relationships are fixed and name
                // exactly one sheet part, sheet1.xml.
                Write(zip, "[Content_Types].xml",
                    "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                    "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                    "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
                    "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Write(zip, "_rels/.rels",
                    "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Write(zip, "xl/_rels/workbook.xml.rels",
                    "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                var book = new XDocument(new XElement(Main + "workbook", new XAttribute(XNamespace.Xmlns + "r", RelNs.NamespaceName),
                    new XElement(Main + "sheets", new XElement(Main + "sheet", new XAttribute("name", Clean(sheetName, 31)), new XAttribute("sheetId", 1), new XAttribute(RelNs + "id", "rId1")))));
                Write(zip, "xl/workbook.xml", book.Declaration + book.ToString(SaveOptions.DisableFormatting));

                var data = new XElement(Main + "sheetData");
                int r = 0;
                // The header becomes row 1 and each later line the next row; null headers give an
                // empty row 1, null rows give none after it.
                foreach (var line in new[] { headers ?? new List<string>() }.Concat(rows ?? Enumerable.Empty<IList<string>>()))
                {
                    r++;
                    var row = new XElement(Main + "row", new XAttribute("r", r));
                    for (int c = 0; c < line.Count; c++)
                        row.Add(new XElement(Main + "c", new XAttribute("r", ColumnLetter(c) + r.ToString(CultureInfo.InvariantCulture)), new XAttribute("t", "inlineStr"),
                            new XElement(Main + "is", new XElement(Main + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), line[c] ?? ""))));
                    data.Add(row);
                }
                var sheet = new XDocument(new XElement(Main + "worksheet",
                    new XElement(Main + "sheetViews", new XElement(Main + "sheetView", new XAttribute("rightToLeft", 1), new XAttribute("workbookViewId", 0))), data));
                Write(zip, "xl/worksheets/sheet1.xml", sheet.ToString(SaveOptions.DisableFormatting));
            }
        }

        private static string Clean(string name, int max)
        {
            // Drops the characters []:*?/\ and trims; a null or emptied name becomes "Sheet1", and
            // a longer one is cut to max.
            string n = new string((name ?? "Sheet1").Where(ch => "[]:*?/\\".IndexOf(ch) < 0).ToArray()).Trim();
            if (n.Length == 0) n = "Sheet1";
            return n.Length > max ? n.Substring(0, max) : n;
        }

        private static void Write(ZipArchive zip, string name, string xml)
        {
            var entry = zip.CreateEntry(name);
            // Parts are written as UTF-8 without a byte-order mark.
            using (var w = new StreamWriter(entry.Open(), new UTF8Encoding(false))) w.Write(xml);
        }
    }
}
