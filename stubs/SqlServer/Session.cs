// SQL Server stand-in for AuditaNETCore's tests and example.
// Session.cs: one client connection: TDS message loop (PRELOGIN, LOGIN7, SQL batch, RPC, transactions, bulk load,
// attention), the PostgreSQL connection behind it, and turning PostgreSQL results into TDS result sets.
// Sessions start as on a Spanish-language server (dmy: '15-01-2019' is January 15; year-first strings stay ISO).
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Npgsql;

namespace SqlServerStandIn;

public sealed class Session
{
    public static string PgConnString;
    static readonly ConcurrentDictionary<string, bool> KnownSchemas = new();
    static readonly ConcurrentDictionary<(uint, short), (string name, SqlT type, bool identity, bool nullable)> ColumnCache = new();
    static int nextSpid = 51;

    readonly NetworkStream net;
    public NpgsqlConnection Pg;
    public string Db = "master";
    string loginDb = "master";
    public bool NoCount, FmtOnly;
    public int TranCount;
    public int PacketSize = 4096;
    uint tdsVersion = 0x74000004;
    readonly int spid = Interlocked.Increment(ref nextSpid);
    long txId;
    public TdsWriter Out = new();
    public bool InProc;                     // inside an RPC / procedure: DONEINPROC instead of DONE
    public BulkTarget PendingBulk;
    public const string ServerDateStyle = "ISO, DMY";   // the server's language: Español
    public string DateStyle = ServerDateStyle;
    readonly List<string> tranSchemas = new();          // created in the open transaction: known to all once it commits

    public sealed class BulkTarget { public string Table; public List<string> Columns; }

    public Session(TcpClient c) { net = c.GetStream(); c.NoDelay = true; }

    // ---------------- message loop ----------------

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, body) = ReadMessage();
                if (body == null) break;
                // Status bits 0x08 and 0x10 are treated alike, so an open transaction is rolled
                // back even when only 0x10 is set. In SQL Server, 0x10 resets the connection but
                // keeps the transaction.
                if ((status & 0x18) != 0 && Pg != null) ResetConnection();
                Out = new TdsWriter();
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(body); break;
                    case 0x01: Batch(body); break;
                    case 0x03: Rpc(body); break;
                    case 0x0E: TransactionManager(body); break;
                    case 0x07: BulkLoad(body); break;
                    // Each message is handled to the end before the next one is read, so the
                    // request before an attention has already run and been answered. This only
                    // acknowledges the attention, whereas SQL Server stops the request that is
                    // still running.
                    case 0x06: Out.Done(0xFD, TdsWriter.DoneAttn, 0, 0); break;
                    default: throw new IOException($"unexpected TDS packet type {type}");
                }
                Send(Out, 0x04);
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine($"session {spid}: {e}"); }
        finally { try { Pg?.Dispose(); } catch { } try { net.Dispose(); } catch { } }
    }

    (byte type, byte status, byte[] body) ReadMessage()
    {
        var ms = new MemoryStream(); byte type = 0, status0 = 0; bool first = true;
        var hdr = new byte[8];
        while (true)
        {
            if (!ReadExact(hdr, 8)) return (0, 0, null);
            int len = hdr[2] << 8 | hdr[3];
            var data = new byte[len - 8];
            if (!ReadExact(data, data.Length)) return (0, 0, null);
            if (first) { type = hdr[0]; status0 = hdr[1]; first = false; }
            ms.Write(data);
            if ((hdr[1] & 0x01) != 0) break;
        }
        return (type, status0, ms.ToArray());
    }

    bool ReadExact(byte[] b, int n)
    {
        int off = 0;
        while (off < n) { int r = net.Read(b, off, n - off); if (r <= 0) return false; off += r; }
        return true;
    }

    void Send(TdsWriter w, byte type)
    {
        var data = w.Ms.ToArray();
        int max = PacketSize - 8, off = 0; byte id = 1;
        do
        {
            int n = Math.Min(max, data.Length - off);
            var pkt = new byte[n + 8];
            pkt[0] = type; pkt[1] = (byte)(off + n >= data.Length ? 1 : 0);
            pkt[2] = (byte)((n + 8) >> 8); pkt[3] = (byte)(n + 8); pkt[4] = (byte)(spid >> 8); pkt[5] = (byte)spid; pkt[6] = id++;
            Array.Copy(data, off, pkt, 8, n);
            net.Write(pkt);
            off += n;
        } while (off < data.Length);
    }

    /// <summary>
    /// The client's PRELOGIN body is never read, so this reply is the same whatever the client asks
    /// for, whereas SQL Server answers according to the client's encryption request.
    /// </summary>
    void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
        var opts = new (byte tok, byte[] data)[] {
            (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }) };
        int off = opts.Length * 5 + 1;
        foreach (var (tok, data) in opts) { Out.U8(tok); Out.U8(off >> 8); Out.U8(off & 0xff); Out.U8(data.Length >> 8); Out.U8(data.Length & 0xff); off += data.Length; }
        Out.U8(0xFF);
        foreach (var (_, data) in opts) Out.Bytes(data);
    }

    void Login(byte[] b)
    {
        var r = new TdsReader(b, 4);
        var clientVersion = r.U32();
        tdsVersion = (clientVersion >> 24) switch { >= 0x74 => 0x74000004, 0x73 => 0x730B0003, _ => 0x72090002 };
        int pkt = r.I32();
        string Field(int at) { var fr = new TdsReader(b, at); int off = fr.U16(), len = fr.U16(); return len == 0 ? "" : Encoding.Unicode.GetString(b, off, len * 2); }
        // Only the database name is taken from LOGIN7. User name, password and requested language
        // are never read, so every login succeeds and the language is always reported as Español.
        // SQL Server checks credentials and rejects a database that does not exist, while UseDb
        // here creates a schema for any name.
        var db = Field(68);
        if (!string.IsNullOrEmpty(db)) loginDb = db;
        PacketSize = pkt is >= 512 and <= 32767 ? pkt : 4096;
        Pg = new NpgsqlConnection(PgConnString);
        Pg.Open();
        Db = loginDb;
        Setup();
        UseDb(loginDb, false);
        Out.EnvChange(1, loginDb, "master");
        Out.EnvChangeBin(7, TdsWriter.Collation, Array.Empty<byte>());
        Out.EnvChange(2, "Español", "");
        Out.LoginAck(tdsVersion);
        Out.EnvChange(4, PacketSize.ToString(), "4096");
        Out.Done(0xFD, 0, 0, 0);
    }

    void Setup()
    {
        var tz = TimeZoneInfo.Local.Id;
        PgRaw($"SET search_path = compat, pg_catalog; SET DateStyle = {Translator.Str(DateStyle)}" + (tz.Contains('/') || tz == "UTC" ? $"; SET TimeZone = {Translator.Str(tz)}" : ""));
    }

    void ResetConnection()
    {
        try { if (TranCount > 0) PgRaw("ROLLBACK"); } catch { }
        TranCount = 0; NoCount = false; FmtOnly = false; PendingBulk = null; tranSchemas.Clear();
        try { PgRaw("DISCARD TEMP"); } catch { }
        DateStyle = ServerDateStyle;
        Setup();
        UseDb(loginDb, false);
        Out.EnvChange(18, "", "");
    }

    /// <summary>Switches the current catalogue (creating its schema on first use).</summary>
    public void UseDb(string db, bool notify)
    {
        var old = Db;
        Db = db;
        EnsureSchema(db.ToLowerInvariant());
        PgRaw($"SET auditanet.db = {Translator.Str(db.ToLowerInvariant())}; SET auditanet.dbname = {Translator.Str(db)}");
        if (notify) Out.EnvChange(1, db, old);
    }

    public void EnsureSchema(string schema)
    {
        if (KnownSchemas.ContainsKey(schema) || tranSchemas.Contains(schema)) return;
        try { PgRaw($"CREATE SCHEMA IF NOT EXISTS {Translator.Q(schema)}"); }
        catch (PostgresException e) when (e.SqlState == "23505" || e.SqlState == "42P06") { }
        if (TranCount > 0) tranSchemas.Add(schema); else KnownSchemas[schema] = true;
    }

    public static void ForgetSchema(string schema) => KnownSchemas.TryRemove(schema, out _);
    public static void SchemaChanged() => ColumnCache.Clear();

    // ---------------- requests ----------------

    void Batch(byte[] b)
    {
        var r = new TdsReader(b);
        // A batch without ALL_HEADERS is also accepted. Headers are skipped only when the first 4
        // bytes read as a plausible header length, whereas SQL Server requires the headers from
        // TDS 7.2 on.
        if (b.Length >= 4 && BitConverter.ToInt32(b, 0) is > 4 and < 1024) r.SkipAllHeaders();
        var sql = Encoding.Unicode.GetString(b, r.Pos, b.Length - r.Pos);
        InProc = false;
        bool ok = Guard(() => new Interpreter(this).RunBatch(sql, null));
        if (!ok) Console.Error.WriteLine($"session {spid}: failed batch: {sql}");
        Out.Done(0xFD, ok ? 0 : TdsWriter.DoneError, 0, 0);
    }

    /// <summary>Runs work, turning errors into ERROR tokens; false if it failed.</summary>
    public bool Guard(Action work)
    {
        try { work(); return true; }
        catch (Exception e) { Error(e); return false; }
    }

    public void Error(Exception e)
    {
        var err = Map(e);
        Out.Message(true, err.Number, 1, err.Class, err.Message);
        Console.Error.WriteLine($"session {spid}: " + (e is SqlError or PostgresException ? err.Message : e.ToString()));
    }

    public static SqlError Map(Exception e)
    {
        if (e is SqlError s) return s;
        if (e is PostgresException p)
        {
            string M(string rx) { var m = System.Text.RegularExpressions.Regex.Match(p.MessageText, rx); return m.Success ? m.Groups[1].Value : "?"; }
            return p.SqlState switch
            {
                "42P01" => new SqlError($"Invalid object name '{M("relation \"(?:[^\"]*\\.)?([^\"]+)\"")}'.", 208),
                "42703" => new SqlError($"Invalid column name '{M("column \"?(?:[^\" ]*\\.)?([^\" ]+)\"? (?:of relation \"[^\"]*\" )?does not exist")}'.", 207),
                "23505" => new SqlError($"Violation of PRIMARY KEY or UNIQUE KEY constraint '{p.ConstraintName}'. Cannot insert duplicate key in object '{p.TableName}'. ({p.Detail})", 2627, 14),
                "23502" => new SqlError($"Cannot insert the value NULL into column '{p.ColumnName}', table '{p.TableName}'; column does not allow nulls.", 515),
                "23503" => new SqlError($"The statement conflicted with the FOREIGN KEY constraint \"{p.ConstraintName}\". ({p.MessageText})", 547),
                "42P07" => new SqlError($"There is already an object named '{M("relation \"([^\"]+)\"")}' in the database.", 2714),
                "22012" => new SqlError("Divide by zero error encountered.", 8134),
                "22001" => new SqlError("String or binary data would be truncated.", 8152),
                "22003" => new SqlError($"Arithmetic overflow error. ({p.MessageText})", 8115),
                "22P02" or "22007" or "22008" => new SqlError($"Conversion failed: {p.MessageText}", 245),
                _ => new SqlError($"{p.MessageText} [PostgreSQL {p.SqlState}]", 50000),
            };
        }
        if (e is NpgsqlException ne) return new SqlError("PostgreSQL: " + ne.Message, 50000, 20);
        return new SqlError("SQL Server stand-in internal error: " + e.Message, 50000);
    }

    static readonly string[] ProcIdNames = { null, "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute", "sp_cursorprepexec",
        "sp_cursorunprepare", "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose", "sp_executesql", "sp_prepare", "sp_execute",
        "sp_prepexec", "sp_prepexecrpc", "sp_unprepare" };

    public sealed class RpcParam { public string Name; public object Value; public SqlT Type; public bool Output; public TdsTypeInfo Info; }

    void Rpc(byte[] b)
    {
        var r = new TdsReader(b);
        r.SkipAllHeaders();
        while (!r.Eof)
        {
            string proc;
            int nameLen = r.U16();
            if (nameLen == 0xFFFF) { int id = r.U16(); proc = id < ProcIdNames.Length ? ProcIdNames[id] : $"proc#{id}"; }
            else proc = r.UStr(nameLen);
            r.U16(); // option flags
            var ps = new List<RpcParam>();
            bool ok = true;
            try
            {
                while (!r.Eof)
                {
                    byte peek = r.U8(); r.Pos--;
                    if (peek is 0x80 or 0xFF or 0xFE) break;
                    var p = new RpcParam { Name = r.BVarChar() };
                    var flags = r.U8();
                    p.Output = (flags & 1) != 0;
                    p.Info = r.TypeInfo();
                    p.Value = r.Value(p.Info);
                    p.Type = p.Info.Type == 0xF3 ? new SqlT("table") : TdsReader.SqlTypeOf(p.Info);
                    ps.Add(p);
                }
            }
            catch (Exception e) { Error(e); ok = false; r.Pos = b.Length; }
            InProc = true;
            var outputs = new List<RpcParam>();
            int status = 0;
            if (ok) ok = Guard(() => status = new Interpreter(this).RunRpc(proc, ps, outputs));
            if (!ok) Console.Error.WriteLine($"session {spid}: failed {proc}: {(ps.Count > 0 ? ps[0].Value : "")}");
            InProc = false;
            Out.ReturnStatus(status);
            for (int i = 0; i < outputs.Count; i++)
            {
                var p = outputs[i];
                Out.U8(0xAC); Out.U16(ps.IndexOf(p)); Out.BVarChar(p.Name); Out.U8(1); Out.U32(0); Out.U16(0x09);
                Out.TypeInfo(p.Type); Out.Value(p.Type, p.Value);
            }
            bool more = !r.Eof;
            if (more) r.U8();
            Out.Done(0xFE, (ok ? 0 : TdsWriter.DoneError) | (more ? TdsWriter.DoneMore : 0), 0, 0);
        }
    }

    void TransactionManager(byte[] b)
    {
        var r = new TdsReader(b);
        r.SkipAllHeaders();
        int req = r.U16();
        bool ok = Guard(() =>
        {
            switch (req)
            {
                // The isolation-level byte is skipped and the transaction name is not read, so
                // every transaction runs at PostgreSQL's default level. SQL Server applies the
                // requested isolation level.
                case 5: r.U8(); BeginTran(); break;
                case 7: { r.BVarChar(); bool begin = !r.Eof && r.U8() != 0; CommitTran(true); if (begin) BeginTran(); break; }
                case 8:
                {
                    var name = r.BVarChar(); bool begin = !r.Eof && r.U8() != 0;
                    if (!string.IsNullOrEmpty(name)) RollbackTo(name);
                    else { RollbackTran(); if (begin) BeginTran(); }
                    break;
                }
                case 9: PgRaw($"SAVEPOINT {Translator.Q(r.BVarChar().ToLowerInvariant())}"); break;
                default: throw SqlError.NotSupported($"transaction manager request {req}");
            }
        });
        Out.Done(0xFD, ok ? 0 : TdsWriter.DoneError, 0, 0);
    }

    byte[] TxDescriptor() => BitConverter.GetBytes(txId);

    public void BeginTran()
    {
        if (TranCount++ > 0) return;
        PgRaw("BEGIN");
        txId++;
        Out.EnvChangeBin(8, TxDescriptor(), Array.Empty<byte>());
    }

    public void CommitTran(bool all)
    {
        if (TranCount == 0) throw new SqlError("The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.", 3902);
        TranCount = all ? 0 : TranCount - 1;
        if (TranCount > 0) return;
        PgRaw("COMMIT");
        foreach (var s in tranSchemas) KnownSchemas[s] = true;
        tranSchemas.Clear();
        Out.EnvChangeBin(9, Array.Empty<byte>(), TxDescriptor());
    }

    public void RollbackTran()
    {
        if (TranCount == 0) throw new SqlError("The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.", 3903);
        TranCount = 0;
        tranSchemas.Clear();
        PgRaw("ROLLBACK");
        Out.EnvChangeBin(10, Array.Empty<byte>(), TxDescriptor());
    }

    /// <summary>ROLLBACK TRANSACTION to a savepoint; the schemas created in the transaction are looked for again.</summary>
    public void RollbackTo(string savepoint)
    {
        PgRaw($"ROLLBACK TO SAVEPOINT {Translator.Q(savepoint.ToLowerInvariant())}");
        tranSchemas.Clear();
    }

    void BulkLoad(byte[] b)
    {
        var target = PendingBulk;
        PendingBulk = null;
        long count = 0;
        bool ok = Guard(() =>
        {
            if (target == null) throw new SqlError("Bulk load data was sent without an INSERT BULK statement.", 4804);
            var r = new TdsReader(b);
            if (r.U8() != 0x81) throw new SqlError("bulk load: COLMETADATA expected", 4804);
            int n = r.U16();
            var cols = new List<(string name, TdsTypeInfo info)>();
            for (int i = 0; i < n; i++)
            {
                r.U32(); r.U16();
                var ti = r.TypeInfo();
                if (ti.Type is 0x22 or 0x23 or 0x63) { int parts = r.U8(); for (int k = 0; k < parts; k++) r.UsVarChar(); }
                cols.Add((r.BVarChar(), ti));
            }
            var rows = new List<object[]>();
            while (!r.Eof)
            {
                byte tok = r.U8();
                if (tok == 0xD1) { var row = new object[n]; for (int i = 0; i < n; i++) row[i] = r.Value(cols[i].info); rows.Add(row); }
                else if (tok == 0xD2)
                {
                    var bitmap = r.Bytes((n + 7) / 8); var row = new object[n];
                    for (int i = 0; i < n; i++) row[i] = (bitmap[i / 8] & (1 << (i % 8))) != 0 ? null : r.Value(cols[i].info);
                    rows.Add(row);
                }
                else if (tok is 0xFD or 0xFE or 0xFF) break;
                else { File.WriteAllBytes("/tmp/bulk.bin", b); throw new SqlError($"bulk load: token 0x{tok:X2} at {r.Pos} not understood", 4804); }
            }
            var names = cols.Select(c => c.name).ToList();
            if (names.Any(string.IsNullOrEmpty)) names = target.Columns;
            var colList = string.Join(", ", names.Select(x => Translator.Q(x.ToLowerInvariant())));
            var types = cols.Select(c => TdsReader.SqlTypeOf(c.info)).ToList();
            for (int start = 0; start < rows.Count; start += 500)
            {
                var sb = new StringBuilder($"INSERT INTO {target.Table} ({colList}) VALUES ");
                for (int i = start; i < Math.Min(rows.Count, start + 500); i++)
                {
                    if (i > start) sb.Append(", ");
                    sb.Append('(').Append(string.Join(", ", rows[i].Select((v, k) => Translator.Literal(v, types[k], false)))).Append(')');
                }
                count += Exec(sb.ToString(), null, out _);
            }
        });
        Out.Done(0xFD, ok ? TdsWriter.DoneCount : TdsWriter.DoneError, 0xC3, count);
    }

    // ---------------- PostgreSQL ----------------

    public void PgRaw(string sql)
    {
        using var cmd = new NpgsqlCommand(sql, Pg) { CommandTimeout = 0 };
        cmd.ExecuteNonQuery();
    }

    /// <summary>Runs one translated statement; inside a transaction a savepoint keeps the transaction usable after an error.
    /// Returns rows affected; result is set if the statement returns rows.</summary>
    public int Exec(string sql, List<string> names, out ResultSet result)
    {
        result = null;
        bool sp = TranCount > 0;
        if (sp) PgRaw("SAVEPOINT \"__stmt\"");
        try
        {
            using var cmd = new NpgsqlCommand(sql, Pg) { CommandTimeout = 0 };
            int affected;
            Raw raw = null;
            using (var rd = cmd.ExecuteReader())
            {
                do
                {
                    if (rd.FieldCount > 0) raw = Read(rd);
                } while (rd.NextResult());
                affected = rd.RecordsAffected;
            }
            if (raw != null) result = Shape(raw, names);
            if (sp) PgRaw("RELEASE SAVEPOINT \"__stmt\"");
            return affected;
        }
        catch (PostgresException e)
        {
            Console.Error.WriteLine($"session {spid}: {e.MessageText} [{e.SqlState}] in: {sql}");
            if (sp) try { PgRaw("ROLLBACK TO SAVEPOINT \"__stmt\""); } catch { }
            throw;
        }
    }

    public sealed class ResultSet { public List<Col> Cols = new(); public List<object[]> Rows = new(); public uint[] TableOids; }

    const BindingFlags AnyInstance = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    static readonly FieldInfo RowDescField = typeof(NpgsqlDataReader).GetField("RowDescription", BindingFlags.NonPublic | BindingFlags.Instance);

    sealed class Raw { public string[] Names, PgTypes; public uint[] Oids; public short[] Attnums; public int[] Typmods; public List<object[]> Rows = new(); }

    static Raw Read(NpgsqlDataReader rd)
    {
        int n = rd.FieldCount;
        var raw = new Raw { Names = new string[n], PgTypes = new string[n], Oids = new uint[n], Attnums = new short[n], Typmods = new int[n] };
        try
        {
            var desc = RowDescField?.GetValue(rd);
            var item = desc?.GetType().GetProperty("Item", AnyInstance, null, null, new[] { typeof(int) }, null);
            for (int i = 0; i < n && item != null; i++)
            {
                var fd = item.GetValue(desc, new object[] { i });
                var ft = fd.GetType();
                raw.Oids[i] = (uint)ft.GetProperty("TableOID", AnyInstance).GetValue(fd);
                raw.Attnums[i] = (short)ft.GetProperty("ColumnAttributeNumber", AnyInstance).GetValue(fd);
                raw.Typmods[i] = (int)ft.GetProperty("TypeModifier", AnyInstance).GetValue(fd);
            }
        }
        catch (Exception e) { Console.Error.WriteLine("row description not readable: " + e.Message); }
        for (int i = 0; i < n; i++) { raw.Names[i] = rd.GetName(i); raw.PgTypes[i] = rd.GetPostgresType(i).Name; }
        while (rd.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++) row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
            raw.Rows.Add(row);
        }
        return raw;
    }

    /// <summary>Column names and SQL Server types of a PostgreSQL result (catalogue names/types for table columns).</summary>
    ResultSet Shape(Raw raw, List<string> names)
    {
        var rs = new ResultSet { Rows = raw.Rows, TableOids = raw.Oids };
        int n = raw.Names.Length;
        LookupColumns(raw.Oids, raw.Attnums);
        bool useNames = names != null && names.Count == n && !names.Contains(null);
        for (int i = 0; i < n; i++)
        {
            var pgName = raw.Names[i];
            SqlT type; string name = pgName; bool identity = false, nullable = true;
            if (raw.Oids[i] != 0 && ColumnCache.TryGetValue((raw.Oids[i], raw.Attnums[i]), out var cat) && Compatible(cat.type, raw.PgTypes[i]))
            {
                type = cat.type; identity = cat.identity; nullable = cat.nullable;
                if (cat.name.Equals(pgName, StringComparison.OrdinalIgnoreCase)) name = cat.name; // an alias keeps the query's name
            }
            else type = SqlT.FromPg(raw.PgTypes[i], raw.Typmods[i]);
            if (useNames) name = names[i];
            else if (names != null)
            {
                var m = names.FirstOrDefault(x => x != null && x.Equals(pgName, StringComparison.OrdinalIgnoreCase));
                if (m != null) name = m;
            }
            if (name == "?column?") name = "";
            rs.Cols.Add(new Col(name, FromData(type, rs.Rows, i)) { Identity = identity, Nullable = nullable });
        }
        return rs;
    }

    static bool Compatible(SqlT t, string pg) => pg switch
    {
        "integer" => t.Kind == "int", "bigint" => t.Kind == "bigint", "smallint" => t.Kind is "smallint" or "tinyint", "boolean" => t.Kind == "bit",
        "numeric" => t.Kind is "decimal" or "money" or "smallmoney", "double precision" => t.Kind == "float", "real" => t.Kind == "real",
        "date" => t.Kind == "date", "uuid" => t.Kind == "uniqueidentifier", "bytea" => t.IsBinary,
        _ when pg.StartsWith("timestamp") => t.IsDateLike, _ when pg.StartsWith("time") => t.Kind == "time",
        _ => t.IsString,
    };

    /// <summary>Settles lengths/precisions that PostgreSQL leaves open from the data.</summary>
    static SqlT FromData(SqlT t, List<object[]> rows, int i)
    {
        if (t.Kind == "decimal" && t.Scale < 0)
        {
            int scale = 0, intDigits = 1;
            foreach (var r in rows)
                if (r[i] is decimal d)
                {
                    scale = Math.Max(scale, d.Scale);
                    var whole = Math.Truncate(Math.Abs(d));
                    intDigits = Math.Max(intDigits, whole == 0 ? 1 : whole.ToString(System.Globalization.CultureInfo.InvariantCulture).Length);
                }
            scale = Math.Min(scale, 18);
            return new SqlT("decimal", 0, Math.Min(38, Math.Max(18, intDigits + scale)), scale);
        }
        if (t.Kind == "nvarchar" && t.Len == 0)
        {
            int max = 1;
            foreach (var r in rows) if (r[i] != null) max = Math.Max(max, r[i] is string s ? s.Length : TdsWriter.ToText(r[i]).Length);
            return new SqlT("nvarchar", max <= 4000 ? 4000 : -1);
        }
        return t;
    }

    void LookupColumns(uint[] oids, short[] attnums)
    {
        var missing = new List<string>();
        for (int i = 0; i < oids.Length; i++)
            if (oids[i] != 0 && attnums[i] > 0 && !ColumnCache.ContainsKey((oids[i], attnums[i]))) missing.Add($"({oids[i]},{attnums[i]})");
        if (missing.Count == 0) return;
        var sql = "SELECT a.attrelid::bigint, a.attnum, compat.origname(a.attrelid, a.attnum, a.attname), compat.sqltype(a.attrelid, a.attnum, a.atttypid, a.atttypmod), a.attidentity <> '', NOT a.attnotnull "
            + $"FROM pg_attribute a WHERE (a.attrelid::bigint, a.attnum) IN ({string.Join(", ", missing.Distinct())})";
        using var cmd = new NpgsqlCommand(sql, Pg);
        using var rd = cmd.ExecuteReader();
        while (rd.Read())
        {
            SqlT t;
            try { t = SqlT.Parse(rd.GetString(3)); } catch { t = SqlT.NVarCharMax; }
            ColumnCache[((uint)rd.GetInt64(0), rd.GetInt16(1))] = (rd.GetString(2), t, rd.GetBoolean(4), rd.GetBoolean(5));
        }
    }

    // ---------------- output ----------------

    public List<ResultSet> Capture;         // INSERT … EXEC collects result sets here instead of sending them

    public void SendResult(ResultSet rs)
    {
        if (Capture != null) { Capture.Add(rs); return; }
        Out.ColMetadata(rs.Cols);
        if (!FmtOnly) foreach (var row in rs.Rows) Out.Row(rs.Cols, row);
        Out.Done(InProc ? (byte)0xFF : (byte)0xFD, TdsWriter.DoneMore | (NoCount ? 0 : TdsWriter.DoneCount), 0xC1, FmtOnly ? 0 : rs.Rows.Count);
    }

    public void SendCount(long n)
    {
        if (NoCount || Capture != null) return;
        Out.Done(InProc ? (byte)0xFF : (byte)0xFD, TdsWriter.DoneMore | TdsWriter.DoneCount, 0xC3, n);
    }

    public void SendInfo(string msg) => Out.Message(false, 0, 1, 0, msg);
}
