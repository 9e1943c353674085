/*
 * Lists the card-terminal providers a bank account can be linked to, each with a key, a display
 * title and a default port, and derives a lookup by key and a set of ports to probe from that
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes.PcPos
{
    internal static class PcPosProviders
    {
        public static readonly List<PcPosProvider> All = new List<PcPosProvider>
        {
            new PcPosProvider { Key = "behpardakht", Title = "به\u200cپرداخت ملت (BPM)", DefaultPort = 1024 },
            new PcPosProvider { Key = "saman", Title = "سامان کیش", DefaultPort = 1197 },
            new PcPosProvider { Key = "parsian", Title = "پرداخت الکترونیک پارسیان", DefaultPort = 8000 },
            new PcPosProvider { Key = "pasargad", Title = "پرداخت الکترونیک پاسارگاد", DefaultPort = 8000 },
            new PcPosProvider { Key = "sadad", Title = "پرداخت الکترونیک سداد (ملی)", DefaultPort = 8000 },
            new PcPosProvider { Key = "fanap", Title = "فن\u200cآوا کارت", DefaultPort = 8000 },
            new PcPosProvider { Key = "irankish", Title = "ایران\u200cکیش", DefaultPort = 8000 },
            new PcPosProvider { Key = "asanpardakht", Title = "آسان\u200cپرداخت (آپ)", DefaultPort = 8000 },
            new PcPosProvider { Key = "novin", Title = "نوین\u200cپیام (اقتصاد نوین)", DefaultPort = 8000 },
            new PcPosProvider { Key = "other", Title = "سایر / دستی", DefaultPort = 8000 },
        };

        /// <summary>
        /// An unknown or null key falls back to the last entry, the "other" provider, so callers
        /// still get a title to show.
        /// </summary>
        public static PcPosProvider Find(string key)
            => All.FirstOrDefault(p => p.Key == key) ?? All[All.Count - 1];

        /// <summary>
        /// The three distinct default ports (1024, 1197, 8000) plus the four extra ports give seven
        /// ports, in first-seen order.
        /// </summary>
        public static int[] ScanPorts()
            => All.Select(p => p.DefaultPort).Concat(new[] { 1362, 9100, 5000, 8080 }).Distinct().ToArray();
    }
}
