/*
 * Defines the plugin contract: a plugin supplies a name, loads its options, lists its editors and
 * builds a scanner for an address from a login, attributes, options and a completion callback.
 * Description and comment text are looked up in the assigned translation, falling back to the name
 * or an empty string. Login carries account data and freezes its password on construction.
 * Response-time options default to milliseconds.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security;
using System.Windows;
using System.Windows.Media.Animation;
namespace Sysavik.NetViewer.Plugins.API
{
	public abstract class Plugin
	{
		/// <summary>
		/// Volatile, so a translation assigned on one thread is seen by readers on other threads.
		/// </summary>
		private volatile Translation translation;
		public abstract string Name { get; }
		public Translation Translation
		{
			get
			{
				return translation;
			}
			set
			{
				translation = value;
			}
		}
		public string Description
		{
			get
			{
				if (translation.TryGetValue("Description", out string text))
				{
					return text;
				}
				return Name;
			}
		}
		public string Comment
		{
			get
			{
				if (translation.TryGetValue("Comment", out string text))
				{
					return text;
				}
				return "";
			}
		}
		public override string ToString()
		{
			return Name;
		}
		public virtual string GetSucceedKey(ScannerOptions options)
		{
			return "Succeed";
		}
		public abstract ScannerOptions LoadOptions(IOptionsLoader loader);
		public abstract IEnumerable<IPluginEditor> GetEditors();
		public abstract Scanner CreateScanner(string address, Login login, Dictionary<string, string> attributes, ScannerOptions options, ScanCompletedCallback callback, object userObject);
		public virtual bool IsLoginRequired => false;
	}
	public class Login
	{
		public readonly int Id;
		public readonly string Name;
		public readonly string User;
		public readonly SecureString Password;
		/// <summary>
		/// Placeholder login with id -1, blank name and user, and no password.
		/// </summary>
		public static readonly Login Empty = new Login(-1, "", "", null);
		public Login(int id, string name, string user, SecureString password = null)
		{
			Id = id;
			Name = name;
			User = user;
			Password = password;
			// The caller's SecureString is frozen as well, since the same instance is kept; later
			// changes to it throw.
			password?.MakeReadOnly();
		}
		public string GetFinalUser(string address)
		{
			return ScannerUtils.ReplaceMacros(User, address, this, null);
		}
	}
	public class ResponseTimeOptions : ScannerOptions
	{
		protected override MeasurementUnit DefaultUnit => MeasurementUnit.MSec;
		public ResponseTimeOptions(IOptionsLoader loader)
			: base(loader)
		{
		}
	}
}
