// Stand-in for the report engine (Stimulsoft): a report keeps its template, data, variables and components, and shows them plainly.
using System.IO;
using System.Text;
using System.Windows.Forms;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Export;
using Stimulsoft.Report.Viewer;

namespace Stimulsoft.Report
{
    /// <summary>
    /// Keeps what the program hands a report: the template path or text, the registered data,
    /// the variables and the pages with their components. It renders no layout: showing,
    /// printing and designing open a plain preview that lists the data and the variables, and
    /// an export writes the same listing as text.
    /// </summary>
    public class StiReport
    {
        private readonly StiDictionary dictionary = new StiDictionary();
        private readonly StiPagesCollection pages = new StiPagesCollection();
        private readonly StiPagesCollection renderedPages = new StiPagesCollection();
        private readonly StiStylesCollection styles = new StiStylesCollection();
        private readonly StiBusinessObjectsStore businessObjects = new StiBusinessObjectsStore();
        private readonly StiBusinessObjectsStore dataStore = new StiBusinessObjectsStore();
        private readonly StiReportInfo info = new StiReportInfo();

        /// <summary>A new report starts with one empty page.</summary>
        public StiReport()
        {
            ReportUnit = StiReportUnitType.Millimeters;
            pages.Add(new StiPage(this));
        }

        public string ReportName { get; set; }
        public string ReportAlias { get; set; }
        public string ReportGuid { get; set; }
        /// <summary>The template text, as loaded or as set.</summary>
        public string ReportSource { get; set; }
        public string[] ReferencedAssemblies { get; set; }
        public bool UseProgressInThread { get; set; }
        public StiReportUnitType ReportUnit { get; set; }
        public StiReportLanguageType ScriptLanguage { get; set; }
        public Engine.StiEngineVersion EngineVersion { get; set; }
        public StiCalculationMode CalculationMode { get; set; }
        public bool IsPrinting { get; set; }

        /// <summary>The file the template was asked from, found or not.</summary>
        internal string TemplatePath { get; private set; }

        public StiDictionary Dictionary
        {
            get { return dictionary; }
        }

        public StiPagesCollection Pages
        {
            get { return pages; }
        }

        /// <summary>The pages of the last render; empty before a render or after a reset.</summary>
        public StiPagesCollection RenderedPages
        {
            get { return renderedPages; }
        }

        public StiStylesCollection Styles
        {
            get { return styles; }
        }

        public StiBusinessObjectsStore BusinessObjectsStore
        {
            get { return businessObjects; }
        }

        /// <summary>Data given with RegData (tables, sets, views).</summary>
        internal StiBusinessObjectsStore DataStore
        {
            get { return dataStore; }
        }

        public StiReportInfo Info
        {
            get { return info; }
        }

        /// <summary>The stand-in compiles nothing, so there is no separate compiled report.</summary>
        public StiReport CompiledReport
        {
            get { return null; }
        }

        // ---------------------------------------------------------------- template

        /// <summary>
        /// Takes the template at path. A missing file is no error: the report keeps the path and
        /// an empty page. The registered data and variables stay.
        /// </summary>
        public void Load(string path)
        {
            TemplatePath = path;
            Take(path != null && File.Exists(path) ? File.ReadAllText(path) : null);
        }

        public void LoadFromString(string text)
        {
            TemplatePath = null;
            Take(text);
        }

        private void Take(string text)
        {
            ReportSource = text;
            pages.Clear();
            pages.Add(new StiPage(this));
            renderedPages.Clear();
            StiOptions.Engine.GlobalEvents.OnReportLoaded(this);
        }

        /// <summary>The template text as it was loaded; empty when the report was built in code.</summary>
        public string SaveToString()
        {
            return ReportSource ?? "";
        }

        public void Save(string path)
        {
            File.WriteAllText(path, SaveToString(), Encoding.UTF8);
        }

        // ---------------------------------------------------------------- data

        public void RegBusinessObject(string category, string name, object value)
        {
            businessObjects.Put(new StiRegisteredData(category, name, value));
        }

        public void RegData(string name, object data)
        {
            dataStore.Put(new StiRegisteredData(name, name, data));
        }

        /// <summary>Every component on every page, nested ones included.</summary>
        public StiComponentsCollection GetComponents()
        {
            StiComponentsCollection all = new StiComponentsCollection();
            foreach (StiPage page in pages) StiContainer.Collect(page, all);
            return all;
        }

        // ---------------------------------------------------------------- render

        /// <summary>The rendered pages are the report's own pages, as the code built them.</summary>
        public void Render(bool showProgress)
        {
            StiOptions.Engine.GlobalEvents.OnReportBeginRender(this);
            renderedPages.Clear();
            foreach (StiPage page in pages) renderedPages.Add(page);
            StiOptions.Engine.GlobalEvents.OnReportEndRender(this);
        }

        public void ResetRenderedState()
        {
            renderedPages.Clear();
        }

        public void ClearAllStates()
        {
            renderedPages.Clear();
            IsPrinting = false;
        }

        private void EnsureRendered()
        {
            if (renderedPages.Count == 0) Render(false);
        }

        // ---------------------------------------------------------------- output

        public void Show()
        {
            Show(null, false);
        }

        public void Show(bool dialogWindow)
        {
            Show(null, dialogWindow);
        }

        public void Show(IWin32Window owner)
        {
            Show(owner, false);
        }

        public void Show(IWin32Window owner, bool dialogWindow)
        {
            EnsureRendered();
            StiPreviewForm.Open(owner, this, "پیش‌نمایش", dialogWindow);
        }

        /// <summary>Printing goes to the preview; the stand-in drives no printer.</summary>
        public void Print(bool showPrintDialog)
        {
            Print(showPrintDialog, 1);
        }

        public void Print(bool showPrintDialog, short copies)
        {
            EnsureRendered();
            StiPreviewForm.Open(null, this, "چاپ (" + copies + " نسخه)", true);
        }

        /// <summary>There is no designer: the report opens in the preview, and its template stays as it was.</summary>
        public void Design()
        {
            StiPreviewForm.Open(null, this, "طراحی", true);
        }

        /// <summary>Writes the plain listing as UTF-8 text, whatever format is asked for.</summary>
        public void ExportDocument(StiExportFormat format, Stream stream)
        {
            ExportDocument(format, stream, null);
        }

        public void ExportDocument(StiExportFormat format, Stream stream, StiExportSettings settings)
        {
            EnsureRendered();
            byte[] bytes = new UTF8Encoding(false).GetBytes(StiPlainText.Write(this, format.ToString()));
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
