using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;

namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    /// <summary>
    /// Runs an action as another Windows user. Windows only: elsewhere it throws
    /// PlatformNotSupportedException.
    /// </summary>
    public static class Impersonator {
        private const int LOGON32_LOGON_NEW_CREDENTIALS = 9;
        private const int LOGON32_PROVIDER_WINNT50 = 3;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out SafeAccessTokenHandle token);

        /// <summary>
        /// A user of the form "DOMAIN\user" or "user@domain" gives its own domain when domain is
        /// null.
        /// </summary>
        public static void RunImpersonated(string user, string domain, string password, Action action) {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                throw new PlatformNotSupportedException("Impersonation needs Windows.");
            int index = user.IndexOf('\\');
            if (domain == null && index >= 0) {
                domain = user.Substring(0, index);
                user = user.Substring(index + 1);
            }
            SafeAccessTokenHandle token;
            if (!LogonUser(user, domain, password, LOGON32_LOGON_NEW_CREDENTIALS, LOGON32_PROVIDER_WINNT50, out token))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            using (token) {
                WindowsIdentity.RunImpersonated(token, action);
            }
        }
    }
}
