using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Sysavik.NetViewer.Plugins.SNMP.Exceptions;
using Sysavik.Utils.Snmp;

namespace Sysavik.NetViewer.Plugins.SNMP.Types
{
    /// <summary>
    /// BER tags of the SMI types.
    /// </summary>
    public static class SnmpConstants
    {
        public const byte SMI_INTEGER = 0x02;
        public const byte SMI_STRING = 0x04;
        public const byte SMI_NULL = 0x05;
        public const byte SMI_OBJECTID = 0x06;
        public const byte SMI_SEQUENCE = 0x30;
        /// <summary>
        /// Tags 0x40 and up are application types; 0x80 to 0x82 are the context-specific exception
        /// values.
        /// </summary>
        public const byte SMI_IPADDRESS = 0x40;
        public const byte SMI_COUNTER32 = 0x41;
        public const byte SMI_GAUGE32 = 0x42;
        public const byte SMI_TIMETICKS = 0x43;
        public const byte SMI_OPAQUE = 0x44;
        public const byte SMI_COUNTER64 = 0x46;
        public const byte SMI_NOSUCHOBJECT = 0x80;
        public const byte SMI_NOSUCHINSTANCE = 0x81;
        public const byte SMI_ENDOFMIBVIEW = 0x82;
    }

    /// <summary>
    /// A byte buffer that grows at either end; messages are built from the back.
    /// </summary>
    public class MutableByte
    {
        private List<byte> bytes;

        public MutableByte()
        {
            bytes = new List<byte>();
        }

        /// <summary>
        /// Copies only the first length bytes.
        /// </summary>
        public MutableByte(byte[] buffer, int length)
        {
            bytes = new List<byte>(buffer.Take(length));
        }

        public int Length => bytes.Count;

        public void Append(byte b) => bytes.Add(b);

        public void Append(byte[] data) => bytes.AddRange(data);

        /// <summary>
        /// AddRange copies, so later changes to data do not reach this buffer.
        /// </summary>
        public void Append(MutableByte data) => bytes.AddRange(data.bytes);

        public void Prepend(MutableByte data) => bytes.InsertRange(0, data.bytes);

        public void Reset() => bytes = new List<byte>();

        public byte[] ToArray() => bytes.ToArray();

        /// <summary>
        /// Each conversion copies the whole buffer.
        /// </summary>
        public static implicit operator byte[](MutableByte data) => data.ToArray();
    }

    /// <summary>
    /// A BER value: its tag, its encoding, and the decoding of any value by its tag.
    /// </summary>
    public abstract class AsnType : ISnmpVariable
    {
        public byte Type { get; protected set; }

        /// <summary>
        /// Appends tag, length and contents.
        /// </summary>
        public void Encode(MutableByte buffer)
        {
            // Contents are encoded first so their length is known for the header.
            byte[] contents = EncodeContents();
            BuildHeader(buffer, Type, contents.Length);
            buffer.Append(contents);
        }

        protected abstract byte[] EncodeContents();

        public static void BuildHeader(MutableByte buffer, byte type, int length)
        {
            buffer.Append(type);
            // Short form below 128. Long form gives the count of length bytes, then the length:
            // 300 is 82 01 2C and 128 is 81 80.
            if (length < 0x80)
            {
                buffer.Append((byte)length);
                return;
            }
            var octets = new List<byte>();
            for (int l = length; l > 0; l >>= 8)
                octets.Insert(0, (byte)l);
            buffer.Append((byte)(0x80 | octets.Count));
            buffer.Append(octets.ToArray());
        }

        /// <summary>
        /// Reads tag and length at offset and moves offset to the contents; the contents must lie
        /// inside the buffer.
        /// </summary>
        public static byte ParseHeader(byte[] buffer, ref int offset, out int length)
        {
            // A tag and at least one length byte are needed.
            if (offset + 2 > buffer.Length)
                throw new SnmpDecodingException("The packet is truncated.");
            byte type = buffer[offset++];
            int first = buffer[offset++];
            if (first < 0x80)
            {
                length = first;
            }
            else
            {
                int count = first & 0x7F;
                // A count of 0 (indefinite form) is refused, and more than 4 bytes cannot fit an
                // int.
                if (count == 0 || count > 4 || offset + count > buffer.Length)
                    throw new SnmpDecodingException("Invalid length.");
                length = 0;
                for (int i = 0; i < count; i++)
                    length = (length << 8) | buffer[offset++];
                // Four length bytes with the top bit set overflow to negative, e.g. 84 80 00 00
                // 00.
                if (length < 0)
                    throw new SnmpDecodingException("Invalid length.");
            }
            if (offset + length > buffer.Length)
                throw new SnmpDecodingException("The packet is truncated.");
            return type;
        }

        /// <summary>
        /// Decodes the value at offset by its tag and moves offset past it.
        /// </summary>
        public static AsnType DecodeAny(byte[] buffer, ref int offset)
        {
            int start = offset;
            byte type = ParseHeader(buffer, ref offset, out int length);
            // Contents are copied, so decoded values do not depend on the buffer afterwards.
            byte[] contents = new byte[length];
            Array.Copy(buffer, offset, contents, 0, length);
            offset += length;
            switch (type)
            {
                // INTEGER is signed; Counter32, Gauge32, TimeTicks and Counter64 are unsigned.
                case SnmpConstants.SMI_INTEGER: return new Integer32(Integer32.ToLong(contents, true));
                case SnmpConstants.SMI_STRING: return new OctetString(contents);
                // Opaque is kept as bytes but keeps its tag 0x44, so it encodes back the same.
                case SnmpConstants.SMI_OPAQUE: return new OctetString(contents) { Type = type };
                case SnmpConstants.SMI_NULL: return new Null();
                case SnmpConstants.SMI_OBJECTID: return AsnObjectId.FromContents(contents);
                case SnmpConstants.SMI_IPADDRESS: return new IpAddress(contents);
                case SnmpConstants.SMI_COUNTER32: return new Counter32(Integer32.ToLong(contents, false));
                case SnmpConstants.SMI_GAUGE32: return new Gauge32(Integer32.ToLong(contents, false));
                case SnmpConstants.SMI_TIMETICKS: return new TimeTicks(Integer32.ToLong(contents, false));
                case SnmpConstants.SMI_COUNTER64: return new Counter64((ulong)Integer32.ToLong(contents, false));
                case SnmpConstants.SMI_NOSUCHOBJECT:
                case SnmpConstants.SMI_NOSUCHINSTANCE:
                case SnmpConstants.SMI_ENDOFMIBVIEW:
                    return new V2Error(type);
                case SnmpConstants.SMI_SEQUENCE:
                    return new Sequence(contents);
            }
            // Any other constructed tag (bit 0x20), such as a PDU tag, becomes a Sequence with
            // that tag; an unknown primitive tag throws with its offset.
            if ((type & 0x20) != 0)
                return new Sequence(contents) { Type = type };
            throw new SnmpDecodingException(string.Format(CultureInfo.InvariantCulture, "Unknown type 0x{0:X2} at {1}.", type, start));
        }

        /// <summary>
        /// Decodes a value that must be a T.
        /// </summary>
        protected static T DecodeAs<T>(byte[] buffer, ref int offset) where T : AsnType
        {
            var value = DecodeAny(buffer, ref offset) as T;
            if (value == null)
                throw new SnmpDecodingException("Unexpected type, " + typeof(T).Name + " expected.");
            return value;
        }
    }

    /// <summary>
    /// A constructed value; Contents are its encoded members.
    /// </summary>
    public class Sequence : AsnType
    {
        public readonly byte[] Contents;

        public Sequence(byte[] contents)
        {
            Type = SnmpConstants.SMI_SEQUENCE;
            Contents = contents;
        }

        protected override byte[] EncodeContents() => Contents;

        /// <summary>
        /// Reads only the header of a constructed value and moves offset to its first member.
        /// </summary>
        public static Sequence Decode(byte[] buffer, ref int offset)
        {
            // Only the header is read; the returned Sequence holds the tag and no contents, since
            // the members stay in the buffer.
            byte type = ParseHeader(buffer, ref offset, out int length);
            if ((type & 0x20) == 0)
                throw new SnmpDecodingException("A constructed value was expected.");
            return new Sequence(new byte[0]) { Type = type };
        }
    }

    public class Integer32 : ArbitraryInt
    {
        public Integer32(int value) : base(value)
        {
        }

        internal Integer32(long value) : base((int)value)
        {
        }

        protected override byte[] EncodeContents() => FromLong(Value, true);

        public static Integer32 Decode(byte[] buffer, ref int offset) => DecodeAs<Integer32>(buffer, ref offset);

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The shortest two's complement encoding; unsigned values get a leading zero byte when
        /// their top bit is set.
        /// </summary>
        internal static byte[] FromLong(long value, bool signed)
        {
            var bytes = new List<byte>();
            if (signed)
            {
                // Stops once the rest is just the sign of the top byte: 127 is 7F, 128 is 00 80,
                // -1 is FF, -129 is FF 7F.
                long v = value;
                do
                {
                    bytes.Insert(0, (byte)v);
                    v >>= 8;
                }
                while (!(v == 0 && bytes[0] < 0x80 || v == -1 && bytes[0] >= 0x80));
            }
            else
            {
                ulong u = (ulong)value;
                do
                {
                    bytes.Insert(0, (byte)u);
                    u >>= 8;
                }
                while (u != 0);
                // A set top bit would read as negative, so 0xFFFFFFFF becomes 00 FF FF FF FF; a
                // full Counter64 takes 9 bytes.
                if (bytes[0] >= 0x80)
                    bytes.Insert(0, 0);
            }
            return bytes.ToArray();
        }

        internal static long ToLong(byte[] contents, bool signed)
        {
            // 9 bytes allow the leading zero of an unsigned 64-bit value; empty contents are
            // refused.
            if (contents.Length == 0 || contents.Length > 9)
                throw new SnmpDecodingException("Invalid integer length.");
            // Starting from all ones sign-extends a negative value, e.g. FF 7F gives -129. With 9
            // bytes the first byte shifts out.
            long value = signed && contents[0] >= 0x80 ? -1 : 0;
            foreach (byte b in contents)
                value = (value << 8) | b;
            return value;
        }
    }

    public class OctetString : AsnType
    {
        public readonly byte[] Value;

        public OctetString(byte[] value)
        {
            Type = SnmpConstants.SMI_STRING;
            // A null value becomes an empty string of bytes.
            Value = value ?? new byte[0];
        }

        public OctetString(string value) : this(Encoding.UTF8.GetBytes(value ?? ""))
        {
        }

        protected override byte[] EncodeContents() => Value;

        public static OctetString Decode(byte[] buffer, ref int offset) => DecodeAs<OctetString>(buffer, ref offset);

        /// <summary>
        /// Printable text as it is, other bytes as hex.
        /// </summary>
        public override string ToString()
        {
            // Printable ASCII and CR, LF and tab are shown as text, anything else as hex such as
            // "00 1A FF"; an empty value gives "".
            if (Value.All(b => b >= 0x20 && b < 0x7F || b == '\r' || b == '\n' || b == '\t'))
                return Encoding.ASCII.GetString(Value);
            return BitConverter.ToString(Value).Replace('-', ' ');
        }
    }

    public class Null : AsnType
    {
        public Null()
        {
            Type = SnmpConstants.SMI_NULL;
        }

        protected override byte[] EncodeContents() => new byte[0];

        public override string ToString() => "Null";
    }

    public class IpAddress : AsnType
    {
        public readonly IPAddress Value;

        public IpAddress(byte[] contents)
        {
            Type = SnmpConstants.SMI_IPADDRESS;
            // The SMI IpAddress is IPv4 only, exactly 4 bytes.
            if (contents.Length != 4)
                throw new SnmpDecodingException("Invalid IpAddress length.");
            Value = new IPAddress(contents);
        }

        protected override byte[] EncodeContents() => Value.GetAddressBytes();

        public override string ToString() => Value.ToString();
    }

    public class Counter32 : ArbitraryLong
    {
        /// <summary>
        /// The cast keeps the low 32 bits, so the value lies in 0 to 4294967295.
        /// </summary>
        public Counter32(long value) : base(SnmpConstants.SMI_COUNTER32, (uint)value)
        {
        }
    }

    public class Gauge32 : ArbitraryLong
    {
        public Gauge32(long value) : base(SnmpConstants.SMI_GAUGE32, (uint)value)
        {
        }
    }

    /// <summary>
    /// Hundredths of a second.
    /// </summary>
    public class TimeTicks : ArbitraryLong
    {
        public TimeTicks(long value) : base(SnmpConstants.SMI_TIMETICKS, (uint)value)
        {
        }

        public override string ToString()
        {
            // Ticks are hundredths of a second: 8640000 ticks are one day, shown as "1d
            // 00:00:00.00".
            var span = TimeSpan.FromMilliseconds(GetValue() * 10.0);
            return string.Format(CultureInfo.InvariantCulture, "{0}d {1:hh\\:mm\\:ss\\.ff}", span.Days, span);
        }
    }

    public class Counter64 : ArbitraryLong
    {
        /// <summary>
        /// Stored as the same 64 bits in a long; ToString casts back to ulong so values above
        /// long.MaxValue print correctly.
        /// </summary>
        public Counter64(ulong value) : base(SnmpConstants.SMI_COUNTER64, (long)value)
        {
        }
    }

    /// <summary>
    /// noSuchObject, noSuchInstance or endOfMibView in place of a value.
    /// </summary>
    public class V2Error : AsnType
    {
        public V2Error(byte type)
        {
            Type = type;
        }

        protected override byte[] EncodeContents() => new byte[0];

        public override string ToString() =>
            Type == SnmpConstants.SMI_NOSUCHOBJECT ? "noSuchObject" : Type == SnmpConstants.SMI_NOSUCHINSTANCE ? "noSuchInstance" : "endOfMibView";
    }
}

namespace Sysavik.Utils.Snmp
{
    using Sysavik.NetViewer.Plugins.SNMP.Types;

    /// <summary>
    /// A value in a variable binding.
    /// </summary>
    public interface ISnmpVariable
    {
        byte Type { get; }
    }

    /// <summary>
    /// A signed 32-bit value: INTEGER.
    /// </summary>
    public abstract class ArbitraryInt : AsnType
    {
        public readonly int Value;

        protected ArbitraryInt(int value)
        {
            // The tag is always INTEGER.
            Type = SnmpConstants.SMI_INTEGER;
            Value = value;
        }
    }

    /// <summary>
    /// An unsigned value: Counter32, Gauge32, TimeTicks and Counter64.
    /// </summary>
    public abstract class ArbitraryLong : AsnType
    {
        private readonly long value;

        protected ArbitraryLong(byte type, long value)
        {
            Type = type;
            this.value = value;
        }

        public long GetValue() => value;

        protected override byte[] EncodeContents() => Integer32.FromLong(value, false);

        public override string ToString() => Type == SnmpConstants.SMI_COUNTER64
            ? ((ulong)value).ToString(CultureInfo.InvariantCulture) : value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// An OBJECT IDENTIFIER; Value is its dotted text.
    /// </summary>
    public class AsnObjectId : AsnType
    {
        private readonly uint[] parts;

        public AsnObjectId(string dotted)
        {
            Type = SnmpConstants.SMI_OBJECTID;
            try
            {
                // A leading dot is allowed: ".1.3.6" reads as 1.3.6. An empty arc such as "1..3"
                // fails to parse.
                parts = dotted.Trim().TrimStart('.').Split('.').Select(p => uint.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            }
            catch (FormatException)
            {
                throw new ArgumentException("Invalid OID: " + dotted);
            }
            // The first two arcs are merged into one number, so there must be at least two and the
            // first must be 0, 1 or 2.
            if (parts.Length < 2 || parts[0] > 2)
                throw new ArgumentException("Invalid OID: " + dotted);
        }

        public string Value => string.Join(".", parts);

        public override string ToString() => Value;

        protected override byte[] EncodeContents()
        {
            var bytes = new List<byte>();
            // 1.3 encodes as 43 (0x2B); the ulong keeps large arcs under root 2 from overflowing.
            bytes.AddRange(Base128(parts[0] * 40UL + parts[1]));
            for (int i = 2; i < parts.Length; i++)
                bytes.AddRange(Base128(parts[i]));
            return bytes.ToArray();
        }

        private static IEnumerable<byte> Base128(ulong value)
        {
            // 7-bit groups, high first, with the top bit set on all but the last: 200 is 81 48.
            var bytes = new List<byte> { (byte)(value & 0x7F) };
            for (value >>= 7; value > 0; value >>= 7)
                bytes.Insert(0, (byte)(0x80 | (value & 0x7F)));
            return bytes;
        }

        internal static AsnObjectId FromContents(byte[] contents)
        {
            var values = new List<ulong>();
            ulong current = 0;
            foreach (byte b in contents)
            {
                current = (current << 7) | (uint)(b & 0x7F);
                if ((b & 0x80) == 0)
                {
                    values.Add(current);
                    current = 0;
                }
            }
            // Empty contents, or contents that end in the middle of a number, are refused.
            if (values.Count == 0 || (contents[contents.Length - 1] & 0x80) != 0)
                throw new SnmpDecodingException("Invalid OID.");
            // Below 80 the first number splits by 40; above that the root is 2 and the rest is the
            // second arc: 43 is 1.3, 100 is 2.20.
            ulong first = values[0] < 80 ? values[0] / 40 : 2;
            var dotted = new List<ulong> { first, values[0] - first * 40 };
            dotted.AddRange(values.Skip(1));
            // Rebuilt through the dotted constructor, which checks the arcs again.
            return new AsnObjectId(string.Join(".", dotted));
        }

        public static AsnObjectId Decode(byte[] buffer, ref int offset) => DecodeAs<AsnObjectId>(buffer, ref offset);

        /// <summary>
        /// Equality and hash both use the dotted text, so OIDs work as dictionary keys.
        /// </summary>
        public override bool Equals(object obj) => obj is AsnObjectId other && other.Value == Value;

        public override int GetHashCode() => Value.GetHashCode();
    }

    /// <summary>
    /// A variable binding: an OID and its value.
    /// </summary>
    public class Variable
    {
        public Variable(AsnObjectId id, ISnmpVariable value)
        {
            Id = id;
            Value = value;
        }

        public AsnObjectId Id { get; }
        /// <summary>
        /// May be null; Pdu.Encode writes a Null in its place.
        /// </summary>
        public ISnmpVariable Value { get; }
    }

    public class VariableList : List<Variable>
    {
    }
}
