/*
 * Loads and saves the PowerShell scanner's settings on top of the base scanner options. The
 * authentication mode is stored as its enum name, and Save writes only non-default values, except
 * Script, which is always written.
 */
using Sysavik.NetViewer.Plugins.API;
using System;

namespace Sysavik.NetViewer.Plugins.PowerShell
{
	public class PowerShellOptions : ScannerOptions
	{
		public bool UseSSL;

		public string Script { get; set; }
		public string Property { get; set; }
		public PowerShellAuth Authentication { get; set; }

		public PowerShellOptions(IOptionsLoader loader)
			: base(loader)
		{
			this.Script = loader.GetStringDef("Script", "");
			this.Property = loader.GetStringDef("Property", "");
			this.UseSSL = loader.GetBoolDef("UseSSL", false);

			// An empty or unrecognized string becomes None; Enum.TryParse here is case-sensitive,
			// so "basic" yields None, while a numeric string such as "4" yields Kerberos.
			string authStr = loader.GetStringDef("Authentication", "");
			this.Authentication = AuthFromString(authStr);
		}

		public override void Save(IOptionsWriter writer)
		{
			base.Save(writer);

			writer.SetString("Script", this.Script);

			// Skipped defaults are restored by the constructor's fallback values on load.
			if (!string.IsNullOrEmpty(this.Property))
				writer.SetString("Property", this.Property);

			if (this.UseSSL)
				writer.SetBool("UseSSL", true);

			if (this.Authentication != PowerShellAuth.None)
				writer.SetString("Authentication", AuthToString(this.Authentication));
		}
		private static PowerShellAuth AuthFromString(string s)
		{
			if (Enum.TryParse<PowerShellAuth>(s, out var result))
				return result;

			return PowerShellAuth.None;
		}

		private static string AuthToString(PowerShellAuth auth)
		{
			// Enum.GetName returns null for a value that is not a named member.
			return Enum.GetName(typeof(PowerShellAuth), auth);
		}
	}

	public enum PowerShellAuth
	{
		None = 0,
		Basic = 1,
		Credssp = 2,
		Digest = 3,
		Kerberos = 4,
		Negotiate = 5,
		NegotiateWithImplicitCredential = 6
	}
}
