using System;
using System.Net;
using System.Text;
using System.Threading;
using Sysavik.NetViewer.Plugins.API;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    public class NetworkJobTests
    {
        [Fact]
        public void DnsResolvesANameAndAnAddress()
        {
            var byName = Start.Run("DNS", "localhost");
            Assert.Equal(ResultState.Active, byName.State);
            // Looking up a name reports the time the lookup took, while looking up an address
            // reports the host name found.
            Assert.StartsWith("Address resolved in", byName.Details);

            var byAddress = Start.Run("DNS", "127.0.0.1");
            Assert.Equal(ResultState.Active, byAddress.State);
            Assert.Contains("Host: ", byAddress.Details);
        }

        [Fact]
        public void DnsReportsEmptyAndUnknownAddresses()
        {
            Assert.Equal(21, Start.Run("DNS", "").ErrorCode);
            // Names under ".invalid" never resolve, so this always takes the not-found path.
            Assert.Equal(ResultState.Inactive, Start.Run("DNS", "no-such-host.invalid").State);
        }

        [Fact]
        public void PingAnswersFromLoopback()
        {
            var result = Start.Run("Ping", "127.0.0.1");
            Assert.Equal(ResultState.Active, result.State);
            Assert.StartsWith("Reply from 127.0.0.1", result.Details);
        }

        [Fact]
        public void UnknownPluginGivesItsError()
        {
            Assert.Equal(11, Start.Run("NoSuchPlugin", "127.0.0.1").ErrorCode);
        }

        /// <summary>
        /// An HTTP server on 127.0.0.1: "/" answers "Load: 42" and anything else 404.
        /// </summary>
        private static string Serve(Action<HttpListenerContext> onRequest = null)
        {
            // Ports are tried upward from 18000 until one can be bound. A new listener is made for
            // each attempt instead of reusing one whose Start failed.
            var listener = new HttpListener();
            int port = 0;
            for (int p = 18000; ; p++)
            {
                try
                {
                    listener = new HttpListener();
                    listener.Prefixes.Add($"http://127.0.0.1:{p}/");
                    listener.Start();
                    port = p;
                    break;
                }
                catch (HttpListenerException)
                {
                }
            }
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    // The hook runs before the response is written, so anything it records is set
                    // before the client gets its answer and before Start.Run returns.
                    onRequest?.Invoke(context);
                    var body = Encoding.ASCII.GetBytes("Load: 42");
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/" ? 200 : 404;
                    // "Load: 42" is 8 ASCII bytes, which the content-length test expects.
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return $"http://127.0.0.1:{port}/";
        }

        [Fact]
        public void WebMeasuresTimeStatusLengthAndValue()
        {
            string url = Serve();
            var time = Start.Run("URI", url);
            Assert.Equal(ResultState.Active, time.State);
            Assert.Contains("StatusCode: OK (200)", time.Details);

            Assert.Equal(200, Start.Run("URI", url, "Measure=status-code").LongValue);
            Assert.Equal(8, Start.Run("URI", url, "Measure=content-length").LongValue);
            Assert.Equal(42, Start.Run("URI", url, "Measure=value", "ValuePrefix=Load:").LongValue);
        }

        [Fact]
        public void WebReportsNotFoundAndAMissingValue()
        {
            string url = Serve();
            var missing = Start.Run("URI", url + "missing");
            Assert.Equal(ResultState.Inactive, missing.State);
            Assert.Contains("404", missing.Details);

            // The body has no "Temp:" prefix, so no value can be read.
            Assert.Equal(27, Start.Run("URI", url, "Measure=value", "ValuePrefix=Temp:").ErrorCode);
        }

        [Fact]
        public void WebSendsBasicLogin()
        {
            string authorization = null;
            string url = Serve(c => authorization = c.Request.Headers["Authorization"]);
            var result = Start.Run("URI", url, "Authorization=basic", "User=admin", "Password=secret");
            Assert.Equal(ResultState.Active, result.State);
            // Basic login is the Base64 of "user:password" in UTF-8.
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:secret")), authorization);
        }
    }
}
