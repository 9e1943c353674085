/*
 * Turns one segmented glyph into a fixed 16×24 grayscale feature and compares two such features.
 * It also holds the record types for a stored template, a row's digit band and a per-glyph match
 * result. Extract crops the glyph's box from the page ink map, drops pixels that belong to other
 * blobs, and rescales the ink to 0..1. It then fits the glyph centered with its aspect kept,
 * resamples it and blurs it with a 3×3 kernel. PixelDistance gives the mean squared difference of
 * two features, scaled to 0..1, and returns 9 when it stops early, the same value GlyphRead's
 * distance fields start at.
 */
using System;

namespace BellaVan.ReceiptOcr
{
	/// <summary>قالب شکل یک نویسه برای تطابق.</summary>
	internal sealed class GlyphTemplate
	{
		/// <summary>
		/// Kind separates digits, punctuation and other symbols; Script uses Persian = 1 and Latin
		/// = 2.
		/// </summary>
		public const byte KindDigit = 0, KindPunct = 1, KindOther = 2;
		public const byte Persian = 1, Latin = 2;

		public char Ch;        // نویسه‌ی نمایشی
		public char Value;     // مقدار: رقم لاتین یا نشانه
		public byte Kind;
		public byte Script;    // ۱=فارسی ۲=لاتین
		public byte Source;    // 0=فونت ۱=رسید آموخته‌شده
		public float Aspect;   // نسبت عرض به ارتفاع
		public float RelH;     // ارتفاع نسبت به نوار رقم‌ها
		public float RelTop;
		public float RelBot;
		/// <summary>
		/// Row-major, GW×GH bytes, filled by GlyphFeature.Extract.
		/// </summary>
		public byte[] Px;      // ویژگی ۱۶×۲۴
	}

	/// <summary>نوار عمودی رقم‌های یک ردیف.</summary>
	internal struct DigitBand
	{
		public float Top, Bottom;
		/// <summary>
		/// Top and Bottom are inclusive pixel rows, so a band with Top 10 and Bottom 29 is 20 high.
		/// </summary>
		public float Height { get { return Bottom - Top + 1; } }
	}

	/// <summary>نتیجه خواندن یک شکل</summary>
	internal sealed class GlyphRead
	{
		public char Value = '?';
		public bool IsDigit;

		public bool Numeric;

		public bool Strong;
		public bool Small;

		public bool XStar;

		/// <summary>
		/// 9 lies above any real PixelDistance result (0..1), so these defaults read as no match
		/// yet.
		/// </summary>
		public float Dist = 9, Confidence;
		public char OtherCh = '?';
		public float OtherDist = 9;

		public char Alt = '?';
		public float AltDist = 9;

		public float PersianDist = 9, LatinDist = 9;
	}

	/// <summary>
	/// ویژگی یک شکل: تصویر خاکستری ۱۶×۲۴ با نسبت حفظ‌شده و کمی نرم‌شده.
	/// </summary>
	internal static class GlyphFeature
	{
		public const int GW = 16, GH = 24;
		public const int N = GW * GH;

		public static byte[] Extract(PageLayout page, Glyph g, out float aspect)
		{
			int w = g.W, h = g.Hh;
			aspect = w / (float)h;

			var ink = page.Ink;
			var px = ink.Px;
			var labels = page.Labels;
			int iw = ink.W;

			// Brightest blob peak, at least 1 so the two thresholds below stay positive.
			var max = 1;
			foreach (var b in g.Blobs) if (b.Peak > max) max = b.Peak;
			var v0 = 0.12f * max;
			var vFull = 0.75f * max;

			var src = new float[w * h];
			for (int sy = 0; sy < h; sy++)
			{
				var srcRow = (g.Y0 + sy) * iw + g.X0;
				for (int sx = 0; sx < w; sx++)
				{
					int label = labels[srcRow + sx];

					// پیکسل‌هایی که به لکه‌ی دیگری تعلق دارند کنار گذاشته می‌شوند.
					if (label != 0)
					{
						// Label 0 is kept; a labelled pixel counts only if one of this glyph's own
						// blobs carries that id, otherwise its src value stays 0.
						bool mine = false;
						for (int i = 0; i < g.Blobs.Count; i++) if (g.Blobs[i].Id == label) { mine = true; break; }
						if (!mine) continue;
					}

					// Worked: with max 200, v0 is 24 and vFull 150; ink 99 maps to 0.5, 24 or less
					// maps to 0, and 174 or more saturates at 1.
					var v = (px[srcRow + sx] - v0) / vFull;
					if (v <= 0) src[sy * w + sx] = 0;
					else if (v >= 1) src[sy * w + sx] = 1;
					else src[sy * w + sx] = v;
				}
			}

			// با حفظ نسبت در قاب ۱۶×۲۴ جا می‌گیرد
			double fit = Math.Min(GW / (double)w, GH / (double)h);
			// Worked: an 8×30 glyph gets fit = min(2, 0.8) = 0.8, so a 6×24 box placed at ox 5, oy
			// 0; the clamps keep rounding inside the frame and at least one pixel wide.
			int bw = Math.Max(1, Math.Min(GW, (int)Math.Round(w * fit)));
			int bh = Math.Max(1, Math.Min(GH, (int)Math.Round(h * fit)));
			int ox = (GW - bw) / 2, oy = (GH - bh) / 2;

			var buf = new float[N];

			// کوچک‌سازی با میانگین مساحت (area-average)، بزرگ‌سازی دوخطی
			double scx = w / (double)bw, scy = h / (double)bh;
			for (int y = 0; y < bh; y++)
			{
				for (int x = 0; x < bw; x++)
				{
					double v;
					// Area averaging runs only when both axes shrink; if either axis grows, the
					// bilinear branch is used for both.
					if (scx >= 1 && scy >= 1)
					{
						double ax = x * scx, bx = ax + scx, ay = y * scy, by = ay + scy;
						double sum = 0, weight = 0;
						for (int sy2 = (int)ay; sy2 < by && sy2 < h; sy2++)
						{
							// Each source pixel is weighted by how much of it overlaps the target
							// pixel's footprint on each axis.
							double wy = Math.Min(by, sy2 + 1) - Math.Max(ay, sy2);
							for (int sx2 = (int)ax; sx2 < bx && sx2 < w; sx2++)
							{
								double wx = Math.Min(bx, sx2 + 1) - Math.Max(ax, sx2);
								sum += src[sy2 * w + sx2] * wx * wy;
								weight += wx * wy;
							}
						}
						v = weight > 0 ? sum / weight : 0;
					}
					else
					{
						// Maps pixel centers; Clamp repeats edge pixels where a sample falls
						// outside the source.
						double sx = (x + 0.5) * scx - 0.5, sy = (y + 0.5) * scy - 0.5;
						int x0 = (int)Math.Floor(sx), y0 = (int)Math.Floor(sy);
						double fx = sx - x0, fy = sy - y0;
						int x00 = Clamp(x0, w), x10 = Clamp(x0 + 1, w), y00 = Clamp(y0, h), y11 = Clamp(y0 + 1, h);
						v = src[y00 * w + x00] * (1 - fx) * (1 - fy) + src[y00 * w + x10] * fx * (1 - fy)
						  + src[y11 * w + x00] * (1 - fx) * fy + src[y11 * w + x10] * fx * fy;
					}
					buf[(oy + y) * GW + ox + x] = (float)v;
				}
			}

			// نرم‌سازی ۳×۳ با وزن بیشتر برای مرکز
			var feature = new byte[N];
			for (int y = 0; y < GH; y++)
			{
				for (int x = 0; x < GW; x++)
				{
					float sum = 0, weight = 0;
					for (int dy = -1; dy <= 1; dy++)
					{
						int yy = y + dy;
						if (yy < 0 || yy >= GH) continue;
						for (int dx = -1; dx <= 1; dx++)
						{
							int xx = x + dx;
							if (xx < 0 || xx >= GW) continue;
							// Weights are 4 for the centre, 2 for edges and 1 for corners; at
							// frame borders only in-range neighbours count and the divisor shrinks
							// with them.
							float k = (dx == 0 ? 2 : 1) * (dy == 0 ? 2 : 1);
							sum += buf[yy * GW + xx] * k;
							weight += k;
						}
					}
					feature[y * GW + x] = (byte)Math.Round(255f * sum / weight);
				}
			}

			return feature;
		}

		private static int Clamp(int v, int n) { return v < 0 ? 0 : (v >= n ? n - 1 : v); }

		/// <summary>فاصله‌ی میانگین مربعی دو ویژگی؛ اگر از stopAt بگذرد زودتر ۹ برمی‌گرداند.</summary>
		public static float PixelDistance(byte[] a, byte[] b, float stopAt)
		{
			// Budget in raw squared units; e.g. stopAt 0.005 allows 0.005×384×65025 ≈ 124848.
			// stopAt 1 or more disables early exit. The full sum is at most 384×65025, which fits
			// in int.
			int limit = stopAt >= 1 ? int.MaxValue : (int)(stopAt * N * 255f * 255f);
			int sum = 0;
			for (int row = 0; row < N; row += GW)
			{
				for (int i = row; i < row + GW; i++)
				{
					var d = a[i] - b[i];
					sum += d * d;
				}
				// Checked after each 16-pixel row, so a pair can run up to one row past the budget
				// before it is rejected with 9.
				if (sum > limit) return 9f;
			}
			return sum / (255f * 255f * N);
		}
	}
}
