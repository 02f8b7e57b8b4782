// SQL Server stand-in for AuditaNETCore's tests and example.
// Compat.cs: the compatibility schema created in PostgreSQL at start: SQL Server functions, operators and catalogue views.
namespace SqlServerStandIn;

/// <summary>
/// Holds one PostgreSQL script that builds the compat, sys and sqlis schemas: case-insensitive and
/// mixed-type operators, functions and aggregates named as in SQL Server, and catalogue views. The
/// views read pg_class, pg_attribute and compat.procs for the schema named by the session setting
/// auditanet.db. Functions use CREATE OR REPLACE, and operators and aggregates sit behind existence
/// checks, so rerunning the script does not create them twice. Unlike SQL Server, SUSER_SNAME and
/// HOST_NAME return the fixed 'sa' and 'localhost', and table and view dates in sys.objects are the
/// current time. An unsupported CONVERT style gives a message string instead of an error.
/// </summary>
public static class Compat
{
    /// <summary>Schemas that are not SQL Server catalogues.</summary>
    public static readonly HashSet<string> SystemSchemas = new() { "compat", "sys", "sqlis", "public", "information_schema", "pg_catalog", "pg_toast" };

    // Column comments hold "OriginalName<TAB>sqltype", table/view comments the original name, so that
    // names come back in the case they were created with and the catalogue views show SQL Server types.
    public const string Sql = """
CREATE SCHEMA IF NOT EXISTS compat;
CREATE SCHEMA IF NOT EXISTS sys;
CREATE SCHEMA IF NOT EXISTS sqlis;
CREATE EXTENSION IF NOT EXISTS citext SCHEMA compat;
DO $$ BEGIN
  IF EXISTS (SELECT 1 FROM pg_extension WHERE extname = 'citext' AND extnamespace <> 'compat'::regnamespace) THEN ALTER EXTENSION citext SET SCHEMA compat; END IF;
END $$;
-- SQL Server converts int to bit on assignment (INSERT/UPDATE of 0/1 into a bit column).
UPDATE pg_cast SET castcontext = 'a' WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype;
CREATE TABLE IF NOT EXISTS compat.procs(id serial, db text NOT NULL, name text NOT NULL, src text NOT NULL,
  created timestamp NOT NULL DEFAULT localtimestamp, modified timestamp NOT NULL DEFAULT localtimestamp, PRIMARY KEY(db, name));
CREATE TABLE IF NOT EXISTS compat.tabletypes(db text NOT NULL, name text NOT NULL, src text NOT NULL, PRIMARY KEY(db, name));

-- case-insensitive text comparison (SQL Server's default collation); citext columns compare so already.
CREATE OR REPLACE FUNCTION compat.ci_eq(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT lower($1) OPERATOR(pg_catalog.=) lower($2)';
CREATE OR REPLACE FUNCTION compat.ci_ne(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT lower($1) OPERATOR(pg_catalog.<>) lower($2)';
CREATE OR REPLACE FUNCTION compat.ci_lt(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT lower($1) OPERATOR(pg_catalog.<) lower($2)';
CREATE OR REPLACE FUNCTION compat.ci_le(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT lower($1) OPERATOR(pg_catalog.<=) lower($2)';
CREATE OR REPLACE FUNCTION compat.ci_gt(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT lower($1) OPERATOR(pg_catalog.>) lower($2)';
CREATE OR REPLACE FUNCTION compat.ci_ge(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT lower($1) OPERATOR(pg_catalog.>=) lower($2)';
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator o JOIN pg_namespace n ON n.oid = o.oprnamespace WHERE n.nspname = 'compat' AND o.oprname = '=') THEN
    CREATE OPERATOR compat.= (LEFTARG = text, RIGHTARG = text, FUNCTION = compat.ci_eq, COMMUTATOR = OPERATOR(compat.=), NEGATOR = OPERATOR(compat.<>), RESTRICT = eqsel, JOIN = eqjoinsel);
    CREATE OPERATOR compat.<> (LEFTARG = text, RIGHTARG = text, FUNCTION = compat.ci_ne, COMMUTATOR = OPERATOR(compat.<>), NEGATOR = OPERATOR(compat.=), RESTRICT = neqsel, JOIN = neqjoinsel);
    CREATE OPERATOR compat.< (LEFTARG = text, RIGHTARG = text, FUNCTION = compat.ci_lt);
    CREATE OPERATOR compat.<= (LEFTARG = text, RIGHTARG = text, FUNCTION = compat.ci_le);
    CREATE OPERATOR compat.> (LEFTARG = text, RIGHTARG = text, FUNCTION = compat.ci_gt);
    CREATE OPERATOR compat.>= (LEFTARG = text, RIGHTARG = text, FUNCTION = compat.ci_ge);
  END IF;
END $$;

-- '+' on strings, and on datetime + days; bit compared with 0/1.
CREATE OR REPLACE FUNCTION compat.plus_text(text, text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 || $2';
CREATE OR REPLACE FUNCTION compat.plus_citext(compat.citext, compat.citext) RETURNS compat.citext LANGUAGE sql IMMUTABLE STRICT AS 'SELECT ($1::text || $2::text)::compat.citext';
CREATE OR REPLACE FUNCTION compat.plus_days(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 + $2 * interval ''1 day''';
CREATE OR REPLACE FUNCTION compat.minus_days(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 - $2 * interval ''1 day''';
CREATE OR REPLACE FUNCTION compat.bool_eq_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 = ($2 <> 0)';
CREATE OR REPLACE FUNCTION compat.bool_ne_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 <> ($2 <> 0)';
CREATE OR REPLACE FUNCTION compat.int_eq_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $2 = ($1 <> 0)';
CREATE OR REPLACE FUNCTION compat.int_ne_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $2 <> ($1 <> 0)';
-- a string compared with an int is converted to int (int has the higher precedence).
CREATE OR REPLACE FUNCTION compat.text_eq_int(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1::integer = $2';
CREATE OR REPLACE FUNCTION compat.text_ne_int(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1::integer <> $2';
CREATE OR REPLACE FUNCTION compat.int_eq_text(integer, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 = $2::integer';
CREATE OR REPLACE FUNCTION compat.int_ne_text(integer, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 <> $2::integer';
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator o JOIN pg_namespace n ON n.oid = o.oprnamespace WHERE n.nspname = 'compat' AND o.oprname = '+') THEN
    CREATE OPERATOR compat.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = compat.plus_text);
    CREATE OPERATOR compat.+ (LEFTARG = compat.citext, RIGHTARG = compat.citext, FUNCTION = compat.plus_citext);
    CREATE OPERATOR compat.+ (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = compat.plus_days);
    CREATE OPERATOR compat.- (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = compat.minus_days);
    CREATE OPERATOR compat.= (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = compat.bool_eq_int, COMMUTATOR = OPERATOR(compat.=));
    CREATE OPERATOR compat.<> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = compat.bool_ne_int, COMMUTATOR = OPERATOR(compat.<>));
    CREATE OPERATOR compat.= (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = compat.int_eq_bool, COMMUTATOR = OPERATOR(compat.=));
    CREATE OPERATOR compat.<> (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = compat.int_ne_bool, COMMUTATOR = OPERATOR(compat.<>));
  END IF;
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprcode = 'compat.text_eq_int'::regproc) THEN
    CREATE OPERATOR compat.= (LEFTARG = text, RIGHTARG = integer, FUNCTION = compat.text_eq_int, COMMUTATOR = OPERATOR(compat.=));
    CREATE OPERATOR compat.<> (LEFTARG = text, RIGHTARG = integer, FUNCTION = compat.text_ne_int, COMMUTATOR = OPERATOR(compat.<>));
    CREATE OPERATOR compat.= (LEFTARG = integer, RIGHTARG = text, FUNCTION = compat.int_eq_text, COMMUTATOR = OPERATOR(compat.=));
    CREATE OPERATOR compat.<> (LEFTARG = integer, RIGHTARG = text, FUNCTION = compat.int_ne_text, COMMUTATOR = OPERATOR(compat.<>));
  END IF;
END $$;

-- aggregates whose result type differs: SUM/AVG of int give int, MIN/MAX of bit.
CREATE OR REPLACE FUNCTION compat.avg_int_final(bigint[]) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $1[1] = 0 THEN NULL ELSE ($1[2] / $1[1])::integer END';
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace WHERE n.nspname = 'compat' AND p.proname = 'sum') THEN
    CREATE AGGREGATE compat.sum(integer) (SFUNC = int4pl, STYPE = integer);
    CREATE AGGREGATE compat.avg(integer) (SFUNC = int4_avg_accum, STYPE = bigint[], INITCOND = '{0,0}', FINALFUNC = compat.avg_int_final);
    CREATE AGGREGATE compat.max(boolean) (SFUNC = boolor_statefunc, STYPE = boolean);
    CREATE AGGREGATE compat.min(boolean) (SFUNC = booland_statefunc, STYPE = boolean);
  END IF;
END $$;

CREATE OR REPLACE FUNCTION compat.isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2)';
CREATE OR REPLACE FUNCTION compat.isnull(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2 <> 0)';
CREATE OR REPLACE FUNCTION compat.ai(text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS
  $f$SELECT translate(lower($1), 'áéíóúàèìòùäëïöüâêîôûãõñç', 'aeiouaeiouaeiouaeiouaonc')$f$;
CREATE OR REPLACE FUNCTION compat.getdate() RETURNS timestamp(3) LANGUAGE sql VOLATILE AS 'SELECT clock_timestamp()::timestamp(3)';
CREATE OR REPLACE FUNCTION compat.getutcdate() RETURNS timestamp(3) LANGUAGE sql VOLATILE AS 'SELECT (clock_timestamp() AT TIME ZONE ''UTC'')::timestamp(3)';
CREATE OR REPLACE FUNCTION compat.sysdatetime() RETURNS timestamp LANGUAGE sql VOLATILE AS 'SELECT clock_timestamp()::timestamp';
CREATE OR REPLACE FUNCTION compat.len(text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT length(rtrim($1, '' ''))';
CREATE OR REPLACE FUNCTION compat.len(numeric) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT length($1::text)';
CREATE OR REPLACE FUNCTION compat.datalength(text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT octet_length($1)';
CREATE OR REPLACE FUNCTION compat.datalength(bytea) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT octet_length($1)';
CREATE OR REPLACE FUNCTION compat.charindex(text, text, integer DEFAULT 1) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT CASE WHEN $3 <= 1 THEN strpos(lower($2), lower($1))
              WHEN strpos(lower(substr($2, $3)), lower($1)) = 0 THEN 0
              ELSE strpos(lower(substr($2, $3)), lower($1)) + $3 - 1 END $f$;
CREATE OR REPLACE FUNCTION compat.like2re(p text) RETURNS text LANGUAGE plpgsql IMMUTABLE STRICT AS $f$
DECLARE r text := ''; i int := 1; c text; inb boolean := false;
BEGIN
  WHILE i <= length(p) LOOP
    c := substr(p, i, 1);
    IF inb THEN
      IF c = ']' THEN inb := false; r := r || ']';
      ELSIF c = '\' THEN r := r || '\\';
      ELSE r := r || c; END IF;
    ELSIF c = '%' THEN r := r || '.*';
    ELSIF c = '_' THEN r := r || '.';
    ELSIF c = '[' THEN inb := true; r := r || '[';
    ELSIF c ~ '[.^$*+?(){}|\\]' THEN r := r || '\' || c;
    ELSE r := r || c; END IF;
    i := i + 1;
  END LOOP;
  RETURN r;
END $f$;
CREATE OR REPLACE FUNCTION compat.sqllike(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT CASE WHEN strpos($2, '[') > 0 THEN $1 ~* ('^(' || compat.like2re($2) || ')$') ELSE $1 ILIKE $2 ESCAPE '' END $f$;
CREATE OR REPLACE FUNCTION compat.patindex(text, text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT regexp_instr($2, CASE WHEN left($1, 1) = '%' THEN '' ELSE '^' END
      || compat.like2re(regexp_replace(regexp_replace($1, '^%', ''), '%$', ''))
      || CASE WHEN right($1, 1) = '%' THEN '' ELSE '$' END, 1, 1, 0, 'i') $f$;
CREATE OR REPLACE FUNCTION compat.replace(text, text, text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT CASE WHEN $2 = '' THEN $1 ELSE regexp_replace($1, regexp_replace($2, '([.^$*+?(){}|\[\]\\])', '\\\1', 'g'), pg_catalog.replace($3, '\', '\\'), 'gi') END $f$;
CREATE OR REPLACE FUNCTION compat.space(integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT repeat('' '', $1)';
CREATE OR REPLACE FUNCTION compat.replicate(text, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT repeat($1, $2)';
CREATE OR REPLACE FUNCTION compat.stuff(text, integer, integer, text) RETURNS text LANGUAGE sql IMMUTABLE AS
  'SELECT CASE WHEN $2 < 1 OR $2 > length($1) THEN NULL ELSE overlay($1 placing coalesce($4, '''') from $2 for $3) END';
CREATE OR REPLACE FUNCTION compat.str(double precision, integer DEFAULT 10, integer DEFAULT 0) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS
  'SELECT lpad(round($1::numeric, $3)::text, $2)';
CREATE OR REPLACE FUNCTION compat.char(integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT chr($1)';
CREATE OR REPLACE FUNCTION compat.unicode(text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT ascii($1)';
CREATE OR REPLACE FUNCTION compat.square(double precision) RETURNS double precision LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1 * $1';
CREATE OR REPLACE FUNCTION compat.round(double precision, integer) RETURNS double precision LANGUAGE sql IMMUTABLE STRICT AS 'SELECT round($1::numeric, $2)::double precision';
CREATE OR REPLACE FUNCTION compat.round(numeric, integer, integer) RETURNS numeric LANGUAGE sql IMMUTABLE STRICT AS 'SELECT CASE WHEN $3 = 0 THEN round($1, $2) ELSE trunc($1, $2) END';
CREATE OR REPLACE FUNCTION compat.isnumeric(text) RETURNS integer LANGUAGE sql IMMUTABLE AS
  $f$SELECT CASE WHEN $1 ~ '^\s*[-+]?[$]?(\d+\.?\d*|\.\d+)([eEdD][-+]?\d+)?\s*$' THEN 1 ELSE 0 END$f$;
CREATE OR REPLACE FUNCTION compat.isnumeric(numeric) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $1 IS NULL THEN 0 ELSE 1 END';
CREATE OR REPLACE FUNCTION compat.try_cast(text, text) RETURNS text LANGUAGE plpgsql STABLE AS $f$
DECLARE r text;
BEGIN
  IF $1 IS NULL THEN RETURN NULL; END IF;
  EXECUTE format('SELECT (%L::%s)::text', $1, $2) INTO r;
  RETURN r;
EXCEPTION WHEN others THEN RETURN NULL;
END $f$;
CREATE OR REPLACE FUNCTION compat.isdate(text) RETURNS integer LANGUAGE sql STABLE AS 'SELECT CASE WHEN compat.try_cast($1, ''timestamp'') IS NULL THEN 0 ELSE 1 END';

-- dates
CREATE OR REPLACE FUNCTION compat.year(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT extract(year from $1)::integer';
CREATE OR REPLACE FUNCTION compat.month(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT extract(month from $1)::integer';
CREATE OR REPLACE FUNCTION compat.day(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT extract(day from $1)::integer';
CREATE OR REPLACE FUNCTION compat.datepart_name(text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT CASE lower($1) WHEN 'year' THEN 'year' WHEN 'yy' THEN 'year' WHEN 'yyyy' THEN 'year'
    WHEN 'quarter' THEN 'quarter' WHEN 'qq' THEN 'quarter' WHEN 'q' THEN 'quarter'
    WHEN 'month' THEN 'month' WHEN 'mm' THEN 'month' WHEN 'm' THEN 'month'
    WHEN 'dayofyear' THEN 'doy' WHEN 'dy' THEN 'doy' WHEN 'y' THEN 'doy'
    WHEN 'day' THEN 'day' WHEN 'dd' THEN 'day' WHEN 'd' THEN 'day'
    WHEN 'week' THEN 'week' WHEN 'wk' THEN 'week' WHEN 'ww' THEN 'week'
    WHEN 'weekday' THEN 'dow' WHEN 'dw' THEN 'dow' WHEN 'w' THEN 'dow'
    WHEN 'hour' THEN 'hour' WHEN 'hh' THEN 'hour'
    WHEN 'minute' THEN 'minute' WHEN 'mi' THEN 'minute' WHEN 'n' THEN 'minute'
    WHEN 'second' THEN 'second' WHEN 'ss' THEN 'second' WHEN 's' THEN 'second'
    WHEN 'millisecond' THEN 'millisecond' WHEN 'ms' THEN 'millisecond'
    ELSE 'SQL Server stand-in: date part ' || $1 || ' is not supported' END $f$;
CREATE OR REPLACE FUNCTION compat.datepart(text, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT CASE compat.datepart_name($1)
    WHEN 'dow' THEN extract(dow from $2)::integer + 1
    WHEN 'week' THEN ((extract(doy from $2)::integer + extract(dow from date_trunc('year', $2))::integer - 1) / 7) + 1
    WHEN 'second' THEN floor(extract(second from $2))::integer
    WHEN 'millisecond' THEN (extract(milliseconds from $2)::integer % 1000)
    ELSE date_part(compat.datepart_name($1), $2)::integer END $f$;
CREATE OR REPLACE FUNCTION compat.datename(text, timestamp) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT CASE compat.datepart_name($1) WHEN 'month' THEN trim(to_char($2, 'Month')) WHEN 'dow' THEN trim(to_char($2, 'Day'))
    ELSE compat.datepart($1, $2)::text END $f$;
CREATE OR REPLACE FUNCTION compat.datediff(text, timestamp, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT CASE compat.datepart_name($1)
    WHEN 'year' THEN extract(year from $3)::integer - extract(year from $2)::integer
    WHEN 'quarter' THEN (extract(year from $3)::integer * 4 + extract(quarter from $3)::integer) - (extract(year from $2)::integer * 4 + extract(quarter from $2)::integer)
    WHEN 'month' THEN (extract(year from $3)::integer * 12 + extract(month from $3)::integer) - (extract(year from $2)::integer * 12 + extract(month from $2)::integer)
    WHEN 'day' THEN ($3::date - $2::date) WHEN 'doy' THEN ($3::date - $2::date)
    WHEN 'week' THEN ((($3::date - extract(dow from $3)::integer) - ($2::date - extract(dow from $2)::integer)) / 7)
    WHEN 'hour' THEN (extract(epoch from date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600)::integer
    WHEN 'minute' THEN (extract(epoch from date_trunc('minute', $3) - date_trunc('minute', $2)) / 60)::integer
    WHEN 'second' THEN extract(epoch from date_trunc('second', $3) - date_trunc('second', $2))::integer
    WHEN 'millisecond' THEN (extract(epoch from $3 - $2) * 1000)::integer
    ELSE NULL END $f$;
CREATE OR REPLACE FUNCTION compat.dateadd(text, numeric, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT CASE compat.datepart_name($1)
    WHEN 'year' THEN $3 + trunc($2) * interval '1 year' WHEN 'quarter' THEN $3 + trunc($2) * interval '3 month'
    WHEN 'month' THEN $3 + trunc($2) * interval '1 month' WHEN 'day' THEN $3 + trunc($2) * interval '1 day'
    WHEN 'doy' THEN $3 + trunc($2) * interval '1 day' WHEN 'dow' THEN $3 + trunc($2) * interval '1 day'
    WHEN 'week' THEN $3 + trunc($2) * interval '7 day' WHEN 'hour' THEN $3 + trunc($2) * interval '1 hour'
    WHEN 'minute' THEN $3 + trunc($2) * interval '1 minute' WHEN 'second' THEN $3 + trunc($2) * interval '1 second'
    WHEN 'millisecond' THEN $3 + trunc($2) * interval '1 millisecond' END $f$;
CREATE OR REPLACE FUNCTION compat.eomonth(timestamp, integer DEFAULT 0) RETURNS date LANGUAGE sql IMMUTABLE STRICT AS
  $f$SELECT (date_trunc('month', $1) + ($2 + 1) * interval '1 month' - interval '1 day')::date$f$;
CREATE OR REPLACE FUNCTION compat.datefromparts(integer, integer, integer) RETURNS date LANGUAGE sql IMMUTABLE STRICT AS 'SELECT make_date($1, $2, $3)';

-- CONVERT / CAST helpers: to string with a style, from string with a style, to int with truncation.
CREATE OR REPLACE FUNCTION compat.tostr(timestamp, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $f$
  SELECT CASE $2
    WHEN 1 THEN to_char($1, 'MM/DD/YY') WHEN 101 THEN to_char($1, 'MM/DD/YYYY')
    WHEN 2 THEN to_char($1, 'YY.MM.DD') WHEN 102 THEN to_char($1, 'YYYY.MM.DD')
    WHEN 3 THEN to_char($1, 'DD/MM/YY') WHEN 103 THEN to_char($1, 'DD/MM/YYYY')
    WHEN 4 THEN to_char($1, 'DD.MM.YY') WHEN 104 THEN to_char($1, 'DD.MM.YYYY')
    WHEN 5 THEN to_char($1, 'DD-MM-YY') WHEN 105 THEN to_char($1, 'DD-MM-YYYY')
    WHEN 6 THEN to_char($1, 'DD Mon YY') WHEN 106 THEN to_char($1, 'DD Mon YYYY')
    WHEN 7 THEN to_char($1, 'Mon DD, YY') WHEN 107 THEN to_char($1, 'Mon DD, YYYY')
    WHEN 8 THEN to_char($1, 'HH24:MI:SS') WHEN 108 THEN to_char($1, 'HH24:MI:SS')
    WHEN 10 THEN to_char($1, 'MM-DD-YY') WHEN 110 THEN to_char($1, 'MM-DD-YYYY')
    WHEN 11 THEN to_char($1, 'YY/MM/DD') WHEN 111 THEN to_char($1, 'YYYY/MM/DD')
    WHEN 12 THEN to_char($1, 'YYMMDD') WHEN 112 THEN to_char($1, 'YYYYMMDD')
    WHEN 20 THEN to_char($1, 'YYYY-MM-DD HH24:MI:SS') WHEN 120 THEN to_char($1, 'YYYY-MM-DD HH24:MI:SS')
    WHEN 21 THEN to_char($1, 'YYYY-MM-DD HH24:MI:SS.MS') WHEN 121 THEN to_char($1, 'YYYY-MM-DD HH24:MI:SS.MS')
    WHEN 23 THEN to_char($1, 'YYYY-MM-DD') WHEN 126 THEN to_char($1, 'YYYY-MM-DD"T"HH24:MI:SS.MS')
    WHEN 127 THEN to_char($1, 'YYYY-MM-DD"T"HH24:MI:SS.MS')
    WHEN 114 THEN to_char($1, 'HH24:MI:SS:MS') WHEN 14 THEN to_char($1, 'HH24:MI:SS:MS')
    WHEN 0 THEN to_char($1, 'Mon DD YYYY FMHH12:MIAM') WHEN 100 THEN to_char($1, 'Mon DD YYYY FMHH12:MIAM')
    ELSE 'SQL Server stand-in: CONVERT style ' || $2 || ' is not supported' END $f$;
CREATE OR REPLACE FUNCTION compat.tostr(date, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS
  'SELECT CASE WHEN $2 = 0 THEN to_char($1, ''YYYY-MM-DD'') ELSE compat.tostr($1::timestamp, $2) END';
CREATE OR REPLACE FUNCTION compat.tostr(boolean, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT CASE WHEN $1 THEN ''1'' ELSE ''0'' END';
CREATE OR REPLACE FUNCTION compat.tostr(integer, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1::text';
CREATE OR REPLACE FUNCTION compat.tostr(bigint, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1::text';
CREATE OR REPLACE FUNCTION compat.tostr(smallint, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1::text';
CREATE OR REPLACE FUNCTION compat.tostr(numeric, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1::text';
CREATE OR REPLACE FUNCTION compat.tostr(double precision, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1::text';
CREATE OR REPLACE FUNCTION compat.tostr(text, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1';
CREATE OR REPLACE FUNCTION compat.tostr(uuid, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS 'SELECT upper($1::text)';
-- a string read as the session reads dates (SET DATEFORMAT / SET LANGUAGE) or by its style; a blank string is 1900-01-01.
CREATE OR REPLACE FUNCTION compat.todate(text, integer) RETURNS timestamp LANGUAGE plpgsql STABLE STRICT AS $f$
DECLARE old text := current_setting('datestyle'); r timestamp;
BEGIN
  IF btrim($1) = '' THEN RETURN '1900-01-01'; END IF;
  IF $2 IN (3, 103, 4, 104, 5, 105, 6, 106) THEN PERFORM set_config('datestyle', 'ISO, DMY', true);
  ELSIF $2 IN (1, 101, 10, 110, 7, 107) THEN PERFORM set_config('datestyle', 'ISO, MDY', true); END IF;
  r := $1::timestamp;
  PERFORM set_config('datestyle', old, true);
  RETURN r;
END $f$;
CREATE OR REPLACE FUNCTION compat.todate(timestamp, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1';
CREATE OR REPLACE FUNCTION compat.todate(timestamptz, integer) RETURNS timestamp LANGUAGE sql STABLE STRICT AS 'SELECT $1::timestamp';
-- a string compared with a datetime is converted to datetime (datetime has the higher precedence).
DO $$ DECLARE op text; f text; BEGIN
  FOREACH op IN ARRAY ARRAY['=', '<>', '<', '<=', '>', '>='] LOOP
    f := CASE op WHEN '=' THEN 'eq' WHEN '<>' THEN 'ne' WHEN '<' THEN 'lt' WHEN '<=' THEN 'le' WHEN '>' THEN 'gt' ELSE 'ge' END;
    EXECUTE format('CREATE OR REPLACE FUNCTION compat.text_%s_ts(text, timestamp) RETURNS boolean LANGUAGE sql STABLE STRICT AS %L', f, 'SELECT compat.todate($1, 0) ' || op || ' $2');
    EXECUTE format('CREATE OR REPLACE FUNCTION compat.ts_%s_text(timestamp, text) RETURNS boolean LANGUAGE sql STABLE STRICT AS %L', f, 'SELECT $1 ' || op || ' compat.todate($2, 0)');
    IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprcode = format('compat.text_%s_ts', f)::regproc) THEN
      EXECUTE format('CREATE OPERATOR compat.%s (LEFTARG = text, RIGHTARG = timestamp, FUNCTION = compat.text_%s_ts)', op, f);
      EXECUTE format('CREATE OPERATOR compat.%s (LEFTARG = timestamp, RIGHTARG = text, FUNCTION = compat.ts_%s_text)', op, f);
    END IF;
  END LOOP;
END $$;
-- blank text is 0 for the integer types, as on SQL Server.
CREATE OR REPLACE FUNCTION compat.toint(text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT CASE WHEN btrim($1) = '''' THEN 0 ELSE $1::integer END';
CREATE OR REPLACE FUNCTION compat.toint(numeric) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT trunc($1)::integer';
CREATE OR REPLACE FUNCTION compat.toint(double precision) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT trunc($1)::integer';
CREATE OR REPLACE FUNCTION compat.toint(integer) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1';
CREATE OR REPLACE FUNCTION compat.toint(bigint) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1::integer';
CREATE OR REPLACE FUNCTION compat.toint(boolean) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS 'SELECT CASE WHEN $1 THEN 1 ELSE 0 END';
CREATE OR REPLACE FUNCTION compat.tobigint(text) RETURNS bigint LANGUAGE sql IMMUTABLE STRICT AS 'SELECT CASE WHEN btrim($1) = '''' THEN 0 ELSE $1::bigint END';
CREATE OR REPLACE FUNCTION compat.tobigint(numeric) RETURNS bigint LANGUAGE sql IMMUTABLE STRICT AS 'SELECT trunc($1)::bigint';
CREATE OR REPLACE FUNCTION compat.tobigint(double precision) RETURNS bigint LANGUAGE sql IMMUTABLE STRICT AS 'SELECT trunc($1)::bigint';
CREATE OR REPLACE FUNCTION compat.tobigint(bigint) RETURNS bigint LANGUAGE sql IMMUTABLE STRICT AS 'SELECT $1';
CREATE OR REPLACE FUNCTION compat.tobigint(boolean) RETURNS bigint LANGUAGE sql IMMUTABLE STRICT AS 'SELECT CASE WHEN $1 THEN 1 ELSE 0 END';

-- identity, names, catalogue
CREATE OR REPLACE FUNCTION compat.scope_identity() RETURNS numeric(38,0) LANGUAGE plpgsql VOLATILE AS $f$
BEGIN RETURN lastval(); EXCEPTION WHEN others THEN RETURN NULL; END $f$;
CREATE OR REPLACE FUNCTION compat.db_name() RETURNS text LANGUAGE sql STABLE AS $f$SELECT current_setting('auditanet.dbname', true)$f$;
CREATE OR REPLACE FUNCTION compat.db_id(text DEFAULT NULL) RETURNS integer LANGUAGE sql STABLE AS
  $f$SELECT oid::integer FROM pg_namespace WHERE nspname = lower(coalesce($1, current_setting('auditanet.db', true)))$f$;
CREATE OR REPLACE FUNCTION compat.type_id(text) RETURNS integer LANGUAGE sql STABLE AS
  $f$SELECT CASE WHEN EXISTS (SELECT 1 FROM compat.tabletypes t WHERE t.db = current_setting('auditanet.db', true)
    AND t.name = lower(regexp_replace(replace(replace($1, '[', ''), ']', ''), '^.*\.', ''))) THEN 257 END$f$;
CREATE OR REPLACE FUNCTION compat.suser_sname() RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT ''sa''';
CREATE OR REPLACE FUNCTION compat.host_name() RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT ''localhost''';
CREATE OR REPLACE FUNCTION compat.origname(oid, integer, text) RETURNS text LANGUAGE sql STABLE AS
  $f$SELECT coalesce(nullif(split_part(coalesce(col_description($1, $2), ''), E'\t', 1), ''), $3)$f$;
CREATE OR REPLACE FUNCTION compat.objname(oid, text) RETURNS text LANGUAGE sql STABLE AS
  $f$SELECT coalesce(nullif(obj_description($1, 'pg_class'), ''), $2)$f$;
CREATE OR REPLACE FUNCTION compat.sqltype(oid, integer, oid, integer) RETURNS text LANGUAGE sql STABLE AS $f$
  SELECT coalesce(nullif(split_part(coalesce(col_description($1, $2), ''), E'\t', 2), ''),
    CASE format_type($3, NULL) WHEN 'integer' THEN 'int' WHEN 'bigint' THEN 'bigint' WHEN 'smallint' THEN 'smallint'
      WHEN 'boolean' THEN 'bit' WHEN 'numeric' THEN 'decimal(' || ((($4 - 4) >> 16) & 65535) || ',' || (($4 - 4) & 65535) || ')'
      WHEN 'double precision' THEN 'float' WHEN 'real' THEN 'real' WHEN 'date' THEN 'date'
      WHEN 'timestamp without time zone' THEN 'datetime' WHEN 'uuid' THEN 'uniqueidentifier' WHEN 'bytea' THEN 'varbinary(max)'
      WHEN 'character varying' THEN 'nvarchar(' || CASE WHEN $4 > 4 THEN ($4 - 4)::text ELSE 'max' END || ')'
      ELSE 'nvarchar(max)' END) $f$;
CREATE OR REPLACE FUNCTION compat.object_id(text, text DEFAULT NULL) RETURNS integer LANGUAGE plpgsql STABLE AS $f$
DECLARE parts text[]; nm text; v_db text; v_ns text; r integer;
BEGIN
  IF $1 IS NULL THEN RETURN NULL; END IF;
  parts := string_to_array(replace(replace(replace($1, '[', ''), ']', ''), '"', ''), '.');
  nm := lower(parts[array_length(parts, 1)]);
  v_db := CASE WHEN array_length(parts, 1) >= 3 AND parts[array_length(parts, 1) - 2] <> '' THEN lower(parts[array_length(parts, 1) - 2])
             ELSE current_setting('auditanet.db', true) END;
  v_ns := CASE WHEN array_length(parts, 1) >= 2 AND lower(parts[array_length(parts, 1) - 1]) NOT IN ('', 'dbo')
             THEN v_db || '.' || lower(parts[array_length(parts, 1) - 1]) ELSE v_db END;
  IF left(nm, 1) = '#' THEN
    SELECT c.oid::integer INTO r FROM pg_class c WHERE c.relnamespace = pg_my_temp_schema() AND c.relname = nm;
    RETURN r;
  END IF;
  IF $2 IS NULL OR upper($2) NOT IN ('P', 'PC', 'FN', 'IF', 'TF') THEN
    SELECT c.oid::integer INTO r FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
      WHERE n.nspname = v_ns AND c.relname = nm AND c.relkind IN ('r', 'v', 'p', 'm')
        AND ($2 IS NULL OR (upper($2) = 'U' AND c.relkind IN ('r', 'p')) OR (upper($2) = 'V' AND c.relkind = 'v'));
    IF r IS NOT NULL THEN RETURN r; END IF;
  END IF;
  IF $2 IS NULL OR upper($2) IN ('P', 'PC') THEN
    SELECT 1000000000 + p.id INTO r FROM compat.procs p WHERE p.db = v_db AND lower(p.name) = nm;
  END IF;
  IF r IS NULL AND ($2 IS NULL OR upper($2) = 'FN') THEN
    SELECT p.oid::integer INTO r FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace WHERE n.nspname = v_db AND p.proname = nm LIMIT 1;
  END IF;
  RETURN r;
END $f$;

-- type is char(2) as in SQL Server, whose comparisons ignore trailing blanks ('P ' = 'P'); views of an older type are replaced.
DO $$ BEGIN
  IF EXISTS (SELECT 1 FROM pg_attribute WHERE attrelid = to_regclass('sys.objects') AND attname = 'type' AND atttypid <> 'bpchar'::regtype) THEN DROP VIEW sys.objects CASCADE; END IF;
  IF EXISTS (SELECT 1 FROM pg_attribute WHERE attrelid = to_regclass('sys.temp_objects') AND attname = 'type' AND atttypid <> 'bpchar'::regtype) THEN DROP VIEW sys.temp_objects; END IF;
END $$;
CREATE OR REPLACE VIEW sys.objects AS
  SELECT compat.objname(c.oid, c.relname)::compat.citext AS name, c.oid::integer AS object_id, 1 AS schema_id, 0 AS parent_object_id,
    (CASE c.relkind WHEN 'v' THEN 'V ' ELSE 'U ' END)::char(2) AS type,
    (CASE c.relkind WHEN 'v' THEN 'VIEW' ELSE 'USER_TABLE' END)::compat.citext AS type_desc,
    now()::timestamp(3) AS create_date, now()::timestamp(3) AS modify_date, false AS is_ms_shipped
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE n.nspname = current_setting('auditanet.db', true) AND c.relkind IN ('r', 'v', 'p')
  UNION ALL
  SELECT p.name::compat.citext, 1000000000 + p.id, 1, 0, 'P '::char(2), 'SQL_STORED_PROCEDURE'::compat.citext, p.created::timestamp(3), p.modified::timestamp(3), false
  FROM compat.procs p WHERE p.db = current_setting('auditanet.db', true);
CREATE OR REPLACE VIEW sys.sysobjects AS SELECT name, object_id AS id, type AS xtype, type, 1 AS uid, create_date AS crdate FROM sys.objects;
CREATE OR REPLACE VIEW sys.tables AS SELECT * FROM sys.objects WHERE type = 'U ';
CREATE OR REPLACE VIEW sys.views AS SELECT * FROM sys.objects WHERE type = 'V ';
CREATE OR REPLACE VIEW sys.procedures AS SELECT * FROM sys.objects WHERE type = 'P ';
CREATE OR REPLACE VIEW sys.temp_objects AS
  SELECT c.relname::compat.citext AS name, c.oid::integer AS object_id, c.oid::integer AS id, 'U '::char(2) AS type, 'U '::char(2) AS xtype
  FROM pg_class c WHERE c.relnamespace = pg_my_temp_schema() AND c.relkind = 'r';
-- indexes are created as "table$index" (see Translator.CreateIndex)
CREATE OR REPLACE VIEW sys.indexes AS
  SELECT i.indrelid::integer AS object_id, (CASE WHEN strpos(c.relname, '$') > 0 THEN substr(c.relname, strpos(c.relname, '$') + 1) ELSE c.relname END)::compat.citext AS name,
    c.oid::integer AS index_id, (CASE WHEN i.indisprimary THEN 1 ELSE 2 END) AS type, i.indisunique AS is_unique, i.indisprimary AS is_primary_key
  FROM pg_index i JOIN pg_class c ON c.oid = i.indexrelid JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE n.nspname = current_setting('auditanet.db', true);
CREATE OR REPLACE VIEW sys.schemas AS SELECT 'dbo'::compat.citext AS name, 1 AS schema_id, 1 AS principal_id;
CREATE OR REPLACE VIEW sys.databases AS
  SELECT n.nspname::compat.citext AS name, n.oid::integer AS database_id, now()::timestamp(3) AS create_date, 0 AS state, 'ONLINE'::compat.citext AS state_desc
  FROM pg_namespace n WHERE n.nspname NOT IN ('compat', 'sys', 'sqlis', 'public', 'information_schema') AND n.nspname NOT LIKE 'pg\_%' AND strpos(n.nspname, '.') = 0;
CREATE OR REPLACE VIEW sys.columns AS
  SELECT c.oid::integer AS object_id, compat.origname(c.oid, a.attnum, a.attname)::compat.citext AS name, a.attnum::integer AS column_id,
    split_part(compat.sqltype(c.oid, a.attnum, a.atttypid, a.atttypmod), '(', 1)::compat.citext AS type_name,
    0 AS system_type_id, 0 AS user_type_id, -1 AS max_length, 0 AS precision, 0 AS scale,
    NOT a.attnotnull AS is_nullable, a.attidentity <> '' AS is_identity, false AS is_computed
  FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE (n.nspname = current_setting('auditanet.db', true) OR c.relnamespace = pg_my_temp_schema()) AND a.attnum > 0 AND NOT a.attisdropped AND c.relkind IN ('r', 'v', 'p');
CREATE OR REPLACE VIEW sqlis.tables AS
  SELECT n.nspname::compat.citext AS table_catalog, 'dbo'::compat.citext AS table_schema, compat.objname(c.oid, c.relname)::compat.citext AS table_name,
    (CASE c.relkind WHEN 'v' THEN 'VIEW' ELSE 'BASE TABLE' END)::compat.citext AS table_type
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE n.nspname = current_setting('auditanet.db', true) AND c.relkind IN ('r', 'v', 'p');
CREATE OR REPLACE VIEW sqlis.columns AS
  SELECT n.nspname::compat.citext AS table_catalog, 'dbo'::compat.citext AS table_schema, compat.objname(c.oid, c.relname)::compat.citext AS table_name,
    compat.origname(c.oid, a.attnum, a.attname)::compat.citext AS column_name, a.attnum::integer AS ordinal_position,
    pg_get_expr(d.adbin, d.adrelid)::compat.citext AS column_default, (CASE WHEN a.attnotnull THEN 'NO' ELSE 'YES' END)::compat.citext AS is_nullable,
    split_part(compat.sqltype(c.oid, a.attnum, a.atttypid, a.atttypmod), '(', 1)::compat.citext AS data_type,
    (CASE WHEN compat.sqltype(c.oid, a.attnum, a.atttypid, a.atttypmod) ~ 'char\((max|\d+)\)'
      THEN coalesce(nullif(substring(compat.sqltype(c.oid, a.attnum, a.atttypid, a.atttypmod) from 'char\((\d+)\)'), '')::integer, -1) END) AS character_maximum_length,
    (CASE WHEN a.atttypid = 'numeric'::regtype AND a.atttypmod > 4 THEN ((a.atttypmod - 4) >> 16) & 65535
          WHEN a.atttypid = 'integer'::regtype THEN 10 WHEN a.atttypid = 'bigint'::regtype THEN 19 END) AS numeric_precision,
    (CASE WHEN a.atttypid = 'numeric'::regtype AND a.atttypmod > 4 THEN (a.atttypmod - 4) & 65535
          WHEN a.atttypid IN ('integer'::regtype, 'bigint'::regtype) THEN 0 END) AS numeric_scale
  FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
  LEFT JOIN pg_attrdef d ON d.adrelid = a.attrelid AND d.adnum = a.attnum
  WHERE n.nspname = current_setting('auditanet.db', true) AND a.attnum > 0 AND NOT a.attisdropped AND c.relkind IN ('r', 'v', 'p');
CREATE OR REPLACE VIEW sqlis.routines AS
  SELECT p.db::compat.citext AS routine_catalog, 'dbo'::compat.citext AS routine_schema, p.name::compat.citext AS routine_name,
    'PROCEDURE'::compat.citext AS routine_type, p.src::compat.citext AS routine_definition
  FROM compat.procs p WHERE p.db = current_setting('auditanet.db', true);
""";
}
