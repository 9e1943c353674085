// Stand-in for the report engine (Stimulsoft): export settings; every export is written as plain text.
namespace Stimulsoft.Report.Export
{
    public class StiExportSettings
    {
    }

    public class StiPngExportSettings : StiExportSettings
    {
        public int ImageResolution { get; set; }
        public StiPagesRange PageRange { get; set; }
    }
}
