using Sysavik.NetViewer.Plugins.API;
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;

namespace Sysavik.NetViewer.Plugins.SSH
{
    /// <summary>
    /// Defines a scanner, which runs in its own thread.
    /// </summary>
    /// <remarks>
    /// When implementing a scanner, derive your class from <see cref="DnsScanner"/>
    /// or <see cref="Scanner"/>, which covers most cases. For your convenience there
    /// are a few object available, which support implementing a scanner:
    /// - <see cref="Scanner.Address"/>: The address of the target this scanner handles.
    /// Can be an IPAddress or a DNS name.
    /// - <see cref="DnsScanner.Address"/>: If derived from <see cref="DnsScanner"/>,
    /// an object containing additional Address information like the IP address and IP
    /// version.
    /// - <see cref="Scanner.Login"/>: The login object, if provided. See <see cref="Login"/>
    /// - <see cref="Scanner.Attributes"/>: A string / string dictionary, containing 
    /// username, password and more login information.
    /// - <see cref="Scanner.Options"/>: Your plugin implementation or
    /// global <see cref="ScannerOptions"/>, which are bound to the UI.
    /// - <see cref="Scanner.UserObject"/>: For internal use only. Contains the scan
    /// job object.
    /// </remarks>
    public class SshScanner : DnsScanner
    {
        /// <summary>
        /// Reported for any failure during connect, login or command execution.
        /// </summary>
        private const int FailedToExecuteError = 50004;

        // The options object which is selected on UI
        private readonly SshOptions options;

        /// <summary>
        /// Constructor of the plugin object.
        /// </summary>
        /// <param name="address">The IP address or DNS name of the endpoint
        ///                       to scan. May not be empty or null.</param>
        /// <param name="login">Login info to use when scanning the target. Optional.</param>
        /// <param name="attributes">String dictionary containing more attributes. Optional.</param>
        /// <param name="options">The options of the scanning plugin</param>
        /// <param name="callback">Callback function, which is called on completion</param>
        /// <param name="userObject">Additional internal data</param>
        public SshScanner(string address, Login login,
            System.Collections.Generic.Dictionary<string, string> attributes,
            SshOptions options,
            ScanCompletedCallback callback, object userObject)
            : base(address, login, attributes, options, callback, userObject)
        {
            this.options = options;
        }

        /// <summary>
        /// Is called when the scanning engine starts to scan an endpoint.
        /// </summary>
        /// <remarks>
        /// Using async mode if there is no IP macro required (e.g. IPS_GETFREE) 
        /// allows the scan engine to scan multiple targets simultaneously instead
        /// of sequentially. 
        /// </remarks>
        public override void BeginScan()
        {
            // A command with an IP macro needs the address resolved first, and the base class
            // calls OnAddressResolved when that is done. Otherwise the resolution step is skipped
            // and work is queued with a null state.
            if (ScannerUtils.ContainsIPMacro(options.Command))
                base.BeginScan();
            else
                QueueProcess(null);
        }

        /// <summary>
        /// Is called on the scanning thread, when the internet address is resolved.
        /// Consider using <see cref="DnsScanner.Address"/>. 
        /// </summary>
        /// <remarks>
        /// Use only the first IP.
        /// </remarks>
        protected override void OnAddressResolved(IPAddress[] ipAddresses)
        {
            QueueProcess(ipAddresses[0]);
        }

        private void QueueProcess(IPAddress ipAddress)
        {
            try
            {
                // Work runs on the thread pool, so BeginScan returns at once. A queuing failure is
                // reported with code 0, not FailedToExecuteError.
                ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteProcess), ipAddress);
            }
            catch (Exception e)
            {
                OnError(0, e);
            }
        }
        private void ExecuteProcess(object state)
        {
            try
            {
                // Prepare login
                string user = Login.GetFinalUser(Address);
                ConnectionInfo connectionInfo;
                // Any non-empty key file path selects key authentication, and Login.Password is
                // then not used.
                if (string.IsNullOrEmpty(options.PrivateKeyFile))
                {
                    string password = SecureStringUtils.ToString(Login.Password);
                    connectionInfo = new PasswordConnectionInfo(Address, options.Port, user, password);
                }
                else
                {
                    string password = SecureStringUtils.ToString(options.KeyFilePassword);
                    // The key file is read and parsed here, before connecting. A missing file or
                    // wrong passphrase throws and is reported as FailedToExecuteError.
                    PrivateKeyFile privateKeyFile = new PrivateKeyFile(options.PrivateKeyFile, password);
                    connectionInfo = new PrivateKeyConnectionInfo(Address, options.Port, user, privateKeyFile);
                }
                // The same TimeoutSec also bounds each command. For example, three commands at 10
                // s may take up to 30 s plus connecting.
                connectionInfo.Timeout = TimeSpan.FromSeconds(options.TimeoutSec);

                // Execute one or more commands
                using (SshClient ssh = new SshClient(connectionInfo))
                {
                    // Started before Connect, so the response time includes handshake, login,
                    // every command and the disconnect.
                    Stopwatch timer = Stopwatch.StartNew();
                    ssh.Connect();

                    StringBuilder builder = new StringBuilder();
                    // Macros are replaced before splitting, so a substituted value containing a
                    // newline becomes extra commands.
                    string command = ScannerUtils.ReplaceMacros(options.Command, Address, Login, Attributes);
                    // Splitting only on '\n' works for CRLF text because Trim removes the '\r'.
                    // Blank lines are skipped.
                    foreach (var cmd in command.Split('\n'))
                    {
                        string expression = cmd.Trim();
                        if (!string.IsNullOrEmpty(expression))
                        {
                            using (var sshCmd = ssh.CreateCommand(expression))
                            {
                                sshCmd.CommandTimeout = TimeSpan.FromSeconds(options.TimeoutSec);
                                // Only standard output is collected, and a non-zero exit status
                                // does not raise an error.
                                string output = sshCmd.Execute();
                                // Outputs are joined with one '\n'. For example, "a\n" and "b"
                                // give "a\n\nb", since each output keeps its own trailing newline.
                                if (builder.Length > 0)
                                    builder.Append('\n');
                                builder.Append(output);
                            }
                        }
                    }
                    ssh.Disconnect();
                    timer.Stop();

                    var elapsed = timer.ElapsedMilliseconds;
                    string result = builder.ToString();
                    if (options.ExtractValue)
                        OnCompleted(result, result);
                    else
                        OnSucceeded(elapsed, result);
                }
            }
            catch (Exception e)
            {
                // The using block disposes the client even when an exception skips Disconnect.
                OnError(FailedToExecuteError, e);
            }
        }
    }
}
