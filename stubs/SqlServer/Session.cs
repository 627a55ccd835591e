// Part of the SQL Server stand-in: SQL Server cannot run here, so this program speaks TDS on
// 127.0.0.1:1433 and runs the T-SQL it receives, translated, on PostgreSQL.
using System.Collections.Concurrent;
using Npgsql;
using NpgsqlTypes;

namespace RENRILIO.Stubs.SqlServer
{
    /// <summary>
    /// What the translator needs to know of the database: identity columns and the spelling of the
    /// column names as the DDL wrote them (kept as column comments).
    /// </summary>
    public class Catalog
    {
        private Dictionary<string, string> identity = new Dictionary<string, string>();
        private Dictionary<string, string> spellings = new Dictionary<string, string>();
        private HashSet<long> tinyints = new HashSet<long>();
        private static readonly System.Reflection.MethodInfo getField = typeof(NpgsqlDataReader).GetMethod("GetField",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, new[] { typeof(int) });

        public void Load(NpgsqlConnection conn)
        {
            var identities = new Dictionary<string, string>();
            var spellingsByLower = new Dictionary<string, string>();
            using (var cmd = new NpgsqlCommand("SELECT n.nspname, c.relname, a.attname FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid "
                + "JOIN pg_namespace n ON n.oid = c.relnamespace WHERE a.attidentity <> ''", conn))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                    identities[r.GetString(0) + "." + r.GetString(1)] = r.GetString(2);
            using (var cmd = new NpgsqlCommand("SELECT d.description FROM pg_description d JOIN pg_class c ON c.oid = d.objoid WHERE d.objsubid > 0", conn))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                    spellingsByLower[r.GetString(0).ToLowerInvariant()] = r.GetString(0);
            var tinyintColumns = new HashSet<long>();
            using (var cmd = new NpgsqlCommand("SELECT a.attrelid, a.attnum FROM pg_attribute a WHERE a.atttypid = to_regtype('public.tinyint')", conn))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                    tinyintColumns.Add(((long)(uint)r.GetValue(0) << 16) | (ushort)r.GetInt16(1));
            identity = identities;
            spellings = spellingsByLower;
            tinyints = tinyintColumns;
        }

        public string IdentityColumn(string schema, string table)
        {
            string col;
            identity.TryGetValue(schema.ToLowerInvariant() + "." + table.ToLowerInvariant(), out col);
            return col;
        }

        /// <summary>
        /// A result column read from a tinyint column (a domain over smallint, which PostgreSQL
        /// reports as smallint): its table and column number come from Npgsql's field description.
        /// </summary>
        public bool IsTinyInt(NpgsqlDataReader r, int i)
        {
            if (tinyints.Count == 0)
                return false;
            var field = getField.Invoke(r, new object[] { i });
            var t = field.GetType();
            uint table = (uint)t.GetProperty("TableOID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(field);
            short attnum = (short)t.GetProperty("ColumnAttributeNumber", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(field);
            return tinyints.Contains(((long)table << 16) | (ushort)attnum);
        }

        public string Spelling(string name)
        {
            string s;
            return name == name.ToLowerInvariant() && spellings.TryGetValue(name, out s) ? s : name;
        }
    }

    /// <summary>
    /// The state of one client connection: its PostgreSQL connection and transaction, the T-SQL
    /// variables, @@ROWCOUNT and SCOPE_IDENTITY().
    /// </summary>
    public class Session : IDisposable
    {
        private static readonly Catalog catalog = new Catalog();
        private static readonly Translator translator = new Translator(catalog);
        private static readonly ConcurrentDictionary<string, List<Stmt>> cache = new ConcurrentDictionary<string, List<Stmt>>();
        private static bool catalogLoaded;

        private readonly NpgsqlConnection conn;
        private NpgsqlTransaction tx;
        private long txId;
        private readonly Dictionary<string, Tuple<object, NpgsqlDbType>> variables = new Dictionary<string, Tuple<object, NpgsqlDbType>>();
        private object scopeIdentity = DBNull.Value;
        private long rowCount;

        public string LastError { get; private set; }

        public Session(string pgConnectionString)
        {
            conn = new NpgsqlConnection(pgConnectionString);
            conn.Open();
            lock (catalog)
                if (!catalogLoaded)
                {
                    catalog.Load(conn);
                    catalogLoaded = true;
                }
        }

        public void RunPrelude()
        {
            using (var s = typeof(Session).Assembly.GetManifestResourceStream("Prelude.sql"))
            using (var reader = new StreamReader(s))
            using (var cmd = new NpgsqlCommand(reader.ReadToEnd(), conn))
                cmd.ExecuteNonQuery();
        }

        public void Reset()
        {
            if (tx != null)
            {
                try { tx.Rollback(); } catch { }
                tx = null;
            }
            variables.Clear();
            scopeIdentity = DBNull.Value;
            rowCount = 0;
        }

        public long Begin()
        {
            tx = conn.BeginTransaction();
            return ++txId;
        }

        public long Commit()
        {
            if (tx != null)
                tx.Commit();
            tx = null;
            return txId;
        }

        public long Rollback()
        {
            if (tx != null)
                tx.Rollback();
            tx = null;
            return txId;
        }

        /// <summary>
        /// Runs a batch (or the statement of sp_executesql, rpc = true) and writes its answer;
        /// false when it stopped at an error.
        /// </summary>
        public bool ExecuteBatch(string sql, Dictionary<string, RpcParameter> parameters, TokenWriter w, bool rpc)
        {
            byte doneToken = rpc ? (byte)0xFF : (byte)0xFD;
            long[] pending = null;
            try
            {
                List<Stmt> cached;
                var translated = new List<Stmt>();
                foreach (var st in cache.TryGetValue(sql, out cached) ? cached : translator.TranslateBatch(sql))
                {
                    translated.Add(st);
                    if (pending != null)
                        w.Done(doneToken, (int)pending[0] | 0x01, (int)pending[1], pending[2]);
                    pending = Execute(st, parameters, w);
                }
                if (cached == null && translated.All(x => x.Kind != StmtKind.Ddl))
                    cache[sql] = translated;
                if (pending != null && !rpc)
                    w.Done(doneToken, (int)pending[0], (int)pending[1], pending[2]);
                else if (pending != null)
                    w.Done(doneToken, (int)pending[0] | 0x01, (int)pending[1], pending[2]);
                else if (!rpc)
                    w.Done(doneToken, 0, 0, 0);
                return true;
            }
            catch (Exception ex)
            {
                // The first failing statement ends the whole batch and the rest is not run. SQL
                // Server carries on after many statement-level errors unless XACT_ABORT is on.
                if (pending != null)
                    w.Done(doneToken, (int)pending[0] | 0x01, (int)pending[1], pending[2]);
                LastError = ex is PostgresException pg ? pg.MessageText + (pg.Where != null ? " (" + pg.Where + ")" : "") : ex.Message;
                Console.Error.WriteLine("error: " + LastError + "\n  in: " + sql);
                w.Error(LastError);
                if (rpc)
                    w.Done(0xFE, 0x0002, 0xE0, 0);
                else
                    w.Done(0xFD, 0x0002, 0, 0);
                return false;
            }
        }

        /// <summary>Runs one statement; gives back DONE status and current command.</summary>
        private long[] Execute(Stmt st, Dictionary<string, RpcParameter> parameters, TokenWriter w)
        {
            switch (st.Kind)
            {
                case StmtKind.Nop:
                    return Done(0, 0, 0);
                case StmtKind.Begin:
                    // A BEGIN TRANSACTION inside an open one does nothing, and the first COMMIT
                    // commits all the work. In SQL Server, nested BEGINs raise @@TRANCOUNT and
                    // only the outermost COMMIT commits.
                    if (tx == null) Begin();
                    return Done(0, 0, 0);
                case StmtKind.Commit:
                    Commit();
                    return Done(0, 0, 0);
                case StmtKind.Rollback:
                    Rollback();
                    return Done(0, 0, 0);
                case StmtKind.Ddl:
                    using (var cmd = Command(st, parameters))
                        cmd.ExecuteNonQuery();
                    lock (catalog)
                        catalog.Load(conn);
                    cache.Clear();
                    return Done(0, 0, 0);
                case StmtKind.IdentityInsertOff:
                    // setval moves the sequence to the highest stored value plus one. It can also
                    // move the sequence back when the highest rows were deleted, while SQL
                    // Server's identity value does not go down this way.
                    if (st.Column != null)
                        using (var cmd = new NpgsqlCommand("SELECT setval(pg_get_serial_sequence('" + st.Table.Replace("'", "''") + "', '" + st.Column.Replace("'", "''")
                            + "'), coalesce(max(" + Emitter.Quote(st.Column) + "), 0) + 1, false) FROM " + st.Table, conn, tx))
                            cmd.ExecuteNonQuery();
                    return Done(0, 0, 0);
                case StmtKind.Insert:
                case StmtKind.Update:
                case StmtKind.Delete:
                    {
                        int curCmd = st.Kind == StmtKind.Insert ? 0xC3 : st.Kind == StmtKind.Delete ? 0xC4 : 0xC5;
                        long count = 0;
                        using (var cmd = Command(st, parameters))
                        {
                            if (st.ReturnsIdentity)
                            {
                                using (var r = cmd.ExecuteReader())
                                    while (r.Read())
                                    {
                                        scopeIdentity = r.GetValue(0);
                                        count++;
                                    }
                            }
                            else
                                count = cmd.ExecuteNonQuery();
                        }
                        rowCount = count;
                        return Done(0x10, curCmd, count);
                    }
                default:
                    {
                        using (var cmd = Command(st, parameters))
                        using (var r = cmd.ExecuteReader())
                        {
                            if (st.Kind != StmtKind.Query || st.AssignVariables.Count > 0)
                            {
                                // The variables take their values from the first row, while
                                // @@ROWCOUNT counts all rows. SQL Server assigns from the last row
                                // returned.
                                bool any = r.Read();
                                for (int i = 0; i < st.AssignVariables.Count; i++)
                                    if (any || st.Kind == StmtKind.Declare)
                                        variables[st.AssignVariables[i]] = Tuple.Create(any ? r.GetValue(i) : DBNull.Value, TypeOf(r.GetFieldType(i)));
                                int n = any ? 1 : 0;
                                while (r.Read()) n++;
                                rowCount = n;
                                return Done(0, 0, 0);
                            }
                            long rows = ResultSet(r, w);
                            rowCount = rows;
                            return Done(0x10, 0xC1, rows);
                        }
                    }
            }
        }

        private static long[] Done(int status, int curCmd, long count)
        {
            return new long[] { status, curCmd, count };
        }

        private static NpgsqlDbType TypeOf(Type t)
        {
            if (t == typeof(int)) return NpgsqlDbType.Integer;
            if (t == typeof(short)) return NpgsqlDbType.Smallint;
            if (t == typeof(long)) return NpgsqlDbType.Bigint;
            if (t == typeof(bool)) return NpgsqlDbType.Boolean;
            if (t == typeof(decimal)) return NpgsqlDbType.Numeric;
            if (t == typeof(double)) return NpgsqlDbType.Double;
            if (t == typeof(float)) return NpgsqlDbType.Real;
            if (t == typeof(DateTime)) return NpgsqlDbType.Timestamp;
            if (t == typeof(Guid)) return NpgsqlDbType.Uuid;
            if (t == typeof(byte[])) return NpgsqlDbType.Bytea;
            return NpgsqlDbType.Text;
        }

        private NpgsqlCommand Command(Stmt st, Dictionary<string, RpcParameter> parameters)
        {
            var cmd = new NpgsqlCommand(st.Sql, conn, tx);
            foreach (var name in st.Params)
            {
                var p = new NpgsqlParameter();
                RpcParameter rp;
                Tuple<object, NpgsqlDbType> v;
                if (name == "@@rowcount")
                {
                    p.NpgsqlDbType = NpgsqlDbType.Integer; p.Value = (int)rowCount;
                }
                else if (name == "@@scope_identity")
                {
                    // SCOPE_IDENTITY() is passed as bigint here, while SQL Server types it
                    // numeric(38,0).
                    p.NpgsqlDbType = NpgsqlDbType.Bigint; p.Value = scopeIdentity is DBNull ? scopeIdentity : Convert.ToInt64(scopeIdentity);
                }
                else if (parameters != null && parameters.TryGetValue(name, out rp))
                {
                    p.NpgsqlDbType = rp.PgType; p.Value = rp.Value;
                }
                else if (variables.TryGetValue(name, out v))
                {
                    p.NpgsqlDbType = v.Item2; p.Value = v.Item1;
                }
                else
                    throw new InvalidOperationException("Must declare the scalar variable \"" + name + "\".");
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>Sends the rows of a reader as COLMETADATA and ROW tokens; gives back the row count.</summary>
        private static long ResultSet(NpgsqlDataReader r, TokenWriter w)
        {
            var rows = new List<object[]>();
            while (r.Read())
            {
                var values = new object[r.FieldCount];
                r.GetValues(values);
                rows.Add(values);
            }
            var columns = new List<TdsColumn>();
            for (int i = 0; i < r.FieldCount; i++)
            {
                string name = r.GetName(i);
                var c = new TdsColumn { Name = name == "?column?" ? "" : catalog.Spelling(name) };
                var t = r.GetFieldType(i);
                // Types not listed go out as nvarchar, with their values turned to text in the
                // invariant culture below. SQL Server would report such columns under their own
                // types.
                if (t == typeof(short)) c.Kind = catalog.IsTinyInt(r, i) ? TdsKind.TinyInt : TdsKind.SmallInt;
                else if (t == typeof(int)) c.Kind = TdsKind.Int;
                else if (t == typeof(long)) c.Kind = TdsKind.BigInt;
                else if (t == typeof(bool)) c.Kind = TdsKind.Bit;
                else if (t == typeof(float)) c.Kind = TdsKind.Real;
                else if (t == typeof(double)) c.Kind = TdsKind.Float;
                else if (t == typeof(decimal)) c.Kind = TdsKind.Decimal;
                else if (t == typeof(DateTime)) c.Kind = TdsKind.DateTime;
                else if (t == typeof(Guid)) c.Kind = TdsKind.Guid;
                else if (t == typeof(byte[])) c.Kind = TdsKind.VarBinary;
                else c.Kind = TdsKind.NVarChar;
                // Every row is scanned for each column. Text longer than 4000 characters or binary
                // longer than 8000 bytes switches the column to PLP form. A decimal column gets
                // the largest scale found among its values, not the declared scale SQL Server
                // would send.
                foreach (var row in rows)
                {
                    var v = row[i];
                    if (v is DBNull)
                        continue;
                    if (c.Kind == TdsKind.NVarChar)
                    {
                        string s = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                        row[i] = s;
                        if (s.Length > 4000) c.Plp = true;
                    }
                    else if (c.Kind == TdsKind.VarBinary && ((byte[])v).Length > 8000)
                        c.Plp = true;
                    else if (c.Kind == TdsKind.Decimal)
                        c.Scale = Math.Max(c.Scale, ((decimal)v).Scale);
                }
                columns.Add(c);
            }
            w.ColMetadata(columns);
            foreach (var row in rows)
                w.Row(columns, row);
            return rows.Count;
        }

        /// <summary>
        /// RPC to a stored procedure: the PostgreSQL function of the same name gives back its OUTPUT
        /// parameters and the return status (_rs) as one row.
        /// </summary>
        public void ExecuteProcedure(string name, List<RpcParameter> parameters, TokenWriter w)
        {
            try
            {
                var parts = name.Split('.').Select(x => x.Trim('[', ']')).ToList();
                string fn = (parts.Count > 1 ? Emitter.Quote(parts[parts.Count - 2]) : "\"dbo\"") + "." + Emitter.Quote(parts.Last());
                var cmd = new NpgsqlCommand("", conn, tx);
                var args = new List<string>();
                foreach (var p in parameters)
                {
                    args.Add(RoutineWriter.Variable(p.Name) + " => $" + (args.Count + 1));
                    cmd.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = p.PgType, Value = p.Value });
                }
                cmd.CommandText = "SELECT * FROM " + fn + "(" + string.Join(", ", args) + ")";
                int status = 0;
                var outputs = new Dictionary<string, object>();
                using (cmd)
                using (var r = cmd.ExecuteReader())
                    if (r.Read())
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            if (r.GetName(i) == "_rs")
                                status = r.IsDBNull(i) ? 0 : Convert.ToInt32(r.GetValue(i));
                            else
                                outputs[r.GetName(i)] = r.GetValue(i);
                        }
                w.ReturnStatus(status);
                for (int i = 0; i < parameters.Count; i++)
                    if (parameters[i].IsOutput)
                    {
                        object v;
                        outputs.TryGetValue(RoutineWriter.Variable(parameters[i].Name), out v);
                        w.ReturnValue(i, parameters[i], v);
                    }
                w.Done(0xFE, 0, 0xE0, 0);
            }
            catch (Exception ex)
            {
                LastError = ex is PostgresException pg ? pg.MessageText + (pg.Where != null ? " (" + pg.Where + ")" : "") : ex.Message;
                Console.Error.WriteLine("error: " + LastError + "\n  in procedure: " + name);
                w.Error(LastError);
                w.Done(0xFE, 0x0002, 0xE0, 0);
            }
        }

        public void Dispose()
        {
            try
            {
                if (tx != null)
                    tx.Rollback();
            }
            catch { }
            conn.Dispose();
        }
    }
}
