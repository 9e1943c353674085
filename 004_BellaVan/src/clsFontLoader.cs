using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace BellaVan
{
    /// <summary>
    /// Makes the fonts shipped in the Fonts folder beside the program usable
    /// for display and printing without installing them system-wide.
    ///
    /// A font the machine does not already have is registered for the
    /// session. A family shipped only as a Bold cut also gets a Regular copy,
    /// rewritten from the Bold file into the temporary folder and registered
    /// too. Everything is unregistered and the copies deleted when the
    /// process exits.
    /// </summary>
    public static class clsFontLoader
    {
        /// <summary>
        /// Flags 0 make the font visible to every process in the session, not only this one. The
        /// result is the number of fonts added, or 0 on failure.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int AddFontResourceEx(string file, uint flags, IntPtr reserved);

        /// <summary>
        /// Removal must use the same file name and flags as the add.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern bool RemoveFontResourceEx(string file, uint flags, IntPtr reserved);

        static private bool attempted = false;

        static private readonly List<string> loaded = new List<string>();

        /// <summary>
        /// Every temporary Regular copy this process wrote from a Bold-only
        /// cut; deleted again when the process exits.
        /// </summary>
        static private readonly List<string> companions = new List<string>();

        /// <summary>
        /// Trailing words of a registry name that are not the family itself.
        /// </summary>
        static private readonly string[] StyleSuffixes = new string[] { " Bold Italic", " Bold", " Italic", " Oblique", " Regular" };

        /// <summary>
        /// Load every font bundled in Fonts beside the program that this
        /// machine does not already have. Returns the number of fonts this
        /// process registered; only the first call does any work.
        /// </summary>
        static public int Load()
        {
            // Later calls only report the count, so repeated calls register nothing again.
            if (attempted) return loaded.Count;
            attempted = true;

            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fonts");
                // With no folder, nothing is registered and no exit handler is attached.
                if (!Directory.Exists(folder)) return 0;

                // queried once, before anything of ours is added
                HashSet<string> installed = InstalledFamilies();

                // Only .ttf files are considered.
                string[] files = Directory.GetFiles(folder, "*.ttf");
                foreach (string file in files)
                {
                    string family = FamilyOf(file);
                    // A family is skipped when the machine has it in any style, because
                    // InstalledFamilies also lists names with their style words removed. Names
                    // compare case-insensitively after their spaces are collapsed.
                    if (family == null || installed.Contains(Collapse(family))) continue;
                    if (AddFontResourceEx(file, 0, IntPtr.Zero) > 0) loaded.Add(file);
                }

                // This runs after the first pass because a family skipped there as installed, for
                // example one present only as Bold, may still lack a Regular.
                AddRegularCompanions(files);

                // the fonts are registered only as long as this process runs
                if (loaded.Count > 0)
                    AppDomain.CurrentDomain.ProcessExit += delegate { Unload(); };
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "بارگذاری فونت\u200Cهای همراه برنامه");
            }

            return loaded.Count;
        }

        /// <summary>
        /// Unregisters every font this process added and deletes the
        /// temporary Regular copies.
        /// </summary>
        static private void Unload()
        {
            // Only files this process registered are removed; fonts already on the machine are not
            // touched.
            foreach (string file in loaded)
            {
                try { RemoveFontResourceEx(file, 0, IntPtr.Zero); }
                catch (Exception) { }
            }
            loaded.Clear();

            // The copies are deleted only after every font has been removed.
            foreach (string companion in companions)
            {
                try { File.Delete(companion); }
                catch (Exception) { }
            }
            companions.Clear();
        }

        /// <summary>
        /// Makes sure each bundled family has a Regular cut: a shipped Regular
        /// file is registered when the machine lacks that family's Regular, and
        /// a family shipped only as Bold gets a Regular copy rewritten from the
        /// Bold file into the temporary folder and registered.
        /// </summary>
        static private void AddRegularCompanions(string[] files)
        {
            try
            {
                // This reads the registry, which AddFontResourceEx does not write, so fonts
                // registered in the first pass are not counted here.
                HashSet<string> haveRegular = InstalledRegulars();

                // Bold files are keyed by path, so several Bold files of one family are all kept.
                // Regular files are keyed by family, and the last one found wins.
                Dictionary<string, string> boldFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                Dictionary<string, string> regularFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string file in files)
                {
                    string family = FamilyOf(file);
                    string style = StyleOf(file);
                    if (family == null || style == null) continue;

                    // Only the exact styles "Regular" and "Bold" count; "Bold Italic" and "Italic"
                    // files are left out.
                    if (string.Equals(style, "Regular", StringComparison.OrdinalIgnoreCase))
                        regularFiles[Collapse(family)] = file;
                    else if (string.Equals(style, "Bold", StringComparison.OrdinalIgnoreCase))
                        boldFiles[file] = Collapse(family);
                }

                foreach (KeyValuePair<string, string> pair in regularFiles)
                {
                    if (haveRegular.Contains(pair.Key)) continue;
                    // Marking the family here means no Bold file of it also gets a rewritten copy.
                    haveRegular.Add(pair.Key);
                    // A file the first pass already registered is not registered again.
                    if (!loaded.Contains(pair.Value) && AddFontResourceEx(pair.Value, 0, IntPtr.Zero) > 0)
                        loaded.Add(pair.Value);
                }

                string temp = Path.Combine(Path.GetTempPath(), "IHesabFonts");

                foreach (KeyValuePair<string, string> pair in boldFiles)
                {
                    // A family that has a Regular, installed or shipped, gets no copy. Marking it
                    // here limits each family to one copy at most.
                    if (haveRegular.Contains(pair.Value)) continue;
                    haveRegular.Add(pair.Value);

                    try
                    {
                        byte[] data = MakeRegular(File.ReadAllBytes(pair.Key));
                        if (data == null) continue;

                        Directory.CreateDirectory(temp);
                        // Example: "X-Bold.ttf" is written as "X-Bold (Regular).ttf", overwriting
                        // any existing file of that name.
                        string file = Path.Combine(temp, Path.GetFileNameWithoutExtension(pair.Key) + " (Regular).ttf");
                        File.WriteAllBytes(file, data);
                        // The copy is recorded before registration so Unload deletes it even when
                        // registering fails.
                        companions.Add(file);

                        if (AddFontResourceEx(file, 0, IntPtr.Zero) > 0) loaded.Add(file);
                    }
                    catch (Exception ex)
                    {
                        clsErrorLog.Write(ex, "ساخت نسخه Regular فونت " + Path.GetFileName(pair.Key));
                    }
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "نسخه Regular فونت\u200Cهای فقط-Bold");
            }
        }

        /// <summary>
        /// Families whose Regular cut the machine already holds: every
        /// registry name that carries no style words after the family.
        /// </summary>
        static private HashSet<string> InstalledRegulars()
        {
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (RegistryKey root in new RegistryKey[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                try
                {
                    using (RegistryKey key = root.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts"))
                    {
                        if (key == null) continue;
                        foreach (string value in key.GetValueNames())
                        {
                            string name = value;
                            int paren = name.LastIndexOf(" (", StringComparison.Ordinal);
                            // The check paren > 0 keeps a name that starts with " (" from becoming
                            // empty.
                            if (paren > 0) name = name.Substring(0, paren);
                            name = Collapse(name);

                            bool labelled = false;
                            // A name ending in any style word, such as "X Bold" from "X Bold
                            // (TrueType)", is not counted as a Regular; a bare "X" is.
                            foreach (string suffix in StyleSuffixes)
                            {
                                if (!name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)) continue;
                                labelled = true;
                            }
                            if (!labelled) names.Add(name);
                        }
                    }
                }
                catch (Exception) { }
            }

            return names;
        }

        /// <summary>
        /// The subfamily a font file names its style with, the Windows
        /// record preferred.
        /// </summary>
        static private string StyleOf(string file)
        {
            try
            {
                byte[] data = File.ReadAllBytes(file);
                int table = TableAt(data, "name");
                if (table < 0) return null;

                // The table record holds the table's offset at byte 8 of the record.
                List<NameRecord> names = ReadNames(data, (int)U32(data, table + 8));
                // Name ID 2 is the subfamily.
                foreach (NameRecord r in names) if (r.Id == 2 && r.Platform == 3) return r.Text;
                foreach (NameRecord r in names) if (r.Id == 2) return r.Text;
            }
            catch (Exception) { }

            return null;
        }

        static private int TableAt(byte[] d, string tag)
        {
            // numTables sits at byte 4, and the 16-byte table records start at byte 12.
            int n = U16(d, 4);
            for (int i = 0; i < n; i++)
            {
                int row = 12 + i * 16;
                // This returns the record's position, not the table's; callers read the offset at
                // +8 and the length at +12.
                if (Encoding.ASCII.GetString(d, row, 4) == tag) return row;
            }
            return -1;
        }

        /// <summary>
        /// Every record of the name table, with its text decoded: platforms 0
        /// and 3 keep it in UTF-16BE, anything else is read as Latin-1.
        /// </summary>
        static private List<NameRecord> ReadNames(byte[] d, int table)
        {
            List<NameRecord> records = new List<NameRecord>();

            // The header holds the record count at +2 and the string storage offset at +4, with
            // 12-byte records starting at +6.
            int count = U16(d, table + 2);
            int text = table + U16(d, table + 4);

            for (int i = 0; i < count; i++)
            {
                int at = table + 6 + i * 12;
                NameRecord r = new NameRecord();
                r.Platform = U16(d, at);
                r.Encoding = U16(d, at + 2);
                r.Language = U16(d, at + 4);
                r.Id = U16(d, at + 6);
                int length = U16(d, at + 8);
                // The offset counts from the string storage, not from the start of the table.
                int offset = U16(d, at + 10);

                r.Text = r.Platform == 3 || r.Platform == 0
                    ? Encoding.BigEndianUnicode.GetString(d, text + offset, length)
                    : Encoding.GetEncoding(28591).GetString(d, text + offset, length);
                records.Add(r);
            }

            return records;
        }

        /// <summary>
        /// A Regular copy of a Bold font file: the subfamily, unique, full and
        /// PostScript names are renamed to Regular, typographic and variation
        /// names are dropped, and the rebuilt name table is appended at the end
        /// of the file with its table record pointed at it. The OS/2 weight
        /// becomes 400 with the Regular selection bit in place of Bold, and the
        /// head table's bold bit is cleared. A file with no name table gives null.
        /// </summary>
        static private byte[] MakeRegular(byte[] source)
        {
            int naming = TableAt(source, "name");
            if (naming < 0) return null;

            List<NameRecord> names = ReadNames(source, (int)U32(source, naming + 8));

            List<NameRecord> kept = new List<NameRecord>();
            foreach (NameRecord r in names)
            {
                switch (r.Id)
                {
                    case 2: r.Text = "Regular"; break;
                    // ";Regular" is appended so the unique ID differs from the Bold file's.
                    case 3: r.Text += ";Regular"; break;
                    // Example: the full name "X Bold" becomes "X"; a name without " Bold" stays as
                    // it is.
                    case 4: if (r.Text.EndsWith(" Bold", StringComparison.OrdinalIgnoreCase)) r.Text = r.Text.Substring(0, r.Text.Length - " Bold".Length); break;
                    // Example: "X-Bold" becomes "X-Regular". A name with no case-sensitive "Bold"
                    // gets "Regular" appended, so it still differs from the Bold's name.
                    case 6: string alias = r.Text.Replace("Bold", "Regular"); r.Text = alias == r.Text ? alias + "Regular" : alias; break;
                    case 5: case 19: case 20: break;
                    case 23: case 24: break;
                    case 16: case 17: case 18: case 21: case 22: case 25:
                        continue; // typographic, WWS and variation names
                }
                kept.Add(r);
            }

            // Name records must be sorted by platform, encoding, language and ID.
            kept.Sort(delegate(NameRecord a, NameRecord b)
            {
                int by = a.Platform.CompareTo(b.Platform);
                if (by == 0) by = a.Encoding.CompareTo(b.Encoding);
                if (by == 0) by = a.Language.CompareTo(b.Language);
                if (by == 0) by = a.Id.CompareTo(b.Id);
                return by;
            });

            List<byte> text = new List<byte>();
            List<byte> table = new List<byte>();
            Put16(table, 0);
            Put16(table, kept.Count);
            // The string storage starts right after the 6-byte header and the 12-byte records, so
            // 10 records give 126.
            Put16(table, 6 + kept.Count * 12);

            foreach (NameRecord r in kept)
            {
                byte[] encoded = r.Platform == 3 || r.Platform == 0
                    ? Encoding.BigEndianUnicode.GetBytes(r.Text)
                    : Encoding.GetEncoding(28591).GetBytes(r.Text);

                Put16(table, r.Platform);
                Put16(table, r.Encoding);
                Put16(table, r.Language);
                Put16(table, r.Id);
                Put16(table, encoded.Length);
                // Each text's offset is its position in the string storage built so far.
                Put16(table, text.Count);
                text.AddRange(encoded);
            }

            table.AddRange(text);

            // Example: a 10,001-byte file gets the table at 10,004, and the gap is left as zero
            // bytes.
            int newOffset = (source.Length + 3) & ~3; // the new table starts 4-byte aligned
            byte[] outData = new byte[newOffset + table.Count];
            // The old name table stays in the file but is no longer referenced.
            Array.Copy(source, outData, source.Length);
            table.CopyTo(outData, newOffset);

            Set32(outData, naming + 8, (uint)newOffset);
            Set32(outData, naming + 12, (uint)table.Count);

            int os2 = TableAt(outData, "OS/2");
            if (os2 >= 0)
            {
                int at = (int)U32(outData, os2 + 8);
                Set16(outData, at + 4, 400);               // usWeightClass
                int selection = U16(outData, at + 62);
                // Other selection bits, such as italic, are kept.
                Set16(outData, at + 62, (selection & ~0x20) | 0x40); // fsSelection: clear BOLD, set REGULAR
            }

            int head = TableAt(outData, "head");
            if (head >= 0)
            {
                int at = (int)U32(outData, head + 8);
                Set16(outData, at + 44, U16(outData, at + 44) & ~0x0001); // macStyle: clear the bold bit
            }

            return outData;
        }

        static private void Put16(List<byte> list, int value)
        {
            // The value is written big-endian, like every TrueType number, and only its low 16
            // bits are kept.
            list.Add((byte)(value >> 8));
            list.Add((byte)value);
        }

        static private void Set16(byte[] d, int at, int value)
        {
            d[at] = (byte)(value >> 8);
            d[at + 1] = (byte)value;
        }

        static private void Set32(byte[] d, int at, uint value)
        {
            d[at] = (byte)(value >> 24);
            d[at + 1] = (byte)(value >> 16);
            d[at + 2] = (byte)(value >> 8);
            d[at + 3] = (byte)value;
        }

        private class NameRecord
        {
            public int Platform, Encoding, Language, Id;
            public string Text;
        }

        /// <summary>
        /// Font family names the machine already has, from the machine's and
        /// this user's registry, each with and without the style words the
        /// registry value may carry.
        /// </summary>
        static private HashSet<string> InstalledFamilies()
        {
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Read(Registry.LocalMachine, names);
            Read(Registry.CurrentUser, names);
            return names;
        }

        static private void Read(RegistryKey root, HashSet<string> names)
        {
            try
            {
                using (RegistryKey key = root.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts"))
                {
                    if (key == null) return;

                    foreach (string value in key.GetValueNames())
                    {
                        // a type suffix may trail the name: "Courier New (TrueType)"
                        string name = value;
                        int paren = name.LastIndexOf(" (", StringComparison.Ordinal);
                        if (paren > 0) name = name.Substring(0, paren);

                        name = Collapse(name);
                        // The full name is kept alongside the stripped one.
                        names.Add(name);

                        // " Bold Italic" comes before " Bold" and " Italic", and only one suffix
                        // is stripped, so "X Bold Italic" adds "X", not "X Bold".
                        foreach (string style in StyleSuffixes)
                        {
                            if (name.EndsWith(style, StringComparison.OrdinalIgnoreCase))
                            {
                                names.Add(name.Substring(0, name.Length - style.Length));
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Family name of a .ttf, read from its own name table. The Windows
        /// record (platform 3, UTF-16BE) is preferred; a Macintosh record
        /// (platform 1) is used when there is none.
        /// </summary>
        static private string FamilyOf(string file)
        {
            try
            {
                byte[] data = File.ReadAllBytes(file);
                // This is numTables, and the walk below is the same record walk as in TableAt.
                int tables = U16(data, 4);

                for (int i = 0; i < tables; i++)
                {
                    int row = 12 + i * 16;
                    if (Encoding.ASCII.GetString(data, row, 4) != "name") continue;

                    int table = (int)U32(data, row + 8);
                    int count = U16(data, table + 2);
                    int text = table + U16(data, table + 4);

                    string mac = null;
                    for (int r = 0; r < count; r++)
                    {
                        int entry = table + 6 + r * 12;
                        int platform = U16(data, entry);
                        int id = U16(data, entry + 6);
                        int length = U16(data, entry + 8);
                        int offset = U16(data, entry + 10);

                        // Name ID 1 is the family.
                        if (id != 1) continue;
                        if (platform == 3) return Encoding.BigEndianUnicode.GetString(data, text + offset, length);
                        // The text is read as ASCII, so any non-ASCII byte comes out as '?'.
                        if (platform == 1 && mac == null) mac = Encoding.ASCII.GetString(data, text + offset, length);
                    }

                    // Only the first name table found decides; the result is null when it has
                    // neither record.
                    return mac;
                }
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// An out-of-range read throws, and every caller runs inside a try.
        /// </summary>
        static private int U16(byte[] d, int at) { return (d[at] << 8) | d[at + 1]; }
        static private uint U32(byte[] d, int at) { return (uint)((d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]); }

        /// <summary>
        /// Registry labels may pad words with extra spaces ("B  Nazanin"), which
        /// would never match a file's "B Nazanin"; every space run becomes a single space.
        /// </summary>
        static private string Collapse(string s)
        {
            // Only spaces are collapsed; tabs and other whitespace stay as they are.
            return string.Join(" ", s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
