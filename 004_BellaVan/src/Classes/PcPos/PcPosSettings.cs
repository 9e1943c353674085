/*
 * Stores, per user, whether the card-terminal integration is on and which terminal each bank
 * account uses, in a line-based UTF-8 text file. Load replaces the in-memory state with the file's
 * contents, and Save writes the whole state back. Changes made to Links are lost if Load runs
 * before Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BellaVan.Classes.PcPos
{
    // A bank account of this organisation and the card terminal that settles sales on it.
    public class PcPosLink
    {
        public int BankId { get; set; }
        public string ProviderKey { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string ComPort { get; set; }   // the terminal's serial port as the PC names it, e.g. "COM3"
    }

    // The PcPos integration of one user (%APPDATA%\NorveRex\PcPos.ini): the switch and one
    // link per linked bank account.
    internal static class PcPosSettings
    {
        public static bool Enabled { get; set; }
        public static List<PcPosLink> Links = new List<PcPosLink>();

        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NorveRex", "PcPos.ini");

        public static PcPosLink ForBank(int bankId) => Links.FirstOrDefault(l => l.BankId == bankId);

        public static void Load()
        {
            // Reset first, so a missing or unreadable file leaves the integration off with no
            // links.
            Enabled = false;
            Links = new List<PcPosLink>();
            try
            {
                if (!File.Exists(FilePath)) return;
                foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    // Any value not ending in "=1" turns the integration off.
                    if (line.StartsWith("Enabled=")) Enabled = line.EndsWith("=1");
                    else if (line.StartsWith("Link="))
                    {
                        var part = line.Substring(5).Split('|');
                        if (part.Length >= 5 && int.TryParse(part[0], out var bankId))
                        {
                            // An unparsable port is stored as 0.
                            int.TryParse(part[3], out var port);
                            Links.Add(new PcPosLink
                            {
                                BankId = bankId,
                                ProviderKey = part[1],
                                Host = part[2],
                                Port = port,
                                ComPort = part[4],
                            });
                        }
                    }
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        public static void Save()
        {
            // Creates the folder on the first save, because the file cannot be written without it.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var lines = new List<string> { "Enabled=" + (Enabled ? "1" : "0") };
            // Pipes are removed from Host and ComPort so each line splits back into the same
            // fields.
            lines.AddRange(Links.Select(l => $"Link={l.BankId}|{l.ProviderKey}|{(l.Host ?? "").Replace("|", "")}|{l.Port}|{(l.ComPort ?? "").Replace("|", "")}"));
            File.WriteAllLines(FilePath, lines, Encoding.UTF8);
        }
    }
}
