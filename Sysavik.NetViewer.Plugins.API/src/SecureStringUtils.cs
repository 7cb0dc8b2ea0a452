/*
 * Converts between SecureString and plain strings through a BSTR. Null or empty input becomes ""
 * in one direction and null in the other, so an empty string round-trips to "".
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Sysavik.NetViewer.Plugins.API {

    public static class SecureStringUtils {

        public static string ToString(SecureString password) {
            if (password == null || password.Length == 0) return "";
            IntPtr bstrPtr = Marshal.SecureStringToBSTR(password);
            string str = Marshal.PtrToStringBSTR(bstrPtr);
            // The unmanaged BSTR copy is released once the managed string has been created.
            Marshal.FreeBSTR(bstrPtr);
            return str;
        }
        //-------------------------------------------------------------------

        public static SecureString FromString(string password) {
            if (string.IsNullOrEmpty(password))
                return null;
            // The caller owns the returned SecureString, which is left writable.
            SecureString ss = new SecureString();
            foreach (Char c in password)
                ss.AppendChar(c);
            return ss;
        }
    }
}
