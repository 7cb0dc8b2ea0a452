using System;
using System.Windows.Controls;
using Sysavik.NetViewer.Server.Setup.Pages;

namespace Sysavik.NetViewer.Server.Setup.Pages
{
	public sealed partial class AdminExistsPage : UserControl, IWizardPage
	{
		public event EventHandler StateChanged;

		
		float IWizardPage.GetProgress()
		{
			return 4f;
		}

		
		void IWizardPage.OnEnter(WizardContext context)
		{
		}

		
		void IWizardPage.OnLeave(WizardContext context)
		{
		}

		
		void IWizardPage.OnCancel()
		{
		}

		
		bool IWizardPage.CanGoNext()
		{
			return true;
		}

		
		bool IWizardPage.CanGoBack()
		{
			// Back is always disabled, so this page acts as the entry point of its branch.
			return false;
		}

		
		bool IWizardPage.CanFinish()
		{
			return false;
		}

		
		IWizardPage IWizardPage.GetNextPage(WizardContext context)
		{
			// A new LicensePage is built on every call, so no licence state carries over between
			// visits.
			return new LicensePage();
		}

		
		string IWizardPage.GetTitle()
		{
			// Which title is shown depends only on SetupInfo.IsUpdate(); an update run gets the
			// second resource string, a fresh install the first.
			if (!SetupInfo.IsUpdate())
			{
				return StringResources.Get(-1033297036);
			}
			return StringResources.Get(-1033296974);
		}
	}
}
