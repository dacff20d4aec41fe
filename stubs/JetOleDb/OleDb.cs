// Stand-in for Jet OLE DB's Excel reading through System.Data.OleDb (OleDbConnection, OleDbDataAdapter), compiled
// into the site from source: a source type wins over System.Data's (warning CS0436), whose Mono version throws
// "OleDb is not implemented". Only what updata.aspx.cs and imp_person_grid.aspx.cs call: a connection string
// "Provider=...;Data Source='<path>';Extended Properties='Excel 8.0;HDR=Yes;IMEX=1;'", the queries
// "select * from [Sheet1$]" (the sheet's used range) and "select * from [Sheet1$a1:H20]" (a range), and
// Fill(DataSet[, name]). The workbook is read with the package ExcelDataReader. HDR=Yes: the first row gives the
// column names (F1, F2... where blank, '.' shown as '#', as Jet does); IMEX=1: every cell comes as text.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection
    {
        public OleDbConnection(string connectionString) { ConnectionString = connectionString ?? ""; }

        public string ConnectionString { get; set; }

        /// <summary>
        /// Only Data Source is read here; Provider and Extended Properties are ignored. The first
        /// row is therefore always the header and every column text, whereas Jet honours HDR=No
        /// and, without IMEX=1, types columns from their contents.
        /// </summary>
        internal string DataSource { get { return Value(ParseList(ConnectionString, ';'), "Data Source") ?? ""; } }

        private static string Value(Dictionary<string, string> d, string key)
        {
            string v;
            return d.TryGetValue(key, out v) ? v : null;
        }

        // key=value pairs split at ';' outside ' or " quotes; keys case-insensitive, values unquoted and trimmed.
        private static Dictionary<string, string> ParseList(string s, char sep)
        {
            Dictionary<string, string> d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<string> parts = new List<string>();
            char quote = '\0';
            int start = 0;
            for (int i = 0; i <= s.Length; i++)
            {
                char c = i < s.Length ? s[i] : sep;
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == sep) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            foreach (string p in parts)
            {
                int eq = p.IndexOf('=');
                if (eq < 0) continue;
                string v = p.Substring(eq + 1).Trim();
                if (v.Length >= 2 && (v[0] == '\'' || v[0] == '"') && v[v.Length - 1] == v[0]) v = v.Substring(1, v.Length - 2);
                d[p.Substring(0, eq).Trim()] = v.Trim();
            }
            return d;
        }
    }

    public sealed class OleDbDataAdapter
    {
        private static readonly Regex Query = new Regex(
            @"^\s*select\s+\*\s+from\s+\[?'?(?<sheet>[^\]$']+)\$(?:(?<c1>[A-Za-z]{1,3})(?<r1>\d+):(?<c2>[A-Za-z]{1,3})(?<r2>\d+))?'?\]?\s*;?\s*$",
            RegexOptions.IgnoreCase);
        private readonly string sql;
        private readonly OleDbConnection connection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            sql = selectCommandText;
            connection = selectConnection;
        }

        public int Fill(DataSet dataSet) { return Fill(dataSet, "Table"); }

        public int Fill(DataSet dataSet, string srcTable)
        {
            Match m = Query.Match(sql ?? "");
            // Jet accepts general SQL such as column lists and where clauses and reports bad
            // syntax as OleDbException; here only these two select shapes pass, and anything else
            // throws NotSupportedException.
            if (!m.Success) throw new NotSupportedException("Only 'select * from [Sheet$]' or '[Sheet$A1:H20]' is supported: " + sql);
            List<object[]> rows = ReadSheet(connection.DataSource, m.Groups["sheet"].Value.Trim());

            int firstRow, lastRow, firstCol, lastCol;
            if (m.Groups["c1"].Success)
            {
                firstCol = ColumnNumber(m.Groups["c1"].Value); firstRow = int.Parse(m.Groups["r1"].Value) - 1;
                lastCol = ColumnNumber(m.Groups["c2"].Value); lastRow = int.Parse(m.Groups["r2"].Value) - 1;
                lastRow = Math.Min(lastRow, rows.Count - 1);
            }
            else
            {   // the used range: from the first to the last non-empty row and column
                firstRow = int.MaxValue; lastRow = -1; firstCol = int.MaxValue; lastCol = -1;
                for (int r = 0; r < rows.Count; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        if (rows[r][c] != null)
                        {
                            firstRow = Math.Min(firstRow, r); lastRow = Math.Max(lastRow, r);
                            firstCol = Math.Min(firstCol, c); lastCol = Math.Max(lastCol, c);
                        }
                if (lastRow < 0) { firstRow = 0; firstCol = 0; lastCol = 0; }
            }
            while (lastRow >= firstRow && IsBlank(rows[lastRow], firstCol, lastCol)) lastRow--; // no trailing blank rows

            DataTable table = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
            // An existing table's columns are matched by position here, with none added once it is
            // wide enough; the real adapter maps result columns to the table by name and adds the
            // missing ones.
            for (int c = firstCol; c <= lastCol && table.Columns.Count <= lastCol - firstCol; c++)
            {
                string name = firstRow <= lastRow ? Cell(rows[firstRow], c) : null;
                name = string.IsNullOrEmpty(name) ? "F" + (c - firstCol + 1) : name.Replace('.', '#');
                string unique = name;
                for (int n = 1; table.Columns.Contains(unique); n++) unique = name + n;
                table.Columns.Add(unique, typeof(string));
            }
            int added = 0;
            for (int r = firstRow + 1; r <= lastRow; r++)
            {
                object[] values = new object[lastCol - firstCol + 1];
                for (int c = firstCol; c <= lastCol; c++) values[c - firstCol] = (object)Cell(rows[r], c) ?? DBNull.Value;
                table.Rows.Add(values);
                added++;
            }
            return added;
        }

        // All rows of the named sheet (case-insensitive name), each cell as text or null.
        private static List<object[]> ReadSheet(string path, string sheet)
        {
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    if (!string.Equals(reader.Name, sheet, StringComparison.OrdinalIgnoreCase)) continue;
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int c = 0; c < row.Length; c++) row[c] = Text(reader.GetValue(c));
                        rows.Add(row);
                    }
                    return rows;
                } while (reader.NextResult());
            }
            // Jet raises this text as an OleDbException; here it comes as
            // InvalidOperationException.
            throw new InvalidOperationException("'" + sheet + "$' is not a valid name. Make sure that it does not include invalid characters or punctuation and that it is not too long.");
        }

        private static string Text(object v)
        {
            if (v == null || v is DBNull) return null;
            if (v is double) return ((double)v).ToString("G15", CultureInfo.InvariantCulture);
            if (v is DateTime)
            {
                DateTime d = (DateTime)v;
                return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            string s = Convert.ToString(v, CultureInfo.InvariantCulture);
            return s.Length == 0 ? null : s;
        }

        private static string Cell(object[] row, int c) { return c < row.Length ? (string)row[c] : null; }

        private static bool IsBlank(object[] row, int firstCol, int lastCol)
        {
            for (int c = firstCol; c <= lastCol; c++) if (Cell(row, c) != null) return false;
            return true;
        }

        private static int ColumnNumber(string letters)
        {
            int n = 0;
            foreach (char ch in letters.ToUpperInvariant()) n = n * 26 + (ch - 'A' + 1);
            return n - 1;
        }
    }
}
