// Stand-in for SQL Server, which cannot be had here: a small TDS 7.4 listener on 127.0.0.1 that
// the real System.Data.SqlClient talks to, backed by one SQLite file (Microsoft.Data.Sqlite does
// the SQL work). It answers PRELOGIN without encryption, LOGIN7 for any user, SQL batches and RPC
// calls (sp_executesql and procedures by name), and rewrites the T-SQL that the project uses.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public class TdsServer : IDisposable
{
    private readonly TcpListener _listener;
    private readonly SqliteConnection _db;
    private readonly Dictionary<string, string> _procedures = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Every statement from every connection runs under this one lock, so clients are served one
    /// statement at a time, unlike SQL Server, which runs sessions side by side.
    /// </summary>
    private readonly object _lock = new();

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    /// <summary>
    /// A fresh database file is made and the scripts run on it, each split at its GO lines.
    /// Port 0 takes a free port.
    /// </summary>
    public TdsServer(string file, int port, params string[] scripts)
    {
        if (File.Exists(file)) File.Delete(file);
        _db = new SqliteConnection($"Data Source={file}");
        _db.Open();
        foreach (var script in scripts)
        {
            RunScript(File.ReadAllText(script));
        }
        _listener = new TcpListener(IPAddress.Loopback, port);
    }

    public void Start()
    {
        _listener.Start();
        _ = Task.Run(AcceptLoop);
    }

    public void Dispose()
    {
        _listener.Stop();
        _db.Dispose();
    }

    public void RunScript(string script)
    {
        foreach (var batch in Regex.Split(script, @"^\s*GO\s*$",
                     RegexOptions.Multiline | RegexOptions.IgnoreCase))
        {
            if (string.IsNullOrWhiteSpace(batch)) continue;
            var results = Execute(batch, new Dictionary<string, object>());
            if (results.Error != null) throw new InvalidOperationException(results.Error + "\n" + batch);
        }
    }

    private async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await _listener.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    private void Serve(TcpClient client)
    {
        using var _ = client;
        var stream = client.GetStream();
        var packetSize = 4096;
        try
        {
            while (true)
            {
                var (type, payload) = ReadMessage(stream);
                if (type < 0) return;
                var output = new TdsWriter();
                switch (type)
                {
                    case 0x12:
                        WritePrelogin(output);
                        break;
                    case 0x10:
                        packetSize = Login(payload, output);
                        break;
                    case 0x01:
                        WriteResults(output, Execute(Sql.Batch(payload), new Dictionary<string, object>()), false);
                        break;
                    case 0x03:
                        var rpc = Sql.Rpc(payload);
                        string sql;
                        if (rpc.Name == null)
                        {
                            sql = (string)rpc.Parameters[0].Value;
                            rpc.Parameters.RemoveRange(0, Math.Min(2, rpc.Parameters.Count));
                        }
                        else if (!_procedures.TryGetValue(Sql.LastPart(rpc.Name), out sql))
                        {
                            WriteResults(output, new Results { Error = $"Could not find stored procedure '{rpc.Name}'." }, true);
                            break;
                        }
                        WriteResults(output, Execute(sql, rpc.Parameters.ToDictionary(x => x.Name, x => x.Value)), true);
                        break;
                    case 0x06:
                        output.Done(0xFD, 0x20, 0, 0);
                        break;
                    // Any other message type, a transaction manager request among them, gets only
                    // a bare DONE and nothing is carried out, where SQL Server would act on the
                    // request.
                    default:
                        output.Done(0xFD, 0, 0, 0);
                        break;
                }
                WriteMessage(stream, output.ToArray(), packetSize);
            }
        }
        catch (IOException)
        {
        }
    }

    private static (int, byte[]) ReadMessage(NetworkStream stream)
    {
        var payload = new MemoryStream();
        var header = new byte[8];
        int type;
        while (true)
        {
            if (!ReadExactly(stream, header, 8)) return (-1, null);
            type = header[0];
            var length = (header[2] << 8) | header[3];
            var body = new byte[length - 8];
            if (!ReadExactly(stream, body, body.Length)) return (-1, null);
            payload.Write(body);
            if ((header[1] & 0x01) != 0) break;
        }
        return (type, payload.ToArray());
    }

    private static bool ReadExactly(Stream stream, byte[] buffer, int count)
    {
        var read = 0;
        while (read < count)
        {
            var n = stream.Read(buffer, read, count - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    private static void WriteMessage(Stream stream, byte[] data, int packetSize)
    {
        var chunk = packetSize - 8;
        var offset = 0;
        byte id = 1;
        do
        {
            var length = Math.Min(chunk, data.Length - offset);
            var last = offset + length >= data.Length;
            var packet = new byte[length + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((length + 8) >> 8);
            packet[3] = (byte)(length + 8);
            packet[6] = id++;
            Array.Copy(data, offset, packet, 8, length);
            stream.Write(packet);
            offset += length;
        } while (offset < data.Length);
        stream.Flush();
    }

    private static void WritePrelogin(TdsWriter output)
    {
        // Options VERSION, ENCRYPTION (not supported), INSTOPT and MARS, then the terminator.
        byte[][] values = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
        var offset = values.Length * 5 + 1;
        for (var i = 0; i < values.Length; i++)
        {
            output.Byte((byte)(i == 3 ? 4 : i));
            output.Byte((byte)(offset >> 8));
            output.Byte((byte)offset);
            output.Byte(0);
            output.Byte((byte)values[i].Length);
            offset += values[i].Length;
        }
        output.Byte(0xFF);
        foreach (var value in values) output.Bytes(value);
    }

    /// <summary>
    /// The user name and password are never read, so any credentials are accepted, unlike SQL
    /// Server, which rejects a wrong password.
    /// </summary>
    private static int Login(byte[] payload, TdsWriter output)
    {
        var packetSize = BitConverter.ToInt32(payload, 8);
        var database = Encoding.Unicode.GetString(payload, BitConverter.ToUInt16(payload, 68), BitConverter.ToUInt16(payload, 70) * 2);
        output.EnvChange(1, Encoding.Unicode.GetBytes(database.Length == 0 ? "master" : database), true, Encoding.Unicode.GetBytes("master"));
        output.EnvChange(7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, false, Array.Empty<byte>());
        output.EnvChange(4, Encoding.Unicode.GetBytes(packetSize.ToString()), true, Encoding.Unicode.GetBytes("4096"));
        var name = Encoding.Unicode.GetBytes("SQL Server stand-in");
        output.Byte(0xAD);
        output.UShort((ushort)(1 + 4 + 1 + name.Length + 4));
        output.Byte(1);
        output.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        output.Byte((byte)(name.Length / 2));
        output.Bytes(name);
        output.Bytes(new byte[] { 16, 0, 0, 0 });
        output.Done(0xFD, 0, 0, 0);
        return packetSize;
    }

    private Results Execute(string tsql, Dictionary<string, object> parameters)
    {
        lock (_lock)
        {
            var results = new Results();
            try
            {
                // One file holds every database: USE and CREATE DATABASE have nothing to do.
                tsql = Regex.Replace(tsql, @"^(\s*--[^\n]*\n)+", string.Empty);
                if (Regex.IsMatch(tsql, @"^\s*(USE\s|IF\s+DB_ID)", RegexOptions.IgnoreCase))
                {
                    return results;
                }

                var procedure = Sql.CreateProcedure(tsql);
                if (procedure.HasValue)
                {
                    // Procedures live only in this in-memory dictionary for the life of the
                    // object, so they are gone after Dispose, unlike SQL Server, which keeps them
                    // in the database.
                    _procedures[procedure.Value.Name] = procedure.Value.Body;
                    return results;
                }

                using var command = _db.CreateCommand();
                command.CommandText = Sql.Rewrite(tsql, parameters.Keys);
                foreach (var (name, value) in parameters)
                {
                    command.Parameters.AddWithValue(name, value ?? DBNull.Value);
                }

                using var reader = command.ExecuteReader();
                do
                {
                    if (reader.FieldCount == 0) continue;
                    var set = new ResultSet();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        set.Names.Add(reader.GetName(i));
                        set.Declared.Add(reader.GetDataTypeName(i));
                    }
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        set.Rows.Add(row);
                    }
                    results.Sets.Add(set);
                } while (reader.NextResult());
                results.RecordsAffected = reader.RecordsAffected;
            }
            catch (SqliteException e)
            {
                results.Error = e.Message;
            }
            return results;
        }
    }

    private static void WriteResults(TdsWriter output, Results results, bool rpc)
    {
        byte inner = rpc ? (byte)0xFF : (byte)0xFD;
        foreach (var set in results.Sets)
        {
            var columns = set.Names.Select((_, i) => Column.For(set.Declared[i], set.Rows.Select(r => r[i]))).ToList();
            output.Byte(0x81);
            output.UShort((ushort)columns.Count);
            for (var i = 0; i < columns.Count; i++)
            {
                output.Bytes(new byte[] { 0, 0, 0, 0 });
                output.UShort(0x0001);
                columns[i].WriteType(output);
                output.BVarChar(set.Names[i]);
            }
            foreach (var row in set.Rows)
            {
                output.Byte(0xD1);
                for (var i = 0; i < columns.Count; i++) columns[i].WriteValue(output, row[i]);
            }
            output.Done(inner, 0x11, 0xC1, set.Rows.Count);
        }

        if (results.Error != null)
        {
            var text = Encoding.Unicode.GetBytes(results.Error);
            var server = Encoding.Unicode.GetBytes("stand-in");
            output.Byte(0xAA);
            output.UShort((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4));
            // Every failure goes out as error 50000, state 1, severity 16, with SQLite's own
            // message text, where SQL Server sends the number and wording of the actual error.
            output.Int(50000);
            output.Byte(1);
            output.Byte(16);
            output.UShort((ushort)(text.Length / 2));
            output.Bytes(text);
            output.Byte((byte)(server.Length / 2));
            output.Bytes(server);
            output.Byte(0);
            output.Int(1);
            output.Done(rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
            return;
        }

        // Statements that change rows report their count; a batch of selects alone reports none.
        var affected = Math.Max(results.RecordsAffected, 0);
        output.Done(rpc ? (byte)0xFE : (byte)0xFD, (ushort)(results.RecordsAffected >= 0 ? 0x10 : 0), 0, affected);
    }

    private class Results
    {
        public List<ResultSet> Sets { get; } = new();
        public int RecordsAffected { get; set; } = -1;
        public string Error { get; set; }
    }

    private class ResultSet
    {
        public List<string> Names { get; } = new();
        public List<string> Declared { get; } = new();
        public List<object[]> Rows { get; } = new();
    }
}
