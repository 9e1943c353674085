/*
 * Classifies archive files into kinds by stored code or by extension, and supplies their icons,
 * open-dialog filters and size text for the archive screens. Loads archive titles from the
 * database and arranges them into a name-sorted tree with per-title and per-subtree document
 * counts. Fills WinForms tree views from that tree. Reads, opens, saves and deletes archived file
 * contents. Icons are cached in one static dictionary shared by every caller, and the search bar
 * needs SearchBar to be called before PlaceSearch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>منطق مشترک بایگانی: نوع فایل، نشانگر، درخت عنوان‌ها، نمایش فایل</summary>
    internal static class ArchiveKit
    {
        /// <summary>هویت بایگانی</summary>
        public static readonly Color Accent = Color.FromArgb(217, 119, 6);

        /// <summary>
        /// Character codes that Glyph turns into one-character strings for ButtonStyler.RenderIcon;
        /// FileKind.Glyph and the tree image list pick from these.
        /// </summary>
        public const int GArchive = 0xE7B8;
        public const int GFolder = 0xE8B7;
        public const int GFolderOpen = 0xED25;
        public const int GDocument = 0xE8A5;
        public const int GPage = 0xE7C3;
        public const int GPhoto = 0xEB9F;
        public const int GAudio = 0xE8D6;
        public const int GVideo = 0xE714;
        public const int GTable = 0xE80A;
        public const int GAttach = 0xE723;
        public const int GOpen = 0xE8E5;
        public const int GSave = 0xE74E;
        public const int GAdd = 0xE710;
        public const int GDelete = 0xE74D;
        public const int GEdit = 0xE70F;
        public const int GTag = 0xE8EC;
        public const int GSearch = 0xE721;

        /// <summary>سقف حجم فایل بایگانی برای ذخیره و نمایش</summary>
        public const long MaxFileBytes = 100L * 1024 * 1024;

        /// <summary>
        /// One file category: Code is the number stored in the database and matched by KindOf,
        /// Extensions are lower-case with a leading dot and matched by KindOfFile, and Glyph and
        /// Color drive Icon.
        /// </summary>
        internal sealed class FileKind
        {
            public int Code;
            public string Name;
            public int Glyph;
            public Color Color;
            public string[] Extensions;
        }

        /// <summary>
        /// Fallback kind with code 10. Its empty Extensions list means KindOfFile never matches it
        /// directly; it is reached only through the ?? fallback or through KindOf(10).
        /// </summary>
        public static readonly FileKind Other = new FileKind
        {
            Code = 10, Name = "فایل", Glyph = GPage,
            Color = Color.FromArgb(100, 116, 139), Extensions = new string[0],
        };

        /// <summary>انواع در شماره‌گذاری سنتی; دسته «فایل» آخر می‌آید</summary>
        public static readonly FileKind[] Kinds = new[]
        {
            new FileKind { Code = 2, Name = "تصویر", Glyph = GPhoto, Color = Color.FromArgb(124, 58, 237),
                Extensions = new[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".wmf", ".emf", ".webp", ".ico" } },
            new FileKind { Code = 7, Name = "PDF", Glyph = GDocument, Color = Color.FromArgb(220, 38, 38),
                Extensions = new[] { ".pdf" } },
            new FileKind { Code = 6, Name = "ورد", Glyph = GDocument, Color = Color.FromArgb(37, 99, 235),
                Extensions = new[] { ".doc", ".docx", ".rtf", ".odt" } },
            new FileKind { Code = 5, Name = "اکسل", Glyph = GTable, Color = Color.FromArgb(22, 163, 74),
                Extensions = new[] { ".xls", ".xlsx", ".xlsm", ".csv", ".ods" } },
            new FileKind { Code = 8, Name = "پاورپوینت", Glyph = GDocument, Color = Color.FromArgb(234, 88, 12),
                Extensions = new[] { ".ppt", ".pptx", ".pps", ".ppsx", ".pot" } },
            new FileKind { Code = 9, Name = "متن", Glyph = GPage, Color = Color.FromArgb(71, 85, 105),
                Extensions = new[] { ".txt", ".log" } },
            new FileKind { Code = 3, Name = "صدا", Glyph = GAudio, Color = Color.FromArgb(2, 132, 199),
                Extensions = new[] { ".wav", ".mp3", ".amr", ".ogg", ".oga", ".wma", ".m4a", ".aac", ".flac" } },
            new FileKind { Code = 4, Name = "فیلم", Glyph = GVideo, Color = Color.FromArgb(190, 24, 93),
                Extensions = new[] { ".mp4", ".avi", ".3gp", ".dat", ".flv", ".swf", ".wmv",
                                     ".mpeg", ".mpg", ".mpe", ".mkv", ".mov", ".aaf" } },
            Other,
        };

        /// <summary>simple cache: (kind, size) به نشانگر</summary>
        private static readonly Dictionary<string, Image> iconCache = new Dictionary<string, Image>();

        /// <summary>
        /// Casts the code to a single UTF-16 char, which suits the codes above because each is
        /// below 0x10000.
        /// </summary>
        public static string Glyph(int code)
        {
            return ((char)code).ToString();
        }

        /// <summary>دسته بر اساس شماره ذخیره‌شده در دیتابیس</summary>
        public static FileKind KindOf(int code)
        {
            // Linear search of Kinds by Code; an unknown code such as 0 returns Other rather than
            // null.
            return Kinds.FirstOrDefault(delegate(FileKind k) { return k.Code == code; }) ?? Other;
        }

        /// <summary>دسته از روی نام/پسوند فایل (ثبت جدید/ویرایش)</summary>
        public static FileKind KindOfFile(string fileName)
        {
            // Path.GetExtension keeps the leading dot, and lowering the case lets "Photo.JPG"
            // produce ".jpg", which matches the image kind. A null name becomes "" and falls
            // through to Other.
            string ext = (Path.GetExtension(fileName ?? "") ?? "").ToLowerInvariant();
            // The first kind in Kinds order whose list contains the extension wins, so the order
            // of Kinds decides any extension listed twice.
            return Kinds.FirstOrDefault(delegate(FileKind k) { return k.Extensions.Contains(ext); }) ?? Other;
        }

        /// <summary>فقط تصاویر بیت‌مپ/Drawing با MemoryStream باز می‌شوند</summary>
        public static bool IsPicture(int code)
        {
            // Code 2 is the image kind in Kinds, so only those files are treated as pictures.
            return code == 2;
        }

        public static string OpenFilter()
        {
            // The all-files entry comes first, so it is the dialog's default filter.
            var parts = new List<string> { "همه فایل‌ها|*.*" };
            // Skips Other, whose empty extension list would produce a filter with no pattern.
            foreach (FileKind k in Kinds.Where(delegate(FileKind k) { return k.Extensions.Length > 0; }))
            {
                string joined = string.Join(";", k.Extensions.Select(delegate(string e) { return "*" + e; }));
                // Builds each description|pattern pair. For the PDF kind this gives "PDF
                // (pdf)|*.pdf", and kinds with several extensions join their patterns with ';'.
                parts.Add(k.Name + " (" + string.Join(", ", k.Extensions.Select(delegate(string e) { return e.TrimStart('.'); })) + ")|" + joined);
            }
            return string.Join("|", parts);
        }

        public static Image Icon(FileKind kind, int size)
        {
            // The cache key combines code and pixel size, for example "7:18", so one kind drawn at
            // two sizes gets two entries.
            string key = kind.Code + ":" + size;
            Image img;
            // Entries are never removed, and the same Image instance goes to every caller with
            // that key, so a caller that disposed it would break later drawing.
            if (!iconCache.TryGetValue(key, out img))
            {
                img = ButtonStyler.RenderIcon(Glyph(kind.Glyph), kind.Color, size);
                iconCache[key] = img;
            }
            return img;
        }

        public static string SizeText(long bytes)
        {
            string txt;
            System.IFormatProvider f = clsPublic.farsi_Languege_Culture;
            // Picks the unit by size. For example 1536 bytes is not below 1024 but is below
            // 1048576, so it is shown as 1536/1024 = 1.5 kilobytes formatted "#,0.#". 500 bytes
            // stays a whole number.
            if (bytes < 1024) { txt = bytes.ToString("#,0", f) + " بایت"; }
            else if (bytes < 1024 * 1024) { txt = (bytes / 1024.0).ToString("#,0.#", f) + " کیلوبایت"; }
            else { txt = (bytes / 1024.0 / 1024.0).ToString("#,0.#", f) + " مگابایت"; }
            return clsDigits.Convert(txt);
        }

        /// <summary>عنوان یک فعالیت بایگانی با حساب تعداد مدارک آن</summary>
        internal sealed class TitleNode
        {
            /// <summary>
            /// Id, ParentId and Documents come from LoadTitles. Parent, Children order, Depth, Path
            /// and TotalDocuments are set only by Arrange and Walk.
            /// </summary>
            public long Id;
            public long ParentId;
            public string Name;
            public string Description;
            public int ImportanceId;
            public string Importance;
            public DateTime? Created;
            public int Depth;
            public string Path;
            public int Documents;        // مدارک خودِ عنوان
            public int TotalDocuments;   // در کل زیر درخت
            public TitleNode Parent;
            public List<TitleNode> Children = new List<TitleNode>();

            /// <summary>
            /// Returns the full path built by Walk, so list and combo displays show the whole chain
            /// of names.
            /// </summary>
            public override string ToString() { return Path; }
        }

        /// <summary>
        /// Id/text pair placed in combo boxes; ToString supplies the text the combo displays.
        /// </summary>
        internal sealed class Option
        {
            public long Id;
            public string Text;
            public override string ToString() { return Text; }
        }

        public static List<Option> Importances()
        {
            // Sorts by ImportanceGrade in the query, then trims names in memory. A null name
            // becomes an empty string.
            return Db.Read<List<Option>>(delegate(BellaVanRepositorydbmlDataContext db)
            {
                return db.TblImportances.OrderBy(i => i.ImportanceGrade).ToList()
                    .Select(delegate(TblImportance i)
                    {
                        return new Option { Id = i.ImportanceID, Text = (i.importanceName ?? "").Trim() };
                    })
                    .ToList();
            });
        }

        public static void Select(ComboBox combo, long id)
        {
            // Matches only items that are Option instances.
            Option found = combo.Items.OfType<Option>().FirstOrDefault(delegate(Option o) { return o.Id == id; });
            if (found != null)
            {
                combo.SelectedItem = found;
            }
            else if (combo.Items.Count > 0)
            {
                // When no item has the id, the first item is selected. If the combo is empty, the
                // selection is left unchanged.
                combo.SelectedIndex = 0;
            }
        }

        public static TreeView NewTree()
        {
            var tree = new TreeView
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                RightToLeft = RightToLeft.Yes,
                RightToLeftLayout = true,
                Font = CheckFormKit.Regular(9.75f),
                ForeColor = CheckFormKit.Ink,
                ItemHeight = 32,
                Indent = 22,
                FullRowSelect = true,
                HideSelection = false,
                ShowLines = false,
                ShowRootLines = true,
            };
            // Images are 18x18 to match the icons rendered below. FillTree uses the "folder" and
            // "open" keys, and the tree-level keys give those same defaults to any other node.
            var images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(18, 18) };
            images.Images.Add("folder", ButtonStyler.RenderIcon(Glyph(GFolder), Accent, 18));
            images.Images.Add("open", ButtonStyler.RenderIcon(Glyph(GFolderOpen), Accent, 18));
            images.Images.Add("all", ButtonStyler.RenderIcon(Glyph(GArchive), CheckFormKit.Accent, 18));
            tree.ImageList = images;
            tree.ImageKey = "folder";
            tree.SelectedImageKey = "open";
            // Ties disposal of the ImageList to the tree, since the tree holds a reference to it
            // but the ImageList is a separate component.
            tree.Disposed += delegate { images.Dispose(); };
            return tree;
        }

        /// <summary>
        /// Appends to the existing nodes without clearing them. Each TreeNode gets its TitleNode as
        /// Tag, which FindNode depends on, and the text from the text callback is passed through
        /// clsDigits.Convert.
        /// </summary>
        public static void FillTree(TreeView tree, IEnumerable<TitleNode> roots,
            Func<TitleNode, string> text, Func<TitleNode, bool> visible)
        {
            foreach (TitleNode r in roots)
            {
                // A null visible callback shows everything. A title that is filtered out is
                // skipped together with its whole subtree, because its children are never visited.
                if (visible != null && !visible(r)) continue;
                TreeNode node = new TreeNode(clsDigits.Convert(text(r))) { Tag = r, ImageKey = "folder", SelectedImageKey = "open" };
                tree.Nodes.Add(node);
                AddChildren(node, r, text, visible);
            }
        }

        /// <summary>
        /// Recursive step of FillTree that applies the same text and visibility rules to each level
        /// of Children.
        /// </summary>
        private static void AddChildren(TreeNode parent, TitleNode node, Func<TitleNode, string> text, Func<TitleNode, bool> visible)
        {
            foreach (TitleNode c in node.Children)
            {
                if (visible != null && !visible(c)) continue;
                TreeNode child = new TreeNode(clsDigits.Convert(text(c))) { Tag = c, ImageKey = "folder", SelectedImageKey = "open" };
                parent.Nodes.Add(child);
                AddChildren(child, c, text, visible);
            }
        }

        /// <summary>نود با شناسه عنوان، برای جست‌وجو</summary>
        public static TreeNode FindNode(TreeNodeCollection nodes, long id)
        {
            // Depth-first, pre-order search that returns the first node whose Tag is a TitleNode
            // with this id, or null when none matches. Nodes with other Tag types are searched
            // through but never returned.
            foreach (TreeNode n in nodes)
            {
                TitleNode t = n.Tag as TitleNode;
                if (t != null && t.Id == id) return n;
                TreeNode child = FindNode(n.Nodes, id);
                if (child != null) return child;
            }
            return null;
        }

        /// <summary>هر واژه در نام مسیر</summary>
        public static bool Matches(string text, string key)
        {
            return clsSearchWords.MatchesAll(text, key);
        }

        /// <summary>
        /// Maps Persian and Arabic-Indic digits to ASCII, so '۵' becomes '5', and replaces the
        /// Arabic yeh and kaf characters with their Persian forms.
        /// </summary>
        private static string Latin(string s)
        {
            var chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] >= '۰' && chars[i] <= '۹') chars[i] = (char)('0' + (chars[i] - '۰'));
                else if (chars[i] >= '٠' && chars[i] <= '٩') chars[i] = (char)('0' + (chars[i] - '٠'));
                else if (chars[i] == 'ي') chars[i] = 'ی';
                else if (chars[i] == 'ك') chars[i] = 'ک';
            }
            return new string(chars);
        }

        // ================================================================== درخت عنوان‌ها

        /// <summary>درخت عنوان‌های بایگانی با حساب تعداد مدارک هر عنوان</summary>
        public static List<TitleNode> LoadTitles()
        {
            return Db.Read<List<TitleNode>>(delegate(BellaVanRepositorydbmlDataContext db)
            {
                // Lookup of importance names by id, so each title can show its name without a
                // query per title.
                Dictionary<int, string> importances = db.TblImportances.ToList()
                    .ToDictionary(i => i.ImportanceID, i => (i.importanceName ?? "").Trim());
                // Counts documents per title inside the database and brings back only id/count
                // pairs. Titles with no TblArchiveMains rows get no entry and later read as 0.
                Dictionary<long, int> counts = db.TblArchiveMains
                    .GroupBy(m => m.ArchiveTitleID)
                    .Select(g => new { Key = g.Key, Count = g.Count() })
                    .ToList()
                    .ToDictionary(x => x.Key, x => x.Count);

                // Loads every title row at once. Parent links are resolved in memory by Arrange
                // rather than through the database.
                List<TitleNode> all = db.TblArchiveTitles.ToList()
                    .Select(delegate(TblArchiveTitle t)
                    {
                        return new TitleNode
                        {
                            Id = t.ArchiveTitleID,
                            ParentId = t.ArchiveTitleParentID,
                            Name = (t.ArchiveTitleName ?? "").Trim(),
                            Description = t.ArchiveDescription ?? "",
                            ImportanceId = t.ImportanceID,
                            Importance = importances.ContainsKey(t.ImportanceID) ? importances[t.ImportanceID] : "",
                            Created = t.DateOfCreate,
                            Documents = counts.ContainsKey(t.ArchiveTitleID) ? counts[t.ArchiveTitleID] : 0,
                        };
                    })
                    .ToList();
                // Returns the flat pre-order list from Arrange, not just the roots. Callers reach
                // the tree through Children, or through Depth and Path on each item.
                return Arrange(all);
            });
        }

        /// <summary>ترتیب پیمایشی و تعداد مدارک زیر درخت</summary>
        private static List<TitleNode> Arrange(List<TitleNode> all)
        {
            var byId = new Dictionary<long, TitleNode>();
            // If two rows share an Id, the later one wins in this map.
            foreach (TitleNode n in all) byId[n.Id] = n;

            var roots = new List<TitleNode>();
            foreach (TitleNode n in all)
            {
                TitleNode parent;
                // A title is attached only when it has a nonzero parent other than itself, that
                // parent exists, and attaching would not close a loop. Otherwise it becomes a
                // root, so orphaned or circular rows still appear.
                if (n.ParentId != 0 && n.ParentId != n.Id && byId.TryGetValue(n.ParentId, out parent) && !IsAncestor(n, parent, byId))
                {
                    n.Parent = parent;
                    parent.Children.Add(n);
                }
                else
                {
                    // Roots include titles whose parent was rejected above. With A.ParentId = B
                    // and B.ParentId = A, both checks find a loop, so A and B both become roots.
                    roots.Add(n);
                }
            }

            var ordered = new List<TitleNode>();
            // Roots are visited alphabetically by Name, which fixes the order of the returned
            // list.
            foreach (TitleNode r in roots.OrderBy(delegate(TitleNode t) { return t.Name; }))
            {
                Walk(r, 0, "", ordered);
            }
            return ordered;
        }

        /// <summary>آیا candidate بالای node در همان زیر درخت است؟ (جلو چرخهٔ تهیه از دادهٔ خراب)</summary>
        private static bool IsAncestor(TitleNode node, TitleNode candidate, Dictionary<long, TitleNode> byId)
        {
            // Follows ParentId values upward from the candidate. The seen set ends the climb if
            // the stored parent ids already loop among other rows.
            var seen = new HashSet<long>();
            TitleNode cur = candidate;
            while (cur != null && seen.Add(cur.Id))
            {
                // True means node already sits above candidate in the stored parent chain, so
                // making candidate its parent would create a loop.
                if (cur.ParentId == node.Id) return true;
                // Stops at parent id 0 or at an id missing from the map.
                cur = cur.ParentId != 0 && byId.TryGetValue(cur.ParentId, out var p) ? p : null;
            }
            return false;
        }

        /// <summary>پیمایش عمقی و تعداد مدارک این عنوان و زیرمجموعها</summary>
        private static int Walk(TitleNode node, int depth, string prefix, List<TitleNode> ordered)
        {
            // Pre-order walk. For example, root "A" with 2 documents and one child "B" with 3
            // gives B.Depth = 1, B.Path = "A" + PathSeparator + "B", A.TotalDocuments = 5 and
            // B.TotalDocuments = 3.
            node.Depth = depth;
            node.Path = prefix.Length == 0 ? node.Name : prefix + PathSeparator + node.Name;
            // The parent is added before its children, so the ordered list reads top-down like the
            // tree.
            ordered.Add(node);
            int total = node.Documents;
            foreach (TitleNode c in node.Children.OrderBy(delegate(TitleNode t) { return t.Name; }).ToList())
            {
                total += Walk(c, depth + 1, node.Path, ordered);
            }
            // Stores the children sorted by name, so FillTree and Subtree see the same order as
            // the list.
            node.Children = node.Children.OrderBy(delegate(TitleNode t) { return t.Name; }).ToList();
            node.TotalDocuments = total;
            return total;
        }

        /// <summary>
        /// Joins names in TitleNode.Path; the padding spaces are part of the displayed text.
        /// </summary>
        public const string PathSeparator = "  ›  ";

        /// <summary>همه شناسه‌های یک عنوان و فرزندانش، برای شمارش و جست‌وجو</summary>
        public static HashSet<long> Subtree(TitleNode node)
        {
            // Iterative depth-first gathering of the node's own id and every descendant's id. A
            // title reached twice is expanded only once, so the walk ends even on repeated nodes.
            var ids = new HashSet<long>();
            var stack = new Stack<TitleNode>();
            stack.Push(node);
            while (stack.Count > 0)
            {
                TitleNode n = stack.Pop();
                if (ids.Add(n.Id))
                {
                    foreach (TitleNode c in n.Children) stack.Push(c);
                }
            }
            return ids;
        }


        #region فایل مدرک بایگانی

        /// <summary>
        /// Reads only metadata plus the byte length of ArchiveFile, so the content is not
        /// transferred. A null file reads as size 0. The column names match the FileInfoRow
        /// properties that ExecuteQuery fills by name.
        /// </summary>
        private const string FileInfoSql = "SELECT ArchiveDetailsID, ArchiveMainID, FileName, FileTypeID, ArchiveDetialsDescription, Path, CAST(ISNULL(DATALENGTH(ArchiveFile), 0) AS bigint) AS Size FROM dbo.TblArchiveDetails";

        /// <summary>باز کردن فایل بایگانی با برنامهٔ پیش‌فرض ویندوز</summary>
        public static void OpenFile(string fileName, byte[] data)
        {
            // A null content is reported to the user rather than treated as an error. An empty
            // array is still written and opened.
            if (data == null)
            {
                AppMessageBox.Show("محتوای این فایل در بایگانی نیست.", "باز کردن فایل",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                // A fresh folder named from the first 8 hex characters of a new GUID keeps two
                // opened files with the same name from overwriting each other.
                string dir = Path.Combine(Path.GetTempPath(), "IHesab", "Archive", Guid.NewGuid().ToString("N").Substring(0, 8));
                Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, SafeName(fileName));
                File.WriteAllBytes(file, data);
                // UseShellExecute hands the file to the program Windows associates with its
                // extension.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // Write, launch and association failures are logged and shown as a message instead
                // of being thrown.
                clsErrorLog.Write(ex, "باز کردن فایل بایگانی");
                AppMessageBox.Show("فایل باز نشد. شاید برنامه‌ای برای باز کردن این نوع فایل نصب نیست.\n\n" + ex.Message,
                    "باز کردن فایل", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Returns silently on null data. Cancelling the dialog writes nothing, and write failures
        /// are logged and shown as a message.
        /// </summary>
        public static void SaveFileAs(IWin32Window owner, string fileName, byte[] data)
        {
            if (data == null) return;
            using (var dialog = new SaveFileDialog())
            {
                dialog.FileName = SafeName(fileName);
                string ext = Path.GetExtension(fileName ?? "");
                // For "report.pdf" the filter becomes "pdf|*.pdf|" followed by the all-files
                // entry. A name without an extension gets only the all-files entry.
                dialog.Filter = (string.IsNullOrEmpty(ext) ? "" : ext.TrimStart('.') + "|*" + ext + "|") + "همه فایل‌ها|*.*";
                if (dialog.ShowDialog(owner) != DialogResult.OK) return;
                try
                {
                    File.WriteAllBytes(dialog.FileName, data);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "ذخیره فایل بایگانی");
                    AppMessageBox.Show("فایل ذخیره نشد.\n\n" + ex.Message, "ذخیره فایل",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
        public static string SafeName(string fileName)
        {
            // Null or blank names become "file". Each character Windows forbids in file names
            // becomes '_', so "a/b.txt" gives "a_b.txt".
            string name = string.IsNullOrWhiteSpace(fileName) ? "file" : fileName.Trim();
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return name;
        }

        /// <summary>محتوای یک فایل بایگانی</summary>
        public static byte[] LoadFileData(long detailId)
        {
            return Db.Read<byte[]>(delegate(BellaVanRepositorydbmlDataContext db)
            {
                // Selects only the file column for one detail row. No row, or a null column, gives
                // null, which OpenFile and SaveFileAs handle.
                System.Data.Linq.Binary bin = db.TblArchiveDetails.Where(d => d.ArchiveDetailsID == detailId).Select(d => d.ArchiveFile).FirstOrDefault();
                return bin == null ? null : bin.ToArray();
            });
        }

        /// <summary>حذف مدرک بایگانی با همه فایلهایش</summary>
        public static bool DeleteDocument(long archiveMainId, long number, string name)
        {
            // Asks for confirmation with No as the default button. Any answer other than Yes
            // returns false before anything is deleted.
            if (AppMessageBox.Show(clsDigits.Convert(string.Format("مدرک شماره {0} «{1}» با همه فایل‌هایش حذف شود؟", number, (name ?? "").Trim())),
                "حذف مدرک", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return false;
            bool ok = Db.Save(delegate
            {
                // Works on the shared context from clsPublic rather than a context passed in.
                BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                // Marks all detail rows for deletion before the main row, and one SubmitChanges
                // sends both, so the document and its files go together.
                foreach (TblArchiveDetail d in db.TblArchiveDetails.Where(d => d.ArchiveMainID == archiveMainId).ToList()) db.TblArchiveDetails.DeleteOnSubmit(d);
                TblArchiveMain m = db.TblArchiveMains.FirstOrDefault(x => x.ArchiveMainID == archiveMainId);
                if (m != null) db.TblArchiveMains.DeleteOnSubmit(m);
                db.SubmitChanges();
            });
            // Resets the shared state only when Db.Save reports success. The result tells the
            // caller whether to refresh.
            if (ok) Db.ResetShared();
            return ok;
        }

        #endregion

        /// <summary>سطر مشخصات فایل بایگانی</summary>
        internal sealed class FileInfoRow
        {
            /// <summary>
            /// Property names match the column aliases in FileInfoSql, which is what lets
            /// ExecuteQuery map each row.
            /// </summary>
            public long ArchiveDetailsID { get; set; }
            public long ArchiveMainID { get; set; }
            public string FileName { get; set; }
            public int FileTypeID { get; set; }
            public string ArchiveDetialsDescription { get; set; }
            public string Path { get; set; }
            public long Size { get; set; }
        }

        /// <summary>مشخصات فایل‌ها، بدون ستون تصویر و فایل</summary>
        public static List<FileInfoRow> LoadFileInfos(long archiveMainId)
        {
            return Db.Read<List<FileInfoRow>>(delegate(BellaVanRepositorydbmlDataContext db)
                {
                    // Id 0 loads the file information of every document, grouped by document. Any
                    // other id is passed as a {0} query parameter rather than pasted into the SQL
                    // text.
                    return archiveMainId == 0
                        ? db.ExecuteQuery<FileInfoRow>(FileInfoSql + " ORDER BY ArchiveMainID, ArchiveDetailsID").ToList()
                        : db.ExecuteQuery<FileInfoRow>(FileInfoSql + " WHERE ArchiveMainID = {0} ORDER BY ArchiveDetailsID", archiveMainId).ToList();
                });
        }

        public static void AddIconColumn(DataGridView grid, Func<int, FileKind> kindOfRow)
        {
            // Adds a fixed 40-pixel column that holds no value of its own; its content is drawn by
            // the CellPainting handler.
            CheckFormKit.AddColumn(grid, "clmIcon", "", 40).Resizable = DataGridViewTriState.False;
            grid.CellPainting += delegate(object sender, DataGridViewCellPaintingEventArgs e)
            {
                // Header cells (index below 0) and other columns keep their normal painting.
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || grid.Columns[e.ColumnIndex].Name != "clmIcon") return;
                FileKind kind = kindOfRow(e.RowIndex);
                // A null kind from the callback leaves the cell to the default painting.
                if (kind == null) return;
                e.PaintBackground(e.CellBounds, (e.State & DataGridViewElementStates.Selected) != 0);
                var img = ArchiveKit.Icon(kind, 18);
                // Centres the cached 18-pixel icon. In a 40x32 cell it is drawn at offset
                // ((40-18)/2, (32-18)/2) = (11, 7).
                e.Graphics.DrawImage(img, e.CellBounds.X + (e.CellBounds.Width - img.Width) / 2,
                    e.CellBounds.Y + (e.CellBounds.Height - img.Height) / 2, img.Width, img.Height);
                // Marking the event handled stops the grid from painting the cell again over the
                // icon.
                e.Handled = true;
            };
        }

        #region جست‌وجو

        /// <summary>نوار جست‌وجوی شیری با زمینه سفید</summary>
        public static Panel SearchBar(TextBox box)
        {
            // Only creates the panel and stores the box in Tag. PlaceSearch must be called
            // afterwards to add the box to the panel and position it.
            var bar = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Color.White };
            box.RightToLeft = RightToLeft.Yes;
            // Limits a search query to 80 characters.
            box.MaxLength = 80;
            bar.Tag = box;
            return bar;
        }

        public static void PlaceSearch(Panel bar)
        {
            // Reads back the box stored by SearchBar. The cast fails for a panel whose Tag is not
            // a TextBox.
            var box = (TextBox)bar.Tag;
            const int pad = 16;
            box.Parent = bar;
            box.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // Frames the box 16 pixels from each side at height 38, with a width of at least 80.
            // For example, a 400-pixel bar gives a 368-pixel box.
            FieldStyler.DecorateFramed(box, new Rectangle(pad, 9, Math.Max(80, bar.Width - pad * 2), 38), 38);
            // The right anchor is added only after placement, so from then on the box widens and
            // narrows with the bar.
            box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        #endregion
    }
}
