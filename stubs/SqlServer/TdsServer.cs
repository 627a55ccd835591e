// Part of the SQL Server stand-in: SQL Server cannot run here, so this program speaks TDS on
// 127.0.0.1:1433 and runs the T-SQL it receives, translated, on PostgreSQL.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace RENRILIO.Stubs.SqlServer
{
    /// <summary>
    /// Accepts TDS 7.4 connections; one thread and one Session (one PostgreSQL connection) per client.
    /// </summary>
    public class TdsServer
    {
        private readonly string pgConnectionString;
        private readonly int port;

        public TdsServer(string pgConnectionString, int port)
        {
            this.pgConnectionString = pgConnectionString;
            this.port = port;
        }

        public void Run()
        {
            // The listener binds only the loopback address, so clients on other hosts cannot
            // connect.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var t = new Thread(() => new TdsConnection(client, pgConnectionString).Run());
                t.IsBackground = true;
                t.Start();
            }
        }
    }

    /// <summary>
    /// One client connection: reads TDS messages, answers PRELOGIN and LOGIN7 and hands SQL batches,
    /// RPCs and transaction requests to its Session.
    /// </summary>
    public class TdsConnection
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly string pgConnectionString;
        private Session session;
        private int packetSize = 4096;

        public TdsConnection(TcpClient client, string pgConnectionString)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.pgConnectionString = pgConnectionString;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type, status;
                    var msg = ReadMessage(out type, out status);
                    if (msg == null)
                        break;
                    // RESETCONNECTION on the first request after pooled reuse
                    if ((status & 0x08) != 0 && session != null)
                        session.Reset();
                    var w = new TokenWriter();
                    switch (type)
                    {
                        case 0x12: SendPrelogin(); continue;
                        case 0x10: Login(msg, w); continue;
                        case 0x01: Batch(msg, w); break;
                        case 0x03: Rpc(msg, w); break;
                        case 0x0E: TransactionManager(msg, w); break;
                        // The attention is read only after the previous request has finished and
                        // its answer has been sent, so it cancels nothing. It just gets the DONE
                        // with the attention flag that SQL Server sends after a cancel.
                        case 0x06: w.Done(0xFD, 0x0020, 0, 0); break;
                        default:
                            w.Error("Unsupported TDS message type " + type);
                            w.Done(0xFD, 0x0002, 0, 0);
                            break;
                    }
                    Send(0x04, w.ToArray());
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (Exception ex)
            {
                Console.Error.WriteLine("connection failed: " + ex);
            }
            finally
            {
                if (session != null)
                    session.Dispose();
                client.Close();
            }
        }

        private byte[] ReadMessage(out byte type, out byte status)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = 0; status = 0;
            while (true)
            {
                if (!ReadFully(header, 8))
                    return null;
                type = header[0];
                status = header[1];
                int len = (header[2] << 8) | header[3];
                var data = new byte[len - 8];
                if (!ReadFully(data, data.Length))
                    return null;
                body.Write(data, 0, data.Length);
                if ((status & 0x01) != 0)
                    return body.ToArray();
            }
        }

        private bool ReadFully(byte[] buf, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buf, read, count - read);
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }

        private void Send(byte type, byte[] payload)
        {
            int max = packetSize - 8;
            int offset = 0;
            byte packetId = 1;
            do
            {
                int len = Math.Min(max, payload.Length - offset);
                bool last = offset + len >= payload.Length;
                var packet = new byte[len + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((len + 8) >> 8);
                packet[3] = (byte)(len + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, offset, packet, 8, len);
                stream.Write(packet, 0, packet.Length);
                offset += len;
            } while (offset < payload.Length);
            stream.Flush();
        }

        private void SendPrelogin()
        {
            // VERSION 15.0.2000, ENCRYPT_NOT_SUP, INSTOPT 0, empty THREADID, MARS 0
            Send(0x04, new byte[] {
                0x00, 0x00, 0x1A, 0x00, 0x06, 0x01, 0x00, 0x20, 0x00, 0x01, 0x02, 0x00, 0x21, 0x00, 0x01,
                0x03, 0x00, 0x22, 0x00, 0x00, 0x04, 0x00, 0x22, 0x00, 0x01, 0xFF,
                0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02, 0x00, 0x00 });
        }

        private void Login(byte[] msg, TokenWriter w)
        {
            // Only the requested packet size is read from the LOGIN7 body. User name, password and
            // database are never read, so every login succeeds and gets a LOGINACK, where SQL
            // Server checks the credentials.
            int requested = BitConverter.ToInt32(msg, 8);
            session = new Session(pgConnectionString);
            // collation ENVCHANGE: without it parameterised commands fail inside SqlClient
            w.Byte(0xE3); w.UShort(8); w.Byte(7); w.Byte(5); w.Bytes(TokenWriter.Collation); w.Byte(0);
            string newSize = requested.ToString(), oldSize = packetSize.ToString();
            w.Byte(0xE3); w.UShort(1 + 1 + newSize.Length * 2 + 1 + oldSize.Length * 2); w.Byte(4);
            w.BVarChar(newSize); w.BVarChar(oldSize);
            var name = Encoding.Unicode.GetBytes("Microsoft SQL Server");
            w.Byte(0xAD); w.UShort(1 + 4 + 1 + name.Length + 4);
            w.Byte(1); w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.Byte((byte)(name.Length / 2)); w.Bytes(name);
            w.Bytes(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
            w.Done(0xFD, 0, 0, 0);
            Send(0x04, w.ToArray());
            packetSize = requested;
        }

        private static int SkipAllHeaders(byte[] msg)
        {
            return BitConverter.ToInt32(msg, 0);
        }

        private void Batch(byte[] msg, TokenWriter w)
        {
            int pos = SkipAllHeaders(msg);
            string sql = Encoding.Unicode.GetString(msg, pos, msg.Length - pos);
            session.ExecuteBatch(sql, null, w, false);
        }

        private void TransactionManager(byte[] msg, TokenWriter w)
        {
            int pos = SkipAllHeaders(msg);
            int request = BitConverter.ToUInt16(msg, pos);
            try
            {
                switch (request)
                {
                    case 5:
                        long id = session.Begin();
                        w.Byte(0xE3); w.UShort(1 + 1 + 8 + 1); w.Byte(8); w.Byte(8); w.Long(id); w.Byte(0);
                        break;
                    case 7:
                        long committed = session.Commit();
                        w.Byte(0xE3); w.UShort(1 + 1 + 1 + 8); w.Byte(10); w.Byte(0); w.Byte(8); w.Long(committed);
                        break;
                    case 8:
                        long rolledBack = session.Rollback();
                        w.Byte(0xE3); w.UShort(1 + 1 + 1 + 8); w.Byte(9); w.Byte(0); w.Byte(8); w.Long(rolledBack);
                        break;
                }
                w.Done(0xFD, 0, 0, 0);
            }
            catch (Exception ex)
            {
                w.Error(ex.Message);
                w.Done(0xFD, 0x0002, 0, 0);
            }
        }

        private void Rpc(byte[] msg, TokenWriter w)
        {
            int pos = SkipAllHeaders(msg);
            string procName = null;
            int procId = 0;
            int nameLen = BitConverter.ToUInt16(msg, pos); pos += 2;
            if (nameLen == 0xFFFF)
            {
                procId = BitConverter.ToUInt16(msg, pos); pos += 2;
            }
            else
            {
                procName = Encoding.Unicode.GetString(msg, pos, nameLen * 2); pos += nameLen * 2;
            }
            pos += 2; // option flags
            var parameters = new List<RpcParameter>();
            while (pos < msg.Length)
                parameters.Add(RpcParameter.Read(msg, ref pos));

            if (procId == 10 || (procName != null && procName.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)))
            {
                // The second parameter of sp_executesql, the declaration list, is skipped and
                // never checked; values reach the SQL only through their names.
                string sql = (string)parameters[0].Value;
                var vars = new Dictionary<string, RpcParameter>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in parameters.Skip(2))
                    vars[p.Name] = p;
                if (session.ExecuteBatch(sql, vars, w, true))
                {
                    w.ReturnStatus(0);
                    w.Done(0xFE, 0, 0xE0, 0);
                }
            }
            else if (procId != 0)
            {
                // Only procedure id 10 is handled; other ids, such as those of sp_prepare or
                // sp_execute, which SQL Server runs, get this error.
                w.Error("Unsupported RPC procedure id " + procId);
                w.Done(0xFE, 0x0002, 0xE0, 0);
            }
            else
                session.ExecuteProcedure(procName, parameters, w);
        }
    }
}
