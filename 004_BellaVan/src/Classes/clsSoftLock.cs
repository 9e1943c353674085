using Microsoft.Win32;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Management;
using System.Security.Cryptography;

namespace BellaVan.Classes
{
    /// <summary>
    /// Software activation bound to this machine's hardware serial.
    ///
    /// The key is validated against the serial and the machine digits derived
    /// from <see cref="HardwareSerial"/>; a valid key loads the user count,
    /// the support window and the enabled features.
    /// </summary>
    internal static class clsSoftLock
    {
        /// <summary>Settings location, same root as the rest of the program.</summary>
        private const string RegistryPath = @"Software\NorroraSetting\SoftLock";

        /// <summary>Support/activation window in days.</summary>
        private const int SupportDays = 366;

        /// <summary>Access is blocked once the window lapses, with no grace.</summary>
        public const bool BlockWhenExpired = true;

        /// <summary>The license activation and support service. An administrative
        /// setting overrides it for a mirror or a second host.</summary>
        public const string DefaultServerUrl = "https://license.example";

        /// <summary>Activation state after the last <see cref="Load"/>/<see cref="Activate"/>.</summary>
        public static bool Active { get; private set; }

        /// <summary>User count the active key allows.</summary>
        public static int Users { get; private set; }

        /// <summary>Last day support is honoured.</summary>
        public static DateTime SupportEnd { get; private set; }

        /// <summary>Which modules the active key grants.</summary>
        public static LicenseFeatures Features { get; private set; }

        /// <summary>
        /// Filled on the first read and reused afterwards.
        /// </summary>
        private static string hardwareSerial;

        /// <summary>Hardware serial read once per process.</summary>
        public static string HardwareSerial
        {
            get { return hardwareSerial ?? (hardwareSerial = ReadHardwareSerial()); }
        }

        /// <summary>Placeholder/generic strings — firmware stub answers where no real
        /// serial exists.</summary>
        private static readonly string[] Placeholders =
        {
            "to be filled by o.e.m.", "to be filled by oem", "default string", "none",
            "n/a", "na", "unknown", "not specified", "not applicable", "system serial number",
            "base board serial number", "serial number", "chassis serial number", "0", "00000000",
            "123456789", "1234567890", "o.e.m.", "oem", "invalid"
        };

        /// <summary>True when <paramref name="value"/> looks like a real machine serial:
        /// rejects empties, values shorter than four characters, the known OEM firmware
        /// stub strings, and values made of a single repeated character.</summary>
        private static bool IsRealSerial(string value)
        {
            // Examples: "abc" is too short, "AAAA" is one repeated character, and "To Be Filled By
            // O.E.M." matches after lowercasing. "ab12" passes.
            if (string.IsNullOrWhiteSpace(value)) return false;
            string v = value.Trim();
            if (v.Length < 4) return false;
            // The placeholder entries are lower case, so the trimmed value is lowered before the
            // lookup.
            if (Array.IndexOf(Placeholders, v.ToLowerInvariant()) >= 0) return false;
            // "00000000" / "XXXXXXXXXXXXXXXXX" / "aaaaaaaaaaaa"
            return v.Distinct().Count() > 1;
        }

        /// <summary>First usable value of a single query.</summary>
        private static string QueryFirst(string query, string property)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                using (ManagementObjectCollection items = searcher.Get())
                {
                    // Instances are tried in order. The first acceptable value wins and is
                    // returned untrimmed.
                    foreach (ManagementBaseObject item in items)
                    {
                        object value = item[property];
                        if (value != null && IsRealSerial(value.ToString())) return value.ToString();
                    }
                }
            }
            catch
            {
                // Fall through: other sources can still carry a usable serial.
            }
            return null;
        }

        /// <summary>
        /// A firmware serial (board, BIOS, then fixed disk) when there is one, else the
        /// product UUID, else the computer name.
        /// </summary>
        private static string ReadHardwareSerial()
        {
            // The result feeds MachineDigits and so every key check. Changing this order or the
            // filtering can change the digits on a machine that already holds keys.
            string[][] preferred =
            {
                new[] { "SELECT SerialNumber FROM Win32_BaseBoard", "SerialNumber" },
                new[] { "SELECT SerialNumber FROM Win32_BIOS", "SerialNumber" },
                new[] { "SELECT SerialNumber FROM Win32_DiskDrive WHERE MediaType = 'Fixed hard disk media'", "SerialNumber" }
            };

            foreach (string[] query in preferred)
            {
                string value = QueryFirst(query[0], query[1]);
                if (IsRealSerial(value)) return value.Trim();
            }

            // The UUID only has to be non-blank; it is not checked against the placeholder list.
            string productUuid = QueryFirst("SELECT UUID FROM Win32_ComputerSystemProduct", "UUID");
            if (!string.IsNullOrWhiteSpace(productUuid)) return productUuid.Trim();

            // A computer name as the last resort means renaming the machine changes the derived
            // digits.
            return Environment.MachineName;
        }

        /// <summary>Machine digits derived from the hardware serial.</summary>
        public static string MachineDigits()
        {
            return clsLicenseKey.MachineDigits(HardwareSerial);
        }

        /// <summary>The machine code to display, derived from the machine digits.</summary>
        public static string MachineCode()
        {
            return clsLicenseKey.MachineCode(MachineDigits());
        }

        /// <summary>Normalizes the digits of user input.</summary>
        public static string NormalizeDigits(string input)
        {
            return clsLicenseKey.NormalizeDigits(input);
        }

        /// <summary>Server base URL (no trailing slash). Registry
        /// <c>Software\NorroraSetting\SoftLock\ServerUrl</c> overrides
        /// <see cref="DefaultServerUrl"/>; unset leaves the default in effect.</summary>
        public static string ServerUrl
        {
            get
            {
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
                    {
                        string url = key == null ? null : key.GetValue("ServerUrl", "") as string;
                        // A stored value ending in '/' comes back without it. A blank or missing
                        // value falls back to the default.
                        if (!string.IsNullOrWhiteSpace(url))
                            return url.Trim().TrimEnd('/');
                    }
                }
                catch { }
                return DefaultServerUrl;
            }
        }

        /// <summary>Validates the stored key and, when valid, loads its support window
        /// into the static state. Does not persist anything.</summary>
        public static SoftLockStatus Load()
        {
            string serial, activationKey, customerName;
            ReadStored(out serial, out activationKey, out customerName);
            // No stored serial means no activation, and no validation is attempted.
            if (serial.Length == 0) return SoftLockStatus.None;
            return Apply(serial, activationKey, customerName);
        }

        /// <summary>Raw activation fields as stored in the registry; empties when unset.</summary>
        public static void ReadStored(out string serial, out string activationKey, out string customerName)
        {
            // All three start empty so every path leaves them non-null.
            serial = activationKey = customerName = "";
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
                {
                    if (key == null) return;
                    serial = key.GetValue("Serial", "").ToString();
                    activationKey = key.GetValue("Key", "").ToString();
                    customerName = key.GetValue("Name", "").ToString();
                }
            }
            catch
            {
                // Any error resets all three rather than leaving a partial read.
                serial = activationKey = customerName = "";
            }
        }

        /// <summary>Validates, and — only on success — persists key, name and
        /// serial, and syncs the values the rest of the application reads.</summary>
        /// <remarks>
        /// The values are mapped onto the legacy fields: PrinterName is the
        /// customer name, PrinterDateOfService is the start of the support window.
        /// </remarks>
        public static SoftLockStatus Activate(string serial, string activationKey, string customerName)
        {
            // Apply loads the static state before anything is written. The registry is written
            // only for a Valid result.
            SoftLockStatus status = Apply(serial, activationKey, customerName);
            if (status != SoftLockStatus.Valid) return status;

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
            {
                key.SetValue("Serial", serial.Trim());
                key.SetValue("Key", activationKey.Trim());
                key.SetValue("Name", (customerName ?? "").Trim());
            }
            return status;
        }

        private static SoftLockStatus Apply(string serial, string activationKey, string customerName)
        {
            int users;
            DateTime supportEnd;
            LicenseFeatures features;
            if (!clsLicenseKey.TryValidate(serial, MachineDigits(), activationKey, out users, out supportEnd, out features))
                return SoftLockStatus.Invalid;

            // SupportEnd is set even for an expired key, so the lapsed date can be read. Active,
            // Users and Features stay untouched in that case.
            SupportEnd = supportEnd;
            // Only the dates are compared, so a window ending today is still valid.
            if (supportEnd.Date < DateTime.UtcNow.Date) return SoftLockStatus.Expired;

            Active = true;
            Users = users;
            Features = features;

            // clsModuleSeats reads PrinterIndexMain as the seat serial.
            clsPrinterProperty.PrinterIndexMain = serial.Trim();
            clsPrinterProperty.PrinterPackType = users.ToString();
            clsPrinterProperty.PrinterName = (customerName ?? "").Trim();
            // The start is the end minus SupportDays, so an end 366 days after a start maps back
            // to that start. ToShortDateString uses the current culture's format.
            clsPrinterProperty.PrinterDateOfService = supportEnd.AddDays(-SupportDays).ToShortDateString();
            return SoftLockStatus.Valid;
        }
    }

    // -----------------------------------------------------------------------
    // Online activation / renewal
    // -----------------------------------------------------------------------

    /// <summary>Outcome of the online activation.</summary>
    internal sealed class SoftLockOnlineResult
    {
        public bool Ok;
        public string Code = "";
        public string Message = "";
        public string Key = "";
        public int Users;
        public string Customer = "";
        public string StartDate = "";
        public string EndDate = "";
        /// <summary>Tariff-module keys, empty unless bought.</summary>
        public string InstallmentKey = "";
        /// <summary>
        /// StoreFromOnline reads InstallmentKey and ApptKey; a blank one leaves the stored line
        /// unchanged.
        /// </summary>
        public string ApptKey = "";
    }
}
