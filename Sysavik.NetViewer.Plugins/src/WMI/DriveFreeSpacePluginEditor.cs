/*
 * A user control that turns the drive filter on or off and edits it. Init copies the saved options
 * into the controls, and Apply writes the controls back into the options.
 */
using System;
using System.Windows.Forms;

using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.DriveFreeSpace;

namespace Sysavik.NetViewer.Plugins.WMI
{
	public partial class DriveFreeSpacePluginEditor : UserControl, IPluginEditor
	{
		public DriveFreeSpacePluginEditor()
		{
			InitializeComponent();
		}
		
		public void Init(ScannerOptions options)
		{
			DriveFreeSpaceOptions dfsOptions = (DriveFreeSpaceOptions)options;
			
			cbDrives.Checked = !string.IsNullOrEmpty(dfsOptions.Drives);
			// With an empty filter the text box keeps its designer text, so ticking the box offers
			// that default list.
			if (!string.IsNullOrEmpty(dfsOptions.Drives))
			{
				edDrives.Text = dfsOptions.Drives;
			}
			
			UpdateState();
		}

		public void Apply(ScannerOptions options)
		{
			DriveFreeSpaceOptions dfsOptions = (DriveFreeSpaceOptions)options;
			
			if (cbDrives.Checked)
			{
				dfsOptions.Drives = edDrives.Text;
			}
			else
			{
				// An empty string means no filter, and the scanner then queries all local-disk
				// volumes.
				dfsOptions.Drives = "";
			}
		}
		
		private void UpdateState()
		{
			edDrives.Enabled = cbDrives.Checked;			
		}

		void cbDrives_CheckedChanged(object sender, EventArgs e)
		{
			UpdateState();
			
			// Focus moves only when the box has just been ticked, because unticking disables the
			// text box.
			if (edDrives.Visible && edDrives.Enabled)
			{
				edDrives.Focus();
			}
		}
	}
}
