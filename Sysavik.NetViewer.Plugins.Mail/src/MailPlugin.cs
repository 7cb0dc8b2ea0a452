/*
 * Measures a mail server by opening a TCP connection, optionally wrapping it in TLS, and running a
 * POP3, IMAP or SMTP login dialogue, then reporting either the elapsed time or a message count.
 * MailPlugin builds MailOptions from a loader and hands them to a MailScanner. The scan runs as a
 * chain: OnAddressResolved starts an asynchronous connect, ConnectCallBack (and, with TLS,
 * BeginAuthenticateAsClientCallback) calls Process, and Process runs one protocol routine and
 * reports through OnSucceeded or OnError. The callbacks, Tick and Close share tcpClient, stream
 * and stopwatch under a single lock. Close sets those fields to null, so a callback or Tick that
 * runs later sees null and stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Net.Mail;
using System.Net.Sockets;
using System.Net.Security;
using System.Security;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using Sysavik.NetViewer.Plugins.API;


namespace Sysavik.NetViewer.Plugins.Mail
{
    /// <summary>
    /// Picks the dialogue that Process runs; POP3 is also what an unrecognised stored protocol
    /// string loads as.
    /// </summary>
    public enum MailProtocol
    {
        POP3,
        SMTP,
        IMAP
    }
    #region MailPlugin

    public class MailPlugin : Plugin
    {
        public override string Name
        {
            get { return "Mail"; }
        }

        public override ScannerOptions LoadOptions(IOptionsLoader loader)
        {
            return new MailOptions(loader);
        }

        /// <summary>
        /// The attributes argument is not used, and options is cast to MailOptions, so it must come
        /// from this plugin's LoadOptions or the cast throws InvalidCastException.
        /// </summary>
        public override Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject)
        {
            return new MailScanner(address, login, (MailOptions)options, callback, userObject);
        }

        public override IEnumerable<IPluginEditor> GetEditors()
        {
            yield return new MailPluginEditor();
            yield return new GeneralPluginEditor();
        }

        public override string GetSucceedKey(ScannerOptions options)
        {
            // The key depends on the unit. Pieces mode reports message counts, with Delta choosing the
            // "new messages" key. Every other unit reports response time.
            if (options.Unit == MeasurementUnit.Pieces)
            {
                if (options.Measure == MeasureType.Delta)
                    return "NumberOfNewMessages";
                else
                    return "NumberOfMessages";
            }
            else
                return "ResponseTime";
        }

        /// <summary>
        /// Every protocol routine reads the login's user and password, so a scan cannot run without
        /// one.
        /// </summary>
        public override bool IsLoginRequired
        {
            get { return true; }
        }
    }

    #endregion
    #region MailOptions

    /// <summary>
    /// Holds the scan settings. The Dest fields describe a second mailbox, read over POP3, that is
    /// used only when both SendEMail and CheckDelivery are set.
    /// </summary>
    public class MailOptions : SocketOptions
    {
        /// <summary>
        /// Default for both Port and DestPort; Save leaves DestPort out when it equals this value.
        /// </summary>
        private const int Default_POP3_SSL_Port = 995;
        private const string DefaultFolder = "INBOX";

        public MailProtocol Protocol;
        public bool UseSSL = true;

        public string Folder = DefaultFolder;

        public bool SendEMail = false;
        public string FromName = "";
        public string FromEMail = "";

        public string DestName = "";
        public string DestEMail = "";
        public bool CheckDelivery = false;

        public string DestHost = "";
        public int DestPort = Default_POP3_SSL_Port;
        public string DestUser = "";
        public System.Security.SecureString DestPassword;
        public bool DestUseSSL = true;

        public MailOptions(IOptionsLoader loader)
            : base(loader)
        {
            // Port is read again here with 995 as its default, so an unsaved port falls back to
            // the POP3-over-TLS port whatever the protocol is.
            Port = loader.GetIntDef("Port", Default_POP3_SSL_Port);
            UseSSL = loader.GetBoolDef("UseSSL", true);

            // The match is exact and case-sensitive: "imap", an empty string or any other value
            // loads as POP3.
            String s = loader.GetStringDef("Protocol", "");
            if (s == "IMAP")
                Protocol = MailProtocol.IMAP;
            else if (s == "SMTP")
                Protocol = MailProtocol.SMTP;
            else
                Protocol = MailProtocol.POP3;

            Folder = loader.GetStringDef("Folder", DefaultFolder);

            SendEMail = loader.GetBoolDef("SendEMail", false);
            FromName = loader.GetStringDef("FromName", "");
            FromEMail = loader.GetStringDef("FromEMail", "");

            DestName = loader.GetStringDef("DestName", "");
            DestEMail = loader.GetStringDef("DestEMail", "");
            CheckDelivery = loader.GetBoolDef("CheckDelivery", false);

            DestHost = loader.GetStringDef("DestHost", "");
            DestPort = loader.GetIntDef("DestPort", Default_POP3_SSL_Port);
            DestUser = loader.GetStringDef("DestUser", "");
            DestPassword = loader.GetPassword("DestPassword");
            DestUseSSL = loader.GetBoolDef("DestUseSSL", true);
        }

        /// <summary>
        /// Most values are written only when they differ from the defaults the constructor uses, so
        /// loading them back gives the same result; for example, UseSSL true writes nothing and
        /// loads as true. Protocol is always written.
        /// </summary>
        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);

            if (!UseSSL)
                writer.SetBool("UseSSL", false);

            if (Protocol == MailProtocol.IMAP)
                writer.SetString("Protocol", "IMAP");
            else if (Protocol == MailProtocol.SMTP)
                writer.SetString("Protocol", "SMTP");
            else
                writer.SetString("Protocol", "POP3");

            // An ordinal comparison, so "inbox" differs from "INBOX" and is saved.
            if (Folder != DefaultFolder)
                writer.SetString("Folder", Folder);
            if (SendEMail)
                writer.SetBool("SendEMail", true);

            if (!string.IsNullOrEmpty(FromName))
                writer.SetString("FromName", FromName);
            if (!string.IsNullOrEmpty(FromEMail))
                writer.SetString("FromEMail", FromEMail);
            if (!string.IsNullOrEmpty(DestName))
                writer.SetString("DestName", DestName);
            if (!string.IsNullOrEmpty(DestEMail))
                writer.SetString("DestEMail", DestEMail);
            if (CheckDelivery)
                writer.SetBool("CheckDelivery", true);

            if (!string.IsNullOrEmpty(DestHost))
                writer.SetString("DestHost", DestHost);
            if (DestPort != Default_POP3_SSL_Port)
                writer.SetInt("DestPort", DestPort);
            if (!string.IsNullOrEmpty(DestUser))
                writer.SetString("DestUser", DestUser);
            // A null or empty password is not written at all.
            if ((DestPassword != null) && (DestPassword.Length > 0))
                writer.SetPassword("DestPassword", DestPassword);
            if (!DestUseSSL)
                writer.SetBool("DestUseSSL", false);
        }
    }

    #endregion
    #region MailScanner

    /// <summary>
    /// Runs one scan against one address. Progress is carried only by the volatile fields and the
    /// lock, so every step checks whether Close has already cleared them.
    /// </summary>
    public class MailScanner : DnsScanner
    {
        #region Variables

        /// <summary>
        /// Codes passed to OnError: the first for a failed TLS handshake, the second when Pieces
        /// mode gets no message count.
        /// </summary>
        private const int SSLAuthenticationError = 50001;
        private const int FailedToGetNumberOfMessagesError = 50002;

        private readonly Login login;
        private readonly MailOptions options;
        private readonly object locker = new object();

        /// <summary>
        /// Written by the callbacks and set to null by Close; a null tcpClient or stream tells a
        /// late callback that the scan is already over.
        /// </summary>
        private volatile TcpClient tcpClient;
        private volatile NetworkStream networkStream;
        private volatile Stream stream;
        private volatile Stopwatch stopwatch;

        #endregion
        #region Construction

        public MailScanner(string address, Login login, MailOptions options, ScanCompletedCallback callback, object userObject)
            : base(address, options, callback, userObject)
        {
            this.login = login;
            this.options = options;
        }

        #endregion
        #region DnsScanner Implementation

        /// <summary>
        /// The stopwatch starts before connecting, so the reported time covers the connect, the TLS
        /// handshake and the whole dialogue up to its final command. BeginConnect tries the
        /// resolved addresses in turn. An out-of-range port throws ArgumentOutOfRangeException,
        /// which is reported as code 23 with no message.
        /// </summary>
        protected override void OnAddressResolved(IPAddress[] ipAddresses)
        {
            lock (locker)
            {
                try
                {
                    tcpClient = new TcpClient();
                    stopwatch = Stopwatch.StartNew();
                    tcpClient.BeginConnect(ipAddresses, options.Port, new AsyncCallback(ConnectCallBack), null);
                }
                catch (ArgumentOutOfRangeException)
                {
                    OnError(23, "");
                    Close();
                }
                catch (SocketException ex)
                {
                    OnError(GetSocketErrorCode(ex.SocketErrorCode), ex);
                    Close();
                }
                catch (Exception ex)
                {
                    OnError(0, ex);
                    Close();
                }
            }
        }

        #endregion

        #region Connecting

        /// <summary>
        /// If Close already ran (for example from Tick), tcpClient is null and only the async
        /// result is disposed. Without TLS, Process runs the whole dialogue synchronously on this
        /// callback thread while the lock is held, so Tick cannot close the connection
        /// mid-dialogue; each wait is bounded only by the read timeout in ReadLineASCII. With TLS,
        /// the early return skips Close and the handshake callback takes over. Every other path
        /// ends in Close.
        /// </summary>
        private void ConnectCallBack(IAsyncResult res)
        {
            lock (locker)
            {
                if (tcpClient == null)
                {
                    ScannerUtils.Dispose(res);
                    return;
                }

                try
                {
                    tcpClient.EndConnect(res);
                    networkStream = tcpClient.GetStream();
                    stream = networkStream;
                    if (options.UseSSL)
                    {
                        SslStream ssl = new SslStream(stream, false, ValidateCertificate);
                        stream = ssl;
                        ssl.BeginAuthenticateAsClient(Host, new AsyncCallback(BeginAuthenticateAsClientCallback), null);
                        return;
                    }
                    else
                        Process();
                }
                catch (SocketException ex)
                {
                    OnError(GetSocketErrorCode(ex.SocketErrorCode), ex);
                }
                catch (Exception ex)
                {
                    OnError(0, ex);
                }
                finally
                {
                    ScannerUtils.Dispose(res);
                }
                Close();
            }
        }

        /// <summary>
        /// Accepts the server certificate only when there are no policy errors. A name mismatch, a
        /// broken chain or a missing certificate fails the handshake with AuthenticationException,
        /// which is reported as the SSL error code.
        /// </summary>
        private bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            return sslpolicyerrors == SslPolicyErrors.None;
        }


        /// <summary>
        /// Checks stream rather than tcpClient, because Close clears both and the handshake result
        /// belongs to the stream.
        /// </summary>
        private void BeginAuthenticateAsClientCallback(IAsyncResult res)
        {
            lock (locker)
            {
                if (stream == null)
                {
                    ScannerUtils.Dispose(res);
                    return;
                }

                try
                {
                    ((SslStream)stream).EndAuthenticateAsClient(res);
                    Process();
                }
                catch (System.Security.Authentication.AuthenticationException ex)
                {
                    OnError(SSLAuthenticationError, ex);
                }
                catch (Exception ex)
                {
                    OnError(0, ex);
                }
                finally
                {
                    ScannerUtils.Dispose(res);
                }
                Close();
            }
        }

        #endregion
        #region IMAP

        /// <summary>
        /// Runs only after the connection (and TLS, if used) is up and stream is set. Exceptions
        /// from the protocol routines are not caught here; they reach the caller's catch blocks and
        /// are reported with code 0. Example in Pieces mode: the POP3 reply "+OK 5 1200" gives a
        /// count of 5 and OnSucceeded(5, "Number of incoming messages: 5").
        /// </summary>
        private void Process()
        {
            int messageCount = -1;
            string result;
            if (options.Protocol == MailProtocol.IMAP)
                result = ProcessIMAP(out messageCount);
            else if (options.Protocol == MailProtocol.SMTP)
                result = ProcessSMTP();
            else
                result = ProcessPOP3(out messageCount);

            stopwatch.Stop();
            long elapsed = stopwatch.ElapsedMilliseconds;

            // In Pieces mode, a count of -1 means the protocol gave no count. SMTP never sets a
            // count, so it always takes the error branch in this mode.
            if (options.Unit == MeasurementUnit.Pieces)
            {
                if (messageCount >= 0)
                    OnSucceeded(messageCount, result);
                else
                    OnError(FailedToGetNumberOfMessagesError, result);
            }
            else
                OnSucceeded(elapsed, result);
        }

        /// <summary>
        /// First the untagged greeting, which must begin "* OK ". Each command gets its own tag (a1
        /// to a4), and its reply is read up to the line carrying that tag. The SELECT reply only
        /// has to be OK. The count comes from the STATUS reply, and LOGOUT must also answer OK or
        /// the whole scan fails.
        /// </summary>
        private string ProcessIMAP(out int messageCount)
        {
            string response;

            ReadResponseIMAP("*", stream);

            string user = login.GetFinalUser(Address);
            string password = SecureStringUtils.ToString(login.Password);

            SendCommandIMAP("a1", "LOGIN " + QuoteIMAP(user) + " " + QuoteIMAP(password));
            SendCommandIMAP("a2", "select \"" + options.Folder + "\"");
            response = SendCommandIMAP("a3", "STATUS \"" + options.Folder + "\" (MESSAGES)");
            messageCount = GetMessageCountIMAP(response);
            if (messageCount >= 0)
                response = String.Format("Number of incoming messages: {0}", messageCount);
            SendCommandIMAP("a4", "LOGOUT");

            return response;
        }

        /// <summary>
        /// Case-insensitive. For example, "* STATUS "INBOX" (MESSAGES 17)" finds "(MESSAGES ", then
        /// the next ')', and parses "17" in between to give 17. If the prefix is missing or the
        /// text is not a number, it returns -1.
        /// </summary>
        private int GetMessageCountIMAP(string response)
        {
            string countPrefix = "(MESSAGES ";
            int beg = response.IndexOf(countPrefix, StringComparison.OrdinalIgnoreCase);
            if (beg >= 0)
            {
                int end = response.IndexOf(')', beg);
                if (end > 0)
                {
                    int messageCount;
                    if (Int32.TryParse(response.Substring(beg + countPrefix.Length, end - beg - countPrefix.Length), out messageCount))
                        return messageCount;
                }
            }
            return -1;
        }

        /// <summary>
        /// An IMAP quoted string, so that spaces and quotes stay inside the argument.
        /// </summary>
        private static string QuoteIMAP(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again: a"b\c becomes "a\"b\\c".
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Commands go out as UTF-8, so non-ASCII credentials are sent as UTF-8 bytes, while
        /// replies are read back as ASCII.
        /// </summary>
        private string SendCommandIMAP(string prefix, string command)
        {
            SendCommand(prefix + " " + command, Encoding.UTF8);
            return ReadResponseIMAP(prefix, stream);
        }

        /// <summary>
        /// Collects untagged lines until it reaches a line that starts with the tag and a space.
        /// That final line must start with the tag followed by " OK ", or an ApplicationException
        /// carries the full collected text. Each line keeps its carriage return and is followed by
        /// '\n'.
        /// </summary>
        private string ReadResponseIMAP(string prefix, Stream stream)
        {
            var builder = new StringBuilder();
            string line;
            do
            {
                line = ReadLineASCII(stream);
                builder.Append(line);
                builder.Append('\n');
            }
            while (!line.StartsWith(prefix + " "));

            string response = builder.ToString();
            if (!line.StartsWith(prefix + " OK "))
                throw new ApplicationException("IMAP server did not respond with OK response. The response was:\n" + response);
            return response;
        }
        #endregion
        #region SMTP

        /// <summary>
        /// The greeting must be 220. If EHLO gets a code outside the accepted list, HELO is tried
        /// instead. AUTH LOGIN sends the user and the password as Base64 of their ASCII bytes
        /// ("bob" becomes "Ym9i"), expecting 334, 334 and then 235. The reply to the password is
        /// returned unless the delivery check replaces it.
        /// </summary>
        private string ProcessSMTP()
        {
            string response;
            ReadResponseSMTP(stream);
            try
            {
                SendCommandSMTP("EHLO "+Host);
            }
            catch (ApplicationException)
            {
                SendCommandSMTP("HELO " + Host);
            }

            string user = Convert.ToBase64String(Encoding.ASCII.GetBytes(login.GetFinalUser(Address)));
            string password = Convert.ToBase64String(Encoding.ASCII.GetBytes(SecureStringUtils.ToString(login.Password)));

            SendCommandSMTP("AUTH LOGIN");
            SendCommandSMTP(user);
            response = SendCommandSMTP(password);

            // MailAddress throws FormatException for a malformed address, and that is reported as
            // error code 0. DATA expects 354. The message goes out as one command, and
            // SendCommand's CRLF after the final "." ends the DATA block, to which the server must
            // reply 250.
            if (options.SendEMail)
            {
                MailAddress from = new MailAddress(options.FromEMail, options.FromName);
                MailAddress dest = new MailAddress(options.DestEMail, options.DestName);

                SendCommandSMTP("MAIL From: <" + from.Address + ">");
                SendCommandSMTP("RCPT To: <" + dest.Address + ">");
                SendCommandSMTP("DATA");
                SendCommandSMTP("Subject: Test message from Sysavik Net Viewer" + "\r\n" +
                    "Test message from Sysavik Net Viewer."  + "\r\n" +
				    ".");
			}
			
            SendCommandSMTP("QUIT");
            // Close runs while Process still holds the lock; this works because Monitor locks are
            // re-entrant on the same thread. The check then makes a blocking connection to the
            // destination mailbox. Its SslStream has no callback, so default certificate
            // validation applies. The networkStream field still refers to the earlier connection.
            if (options.SendEMail && options.CheckDelivery)
            {
                Close();
                tcpClient = new TcpClient();
                tcpClient.Connect(options.DestHost, options.DestPort);
                stream = tcpClient.GetStream();
                if (options.DestUseSSL)
                {
                    stream = new SslStream(stream, false);
                    ((SslStream)stream).AuthenticateAsClient(options.DestHost);
                }
                string passwd = SecureStringUtils.ToString(options.DestPassword);
                AuthPOP3(options.DestUser, passwd);
                // The headers of the newest message, up to the closing ".", show whether the test
                // message has arrived.
                int count = GetMessageCountPOP3(SendCommandPOP3("STAT"));
                // The count from STAT is used as the newest message's number: "+OK 3 4096" gives
                // "TOP 3 0", which asks for the headers only.
                response = SendCommandPOP3("TOP " + count + " 0");
                // ReadLineASCII keeps the carriage return, so it is trimmed before the line is
                // compared with the "." terminator.
                for (string line = ReadLineASCII(stream); line.TrimEnd('\r') != "."; line = ReadLineASCII(stream))
                    response += "\n" + line;
                SendCommandPOP3("QUIT");
            }

            return response;
        }

        #endregion
        #region POP3

        /// <summary>
        /// Authenticates, takes the count from STAT and ends with QUIT; QUIT must also answer "+"
        /// or the scan fails.
        /// </summary>
        private string ProcessPOP3(out int messageCount)
        {
            string user = login.GetFinalUser(Address);
            string password = SecureStringUtils.ToString(login.Password);

            AuthPOP3(user, password);
            string response = SendCommandPOP3("STAT");
            messageCount = GetMessageCountPOP3(response);
            if (messageCount >= 0)
                response = String.Format("Number of incoming messages: {0}", messageCount);
            SendCommandPOP3("QUIT");

            return response;
        }

        /// <summary>
        /// Reads the greeting first. If it contains an APOP timestamp, the digest login is used and
        /// the password never goes over the wire; otherwise USER and PASS are sent in plain text.
        /// Every reply must start with "+".
        /// </summary>
        private void AuthPOP3(string user, string pass)
        {
            string response;
            response = ReadResponsePOP3(stream);
            string timestamp = GetApopTimeStamp(response);
            if (!string.IsNullOrEmpty(timestamp))
            {
                SendCommandPOP3("APOP " + user + " " + APOP_ComputeDigest(pass, timestamp));
            }
            else
            {
                SendCommandPOP3("USER " + user);
                SendCommandPOP3("PASS " + pass);
            }
        }

        /// <summary>
        /// Parses the first field after "+OK". For "+OK 5 1200", the spaces are at 3 and 5 and the
        /// text "5" gives 5. A reply without a size field, such as "+OK 5", has no second space and
        /// gives -1.
        /// </summary>
        private int GetMessageCountPOP3(string response)
        {
            int beg = response.IndexOf(' ');
            if (beg > 0 && beg < response.Length - 1)
            {
                int len = response.IndexOf(' ', beg + 1);
                if (len > 0 && len < response.Length - 1)
                {
                    int messageCount;
                    if (Int32.TryParse(response.Substring(beg + 1, len - beg - 1), out messageCount))
                        return messageCount;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the text from the first '&lt;' to the next '&gt;' inclusive; for example, a
        /// greeting ending "&lt;123.456@host&gt;" returns that whole bracketed token. An empty
        /// "&lt;&gt;" or a missing '&gt;' returns "", which makes AuthPOP3 fall back to USER and
        /// PASS.
        /// </summary>
        private string GetApopTimeStamp(string response)
        {
            int beg = response.IndexOf('<');
            if (beg >= 0 && beg < response.Length - 1)
            {
                int len = response.IndexOf('>', beg + 1);
                if (len > beg + 1)
                    return response.Substring(beg, len - beg + 1);
            }
            return "";
        }

        private string SendCommandPOP3(string command)
        {
            SendCommand(command, Encoding.ASCII);
            return ReadResponsePOP3(stream);
        }

        /// <summary>
        /// A POP3 reply is a single line; "-ERR" or anything else not starting with "+" throws
        /// ApplicationException.
        /// </summary>
        private string ReadResponsePOP3(Stream stream)
        {
            string response = ReadLineASCII(stream);

            if (!response.StartsWith("+", StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException("POP3 server did not respond with OK response. The response was:\n" + response);

            return response;
        }

        #endregion
        #region SMTP host implementation

        private string SendCommandSMTP(string command)
        {
            SendCommand(command, Encoding.ASCII);
            return ReadResponseSMTP(stream);
        }

        /// <summary>
        /// A multi-line reply uses "250-" on its continuation lines. Reading stops at the first
        /// line with a three-digit code of at least 100 followed by a space, so "250-SIZE" then
        /// "250 OK" stops at the second line with 250. Only the codes for greeting, OK, auth
        /// challenge, auth success, closing and DATA start pass; any other code, such as 535,
        /// throws.
        /// </summary>
        private string ReadResponseSMTP(Stream stream)
        {
            var builder = new StringBuilder();
            string line;
            int result;
            do
            {
                line = ReadLineASCII(stream);
                builder.Append(line);
                builder.Append('\n');
            }
            while (line.Length <= 3 || line[3] != ' ' || !int.TryParse(line.Substring(0, 3), out result) || result < 100);

            string response = builder.ToString();
            switch (result)
            {
                case 220: break;
                case 250: break;
                case 334: break;
                case 235: break;
                case 221: break;
                case 354: break;
                default:
                    throw new ApplicationException("SMTP server did not respond with OK response. The response was:\n" + response);
            }

            return response;
        }

        #endregion

        #region IO Helpers

        /// <summary>
        /// Appends CRLF and writes to whichever stream is current, TLS or plain. Flush sends the
        /// command before the reply is read.
        /// </summary>
        private void SendCommand(string command, Encoding encoding)
        {
            byte[] data = encoding.GetBytes(command + "\r\n");
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>
        /// Reads one byte at a time so that nothing after the newline is consumed and the next
        /// reply stays in the stream. The read timeout is set again on every call, so a silent
        /// server makes Read throw instead of waiting forever. Bytes above 127 decode to '?'.
        /// </summary>
        private string ReadLineASCII(Stream stream)
        {
            string line;

            stream.ReadTimeout = Options.TimeoutSec * 1000;
            byte[] buff = new byte[1];
            using (MemoryStream mstream = new MemoryStream())
            {
                while (true)
                {
                    int bytesRead = stream.Read(buff, 0, buff.Length);
                    byte b = buff[0];
                    char c = (char)b;
                    // A read of zero bytes (end of stream) ends the line just as a newline does;
                    // with nothing read the server has closed the connection, which is an error,
                    // so no reply loop waits forever. The carriage return before the newline
                    // stays in the returned string.
                    if ((bytesRead != 1) && (mstream.Length == 0))
                        throw new IOException("The server closed the connection.");
                    if ((bytesRead != 1) || (c == '\n'))
                    {
                        mstream.Position = 0;
                        byte[] result = mstream.ToArray();
                        line = Encoding.ASCII.GetString(result);
                        break;
                    }
                    mstream.WriteByte(b);
                }
            }
            return line;
        }
        private string ReadAsASCII(Stream stream)
        {
            string text;

            if (stream.CanRead)
            {
                byte[] data = new byte[tcpClient.ReceiveBufferSize];
                using (MemoryStream mstream = new MemoryStream())
                {
                    while (networkStream.DataAvailable)
                    {
                        int count = stream.Read(data, 0, data.Length);
                        if (count <= 0)
                            break;
                        mstream.Write(data, 0, count);
                    }
                    mstream.Position = 0;
                    byte[] result = mstream.ToArray();
                    text = Encoding.ASCII.GetString(result);
                }
            }
            else
                return "";

            return text;
        }
        /// <summary>
        /// The APOP digest is MD5 over the ASCII bytes of the timestamp followed by the password;
        /// "&lt;1.2@h&gt;" and "x" hash "&lt;1.2@h&gt;x". It is returned as 32 lowercase hex
        /// characters.
        /// </summary>
        private static string APOP_ComputeDigest(string password, string serverTimestamp)
        {
            if (password == null)
                throw new ArgumentNullException("password");
            if (serverTimestamp == null)
                throw new ArgumentNullException("serverTimestamp");

            byte[] digestInputBytes = Encoding.ASCII.GetBytes(serverTimestamp + password);
            using (MD5 md5 = MD5.Create())
            {
                string result = BitConverter.ToString(md5.ComputeHash(digestInputBytes)).Replace("-", "");
                return result.ToLowerInvariant();
            }
        }
            #endregion

        #region Closure

        /// <summary>
        /// Each field is taken and set to null before it is closed, so concurrent callbacks and
        /// Tick see null at once. Exceptions from closing are discarded. A second call finds both
        /// fields null and does nothing.
        /// </summary>
        private void Close()
        {
            lock (locker)
            {
                Stream streamVar = stream; stream = null;
                if (streamVar != null)
                    try { streamVar.Close(); }
                    catch { }

                TcpClient tcpClientVar = tcpClient; tcpClient = null;

                if (tcpClientVar != null)
                    try { tcpClientVar.Close(); }
                    catch { }
                
            }
        }

        #endregion
        #region Tick

        /// <summary>
        /// The timeout is measured from the stopwatch started before connecting, so it covers the
        /// whole scan. After Close has cleared tcpClient, later calls do nothing, so a timeout is
        /// reported at most once. While Process holds the lock, this call waits.
        /// </summary>
        public override void Tick()
        {
            lock (locker)
            {
                if (tcpClient != null && stopwatch != null)
                {
                    if (stopwatch.ElapsedMilliseconds > Options.TimeoutSec * 1000)
                    {
                        OnError(ScanErrors.Timeout);
                        Close();
                    }
                }
            }
        }

        #endregion
    }

    #endregion
}
