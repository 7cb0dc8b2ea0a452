namespace Sysavik.NetViewer.Plugins.Ext;

using Sysavik.NetViewer.Plugins.API;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class ExternalScanner : DnsScanner
{
    private const int TimeoutError = (int)ScanErrors.Timeout;
    private const int ErroneousExitCodeError = 50001;
    private const int FailedToExecuteError = 50004;

    private readonly ExternalOptions options;

    public ExternalScanner(
        string address,
        Login login,
        Dictionary<string, string> attributes,
        ExternalOptions options,
        ScanCompletedCallback callback,
        object userObject) : base(address, login, attributes, options, callback, userObject)
    {
        this.options = options;
    }

    public override void BeginScan()
    {
        // The address is resolved only when the arguments hold an IP macro; otherwise the process
        // runs with no address.
        if (ScannerUtils.ContainsIPMacro(this.options.Arguments))
            base.BeginScan();
        else
            QueueProcess(null);
    }

    protected override void OnAddressResolved(IPAddress[] ipAddresses)
    {
        // Only the first resolved address is passed on.
        QueueProcess(ipAddresses[0]);
    }

    private void QueueProcess(IPAddress ipAddress)
    {
        try
        {
            ThreadPool.QueueUserWorkItem(ExecuteProcess, ipAddress);
        }
        catch (Exception ex)
        {
            this.OnError(0, ex);
        }
    }

    private void ExecuteProcess(object state)
    {
        try
        {
            string file = ExternalPluginUtils.ExpandEnvironmentVariables(options.File);

            string arguments = ScannerUtils.ReplaceMacros(options.Arguments, this.Address, this.Login, this.Attributes);
            arguments = ExternalPluginUtils.ExpandEnvironmentVariables(arguments);

            using (var process = new Process())
            {
                process.StartInfo.FileName = file;
                process.StartInfo.Arguments = arguments;
                process.StartInfo.ErrorDialog = false;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;

                if (this.options.ExtractValue)
                {
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    // Throws for an unknown encoding name, which the outer catch reports as a
                    // failure to execute.
                    var encoding = Encoding.GetEncoding(this.options.Encoding);
                    process.StartInfo.StandardOutputEncoding = encoding;
                    process.StartInfo.StandardErrorEncoding = encoding;
                }

                var sw = Stopwatch.StartNew();
                process.Start();
                // Both streams are read while the process runs, so that a full pipe does not stall it.
                var output = this.options.ExtractValue ? process.StandardOutput.ReadToEndAsync() : null;
                var error = this.options.ExtractValue ? process.StandardError.ReadToEndAsync() : null;

                // TimeoutSec * 1000 gives milliseconds, e.g. 5 s gives 5000 ms.
                if (!process.WaitForExit(this.options.TimeoutSec * 1000))
                {
                    string content;
                    string details;

                    // Kill can throw if the process has exited in the meantime; that is ignored so
                    // the timeout is still reported. Its children go too, so that the streams close.
                    try
                    {
                        process.Kill(true);
                    }
                    catch
                    {
                    }

                    if (this.options.ExtractValue)
                        ReadConsole(output, error, out content, out details);
                    else
                        details = "";

                    OnError(TimeoutError, details);
                    return;
                }

                sw.Stop();
                long elapsedMilliseconds = sw.ElapsedMilliseconds;
                // The exit code is read after the wait but before output is read; output is read
                // only when value extraction is on.
                int exitCode = process.ExitCode;
                string resultContent;
                string resultDetails;

                if (this.options.ExtractValue)
                {
                    ReadConsole(output, error, out resultContent, out resultDetails);
                }
                else
                {
                    resultContent = "";
                    resultDetails = $"Command completed in {elapsedMilliseconds} ms, exit code: {exitCode}";
                }

                // The range is checked before success, so a matching exit code is reported as an
                // error even when a value was read.
                if (options.InactiveByExitCode && ScannerUtils.Between(exitCode, options.InactiveMinExitCode, options.InactiveMaxExitCode))
                {
                    OnError(ErroneousExitCodeError, resultDetails);
                }
                else
                {
                    if (this.options.ExtractValue)
                        OnCompleted(resultContent, resultDetails);
                    else
                        OnSucceeded(elapsedMilliseconds, resultDetails);
                }
            }
        }
        catch (Exception ex)
        {
            OnError(FailedToExecuteError, ex);
        }
    }

    /// <summary>
    /// Takes what the process wrote to its standard output and standard error.
    /// </summary>
    private void ReadConsole(Task<string> output, Task<string> errorOutput, out string content, out string details)
    {
        // Details hold the trimmed output followed by the trimmed error text, split by a newline
        // only when both are present.
        content = output.Result.Trim();
        details = content;

        string error = errorOutput.Result.Trim();

        if (!string.IsNullOrEmpty(error))
        {
            if (!string.IsNullOrEmpty(details))
                details += "\n";

            details += error;
        }
    }
}
