using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.Mail;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    /// <summary>
    /// Against the Dovecot and Postfix that .ci/services starts: POP3 110/995 (APOP) and 1110
    /// (USER/PASS), IMAP 143/993, SMTP 25/465, all as netviewer / netviewer.
    /// </summary>
    [Collection("mail")]
    public class MailJobTests
    {
        private static ScanResult Mail(params string[] settings) =>
            Start.Run("Mail", "localhost", ["User=netviewer", "Password=netviewer", .. settings]);

        /// <summary>
        /// This uses the default settings, the same APOP login as the "apop" run below.
        /// </summary>
        private static long Count() => Mail("Unit=Pieces").LongValue;

        [Fact]
        public void Pop3CountsWithUserPassAndWithApop()
        {
            var plain = Mail("Port=1110", "UseSSL=false", "Unit=Pieces");
            Assert.Equal(ResultState.Active, plain.State);
            Assert.Equal($"Number of incoming messages: {plain.LongValue}", plain.Details);

            var apop = Mail("Unit=Pieces");
            Assert.Equal(plain.LongValue, apop.LongValue);
            // Dovecot's last login line for netviewer shows that the default run really used APOP.
            Assert.Contains("method=APOP", File.ReadLines("/var/log/dovecot-netviewer.log").Last(l => l.Contains("Login: user=<netviewer>")));
        }

        [Fact]
        public void ImapCountsAFolderWithAndWithoutSsl()
        {
            var ssl = Mail("Protocol=IMAP", "Port=993", "Unit=Pieces");
            Assert.Equal($"Number of incoming messages: {ssl.LongValue}", ssl.Details);
            Assert.Equal(ResultState.Active, Mail("Protocol=IMAP", "Port=143", "UseSSL=false", "Unit=Pieces").State);
            // A missing folder is Inactive, not an error code.
            Assert.Equal(ResultState.Inactive, Mail("Protocol=IMAP", "Port=993", "Folder=NoSuchFolder", "Unit=Pieces").State);
        }

        [Fact]
        public void SmtpLogsInAndGivesResponseTimeButNoCount()
        {
            var login = Mail("Protocol=SMTP", "Port=465");
            Assert.Equal(ResultState.Active, login.State);
            Assert.StartsWith("235 ", login.Details);
            Assert.Equal(ResultState.Active, Mail("Protocol=SMTP", "Port=25", "UseSSL=false").State);
            // SMTP has no message count, so asking for pieces is an error.
            Assert.Equal(50002, Mail("Protocol=SMTP", "Port=465", "Unit=Pieces").ErrorCode);
            Assert.Contains("535", Start.Run("Mail", "localhost", "User=netviewer", "Password=bad", "Protocol=SMTP", "Port=465").Details);
        }

        [Fact]
        public void SmtpSendsAndChecksDeliveryOverPop3()
        {
            long before = Count();
            Assert.Equal(ResultState.Active, Mail("Protocol=SMTP", "Port=25", "UseSSL=false", "SendEMail=true",
                "FromEMail=netviewer@localhost", "DestEMail=netviewer@localhost").State);
            var stopwatch = Stopwatch.StartNew();
            // This waits up to 10 s, polling every 200 ms, for the first message to arrive. The
            // test goes on even if the message never does.
            while (Count() == before && stopwatch.ElapsedMilliseconds < 10000)
                Thread.Sleep(200);

            var checkedSend = Mail("Protocol=SMTP", "Port=465", "SendEMail=true", "FromName=Net Viewer",
                "FromEMail=netviewer@localhost", "DestEMail=netviewer@localhost", "CheckDelivery=true",
                "DestHost=localhost", "DestUser=netviewer", "DestPassword=netviewer");
            Assert.Equal(ResultState.Active, checkedSend.State);
            Assert.Contains("Subject: Test message from Sysavik Net Viewer", checkedSend.Details);
        }

        [Fact]
        public void WrongPasswordAndClosedPortAreErrors()
        {
            var wrong = Start.Run("Mail", "localhost", "User=netviewer", "Password=bad", "Port=1110", "UseSSL=false");
            Assert.Contains("-ERR", wrong.Details);
            // Nothing listens on port 1, so the connection is refused and gives 10061.
            Assert.Equal(10061, Mail("Port=1", "UseSSL=false").ErrorCode);
        }

        [Fact]
        public void ImapPasswordWithSpaceAndQuotes()
        {
            // IMAP LOGIN must quote this password because of its space and double quotes.
            Assert.Equal(ResultState.Active, Start.Run("Mail", "localhost", "User=nvquote", "Password=net \"viewer\"",
                "Protocol=IMAP", "Port=143", "UseSSL=false", "Unit=Pieces").State);
        }

        [Fact]
        public void ServerThatClosesMidExchangeIsAnError()
        {
            // Port 0 lets the system pick a free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            foreach (var (protocol, greeting) in new[] { ("IMAP", "* OK ready\r\n"), ("SMTP", "220 ready\r\n") })
            {
                // The fake server sends only a greeting, reads one byte and closes. The client
                // must give Inactive within 10 s instead of waiting.
                var server = listener.AcceptTcpClientAsync().ContinueWith(t =>
                {
                    using var client = t.Result;
                    client.GetStream().Write(Encoding.ASCII.GetBytes(greeting));
                    client.GetStream().ReadByte();
                });
                var stopwatch = Stopwatch.StartNew();
                Assert.Equal(ResultState.Inactive, Mail("Protocol=" + protocol, "Port=" + port, "UseSSL=false", "TimeoutSec=2").State);
                Assert.InRange(stopwatch.ElapsedMilliseconds, 0, 10000);
                // The accept task finishes before the next protocol takes the same listener.
                server.Wait();
            }
            listener.Stop();
        }

        [Fact]
        public void DestinationPortSurvivesSaveAndLoad()
        {
            var settings = new SettingsStore();
            // DestPort is set only as stored text, so this checks that Save writes it back and
            // load reads it.
            settings.Values["DestPort"] = "1110";
            var written = new SettingsStore();
            new MailOptions(settings).Save(written);
            Assert.Equal(1110, new MailOptions(written).DestPort);
        }
    }
}
