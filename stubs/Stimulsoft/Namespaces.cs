// Stand-in for the report engine (Stimulsoft): namespaces the program imports but takes nothing from.
// A namespace exists only through a type, so each holds one empty internal marker.

namespace Stimulsoft.Report.Chart
{
    internal static class NamespaceMarker
    {
    }
}

namespace Stimulsoft.Report.Design
{
    internal static class NamespaceMarker
    {
    }
}

namespace Stimulsoft.Report.Print
{
    internal static class NamespaceMarker
    {
    }
}

namespace Stimulsoft.Report.StiRecentConnections
{
    internal static class NamespaceMarker
    {
    }
}

namespace StimulsoftPrinting
{
    internal static class NamespaceMarker
    {
    }
}
