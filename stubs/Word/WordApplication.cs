// Stand-in for Microsoft Word's COM automation server ("Word.Application"): where the runtime
// cannot start COM servers (Mono), no Word is found, and callers take their no-Word path.
using System;

namespace WordAutomation
{
    public static class WordApplication
    {
        private const string ProgId = "Word.Application";

        /// <summary>The registered Word automation type, or null when there is none.</summary>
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
