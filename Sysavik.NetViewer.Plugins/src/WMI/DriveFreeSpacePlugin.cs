/*
 * Connects the free-space options, scanner and editors. CreateScanner casts the options it
 * receives to the free-space type, so those options must come from LoadOptions. Scanning requires
 * a login.
 */
using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.WMI
{
	public class DriveFreeSpacePlugin : Plugin
	{
		public override string Name
		{
			get
			{
				return "DriveFreeSpace";
			}
		}

		public override ScannerOptions LoadOptions(IOptionsLoader loader)
		{
			return new DriveFreeSpaceOptions(loader);
		}

		public override Scanner CreateScanner(string address, Login login, ScannerOptions options, ScanCompletedCallback callback, object userObject)
		{
			return new DriveFreeSpaceScanner(address, login, (DriveFreeSpaceOptions)options, callback, userObject);
		}

		public override IEnumerable<IPluginEditor> GetEditors()
		{
			// The drive editor is listed before the general editor.
			yield return new DriveFreeSpacePluginEditor();
			yield return new GeneralPluginEditor();
		}
		
		public override bool IsLoginRequired
		{
			get
			{
				return true;
			}
		}
	}
}
