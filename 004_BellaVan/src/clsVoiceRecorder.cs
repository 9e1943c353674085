using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace BellaVan
{
    /*
     * Records the microphone for the AI assistant through one waveIn stream (16 kHz, 16-bit,
     * mono) and hands the recording back as a WAV file in memory. Buffers go round: each one the
     * driver fills is copied out and queued again, polled from Stop, so no callback thread is
     * needed. Where the audio API is missing (not Windows) Start throws, and the caller shows the
     * message.
     */
    internal sealed class clsVoiceRecorder : IDisposable
    {
        private const int WaveMapper = -1, HeaderDone = 0x01, Rate = 16000, BufferBytes = Rate * 2 / 4, Buffers = 8;
        private static readonly int HeaderSize = Marshal.SizeOf(typeof(WaveHeader));
        private static readonly int FlagsOffset = (int)Marshal.OffsetOf(typeof(WaveHeader), "Flags");
        private static readonly int RecordedOffset = (int)Marshal.OffsetOf(typeof(WaveHeader), "Recorded");

        private IntPtr handle;
        private readonly List<IntPtr[]> buffers = new List<IntPtr[]>();
        private readonly MemoryStream pcm = new MemoryStream();
        private System.Windows.Forms.Timer poll;

        public bool IsRecording { get { return handle != IntPtr.Zero; } }
        public DateTime StartedAt { get; private set; }

        [DllImport("winmm.dll")] private static extern int waveInOpen(out IntPtr handle, int device, ref WaveFormat format, IntPtr callback, IntPtr instance, int flags);
        [DllImport("winmm.dll")] private static extern int waveInPrepareHeader(IntPtr handle, IntPtr header, int size);
        [DllImport("winmm.dll")] private static extern int waveInUnprepareHeader(IntPtr handle, IntPtr header, int size);
        [DllImport("winmm.dll")] private static extern int waveInAddBuffer(IntPtr handle, IntPtr header, int size);
        [DllImport("winmm.dll")] private static extern int waveInStart(IntPtr handle);
        [DllImport("winmm.dll")] private static extern int waveInReset(IntPtr handle);
        [DllImport("winmm.dll")] private static extern int waveInClose(IntPtr handle);

        /// <summary>Opens the default microphone and starts recording.</summary>
        public void Start()
        {
            if (IsRecording) return;
            pcm.SetLength(0);
            WaveFormat f = new WaveFormat { Tag = 1, Channels = 1, Rate = Rate, Bits = 16, BlockAlign = 2, BytesPerSecond = Rate * 2 };
            int r;
            try { r = waveInOpen(out handle, WaveMapper, ref f, IntPtr.Zero, IntPtr.Zero, 0); }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                handle = IntPtr.Zero;
                throw new InvalidOperationException("ضبط صدا روی این سیستم پشتیبانی نمی‌شود.", e);
            }
            if (r != 0) { handle = IntPtr.Zero; throw new InvalidOperationException("میکروفون باز نشد (کد " + r + ")."); }
            for (int i = 0; i < Buffers; i++)
            {
                IntPtr data = Marshal.AllocHGlobal(BufferBytes), header = Marshal.AllocHGlobal(HeaderSize);
                Marshal.StructureToPtr(new WaveHeader { Data = data, Length = BufferBytes }, header, false);
                waveInPrepareHeader(handle, header, HeaderSize);
                waveInAddBuffer(handle, header, HeaderSize);
                buffers.Add(new[] { header, data });
            }
            waveInStart(handle);
            StartedAt = DateTime.Now;
            // Filled buffers are collected on the UI thread a few times a second.
            poll = new System.Windows.Forms.Timer { Interval = 100 };
            poll.Tick += delegate { Collect(true); };
            poll.Start();
        }

        /// <summary>Copies out the buffers the driver has filled; with requeue they go back to it.</summary>
        private void Collect(bool requeue)
        {
            if (!IsRecording) return;
            foreach (IntPtr[] b in buffers)
            {
                if ((Marshal.ReadInt32(b[0], FlagsOffset) & HeaderDone) == 0) continue;
                int recorded = Marshal.ReadInt32(b[0], RecordedOffset);
                if (recorded > 0)
                {
                    byte[] chunk = new byte[recorded];
                    Marshal.Copy(b[1], chunk, 0, recorded);
                    pcm.Write(chunk, 0, recorded);
                }
                if (!requeue) continue;
                waveInUnprepareHeader(handle, b[0], HeaderSize);
                Marshal.StructureToPtr(new WaveHeader { Data = b[1], Length = BufferBytes }, b[0], false);
                waveInPrepareHeader(handle, b[0], HeaderSize);
                waveInAddBuffer(handle, b[0], HeaderSize);
            }
        }

        /// <summary>Stops recording and returns what was heard as a WAV file.</summary>
        public byte[] Stop()
        {
            if (!IsRecording) return Wav(new byte[0]);
            poll.Stop();
            poll.Dispose();
            Collect(true);
            // Reset hands back every queued buffer, marked done, with what it holds so far.
            waveInReset(handle);
            Collect(false);
            Close();
            return Wav(pcm.ToArray());
        }

        private void Close()
        {
            foreach (IntPtr[] b in buffers)
            {
                waveInUnprepareHeader(handle, b[0], HeaderSize);
                Marshal.FreeHGlobal(b[0]);
                Marshal.FreeHGlobal(b[1]);
            }
            buffers.Clear();
            waveInClose(handle);
            handle = IntPtr.Zero;
        }

        /// <summary>PCM samples wrapped in a RIFF/WAVE header.</summary>
        private static byte[] Wav(byte[] samples)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples.Length); w.Write(Encoding.ASCII.GetBytes("WAVE"));
                w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)1);
                w.Write(Rate); w.Write(Rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples.Length); w.Write(samples);
                w.Flush();
                return ms.ToArray();
            }
        }

        public void Dispose()
        {
            if (!IsRecording) return;
            if (poll != null) poll.Dispose();
            waveInReset(handle);
            Close();
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WaveFormat
        {
            public short Tag, Channels;
            public int Rate, BytesPerSecond;
            public short BlockAlign, Bits, Extra;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WaveHeader
        {
            public IntPtr Data;
            public int Length, Recorded;
            public IntPtr User;
            public int Flags, Loops;
            public IntPtr Next, Reserved;
        }
    }
}
