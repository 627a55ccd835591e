// Part of the SQL Server stand-in: SQL Server cannot run here, so this program speaks TDS on
// 127.0.0.1:1433 and runs the T-SQL it receives, translated, on PostgreSQL.
namespace RENRILIO.Stubs.SqlServer
{
    /// <summary>
    /// serve --pg CONNSTR [--port 1433]: answers TDS clients.
    /// load --pg CONNSTR FILE...: sets up the helper functions and runs the db/ files in the order given.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string pg = null;
            int port = 1433;
            var files = new List<string>();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--pg") pg = args[++i];
                else if (args[i] == "--port") port = int.Parse(args[++i]);
                else files.Add(args[i]);
            }
            if (args.Length == 0 || pg == null)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn serve|load --pg CONNSTR [--port N] [FILE...]");
                return 2;
            }
            if (args[0] == "serve")
            {
                new TdsServer(pg, port).Run();
                return 0;
            }
            using (var session = new Session(pg))
            {
                session.RunPrelude();
                foreach (var file in files)
                {
                    Console.WriteLine("loading " + file);
                    if (!session.ExecuteBatch(File.ReadAllText(file), null, new TokenWriter(), false))
                    {
                        Console.Error.WriteLine(file + ": " + session.LastError);
                        return 1;
                    }
                }
            }
            return 0;
        }
    }
}
