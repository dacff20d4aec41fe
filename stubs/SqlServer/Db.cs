// Stand-in for SQL Server: database files (SQLite), sessions' connection context, type mapping and the
// SQL Server functions the translated T-SQL calls (registered as SQLite functions).
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

interface IOut { void Result(List<string> names, List<string> decl, List<object[]> rows); void Count(int cmd, long rows); }
class SqlErr : Exception { public int Num; public SqlErr(int n, string m) : base(m) { Num = n; } }

class Ctx
{
    public SqliteConnection Conn; public string Db; public bool Schema; public Session S; public IOut Out;
    public void Use(string name)
    {
        if (name.Equals(Db, StringComparison.OrdinalIgnoreCase)) return;
        var c = global::Db.Open(name, this); Close(); Conn = c; Db = name;
    }
    public void Close() { try { Conn?.Dispose(); } catch { } Conn = null; }
}

static class Db
{
    public static string DataDir, Schema;
    static readonly object creating = new();
    static readonly List<string> ids = new() { "", "master", "tempdb", "model", "msdb" };
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // database names are case-insensitive: reuse an existing file whatever its case
    public static string PathOf(string name) => Directory.EnumerateFiles(DataDir, "*.db").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase)) ?? Path.Combine(DataDir, name + ".db");
    public static int Id(string name)
    {
        if (name == null) return 0;
        lock (ids)
        {
            int i = ids.FindIndex(x => x.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) { if (!File.Exists(PathOf(name))) return 0; ids.Add(name); i = ids.Count - 1; }
            return i;
        }
    }

    public static SqliteConnection Open(string name, Ctx owner)
    {
        if (name.IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || name == "") throw new SqlErr(911, $"Database '{name}' does not exist.");
        lock (creating)
        {
            string p = PathOf(name); bool fresh = !File.Exists(p);
            var c = Connect(p, owner);
            if (fresh && Schema != null)
            {
                Console.WriteLine($"creating database {name} from {Schema}");
                var ctx = new Ctx { Conn = c, Db = name, Out = null, Schema = true };
                var x = new Exec(ctx, null);
                foreach (var b in Regex.Split(File.ReadAllText(Schema), @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    try { x.RunBatch(b); } catch (Exception e) { Console.WriteLine("schema: " + e.Message); }
            }
            Id(name);
            return c;
        }
    }

    public static SqliteConnection Connect(string path, Ctx owner, bool ro = false)
    {
        var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false, DefaultTimeout = 30, Mode = ro ? SqliteOpenMode.ReadOnly : SqliteOpenMode.ReadWriteCreate }.ToString());
        c.Open();
        c.CreateCollation("CI", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase)); // like Chinese_PRC_CI_AS
        c.CreateFunction("getdate", () => Fmt(DateTime.Now), false);
        c.CreateFunction("tsdt", (object v) => Dt(v), true);
        c.CreateFunction("tsint", (object v) => Int(v), true);
        c.CreateFunction<object, object>("tsnum", (object v) => (v = N(v)) is string s ? (s.Trim() == "" ? 0.0 : double.TryParse(s, NumberStyles.Float, Inv, out var d) ? d : throw new SqlErr(8114, "Error converting data type varchar to numeric.")) : v, true);
        c.CreateFunction<object, object>("tsbit", (object v) => (v = N(v)) == null ? null : v is string s ? (s.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1L : s.Equals("false", StringComparison.OrdinalIgnoreCase) ? 0L : (long)Int(s) != 0 ? 1L : 0L) : (object)(Convert.ToDouble(v, Inv) != 0 ? 1L : 0L), true);
        c.CreateFunction("tsfmt", (object v, long style) => ToDate(v) is DateTime x ? x.ToString(style is 23 or 111 or 112 ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", Inv) : N(v)?.ToString(), true);
        c.CreateFunction("db_id", (object n) => { int i = Id(N(n)?.ToString() ?? owner?.Db); return i == 0 ? (long?)null : i; }, false);
        c.CreateFunction("db_name", () => owner?.Db, false);
        return c;
    }
    static object N(object v) => v is DBNull ? null : v;
    public static string Fmt(DateTime d) => d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", Inv);
    static readonly string[] formats = { "yyyyMMdd", "yyyy-M", "yyyy年M月d日" };
    public static DateTime? ToDate(object v)
    {
        if (v == null || v is DBNull) return null;
        if (v is long l) return new DateTime(1900, 1, 1).AddDays(l);
        if (v is double f) return new DateTime(1900, 1, 1).AddDays(f);
        var s = v.ToString().Trim(); if (s == "") return new DateTime(1900, 1, 1);
        if (DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out var d) || DateTime.TryParseExact(s, formats, Inv, DateTimeStyles.None, out d)
            || DateTime.TryParse(s, CultureInfo.GetCultureInfo("zh-CN"), DateTimeStyles.None, out d)) return d;
        throw new SqlErr(241, "Conversion failed when converting date and/or time from character string.");
    }
    static object Dt(object v) { var d = ToDate(v); return d == null ? null : Fmt(d.Value); }
    static object Int(object v)
    {
        if (v == null || v is DBNull) return null; if (v is long) return v; if (v is double f) return (long)Math.Truncate(f);
        var s = v.ToString().Trim(); if (s == "") return 0L;
        if (long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out var l)) return l;
        throw new SqlErr(245, $"Conversion failed when converting the varchar value '{s}' to data type int.");
    }

    public static Encoding Enc(byte[] coll)
    {
        int cp = 1252;
        if (coll != null && coll.Length == 5)
        {
            int lcid = coll[0] | coll[1] << 8 | (coll[2] & 0xF) << 16;
            if (coll[4] == 0) cp = (lcid & 0x3FF) switch { 0x04 => (lcid == 0x404 || lcid == 0xC04 || lcid == 0x1404) ? 950 : 936, 0x11 => 932, 0x12 => 949, 0x19 or 0x22 or 0x23 => 1251, _ => 1252 };
        }
        return Encoding.GetEncoding(cp);
    }

    // column kind for TDS: i int, l bigint, b bit, f float, d datetime, s nvarchar(4000), m nvarchar(max)
    static readonly Regex dtRx = new(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?$");
    public static char Kind(string decl, List<object[]> rows, int c)
    {
        char k = '?';
        if (decl != null && decl != "INTEGER" && decl != "REAL" && decl != "TEXT" && decl != "BLOB")
        {
            var d = decl.ToLowerInvariant();
            k = d.Contains("bigint") ? 'l' : d.Contains("int") ? 'i' : d.StartsWith("bit") ? 'b' : d.Contains("date") || d.Contains("time") ? 'd'
              : d.Contains("float") || d.Contains("real") || d.Contains("double") || d.Contains("dec") || d.Contains("num") || d.Contains("money") ? 'f' : 's';
        }
        if (k == '?')
        {
            bool any = false, allInt = true, num = true, dt = true; foreach (var r in rows)
            {
                var v = r[c]; if (v == null) continue; any = true;
                if (v is not long) allInt = false; if (v is not long && v is not double) num = false;
                if (v is not string s || !dtRx.IsMatch(s)) dt = false;
            }
            k = !any ? 's' : allInt ? 'i' : num ? 'f' : dt ? 'd' : 's';
            if (k == 'i') foreach (var r in rows) if (r[c] is long l && (l > int.MaxValue || l < int.MinValue)) k = 'l';
        }
        if (k == 'i') foreach (var r in rows) if (Conv(r[c], 'l') is long l && (l > int.MaxValue || l < int.MinValue)) k = 'l';
        if (k == 's') foreach (var r in rows) if (r[c] is string s && s.Length > 4000) k = 'm';
        return k;
    }
    public static object Conv(object v, char k)
    {
        if (v == null) return null;
        try
        {
            switch (k)
            {
                case 'i': case 'l': case 'b':
                    if (v is long) return v; if (v is double f) return (long)f;
                    var s = v.ToString().Trim(); if (s == "") return 0L;
                    if (k == 'b' && bool.TryParse(s, out var bb)) return bb ? 1L : 0L;
                    return long.TryParse(s, out var l) ? l : double.TryParse(s, NumberStyles.Float, Inv, out var g) ? (long)g : null;
                case 'f': return v is double ? v : v is long x ? (double)x : double.TryParse(v.ToString(), NumberStyles.Float, Inv, out var h) ? h : null;
                case 'd': return ToDate(v);
                default: return v is double dd ? dd.ToString("R", Inv) : v is byte[] by ? Convert.ToHexString(by) : Convert.ToString(v, Inv);
            }
        }
        catch { return null; }
    }
}
