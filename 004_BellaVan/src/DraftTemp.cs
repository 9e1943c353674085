/*
 * Holds a saved draft of a form (identity, connection details, item lists and grids) and turns it
 * into a compact XML string and back. ToXml writes fixed element names, and FromXml reads them
 * back, turning missing elements into empty strings and rejecting a draft without id or form.
 * ContentKey joins only the user-marked controls, grid rows, entities and Extra into one delimited
 * string, leaving out identity, timestamps and metadata. DraftValue turns scalar values into
 * "tag:body" strings and back, and Safe filters free text that XML cannot hold before it is
 * written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace BellaVan
{
    internal sealed class DraftData
    {
        public string Id, Session, FormType, Title, Summary;
        public DateTime CreatedUtc, UpdatedUtc;
        public bool Modal;
        public string Server, Database;
        public int UserId;
        public string Machine;
        public string Tag;
        public List<string> CtorArgs = new List<string>();
        public List<DraftItem> Members = new List<DraftItem>();
        public List<DraftItem> Titles = new List<DraftItem>();
        public List<DraftItem> Controls = new List<DraftItem>();
        public List<DraftGrid> Grids = new List<DraftGrid>();
        public List<DraftItem> Entities = new List<DraftItem>();
        public string Extra;
        /// <summary>
        /// Saving and Path are not written by ToXml, so a draft read back through FromXml has them
        /// at their defaults.
        /// </summary>
        public bool Saving;
        public string Path;

        /// <summary>
        /// Fields are separated by \x01, records by \x02 and sections by \x03. For example, one
        /// user control with Key "a", Value "s:x", null Text and Index 2 gives
        /// "a\x01s:x\x01\x012\x02" then "\x03". Controls whose User flag is false, grid column
        /// names, and the Members and Titles lists never affect the key.
        /// </summary>
        public string ContentKey()
        {
            StringBuilder sb = new StringBuilder();
            foreach (DraftItem d in Controls)
                if (d.User)
                    sb.Append(d.Key).Append('\x01').Append(d.Value).Append('\x01').Append(d.Text).Append('\x01').Append(d.Index).Append('\x02');
            // The section marks keep an empty section from merging with the next one, so an entity
            // cannot look like a grid row.
            sb.Append('\x03');
            foreach (DraftGrid g in Grids)
            {
                sb.Append(g.Key).Append('\x01');
                foreach (DraftRow r in g.Rows)
                {
                    foreach (string c in r.Cells) sb.Append(c).Append('\x01');
                    sb.Append(r.Tag).Append('\x02');
                }
            }
            sb.Append('\x03');
            foreach (DraftItem c in Entities)
                sb.Append(c.Key).Append('\x01').Append(c.Value).Append('\x02');
            sb.Append('\x03').Append(Extra);
            return sb.ToString();
        }

        /// <summary>
        /// Only Title, Summary, Machine, Extra and item Text pass through Safe; ids, server, tag,
        /// constructor arguments, item values and grid cells are written as given. Timestamps are
        /// stored as raw ticks without their Kind, and FromXml marks them Utc again.
        /// </summary>
        public string ToXml()
        {
            XElement root = new XElement("draft",
                new XAttribute("v", 1),
                new XElement("id", Id),
                new XElement("session", Session),
                new XElement("form", FormType),
                new XElement("title", DraftValue.Safe(Title ?? "")),
                new XElement("summary", DraftValue.Safe(Summary ?? "")),
                new XElement("created", CreatedUtc.Ticks.ToString(CultureInfo.InvariantCulture)),
                new XElement("updated", UpdatedUtc.Ticks.ToString(CultureInfo.InvariantCulture)),
                new XElement("modal", Modal ? "1" : "0"),
                new XElement("server", Server ?? ""),
                new XElement("database", Database ?? ""),
                new XElement("user", UserId.ToString(CultureInfo.InvariantCulture)),
                new XElement("machine", DraftValue.Safe(Machine ?? "")),
                new XElement("tag", Tag ?? ""),
                new XElement("ctor", CtorArgs.Select(delegate(string a) { return new XElement("a", a); })),
                Items("members", Members),
                Items("titles", Titles),
                Items("controls", Controls),
                Items("entities", Entities),
                new XElement("grids", Grids.Select(delegate(DraftGrid g)
                {
                    return new XElement("g", new XAttribute("k", g.Key),
                        new XElement("cols", g.Columns.Select(delegate(string c) { return new XElement("c", c); })),
                        new XElement("rows", g.Rows.Select(delegate(DraftRow r)
                        {
                            return new XElement("r",
                                r.Tag != null ? new XAttribute("t", r.Tag) : null,
                                r.Cells.Select(delegate(string c) { return new XElement("c", c); }));
                        })));
                })),
                new XElement("extra", DraftValue.Safe(Extra ?? "")));
            // DisableFormatting adds no indentation whitespace, so element values read back
            // exactly as written.
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// The "k" and "t" attributes are always written, with null becoming "", so a null Key or
        /// Kind reads back as "". An Index below zero is left out, and ReadItems restores it as -1.
        /// </summary>
        private static XElement Items(string name, List<DraftItem> items)
        {
            return new XElement(name, items.Select(delegate(DraftItem i)
            {
                return new XElement("i",
                    new XAttribute("k", i.Key ?? ""), new XAttribute("t", i.Kind ?? ""),
                    i.Value != null ? new XAttribute("v", i.Value) : null,
                    i.Text != null ? new XAttribute("x", DraftValue.Safe(i.Text)) : null,
                    i.Index >= 0 ? new XAttribute("n", i.Index) : null,
                    i.User ? new XAttribute("u", "1") : null);
            }));
        }

        /// <summary>
        /// XElement.Parse throws on malformed XML. A missing created or updated element gives "",
        /// and long.Parse then throws, while a bad user id quietly becomes 0.
        /// </summary>
        public static DraftData FromXml(string xml)
        {
            XElement root = XElement.Parse(xml);
            DraftData d = new DraftData();
            d.Id = Val(root, "id");
            d.Session = Val(root, "session");
            d.FormType = Val(root, "form");
            d.Title = Val(root, "title");
            d.Summary = Val(root, "summary");
            d.CreatedUtc = new DateTime(long.Parse(Val(root, "created"), CultureInfo.InvariantCulture), DateTimeKind.Utc);
            d.UpdatedUtc = new DateTime(long.Parse(Val(root, "updated"), CultureInfo.InvariantCulture), DateTimeKind.Utc);
            d.Modal = Val(root, "modal") == "1";
            d.Server = Val(root, "server"); d.Database = Val(root, "database");
            int u;
            d.UserId = int.TryParse(Val(root, "user"), NumberStyles.Integer, CultureInfo.InvariantCulture, out u) ? u : 0;
            d.Machine = Val(root, "machine");
            d.Tag = Val(root, "tag");
            // Tag and Extra turn "" back into null to undo the ?? "" in ToXml. Title, Summary,
            // Server, Database and Machine stay "" instead.
            if (d.Tag.Length == 0) d.Tag = null;
            XElement ctor = root.Element("ctor");
            // Without a ctor element the list keeps its empty starting value and is not left null.
            if (ctor != null) d.CtorArgs = new List<string>(ctor.Elements("a").Select(delegate(XElement a) { return a.Value; }));
            d.Members = ReadItems(root, "members");
            d.Titles = ReadItems(root, "titles");
            d.Controls = ReadItems(root, "controls");
            d.Entities = ReadItems(root, "entities");
            XElement grids = root.Element("grids");
            if (grids != null)
                foreach (XElement g in grids.Elements("g"))
                {
                    DraftGrid gr = new DraftGrid();
                    gr.Key = (string)g.Attribute("k");
                    XElement cols = g.Element("cols");
                    // Without a cols element the grid keeps its empty column list.
                    if (cols != null) gr.Columns = new List<string>(cols.Elements("c").Select(delegate(XElement c) { return c.Value; }));
                    XElement rows = g.Element("rows");
                    if (rows != null)
                        foreach (XElement r in rows.Elements("r"))
                        {
                            DraftRow row = new DraftRow();
                            row.Tag = (string)r.Attribute("t");
                            row.Cells = new List<string>(r.Elements("c").Select(delegate(XElement c) { return c.Value; }));
                            gr.Rows.Add(row);
                        }
                    d.Grids.Add(gr);
                }
            d.Extra = Val(root, "extra");
            if (d.Extra.Length == 0) d.Extra = null;
            // This check runs only after the whole document has been read, so a draft with no id
            // or form is still fully parsed before it is rejected.
            if (string.IsNullOrEmpty(d.Id) || string.IsNullOrEmpty(d.FormType)) throw new InvalidDataException("draft without id/form");
            return d;
        }

        /// <summary>
        /// An absent element and an empty one both give "", so callers cannot tell them apart.
        /// </summary>
        private static string Val(XElement root, string name)
        {
            XElement e = root.Element(name);
            return e != null ? e.Value : "";
        }
        private static List<DraftItem> ReadItems(XElement root, string name)
        {
            List<DraftItem> list = new List<DraftItem>();
            XElement holder = root.Element(name);
            if (holder == null) return list;
            foreach (XElement i in holder.Elements("i"))
            {
                DraftItem d = new DraftItem();
                d.Key = (string)i.Attribute("k"); d.Kind = (string)i.Attribute("t");
                d.Value = (string)i.Attribute("v"); d.Text = (string)i.Attribute("x");
                XAttribute n = i.Attribute("n");
                // A present but non-numeric "n" makes int.Parse throw and stops the whole read.
                d.Index = n != null ? int.Parse(n.Value, CultureInfo.InvariantCulture) : -1;
                d.User = (string)i.Attribute("u") == "1";
                list.Add(d);
            }
            return list;
        }
    }

    /// <summary>
    /// Columns are kept in the XML but are not part of ContentKey.
    /// </summary>
    internal sealed class DraftGrid
    {
        public string Key;
        public List<string> Columns = new List<string>();
        public List<DraftRow> Rows = new List<DraftRow>();
    }

    internal static class DraftValue
    {
        /// <summary>
        /// "~" contains no colon, so it can never be mistaken for a "tag:body" value.
        /// </summary>
        public const string Null = "~";

        /// <summary>
        /// Null and DBNull both become "~", and Decode returns plain null for it, so DBNull does
        /// not come back. On an unsupported type the method returns false and leaves encoded as
        /// "~".
        /// </summary>
        public static bool TryEncode(object value, out string encoded)
        {
            encoded = Null;
            if (value == null || value is DBNull) return true;
            Type t = value.GetType();
            CultureInfo inv = CultureInfo.InvariantCulture;
            // Enums are checked before the type-code switch because an enum reports the type code
            // of its underlying integer. The type's assembly-qualified name and its Int64 value
            // are stored.
            if (t.IsEnum)
            {
                encoded = "E:" + t.AssemblyQualifiedName + "|" + Convert.ToInt64(value, inv).ToString(inv);
                return true;
            }
            // Guid has TypeCode Object, so it needs its own test ahead of the switch.
            if (value is Guid) { encoded = "G:" + value.ToString(); return true; }
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.String:
                    {
                        string s = (string)value;
                        encoded = IsXmlSafe(s) ? "s:" + s : "s64:" + Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
                        return true;
                    }
                case TypeCode.Boolean: encoded = (bool)value ? "b:1" : "b:0"; return true;
                case TypeCode.Byte: encoded = "u8:" + ((byte)value).ToString(inv); return true;
                case TypeCode.SByte: encoded = "i8:" + ((sbyte)value).ToString(inv); return true;
                case TypeCode.Int16: encoded = "i16:" + ((short)value).ToString(inv); return true;
                case TypeCode.UInt16: encoded = "u16:" + ((ushort)value).ToString(inv); return true;
                case TypeCode.Int32: encoded = "i32:" + ((int)value).ToString(inv); return true;
                case TypeCode.UInt32: encoded = "u32:" + ((uint)value).ToString(inv); return true;
                case TypeCode.Int64: encoded = "i64:" + ((long)value).ToString(inv); return true;
                case TypeCode.UInt64: encoded = "u64:" + ((ulong)value).ToString(inv); return true;
                case TypeCode.Decimal: encoded = "m:" + ((decimal)value).ToString(inv); return true;
                // The "R" format writes enough digits for double.Parse to give back the same
                // value.
                case TypeCode.Double: encoded = "f:" + ((double)value).ToString("R", inv); return true;
                case TypeCode.Single: encoded = "f4:" + ((float)value).ToString("R", inv); return true;
                case TypeCode.DateTime:
                    // The Kind is stored as its number, so a Utc value (Kind 1) gives
                    // "dt:<ticks>:1" and reads back still Utc.
                    encoded = "dt:" + ((DateTime)value).Ticks.ToString(inv) + ":" + ((int)((DateTime)value).Kind).ToString(); return true;
                // A char is stored as its code number, so control characters need no escaping.
                case TypeCode.Char: encoded = "ch:" + ((int)(char)value).ToString(inv); return true;
                default: return false;
            }
        }

        /// <summary>XmlConvert.IsXmlChar over a whole string. Surrogate
        /// pairs pass. A lone surrogate, like a control character, does
        /// not.</summary>
        public static bool IsXmlSafe(string text)
        {
            // Null counts as safe, so Safe(null) returns null instead of failing.
            if (text == null) return true;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1])) { i++; continue; }
                if (!XmlConvert.IsXmlChar(c)) return false;
            }
            return true;
        }

        /// <summary>Strips characters the archive cannot hold.</summary>
        public static string Safe(string text)
        {
            // When the text passes, the same string instance is returned.
            if (IsXmlSafe(text)) return text;
            StringBuilder sb = new StringBuilder(text.Length);
            // Here each char is tested alone, and IsXmlChar rejects surrogate code units. So once
            // any bad character sends a string down this path, every surrogate pair in it is
            // dropped as well.
            foreach (char c in text) if (XmlConvert.IsXmlChar(c)) sb.Append(c);
            return sb.ToString();
        }

        /// <summary>
        /// An unsupported type becomes "~" and decodes as null, the same as a null value.
        /// </summary>
        public static string Encode(object value)
        {
            string s;
            if (!TryEncode(value, out s)) return Null;
            return s;
        }

        /// <summary>
        /// The text is split at the first colon only, so bodies that contain colons, such as
        /// "s:a:b" giving "a:b" or the dt form, stay whole. Text with no colon or an unknown tag
        /// gives null, while a bad number or base64 body throws.
        /// </summary>
        public static object Decode(string encoded)
        {
            if (encoded == null || encoded == Null) return null;
            int c = encoded.IndexOf(':');
            if (c < 0) return null;
            string tag = encoded.Substring(0, c);
            string body = encoded.Substring(c + 1);
            CultureInfo inv = CultureInfo.InvariantCulture;
            switch (tag)
            {
                case "s": return body;
                case "s64": return Encoding.UTF8.GetString(Convert.FromBase64String(body));
                case "b": return body == "1";
                case "u8": return byte.Parse(body, inv);
                case "i8": return sbyte.Parse(body, inv);
                case "i16": return short.Parse(body, inv);
                case "u16": return ushort.Parse(body, inv);
                case "i32": return int.Parse(body, inv);
                case "u32": return uint.Parse(body, inv);
                case "i64": return long.Parse(body, inv);
                case "u64": return ulong.Parse(body, inv);
                case "m": return decimal.Parse(body, NumberStyles.Number, inv);
                case "f": return double.Parse(body, NumberStyles.Float, inv);
                case "f4": return float.Parse(body, NumberStyles.Float, inv);
                case "ch": return (char)int.Parse(body, inv);
                case "G": return new Guid(body);
                case "dt":
                    {
                        string[] p = body.Split(':');
                        // A dt value with no Kind part falls back to 0, which is
                        // DateTimeKind.Unspecified.
                        return new DateTime(long.Parse(p[0], inv), (DateTimeKind)(p.Length > 1 ? int.Parse(p[1], inv) : 0));
                    }
                case "E":
                    {
                        // Splitting at the last bar leaves the name part whole. If Type.GetType
                        // cannot find the type, the raw long is returned in place of an enum
                        // value.
                        int bar = body.LastIndexOf('|');
                        Type et = Type.GetType(body.Substring(0, bar), false);
                        long raw = long.Parse(body.Substring(bar + 1), inv);
                        return et != null && et.IsEnum ? Enum.ToObject(et, raw) : (object)raw;
                    }
                default: return null;
            }
        }
    }
}
