/*
 * Copies a service name between a ServiceOptions object and a text box: Init fills the box, and
 * Apply writes the edited text back.
 */
using System.Windows;
using System.Windows.Controls;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.Service
{
	public partial class ServicePluginEditor : UserControl, IPluginEditor
	{
		public ServicePluginEditor()
		{
			InitializeComponent();
		}

		public void Init(ScannerOptions options)
		{
			// The cast throws InvalidCastException unless options is a ServiceOptions.
			var o = (ServiceOptions)options;
			edServiceName.Text = o.ServiceName;
		}

		public void Apply(ScannerOptions options)
		{
			var o = (ServiceOptions)options;
			o.ServiceName = edServiceName.Text;
		}
	}
}
