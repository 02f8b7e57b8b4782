// SQL Server stand-in for AuditaNETCore's tests and example.
// Interpreter.cs: runs a T-SQL batch statement by statement: variables, IF/WHILE/TRY, transactions, EXEC of stored
// procedures (kept as T-SQL text in compat.procs and interpreted here), sp_executesql, system procedures; each
// data statement is translated by Translator and run on PostgreSQL.
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;
using static SqlServerStandIn.Session;

namespace SqlServerStandIn;

public sealed class Interpreter : Translator.IContext
{
    sealed class Var { public SqlT Type; public object Value; public string Table; }
    enum Flow { Normal, Break, Continue, Return }

    readonly Session S;
    readonly int depth;
    readonly Dictionary<string, Var> vars = new(StringComparer.OrdinalIgnoreCase);
    readonly List<string> dropAtEnd = new();
    string text;                 // the batch being run (for procedure source)
    int rowCount, returnStatus;
    SqlError caught;
    static int seq;

    public Interpreter(Session s, int depth = 0) { S = s; this.depth = depth; }

    static SqlError NS(string what) => SqlError.NotSupported(what);

    // ---------------- IContext ----------------

    public string Db => S.Db;

    Var GetVar(string name) => vars.TryGetValue(name, out var v) ? v : throw new SqlError($"Must declare the scalar variable \"{name}\".", 137, 15);

    public string VarLiteral(string name)
    {
        var v = GetVar(name);
        if (v.Table != null) throw new SqlError($"Must declare the scalar variable \"{name}\".", 137, 15);
        return Translator.Literal(v.Value, v.Type);
    }

    public string TableVar(string name)
    {
        if (!vars.TryGetValue(name, out var v) || v.Table == null) throw new SqlError($"Must declare the table variable \"{name}\".", 1087, 15);
        return "pg_temp." + Translator.Q(v.Table);
    }

    public string Global(string name) => name.ToUpperInvariant() switch
    {
        "@@ROWCOUNT" => rowCount.ToString(),
        "@@ERROR" => (caught?.Number ?? 0).ToString(),
        "@@TRANCOUNT" => S.TranCount.ToString(),
        "@@SPID" => "51",
        "@@VERSION" => "'Microsoft SQL Server 2019 (stand-in on PostgreSQL)'::compat.citext",
        "@@SERVERNAME" or "@@SERVICENAME" => "'AUDITANET'::compat.citext",
        "@@LANGUAGE" => S.DateStyle.Contains("DMY") ? "'Español'::compat.citext" : "'us_english'::compat.citext",
        "@@DATEFIRST" => "7",
        "@@FETCH_STATUS" => "-1",
        "@@NESTLEVEL" => depth.ToString(),
        _ => throw NS($"global variable {name}"),
    };

    public string ColumnType(string table, string column)
    {
        using var cmd = new NpgsqlCommand($"SELECT format_type(atttypid, NULL) FROM pg_attribute WHERE attrelid = to_regclass({Translator.Str(table)}) AND attname = {Translator.Str(column)}", S.Pg);
        return cmd.ExecuteScalar() as string;
    }

    /// <summary>
    /// ERROR_STATE and ERROR_LINE give 1 whatever the error was. These functions also keep
    /// answering after the CATCH block has ended. SQL Server gives the error's own state and line,
    /// and gives NULL outside a CATCH block.
    /// </summary>
    public string ErrorFunc(string name)
    {
        if (caught == null) return "NULL";
        return name switch
        {
            "ERROR_MESSAGE" => Translator.Str(caught.Message) + "::compat.citext",
            "ERROR_NUMBER" => caught.Number.ToString(),
            "ERROR_SEVERITY" => caught.Class.ToString(),
            "ERROR_STATE" => "1",
            "ERROR_LINE" => "1",
            _ => "NULL::compat.citext",
        };
    }

    // ---------------- entry points ----------------

    public static TSqlScript Parse(string sql)
    {
        var parser = new TSql160Parser(true);
        var frag = parser.Parse(new StringReader(sql), out IList<ParseError> errors);
        if (errors.Count > 0)
        {
            var e = errors[0];
            throw new SqlError($"Incorrect syntax near line {e.Line}, column {e.Column}: {e.Message}", 102, 15);
        }
        return (TSqlScript)frag;
    }

    public void RunBatch(string sql, Dictionary<string, (SqlT type, object value)> parameters)
    {
        text = sql;
        if (parameters != null) foreach (var (k, p) in parameters) vars[k] = new Var { Type = p.type, Value = p.value };
        try
        {
            foreach (var batch in Parse(sql).Batches)
                foreach (var st in batch.Statements)
                    if (Run(st) == Flow.Return) return;
        }
        finally { Cleanup(); }
    }

    void Cleanup()
    {
        foreach (var t in dropAtEnd)
            try { S.PgRaw($"DROP TABLE IF EXISTS pg_temp.{Translator.Q(t)}"); } catch { }
        dropAtEnd.Clear();
    }

    /// <summary>An RPC request: sp_executesql or a stored procedure. Returns the procedure's return status.</summary>
    public int RunRpc(string proc, List<RpcParam> ps, List<RpcParam> outputs)
    {
        if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) return ExecuteSql(ps, outputs);
        // These RPCs are refused here, though SQL Server runs them for prepared commands and
        // server cursors.
        if (proc is "sp_prepare" or "sp_execute" or "sp_prepexec" or "sp_unprepare" || proc.StartsWith("sp_cursor")) throw NS($"RPC {proc} (SqlCommand.Prepare / cursors)");
        var parts = proc.Split('.').Select(p => p.Trim().Trim('[', ']')).ToArray();
        return ExecProc(parts.Length >= 3 ? parts[^3] : null, parts[^1], ps, outputs);
    }

    int ExecuteSql(List<RpcParam> ps, List<RpcParam> outputs)
    {
        if (ps.Count == 0) throw new SqlError("Procedure expects parameter '@statement'.", 201);
        var sql = Convert.ToString(ps[0].Value) ?? "";
        var decls = new Dictionary<string, (SqlT type, bool output)>(StringComparer.OrdinalIgnoreCase);
        int first = 1;
        if (ps.Count > 1 && (ps[1].Name == "" || ps[1].Name.Equals("@params", StringComparison.OrdinalIgnoreCase)) && ps[1].Value is string declText)
        {
            first = 2;
            foreach (var d in SplitTop(declText))
            {
                var m = Regex.Match(d, @"^\s*(@[\w@#$]+)\s+(?:AS\s+)?(.+?)(\s+(OUTPUT|OUT))?\s*(READONLY)?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (!m.Success) throw new SqlError($"Incorrect parameter declaration '{d}'.", 102);
                decls[m.Groups[1].Value] = (SqlT.Parse(m.Groups[2].Value), m.Groups[3].Success);
            }
        }
        var child = new Interpreter(S, depth + 1);
        var pars = new Dictionary<string, (SqlT, object)>(StringComparer.OrdinalIgnoreCase);
        foreach (var (name, d) in decls) pars[name] = (d.type, null);
        for (int i = first; i < ps.Count; i++)
        {
            var p = ps[i];
            var name = p.Name.StartsWith('@') ? p.Name : "@" + p.Name;
            if (!decls.TryGetValue(name, out var d)) throw new SqlError($"{name} is not a parameter for procedure sp_executesql.", 8145);
            pars[name] = (d.type, Bind(d.type, p.Value));
        }
        child.RunBatch(sql, pars);
        for (int i = first; i < ps.Count; i++)
            if (ps[i].Output)
            {
                var name = ps[i].Name.StartsWith('@') ? ps[i].Name : "@" + ps[i].Name;
                ps[i].Value = ps[i].Type.Coerce(child.vars[name].Value);
                outputs.Add(ps[i]);
            }
        return 0;
    }

    static List<string> SplitTop(string s)
    {
        var res = new List<string>(); int d = 0, start = 0;
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '(') d++; else if (s[i] == ')') d--;
            else if (s[i] == ',' && d == 0) { res.Add(s[start..i]); start = i + 1; }
        }
        if (s[start..].Trim().Length > 0) res.Add(s[start..]);
        return res;
    }

    // ---------------- execution helpers ----------------

    Translator T() => new(this);

    void Ensure(Translator tr) { foreach (var s in tr.Schemas) S.EnsureSchema(s); }

    /// <summary>Runs translated SQL; sends its result set or row count.</summary>
    int Do(Translator tr, string sql, List<string> names = null, bool send = true)
    {
        Ensure(tr);
        int n = S.Exec(sql, names, out var rs);
        if (rs != null)
        {
            rowCount = rs.Rows.Count;
            if (send) S.SendResult(rs);
            return rowCount;
        }
        rowCount = Math.Max(n, 0);
        if (send) S.SendCount(rowCount);
        return rowCount;
    }

    ResultSet Query(Translator tr, string sql)
    {
        Ensure(tr);
        S.Exec(sql, null, out var rs);
        return rs;
    }

    object Eval(ScalarExpression e, SqlT type, out SqlT got)
    {
        var tr = T();
        var x = tr.Expr(e);
        var rs = Query(tr, "SELECT " + (type != null ? tr.Cast(x, type, null) : x));
        got = type ?? rs.Cols[0].Type;
        var v = rs.Rows[0][0];
        return type != null ? type.Coerce(v) : v;
    }

    object Eval(ScalarExpression e, SqlT type) => Eval(e, type, out _);

    /// <summary>A parameter's value in its declared type; text becomes a date as the session reads dates.</summary>
    object Bind(SqlT t, object v)
    {
        if (v is not string s || !t.IsDateLike) return t.Coerce(v);
        var tr = T();
        return t.Coerce(Query(tr, "SELECT " + tr.Cast(Translator.Str(s), t, null)).Rows[0][0]);
    }

    bool Cond(BooleanExpression b)
    {
        var tr = T();
        var rs = Query(tr, $"SELECT CASE WHEN {tr.Bool(b)} THEN 1 ELSE 0 END");
        return Convert.ToInt32(rs.Rows[0][0]) == 1;
    }

    // ---------------- statements ----------------

    Flow RunList(StatementList l)
    {
        if (l == null) return Flow.Normal;
        foreach (var st in l.Statements)
        {
            var f = Run(st);
            if (f != Flow.Normal) return f;
        }
        return Flow.Normal;
    }

    Flow Run(TSqlStatement st)
    {
        if (S.FmtOnly && st is not (SelectStatement or PredicateSetStatement or SetCommandStatement)) return Flow.Normal;
        switch (st)
        {
            case SelectStatement sel: Select(sel); break;
            case InsertStatement ins:
                if (ins.InsertSpecification.InsertSource is ExecuteInsertSource eis) InsertExec(ins, eis);
                else { var tr = T(); Do(tr, tr.Insert(ins)); }
                break;
            case UpdateStatement up: { var tr = T(); Do(tr, tr.Update(up)); break; }
            case DeleteStatement del: { var tr = T(); Do(tr, tr.Delete(del)); break; }
            case TruncateTableStatement tt:
            { var tr = T(); Do(tr, $"TRUNCATE TABLE {tr.Table(tt.TableName)} RESTART IDENTITY", send: false); break; }
            case CreateTableStatement ct:
            {
                var tr = T();
                Ddl(tr, tr.CreateTable(ct.SchemaObjectName, ct.Definition));
                if (depth > 0 && ct.SchemaObjectName.BaseIdentifier.Value.StartsWith('#')) dropAtEnd.Add(ct.SchemaObjectName.BaseIdentifier.Value.ToLowerInvariant());
                break;
            }
            case AlterTableStatement at: { var tr = T(); var sql = tr.AlterTable(at); if (sql != null) Ddl(tr, sql); break; }
            case DropTableStatement dt:
            {
                var tr = T();
                // CASCADE: SQL Server lets a table referenced by a view be dropped (PostgreSQL drops the view with it)
                Ddl(tr, "DROP TABLE " + (dt.IsIfExists ? "IF EXISTS " : "") + string.Join(", ", dt.Objects.Select(o => tr.Table(o))) + " CASCADE");
                break;
            }
            case CreateViewStatement cv: { var tr = T(); Ddl(tr, tr.View(cv, false)); break; }
            case AlterViewStatement av: { var tr = T(); Ddl(tr, tr.View(av, true)); break; }
            case CreateOrAlterViewStatement cav: { var tr = T(); Ddl(tr, tr.View(cav, true)); break; }
            case DropViewStatement dv:
            { var tr = T(); Ddl(tr, "DROP VIEW " + (dv.IsIfExists ? "IF EXISTS " : "") + string.Join(", ", dv.Objects.Select(o => tr.Table(o)))); break; }
            case CreateIndexStatement ci: { var tr = T(); Ddl(tr, tr.CreateIndex(ci)); break; }
            case DropIndexStatement di: { var tr = T(); Ddl(tr, tr.DropIndex(di)); break; }
            case ProcedureStatementBody pb: StoreProc(pb); break;
            case FunctionStatementBody fb: { var tr = T(); Ddl(tr, tr.Function(fb)); break; }
            case DropProcedureStatement dp:
                foreach (var o in dp.Objects)
                {
                    var db = (o.DatabaseIdentifier?.Value ?? S.Db).ToLowerInvariant();
                    S.Exec($"DELETE FROM compat.procs WHERE db = {Translator.Str(db)} AND lower(name) = {Translator.Str(o.BaseIdentifier.Value.ToLowerInvariant())}", null, out _);
                }
                break;
            case CreateTypeTableStatement ctt:
                S.Exec($"INSERT INTO compat.tabletypes VALUES ({Translator.Str(S.Db.ToLowerInvariant())}, {Translator.Str(ctt.Name.BaseIdentifier.Value.ToLowerInvariant())}, {Translator.Str(Source(ctt))}) "
                    + "ON CONFLICT (db, name) DO UPDATE SET src = EXCLUDED.src", null, out _);
                break;
            case DropTypeStatement dty:
                S.Exec($"DELETE FROM compat.tabletypes WHERE db = {Translator.Str(S.Db.ToLowerInvariant())} AND name = {Translator.Str(dty.Name.BaseIdentifier.Value.ToLowerInvariant())}", null, out _);
                break;
            // CREATE DATABASE only makes a PostgreSQL schema of that name, so a database here has
            // none of the files, options or collation that SQL Server gives it.
            case CreateDatabaseStatement cd: S.EnsureSchema(cd.DatabaseName.Value.ToLowerInvariant()); break;
            case DropDatabaseStatement dd:
                foreach (var d in dd.Databases)
                {
                    var n = d.Value.ToLowerInvariant();
                    S.PgRaw($"DROP SCHEMA IF EXISTS {Translator.Q(n)} CASCADE; DELETE FROM compat.procs WHERE db = {Translator.Str(n)}");
                    Session.ForgetSchema(n);
                }
                Session.SchemaChanged();
                break;
            case CreateSchemaStatement cs: { var tr = T(); tr.PgSchema(null, cs.Name.Value); Ensure(tr); break; }
            case UseStatement use: S.UseDb(use.DatabaseName.Value, true); break;
            case DeclareVariableStatement dv: Declare(dv); break;
            case DeclareTableVariableStatement dtv: DeclareTable(dtv.Body.VariableName.Value, dtv.Body.Definition); break;
            case SetVariableStatement sv: SetVar(sv); break;
            case IfStatement ifs:
                if (Cond(ifs.Predicate)) return Run(ifs.ThenStatement);
                return ifs.ElseStatement != null ? Run(ifs.ElseStatement) : Flow.Normal;
            case WhileStatement ws:
                while (Cond(ws.Predicate))
                {
                    var f = Run(ws.Statement);
                    if (f == Flow.Break) break;
                    if (f == Flow.Return) return f;
                }
                break;
            case BeginEndBlockStatement be: return RunList(be.StatementList);
            case BreakStatement: return Flow.Break;
            case ContinueStatement: return Flow.Continue;
            case ReturnStatement rs:
                returnStatus = rs.Expression != null ? (int)(Eval(rs.Expression, SqlT.Int) ?? 0) : 0;
                return Flow.Return;
            case TryCatchStatement tc:
                try { return RunList(tc.TryStatements); }
                catch (Exception e) when (e is SqlError or PostgresException)
                {
                    caught = Session.Map(e);
                    return RunList(tc.CatchStatements);
                }
            case PrintStatement ps: S.SendInfo(Convert.ToString(Eval(ps.Expression, SqlT.NVarCharMax)) ?? ""); break;
            case RaiseErrorStatement re: RaiseError(re); break;
            case ThrowStatement th:
                if (th.ErrorNumber == null) throw caught ?? new SqlError("THROW without parameters must be inside a CATCH block.", 10704);
                throw new SqlError(Convert.ToString(Eval(th.Message, SqlT.NVarCharMax)), (int)Eval(th.ErrorNumber, SqlT.Int), 16);
            case ExecuteStatement ex: Execute(ex.ExecuteSpecification); break;
            case BeginTransactionStatement: S.BeginTran(); break;
            case CommitTransactionStatement: S.CommitTran(false); break;
            case RollbackTransactionStatement rb:
                if (rb.Name != null && S.TranCount > 0 && rb.Name.Value != null && !rb.Name.Value.Equals("tran", StringComparison.OrdinalIgnoreCase))
                    S.RollbackTo(rb.Name.Value);
                else S.RollbackTran();
                break;
            case SaveTransactionStatement sts: S.PgRaw($"SAVEPOINT {Translator.Q(sts.Name.Value.ToLowerInvariant())}"); break;
            case PredicateSetStatement pss:
                // Of the ON/OFF options only NOCOUNT and FMTONLY are kept. Others, such as
                // XACT_ABORT or ANSI_NULLS, are accepted with no effect, whereas SQL Server
                // applies them.
                if (pss.Options.HasFlag(SetOptions.NoCount)) S.NoCount = pss.IsOn;
                if (pss.Options.HasFlag(SetOptions.FmtOnly)) S.FmtOnly = pss.IsOn;
                break;
            case SetCommandStatement sc: SetCommand(sc); break;
            // Isolation level, IDENTITY_INSERT, STATISTICS and the other SET forms listed here are
            // accepted and ignored, whereas SQL Server applies each of them to the session.
            case SetTransactionIsolationLevelStatement or SetIdentityInsertStatement or SetStatisticsStatement or SetErrorLevelStatement or SetOffsetsStatement: break;
            case SetRowCountStatement src:
                // Only SET ROWCOUNT 0 is accepted, and it does nothing. Any other limit is
                // refused, whereas SQL Server would stop later statements after that many rows.
                if (src.NumberRows is IntegerLiteral { Value: "0" }) break;
                throw NS("SET ROWCOUNT n");
            case InsertBulkStatement ib:
            {
                var tr = T();
                var table = tr.Table(ib.To);
                Ensure(tr);
                S.PendingBulk = new BulkTarget { Table = table, Columns = ib.ColumnDefinitions.Select(c => c.Column.ColumnIdentifier.Value).ToList() };
                break;
            }
            default: throw NS(st.GetType().Name.Replace("Statement", " statement"));
        }
        return Flow.Normal;
    }

    void Ddl(Translator tr, string sql)
    {
        Ensure(tr);
        S.Exec(sql, null, out _);
        Session.SchemaChanged();
    }

    string Source(TSqlFragment f) => text.Substring(f.StartOffset, f.FragmentLength);

    // ---------------- SELECT ----------------

    void Select(SelectStatement sel)
    {
        var tr = T();
        var with = tr.With(sel.WithCtesAndXmlNamespaces);
        if (sel.QueryExpression is QuerySpecification spec && spec.SelectElements.Any(e => e is SelectSetVariable))
        {
            AssignSelect(sel, spec);
            return;
        }
        if (sel.Into != null)
        {
            var q = with + tr.Query(sel.QueryExpression);
            var name = sel.Into.BaseIdentifier.Value;
            bool temp = name.StartsWith('#');
            Do(tr, $"CREATE {(temp ? "TEMP " : "")}TABLE {tr.Table(sel.Into)} AS {q}");
            if (temp && depth > 0) dropAtEnd.Add(name.ToLowerInvariant());
            Session.SchemaChanged();
            return;
        }
        if (sel.ComputeClauses?.Count > 0) throw NS("COMPUTE clause");
        var sql = with + tr.Query(sel.QueryExpression);
        Do(tr, sql, Translator.ResultNames(sel.QueryExpression));
    }

    static bool UsesVars(TSqlFragment f, HashSet<string> names)
    {
        var v = new VarFinder(names);
        f.Accept(v);
        return v.Found;
    }

    sealed class VarFinder : TSqlFragmentVisitor
    {
        readonly HashSet<string> names; public bool Found;
        public VarFinder(HashSet<string> n) { names = n; }
        public override void Visit(VariableReference node) { if (names.Contains(node.Name)) Found = true; }
    }

    /// <summary>SELECT @a = …, @b = … [FROM …]: the last row's values are assigned; an expression that reads an
    /// assigned variable (running concatenation) is evaluated row by row.</summary>
    void AssignSelect(SelectStatement sel, QuerySpecification spec)
    {
        if (spec.SelectElements.Any(e => e is not SelectSetVariable))
            throw new SqlError("A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 141, 15);
        var sets = spec.SelectElements.Cast<SelectSetVariable>().ToList();
        var assigned = new HashSet<string>(sets.Select(s => s.Variable.Name), StringComparer.OrdinalIgnoreCase);
        var tr = T();
        string Assign(Translator t, SelectSetVariable s)
        {
            var v = GetVar(s.Variable.Name);
            var x = t.Expr(s.Expression);
            var op = s.AssignmentKind switch { AssignmentKind.Equals => null, AssignmentKind.AddEquals => "+", AssignmentKind.SubtractEquals => "-", AssignmentKind.MultiplyEquals => "*", AssignmentKind.DivideEquals => "/", _ => throw NS($"SELECT @v {s.AssignmentKind}") };
            if (op != null) x = $"({VarLiteral(s.Variable.Name)} {op} {x})";
            return t.Cast(x, v.Type, null);
        }
        bool rowByRow = spec.FromClause != null && sets.Any(s => s.AssignmentKind != AssignmentKind.Equals || UsesVars(s.Expression, assigned));
        if (!rowByRow)
        {
            var sql = tr.With(sel.WithCtesAndXmlNamespaces) + tr.Query(spec, sets.Select(s => Assign(tr, s)).ToList());
            var rs = Query(tr, sql);
            rowCount = rs.Rows.Count;
            if (rs.Rows.Count == 0) return;
            var last = rs.Rows[^1];
            for (int i = 0; i < sets.Count; i++) { var v = GetVar(sets[i].Variable.Name); v.Value = v.Type.Coerce(last[i]); }
            return;
        }
        // row by row: fetch the variable-free parts per row, then compute each assignment with them substituted
        var parts = new List<ScalarExpression>();
        void Collect(ScalarExpression e)
        {
            if (!UsesVars(e, assigned)) { if (e is not Literal) parts.Add(e); return; }
            switch (e)
            {
                case VariableReference: break;
                case BinaryExpression b: Collect(b.FirstExpression); Collect(b.SecondExpression); break;
                case ParenthesisExpression p: Collect(p.Expression); break;
                case FunctionCall f: foreach (var a in f.Parameters) Collect(a); break;
                case CoalesceExpression c: foreach (var a in c.Expressions) Collect(a); break;
                case CastCall c: Collect(c.Parameter); break;
                case ConvertCall c: Collect(c.Parameter); break;
                case LeftFunctionCall l: foreach (var a in l.Parameters) Collect(a); break;
                case RightFunctionCall r: foreach (var a in r.Parameters) Collect(a); break;
                case NullIfExpression n: Collect(n.FirstExpression); Collect(n.SecondExpression); break;
                default: throw NS($"SELECT @v = … with {e.GetType().Name} reading an assigned variable");
            }
        }
        foreach (var s in sets) Collect(s.Expression);
        var cols = parts.Count == 0 ? new List<string> { "1" } : parts.Select(p => tr.Expr(p)).ToList();
        var rows = Query(tr, tr.With(sel.WithCtesAndXmlNamespaces) + tr.Query(spec, cols));
        foreach (var row in rows.Rows)
        {
            var t2 = T();
            t2.Subst = new Dictionary<TSqlFragment, string>();
            for (int i = 0; i < parts.Count; i++) t2.Subst[parts[i]] = Translator.Literal(row[i], rows.Cols[i].Type);
            foreach (var s in sets)
            {
                var r = Query(t2, "SELECT " + Assign(t2, s));
                var v = GetVar(s.Variable.Name);
                v.Value = v.Type.Coerce(r.Rows[0][0]);
            }
        }
        rowCount = rows.Rows.Count;
    }

    void InsertExec(InsertStatement ins, ExecuteInsertSource eis)
    {
        var tr = T();
        var s = ins.InsertSpecification;
        var target = s.Target switch
        {
            NamedTableReference n => tr.Table(n.SchemaObject),
            VariableTableReference v => TableVar(v.Variable.Name),
            _ => throw NS("INSERT … EXEC into this target"),
        };
        var capture = new List<ResultSet>();
        var old = S.Capture; S.Capture = capture;
        try { Execute(eis.Execute); } finally { S.Capture = old; }
        var cols = s.Columns.Count > 0 ? " (" + string.Join(", ", s.Columns.Select(c => Translator.Id(c.MultiPartIdentifier.Identifiers[^1]))) + ")" : "";
        int total = 0;
        foreach (var rs in capture)
            for (int start = 0; start < rs.Rows.Count; start += 500)
            {
                var vals = rs.Rows.Skip(start).Take(500).Select(r => "(" + string.Join(", ", r.Select((v, i) => Translator.Literal(v, rs.Cols[i].Type, false))) + ")");
                Ensure(tr);
                total += S.Exec($"INSERT INTO {target}{cols} VALUES {string.Join(", ", vals)}", null, out _);
            }
        rowCount = total;
        S.SendCount(total);
    }

    // ---------------- variables ----------------

    void Declare(DeclareVariableStatement dv)
    {
        foreach (var d in dv.Declarations)
        {
            if (d.DataType is UserDataTypeReference u && TableType(u.Name.BaseIdentifier.Value) is { } def)
            { DeclareTable(d.VariableName.Value, def); continue; }
            var t = SqlT.From(d.DataType);
            vars[d.VariableName.Value] = new Var { Type = t };
            if (d.Value != null) vars[d.VariableName.Value].Value = Eval(d.Value, t);
        }
    }

    TableDefinition TableType(string name)
    {
        using var cmd = new NpgsqlCommand($"SELECT src FROM compat.tabletypes WHERE db = {Translator.Str(S.Db.ToLowerInvariant())} AND name = {Translator.Str(name.ToLowerInvariant())}", S.Pg);
        var src = cmd.ExecuteScalar() as string;
        if (src == null) return null;
        var st = Parse(src).Batches[0].Statements[0] as CreateTypeTableStatement;
        return st?.Definition;
    }

    void DeclareTable(string name, TableDefinition def)
    {
        var pgName = $"{name.ToLowerInvariant()}_{Interlocked.Increment(ref seq)}";
        var tr = T();
        Ddl(tr, tr.CreateTable(null, def, true, "pg_temp." + Translator.Q(pgName)));
        vars[name] = new Var { Table = pgName, Type = new SqlT("table") };
        dropAtEnd.Add(pgName);
    }

    void SetVar(SetVariableStatement sv)
    {
        if (sv.CursorDefinition != null) throw NS("cursor variables");
        if (sv.FunctionCallExists || sv.Identifier != null) throw NS("SET @v.method()");
        var v = GetVar(sv.Variable.Name);
        if (v.Table != null) throw NS("SET on a table variable");
        if (sv.AssignmentKind == AssignmentKind.Equals) { v.Value = Eval(sv.Expression, v.Type); return; }
        var op = sv.AssignmentKind switch { AssignmentKind.AddEquals => "+", AssignmentKind.SubtractEquals => "-", AssignmentKind.MultiplyEquals => "*", AssignmentKind.DivideEquals => "/", _ => throw NS($"SET @v {sv.AssignmentKind}") };
        var tr = T();
        var rs = Query(tr, "SELECT " + tr.Cast($"({VarLiteral(sv.Variable.Name)} {op} {tr.Expr(sv.Expression)})", v.Type, null));
        v.Value = v.Type.Coerce(rs.Rows[0][0]);
    }

    void SetCommand(SetCommandStatement sc)
    {
        foreach (var c in sc.Commands)
        {
            if (c is not GeneralSetCommand g) continue;
            var val = g.Parameter switch { StringLiteral s => s.Value, IdentifierLiteral i => i.Value, Literal l => l.Value, _ => "" };
            string style = null;
            // SET DATEFIRST and every SET other than DATEFORMAT and LANGUAGE pass through this
            // loop with no effect. For LANGUAGE, us_english or english gives MDY and any other
            // name gives DMY. In SQL Server, each language brings its own date format and first
            // day of the week.
            if (g.CommandType == GeneralSetCommandType.DateFormat)
                style = val.ToLowerInvariant() switch { "dmy" => "ISO, DMY", "mdy" => "ISO, MDY", "ymd" => "ISO, YMD", _ => throw NS($"SET DATEFORMAT {val}") };
            else if (g.CommandType == GeneralSetCommandType.Language)
                style = Regex.IsMatch(val, "^(us_english|english)$", RegexOptions.IgnoreCase) ? "ISO, MDY" : "ISO, DMY";
            if (style != null) { S.DateStyle = style; S.PgRaw($"SET DateStyle = {Translator.Str(style)}"); }
        }
    }

    void RaiseError(RaiseErrorStatement re)
    {
        var msg = Convert.ToString(Eval(re.FirstParameter, SqlT.NVarCharMax)) ?? "";
        var sev = Convert.ToInt32(Eval(re.SecondParameter, SqlT.Int) ?? 16);
        int k = 0;
        var args = re.OptionalParameters.Select(p => Eval(p, null)).ToList();
        // Each %-spec is replaced by the next argument, written as invariant text. Width,
        // precision and flags are matched but not applied, so %5d gives no padding here, unlike in
        // SQL Server.
        msg = Regex.Replace(msg, @"%[-+ 0#]*\d*(?:\.\d+)?[hl]?[sdiuxXo]", m => k < args.Count ? Convert.ToString(args[k++], System.Globalization.CultureInfo.InvariantCulture) : m.Value);
        // Severity above 16 is lowered to 16, whereas SQL Server keeps the given severity, up to
        // 25.
        if (sev > 10) throw new SqlError(msg, 50000, (byte)Math.Min(sev, 16));
        S.SendInfo(msg);
    }

    // ---------------- procedures ----------------

    void StoreProc(ProcedureStatementBody pb)
    {
        var name = pb.ProcedureReference.Name;
        var db = (name.DatabaseIdentifier?.Value ?? S.Db).ToLowerInvariant();
        var pname = name.BaseIdentifier.Value;
        var src = Source(pb);
        using var cmd = new NpgsqlCommand($"SELECT count(*) FROM compat.procs WHERE db = {Translator.Str(db)} AND lower(name) = {Translator.Str(pname.ToLowerInvariant())}", S.Pg);
        bool exists = Convert.ToInt64(cmd.ExecuteScalar()) > 0;
        if (pb is CreateProcedureStatement && exists) throw new SqlError($"There is already an object named '{pname}' in the database.", 2714);
        if (pb is AlterProcedureStatement && !exists) throw new SqlError($"Cannot alter '{pname}' because it does not exist.", 208);
        S.EnsureSchema(db);
        S.Exec(exists
            ? $"UPDATE compat.procs SET src = {Translator.Str(src)}, name = {Translator.Str(pname)}, modified = localtimestamp WHERE db = {Translator.Str(db)} AND lower(name) = {Translator.Str(pname.ToLowerInvariant())}"
            : $"INSERT INTO compat.procs(db, name, src) VALUES ({Translator.Str(db)}, {Translator.Str(pname)}, {Translator.Str(src)})", null, out _);
    }

    void Execute(ExecuteSpecification spec)
    {
        if (spec.LinkedServer != null) throw NS("EXEC … AT linked server");
        switch (spec.ExecutableEntity)
        {
            case ExecutableStringList sl:
            {
                var sql = string.Concat(sl.Strings.Select(s => Convert.ToString(Eval(s, SqlT.NVarCharMax))));
                new Interpreter(S, depth + 1).RunBatch(sql, null);
                break;
            }
            case ExecutableProcedureReference pr:
            {
                if (pr.ProcedureReference.ProcedureVariable != null) throw NS("EXEC @procedure_variable");
                var name = pr.ProcedureReference.ProcedureReference.Name;
                var args = new List<RpcParam>();
                var outVars = new Dictionary<RpcParam, string>();
                foreach (var p in pr.Parameters)
                {
                    if (p.ParameterValue is DefaultLiteral) continue;
                    var a = new RpcParam { Name = p.Variable?.Name ?? "", Output = p.IsOutput };
                    if (p.ParameterValue is IdentifierLiteral il) { a.Value = il.Value; a.Type = SqlT.NVarCharMax; }
                    else if (p.ParameterValue is VariableReference vr && vars.TryGetValue(vr.Name, out var v) && v.Table != null) { a.Value = v; a.Type = new SqlT("table"); }
                    else { a.Value = Eval(p.ParameterValue, null, out var t); a.Type = t; }
                    if (p.IsOutput && p.ParameterValue is VariableReference ov) { outVars[a] = ov.Name; a.Type = GetVar(ov.Name).Type; }
                    args.Add(a);
                }
                var outputs = new List<RpcParam>();
                bool wasInProc = S.InProc;
                int status;
                try { status = ExecProc(name.DatabaseIdentifier?.Value, name.BaseIdentifier.Value, args, outputs); }
                finally { S.InProc = wasInProc; }
                foreach (var o in outputs) if (outVars.TryGetValue(o, out var vn)) { var v = GetVar(vn); v.Value = v.Type.Coerce(o.Value); }
                if (spec.Variable != null) GetVar(spec.Variable.Name).Value = status;
                break;
            }
            default: throw NS("this form of EXEC");
        }
    }

    /// <summary>Runs a stored procedure (user procedures from compat.procs, or the few system ones the code uses).</summary>
    int ExecProc(string db, string name, List<RpcParam> args, List<RpcParam> outputs)
    {
        switch (name.ToLowerInvariant())
        {
            case "sp_executesql": return ExecuteSql(args, outputs);
            case "sp_columns": SpColumns(args); return 0;
            case "sp_tablecollations_100": case "sp_tablecollations_90": case "sp_tablecollations": SpTableCollations(args); return 0;
            // The extended-property procedures return 0 without storing or removing anything.
            // sp_reset_connection returns 0 without resetting the session as SQL Server does for a
            // pooled connection.
            case "sp_addextendedproperty": case "sp_updateextendedproperty": case "sp_dropextendedproperty": case "sp_reset_connection": return 0;
        }
        db = (string.IsNullOrEmpty(db) ? S.Db : db).ToLowerInvariant();
        string src;
        using (var cmd = new NpgsqlCommand($"SELECT src FROM compat.procs WHERE db = {Translator.Str(db)} AND lower(name) = {Translator.Str(name.ToLowerInvariant())}", S.Pg))
            src = cmd.ExecuteScalar() as string;
        if (src == null) throw new SqlError($"Could not find stored procedure '{name}'.", 2812);
        var body = Parse(src).Batches[0].Statements[0] as ProcedureStatementBody ?? throw new SqlError($"Stored procedure '{name}' is not readable.", 2812);
        var child = new Interpreter(S, depth + 1) { text = src };
        var outMap = new List<(RpcParam arg, string var)>();
        for (int i = 0; i < body.Parameters.Count; i++)
        {
            var pp = body.Parameters[i];
            var pname = pp.VariableName.Value;
            // An argument whose name matches no parameter is simply left unused, whereas SQL
            // Server rejects the call with error 8145 naming it.
            var arg = args.FirstOrDefault(a => Norm(a.Name) == Norm(pname)) ?? (i < args.Count && args[i].Name == "" ? args[i] : null);
            if (pp.DataType is UserDataTypeReference u && !IsBuiltinName(u.Name.BaseIdentifier.Value))
            {
                child.BindTable(pname, u.Name.BaseIdentifier.Value, arg);
                continue;
            }
            var t = SqlT.From(pp.DataType);
            object val;
            if (arg != null) val = Bind(t, arg.Value is Var ? null : arg.Value);
            else if (pp.Value != null) val = Eval(pp.Value, t);
            else throw new SqlError($"Procedure or function '{name}' expects parameter '{pname}', which was not supplied.", 201);
            child.vars[pname] = new Var { Type = t, Value = val };
            // An argument marked OUTPUT for a parameter that is not declared OUTPUT is passed by
            // value with no error, whereas SQL Server rejects the call with error 8162.
            if (arg != null && arg.Output && pp.Modifier == ParameterModifier.Output) outMap.Add((arg, pname));
        }
        var oldDb = S.Db;
        if (!db.Equals(S.Db, StringComparison.OrdinalIgnoreCase)) S.UseDb(db, false);
        S.InProc = true;
        try
        {
            foreach (var st in body.StatementList.Statements)
                if (child.Run(st) == Flow.Return) break;
        }
        finally
        {
            child.Cleanup();
            if (!oldDb.Equals(S.Db, StringComparison.OrdinalIgnoreCase)) S.UseDb(oldDb, false);
        }
        foreach (var (arg, v) in outMap) { arg.Value = arg.Type.Coerce(child.vars[v].Value); outputs.Add(arg); }
        return child.returnStatus;
    }

    static string Norm(string n) => n.TrimStart('@').ToLowerInvariant();
    static bool IsBuiltinName(string n) { try { SqlT.Make(n.ToLowerInvariant(), null, null); return true; } catch { return false; } }

    /// <summary>A table-valued parameter: a temp table filled from the TVP rows (or from a caller's table variable).</summary>
    void BindTable(string pname, string typeName, RpcParam arg)
    {
        var def = TableType(typeName);
        var pgName = $"{pname.ToLowerInvariant()}_{Interlocked.Increment(ref seq)}";
        var full = "pg_temp." + Translator.Q(pgName);
        var tr = T();
        List<string> colNames;
        if (def != null)
        {
            Ddl(tr, tr.CreateTable(null, def, true, full));
            colNames = def.ColumnDefinitions.Select(c => c.ColumnIdentifier.Value).ToList();
        }
        else if (arg?.Info?.TvpCols != null)
        {
            colNames = arg.Info.TvpCols.Select((c, i) => string.IsNullOrEmpty(c.name) ? $"column{i + 1}" : c.name).ToList();
            var defs = arg.Info.TvpCols.Select((c, i) => $"{Translator.Q(colNames[i].ToLowerInvariant())} {TdsReader.SqlTypeOf(c.type).Pg}");
            Ddl(tr, $"CREATE TEMP TABLE {full} ({string.Join(", ", defs)})");
        }
        else throw new SqlError($"Table type '{typeName}' is not known to the SQL Server stand-in (CREATE TYPE … AS TABLE first).", 2715);
        vars[pname] = new Var { Table = pgName, Type = new SqlT("table") };
        dropAtEnd.Add(pgName);
        if (arg?.Value is List<object[]> rows && rows.Count > 0)
        {
            var types = arg.Info.TvpCols.Select(c => TdsReader.SqlTypeOf(c.type)).ToList();
            var cl = string.Join(", ", colNames.Take(types.Count).Select(c => Translator.Q(c.ToLowerInvariant())));
            for (int start = 0; start < rows.Count; start += 500)
                S.Exec($"INSERT INTO {full} ({cl}) VALUES " + string.Join(", ", rows.Skip(start).Take(500).Select(r => "(" + string.Join(", ", r.Select((v, i) => Translator.Literal(v, types[i], false))) + ")")), null, out _);
        }
        else if (arg?.Value is Var src && src.Table != null)
            S.Exec($"INSERT INTO {full} SELECT * FROM pg_temp.{Translator.Q(src.Table)}", null, out _);
    }

    // ---------------- system procedures ----------------

    (string schemaCond, string name) ResolveTableArg(string arg)
    {
        var parts = arg.Split('.').Select(p => p.Trim().Trim('[', ']', '"')).ToArray();
        var name = parts[^1].ToLowerInvariant();
        if (name.StartsWith('#')) return ("c.relnamespace = pg_my_temp_schema()", name);
        var db = parts.Length >= 3 && parts[^3] != "" ? parts[^3] : S.Db;
        return ($"n.nspname = {Translator.Str(db.ToLowerInvariant())}", name);
    }

    ResultSet TableColumns(string arg)
    {
        var (cond, name) = ResolveTableArg(arg);
        var sql = "SELECT compat.origname(c.oid, a.attnum, a.attname), compat.sqltype(c.oid, a.attnum, a.atttypid, a.atttypmod), NOT a.attnotnull, a.attnum::integer, "
            + "pg_get_expr(d.adbin, d.adrelid), compat.objname(c.oid, c.relname) FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace "
            + $"LEFT JOIN pg_attrdef d ON d.adrelid = a.attrelid AND d.adnum = a.attnum WHERE {cond} AND c.relname = {Translator.Str(name)} AND a.attnum > 0 AND NOT a.attisdropped ORDER BY a.attnum";
        S.Exec(sql, null, out var rs);
        return rs;
    }

    void SpTableCollations(List<RpcParam> args)
    {
        var cols = TableColumns(Convert.ToString(args.FirstOrDefault()?.Value) ?? "");
        var rs = new ResultSet();
        rs.Cols.Add(new Col("colid", SqlT.Int)); rs.Cols.Add(new Col("name", new SqlT("nvarchar", 128)));
        rs.Cols.Add(new Col("tds_collation", new SqlT("varbinary", 5))); rs.Cols.Add(new Col("collation", new SqlT("nvarchar", 128)));
        // tds_collation and collation are NULL for every column, whereas SQL Server's
        // sp_tablecollations reports each column's collation.
        foreach (var r in cols.Rows) rs.Rows.Add(new object[] { r[3], r[0], null, null });
        S.SendResult(rs);
    }

    void SpColumns(List<RpcParam> args)
    {
        var cols = TableColumns(Convert.ToString(args.FirstOrDefault()?.Value) ?? "");
        var rs = new ResultSet();
        foreach (var (n, t) in new[] { ("TABLE_QUALIFIER", "nvarchar(128)"), ("TABLE_OWNER", "nvarchar(128)"), ("TABLE_NAME", "nvarchar(128)"), ("COLUMN_NAME", "nvarchar(128)"),
            ("DATA_TYPE", "smallint"), ("TYPE_NAME", "nvarchar(128)"), ("PRECISION", "int"), ("LENGTH", "int"), ("SCALE", "smallint"), ("RADIX", "smallint"),
            ("NULLABLE", "smallint"), ("REMARKS", "nvarchar(254)"), ("COLUMN_DEF", "nvarchar(4000)"), ("SQL_DATA_TYPE", "smallint"), ("SQL_DATETIME_SUB", "smallint"),
            ("CHAR_OCTET_LENGTH", "int"), ("ORDINAL_POSITION", "int"), ("IS_NULLABLE", "nvarchar(254)"), ("SS_DATA_TYPE", "tinyint") })
            rs.Cols.Add(new Col(n, SqlT.Parse(t)));
        foreach (var r in cols.Rows)
        {
            var t = SqlT.Parse((string)r[1]);
            short odbc = t.Kind switch
            {
                "int" => 4, "bigint" => -5, "smallint" => 5, "tinyint" => -6, "bit" => -7, "decimal" or "money" or "smallmoney" => 3, "float" => 6, "real" => 7,
                "datetime" or "smalldatetime" or "datetime2" => 11, "date" => 9, "time" => -154, "nvarchar" => -9, "varchar" => 12, "char" => 1, "nchar" => -8,
                "text" => -1, "ntext" => -10, "uniqueidentifier" => -11, "xml" => -152, _ => -3,
            };
            int prec = t.Kind switch { "int" => 10, "bigint" => 19, "smallint" => 5, "tinyint" => 3, "bit" => 1, "decimal" => t.Prec, "money" => 19, "float" => 15, "real" => 7, "datetime" => 23, "date" => 10, _ => t.Len < 0 ? int.MaxValue : t.Len };
            int len = t.Kind switch { "int" => 4, "bigint" => 8, "smallint" => 2, "tinyint" => 1, "bit" => 1, "decimal" => t.Prec + 2, "float" => 8, "real" => 4, "datetime" => 16, "uniqueidentifier" => 16, _ => t.Len < 0 ? int.MaxValue : t.Kind.StartsWith('n') ? t.Len * 2 : t.Len };
            bool nullable = (bool)r[2];
            // TABLE_OWNER is always dbo, SQL_DATETIME_SUB is always NULL and SS_DATA_TYPE always
            // 0, whatever the table. SQL Server's sp_columns fills these from the table's schema
            // and the column's type.
            rs.Rows.Add(new object[] { S.Db, "dbo", r[5], r[0], odbc, t.Kind, prec, len, (short)(t.Kind == "decimal" ? t.Scale : 0), (short)10, (short)(nullable ? 1 : 0), null, r[4],
                odbc, null, t.IsString ? len : null, r[3], nullable ? "YES" : "NO", (short)0 });
        }
        S.SendResult(rs);
    }
}
