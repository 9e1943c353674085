using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace BellaVan.Classes
{
    /// <summary>
    /// One copy per user of a background loop (the USB guard, the AI agent). On Windows this is the
    /// named "Local\" mutex; Mono's named mutexes don't reach other processes, so there the lock is a
    /// locked file of that name in the user's local data folder.
    /// </summary>
    internal static class clsUserLock
    {
        private static readonly bool mono = Type.GetType("Mono.Runtime") != null;
        // A file lock is the process's own: a second lock in it succeeds and closing that one frees both.
        private static readonly HashSet<string> held = new HashSet<string>();

        /// <summary>Takes the lock for this process until disposed; null when it is already taken.</summary>
        public static IDisposable Take(string name)
        {
            if (!mono)
            {
                bool first;
                var m = new Mutex(true, name, out first);
                if (first) return m;
                m.Dispose();
                return null;
            }
            lock (held)
            {
                if (held.Contains(name)) return null;
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NorveRex");
                Directory.CreateDirectory(dir);
                var file = new FileStream(Path.Combine(dir, name.Replace('\\', '_') + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                try { file.Lock(0, 1); }
                catch (IOException) { file.Dispose(); return null; }
                held.Add(name);
                return new Release(() => { lock (held) held.Remove(name); file.Dispose(); });
            }
        }

        /// <summary>Whether some process holds the lock now.</summary>
        public static bool Taken(string name)
        {
            if (!mono)
            {
                Mutex m;
                if (!Mutex.TryOpenExisting(name, out m)) return false;
                m.Dispose();
                return true;
            }
            IDisposable mine = Take(name);
            if (mine == null) return true;
            mine.Dispose();
            return false;
        }

        private sealed class Release : IDisposable
        {
            private Action action;
            public Release(Action action) { this.action = action; }
            public void Dispose() { if (action != null) action(); action = null; }
        }
    }
}
