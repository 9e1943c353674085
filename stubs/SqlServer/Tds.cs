// Stand-in for SQL Server: the TDS side. Reads client packets (PRELOGIN, LOGIN7, SQL batch, RPC, bulk load,
// transaction manager, attention) and writes the tokens SqlClient reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>One client connection: reads messages, hands them to the session, writes the answer.</summary>
    sealed class TdsConnection
    {
        const byte PktBatch = 1, PktRpc = 3, PktReply = 4, PktAttention = 6, PktBulk = 7, PktTransMgr = 14, PktLogin7 = 16, PktPrelogin = 18;
        /// <summary>SQL_Latin1_General_CP1_CI_AS; text goes on the wire as UCS-2 anyway.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        readonly Stream stream;
        readonly Server server;
        Session session;
        int packetSize = 4096;
        uint tdsVersion = 0x71000001;
        string loginDatabase;

        public TdsConnection(Stream stream, Server server)
        {
            this.stream = stream;
            this.server = server;
        }

        public bool Wide => tdsVersion >= 0x72000000;

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type, status;
                    byte[] msg = ReadMessage(out type, out status);
                    if (msg == null) break;
                    if (type == PktPrelogin) { SendPrelogin(); continue; }
                    byte[] reply;
                    {
                        var w = new TokenWriter(this);
                        if ((status & 0x18) != 0 && session != null) session.Reset(loginDatabase, (status & 0x08) != 0, w);
                        if (session == null && type != PktLogin7 && type != PktAttention)
                        {
                            w.Error(18456, 14, "Login failed: LOGIN7 expected.");
                            w.Done(2, 0, 0, false);
                        }
                        else try
                        {
                            session?.BeginRequest();
                            switch (type)
                            {
                                case PktLogin7: Login(msg, w); break;
                                case PktBatch: session.RunBatch(Encoding.Unicode.GetString(msg, HeadersLength(msg), msg.Length - HeadersLength(msg)), w); break;
                                case PktRpc: Rpc(msg, HeadersLength(msg), w); break;
                                case PktTransMgr: TransMgr(msg, HeadersLength(msg), w); break;
                                case PktBulk: session.BulkLoad(new TdsReader(msg, 0, Wide), Wide, w); break;
                                case PktAttention: w.Done(0x20, 0, 0, false); break;
                                default: w.Error(50000, 16, "SQL Server stand-in: packet type " + type + " is not handled."); w.Done(2, 0, 0, false); break;
                            }
                        }
                        finally { if (session != null) session.Running = false; }
                        reply = w.ToArray();
                    }
                    Send(PktReply, reply);
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("connection failed: " + e); }
            finally
            {
                session?.Dispose();
                try { stream.Dispose(); } catch { }
            }
        }

        int HeadersLength(byte[] msg)
        {
            // TDS 7.2+ puts ALL_HEADERS before batch, RPC and transaction manager requests.
            if (!Wide || msg.Length < 4) return 0;
            return BitConverter.ToInt32(msg, 0);
        }

        byte[] ReadMessage(out byte type, out byte status)
        {
            type = 0;
            status = 0;
            var body = new MemoryStream();
            var head = new byte[8];
            while (true)
            {
                if (!ReadExact(head, 8)) return null;
                type = head[0];
                status |= head[1];
                int len = (head[2] << 8) | head[3];
                var data = new byte[len - 8];
                if (!ReadExact(data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((head[1] & 1) != 0) return body.ToArray();
            }
        }

        bool ReadExact(byte[] buf, int count)
        {
            int off = 0;
            while (off < count)
            {
                int n = stream.Read(buf, off, count - off);
                if (n <= 0) return false;
                off += n;
            }
            return true;
        }

        void Send(byte type, byte[] data)
        {
            int max = Math.Max(512, packetSize) - 8, off = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(max, data.Length - off);
                // The SPID bytes (4 and 5) of each packet header stay zero, while SQL Server puts
                // the session's process id there. The packet id starts at 1 and wraps after 255.
                var pkt = new byte[n + 8];
                pkt[0] = type;
                pkt[1] = (byte)(off + n >= data.Length ? 1 : 0);
                pkt[2] = (byte)((n + 8) >> 8);
                pkt[3] = (byte)(n + 8);
                pkt[6] = id++;
                Buffer.BlockCopy(data, off, pkt, 8, n);
                stream.Write(pkt, 0, pkt.Length);
                off += n;
            } while (off < data.Length);
            stream.Flush();
        }

        /// <summary>Answers PRELOGIN: no encryption, no MARS (Mono's managed SNI does not get past
        /// login once MARS is granted, so a client asking for it runs without it).</summary>
        void SendPrelogin()
        {
            // VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS, terminator.
            var opts = new List<(byte, byte[])>
            {
                (0, new byte[] { 10, 50, 0x06, 0x40, 0, 0 }),
                (1, new byte[] { 2 }),
                (2, new byte[] { 0 }),
                (3, new byte[] { 0, 0, 0, 0 }),
                (4, new byte[] { 0 }),
            };
            var ms = new MemoryStream();
            int offset = opts.Count * 5 + 1;
            foreach (var (token, data) in opts)
            {
                ms.WriteByte(token);
                ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                ms.WriteByte((byte)(data.Length >> 8)); ms.WriteByte((byte)data.Length);
                offset += data.Length;
            }
            ms.WriteByte(0xFF);
            foreach (var (_, data) in opts) ms.Write(data, 0, data.Length);
            Send(PktReply, ms.ToArray());
        }

        static string LoginString(byte[] msg, int at)
        {
            int off = BitConverter.ToUInt16(msg, at), len = BitConverter.ToUInt16(msg, at + 2);
            return len == 0 ? "" : Encoding.Unicode.GetString(msg, off, len * 2);
        }

        void Login(byte[] msg, TokenWriter w)
        {
            uint clientVersion = BitConverter.ToUInt32(msg, 4);
            int requested = BitConverter.ToInt32(msg, 8);
            // TDS 7.3 (SQL Server 2008) for 7.3+ clients, 7.2 for 7.2 clients, else 7.1.
            tdsVersion = clientVersion >= 0x73000000 ? 0x730B0003u : clientVersion >= 0x72000000 ? 0x72090002u : 0x71000001u;
            // The LOGIN7 password field is never read, and only the user name reaches the session.
            // Any password is therefore accepted, unlike SQL Server, which checks it and answers
            // error 18456 on a mismatch.
            string user = LoginString(msg, 40), app = LoginString(msg, 48), database = LoginString(msg, 68), host = LoginString(msg, 36);
            if (string.IsNullOrEmpty(database)) database = "master";
            loginDatabase = database;
            session = new Session(server, user) { HostName = host, AppName = app, ClientPid = BitConverter.ToInt32(msg, 16), Kill = () => { try { stream.Dispose(); } catch (IOException) { } } };
            string error = session.Use(database);
            if (error != null)
            {
                w.Error(error.Contains("one user") ? 924 : 4060, 11, error.Contains("one user") ? error : "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                w.Error(18456, 14, "Login failed for user '" + user + "'.");
                w.Done(2, 0, 0, false);
                session.Dispose();
                session = null;
                return;
            }
            w.EnvChange(1, session.Database, "master");
            w.EnvChangeBytes(7, Collation);
            w.EnvChange(2, "us_english", "");
            // LOGINACK: interface, TDS version, program name, program version (10.50.1600 = SQL Server 2008 R2).
            var ack = new MemoryStream();
            ack.WriteByte(1);
            ack.WriteByte((byte)(tdsVersion >> 24)); ack.WriteByte((byte)(tdsVersion >> 16));
            ack.WriteByte((byte)(tdsVersion >> 8)); ack.WriteByte((byte)tdsVersion);
            TokenWriter.WriteBVarchar(ack, "Microsoft SQL Server");
            ack.Write(new byte[] { 10, 50, 0x06, 0x40 }, 0, 4);
            w.Token(0xAD, ack.ToArray());
            if (requested >= 512 && requested <= 32767) packetSize = requested;
            w.EnvChange(4, packetSize.ToString(), "4096");
            w.Done(0, 0, 0, false);
            session.Log("login user=" + user + " app=" + app + " db=" + database + " tds=" + clientVersion.ToString("X8"));
        }

        void TransMgr(byte[] msg, int pos, TokenWriter w)
        {
            int request = BitConverter.ToUInt16(msg, pos);
            // Only the request code is read. The isolation level and the transaction or savepoint
            // name that SQL Server takes from these requests are ignored, so a save always uses
            // the name sp.
            string sql = request switch
            {
                5 => "BEGIN TRANSACTION",
                7 => "COMMIT TRANSACTION",
                8 => "ROLLBACK TRANSACTION",
                9 => "SAVE TRANSACTION sp",
                _ => null,
            };
            if (sql == null)
            {
                w.Error(50000, 16, "SQL Server stand-in: transaction manager request " + request + " (distributed or promoted transactions) is not supported; one connection per TransactionScope works.");
                w.Done(2, 0, 0, false);
                return;
            }
            session.RunBatch(sql, w);
        }

        void Rpc(byte[] msg, int pos, TokenWriter w)
        {
            var r = new TdsReader(msg, pos, Wide);
            var calls = new List<(string name, List<RpcParam> ps)>();
            while (r.Pos < msg.Length)
            {
                int nameLen = r.UShort();
                string name;
                if (nameLen == 0xFFFF)
                {
                    int id = r.UShort();
                    name = id switch { 10 => "sp_executesql", 11 => "sp_prepare", 12 => "sp_execute", 13 => "sp_prepexec", 15 => "sp_unprepare", _ => "proc#" + id };
                }
                else name = r.Unicode(nameLen);
                r.UShort(); // option flags
                var ps = new List<RpcParam>();
                while (r.Pos < msg.Length && msg[r.Pos] != 0x80 && msg[r.Pos] != 0xFF)
                {
                    var p = new RpcParam { Name = r.BVarchar() };
                    p.Output = (r.Byte() & 1) != 0;
                    p.Type = r.TypeInfo();
                    p.Value = r.Value(p.Type);
                    ps.Add(p);
                }
                calls.Add((name, ps));
                if (r.Pos < msg.Length) r.Byte();
            }
            for (int i = 0; i < calls.Count; i++)
                session.RunRpc(calls[i].name, calls[i].ps, w, i == calls.Count - 1);
        }
    }

    sealed class RpcParam
    {
        public string Name;
        public bool Output;
        public SqlType Type;
        public object Value;
    }

    /// <summary>Reads TDS wire values from a request.</summary>
    sealed class TdsReader
    {
        readonly byte[] b;
        readonly bool wide;
        public int Pos;
        public TdsReader(byte[] b, int pos, bool wide) { this.b = b; Pos = pos; this.wide = wide; }
        public byte Byte() => b[Pos++];
        public int UShort() { int v = BitConverter.ToUInt16(b, Pos); Pos += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(b, Pos); Pos += 4; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Buffer.BlockCopy(b, Pos, r, 0, n); Pos += n; return r; }
        public string Unicode(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarchar() => Unicode(Byte());

        public SqlType TypeInfo()
        {
            byte t = Byte();
            var st = new SqlType { Wire = t };
            switch (t)
            {
                case 0x1F: st.Name = "int"; st.WireLen = 0; break;
                case 0x30: st.Name = "tinyint"; st.WireLen = 1; break;
                case 0x32: st.Name = "bit"; st.WireLen = 1; break;
                case 0x34: st.Name = "smallint"; st.WireLen = 2; break;
                case 0x38: st.Name = "int"; st.WireLen = 4; break;
                case 0x3A: st.Name = "datetime"; st.WireLen = 4; break;
                case 0x3B: st.Name = "real"; st.WireLen = 4; break;
                case 0x3C: st.Name = "money"; st.WireLen = 8; break;
                case 0x3D: st.Name = "datetime"; st.WireLen = 8; break;
                case 0x3E: st.Name = "float"; st.WireLen = 8; break;
                case 0x7A: st.Name = "money"; st.WireLen = 4; break;
                case 0x7F: st.Name = "bigint"; st.WireLen = 8; break;
                case 0x24: st.Name = "uniqueidentifier"; st.MaxLen = Byte(); break;
                case 0x26: st.MaxLen = Byte(); st.Name = st.MaxLen == 1 ? "tinyint" : st.MaxLen == 2 ? "smallint" : st.MaxLen == 8 ? "bigint" : "int"; break;
                case 0x68: st.Name = "bit"; st.MaxLen = Byte(); break;
                case 0x6A: case 0x6C: st.Name = "decimal"; st.MaxLen = Byte(); st.Precision = Byte(); st.Scale = Byte(); break;
                case 0x6D: st.MaxLen = Byte(); st.Name = st.MaxLen == 4 ? "real" : "float"; break;
                case 0x6E: st.Name = "money"; st.MaxLen = Byte(); break;
                case 0x6F: st.Name = "datetime"; st.MaxLen = Byte(); break;
                case 0x25: case 0x2D: st.Name = "varbinary"; st.MaxLen = Byte(); break;
                case 0x27: case 0x2F: st.Name = "varchar"; st.MaxLen = Byte(); break;
                case 0xA5: case 0xAD: st.Name = "varbinary"; st.MaxLen = UShort(); break;
                case 0xA7: case 0xAF: st.Name = "varchar"; st.MaxLen = UShort(); Pos += 5; break;
                case 0xE7: case 0xEF: st.Name = "nvarchar"; st.MaxLen = UShort(); Pos += 5; break;
                case 0x22: st.Name = "image"; st.MaxLen = Int(); break;
                case 0x23: st.Name = "text"; st.MaxLen = Int(); Pos += 5; break;
                case 0x63: st.Name = "ntext"; st.MaxLen = Int(); Pos += 5; break;
                case 0x28: st.Name = "date"; break;
                case 0x29: case 0x2A: case 0x2B: st.Name = t == 0x29 ? "time" : t == 0x2A ? "datetime2" : "datetimeoffset"; st.Scale = Byte(); break;
                default: throw new NotSupportedException("parameter wire type 0x" + t.ToString("X2"));
            }
            if (st.Name == "nvarchar" || st.Name == "varchar") st.Length = st.MaxLen == 0xFFFF ? -1 : (st.Name == "nvarchar" ? st.MaxLen / 2 : st.MaxLen);
            if (st.Name == "varbinary") st.Length = st.MaxLen == 0xFFFF ? -1 : st.MaxLen;
            return st;
        }

        public object Value(SqlType t)
        {
            int len;
            switch (t.Wire)
            {
                case 0x1F: return null;
                case 0x30: case 0x32: case 0x34: case 0x38: case 0x3A: case 0x3B: case 0x3C: case 0x3D: case 0x3E: case 0x7A: case 0x7F:
                    return Fixed(t.Name, t.WireLen);
                case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    if (wide && t.MaxLen == 0xFFFF) return Plp(t);
                    len = UShort();
                    if (len == 0xFFFF) return null;
                    return Var(t, len);
                case 0x22: case 0x23: case 0x63:
                    len = Int();
                    if (len == -1) return null;
                    return Var(t, len);
                case 0x28:
                    len = Byte(); if (len == 0) return null;
                    return new DateTime(1, 1, 1).AddDays(b[Pos++] | b[Pos++] << 8 | b[Pos++] << 16);
                case 0x29: case 0x2A: case 0x2B:
                    len = Byte(); if (len == 0) return null;
                    return DateTime2(t, len);
                default:
                    len = Byte();
                    if (len == 0) return null;
                    if (t.Name == "decimal")
                    {
                        bool positive = Byte() == 1;
                        var mag = Bytes(len - 1);
                        var bi = new System.Numerics.BigInteger(Concat(mag, new byte[] { 0 }));
                        decimal d = (decimal)bi / (decimal)Math.Pow(10, t.Scale);
                        return positive ? d : -d;
                    }
                    if (t.Name == "uniqueidentifier") return new Guid(Bytes(16));
                    if (t.Name == "varbinary") return Bytes(len);
                    if (t.Name == "varchar") return Encoding.Latin1.GetString(Bytes(len));
                    return Fixed(t.Name, len);
            }
        }

        static byte[] Concat(byte[] a, byte[] c) { var r = new byte[a.Length + c.Length]; a.CopyTo(r, 0); c.CopyTo(r, a.Length); return r; }

        object Var(SqlType t, int len)
        {
            var data = Bytes(len);
            switch (t.Name)
            {
                case "nvarchar": case "ntext": return Encoding.Unicode.GetString(data);
                case "varchar": case "text": return Encoding.Latin1.GetString(data);
                default: return data;
            }
        }

        object Plp(SqlType t)
        {
            long total = BitConverter.ToInt64(b, Pos); Pos += 8;
            if (total == -1) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int chunk = Int();
                if (chunk == 0) break;
                ms.Write(b, Pos, chunk); Pos += chunk;
            }
            var data = ms.ToArray();
            return t.Name == "nvarchar" ? Encoding.Unicode.GetString(data) : t.Name == "varchar" ? Encoding.Latin1.GetString(data) : (object)data;
        }

        object DateTime2(SqlType t, int len)
        {
            int timeLen = t.Wire == 0x29 ? len : t.Wire == 0x2A ? len - 3 : len - 5;
            long ticks = 0;
            for (int i = 0; i < timeLen; i++) ticks |= (long)b[Pos + i] << (8 * i);
            Pos += timeLen;
            for (int i = t.Scale; i < 7; i++) ticks *= 10;
            if (t.Wire == 0x29) return new DateTime(ticks);
            var day = new DateTime(1, 1, 1).AddDays(b[Pos++] | b[Pos++] << 8 | b[Pos++] << 16);
            if (t.Wire == 0x2B) Pos += 2;
            return day.AddTicks(ticks);
        }

        object Fixed(string name, int len)
        {
            switch (name)
            {
                case "tinyint": return b[Pos++];
                case "bit": return b[Pos++] != 0;
                case "smallint": { short v = BitConverter.ToInt16(b, Pos); Pos += 2; return v; }
                case "int": return Int();
                case "bigint": { long v = BitConverter.ToInt64(b, Pos); Pos += 8; return v; }
                case "real": { float v = BitConverter.ToSingle(b, Pos); Pos += 4; return v; }
                case "float": if (len == 4) goto case "real"; { double v = BitConverter.ToDouble(b, Pos); Pos += 8; return v; }
                case "money":
                    if (len == 4) return Int() / 10000m;
                    { long hi = Int(); long lo = (uint)Int(); return ((hi << 32) | lo) / 10000m; }
                case "datetime":
                    if (len == 4) { int days = UShort(), mins = UShort(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
                    { int days = Int(); uint ticks = (uint)Int(); return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)); }
            }
            throw new NotSupportedException(name);
        }
    }

    /// <summary>Builds the token stream of one reply.</summary>
    sealed class TokenWriter
    {
        readonly MemoryStream ms = new MemoryStream();
        readonly TdsConnection conn;
        static readonly byte[] Collation = TdsConnection.Collation;
        public TokenWriter(TdsConnection conn) { this.conn = conn; }
        public byte[] ToArray() => ms.ToArray();

        void U8(int v) => ms.WriteByte((byte)v);
        void U16(int v) { ms.WriteByte((byte)v); ms.WriteByte((byte)(v >> 8)); }
        void I32(int v) => ms.Write(BitConverter.GetBytes(v), 0, 4);
        void Raw(byte[] d) => ms.Write(d, 0, d.Length);

        public static void WriteBVarchar(Stream s, string v)
        {
            v ??= "";
            s.WriteByte((byte)v.Length);
            var d = Encoding.Unicode.GetBytes(v);
            s.Write(d, 0, d.Length);
        }
        void BVarchar(string v) => WriteBVarchar(ms, v);
        void UsVarchar(string v) { v ??= ""; U16(v.Length); Raw(Encoding.Unicode.GetBytes(v)); }

        public void Token(byte token, byte[] body) { U8(token); U16(body.Length); Raw(body); }

        public void EnvChange(byte type, string nv, string old)
        {
            var b = new MemoryStream();
            b.WriteByte(type); WriteBVarchar(b, nv); WriteBVarchar(b, old);
            Token(0xE3, b.ToArray());
        }

        public void EnvChangeBytes(byte type, byte[] nv, byte[] old = null)
        {
            var b = new MemoryStream();
            b.WriteByte(type); b.WriteByte((byte)nv.Length); b.Write(nv, 0, nv.Length);
            old ??= new byte[0];
            b.WriteByte((byte)old.Length); b.Write(old, 0, old.Length);
            Token(0xE3, b.ToArray());
        }

        void Message(byte token, int number, byte cls, string text, string proc, int line)
        {
            var b = new MemoryStream();
            b.Write(BitConverter.GetBytes(number), 0, 4);
            b.WriteByte(1); b.WriteByte(cls);
            text ??= "";
            if (text.Length > 4000) text = text.Substring(0, 4000);
            b.Write(BitConverter.GetBytes((ushort)text.Length), 0, 2);
            var t = Encoding.Unicode.GetBytes(text); b.Write(t, 0, t.Length);
            // Every message gives STANDIN as the server name, where SQL Server sends its own name.
            WriteBVarchar(b, "STANDIN");
            WriteBVarchar(b, proc ?? "");
            if (conn.Wide) b.Write(BitConverter.GetBytes(line), 0, 4); else b.Write(BitConverter.GetBytes((ushort)line), 0, 2);
            Token(token, b.ToArray());
        }

        public void Error(int number, byte cls, string text, string proc = null, int line = 1) => Message(0xAA, number, cls, text, proc, line);
        public void Info(string text) => Message(0xAB, 0, 0, text, null, 1);

        /// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF).</summary>
        public void Done(int status, int curCmd, long count, bool hasCount, byte token = 0xFD)
        {
            U8(token);
            U16(status | (hasCount ? 0x10 : 0));
            U16(curCmd);
            if (conn.Wide) ms.Write(BitConverter.GetBytes(count), 0, 8); else I32((int)count);
        }

        public void ReturnStatus(int v) { U8(0x79); I32(v); }

        public void ReturnValue(int ordinal, string name, SqlType type, object value)
        {
            U8(0xAC);
            U16(ordinal);
            BVarchar(name);
            U8(1);
            TypeInfo(type, conn.Wide ? 4 : 2);
            WriteValue(type, value);
        }

        public void ColMetadata(IList<Column> cols)
        {
            U8(0x81);
            U16(cols.Count);
            foreach (var c in cols)
            {
                TypeInfo(c.Type, conn.Wide ? 4 : 2, c.Nullable, c.Identity);
                if (c.Type.Wire == 0x63 || c.Type.Wire == 0x22)
                {
                    // The table name sent for text, ntext and image columns is always t, where SQL
                    // Server sends the real table name.
                    if (conn.Wide) { U8(1); UsVarchar("t"); } else UsVarchar("t");
                }
                BVarchar(c.Name);
            }
        }

        void TypeInfo(SqlType t, int userTypeLen, bool nullable = true, bool identity = false)
        {
            if (userTypeLen == 4) I32(0); else U16(0);
            U16((nullable ? 1 : 0) | (identity ? 0x10 : 0) | 0x08);
            U8(t.Wire);
            switch (t.Wire)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: U8(t.WireLen); break;
                // Decimal types always declare a 17-byte length, where SQL Server picks 5, 9, 13
                // or 17 bytes from the precision. WriteValue matches this by always writing 17
                // bytes.
                case 0x6A: U8(17); U8(t.Precision); U8(t.Scale); break;
                case 0xE7: U16(t.WireLen); Raw(Collation); break;
                case 0xA5: U16(t.WireLen); break;
                case 0x63: I32(0x7FFFFFFE); Raw(Collation); break;
                case 0x22: I32(0x7FFFFFFF); break;
            }
        }

        public void Row(IList<Column> cols, object[] values)
        {
            U8(0xD1);
            for (int i = 0; i < cols.Count; i++) WriteValue(cols[i].Type, values[i]);
        }

        void WriteValue(SqlType t, object v)
        {
            bool isNull = v == null || v is DBNull;
            switch (t.Wire)
            {
                case 0x26:
                    if (isNull) { U8(0); return; }
                    U8(t.WireLen);
                    long l = Convert.ToInt64(v);
                    if (t.WireLen == 1) U8((byte)l); else if (t.WireLen == 2) U16((int)l); else if (t.WireLen == 4) I32((int)l); else Raw(BitConverter.GetBytes(l));
                    return;
                case 0x68:
                    if (isNull) { U8(0); return; }
                    U8(1); U8(Convert.ToBoolean(v) ? 1 : 0); return;
                case 0x6D:
                    if (isNull) { U8(0); return; }
                    U8(t.WireLen);
                    if (t.WireLen == 4) Raw(BitConverter.GetBytes(Convert.ToSingle(v))); else Raw(BitConverter.GetBytes(Convert.ToDouble(v)));
                    return;
                case 0x6E:
                    {
                        if (isNull) { U8(0); return; }
                        U8(8);
                        long m = (long)decimal.Round(Convert.ToDecimal(v) * 10000m);
                        I32((int)(m >> 32)); I32((int)m);
                        return;
                    }
                case 0x6F:
                    {
                        if (isNull) { U8(0); return; }
                        U8(8);
                        var d = (DateTime)v;
                        var baseDay = new DateTime(1900, 1, 1);
                        int days = (int)(d.Date - baseDay).TotalDays;
                        uint ticks = (uint)Math.Round((d - d.Date).TotalMilliseconds * 0.3);
                        I32(days); I32((int)ticks);
                        return;
                    }
                case 0x6A:
                    {
                        if (isNull) { U8(0); return; }
                        decimal d = decimal.Round(Convert.ToDecimal(v), t.Scale);
                        var bi = new System.Numerics.BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, t.Scale));
                        var mag = bi.ToByteArray();
                        U8(17); U8(d < 0 ? 0 : 1);
                        var buf = new byte[16];
                        Buffer.BlockCopy(mag, 0, buf, 0, Math.Min(16, mag.Length));
                        Raw(buf);
                        return;
                    }
                case 0x24:
                    if (isNull) { U8(0); return; }
                    U8(16); Raw(((Guid)v).ToByteArray()); return;
                case 0xE7:
                    {
                        if (isNull) { U16(0xFFFF); return; }
                        var d = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                        U16(d.Length); Raw(d); return;
                    }
                case 0xA5:
                    {
                        if (isNull) { U16(0xFFFF); return; }
                        var d = (byte[])v; U16(d.Length); Raw(d); return;
                    }
                case 0x63: case 0x22:
                    {
                        if (isNull) { U8(0); return; }
                        var d = t.Wire == 0x63 ? Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)) : (byte[])v;
                        // The text pointer and timestamp are written as zeros, not the live values
                        // SQL Server sends with text, ntext and image data.
                        U8(16); Raw(new byte[16]); Raw(new byte[8]);
                        I32(d.Length); Raw(d); return;
                    }
            }
            throw new NotSupportedException("wire type " + t.Wire);
        }
    }
}
