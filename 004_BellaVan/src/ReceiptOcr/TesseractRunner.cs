using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace BellaVan.ReceiptOcr
{
    /// <summary>یک واژه‌ی خروجی TSV تسرکت با کادرش در مختصات تصویر.</summary>
    internal sealed class TessWord
    {
        public int Left, Top, Width, Height;
        /// <summary>۰ تا ۱۰۰.</summary>
        public float Conf;
        public string Text = "";
    }

    /// <summary>
    /// اجرای برنامه‌ی Tesseract (فارسی و انگلیسی) روی یک تصویر و خواندن واژه‌ها از خروجی TSV.
    /// Exe خالی یعنی tesseract روی PATH؛ Data خالی یعنی tessdata پیش‌فرض خود برنامه.
    /// </summary>
    internal sealed class TesseractRunner
    {
        public string Exe;
        public string Data;
        public string Languages = "fas+eng";
        /// <summary>بیشترین زمان یک اجرا (میلی‌ثانیه).</summary>
        public int TimeoutMs = 60000;

        private bool? ready;
        private string readyFor;

        private string Program
        {
            get { return string.IsNullOrWhiteSpace(Exe) ? "tesseract" : Exe; }
        }

        /// <summary>برنامه اجرا می‌شود و زبان‌ها را دارد؟ (یک بار برای هر مسیر آزموده می‌شود)</summary>
        public bool Ready
        {
            get
            {
                string key = Program + "|" + Data + "|" + Languages;
                if (ready.HasValue && readyFor == key) return ready.Value;
                readyFor = key;
                ready = Probe();
                return ready.Value;
            }
        }

        private bool Probe()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(Exe) && Path.IsPathRooted(Exe) && !File.Exists(Exe)) return false;
                string output;
                if (Run("--list-langs" + DataArgument(), out output) != 0) return false;
                foreach (string lang in Languages.Split('+'))
                    if (!HasLine(output, lang)) return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool HasLine(string text, string value)
        {
            foreach (string line in text.Split('\n'))
                if (line.Trim() == value) return true;
            return false;
        }

        private string DataArgument()
        {
            return string.IsNullOrWhiteSpace(Data) ? "" : " --tessdata-dir " + Quote(Data);
        }

        /// <summary>واژه‌های تصویر با چیدمان صفحه‌ی <paramref name="psm"/> (۴: ستون با سطرهای ناهم‌اندازه).</summary>
        public List<TessWord> Read(Bitmap image, int psm)
        {
            string file = Path.Combine(Path.GetTempPath(), "receipt-ocr-" + Guid.NewGuid().ToString("N") + ".png");
            try
            {
                image.Save(file, ImageFormat.Png);
                string output;
                string args = Quote(file) + " stdout -l " + Languages + " --psm " + psm.ToString(CultureInfo.InvariantCulture)
                    + DataArgument() + " tsv";
                int code = Run(args, out output);
                if (code != 0) throw new InvalidOperationException("Tesseract exit code " + code);
                return ParseTsv(output);
            }
            finally
            {
                try { if (File.Exists(file)) File.Delete(file); } catch (IOException) { }
            }
        }

        /// <summary>
        /// ستون‌های TSV: level page_num block_num par_num line_num word_num left top width height conf text.
        /// فقط ردیف‌های واژه (level 5) با متن برداشته می‌شوند.
        /// </summary>
        internal static List<TessWord> ParseTsv(string tsv)
        {
            var words = new List<TessWord>();
            foreach (string raw in tsv.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                var p = line.Split('\t');
                if (p.Length < 12 || p[0] != "5") continue;
                string text = p[11].Trim();
                if (text.Length == 0) continue;
                int left, top, width, height;
                float conf;
                if (!int.TryParse(p[6], NumberStyles.Integer, CultureInfo.InvariantCulture, out left)
                    || !int.TryParse(p[7], NumberStyles.Integer, CultureInfo.InvariantCulture, out top)
                    || !int.TryParse(p[8], NumberStyles.Integer, CultureInfo.InvariantCulture, out width)
                    || !int.TryParse(p[9], NumberStyles.Integer, CultureInfo.InvariantCulture, out height)) continue;
                if (!float.TryParse(p[10], NumberStyles.Float, CultureInfo.InvariantCulture, out conf)) conf = 0;
                words.Add(new TessWord { Left = left, Top = top, Width = width, Height = height, Conf = Math.Max(0, conf), Text = text });
            }
            return words;
        }

        private int Run(string arguments, out string output)
        {
            var info = new ProcessStartInfo(Program, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };
            // Tesseract's own thread pool fights ours when several pages are read at once.
            info.EnvironmentVariables["OMP_THREAD_LIMIT"] = "1";
            using (var p = Process.Start(info))
            {
                var err = p.StandardError.ReadToEndAsync();
                string text = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(TimeoutMs))
                {
                    try { p.Kill(); } catch (InvalidOperationException) { }
                    throw new TimeoutException("Tesseract did not finish in time");
                }
                // --list-langs writes to stdout on new versions and stderr on old ones.
                output = text + "\n" + err.Result;
                return p.ExitCode;
            }
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\"", "\\\"") + "\"";
        }
    }
}
