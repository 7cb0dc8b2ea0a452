using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.SNMP;
using Sysavik.NetViewer.Plugins.SNMP.Exceptions;
using Sysavik.NetViewer.Plugins.SNMP.Security;
using Sysavik.NetViewer.Plugins.SNMP.Types;
using Sysavik.Utils.Snmp;
using Sysavik.Utils.Snmp.Messages;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    /// <summary>
    /// Against the snmpd that .ci/services starts on 127.0.0.1:161.
    /// </summary>
    public class SnmpTests
    {
        private const string SysName = "OID=1.3.6.1.2.1.1.5.0";

        [Fact]
        public void V1AndV2cReadUptimeAndName()
        {
            var uptime = Start.Run("SNMP", "127.0.0.1");
            Assert.Equal(ResultState.Active, uptime.State);
            // With no OID set the uptime is read, and its details start with the day count.
            Assert.StartsWith("OID: 1.3.6.1.2.1.1.3.0 Value: 0d ", uptime.Details);
            Assert.Equal(Environment.MachineName, Start.Run("SNMP", "127.0.0.1", "Version=0", SysName).StringValue);
            // GetBulk on the object without ".0" returns the next one, the ".0" instance, so the
            // same name comes back.
            Assert.Equal(Environment.MachineName, Start.Run("SNMP", "127.0.0.1", "Version=1", "OID=1.3.6.1.2.1.1.5", "PduType=GetBulk").StringValue);
        }

        [Fact]
        public void V3UsersWithEachAuthenticationAndPrivacy()
        {
            foreach (var user in new[] { "nvnone", "nvmd5 MD5", "nvsha SHA1", "nvmd5des MD5 DES", "nvshades SHA1 DES",
                "nvmd5aes MD5 AES128", "nvshaaes SHA1 AES128", "nvshaaes192 SHA1 AES192", "nvshaaes256 SHA1 AES256", "nvmd5aes256 MD5 AES256" })
            {
                var parts = user.Split(' ');
                var result = Start.Run("SNMP", "127.0.0.1", "Version=3", SysName, "UserName=" + parts[0],
                    "Authentication=" + parts.ElementAtOrDefault(1), "AuthPassword=authpass123",
                    "Privacy=" + parts.ElementAtOrDefault(2), "PrivacyPassword=privpass123");
                // A user with no authentication or privacy sends empty settings here; the details
                // are added to the assertion message so a failing user shows why.
                Assert.True(Environment.MachineName == result.StringValue, user + ": " + result.Details);
            }
        }

        [Fact]
        public void AgentErrorsUnknownOidsWrongPasswordsAndWrongCommunity()
        {
            // Version 0 reports the agent's error status in the details.
            Assert.StartsWith("Error status: noSuchName (2)", Start.Run("SNMP", "127.0.0.1", "Version=0", "OID=1.3.6.1.2.1.1.99.0").Details);
            // The same unknown OID over the default version ends in code 50002 instead.
            Assert.Equal(50002, Start.Run("SNMP", "127.0.0.1", "OID=1.3.6.1.2.1.1.99.0").ErrorCode);
            var report = Start.Run("SNMP", "127.0.0.1", "Version=3", SysName, "UserName=nvsha", "Authentication=SHA1", "AuthPassword=wrongpass1");
            Assert.Equal(50003, report.ErrorCode);
            Assert.Contains("1.3.6.1.6.3.15.1.1.5.0", report.Details);
            // A wrong community gets no answer, so the 1 s timeout ends the scan with code 20.
            Assert.Equal(20, Start.Run("SNMP", "127.0.0.1", "Community=wrong", "TimeoutSec=1").ErrorCode);
        }

        private static ScanResult AwaitTrap(string snmptrapArguments)
        {
            new Thread(() =>
            {
                // The delay lets the trap listener bind port 16262 before snmptrap sends.
                // Start.Run below blocks until a trap arrives or the 10 s timeout ends.
                Thread.Sleep(1000);
                Process.Start("snmptrap", snmptrapArguments).WaitForExit();
            }).Start();
            return Start.Run("SNMP Trap", "127.0.0.1", "Port=16262", "Oid=1.3.6.1.4.1.8072.2.3.2.1", "TimeoutSec=10");
        }

        [Fact]
        public void TrapsOfV1AndV2cReachTheTrapServer()
        {
            var v2 = AwaitTrap("-v 2c -c public 127.0.0.1:16262 '' 1.3.6.1.4.1.8072.2.3.0.1 1.3.6.1.4.1.8072.2.3.2.1 i 123");
            Assert.Equal(123, v2.LongValue);
            Assert.Contains("OID: 1.3.6.1.6.3.1.1.4.1.0 Value: 1.3.6.1.4.1.8072.2.3.0.1", v2.Details);
            var v1 = AwaitTrap("-v 1 -c public 127.0.0.1:16262 1.3.6.1.4.1.8072.2.3 127.0.0.1 6 17 '' 1.3.6.1.4.1.8072.2.3.2.1 s hello");
            Assert.Equal("hello", v1.StringValue);
        }

        [Fact]
        public void BerValuesRoundTrip()
        {
            // Each value sits at an encoding edge. 4294967295 is the largest unsigned 32-bit
            // value, -129 needs two bytes (0xFF 0x7F), and ulong.MaxValue needs a leading zero
            // byte. 300 characters need a long-form length, and the 200000 sub-identifier spans
            // several bytes.
            var pdu = new Pdu(PduType.Response) { ErrorStatus = 0 };
            pdu.Variables.Add(new Variable(new AsnObjectId("1.3.6.1.2.1.1.3.0"), new TimeTicks(4294967295)));
            pdu.Variables.Add(new Variable(new AsnObjectId("1.3.6.1.4.1.200000.1"), new Integer32(-129)));
            pdu.Variables.Add(new Variable(new AsnObjectId("1.3.6.1.2.1.31.1.1.1.6.1"), new Counter64(ulong.MaxValue)));
            pdu.Variables.Add(new Variable(new AsnObjectId("1.3.6.1.2.1.1.1.0"), new OctetString(new string('x', 300))));
            byte[] bytes = new SnmpV2Message("public", pdu).Encode();

            // TypeCode gives 1 for this v2 message and -1, as below, when the bytes are cut short.
            Assert.Equal(1, SnmpMessage.TypeCode(bytes, bytes.Length));
            var decoded = new SnmpV2Message();
            decoded.Decode(bytes, bytes.Length);
            Assert.Equal("public", decoded.Community);
            Assert.Equal(pdu.RequestId, decoded.Pdu.RequestId);
            var values = decoded.Pdu.Variables;
            Assert.Equal("1.3.6.1.4.1.200000.1", values[1].Id.Value);
            Assert.Equal(4294967295, ((TimeTicks)values[0].Value).GetValue());
            Assert.Equal(-129, ((Integer32)values[1].Value).Value);
            Assert.Equal(ulong.MaxValue, (ulong)((Counter64)values[2].Value).GetValue());
            Assert.Equal(300, ((OctetString)values[3].Value).Value.Length);
        }

        [Fact]
        public void TruncatedAndWrongVersionPacketsAreRefused()
        {
            var pdu = new Pdu(PduType.Get);
            pdu.Variables.Add(new Variable(new AsnObjectId("1.3.6.1.2.1.1.5.0"), new Null()));
            byte[] bytes = new SnmpV1Message("public", pdu).Encode();
            // Dropping the last byte leaves the outer length longer than the data.
            Assert.Equal(-1, SnmpMessage.TypeCode(bytes, bytes.Length - 1));
            Assert.Throws<SnmpDecodingException>(() => new SnmpV1Message().Decode(bytes, bytes.Length - 1));
            // Decoding a v1 packet as v2 must fail on the version, and as a v1 trap on the PDU
            // type.
            Assert.Throws<SnmpInvalidVersionException>(() => new SnmpV2Message().Decode(bytes, bytes.Length));
            Assert.Throws<SnmpDecodingException>(() => new SnmpV1TrapMessage().Decode(bytes, bytes.Length));
        }

        [Fact]
        public void KeysAreLocalizedAsRfc3414Says()
        {
            // The expected keys are fixed hex strings; any change to password hashing or
            // localization breaks them.
            byte[] engineId = Convert.FromHexString("000000000000000000000002");
            byte[] password = Encoding.ASCII.GetBytes("maplesyrup");
            byte[] md5 = UserSecurity.PasswordToKey(AuthenticationMethod.MD5, password);
            Assert.Equal("9FAF3283884E92834EBC9847D8EDD963", Convert.ToHexString(md5));
            Assert.Equal("526F5EED9FCCE26F8964C2930787D82B", Convert.ToHexString(UserSecurity.LocalizeKey(AuthenticationMethod.MD5, md5, engineId)));
            byte[] sha = UserSecurity.PasswordToKey(AuthenticationMethod.SHA1, password);
            Assert.Equal("9FB5CC0381497B3793528939FF788D5D79145211", Convert.ToHexString(sha));
            Assert.Equal("6695FEBC9288E36282235FC7151F128497B38F3F", Convert.ToHexString(UserSecurity.LocalizeKey(AuthenticationMethod.SHA1, sha, engineId)));
        }

        [Fact]
        public void TripleDesMessagesDecryptWithTheSameUser()
        {
            var security = new UserSecurity("u", AuthenticationMethod.SHA1, "authpass123", PrivacyProtocol.TripleDES, "privpass123");
            var pdu = new Pdu(PduType.Get);
            pdu.Variables.Add(new Variable(new AsnObjectId("1.3.6.1.2.1.1.5.0"), new Null()));
            var message = new SnmpV3Message(security, pdu) { EngineId = new byte[] { 0x80, 0, 0, 1, 2 }, EngineBoots = 3, EngineTime = 77 };
            byte[] bytes = message.Encode();
            var decoded = new SnmpV3Message(security, null);
            decoded.Decode(bytes, bytes.Length);
            Assert.Equal("1.3.6.1.2.1.1.5.0", decoded.Pdu.Variables[0].Id.Value);
            // Changing one byte of the protected message must make Decode throw rather than return
            // a PDU.
            bytes[bytes.Length - 1] ^= 1;
            Assert.Throws<SnmpException>(() => new SnmpV3Message(security, null).Decode(bytes, bytes.Length));
        }
    }
}
