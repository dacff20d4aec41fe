// Stand-in for SQL Server: database files (SQLite), sessions' connection context, type mapping and the
// SQL Server functions the translated T-SQL calls (registered as SQLite functions).
using System.Globalization;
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
            // User databases get ids from 5 in the order this process first looks them up, so a
            // database can have a different db_id after a restart, unlike SQL Server, where each
            // database keeps its stored id.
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
        // Compares by ordinal code points without case, ignoring trailing spaces, so order follows
        // Unicode values rather than the linguistic rules of a SQL Server collation, and accents
        // still count.
        c.CreateCollation("CI", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase)); // like Chinese_PRC_CI_AS
        c.CreateFunction("tsdt", (object v) => Dt(v), true);
        c.CreateFunction("tsint", (object v) => Int(v), true);
        c.CreateFunction("db_id", (object n) => { int i = Id(N(n)?.ToString() ?? owner?.Db); return i == 0 ? (long?)null : i; }, false);
        return c;
    }
    static object N(object v) => v is DBNull ? null : v;
    public static string Fmt(DateTime d) => d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", Inv);
    public static DateTime? ToDate(object v)
    {
        if (v == null || v is DBNull) return null;
        var s = v.ToString().Trim(); if (s == "") return new DateTime(1900, 1, 1);
        if (DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out var d)) return d;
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

    // column kind for TDS: i int, l bigint, f float, d datetime, s nvarchar(4000), m nvarchar(max)
    static readonly Regex dtRx = new(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?$");
    /// <summary>
    /// Reports only int, bigint, float, datetime, nvarchar(4000) or nvarchar(max), guessed from the
    /// declared type name or from the values, where SQL Server would report the declared type
    /// itself, such as decimal, money or varchar.
    /// </summary>
    public static char Kind(string decl, List<object[]> rows, int c)
    {
        char k = '?';
        if (decl != null && decl != "INTEGER" && decl != "REAL" && decl != "TEXT" && decl != "BLOB")
        {
            var d = decl.ToLowerInvariant();
            k = d.Contains("int") ? 'i' : d.Contains("date") || d.Contains("time") ? 'd'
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
                case 'i': case 'l':
                    if (v is long) return v; if (v is double f) return (long)f;
                    var s = v.ToString().Trim(); if (s == "") return 0L;
                    return long.TryParse(s, out var l) ? l : double.TryParse(s, NumberStyles.Float, Inv, out var g) ? (long)g : null;
                case 'f': return v is double ? v : v is long x ? (double)x : double.TryParse(v.ToString(), NumberStyles.Float, Inv, out var h) ? h : null;
                case 'd': return ToDate(v);
                default: return v is double dd ? dd.ToString("R", Inv) : v is byte[] by ? Convert.ToHexString(by) : Convert.ToString(v, Inv);
            }
        }
        catch { return null; }
    }
}
