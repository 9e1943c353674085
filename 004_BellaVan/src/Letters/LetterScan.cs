/*
 * Gets an image of a signed letter form, either from a scanner through the Windows Image
 * Acquisition dialog invoked by late-bound COM calls, or from an image file the user picks. Both
 * paths end in Compact, which shrinks the image and re-encodes it as JPEG bytes. Scan writes the
 * scanner's output to a uniquely named temporary file, compacts it, then releases the COM objects
 * and deletes the file. Failures and cancellations are reported to the user in a message box and
 * return null rather than throwing. IsLandscape works on the bytes Compact produces.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan.Letters
{
    /// <summary>
    /// اسکن فرم امضا شده با اسکنر متصل به رایانه (WIA، از طریق COM زمان اجرا) یا خواندن فایل تصویری.
    /// درایور اسکنر روی هر دستگاه باید نصب باشد؛ اگر نباشد یا امکان اتصال نباشد، کاربر فایل تصویر آماده می‌کند.
    /// </summary>
    static class LetterScan
    {
        private const int DeviceScanner = 1;
        private const int IntentColor = 1;
        private const int BiasMaximizeQuality = 0x00020000;
        private const string FormatJpeg = "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}";

        /// <summary>
        /// پنجره اسکن WIA را نشان می‌دهد و تصویر اسکن شده را به صورت JPEG فشرده برمی‌گرداند؛ در صورت انصراف یا خطا null.
        /// </summary>
        public static byte[] Scan(IWin32Window owner, string title)
        {
            var wiaType = WiaAutomation.WiaCommonDialog.Find();
            if (wiaType == null)
            {
                AppMessageBox.Show(owner, "سرویس اسکن ویندوز (WIA) روی این رایانه نیست؛ فرم را با برنامه اسکنر ذخیره کنید و از «تصویر از فایل» بگذارید.",
                    title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }

            // A new GUID per call keeps simultaneous scans from overwriting each other's temporary
            // file.
            var tempFile = Path.Combine(Path.GetTempPath(), "ihesab-scan-" + Guid.NewGuid().ToString("N") + ".jpg");
            object wia = null, image = null;
            try
            {
                wia = Activator.CreateInstance(wiaType);
                // The trailing flags are the dialog's always-select-device, use-common-UI and
                // cancel-error options; with cancel-error false, cancelling yields null instead of
                // an exception.
                image = wiaType.InvokeMember("ShowAcquireImage", BindingFlags.InvokeMethod, null, wia,
                    new object[] { DeviceScanner, IntentColor, BiasMaximizeQuality, FormatJpeg, false, true, false });
                if (image == null) return null;      // کاربر انصراف داد
                image.GetType().InvokeMember("SaveFile", BindingFlags.InvokeMethod, null, image, new object[] { tempFile });
                return Compact(tempFile);
            }
            catch (Exception x)
            {
                // خطاهای WIA با توضیح فارسی نشان داده می‌شوند؛ سایر خطاها با متن خودشان نمایش و ثبت می‌شوند.
                var inner = x as COMException ?? x.InnerException as COMException;
                var why = inner != null ? Explain(inner.ErrorCode) : x.Message;
                // Only non-COM failures are logged; scanner errors are shown to the user but not
                // written to the error log.
                if (inner == null) clsErrorLog.Write(x, "اسکن تصویر فرم نامه");
                AppMessageBox.Show(owner, "اسکن انجام نشد:\n" + why, title,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            finally
            {
                // The image object is released before the dialog object that produced it.
                if (image != null && Marshal.IsComObject(image)) Marshal.ReleaseComObject(image);
                if (wia != null && Marshal.IsComObject(wia)) Marshal.ReleaseComObject(wia);
                try { if (File.Exists(tempFile)) File.Delete(tempFile); } catch (IOException) { }
            }
        }

        /// <summary>توضیح کدهای رایج خطای WIA (HRESULT).</summary>
        private static string Explain(int code)
        {
            // ErrorCode is a signed int, so HRESULTs such as 0x80210005 arrive negative; the uint
            // cast lets the hex case labels match them.
            switch ((uint)code)
            {
                case 0x80210002: return "کاغذ در اسکنر گیر کرده است.";
                case 0x80210003: return "کاغذی در سینی اسکنر نیست.";
                case 0x80210005: return "اسکنر خاموش یا جدا شده است.";
                case 0x80210006: return "اسکنر مشغول است؛ کمی بعد دوباره امتحان کنید.";
                case 0x8021000A: return "ارتباط با اسکنر قطع شد.";
                case 0x80210015: return "اسکنری به این رایانه وصل نیست یا درایور آن نصب نشده است.";
            }
            // Unlisted codes fall back to the raw value as eight hex digits, e.g. "0x80210001".
            return "خطای اسکنر (0x" + code.ToString("X8") + ")";
        }

        /// <summary>تصویری که خود امضاکننده (یا پرسنل) از همان فرم فیزیکی امضا شده می‌گیرد، مثل اسکن.</summary>
        public static byte[] FromFile(IWin32Window owner, string title, out string fileName)
        {
            fileName = null;
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "تصویر|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.gif";
                dialog.Title = "تصویر سربرگ یا فرم (اسکن کامل صفحه)";
                if (dialog.ShowDialog(owner) != DialogResult.OK) return null;
                try
                {
                    var image = Compact(dialog.FileName);
                    // fileName is assigned only after Compact succeeds, so a failed read leaves it
                    // null.
                    fileName = Path.GetFileNameWithoutExtension(dialog.FileName);
                    return image;
                }
                catch (Exception x)
                {
                    AppMessageBox.Show(owner, "تصویر خوانده نشد:\n" + x.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return null;
                }
            }
        }

        public static byte[] Compact(string path)
        {
            // Image.FromFile keeps the file locked until disposed; the using releases it before
            // Scan's finally block deletes the temporary file.
            using (var image = Image.FromFile(path))
            {
                // ضلع بلندتر تصویر حداکثر 2480 پیکسل می‌شود
                const int maxSide = 2480;
                // The ratio is capped at 1, so images are only shrunk, never enlarged. A 4960×3508
                // scan gives 2480/4960 = 0.5, so 2480×1754; a 1000×800 image keeps ratio 1 and its
                // size.
                var ratio = Math.Min(1f, (float)maxSide / Math.Max(image.Width, image.Height));
                // Max(1, …) keeps a very thin image from truncating to a zero dimension, which
                // Bitmap would reject.
                var width = Math.Max(1, (int)(image.Width * ratio));
                var height = Math.Max(1, (int)(image.Height * ratio));

                using (var resized = new Bitmap(width, height))
                {
                    using (var graphics = Graphics.FromImage(resized))
                    {
                        // JPEG has no transparency, so the canvas is filled white first;
                        // transparent areas of PNG or GIF sources come out white.
                        graphics.Clear(Color.White);
                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        graphics.DrawImage(image, 0, 0, width, height);
                    }

                    // First throws if the system has no JPEG encoder; callers catch that as a
                    // general failure.
                    var encoder = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    using (var parameters = new EncoderParameters(1))
                    using (var stream = new MemoryStream())
                    {
                        // Quality takes a long value, hence 88L.
                        parameters.Param[0] = new EncoderParameter(Encoder.Quality, 88L);
                        resized.Save(stream, encoder, parameters);
                        return stream.ToArray();
                    }
                }
            }
        }

        public static bool IsLandscape(byte[] image)
        {
            using (var stream = new MemoryStream(image))
            using (var bitmap = Image.FromStream(stream))
                return bitmap.Width > bitmap.Height * 1.1;
        }
    }
}
