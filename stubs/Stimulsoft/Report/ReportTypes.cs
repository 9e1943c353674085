// Stand-in for the report engine (Stimulsoft): the small types a report carries (units, options, collections, settings).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Stimulsoft.Report.Components;

namespace Stimulsoft.Report
{
    public enum StiReportUnitType
    {
        Centimeters,
        Millimeters
    }

    public enum StiReportLanguageType
    {
        CSharp
    }

    public enum StiCalculationMode
    {
        Compilation,
        Interpretation
    }

    public enum StiExportFormat
    {
        Pdf,
        ImagePng
    }

    /// <summary>Pages asked for by number, e.g. "2" or "1-3"; kept as written.</summary>
    public class StiPagesRange
    {
        public StiPagesRange(string pageRanges)
        {
            PageRanges = pageRanges;
        }

        public string PageRanges { get; private set; }
    }

    /// <summary>Turns lengths between a report unit and millimetres or hundredths of an inch.</summary>
    public class StiUnit
    {
        private readonly double millimetres;

        private StiUnit(double millimetres)
        {
            this.millimetres = millimetres;
        }

        internal static StiUnit For(StiReportUnitType type)
        {
            return new StiUnit(type == StiReportUnitType.Centimeters ? 10d : 1d);
        }

        /// <summary>Hundredths of an inch into this unit: 100 is 25.4 mm.</summary>
        public double ConvertFromHInches(double value)
        {
            return FromMillimeters(value * 0.254);
        }

        internal double FromMillimeters(double value)
        {
            return value / millimetres;
        }

        internal double ToMillimeters(double value)
        {
            return value * millimetres;
        }
    }

    public class StiReportInfo
    {
        public StiReportInfo()
        {
            Zoom = 1;
        }

        public double Zoom { get; set; }
    }

    public class StiPagesCollection : Collection<StiPage>
    {
        /// <summary>Gives the page itself; the stand-in keeps every page in memory.</summary>
        public StiPage GetPage(StiPage page)
        {
            return page;
        }
    }

    /// <summary>Named styles of a layout; an unknown name gives null.</summary>
    public class StiStylesCollection
    {
        private readonly Dictionary<string, object> styles = new Dictionary<string, object>();

        public object this[string name]
        {
            get
            {
                object style;
                return name != null && styles.TryGetValue(name, out style) ? style : null;
            }
        }
    }

    /// <summary>Data handed to a report under a name: a business object, a list, a table or a set.</summary>
    public class StiRegisteredData
    {
        public StiRegisteredData(string category, string name, object value)
        {
            Category = category;
            Name = name;
            Value = value;
        }

        public string Category { get; private set; }
        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public class StiBusinessObjectsStore : Collection<StiRegisteredData>
    {
        /// <summary>Registering a name again replaces what was there under that name.</summary>
        internal void Put(StiRegisteredData data)
        {
            for (int i = 0; i < Count; i++)
            {
                if (string.Equals(this[i].Name, data.Name, StringComparison.Ordinal))
                {
                    this[i] = data;
                    return;
                }
            }
            Add(data);
        }
    }

    public static class StiOptions
    {
        public static class Engine
        {
            /// <summary>Raised for every report: after a load, and before and after a render.</summary>
            public static class GlobalEvents
            {
                public static event EventHandler ReportLoaded;
                public static event EventHandler ReportBeginRender;
                public static event EventHandler ReportEndRender;

                internal static void OnReportLoaded(StiReport report)
                {
                    EventHandler handler = ReportLoaded;
                    if (handler != null) handler(report, EventArgs.Empty);
                }

                internal static void OnReportBeginRender(StiReport report)
                {
                    EventHandler handler = ReportBeginRender;
                    if (handler != null) handler(report, EventArgs.Empty);
                }

                internal static void OnReportEndRender(StiReport report)
                {
                    EventHandler handler = ReportEndRender;
                    if (handler != null) handler(report, EventArgs.Empty);
                }
            }
        }
    }
}

namespace Stimulsoft.Report.Engine
{
    public enum StiEngineVersion
    {
        EngineV2
    }
}
