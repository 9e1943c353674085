// Stand-in for the TINYLib hardware dongle library: it finds no dongle, so every search fails and no data is read.
namespace TINYLib
{
    public enum EnumTPlusData
    {
        eSpecialID
    }

    /// <summary>The HID dongle; none is attached here.</summary>
    public class TinyClass
    {
        // Any non-zero code means the search failed.
        private const int NotFound = 1;

        public TinyClass()
        {
            TinyErrCode = NotFound;
        }

        /// <summary>0 after a successful search, otherwise an error code.</summary>
        public int TinyErrCode { get; private set; }

        public void FirstTinyHID(string key)
        {
            TinyErrCode = NotFound;
        }

        public void DisconnectFromTinyHID()
        {
        }

        public string GetSerialNumberHID()
        {
            return string.Empty;
        }

        public string GetSpecialIDHID()
        {
            return string.Empty;
        }

        public string GetDataPartitionHID(int start, int length)
        {
            return string.Empty;
        }
    }

    /// <summary>The dongle control; none is attached here.</summary>
    public class TinyPlusCtrlClass
    {
        private const int NotFound = 1;

        /// <summary>0 when a dongle is found, otherwise an error code.</summary>
        public int FindFirstTPlus(string password, string productId, string securityCode)
        {
            return NotFound;
        }

        /// <summary>No dongle, so no data.</summary>
        public object GetTPlusData(EnumTPlusData data)
        {
            return null;
        }
    }
}
