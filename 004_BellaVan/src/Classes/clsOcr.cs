using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace BellaVan
{
    /// <summary>
    /// تنظیمات خواندن متن تصویر: مسیر برنامه‌ی tesseract و پوشه‌ی tessdata، و پوشه‌هایی که مدارک
    /// تازه‌شان خودکار بایگانی می‌شود. در رجیستری کاربر نگه داشته می‌شود.
    /// </summary>
    internal static class clsOcrSettings
    {
        private const string KeyPath = @"Software\NorroraSetting\Ocr";

        /// <summary>A watched folder and the archive title its new files are filed under.</summary>
        public sealed class Watch
        {
            public bool Enabled { get; set; }
            public string Folder { get; set; }
            public long TitleId { get; set; }
        }

        public static string ExePath { get { return Read("Exe"); } }
        public static string DataPath { get { return Read("Data"); } }

        public static List<Watch> Watches()
        {
            try { return JsonConvert.DeserializeObject<List<Watch>>(Read("Watches")) ?? new List<Watch>(); }
            catch (Exception) { return new List<Watch>(); }
        }

        public static void Save(IEnumerable<Watch> watches, string exePath, string dataPath)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue("Watches", JsonConvert.SerializeObject((watches ?? new Watch[0]).ToList()));
                key.SetValue("Exe", exePath ?? "");
                key.SetValue("Data", dataPath ?? "");
            }
        }

        private static string Read(string name)
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(KeyPath))
                    return key == null ? "" : Convert.ToString(key.GetValue(name) ?? "");
            }
            catch (Exception) { return ""; }
        }
    }

    /// <summary>
    /// خواندن متن تصویر با برنامه‌ی Tesseract (زبان فارسی و انگلیسی). مسیر برنامه از تنظیمات،
    /// کنار برنامه، پوشه‌ی نصب معمول آن یا PATH پیدا می‌شود.
    /// </summary>
    internal static class clsOcr
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".webp" };

        public static bool IsImage(string path)
        {
            string ext = Path.GetExtension(path ?? "");
            return ImageExtensions.Contains(ext, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Full path of the tesseract program (tesseract.exe on Windows), or null when it is not found.</summary>
        public static string FindExe()
        {
            var candidates = new List<string> { clsOcrSettings.ExePath };
            string here = AppDomain.CurrentDomain.BaseDirectory;
            candidates.Add(Path.Combine(here, "tesseract", "tesseract.exe"));
            candidates.Add(Path.Combine(here, "tesseract.exe"));
            foreach (var root in new[] { Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) })
                if (!string.IsNullOrEmpty(root)) candidates.Add(Path.Combine(root, "Tesseract-OCR", "tesseract.exe"));
            // As the bank-slip reader runs it: the program on PATH (Debian's tesseract-ocr is /usr/bin/tesseract).
            foreach (var dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator).Where(d => d.Length > 0))
                candidates.AddRange(new[] { Path.Combine(dir, "tesseract"), Path.Combine(dir, "tesseract.exe") });
            return candidates.FirstOrDefault(p => !string.IsNullOrWhiteSpace(p) && File.Exists(p));
        }

        /// <summary>The tessdata folder that holds fas.traineddata, or null.</summary>
        public static string FindData()
        {
            var candidates = new List<string> { clsOcrSettings.DataPath };
            string exe = FindExe();
            if (exe != null)
            {
                string bin = Path.GetDirectoryName(exe) ?? "";
                candidates.Add(Path.Combine(bin, "tessdata"));
                // A Unix install keeps it under share/tesseract-ocr/<version>/tessdata beside bin (Debian: /usr/share/tesseract-ocr/5/tessdata).
                string share = Path.Combine(Path.GetDirectoryName(bin) ?? "", "share", "tesseract-ocr");
                if (Directory.Exists(share)) candidates.AddRange(Directory.GetDirectories(share).Select(d => Path.Combine(d, "tessdata")));
            }
            candidates.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tessdata"));
            return candidates.FirstOrDefault(p => !string.IsNullOrWhiteSpace(p) && File.Exists(Path.Combine(p, "fas.traineddata")));
        }

        /// <summary>Why text cannot be read now, or null when the engine is ready.</summary>
        public static string NotReadyReason()
        {
            if (FindExe() == null) return "برنامه‌ی خواندن متن (tesseract) پیدا نشد.";
            if (FindData() == null) return "فایل زبان فارسی (fas.traineddata) در پوشه‌ی tessdata پیدا نشد.";
            return null;
        }

        /// <summary>
        /// The text of the image. When the first pass (automatic page layout) gives nothing the
        /// caller is looking for, a second pass reads it as one block and the better text is kept.
        /// </summary>
        public static string Read(string imagePath, Func<string, bool> hasCandidate)
        {
            string reason = NotReadyReason();
            if (reason != null) throw new InvalidOperationException(reason);
            string text = Run(imagePath, 3);
            if (hasCandidate == null || hasCandidate(text)) return text;
            string second = Run(imagePath, 6);
            return hasCandidate(second) ? second : text;
        }

        private static string Run(string imagePath, int pageMode)
        {
            var info = new ProcessStartInfo(FindExe(),
                "\"" + imagePath + "\" stdout -l fas+eng --psm " + pageMode + " --tessdata-dir \"" + FindData() + "\"")
            {
                UseShellExecute = false, CreateNoWindow = true,
                RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using (var p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                if (!p.WaitForExit(120000)) { try { p.Kill(); } catch (Exception) { } }
                return output.Trim();
            }
        }
    }
}
