using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using RENRILIO.Service.BAPI;
using Xunit;

namespace RENRILIO.Tests
{
    /// <summary>
    /// Starts the host (host/bin/.../RENRILIO.Service.BAPI.Host.exe) under Mono with its own App.config;
    /// the SQL Server stand-in must be running (run-tests.sh starts it).
    /// </summary>
    public class HostFixture : IDisposable
    {
        public const string Address = "net.tcp://localhost:65535";
        public const string ConnectionString = "data source=127.0.0.1;initial catalog=MData_Full;user id=renrilio;password=renrilio";
        private readonly Process host;

        public HostFixture()
        {
            string config = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
            string dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "host", "bin", config, "net48"));
            var start = new ProcessStartInfo("mono", "RENRILIO.Service.BAPI.Host.exe")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            host = Process.Start(start);
            var output = new StreamWriter(Path.Combine(dir, "host.out"), false) { AutoFlush = true };
            host.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.WriteLine(e.Data); };
            host.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.WriteLine(e.Data); };
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();

            DateTime until = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try
                {
                    using (var client = new TcpClient("127.0.0.1", 65535)) break;
                }
                catch (SocketException)
                {
                    if (host.HasExited || DateTime.Now > until)
                        throw new InvalidOperationException("Host did not start in " + dir);
                    Thread.Sleep(250);
                }
            }
        }

        public static NetTcpBinding Binding()
        {
            var binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxBufferPoolSize = 100000000;
            binding.MaxBufferSize = 100000000;
            binding.MaxReceivedMessageSize = 100000000;
            binding.SendTimeout = TimeSpan.FromMinutes(2);
            return binding;
        }

        public T Open<T>()
        {
            // Mono's net.tcp listener reads the connections' preambles one after another, and a channel
            // connects when it is made: a channel made but not yet opened would hold up every later one.
            // Now and then Mono's listener also loses an accepted connection; a new one gets through.
            for (int attempt = 1; ; attempt++)
            {
                T channel = new ChannelFactory<T>(Binding(), new EndpointAddress(Address)).CreateChannel();
                // Mono's Open waits for the answer without a timeout
                Task open = Task.Run(() => ((IClientChannel)channel).Open());
                if (open.Wait(TimeSpan.FromSeconds(10)))
                    return channel;
                ((IClientChannel)channel).Abort();
                if (attempt == 3)
                    throw new TimeoutException("No session with the host at " + Address);
            }
        }

        /// <summary>Runs T-SQL through the stand-in; values as @p0, @p1 ...</summary>
        public static object Sql(string sql, params object[] values)
        {
            // Mono's WCF client leaves an ambient transaction behind; the test's own SQL must not join it
            using (var connection = new SqlConnection(ConnectionString + ";Enlist=false"))
            using (var command = new SqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>Inserts through the stand-in and returns the new identity.</summary>
        public static int Insert(string sql, params object[] values)
        {
            return (int)Sql(sql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", values);
        }

        /// <summary>Empty tables as the clients hand them in: the service fills them by column position.</summary>
        public static DataTable Table(string name, int columns)
        {
            return Table(name, Enumerable.Range(0, columns).Select(i => "C" + i).ToArray());
        }

        public static DataTable Table(string name, params string[] columns)
        {
            var table = new DataTable(name);
            foreach (string column in columns)
                table.Columns.Add(column);
            return table;
        }

        /// <summary>The one row whose column holds the key.</summary>
        public static DataRow Row(DataTable table, int column, object key)
        {
            return table.Rows.Cast<DataRow>().Single(r => (string)r[column] == Convert.ToString(key));
        }

        public static DataSet Set(params DataTable[] tables)
        {
            var set = new DataSet("Structure");
            set.Tables.AddRange(tables);
            return set;
        }

        public void Dispose()
        {
            if (!host.HasExited)
                host.Kill();
            host.WaitForExit(10000);
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture> { }
}
