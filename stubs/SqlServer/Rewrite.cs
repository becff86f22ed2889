// Part of the SQL Server stand-in: the T-SQL that the project uses, rewritten for SQLite.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

internal static partial class Sql
{
    /// <summary>
    /// The object name without database, schema or brackets: [csi].[dbo].[X] gives X.
    /// </summary>
    public static string LastPart(string name) => name.Split('.').Last().Trim('[', ']', ' ');

    /// <summary>
    /// A CREATE PROCEDURE batch: its name and the body after AS, without an outer BEGIN and END.
    /// </summary>
    public static (string Name, string Body)? CreateProcedure(string batch)
    {
        var match = Regex.Match(batch, @"^\s*CREATE\s+PROC(?:EDURE)?\s+([\w\[\]\.]+).*?\bAS\b(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        if (!match.Success) return null;
        var body = match.Groups[2].Value.Trim();
        var block = Regex.Match(body, @"^BEGIN\b(.*)\bEND\s*;?$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        return (LastPart(match.Groups[1].Value), block.Success ? block.Groups[1].Value : body);
    }

    public static string Rewrite(string sql, IEnumerable<string> parameters)
    {
        var names = parameters.ToDictionary(x => x.TrimStart('@'), StringComparer.OrdinalIgnoreCase);
        // String literals are kept apart so that nothing inside them is rewritten.
        var parts = Regex.Split(sql, @"('(?:[^']|'')*')");
        for (var i = 0; i < parts.Length; i += 2)
        {
            var part = parts[i];
            part = Regex.Replace(part, @"(\[\w+\]|\b\w+)\.(\[\w+\]|\w+)?\.(?=[\[\w])", string.Empty);
            part = Regex.Replace(part, @"(\[dbo\]|\bdbo)\.", string.Empty, RegexOptions.IgnoreCase);
            part = Regex.Replace(part, @"\(\s*MAX\s*\)", string.Empty, RegexOptions.IgnoreCase);
            part = Regex.Replace(part, @"\bISNULL\s*\(", "IFNULL(", RegexOptions.IgnoreCase);
            part = Regex.Replace(part, @"\bGETDATE\s*\(\s*\)", "(datetime('now','localtime'))", RegexOptions.IgnoreCase);
            part = Regex.Replace(part, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?(\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            part = Regex.Replace(part, @"@(\w+)", m => names.TryGetValue(m.Groups[1].Value, out var name) ? "@" + name.TrimStart('@') : m.Value);
            parts[i] = part;
        }
        sql = string.Concat(parts);
        sql = Concatenation(sql);
        sql = Right(sql);
        var top = Regex.Match(sql, @"\bSELECT\s+(DISTINCT\s+)?TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);
        if (top.Success)
        {
            sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "SELECT " + top.Groups[1].Value).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
        }
        return sql;
    }

    /// <summary>
    /// T-SQL joins strings with +: a + beside a string literal, or between a call's result and
    /// another call, becomes ||.
    /// </summary>
    private static string Concatenation(string sql)
    {
        return Regex.Replace(sql, @"('(?:[^']|'')*')|(?<=('(?:[^']|'')*'|\))\s*)\+|\+(?=\s*('|\w+\s*\())", m => m.Groups[1].Success ? m.Value : "||");
    }

    /// <summary>
    /// RIGHT(text, n) becomes substr(text, -(n)).
    /// </summary>
    private static string Right(string sql)
    {
        var builder = new StringBuilder();
        var index = 0;
        foreach (Match match in Regex.Matches(sql, @"\bRIGHT\s*\(", RegexOptions.IgnoreCase))
        {
            if (match.Index < index) continue;
            var depth = 1;
            var comma = -1;
            var end = match.Index + match.Length;
            var quoted = false;
            for (; end < sql.Length && depth > 0; end++)
            {
                var c = sql[end];
                if (c == '\'') quoted = !quoted;
                if (quoted) continue;
                if (c == '(') depth++;
                if (c == ')') depth--;
                if (c == ',' && depth == 1) comma = end;
            }
            if (comma < 0) continue;
            builder.Append(sql, index, match.Index - index);
            var start = match.Index + match.Length;
            builder.Append("substr(").Append(Right(sql.Substring(start, comma - start))).Append(", -(")
                .Append(sql, comma + 1, end - 1 - comma - 1).Append("))");
            index = end;
        }
        builder.Append(sql, index, sql.Length - index);
        return builder.ToString();
    }
}
