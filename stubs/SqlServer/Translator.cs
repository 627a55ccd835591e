// Part of the SQL Server stand-in: SQL Server cannot run here, so this program speaks TDS on
// 127.0.0.1:1433 and runs the T-SQL it receives, translated, on PostgreSQL.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace RENRILIO.Stubs.SqlServer
{
    /// <summary>
    /// Turns each T-SQL statement of a batch into PostgreSQL text. Translator parses the batch with
    /// ScriptDom, sorts each statement by kind into a Stmt, and passes the statement's tokens to an
    /// Emitter. The Emitter writes the tokens back lower-cased and quoted, and applies its own
    /// rules to TOP, APPLY, casts, functions and types. Variables become $1..$n, numbered per Stmt
    /// through BindParam. Statements are yielded lazily, one at a time, so DDL that has already run
    /// is visible to the statements after it.
    /// </summary>
    public enum StmtKind { Query, Insert, Update, Delete, Ddl, Nop, IdentityInsertOff, Declare, SetVariable, Begin, Commit, Rollback }

    /// <summary>One T-SQL statement turned into PostgreSQL.</summary>
    public class Stmt
    {
        public StmtKind Kind;
        public string Sql;
        /// <summary>T-SQL variables bound as $1..$n, lower case ("@p0", "@@rowcount", "@@scope_identity").</summary>
        public List<string> Params = new List<string>();
        /// <summary>INSERT into a table with an identity column: returns the new keys (RETURNING).</summary>
        public bool ReturnsIdentity;
        /// <summary>Variables set by SELECT @a = ..., @b = ... or by DECLARE / SET.</summary>
        public List<string> AssignVariables = new List<string>();
        public List<string> AssignTypes = new List<string>();
        /// <summary>SET IDENTITY_INSERT ... OFF: the table and its identity column.</summary>
        public string Table, Column;
    }

    /// <summary>
    /// Turns T-SQL into PostgreSQL: ScriptDom parses it, the tokens are written out again lower-cased
    /// and quoted, and the nodes that differ (TOP, APPLY, CAST types, functions, DDL, procedures) are
    /// written by hand. All objects live in PostgreSQL under quoted lower-case names.
    /// </summary>
    public class Translator
    {
        private readonly Catalog catalog;

        public Translator(Catalog catalog)
        {
            this.catalog = catalog;
        }

        public static TSqlScript Parse(string sql)
        {
            var parser = new TSql160Parser(true);
            IList<ParseError> errors;
            var script = (TSqlScript)parser.Parse(new StringReader(sql), out errors);
            if (errors.Count > 0)
                throw new InvalidOperationException("Incorrect syntax: " + errors[0].Message + " (line " + errors[0].Line + ")");
            return script;
        }

        /// <summary>Statement by statement, so that DDL already run is known to the statements after it.</summary>
        public IEnumerable<Stmt> TranslateBatch(string sql)
        {
            var script = Parse(sql);
            foreach (var batch in script.Batches)
                foreach (var s in batch.Statements)
                    yield return Statement(s, script.ScriptTokenStream);
        }

        private Stmt Statement(TSqlStatement s, IList<TSqlParserToken> tokens)
        {
            var st = new Stmt();
            var e = new Emitter(tokens, s, name => BindParam(st, name), catalog, false);
            switch (s)
            {
                case SelectStatement sel:
                    st.Kind = StmtKind.Query;
                    e.MarkTopLevel(sel);
                    var assigns = sel.QueryExpression is QuerySpecification qs
                        ? qs.SelectElements.OfType<SelectSetVariable>().ToList() : new List<SelectSetVariable>();
                    foreach (var a in assigns)
                        st.AssignVariables.Add(a.Variable.Name.ToLowerInvariant());
                    st.Sql = e.Emit(s);
                    break;
                case InsertStatement ins:
                    st.Kind = StmtKind.Insert;
                    st.Sql = e.Emit(s);
                    var identity = IdentityOf(ins.InsertSpecification.Target);
                    if (identity != null)
                    {
                        st.Sql = st.Sql.TrimEnd().TrimEnd(';') + " RETURNING " + Emitter.Quote(identity);
                        st.ReturnsIdentity = true;
                    }
                    break;
                case UpdateStatement upd when upd.UpdateSpecification.FromClause == null
                    && upd.UpdateSpecification.SetClauses.All(c => c is AssignmentSetClause a && a.Column == null && a.Variable != null):
                    // UPDATE t SET @p = 0 WHERE ... (EF, to read back computed columns of an entity without changed
                    // columns) writes no column: the rows are matched by a SELECT that sets the variables and @@ROWCOUNT
                    st.Kind = StmtKind.Query;
                    var sets = upd.UpdateSpecification.SetClauses.Cast<AssignmentSetClause>().ToList();
                    foreach (var a in sets)
                        st.AssignVariables.Add(a.Variable.Name.ToLowerInvariant());
                    st.Sql = "SELECT " + string.Join(", ", sets.Select(a => e.Emit(a.NewValue))) + " FROM " + e.Emit(upd.UpdateSpecification.Target)
                        + (upd.UpdateSpecification.WhereClause != null ? " " + e.Emit(upd.UpdateSpecification.WhereClause) : "");
                    break;
                case UpdateStatement _:
                    st.Kind = StmtKind.Update;
                    st.Sql = e.Emit(s);
                    break;
                case DeleteStatement _:
                    st.Kind = StmtKind.Delete;
                    st.Sql = e.Emit(s);
                    break;
                case CreateSchemaStatement cs:
                    st.Kind = StmtKind.Ddl;
                    st.Sql = "CREATE SCHEMA IF NOT EXISTS " + Emitter.Quote(cs.Name.Value);
                    break;
                case CreateTableStatement ct:
                    st.Kind = StmtKind.Ddl;
                    st.Sql = CreateTable(ct, e);
                    break;
                case AlterTableAddTableElementStatement _:
                    st.Kind = StmtKind.Ddl;
                    st.Sql = e.Emit(s);
                    break;
                case CreateProcedureStatement cp:
                    st.Kind = StmtKind.Ddl;
                    st.Sql = new RoutineWriter(tokens, catalog).Procedure(cp);
                    break;
                case CreateFunctionStatement cf:
                    st.Kind = StmtKind.Ddl;
                    st.Sql = new RoutineWriter(tokens, catalog).Function(cf);
                    break;
                case SetIdentityInsertStatement si:
                    // SET IDENTITY_INSERT ON does nothing here, because identity columns are
                    // created GENERATED BY DEFAULT and so accept explicit values at any time. SQL
                    // Server rejects an explicit identity value unless IDENTITY_INSERT is ON for
                    // that table.
                    st.Kind = si.IsOn ? StmtKind.Nop : StmtKind.IdentityInsertOff;
                    st.Table = Emitter.TableName(si.Table);
                    st.Column = catalog.IdentityColumn(Emitter.SchemaOf(si.Table), si.Table.BaseIdentifier.Value);
                    break;
                // SET NOCOUNT, ANSI and other on/off options are accepted but have no effect here,
                // whereas SQL Server applies them to the session.
                case PredicateSetStatement _:
                case SetOnOffStatement _:
                    st.Kind = StmtKind.Nop;
                    break;
                case DeclareVariableStatement dv:
                    st.Kind = StmtKind.Declare;
                    var values = new List<string>();
                    foreach (var d in dv.Declarations)
                    {
                        string type = e.Type(d.DataType);
                        st.AssignVariables.Add(d.VariableName.Value.ToLowerInvariant());
                        st.AssignTypes.Add(type);
                        values.Add("CAST(" + (d.Value == null ? "NULL" : e.Emit(d.Value)) + " AS " + type + ")");
                    }
                    st.Sql = "SELECT " + string.Join(", ", values);
                    break;
                case SetVariableStatement sv:
                    st.Kind = StmtKind.SetVariable;
                    st.AssignVariables.Add(sv.Variable.Name.ToLowerInvariant());
                    st.Sql = "SELECT " + e.Emit(sv.Expression);
                    break;
                case BeginTransactionStatement _:
                    st.Kind = StmtKind.Begin;
                    break;
                case CommitTransactionStatement _:
                    st.Kind = StmtKind.Commit;
                    break;
                case RollbackTransactionStatement _:
                    st.Kind = StmtKind.Rollback;
                    break;
                // Any statement kind not listed above fails with NotSupportedException, where SQL
                // Server would run it.
                default:
                    throw new NotSupportedException("The stand-in does not run " + s.GetType().Name);
            }
            return st;
        }

        private string BindParam(Stmt st, string name)
        {
            name = name.ToLowerInvariant();
            if (name == "@@identity")
                name = "@@scope_identity";
            int i = st.Params.IndexOf(name);
            if (i < 0)
            {
                st.Params.Add(name);
                i = st.Params.Count - 1;
            }
            return "$" + (i + 1);
        }

        private string IdentityOf(TableReference target)
        {
            var t = target as NamedTableReference;
            if (t == null)
                return null;
            return catalog.IdentityColumn(Emitter.SchemaOf(t.SchemaObject), t.SchemaObject.BaseIdentifier.Value);
        }

        private string CreateTable(CreateTableStatement ct, Emitter e)
        {
            string table = Emitter.TableName(ct.SchemaObjectName);
            var parts = new List<string>();
            var after = new List<string>();
            foreach (var c in ct.Definition.ColumnDefinitions)
            {
                var sb = new StringBuilder();
                string name = c.ColumnIdentifier.Value;
                string tsqlType = Emitter.TypeName(c.DataType);
                sb.Append(Emitter.Quote(name)).Append(' ');
                if (tsqlType == "timestamp" || tsqlType == "rowversion")
                {
                    sb.Append("bytea NOT NULL DEFAULT int8send(nextval('public.standin_rowversion'))");
                    after.Add("CREATE TRIGGER " + Emitter.Quote(ct.SchemaObjectName.BaseIdentifier.Value + "_" + name)
                        + " BEFORE UPDATE ON " + table + " FOR EACH ROW EXECUTE FUNCTION public.standin_rowversion('" + name.ToLowerInvariant().Replace("'", "''") + "')");
                }
                else
                {
                    sb.Append(e.Type(c.DataType));
                    if (c.IdentityOptions != null)
                        sb.Append(" GENERATED BY DEFAULT AS IDENTITY");
                    foreach (var k in c.Constraints)
                    {
                        if (k is NullableConstraintDefinition n)
                            sb.Append(n.Nullable ? " NULL" : " NOT NULL");
                        else if (k is UniqueConstraintDefinition u && u.IsPrimaryKey)
                            sb.Append(" PRIMARY KEY");
                    }
                    if (c.DefaultConstraint != null)
                        sb.Append(" DEFAULT ").Append(e.Emit(c.DefaultConstraint.Expression));
                }
                parts.Add(sb.ToString());
                after.Add("COMMENT ON COLUMN " + table + "." + Emitter.Quote(name) + " IS '" + name.Replace("'", "''") + "'");
            }
            foreach (var k in ct.Definition.TableConstraints)
            {
                string prefix = k.ConstraintIdentifier == null ? "" : "CONSTRAINT " + Emitter.Quote(k.ConstraintIdentifier.Value) + " ";
                if (k is UniqueConstraintDefinition u)
                    parts.Add(prefix + (u.IsPrimaryKey ? "PRIMARY KEY" : "UNIQUE") + " ("
                        + string.Join(", ", u.Columns.Select(x => Emitter.Quote(x.Column.MultiPartIdentifier.Identifiers.Last().Value))) + ")");
                else
                    parts.Add(e.Emit(k));
            }
            after.Insert(0, "CREATE TABLE " + table + " (\n  " + string.Join(",\n  ", parts) + "\n)");
            return string.Join(";\n", after);
        }
    }

    /// <summary>
    /// Writes a fragment's tokens out again; the nodes registered as special are written by their
    /// own rule, which in turn writes its children the same way.
    /// </summary>
    public class Emitter
    {
        private static readonly HashSet<string> RawWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "escape", "offset", "rows", "row", "only", "next", "first", "ties", "partition", "range", "unbounded", "preceding", "following", "current"
        };

        private readonly IList<TSqlParserToken> tokens;
        private readonly Func<string, string> variable;
        private readonly Catalog catalog;
        private readonly bool routine;
        private readonly Dictionary<int, List<TSqlFragment>> specials = new Dictionary<int, List<TSqlFragment>>();
        private readonly HashSet<TSqlFragment> active = new HashSet<TSqlFragment>();
        private readonly HashSet<SelectScalarExpression> topLevel = new HashSet<SelectScalarExpression>();
        private readonly Dictionary<TSqlFragment, string> replacements = new Dictionary<TSqlFragment, string>();
        /// <summary>In a routine: the last SELECT @x = ... element, after which INTO is written.</summary>
        public Dictionary<TSqlFragment, string> IntoAfter = new Dictionary<TSqlFragment, string>();

        public Emitter(IList<TSqlParserToken> tokens, TSqlFragment root, Func<string, string> variable, Catalog catalog, bool routine)
        {
            this.tokens = tokens;
            this.variable = variable;
            this.catalog = catalog;
            this.routine = routine;
            var found = new List<TSqlFragment>();
            root.Accept(new Collector(found));
            foreach (var f in found)
            {
                if (f.FirstTokenIndex < 0)
                    continue;
                List<TSqlFragment> list;
                if (!specials.TryGetValue(f.FirstTokenIndex, out list))
                    specials[f.FirstTokenIndex] = list = new List<TSqlFragment>();
                list.Add(f);
            }
            foreach (var k in specials.Keys.ToList())
                specials[k] = specials[k].OrderByDescending(x => x.LastTokenIndex).ToList();
        }

        private class Collector : TSqlFragmentVisitor
        {
            private readonly List<TSqlFragment> found;
            public Collector(List<TSqlFragment> found) { this.found = found; }
            public override void Visit(TSqlFragment f)
            {
                if (f is QuerySpecification || f is SelectScalarExpression || f is SelectSetVariable || f is FunctionCall
                    || f is CastCall || f is ConvertCall || f is UnqualifiedJoin || f is DeleteSpecification
                    || f is InsertSpecification || f is DataTypeReference || f is ColumnReferenceExpression
                    || f is SchemaObjectName || f is LeftFunctionCall || f is RightFunctionCall)
                    found.Add(f);
            }
        }

        /// <summary>The outermost select list keeps the spelling of its column names.</summary>
        public void MarkTopLevel(SelectStatement sel)
        {
            var aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            MarkTopLevel(sel.QueryExpression, aliases);
            var orderBy = sel.QueryExpression.OrderByClause;
            // ORDER BY an output column; after UNION PostgreSQL knows only the output names, so e.ID becomes "ID"
            bool union = sel.QueryExpression is BinaryQueryExpression;
            if (orderBy != null)
                foreach (var o in orderBy.OrderByElements)
                    if (o.Expression is ColumnReferenceExpression c && c.MultiPartIdentifier != null
                        && (c.MultiPartIdentifier.Identifiers.Count == 1 || union) && aliases.ContainsKey(c.MultiPartIdentifier.Identifiers.Last().Value))
                        replacements[c] = "\"" + aliases[c.MultiPartIdentifier.Identifiers.Last().Value].Replace("\"", "\"\"") + "\"";
        }

        private void MarkTopLevel(QueryExpression q, Dictionary<string, string> aliases)
        {
            switch (q)
            {
                case QuerySpecification qs:
                    foreach (var s in qs.SelectElements.OfType<SelectScalarExpression>())
                    {
                        topLevel.Add(s);
                        string alias = AliasOf(s);
                        if (alias != null && !aliases.ContainsKey(alias))
                            aliases[alias] = alias;
                    }
                    break;
                case BinaryQueryExpression b:
                    MarkTopLevel(b.FirstQueryExpression, aliases);
                    MarkTopLevel(b.SecondQueryExpression, aliases);
                    break;
                case QueryParenthesisExpression p:
                    MarkTopLevel(p.QueryExpression, aliases);
                    break;
            }
        }

        private static string AliasOf(SelectScalarExpression s)
        {
            if (s.ColumnName != null)
                return s.ColumnName.Value;
            if (s.Expression is ColumnReferenceExpression c && c.MultiPartIdentifier != null && c.ColumnType == ColumnType.Regular)
                return c.MultiPartIdentifier.Identifiers.Last().Value;
            return null;
        }

        public static string Quote(string name)
        {
            return "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
        }

        public static string SchemaOf(SchemaObjectName n)
        {
            return n.SchemaIdentifier == null ? "dbo" : n.SchemaIdentifier.Value;
        }

        public static string TableName(SchemaObjectName n)
        {
            return Quote(SchemaOf(n)) + "." + Quote(n.BaseIdentifier.Value);
        }

        public string Emit(TSqlFragment f)
        {
            return Range(f.FirstTokenIndex, f.LastTokenIndex);
        }

        public string Range(int first, int last)
        {
            var sb = new StringBuilder();
            int i = first;
            while (i <= last)
            {
                List<TSqlFragment> list;
                if (specials.TryGetValue(i, out list))
                {
                    var f = list.FirstOrDefault(x => !active.Contains(x) && x.LastTokenIndex <= last);
                    if (f != null)
                    {
                        active.Add(f);
                        try
                        {
                            string text = Handle(f);
                            if (text != null)
                            {
                                Append(sb, text);
                                i = f.LastTokenIndex + 1;
                                continue;
                            }
                        }
                        finally
                        {
                            active.Remove(f);
                        }
                        // no own rule: keep it active so its tokens are written plainly below
                        active.Add(f);
                        Append(sb, Range(i, f.LastTokenIndex));
                        active.Remove(f);
                        i = f.LastTokenIndex + 1;
                        continue;
                    }
                }
                Append(sb, Token(tokens[i]));
                i++;
            }
            return sb.ToString();
        }

        /// <summary>T-SQL reads "5AND" as 5 AND; PostgreSQL 15 refuses letters right after a number.</summary>
        private static void Append(StringBuilder sb, string text)
        {
            if (sb.Length > 0 && text.Length > 0 && char.IsDigit(sb[sb.Length - 1]) && char.IsLetter(text[0]))
                sb.Append(' ');
            sb.Append(text);
        }

        private string Token(TSqlParserToken t)
        {
            string text = t.Text;
            switch (t.TokenType)
            {
                case TSqlTokenType.QuotedIdentifier:
                    if (text.StartsWith("["))
                        return Quote(text.Substring(1, text.Length - 2).Replace("]]", "]"));
                    return Quote(text.Substring(1, text.Length - 2).Replace("\"\"", "\""));
                case TSqlTokenType.Identifier:
                    return RawWords.Contains(text) ? text : Quote(text);
                case TSqlTokenType.Variable:
                    return variable(text);
                case TSqlTokenType.UnicodeStringLiteral:
                    return text.Substring(1);
                case TSqlTokenType.EndOfFile:
                    return "";
                default:
                    return text;
            }
        }

        /// <summary>The node's own rule, or null when it is written token by token.</summary>
        private string Handle(TSqlFragment f)
        {
            string fixedText;
            if (replacements.TryGetValue(f, out fixedText))
                return fixedText;
            switch (f)
            {
                case QuerySpecification qs:
                    if (qs.TopRowFilter == null)
                        return null;
                    // TOP ... PERCENT and WITH TIES are not honoured: the whole TOP clause is
                    // dropped and its bare expression becomes LIMIT, so TOP 10 PERCENT returns 10
                    // rows. In SQL Server it returns a tenth of the rows.
                    return Range(qs.FirstTokenIndex, qs.TopRowFilter.FirstTokenIndex - 1) + " "
                        + Range(qs.TopRowFilter.LastTokenIndex + 1, qs.LastTokenIndex)
                        + " LIMIT " + Emit(qs.TopRowFilter.Expression);
                case SelectScalarExpression s:
                    {
                        string alias = topLevel.Contains(s) && !routine ? AliasOf(s) : s.ColumnName?.Value;
                        if (alias == null)
                            return null;
                        string expr = Emit(s.Expression);
                        return expr + " AS " + (topLevel.Contains(s) && !routine ? "\"" + alias.Replace("\"", "\"\"") + "\"" : Quote(alias));
                    }
                case SelectSetVariable sv:
                    {
                        string into;
                        IntoAfter.TryGetValue(sv, out into);
                        return Emit(sv.Expression) + (into ?? "");
                    }
                case FunctionCall fc:
                    return Function(fc);
                case LeftFunctionCall lf:
                    return "left(" + string.Join(", ", lf.Parameters.Select(Emit)) + ")";
                case RightFunctionCall rf:
                    return "right(" + string.Join(", ", rf.Parameters.Select(Emit)) + ")";
                case CastCall cc:
                    return "CAST(" + Emit(cc.Parameter) + " AS " + Type(cc.DataType) + ")";
                case ConvertCall cv:
                    return "CAST(" + Emit(cv.Parameter) + " AS " + Type(cv.DataType) + ")";
                case UnqualifiedJoin uj:
                    if (uj.UnqualifiedJoinType == UnqualifiedJoinType.CrossApply)
                        return Emit(uj.FirstTableReference) + " CROSS JOIN LATERAL " + Emit(uj.SecondTableReference);
                    if (uj.UnqualifiedJoinType == UnqualifiedJoinType.OuterApply)
                        return Emit(uj.FirstTableReference) + " LEFT JOIN LATERAL " + Emit(uj.SecondTableReference) + " ON true";
                    return null;
                case DeleteSpecification ds:
                    return "DELETE FROM " + Range(ds.Target.FirstTokenIndex, ds.LastTokenIndex);
                case InsertSpecification ins:
                    return "INSERT INTO " + Range(ins.Target.FirstTokenIndex, ins.LastTokenIndex);
                case DataTypeReference dt:
                    return Type(dt);
                case SchemaObjectName so:
                    if (so.DatabaseIdentifier == null || so.SchemaIdentifier == null)
                        return null;
                    return Range(so.SchemaIdentifier.FirstTokenIndex, so.LastTokenIndex);
                default:
                    return null;
            }
        }

        private static readonly Dictionary<string, string> DateParts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "year", "year" }, { "yy", "year" }, { "yyyy", "year" }, { "quarter", "quarter" }, { "qq", "quarter" }, { "q", "quarter" },
            { "month", "month" }, { "mm", "month" }, { "m", "month" }, { "dayofyear", "dayofyear" }, { "dy", "dayofyear" }, { "y", "dayofyear" },
            { "day", "day" }, { "dd", "day" }, { "d", "day" }, { "week", "week" }, { "wk", "week" }, { "ww", "week" },
            { "weekday", "weekday" }, { "dw", "weekday" }, { "w", "weekday" }, { "hour", "hour" }, { "hh", "hour" },
            { "minute", "minute" }, { "mi", "minute" }, { "n", "minute" }, { "second", "second" }, { "ss", "second" }, { "s", "second" },
            { "millisecond", "millisecond" }, { "ms", "millisecond" }
        };

        private string Function(FunctionCall fc)
        {
            string name = fc.FunctionName.Value.ToLowerInvariant();
            var args = fc.Parameters.Select(Emit).ToList();
            if (fc.CallTarget is MultiPartIdentifierCallTarget target)
                return string.Join(".", target.MultiPartIdentifier.Identifiers.Select(x => Quote(x.Value))) + "." + Quote(name)
                    + "(" + string.Join(", ", args) + ")";
            switch (name)
            {
                case "scope_identity":
                    return variable("@@scope_identity");
                case "isnull":
                    // ISNULL becomes coalesce, so the result takes coalesce's common type of all
                    // arguments. In SQL Server, ISNULL returns the type of its first argument,
                    // truncating a longer replacement string to fit it.
                    name = "coalesce";
                    break;
                case "newid":
                    return "gen_random_uuid()";
                case "dateadd":
                case "datediff":
                case "datepart":
                case "datename":
                    {
                        string part = fc.Parameters.Count == 0 ? null : fc.Parameters[0] is IdentifierLiteral il ? il.Value
                            : fc.Parameters[0] is ColumnReferenceExpression cr ? cr.MultiPartIdentifier.Identifiers.Last().Value : null;
                        if (part != null && DateParts.ContainsKey(part))
                            args[0] = "'" + DateParts[part] + "'";
                    }
                    break;
            }
            string distinct = fc.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
            string call = name + "(" + distinct + string.Join(", ", args) + ")";
            if (name == "count")
                call += "::int";
            if (fc.OverClause != null)
                call += " " + Emit(fc.OverClause);
            return call;
        }

        public static string TypeName(DataTypeReference dt)
        {
            if (dt is SqlDataTypeReference s)
                return s.SqlDataTypeOption.ToString().ToLowerInvariant();
            return dt.Name.BaseIdentifier.Value.ToLowerInvariant();
        }

        /// <summary>The PostgreSQL type for a T-SQL type name.</summary>
        public string Type(DataTypeReference dt)
        {
            string name = TypeName(dt);
            var ps = dt is ParameterizedDataTypeReference p ? p.Parameters.ToList() : new List<Literal>();
            bool max = ps.Count > 0 && ps[0] is MaxLiteral;
            string len = ps.Count > 0 && !max ? "(" + string.Join(",", ps.Select(x => x.Value)) + ")" : "";
            switch (name)
            {
                case "int": return "integer";
                case "smallint": return "smallint";
                case "tinyint": return "public.tinyint";
                case "bigint": return "bigint";
                case "bit": return "boolean";
                // The float(n) length is ignored here, so float(24) becomes double precision. SQL
                // Server stores float(1) to float(24) as real.
                case "float": return "double precision";
                case "real": return "real";
                case "decimal": case "numeric": return "numeric" + len;
                case "money": return "numeric(19,4)";
                case "smallmoney": return "numeric(10,4)";
                case "nvarchar": case "varchar": return max ? "text" : "varchar" + len;
                case "nchar": case "char": return "char" + (len == "" ? "(1)" : len);
                case "ntext": case "text": return "text";
                // Values keep millisecond precision here. SQL Server datetime rounds to steps of
                // about 3 ms, and smalldatetime rounds to the minute.
                case "datetime": case "smalldatetime": return "timestamp(3)";
                // Plain timestamp holds microseconds, while SQL Server datetime2 defaults to seven
                // fractional digits (100 ns). Any datetime2(n) precision is dropped here.
                case "datetime2": return "timestamp";
                case "date": return "date";
                case "time": return "time";
                case "varbinary": case "binary": case "image": case "timestamp": case "rowversion": return "bytea";
                case "uniqueidentifier": return "uuid";
                default: throw new NotSupportedException("The stand-in knows no type " + name);
            }
        }
    }
}
