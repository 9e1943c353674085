/*
 * Detects the WebView2 runtime, checks for Windows 10 or later, and installs the runtime silently
 * on a worker thread. InstallAttempted is static and set at the start of InstallAsync, so callers
 * can limit themselves to one attempt per process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;

namespace BellaVan
{
    /// <summary>
    /// بررسی و نصب WebView2 Runtime؛ اگر نصب نبود، یک بار نصب می‌شود
    /// </summary>
    internal static class WebView2Runtime
    {
        private const string BootstrapperName = "MicrosoftEdgeWebview2Setup.exe";

        private const string BootstrapperUrl = "https://go.microsoft.com/fwlink/p/?LinkId=2124703";

        private const int InstallTimeoutMs = 10 * 60 * 1000;

        public static bool InstallAttempted { get; private set; }

        public static bool IsInstalled()
        {
            try
            {
                // Any non-empty version string counts as installed. If the lookup throws, which it
                // does when no runtime is found, the runtime is treated as not installed.
                return !string.IsNullOrEmpty(
                    CoreWebView2Environment.GetAvailableBrowserVersionString(null, null));
            }
            catch (Exception)
            {
                return false;
            }
        }

        //— نسخهٔ ویندوز: نصب فقط روی ویندوز 10/11 معنی دارد
        public static bool IsSupportedOs()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    object value = key == null ? null : key.GetValue("CurrentMajorVersionNumber");
                    // This major-version value exists only from Windows 10 on, so a missing key or
                    // value yields false.
                    return value is int && (int)value >= 10;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static Task<bool> InstallAsync()
        {
            InstallAttempted = true;
            // Installation blocks on a download and a process wait, so it runs off the UI thread.
            return Task.Run(() => Install());
        }

        private static bool Install()
        {
            try
            {
                //— اگر نصب‌کننده در پوشهٔ Redist کنار EXE موجود باشد بدون
                //— دانلود از آن نصب می‌شود
                string path = Path.Combine(Application.StartupPath, "Redist", BootstrapperName);
                // Otherwise the bootstrapper is downloaded to the temp folder, with TLS 1.2 added
                // to the allowed protocols first.
                if (!File.Exists(path))
                {
                    path = Path.Combine(Path.GetTempPath(), BootstrapperName);
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(BootstrapperUrl, path);
                    }
                }

                ProcessStartInfo info = new ProcessStartInfo(path, "/silent /install");
                info.UseShellExecute = false;
                info.CreateNoWindow = true;

                using (Process process = Process.Start(info))
                {
                    // Gives up after 10 minutes. Success is judged by re-checking IsInstalled, not
                    // by the installer's exit code.
                    if (!process.WaitForExit(InstallTimeoutMs))
                        return false;
                }

                return IsInstalled();
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as false.
                clsErrorLog.Write(ex, "WebView2Runtime.Install");
                return false;
            }
        }
    }
}
