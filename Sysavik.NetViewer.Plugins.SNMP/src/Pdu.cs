using System.Threading;
using Sysavik.NetViewer.Plugins.SNMP.Exceptions;
using Sysavik.NetViewer.Plugins.SNMP.Types;
using Sysavik.Utils.Snmp;

namespace Sysavik.NetViewer.Plugins.SNMP
{
    /// <summary>
    /// The version numbers on the wire.
    /// </summary>
    public enum SnmpVersion
    {
        /// <summary>
        /// SNMPv2 here means v2c, whose version field is 1; there is no 2 on the wire.
        /// </summary>
        SNMPv1 = 0,
        SNMPv2 = 1,
        SNMPv3 = 3
    }

    /// <summary>
    /// The PDU tags on the wire.
    /// </summary>
    public enum PduType : byte
    {
        Get = 0xA0,
        GetNext = 0xA1,
        Response = 0xA2,
        Set = 0xA3,
        Trap = 0xA4,
        GetBulk = 0xA5,
        Inform = 0xA6,
        V2Trap = 0xA7,
        Report = 0xA8
    }

    /// <summary>
    /// A PDU with its variable bindings; a v1 trap also has its enterprise, agent address, trap
    /// numbers and time stamp.
    /// </summary>
    public class Pdu
    {
        /// <summary>
        /// Shared by every PDU and seeded randomly in 1..2^30, so request IDs from separate runs
        /// rarely line up.
        /// </summary>
        private static int nextRequestId = new System.Random().Next(1, 1 << 30);

        public Pdu(PduType pduType)
        {
            PduType = pduType;
            // Interlocked keeps concurrent constructors from taking the same ID; the mask keeps it
            // non-negative after the counter wraps (int.MaxValue + 1 gives int.MinValue, masked to
            // 0).
            RequestId = Interlocked.Increment(ref nextRequestId) & 0x7FFFFFFF;
        }

        public PduType PduType { get; set; }
        public int RequestId { get; set; }
        public int ErrorStatus { get; set; }
        public int ErrorIndex { get; set; }
        public VariableList Variables { get; } = new VariableList();

        public AsnObjectId Enterprise { get; set; }
        public IpAddress AgentAddress { get; set; }
        public int GenericTrap { get; set; }
        public int SpecificTrap { get; set; }
        public TimeTicks TimeStamp { get; set; }

        public void Encode(MutableByte buffer)
        {
            var body = new MutableByte();
            // A v1 trap carries no request ID or error fields; its five header fields take their
            // place.
            if (PduType == PduType.Trap)
            {
                Enterprise.Encode(body);
                AgentAddress.Encode(body);
                new Integer32(GenericTrap).Encode(body);
                new Integer32(SpecificTrap).Encode(body);
                TimeStamp.Encode(body);
            }
            else
            {
                // For GetBulk these two fields carry non-repeaters and max-repetitions.
                new Integer32(RequestId).Encode(body);
                new Integer32(ErrorStatus).Encode(body);
                new Integer32(ErrorIndex).Encode(body);
            }
            var bindings = new MutableByte();
            foreach (var variable in Variables)
            {
                // Each binding is built apart so its length is known before its SEQUENCE header is
                // written.
                var binding = new MutableByte();
                variable.Id.Encode(binding);
                ((AsnType)(variable.Value ?? new Null())).Encode(binding);
                AsnType.BuildHeader(bindings, SnmpConstants.SMI_SEQUENCE, binding.Length);
                bindings.Append(binding);
            }
            AsnType.BuildHeader(body, SnmpConstants.SMI_SEQUENCE, bindings.Length);
            body.Append(bindings);
            // The outer tag is the PDU type itself, e.g. 0xA0 for Get.
            AsnType.BuildHeader(buffer, (byte)PduType, body.Length);
            buffer.Append(body);
        }

        public static Pdu Decode(byte[] buffer, ref int offset)
        {
            var header = Sequence.Decode(buffer, ref offset);
            // Only tags 0xA0 to 0xA8 are PDUs.
            if (header.Type < (byte)PduType.Get || header.Type > (byte)PduType.Report)
                throw new SnmpDecodingException("Invalid PDU type.");
            // The constructor draws a fresh request ID; it is overwritten below except for a v1
            // trap.
            var pdu = new Pdu((PduType)header.Type);
            if (pdu.PduType == PduType.Trap)
            {
                pdu.Enterprise = AsnObjectId.Decode(buffer, ref offset);
                pdu.AgentAddress = AsnType.DecodeAny(buffer, ref offset) as IpAddress
                    ?? throw new SnmpDecodingException("Invalid agent address.");
                pdu.GenericTrap = Integer32.Decode(buffer, ref offset).Value;
                pdu.SpecificTrap = Integer32.Decode(buffer, ref offset).Value;
                pdu.TimeStamp = AsnType.DecodeAny(buffer, ref offset) as TimeTicks
                    ?? throw new SnmpDecodingException("Invalid time stamp.");
            }
            else
            {
                pdu.RequestId = Integer32.Decode(buffer, ref offset).Value;
                pdu.ErrorStatus = Integer32.Decode(buffer, ref offset).Value;
                pdu.ErrorIndex = Integer32.Decode(buffer, ref offset).Value;
            }
            // The header of the binding list; its length bounds the loop, and ParseHeader has
            // already checked it fits the buffer.
            AsnType.ParseHeader(buffer, ref offset, out int length);
            int end = offset + length;
            while (offset < end)
            {
                // Only the binding's SEQUENCE header is read, leaving offset at its OID.
                Sequence.Decode(buffer, ref offset);
                var id = AsnObjectId.Decode(buffer, ref offset);
                pdu.Variables.Add(new Variable(id, AsnType.DecodeAny(buffer, ref offset)));
            }
            return pdu;
        }
    }
}
