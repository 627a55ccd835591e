-- Part of the SQL Server stand-in: SQL Server cannot run here, so this program speaks TDS on
-- 127.0.0.1:1433 and runs the T-SQL it receives, translated, on PostgreSQL.
-- What the translated T-SQL needs in PostgreSQL: the dbo schema, rowversion, bit compared with
-- 0/1, + on strings and the T-SQL functions the project's SQL calls.
CREATE SCHEMA IF NOT EXISTS dbo;

-- timestamp (rowversion) columns: a new value on insert (default) and on every update (trigger)
CREATE SEQUENCE IF NOT EXISTS public.standin_rowversion;
CREATE OR REPLACE FUNCTION public.standin_rowversion() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  NEW := jsonb_populate_record(NEW, jsonb_build_object(TG_ARGV[0], '\x' || encode(int8send(nextval('public.standin_rowversion')), 'hex')));
  RETURN NEW;
END $$;

-- tinyint: the stand-in answers columns of this domain as tinyint (Byte)
CREATE DOMAIN public.tinyint AS smallint CHECK (VALUE BETWEEN 0 AND 255);

-- SET bitcol = 1, INSERT of 0/1 into bit columns
UPDATE pg_cast SET castcontext = 'a' WHERE castsource = 'int4'::regtype AND casttarget = 'bool'::regtype;

-- bitcol = 1, bitcol <> 1, 0 = bitcol
CREATE OR REPLACE FUNCTION public.standin_bool_eq(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = ($2 <> 0)';
CREATE OR REPLACE FUNCTION public.standin_bool_ne(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 <> ($2 <> 0)';
CREATE OR REPLACE FUNCTION public.standin_int_eq(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) = $2';
CREATE OR REPLACE FUNCTION public.standin_int_ne(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) <> $2';
CREATE OPERATOR public.= (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = public.standin_bool_eq);
CREATE OPERATOR public.<> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = public.standin_bool_ne);
CREATE OPERATOR public.= (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = public.standin_int_eq);
CREATE OPERATOR public.<> (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = public.standin_int_ne);

-- 'a' + col
CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

CREATE OR REPLACE FUNCTION public.getdate() RETURNS timestamp LANGUAGE sql STABLE AS
  $$SELECT date_trunc('milliseconds', statement_timestamp()::timestamp)$$;
CREATE OR REPLACE FUNCTION public.getutcdate() RETURNS timestamp LANGUAGE sql STABLE AS
  $$SELECT date_trunc('milliseconds', statement_timestamp() AT TIME ZONE 'UTC')$$;
CREATE OR REPLACE FUNCTION public.sysdatetime() RETURNS timestamp LANGUAGE sql STABLE AS
  $$SELECT statement_timestamp()::timestamp$$;

-- the date part comes as a literal written by the translator ('day', 'month', ...)
CREATE OR REPLACE FUNCTION public.dateadd(text, double precision, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$
SELECT CASE $1
  WHEN 'year' THEN $3 + make_interval(years => trunc($2)::int)
  WHEN 'quarter' THEN $3 + make_interval(months => 3 * trunc($2)::int)
  WHEN 'month' THEN $3 + make_interval(months => trunc($2)::int)
  WHEN 'week' THEN $3 + make_interval(weeks => trunc($2)::int)
  WHEN 'hour' THEN $3 + make_interval(hours => trunc($2)::int)
  WHEN 'minute' THEN $3 + make_interval(mins => trunc($2)::int)
  WHEN 'second' THEN $3 + make_interval(secs => trunc($2))
  WHEN 'millisecond' THEN $3 + make_interval(secs => trunc($2) / 1000)
  ELSE $3 + make_interval(days => trunc($2)::int) END $$;

-- counts the boundaries crossed, as T-SQL does
CREATE OR REPLACE FUNCTION public.datediff(text, timestamp, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
SELECT (CASE $1
  WHEN 'year' THEN extract(year from $3) - extract(year from $2)
  WHEN 'quarter' THEN (extract(year from $3) - extract(year from $2)) * 4 + extract(quarter from $3) - extract(quarter from $2)
  WHEN 'month' THEN (extract(year from $3) - extract(year from $2)) * 12 + extract(month from $3) - extract(month from $2)
  WHEN 'week' THEN (date_trunc('week', $3 + interval '1 day')::date - date_trunc('week', $2 + interval '1 day')::date) / 7
  WHEN 'hour' THEN extract(epoch from date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600
  WHEN 'minute' THEN extract(epoch from date_trunc('minute', $3) - date_trunc('minute', $2)) / 60
  WHEN 'second' THEN extract(epoch from date_trunc('second', $3) - date_trunc('second', $2))
  WHEN 'millisecond' THEN extract(epoch from date_trunc('milliseconds', $3) - date_trunc('milliseconds', $2)) * 1000
  ELSE $3::date - $2::date END)::integer $$;

CREATE OR REPLACE FUNCTION public.datepart(text, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
SELECT CASE $1
  WHEN 'weekday' THEN extract(dow from $2)::integer + 1
  WHEN 'dayofyear' THEN extract(doy from $2)::integer
  WHEN 'week' THEN (extract(doy from $2)::integer + extract(dow from date_trunc('year', $2))::integer - 1) / 7 + 1
  WHEN 'millisecond' THEN floor(extract(milliseconds from $2))::integer % 1000
  ELSE floor(date_part($1, $2))::integer END $$;

CREATE OR REPLACE FUNCTION public.year(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT extract(year from $1)::integer';
CREATE OR REPLACE FUNCTION public.month(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT extract(month from $1)::integer';
CREATE OR REPLACE FUNCTION public.day(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT extract(day from $1)::integer';
CREATE OR REPLACE FUNCTION public.len(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT length(rtrim($1))';
CREATE OR REPLACE FUNCTION public.charindex(text, text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT strpos($2, $1)';
