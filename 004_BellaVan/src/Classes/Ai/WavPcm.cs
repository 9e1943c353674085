using System;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// Uncompressed PCM audio with its format.
    /// </summary>
    internal sealed class WavPcm
    {
        public int Rate;
        public int Channels;
        public int Bits;
        public byte[] Data;

        public int BlockAlign
        {
            // At least 1, so Silence never takes a remainder by zero. For example, 16-bit stereo
            // gives 4.
            get { return Math.Max(1, Channels * Bits / 8); }
        }

        public bool SameFormat(WavPcm other)
        {
            return other != null && Rate == other.Rate && Channels == other.Channels && Bits == other.Bits;
        }

        /// <summary>
        /// Silent samples of the given length in this format.
        /// </summary>
        public byte[] Silence(int ms)
        {
            // For 44100 Hz, 16-bit stereo and 250 ms: 44100 * 4 * 250 / 1000 = 44100 bytes. This
            // is cut to whole frames, and long keeps the product from overflowing.
            long size = (long)Rate * BlockAlign * Math.Max(0, ms) / 1000L;
            var data = new byte[size - size % BlockAlign];
            if (Bits == 8)
            {
                // 8-bit samples are unsigned, so silence is 128. Wider samples stay zero.
                for (int i = 0; i < data.Length; i++) data[i] = 128;
            }
            return data;
        }
    }
}
