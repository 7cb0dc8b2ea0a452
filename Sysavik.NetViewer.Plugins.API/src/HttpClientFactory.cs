using System.Net;
using System.Net.Http;

namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    public static class HttpClientFactory {
        /// <summary>
        /// A client that validates the server's certificate. Null credentials, proxy or cookies
        /// leave the handler's defaults.
        /// </summary>
        public static HttpClient Create(ICredentials credentials, IWebProxy proxy, CookieContainer cookies) {
            // true makes disposing the client dispose its handler too.
            return new HttpClient(CreateHandler(credentials, proxy, cookies), true);
        }

        /// <summary>
        /// A client that accepts any server certificate.
        /// </summary>
        public static HttpClient CreateUnsafe(ICredentials credentials, IWebProxy proxy, CookieContainer cookies) {
            var handler = CreateHandler(credentials, proxy, cookies);
            // Set before the client exists, since a handler cannot be changed once it has sent a
            // request.
            handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => true;
            return new HttpClient(handler, true);
        }

        private static HttpClientHandler CreateHandler(ICredentials credentials, IWebProxy proxy, CookieContainer cookies) {
            var handler = new HttpClientHandler();
            if (credentials != null)
                handler.Credentials = credentials;
            if (proxy != null) {
                // UseProxy is set only with an explicit proxy; a null proxy leaves the handler's
                // own proxy behavior.
                handler.Proxy = proxy;
                handler.UseProxy = true;
            }
            if (cookies != null)
                handler.CookieContainer = cookies;
            return handler;
        }
    }
}
