/*
 * Base class for SNMP messages that handles the outer BER wrapper: a sequence header followed by
 * the version integer. Subclasses supply Version, Pdu and their own Encode. Encode(MutableByte)
 * expects the body to be in the buffer already and prepends the wrapper in front of it. Decode
 * checks the wrapper and returns the offset where the body starts. GetProtocolVersion reads the
 * version a raw buffer claims without needing a packet instance, and the Is* properties classify
 * the message by its PDU type.
 */
using System;
using System.Linq;
using Sysavik.NetViewer.Plugins.SNMP.Exceptions;
using Sysavik.NetViewer.Plugins.SNMP.Types;

namespace Sysavik.NetViewer.Plugins.SNMP
{
    public abstract class SnmpPacket
    {
        public abstract SnmpVersion Version { get; }
        public abstract Pdu Pdu { get; }
        public abstract byte[] Encode();

        public virtual int Decode(byte[] buffer, int length)
        {
            int Offset = 0;

            // Fewer than two bytes cannot hold even a type byte and a length byte.
            if (length < 2)
            throw new OverflowException("Packet is too small.");
            MutableByte data = new MutableByte(buffer, length);
            // Remove sequence header from the stream
            if (Sequence.Decode(data, ref Offset).Type != SnmpConstants.SMI_SEQUENCE)
            throw new SnmpDecodingException("Invalid sequence type at the start of the SNMP packet.");
            // Now the version
            if (Integer32.Decode(data, ref Offset).Value != (int)Version)
            throw new SnmpInvalidVersionException("Unexpected SNMP version.");

            // Offset now points just past the version integer, where decoding of the rest of the
            // packet continues.
            return Offset;
        }

        public virtual void Encode(MutableByte buffer)
        {
            // The incoming buffer must already hold the encoded body; the version and then the
            // sequence header are prepended in front of it.
            MutableByte Data = new MutableByte();
            // Prepend version piece...
            // End result is:
            //	<INTEGER> <LENGTH> <0-3 based on version enum>
            Integer32 version = new Integer32((int)Version);
            // Encode version
            version.Encode(Data);
            // Prepend the data
            buffer.Prepend(Data);
            // Clear tempory buffer
            Data.Reset();
            // Create sequence header for the overall packet
            AsnType.BuildHeader(Data, SnmpConstants.SMI_SEQUENCE, buffer.Length);
            // The header is built after the version was prepended, so the length passed to
            // BuildHeader covers version plus body. Data was reset first, so only the header is
            // prepended here.
            buffer.Prepend(Data);
        }

        public static int GetProtocolVersion(byte[] buffer, int bufferLength)
        {
            int Offset = 0;
            int TotalLength;
            byte type = AsnType.ParseHeader(buffer, ref Offset, out TotalLength);
            // A header declaring more content than the buffer holds returns -1 before the type is
            // checked. For example, a two-byte header declaring 38 content bytes needs a
            // bufferLength of at least 40.
            if (Offset + TotalLength > bufferLength)
            {
                return -1;
            }
            if (type != SnmpConstants.SMI_SEQUENCE)
                throw new SnmpDecodingException("Invalid sequence type at the start of the SNMP packet.");

            return Integer32.Decode(buffer, ref Offset).Value;
        }

        public bool IsReport
        {
            get
            {
                if (Pdu.PduType == PduType.Report)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsRequest
        {
            get
            {
                // Inform counts as a notification below, not as a request.
                if (Pdu.PduType == PduType.Get ||
                    Pdu.PduType == PduType.GetNext ||
                    Pdu.PduType == PduType.GetBulk ||
                    Pdu.PduType == PduType.Set)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsResponse
        {
            get
            {
                if (Pdu.PduType == PduType.Response)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsNotification
        {
            get
            {
                if (Pdu.PduType == PduType.Trap || Pdu.PduType == PduType.V2Trap || Pdu.PduType == PduType.Inform)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
