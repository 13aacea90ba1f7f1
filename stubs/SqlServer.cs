// Stands in for Microsoft SQL Server: listens on 127.0.0.1:1433, speaks just the part of TDS that
// System.Data.SqlClient uses to log in and run a plain query, and hands each login and each query on
// to the MariaDB server on 127.0.0.1:3306. Every column goes back as NVARCHAR.
#:package MySql.Data@8.0.31
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySql.Data.MySqlClient;

var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

static async Task Serve(TcpClient client)
{
    var stream = client.GetStream();
    MySqlConnection? db = null;
    try
    {
        while (true)
        {
            var (type, m) = await Read(stream);
            var reply = new MemoryStream();
            var w = new BinaryWriter(reply);
            try
            {
                // Only these three message types get an answer; any other, such as an RPC request,
                // gets an empty reply here, where SQL Server would carry it out.
                if (type == 0x12)
                    w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 2 });
                else if (type == 0x10)
                {
                    for (int i = BitConverter.ToUInt16(m, 44), end = i + 2 * BitConverter.ToUInt16(m, 46); i < end; i++)
                        m[i] = (byte)((m[i] ^ 0xA5) << 4 | (m[i] ^ 0xA5) >> 4);
                    db = new MySqlConnection(new MySqlConnectionStringBuilder
                    {
                        Server = "127.0.0.1", UserID = Text(m, 40), Password = Text(m, 44), Database = Text(m, 68)
                    }.ConnectionString);
                    db.Open();
                    // The login acknowledgment names MariaDB as the server program, where SQL
                    // Server gives its own name.
                    const string name = "MariaDB";
                    w.Write((byte)0xAD);
                    w.Write((ushort)(10 + 2 * name.Length));
                    w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                    BVarChar(w, name);
                    w.Write(new byte[] { 10, 11, 0, 0 });
                    Done(w, 0, 0);
                }
                else if (type == 0x01)
                {
                    int headers = BitConverter.ToInt32(m, 0);
                    // MariaDB runs the query text as given, so T-SQL that SQL Server accepts, such
                    // as select top 1, can fail here.
                    using var reader = new MySqlCommand(Encoding.Unicode.GetString(m, headers, m.Length - headers), db).ExecuteReader();
                    w.Write((byte)0x81);
                    w.Write((ushort)reader.FieldCount);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        w.Write(new byte[] { 0, 0, 0, 0, 1, 0, 0xE7, 0x40, 0x1F, 9, 4, 0xD0, 0, 0x34 });
                        BVarChar(w, reader.GetName(i));
                    }
                    long rows = 0;
                    for (; reader.Read(); rows++)
                    {
                        w.Write((byte)0xD1);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            var bytes = reader.IsDBNull(i) ? null : Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i)));
                            w.Write((ushort)(bytes?.Length ?? 0xFFFF));
                            w.Write(bytes ?? []);
                        }
                    }
                    Done(w, 0x10, rows);
                }
            }
            catch (MySqlException e)
            {
                reply.SetLength(0);
                w.Write((byte)0xAA);
                w.Write((ushort)(14 + 2 * e.Message.Length));
                // The error number and message are MariaDB's, not SQL Server's.
                w.Write(e.Number);
                w.Write(new byte[] { 1, 16 });
                w.Write((ushort)e.Message.Length);
                w.Write(Encoding.Unicode.GetBytes(e.Message));
                w.Write(new byte[6]);
                Done(w, 2, 0);
            }
            await Send(stream, reply.ToArray());
        }
    }
    catch (IOException) { }
    finally
    {
        db?.Dispose();
        client.Dispose();
    }
}

static string Text(byte[] m, int at) =>
    Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), 2 * BitConverter.ToUInt16(m, at + 2));

static void BVarChar(BinaryWriter w, string s)
{
    w.Write((byte)s.Length);
    w.Write(Encoding.Unicode.GetBytes(s));
}

static void Done(BinaryWriter w, ushort status, long rows)
{
    w.Write((byte)0xFD);
    w.Write(status);
    w.Write((ushort)0);
    w.Write(rows);
}

static async Task<(byte, byte[])> Read(NetworkStream stream)
{
    var message = new MemoryStream();
    var head = new byte[8];
    do
    {
        await stream.ReadExactlyAsync(head);
        var body = new byte[(head[2] << 8 | head[3]) - 8];
        await stream.ReadExactlyAsync(body);
        message.Write(body);
    } while ((head[1] & 1) == 0);
    return (head[0], message.ToArray());
}

static async Task Send(NetworkStream stream, byte[] data)
{
    for (int at = 0; ; at += 7992)
    {
        int n = Math.Min(7992, data.Length - at);
        bool last = at + n == data.Length;
        await stream.WriteAsync(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0 });
        await stream.WriteAsync(data.AsMemory(at, n));
        if (last) return;
    }
}
