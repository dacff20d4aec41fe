// Stand-in for SQL Server: a small TDS (MS-TDS 7.x) server on 127.0.0.1 that keeps each database in a
// SQLite file and runs the T-SQL the pages send (see Engine.cs). Not SQL Server; only what the site uses.
using System.Net;
using System.Net.Sockets;
using System.Text;

static class Program
{
    static void Main(string[] a)
    {
        int port = 14330; string data = "run/db", schema = null;
        for (int i = 0; i + 1 < a.Length; i++)
            switch (a[i]) { case "--port": port = int.Parse(a[++i]); break; case "--data": data = a[++i]; break; case "--schema": schema = a[++i]; break; }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Db.DataDir = Path.GetFullPath(data); Directory.CreateDirectory(Db.DataDir);
        Db.Schema = schema == null ? null : Path.GetFullPath(schema);
        var l = new TcpListener(IPAddress.Loopback, port); l.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, data {Db.DataDir}, schema {Db.Schema}");
        while (true) { var c = l.AcceptTcpClient(); var s = new Session(c); new Thread(s.Run) { IsBackground = true }.Start(); }
    }
}

class Session : IOut
{
    public static readonly List<Session> All = new();
    static int nextSpid = 51;
    public int Spid; public Ctx C = new();
    TcpClient tc; Stream ns; int pkt = 4096; uint ver = 0x74000004; bool inRpc; string last;
    readonly MemoryStream o = new();
    public static readonly byte[] Coll = { 0x04, 0x08, 0xD0, 0x00, 0x00 }; // Chinese_PRC_CI_AS (code page 936)

    public Session(TcpClient c) { tc = c; tc.NoDelay = true; ns = c.GetStream(); lock (All) { Spid = nextSpid++; All.Add(this); } C.S = this; C.Out = this; }
    public void Kill() { try { tc.Close(); } catch { } }

    public void Run()
    {
        try
        {
            while (true)
            {
                var msg = Read(out byte type);
                if (msg == null) break;
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(msg); break;
                    case 0x01: Batch(msg); break;
                    case 0x03: Rpc(msg); break;
                    case 0x06: Done(0xFD, 0x20, 0, 0); Flush(); break;
                    default: Error(0, "unsupported TDS message " + type); Done(0xFD, 2, 0, 0); Flush(); break;
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
        catch (Exception e) { Console.WriteLine("session " + Spid + ": " + e); }
        finally { lock (All) All.Remove(this); try { tc.Close(); } catch { } C.Close(); }
    }

    byte[] Read(out byte type)
    {
        var ms = new MemoryStream(); var h = new byte[8]; type = 0;
        while (true)
        {
            if (!Fill(h, 8)) return null;
            if (ms.Length == 0) type = h[0];
            int len = (h[2] << 8) | h[3];
            var b = new byte[len - 8]; if (!Fill(b, b.Length)) return null;
            ms.Write(b); if ((h[1] & 1) != 0) return ms.ToArray();
        }
    }
    bool Fill(byte[] b, int n) { int r = 0; while (r < n) { int k = ns.Read(b, r, n - r); if (k <= 0) return false; r += k; } return true; }

    void Flush()
    {
        var d = o.ToArray(); o.SetLength(0); int max = pkt - 8, off = 0; byte id = 1;
        do
        {
            int n = Math.Min(max, d.Length - off); var h = new byte[8 + n];
            h[0] = 4; h[1] = (byte)(off + n >= d.Length ? 1 : 0); h[2] = (byte)((n + 8) >> 8); h[3] = (byte)(n + 8);
            h[4] = (byte)(Spid >> 8); h[5] = (byte)Spid; h[6] = id++; Array.Copy(d, off, h, 8, n); ns.Write(h); off += n;
        } while (off < d.Length);
        ns.Flush();
    }

    // ---- token writers
    void B(byte x) => o.WriteByte(x);
    void U16(int x) { B((byte)x); B((byte)(x >> 8)); }
    void U32(long x) { U16((int)(x & 0xFFFF)); U16((int)(x >> 16)); }
    void U64(long x) { U32(x & 0xFFFFFFFF); U32(x >>> 32); }
    void Bv(string s) { B((byte)s.Length); o.Write(Encoding.Unicode.GetBytes(s)); }
    void Usv(string s) { U16(s.Length); o.Write(Encoding.Unicode.GetBytes(s)); }
    void Tok(byte t, Action body) { B(t); long p = o.Position; U16(0); body(); long e = o.Position; o.Position = p; U16((int)(e - p - 2)); o.Position = e; }
    void Env(byte t, string nv, string ov) => Tok(0xE3, () => { B(t); Bv(nv); Bv(ov); });
    void Done(byte tok, int st, int cmd, long rows) { B(tok); U16(st); U16(cmd); if (ver >= 0x72000000) U64(rows); else U32(rows); }
    void Msg(byte tok, int num, string m, int cls) => Tok(tok, () => { U32(num); B(1); B((byte)cls); Usv(m); Bv("SQLSTUB"); Bv(""); if (ver >= 0x72000000) U32(1); else U16(1); });
    void Error(int num, string m) => Msg(0xAA, num, m, 16);

    void PreLogin()
    {
        // VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS
        byte[][] v = { new byte[] { 10, 0, 0x06, 0x40, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        int off = v.Length * 5 + 1;
        for (int i = 0; i < v.Length; i++) { B((byte)i); B((byte)(off >> 8)); B((byte)off); B(0); B((byte)v[i].Length); off += v[i].Length; }
        B(0xFF); foreach (var x in v) o.Write(x);
        Flush();
    }

    void Login(byte[] p)
    {
        // Unlike SQL Server, the login's user name and password are never read or checked: any
        // login succeeds if its database opens.
        ver = BitConverter.ToUInt32(p, 4); if (ver > 0x74000004 || ver < 0x70000000) ver = 0x74000004;
        int ps = BitConverter.ToInt32(p, 8); if (ps >= 512 && ps <= 32767) pkt = ps;
        string Str(int at) => Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, at), BitConverter.ToUInt16(p, at + 2) * 2);
        string db = Str(68); if (db == "") db = "master";
        try { C.Use(db); }
        catch (Exception e) { Error(4060, "Cannot open database \"" + db + "\" requested by the login. " + e.Message); Done(0xFD, 2, 0, 0); Flush(); throw new IOException(); }
        Env(1, db, "master");
        Msg(0xAB, 5701, "Changed database context to '" + db + "'.", 0);
        Tok(0xE3, () => { B(7); B(5); o.Write(Coll); B(0); });
        Env(2, "us_english", "");
        Tok(0xAD, () => { B(1); B((byte)(ver >> 24)); B((byte)(ver >> 16)); B((byte)(ver >> 8)); B((byte)ver); Bv("Microsoft SQL Server"); B(10); B(50); B(0x06); B(0x40); });
        Env(4, pkt.ToString(), pkt.ToString());
        Done(0xFD, 0, 0, 0); Flush();
    }

    int Headers(byte[] p) => ver >= 0x72000000 && p.Length >= 4 ? (int)BitConverter.ToUInt32(p, 0) : 0;

    void Batch(byte[] p)
    {
        int h = Headers(p); inRpc = false;
        last = Encoding.Unicode.GetString(p, h, p.Length - h);
        Run(() => new Exec(C, null).RunBatch(last), false);
    }

    void Run(Action a, bool proc)
    {
        try { a(); if (proc) { B(0x79); U32(0); } Done(proc ? (byte)0xFE : (byte)0xFD, 0, 0, 0); }
        catch (Exception e)
        {
            var m = e is Microsoft.Data.Sqlite.SqliteException se ? System.Text.RegularExpressions.Regex.Replace(se.Message, @"^SQLite Error \d+: '(.*)'\.$", "$1", System.Text.RegularExpressions.RegexOptions.Singleline) : e.Message;
            int num = e is SqlErr q ? q.Num : 50000;
            // Only these four SQLite texts get SQL Server numbers, and they carry SQLite's
            // table.column where SQL Server names the constraint, object or column; any other
            // SQLite error goes out as 50000 with SQLite's own text.
            if (m.StartsWith("UNIQUE constraint failed: ")) { num = 2627; m = $"Violation of UNIQUE KEY constraint. Cannot insert duplicate key ({m[26..]})."; }
            else if (m.StartsWith("NOT NULL constraint failed: ")) { num = 515; m = $"Cannot insert the value NULL into column '{m[28..]}'; column does not allow nulls."; }
            else if (m.StartsWith("no such table: ")) { num = 208; m = $"Invalid object name '{m[15..]}'."; }
            else if (m.StartsWith("no such column: ")) { num = 207; m = $"Invalid column name '{m[16..]}'."; }
            Error(num, m); Console.WriteLine($"[{DateTime.Now:HH:mm:ss}] error {num}: {m} | {last}");
            if (proc) { B(0x79); U32(-6); }
            Done(proc ? (byte)0xFE : (byte)0xFD, 2, 0, 0);
        }
        Flush();
    }

    void Rpc(byte[] p)
    {
        int i = Headers(p); inRpc = true;
        int nl = BitConverter.ToUInt16(p, i); i += 2; string name;
        // Procedure ids other than 10 are passed on as "#" plus the id, where SQL Server runs the
        // system procedure with that id (sp_prepare, sp_execute and the like).
        if (nl == 0xFFFF) { int id = BitConverter.ToUInt16(p, i); i += 2; name = id == 10 ? "sp_executesql" : "#" + id; }
        else { name = Encoding.Unicode.GetString(p, i, nl * 2); i += nl * 2; }
        i += 2;
        Run(() =>
        {
            var ps = new List<(string n, object v, string t)>();
            while (i < p.Length && p[i] != 0x80 && p[i] != 0xFF)
            {
                int l = p[i++]; string pn = Encoding.Unicode.GetString(p, i, l * 2); i += l * 2; i++;
                var v = Val(p, ref i, out string t); ps.Add((pn, v, t));
            }
            var x = new Exec(C, null) { InProc = true }; last = name + " " + string.Join(", ", ps.Select(q => q.n + "=" + q.v));
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                for (int k = 2; k < ps.Count; k++) x.Set(ps[k].n, ps[k].v, ps[k].t);
                x.RunBatch(ps.Count > 0 ? ps[0].v as string ?? "" : "");
            }
            else
            {
                var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int k = 0; k < ps.Count; k++) args[ps[k].n == "" ? "#" + k : ps[k].n] = ps[k].v;
                x.CallProc(name, args);
            }
        }, true);
    }

    // parameter value as sent by SqlClient: nullable INTN or (N)VARCHAR/(N)CHAR, in the collation this server announces (code page 936)
    static object Val(byte[] p, ref int i, out string t)
    {
        byte ty = p[i++]; t = ty switch { 0x26 => "int", 0xE7 or 0xEF => "nvarchar", _ => "varchar" };
        if (ty == 0x26)
        {
            i++; int len = p[i++]; if (len == 0) return null; int at = i; i += len;
            return BitConverter.ToInt32(p, at);
        }
        // SQL Server accepts many more parameter types (bit, datetime, decimal, binary and
        // others); here any of them fails the whole call.
        if (ty is not (0xA7 or 0xAF or 0xE7 or 0xEF)) throw new SqlErr(8016, "unsupported parameter type 0x" + ty.ToString("X2"));
        i += 2 + 5; // max length, collation
        int l = BitConverter.ToUInt16(p, i); i += 2; if (l == 0xFFFF) return null; var data = p[i..(i + l)]; i += l;
        return t == "nvarchar" ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(936).GetString(data);
    }

    // ---- results
    public void Result(List<string> names, List<string> decl, List<object[]> rows)
    {
        int n = names.Count; var k = new char[n];
        for (int c = 0; c < n; c++) k[c] = Db.Kind(decl[c], rows, c);
        B(0x81); U16(n);
        for (int c = 0; c < n; c++)
        {
            // Every column goes out as user type 0, nullable, and every text column as nvarchar in
            // this server's collation, whatever it was declared as, unlike SQL Server, which
            // describes each column as declared.
            if (ver >= 0x72000000) U32(0); else U16(0);
            U16(1);
            switch (k[c])
            {
                case 'i': B(0x26); B(4); break; case 'l': B(0x26); B(8); break;
                case 'f': B(0x6D); B(8); break; case 'd': B(0x6F); B(8); break;
                case 'm': B(0xE7); U16(0xFFFF); o.Write(Coll); break;
                default: B(0xE7); U16(8000); o.Write(Coll); break;
            }
            Bv(names[c].Length > 128 ? names[c][..128] : names[c]);
        }
        foreach (var r in rows)
        {
            B(0xD1);
            for (int c = 0; c < n; c++)
            {
                var v = Db.Conv(r[c], k[c]);
                switch (k[c])
                {
                    case 'i': if (v == null) B(0); else { B(4); U32((int)(long)v); } break;
                    case 'l': if (v == null) B(0); else { B(8); U64((long)v); } break;
                    case 'f': if (v == null) B(0); else { B(8); o.Write(BitConverter.GetBytes((double)v)); } break;
                    case 'd':
                        if (v == null) B(0);
                        else { var d = (DateTime)v; var b = new DateTime(1900, 1, 1); B(8); U32((int)Math.Floor((d - b).TotalDays)); U32((long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3)); }
                        break;
                    case 'm':
                        if (v == null) U64(-1);
                        else { var s = Encoding.Unicode.GetBytes((string)v); U64(s.Length); if (s.Length > 0) { U32(s.Length); o.Write(s); } U32(0); }
                        break;
                    default:
                        if (v == null) U16(0xFFFF); else { var s = Encoding.Unicode.GetBytes((string)v); U16(s.Length); o.Write(s); }
                        break;
                }
            }
        }
        Done(inRpc ? (byte)0xFF : (byte)0xFD, 0x11, 0xC1, rows.Count);
    }
    public void DbChanged(string from, string to) => Env(1, to, from);
    public void Count(int cmd, long rows) => Done(inRpc ? (byte)0xFF : (byte)0xFD, 0x11, cmd, rows);
}
