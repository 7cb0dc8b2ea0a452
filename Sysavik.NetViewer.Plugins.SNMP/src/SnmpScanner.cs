using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.SNMP.Security;
using Sysavik.NetViewer.Plugins.SNMP.Types;
using Sysavik.NetViewer.Plugins.UDP;
using Sysavik.Utils.Snmp;
using Sysavik.Utils.Snmp.Messages;

namespace Sysavik.NetViewer.Plugins.SNMP
{
    /// <summary>
    /// Reads the OID with Get or GetNext: v1 and v2c with the community, v3 with the user's
    /// security after discovering the agent's engine. Sent through the UDP transfer.
    /// </summary>
    public class SnmpScanner : DnsScanner
    {
        /// <summary>
        /// Codes for failures this scanner detects itself, passed to OnError.
        /// </summary>
        private const int AgentError = 50001;
        private const int NoSuchObjectError = 50002;
        private const int ReportError = 50003;

        /// <summary>
        /// Indexed by the error-status value, 0 to 18.
        /// </summary>
        private static readonly string[] ErrorStatusNames =
        {
            "noError", "tooBig", "noSuchName", "badValue", "readOnly", "genErr", "noAccess", "wrongType",
            "wrongLength", "wrongEncoding", "wrongValue", "noCreation", "inconsistentValue",
            "resourceUnavailable", "commitFailed", "undoFailed", "authorizationError", "notWritable",
            "inconsistentName"
        };

        private readonly SnmpOptions options;
        private readonly object locker = new object();
        private IPAddress ip;
        private UdpPacket packet;
        private Stopwatch stopwatch;
        private UserSecurity security;
        private Pdu request;

        public SnmpScanner(string address, SnmpOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, options, callback, userObject)
        {
            this.options = options;
        }

        protected override void OnAddressResolved(IPAddress[] ipAddresses)
        {
            try
            {
                // Prefers IPv4; an empty list throws here and ends in OnError below.
                ip = ipAddresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? ipAddresses[0];
                var pduType = options.PduType;
                // v1 has no GetBulk; GetNext reads the same next object.
                if (pduType == PduType.GetBulk && options.Version == SnmpVersion.SNMPv1)
                    pduType = PduType.GetNext;
                request = new Pdu(pduType);
                // GetBulk with no non-repeaters and one repetition reads the next object.
                if (pduType == PduType.GetBulk)
                    request.ErrorIndex = 1;
                // Only the first OID of the options is read.
                request.Variables.Add(new Variable(new AsnObjectId(options.OidList[0]), new Null()));
                // A non-null stopwatch marks the scan as running; Send, OnReply and Tick do
                // nothing once Finish clears it. It starts before the first send, so the timeout
                // also covers discovery.
                lock (locker)
                    stopwatch = Stopwatch.StartNew();
                if (options.Version == SnmpVersion.SNMPv3)
                {
                    security = new UserSecurity(options.UserName, options.Authentication, SecureStringUtils.ToString(options.AuthPassword),
                        options.Privacy, SecureStringUtils.ToString(options.PrivacyPassword));
                    // v3 first sends an empty Get that names no engine; the agent answers with a
                    // Report carrying its engine ID, boots and time.
                    Send(new SnmpV3Message(security, new Pdu(PduType.Get)).Encode());
                }
                else if (options.Version == SnmpVersion.SNMPv1)
                {
                    Send(new SnmpV1Message(options.Community, request).Encode());
                }
                else
                {
                    Send(new SnmpV2Message(options.Community, request).Encode());
                }
            }
            catch (Exception ex)
            {
                OnError(0, ex);
            }
        }

        private void Send(byte[] data)
        {
            lock (locker)
            {
                if (stopwatch == null)
                    return;
                // Each send replaces the tracked packet under the lock, so Finish cancels the one
                // still in flight.
                packet = UdpTransferFactory.GetTransfer(0).Send(data, ip, options.Port, true, OnReply);
            }
        }

        private void OnReply(byte[] buffer, int length, int remotePort, Exception error)
        {
            // Only the check is locked; replies that arrive after Finish or timeout are dropped.
            lock (locker)
            {
                if (stopwatch == null)
                    return;
            }
            try
            {
                if (error != null)
                {
                    // Finish comes before OnError so Tick cannot report a timeout as well.
                    Finish();
                    var socketError = error as SocketException;
                    OnError(socketError != null ? GetSocketErrorCode(socketError.SocketErrorCode) : 0, error);
                    return;
                }
                Pdu response;
                if (options.Version == SnmpVersion.SNMPv3)
                {
                    var message = new SnmpV3Message(security, null);
                    message.Decode(buffer, length);
                    if (message.Pdu.PduType == PduType.Report)
                    {
                        // A report whose message ID is the request's, or that names no engine,
                        // cannot be the discovery answer and ends the scan.
                        if (message.MessageId == request.RequestId || message.EngineId.Length == 0)
                        {
                            Finish();
                            OnError(ReportError, "Report: " + Describe(message.Pdu.Variables));
                            return;
                        }
                        // The discovery's answer: the agent's engine, then the request itself.
                        var next = new SnmpV3Message(security, request)
                        {
                            EngineId = message.EngineId,
                            EngineBoots = message.EngineBoots,
                            EngineTime = message.EngineTime
                        };
                        // The stopwatch keeps running, so one timeout spans both round trips; the
                        // answer comes back through OnReply.
                        Send(next.Encode());
                        return;
                    }
                    response = message.Pdu;
                }
                else
                {
                    SnmpV2Message message = options.Version == SnmpVersion.SNMPv1 ? new SnmpV1Message() : new SnmpV2Message();
                    message.Decode(buffer, length);
                    response = message.Pdu;
                }
                // Finish first, so Tick cannot also time the scan out.
                Finish();
                Report(response);
            }
            catch (Exception ex)
            {
                Finish();
                OnError(0, ex);
            }
        }

        private void Report(Pdu response)
        {
            // An answer of another type or to another request ID is refused.
            if (response.PduType != PduType.Response || response.RequestId != request.RequestId)
            {
                OnError(0, "Unexpected answer.");
                return;
            }
            if (response.ErrorStatus != 0)
            {
                // Statuses past the table get an empty name; the number is still shown.
                string name = response.ErrorStatus < ErrorStatusNames.Length ? ErrorStatusNames[response.ErrorStatus] : "";
                OnError(AgentError, $"Error status: {name} ({response.ErrorStatus}), index {response.ErrorIndex}");
                return;
            }
            if (response.Variables.Count == 0)
            {
                OnError(0, "No variable in the answer.");
                return;
            }
            var variable = response.Variables[0];
            string details = Describe(response.Variables);
            // noSuchObject, noSuchInstance and endOfMibView count as failures, with the bindings
            // as details.
            if (variable.Value is V2Error)
            {
                OnError(NoSuchObjectError, details);
                return;
            }
            OnCompleted(new List<object> { ToValue(variable.Value) }, details);
        }

        private static object ToValue(ISnmpVariable value)
        {
            // The int is widened so integers and counters both come out as long; all other types
            // come out as text.
            if (value is ArbitraryInt)
                return (long)((ArbitraryInt)value).Value;
            if (value is ArbitraryLong)
                return ((ArbitraryLong)value).GetValue();
            return value.ToString();
        }

        private static string Describe(VariableList variables) =>
            string.Join("\n", variables.Select(v => "OID: " + v.Id + " Value: " + v.Value));

        private void Finish()
        {
            // The packet is taken and cleared under the lock but cancelled outside it.
            UdpPacket current;
            lock (locker)
            {
                stopwatch = null;
                current = packet;
                packet = null;
            }
            current?.Cancel();
        }

        public override void Tick()
        {
            base.Tick();
            lock (locker)
            {
                // TimeoutSec is in seconds, e.g. 5 gives 5000 ms; reaching it exactly still counts
                // as in time.
                if (stopwatch == null || stopwatch.ElapsedMilliseconds <= options.TimeoutSec * 1000)
                    return;
            }
            // Finish before OnError, so a reply arriving now is dropped.
            Finish();
            OnError(ScanErrors.Timeout);
        }
    }
}
