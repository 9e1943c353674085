using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;

namespace BellaVan.Classes
{
    /// <summary>
    /// License lines for the tariff modules.
    ///
    /// <para>Each line carries its own user cap and its own expiry. The lines are
    /// stored in the registry beside the main serial and are validated against
    /// that serial and this machine.</para>
    /// </summary>
    internal static class clsModuleLicense
    {
        /// <summary>Tests force enforcement; production enforces always.</summary>
        internal static bool ForceEnforce;
        internal static bool Enforced { get { return true; } }

        /// <summary>Registry location of the module serial lines (per Windows user,
        /// like the main serial). Kept separate from the main license.</summary>
        internal static string RegistryPath = @"Software\NorroraSetting\SoftLock\Modules";

        /// <summary>Injection points for the end-to-end test.</summary>
        internal static Func<string> SerialProvider;
        /// <summary>
        /// When set, these replace the stored main serial and the hardware-derived digits. Licensed
        /// also skips the main-license check when SerialProvider is set.
        /// </summary>
        internal static Func<string> MachineProvider;

        /// <summary>
        /// Users and End are filled for Valid and Expired. For None and Invalid they stay 0 and
        /// default.
        /// </summary>
        public sealed class Info
        {
            public ModuleLicenseStatus Status;
            public int Users;
            public DateTime End;
        }

        /// <summary>How many documents a module may register while still in trial state
        /// (no valid license line).</summary>
        public const int TrialLimit = 10;

        /// <summary>
        /// Used in user-facing messages. The default branch covers Appointment and any other value.
        /// </summary>
        public static string Title(LicenseModule module)
        {
            switch (module)
            {
                case LicenseModule.Api: return "API عمومی";
                case LicenseModule.Installment: return "امور اقساط";
                default: return "نوبت‌دهی";
            }
        }

        /// <summary>The application access-log key for a module. API is
        /// server-to-server, so it has none.</summary>
        public static string AccessKey(LicenseModule module)
        {
            switch (module)
            {
                case LicenseModule.Api: return "";   // server-to-server, no app menu
                case LicenseModule.Installment: return "inv.installment.open";
                default: return "appt.open";
            }
        }

        /// <summary>
        /// These are the registry value names. Renaming one orphans keys already stored under the
        /// old name.
        /// </summary>
        private static string ValueName(LicenseModule module)
        {
            switch (module)
            {
                case LicenseModule.Api: return "Api";
                case LicenseModule.Installment: return "Installment";
                default: return "Appointment";
            }
        }

        private static string Serial()
        {
            if (SerialProvider != null) return SerialProvider();
            string serial, key, name;
            clsSoftLock.ReadStored(out serial, out key, out name);
            return serial;
        }

        private static string Machine()
        {
            return MachineProvider == null ? clsSoftLock.MachineDigits() : MachineProvider();
        }

        // ---------------------------------------------------------------
        // Read
        // ---------------------------------------------------------------

        public static Info Read(LicenseModule module)
        {
            Info info = new Info { Status = ModuleLicenseStatus.None };

            string key = Stored(module);
            // A missing or unreadable line is None, not Invalid.
            if (key.Length == 0) return info;

            string serial = Serial();

            LicenseModule decodedModule;
            int users;
            DateTime end;
            // Invalid covers three cases: no main serial, a failed check against this serial and
            // machine, or a line that decodes to a different module. A key under the wrong value
            // name therefore never unlocks another module.
            if (string.IsNullOrWhiteSpace(serial) ||
                !clsLicenseKey.TryValidateModule(serial, Machine(), key,
                    out decodedModule, out users, out end) || decodedModule != module)
            {
                info.Status = ModuleLicenseStatus.Invalid;
                return info;
            }

            info.Users = users;
            info.End = end;
            // Only the dates are compared, so a line ending today is still Valid. Expired still
            // carries Users and End.
            info.Status = end.Date >= DateTime.UtcNow.Date
                ? ModuleLicenseStatus.Valid
                : ModuleLicenseStatus.Expired;
            return info;
        }

        private static string Stored(LicenseModule module)
        {
            try
            {
                // A missing subkey, a missing value or a non-string value all read as empty.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
                    return (key == null ? "" : key.GetValue(ValueName(module), "") as string ?? "").Trim();
            }
            catch { return ""; }
        }

        /// <summary>Validates and, if accepted and not expired, stores a module key.</summary>
        public static ModuleLicenseStatus Store(string key, out LicenseModule module,
            out int users, out DateTime end)
        {
            module = 0; users = 0; end = default(DateTime);
            string serial = Serial();
            if (string.IsNullOrWhiteSpace(serial) ||
                !clsLicenseKey.TryValidateModule(serial, Machine(), key, out module, out users, out end))
                return ModuleLicenseStatus.Invalid;

            // An expired key is refused before anything is written, so it never overwrites a line
            // already stored.
            if (end.Date < DateTime.UtcNow.Date) return ModuleLicenseStatus.Expired;

            // The value name comes from the module the key decodes to, not from anything the
            // caller chose.
            using (RegistryKey reg = Registry.CurrentUser.CreateSubKey(RegistryPath))
                reg.SetValue(ValueName(module), key.Trim());
            return ModuleLicenseStatus.Valid;
        }

        public static void Clear(LicenseModule module)
        {
            try
            {
                // DeleteValue with false does not throw when the value is absent.
                using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(RegistryPath, true))
                    if (reg != null) reg.DeleteValue(ValueName(module), false);
            }
            catch { }
        }

        /// <summary>Applies the module keys returned alongside the main key by the online
        /// activation. An empty or unusable key changes nothing — it never clears a key the
        /// machine already holds.</summary>
        public static void StoreFromOnline(SoftLockOnlineResult result)
        {
            // Only these two keys are applied. Each has its own try, so a failure on one still
            // lets the other be stored.
            string[] keys = { result.InstallmentKey, result.ApptKey };
            foreach (string key in keys)
            {
                if (string.IsNullOrWhiteSpace(key)) continue;
                try { LicenseModule module; int users; DateTime end; Store(key, out module, out users, out end); }
                catch { }
            }
        }

        // ---------------------------------------------------------------
        // Enforcement helpers
        // ---------------------------------------------------------------

        /// <summary>Whether the module is genuinely licensed (valid key for this
        /// serial/machine, not expired). Before the main license is active this is
        /// false, which keeps the module locked.</summary>
        public static bool Licensed(LicenseModule module)
        {
            if (!Enforced) return true;
            // Under test (SerialProvider set) the main-license state is not consulted.
            if (SerialProvider == null && !clsSoftLock.Active) return false;
            return Read(module).Status == ModuleLicenseStatus.Valid;
        }

        /// <summary>Number of users the current license allows simultaneously
        /// (0 when not licensed or not enforced).</summary>
        public static int Users(LicenseModule module)
        {
            if (!Enforced) return 0;
            Info info = Read(module);
            // An expired or invalid line gives 0, which OnLogin treats as no seat counting for the
            // module.
            return info.Status == ModuleLicenseStatus.Valid ? info.Users : 0;
        }

        /// <summary>Whether the module may run in this session: unlicensed modules run
        /// under the trial limit, licensed ones need a held seat.</summary>
        public static bool Allowed(LicenseModule module)
        {
            // Unlicensed modules pass here. The trial cap is applied separately through
            // TrialBlock.
            if (!Licensed(module)) return true;
            return clsModuleSeats.Holds(module);
        }

        // ---------------------------------------------------------------
        // Trial limit
        // ---------------------------------------------------------------

        /// <summary>Documents the module has registered, counted over the current book
        /// and every other book in the database list.</summary>
        public static int TrialUsed(LicenseModule module)
        {
            // Any failure, including building the connection, reports 0 used, which leaves the
            // trial open.
            try
            {
                string connection = clsNetworkDb.BuildConnectionString(
                    clsPublic.ServerName, clsPublic.CurrentDBName,
                    clsPublic.DBUserName, clsPublic.DBPassword, false);

                // Every book of this company counts toward one limit.
                List<string> otherBooks = new List<string>();
                // The current book is left out here because the overload always counts it first.
                // Names are compared case-insensitively.
                if (clsPublic.ListeDatabase != null)
                    otherBooks = clsPublic.ListeDatabase.Select(b => b.DataBaseName)
                        .Where(n => !string.Equals(n, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase))
                        .ToList();

                return TrialUsed(module, connection, otherBooks);
            }
            catch { return 0; }
        }

        internal static int TrialUsed(LicenseModule module, string connection, IEnumerable<string> otherBooks)
        {
            // Installment counts plans and every other module counts bookings. Only Appointment
            // filters to rows with PrevBookingID = 0.
            string table = module == LicenseModule.Installment ? "dbo.TblInstallmentPlan" : "dbo.TblApptBooking";
            string where = module == LicenseModule.Appointment ? " WHERE PrevBookingID = 0" : "";

            // The counts run outside any ambient transaction.
            int used = 0;
            try
            {
                // Suppress keeps these connections out of a caller's ambient transaction, so the
                // counts neither enlist in it nor depend on its outcome.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                {
                    used += CountRows(connection, "", table, where);
                    // Other books are read by three-part names over the same connection. A name
                    // like a]b becomes [a]]b].
                    if (otherBooks != null)
                        foreach (string book in otherBooks)
                            used += CountRows(connection, "[" + book.Replace("]", "]]") + "].", table, where);
                }
            }
            catch { }
            return used;
        }

        private static int CountRows(string connection, string bookPrefix, string table, string where)
        {
            // A failure on one book counts that book as zero and the loop goes on.
            try
            {
                // With a prefix this reads like [Book2].dbo.TblApptBooking; the empty prefix
                // targets the connection's own database. Quotes are doubled because the name sits
                // in an N'' literal for OBJECT_ID. NOLOCK lets the count run without waiting on
                // writers' locks and may include uncommitted rows.
                string full = bookPrefix + table;
                // A source table can be absent; a missing table counts as zero.
                string sql = "IF OBJECT_ID(N'" + full.Replace("'", "''") + "', N'U') IS NULL SELECT 0 ELSE SELECT COUNT(*) FROM "
                    + full + " WITH (NOLOCK)" + where;
                using (SqlConnection cnn = new SqlConnection(connection))
                using (SqlCommand command = new SqlCommand(sql, cnn))
                {
                    // The timeout reuses TrialLimit, so it is 10 seconds.
                    command.CommandTimeout = TrialLimit;
                    cnn.Open();
                    return Convert.ToInt32(command.ExecuteScalar());
                }
            }
            catch { return 0; }
        }

        /// <summary>Documents left in the trial state (unlimited when licensed for the module).</summary>
        public static int TrialRemaining(LicenseModule module)
        {
            // Example: 7 used leaves 3, and 12 used gives max(0, -2) = 0.
            return Licensed(module) ? int.MaxValue : Math.Max(0, TrialLimit - TrialUsed(module));
        }

        /// <summary>Block text when the registration may not proceed — null when it may.</summary>
        public static string TrialBlock(LicenseModule module)
        {
            if (Licensed(module)) return null;
            // With 9 used the next document is allowed; with 10 it is refused.
            if (TrialUsed(module) < TrialLimit) return null;
            return TrialBlockMessage(module);
        }

        internal static string TrialBlockMessage(LicenseModule module)
        {
            return "ماژول «" + Title(module) + "» در حالت آزمایشی است و سقف "
                + clsDigits.Convert(TrialLimit.ToString()) + " سند آن پر شده؛ ثبت سند تازه ممکن نیست."
                + "\n\nبرای ادامه، «کد فعال‌سازی ماژول» را از پشتیبانی بگیرید و در تنظیمات ← ماژول‌ها وارد کنید"
                + " (یا «دریافت از سرور» را بزنید).";
        }

    }
}
