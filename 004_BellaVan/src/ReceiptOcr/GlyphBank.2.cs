/*
 * Stores labelled 16×24 glyph templates and identifies a glyph by scoring every template against
 * it, then persists templates to a gzip stream. Add, AddDistinct, LearnedCount and the Save
 * snapshot all take the same lock. AddDistinct turns away near-duplicates before appending. Match
 * keeps the best score for each of 17 value slots (ten digits, six punctuation marks, one
 * catch-all), plus the best Persian and the best Latin digit score, and reports the two best
 * digit-or-punctuation slots. Load reads what Save wrote, checking the header and template size
 * before reading any records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace BellaVan.ReceiptOcr
{
    /// <summary>
    /// بانک نمونه‌ی گلیف‌های نوشتار چاپ حرارتی که از تصویر واقعی استخراج و نام‌گذاری
    /// شده‌اند.
    ///
    /// هر نمونه یک گلیف 16×24 است. تطبیق با کوچک‌ترین فاصله‌ی پیکسلی به‌علاوه‌ی جریمه‌ی
    /// نسبت ابعاد و جایگاه قائم گلیف نسبت به نوار خط انجام می‌شود.
    /// </summary>
    internal sealed class GlyphBank
    {
        /// <summary>
        /// A template's penalty is AspectWeight times the squared log aspect ratio, plus BandWeight
        /// times the summed squared band differences. A template whose log aspect differs by more
        /// than AspectWindow (a factor of about 1.65) is skipped.
        /// </summary>
        private const float AspectWeight = 0.1f;
        private const float BandWeight = 0.45f;
        private const float AspectWindow = 0.5f;
        /// <summary>
        /// Every slot starts at this distance, so a slot that no template improved still reads 9 in
        /// the returned GlyphRead.
        /// </summary>
        private const float DefaultSentinel = 9f;
        private const int OtherIndex = 16;

        private readonly List<GlyphTemplate> items = new List<GlyphTemplate>();
        private readonly object gate = new object();

        public int Count { get { return items.Count; } }
        public int LearnedCount { get { lock (gate) return items.Count(t => t.Source == BankSource.Learned); } }
        public IEnumerable<GlyphTemplate> Items { get { return items; } }

        public void Add(GlyphTemplate t) { lock (gate) items.Add(t); }

        /// <summary>نمونه را فقط در صورتی اضافه می‌کند که تفاوتش با نمونه‌های موجود کافی باشد.</summary>
        public bool AddDistinct(GlyphTemplate t, float minDistance)
        {
            // The duplicate check and the insert run under one lock, so two concurrent calls
            // cannot both pass the check with near-identical templates.
            lock (gate)
            {
                foreach (var d in items)
                {
                    // A template is rejected only when one existing template matches it on all of
                    // these: the same Value, Kind and Script; a log aspect ratio within 0.12
                    // (about 13%); RelH and RelTop within 0.06; and a pixel distance below
                    // minDistance.
                    if (d.Value != t.Value || d.Kind != t.Kind || d.Script != t.Script) continue;
                    if (Math.Abs(Math.Log(d.Aspect / t.Aspect)) > 0.12) continue;
                    if (Math.Abs(d.RelH - t.RelH) > 0.06 || Math.Abs(d.RelTop - t.RelTop) > 0.06) continue;
                    if (GlyphFeature.PixelDistance(d.Px, t.Px, minDistance) < minDistance) return false;
                }
                items.Add(t);
                return true;
            }
        }

        public GlyphRead Match(byte[] feature, float aspect, int glyphTop, int glyphBottom,
                               DigitBand? band = null, byte script = CharScript.Any)
        {
            // Slot indexes follow ValueIndex: 0..9 for digits, 10..15 for PunctValues, 16 for any
            // other kind.
            var per = new float[OtherIndex + 1];
            char altCh = '?';
            float altPers = DefaultSentinel, altLati = DefaultSentinel;
            for (int k = 0; k < per.Length; k++) per[k] = DefaultSentinel;

            // These are positions relative to the band. Example: band Top 10, Bottom 33, Height
            // 24, and a glyph spanning rows 12..31 give gH 20/24≈0.83, top 2/24≈0.083 and bot
            // 2/24≈0.083.
            float gH = 0, top = 0, bot = 0;
            if (band != null)
            {
                float bandH = Math.Max(1f, band.Value.Height);
                gH = (glyphBottom - glyphTop + 1) / bandH;
                top = (glyphTop - band.Value.Top) / bandH;
                bot = (band.Value.Bottom - glyphBottom) / bandH;
            }
            double logAspect = Math.Log(aspect);
            var candidates = items;
            int n = candidates.Count;
            for (int i = 0; i < n; i++)
            {
                var t = candidates[i];
                // Templates of kind Other skip the script filter.
                if (script != CharScript.Any && t.Kind != CharKind.Other && t.Script != script) continue;
                float ar = (float)(logAspect - Math.Log(t.Aspect));
                if (ar > AspectWindow || ar < -AspectWindow) continue;

                float penalty = AspectWeight * ar * ar;
                if (band != null)
                {
                    float dh = gH - t.RelH;
                    float dt = top - t.RelTop;
                    float db = bot - t.RelBot;
                    penalty += BandWeight * (dh * dh + dt * dt + db * db);
                }
                int vi = ValueIndex(t);
                float cap = per[vi];
                // If the penalty alone already reaches the slot's best distance, this template
                // cannot win the slot, so the pixel comparison is skipped. Otherwise only the
                // remaining margin is handed to PixelDistance.
                if (penalty >= cap) continue;
                float limit = cap - penalty;
                float dist = GlyphFeature.PixelDistance(feature, t.Px, limit)
                           + penalty;
                float next = per[vi];
                if (dist < next)
                {
                    per[vi] = dist;
                    // The catch-all slot also records which character won, because its index alone
                    // does not name one.
                    if (vi == OtherIndex) altCh = t.Ch;
                }
                // بهترین فاصله‌ی ارقام هر خط (فارسی / لاتین) جداگانه نگه داشته می‌شود.
                if (t.Kind == CharKind.Digit)
                {
                    if (t.Script == CharScript.Persian)
                    {
                        if (dist < altPers) altPers = dist;
                    }
                    else if (dist < altLati) altLati = dist;
                }
            }
            var r = new GlyphRead { OtherCh = altCh, OtherDist = per[OtherIndex],
                                    PersianDist = altPers, LatinDist = altLati };
            // A single pass over the 16 digit and punctuation slots tracks the best (bi) and the
            // runner-up (ri). Ties keep the earlier slot. If every slot is still 9, the result is
            // '0' with Alt '1', both at distance 9.
            int bi = -1, ri = -1;
            for (int i = 0; i < OtherIndex; i++)
            {
                if (bi < 0 || per[i] < per[bi]) { ri = bi; bi = i; }
                else if (ri < 0 || per[i] < per[ri]) ri = i;
            }
            r.Value = bi < 10 ? (char)('0' + bi) : GlyphBank.PunctValues[bi - 10];
            r.IsDigit = bi < 10;
            r.Dist = per[bi];
            r.Alt = ri < 10 ? (char)('0' + ri) : GlyphBank.PunctValues[ri - 10];
            r.AltDist = per[ri];
            return r;
        }

        #region persistence

        // اندیس‌ها: 0..9 → ارقام، 10..15 → , . / : - * و 16 → دیگر.
        public const string PunctValues = ",./:-*";

        public static int ValueIndex(GlyphTemplate t)
        {
            return t.Kind == CharKind.Digit ? t.Value - '0'
                 : t.Kind == CharKind.Punctuation ? 10 + PunctValues.IndexOf(t.Value)
                 : OtherIndex;
        }

        /// <summary>
        /// Load checks this value as the first Int32 of the decompressed stream.
        /// </summary>
        private const int Magic = 1262639186;

        /// <summary>ذخیره‌ی بانک به صورت فشرده. هر نمونه 21 بایت + 384 بایت گلیف.</summary>
        public void Save(Stream stream, bool learnedOnly)
        {
            // leaveOpen keeps the caller's stream open. Disposing the writers completes the gzip
            // data, so the stream is only complete after this block exits.
            using (var gz = new GZipStream(stream, CompressionLevel.Optimal, leaveOpen: true))
            using (var bin = new BinaryWriter(gz, Encoding.UTF8))
            {
                List<GlyphTemplate> list;
                // The list is copied under the lock, and the slow compression runs on that copy.
                lock (gate) list = items.Where(t => !learnedOnly || t.Source == BankSource.Learned).ToList();
                bin.Write(Magic);
                // The template width and height are stored so that Load can refuse banks made with
                // another glyph size.
                bin.Write((byte)16);
                bin.Write((byte)24);
                bin.Write(list.Count);
                foreach (var t in list)
                {
                    // Each record holds Ch (2 bytes), Value, Kind and Script (1 byte each) and
                    // four floats (16 bytes), then the 384 pixel bytes, with no length prefix.
                    bin.Write((ushort)t.Ch);
                    bin.Write((byte)t.Value);
                    bin.Write(t.Kind);
                    bin.Write(t.Script);
                    bin.Write(t.Aspect);
                    bin.Write(t.RelH);
                    bin.Write(t.RelTop);
                    bin.Write(t.RelBot);
                    bin.Write(t.Px);
                }
            }
        }

        /// <summary>بارگذاری بانک؛ تعداد نمونه‌های خوانده‌شده را برمی‌گرداند. نمونه‌های ارقام عربی-هندی اضافه نمی‌شوند.</summary>
        public int Load(Stream stream, byte source)
        {
            using (var gz = new GZipStream(stream, CompressionMode.Decompress, leaveOpen: true))
            using (var bin = new BinaryReader(gz, Encoding.UTF8))
            {
                if (bin.ReadInt32() != Magic) throw new InvalidDataException("فایل بانک نمونه‌ها معتبر نیست");
                var size = bin.ReadByte();
                int profSize = bin.ReadByte();
                if (size != 16 || profSize != 24)
                    throw new InvalidDataException("اندازه‌ی نمونه‌های بانک با این نسخه نمی‌خواند");
                int count = bin.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var t = new GlyphTemplate { Source = source };
                    t.Ch = (char)bin.ReadUInt16();
                    t.Value = (char)bin.ReadByte();
                    t.Kind = bin.ReadByte();
                    t.Script = bin.ReadByte();
                    t.Aspect = bin.ReadSingle();
                    t.RelH = bin.ReadSingle();
                    t.RelTop = bin.ReadSingle();
                    t.RelBot = bin.ReadSingle();
                    t.Px = bin.ReadBytes(16 * 24);
                    // Characters U+0660..U+0669 are read in full but not added. The returned count
                    // is the stream's count, so it includes these skipped records.
                    if (t.Ch < '\u0660' || t.Ch > '\u0669') Add(t);
                }
                return count;
            }
        }
        #endregion
    }
}
