/*
 * Builds the glyph template bank from rendered fonts and runs receipt reading with self-learning
 * on top of it. GlyphBankBuilder renders Persian, Arabic and Latin digits, punctuation and some
 * letters, in regular and bold, at three em sizes, two of which pass through JPEG. It segments
 * each rendered row with the same InkMap and PageLayout steps used on photos and stores features
 * through GlyphFeature. ReceiptOcrEngine loads a base bank plus learned templates and labels, then
 * prepares the page, reads text through Tesseract and parses fields under one lock. For fields
 * that passed a check, or that the user corrected, it adds their glyph features back into the bank
 * and saves it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Text;

namespace BellaVan.ReceiptOcr
{
	internal static class GlyphBankBuilder
	{
		public const string PersianDigits = "۰۱۲۳۴۵۶۷۸۹";
		public const string ArabicDigits = "٠١٢٣٤٥٦٧٨٩";
		public const string LatinDigits = "0123456789";
		private const string PersianLetters = "اآبپتثجچحخدذرزژسشصضطظعغفقکگلمنوهیءئ";
		private const string LatinLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
		private const string Symbols = "()[]%+=#@&?!|_<>\"'";

		/// <summary>فونت‌ها را در چند اندازه و کیفیت رندر می‌کند و قالب‌هایشان را در یک بانک جمع می‌کند.
		///
		/// هر فونت با سبک عادی و پررنگ ساخته می‌شود؛ برای هر سبک همه‌ی گونه‌ها
		/// (اندازه‌ی Em و کیفیت JPEG) رندر می‌شوند.
		/// </summary>
		public static GlyphBank Build(IEnumerable<string> fontFiles, IEnumerable<string> families, Action<string> log)
		{
			var bank = new GlyphBank();

			using (var privates = new PrivateFontCollection())
			{
				var chosen = new List<FontFamily>();
				// A font file that fails to load is logged and skipped; the build carries on with
				// the rest.
				foreach (var file in fontFiles ?? Enumerable.Empty<string>())
				{
					try
					{
						var _ = privates.Families.Length;
						privates.AddFontFile(file);
					}
					catch (Exception ex)
					{
						log?.Invoke("فونت خوانده نشد: " + Path.GetFileName(file) + " — " + ex.Message);
					}
				}
				// Private fonts come first, then installed families matched by case-insensitive
				// name; unmatched names are dropped without a log entry, and a family named twice
				// is rendered twice.
				chosen.AddRange(privates.Families);

				using (var sys = new InstalledFontCollection())
				{
					foreach (var name in families ?? Enumerable.Empty<string>())
					{
						var fam = sys.Families.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
						if (fam != null) chosen.Add(fam);
					}
				}

				int n = 0;
				foreach (var f in chosen)
				{
					n++;
					var styles = new[] { FontStyle.Regular, FontStyle.Bold };
					foreach (var style in styles)
					{
						if (!f.IsStyleAvailable(style)) continue;
						int before = bank.Count;
						// An exception stops the remaining variants for this style only; templates
						// already added stay, and the log line still reports the gain.
						try
						{
							foreach (var v in Variants)
							{
								// Only the first 400 families may contribute letter and symbol
								// templates; later families add digits and punctuation only.
								AddFont(bank, f, style, v, n <= 400);
							}
						}
						catch (Exception ex)
						{
							log?.Invoke("خطا در " + f.Name + ": " + ex.Message);
						}

						log?.Invoke(f.Name + " " + style + ": +" + (bank.Count - before));
					}
				}
			}

			return bank;
		}

		/// <summary>
		/// Each entry pairs the character drawn with the value it stands for, so the Arabic comma
		/// and thousands separator read as ',', and the bullet, circle, cross and star forms read
		/// as '*'.
		/// </summary>
		private static readonly string[] Punct = { ",,", "٬,", "،,", "..", "٫.", "//", "::", "--", "–-", "−-", "**", "•*", "●*", "×*", "✱*", "＊*" };

		/// <summary>
		/// Em is the pixel font size, JpegQuality 0 means no JPEG pass, and WithOthers allows
		/// letter rows.
		/// </summary>
		private static readonly Variant[] Variants =
		{
			new Variant { Em = 48f, JpegQuality = 0, WithOthers = true },
			new Variant { Em = 22f, JpegQuality = 78, WithOthers = false },
			new Variant { Em = 14f, JpegQuality = 62, WithOthers = false }
		};

		internal sealed class Variant
		{
			public float Em;
			public int JpegQuality;
			public bool WithOthers;
		}

		/// <summary>یک اندازه‌ی فونت را رندر می‌کند و قالب‌هایش را به بانک می‌افزاید.</summary>
		private static void AddFont(GlyphBank bank, FontFamily family, FontStyle style, Variant v, bool others)
		{
			using (var font = new System.Drawing.Font(family, v.Em, style, GraphicsUnit.Pixel))
			{
				// Renders are resampled to the 48-pixel size; e.g. Em 14 gives scale ≈ 3.43.
				double scale = 48.0 / v.Em;
				// Arabic digits get Latin value chars by index, so '٣' becomes '3'; the Persian
				// digits on this row are kept too, since the extra kind is KindDigit.
				AddRow(bank, font, v, scale, PersianDigits, 1, ArabicDigits.Select(c => new KeyValuePair<char, char>(c, (char)('0' + ArabicDigits.IndexOf(c)))).ToList(), GlyphTemplate.KindDigit);
				// Persian digits head this row only to set the digit band; AddRow drops them
				// because Persian script with punctuation does not keep digits.
				AddRow(bank, font, v, scale, PersianDigits, 1, Punct.Select(p => new KeyValuePair<char, char>(p[0], p[1])).ToList(), GlyphTemplate.KindPunct);

				// رقم‌های لاتین فقط اگر از رقم‌های فارسی تشخیص‌پذیر باشند.
				bool distinct = !SameShape(font, '4', '۴') || !SameShape(font, '7', '۷');
				// Latin digits are stored only when this font draws 4 or 7 differently from the
				// Persian forms; a font with shared digit shapes adds no Latin digit or Latin
				// letter templates.
				if (distinct)
					AddRow(bank, font, v, scale, LatinDigits, 2, Punct.Select(p => new KeyValuePair<char, char>(p[0], p[1])).ToList(), GlyphTemplate.KindPunct);
				if (others && v.WithOthers && !distinct)
				{
					AddRow(bank, font, v, scale, PersianDigits, 1, PersianLetters.Select(c => new KeyValuePair<char, char>(c, '?')).ToList(), GlyphTemplate.KindOther);
				}
				else if (others && v.WithOthers)
				{
					AddRow(bank, font, v, scale, PersianDigits, 1, PersianLetters.Select(c => new KeyValuePair<char, char>(c, '?')).ToList(), GlyphTemplate.KindOther);
					AddRow(bank, font, v, scale, LatinDigits, 2, (LatinLetters + Symbols).Select(c => new KeyValuePair<char, char>(c, '?')).ToList(), GlyphTemplate.KindOther);
				}
			}
		}

		/// <summary>یک ردیف از رشته را رندر و جدا می‌کند و قالب‌هایش را به بانک می‌افزاید.</summary>
		private static void AddRow(GlyphBank bank, System.Drawing.Font font, Variant v, double scale, string digits, byte script, List<KeyValuePair<char, char>> extra, byte extraKind)
		{
			// Worked at Em 48: cell 125, pad 58, height 202; a 20-char row is 125×21 = 2625 wide,
			// leaving half a cell of margin at each side.
			int cell = (int)Math.Ceiling(font.Size * 2.6);
			int pad = (int)Math.Ceiling(font.Size * 1.2);
			int n = digits.Length + extra.Count;
			int width = cell * n + cell;
			int height = (int)Math.Ceiling(font.Size * 4.2);

			ColorImage color;
			using (var bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb))
			using (var g = Graphics.FromImage(bmp))
			using (var sf = new StringFormat(StringFormat.GenericTypographic))
			{
				g.Clear(Color.White);
				g.TextRenderingHint = TextRenderingHint.AntiAlias;
				sf.Alignment = StringAlignment.Center;
				sf.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

				for (int i = 0; i < n; i++)
				{
					char ch = i < digits.Length ? digits[i] : extra[i - digits.Length].Key;
					// Char i is centered at cell×(i+1), which the slot formula below maps back to
					// i.
					g.DrawString(ch.ToString(), font, Brushes.Black, new RectangleF(cell / 2f + i * cell, pad, cell, height - pad), sf);
				}

				color = Degrade(bmp, v.JpegQuality);
			}

			// Skipped at Em 48, so the base size is not resampled; slot width below follows the
			// same scale.
			if (Math.Abs(scale - 1.0) > 0.01)
				color = color.Transform(scale, 0);

			// قد ریشه، نیم‌عرض و شکل از همان ابزاری که روی تصاویر اجرا می‌شود.
			double cell2 = cell * scale;
			var map = InkMap.Compute(color);
			var layout = PageLayout.Blobify(map);
			var slots = new Glyph[n];
			foreach (var b in layout.Blobs)
			{
				// Specks under 3 pixels are ignored.
				if (b.Area < 3) continue;
				// Worked: a blob centered at 3.2×cell2 gives 2.7, so slot 2, the cell whose center
				// is 3×cell2; parts of a multi-part character merge into one box.
				int slot = (int)(((b.X0 + b.X1) / 2.0 - cell2 / 2.0) / cell2);
				if (slot < 0 || slot >= n) continue;
				var g = slots[slot];
				if (g == null) slots[slot] = g = new Glyph { X0 = b.X0, Y0 = b.Y0, X1 = b.X1, Y1 = b.Y1 };
				else
				{
					g.X0 = Math.Min(g.X0, b.X0); g.Y0 = Math.Min(g.Y0, b.Y0);
					g.X1 = Math.Max(g.X1, b.X1); g.Y1 = Math.Max(g.Y1, b.Y1);
				}
				g.Blobs.Add(b);
			}

			// Height of the tallest digit; if it is under 6 pixels, nothing from this row is
			// stored.
			int band = 0;
			for (int i = 0; i < digits.Length; i++)
				if (slots[i] != null && slots[i].Hh > band) band = slots[i].Hh;
			if (band < 6) return;

			// The band spans only digits at least 80% as tall as the tallest, so short marks among
			// them do not move it.
			var db = new DigitBand { Top = float.MaxValue, Bottom = float.MinValue };
			for (int i = 0; i < digits.Length; i++)
			{
				var g = slots[i];
				if (g != null && g.Hh >= 0.8 * band)
				{
					db.Top = Math.Min(db.Top, (float)g.Y0);
					db.Bottom = Math.Max(db.Bottom, (float)g.Y1);
				}
			}

			// ارقام ردیف فقط همراه ارقام عربی، یا در خط لاتین همراه نشانه‌ها، به بانک می‌روند.
			bool keepDigits = extraKind == GlyphTemplate.KindDigit || (script == 2 && extraKind == GlyphTemplate.KindPunct);
			// Digits are stored from the Arabic-digit row and the Latin punctuation row only, so
			// each Persian or Latin digit enters once per variant rather than once per row; '0'+i
			// works because both digit strings run 0 to 9.
			for (int i = 0; i < n; i++)
			{
				var g = slots[i];
				if (g == null) continue;
				bool isDigit = i < digits.Length;
				if (isDigit && !keepDigits) continue;

				var tpl = new GlyphTemplate
				{
					Ch = isDigit ? digits[i] : extra[i - digits.Length].Key,
					Value = isDigit ? (char)('0' + i) : extra[i - digits.Length].Value,
					Kind = isDigit ? GlyphTemplate.KindDigit : extraKind,
					Script = script
				};
				tpl.Px = GlyphFeature.Extract(layout, g, out tpl.Aspect);
				float h = db.Height;
				tpl.RelH = g.Hh / h;
				// Worked: band rows 10..49 (40 high) and a comma at rows 44..55 give RelTop 0.85
				// and RelBot −0.15.
				tpl.RelTop = (g.Y0 - db.Top) / h;
				tpl.RelBot = (db.Bottom - g.Y1) / h;

				// قالب نزدیک به قالب‌های موجود افزوده نمی‌شود؛ برای حرف‌ها و نمادها فاصله‌ی بیشتری لازم است.
				bank.AddDistinct(tpl, tpl.Kind == GlyphTemplate.KindOther ? 0.014f : 0.005f);
			}
		}

		private static bool SameShape(System.Drawing.Font font, char a, char b)
		{
			var sa = Stamp(font, a);
			var sb = Stamp(font, b);
			if (sa.Length != sb.Length) return false;
			long diff = 0;
			for (int i = 0; i < sa.Length; i++)
				diff += Math.Abs(sa[i] - sb[i]);
			// Passes only if the mean absolute byte difference is below 0.05, meaning
			// near-identical renders; buffers of different lengths never match.
			return diff < sa.Length * 0.05;
		}

		private static byte[] Stamp(System.Drawing.Font font, char c)
		{
			int size = (int)Math.Ceiling(font.Size * 3f);
			using (var bmp = new Bitmap(size, size, PixelFormat.Format24bppRgb))
			{
				using (var g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					g.TextRenderingHint = TextRenderingHint.AntiAlias;
					// Both chars are drawn at the same origin on equal-size canvases, so the byte
					// arrays line up position by position.
					g.DrawString(c.ToString(), font, Brushes.Black, font.Size * 0.8f, font.Size * 0.6f, StringFormat.GenericTypographic);
				}
				return ColorImage.FromBitmap(bmp).Bgr;
			}
		}

		/// <summary>رسید خراب: تصویر رندرشده با کیفیت پایین JPEG.</summary>
		private static ColorImage Degrade(Bitmap bmp, int quality)
		{
			// Quality 0 returns the clean render; otherwise the image round-trips through an
			// in-memory JPEG so the templates carry compression artifacts.
			if (quality <= 0)
				return ColorImage.FromBitmap(bmp);

			var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
			using (var ep = new EncoderParameters(1))
			using (var ms = new MemoryStream())
			{
				ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
				bmp.Save(ms, codec, ep);
				ms.Position = 0;
				using (var back = new Bitmap(ms))
					return ColorImage.FromBitmap(back);
			}
		}
	}

	internal sealed class ReceiptOcrEngine
	{
		/// <summary>
		/// Shared by Read and the learning methods; every access after construction happens inside
		/// gate.
		/// </summary>
		private readonly GlyphBank bank = new GlyphBank();
		/// <summary>
		/// Maps label text to a field key, is handed to each ReceiptParser, and is persisted as
		/// tab-separated lines in labels.txt.
		/// </summary>
		private readonly Dictionary<string, string> learnedLabels = new Dictionary<string, string>();
		private readonly object gate = new object();
		private readonly TesseractRunner tess = new TesseractRunner();

		/// <summary>خودآموزی خودکار: وقتی خواندن رسید با معیاری مطمئن تأیید شد،
		/// عددهای خوانده‌شده به قالب‌های آموخته‌شده اضافه می‌شوند.</summary>
		public bool AutoLearn = true;
		private string learnDir;

		/// <summary>صفحه‌ی آماده‌شده در آخرین خواندن.</summary>
		public PreparedPage LastPage;

		/// <summary>آیا Tesseract برای خواندن متن در دسترس است.</summary>
		public bool TextReady { get { return tess.Ready; } }

		public ReceiptOcrEngine(Stream baseBank, string tesseractExe, string tessData, string learnFolder)
		{
			// Base templates load with source 0, before the learned ones with source 1.
			bank.Load(baseBank, 0);
			tess.Exe = tesseractExe;
			tess.Data = tessData;
			learnDir = learnFolder;
			LoadLearned();
		}

		/// <summary>مسیر قالب‌های خودآموخته و برچسب‌های یادگرفته‌شده.</summary>
		private string LearnedBankPath { get { return Path.Combine(learnDir, "learned.bank"); } }
		private string LearnedLabelsPath { get { return Path.Combine(learnDir, "labels.txt"); } }

		private void LoadLearned()
		{
			// With no learn folder, learning still updates the in-memory bank, but nothing is read
			// from or written to disk.
			if (string.IsNullOrEmpty(learnDir)) return;
			try
			{
				if (File.Exists(LearnedBankPath))
				{
					using (var fs = File.OpenRead(LearnedBankPath))
						bank.Load(fs, 1);
				}
				if (File.Exists(LearnedLabelsPath))
				{
					foreach (var line in File.ReadAllLines(LearnedLabelsPath, Encoding.UTF8))
					{
						var p = line.Split('\t');
						// A line needs exactly one tab and a non-blank label; a later line for the
						// same label overrides an earlier one.
						if (p.Length == 2 && p[0].Trim().Length > 0)
							learnedLabels[p[0].Trim()] = p[1].Trim();
					}
				}
			}
			catch (Exception)
			{
				// پوشه‌ی خودآموزی خراب نباید خواندن را از کار بیندازد
			}
		}

		private void SaveLearned()
		{
			if (string.IsNullOrEmpty(learnDir)) return;
			Directory.CreateDirectory(learnDir);
			// The bank is written to a temporary file first and only then moved over learned.bank,
			// so a failed write leaves the old file.
			var tmp = LearnedBankPath + ".tmp";
			using (var fs = File.Create(tmp))
				bank.Save(fs, true);
			if (File.Exists(LearnedBankPath)) File.Delete(LearnedBankPath);
			File.Move(tmp, LearnedBankPath);
			// The labels file is rewritten whole on every save.
			File.WriteAllLines(LearnedLabelsPath, learnedLabels.Select(kv => kv.Key + "\t" + kv.Value), Encoding.UTF8);
		}

		/// <summary>تعداد قالب‌های خودآموخته‌شده از تصاویر واقعی.</summary>
		public int LearnedCount { get { return bank.LearnedCount; } }

		public int TemplateCount { get { return bank.Count; } }

		public ReceiptResult Read(string imagePath)
		{
			return Read(ColorImage.Load(imagePath));
		}

		/// <summary>تصویر رسید را آماده می‌کند و متن و عددهایش را می‌خواند.</summary>
		public ReceiptResult Read(ColorImage image)
		{
			// One lock covers preparation, parsing, learning and saving, so concurrent calls run
			// one at a time.
			lock (gate)
			{
				var sw = Stopwatch.StartNew();

				// Preparation uses the bank as it stands, including templates learned from earlier
				// receipts.
				var page = PagePreparer.Prepare(image, bank);
				TextReader2.Read(page.Layout, tess);

				var parser = new ReceiptParser(learnedLabels);
				var result = parser.Parse(page.Layout);
				result.Rotation = page.Rotation;
				if (!tess.Ready)
					result.Warnings.Add("برنامه‌ی خواندن متن (Tesseract) پیدا نشد؛ فقط عددها خوانده شد");

				// Stored even when the image is not judged a receipt.
				LastPage = page;

				if (AutoLearn && result.IsReceipt)
				{
					int learned = 0;
					foreach (var f in result.Fields.Values)
					{
						if (f.Run == null) continue;
						// Only fields carrying a luhn, iban or words check feed auto-learning.
						if (!(f.Checks.Contains("luhn") || f.Checks.Contains("iban") || f.Checks.Contains("words"))) continue;
						// رقم‌های ترمیم‌شده آموخته نمی‌شوند
						if (f.Checks.Contains("repaired")) continue;
						// With no correct value, the read chars become the labels, and glyphs
						// already matched closer than 0.035 are skipped.
						learned += LearnRun(f.Run, null, 0.035f);
					}
					// Saved only when something was added, so a receipt that matches existing
					// templates causes no disk write.
					if (learned > 0) SaveLearned();
					result.LearnedGlyphs = learned;
				}

				result.Milliseconds = sw.ElapsedMilliseconds;
				return result;
			}
		}

		/// <summary>اصلاح کاربر برای یک فیلد: رقم‌های آن فیلد با مقدار درست
		/// به قالب‌های آموخته‌شده افزوده می‌شوند.</summary>
		public int Learn(ReceiptResult result, string fieldKey, string correctValue)
		{
			lock (gate)
			{
				ReceiptField f;
				// Returns 0 for a null result, an unknown key or a field without a digit run.
				if (result == null || !result.Fields.TryGetValue(fieldKey, out f) || f.Run == null) return 0;
				// The correction is folded by RoFold before its digits are taken.
				int added = LearnRun(f.Run, RoFold.Fold(correctValue ?? ""), 0.004f);
				if (added > 0) SaveLearned();
				return added;
			}
		}

		/// <summary>فراخوان بعد از آنکه کاربر برچسبی را به فیلد دیگری نسبت داد؛
		/// دفعه‌ی بعد همان برچسب به همان فیلد خوانده می‌شود.</summary>
		public void LearnLabel(string labelText, string fieldKey)
		{
			lock (gate)
			{
				if (string.IsNullOrWhiteSpace(labelText) || string.IsNullOrWhiteSpace(fieldKey)) return;
				learnedLabels[labelText.Trim()] = fieldKey.Trim();
				SaveLearned();
			}
		}

		private int LearnRun(NumberRun run, string correct, float minDistance)
		{
			// Glyphs without a read or a feature cannot be paired or stored.
			var glyphs = run.Glyphs.Where(g => g.Read != null && g.Feature != null).ToList();

			List<char> chars;
			if (correct == null)
			{
				chars = glyphs.Select(g => g.Read.Value).ToList();
			}
			else
			{
				// Only digits and '*' from the correction are matched; other characters in it are
				// ignored.
				string digits = new string(correct.Where(c => (c >= '0' && c <= '9') || c == '*').ToArray());
				// Pairing tries digit or star glyphs, then adds dots, then uses every glyph; if no
				// try gives the same count as the correction, nothing is learned.
				var numeric = glyphs.Where(g => g.Read.IsDigit || g.Read.Value == '*').ToList();
				if (numeric.Count != digits.Length)
					numeric = glyphs.Where(g => g.Read.IsDigit || g.Read.Value == '*' || g.Read.Value == '.').ToList();
				if (numeric.Count != digits.Length) numeric = glyphs;
				if (numeric.Count != digits.Length) return 0;

				// اگر بیش از نیمی از رقم‌ها با مقدار درست نمی‌خوانند، گروه‌های عدد
				// به ترتیب وارونه چیده و دوباره مقایسه می‌شوند.
				int same = 0;
				for (int i = 0; i < numeric.Count; i++)
					if (numeric[i].Read.Value == digits[i]) same++;

				// Worked: Text "1234 5678" with glyphs g0..g7 gives tail g4..g7 then g0..g3,
				// swapping group order while keeping the order inside each group; the tail
				// replaces the direct pairing only if it matches more positions.
				if (same * 2 < digits.Length)
				{
					var unitsN = run.Text.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
					var tail = new List<Glyph>();
					int rest = numeric.Count;
					foreach (var u in unitsN.Reverse())
						rest -= u.Count(c => (c >= '0' && c <= '9') || c == '*');
					// Used only when the digit and star counts in Text add up exactly to the
					// paired glyph count.
					if (rest == 0)
					{
						int at = numeric.Count;
						foreach (var u in unitsN.Reverse())
						{
							int count = u.Count(c => (c >= '0' && c <= '9') || c == '*');
							at -= count;
							tail.AddRange(numeric.Skip(at).Take(count));
						}
						int sameTail = 0;
						for (int i = 0; i < tail.Count; i++) if (tail[i].Read.Value == digits[i]) sameTail++;
						if (sameTail > same) numeric = tail;
					}
				}

				glyphs = numeric;
				chars = digits.ToList();
			}

			int added = 0;
			// خط قالب همان خط عدد خوانده‌شده است: فارسی یا لاتین
			byte otherScript = run.Persian ? GlyphTemplate.Persian : GlyphTemplate.Latin;

			for (int i = 0; i < glyphs.Count; i++)
			{
				var g = glyphs[i];
				// glyphs and chars have equal length in both branches, so index i pairs them.
				char want = chars[i];
				bool digit = want >= '0' && want <= '9';
				// Characters outside the digits and ",./:-*", such as '?' from an uncertain read,
				// are not learned.
				if (!digit && ",./:-*".IndexOf(want) < 0) continue;
				// نمونه‌ای که همین حالا هم دقیق خوانده شده چیزی به بانک اضافه نمی‌کند
				if (correct == null && g.Read.Dist < minDistance) continue;

				var tpl = new GlyphTemplate
				{
					Ch = want,
					Value = want,
					Kind = digit ? GlyphTemplate.KindDigit : GlyphTemplate.KindPunct,
					Script = otherScript,
					// قالب آموخته از رسید واقعی
					Source = 1,
					Aspect = g.Aspect,
					Px = g.Feature
				};
				// Without a band, the template gets RelH 1 and leaves RelTop and RelBot at 0.
				if (run.HasBand)
				{
					float h = run.Band.Height;
					tpl.RelH = g.Hh / h;
					tpl.RelTop = (g.Y0 - run.Band.Top) / h;
					tpl.RelBot = (run.Band.Bottom - g.Y1) / h;
				}
				else
				{
					tpl.RelH = 1f;
				}
				// Auto-learned shapes must lie at least 0.012 from existing ones, user corrections
				// only 0.002; the return value counts templates actually added.
				if (bank.AddDistinct(tpl, correct == null ? 0.012f : 0.002f)) added++;
			}

			return added;
		}
	}
}
