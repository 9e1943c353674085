/*
 * Imports a paper template from a Word file: page size, margins and a picture of the page. Read
 * first copies the source to a temp file. It then tries Word automation through late-bound COM
 * calls, which gives the full first-page image. If that returns nothing and the file is docx or
 * dotx, it parses the zip package instead and builds an image only from header and footer
 * pictures. Both paths store the shorter side as width and the longer as height, with a Landscape
 * flag, and use Note to explain a partial result. Temp files are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace BellaVan.Letters
{
    /// <summary>
    /// خواندن قالب کاغذ از فایل Word: تنظیم صفحه (اندازه و حاشیه‌ها) و تصویر صفحه
    /// (با Word)، یا تصویرهای سرصفحه و پاصفحه از خود فایل docx.
    /// </summary>
    internal static class WordPaper
    {
        // ------------- رندر تصویر صفحه با Word -------------

        // فایل را در Word باز می‌کند، اندازه صفحه و حاشیه‌ها را از PageSetup می‌خواند و
        // صفحه اول را از متافایل EMF به تصویر PNG تبدیل می‌کند.

        private const int Dpi = 200;

        /// <summary>
        /// Returns null with error set when nothing could be read, and can return a result whose
        /// Note explains what was left out. The temp copy keeps the source extension, and the
        /// fallback check uses ext from the source path.
        /// </summary>
        public static WordPaperInfo Read(string path, bool headerOnly, out string error)
        {
            error = null;
            string ext = (Path.GetExtension(path) ?? "").ToLowerInvariant();
            // همیشه یک کپی برای خواندن
            string copy = Path.Combine(Path.GetTempPath(), "IHesab", "Letters",
                Guid.NewGuid().ToString("N").Substring(0, 10) + ext);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                // ReadWrite and Delete sharing lets the copy succeed while another program has the
                // file open for writing.
                using (FileStream src = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (FileStream dst = File.Create(copy)) src.CopyTo(dst);

                WordPaperInfo result = null;
                // Word is tried first. The zip fallback runs only for .docx and .dotx, so other
                // extensions fail when Word gives nothing.
                if (WordBridge.WordInstalled) result = ReadWithWord(copy, headerOnly);
                if (result == null && (ext == ".docx" || ext == ".dotx"))
                {
                    result = ReadDocx(copy);
                    if (result != null)
                        result.Note = WordBridge.WordInstalled
                            ? "Word فایل را باز نکرد؛ فقط اندازه، حاشیه‌ها و تصویرهای سرصفحه و پاصفحه خوانده شد."
                            : "Word روی این کامپیوتر نصب نیست؛ فقط اندازه، حاشیه‌ها و تصویرهای سرصفحه و پاصفحه خوانده شد (متن و خط‌های سربرگ نمی‌آید).";
                }
                // The error text depends on whether Word is installed, so the user is told to
                // install Word or to save the file as docx.
                if (result == null)
                    error = WordBridge.WordInstalled
                        ? "فایل خوانده نشد."
                        : "برای فایل " + ext + " باید Microsoft Word نصب باشد. فایل را در Word با قالب docx ذخیره کنید و دوباره بیاورید.";
                return result;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ورود قالب کاغذ از فایل Word");
                error = "فایل خوانده نشد: " + ex.Message;
                return null;
            }
            finally
            {
                // Cleanup errors are swallowed so they cannot replace the result or the error
                // already set.
                try { if (File.Exists(copy)) File.Delete(copy); } catch { }
            }
        }

        /// <summary>
        /// Call, Get and Set run COM members by name through reflection, so no Word interop types
        /// are needed at compile time.
        /// </summary>
        private static object Call(object target, string name, params object[] args)
        {
            return target.GetType().InvokeMember(name, System.Reflection.BindingFlags.InvokeMethod, null, target, args);
        }

        private static object Get(object target, string name)
        {
            return target.GetType().InvokeMember(name, System.Reflection.BindingFlags.GetProperty, null, target, null);
        }

        private static void Set(object target, string name, object value)
        {
            target.GetType().InvokeMember(name, System.Reflection.BindingFlags.SetProperty, null, target, new[] { value });
        }

        /// <summary>
        /// Converts points (1/72 inch) to millimetres, rounded to 0.1; for example, 595.3 pt * 25.4
        /// / 72 = 210.0 mm.
        /// </summary>
        private static decimal Mm(object points)
        {
            return Math.Round(Convert.ToDecimal(points) * 25.4m / 72m, 1);
        }

        /// <summary>
        /// Returns null if Word cannot be found or the page setup cannot be read. A failure while
        /// making the image only sets Note, and the size and margins are still returned.
        /// </summary>
        private static WordPaperInfo ReadWithWord(string file, bool headerOnly)
        {
            Type type = WordAutomation.WordApplication.Find();
            if (type == null) return null;
            object word = null, document = null;
            string png = Path.ChangeExtension(file, ".png");
            try
            {
                word = Activator.CreateInstance(type);
                Set(word, "Visible", false);
                Set(word, "DisplayAlerts", 0);
                // Opens the temp copy read-only, with no conversion prompt and without adding it
                // to the recent-files list.
                document = Call(Get(word, "Documents"), "Open", file, false, true, false);

                object setup = Get(document, "PageSetup");
                decimal w = Mm(Get(setup, "PageWidth"));
                decimal h = Mm(Get(setup, "PageHeight"));
                // Size is always stored portrait-wise (width ≤ height), and Landscape records the
                // real orientation.
                WordPaperInfo info = new WordPaperInfo
                {
                    WidthMm = Math.Min(w, h) ,
                    HeightMm = Math.Max(w, h),
                    Landscape = w > h,
                    MarginTop = Mm(Get(setup, "TopMargin")),
                    MarginRight = Mm(Get(setup, "RightMargin")),
                    MarginBottom = Mm(Get(setup, "BottomMargin")),
                    MarginLeft = Mm(Get(setup, "LeftMargin"))
                };

                try
                {
                    // When only the letterhead is wanted, the body text is deleted from the copy
                    // before the page is captured. The copy is later closed without saving.
                    if (headerOnly) Call(Get(document, "Content"), "Delete");
                    object windowObj = Get(document, "ActiveWindow");
                    Set(Get(windowObj, "View"), "Type", 3);
                    // Reads the first page of the active pane as Enhanced Metafile bytes.
                    byte[] bits = (byte[])Get(Call(Get(Get(windowObj, "ActivePane"), "Pages"), "Item", 1), "EnhMetaFileBits");
                    // Pixel size at 200 dpi: 210 mm / 25.4 * 200 = 1653.5, which rounds to 1654;
                    // 297 mm gives 2339.
                    int pw = (int)Math.Round(w / 25.4m * Dpi);
                    int ph = (int)Math.Round(h / 25.4m * Dpi);
                    using (Bitmap bmp = new Bitmap(pw, ph))
                    {
                        bmp.SetResolution(Dpi, Dpi);
                        using (Graphics g = Graphics.FromImage(bmp))
                        using (MemoryStream ms = new MemoryStream(bits))
                        using (Metafile meta = new Metafile(ms))
                        {
                            // White fill first, so areas the metafile leaves undrawn come out
                            // white instead of transparent.
                            g.Clear(Color.White);
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            g.DrawImage(meta, 0, 0, pw, ph);
                        }
                        bmp.Save(png, ImageFormat.Png);
                    }
                    // The PNG is written to disk because Compact takes a path; the finally block
                    // deletes it.
                    info.Image = LetterScan.Compact(png);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "تصویر صفحه Word برای قالب کاغذ");
                    info.Note = "اندازه و حاشیه‌ها خوانده شد ولی تصویر صفحه از Word گرفته نشد؛ تصویر سربرگ را جدا بگذارید.";
                }
                return info;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن تنظیم صفحه از Word");
                return null;
            }
            finally
            {
                // Close and Quit run without saving, and their errors are ignored so the COM
                // references are still released and the PNG is deleted.
                try { if (document != null) Call(document, "Close", false); } catch { }
                try { if (word != null) Call(word, "Quit", false); } catch { }
                // FinalReleaseComObject drops the runtime's references so the hidden Word process
                // is not held open by this code.
                if (document != null) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(document);
                if (word != null) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(word);
                try { if (File.Exists(png)) File.Delete(png); } catch { }
            }
        }

        // ------------- خواندن docx بدون COM (برای نبودن Word) -------------

        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace Wp = "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
        private static readonly XNamespace A = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private static readonly XNamespace Rel = "http://schemas.openxmlformats.org/package/2006/relationships";

        /// <summary>
        /// Converts a w: attribute from twips (1440 per inch) to millimetres, rounded to 0.1; for
        /// example, 11906 gives 210.0. A missing element, or an attribute that is missing or cannot
        /// be parsed, gives the fallback.
        /// </summary>
        private static decimal Twips(XElement e, string attr, decimal fallback)
        {
            if (e == null) return fallback;
            decimal v;
            if (!decimal.TryParse((string)e.Attribute(W + attr), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out v)) return fallback;
            return Math.Round(v * 25.4m / 1440m, 1);
        }

        /// <summary>
        /// Returns null only when word/document.xml is missing. A broken zip or XML throws and is
        /// caught by Read.
        /// </summary>
        private static WordPaperInfo ReadDocx(string file)
        {
            using (ZipArchive zip = ZipFile.OpenRead(file))
            {
                XDocument doc = Load(zip, "word/document.xml");
                if (doc == null) return null;
                // sectPr بدنه سند صفحه را تعریف می‌کند
                XElement body = doc.Root == null ? null : doc.Root.Element(W + "body");
                XElement sect = body == null ? null : body.Element(W + "sectPr");
                XElement pgSz = sect == null ? null : sect.Element(W + "pgSz");
                XElement pgMar = sect == null ? null : sect.Element(W + "pgMar");
                // With no pgSz the page defaults to 210 × 297 mm, and each missing margin has its
                // own default.
                decimal w = Twips(pgSz, "w", 210), h = Twips(pgSz, "h", 297);
                WordPaperInfo info = new WordPaperInfo
                {
                    WidthMm = Math.Min(w, h), HeightMm = Math.Max(w, h), Landscape = w > h,
                    MarginTop = Twips(pgMar, "top", 45), MarginRight = Twips(pgMar, "right", 20),
                    MarginBottom = Twips(pgMar, "bottom", 25), MarginLeft = Twips(pgMar, "left", 20)
                };
                // Distances of the header and footer from the page edge, used below as the
                // starting positions for the pictures.
                decimal headerY = Twips(pgMar, "header", 12.5m), footerY = Twips(pgMar, "footer", 12.5m);

                var docRels = Relationships(zip, "word/_rels/document.xml.rels");
                List<Image> headers = PartImages(zip, sect, "headerReference", docRels);
                List<Image> footers = PartImages(zip, sect, "footerReference", docRels);
                try
                {
                    // The image is built only when at least one header or footer picture was
                    // found; otherwise info.Image is left unset.
                    if (headers.Count > 0 || footers.Count > 0)
                    {
                        int pw = (int)Math.Round(w / 25.4m * Dpi), ph = (int)Math.Round(h / 25.4m * Dpi);
                        using (Bitmap bmp = new Bitmap(pw, ph))
                        {
                            bmp.SetResolution(Dpi, Dpi);
                            using (Graphics g = Graphics.FromImage(bmp))
                            {
                                g.Clear(Color.White);
                                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                // Header pictures stack downward from the header distance, each
                                // placed below the previous one.
                                float top = (float)headerY / 25.4f * Dpi;
                                foreach (Image img in headers) top += Place(g, img, pw, top, false);
                                float bottom = ph - (float)footerY / 25.4f * Dpi;
                                // Footer pictures are drawn in reverse, stacking upward from the
                                // footer distance, so the last one ends nearest the bottom and
                                // document order still reads top to bottom.
                                foreach (Image img in footers.AsEnumerable().Reverse()) bottom -= Place(g, img, pw, bottom, true);
                            }
                            string png = Path.ChangeExtension(file, ".png");
                            bmp.Save(png, ImageFormat.Png);
                            // The PNG is deleted even if Compact throws.
                            try { info.Image = LetterScan.Compact(png); }
                            finally { File.Delete(png); }
                        }
                    }
                }
                finally
                {
                    // The decoded pictures are disposed even when drawing or saving fails.
                    foreach (Image img in headers.Concat(footers)) img.Dispose();
                }
                return info;
            }
        }

        // تصویر را وسط عرض صفحه می‌کشد و ارتفاع گرفته‌شده را برمی‌گرداند
        private static float Place(Graphics g, Image img, int pageWidth, float y, bool upward)
        {
            // Treats picture pixels as 96 dpi and scales them to the 200 dpi page, then shrinks
            // the picture to at most 90% of the page width. For example, 1000 px becomes 2083 px,
            // and on a 1654 px page it is scaled to about 1489 px. The returned height includes a
            // 4 px gap.
            float drawW = img.Width * Dpi / 96f, drawH = img.Height * Dpi / 96f;
            float scale = Math.Min(1f, pageWidth * 0.9f / drawW);
            drawW *= scale; drawH *= scale;
            g.DrawImage(img, (pageWidth - drawW) / 2f, upward ? y - drawH : y, drawW, drawH);
            return (drawH + 4f);
        }

        /// <summary>
        /// Returns null when the entry is not in the package.
        /// </summary>
        private static XDocument Load(ZipArchive zip, string name)
        {
            ZipArchiveEntry e = zip.GetEntry(name);
            if (e == null) return null;
            using (Stream s = e.Open()) return XDocument.Load(s);
        }

        /// <summary>
        /// Maps relationship Id to Target. A missing or empty part gives an empty map, and a
        /// repeated Id keeps the last Target.
        /// </summary>
        private static Dictionary<string, string> Relationships(ZipArchive zip, string name)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            XDocument doc = Load(zip, name);
            if (doc != null && doc.Root != null)
                foreach (XElement r in doc.Root.Elements(Rel + "Relationship"))
                    map[(string)r.Attribute("Id")] = (string)r.Attribute("Target");
            return map;
        }

        // هدف نسبت به پوشه فایل حل می‌شود (می‌تواند با `..` یا `/` ریشه زیپ باشد)
        private static string Resolve(string baseFolder, string target)
        {
            // Examples: ("word", "media/a.png") gives "word/media/a.png", ("word", "../x.png")
            // gives "x.png", and "/word/h.xml" gives "word/h.xml".
            if (target.StartsWith("/")) return target.TrimStart('/');
            List<string> parts = baseFolder.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            foreach (string p in target.Split('/'))
            {
                if (p == "..") { if (parts.Count > 0) parts.RemoveAt(parts.Count - 1); }
                else if (p != ".") parts.Add(p);
            }
            return string.Join("/", parts);
        }

        // تمام تصاویر بخش سرصفحه یا پاصفحه؛ مرجع default در اولویت است، وگرنه اولین مرجع.
        private static List<Image> PartImages(ZipArchive zip, XElement sect, string referenceName, Dictionary<string, string> docRels)
        {
            List<Image> images = new List<Image>();
            if (sect == null) return images;
            // Also returns an empty list when there is no reference, when its id is not in
            // docRels, or when the part is missing.
            XElement reference = sect.Elements(W + referenceName).FirstOrDefault(e => (string)e.Attribute(W + "type") == "default")
                ?? sect.Elements(W + referenceName).FirstOrDefault();
            string rid = reference == null ? null : (string)reference.Attribute(R + "id");
            string target;
            if (rid == null || !docRels.TryGetValue(rid, out target)) return images;
            string partPath = Resolve("word", target);
            XDocument part = Load(zip, partPath);
            if (part == null) return images;
            string folder = partPath.Substring(0, partPath.LastIndexOf('/'));
            // A part's relationships live beside it, in the _rels folder, under the part name plus
            // .rels; for example, word/_rels/header1.xml.rels.
            Dictionary<string, string> partRels = Relationships(zip, folder + "/_rels/" + partPath.Substring(partPath.LastIndexOf('/') + 1) + ".rels");
            // Each drawing blip names its picture through an r:embed id, which the part's
            // relationships map to a media path relative to the part's folder.
            foreach (XElement blip in part.Descendants(A + "blip"))
            {
                string embed = (string)blip.Attribute(R + "embed");
                string media;
                if (embed == null || !partRels.TryGetValue(embed, out media)) continue;
                ZipArchiveEntry entry = zip.GetEntry(Resolve(folder, media));
                if (entry == null) continue;
                try
                {
                    // The MemoryStream is left open because Image.FromStream needs its stream for
                    // as long as the image exists. A picture that cannot be decoded is skipped.
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = entry.Open()) s.CopyTo(ms);
                    ms.Position = 0;
                    images.Add(Image.FromStream(ms));
                }
                catch { }
            }
            return images;
        }
    }
}
