/*
 * Holds 8-bit gray images and builds an ink map from a colour image. Compute samples the image on
 * a coarse grid and finds the local luminance mode with integral histograms. It averages the
 * colour of cells near that mode as the background, upsamples it, and scores each pixel by its
 * largest channel difference from that background. Mask then thresholds such a map, taking the
 * larger of a global threshold derived from the median and a fraction of the nearby maximum.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BellaVan.ReceiptOcr
{
    /// <summary>تصویر خاکستری ۸بیتی. بدون حاشیه.</summary>
    internal sealed class GrayImage
    {
        public readonly int W, H;
        public readonly byte[] Px;

        public GrayImage(int w, int h) { W = w; H = h; Px = new byte[w * h]; }

        public Bitmap ToBitmap()
        {
            var bmp = new Bitmap(W, H, PixelFormat.Format24bppRgb);
            var bd = bmp.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            try
            {
                // Rows are copied one at a time because the bitmap's Stride can exceed W*3 through
                // row padding, while Px has none.
                byte[] row = new byte[W * 3];
                for (int y = 0; y < H; y++)
                {
                    int s = y * W;
                    for (int x = 0; x < W; x++)
                    {
                        byte v = Px[s + x];
                        row[x * 3] = v; row[x * 3 + 1] = v; row[x * 3 + 2] = v;
                    }
                    Marshal.Copy(row, 0, bd.Scan0 + y * bd.Stride, W * 3);
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
            return bmp;
        }

        public void SavePng(string path)
        {
            using (var bmp = ToBitmap()) bmp.Save(path, ImageFormat.Png);
        }
    }

    /// <summary>
    /// نقشه‌ی جوهر: فاصله‌ی رنگ هر پیکسل از رنگ زمینه‌ی محلی برآوردشده، و ماسک
    /// دودویی پیکسل‌های جوهر از روی آن.
    /// </summary>
    internal static class InkMap
    {
        /// <summary>
        /// Each luminance bin covers 8 levels (value &gt;&gt; 3), so 32 bins span 0..255.
        /// </summary>
        private const int Bins = 32;

        /// <summary>
        /// زمینه روی یک شبکه‌ی کاهش‌یافته برآورد می‌شود: مد روشنایی در پنجره‌ی محلی،
        /// سپس میانگین رنگ خانه‌هایی که روشنایی‌شان نزدیک آن مد است. خروجی برای هر
        /// پیکسل بیشینه‌ی اختلاف سه کانال با رنگ زمینه است (0..255).
        /// </summary>
        public static GrayImage Compute(ColorImage img)
        {
            int w = img.W, h = img.H;
            byte[] bgr = img.Bgr;
            // The window is an eighth of the shorter side, clamped to 48..200, and the grid step
            // is a sixteenth of it. Example: 1200×3000 gives win 150 and dec 9, so the grid is
            // 134×334 cells.
            int win = Math.Max(48, Math.Min(200, Math.Min(w, h) / 8));
            int dec = Math.Max(1, win / 16);
            int sw = (w + dec - 1) / dec, sh = (h + dec - 1) / dec;
            int n = sw * sh;
            var sb = new byte[n]; var sg = new byte[n]; var sr = new byte[n]; var sl = new byte[n];
            for (int j = 0; j < sh; j++)
            {
                // Each cell takes the pixel at the centre of its dec×dec block, clamped inside the
                // image for the last partial block.
                int py = Math.Min(h - 1, j * dec + dec / 2);
                for (int i = 0; i < sw; i++)
                {
                    int px = Math.Min(w - 1, i * dec + dec / 2);
                    int o = (py * w + px) * 3;
                    int k = j * sw + i;
                    sb[k] = bgr[o]; sg[k] = bgr[o + 1]; sr[k] = bgr[o + 2];
                    // The luma weights 77, 150 and 29 sum to 256, so the shift by 8 keeps the
                    // result in 0..255.
                    sl[k] = (byte)((bgr[o + 2] * 77 + bgr[o + 1] * 150 + bgr[o] * 29) >> 8);
                }
            }

            // هیستوگرام انتگرالی روشنایی
            int hw = sw + 1;
            // This keeps one summed-area table per bin, with an extra zero row and column so
            // window sums need no edge tests. Memory is 32×(sw+1)×(sh+1) ints.
            var integ = new int[Bins][];
            for (int b = 0; b < Bins; b++) integ[b] = new int[hw * (sh + 1)];
            for (int j = 0; j < sh; j++)
            {
                var cnt = new int[Bins];
                for (int i = 0; i < sw; i++)
                {
                    // cnt is this row's running count per bin. Adding the cell above turns it into
                    // a 2-D prefix sum.
                    cnt[sl[j * sw + i] >> 3]++;
                    int cur = (j + 1) * hw + i + 1;
                    int up = j * hw + i + 1;
                    for (int b = 0; b < Bins; b++) integ[b][cur] = integ[b][up] + cnt[b];
                }
            }
            // The mode window spans up to 17×17 cells and is clipped at the grid edges.
            const int rad = 8;
            var mean = new float[n];
            var dens = new int[Bins];
            for (int j = 0; j < sh; j++)
            {
                int y0 = Math.Max(0, j - rad), y1 = Math.Min(sh, j + rad + 1);
                for (int i = 0; i < sw; i++)
                {
                    int x0 = Math.Max(0, i - rad), x1 = Math.Min(sw, i + rad + 1);
                    int a = y0 * hw + x0, b2 = y0 * hw + x1, c = y1 * hw + x0, d = y1 * hw + x1;
                    for (int b = 0; b < Bins; b++) dens[b] = integ[b][d] - integ[b][b2] - integ[b][c] + integ[b][a];
                    // مد روشنایی: پرجمعیت‌ترین جفت خانه‌ی مجاور هیستوگرام
                    int k = 0, best = -1;
                    // The best adjacent pair of bins is chosen, and strict > keeps the lower pair
                    // on ties.
                    for (int b = 0; b < Bins - 1; b++)
                    { int v = dens[b] + dens[b + 1]; if (v > best) { best = v; k = b; } }
                    float s = dens[k] + dens[k + 1];
                    // The mode is the count-weighted average of the two bin centres. Example: k=28
                    // with counts 30 and 10 gives (228·30+236·10)/40 = 230. An empty window falls
                    // back to white.
                    mean[j * sw + i] = s <= 0 ? 255f : ((k * 8 + 4) * dens[k] + (k * 8 + 12) * dens[k + 1]) / s;
                }
            }

            // جمع انتگرالی رنگ خانه‌هایی که روشنایی‌شان نزدیک مد است.
            const float tol = 12f;
            var rs = new int[hw * (sh + 1)]; var gs = new int[hw * (sh + 1)];
            var bs = new int[hw * (sh + 1)]; var ws = new int[hw * (sh + 1)];
            for (int j = 0; j < sh; j++)
            {
                int cnt = 0, r = 0, g = 0, b = 0;
                for (int i = 0; i < sw; i++)
                {
                    int s = j * sw + i;
                    // A cell counts as background only if its luma lies within 12 of its own
                    // window's mode.
                    if (Math.Abs(sl[s] - mean[s]) <= tol) { cnt++; r += sr[s]; g += sg[s]; b += sb[s]; }
                    int k = (j + 1) * hw + i + 1;
                    int pr = j * hw + i + 1;
                    rs[k] = rs[pr] + r; gs[k] = gs[pr] + g; bs[k] = bs[pr] + b; ws[k] = ws[pr] + cnt;
                }
            }
            // رنگ زمینه‌ی هر خانه: کوچک‌ترین پنجره (2، 4، 8) که دست‌کم چهار خانه‌ی زمینه دارد.
            var rimg = new float[n]; var gimg = new float[n]; var bimg = new float[n];
            for (int j = 0; j < sh; j++)
            {
                for (int i = 0; i < sw; i++)
                {
                    int k = j * sw + i; float rr = 0, rg = 0, rb = 0, rw = 0;
                    // The search tries half-widths of 2, 4 and 8 cells (5×5, 9×9 and 17×17
                    // windows) and stops at the first window holding at least four background
                    // cells.
                    foreach (int rr2 in new[] { 2, 4, 8 })
                    {
                        int x0 = Math.Max(0, i - rr2), x1 = Math.Min(sw, i + rr2 + 1);
                        int y0 = Math.Max(0, j - rr2), y1 = Math.Min(sh, j + rr2 + 1);
                        int a = y0 * hw + x0, b2 = y0 * hw + x1, c = y1 * hw + x0, d2 = y1 * hw + x1;
                        rw = ws[d2] - ws[b2] - ws[c] + ws[a];
                        if (rw >= 4)
                        {
                            rr = rs[d2] - rs[b2] - rs[c] + rs[a];
                            rg = gs[d2] - gs[b2] - gs[c] + gs[a];
                            rb = bs[d2] - bs[b2] - bs[c] + bs[a];
                            break;
                        }
                    }
                    // When no window qualifies, the cell's background is the gray level of its
                    // mode in all three channels.
                    if (rw >= 4) { rimg[k] = rr / rw; gimg[k] = rg / rw; bimg[k] = rb / rw; }
                    else { rimg[k] = gimg[k] = bimg[k] = mean[k]; }
                }
            }

            // بازگشت به اندازه‌ی اصلی با درون‌یابی دوخطی؛ جایی که مد زمینه تند تغییر می‌کند
            // نزدیک‌ترین خانه به کار می‌رود.
            var gray = new GrayImage(w, h);
            var gp = gray.Px;
            var x0s = new int[w]; var x1s = new int[w]; var fxs = new float[w];
            for (int xi = 0; xi < w; xi++)
            {
                // Pixels are mapped into cell-centre coordinates, because each cell was sampled
                // near the middle of its block.
                float fx = (xi - dec / 2f) / dec;
                int x = (int)Math.Floor(fx);
                fxs[xi] = fx - x;
                x0s[xi] = Math.Max(0, Math.Min(sw - 1, x));
                x1s[xi] = Math.Max(0, Math.Min(sw - 1, x + 1));
            }
            for (int yi = 0; yi < h; yi++)
            {
                float fy = (yi - dec / 2f) / dec;
                int y = (int)Math.Floor(fy);
                float fyy = fy - y;
                int y0 = Math.Max(0, Math.Min(sh - 1, y)) * sw;
                int y1 = Math.Max(0, Math.Min(sh - 1, y + 1)) * sw;
                int row = yi * w;
                for (int xi = 0; xi < w; xi++)
                {
                    int i00 = y0 + x0s[xi], i10 = y0 + x1s[xi], i01 = y1 + x0s[xi], i11 = y1 + x1s[xi];
                    float lo = Math.Min(Math.Min(mean[i00], mean[i10]), Math.Min(mean[i01], mean[i11]));
                    float rr, rg, rb;
                    // If the four surrounding modes spread by more than 24, blending would mix
                    // backgrounds from both sides of an edge, so the nearest cell is used instead.
                    if (Math.Max(Math.Max(mean[i00], mean[i10]), Math.Max(mean[i01], mean[i11])) - lo > 24f)
                    {
                        int best = (fyy < 0.5f ? y0 : y1) + (fxs[xi] < 0.5f ? x0s[xi] : x1s[xi]);
                        rr = rimg[best]; rg = gimg[best]; rb = bimg[best];
                    }
                    else
                    {
                        float fx = fxs[xi];
                        float w00 = (1f - fx) * (1f - fyy), w10 = fx * (1f - fyy);
                        float w01 = (1f - fx) * fyy, w11 = fx * fyy;
                        rr = rimg[i00] * w00 + rimg[i10] * w10 + rimg[i01] * w01 + rimg[i11] * w11;
                        rg = gimg[i00] * w00 + gimg[i10] * w10 + gimg[i01] * w01 + gimg[i11] * w11;
                        rb = bimg[i00] * w00 + bimg[i10] * w10 + bimg[i01] * w01 + bimg[i11] * w11;
                    }
                    int o = (row + xi) * 3;
                    // The ink strength is the largest channel difference. Example: pixel BGR
                    // (40,50,60) against background (200,205,210) gives max(160,155,150) = 160.
                    float gain = Math.Abs(bgr[o] - rb);
                    float g = Math.Abs(bgr[o + 1] - rg);
                    float r = Math.Abs(bgr[o + 2] - rr);
                    if (g > gain) gain = g;
                    if (r > gain) gain = r;
                    // The value is clamped, since float colour averages can push a difference past
                    // 255.
                    gp[row + xi] = gain >= 255f ? (byte)255 : (byte)gain;
                }
            }
            return gray;
        }

        /// <summary>
        /// آستانه‌ی هر پیکسل بیشینه‌ی آستانه‌ی پایه (از میانه‌ی شدت جوهر) و 42٪ بیشینه‌ی
        /// محلی جوهر در همسایگی 3×3 خانه‌های 8 پیکسلی است.
        /// </summary>
        public static bool[] Mask(GrayImage ink, out int baseThreshold)
        {
            int w = ink.W, h = ink.H;
            byte[] px = ink.Px;
            var hist = new int[256];
            foreach (var v in px) hist[v]++;
            // The variable named otsu receives the median: the first level where the cumulative
            // count reaches half the pixels. An empty image gives 0.
            int half = px.Length / 2, acc = 0, otsu = 0;
            for (int i = 0; i < 256; i++)
            {
                acc += hist[i];
                if (acc >= half) { otsu = i; break; }
            }
            const int minBase = 18, maxBase = 48;
            // The base threshold is 4·median+14, clamped to 18..48. A median of 3 gives 26, 0
            // gives 18, and 9 gives 48.
            int baseMask = Math.Max(minBase, Math.Min(maxBase, 4 * otsu + 14));
            baseThreshold = baseMask;
            const int coarse = 8;
            int cw = (w + coarse - 1) / coarse, ch = (h + coarse - 1) / coarse;
            var runMax = new byte[cw * ch];
            for (int y = 0; y < h; y++)
            {
                int row = y * w, @out = (y / coarse) * cw;
                // This pass records the maximum ink strength in each 8×8 cell.
                for (int x = 0; x < w; x++) { var v = px[row + x]; int c = @out + x / coarse; if (v > runMax[c]) runMax[c] = v; }
            }
            var mx = new byte[cw * ch];
            for (int cy = 0; cy < ch; cy++)
                for (int cx = 0; cx < cw; cx++)
                {
                    byte m = 0;
                    // Each cell takes the maximum over its 3×3 cell neighbourhood, so strong ink
                    // nearby raises the threshold across about 24 pixels.
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int yy = cy + dy; if (yy < 0 || yy >= ch) continue;
                        for (int dx = -1; dx <= 1; dx++)
                        {
                            int xx = cx + dx; if (xx < 0 || xx >= cw) continue;
                            var v = runMax[yy * cw + xx]; if (v > m) m = v;
                        }
                    }
                    mx[cy * cw + cx] = m;
                }

            var mask = new bool[px.Length];
            for (int y = 0; y < h; y++)
            {
                int row = y * w, mrow = (y / coarse) * cw;
                for (int x = 0; x < w; x++)
                {
                    // The local threshold is 42% of the neighbourhood maximum. A maximum of 200
                    // gives 84, which replaces a lower base threshold. Integer division truncates.
                    int local = mx[mrow + x / coarse] * 42 / 100;
                    mask[row + x] = px[row + x] >= (local > baseMask ? local : baseMask);
                }
            }
            return mask;
        }
    }
}
