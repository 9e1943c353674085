/*
 * Saves and loads custom form definitions as XML through XmlSerializer. Save stamps the export
 * time and writes the package, and Load reads either a whole package or a file holding a single
 * form definition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BellaVan.CustomForms
{
    /// طراحی یک یا چند فرم سفارشی در یک فایل
    [XmlRoot("CustomFormPackage")]
    public class CustomFormPackage
    {
        public const string Extension = ".ihform";
        public const string Filter = "فرم سفارشی (*.ihform)|*.ihform|XML|*.xml";
        [XmlAttribute] public int Version = 1;
        [XmlAttribute] public string App = "IHesab";
        [XmlAttribute] public string Exported = "";
        [XmlElement("CustomForm")] public List<CustomFormDef> Forms = new List<CustomFormDef>();

        /// <summary>
        /// One serializer is built once and shared by Save and Load.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(CustomFormPackage));

        public void Save(string path)
        {
            // The time is formatted with the invariant culture, so the Exported text does not
            // depend on the machine's regional settings.
            Exported = DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            // The false argument overwrites any existing file, and UTF8Encoding(true) writes a
            // byte order mark.
            using (StreamWriter w = new StreamWriter(path, false, new UTF8Encoding(true)))
                serializer.Serialize(w, this);
        }

        /// هم فایل چندفرمی و هم فایل تک‌فرم را می‌خواند
        public static CustomFormPackage Load(string path)
        {
            string xml = File.ReadAllText(path, Encoding.UTF8);
            // This is a plain ordinal text search, not an XML parse. Any text without the package
            // root tag is handed whole to CustomFormDef.FromXml and wrapped in a new package
            // holding that one form.
            if (xml.IndexOf("<CustomFormPackage", StringComparison.Ordinal) < 0)
                return new CustomFormPackage { Forms = { CustomFormDef.FromXml(xml) } };
            using (StringReader r = new StringReader(xml))
                return (CustomFormPackage)serializer.Deserialize(r);
        }
    }
}
