// Part of the SQL Server stand-in: the TDS token writer, the column types it sends, and the
// reading of SQL batches and RPC requests with their parameters.
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

internal class TdsWriter
{
    private readonly MemoryStream _stream = new();

    public void Byte(byte value) => _stream.WriteByte(value);
    public void Bytes(byte[] value) => _stream.Write(value);
    public void UShort(ushort value) => Bytes(BitConverter.GetBytes(value));
    public void Int(int value) => Bytes(BitConverter.GetBytes(value));
    public void Long(long value) => Bytes(BitConverter.GetBytes(value));
    public byte[] ToArray() => _stream.ToArray();

    public void BVarChar(string value)
    {
        Byte((byte)value.Length);
        Bytes(Encoding.Unicode.GetBytes(value));
    }

    public void EnvChange(byte type, byte[] value, bool unicode, byte[] old)
    {
        Byte(0xE3);
        UShort((ushort)(1 + 1 + value.Length + 1 + old.Length));
        Byte(type);
        Byte((byte)(unicode ? value.Length / 2 : value.Length));
        Bytes(value);
        Byte((byte)(unicode ? old.Length / 2 : old.Length));
        Bytes(old);
    }

    public void Done(byte token, ushort status, ushort command, long count)
    {
        Byte(token);
        UShort(status);
        UShort(command);
        Long(count);
    }
}

/// <summary>
/// A result column: its TDS type from the declared SQLite type, or from the values for an
/// expression.
/// </summary>
internal class Column
{
    private static readonly DateTime Epoch = new(1900, 1, 1);
    private string _kind;

    public static Column For(string declared, IEnumerable<object> values)
    {
        var type = (declared ?? string.Empty).ToUpperInvariant();
        // DECIMAL, NUMERIC and MONEY columns go out as 8-byte float, so a client reads a double
        // where SQL Server would send a decimal or money value. Every date or time type likewise
        // goes out as the 8-byte datetime.
        var kind = type switch
        {
            _ when type.Contains("BIGINT") => "bigint",
            _ when type.Contains("INT") => "int",
            _ when type.Contains("BIT") => "bit",
            _ when type.Contains("DATE") || type.Contains("TIME") => "datetime",
            _ when type.Contains("DECIMAL") || type.Contains("NUMERIC") || type.Contains("FLOAT") || type.Contains("REAL") || type.Contains("MONEY") => "float",
            _ when type.Contains("CHAR") || type.Contains("TEXT") => "string",
            _ => null
        };
        if (kind == null)
        {
            var first = values.FirstOrDefault(x => x is not DBNull);
            kind = first switch
            {
                long => values.All(x => x is DBNull || (long)x is >= int.MinValue and <= int.MaxValue) ? "int" : "bigint",
                double => "float",
                _ => "string"
            };
        }
        return new Column { _kind = kind };
    }

    public void WriteType(TdsWriter output)
    {
        switch (_kind)
        {
            case "int": output.Byte(0x26); output.Byte(4); break;
            case "bigint": output.Byte(0x26); output.Byte(8); break;
            case "bit": output.Byte(0x68); output.Byte(1); break;
            case "float": output.Byte(0x6D); output.Byte(8); break;
            case "datetime": output.Byte(0x6F); output.Byte(8); break;
            default:
                output.Byte(0xE7);
                output.UShort(0xFFFF);
                output.Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                break;
        }
    }

    public void WriteValue(TdsWriter output, object value)
    {
        if (value is DBNull || value == null || (_kind == "datetime" && !TryDate(value, out _)))
        {
            if (_kind == "string") output.Long(-1);
            else output.Byte(0);
            return;
        }
        switch (_kind)
        {
            case "int": output.Byte(4); output.Int(Convert.ToInt32(value, CultureInfo.InvariantCulture)); break;
            case "bigint": output.Byte(8); output.Long(Convert.ToInt64(value, CultureInfo.InvariantCulture)); break;
            case "bit": output.Byte(1); output.Byte(Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0 ? (byte)1 : (byte)0); break;
            case "float": output.Byte(8); output.Bytes(BitConverter.GetBytes(Convert.ToDouble(value, CultureInfo.InvariantCulture))); break;
            case "datetime":
                TryDate(value, out var date);
                output.Byte(8);
                output.Int((date - Epoch).Days);
                output.Int((int)Math.Round((date - date.Date).Ticks / (TimeSpan.TicksPerSecond / 300.0)));
                break;
            default:
                var text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                output.Long(text.Length);
                if (text.Length > 0)
                {
                    output.Int(text.Length);
                    output.Bytes(text);
                }
                output.Int(0);
                break;
        }
    }

    private static bool TryDate(object value, out DateTime date) =>
        DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
}

internal class RpcParameter
{
    public string Name { get; set; }
    public object Value { get; set; }
}

internal class RpcRequest
{
    public string Name { get; set; }
    public List<RpcParameter> Parameters { get; } = new();
}

internal static partial class Sql
{
    /// <summary>
    /// The SQL text of a batch, after its ALL_HEADERS.
    /// </summary>
    public static string Batch(byte[] payload)
    {
        var headers = BitConverter.ToInt32(payload, 0);
        return Encoding.Unicode.GetString(payload, headers, payload.Length - headers);
    }

    public static RpcRequest Rpc(byte[] payload)
    {
        var reader = new BinaryReader(new MemoryStream(payload));
        reader.ReadBytes(reader.ReadInt32() - 4);
        var request = new RpcRequest();
        var nameLength = reader.ReadUInt16();
        if (nameLength == 0xFFFF)
        {
            reader.ReadUInt16(); // sp_executesql is the only procedure id the client sends here
        }
        else
        {
            request.Name = Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
        }
        reader.ReadUInt16();
        while (reader.BaseStream.Position < reader.BaseStream.Length)
        {
            var name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
            reader.ReadByte();
            request.Parameters.Add(new RpcParameter { Name = name, Value = ReadValue(reader) });
        }
        return request;
    }

    private static object ReadValue(BinaryReader reader)
    {
        var type = reader.ReadByte();
        switch (type)
        {
            case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
                var max = reader.ReadUInt16();
                if (type != 0xA5 && type != 0xAD) reader.ReadBytes(5);
                var bytes = max == 0xFFFF ? ReadPlp(reader) : ReadShortBytes(reader);
                if (bytes == null) return null;
                if (type == 0xA5 || type == 0xAD) return bytes;
                // Non-Unicode text is read as Latin-1 whatever the collation bytes say, whereas
                // SQL Server decodes it by the collation's code page.
                return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            case 0x6A: case 0x6C:
                reader.ReadBytes(2);
                var decimalScale = reader.ReadByte();
                var length = reader.ReadByte();
                if (length == 0) return null;
                var positive = reader.ReadByte() == 1;
                var magnitude = new System.Numerics.BigInteger(reader.ReadBytes(length - 1), isUnsigned: true);
                return (decimal)(positive ? magnitude : -magnitude) / (decimal)Math.Pow(10, decimalScale);
            case 0x28:
                var dateLength = reader.ReadByte();
                if (dateLength == 0) return null;
                var days = reader.ReadBytes(3);
                return new DateTime(1, 1, 1).AddDays(days[0] | days[1] << 8 | days[2] << 16);
            case 0x2A:
                var scale = reader.ReadByte();
                var totalLength = reader.ReadByte();
                if (totalLength == 0) return null;
                var time = reader.ReadBytes(totalLength - 3);
                var date = reader.ReadBytes(3);
                long units = 0;
                for (var i = time.Length - 1; i >= 0; i--) units = units << 8 | time[i];
                return new DateTime(1, 1, 1).AddDays(date[0] | date[1] << 8 | date[2] << 16).AddTicks(units * (long)Math.Pow(10, 7 - scale));
            default:
                reader.ReadByte();
                var size = reader.ReadByte();
                if (size == 0) return null;
                var data = reader.ReadBytes(size);
                // A uniqueidentifier parameter comes back as its text rather than a Guid. Types
                // not listed here, such as money, throw NotSupportedException, although SQL Server
                // accepts them.
                return type switch
                {
                    0x26 => size switch { 1 => data[0], 2 => BitConverter.ToInt16(data), 4 => BitConverter.ToInt32(data), _ => BitConverter.ToInt64(data) },
                    0x68 => data[0] != 0,
                    0x6D => size == 4 ? BitConverter.ToSingle(data) : BitConverter.ToDouble(data),
                    0x6F => new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data)).AddTicks((long)(BitConverter.ToUInt32(data, 4) * (TimeSpan.TicksPerSecond / 300.0))),
                    0x24 => new Guid(data).ToString(),
                    _ => throw new NotSupportedException($"Parameter type 0x{type:X2}")
                };
        }
    }

    private static byte[] ReadShortBytes(BinaryReader reader)
    {
        var length = reader.ReadUInt16();
        return length == 0xFFFF ? null : reader.ReadBytes(length);
    }

    private static byte[] ReadPlp(BinaryReader reader)
    {
        if (reader.ReadUInt64() == ulong.MaxValue) return null;
        var data = new MemoryStream();
        for (var chunk = reader.ReadInt32(); chunk != 0; chunk = reader.ReadInt32())
        {
            data.Write(reader.ReadBytes(chunk));
        }
        return data.ToArray();
    }
}
