/*
 * Holds a report request as strings that default to empty, a day count, an open flag and a filter,
 * and the reply as text, speech, an asking flag and an optional callback for opening a window.
 */
using System.Windows.Forms;

namespace BellaVan.Classes.Ai
{
    internal sealed class AiReportQuery
    {
        public string Type = "";
        public string Period = "";
        public string From = "";
        public string To = "";
        public string Party = "";
        public string Product = "";
        public string Rate = "";
        public string MinText = "";
        public string MaxText = "";
        public string LimitText = "";
        public int Days;
        public bool Open;
        public AiReportFilter Filter = new AiReportFilter();
    }

    internal sealed class AiReportAnswer
    {
        public string Text = "";
        public string Speech = "";
        public bool Asking;
        /// <summary>
        /// Null unless assigned; when set, it is given the owner window for whatever it opens.
        /// </summary>
        public System.Action<IWin32Window> Open;
        public string OpenTitle = "";
    }
}
