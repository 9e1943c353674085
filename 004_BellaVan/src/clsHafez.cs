using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BellaVan
{
    /// <summary>
    /// The Hafez couplet printed under an invoice's footer message when the setting
    /// PrintHafezBeitOnInvoice is on. The couplets ship as the embedded text HafezBeits.txt, one a
    /// line with a tab between the two hemistichs. The couplet is picked by the invoice id, so a
    /// reprint of the same invoice shows the same couplet.
    /// </summary>
    public static class clsHafez
    {
        private const string Resource = "BellaVan.HafezBeits.txt";
        private static List<string[]> beits;

        private static List<string[]> Beits
        {
            get
            {
                if (beits != null) return beits;
                var list = new List<string[]>();
                using (Stream s = typeof(clsHafez).Assembly.GetManifestResourceStream(Resource))
                {
                    if (s != null)
                        using (var reader = new StreamReader(s, Encoding.UTF8))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                string[] parts = line.Split('\t');
                                if (parts.Length == 2) list.Add(new[] { parts[0].Trim(), parts[1].Trim() });
                            }
                        }
                }
                return beits = list;
            }
        }

        /// <summary>The couplet of this invoice; null when the setting is off or no couplet is at hand.</summary>
        private static string[] BeitOf(long invoiceId)
        {
            if (!clsOption.PrintHafezBeitOnInvoice || Beits.Count == 0) return null;
            return Beits[(int)(Math.Abs(invoiceId % Beits.Count))];
        }

        /// <summary>Hemistich 1 or 2 of the invoice's couplet, or an empty string.</summary>
        public static string BeitField(long invoiceId, int hemistich)
        {
            string[] beit = BeitOf(invoiceId);
            return beit == null || hemistich < 1 || hemistich > 2 ? "" : beit[hemistich - 1];
        }

        /// <summary>The invoice footer message, with the invoice's couplet on a line under it when the setting is on.</summary>
        public static string FooterWithBeit(long invoiceId)
        {
            string footer = clsOption.InvoiceFooterMessage ?? "";
            string[] beit = BeitOf(invoiceId);
            if (beit == null) return footer;
            return (footer.Length > 0 ? footer + Environment.NewLine : "") + beit[0] + "  /  " + beit[1];
        }
    }
}
