using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using Microsoft.Win32;

namespace Sysavik.NetViewer.Server.Setup.Pages
{
	public sealed class LicensePage : UserControl, IWizardPage, IComponentConnector
	{
		internal Label titleLabel;

		internal Label noLicenseLabel;

		internal Label registeredLabel;

		internal Label registeredHomeLabel;

		internal Label noLicenseDetailsLabel;

		internal Label limitedLabel;

		internal Label unlimitedLabel;

		internal Label noLicenseHintLabel;

		internal Border warningBorder;

		internal Label warningPaidLabel;

		internal Label warningFreeLabel;

		internal Label warningLabel;

		internal Label warningDetailsLabel;

		internal Label warningPaidHintLabel;

		internal Label warningFreeHintLabel;

		internal Grid licenseGrid;

		internal Label ownerLabel;

		internal TextBox ownerTextBox;

		internal Label keyLabel;

		internal TextBox keyTextBox;

		internal Label detailsLabel;

		internal TextBox detailsTextBox;

		internal Label licensePaidLabel;

		internal Label licenseFreeLabel;

		internal TextBlock validityTextBlock;

		internal Run validUntilRun;

		internal Run daysLeftRun;

		internal Button registerButton;

		internal Button changeLicenseButton;

		private bool contentLoaded;

		public event EventHandler StateChanged;

		float IWizardPage.GetStepIndex()
		{
			return 5f;
		}

		void IWizardPage.OnEnter(cv state)
		{
			try
			{
				ar.qm(ag.pn);
			}
			catch (Exception ex)
			{
				cu.ado(Window.GetWindow(this), ex.Message, ex.InnerException);
			}
			this.UpdateLicenseInfo();
		}

		void IWizardPage.Save(cv state)
		{
		}

		void IWizardPage.Leave()
		{
		}

		private void SetVisible(UIElement element, bool visible)
		{
			element.Visibility = ((!visible) ? Visibility.Collapsed : Visibility.Visible);
		}

		private void UpdateLicenseInfo()
		{
			bi license = ar.ql;
			bk edition = license.xe;
			this.SetVisible(this.noLicenseLabel, !license.xv());
			this.SetVisible(this.registeredLabel, license.xu() && edition != bk.Home);
			this.SetVisible(this.registeredHomeLabel, license.xu() && edition == bk.Home);
			this.SetVisible(this.noLicenseDetailsLabel, !license.xv());
			this.SetVisible(this.unlimitedLabel, license.xu() && license.xd == 0);
			this.SetVisible(this.limitedLabel, license.xu() && license.xd != 0);
			this.SetVisible(this.noLicenseHintLabel, !license.xv());
			this.SetVisible(this.warningBorder, license.xx());
			this.SetVisible(this.warningPaidLabel, license.xx() && (edition == bk.Standard || edition == bk.Home));
			this.SetVisible(this.warningFreeLabel, license.xx() && (edition != bk.Standard && edition != bk.Home));
			this.SetVisible(this.warningLabel, license.xx());
			this.SetVisible(this.warningDetailsLabel, license.xx());
			this.SetVisible(this.warningPaidHintLabel, license.xx() && (edition == bk.Standard || edition == bk.Home));
			this.SetVisible(this.warningFreeHintLabel, license.xx() && (edition != bk.Standard && edition != bk.Home));
			this.SetVisible(this.ownerLabel, license.xv());
			this.SetVisible(this.ownerTextBox, license.xv());
			this.ownerTextBox.Text = license.xb;
			this.SetVisible(this.keyLabel, license.xv());
			this.SetVisible(this.keyTextBox, license.xv());
			this.keyTextBox.Text = license.xr();
			this.SetVisible(this.licensePaidLabel, license.xv() && (edition == bk.Standard || edition == bk.Home));
			this.SetVisible(this.licenseFreeLabel, license.xv() && (edition != bk.Standard && edition != bk.Home));
			this.SetVisible(this.validityTextBlock, license.xv());
			this.SetVisible(this.detailsLabel, license.xv());
			this.SetVisible(this.detailsTextBox, license.xv());
			if (license.xv())
			{
				bool num = q.je();
				string text = (num ? bl.yp(2114978681) : bl.yp(2114978668)) + bh.wr(license.xg, num ? bl.yp(2114978639) : bl.yp(2114978630));
				text += (num ? bl.yp(2115019364) : bl.yp(2114978648));
				this.validUntilRun.Text = text;
				int num2 = (int)(license.xg - DateTime.Today).TotalDays;
				string text2 = this.FormatDays(num2);
				text2 = text2[0].ToString().ToUpper() + bh.vc(text2, 1);
				this.daysLeftRun.Text = text2;
				this.detailsTextBox.Text = license.xs();
			}
			this.SetVisible(this.registerButton, !license.xv());
			this.SetVisible(this.changeLicenseButton, license.xv());
		}

		private string FormatDays(int days)
		{
			bool flag = days < 0;
			if (flag)
			{
				days = -days;
			}
			string text = q.jv(days);
			if (!q.je())
			{
				return (flag ? bl.yp(2114978808) : string.Empty) + text + (flag ? bl.yp(2114978771) : bl.yp(2114978759));
			}
			int num = days % 10;
			int num2 = days % 100;
			if (num == 1 && (num2 < 10 || num2 > 20))
			{
				return (flag ? bl.yp(2114978617) : bl.yp(2114978594)) + text + (flag ? bl.yp(2114978572) : string.Empty);
			}
			return (flag ? bl.yp(2114978617) : bl.yp(2114978591)) + text + (flag ? bl.yp(2114978572) : string.Empty);
		}

		private void RegisterButton_Click(object sender, RoutedEventArgs e)
		{
			Window window = Window.GetWindow(this);
			string pin;
			if (RegistrationWindow.avi(window, out pin))
			{
				try
				{
					ar.qo(pin);
					if (ar.ql.xu())
					{
						cu.adq(this, q.ix);
					}
				}
				catch (Exception ex)
				{
					cu.adm(window, ex);
				}
				this.UpdateLicenseInfo();
			}
		}

		bool IWizardPage.IsValid
		{
			get
			{
				return true;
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
			try
			{
				if (ar.ql.xu())
				{
					ar.ql.xo(Microsoft.Win32.Registry.LocalMachine);
				}
			}
			catch (Exception ex)
			{
				aw.rn(ex);
				cu.adn(this, ex);
			}
			return new FinishPage();
		}

		string IWizardPage.GetHelpText()
		{
			if (!q.je())
			{
				return bl.yp(2114978782);
			}
			return bl.yp(2114978702);
		}

		[DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this.contentLoaded)
			{
				return;
			}
			this.contentLoaded = true;
			Uri resourceLocator = new Uri(bl.yp(2114977914), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				this.titleLabel = (Label)target;
				return;
			case 2:
				this.noLicenseLabel = (Label)target;
				return;
			case 3:
				this.registeredLabel = (Label)target;
				return;
			case 4:
				this.registeredHomeLabel = (Label)target;
				return;
			case 5:
				this.noLicenseDetailsLabel = (Label)target;
				return;
			case 6:
				this.limitedLabel = (Label)target;
				return;
			case 7:
				this.unlimitedLabel = (Label)target;
				return;
			case 8:
				this.noLicenseHintLabel = (Label)target;
				return;
			case 9:
				this.warningBorder = (Border)target;
				return;
			case 10:
				this.warningPaidLabel = (Label)target;
				return;
			case 11:
				this.warningFreeLabel = (Label)target;
				return;
			case 12:
				this.warningLabel = (Label)target;
				return;
			case 13:
				this.warningDetailsLabel = (Label)target;
				return;
			case 14:
				this.warningPaidHintLabel = (Label)target;
				return;
			case 15:
				this.warningFreeHintLabel = (Label)target;
				return;
			case 16:
				this.licenseGrid = (Grid)target;
				return;
			case 17:
				this.ownerLabel = (Label)target;
				return;
			case 18:
				this.ownerTextBox = (TextBox)target;
				return;
			case 19:
				this.keyLabel = (Label)target;
				return;
			case 20:
				this.keyTextBox = (TextBox)target;
				return;
			case 21:
				this.detailsLabel = (Label)target;
				return;
			case 22:
				this.detailsTextBox = (TextBox)target;
				return;
			case 23:
				this.licensePaidLabel = (Label)target;
				return;
			case 24:
				this.licenseFreeLabel = (Label)target;
				return;
			case 25:
				this.validityTextBlock = (TextBlock)target;
				return;
			case 26:
				this.validUntilRun = (Run)target;
				return;
			case 27:
				this.daysLeftRun = (Run)target;
				return;
			case 28:
				this.registerButton = (Button)target;
				this.registerButton.Click += new RoutedEventHandler(this.RegisterButton_Click);
				return;
			case 29:
				this.changeLicenseButton = (Button)target;
				this.changeLicenseButton.Click += new RoutedEventHandler(this.RegisterButton_Click);
				return;
			default:
				this.contentLoaded = true;
				return;
			}
		}
	}
}
