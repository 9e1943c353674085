// Stand-in for the Windows Image Acquisition (WIA) scanner dialog over COM ("WIA.CommonDialog"):
// where the runtime cannot start COM servers (Mono), no scanner service is found, and callers
// take their no-scanner path.
using System;

namespace WiaAutomation
{
    public static class WiaCommonDialog
    {
        private const string ProgId = "WIA.CommonDialog";

        /// <summary>The registered WIA dialog type, or null when there is none.</summary>
        public static Type Find()
        {
            try
            {
                return Type.GetTypeFromProgID(ProgId);
            }
            catch (NotImplementedException)
            {
                return null;
            }
            catch (PlatformNotSupportedException)
            {
                return null;
            }
        }
    }
}
