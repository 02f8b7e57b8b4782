// SQL Server stand-in for AuditaNETCore's tests and example.
// Translator.cs: rewrites one T-SQL statement (ScriptDom tree) as PostgreSQL text. Every identifier is lower-cased and
// quoted; tables are always schema-qualified (catalogue -> schema); what it cannot translate raises a SqlError naming it.
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

/// <summary>
/// Rewrites one parsed T-SQL statement (a ScriptDom tree) as PostgreSQL text by recursive descent:
/// Expr, Bool and Query call one another down the tree, and the data-change and definition methods
/// build their text on top of them. Node kinds with no case mostly raise a SqlError through NS
/// rather than being skipped. Some state carries across calls. Schemas gathers every schema name
/// PgSchema returns. ctes keeps each CTE name With has seen, so later table names resolve to it.
/// Subst is set by Function and looked up first by every Expr call. outputAlias is set only while a
/// Returning or WrapOutputInto call runs.
/// </summary>
public sealed class Translator
{
    /// <summary>What the translator needs from the running batch: catalogue, variables, globals.</summary>
    public interface IContext
    {
        string Db { get; }
        string VarLiteral(string name);          // @v -> typed literal
        string TableVar(string name);            // @t -> pg_temp."@t…"
        string Global(string name);              // @@ROWCOUNT … -> literal
        string ErrorFunc(string name);           // ERROR_MESSAGE() … -> literal
        string ColumnType(string table, string column); // PostgreSQL type of a table's column, or null
    }

    readonly IContext C;
    public readonly HashSet<string> Schemas = new();
    public Dictionary<TSqlFragment, string> Subst;   // replaced sub-expressions (row-by-row variable assignment)
    string outputAlias;                               // INSERTED/DELETED in OUTPUT clauses
    readonly HashSet<string> ctes = new(StringComparer.OrdinalIgnoreCase); // common table expression names in scope
    public Translator(IContext c) { C = c; }

    public static string Q(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";
    public static string Id(Identifier i) => Q(i.Value.ToLowerInvariant());
    public static string Str(string s) => "'" + s.Replace("'", "''") + "'";
    static SqlError NS(string what) => SqlError.NotSupported(what);
    static string Kind(TSqlFragment f) => f.GetType().Name.Replace("Statement", " statement").Replace("Expression", " expression").Replace("Reference", " reference");

    // ---------------- names ----------------

    public string PgSchema(string db, string schema)
    {
        db = (string.IsNullOrEmpty(db) ? C.Db : db).ToLowerInvariant();
        var s = string.IsNullOrEmpty(schema) || schema.Equals("dbo", StringComparison.OrdinalIgnoreCase) ? db : db + "." + schema.ToLowerInvariant();
        Schemas.Add(s);
        return s;
    }

    /// <summary>The PostgreSQL name of a table/view, plus the alias to keep its reference name where it changes.</summary>
    public string Table(SchemaObjectName n, out string refName)
    {
        refName = null;
        if (n.ServerIdentifier != null) throw NS($"linked server reference '{n.ServerIdentifier.Value}'");
        var baseName = n.BaseIdentifier.Value;
        var db = n.DatabaseIdentifier?.Value; var sch = n.SchemaIdentifier?.Value;
        if (baseName.StartsWith('#')) return "pg_temp." + Q(baseName.ToLowerInvariant());
        if (db == null && sch == null && ctes.Contains(baseName)) return Q(baseName.ToLowerInvariant());
        if (sch != null && sch.Equals("sys", StringComparison.OrdinalIgnoreCase))
            return SysView(baseName, out refName);
        if (sch != null && sch.Equals("information_schema", StringComparison.OrdinalIgnoreCase))
        {
            var v = baseName.ToLowerInvariant();
            // Only TABLES, COLUMNS and ROUTINES are available here, unlike SQL Server, which also
            // has INFORMATION_SCHEMA views such as VIEWS and KEY_COLUMN_USAGE; those raise
            // NotSupported.
            if (v is not ("tables" or "columns" or "routines")) throw NS($"INFORMATION_SCHEMA.{baseName}");
            return "sqlis." + Q(v);
        }
        if (db != null && db.Equals("tempdb", StringComparison.OrdinalIgnoreCase) && baseName.Equals("sysobjects", StringComparison.OrdinalIgnoreCase))
        { refName = "sysobjects"; return "sys.temp_objects"; }
        if (baseName.Equals("sysobjects", StringComparison.OrdinalIgnoreCase) && (sch == null || sch.Equals("dbo", StringComparison.OrdinalIgnoreCase)))
            return "sys.sysobjects";
        return Q(PgSchema(db, sch)) + "." + Q(baseName.ToLowerInvariant());
    }

    static string SysView(string name, out string refName)
    {
        refName = null;
        var v = name.ToLowerInvariant();
        if (v is "objects" or "tables" or "views" or "procedures" or "columns" or "schemas" or "databases" or "sysobjects" or "all_objects" or "indexes")
        {
            if (v == "all_objects") { refName = "all_objects"; v = "objects"; }
            return "sys." + Q(v);
        }
        throw NS($"catalogue view sys.{name}");
    }

    public string Table(SchemaObjectName n) => Table(n, out _);

    // ---------------- expressions ----------------

    public string Expr(ScalarExpression e)
    {
        if (Subst != null && Subst.TryGetValue(e, out var sub)) return sub;
        switch (e)
        {
            case ColumnReferenceExpression c: return Column(c);
            case IntegerLiteral i: return i.Value;
            case NumericLiteral n: return n.Value;
            case RealLiteral r: return $"({r.Value})::double precision";
            case MoneyLiteral m: return $"({m.Value.TrimStart('$')})::numeric(19,4)";
            case StringLiteral s: return Str(s.Value);
            case NullLiteral: return "NULL";
            case BinaryLiteral b: return $"'\\x{(b.Value.Length > 2 ? b.Value[2..] : "")}'::bytea";
            case DefaultLiteral: return "DEFAULT";
            case VariableReference v: return C.VarLiteral(v.Name);
            case GlobalVariableExpression g:
                // @@IDENTITY is answered with compat.scope_identity(), so it keeps to the current
                // scope, unlike SQL Server, where @@IDENTITY also reports identity values
                // generated by triggers in other scopes.
                if (g.Name.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)) return "compat.scope_identity()";
                return C.Global(g.Name);
            case BinaryExpression b:
            {
                var op = b.BinaryExpressionType switch
                {
                    BinaryExpressionType.Add => "+", BinaryExpressionType.Subtract => "-", BinaryExpressionType.Multiply => "*",
                    BinaryExpressionType.Divide => "/", BinaryExpressionType.Modulo => "%", BinaryExpressionType.BitwiseAnd => "&",
                    BinaryExpressionType.BitwiseOr => "|", BinaryExpressionType.BitwiseXor => "#",
                    _ => throw NS($"operator {b.BinaryExpressionType}"),
                };
                return $"({Expr(b.FirstExpression)} {op} {Expr(b.SecondExpression)})";
            }
            case UnaryExpression u:
                return u.UnaryExpressionType switch
                {
                    UnaryExpressionType.Negative => $"(-{Expr(u.Expression)})",
                    UnaryExpressionType.Positive => Expr(u.Expression),
                    _ => $"(~{Expr(u.Expression)})",
                };
            case ParenthesisExpression p: return "(" + Expr(p.Expression) + ")";
            case FunctionCall f: return Func(f);
            case CastCall c: return Cast(Expr(c.Parameter), SqlT.From(c.DataType), null);
            case ConvertCall c: return Cast(Expr(c.Parameter), SqlT.From(c.DataType), c.Style == null ? null : Expr(c.Style));
            case TryCastCall c: return TryCast(Expr(c.Parameter), SqlT.From(c.DataType));
            case TryConvertCall c: return TryCast(Expr(c.Parameter), SqlT.From(c.DataType));
            case SearchedCaseExpression sc:
            {
                var sb = new StringBuilder("(CASE");
                foreach (var w in sc.WhenClauses) sb.Append($" WHEN {Bool(w.WhenExpression)} THEN {Expr(w.ThenExpression)}");
                if (sc.ElseExpression != null) sb.Append($" ELSE {Expr(sc.ElseExpression)}");
                return sb.Append(" END)").ToString();
            }
            case SimpleCaseExpression sc:
            {
                var sb = new StringBuilder($"(CASE {Expr(sc.InputExpression)}");
                foreach (var w in sc.WhenClauses) sb.Append($" WHEN {Expr(w.WhenExpression)} THEN {Expr(w.ThenExpression)}");
                if (sc.ElseExpression != null) sb.Append($" ELSE {Expr(sc.ElseExpression)}");
                return sb.Append(" END)").ToString();
            }
            case CoalesceExpression ce: return "coalesce(" + string.Join(", ", ce.Expressions.Select(Expr)) + ")";
            case NullIfExpression ni: return $"nullif({Expr(ni.FirstExpression)}, {Expr(ni.SecondExpression)})";
            case IIfCall ii: return $"(CASE WHEN {Bool(ii.Predicate)} THEN {Expr(ii.ThenExpression)} ELSE {Expr(ii.ElseExpression)} END)";
            case ScalarSubquery sq: return "(" + Query(sq.QueryExpression) + ")";
            case LeftFunctionCall l: return $"left(({Expr(l.Parameters[0])})::text, {Expr(l.Parameters[1])})::compat.citext";
            case RightFunctionCall r: return $"right(({Expr(r.Parameters[0])})::text, {Expr(r.Parameters[1])})::compat.citext";
            case ParameterlessCall pc:
                // Every parameterless call other than CURRENT_TIMESTAMP (CURRENT_USER,
                // SESSION_USER, SYSTEM_USER, USER) gives the fixed text 'dbo', unlike SQL Server,
                // which returns the actual user or login name of the session.
                return pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? "compat.getdate()" : "'dbo'::compat.citext";
            default: throw NS(Kind(e));
        }
    }

    string Column(ColumnReferenceExpression c)
    {
        if (c.ColumnType == ColumnType.Wildcard)
            return c.MultiPartIdentifier == null || c.MultiPartIdentifier.Count == 0 ? "*" : Id(c.MultiPartIdentifier.Identifiers[^1]) + ".*";
        if (c.ColumnType != ColumnType.Regular) throw NS($"column reference {c.ColumnType}");
        var ids = c.MultiPartIdentifier.Identifiers;
        if (ids.Count == 1) return Id(ids[0]);
        var q = ids[^2].Value;
        if (outputAlias != null && (q.Equals("inserted", StringComparison.OrdinalIgnoreCase) || q.Equals("deleted", StringComparison.OrdinalIgnoreCase)))
            return outputAlias + "." + Id(ids[^1]);
        if (q.StartsWith('#')) return Q(q.ToLowerInvariant()) + "." + Id(ids[^1]);
        return Id(ids[^2]) + "." + Id(ids[^1]);
    }

    static readonly Dictionary<string, string> Same = new(StringComparer.OrdinalIgnoreCase)
    {
        ["UPPER"] = "upper", ["LOWER"] = "lower", ["REVERSE"] = "reverse", ["ASCII"] = "ascii", ["CONCAT"] = "concat", ["CONCAT_WS"] = "concat_ws",
        ["ABS"] = "abs", ["FLOOR"] = "floor", ["CEILING"] = "ceiling", ["SIGN"] = "sign", ["SQRT"] = "sqrt", ["EXP"] = "exp", ["PI"] = "pi",
        ["POWER"] = "power", ["LOG10"] = "log", ["RAND"] = "random", ["NEWID"] = "gen_random_uuid", ["NEWSEQUENTIALID"] = "gen_random_uuid",
        ["LTRIM"] = "ltrim", ["RTRIM"] = "rtrim", ["TRIM"] = "btrim", ["GREATEST"] = "greatest", ["LEAST"] = "least", ["TRANSLATE"] = "translate",
        ["MIN"] = "min", ["MAX"] = "max", ["SUM"] = "sum", ["AVG"] = "avg", ["STDEV"] = "stddev", ["STDEVP"] = "stddev_pop", ["VAR"] = "variance", ["VARP"] = "var_pop",
        ["ROW_NUMBER"] = "row_number", ["RANK"] = "rank", ["DENSE_RANK"] = "dense_rank", ["NTILE"] = "ntile", ["LAG"] = "lag", ["LEAD"] = "lead",
        ["FIRST_VALUE"] = "first_value", ["LAST_VALUE"] = "last_value", ["COUNT_BIG"] = "count",
        ["ISNULL"] = "compat.isnull", ["GETDATE"] = "compat.getdate", ["GETUTCDATE"] = "compat.getutcdate", ["SYSDATETIME"] = "compat.sysdatetime",
        ["SYSUTCDATETIME"] = "compat.getutcdate", ["LEN"] = "compat.len", ["DATALENGTH"] = "compat.datalength", ["CHARINDEX"] = "compat.charindex",
        ["PATINDEX"] = "compat.patindex", ["REPLACE"] = "compat.replace", ["SPACE"] = "compat.space", ["REPLICATE"] = "compat.replicate",
        ["STUFF"] = "compat.stuff", ["STR"] = "compat.str", ["CHAR"] = "compat.char", ["NCHAR"] = "compat.char", ["UNICODE"] = "compat.unicode",
        ["SQUARE"] = "compat.square", ["ISNUMERIC"] = "compat.isnumeric", ["ISDATE"] = "compat.isdate", ["EOMONTH"] = "compat.eomonth",
        ["DATEFROMPARTS"] = "compat.datefromparts", ["YEAR"] = "compat.year", ["MONTH"] = "compat.month", ["DAY"] = "compat.day",
        ["OBJECT_ID"] = "compat.object_id", ["TYPE_ID"] = "compat.type_id", ["DB_ID"] = "compat.db_id", ["DB_NAME"] = "compat.db_name", ["SUSER_SNAME"] = "compat.suser_sname",
        ["SUSER_NAME"] = "compat.suser_sname", ["HOST_NAME"] = "compat.host_name", ["SCOPE_IDENTITY"] = "compat.scope_identity", ["SUBSTRING"] = "substring",
    };

    string Func(FunctionCall f)
    {
        var name = f.FunctionName.Value.ToUpperInvariant();
        var args = f.Parameters;
        if (f.CallTarget is MultiPartIdentifierCallTarget { MultiPartIdentifier.Identifiers: var ct } && ct.Count <= 2) // dbo.fn(…): a user function
            return $"{Q(PgSchema(ct.Count == 2 ? ct[0].Value : null, ct[^1].Value))}.{Q(f.FunctionName.Value.ToLowerInvariant())}({string.Join(", ", args.Select(Expr))})";
        if (f.CallTarget != null) throw NS($"function {f.CallTarget.GetType().Name.Replace("CallTarget", "")}.{f.FunctionName.Value}");
        string A(int i) => Expr(args[i]);
        string all() => string.Join(", ", args.Select(Expr));
        string distinct = f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
        string over = f.OverClause == null ? "" : " " + Over(f.OverClause);
        switch (name)
        {
            case "ISNULL" when args.Count == 2 && args[0] is Literal: return $"coalesce({A(0)}, {A(1)})";
            case "COUNT": return $"(count({distinct}{all()}){over})::integer";
            case "STRING_AGG":
                return $"string_agg(({A(0)})::text, {A(1)}" + (f.WithinGroupClause != null ? " " + OrderBy(f.WithinGroupClause.OrderByClause) : "") + $"){over}";
            case "DATEPART": case "DATENAME": case "DATEDIFF": case "DATEADD":
            {
                var part = args[0] switch
                {
                    ColumnReferenceExpression pc => pc.MultiPartIdentifier.Identifiers[0].Value,
                    StringLiteral ps => ps.Value,
                    IdentifierLiteral il => il.Value,
                    _ => throw NS($"{name} with a date part given as {args[0].GetType().Name}"),
                };
                var rest = string.Join(", ", args.Skip(1).Select(Expr));
                return $"compat.{name.ToLowerInvariant()}({Str(part.ToLowerInvariant())}, {rest})";
            }
            case "LOG": return args.Count == 2 ? $"log({A(1)}, {A(0)})" : $"ln({A(0)})";
            case "ROUND": return args.Count == 3 ? $"compat.round({A(0)}, {A(1)}, {A(2)})" : $"round({all()})";
            case "CHOOSE":
            {
                var sb = new StringBuilder($"(CASE {A(0)}");
                for (int i = 1; i < args.Count; i++) sb.Append($" WHEN {i} THEN {A(i)}");
                return sb.Append(" END)").ToString();
            }
            case "QUOTENAME": return $"('[' || pg_catalog.replace(({A(0)})::text, ']', ']]') || ']')";
            // These return fixed values here: 'dbo' for each user-name function, with any argument
            // ignored, and an empty string for APP_NAME. SQL Server instead reports the
            // connection's user, login and application name.
            case "USER_NAME": case "CURRENT_USER": case "SESSION_USER": case "SYSTEM_USER": return "'dbo'::compat.citext";
            case "APP_NAME": return "''::compat.citext";
            case "OBJECT_NAME": return $"(SELECT o.name FROM sys.objects o WHERE o.object_id = {A(0)})";
            // XACT_STATE gives the @@TRANCOUNT value here, so two nested transactions give 2. SQL
            // Server returns only 1, 0 or -1, where -1 marks a transaction that can no longer
            // commit.
            case "XACT_STATE": return C.Global("@@TRANCOUNT");
            case "ERROR_MESSAGE": case "ERROR_NUMBER": case "ERROR_SEVERITY": case "ERROR_STATE": case "ERROR_LINE": case "ERROR_PROCEDURE":
                return C.ErrorFunc(name);
            case "IDENT_CURRENT":
                return $"(SELECT max(last_value) FROM pg_sequences s WHERE s.schemaname || '.' || s.sequencename = pg_get_serial_sequence({Str(C.Db.ToLowerInvariant())} || '.\"' || lower({A(0)}) || '\"', (SELECT attname FROM pg_attribute WHERE attrelid = compat.object_id({A(0)})::oid AND attidentity <> '' LIMIT 1))::text)";
            case "SUBSTRING": return $"substring(({A(0)})::text, {A(1)}, {A(2)})::compat.citext";
            case "LTRIM": case "RTRIM": case "UPPER": case "LOWER": case "TRIM":
                return $"{Same[name]}(({A(0)})::text{(args.Count > 1 ? ", " + A(1) : "")})::compat.citext";
        }
        if (Same.TryGetValue(name, out var pg)) return $"{pg}({distinct}{all()}){over}";
        throw NS($"function {f.FunctionName.Value}");
    }

    string Over(OverClause o)
    {
        var parts = new List<string>();
        if (o.Partitions.Count > 0) parts.Add("PARTITION BY " + string.Join(", ", o.Partitions.Select(Expr)));
        if (o.OrderByClause != null) parts.Add(OrderBy(o.OrderByClause));
        // ROWS and RANGE window frames raise NotSupported here, unlike SQL Server, which accepts
        // them in OVER clauses.
        if (o.WindowFrameClause != null) throw NS("window frame (ROWS/RANGE)");
        return "OVER (" + string.Join(" ", parts) + ")";
    }

    /// <summary>CAST/CONVERT of an already translated expression to a SQL Server type (with a CONVERT style).</summary>
    public string Cast(string x, SqlT t, string style)
    {
        if (t.IsString)
        {
            var s = $"compat.tostr({x}, {style ?? "0"})";
            if (t.Kind is "char" or "nchar" && t.Len > 0) s = $"rpad({s}, {t.Len})";
            else if (t.Len > 0) s = $"left({s}, {t.Len})";
            return $"({s})::compat.citext";
        }
        switch (t.Kind)
        {
            case "int": return $"compat.toint({x})";
            case "bigint": return $"compat.tobigint({x})";
            case "smallint": case "tinyint": return $"(compat.toint({x}))::smallint";
            case "datetime": case "smalldatetime": case "datetime2": case "date":
                return $"(compat.todate({x}, {style ?? "0"}))::{t.Pg}";
        }
        return $"({x})::{t.Pg}";
    }

    string TryCast(string x, SqlT t) => $"(compat.try_cast(({x})::text, {Str(t.Pg)}))::{t.Pg}";

    // ---------------- predicates ----------------

    public string Bool(BooleanExpression b)
    {
        switch (b)
        {
            case BooleanComparisonExpression c:
            {
                var op = c.ComparisonType switch
                {
                    BooleanComparisonType.Equals => "=", BooleanComparisonType.NotEqualToBrackets or BooleanComparisonType.NotEqualToExclamation => "<>",
                    BooleanComparisonType.GreaterThan => ">", BooleanComparisonType.LessThan => "<", BooleanComparisonType.GreaterThanOrEqualTo => ">=",
                    BooleanComparisonType.LessThanOrEqualTo => "<=", BooleanComparisonType.NotLessThan => ">=", BooleanComparisonType.NotGreaterThan => "<=",
                    _ => throw NS($"comparison {c.ComparisonType}"),
                };
                return Collated(c.FirstExpression, c.SecondExpression, out var l, out var r) ? $"({l} OPERATOR(pg_catalog.{op}) {r})" : $"({l} {op} {r})";
            }
            case BooleanBinaryExpression bb:
                return $"({Bool(bb.FirstExpression)} {(bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? "AND" : "OR")} {Bool(bb.SecondExpression)})";
            case BooleanNotExpression n: return $"(NOT {Bool(n.Expression)})";
            case BooleanParenthesisExpression p: return "(" + Bool(p.Expression) + ")";
            case BooleanIsNullExpression isn: return $"({Expr(isn.Expression)} IS {(isn.IsNot ? "NOT " : "")}NULL)";
            case InPredicate ip:
            {
                var rhs = ip.Subquery != null ? Query(ip.Subquery.QueryExpression) : string.Join(", ", ip.Values.Select(Expr));
                return $"({Expr(ip.Expression)} {(ip.NotDefined ? "NOT " : "")}IN ({rhs}))";
            }
            case LikePredicate lp:
            {
                string res;
                var lhs = $"({Expr(lp.FirstExpression)})::text";
                // A literal pattern with no [ is matched with ILIKE, so it is case-insensitive
                // whatever the collation. In SQL Server, a case-sensitive collation makes LIKE
                // case-sensitive.
                if (lp.SecondExpression is StringLiteral sl && !sl.Value.Contains('['))
                    res = $"{lhs} ILIKE {Str(sl.Value)} ESCAPE {(lp.EscapeExpression != null ? Expr(lp.EscapeExpression) : "''")}";
                else if (lp.EscapeExpression != null) throw NS("LIKE with ESCAPE and a [ ] pattern");
                else res = $"compat.sqllike({lhs}, ({Expr(lp.SecondExpression)})::text)";
                return lp.NotDefined ? $"(NOT ({res}))" : $"({res})";
            }
            case BooleanTernaryExpression t:
                return $"({Expr(t.FirstExpression)} {(t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "NOT " : "")}BETWEEN {Expr(t.SecondExpression)} AND {Expr(t.ThirdExpression)})";
            case ExistsPredicate ep: return $"(EXISTS ({Query(ep.Subquery.QueryExpression)}))";
            case SubqueryComparisonPredicate sp:
            {
                var op = sp.ComparisonType switch
                {
                    BooleanComparisonType.Equals => "=", BooleanComparisonType.NotEqualToBrackets or BooleanComparisonType.NotEqualToExclamation => "<>",
                    BooleanComparisonType.GreaterThan => ">", BooleanComparisonType.LessThan => "<", BooleanComparisonType.GreaterThanOrEqualTo => ">=",
                    _ => "<=",
                };
                var q = sp.SubqueryComparisonPredicateType == SubqueryComparisonPredicateType.All ? "ALL" : "ANY";
                return $"({Expr(sp.Expression)} {op} {q} ({Query(sp.Subquery.QueryExpression)}))";
            }
            default: throw NS(Kind(b));
        }
    }

    /// <summary>A COLLATE clause on either side of a comparison: binary/case-sensitive collations compare exactly,
    /// accent-insensitive ones without accents; the others compare as the default (case-insensitive).</summary>
    bool Collated(ScalarExpression a, ScalarExpression b, out string l, out string r)
    {
        l = Expr(a); r = Expr(b);
        var coll = ((a as PrimaryExpression)?.Collation ?? (b as PrimaryExpression)?.Collation)?.Value.ToUpperInvariant();
        if (coll == null) return false;
        if (coll.Contains("_BIN") || coll.Contains("_CS"))
        {
            l = $"(({l})::text COLLATE \"C\")"; r = $"(({r})::text COLLATE \"C\")";
            return true;
        }
        if (coll.Contains("_AI")) { l = $"compat.ai(({l})::text)"; r = $"compat.ai(({r})::text)"; }
        return false;
    }

    // ---------------- queries ----------------

    /// <summary>Names of the columns of the outermost select list as written (null where a * expands, but for the one
    /// derived table it is taken from).</summary>
    public static List<string> ResultNames(QueryExpression q)
    {
        while (q is BinaryQueryExpression b) q = b.FirstQueryExpression;
        while (q is QueryParenthesisExpression p) q = p.QueryExpression;
        if (q is BinaryQueryExpression b2) return ResultNames(b2);
        if (q is not QuerySpecification s) return null;
        var names = new List<string>();
        foreach (var e in s.SelectElements)
        {
            if (e is SelectScalarExpression se)
                names.Add(se.ColumnName != null ? se.ColumnName.Value : se.Expression is ColumnReferenceExpression cr && cr.ColumnType == ColumnType.Regular ? cr.MultiPartIdentifier.Identifiers[^1].Value : "");
            else if (e is SelectStarExpression st && s.FromClause?.TableReferences is { Count: 1 } from && from[0] is QueryDerivedTable d
                && (st.Qualifier == null || st.Qualifier.Identifiers[^1].Value.Equals(d.Alias?.Value, StringComparison.OrdinalIgnoreCase)))
                names.AddRange(d.Columns.Count > 0 ? d.Columns.Select(c => c.Value).ToList() : ResultNames(d.QueryExpression) ?? new List<string> { null });
            else names.Add(null);
        }
        return names;
    }

    public string Query(QueryExpression q, IList<string> overrideSelect = null)
    {
        switch (q)
        {
            case QuerySpecification s: return Spec(s, overrideSelect);
            case BinaryQueryExpression b:
            {
                var op = b.BinaryQueryExpressionType switch { BinaryQueryExpressionType.Union => "UNION", BinaryQueryExpressionType.Except => "EXCEPT", _ => "INTERSECT" };
                var sql = $"{Operand(b.FirstQueryExpression)} {op}{(b.All ? " ALL" : "")} {Operand(b.SecondQueryExpression)}";
                return sql + Tail(b.OrderByClause, b.OffsetClause, null, b.ForClause);
            }
            case QueryParenthesisExpression p: return "(" + Query(p.QueryExpression) + ")" + Tail(p.OrderByClause, p.OffsetClause, null, p.ForClause);
            default: throw NS(Kind(q));
        }
    }

    string Operand(QueryExpression q) =>
        q is QuerySpecification s && (s.TopRowFilter != null || s.OrderByClause != null) ? "(" + Query(q) + ")" : Query(q);

    string Tail(OrderByClause ob, OffsetClause off, TopRowFilter top, ForClause fc)
    {
        // FOR XML, FOR JSON and FOR BROWSE raise NotSupported here, unlike SQL Server, which
        // accepts them on a SELECT.
        if (fc != null) throw NS("FOR XML/JSON/BROWSE clause");
        var sb = new StringBuilder();
        if (ob != null) sb.Append(' ').Append(OrderBy(ob));
        if (top != null)
        {
            // TOP … PERCENT and TOP … WITH TIES raise NotSupported here, unlike SQL Server, which
            // supports both. Only a plain TOP n is turned into LIMIT.
            if (top.Percent) throw NS("TOP … PERCENT");
            if (top.WithTies) throw NS("TOP … WITH TIES");
            sb.Append(" LIMIT ").Append(Expr(top.Expression));
        }
        if (off != null)
        {
            sb.Append(" OFFSET ").Append(Expr(off.OffsetExpression));
            if (off.FetchExpression != null) sb.Append(" LIMIT ").Append(Expr(off.FetchExpression));
        }
        return sb.ToString();
    }

    public string OrderBy(OrderByClause ob) =>
        "ORDER BY " + string.Join(", ", ob.OrderByElements.Select(o => Expr(o.Expression) + (o.SortOrder == SortOrder.Descending ? " DESC" : "")));

    string Spec(QuerySpecification s, IList<string> overrideSelect)
    {
        var sb = new StringBuilder("SELECT ");
        if (s.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
        if (overrideSelect != null) sb.Append(string.Join(", ", overrideSelect));
        else sb.Append(string.Join(", ", s.SelectElements.Select(SelectElement)));
        if (s.FromClause != null) sb.Append(" FROM ").Append(From(s.FromClause));
        if (s.WhereClause != null) sb.Append(" WHERE ").Append(Where(s.WhereClause));
        if (s.GroupByClause != null)
        {
            // GROUP BY ALL and GROUP BY … WITH ROLLUP/CUBE raise NotSupported here, unlike SQL
            // Server, which accepts both. The ROLLUP(…) and CUBE(…) function forms still go
            // through Grouping.
            if (s.GroupByClause.All) throw NS("GROUP BY ALL");
            if (s.GroupByClause.GroupByOption != GroupByOption.None) throw NS($"GROUP BY … WITH {s.GroupByClause.GroupByOption}");
            sb.Append(" GROUP BY ").Append(string.Join(", ", s.GroupByClause.GroupingSpecifications.Select(Grouping)));
        }
        if (s.HavingClause != null) sb.Append(" HAVING ").Append(Bool(s.HavingClause.SearchCondition));
        sb.Append(Tail(s.OrderByClause, s.OffsetClause, s.TopRowFilter, s.ForClause));
        return sb.ToString();
    }

    string Where(WhereClause w) => w.Cursor != null ? throw NS("WHERE CURRENT OF") : Bool(w.SearchCondition);

    string Grouping(GroupingSpecification g) => g switch
    {
        ExpressionGroupingSpecification e => Expr(e.Expression),
        RollupGroupingSpecification r => "ROLLUP(" + string.Join(", ", r.Arguments.Select(Grouping)) + ")",
        CubeGroupingSpecification c => "CUBE(" + string.Join(", ", c.Arguments.Select(Grouping)) + ")",
        CompositeGroupingSpecification c => "(" + string.Join(", ", c.Items.Select(Grouping)) + ")",
        _ => throw NS(Kind(g)),
    };

    string SelectElement(SelectElement e)
    {
        switch (e)
        {
            case SelectScalarExpression se:
                return Expr(se.Expression) + (se.ColumnName != null ? " AS " + Q(se.ColumnName.Value.ToLowerInvariant()) : "");
            case SelectStarExpression st:
                return st.Qualifier == null ? "*" : Id(st.Qualifier.Identifiers[^1]) + ".*";
            case SelectSetVariable: throw NS("assigning variables in this SELECT");
            default: throw NS(Kind(e));
        }
    }

    public string SelectItem(SelectScalarExpression se) => SelectElement(se);

    public string From(FromClause f) => string.Join(", ", f.TableReferences.Select(TableRef));

    string Alias(Identifier a) => a == null ? "" : " AS " + Id(a);

    public string TableRef(TableReference t)
    {
        switch (t)
        {
            case NamedTableReference n:
            {
                if (n.TableSampleClause != null) throw NS("TABLESAMPLE");
                var name = Table(n.SchemaObject, out var refName);
                return name + (n.Alias != null ? Alias(n.Alias) : refName != null ? " AS " + Q(refName) : "");
            }
            case QualifiedJoin j:
            {
                var kind = j.QualifiedJoinType switch
                {
                    QualifiedJoinType.Inner => "JOIN", QualifiedJoinType.LeftOuter => "LEFT JOIN", QualifiedJoinType.RightOuter => "RIGHT JOIN", _ => "FULL JOIN",
                };
                return $"{TableRef(j.FirstTableReference)} {kind} {TableRef(j.SecondTableReference)} ON {Bool(j.SearchCondition)}";
            }
            case UnqualifiedJoin u:
                return u.UnqualifiedJoinType switch
                {
                    UnqualifiedJoinType.CrossJoin => $"{TableRef(u.FirstTableReference)} CROSS JOIN {TableRef(u.SecondTableReference)}",
                    UnqualifiedJoinType.CrossApply => $"{TableRef(u.FirstTableReference)} CROSS JOIN LATERAL {TableRef(u.SecondTableReference)}",
                    UnqualifiedJoinType.OuterApply => $"{TableRef(u.FirstTableReference)} LEFT JOIN LATERAL {TableRef(u.SecondTableReference)} ON true",
                    _ => throw NS(u.UnqualifiedJoinType.ToString()),
                };
            case JoinParenthesisTableReference jp: return "(" + TableRef(jp.Join) + ")";
            case QueryDerivedTable d:
                return "(" + Query(d.QueryExpression) + ")" + Alias(d.Alias) + (d.Columns.Count > 0 ? "(" + string.Join(", ", d.Columns.Select(Id)) + ")" : "");
            case InlineDerivedTable v:
                return "(VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select(Expr)) + ")")) + ")"
                    + Alias(v.Alias) + (v.Columns.Count > 0 ? "(" + string.Join(", ", v.Columns.Select(Id)) + ")" : "");
            case VariableTableReference vt: return C.TableVar(vt.Variable.Name) + (vt.Alias != null ? Alias(vt.Alias) : " AS " + Q(vt.Variable.Name.ToLowerInvariant()));
            case GlobalFunctionTableReference g when g.Name.Value.Equals("STRING_SPLIT", StringComparison.OrdinalIgnoreCase):
                return $"(SELECT x::compat.citext AS value FROM unnest(string_to_array(({Expr(g.Parameters[0])})::text, ({Expr(g.Parameters[1])})::text)) AS x)"
                    + (g.Alias != null ? Alias(g.Alias) : " AS \"string_split\"");
            default: throw NS(Kind(t));
        }
    }

    public string With(WithCtesAndXmlNamespaces w)
    {
        if (w == null) return "";
        if (w.XmlNamespaces != null) throw NS("WITH XMLNAMESPACES");
        foreach (var c in w.CommonTableExpressions) ctes.Add(c.ExpressionName.Value);
        return "WITH RECURSIVE " + string.Join(", ", w.CommonTableExpressions.Select(c =>
            Id(c.ExpressionName) + (c.Columns.Count > 0 ? "(" + string.Join(", ", c.Columns.Select(Id)) + ")" : "") + " AS (" + Query(c.QueryExpression) + ")")) + " ";
    }

    // ---------------- data modification ----------------

    /// <summary>The target of INSERT/UPDATE/DELETE: its PostgreSQL name and the name it is referred to by in the statement.</summary>
    (string pg, string refName) Target(TableReference t)
    {
        switch (t)
        {
            case NamedTableReference n: return (Table(n.SchemaObject), (n.Alias ?? n.SchemaObject.BaseIdentifier).Value);
            case VariableTableReference v: return (C.TableVar(v.Variable.Name), v.Variable.Name);
            default: throw NS($"{Kind(t)} as the target of a data change");
        }
    }

    /// <summary>Finds the FROM-clause entry (by alias or table name) that the UPDATE/DELETE target names.</summary>
    static TableReference InFrom(FromClause f, string name)
    {
        if (f == null) return null;
        TableReference found = null;
        void Walk(TableReference t)
        {
            switch (t)
            {
                case NamedTableReference n:
                    if ((n.Alias?.Value ?? n.SchemaObject.BaseIdentifier.Value).Equals(name, StringComparison.OrdinalIgnoreCase)) found ??= n; break;
                case VariableTableReference v:
                    if ((v.Alias?.Value ?? v.Variable.Name).Equals(name, StringComparison.OrdinalIgnoreCase)) found ??= v; break;
                case JoinTableReference j: Walk(j.FirstTableReference); Walk(j.SecondTableReference); break;
                case JoinParenthesisTableReference p: Walk(p.Join); break;
            }
        }
        foreach (var t in f.TableReferences) Walk(t);
        return found;
    }

    /// <summary>UPDATE/DELETE whose target is named in its FROM clause: the real table, matched on ctid.</summary>
    string FromTarget(TableReference entry) => entry switch
    {
        NamedTableReference n => Table(n.SchemaObject),
        VariableTableReference v => C.TableVar(v.Variable.Name),
        _ => throw NS("this UPDATE/DELETE target"),
    };

    string Returning(OutputClause o, string alias)
    {
        if (o == null) return "";
        outputAlias = alias;
        try { return " RETURNING " + string.Join(", ", o.SelectColumns.Select(SelectElement)); } finally { outputAlias = null; }
    }

    string WrapOutputInto(string dml, OutputIntoClause oi, string alias)
    {
        if (oi == null) return dml;
        outputAlias = alias;
        string cols;
        try { cols = string.Join(", ", oi.SelectColumns.Select(SelectElement)); } finally { outputAlias = null; }
        var target = oi.IntoTable switch
        {
            NamedTableReference n => Table(n.SchemaObject),
            VariableTableReference v => C.TableVar(v.Variable.Name),
            _ => throw NS("OUTPUT INTO this target"),
        };
        var intoCols = oi.IntoTableColumns.Count > 0 ? "(" + string.Join(", ", oi.IntoTableColumns.Select(c => Id(c.MultiPartIdentifier.Identifiers[^1]))) + ")" : "";
        return $"WITH \"__out\" AS ({dml} RETURNING {cols}) INSERT INTO {target}{intoCols} SELECT * FROM \"__out\"";
    }

    /// <summary>A value assigned to a column: SQL Server converts a blank string to 0 for bit and number columns and to
    /// 1900-01-01 for dates, where PostgreSQL rejects it.</summary>
    string Assigned(ScalarExpression e, string table, ColumnReferenceExpression col)
    {
        if (e is not StringLiteral { Value: var v } || v.Trim().Length > 0 || col == null) return Expr(e);
        var t = C.ColumnType(table, col.MultiPartIdentifier.Identifiers[^1].Value.ToLowerInvariant()) ?? "";
        return t is "boolean" ? "false" : t is "integer" or "bigint" or "smallint" or "double precision" or "real" ? "0"
            : t.StartsWith("timestamp") || t == "date" ? "'1900-01-01'" : Expr(e);
    }

    public string Insert(InsertStatement st)
    {
        var s = st.InsertSpecification;
        // INSERT TOP raises NotSupported here, as do UPDATE TOP and DELETE TOP below, unlike SQL
        // Server, which accepts TOP in all three statements.
        if (s.TopRowFilter != null) throw NS("INSERT TOP");
        var (target, _) = Target(s.Target);
        var cols = s.Columns.Count > 0 ? " (" + string.Join(", ", s.Columns.Select(c => Id(c.MultiPartIdentifier.Identifiers[^1]))) + ")" : "";
        string source = s.InsertSource switch
        {
            ValuesInsertSource v when v.IsDefaultValues => " DEFAULT VALUES",
            ValuesInsertSource v => " VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select((x, i) => Assigned(x, target, i < s.Columns.Count ? s.Columns[i] : null))) + ")")),
            SelectInsertSource sel => " " + Query(sel.Select),
            _ => throw NS("INSERT … EXEC"),
        };
        var dml = With(st.WithCtesAndXmlNamespaces) + $"INSERT INTO {target} AS \"__t\"{cols}{source}";
        if (s.OutputIntoClause != null) return WrapOutputInto(dml, s.OutputIntoClause, "\"__t\"");
        return dml + Returning(s.OutputClause, "\"__t\"");
    }

    public string Update(UpdateStatement st)
    {
        var s = st.UpdateSpecification;
        if (s.TopRowFilter != null) throw NS("UPDATE TOP");
        var refName = s.Target is NamedTableReference tn && tn.SchemaObject.SchemaIdentifier == null ? tn.SchemaObject.BaseIdentifier.Value : null;
        var entry = refName != null ? InFrom(s.FromClause, refName) : null;
        string target;
        if (entry == null) (target, refName) = Target(s.Target); else target = FromTarget(entry);
        var sets = new List<string>();
        foreach (var sc in s.SetClauses)
        {
            // Assigning a variable in an UPDATE SET list raises NotSupported here, unlike SQL
            // Server, which allows both SET @v = … and SET @v = column = ….
            if (sc is not AssignmentSetClause a || a.Column == null) throw NS("SET @variable in UPDATE");
            if (a.Variable != null) throw NS("SET @variable = column = … in UPDATE");
            var col = Id(a.Column.MultiPartIdentifier.Identifiers[^1]);
            var val = Assigned(a.NewValue, target, a.Column);
            var op = a.AssignmentKind switch
            {
                AssignmentKind.Equals => null, AssignmentKind.AddEquals => "+", AssignmentKind.SubtractEquals => "-", AssignmentKind.MultiplyEquals => "*",
                AssignmentKind.DivideEquals => "/", _ => throw NS($"SET {a.AssignmentKind}"),
            };
            sets.Add(op == null ? $"{col} = {val}" : $"{col} = ({col} {op} {val})");
        }
        string sql;
        string alias;
        if (entry != null)
        {
            alias = Q(refName.ToLowerInvariant());
            sql = $"UPDATE {target} AS \"__t\" SET {string.Join(", ", sets)} FROM {From(s.FromClause)} WHERE \"__t\".ctid = {alias}.ctid"
                + (s.WhereClause != null ? " AND " + Where(s.WhereClause) : "");
            alias = "\"__t\"";
        }
        else
        {
            alias = Q(refName.ToLowerInvariant());
            sql = $"UPDATE {target} AS {alias} SET {string.Join(", ", sets)}" + (s.FromClause != null ? " FROM " + From(s.FromClause) : "")
                + (s.WhereClause != null ? " WHERE " + Where(s.WhereClause) : "");
        }
        sql = With(st.WithCtesAndXmlNamespaces) + sql;
        // OUTPUT DELETED.… in an UPDATE raises NotSupported here, unlike SQL Server, where DELETED
        // gives each row's values from before the update. INSERTED columns are still translated.
        if (s.OutputIntoClause != null || s.OutputClause != null)
        {
            var cols = (IEnumerable<SelectElement>)(s.OutputIntoClause?.SelectColumns ?? s.OutputClause.SelectColumns);
            if (cols.OfType<SelectScalarExpression>().Any(c => c.Expression is ColumnReferenceExpression cr && cr.MultiPartIdentifier?.Identifiers.Count > 1
                && cr.MultiPartIdentifier.Identifiers[^2].Value.Equals("deleted", StringComparison.OrdinalIgnoreCase)))
                throw NS("OUTPUT DELETED.… in UPDATE");
        }
        if (s.OutputIntoClause != null) return WrapOutputInto(sql, s.OutputIntoClause, alias);
        return sql + Returning(s.OutputClause, alias);
    }

    public string Delete(DeleteStatement st)
    {
        var s = st.DeleteSpecification;
        if (s.TopRowFilter != null) throw NS("DELETE TOP");
        var refName = s.Target is NamedTableReference tn && tn.SchemaObject.SchemaIdentifier == null ? tn.SchemaObject.BaseIdentifier.Value : null;
        var entry = refName != null ? InFrom(s.FromClause, refName) : null;
        string target;
        if (entry == null) (target, refName) = Target(s.Target); else target = FromTarget(entry);
        string sql, alias;
        if (entry != null)
        {
            sql = $"DELETE FROM {target} AS \"__t\" USING {From(s.FromClause)} WHERE \"__t\".ctid = {Q(refName.ToLowerInvariant())}.ctid"
                + (s.WhereClause != null ? " AND " + Where(s.WhereClause) : "");
            alias = "\"__t\"";
        }
        else
        {
            alias = Q(refName.ToLowerInvariant());
            sql = $"DELETE FROM {target} AS {alias}" + (s.FromClause != null ? " USING " + From(s.FromClause) : "")
                + (s.WhereClause != null ? " WHERE " + Where(s.WhereClause) : "");
        }
        sql = With(st.WithCtesAndXmlNamespaces) + sql;
        if (s.OutputIntoClause != null) return WrapOutputInto(sql, s.OutputIntoClause, alias);
        return sql + Returning(s.OutputClause, alias);
    }

    // ---------------- definitions ----------------

    /// <summary>Column definition plus the comment that keeps its original name and SQL Server type.</summary>
    public string ColumnDef(ColumnDefinition c, out string comment)
    {
        if (c.ComputedColumnExpression != null) throw NS("computed column");
        var t = SqlT.From(c.DataType);
        var sb = new StringBuilder(Id(c.ColumnIdentifier)).Append(' ');
        if (c.IdentityOptions != null)
        {
            // An IDENTITY column of any type other than int, bigint or smallint becomes bigint
            // here, including tinyint and decimal(p,0). SQL Server keeps the declared type for
            // tinyint and for decimal/numeric with scale 0.
            if (t.Kind is not ("int" or "bigint" or "smallint")) t = SqlT.BigInt;
            sb.Append(t.Pg).Append(" GENERATED BY DEFAULT AS IDENTITY (START WITH ").Append(c.IdentityOptions.IdentitySeed != null ? Expr(c.IdentityOptions.IdentitySeed) : "1")
              .Append(" INCREMENT BY ").Append(c.IdentityOptions.IdentityIncrement != null ? Expr(c.IdentityOptions.IdentityIncrement) : "1").Append(')');
        }
        else sb.Append(t.Pg);
        if (c.DefaultConstraint != null) sb.Append(" DEFAULT ").Append(Expr(c.DefaultConstraint.Expression));
        foreach (var k in c.Constraints)
        {
            switch (k)
            {
                case NullableConstraintDefinition n: sb.Append(n.Nullable ? " NULL" : " NOT NULL"); break;
                case UniqueConstraintDefinition u: sb.Append(ConstraintName(k)).Append(u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE"); break;
                case CheckConstraintDefinition ck: sb.Append(ConstraintName(k)).Append(" CHECK (").Append(Bool(ck.CheckCondition)).Append(')'); break;
                case ForeignKeyConstraintDefinition fk:
                    sb.Append(ConstraintName(k)).Append(" REFERENCES ").Append(Table(fk.ReferenceTableName));
                    if (fk.ReferencedTableColumns.Count > 0) sb.Append(" (").Append(string.Join(", ", fk.ReferencedTableColumns.Select(Id))).Append(')');
                    break;
                case DefaultConstraintDefinition d: sb.Append(" DEFAULT ").Append(Expr(d.Expression)); break;
                default: throw NS(Kind(k));
            }
        }
        comment = c.ColumnIdentifier.Value + "\t" + t;
        return sb.ToString();
    }

    string ConstraintName(ConstraintDefinition k) => k.ConstraintIdentifier != null ? " CONSTRAINT " + Id(k.ConstraintIdentifier) : "";

    public string TableConstraint(ConstraintDefinition k)
    {
        switch (k)
        {
            case UniqueConstraintDefinition u:
                return ConstraintName(k).TrimStart() + (k.ConstraintIdentifier != null ? " " : "") + (u.IsPrimaryKey ? "PRIMARY KEY" : "UNIQUE")
                    + " (" + string.Join(", ", u.Columns.Select(c => Id(c.Column.MultiPartIdentifier.Identifiers[^1]))) + ")";
            case CheckConstraintDefinition ck: return (ConstraintName(k) + " CHECK (" + Bool(ck.CheckCondition) + ")").TrimStart();
            case ForeignKeyConstraintDefinition fk:
                return (ConstraintName(k) + " FOREIGN KEY (" + string.Join(", ", fk.Columns.Select(Id)) + ") REFERENCES " + Table(fk.ReferenceTableName)
                    + (fk.ReferencedTableColumns.Count > 0 ? " (" + string.Join(", ", fk.ReferencedTableColumns.Select(Id)) + ")" : "")).TrimStart();
            case DefaultConstraintDefinition d:
                return null; // handled by the caller as ALTER COLUMN … SET DEFAULT
            default: throw NS(Kind(k));
        }
    }

    static string CommentText(string s) => Str(s);

    /// <summary>CREATE TABLE (and the comments keeping names and types); temp tables become PostgreSQL temp tables.</summary>
    public string CreateTable(SchemaObjectName name, TableDefinition def, bool forceTemp = false, string pgName = null)
    {
        var baseName = name?.BaseIdentifier.Value;
        bool temp = forceTemp || baseName.StartsWith('#');
        var table = pgName ?? Table(name);
        var items = new List<string>(); var comments = new List<string>();
        foreach (var c in def.ColumnDefinitions)
        {
            items.Add(ColumnDef(c, out var cm));
            comments.Add($"COMMENT ON COLUMN {table}.{Id(c.ColumnIdentifier)} IS {CommentText(cm)}");
        }
        foreach (var k in def.TableConstraints)
        {
            var tc = TableConstraint(k);
            if (tc != null) items.Add(tc);
        }
        // Inline INDEX definitions raise NotSupported here, unlike SQL Server, which accepts them
        // inside CREATE TABLE.
        if (def.Indexes.Count > 0) throw NS("inline INDEX in CREATE TABLE");
        var sb = new StringBuilder(temp ? "CREATE TEMP TABLE " : "CREATE TABLE ").Append(table).Append(" (").Append(string.Join(", ", items)).Append(')');
        if (baseName != null) sb.Append("; COMMENT ON TABLE ").Append(table).Append(" IS ").Append(CommentText(baseName));
        foreach (var cm in comments) sb.Append("; ").Append(cm);
        return sb.ToString();
    }

    public string AlterTable(TSqlStatement st)
    {
        switch (st)
        {
            case AlterTableAddTableElementStatement a:
            {
                var table = Table(a.SchemaObjectName);
                var parts = new List<string>(); var extra = new List<string>();
                foreach (var c in a.Definition.ColumnDefinitions)
                {
                    parts.Add("ADD COLUMN " + ColumnDef(c, out var cm));
                    extra.Add($"COMMENT ON COLUMN {table}.{Id(c.ColumnIdentifier)} IS {CommentText(cm)}");
                }
                foreach (var k in a.Definition.TableConstraints)
                {
                    if (k is DefaultConstraintDefinition d)
                        parts.Add($"ALTER COLUMN {Id(d.Column)} SET DEFAULT {Expr(d.Expression)}");
                    else parts.Add("ADD " + TableConstraint(k));
                }
                return $"ALTER TABLE {table} " + string.Join(", ", parts) + string.Concat(extra.Select(x => "; " + x));
            }
            case AlterTableAlterColumnStatement ac:
            {
                if (ac.DataType == null || ac.AlterTableAlterColumnOption is not (AlterTableAlterColumnOption.NoOptionDefined or AlterTableAlterColumnOption.Null or AlterTableAlterColumnOption.NotNull))
                    throw NS($"ALTER COLUMN {ac.AlterTableAlterColumnOption}");
                var table = Table(ac.SchemaObjectName);
                var t = SqlT.From(ac.DataType);
                var col = Id(ac.ColumnIdentifier);
                var notNull = ac.AlterTableAlterColumnOption == AlterTableAlterColumnOption.NotNull;
                return $"ALTER TABLE {table} ALTER COLUMN {col} TYPE {t.Pg} USING ({col})::{t.Pg}, ALTER COLUMN {col} {(notNull ? "SET" : "DROP")} NOT NULL"
                    + $"; COMMENT ON COLUMN {table}.{col} IS {CommentText(ac.ColumnIdentifier.Value + "\t" + t)}";
            }
            case AlterTableDropTableElementStatement d:
            {
                var table = Table(d.SchemaObjectName);
                return $"ALTER TABLE {table} " + string.Join(", ", d.AlterTableDropTableElements.Select(e =>
                    (e.TableElementType == TableElementType.Column ? "DROP COLUMN " : e.TableElementType == TableElementType.Constraint || e.TableElementType == TableElementType.NotSpecified ? "DROP CONSTRAINT " : throw NS($"DROP {e.TableElementType}"))
                    + (e.IsIfExists ? "IF EXISTS " : "") + Id(e.Name)));
            }
            // NOCHECK here leaves the constraint enforced. In SQL Server, NOCHECK stops the
            // constraint being checked on later changes until CHECK turns it on again.
            case AlterTableConstraintModificationStatement: return null; // CHECK/NOCHECK CONSTRAINT: nothing to do
            default: throw NS(Kind(st));
        }
    }

    public string CreateIndex(CreateIndexStatement ci)
    {
        var table = Table(ci.OnName);
        var idx = Q((ci.OnName.BaseIdentifier.Value + "$" + ci.Name.Value).ToLowerInvariant());
        var cols = string.Join(", ", ci.Columns.Select(c => Id(c.Column.MultiPartIdentifier.Identifiers[^1]) + (c.SortOrder == SortOrder.Descending ? " DESC" : "")));
        var sql = $"CREATE {(ci.Unique ? "UNIQUE " : "")}INDEX {idx} ON {table} ({cols})";
        if (ci.IncludeColumns.Count > 0) sql += " INCLUDE (" + string.Join(", ", ci.IncludeColumns.Select(c => Id(c.MultiPartIdentifier.Identifiers[^1]))) + ")";
        if (ci.FilterPredicate != null) sql += " WHERE " + Bool(ci.FilterPredicate);
        return sql;
    }

    public string DropIndex(DropIndexStatement di)
    {
        var parts = new List<string>();
        foreach (var c in di.DropIndexClauses)
        {
            // The older DROP INDEX table.index form raises NotSupported here, unlike SQL Server,
            // which still accepts it.
            if (c is not DropIndexClause d) throw NS("DROP INDEX table.index");
            var table = Table(d.Object);
            var schema = table[..table.LastIndexOf('.')];
            parts.Add($"DROP INDEX {(di.IsIfExists ? "IF EXISTS " : "")}{schema}.{Q((d.Object.BaseIdentifier.Value + "$" + d.Index.Value).ToLowerInvariant())}");
        }
        return string.Join("; ", parts);
    }

    /// <summary>A scalar function whose body is one RETURN: a PostgreSQL SQL function (parameters by position).</summary>
    public string Function(FunctionStatementBody f)
    {
        var body = f.StatementList?.Statements;
        if (body is { Count: 1 } && body[0] is BeginEndBlockStatement be) body = be.StatementList.Statements;
        if (f.ReturnType is not ScalarFunctionReturnType rt || body is not { Count: 1 } || body[0] is not ReturnStatement ret)
            throw NS("this form of CREATE FUNCTION (only a scalar function whose body is one RETURN)");
        var ps = f.Parameters.Select(p => p.VariableName.Value).ToList();
        var refs = new VarRefs(); ret.Expression.Accept(refs);
        Subst = refs.Found.ToDictionary(v => (TSqlFragment)v, v => ps.FindIndex(p => p.Equals(v.Name, StringComparison.OrdinalIgnoreCase)) is var i and >= 0 ? $"${i + 1}" : throw new SqlError($"Must declare the scalar variable \"{v.Name}\".", 137, 15));
        var t = SqlT.From(rt.DataType);
        var n = f.Name;
        var name = Q(PgSchema(n.DatabaseIdentifier?.Value, n.SchemaIdentifier?.Value)) + "." + Q(n.BaseIdentifier.Value.ToLowerInvariant());
        return $"CREATE {(f is CreateFunctionStatement ? "" : "OR REPLACE ")}FUNCTION {name}({string.Join(", ", f.Parameters.Select(p => SqlT.From(p.DataType).Pg))}) RETURNS {t.Pg} LANGUAGE sql STABLE AS {Str("SELECT " + Cast(Expr(ret.Expression), t, null))}";
    }

    sealed class VarRefs : TSqlFragmentVisitor { public readonly List<VariableReference> Found = new(); public override void Visit(VariableReference node) => Found.Add(node); }

    public string View(ViewStatementBody v, bool replace)
    {
        var name = Table(v.SchemaObjectName);
        var cols = v.Columns.Count > 0 ? "(" + string.Join(", ", v.Columns.Select(Id)) + ")" : "";
        var body = With(v.SelectStatement.WithCtesAndXmlNamespaces) + Query(v.SelectStatement.QueryExpression);
        return (replace ? $"DROP VIEW IF EXISTS {name}; " : "") + $"CREATE VIEW {name}{cols} AS {body}; COMMENT ON VIEW {name} IS {CommentText(v.SchemaObjectName.BaseIdentifier.Value)}";
    }

    /// <summary>Renders a .NET value as a PostgreSQL literal of the PostgreSQL type for t (untyped for strings when asked).</summary>
    public static string Literal(object v, SqlT t, bool typed = true)
    {
        var ci = CultureInfo.InvariantCulture;
        if (v == null || v is DBNull) return typed ? $"NULL::{t.Pg}" : "NULL";
        string s = v switch
        {
            bool b => b ? "true" : "false",
            DateTime d => Str(d.ToString(t.Kind == "date" ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.FFFFFFF", ci)),
            DateTimeOffset o => Str(o.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFFzzz", ci)),
            TimeSpan ts => Str(ts.ToString("c", ci)),
            byte[] bytes => $"'\\x{Convert.ToHexString(bytes)}'",
            Guid g => Str(g.ToString()),
            double dbl => Str(dbl.ToString("R", ci)),
            float fl => Str(fl.ToString("R", ci)),
            decimal m => m.ToString(ci),
            string str => Str(str),
            IFormattable f => f.ToString(null, ci),
            _ => Str(v.ToString()),
        };
        if (!typed) return s;
        if (v is string && !t.IsString) return $"({s})::{t.Pg}";
        if (s.StartsWith('-')) s = "(" + s + ")";
        return $"{s}::{t.Pg}";
    }
}
