using System.Linq;
using Sysavik.NetViewer.Plugins.SNMP;
using Sysavik.NetViewer.Plugins.SNMP.Exceptions;
using Sysavik.NetViewer.Plugins.SNMP.Security;
using Sysavik.NetViewer.Plugins.SNMP.Types;

namespace Sysavik.Utils.Snmp.Messages
{
    /// <summary>
    /// An SNMP message of any version.
    /// </summary>
    public abstract class SnmpMessage : SnmpPacket
    {
        /// <summary>
        /// The version number of the message in the buffer, -1 when it is truncated.
        /// </summary>
        public static int TypeCode(byte[] buffer, int length)
        {
            return GetProtocolVersion(buffer, length);
        }
    }

    /// <summary>
    /// An SNMPv2c message: community and PDU.
    /// </summary>
    public class SnmpV2Message : SnmpMessage
    {
        private Pdu pdu;

        public SnmpV2Message()
        {
        }

        public SnmpV2Message(string community, Pdu pdu)
        {
            Community = community;
            this.pdu = pdu;
        }

        public string Community { get; private set; }

        public override SnmpVersion Version => SnmpVersion.SNMPv2;

        public override Pdu Pdu => pdu;

        public override byte[] Encode()
        {
            var buffer = new MutableByte();
            // Community before the PDU, the order Decode reads them in.
            new OctetString(Community).Encode(buffer);
            pdu.Encode(buffer);
            Encode(buffer);
            return buffer;
        }

        public override int Decode(byte[] buffer, int length)
        {
            int offset = base.Decode(buffer, length);
            // Bytes past length are ignored.
            byte[] data = buffer.Take(length).ToArray();
            Community = OctetString.Decode(data, ref offset).ToString();
            pdu = Pdu.Decode(data, ref offset);
            return offset;
        }
    }

    /// <summary>
    /// SNMPv1 uses the v2c layout; only the version differs.
    /// </summary>
    public class SnmpV1Message : SnmpV2Message
    {
        public SnmpV1Message()
        {
        }

        public SnmpV1Message(string community, Pdu pdu) : base(community, pdu)
        {
        }

        public override SnmpVersion Version => SnmpVersion.SNMPv1;
    }

    /// <summary>
    /// An SNMPv1 message whose PDU must be a trap.
    /// </summary>
    public class SnmpV1TrapMessage : SnmpV1Message
    {
        public override int Decode(byte[] buffer, int length)
        {
            int offset = base.Decode(buffer, length);
            // Pdu exists only after the base decode, so the check follows it.
            if (Pdu.PduType != PduType.Trap)
                throw new SnmpDecodingException("Not a trap.");
            return offset;
        }
    }

    /// <summary>
    /// An SNMPv3 message with user-based security: authenticated and encrypted as its
    /// UserSecurity says, once the agent's engine is known.
    /// </summary>
    public class SnmpV3Message : SnmpMessage
    {
        /// <summary>
        /// SNMPv3 msgFlags bits.
        /// </summary>
        private const byte AuthFlag = 1, PrivFlag = 2, ReportableFlag = 4;
        private Pdu pdu;

        public SnmpV3Message(UserSecurity security, Pdu pdu)
        {
            Security = security;
            this.pdu = pdu;
            // The message ID follows the PDU's request ID; a null PDU gives 0.
            MessageId = pdu?.RequestId ?? 0;
        }

        public UserSecurity Security { get; }
        public int MessageId { get; private set; }
        /// <summary>
        /// Empty means the agent's engine is unknown; Encode then sends discovery.
        /// </summary>
        public byte[] EngineId { get; set; } = new byte[0];
        public int EngineBoots { get; set; }
        public int EngineTime { get; set; }
        public byte Flags { get; private set; }

        public override SnmpVersion Version => SnmpVersion.SNMPv3;

        public override Pdu Pdu => pdu;

        /// <summary>
        /// Without an engine ID this is the discovery request: no user, no security.
        /// </summary>
        public override byte[] Encode()
        {
            bool discovery = EngineId.Length == 0;
            bool auth = !discovery && Security.Authentication != AuthenticationMethod.None;
            // Privacy only goes with authentication; discovery has neither.
            bool priv = auth && Security.Privacy != PrivacyProtocol.None;

            var scoped = new MutableByte();
            new OctetString(EngineId).Encode(scoped);
            new OctetString(new byte[0]).Encode(scoped);
            pdu.Encode(scoped);
            var scopedPdu = new MutableByte();
            AsnType.BuildHeader(scopedPdu, SnmpConstants.SMI_SEQUENCE, scoped.Length);
            scopedPdu.Append(scoped);

            byte[] privParams = new byte[0];
            var msgData = new MutableByte();
            if (priv)
                new OctetString(Security.Encrypt(EngineId, EngineBoots, EngineTime, scopedPdu, out privParams)).Encode(msgData);
            else
                msgData.Append(scopedPdu);

            var inner = new MutableByte();
            new OctetString(EngineId).Encode(inner);
            new Integer32(EngineBoots).Encode(inner);
            new Integer32(EngineTime).Encode(inner);
            new OctetString(discovery ? "" : Security.UserName).Encode(inner);
            // The 12-byte OCTET STRING has a 2-byte tag and length, so with 30 bytes written its
            // content starts at 32.
            int authInInner = inner.Length + 2;
            // Zeros hold the MAC's place; the MAC is computed with them zero.
            new OctetString(new byte[auth ? 12 : 0]).Encode(inner);
            new OctetString(privParams).Encode(inner);
            var secSequence = new MutableByte();
            AsnType.BuildHeader(secSequence, SnmpConstants.SMI_SEQUENCE, inner.Length);
            int authInSequence = secSequence.Length + authInInner;
            secSequence.Append(inner);

            var global = new MutableByte();
            new Integer32(MessageId).Encode(global);
            new Integer32(65507).Encode(global);
            // The reportable bit is always set so the agent may answer with a report, as discovery
            // needs.
            new OctetString(new[] { (byte)((auth ? AuthFlag : 0) | (priv ? PrivFlag : 0) | ReportableFlag) }).Encode(global);
            // Security model 3 is the user-based one.
            new Integer32(3).Encode(global);
            var body = new MutableByte();
            AsnType.BuildHeader(body, SnmpConstants.SMI_SEQUENCE, global.Length);
            body.Append(global);
            var secOctets = new MutableByte();
            AsnType.BuildHeader(secOctets, SnmpConstants.SMI_STRING, secSequence.Length);
            int authInBody = body.Length + secOctets.Length + authInSequence;
            body.Append(secOctets);
            body.Append(secSequence);
            body.Append(msgData);

            // The MAC offset counts the bytes Encode(body) puts before the body: with 5 of them it
            // is 5 plus authInBody.
            int bodyLength = body.Length;
            Encode(body);
            byte[] message = body;
            if (auth)
            {
                // Computed last since it covers every other byte.
                byte[] mac = Security.Mac(EngineId, message);
                mac.CopyTo(message, message.Length - bodyLength + authInBody);
            }
            return message;
        }

        /// <summary>
        /// Reads the agent's engine, checks the authentication of an authenticated message and
        /// decrypts an encrypted one.
        /// </summary>
        public override int Decode(byte[] buffer, int length)
        {
            int offset = base.Decode(buffer, length);
            byte[] data = buffer.Take(length).ToArray();
            Sequence.Decode(data, ref offset);
            MessageId = Integer32.Decode(data, ref offset).Value;
            Integer32.Decode(data, ref offset);
            byte[] flags = OctetString.Decode(data, ref offset).Value;
            // A flags field other than one byte, or a model other than 3, is rejected.
            if (flags.Length != 1 || Integer32.Decode(data, ref offset).Value != 3)
                throw new SnmpDecodingException("Invalid SNMPv3 header.");
            Flags = flags[0];

            AsnType.ParseHeader(data, ref offset, out int _);
            Sequence.Decode(data, ref offset);
            // Kept so a report answering discovery supplies the engine to the next Encode.
            EngineId = OctetString.Decode(data, ref offset).Value;
            EngineBoots = Integer32.Decode(data, ref offset).Value;
            EngineTime = Integer32.Decode(data, ref offset).Value;
            OctetString.Decode(data, ref offset);
            byte[] authParams = OctetString.Decode(data, ref offset).Value;
            // Where the received MAC sits in data, to zero it for the check.
            int authAt = offset - authParams.Length;
            byte[] privParams = OctetString.Decode(data, ref offset).Value;

            if ((Flags & AuthFlag) != 0)
            {
                if (Security == null || Security.Authentication == AuthenticationMethod.None || authParams.Length != 12)
                    throw new SnmpException("The message is authenticated, but no authentication is set.");
                // Recomputed over a copy with the MAC zeroed, as Encode computed it.
                var zeroed = (byte[])data.Clone();
                for (int i = 0; i < 12; i++)
                    zeroed[authAt + i] = 0;
                if (!Security.Mac(EngineId, zeroed).SequenceEqual(authParams))
                    throw new SnmpException("The message failed its authentication.");
            }
            if ((Flags & PrivFlag) != 0)
            {
                if ((Flags & AuthFlag) == 0 || Security.Privacy == PrivacyProtocol.None)
                    throw new SnmpException("The message is encrypted, but no privacy is set.");
                byte[] encrypted = OctetString.Decode(data, ref offset).Value;
                data = Security.Decrypt(EngineId, EngineBoots, EngineTime, encrypted, privParams);
                // The decrypted bytes begin with the scoped PDU, so reading restarts at 0.
                offset = 0;
            }
            Sequence.Decode(data, ref offset);
            // Context engine ID and context name are skipped.
            OctetString.Decode(data, ref offset);
            OctetString.Decode(data, ref offset);
            pdu = Pdu.Decode(data, ref offset);
            return offset;
        }
    }
}
