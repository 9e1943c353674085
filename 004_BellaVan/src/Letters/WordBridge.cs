/*
 * Moves letter templates between RTF text and Word-family files. Import reads RTF as it is. Other
 * formats are copied to a temporary file and converted to RTF by a hidden Word instance, driven
 * through late-bound reflection calls. When that conversion fails for docx or dotx, DocxToRtf
 * builds the RTF from the document XML instead. Every imported result then has its «...» merge
 * fields turned into program tokens. Export runs the same Word conversion in the other direction,
 * and EditExternally opens a temporary RTF copy in Word and sends each saved version back until
 * the returned session is disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace BellaVan.Letters
{
    /// <summary>
    /// ورود و خروج قالب نامه\u200Cنگاری با فایل واژه (Microsoft Word از طریق اتوماسیون ویندوز،
    /// بدون اضافه کردن هیچ کتابخانهٔ تازه‌ای به پروژه).
    /// </summary>
    internal static class WordBridge
    {
        /// <summary>
        /// Filter string for an open-file dialog, made of label and pattern pairs separated by '|'.
        /// The first pair groups every extension that Import can try.
        /// </summary>
        public const string OpenFilter = "فایل‌های Word و متن قالب‌دار|*.docx;*.doc;*.rtf;*.odt;*.dotx;*.dot|Word (*.docx;*.doc)|*.docx;*.doc|RTF (*.rtf)|*.rtf|همه فایل‌ها|*.*";

        // ---- نصب بودن Word (بدون کتابخانهٔ COM) ----

        public static bool WordInstalled
        {
            // True only when WordAutomation finds a Word type; any exception from the lookup
            // counts as not installed.
            get
            {
                try
                {
                    return WordAutomation.WordApplication.Find() != null;
                }
                catch (Exception) { return false; }
            }
        }

        // ---- اتوماسیون ----

        private static object Call(object target, string name, params object[] args)
        {
            // Call, Get and Set invoke members by name through reflection on the object's runtime
            // type. This lets the COM objects be driven by late binding without interop types, and
            // failures surface as exceptions from InvokeMember.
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
        /// Opens source in a new hidden Word instance and saves it as target with the given Word
        /// save-format code. Returns false when no Word type is found or any step throws, logging
        /// the error. Otherwise it returns true only if target exists afterwards.
        /// </summary>
        private static bool Convert(string source, string target, int format)
        {
            Type t = WordAutomation.WordApplication.Find();
            if (t == null) return false;
            object word = null, doc = null;
            try
            {
                word = Activator.CreateInstance(t);
                Set(word, "Visible", false);
                // Zero switches off Word's alert dialogs, so the hidden instance shows no prompts.
                Set(word, "DisplayAlerts", 0);
                // Positional Open arguments: file name, no conversion confirmation, read-only, and
                // not added to the recent-files list.
                doc = Call(Get(word, "Documents"), "Open", source, false, true /*تنها-خواندنی*/, false);
                Call(doc, "SaveAs2", target, format);
                return File.Exists(target);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "تبدیل فایل با Word");
                return false;
            }
            finally
            {
                // Cleanup runs on every path: the document closes without saving and Word quits,
                // each in its own try so one failure does not skip the rest. Both COM references
                // are then fully released.
                try { if (doc != null) Call(doc, "Close", false); } catch (Exception) { }
                try { if (word != null) Call(word, "Quit", false); } catch (Exception) { }
                if (doc != null) Marshal.FinalReleaseComObject(doc);
                if (word != null) Marshal.FinalReleaseComObject(word);
            }
        }

        /// <summary>
        /// Builds a new path in a fixed subfolder of the temp folder, creating the folder if
        /// needed. The name is the first 10 hex digits of a new GUID with the extension appended as
        /// given, so callers pass the extension with its dot.
        /// </summary>
        private static string TempFile(string extension)
        {
            string folder = Path.Combine(Path.GetTempPath(), "NorveRex", "Letters");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Guid.NewGuid().ToString("N").Substring(0, 10) + extension);
        }

        // ---- ورود ----

        public static string Import(string path, out string note)
        {
            // Returns RTF text or null. note carries a user message about lost formatting, a
            // failure, or the number of converted merge fields. A path with no extension takes the
            // conversion branch with an empty extension.
            note = null;
            string ext = (Path.GetExtension(path) ?? "").ToLowerInvariant();
            string rtf = null;
            try
            {
                if (ext == ".rtf")
                {
                    // RTF files skip Word and are decoded with the system default ANSI code page,
                    // the same encoding that Export and EditExternally write with.
                    rtf = ReadShared(path, Encoding.Default);
                }
                else
                {
                    // Other formats are first copied byte for byte to a temporary file with the
                    // same extension, and Word converts that copy rather than the user's file.
                    string tmp = TempFile(ext);
                    File.WriteAllBytes(tmp, ReadBytesShared(path));
                    string file = TempFile(".rtf");
                    if (Convert(tmp, file, 6) /*wdFormatRTF*/)
                        rtf = File.ReadAllText(file, Encoding.Default);
                    else if (ext == ".docx" || ext == ".dotx")
                    {
                        // Without a working Word conversion, only docx and dotx can still be read,
                        // through DocxToRtf; the note tells the user what is left out.
                        rtf = DocxToRtf.Convert(tmp);
                        note = "Word روی این کامپیوتر نصب نیست؛ متن و قالب‌بندی آن آمد ولی تصویر، سرصفحه و پاورقی فایل Word نمی‌آید.";
                    }
                    else
                    {
                        // Any other format cannot be read without Word, so the method returns null
                        // with a note.
                        note = "برای باز کردن فایل " + ext + " باید Microsoft Word نصب باشد. فایل را در Word با قالب docx یا rtf ذخیره کنید و دوباره بیاورید.";
                        return null;
                    }
                    // TryDelete ignores missing files and any deletion error.
                    TryDelete(tmp);
                    TryDelete(file);
                }
            }
            catch (Exception ex)
            {
                // Any read or conversion error is logged, and its message is returned in note
                // along with a null result.
                clsErrorLog.Write(ex, "ورود فایل Word به قالب نامه");
                note = "فایل خوانده نشد: " + ex.Message;
                return null;
            }

            int converted;
            // Merge-field conversion runs on every successful import. When any fields were
            // converted, a count line is appended to the earlier note and passed through
            // clsDigits.Convert.
            rtf = MergeFieldsToTokens(rtf, out converted);
            if (converted > 0)
                note = (note == null ? "" : note + "\n") + clsDigits.Convert(converted + " جای خالی نامه‌نگاری ادغامی Word («...») به جای خالی برنامه ({...}) تبدیل شد.");
            return rtf;
        }

        /// <summary>
        /// Matches 1 to 40 characters between « and » that contain neither guillemet nor a line
        /// break; group 1 is the name. For example «Name» matches with group 1 "Name", while «»
        /// does not.
        /// </summary>
        private static readonly Regex MergeField = new Regex(@"«([^«»\r\n]{1,40})»");

        /// <summary>
        /// Reads the whole file while letting other handles keep it open for reading, writing or
        /// deletion, so a document still open elsewhere can be read.
        /// </summary>
        private static byte[] ReadBytesShared(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static string ReadShared(string path, Encoding encoding)
        {
            // Decodes all bytes in one call with the given encoding; no byte-order-mark detection
            // is done.
            return encoding.GetString(ReadBytesShared(path));
        }

        private static void TryDelete(string path)
        {
            try { if (File.Exists(path)) File.Delete(path); } catch (Exception) { }
        }

        /// <summary>تبدیل جای خالی‌های ادغامی Word («نام») به علامت‌های برنامه ({نام}).</summary>
        public static string MergeFieldsToTokens(string rtf, out int count)
        {
            // Null or empty input comes back unchanged with count 0. Matching runs on the plain
            // Text of a RichTextBox loaded with the RTF, so match positions refer to visible
            // characters rather than RTF markup. Replacement goes through the selection, and
            // box.Rtf is returned.
            count = 0;
            if (string.IsNullOrEmpty(rtf)) return rtf;
            using (RichTextBox box = LetterFields.NewBox(rtf))
            {
                List<Match> matches = MergeField.Matches(box.Text).Cast<Match>().ToList();
                // With no match, the original string is returned rather than the box's
                // re-serialized RTF.
                if (matches.Count == 0) return rtf;
                // از آخر به اول تا موقعیت‌ها به‌هم نخورند
                for (int i = matches.Count - 1; i >= 0; i--)
                {
                    // Example: with «A» at 5 and «B» at 20, «B» is replaced first, so its change
                    // in length cannot move index 5. The name is trimmed first, so « Name » gives
                    // the same token as «Name».
                    box.Select(matches[i].Index, matches[i].Length);
                    box.SelectedText = LetterFields.Token(matches[i].Groups[1].Value.Trim());
                }
                // count is set only after every replacement succeeds.
                count = matches.Count;
                return box.Rtf;
            }
        }

        // ---- خروج ----

        public static bool Export(string rtf, string path, out string error)
        {
            // Picks the output by the extension of path, and returns false with error set on
            // failure.
            error = null;
            try
            {
                string ext = (Path.GetExtension(path) ?? "").ToLowerInvariant();
                if (ext == ".rtf")
                {
                    // .rtf targets are written directly in the default ANSI code page, without
                    // Word.
                    File.WriteAllText(path, rtf, Encoding.Default);
                    return true;
                }
                // Any other extension goes through a temporary RTF file and Word. .doc gets format
                // 0, and every other extension gets format 16, so the saved content follows that
                // code whatever the file name says.
                string tmp = TempFile(".rtf");
                File.WriteAllText(tmp, rtf, Encoding.Default);
                bool ok = Convert(tmp, path, ext == ".doc" ? 0 /*wdFormatDocument*/ : 16 /*wdFormatXMLDocument*/);
                TryDelete(tmp);
                // Convert returns false both when Word is missing and when Word fails, and both
                // cases get this message.
                if (!ok) error = "Word روی این کامپیوتر نصب نیست؛ قالب را با پسوند ‎.rtf ذخیره کنید (Word آن را باز می‌کند).";
                return ok;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره قالب نامه در فایل Word");
                error = ex.Message;
                return false;
            }
        }

        // ---- ویرایش در خود Word ----

        /// <summary>
        /// قالب نامه را در Word باز می‌کند و هر بار که فایل ذخیره شود، متن آن به برنامه برمی‌گردد.
        /// </summary>
        public static IDisposable EditExternally(Control owner, string rtf, Action<string> changed)
        {
            // Writes the RTF to a new temp file, watches only that file and opens it in Word or
            // the shell's handler. changed receives each newly saved version after its merge
            // fields are converted. The caller must dispose the returned session to stop watching
            // and delete the file.
            string path = TempFile(".rtf");
            File.WriteAllText(path, rtf, Encoding.Default);
            FileSystemWatcher watcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path))
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite
            };
            // Holds the write time of the version already delivered, starting with the file just
            // written, so a tick with no newer write does nothing.
            DateTime last = File.GetLastWriteTimeUtc(path);
            // A Windows Forms timer, so Tick and therefore changed run on the UI thread. Each
            // watcher event restarts it, so a burst of events less than 700 ms apart leads to one
            // read after the burst.
            Timer debounce = new Timer { Interval = 700 };
            debounce.Tick += delegate
            {
                debounce.Stop();
                // An IOException restarts the timer, so the read is retried 700 ms later for as
                // long as that keeps failing. Other errors are logged and that change is dropped.
                try
                {
                    if (!File.Exists(path)) return;
                    DateTime now = File.GetLastWriteTimeUtc(path);
                    if (now == last) return;
                    string text = ReadShared(path, Encoding.Default);
                    // Content not starting with the RTF header, such as an empty or partly written
                    // file, is skipped without updating last, so a later event can still deliver
                    // it.
                    if (!text.StartsWith("{\\rtf", StringComparison.Ordinal)) return;
                    last = now;
                    int converted;
                    changed(MergeFieldsToTokens(text, out converted));
                }
                catch (IOException) { debounce.Start(); /*هنوز Word فایل را آزاد نکرده*/ }
                catch (Exception ex) { clsErrorLog.Write(ex, "برگرداندن متن از Word"); }
            };
            // Watcher events come on a background thread, so the timer restart is posted to the
            // owner's UI thread. Events are dropped while the owner has no handle or is disposed.
            FileSystemEventHandler onChange = delegate
            {
                if (owner.IsHandleCreated && !owner.IsDisposed)
                    owner.BeginInvoke(new Action(() => { debounce.Stop(); debounce.Start(); }));
            };
            watcher.Changed += onChange;
            watcher.Created += onChange;
            // A rename onto the watched name is passed on as a Changed event for the same file, so
            // a save that replaces the file by renaming is also picked up.
            watcher.Renamed += delegate(object sender, RenamedEventArgs e) { onChange(sender, new FileSystemEventArgs(WatcherChangeTypes.Changed, Path.GetDirectoryName(path), Path.GetFileName(path))); };
            watcher.EnableRaisingEvents = true;
            // If automation cannot open the file in Word, the file is opened with its shell
            // association instead.
            if (!OpenInWord(path))
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            return new Session(watcher, debounce, path);
        }

        /// <summary>
        /// Starts a visible Word instance and opens the file for editing, not read-only. Unlike
        /// Convert, it neither closes the document nor quits Word; it only releases this process's
        /// references, leaving Word open for the user. Returns false when no Word type is found or
        /// a step throws.
        /// </summary>
        private static bool OpenInWord(string path)
        {
            Type t = WordAutomation.WordApplication.Find();
            if (t == null) return false;
            try
            {
                object word = Activator.CreateInstance(t);
                Set(word, "Visible", true);
                object docs = Get(word, "Documents");
                Call(docs, "Open", path, false, false, false);
                // Bringing Word to the front is best effort; a failure here still counts as
                // success.
                try { Call(word, "Activate"); } catch (Exception) { }
                Marshal.ReleaseComObject(docs);
                Marshal.ReleaseComObject(word);
                return true;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "باز کردن قالب نامه در Word");
                return false;
            }
        }

        /// <summary>
        /// Handle returned by EditExternally. Dispose turns off watcher events before disposing the
        /// watcher, stops and disposes the timer, then deletes the temp file, ignoring any deletion
        /// error.
        /// </summary>
        private sealed class Session : IDisposable
        {
            private readonly FileSystemWatcher watcher;
            private readonly Timer timer;
            private readonly string path;

            public Session(FileSystemWatcher watcher, Timer timer, string path)
            {
                this.watcher = watcher; this.timer = timer; this.path = path;
            }

            public void Dispose()
            {
                watcher.EnableRaisingEvents = false;
                watcher.Dispose();
                timer.Stop(); timer.Dispose();
                TryDelete(path);
            }
        }
    }

    /// <summary>
    /// تبدیل سادهٔ قالب docx به RTF وقتی Word نصب نیست: متن، فونت، اندازه، تراز،
    /// رنگ، حالت‌های تأکید و جدول‌ها. تصویر، سرصفحه و پاورقی نادیده گرفته می‌شوند.
    /// </summary>
    internal static class DocxToRtf
    {
        /// <summary>
        /// WordprocessingML main namespace; every element and attribute lookup below is qualified
        /// with it.
        /// </summary>
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        /// <summary>
        /// Reads word/document.xml, throwing InvalidDataException if it is absent, and
        /// word/styles.xml when present. Only the docDefaults run properties from styles become the
        /// base style for runs. Only paragraphs and tables directly under body are converted. The
        /// body is written first so fonts and colors get collected, then the font and color tables
        /// are placed ahead of it.
        /// </summary>
        public static string Convert(string path)
        {
            XDocument doc;
            using (var zip = System.IO.Compression.ZipFile.OpenRead(path))
            {
                var entry = zip.GetEntry("word/document.xml");
                if (entry == null) throw new InvalidDataException("این فایل Word معتبر نیست.");
                using (Stream s = entry.Open()) doc = XDocument.Load(s);
                XDocument styles = null;
                var st = zip.GetEntry("word/styles.xml");
                if (st != null) using (Stream s = st.Open()) styles = XDocument.Load(s);

                // پیش‌فرض‌های متن
                RunStyle defaults = new RunStyle();
                if (styles != null)
                {
                    var rPr = styles.Descendants(W + "docDefaults").Descendants(W + "rPr").FirstOrDefault();
                    if (rPr != null) ApplyRun(defaults, rPr);
                }

                Writer w = new Writer();
                // Registering Tahoma first makes it font 0, the default named by \deff0 in the
                // header.
                w.Font("Tahoma");
                var body = doc.Root == null ? null : doc.Root.Element(W + "body");
                if (body != null)
                {
                    foreach (var child in body.Elements())
                    {
                        if (child.Name == W + "p") Paragraph(w, child, defaults, false);
                        else if (child.Name == W + "tbl") Table(w, child, defaults);
                    }
                }

                StringBuilder rtf = new StringBuilder();
                rtf.Append(@"{\rtf1\ansi\ansicpg1256\deff0\deflang1065");
                rtf.Append(@"{\fonttbl");
                // Font i in the table is position i in Writer.Fonts, so the \f numbers used in the
                // body match; every font is declared with the Arabic charset 178.
                for (int i = 0; i < w.Fonts.Count; i++)
                    rtf.Append(@"{\f").Append(i).Append(@"\fnil\fcharset178 ").Append(Escape(w.Fonts[i])).Append(";}");
                rtf.Append("}");
                // The color table starts with an empty entry, so index 0 means automatic color;
                // this is why Writer.Color returns positions starting at 1.
                rtf.Append(@"{\colortbl ;");
                foreach (string c in w.Colors)
                {
                    // Every entry has six hex digits, ensured by the checks in ApplyRun and by the
                    // Highlights table. For example, 1F4E79 gives \red31\green78\blue121.
                    int r = int.Parse(c.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                    int g = int.Parse(c.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                    int b = int.Parse(c.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                    rtf.Append(@"\red").Append(r).Append(@"\green").Append(g).Append(@"\blue").Append(b).Append(";");
                }
                rtf.Append("}\r\n");
                rtf.Append(w.Body);
                rtf.Append("}");
                return rtf.ToString();
            }
        }

        /// <summary>
        /// Character formatting for one run. A shallow Clone is enough because all fields are
        /// values or strings. The default is Tahoma at 11 points, with no emphasis and no color.
        /// </summary>
        private sealed class RunStyle
        {
            public bool Bold, Italic, Underline, Strike;
            public string Color, Highlight;
            public string Font = "Tahoma";
            public float Size = 11;
            public RunStyle Clone() { return (RunStyle)MemberwiseClone(); }
        }

        /// <summary>
        /// Returns the w:val of the named child, or null when the parent is null, the child is
        /// missing or it has no val.
        /// </summary>
        private static string Val(XElement e, string child)
        {
            var c = e == null ? null : e.Element(W + child);
            return c == null ? null : (string)c.Attribute(W + "val");
        }

        /// <summary>
        /// Toggle rule: a present element with no val means on, and val 0, false or none means off.
        /// A missing element returns false, so callers check Has first to tell absent from off.
        /// </summary>
        private static bool On(XElement rpr, string child)
        {
            var c = rpr.Element(W + child);
            if (c == null) return false;
            string v = (string)c.Attribute(W + "val");
            return v == null || (v != "0" && v != "false" && v != "none");
        }

        private static bool Has(XElement rpr, string child) { return rpr.Element(W + child) != null; }

        /// <summary>ویژگی‌هایی که در XML set نشده باشند، از سطح بالاتر (سبک/پیش‌فرض) می‌آیند.</summary>
        private static void ApplyRun(RunStyle s, XElement rpr)
        {
            // The complex-script variants (bCs, iCs, szCs and the cs font) take precedence over
            // the plain ones when both are present.
            if (Has(rpr, "bCs")) s.Bold = On(rpr, "bCs"); else if (Has(rpr, "b")) s.Bold = On(rpr, "b");
            if (Has(rpr, "iCs")) s.Italic = On(rpr, "iCs"); else if (Has(rpr, "i")) s.Italic = On(rpr, "i");
            string u = Val(rpr, "u");
            // Any underline type other than none turns underline on.
            if (u != null) s.Underline = u != "none";
            if (Has(rpr, "strike")) s.Strike = On(rpr, "strike");
            // sz is in half-points, so 24 becomes 12 points and is later written back as \fs24.
            // Zero, negative and unparsable sizes are ignored.
            string size = Val(rpr, "szCs") ?? Val(rpr, "sz");
            float sz;
            if (size != null && float.TryParse(size, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out sz) && sz > 0)
                s.Size = sz / 2f;
            var rf = rpr.Element(W + "rFonts");
            if (rf != null)
            {
                // Font order is cs, then ascii, then hAnsi; a blank name keeps the inherited font.
                string f = (string)rf.Attribute(W + "cs") ?? (string)rf.Attribute(W + "ascii") ?? (string)rf.Attribute(W + "hAnsi");
                if (!string.IsNullOrWhiteSpace(f)) s.Font = f;
            }
            string color = Val(rpr, "color");
            // Only six-digit hex colors are kept, upper-cased so the color table lookups match.
            // auto clears the color, and any other value leaves it unchanged.
            if (color != null && Regex.IsMatch(color, @"^[0-9A-Fa-f]{6}$")) s.Color = color.ToUpperInvariant();
            else if (color == "auto") s.Color = null;
            var shd = rpr.Element(W + "shd");
            string fill = shd == null ? null : (string)shd.Attribute(W + "fill");
            string hi = Val(rpr, "highlight");
            // A shading fill wins over a named highlight, except white, which counts as no fill.
            // Unknown highlight names are ignored.
            if (fill != null && Regex.IsMatch(fill, @"^[0-9A-Fa-f]{6}$") && fill.ToUpperInvariant() != "FFFFFF") s.Highlight = fill.ToUpperInvariant();
            else if (hi != null && Highlights.ContainsKey(hi)) s.Highlight = Highlights[hi];
        }

        /// <summary>
        /// Named highlight values mapped to six-digit hex colors for the RTF color table.
        /// </summary>
        private static readonly Dictionary<string, string> Highlights = new Dictionary<string, string>
        {
            {"yellow","FFFF00"},{"green","00FF00"},{"cyan","00FFFF"},{"magenta","FF00FF"},{"blue","0000FF"},
            {"red","FF0000"},{"darkBlue","000080"},{"darkCyan","008080"},{"darkGreen","008000"},
            {"darkMagenta","800080"},{"darkRed","800000"},{"darkYellow","808000"},
            {"lightGray","C0C0C0"},{"darkGray","808080"},{"black","000000"}
        };

        /// <summary>
        /// Collects the body text and the distinct fonts and colors it uses, in order of first use.
        /// </summary>
        private sealed class Writer
        {
            public readonly List<string> Fonts = new List<string>();
            public readonly List<string> Colors = new List<string>();
            public readonly StringBuilder Body = new StringBuilder();

            /// <summary>
            /// Returns the zero-based table index and adds the name on first use; the lookup is
            /// exact and case-sensitive.
            /// </summary>
            public int Font(string name)
            {
                int i = Fonts.IndexOf(name);
                if (i < 0) { Fonts.Add(name); i = Fonts.Count - 1; }
                return i;
            }

            public int Color(string hex)
            {
                int i = Colors.IndexOf(hex);
                if (i < 0) { Colors.Add(hex); i = Colors.Count - 1; }
                return i + 1;
            }
        }

        /// <summary>
        /// Writes direction, alignment and spacing, then each run, then the font and size of the
        /// paragraph mark. Inside a table it omits \pard and ends with "\cell " instead of \par;
        /// Table relies on that exact ending.
        /// </summary>
        private static void Paragraph(Writer w, XElement p, RunStyle defaults, bool inTable)
        {
            var pPr = p.Element(W + "pPr");
            // An explicit bidi element counts unless its val is 0.
            bool rtl = pPr != null && pPr.Element(W + "bidi") != null && Val(pPr, "bidi") != "0";
            // اگر جهت نداشت، وجود حروف فارسی جهت را راست‌به‌چپ می‌کند
            if (pPr == null || pPr.Element(W + "bidi") == null)
                rtl = string.Concat(p.Descendants(W + "t").Select(t => t.Value)).Any(c => c >= 0x0600 && c <= 0x06FF);
            // center gives \qc, and right or end gives the side opposite the paragraph's start.
            // Anything else, including a missing jc, gives the start side. For example, an RTL
            // paragraph with jc right gets \ql, and one with no jc gets \qr.
            string jc = Val(pPr, "jc") ?? "start";
            string align = jc == "center" ? @"\qc" : (jc == "right" || jc == "end") ? (rtl ? @"\ql" : @"\qr") : (rtl ? @"\qr" : @"\ql");
            StringBuilder r = w.Body;
            if (!inTable) r.Append(@"\pard");
            r.Append(rtl ? @"\rtlpar" : @"\ltrpar").Append(align);
            // فاصلهٔ خط و فاصلهٔ بعد از پاراگراف
            var spacing = pPr == null ? null : pPr.Element(W + "spacing");
            if (spacing != null)
            {
                int line;
                // Line spacing is written only for the auto rule, where line is in 240ths of a
                // line, matching \slmult1; for example, 360 gives one and a half lines. The exact
                // and atLeast rules are skipped.
                if (int.TryParse((string)spacing.Attribute(W + "line"), out line) && line > 0)
                    if (((string)spacing.Attribute(W + "lineRule") ?? "auto") == "auto") r.Append(@"\sl").Append(line).Append(@"\slmult1");
                int after;
                // Space after is passed through unchanged as twips to \sa.
                if (int.TryParse((string)spacing.Attribute(W + "after"), out after) && after >= 0) r.Append(@"\sa").Append(after);
            }
            // The space ends the last control word so following text does not merge into it.
            r.Append(' ');
            RunStyle last = defaults.Clone();
            var paraRpr = pPr == null ? null : pPr.Element(W + "rPr");
            // Descendants also reaches runs nested inside wrappers such as hyperlinks, in document
            // order.
            foreach (var run in p.Descendants(W + "r"))
            {
                // Each run starts from a clone of the defaults, so formatting never carries from
                // one run to the next.
                RunStyle s = defaults.Clone();
                var rpr = run.Element(W + "rPr");
                if (rpr != null) ApplyRun(s, rpr);
                last = s;
                foreach (var child in run.Elements())
                {
                    // Text is RTL when the paragraph is, or when the run has an rtl element, whose
                    // val is not checked. Tabs follow the paragraph direction, and br becomes a
                    // line break within the same paragraph.
                    if (child.Name == W + "t")
                        Text(w, s, child.Value, rtl || (rpr != null && rpr.Element(W + "rtl") != null));
                    else if (child.Name == W + "tab") Text(w, s, "\t", rtl);
                    else if (child.Name == W + "br") r.Append(@"\line ");
                }
            }
            // پاراگراف خالی: قالب علامت پایان پاراگراف
            if (paraRpr != null && !p.Descendants(W + "r").Any()) ApplyRun(last, paraRpr);
            // With no runs, last is still the defaults, possibly adjusted by the paragraph's own
            // run properties. For example, an empty paragraph with sz 28 ends with \fs28.
            r.Append(@"\f").Append(w.Font(last.Font)).Append(@"\fs").Append((int)Math.Round(last.Size * 2));
            r.Append(inTable ? @"\cell " : @"\par" + "\r\n");
        }

        /// <summary>
        /// Writes one run as a braced group so its formatting stays local. The group holds
        /// direction, font, size in half-points, emphasis, and color and highlight indexes from the
        /// Writer tables, followed by the escaped text.
        /// </summary>
        private static void Text(Writer w, RunStyle s, string text, bool rtl)
        {
            StringBuilder b = w.Body;
            b.Append('{');
            b.Append(rtl ? @"\rtlch" : @"\ltrch");
            b.Append(@"\f").Append(w.Font(s.Font)).Append(@"\fs").Append((int)Math.Round(s.Size * 2));
            if (s.Bold) b.Append(@"\b");
            if (s.Italic) b.Append(@"\i");
            if (s.Underline) b.Append(@"\ul");
            if (s.Strike) b.Append(@"\strike");
            if (s.Color != null) b.Append(@"\cf").Append(w.Color(s.Color));
            if (s.Highlight != null) b.Append(@"\highlight").Append(w.Color(s.Highlight));
            b.Append(' ');
            b.Append(Escape(text));
            b.Append('}');
        }

        private static void Table(Writer w, XElement tbl, RunStyle defaults)
        {
            bool visual = tbl.Element(W + "tblPr") != null && tbl.Element(W + "tblPr").Element(W + "bidiVisual") != null;
            // Grid column widths in twips; an unparsable width becomes 1500.
            List<int> grid = tbl.Elements(W + "tblGrid").Elements(W + "gridCol")
                .Select(g => { int v; return int.TryParse((string)g.Attribute(W + "w"), out v) ? v : 1500; }).ToList();
            foreach (var tr in tbl.Elements(W + "tr"))
            {
                var cells = tr.Elements(W + "tc").ToList();
                if (cells.Count == 0) continue;
                StringBuilder b = w.Body;
                b.Append(@"\trowd\trgaph70");
                // A row is RTL when the table has bidiVisual or any of its cells holds a character
                // from U+0600 to U+06FF.
                bool ltr = !visual && !cells.SelectMany(c => c.Descendants(W + "t")).Any(t => t.Value.Any(ch => ch >= 0x0600 && ch <= 0x06FF));
                b.Append(ltr ? @"\ltrrow" : @"\taprtl\rtlrow");
                int x = 0;
                for (int i = 0; i < cells.Count; i++)
                {
                    int span = 1;
                    // TryParse sets span to 0 when gridSpan is missing or not a number, and the
                    // next line brings it back to 1.
                    int.TryParse(Val(cells[i].Element(W + "tcPr"), "gridSpan"), out span);
                    if (span < 1) span = 1;
                    int idx = CellIndex(cells, i);
                    int width = 0;
                    for (int k = 0; k < span; k++) width += idx + k < grid.Count ? grid[idx + k] : 1500;
                    // \cellx takes the cumulative right edge, with at least 200 twips per cell.
                    // For example, grid widths 2000, 3000 and 1000 with the first cell spanning 2
                    // give edges 5000 and 6000. Grid columns past the end count as 1500.
                    x += Math.Max(200, width);
                    b.Append(@"\clbrdrt\brdrs\brdrw10\clbrdrl\brdrs\brdrw10\clbrdrb\brdrs\brdrw10\clbrdrr\brdrs\brdrw10\cellx").Append(x);
                }
                b.Append(@"\pard\intbl ");
                foreach (var cell in cells)
                {
                    var paras = cell.Elements(W + "p").ToList();
                    // An empty cell still gets its \cell, keeping the cell count equal to the
                    // \cellx count.
                    if (paras.Count == 0) b.Append(@"\cell ");
                    else
                    {
                        // Every paragraph but the last has its trailing "\cell " cut and replaced
                        // by \line, so all of them stay in one cell. For example, three paragraphs
                        // give two \line and then one \cell.
                        for (int i = 0; i < paras.Count - 1; i++)
                        {
                            Paragraph(w, paras[i], defaults, true);
                            b.Length -= @"\cell ".Length;
                            b.Append(@"\line ");
                        }
                        Paragraph(w, paras[paras.Count - 1], defaults, true);
                    }
                }
                b.Append("\\row\r\n");
            }
            // Leaves table mode so the next paragraph is not placed in a cell.
            w.Body.Append(@"\pard ");
        }

        /// <summary>
        /// Returns the grid column where the cell starts, as the sum of earlier cells' spans, each
        /// counted as at least 1. For example, spans 2 and 1 give 3 for the third cell.
        /// </summary>
        private static int CellIndex(List<XElement> cells, int index)
        {
            int col = 0;
            for (int i = 0; i < index; i++)
            {
                int span; int.TryParse(Val(cells[i].Element(W + "tcPr"), "gridSpan"), out span);
                col += Math.Max(1, span);
            }
            return col;
        }

        private static string Escape(string text)
        {
            StringBuilder b = new StringBuilder();
            string source = text ?? "";
            for (int i = 0; i < source.Length; i++)
            {
                char c = source[i];
                if (c == '\\' || c == '{' || c == '}') { b.Append('\\').Append(c); continue; }
                if (c == '\t') b.Append(@"\tab ");
                else if (c == '\n') b.Append(@"\line ");
                else if (c == '\u200c') b.Append(@"\zwnj ");
                else if (c > 127) b.Append(@"\u").Append((short)c).Append('?');
                else if (c >= ' ') b.Append(c);
            }
            return b.ToString();
        }
    }
}
