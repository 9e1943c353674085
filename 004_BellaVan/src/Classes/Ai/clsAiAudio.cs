using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace BellaVan.Classes.Ai
{
    /*
     * Helpers for the spoken answer: repairing the size fields of a WAV header and
     * playing an mp3 clip through Windows' own MCI player.
     *
     * Streaming WAV playback lives in WaveOut.cs.
     */
    internal static class clsAiAudio
    {
        private const string Alias = "ihesabanswer";
        private static string mp3File;

        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        private static extern int mciSendString(string command, StringBuilder buffer, int bufferSize, IntPtr callback);

        public static bool IsWav(byte[] audio)
        {
            // Only the "RIFF" tag and a length over 44 bytes are checked. The "WAVE" tag is not.
            return audio != null && audio.Length > 44
                && audio[0] == (byte)'R' && audio[1] == (byte)'I' && audio[2] == (byte)'F' && audio[3] == (byte)'F';
        }

        /* Writes the real lengths into the RIFF size field and the data chunk's size
         * field, walking the chunks to find the data chunk; every other byte stays. */
        public static byte[] FixWav(byte[] wav)
        {
            // Works on a copy, so the caller's array is untouched. Needs at least 8 bytes.
            byte[] fixedWav = (byte[])wav.Clone();
            // The RIFF size excludes the tag and the size field. A 1,000,044-byte buffer gets
            // 1,000,036.
            WriteInt(fixedWav, 4, fixedWav.Length - 8);
            int at = 12;
            while (at + 8 <= fixedWav.Length)
            {
                string id = Encoding.ASCII.GetString(fixedWav, at, 4);
                int size = BitConverter.ToInt32(fixedWav, at + 4);
                // The data size becomes everything after its 8-byte chunk header up to the
                // buffer's end, whatever the header said before.
                if (id == "data") { WriteInt(fixedWav, at + 4, fixedWav.Length - at - 8); break; }
                // A negative or overrunning size ends the walk, so nothing is read past the
                // buffer.
                if (size < 0 || at + 8 + (long)size > fixedWav.Length) break;
                // Chunks are padded to even lengths. A 17-byte chunk advances 8 + 17 + 1 = 26.
                at += 8 + size + (size & 1);
            }
            return fixedWav;
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
        }

        /// <summary>The mp3 goes through windows' own player; the length in milliseconds comes back.</summary>
        public static int PlayMp3(byte[] audio)
        {
            // One alias serves every clip, so any clip still open is closed first.
            StopMp3();
            mp3File = Path.Combine(Path.GetTempPath(), "ihesab-answer-" + Guid.NewGuid().ToString("N") + ".mp3");
            File.WriteAllBytes(mp3File, audio);

            int error = mciSendString("open \"" + mp3File + "\" type mpegvideo alias " + Alias, null, 0, IntPtr.Zero);
            if (error != 0) throw new InvalidOperationException("قالب صدای دریافتی پشتیبانی نمی‌شود (کد " + error + ").");

            mciSendString("set " + Alias + " time format milliseconds", null, 0, IntPtr.Zero);
            StringBuilder length = new StringBuilder(32);
            // If the reply does not parse as a number, the method returns 0.
            mciSendString("status " + Alias + " length", length, length.Capacity, IntPtr.Zero);
            mciSendString("play " + Alias, null, 0, IntPtr.Zero);

            int ms;
            return int.TryParse(length.ToString().Trim(), out ms) ? ms : 0;
        }

        public static void StopMp3()
        {
            // The close result is ignored, so this also runs when nothing is open.
            try { mciSendString("close " + Alias, null, 0, IntPtr.Zero); } catch (TypeLoadException) { } // no winmm under Mono
            if (mp3File != null)
            {
                // A failed delete is ignored and the name is forgotten anyway.
                try { File.Delete(mp3File); } catch (Exception) { }
                mp3File = null;
            }
        }
    }
}
