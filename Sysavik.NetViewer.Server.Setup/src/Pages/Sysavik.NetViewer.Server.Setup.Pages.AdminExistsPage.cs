using System;
using System.Windows.Controls;
using Sysavik.NetViewer.Server.Setup.Pages;

namespace Sysavik.NetViewer.Server.Setup.Pages
{
	public sealed partial class AdminExistsPage : UserControl, IWizardPage
	{
		public event EventHandler StateChanged;

		
		float IWizardPage.GetStepIndex()
		{
			return 4f;
		}

		
		void IWizardPage.OnEnter(cv state)
		{
		}

		
		void IWizardPage.Save(cv state)
		{
		}

		
		void IWizardPage.Leave()
		{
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
			// A new LicensePage is built on every call, so no licence state carries over between
			// visits.
			return new LicensePage();
		}

		
		string IWizardPage.GetHelpText()
		{
			// Which help text is shown depends only on SetupInfo.IsUpdate(); an update run gets
			// the second resource string, a fresh install the first.
			if (!SetupInfo.IsUpdate())
			{
				return StringResources.Get(-1033297036);
			}
			return StringResources.Get(-1033296974);
		}
	}
}
