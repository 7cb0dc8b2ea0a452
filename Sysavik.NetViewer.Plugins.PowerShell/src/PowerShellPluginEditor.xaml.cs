/*
 * Binds PowerShellOptions to the editor's WPF controls: Init copies the options into the controls
 * and Apply writes the controls back into an options object. The authentication list and the
 * measure list both drive UpdateState, which enables the SSL box only for a remote mode and the
 * property field only when a property is to be read. While Init fills the controls, their handlers
 * stay detached.
 */
using System.Windows.Controls;
using Sysavik.NetViewer.Plugins.API;

namespace Sysavik.NetViewer.Plugins.PowerShell
{
	/// <summary>Редактор</summary>
	public partial class PowerShellPluginEditor : UserControl, IPluginEditor
	{
		#region Окно

		/// <summary>Конструктор</summary>
		public PowerShellPluginEditor()
		{
			this.InitializeComponent();
		}

		#endregion

		#region IPluginEditor

		/// <summary>Инициализовать редактор</summary>
		/// <param name="options">Опции сканера</param>
		public void Init(ScannerOptions options)
		{
			// Detaching first keeps UpdateState from firing while the controls are being filled,
			// and keeps a repeated Init from attaching the handler twice.
			this.edAuthentication.SelectionChanged -= OnSelectionChanged;
			this.edMeasure.SelectionChanged -= OnSelectionChanged;
			PowerShellOptions opt = (PowerShellOptions)options;
			this.edScript.Text = opt.Script;
			this.cbUseSSL.IsChecked = opt.UseSSL;
			// Item order must match PowerShellAuth values, because the index is cast to and from
			// the enum; index 0 is the local mode. A second Init fills the list anew.
			this.edAuthentication.Items.Clear();
			this.edAuthentication.Items.Add("None (Local)");
			this.edAuthentication.Items.Add("Basic");
			this.edAuthentication.Items.Add("Credssp");
			this.edAuthentication.Items.Add("Digest");
			this.edAuthentication.Items.Add("Kerberos");
			this.edAuthentication.Items.Add("Negotiate");
			this.edAuthentication.Items.Add("NegotiateWithImplicitCredential");
			this.edAuthentication.SelectedIndex = (int)opt.Authentication;
			// A non-empty property selects the second measure item; for example, Property "Length"
			// gives index 1 and the text "Length".
			if (!string.IsNullOrEmpty(opt.Property))
			{
				this.edMeasure.SelectedIndex = 1;
				this.edProperty.Text = opt.Property;
			}
			else
			{
				this.edMeasure.SelectedIndex = 0;
				this.edProperty.Text = "";
			}
			// Called directly because the handlers are detached at this point.
			UpdateState();
			this.edAuthentication.SelectionChanged += OnSelectionChanged;
			this.edMeasure.SelectionChanged += OnSelectionChanged;
		}

		/// <summary>Применить параметры</summary>
		/// <param name="options">Опции сканера</param>
		public void Apply(ScannerOptions options)
		{
			PowerShellOptions opt = (PowerShellOptions)options;
			opt.Script = this.edScript.Text;
			// IsChecked is a nullable bool, so an indeterminate state is saved as false.
			opt.UseSSL = this.cbUseSSL.IsChecked == true;
			opt.Authentication = (PowerShellAuth)this.edAuthentication.SelectedIndex;
			// Index 0 stores an empty property, so the scanner reports each whole object; a field
			// that trims to empty has the same effect.
			if (this.edMeasure.SelectedIndex == 0)
				opt.Property = "";
			else
				opt.Property = this.edProperty.Text.Trim();
		}

		#endregion

		#region Обработчики событий

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateState();
		}

		#endregion

		#region Служебные методы

		private void UpdateState()
		{
			// SSL applies only to the remote connection, so the box is disabled for the local item
			// at index 0.
			this.cbUseSSL.IsEnabled = this.edAuthentication.SelectedIndex != 0;
			this.edProperty.IsEnabled = this.edMeasure.SelectedIndex != 0;
			this.lbProperty.IsEnabled = this.edMeasure.SelectedIndex != 0;
		}

		#endregion
	}
}
