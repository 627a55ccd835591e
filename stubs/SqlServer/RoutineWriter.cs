// Part of the SQL Server stand-in: SQL Server cannot run here, so this program speaks TDS on
// 127.0.0.1:1433 and runs the T-SQL it receives, translated, on PostgreSQL.
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace RENRILIO.Stubs.SqlServer
{
    /// <summary>
    /// Writes a T-SQL procedure or scalar function as a PL/pgSQL function. @x becomes _x; a
    /// procedure's OUTPUT parameters become INOUT and its return status the OUT parameter _rs.
    /// </summary>
    public class RoutineWriter
    {
        private readonly IList<TSqlParserToken> tokens;
        private readonly Catalog catalog;
        private readonly List<string> declarations = new List<string>();
        private bool procedure;

        public RoutineWriter(IList<TSqlParserToken> tokens, Catalog catalog)
        {
            this.tokens = tokens;
            this.catalog = catalog;
        }

        public static string Variable(string name)
        {
            name = name.TrimStart('@').ToLowerInvariant();
            switch (name)
            {
                case "rowcount": return "_rowcount";
                case "scope_identity": case "identity": return "_scope_identity";
                default: return "_" + name;
            }
        }

        private Emitter EmitterFor(TSqlFragment f)
        {
            // @@ERROR is always written as 0 here, unlike SQL Server, where it holds the error
            // number of the last statement.
            return new Emitter(tokens, f, v => v.StartsWith("@@") && v.ToLowerInvariant() == "@@error" ? "0" : Variable(v), catalog, true);
        }

        public string Procedure(CreateProcedureStatement cp)
        {
            procedure = true;
            // A parameter without a default gets DEFAULT NULL, so a call may leave it out. SQL
            // Server rejects a procedure call that omits such a parameter.
            var ps = cp.Parameters.Select(p => (p.Modifier == ParameterModifier.Output ? "INOUT " : "") + Variable(p.VariableName.Value) + " "
                + EmitterFor(p.DataType).Type(p.DataType) + " DEFAULT " + (p.Value == null ? "NULL" : EmitterFor(p.Value).Emit(p.Value))).ToList();
            ps.Add("OUT _rs integer");
            string body = Statements(cp.StatementList);
            return "CREATE OR REPLACE FUNCTION " + Emitter.TableName(cp.ProcedureReference.Name) + "(" + string.Join(", ", ps) + ") AS $standin$\n"
                + Declare() + "BEGIN\n_rs := 0;\n" + body + "END $standin$ LANGUAGE plpgsql";
        }

        public string Function(CreateFunctionStatement cf)
        {
            var ps = cf.Parameters.Select(p => Variable(p.VariableName.Value) + " " + EmitterFor(p.DataType).Type(p.DataType)).ToList();
            var rt = cf.ReturnType as ScalarFunctionReturnType;
            if (rt == null)
                throw new NotSupportedException("The stand-in runs only scalar functions");
            string body = Statements(cf.StatementList);
            return "CREATE OR REPLACE FUNCTION " + Emitter.TableName(cf.Name) + "(" + string.Join(", ", ps) + ") RETURNS " + EmitterFor(rt.DataType).Type(rt.DataType)
                + " AS $standin$\n" + Declare() + "BEGIN\n" + body + "END $standin$ LANGUAGE plpgsql";
        }

        private string Declare()
        {
            return "DECLARE\n_rowcount integer := 0;\n_scope_identity bigint;\n" + string.Join("", declarations.Select(d => d + "\n"));
        }

        private string Statements(StatementList list)
        {
            var sb = new StringBuilder();
            if (list != null)
                foreach (var s in list.Statements)
                    sb.Append(Statement(s));
            return sb.ToString();
        }

        private string Statement(TSqlStatement s)
        {
            switch (s)
            {
                case BeginEndBlockStatement b:
                    return Statements(b.StatementList);
                case DeclareVariableStatement dv:
                    {
                        var sb = new StringBuilder();
                        foreach (var d in dv.Declarations)
                        {
                            var e = EmitterFor(d);
                            declarations.Add(Variable(d.VariableName.Value) + " " + e.Type(d.DataType) + ";");
                            if (d.Value != null)
                                sb.Append(Variable(d.VariableName.Value) + " := " + e.Emit(d.Value) + ";\n");
                        }
                        return sb.ToString();
                    }
                case SetVariableStatement sv:
                    {
                        string v = Variable(sv.Variable.Name);
                        string expr = EmitterFor(sv.Expression).Emit(sv.Expression);
                        // Only += and -= are kept. Other compound assignments such as *= are
                        // written as a plain assignment of the right side, unlike T-SQL.
                        switch (sv.AssignmentKind)
                        {
                            case AssignmentKind.AddEquals: expr = v + " + (" + expr + ")"; break;
                            case AssignmentKind.SubtractEquals: expr = v + " - (" + expr + ")"; break;
                        }
                        return v + " := " + expr + ";\n";
                    }
                case IfStatement i:
                    return "IF " + EmitterFor(i.Predicate).Emit(i.Predicate) + " THEN\n" + Statement(i.ThenStatement)
                        + (i.ElseStatement != null ? "ELSE\n" + Statement(i.ElseStatement) : "") + "END IF;\n";
                case WhileStatement wh:
                    return "WHILE " + EmitterFor(wh.Predicate).Emit(wh.Predicate) + " LOOP\n" + Statement(wh.Statement) + "END LOOP;\n";
                case ReturnStatement r:
                    if (!procedure)
                        return "RETURN " + (r.Expression == null ? "NULL" : EmitterFor(r.Expression).Emit(r.Expression)) + ";\n";
                    return (r.Expression == null ? "" : "_rs := " + EmitterFor(r.Expression).Emit(r.Expression) + ";\n") + "RETURN;\n";
                case SelectStatement sel:
                    {
                        var e = EmitterFor(sel);
                        var qs = sel.QueryExpression as QuerySpecification;
                        var assigns = qs == null ? new List<SelectSetVariable>() : qs.SelectElements.OfType<SelectSetVariable>().ToList();
                        if (assigns.Count > 0)
                        {
                            e.IntoAfter[assigns.Last()] = " INTO " + string.Join(", ", assigns.Select(a => Variable(a.Variable.Name)));
                            return e.Emit(sel).TrimEnd().TrimEnd(';') + ";\n";
                        }
                        return new Regex("select", RegexOptions.IgnoreCase).Replace(e.Emit(sel).TrimEnd().TrimEnd(';'), "PERFORM", 1) + ";\n";
                    }
                case InsertStatement ins:
                    {
                        string sql = EmitterFor(ins).Emit(ins).TrimEnd().TrimEnd(';');
                        var t = ins.InsertSpecification.Target as NamedTableReference;
                        string identity = t == null ? null : catalog.IdentityColumn(Emitter.SchemaOf(t.SchemaObject), t.SchemaObject.BaseIdentifier.Value);
                        if (identity == null)
                            return sql + ";\nGET DIAGNOSTICS _rowcount = ROW_COUNT;\n";
                        string col = Emitter.Quote(identity);
                        return "WITH _ins AS (" + sql + " RETURNING " + col + ") SELECT coalesce(max(" + col + "), _scope_identity), count(*) INTO _scope_identity, _rowcount FROM _ins;\n";
                    }
                case UpdateStatement _:
                case DeleteStatement _:
                    return EmitterFor(s).Emit(s).TrimEnd().TrimEnd(';') + ";\nGET DIAGNOSTICS _rowcount = ROW_COUNT;\n";
                case PredicateSetStatement _:
                case SetOnOffStatement _:
                case BeginTransactionStatement _:
                case CommitTransactionStatement _:
                case RollbackTransactionStatement _:
                    // SET options and transaction statements inside a routine produce no code, so
                    // they have no effect here. In SQL Server they change session settings and
                    // @@TRANCOUNT.
                    return "";
                case RaiseErrorStatement re:
                    // RAISERROR always becomes an exception carrying only its first argument. In
                    // SQL Server, severity 10 or lower only returns a message and the routine goes
                    // on, and further arguments are formatted into the message.
                    return "RAISE EXCEPTION '%', " + EmitterFor(re.FirstParameter).Emit(re.FirstParameter) + ";\n";
                default:
                    throw new NotSupportedException("The stand-in does not run " + s.GetType().Name + " in a procedure");
            }
        }
    }
}
