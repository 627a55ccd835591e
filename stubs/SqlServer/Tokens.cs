// Part of the SQL Server stand-in: SQL Server cannot run here, so this program speaks TDS on
// 127.0.0.1:1433 and runs the T-SQL it receives, translated, on PostgreSQL.
using System.Numerics;
using System.Text;
using NpgsqlTypes;

namespace RENRILIO.Stubs.SqlServer
{
    /// <summary>Column types of the answers.</summary>
    public enum TdsKind { TinyInt, SmallInt, Int, BigInt, Bit, Real, Float, Decimal, DateTime, NVarChar, VarBinary, Guid }

    public class TdsColumn
    {
        public string Name;
        public TdsKind Kind;
        public bool Plp;
        public byte Precision = 38, Scale;
    }

    /// <summary>Builds the token stream of one answer.</summary>
    public class TokenWriter
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);
        private MemoryStream ms = new MemoryStream();

        public byte[] ToArray() { return ms.ToArray(); }
        public void Clear() { ms = new MemoryStream(); }
        public void Byte(byte b) { ms.WriteByte(b); }
        public void Bytes(byte[] b) { ms.Write(b, 0, b.Length); }
        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
        public void Long(long v) { Bytes(BitConverter.GetBytes(v)); }

        public void BVarChar(string s)
        {
            s = s ?? "";
            Byte((byte)s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        public void Done(byte token, int status, int curCmd, long count)
        {
            Byte(token); UShort(status); UShort(curCmd); Long(count);
        }

        public void ReturnStatus(int value)
        {
            Byte(0x79); Int(value);
        }

        public void Error(string message)
        {
            var body = new TokenWriter();
            // Every error carries number 50000, state 1 and class 16 and names the server
            // SQLSTANDIN, whatever went wrong, where SQL Server reports the real error number and
            // severity.
            body.Int(50000); body.Byte(1); body.Byte(16);
            message = message ?? "";
            body.UShort(message.Length); body.Bytes(Encoding.Unicode.GetBytes(message));
            body.BVarChar("SQLSTANDIN"); body.BVarChar(""); body.Int(1);
            var b = body.ToArray();
            Byte(0xAA); UShort(b.Length); Bytes(b);
        }

        public void ColMetadata(IList<TdsColumn> columns)
        {
            Byte(0x81); UShort(columns.Count);
            foreach (var c in columns)
            {
                // Each column gets user type 0 and flags 0x0009, so every column is reported
                // nullable, unlike SQL Server, which reports each column's own nullability.
                Int(0); UShort(0x0009);
                TypeInfo(c);
                BVarChar(c.Name);
            }
        }

        private void TypeInfo(TdsColumn c)
        {
            switch (c.Kind)
            {
                case TdsKind.TinyInt: Byte(0x26); Byte(1); break;
                case TdsKind.SmallInt: Byte(0x26); Byte(2); break;
                case TdsKind.Int: Byte(0x26); Byte(4); break;
                case TdsKind.BigInt: Byte(0x26); Byte(8); break;
                case TdsKind.Bit: Byte(0x68); Byte(1); break;
                case TdsKind.Real: Byte(0x6D); Byte(4); break;
                case TdsKind.Float: Byte(0x6D); Byte(8); break;
                // Decimals are always declared with the 17-byte length, whatever the precision,
                // and Precision is 38 when the caller sets none; SQL Server uses 5, 9, 13 or 17
                // bytes according to precision.
                case TdsKind.Decimal: Byte(0x6A); Byte(17); Byte(c.Precision); Byte(c.Scale); break;
                case TdsKind.DateTime: Byte(0x6F); Byte(8); break;
                case TdsKind.Guid: Byte(0x24); Byte(16); break;
                case TdsKind.NVarChar: Byte(0xE7); UShort(c.Plp ? 0xFFFF : 8000); Bytes(Collation); break;
                case TdsKind.VarBinary: Byte(0xA5); UShort(c.Plp ? 0xFFFF : 8000); break;
            }
        }

        public void Row(IList<TdsColumn> columns, object[] values)
        {
            bool anyNull = values.Any(v => v == null || v is DBNull);
            if (anyNull)
            {
                Byte(0xD2);
                var bitmap = new byte[(columns.Count + 7) / 8];
                for (int i = 0; i < columns.Count; i++)
                    if (values[i] == null || values[i] is DBNull)
                        bitmap[i / 8] |= (byte)(1 << (i % 8));
                Bytes(bitmap);
            }
            else
                Byte(0xD1);
            for (int i = 0; i < columns.Count; i++)
                if (!(values[i] == null || values[i] is DBNull))
                    Value(columns[i], values[i]);
        }

        /// <summary>One non-null value in the column's TDS type.</summary>
        public void Value(TdsColumn c, object v)
        {
            switch (c.Kind)
            {
                case TdsKind.TinyInt: Byte(1); Byte(Convert.ToByte(v)); break;
                case TdsKind.SmallInt: Byte(2); Bytes(BitConverter.GetBytes(Convert.ToInt16(v))); break;
                case TdsKind.Int: Byte(4); Int(Convert.ToInt32(v)); break;
                case TdsKind.BigInt: Byte(8); Long(Convert.ToInt64(v)); break;
                case TdsKind.Bit: Byte(1); Byte((byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
                case TdsKind.Real: Byte(4); Bytes(BitConverter.GetBytes(Convert.ToSingle(v))); break;
                case TdsKind.Float: Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); break;
                case TdsKind.Decimal: DecimalValue(Convert.ToDecimal(v), c.Scale); break;
                case TdsKind.DateTime: DateTimeValue((DateTime)v); break;
                case TdsKind.Guid: Byte(16); Bytes(((Guid)v).ToByteArray()); break;
                case TdsKind.NVarChar: VarBytes(Encoding.Unicode.GetBytes(Convert.ToString(v)), c.Plp); break;
                case TdsKind.VarBinary: VarBytes((byte[])v, c.Plp); break;
            }
        }

        private void VarBytes(byte[] data, bool plp)
        {
            if (!plp)
            {
                UShort(data.Length); Bytes(data);
                return;
            }
            Long(data.Length);
            if (data.Length > 0)
            {
                Int(data.Length); Bytes(data);
            }
            Int(0);
        }

        private void DecimalValue(decimal d, byte scale)
        {
            int[] bits = decimal.GetBits(d);
            var mantissa = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
            int valueScale = (bits[3] >> 16) & 0xFF;
            if (scale >= valueScale)
                mantissa *= BigInteger.Pow(10, scale - valueScale);
            else
                mantissa = BigInteger.Divide(mantissa + BigInteger.Pow(10, valueScale - scale) / 2, BigInteger.Pow(10, valueScale - scale));
            var mag = mantissa.ToByteArray(isUnsigned: true, isBigEndian: false);
            var buf = new byte[16];
            Buffer.BlockCopy(mag, 0, buf, 0, Math.Min(16, mag.Length));
            Byte(17); Byte((byte)(d < 0 ? 0 : 1)); Bytes(buf);
        }

        private void DateTimeValue(DateTime dt)
        {
            int days = (int)Math.Floor((dt.Date - Epoch1900).TotalDays);
            long ticks = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
            if (ticks >= 300L * 86400)
            {
                days++; ticks = 0;
            }
            Byte(8); Int(days); Int((int)ticks);
        }

        public static DateTime ReadDateTime(int days, uint ticks)
        {
            return Epoch1900.AddDays(days).AddTicks((long)Math.Round(ticks * (double)TimeSpan.TicksPerSecond / 300.0));
        }

        /// <summary>RETURNVALUE for an output parameter, in the type the client declared.</summary>
        public void ReturnValue(int ordinal, RpcParameter p, object value)
        {
            Byte(0xAC); UShort(ordinal); BVarChar(p.Name); Byte(0x01); Int(0); UShort(0);
            Bytes(p.TypeInfo);
            if (value == null || value is DBNull)
            {
                switch (p.TypeCode)
                {
                    case 0xA5: case 0xA7: case 0xAD: case 0xAF: case 0xE7: case 0xEF:
                        if (p.MaxLen == 0xFFFF) Long(-1); else UShort(0xFFFF);
                        break;
                    default: Byte(0); break;
                }
                return;
            }
            var c = new TdsColumn { Plp = p.MaxLen == 0xFFFF, Scale = p.Scale };
            switch (p.TypeCode)
            {
                case 0x26:
                    c.Kind = p.MaxLen == 1 ? TdsKind.TinyInt : p.MaxLen == 2 ? TdsKind.SmallInt : p.MaxLen == 8 ? TdsKind.BigInt : TdsKind.Int;
                    break;
                case 0x68: c.Kind = TdsKind.Bit; break;
                case 0x6D: c.Kind = p.MaxLen == 4 ? TdsKind.Real : TdsKind.Float; break;
                case 0x6A: case 0x6C: c.Kind = TdsKind.Decimal; break;
                case 0x6F: c.Kind = TdsKind.DateTime; break;
                case 0x24: c.Kind = TdsKind.Guid; break;
                case 0xA5: case 0xAD: c.Kind = TdsKind.VarBinary; break;
                case 0xA7: case 0xAF:
                    // Varchar output values are encoded as Latin-1 whatever collation the client
                    // declared, where SQL Server uses the code page of that collation.
                    var b = Encoding.Latin1.GetBytes(Convert.ToString(value));
                    VarBytes(b, c.Plp);
                    return;
                default: c.Kind = TdsKind.NVarChar; break;
            }
            Value(c, value);
        }
    }

    /// <summary>One parameter of an RPC request, as the client sent it.</summary>
    public class RpcParameter
    {
        public string Name;
        public byte Status;
        public byte TypeCode;
        public byte[] TypeInfo;
        public int MaxLen;
        public byte Precision, Scale;
        public object Value;

        public bool IsOutput { get { return (Status & 0x01) != 0; } }

        public static RpcParameter Read(byte[] m, ref int pos)
        {
            var p = new RpcParameter();
            int nameLen = m[pos++];
            p.Name = Encoding.Unicode.GetString(m, pos, nameLen * 2); pos += nameLen * 2;
            p.Status = m[pos++];
            int typeStart = pos;
            p.TypeCode = m[pos++];
            switch (p.TypeCode)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    p.MaxLen = m[pos++];
                    break;
                case 0x6A: case 0x6C:
                    p.MaxLen = m[pos++]; p.Precision = m[pos++]; p.Scale = m[pos++];
                    break;
                case 0x28:
                    break;
                case 0x2A:
                    p.Scale = m[pos++];
                    break;
                case 0xA5: case 0xAD:
                    p.MaxLen = BitConverter.ToUInt16(m, pos); pos += 2;
                    break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    p.MaxLen = BitConverter.ToUInt16(m, pos); pos += 2 + 5;
                    break;
                case 0x22: case 0x23: case 0x63:
                    pos += 4;
                    if (p.TypeCode != 0x22) pos += 5;
                    break;
                default:
                    // Types not listed, such as time, datetimeoffset, sql_variant, xml or
                    // table-valued parameters, throw here, where SQL Server accepts them. Rpc does
                    // not catch the exception, so it reaches TdsConnection.Run, which ends the
                    // connection instead of answering with an error.
                    throw new NotSupportedException("Unsupported parameter type 0x" + p.TypeCode.ToString("X2"));
            }
            p.TypeInfo = m.AsSpan(typeStart, pos - typeStart).ToArray();
            p.Value = ReadValue(p, m, ref pos);
            return p;
        }

        private static object ReadValue(RpcParameter p, byte[] m, ref int pos)
        {
            switch (p.TypeCode)
            {
                case 0x26:
                    {
                        int len = m[pos++];
                        pos += len;
                        switch (len)
                        {
                            case 0: return DBNull.Value;
                            case 1: return (int)m[pos - 1];
                            case 2: return BitConverter.ToInt16(m, pos - 2);
                            case 4: return BitConverter.ToInt32(m, pos - 4);
                            default: return BitConverter.ToInt64(m, pos - 8);
                        }
                    }
                case 0x68:
                    {
                        int len = m[pos++];
                        pos += len;
                        return len == 0 ? DBNull.Value : (object)(m[pos - 1] != 0);
                    }
                case 0x6D:
                    {
                        int len = m[pos++];
                        pos += len;
                        if (len == 0) return DBNull.Value;
                        return len == 4 ? (object)BitConverter.ToSingle(m, pos - 4) : BitConverter.ToDouble(m, pos - 8);
                    }
                case 0x6E:
                    {
                        int len = m[pos++];
                        pos += len;
                        if (len == 0) return DBNull.Value;
                        long raw = len == 4 ? BitConverter.ToInt32(m, pos - 4)
                            : ((long)BitConverter.ToInt32(m, pos - 8) << 32) | BitConverter.ToUInt32(m, pos - 4);
                        return raw / 10000m;
                    }
                case 0x6A: case 0x6C:
                    {
                        int len = m[pos++];
                        if (len == 0) return DBNull.Value;
                        bool positive = m[pos] == 1;
                        var mag = new BigInteger(m.AsSpan(pos + 1, len - 1), isUnsigned: true, isBigEndian: false);
                        pos += len;
                        decimal d = (decimal)mag;
                        for (int i = 0; i < p.Scale; i++) d /= 10m;
                        return positive ? d : -d;
                    }
                case 0x6F:
                    {
                        int len = m[pos++];
                        pos += len;
                        if (len == 0) return DBNull.Value;
                        if (len == 4)
                            return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(m, pos - 4)).AddMinutes(BitConverter.ToUInt16(m, pos - 2));
                        return TokenWriter.ReadDateTime(BitConverter.ToInt32(m, pos - 8), BitConverter.ToUInt32(m, pos - 4));
                    }
                case 0x24:
                    {
                        int len = m[pos++];
                        pos += len;
                        return len == 0 ? DBNull.Value : (object)new Guid(m.AsSpan(pos - 16, 16));
                    }
                case 0x28:
                    {
                        int len = m[pos++];
                        pos += len;
                        if (len == 0) return DBNull.Value;
                        int days = m[pos - 3] | (m[pos - 2] << 8) | (m[pos - 1] << 16);
                        return new DateTime(1, 1, 1).AddDays(days);
                    }
                case 0x2A:
                    {
                        int len = m[pos++];
                        if (len == 0) return DBNull.Value;
                        long t = 0;
                        for (int i = len - 4; i >= 0; i--) t = (t << 8) | m[pos + i];
                        int days = m[pos + len - 3] | (m[pos + len - 2] << 8) | (m[pos + len - 1] << 16);
                        pos += len;
                        for (int i = p.Scale; i < 7; i++) t *= 10;
                        return new DateTime(1, 1, 1).AddDays(days).AddTicks(t);
                    }
                case 0x22: case 0x23: case 0x63:
                    {
                        uint len = BitConverter.ToUInt32(m, pos); pos += 4;
                        if (len == 0xFFFFFFFF) return DBNull.Value;
                        var data = m.AsSpan(pos, (int)len).ToArray(); pos += (int)len;
                        if (p.TypeCode == 0x22) return data;
                        return p.TypeCode == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
                    }
                default:
                    {
                        byte[] data;
                        if (p.MaxLen == 0xFFFF)
                        {
                            ulong total = BitConverter.ToUInt64(m, pos); pos += 8;
                            if (total == ulong.MaxValue) return DBNull.Value;
                            var buf = new MemoryStream();
                            while (true)
                            {
                                int chunk = BitConverter.ToInt32(m, pos); pos += 4;
                                if (chunk == 0) break;
                                buf.Write(m, pos, chunk); pos += chunk;
                            }
                            data = buf.ToArray();
                        }
                        else
                        {
                            int len = BitConverter.ToUInt16(m, pos); pos += 2;
                            if (len == 0xFFFF) return DBNull.Value;
                            data = m.AsSpan(pos, len).ToArray(); pos += len;
                        }
                        if (p.TypeCode == 0xA5 || p.TypeCode == 0xAD) return data;
                        // On input as well, varchar values are decoded as Latin-1 without looking
                        // at the collation the client sent with the type.
                        if (p.TypeCode == 0xA7 || p.TypeCode == 0xAF) return Encoding.Latin1.GetString(data);
                        return Encoding.Unicode.GetString(data);
                    }
            }
        }

        /// <summary>The PostgreSQL type the value is bound as.</summary>
        public NpgsqlDbType PgType
        {
            get
            {
                switch (TypeCode)
                {
                    case 0x26: return MaxLen == 8 ? NpgsqlDbType.Bigint : MaxLen == 2 ? NpgsqlDbType.Smallint : NpgsqlDbType.Integer;
                    case 0x68: return NpgsqlDbType.Boolean;
                    case 0x6D: return MaxLen == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double;
                    case 0x6A: case 0x6C: case 0x6E: return NpgsqlDbType.Numeric;
                    case 0x6F: case 0x2A: return NpgsqlDbType.Timestamp;
                    case 0x28: return NpgsqlDbType.Date;
                    case 0x24: return NpgsqlDbType.Uuid;
                    case 0xA5: case 0xAD: case 0x22: return NpgsqlDbType.Bytea;
                    default: return NpgsqlDbType.Text;
                }
            }
        }
    }
}
