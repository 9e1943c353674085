/*
 * Streams PCM sample data out through one waveOut stream, so that clip after clip can be queued
 * while later ones are still arriving. Write copies each clip into unmanaged memory and hands it
 * to the driver. Collect frees the buffers the driver has marked done. Drain polls until nothing
 * is left, so a caller calls it before any step that needs silence. A different format makes Write
 * drain and close the stream, then open it again. Dispose closes the stream and frees what is
 * left.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace BellaVan.Classes.Ai
{
    /*
     * Plays PCM sample data straight out through one waveOut stream, so an answer can be
     * queued a clip at a time while the next clips are still on their way; the stream
     * paces itself at the speed of the audio that goes through it.
     *
     * Silence is written as zeros and moves the playback clock like any other samples.
     * A clip in a different format waits for the queue to drain and reopens the device.
     */
    internal sealed class WaveOut : IDisposable
    {
        /// <summary>
        /// The standard wave mapper value: the system picks the output device for the format.
        /// </summary>
        private const int WaveMapper = -1;
        /// <summary>
        /// The done bit that the driver sets in a header's flags once it has played that buffer.
        /// </summary>
        private const int HeaderDone = 0x01;

        /// <summary>
        /// Size and offset come from the struct layout, so they stay right whether IntPtr is 4 or 8
        /// bytes wide.
        /// </summary>
        private static readonly int HeaderSize = Marshal.SizeOf(typeof(WaveHeader));
        private static readonly int FlagsOffset = (int)Marshal.OffsetOf(typeof(WaveHeader), "Flags");

        /// <summary>
        /// Each entry holds a header pointer at [0] and its sample buffer at [1]. Both stay
        /// allocated until Collect sees the done bit.
        /// </summary>
        private readonly List<IntPtr[]> queued = new List<IntPtr[]>();
        private IntPtr handle;
        /// <summary>
        /// The format the open stream was opened with; it is null while the stream is closed.
        /// </summary>
        private WavPcm format;

        [DllImport("winmm.dll")]
        private static extern int waveOutOpen(out IntPtr handle, int device, ref WaveFormat format,
            IntPtr callback, IntPtr instance, int flags);

        [DllImport("winmm.dll")]
        private static extern int waveOutPrepareHeader(IntPtr handle, IntPtr header, int size);

        [DllImport("winmm.dll")]
        private static extern int waveOutUnprepareHeader(IntPtr handle, IntPtr header, int size);

        [DllImport("winmm.dll")]
        private static extern int waveOutWrite(IntPtr handle, IntPtr header, int size);

        [DllImport("winmm.dll")]
        private static extern int waveOutReset(IntPtr handle);

        [DllImport("winmm.dll")]
        private static extern int waveOutClose(IntPtr handle);

        /// <summary>Queues more PCM, reopening the device when the format changes.</summary>
        public void Write(WavPcm f, byte[] data, CancellationToken token)
        {
            // Returning early means an empty clip never opens the device.
            if (data == null || data.Length == 0) return;

            // Queued audio must finish in the old format before the stream is closed and reopened.
            if (handle != IntPtr.Zero && !f.SameFormat(format))
            {
                Drain(token);
                Close();
            }
            if (handle == IntPtr.Zero) Open(f);

            // The driver reads the samples after waveOutWrite returns, so they need a copy that
            // the garbage collector will not move.
            IntPtr samples = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, samples, data.Length);

            IntPtr header = Marshal.AllocHGlobal(HeaderSize);
            // Every header field except Data and Length starts at zero, including Flags.
            Marshal.StructureToPtr(new WaveHeader { Data = samples, Length = data.Length }, header, false);

            int r = waveOutPrepareHeader(handle, header, HeaderSize);
            if (r == 0) r = waveOutWrite(handle, header, HeaderSize);
            // Nothing is added to queued on failure, so both blocks are freed here before the
            // throw.
            if (r != 0)
            {
                waveOutUnprepareHeader(handle, header, HeaderSize);
                Marshal.FreeHGlobal(header);
                Marshal.FreeHGlobal(samples);
                throw new InvalidOperationException("پخش صدا انجام نشد (کارت صدا، کد " + r + ").");
            }
            queued.Add(new[] { header, samples });
            // Collecting after each write keeps memory bounded to the clips that have not played
            // yet.
            Collect();
        }

        /// <summary>Waits out whatever the device has queued; escape cuts it short.</summary>
        public void Drain(CancellationToken token)
        {
            // The stream was opened with no callback, so the done flags are the only sign of
            // progress; they are polled every 15 ms.
            while (queued.Count > 0)
            {
                // Reset makes the driver mark every queued buffer done, so Collect can free them
                // all before the cancellation is thrown.
                if (token.IsCancellationRequested) { Reset(); token.ThrowIfCancellationRequested(); }
                token.WaitHandle.WaitOne(15);
                Collect();
            }
        }

        private void Open(WavPcm f)
        {
            // Tag 1 is plain PCM. For example, 24000 Hz mono 16-bit has BlockAlign 2, so
            // BytesPerSecond is 48000.
            WaveFormat pcm = new WaveFormat
            {
                Tag = 1, Channels = (short)f.Channels, Rate = f.Rate, Bits = (short)f.Bits,
                BlockAlign = (short)f.BlockAlign, BytesPerSecond = f.Rate * f.BlockAlign
            };
            int r = waveOutOpen(out handle, WaveMapper, ref pcm, IntPtr.Zero, IntPtr.Zero, 0);
            // The handle is cleared so that the next Write tries to open the device again.
            if (r != 0) { handle = IntPtr.Zero; throw new InvalidOperationException("کارت صدا باز نشد (کد " + r + ")؛ بلندگو یا هدفون وصل است؟"); }
            format = f;
        }

        private void Collect()
        {
            // Walking backward lets RemoveAt run without skipping entries that have not been
            // checked.
            for (int i = queued.Count - 1; i >= 0; i--)
            {
                IntPtr header = queued[i][0];
                if ((Marshal.ReadInt32(header, FlagsOffset) & HeaderDone) == 0) continue;
                waveOutUnprepareHeader(handle, header, HeaderSize);
                Marshal.FreeHGlobal(header);
                Marshal.FreeHGlobal(queued[i][1]);
                queued.RemoveAt(i);
            }
        }

        private void Reset()
        {
            if (handle == IntPtr.Zero) return;
            waveOutReset(handle);
            Collect();
        }

        private void Close()
        {
            if (handle == IntPtr.Zero) return;
            // Reset plays nothing more and frees the finished buffers; the list is then emptied
            // before the handle closes.
            Reset();
            queued.Clear();
            waveOutClose(handle);
            handle = IntPtr.Zero;
            format = null;
        }

        public void Dispose() { Close(); }

        // ---------------- win32 structs (waveOut) ----------------

        [StructLayout(LayoutKind.Sequential)]
        private struct WaveFormat
        {
            /// <summary>
            /// Mirrors the Win32 PCM format struct; Extra stays zero for plain PCM.
            /// </summary>
            public short Tag, Channels;
            public int Rate, BytesPerSecond;
            public short BlockAlign, Bits, Extra;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WaveHeader
        {
            /// <summary>
            /// Mirrors the Win32 wave header; the driver writes Flags in place.
            /// </summary>
            public IntPtr Data;
            public int Length, Recorded;
            public IntPtr User;
            public int Flags, Loops;
            public IntPtr Next, Reserved;
        }
    }
}
