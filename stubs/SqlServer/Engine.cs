// Stand-in for SQL Server: T-SQL lexer, statement interpreter (batches, declare/set, if/else, begin/end,
// procedures, use, backup/restore, kill) and translator of T-SQL statements to SQLite SQL.
using System.Text;
using Microsoft.Data.Sqlite;
using static System.StringComparison;

enum K { W, S, N, V, O, Q }
class Tok
{
    public K K; public string T; public int P;
    public bool Is(string w) => K == K.W && T.Equals(w, OrdinalIgnoreCase);
    public bool Op(string o) => K == K.O && T == o;
    public string L => K == K.W ? T.ToLowerInvariant() : K == K.O ? T : null;
}
class Node { public int Kind; public List<Tok> T; public List<Node> L; public Node A, B; public string Src; }

class Exec
{
    readonly Ctx C; public bool InProc;
    readonly Dictionary<string, object> V = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, string> VT = new(StringComparer.OrdinalIgnoreCase);
    string src;
    public Exec(Ctx c, Exec parent) { C = c; }
    public void Set(string n, object v, string t) { if (!n.StartsWith("@")) n = "@" + n; V[n] = v; if (t != null) VT[n] = t.ToLowerInvariant(); }

    // ---------------- lexer
    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>(); int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i]; int st = i;
            if (char.IsWhiteSpace(c) || c == '\uFEFF') { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                if (c != '\'') i++; i++; var b = new StringBuilder();
                while (i < n) { if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { b.Append('\''); i += 2; continue; } i++; break; } b.Append(s[i++]); }
                r.Add(new Tok { K = K.S, T = b.ToString(), P = st }); continue;
            }
            if (c == '[' || c == '"')
            {
                char e = c == '[' ? ']' : '"'; i++; var b = new StringBuilder();
                while (i < n) { if (s[i] == e) { if (i + 1 < n && s[i + 1] == e) { b.Append(e); i += 2; continue; } i++; break; } b.Append(s[i++]); }
                r.Add(new Tok { K = K.Q, T = b.ToString(), P = st }); continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+')) { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                r.Add(new Tok { K = K.N, T = s[st..i], P = st }); continue;
            }
            if (W(c) || c == '@')
            {
                i++; while (i < n && (W(s[i]) || char.IsDigit(s[i]) || s[i] == '@' || s[i] == '$')) i++;
                r.Add(new Tok { K = c == '@' ? K.V : K.W, T = s[st..i], P = st }); continue;
            }
            string two = i + 1 < n ? s.Substring(i, 2) : "";
            if (two is "<=" or ">=" or "<>" or "!=") { r.Add(new Tok { K = K.O, T = two, P = st }); i += 2; continue; }
            r.Add(new Tok { K = K.O, T = c.ToString(), P = st }); i++;
        }
        return r;
    }
    static bool W(char c) => char.IsLetter(c) || c == '_' || c == '#' || (c > 127 && !char.IsWhiteSpace(c) && !char.IsPunctuation(c) && !char.IsSymbol(c));
    static int Match(List<Tok> t, int i) { int d = 0; for (int j = i; j < t.Count; j++) { if (t[j].Op("(")) d++; else if (t[j].Op(")") && --d == 0) return j; } throw new SqlErr(102, "Incorrect syntax: missing ')'."); }

    // ---------------- parser
    static readonly HashSet<string> Starts = new() { "select", "insert", "update", "delete", "declare", "set", "if", "begin", "end", "use", "backup", "restore", "kill", "create", "else" };
    public void RunBatch(string sql)
    {
        src = sql; var t = Lex(sql); int i = 0; var nodes = new List<Node>();
        while (i < t.Count) { var n = Parse(t, ref i); if (n != null) nodes.Add(n); }
        foreach (var n in nodes) Run(n);
    }
    Node Parse(List<Tok> t, ref int i)
    {
        var w = t[i].L;
        if (w == ";" || w == "go") { i++; return null; }
        if (w == "begin")
        {
            i++;
            var b = new Node { Kind = 1, L = new() };
            while (i < t.Count && !t[i].Is("end")) { var n = Parse(t, ref i); if (n != null) b.L.Add(n); }
            i++; return b;
        }
        if (w == "if")
        {
            var c = Collect(t, ref i); c.RemoveAt(0);
            var n = new Node { Kind = 2, T = c };
            while (i < t.Count && t[i].Op(";")) i++;
            if (i < t.Count) n.A = Parse(t, ref i);
            while (i < t.Count && t[i].Op(";")) i++;
            if (i < t.Count && t[i].Is("else")) { i++; n.B = Parse(t, ref i); }
            return n;
        }
        if (w == "create" && i + 1 < t.Count && (t[i + 1].Is("procedure") || t[i + 1].Is("proc")))
        {
            var n = new Node { Kind = 3, Src = src[t[i].P..], T = t.GetRange(i, t.Count - i) }; i = t.Count; return n;
        }
        return new Node { Kind = 0, T = Collect(t, ref i) };
    }
    static List<Tok> Collect(List<Tok> t, ref int i)
    {
        string h = t[i].L; var r = new List<Tok> { t[i] }; int d = 0, cs = 0; bool vals = false; i++;
        for (; i < t.Count; i++)
        {
            var k = t[i]; var w = k.L;
            if (k.Op("(")) d++; else if (k.Op(")")) d--;
            else if (d == 0)
            {
                if (w == ";") { i++; break; }
                if (w == "case") cs++;
                else if (w == "end") { if (cs > 0) cs--; else break; }
                else if (w != null && k.K == K.W && Starts.Contains(w) && !(w == "else" && cs > 0))
                {
                    var p = r[^1].L;
                    bool cont = (w == "select" && (p is "union" or "all" or "except" or "intersect" || (h == "insert" && !vals) || h == "create"))
                        || (w == "set" && h == "update") || (h == "create" && w is "update" or "delete");
                    if (!cont) break;
                }
                if (h == "insert" && (w == "values" || w == "select")) vals = true;
            }
            r.Add(k);
        }
        return r;
    }

    // ---------------- interpreter
    void Run(Node n)
    {
        switch (n.Kind)
        {
            case 1: foreach (var x in n.L) Run(x); break;
            case 2: if (Cond(n.T)) { if (n.A != null) Run(n.A); } else if (n.B != null) Run(n.B); break;
            case 3: StoreProc(n); break;
            default: Simple(n.T); break;
        }
    }
    bool Cond(List<Tok> t) => Convert.ToInt64(Scalar("case when " + Tr(t) + " then 1 else 0 end") ?? 0L) == 1;
    object Scalar(string expr)
    {
        using var c = Cmd("select " + expr); using var r = c.ExecuteReader();
        return r.Read() && !r.IsDBNull(0) ? r.GetValue(0) : null;
    }
    SqliteCommand Cmd(string sql)
    {
        var c = C.Conn.CreateCommand(); c.CommandText = sql;
        foreach (var kv in V) if (sql.Contains(kv.Key, OrdinalIgnoreCase)) c.Parameters.AddWithValue(kv.Key.ToLowerInvariant(), kv.Value ?? DBNull.Value);
        return c;
    }
    int NonQuery(string sql) { using var c = Cmd(sql); return c.ExecuteNonQuery(); }
    static List<List<Tok>> Split(List<Tok> t, int a, int b, string sep = ",")
    {
        var r = new List<List<Tok>>(); var cur = new List<Tok>(); int d = 0;
        for (int i = a; i < b; i++)
        {
            var k = t[i]; if (k.Op("(")) d++; else if (k.Op(")")) d--;
            if (d == 0 && (sep == "," ? k.Op(",") : k.Is(sep))) { r.Add(cur); cur = new(); } else cur.Add(k);
        }
        if (cur.Count > 0 || r.Count > 0) r.Add(cur); return r;
    }
    static string Name(Tok k) => k.K == K.S || k.K == K.Q || k.K == K.W ? k.T : throw new SqlErr(102, $"Incorrect syntax near '{k.T}'.");
    object Value(List<Tok> t) => t.Count == 1 && t[0].K == K.S ? t[0].T : Scalar(Tr(t));

    void Simple(List<Tok> t)
    {
        string h = t[0].L; int n = t.Count;
        switch (h)
        {
            case "select":
                if (t.Exists(k => k.Is("sysprocesses"))) FillSys();
                Query(Tr(t)); return;
            case "insert": case "update": case "delete":
                { int c = NonQuery(Tr(t)); C.Out?.Count(h == "insert" ? 0xC3 : h == "update" ? 0xC5 : 0xC4, c); return; }
            case "declare":
                foreach (var d in Split(t, 1, n))
                {
                    if (d.Count == 0 || d[0].K != K.V) throw new SqlErr(102, "Incorrect syntax near 'declare'.");
                    int e = d.FindIndex(k => k.Op("=")); var ty = d.Skip(1).Take((e < 0 ? d.Count : e) - 1).Where(k => !k.Is("as")).Select(k => k.T).FirstOrDefault() ?? "sql_variant";
                    // The declared type is only recorded and never applied to the value: DECLARE
                    // @n int = '5' keeps the string '5' where SQL Server would convert it to 5.
                    Set(d[0].T, e < 0 ? null : Value(d.GetRange(e + 1, d.Count - e - 1)), ty);
                }
                return;
            case "set":
                if (n > 2 && t[1].K == K.V)
                {
                    if (!t[2].Op("=")) throw new SqlErr(102, $"Incorrect syntax near '{t[2].T}'.");
                    V[t[1].T] = Value(t.GetRange(3, n - 3)); return;
                }
                // These options are accepted and ignored, so with NOCOUNT on, insert, update and
                // delete still report their row counts, unlike SQL Server.
                return; // SET options (nocount, identity_insert, ansi_nulls ...)
            case "use": if (!C.Schema) { var d0 = C.Db; C.Use(Name(t[1])); if (!d0.Equals(C.Db, OrdinalIgnoreCase)) C.S?.DbChanged(d0, C.Db); } return;
            case "backup": case "restore": BackupRestore(t); return;
            case "kill": Kill(Convert.ToInt32(Value(t.GetRange(1, n - 1)))); return;
            case "create": Ddl(t); return;
        }
        // Any other statement head, such as EXEC, WHILE, PRINT, DROP or ALTER, raises error 102
        // here, where SQL Server would run it.
        throw new SqlErr(102, $"Incorrect syntax near '{t[0].T}'.");
    }

    void Query(string sql)
    {
        using var c = Cmd(sql); using var r = c.ExecuteReader();
        int n = r.FieldCount; var names = new List<string>(); var decl = new List<string>(); var rows = new List<object[]>();
        for (int i = 0; i < n; i++) { var nm = r.GetName(i); names.Add(System.Text.RegularExpressions.Regex.IsMatch(nm, @"^[\p{L}_#$][\p{L}\p{N}_#$@]*$") ? nm : ""); decl.Add(null); }
        while (r.Read())
        {
            var v = new object[n];
            for (int i = 0; i < n; i++) { v[i] = r.IsDBNull(i) ? null : r.GetValue(i); if (decl[i] == null || (Sc(decl[i]) && v[i] != null)) try { decl[i] = r.GetDataTypeName(i); } catch { } }
            rows.Add(v);
        }
        if (rows.Count == 0) for (int i = 0; i < n; i++) try { decl[i] = r.GetDataTypeName(i); } catch { }
        for (int i = 0; i < n; i++) if (Sc(decl[i]) && rows.TrueForAll(x => x[i] == null)) decl[i] = decl[i] == "INTEGER" ? "int" : decl[i] == "REAL" ? "float" : null;
        C.Out?.Result(names, decl, rows);
    }

    static bool Sc(string d) => d is "INTEGER" or "REAL" or "TEXT" or "BLOB";
    void FillSys()
    {
        NonQuery("create temp table if not exists sysprocesses(spid int, dbid int, loginame nvarchar(128), status nvarchar(30)); delete from temp.sysprocesses");
        lock (Session.All) foreach (var s in Session.All)
            {
                // Every session is listed with login 'sa' and status 'sleeping', whatever it is
                // doing, including the session running the query.
                using var c = C.Conn.CreateCommand(); c.CommandText = "insert into temp.sysprocesses values($s,$d,'sa','sleeping')";
                c.Parameters.AddWithValue("$s", s.Spid); c.Parameters.AddWithValue("$d", Db.Id(s.C.Db)); c.ExecuteNonQuery();
            }
    }

    void Kill(int spid)
    {
        if (C.S != null && C.S.Spid == spid) throw new SqlErr(6104, "Cannot use KILL to kill your own process.");
        Session s; lock (Session.All) s = Session.All.Find(x => x.Spid == spid);
        if (s == null) throw new SqlErr(6106, $"Process ID {spid} is not an active process ID.");
        s.Kill();
    }

    void BackupRestore(List<Tok> t)
    {
        bool backup = t[0].Is("backup"); int i = 1;
        if (!(t[i].Is("database"))) throw new SqlErr(155, "only BACKUP/RESTORE DATABASE is supported.");
        i++; string db = t[i].K == K.V ? Convert.ToString(V[t[i].T])?.Trim() : Name(t[i]); i++;
        while (i < t.Count && !t[i].Op("=")) i++;
        // Only the first value after '=' is read, as the device path, so WITH options such as
        // INIT, REPLACE or MOVE have no effect here.
        string path = Convert.ToString(t[i + 1].K == K.V ? V[t[i + 1].T] : t[i + 1].T)?.Trim();
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(db)) throw new SqlErr(3201, "Cannot open backup device ''.");
        if (Path.DirectorySeparatorChar == '/') path = path.Replace('\\', '/');
        if (backup)
        {
            if (!File.Exists(Db.PathOf(db))) throw new SqlErr(911, $"Database '{db}' does not exist. Make sure that the name is entered correctly.");
            try { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))); if (File.Exists(path)) File.Delete(path); }
            catch (Exception e) { throw new SqlErr(3201, $"Cannot open backup device '{path}'. Operating system error ({e.Message})."); }
            // The backup file is a SQLite database copied with the SQLite backup API, not SQL
            // Server backup media, and RESTORE below likewise accepts only a file SQLite can open.
            using var s = Db.Connect(Db.PathOf(db), null); using var d = Db.Connect(path, null); s.BackupDatabase(d);
        }
        else
        {
            if (!File.Exists(path)) throw new SqlErr(3201, $"Cannot open backup device '{path}'. Operating system error 2(The system cannot find the file specified.).");
            if (db.Equals(C.Db, OrdinalIgnoreCase)) throw new SqlErr(3102, $"RESTORE cannot process database '{db}' because it is in use by this session.");
            lock (Session.All) if (Session.All.Exists(x => x != C.S && db.Equals(x.C.Db, OrdinalIgnoreCase)))
                    throw new SqlErr(3101, "Exclusive access could not be obtained because the database is in use.");
            using var s = Db.Connect(path, null, true);
            try { using var q = s.CreateCommand(); q.CommandText = "select count(*) from sqlite_master"; q.ExecuteScalar(); }
            catch { throw new SqlErr(3241, $"The media family on device '{path}' is incorrectly formed. SQL Server cannot process this media family."); }
            using var d = Db.Connect(Db.PathOf(db), null); s.BackupDatabase(d);
        }
        C.Out?.Count(0, 0);
    }

    // ---------------- procedures
    void StoreProc(Node n)
    {
        var t = n.T; int i = 2; string name = QName(t, ref i);
        NonQuery("create table if not exists __procs(name text primary key collate CI, src text)");
        using var c = C.Conn.CreateCommand();
        c.CommandText = "insert into __procs values($n,$s)";
        c.Parameters.AddWithValue("$n", name); c.Parameters.AddWithValue("$s", n.Src);
        try { c.ExecuteNonQuery(); } catch (SqliteException) { throw new SqlErr(2714, $"There is already an object named '{name}' in the database."); }
    }
    static string QName(List<Tok> t, ref int i)
    {
        string name = t[i++].T;
        while (i + 1 < t.Count && t[i].Op(".")) { i++; if (t[i].Op(".")) continue; name = t[i++].T; }
        return name;
    }
    public void CallProc(string name, Dictionary<string, object> args)
    {
        string s;
        try { using var c = C.Conn.CreateCommand(); c.CommandText = "select src from __procs where name=$n"; c.Parameters.AddWithValue("$n", name); s = c.ExecuteScalar() as string; }
        catch (SqliteException) { s = null; }
        if (s == null) throw new SqlErr(2812, $"Could not find stored procedure '{name}'.");
        var t = Lex(s); int i = 2; QName(t, ref i);
        var x = new Exec(C, this) { InProc = true }; int pos = 0;
        if (i < t.Count && t[i].Op("(")) i++;
        while (i < t.Count && t[i].K == K.V)
        {
            string pn = t[i++].T; if (t[i].Is("as")) i++; string ty = t[i].T; int st = i;
            int d = 0; var def = new List<Tok>(); bool inDef = false;
            for (; i < t.Count; i++)
            {
                if (t[i].Op("(")) d++; else if (t[i].Op(")")) { if (d == 0) break; d--; }
                if (d == 0 && (t[i].Op(",") || t[i].Is("as") || t[i].Is("with"))) break;
                if (d == 0 && t[i].Op("=")) { inDef = true; continue; }
                // OUTPUT and OUT are dropped, so output parameters behave as inputs and their
                // final values are never handed back to the caller as SQL Server would.
                if (inDef && !t[i].Is("output") && !t[i].Is("out")) def.Add(t[i]);
            }
            object v = args.TryGetValue(pn, out var a) ? a : args.TryGetValue("#" + pos, out a) ? a : def.Count > 0 ? Value(def) : null;
            x.Set(pn, v, ty); pos++;
            if (i < t.Count && t[i].Op(",")) i++;
        }
        while (i < t.Count && !t[i].Is("as")) i++;
        i++; x.src = s; var nodes = new List<Node>();
        while (i < t.Count) { var n = x.Parse(t, ref i); if (n != null) nodes.Add(n); }
        foreach (var n in nodes) x.Run(n);
    }

    // ---------------- DDL
    void Ddl(List<Tok> t)
    {
        if (t[1].Is("table"))
        {
            int i = 2; string tb = QName(t, ref i); int e = Match(t, i);
            var defs = Split(t, i + 1, e); var cols = new List<string>();
            string ident = null; foreach (var d in defs) if (d.Exists(k => k.Is("identity"))) ident = d[0].T;
            foreach (var d in defs) cols.Add(ColDef(d, ident));
            NonQuery($"create table {Qi(tb)} ({string.Join(", ", cols)})"); Triggers(tb); return;
        }
        // Only CREATE TABLE is translated, so CREATE INDEX, VIEW, FUNCTION or TRIGGER raises error
        // 102.
        throw new SqlErr(102, $"Incorrect syntax near '{t[1].T}'.");
    }
    static string Qi(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";
    string ColDef(List<Tok> d, string ident)
    {
        var sb = new StringBuilder(Qi(d[0].T)); int i = 1;
        string ty = d.Count > 1 ? d[1].T : ""; i = 2;
        if (i < d.Count && d[i].Op("(")) { int e = Match(d, i); var a = string.Concat(d.Skip(i + 1).Take(e - i - 1).Select(k => k.T)); if (!a.Equals("max", OrdinalIgnoreCase)) ty += "(" + a + ")"; i = e + 1; }
        bool isId = d[0].T.Equals(ident ?? "\0", OrdinalIgnoreCase);
        if (isId) sb.Append(" INTEGER PRIMARY KEY AUTOINCREMENT"); else sb.Append(' ').Append(ty);
        var lt = ty.ToLowerInvariant(); bool text = lt.Contains("char") || lt.Contains("text");
        for (; i < d.Count; i++)
        {
            var w = d[i].L;
            // The seed and increment in IDENTITY(seed, increment) are skipped, so AUTOINCREMENT
            // always starts at 1 and steps by 1.
            if (w == "identity") { if (i + 1 < d.Count && d[i + 1].Op("(")) i = Match(d, i + 1); continue; }
            if (w == "primary") { i++; if (!isId) sb.Append(" primary key"); continue; }
            if (w == "default") { i++; sb.Append(" default (" + Tr(d.GetRange(i, 1)) + ")"); continue; }
            sb.Append(' ').Append(d[i].K == K.Q ? Qi(d[i].T) : d[i].K == K.S ? "'" + d[i].T.Replace("'", "''") + "'" : d[i].T);
        }
        // Every char or text column gets the CI collation here, in place of the database's default
        // collation that SQL Server would apply.
        if (text) sb.Append(" COLLATE CI");
        return sb.ToString();
    }
    void Triggers(string tb)
    {
        var sets = new List<string>();
        using (var c = C.Conn.CreateCommand())
        {
            c.CommandText = $"pragma table_info({Qi(tb)})"; using var r = c.ExecuteReader();
            while (r.Read())
            {
                string n = Qi(r.GetString(1)), ty = r.GetString(2).ToLowerInvariant(); if (r.GetInt32(5) > 0 && ty == "integer") continue;
                string f = ty.Contains("int") ? "tsint" : ty.Contains("date") || ty.Contains("time") ? "tsdt" : null;
                if (f != null) sets.Add($"{n}={f}({n})");
            }
        }
        foreach (var k in new[] { "insert", "update" })
        {
            var tn = Qi("__" + k[0] + "_" + tb); NonQuery($"drop trigger if exists {tn}");
            if (sets.Count > 0) NonQuery($"create trigger {tn} after {k} on {Qi(tb)} begin update {Qi(tb)} set {string.Join(",", sets)} where rowid=new.rowid; end");
        }
    }

    // ---------------- translator: T-SQL statement/expression -> SQLite
    Dictionary<string, Dictionary<string, string>> meta; long metaVer = -1; HashSet<string> refd = new();
    void Meta()
    {
        using var c = C.Conn.CreateCommand(); c.CommandText = "pragma schema_version"; long v = (long)c.ExecuteScalar();
        if (v == metaVer && meta != null) return;
        meta = new(StringComparer.OrdinalIgnoreCase); metaVer = v;
        c.CommandText = "select name from sqlite_master where type in ('table','view')"; var tabs = new List<string>();
        using (var r = c.ExecuteReader()) while (r.Read()) tabs.Add(r.GetString(0));
        foreach (var tb in tabs)
        {
            var m = meta[tb] = new(StringComparer.OrdinalIgnoreCase);
            c.CommandText = $"pragma table_info({Qi(tb)})"; using var r = c.ExecuteReader();
            while (r.Read()) m[r.GetString(1)] = r.GetString(2).ToLowerInvariant();
        }
    }
    string ColType(string col)
    {
        foreach (var tb in refd) if (meta[tb].TryGetValue(col, out var ty)) return ty;
        return null;
    }

    string Tr(List<Tok> t0)
    {
        Meta(); var t = new List<Tok>(t0);
        refd = new(t.Where(k => (k.K == K.W || k.K == K.Q) && meta.ContainsKey(k.T)).Select(k => k.T), StringComparer.OrdinalIgnoreCase);
        var h = t[0].L;
        if (h == "delete" && t.Count > 1 && !t[1].Is("from")) t.Insert(1, new Tok { K = K.W, T = "from" });
        if (h == "insert" && !t[1].Is("into")) t.Insert(1, new Tok { K = K.W, T = "into" });
        return Level(t, 0, t.Count, true, out _);
    }
    class It { public string S; public int K; public bool Str, Dt, Lit, Glue; }
    static readonly HashSet<string> Kw = new() { "select", "from", "where", "and", "or", "not", "on", "join", "inner", "left", "right", "outer", "cross", "full", "as", "in", "is", "null", "like", "between", "case", "when", "then", "else", "end", "order", "group", "by", "having", "asc", "desc", "distinct", "all", "union", "exists", "values", "set", "into", "insert", "update", "delete", "with", "escape", "any", "some", "except", "intersect", "table", "create", "drop", "alter", "add", "column", "primary", "key", "default", "unique", "index", "if", "view", "trigger" };
    static readonly HashSet<string> StrF = new() { "substring", "ltrim", "rtrim", "upper", "lower", "replace" };

    string Level(List<Tok> t, int a, int b, bool top, out bool str)
    {
        var its = new List<It>();
        for (int i = a; i < b;)
        {
            var k = t[i]; var w = k.L;
            if (k.Op("("))
            {
                int j = Match(t, i); var inner = Level(t, i + 1, j, false, out bool s);
                its.Add(new It { S = "(" + inner + ")", Str = s }); i = j + 1; continue;
            }
            if (k.K == K.W && i + 1 < b && t[i + 1].Op("(") && !Kw.Contains(w) && !(i > a && t[i - 1].K == K.W && t[i - 1].L is "into" or "table" or "from" or "join" or "update"))
            {
                int j = Match(t, i + 1); its.Add(Func(w, t, i + 2, j)); i = j + 1; continue;
            }
            switch (k.K)
            {
                case K.S: its.Add(new It { S = "'" + k.T.Replace("'", "''") + "'", Str = true, Lit = true }); i++; continue;
                case K.N: its.Add(new It { S = k.T, Lit = true }); i++; continue;
                case K.V:
                    {
                        var s = w ?? k.T.ToLowerInvariant(); string ty = VT.GetValueOrDefault(s);
                        its.Add(new It { S = s, Str = ty != null ? ty.Contains("char") || ty.Contains("text") : V.GetValueOrDefault(s) is string, Dt = ty != null && ty.Contains("date") });
                        i++; continue;
                    }
                case K.O:
                    {
                        var o = k.T; i++;
                        if (o == "+") its.Add(new It { S = "+", K = 1 });
                        else if (o is "," or ";") its.Add(new It { S = o, K = 2 });
                        else if (o is "=" or "<" or ">" or "<=" or ">=" or "<>" or "!=") its.Add(new It { S = o, K = 3 });
                        else its.Add(new It { S = o, Glue = o == "." });
                        continue;
                    }
            }
            if (k.K == K.W && Kw.Contains(w)) { its.Add(new It { S = k.T, K = 2 }); i++; continue; }
            // identifier, possibly dotted (db.schema.table, alias.column)
            var parts = new List<Tok> { k }; i++;
            while (i + 1 < b && t[i].Op(".")) { i++; if (t[i].Op(".")) { parts.Add(new Tok { K = K.W, T = "" }); continue; } parts.Add(t[i]); i++; }
            parts.RemoveAll(p => p.T.Equals("dbo", OrdinalIgnoreCase) || p.T == "");
            if (parts.Count >= 2 && (parts[0].T.Equals("master", OrdinalIgnoreCase) || parts[0].T.Equals(C.Db, OrdinalIgnoreCase)) && !refd.Contains(parts[0].T)) parts.RemoveAt(0);
            if (parts.Count > 0 && parts[^1].Is("sysprocesses")) { parts.Clear(); parts.Add(new Tok { K = K.W, T = "temp.sysprocesses" }); }
            var last = parts.Count > 0 ? parts[^1].T : "";
            var ct = ColType(last);
            its.Add(new It { S = string.Join(".", parts.Select(p => p.K == K.Q || p.T.Any(ch => ch > 127) ? Qi(p.T) : p.T)), Str = ct != null && (ct.Contains("char") || ct.Contains("text")), Dt = ct != null && (ct.Contains("date") || ct.Contains("time")) });
        }
        // '+' on strings -> '||'; datetime column compared with a string literal -> normalise the literal
        for (int s = 0, e = 0; e <= its.Count; e++)
            if (e == its.Count || its[e].K >= 2)
            {
                bool plus = false, st = false; for (int x = s; x < e; x++) { plus |= its[x].K == 1; st |= its[x].Str; }
                if (plus && st) for (int x = s; x < e; x++) if (its[x].K == 1) its[x].S = "||";
                s = e + 1;
            }
        for (int x = 1; x + 1 < its.Count; x++)
            if (its[x].K == 3)
            {
                if (its[x - 1].Dt && its[x + 1].Lit && its[x + 1].Str) its[x + 1].S = "tsdt(" + its[x + 1].S + ")";
                if (its[x + 1].Dt && its[x - 1].Lit && its[x - 1].Str) its[x - 1].S = "tsdt(" + its[x - 1].S + ")";
            }
        var sb = new StringBuilder();
        for (int x = 0; x < its.Count; x++) { if (x > 0 && !its[x].Glue && !its[x - 1].Glue) sb.Append(' '); sb.Append(its[x].S); }
        // stringiness of this expression: select list of a subquery, results of a case, or any string operand
        str = false; bool sel = its.Count > 0 && its[0].S.Equals("select", OrdinalIgnoreCase), cs = its.Count > 0 && its[0].S.Equals("case", OrdinalIgnoreCase);
        for (int x = 0; x < its.Count; x++)
        {
            var lw = its[x].S.ToLowerInvariant();
            if (sel && lw == "from") break;
            if (cs) { if ((lw == "then" || lw == "else") && x + 1 < its.Count && its[x + 1].Str) str = true; continue; }
            if (!sel && its[x].K == 3) break;
            if (its[x].Str) str = true;
        }
        return sb.ToString();
    }

    It Func(string f, List<Tok> t, int a, int b)
    {
        var args = Split(t, a, b); var tr = new List<string>(); var st = new List<bool>();
        bool TypeArg = f == "convert";
        for (int x = 0; x < args.Count; x++)
        {
            if (x == 0 && TypeArg) { tr.Add(null); st.Add(false); continue; }
            var l = args[x]; if (f == "cast") { int ai = l.FindLastIndex(k => k.Is("as")); l = l.GetRange(0, ai); }
            if (l.Count == 0) { tr.Add(""); st.Add(false); continue; }
            tr.Add(Level(l, 0, l.Count, false, out bool s)); st.Add(s);
        }
        string A(int n) => tr[n];
        switch (f)
        {
            case "isnull": return new It { S = $"ifnull({A(0)}, {A(1)})", Str = st[0] || st[1] };
            case "substring": return new It { S = $"substr({string.Join(", ", tr)})", Str = true };
            case "cast": { var l = args[0]; int ai = l.FindLastIndex(k => k.Is("as")); return CastTo(A(0), l[ai + 1].T, TLen(l, ai + 2)); }
            // A third style argument is translated but not used, so CONVERT(varchar, d, 120)
            // ignores the style that SQL Server would apply.
            case "convert": return CastTo(A(1), args[0][0].T, TLen(args[0], 1));
            case "max": return new It { S = $"{f}({string.Join(", ", tr)})", Str = st.Count > 0 && st[0] };
        }
        // Any other function name goes to SQLite unchanged, so it works only where SQLite has a
        // function of that name with a matching meaning.
        return new It { S = $"{f}({string.Join(", ", tr)})", Str = StrF.Contains(f) };
    }
    static string TLen(List<Tok> l, int i) => i + 2 < l.Count && l[i].Op("(") && l[i + 1].K == K.N ? l[i + 1].T : null;
    static It CastTo(string e, string type, string len)
    {
        var ty = type.ToLowerInvariant();
        if (ty.Contains("int")) return new It { S = $"cast({e} as integer)" };
        // A char type given without a length is not truncated, whereas SQL Server's CAST and
        // CONVERT give varchar a default length of 30.
        if (ty.Contains("char") || ty.Contains("text")) { var x = $"cast({e} as text)"; return new It { S = len != null ? $"substr({x}, 1, {len})" : x, Str = true }; }
        if (ty.Contains("date") || ty.Contains("time")) return new It { S = $"tsdt({e})", Dt = true };
        // Every other type, including decimal, numeric, money and bit, becomes REAL, so there is
        // no rounding to a scale and no reduction to 0 or 1.
        return new It { S = $"cast({e} as real)" };
    }
}
