// Stand-in for the card terminal (PC-POS) SDK: no terminal answers, so every test and purchase fails with "not connected".
using System;

namespace SSP1126.PcPos.Infrastructure
{
    public enum ResponseLanguage
    {
        Farsi
    }

    public enum AsyncType
    {
        None
    }

    /// <summary>A terminal's answer; "00" alone means approved.</summary>
    public class PosResult
    {
        public string ResponseCode { get; set; }
        public string ResponseDescription { get; set; }
        public string RRN { get; set; }
        public string TraceNumber { get; set; }
    }
}

namespace SSP1126.PcPos.BaseClasses
{
    using SSP1126.PcPos.Infrastructure;

    /// <summary>
    /// ConnectionTest and PcStarterPurchase return "-1" at once and never raise CardSwiped or
    /// PosResultReceived, and Initialization and Dispose do nothing, where the SDK itself talks to
    /// the terminal set by SetLan or SetCom.
    /// </summary>
    public class PcPosFactory : IDisposable
    {
        // Not "00": the terminal did not answer.
        private const string NotConnectedCode = "-1";

        private string host;
        private string comPort;

        public event EventHandler CardSwiped;
        public event EventHandler PosResultReceived;

        public void SetLan(string host)
        {
            this.host = host;
            comPort = null;
        }

        public void SetCom(string comPort)
        {
            this.comPort = comPort;
            host = null;
        }

        public void Initialization(ResponseLanguage language, int timeoutSeconds, AsyncType asyncType)
        {
        }

        public PosResult ConnectionTest()
        {
            return NotConnected();
        }

        public PosResult PcStarterPurchase(string amount, string payerId, string accountId, string description,
            string extra1, string extra2, string extra3, int option1, string extra4, int option2)
        {
            return NotConnected();
        }

        public void Dispose()
        {
        }

        private PosResult NotConnected()
        {
            string where = host ?? comPort ?? "";
            return new PosResult
            {
                ResponseCode = NotConnectedCode,
                ResponseDescription = "No card terminal is connected" + (where.Length == 0 ? "." : " at " + where + ".")
            };
        }
    }
}
