/*
 * Plays a short click from WAV bytes held in memory through the Windows waveOut API, with no file
 * and no callback. The first Play call opens the default output device and copies the samples into
 * four unmanaged buffers, each with its own prepared header, and later calls reuse them. Play
 * queues the first header the driver is no longer using, so up to four clicks can overlap and any
 * extra is dropped. All state is static behind one lock, and a single failure silences the player
 * for good.
 */
using System;
using System.Runtime.InteropServices;

namespace BellaVan.Wheel
{
    /// <summary>
    /// پخش صدای کلیک از داده‌های WAV در حافظه با waveOut (بدون فایل و بدون callback).
    /// </summary>
    internal static class ClickSound
    {
        /// <summary>
        /// Number of headers that can be queued at once; a fifth click while four are still playing
        /// is skipped.
        /// </summary>
        private const int Buffers = 4; // چند نت بعضاً پشت سر هم

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct WAVEFORMATEX
        {
            public ushort wFormatTag;
            public ushort nChannels;
            public uint nSamplesPerSec;
            public uint nAvgBytesPerSec;
            public ushort nBlockAlign;
            public ushort wBitsPerSample;
            public ushort cbSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WAVEHDR
        {
            public IntPtr lpData;
            public uint dwBufferLength;
            public uint dwBytesRecorded;
            public IntPtr dwUser;
            public uint dwFlags;
            public uint dwLoops;
            public IntPtr lpNext;
            public IntPtr reserved;
        }

        private const uint WAVE_MAPPER = 0xFFFFFFFF;
        private const int WHDR_INQUEUE = 16;

        [DllImport("winmm.dll")]
        private static extern int waveOutOpen(out IntPtr h, uint device,
            ref WAVEFORMATEX fmt, IntPtr cb, IntPtr inst, uint flags);
        [DllImport("winmm.dll")]
        private static extern int waveOutPrepareHeader(IntPtr h, IntPtr hdr, int size);
        [DllImport("winmm.dll")]
        private static extern int waveOutWrite(IntPtr h, IntPtr hdr, int size);

        private static IntPtr device;
        private static IntPtr[] headers;      // بافرهای چندگانه (WAVEHDR در حافظه غیرمدیریتی)
        /// <summary>
        /// Sticky: once set by a failed Init or any exception, Play returns false on every later
        /// call.
        /// </summary>
        private static bool failed;
        private static readonly object gate = new object();
        /// <summary>
        /// Computed once in Init so Play can read dwFlags straight from unmanaged memory, where the
        /// driver updates it.
        /// </summary>
        private static int hdrSize, flagsOffset;

        /// <summary>پخش کلیک در اولین بافر آزاد.</summary>
        public static bool Play(byte[] wav)
        {
            lock (gate)
            {
                if (failed) return false;
                try
                {
                    // Only the array from the first call is read; later calls replay those same
                    // samples whatever they pass.
                    if (headers == null && !Init(wav)) { failed = true; return false; }
                    foreach (IntPtr hdr in headers)
                    {
                        int fl = Marshal.ReadInt32(hdr, flagsOffset);
                        if ((fl & WHDR_INQUEUE) != 0) continue;
                        return waveOutWrite(device, hdr, hdrSize) == 0;
                    }
                    return true; // همه بافرها مشغول‌اند؛ این کلیک نادیده گرفته می‌شود
                }
                catch { failed = true; return false; }
            }
        }

        private static bool Init(byte[] wav)
        {
            // Bytes 24 to 27 of a canonical 44-byte WAV header hold the sample rate; the format is
            // fixed to mono 16-bit PCM, so 44100 Hz gives 88200 bytes per second and 2 bytes per
            // frame.
            int rate = BitConverter.ToInt32(wav, 24);
            WAVEFORMATEX wf = new WAVEFORMATEX
            {
                wFormatTag = 1, nChannels = 1,
                nSamplesPerSec = (uint)rate,
                nAvgBytesPerSec = (uint)(rate * 2),
                nBlockAlign = 2, wBitsPerSample = 16, cbSize = 0
            };
            if (waveOutOpen(out device, WAVE_MAPPER, ref wf, IntPtr.Zero, IntPtr.Zero, 0) != 0)
                return false;
            hdrSize = Marshal.SizeOf(typeof(WAVEHDR));
            flagsOffset = (int)Marshal.OffsetOf(typeof(WAVEHDR), "dwFlags");
            // Samples are taken to start right after the 44-byte header; input shorter than that
            // throws, and Play's catch marks the player failed.
            int dataLen = wav.Length - 44;
            IntPtr[] arr = new IntPtr[Buffers];
            for (int i = 0; i < Buffers; i++)
            {
                IntPtr data = Marshal.AllocHGlobal(dataLen);
                Marshal.Copy(wav, 44, data, dataLen);
                IntPtr hdr = Marshal.AllocHGlobal(hdrSize);
                WAVEHDR m = new WAVEHDR { lpData = data, dwBufferLength = (uint)dataLen };
                Marshal.StructureToPtr(m, hdr, false);
                if (waveOutPrepareHeader(device, hdr, hdrSize) != 0)
                    return false;
                arr[i] = hdr;
            }
            headers = arr;
            return true;
        }
    }
}
