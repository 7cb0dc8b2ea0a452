/*
 * Performs one HTTP GET against the scanner's Address after the base class resolves it, and
 * reports a single result or error. OnAddressResolved only queues BeginRequest on the thread pool;
 * the resolved addresses travel as state but the request uses Address itself. BeginRequest builds
 * a proxy and credentials from UriOptions and sends synchronously, timing the send with the
 * stopwatch. It turns a non-success status into an exception and then reports a number or the body
 * text according to Measure. Every exception ends in exactly one OnError call with a code chosen
 * by exception type.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Web;

public class UriScanner : DnsScanner
{
    private volatile Stopwatch stopwatch;
    private readonly UriOptions options;
    private const int NoStatusCodeError = 50001;

    public UriScanner(string address, Login? login, UriOptions options, ScanCompletedCallback callback, object? userObject)
        : base(address, login, options, callback, userObject)
    {
        this.options = options;
    }

    /// <summary>
    /// Queuing keeps the blocking Send off the caller's thread; only a failure to queue is reported
    /// here, with code 0.
    /// </summary>
    protected override void OnAddressResolved(IPAddress[] ipAddresses)
    {
        try
        {
            System.Threading.ThreadPool.QueueUserWorkItem(BeginRequest, ipAddresses);
        }
        catch (Exception ex)
        {
            base.OnError(0, ex);
        }
    }

    private void BeginRequest(object? state)
    {
        try
        {
            // An address that is not an absolute URI throws UriFormatException here, which the
            // handler at the bottom reports.
            var uri = new System.Uri(Address);

            // Proxy
            WebProxy? proxy = (options.UseProxy && options.Proxy != null) ? options.Proxy.CreateWebProxy() : null;

            // Authorization
            ICredentials? cred;
            // The credentials passed to the client are null for Basic, since Basic sends its
            // header directly below instead of waiting for a challenge. ByPassword with an empty
            // user also yields no credentials.
            if (options.Authorization == AuthorizationType.UseDefaultCredentials)
            {
                cred = CredentialCache.DefaultCredentials;
            }
            else if (options.Authorization == AuthorizationType.ByPassword && !string.IsNullOrEmpty(Login!.User))
            {
                NetworkCredential nc = new NetworkCredential(Login!.GetFinalUser(Address), Login.Password);
                // The same credential is registered for this URI under both Basic and Digest, so
                // the handler can answer either challenge.
                cred = new CredentialCache { { uri, "Basic", nc }, { uri, "Digest", nc } };
            }
            else
            {
                cred = null;
            }

            // Create HttpClient configured for this request.
            var client = options.ValidateCertificate
                ? HttpClientFactory.Create(cred, proxy, null)
                : HttpClientFactory.CreateUnsafe(cred, proxy, null);

            try
            {
                // When the timeout is exceeded, HttpClient throws TaskCanceledException, which is
                // reported below as ScanErrors.Timeout.
                client.Timeout = System.TimeSpan.FromSeconds(this.Options.TimeoutSec);

                // If basic Authorization requested, also add header explicitly
                if (options.Authorization == AuthorizationType.Basic && !string.IsNullOrEmpty(Login!.User))
                {
                    // The header value is the base64 of the UTF-8 text "user:password"; for
                    // example, user "a" with password "b" gives "Basic YTpi".
                    var user = Login.GetFinalUser(Address);
                    var authHeaderValue = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(user + ":" + SecureStringUtils.ToString(Login.Password)));
                    client.DefaultRequestHeaders.Add("Authorization", "Basic " + authHeaderValue);
                }

                // Timing starts after client setup, so the elapsed time covers only the send and
                // the response.
                stopwatch = Stopwatch.StartNew();

                using var request = new HttpRequestMessage(HttpMethod.Get, uri);

                using var response = client.Send(request);
                stopwatch.Stop();
                var elapsedMilliseconds = stopwatch.ElapsedMilliseconds;

                var sb = new StringBuilder();
                sb.AppendLine($"Connection established in {elapsedMilliseconds} ms");
                try
                {
                    // The diagnostic lines are wrapped so that a failure in them cannot stop the
                    // result from being reported.
                    if (response.RequestMessage != null && response.RequestMessage.RequestUri != null)
                        sb.AppendLine("ResponseURI: " + response.RequestMessage.RequestUri?.ToString());
                }
                catch { }

                var httpStatusCode = response.StatusCode;
                // Non-2xx codes become an error handled by the general catch with code 0. A 404
                // "Not Found" gives the message "HTTP StatusCode: Not Found (404)". The StatusCode
                // measure can therefore only ever report 200–299.
                if (!response.IsSuccessStatusCode)
                {
                    var reason = response.ReasonPhrase;
                    // With no reason phrase, the enum name is used instead, or the bare number
                    // when no member matches.
                    if (string.IsNullOrEmpty(reason))
                        reason = httpStatusCode.ToString();
                    throw new HttpRequestException($"HTTP StatusCode: {reason} ({(int)httpStatusCode})", null, httpStatusCode);
                }

                sb.AppendLine($"StatusCode: {httpStatusCode} ({(int)httpStatusCode})");
                try
                {
                    if (response.Content.Headers.ContentType != null)
                        sb.AppendLine("ContentType: " + response.Content.Headers.ContentType?.ToString());
                }
                catch { }

                switch (options.Measure)
                {
                    case UriMeasureType.ContentLength:
                        // A response without a Content-Length header reports 0.
                        var contentLength = response.Content.Headers.ContentLength.HasValue ? response.Content.Headers.ContentLength.Value : 0L;
                        base.OnSucceeded(contentLength, sb.ToString());
                        break;
                    case UriMeasureType.StatusCode:
                        base.OnSucceeded((long)httpStatusCode, sb.ToString());
                        break;
                    case UriMeasureType.ValueFromContent:
                        // This blocks on the body and hands the raw text to OnCompleted instead of
                        // a number.
                        string content = response.Content.ReadAsStringAsync().Result;
                        base.OnCompleted(content, sb.ToString());
                        break;
                    default:
                        // This is the ConnectionTime case, reporting milliseconds to match
                        // DefaultUnit.
                        base.OnSucceeded(elapsedMilliseconds, sb.ToString());
                        break;
                }
            }
            finally
            {
                // A new client is built per request and disposed whether the send succeeds or
                // throws.
                client.Dispose();
            }
        }
        catch (TaskCanceledException)
        {
            base.OnError(ScanErrors.Timeout);
        }
        catch (WebException wex)
        {
            base.OnError(API.Scanner.GetWebExceptionStatusErrorCode(wex.Status), wex);
        }
        catch (NotSupportedException ex)
        {
            base.OnError(24, ex);
        }
        catch (SecurityException ex)
        {
            base.OnError(25, ex);
        }
        catch (UriFormatException ex)
        {
            base.OnError(26, ex);
        }
        catch (System.Exception ex)
        {
            base.OnError(0, ex);
        }
    }

    static Uri? GetAsciiUri(string address)
    {
        System.Globalization.IdnMapping idn = new System.Globalization.IdnMapping();

        var uriBuilder = new System.UriBuilder(new System.Uri(address));
        uriBuilder.Host = idn.GetAscii(uriBuilder.Host);
        return uriBuilder.Uri;
    }
}
