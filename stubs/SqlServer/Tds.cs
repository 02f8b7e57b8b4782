// SQL Server stand-in for AuditaNETCore's tests and example.
// Tds.cs: the TDS 7.4 wire protocol (packets, tokens, type info and values) and the SQL Server type model (SqlT).
using System.Buffers.Binary;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

/// <summary>A SQL Server data type as the stand-in keeps it: kind, length (characters or bytes, -1 = MAX), precision, scale.</summary>
public sealed class SqlT
{
    public string Kind;    // canonical lower-case T-SQL type name (int, nvarchar, decimal, datetime …)
    public int Len;        // chars for strings, bytes for binary; -1 = MAX
    public int Prec, Scale;
    public SqlT(string kind, int len = 0, int prec = 0, int scale = 0) { Kind = kind; Len = len; Prec = prec; Scale = scale; }

    public static readonly SqlT Int = new("int"), BigInt = new("bigint"), Bit = new("bit"), Float = new("float"),
        DateTime = new("datetime"), NVarCharMax = new("nvarchar", -1), Guid = new("uniqueidentifier"), VarBinMax = new("varbinary", -1);

    public bool IsString => Kind is "varchar" or "nvarchar" or "char" or "nchar" or "text" or "ntext" or "xml" or "sysname";
    public bool IsBinary => Kind is "varbinary" or "binary" or "image" or "timestamp" or "rowversion";
    public bool IsDateLike => Kind is "datetime" or "smalldatetime" or "datetime2" or "date";

    public override string ToString() => Kind switch
    {
        "varchar" or "nvarchar" or "char" or "nchar" or "varbinary" or "binary" => $"{Kind}({(Len < 0 ? "max" : Len.ToString())})",
        "decimal" or "numeric" => $"{Kind}({Prec},{Scale})",
        "datetime2" or "time" or "datetimeoffset" => $"{Kind}({Scale})",
        _ => Kind,
    };

    public string Pg => Kind switch
    {
        "int" => "integer",
        "bigint" => "bigint",
        "smallint" or "tinyint" => "smallint",
        "bit" => "boolean",
        "decimal" or "numeric" => $"numeric({Prec},{Scale})",
        "money" => "numeric(19,4)",
        "smallmoney" => "numeric(10,4)",
        "float" => "double precision",
        "real" => "real",
        "datetime" or "smalldatetime" => "timestamp(3)",
        "datetime2" => $"timestamp({Math.Min(Scale, 6)})",
        "date" => "date",
        "time" => $"time({Math.Min(Scale, 6)})",
        "datetimeoffset" => "timestamptz",
        "uniqueidentifier" => "uuid",
        _ when IsString => "compat.citext",
        _ when IsBinary => "bytea",
        "sql_variant" => "text",
        _ => throw new SqlError($"SQL Server stand-in: data type {Kind} is not supported", 2715),
    };

    static readonly Regex TypeRx = new(@"^\s*\[?([a-z_0-9 ]+?)\]?\s*(?:\(\s*(max|\d+)\s*(?:,\s*(\d+)\s*)?\))?\s*$", RegexOptions.IgnoreCase);

    /// <summary>Parses a T-SQL type name such as "nvarchar(50)", "decimal(18,2)", "int".</summary>
    public static SqlT Parse(string s)
    {
        var m = TypeRx.Match(s);
        if (!m.Success) throw new SqlError($"SQL Server stand-in: data type '{s}' is not supported", 2715);
        var k = m.Groups[1].Value.Trim().ToLowerInvariant();
        string a = m.Groups[2].Success ? m.Groups[2].Value.ToLowerInvariant() : null;
        int? b = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : null;
        return Make(k, a == null ? null : a == "max" ? -1 : int.Parse(a), b);
    }

    public static SqlT Make(string k, int? a, int? b)
    {
        k = k switch { "national character varying" or "nvarchar" => "nvarchar", "character varying" => "varchar", "integer" => "int", "double precision" => "float", "dec" => "decimal", "rowversion" => "timestamp", _ => k };
        switch (k)
        {
            case "varchar": case "nvarchar": case "char": case "nchar": case "varbinary": case "binary":
                // A length left out gives 30 for varchar, nvarchar, varbinary and binary-free
                // kinds alike wherever the type appears, so DECLARE @v varchar holds 30 characters
                // in this stub; SQL Server uses 30 only inside CAST and CONVERT and 1 in
                // declarations and column definitions.
                return new SqlT(k, a ?? (k is "char" or "nchar" or "binary" ? 1 : 30));
            case "sysname": return new SqlT("nvarchar", 128);
            case "text": case "ntext": case "xml": return new SqlT(k, -1);
            case "image": return new SqlT("image", -1);
            case "timestamp": return new SqlT("binary", 8);
            case "decimal": case "numeric": return new SqlT("decimal", 0, a ?? 18, b ?? 0);
            case "float": return a is > 0 and <= 24 ? new SqlT("real") : new SqlT("float");
            case "datetime2": case "time": case "datetimeoffset": return new SqlT(k, 0, 0, a ?? 7);
            case "int": case "bigint": case "smallint": case "tinyint": case "bit": case "money": case "smallmoney": case "real":
            case "datetime": case "smalldatetime": case "date": case "uniqueidentifier": case "sql_variant":
                return new SqlT(k);
            default: throw new SqlError($"SQL Server stand-in: data type {k} is not supported", 2715);
        }
    }

    public static SqlT From(DataTypeReference r)
    {
        if (r is SqlDataTypeReference s)
        {
            int? a = null, b = null;
            if (s.Parameters.Count > 0) a = s.Parameters[0] is MaxLiteral ? -1 : int.Parse(s.Parameters[0].Value);
            if (s.Parameters.Count > 1) b = int.Parse(s.Parameters[1].Value);
            var name = s.SqlDataTypeOption switch
            {
                SqlDataTypeOption.Int => "int", SqlDataTypeOption.BigInt => "bigint", SqlDataTypeOption.SmallInt => "smallint", SqlDataTypeOption.TinyInt => "tinyint",
                SqlDataTypeOption.Bit => "bit", SqlDataTypeOption.Decimal or SqlDataTypeOption.Numeric => "decimal", SqlDataTypeOption.Money => "money", SqlDataTypeOption.SmallMoney => "smallmoney",
                SqlDataTypeOption.Float => "float", SqlDataTypeOption.Real => "real", SqlDataTypeOption.DateTime => "datetime", SqlDataTypeOption.SmallDateTime => "smalldatetime",
                SqlDataTypeOption.DateTime2 => "datetime2", SqlDataTypeOption.Date => "date", SqlDataTypeOption.Time => "time", SqlDataTypeOption.DateTimeOffset => "datetimeoffset",
                SqlDataTypeOption.Char => "char", SqlDataTypeOption.VarChar => "varchar", SqlDataTypeOption.NChar => "nchar", SqlDataTypeOption.NVarChar => "nvarchar",
                SqlDataTypeOption.Text => "text", SqlDataTypeOption.NText => "ntext", SqlDataTypeOption.Binary => "binary", SqlDataTypeOption.VarBinary => "varbinary",
                SqlDataTypeOption.Image => "image", SqlDataTypeOption.UniqueIdentifier => "uniqueidentifier", SqlDataTypeOption.Timestamp or SqlDataTypeOption.Rowversion => "timestamp",
                SqlDataTypeOption.Sql_Variant => "sql_variant",
                _ => throw new SqlError($"SQL Server stand-in: data type {s.SqlDataTypeOption} is not supported", 2715),
            };
            return Make(name, a, b);
        }
        if (r is XmlDataTypeReference) return new SqlT("xml", -1);
        if (r is UserDataTypeReference u)
        {
            var n = u.Name.BaseIdentifier.Value.ToLowerInvariant();
            if (n == "sysname") return new SqlT("nvarchar", 128);
            int? a = u.Parameters.Count > 0 ? (u.Parameters[0] is MaxLiteral ? -1 : int.Parse(u.Parameters[0].Value)) : null;
            int? b = u.Parameters.Count > 1 ? int.Parse(u.Parameters[1].Value) : null;
            return Make(n, a, b);
        }
        throw new SqlError($"SQL Server stand-in: data type {r.GetType().Name} is not supported", 2715);
    }

    /// <summary>The SQL Server type of a PostgreSQL result column (type name as Npgsql reports it, type modifier).</summary>
    public static SqlT FromPg(string pgName, int typmod)
    {
        switch (pgName)
        {
            case "integer": return Int;
            case "bigint": return BigInt;
            case "smallint": return new SqlT("smallint");
            case "boolean": return Bit;
            case "numeric":
                if (typmod >= 4) { int t = typmod - 4; return new SqlT("decimal", 0, (t >> 16) & 0xffff, t & 0xffff); }
                return new SqlT("decimal", 0, 0, -1); // precision decided from the data
            case "double precision": return Float;
            case "real": return new SqlT("real");
            case "timestamp without time zone": case "timestamp with time zone": case "date": return DateTime;
            case "time without time zone": return new SqlT("time", 0, 0, 7);
            case "uuid": return Guid;
            case "bytea": return VarBinMax;
            default: return new SqlT("nvarchar", 0); // length decided from the data
        }
    }

    /// <summary>Converts a .NET value to the CLR type that goes with this SQL type (used for variables and parameters).</summary>
    public object Coerce(object v)
    {
        if (v == null || v is DBNull) return null;
        var ci = CultureInfo.InvariantCulture;
        try
        {
            switch (Kind)
            {
                case "int": return Convert.ToInt32(v is bool b1 ? (b1 ? 1 : 0) : v, ci);
                case "bigint": return Convert.ToInt64(v is bool b2 ? (b2 ? 1 : 0) : v, ci);
                case "smallint": case "tinyint": return Convert.ToInt16(v is bool b3 ? (b3 ? 1 : 0) : v, ci);
                case "bit": return v is string s ? (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)) : Convert.ToBoolean(v, ci);
                // Math.Round on a decimal rounds a midpoint to even, so 0.125 into decimal(5,2)
                // gives 0.12 here, while SQL Server rounds it away from zero to 0.13;
                // TdsWriter.Value rounds away from zero, unlike this path.
                case "decimal": case "money": case "smallmoney": return Math.Round(Convert.ToDecimal(v, ci), Kind == "decimal" ? Scale : 4);
                case "float": return Convert.ToDouble(v, ci);
                case "real": return Convert.ToSingle(v, ci);
                case "datetime": case "smalldatetime": case "datetime2": case "date":
                    return v is DateTimeOffset o ? o.DateTime : v is DateOnly d ? d.ToDateTime(TimeOnly.MinValue) : Convert.ToDateTime(v, ci);
                case "time": return v is TimeSpan ? v : v is TimeOnly t ? t.ToTimeSpan() : TimeSpan.Parse(Convert.ToString(v, ci), ci);
                case "datetimeoffset": return v is DateTimeOffset ? v : new DateTimeOffset(Convert.ToDateTime(v, ci));
                case "uniqueidentifier": return v is Guid ? v : System.Guid.Parse(Convert.ToString(v, ci));
                case "sql_variant": return v;
            }
            if (IsString)
            {
                var s = v switch { bool b => b ? "1" : "0", DateTime dt => dt.ToString("yyyy-MM-dd HH:mm:ss.fff", ci), IFormattable f => f.ToString(null, ci), _ => v.ToString() };
                return Len > 0 && s.Length > Len ? s[..Len] : s;
            }
            if (IsBinary) return v is byte[] ? v : v is string str ? Encoding.Unicode.GetBytes(str) : throw new InvalidCastException();
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
        {
            throw new SqlError($"Conversion failed when converting the value '{v}' to data type {this}.", 245);
        }
        return v;
    }
}

/// <summary>A SQL error to send to the client as an ERROR token.</summary>
public sealed class SqlError : Exception
{
    public int Number; public byte Class;
    public SqlError(string msg, int number = 50000, byte cls = 16) : base(msg) { Number = number; Class = cls; }
    public static SqlError NotSupported(string what) => new($"SQL Server stand-in: {what} is not supported", 50000);
}

/// <summary>A column of a result set: name and SQL Server type; identity/nullable for FMTONLY metadata.</summary>
public sealed class Col
{
    public string Name; public SqlT Type; public bool Identity; public bool Nullable = true;
    public Col(string name, SqlT type) { Name = name; Type = type; }
}

/// <summary>Type info and value as read from the client (RPC parameters, bulk rows, TVP columns).</summary>
public sealed class TdsTypeInfo
{
    public byte Type; public int MaxLen; public byte Prec, Scale; public bool Plp;
    public List<(string name, TdsTypeInfo type)> TvpCols; // for table-valued parameters
    public string TvpTypeName;
}

/// <summary>Reads the body of one TDS message.</summary>
public sealed class TdsReader
{
    readonly byte[] b; public int Pos;
    public TdsReader(byte[] data, int pos = 0) { b = data; Pos = pos; }
    public bool Eof => Pos >= b.Length;
    public byte U8() => b[Pos++];
    public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(Pos)); Pos += 2; return v; }
    public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
    public uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
    public ulong U64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(b.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var r = b.AsSpan(Pos, n).ToArray(); Pos += n; return r; }
    public string UStr(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => UStr(U8());
    public string UsVarChar() => UStr(U16());

    public void SkipAllHeaders() { int total = I32(); Pos += total - 4; }

    public TdsTypeInfo TypeInfo()
    {
        var t = new TdsTypeInfo { Type = U8() };
        switch (t.Type)
        {
            case 0x30: case 0x32: case 0x34: case 0x38: case 0x3A: case 0x3B: case 0x3C: case 0x3D: case 0x3E: case 0x7A: case 0x7F: case 0x1F: break;
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: t.MaxLen = U8(); break;
            case 0x6A: case 0x6C: case 0x37: case 0x3F: t.MaxLen = U8(); t.Prec = U8(); t.Scale = U8(); break;
            case 0x28: break;
            case 0x29: case 0x2A: case 0x2B: t.Scale = U8(); break;
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: t.MaxLen = U16(); t.Plp = t.MaxLen == 0xFFFF; Pos += 5; break;
            case 0xA5: case 0xAD: t.MaxLen = U16(); t.Plp = t.MaxLen == 0xFFFF; break;
            case 0x23: case 0x63: t.MaxLen = I32(); Pos += 5; break;
            case 0x22: t.MaxLen = I32(); break;
            case 0x62: t.MaxLen = I32(); break;
            case 0xF1: t.Plp = true; if (U8() != 0) { BVarChar(); BVarChar(); UsVarChar(); } break;
            case 0xF3: // TVP
                BVarChar(); BVarChar(); t.TvpTypeName = BVarChar();
                int n = U16();
                t.TvpCols = new();
                if (n == 0xFFFF) n = 0;
                for (int i = 0; i < n; i++) { U32(); U16(); var ct = TypeInfo(); t.TvpCols.Add((BVarChar(), ct)); }
                while (true) { byte tok = U8(); if (tok == 0) break; if (tok == 0x10) { int c = U16(); Pos += c * 2; } else if (tok == 0x11) { int c = U16(); Pos += c * 3; } else throw new SqlError("TVP metadata token not understood"); }
                break;
            default: throw new SqlError($"SQL Server stand-in: TDS data type 0x{t.Type:X2} is not supported", 8016);
        }
        return t;
    }

    byte[] ReadPlp()
    {
        ulong total = U64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        while (true) { int chunk = I32(); if (chunk == 0) break; ms.Write(b, Pos, chunk); Pos += chunk; }
        return ms.ToArray();
    }

    static readonly DateTime Epoch1900 = new(1900, 1, 1);
    static DateTime Date3(byte[] d) => new DateTime(1, 1, 1).AddDays(d[0] | d[1] << 8 | d[2] << 16);
    static long TimeTicks(byte[] d, int scale) { long v = 0; for (int i = d.Length - 1; i >= 0; i--) v = v << 8 | d[i]; for (int i = scale; i < 7; i++) v *= 10; return v; }
    static int TimeLen(int scale) => scale <= 2 ? 3 : scale <= 4 ? 4 : 5;

    /// <summary>A value in the client's encoding: .NET object or null; a TVP becomes a list of rows.</summary>
    public object Value(TdsTypeInfo t)
    {
        switch (t.Type)
        {
            case 0x1F: return null;
            case 0x30: return (short)U8();
            case 0x32: return U8() != 0;
            case 0x34: return (short)U16();
            case 0x38: return I32();
            case 0x7F: return (long)U64();
            case 0x3B: return BitConverter.Int32BitsToSingle(I32());
            case 0x3E: return BitConverter.Int64BitsToDouble((long)U64());
            case 0x3D: { int days = I32(); uint ticks = U32(); return Epoch1900.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)); }
            case 0x3A: { int days = U16(); int mins = U16(); return Epoch1900.AddDays(days).AddMinutes(mins); }
            case 0x3C: { long hi = I32(); uint lo = U32(); return ((hi << 32) | lo) / 10000m; }
            case 0x7A: return I32() / 10000m;
        }
        if (t.Plp)
        {
            var data = ReadPlp();
            if (data == null) return null;
            return t.Type switch { 0xE7 or 0xEF or 0xF1 => Encoding.Unicode.GetString(data), 0xA7 or 0xAF => Encoding.Latin1.GetString(data), _ => data };
        }
        switch (t.Type)
        {
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
            {
                int len = U16();
                if (len == 0xFFFF) return null;
                var d = Bytes(len);
                return t.Type switch { 0xE7 or 0xEF => Encoding.Unicode.GetString(d), 0xA7 or 0xAF => Encoding.Latin1.GetString(d), _ => d };
            }
            case 0x23: case 0x63: case 0x22:
            {
                int ptr = U8();
                if (ptr == 0) return null;
                Pos += ptr + 8;
                int len = I32();
                var d = Bytes(len);
                return t.Type switch { 0x63 => Encoding.Unicode.GetString(d), 0x23 => Encoding.Latin1.GetString(d), _ => d };
            }
            case 0xF3:
            {
                var rows = new List<object[]>();
                while (true)
                {
                    byte tok = U8();
                    if (tok == 0) break;
                    var row = new object[t.TvpCols.Count];
                    for (int i = 0; i < row.Length; i++) row[i] = Value(t.TvpCols[i].type);
                    rows.Add(row);
                }
                return rows;
            }
            case 0x62:
            {
                int len = I32();
                if (len == 0) return null;
                var vt = new TdsTypeInfo { Type = U8() };
                int props = U8();
                if (vt.Type is 0x6A or 0x6C) { vt.Prec = U8(); vt.Scale = U8(); }
                else if (vt.Type is 0xA7 or 0xAF or 0xE7 or 0xEF) { U16(); Pos += 5; props = -1; }
                else if (vt.Type is 0xA5 or 0xAD) { U16(); props = -1; }
                else if (vt.Type is 0x29 or 0x2A or 0x2B) vt.Scale = U8();
                else Pos += props;
                int dataLen = len - 2 - (props < 0 ? (vt.Type is 0xA5 or 0xAD ? 2 : 7) : props);
                var sub = new TdsReader(Bytes(dataLen));
                return sub.RawFixed(vt, dataLen);
            }
        }
        int n = U8();
        if (n == 0) return null;
        return RawFixed(t, n);
    }

    object RawFixed(TdsTypeInfo t, int n)
    {
        switch (t.Type)
        {
            case 0x26: case 0x30: case 0x34: case 0x38: case 0x7F:
                return n switch { 1 => (short)U8(), 2 => (short)U16(), 4 => I32(), _ => (object)(long)U64() };
            case 0x68: case 0x32: return U8() != 0;
            case 0x6D: case 0x3B: case 0x3E: return n == 4 ? BitConverter.Int32BitsToSingle(I32()) : BitConverter.Int64BitsToDouble((long)U64());
            case 0x6E: case 0x3C: case 0x7A:
                if (n == 4) return I32() / 10000m;
                { long hi = I32(); uint lo = U32(); return ((hi << 32) | lo) / 10000m; }
            case 0x6F: case 0x3D: case 0x3A:
                if (n == 4) { int days = U16(); int mins = U16(); return Epoch1900.AddDays(days).AddMinutes(mins); }
                { int days = I32(); uint ticks = U32(); return Epoch1900.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)); }
            case 0x24: return new Guid(Bytes(16));
            case 0x6A: case 0x6C: case 0x37: case 0x3F:
            {
                bool pos = U8() == 1;
                var mag = Bytes(n - 1);
                var bi = new System.Numerics.BigInteger(mag, isUnsigned: true);
                var d = (decimal)bi / (decimal)Math.Pow(10, t.Scale);
                d = decimal.Round(d, t.Scale);
                return pos ? d : -d;
            }
            case 0x28: return Date3(Bytes(3));
            case 0x29: return new TimeSpan(TimeTicks(Bytes(n), t.Scale));
            case 0x2A: { var tl = TimeLen(t.Scale); var tm = TimeTicks(Bytes(tl), t.Scale); return Date3(Bytes(3)).AddTicks(tm); }
            case 0x2B: { var tl = TimeLen(t.Scale); var tm = TimeTicks(Bytes(tl), t.Scale); var d = Date3(Bytes(3)).AddTicks(tm); int off = (short)U16(); return new DateTimeOffset(d.AddMinutes(off), TimeSpan.FromMinutes(off)); }
            case 0xA7: case 0xAF: return Encoding.Latin1.GetString(Bytes(n));
            case 0xE7: case 0xEF: return Encoding.Unicode.GetString(Bytes(n));
            case 0xA5: case 0xAD: return Bytes(n);
        }
        throw new SqlError($"SQL Server stand-in: TDS data type 0x{t.Type:X2} is not supported", 8016);
    }

    /// <summary>The SQL Server type of a client-sent type info (for declaring parameters and bulk columns).</summary>
    public static SqlT SqlTypeOf(TdsTypeInfo t) => t.Type switch
    {
        0x30 => new SqlT("tinyint"), 0x32 or 0x68 => SqlT.Bit, 0x34 => new SqlT("smallint"), 0x38 => SqlT.Int, 0x7F => SqlT.BigInt,
        0x26 => t.MaxLen switch { 1 => new SqlT("tinyint"), 2 => new SqlT("smallint"), 4 => SqlT.Int, _ => SqlT.BigInt },
        0x3B => new SqlT("real"), 0x3E => SqlT.Float, 0x6D => t.MaxLen == 4 ? new SqlT("real") : SqlT.Float,
        0x3C or 0x7A or 0x6E => new SqlT("money"),
        0x3D or 0x3A or 0x6F => SqlT.DateTime,
        0x24 => SqlT.Guid,
        0x6A or 0x6C or 0x37 or 0x3F => new SqlT("decimal", 0, t.Prec, t.Scale),
        0x28 => new SqlT("date"), 0x29 => new SqlT("time", 0, 0, t.Scale), 0x2A => new SqlT("datetime2", 0, 0, t.Scale), 0x2B => new SqlT("datetimeoffset", 0, 0, t.Scale),
        0xA7 or 0xAF => new SqlT("varchar", t.Plp ? -1 : t.MaxLen), 0xE7 or 0xEF => new SqlT("nvarchar", t.Plp ? -1 : t.MaxLen / 2),
        0x23 => new SqlT("text", -1), 0x63 => new SqlT("ntext", -1), 0xF1 => new SqlT("xml", -1),
        0xA5 or 0xAD => new SqlT("varbinary", t.Plp ? -1 : t.MaxLen), 0x22 => new SqlT("image", -1),
        0x62 => new SqlT("sql_variant"),
        _ => throw new SqlError($"SQL Server stand-in: TDS data type 0x{t.Type:X2} is not supported", 8016),
    };
}

/// <summary>Builds the token stream of a response.</summary>
public sealed class TdsWriter
{
    public MemoryStream Ms = new();
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    public void U8(int v) => Ms.WriteByte((byte)v);
    public void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); Ms.Write(s); }
    public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); Ms.Write(s); }
    public void U32(uint v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(s, v); Ms.Write(s); }
    public void U64(ulong v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteUInt64LittleEndian(s, v); Ms.Write(s); }
    public void Bytes(byte[] b) => Ms.Write(b);
    public void UStr(string s) => Bytes(Encoding.Unicode.GetBytes(s));
    public void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s[..255]; U8(s.Length); UStr(s); }
    public void UsVarChar(string s) { s ??= ""; if (s.Length > 32000) s = s[..32000]; U16(s.Length); UStr(s); }

    /// <summary>A token with a USHORT length prefix.</summary>
    void Sized(byte token, Action<TdsWriter> body)
    {
        var inner = new TdsWriter(); body(inner);
        U8(token); U16((int)inner.Ms.Length); inner.Ms.Position = 0; inner.Ms.CopyTo(Ms);
    }

    public void EnvChange(byte type, string nv, string ov) => Sized(0xE3, w => { w.U8(type); w.BVarChar(nv); w.BVarChar(ov); });
    public void EnvChangeBin(byte type, byte[] nv, byte[] ov) => Sized(0xE3, w => { w.U8(type); w.U8(nv.Length); w.Bytes(nv); w.U8(ov.Length); w.Bytes(ov); });
    public void LoginAck(uint tdsVersion) => Sized(0xAD, w =>
    {
        w.U8(1); w.U8((int)(tdsVersion >> 24)); w.U8((int)(tdsVersion >> 16)); w.U8((int)(tdsVersion >> 8)); w.U8((int)tdsVersion);
        // The server version in the login acknowledgement is a fixed set of bytes whatever the
        // backing store is, where SQL Server reports its own build; only the TDS version is taken
        // from the caller.
        w.BVarChar("Microsoft SQL Server"); w.U8(15); w.U8(0); w.U8(0x10); w.U8(0);
    });
    public void Message(bool error, int number, byte state, byte cls, string msg, string proc = "", int line = 1) => Sized(error ? (byte)0xAA : (byte)0xAB, w =>
    {
        // The server name is the same literal in every message, where SQL Server sends its own
        // instance name.
        w.I32(number); w.U8(state); w.U8(cls); w.UsVarChar(msg); w.BVarChar("AUDITANET"); w.BVarChar(proc); w.I32(line);
    });
    public const int DoneMore = 1, DoneError = 2, DoneCount = 0x10, DoneAttn = 0x20;
    public void Done(byte token, int status, int curCmd, long count) { U8(token); U16(status); U16(curCmd); U64((ulong)count); }
    public void ReturnStatus(int v) { U8(0x79); I32(v); }

    public void TypeInfo(SqlT t)
    {
        switch (t.Kind)
        {
            case "int": U8(0x26); U8(4); break;
            case "bigint": U8(0x26); U8(8); break;
            case "smallint": case "tinyint": U8(0x26); U8(2); break;
            case "bit": U8(0x68); U8(1); break;
            case "decimal": U8(0x6A); U8(DecLen(t.Prec)); U8(t.Prec); U8(t.Scale); break;
            // money and smallmoney go out as decimal(19,4) instead of SQL Server's money type, so
            // a client reads these columns as decimal.
            case "money": case "smallmoney": U8(0x6A); U8(DecLen(19)); U8(19); U8(4); break;
            case "float": U8(0x6D); U8(8); break;
            case "real": U8(0x6D); U8(4); break;
            // date, datetime2 and datetimeoffset all go out as an 8-byte datetime column, where
            // SQL Server sends each with its own type; a client gets a DateTime in steps of about
            // 1/300 second, with no offset and no date-only type.
            case "datetime": case "smalldatetime": case "datetime2": case "date": case "datetimeoffset": U8(0x6F); U8(8); break;
            // time is always declared with scale 7 whatever the column's scale, where SQL Server
            // sends the declared scale; Value writes the matching 5-byte tick count.
            case "time": U8(0x29); U8(7); break;
            case "uniqueidentifier": U8(0x24); U8(16); break;
            default:
                // binary, image and timestamp all go out as varbinary, with image and anything
                // over 8000 bytes as varbinary(max), where SQL Server sends image with its own
                // type.
                if (t.IsBinary) { U8(0xA5); U16(t.Len < 0 || t.Len > 8000 ? 0xFFFF : Math.Max(t.Len, 1)); }
                else { U8(0xE7); U16(t.Len < 0 || t.Len > 4000 ? 0xFFFF : Math.Max(t.Len, 1) * 2); Bytes(Collation); }
                break;
        }
    }
    static int DecLen(int p) => 17; // as SQL Server sends it; SqlBulkCopy writes 16-byte magnitudes whatever the precision

    public void ColMetadata(IList<Col> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            U32(0); U16(1 | 0x08 | (c.Identity ? 0x10 : 0)); // always nullable: Mono's SqlClient misreads INTN columns flagged NOT NULL
            TypeInfo(c.Type);
            BVarChar(c.Name);
        }
    }

    public void Row(IList<Col> cols, object[] row)
    {
        U8(0xD1);
        for (int i = 0; i < cols.Count; i++) Value(cols[i].Type, row[i]);
    }

    static readonly DateTime Epoch1900 = new(1900, 1, 1);
    public void Value(SqlT t, object v)
    {
        if (v is DBNull) v = null;
        var ci = CultureInfo.InvariantCulture;
        switch (t.Kind)
        {
            case "int": if (v == null) U8(0); else { U8(4); I32(Convert.ToInt32(v, ci)); } return;
            case "bigint": if (v == null) U8(0); else { U8(8); U64((ulong)Convert.ToInt64(v, ci)); } return;
            case "smallint": case "tinyint": if (v == null) U8(0); else { U8(2); U16(Convert.ToInt16(v, ci)); } return;
            case "bit": if (v == null) U8(0); else { U8(1); U8(v is bool b ? (b ? 1 : 0) : Convert.ToInt32(v, ci) != 0 ? 1 : 0); } return;
            case "float": if (v == null) U8(0); else { U8(8); U64((ulong)BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, ci))); } return;
            case "real": if (v == null) U8(0); else { U8(4); I32(BitConverter.SingleToInt32Bits(Convert.ToSingle(v, ci))); } return;
            case "decimal": case "money": case "smallmoney":
            {
                if (v == null) { U8(0); return; }
                int p = t.Kind == "decimal" ? t.Prec : 19, s = t.Kind == "decimal" ? t.Scale : 4;
                var d = Math.Round(Convert.ToDecimal(v, ci), s, MidpointRounding.AwayFromZero);
                var bi = new System.Numerics.BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, s));
                int len = DecLen(p);
                U8(len); U8(d >= 0 ? 1 : 0);
                var mag = new byte[len - 1]; var bb = bi.ToByteArray(isUnsigned: true);
                Array.Copy(bb, mag, Math.Min(bb.Length, mag.Length));
                Bytes(mag);
                return;
            }
            case "datetime": case "smalldatetime": case "datetime2": case "date": case "datetimeoffset":
            {
                if (v == null) { U8(0); return; }
                var dt = v switch { DateTimeOffset o => o.DateTime, DateOnly d => d.ToDateTime(TimeOnly.MinValue), _ => Convert.ToDateTime(v, ci) };
                // A value before 1753-01-01 is raised to that date and sent, where SQL Server
                // cannot hold it in datetime at all.
                if (dt < new DateTime(1753, 1, 1)) dt = new DateTime(1753, 1, 1);
                int days = (int)(dt.Date - Epoch1900).TotalDays;
                var ticks = (uint)Math.Round((dt - dt.Date).TotalMilliseconds * 0.3);
                if (ticks >= 25920000) { ticks = 0; days++; }
                U8(8); I32(days); U32(ticks);
                return;
            }
            case "time":
            {
                if (v == null) { U8(0); return; }
                var ts = v is TimeOnly to ? to.ToTimeSpan() : (TimeSpan)v;
                U8(5); var x = ts.Ticks; for (int i = 0; i < 5; i++) { U8((int)(x & 0xff)); x >>= 8; }
                return;
            }
            case "uniqueidentifier": if (v == null) U8(0); else { U8(16); Bytes(v is Guid g ? g.ToByteArray() : Guid.Parse(v.ToString()).ToByteArray()); } return;
        }
        byte[] data = v == null ? null : t.IsBinary ? (v as byte[] ?? Encoding.Unicode.GetBytes(v.ToString())) : Encoding.Unicode.GetBytes(ToText(v));
        bool plp = t.IsBinary ? (t.Len < 0 || t.Len > 8000) : (t.Len < 0 || t.Len > 4000);
        if (plp)
        {
            if (data == null) { U64(ulong.MaxValue); return; }
            U64((ulong)data.Length);
            if (data.Length > 0) { U32((uint)data.Length); Bytes(data); }
            U32(0);
        }
        else if (data == null) U16(0xFFFF);
        else { U16(data.Length); Bytes(data); }
    }

    public static string ToText(object v) => v switch
    {
        bool b => b ? "1" : "0",
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString(),
    };
}
