using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Sysavik.NetViewer.Server.Setup.Pages
{
	public sealed class WebPage : UserControl, IWizardPage, IComponentConnector
	{
		internal Label titleLabel;

		internal Label addressLabel;

		internal Border addressBorder;

		internal TextBox addressTextBox;

		internal Run infoRun;

		internal Hyperlink infoHyperlink;

		internal Run moreInfoRun;

		internal Hyperlink moreInfoHyperlink;

		internal Label bindingLabel;

		internal ComboBox bindingComboBox;

		internal TextBox addressErrorTextBox;

		private bool contentLoaded;

		public event EventHandler StateChanged;

		float IWizardPage.GetStepIndex()
		{
			return 3f;
		}

		void IWizardPage.OnEnter(cv state)
		{
			this.addressTextBox.Text = ((!string.IsNullOrEmpty(state.aec)) ? state.aec : bl.yp(2114978394));
			this.addressTextBox.TextChanged += delegate(object sender, TextChangedEventArgs e)
			{
				this.UpdateValidation();
				if (this.StateChanged != null)
				{
					this.StateChanged(this, EventArgs.Empty);
				}
			};
			WebPage.WebPort defaultPort = new WebPage.WebPort(bl.yp(2114977847));
			List<WebPage.WebPort> list = new List<WebPage.WebPort>();
			list.Add(defaultPort);
			try
			{
				List<string> values = q.jh();
				values.Sort();
				foreach (string value in values)
				{
					if (!bl.yp(2114977847).Equals(value, StringComparison.OrdinalIgnoreCase))
					{
						list.Add(new WebPage.WebPort(value));
					}
				}
			}
			catch (Exception ex)
			{
				cu.adn(this, ex);
			}
			WebPage.WebPort selectedPort = null;
			if (!string.IsNullOrEmpty(state.ady))
			{
				foreach (WebPage.WebPort port in list)
				{
					if (string.Equals(state.ady, port.Value, StringComparison.OrdinalIgnoreCase))
					{
						selectedPort = port;
						break;
					}
				}
			}
			if (selectedPort == null)
			{
				string defaultValue = q.jj();
				foreach (WebPage.WebPort port in list)
				{
					if (string.Equals(defaultValue, port.Value, StringComparison.OrdinalIgnoreCase))
					{
						selectedPort = port;
						break;
					}
				}
			}
			if (selectedPort == null)
			{
				selectedPort = defaultPort;
			}
			this.bindingComboBox.ItemsSource = list;
			this.bindingComboBox.SelectedItem = selectedPort;
			this.UpdateValidation();
			this.Loaded += new RoutedEventHandler(this.Page_Loaded);
		}

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			cu.adu(this.addressTextBox);
		}

		private void UpdateValidation()
		{
			this.addressErrorTextBox.Visibility = (this.IsValid ? Visibility.Collapsed : Visibility.Visible);
			this.addressTextBox.BorderThickness = new Thickness((double)(this.IsValid ? 1 : 0));
			this.addressBorder.BorderThickness = new Thickness((double)(this.IsValid ? 0 : 1));
		}

		void IWizardPage.Save(cv state)
		{
			state.aec = this.addressTextBox.Text.Trim();
			state.ady = ((WebPage.WebPort)this.bindingComboBox.SelectedItem).Value;
		}

		void IWizardPage.Leave()
		{
		}

		private void InfoHyperlink_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (q.je())
				{
					bw.zy(bl.yp(2114977797));
				}
				else
				{
					bw.zy(bl.yp(2114978015));
				}
			}
			catch (Exception ex)
			{
				cu.adn(this, ex);
			}
		}

		public bool IsValid
		{
			get
			{
				Uri uri;
				return Uri.TryCreate(this.addressTextBox.Text.Trim().Replace('+', 'a'), UriKind.Absolute, out uri);
			}
		}

		bool IWizardPage.AutoAdvance()
		{
			return false;
		}

		bool IWizardPage.IsLastPage()
		{
			return false;
		}

		IWizardPage IWizardPage.GetNextPage(cv state)
		{
			return new AdminPage();
		}

		string IWizardPage.GetHelpText()
		{
			if (!q.je())
			{
				return bl.yp(2114978220);
			}
			return bl.yp(2114978203);
		}

		[DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this.contentLoaded)
			{
				return;
			}
			this.contentLoaded = true;
			Uri resourceLocator = new Uri(bl.yp(2114979402), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				this.titleLabel = (Label)target;
				return;
			case 2:
				this.addressLabel = (Label)target;
				return;
			case 3:
				this.addressBorder = (Border)target;
				return;
			case 4:
				this.addressTextBox = (TextBox)target;
				return;
			case 5:
				this.infoRun = (Run)target;
				return;
			case 6:
				this.infoHyperlink = (Hyperlink)target;
				this.infoHyperlink.Click += new RoutedEventHandler(this.InfoHyperlink_Click);
				return;
			case 7:
				this.moreInfoRun = (Run)target;
				return;
			case 8:
				this.moreInfoHyperlink = (Hyperlink)target;
				this.moreInfoHyperlink.Click += new RoutedEventHandler(delegate(object sender, RoutedEventArgs e)
				{
					try
					{
						if (q.je())
						{
							bw.zy(bl.yp(2114978169));
						}
						else
						{
							bw.zy(bl.yp(2114978067));
						}
					}
					catch (Exception ex)
					{
						cu.adn(this, ex);
					}
				});
				return;
			case 9:
				this.bindingLabel = (Label)target;
				return;
			case 10:
				this.bindingComboBox = (ComboBox)target;
				return;
			case 11:
				this.addressErrorTextBox = (TextBox)target;
				return;
			default:
				this.contentLoaded = true;
				return;
			}
		}

		private sealed class WebPort
		{
			public readonly string Value;

			public WebPort(string value)
			{
				this.Value = value;
			}

			public override string ToString()
			{
				return q.jg(this.Value);
			}
		}
	}
}
