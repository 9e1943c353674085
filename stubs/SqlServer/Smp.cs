// Stand-in for SQL Server: the SMP layer (MARS). After a PRELOGIN that turns MARS on, every
// TDS packet travels in SMP DATA frames; each SMP session is one TdsConnection sharing the login.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace SqlServerStandIn
{
    sealed class Smp
    {
        const byte Syn = 1, Ack = 2, Fin = 4, Data = 8;
        const uint Window = 32;
        readonly Stream raw;
        readonly Server server;
        readonly Shared shared;
        readonly object writeLock = new object();
        readonly Dictionary<int, SmpStream> sessions = new Dictionary<int, SmpStream>();

        public Smp(Stream raw, Server server, Shared shared) { this.raw = raw; this.server = server; this.shared = shared; }

        public void Run()
        {
            var head = new byte[16];
            try
            {
                while (ReadExact(head, 16))
                {
                    byte flags = head[1];
                    int sid = BitConverter.ToUInt16(head, 2);
                    int len = BitConverter.ToInt32(head, 4);
                    uint seq = BitConverter.ToUInt32(head, 8), wnd = BitConverter.ToUInt32(head, 12);
                    var payload = new byte[Math.Max(0, len - 16)];
                    if (!ReadExact(payload, payload.Length)) break;
                    sessions.TryGetValue(sid, out var s);
                    if (head[0] != 0x53) throw new IOException("not an SMP frame");
                    if ((flags & Syn) != 0)
                    {
                        s = new SmpStream(this, sid, wnd);
                        sessions[sid] = s;
                        var conn = new TdsConnection(s, server, shared, true);
                        new Thread(conn.Run) { IsBackground = true }.Start();
                        continue;
                    }
                    if (s == null) continue;
                    s.UpdateWindow(wnd);
                    if ((flags & Fin) != 0)
                    {
                        s.Finish();
                        sessions.Remove(sid);
                        Frame(sid, Fin, s.SendSeq, s.RecvSeq + Window, null);
                    }
                    else if ((flags & Data) != 0)
                    {
                        s.RecvSeq = seq;
                        s.Enqueue(payload);
                        Frame(sid, Ack, s.SendSeq, seq + Window, null);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                foreach (var s in sessions.Values) s.Finish();
                lock (shared.Lock) { shared.Session?.Dispose(); shared.Session = null; }
                try { raw.Dispose(); } catch { }
            }
        }

        bool ReadExact(byte[] buf, int count)
        {
            int off = 0;
            while (off < count)
            {
                int n = raw.Read(buf, off, count - off);
                if (n <= 0) return false;
                off += n;
            }
            return true;
        }

        public void Frame(int sid, byte flags, uint seq, uint wnd, byte[] payload)
        {
            int len = 16 + (payload?.Length ?? 0);
            var f = new byte[len];
            f[0] = 0x53; f[1] = flags;
            BitConverter.GetBytes((ushort)sid).CopyTo(f, 2);
            BitConverter.GetBytes(len).CopyTo(f, 4);
            BitConverter.GetBytes(seq).CopyTo(f, 8);
            BitConverter.GetBytes(wnd).CopyTo(f, 12);
            payload?.CopyTo(f, 16);
            lock (writeLock) { raw.Write(f, 0, f.Length); raw.Flush(); }
        }

        /// <summary>One SMP session seen as a stream of TDS packets.</summary>
        sealed class SmpStream : Stream
        {
            readonly Smp smp;
            readonly int sid;
            readonly BlockingCollection<byte[]> queue = new BlockingCollection<byte[]>();
            readonly object windowLock = new object();
            byte[] cur;
            int curPos;
            uint clientWindow;
            public uint SendSeq, RecvSeq;

            public SmpStream(Smp smp, int sid, uint window) { this.smp = smp; this.sid = sid; clientWindow = window; }

            public void Enqueue(byte[] b) { if (!queue.IsAddingCompleted) queue.Add(b); }
            public void Finish() { queue.CompleteAdding(); lock (windowLock) Monitor.PulseAll(windowLock); }
            public void UpdateWindow(uint w) { lock (windowLock) { if (w > clientWindow) clientWindow = w; Monitor.PulseAll(windowLock); } }

            public override int Read(byte[] buffer, int offset, int count)
            {
                while (cur == null || curPos >= cur.Length)
                {
                    if (!queue.TryTake(out cur, Timeout.Infinite)) return 0;
                    curPos = 0;
                }
                int n = Math.Min(count, cur.Length - curPos);
                Buffer.BlockCopy(cur, curPos, buffer, offset, n);
                curPos += n;
                return n;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                var payload = new byte[count];
                Buffer.BlockCopy(buffer, offset, payload, 0, count);
                uint seq;
                lock (windowLock)
                {
                    while (SendSeq + 1 > clientWindow && !queue.IsAddingCompleted) Monitor.Wait(windowLock, 1000);
                    seq = ++SendSeq;
                }
                smp.Frame(sid, Data, seq, RecvSeq + Window, payload);
            }

            public override void Flush() { }
            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
