/*
 * Runs one PowerShell script for a host on a background thread, using either a local runspace or a
 * remote WS-Management runspace, and reports through the base class's OnCompleted or OnError.
 * BeginScan starts the thread. ThreadFunc expands the macros and builds the runspace.
 * ExecuteScript opens that runspace, runs the script and turns its output into a list of values
 * plus a text report. Any exception, whether from starting the thread or from inside it, is
 * reported with code 0.
 */
using System;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.PowerShell
{
	/// <summary>Класс описывает сканер</summary>
	public class PowerShellScanner : Scanner
	{
		#region Поля

		private readonly PowerShellOptions options;

		#endregion

		#region Конструктор

		/// <summary>Конструктор</summary>
		/// <param name="address">Адрес</param>
		/// <param name="login">Данные-доступа</param>
		/// <param name="attributes">Атрибуты</param>
		/// <param name="options">Опции сканера</param>
		/// <param name="callback">Функция завершения</param>
		/// <param name="userObject">Объект пользователя</param>
		public PowerShellScanner(string address, Login login, Dictionary<string, string> attributes, PowerShellOptions options, ScanCompletedCallback callback, object userObject) : base(address, login, attributes, options, callback, userObject)
		{
			this.options = options;
		}

		#endregion

		#region Сканер

		/// <summary>Начать сканирование</summary>
		public override void BeginScan()
		{
			Thread thread;
			try
			{
				thread = new Thread(ThreadFunc);
				thread.IsBackground = true;
				thread.Name = "PowerShellScanner";
				thread.Start();
			}
			catch (Exception ex)
			{
				OnError(0, ex);
			}
		}

		#endregion

		#region Выполнение скрипта

		private void ThreadFunc()
		{
			try
			{
				// Macros are expanded once, before the branch, so the local and remote paths run
				// the same text.
				string script = ScannerUtils.ReplaceMacros(this.options.Script, Address, Login, Attributes);
				if (options.Authentication == PowerShellAuth.None)
				{
					InitialSessionState initial = InitialSessionState.CreateDefault();
					// With Stop, errors in a local script throw, and the catch below reports them
					// with code 0.
					initial.Variables.Add(new SessionStateVariableEntry("ErrorActionPreference", "Stop", null));
					using (Runspace runspace = RunspaceFactory.CreateRunspace(initial))
					{
						ExecuteScript(runspace, script);
					}
				}
				else
				{
					// An empty user name passes no explicit credential.
					PSCredential credential = string.IsNullOrEmpty(Login.User) ? null : new PSCredential(Login.User, Login.Password);
					// These are the standard WinRM ports, 5985 for HTTP and 5986 for HTTPS.
					int port = options.UseSSL ? 5986 : 5985;
					WSManConnectionInfo info = new WSManConnectionInfo(options.UseSSL, Host, port, "/wsman", "http://schemas.microsoft.com/powershell/Microsoft.PowerShell", credential);
					info.AuthenticationMechanism = GetAuthentication(options);
					// Seconds are converted to milliseconds; for example, 30 gives 30000 for both
					// opening the connection and each operation.
					info.OpenTimeout = options.TimeoutSec * 1000;
					info.OperationTimeout = options.TimeoutSec * 1000;
					using (Runspace runspace = RunspaceFactory.CreateRunspace(info))
					{
						ExecuteScript(runspace, script);
					}
				}
			}
			catch (Exception ex)
			{
				OnError(0, ex);
			}
		}

		/// <summary>
		/// Maps the option to the WS-Management mechanism; any unlisted value falls to Default, and
		/// None never reaches here because ThreadFunc runs None locally.
		/// </summary>
		private AuthenticationMechanism GetAuthentication(PowerShellOptions options)
		{
			switch (options.Authentication)
			{
				case PowerShellAuth.Basic:
					return AuthenticationMechanism.Basic;
				case PowerShellAuth.Credssp:
					return AuthenticationMechanism.Credssp;
				case PowerShellAuth.Digest:
					return AuthenticationMechanism.Digest;
				case PowerShellAuth.Kerberos:
					return AuthenticationMechanism.Kerberos;
				case PowerShellAuth.Negotiate:
					return AuthenticationMechanism.Negotiate;
				case PowerShellAuth.NegotiateWithImplicitCredential:
					return AuthenticationMechanism.NegotiateWithImplicitCredential;
			}
			return AuthenticationMechanism.Default;
		}

		private void ExecuteScript(Runspace runspace, string script)
		{
			// The report starts with the expanded script, and each result is appended on its own
			// new line.
			StringBuilder sb = new StringBuilder();
			sb.Append(script);
			runspace.Open();
			using (System.Management.Automation.PowerShell psh = System.Management.Automation.PowerShell.Create())
			{
				psh.Runspace = runspace;
				psh.AddScript(script);
				List<object> results = new List<object>();
				foreach (PSObject res in psh.Invoke())
				{
					// Null objects are left out of both the list and the text.
					if (res == null)
						continue;
					sb.AppendLine();
					object value;
					if (!string.IsNullOrEmpty(options.Property))
					{
						// If any object lacks the property, the whole scan fails with the text
						// gathered so far, and earlier values are dropped.
						PSPropertyInfo prop = res.Properties[options.Property];
						if (prop == null)
						{
							OnError(PropertyNotFoundError, sb.ToString());
							return;
						}
						sb.Append(options.Property);
						sb.Append(": ");
						value = prop.Value;
					}
					else
					{
						// Without a property, each value is the object's string form; with one,
						// the raw property value is kept.
						value = res.ToString();
					}
					sb.Append(value);
					results.Add(value);
				}
				// A remote script keeps its own error preference, so errors that did not stop it
				// fail the scan here.
				if (psh.Streams.Error.Count > 0)
				{
					// Only the first error message is reported.
					OnError(FailedToExecuteScriptError, psh.Streams.Error[0].ToString());
					return;
				}
				// For example, a script yielding two objects with no property set gives two
				// strings, and the text is the script followed by two lines.
				OnCompleted(results, sb.ToString());
			}
		}

		#endregion

		#region Константы

		/// <summary>
		/// Codes passed to OnError; exceptions use 0 instead.
		/// </summary>
		private const int FailedToExecuteScriptError = 50004;
		private const int PropertyNotFoundError = 50005;

		#endregion
	}
}
