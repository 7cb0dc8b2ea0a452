/*
 * Holds the SNMP scanner settings, reads them from an IOptionsLoader in the constructor and writes
 * them back through Save. Enum settings are stored as strings through three pairs of converters.
 * An unknown or empty string reads as the default (Get or None), and a default value converts to
 * an empty string or is not written at all. Save skips keys whose value would reload as the
 * default anyway, or that do not apply to the chosen version, so a reload gives the same values
 * for the settings it keeps. MibBrowser is neither loaded nor saved here.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.SNMP.Security;

namespace Sysavik.NetViewer.Plugins.SNMP
{
    public class SnmpOptions : ScannerOptions
    {
        public const int DefaultPort = 161;
        /// <summary>
        /// The list reference is fixed but its contents are not. The constructor puts exactly one
        /// OID in it, and Save and the editor use only index 0, so the list must not be empty when
        /// Save runs.
        /// </summary>
        public readonly List<string> OidList = new List<string>();

        public SnmpOptions(IOptionsLoader loader) :
            base(loader)
        {
            // The stored integer is cast straight to SnmpVersion with no range check, so it must
            // follow that enum's numbering.
            Version = (SnmpVersion)loader.GetIntDef("Version", 1);
            Community = loader.GetStringDef("Community", "public");


            PduType = PduTypeFromString(loader.GetStringDef("PduType", ""));
            string oid = loader.GetStringDef("OID", "");
            // With no stored OID, a fixed default is used and any loaded PduType is replaced by
            // GetNext. The request then returns the first variable after that OID instead of
            // needing an exact instance.
            if (String.IsNullOrEmpty(oid))
            {
                oid = "1.3.6.1.2.1.1.3";
                this.PduType = PduType.GetNext;
            }
            this.OidList.Add(oid);

            Port = loader.GetIntDef("Port", DefaultPort);

            UserName = loader.GetStringDef("UserName", "");

            Authentication = AuthenticationFromString(loader.GetStringDef("Authentication", ""));
            Privacy = PrivacyFromString(loader.GetStringDef("Privacy", ""));
            AuthPassword = loader.GetPassword("AuthPassword");
            PrivacyPassword = loader.GetPassword("PrivacyPassword");
        }

        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);

            // Only the first OID is persisted; this throws if OidList has been emptied.
            writer.SetString("OID", OidList[0]);

            writer.SetInt("Version", (int)Version);

            // Get is what PduTypeFromString returns for a missing key, so it is left out; the None
            // checks below follow the same rule.
            if (PduType != PduType.Get)
            {
                writer.SetString("PduType", PduTypeToString(PduType));
            }

            // Community applies only before SNMPv3 and UserName only to SNMPv3; whichever is
            // skipped reloads as its default, "public" or empty.
            if (Version != SnmpVersion.SNMPv3)
            {
                writer.SetString("Community", Community);
            }

            writer.SetInt("Port", Port);

            if (Version == SnmpVersion.SNMPv3)
            {
                writer.SetString("UserName", UserName);
            }

            if (Authentication != AuthenticationMethod.None)
            {
                writer.SetString("Authentication", AuthenticationToString(Authentication));
            }

            if (Privacy != PrivacyProtocol.None)
            {
                writer.SetString("Privacy", PrivacyToString(Privacy));
            }

            // A password is written only when its protocol is enabled and the password is
            // non-empty.
            if (Authentication != AuthenticationMethod.None && AuthPassword != null && AuthPassword.Length > 0)
            {
                writer.SetPassword("AuthPassword", AuthPassword);
            }

            if (Privacy != PrivacyProtocol.None && PrivacyPassword != null && PrivacyPassword.Length > 0)
            {
                writer.SetPassword("PrivacyPassword", PrivacyPassword);
            }
        }

        /// <summary>
        /// Returns an empty string for None or any unlisted value, which AuthenticationFromString
        /// maps back to None.
        /// </summary>
        public static string AuthenticationToString(AuthenticationMethod authentication)
        {
            switch (authentication)
            {
                case AuthenticationMethod.MD5:
                    return "MD5";
                case AuthenticationMethod.SHA1:
                    return "SHA1";
            }

            return "";
        }

        static AuthenticationMethod AuthenticationFromString(string s)
        {
            switch (s)
            {
                case "MD5":
                    return AuthenticationMethod.MD5;
                case "SHA1":
                    return AuthenticationMethod.SHA1;
            }

            return AuthenticationMethod.None;
        }

        public static string PrivacyToString(PrivacyProtocol privacy)
        {
            switch (privacy)
            {
                case PrivacyProtocol.DES:
                    return "DES";
                case PrivacyProtocol.AES128:
                    return "AES128";
                case PrivacyProtocol.AES192:
                    return "AES192";
                case PrivacyProtocol.AES256:
                    return "AES256";
                case PrivacyProtocol.TripleDES:
                    return "TripleDES";
            }

            return "";
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "aes128" reads as None.
        /// </summary>
        static PrivacyProtocol PrivacyFromString(string s)
        {
            switch (s)
            {
                case "DES":
                    return PrivacyProtocol.DES;
                case "AES128":
                    return PrivacyProtocol.AES128;
                case "AES192":
                    return PrivacyProtocol.AES192;
                case "AES256":
                    return PrivacyProtocol.AES256;
                case "TripleDES":
                    return PrivacyProtocol.TripleDES;
            }

            return PrivacyProtocol.None;
        }

        static string PduTypeToString(PduType pduType)
        {
            switch (pduType)
            {
                case PduType.GetNext:
                    return "GetNext";
                case PduType.GetBulk:
                    return "GetBulk";
            }

            return "";
        }

        /// <summary>
        /// Anything other than the two names, including the empty string, yields Get; for example,
        /// "getnext" gives Get.
        /// </summary>
        static PduType PduTypeFromString(string s)
        {
            switch (s)
            {
                case "GetBulk":
                    return PduType.GetBulk;
                case "GetNext":
                    return PduType.GetNext;
            }

            return PduType.Get;
        }

        public PduType PduType { get; set; }

        public SnmpVersion Version { get; set; }
        public string Community { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public AuthenticationMethod Authentication { get; set; }

        public System.Security.SecureString AuthPassword { get; set; }

        public PrivacyProtocol Privacy { get; set; }

        public System.Security.SecureString PrivacyPassword { get; set; }

        public IMibBrowser MibBrowser { get; set; }

        /// <summary>
        /// Replaces the base default measurement unit with TenMSec, the unit the editor also picks
        /// when the MIB browser reports a TimeTicks OID.
        /// </summary>
        protected override MeasurementUnit DefaultUnit
        {
            get
            {
                return MeasurementUnit.TenMSec;
            }
        }
    };
}
