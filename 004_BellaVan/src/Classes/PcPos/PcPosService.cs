using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace BellaVan.Classes.PcPos
{
    // Sends a sale amount to the card terminal linked to a bank account, using the
    // protocol registered for the terminal's provider.
    internal static class PcPosService
    {
        /// <summary>
        /// Keyed by provider key; registering a key again replaces the earlier protocol.
        /// </summary>
        static readonly Dictionary<string, IPcPosProtocol> Protocols = new Dictionary<string, IPcPosProtocol>();

        static PcPosService()
        {
            // One 'IPcPosProtocol' per provider key. 'Send' dispatches on this key;
            // providers not yet supported are simply not registered.
            Register("behpardakht", new BehpardakhtProtocol());
            Register("saman", new SamanProtocol());
        }

        public static void Register(string providerKey, IPcPosProtocol protocol) => Protocols[providerKey] = protocol;

        // The registered protocols that can recognise a terminal on their own, paired
        // with their provider key.
        public static IEnumerable<KeyValuePair<string, IPcPosIdentify>> Identifiers()
        {
            foreach (var pair in Protocols)
                if (pair.Value is IPcPosIdentify identify)
                    yield return new KeyValuePair<string, IPcPosIdentify>(pair.Key, identify);
        }

        // The support of 'providerKey' when it can recognise a terminal on its own, and
        // null for a provider that cannot.
        public static IPcPosIdentify IdentifierFor(string providerKey) =>
            Protocols.TryGetValue(providerKey ?? "", out var protocol) ? protocol as IPcPosIdentify : null;

        /// <summary>
        /// Rereads the settings file on every call, so a link saved meanwhile counts at once.
        /// </summary>
        public static bool IsLinked(int bankId)
        {
            PcPosSettings.Load();
            return PcPosSettings.Enabled && PcPosSettings.ForBank(bankId) != null;
        }

        // Runs the payment on a worker thread and calls back on it.
        public static void Send(int bankId, decimal amountRial, Action<PcPosResult> onDone)
        {
            // A zero or negative amount, or a bank with no link, returns without ever calling
            // onDone.
            if (!IsLinked(bankId) || amountRial <= 0) return;
            // The link object stays usable even if a later Load replaces Links.
            var link = PcPosSettings.ForBank(bankId);

            Task.Run(() =>
            {
                PcPosResult result;
                try
                {
                    // A provider with no registered protocol yields a failed result naming it, not
                    // an exception.
                    if (!Protocols.TryGetValue(link.ProviderKey ?? "", out var protocol))
                        result = new PcPosResult
                        { Message = "پروتکل ارتباطی «" + PcPosProviders.Find(link.ProviderKey).Title + "» هنوز به برنامه اضافه نشده است." };
                    else
                        result = protocol.RequestPayment(link, amountRial);
                }
                catch (Exception ex)
                {
                    // Every exception becomes a failed result, so once the worker starts onDone is
                    // always called.
                    result = new PcPosResult { Message = "ارتباط با PcPos برقرار نشد: " + ex.Message };
                }

                // onDone runs on the worker thread; Windows Forms controls must be reached through
                // their UI thread.
                onDone?.Invoke(result);
            });
        }
    }
}
