/*
 * Runs an install or uninstall wizard by hosting one IWizardPage control at a time inside
 * pagePanel, with all pages reading and writing a single shared cv state object. Initialize picks
 * the mode and the first page, so it must be called after construction and before any button is
 * clicked, since every handler reads currentPage. Moving forward saves the current page into
 * state, refuses to leave an invalid page, pushes it onto history and enters the next page. Back
 * pops history, and UpdateButtons recomputes the buttons and the step marker after every move and
 * may chain further forward moves.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Sysavik.NetViewer.Server.Setup.Pages;
namespace Sysavik.NetViewer.Server.Setup
{
	public sealed class WizardWindow : Window, IComponentConnector
	{
		private IWizardPage currentPage;

		private WizardWindow.WizardCommand command;

		internal DockPanel pagePanel;

		internal Label titleLabel;

		internal StepsControl stepsControl;

		internal TextBlock statusTextBlock;

		internal Button backButton;

		internal Button nextButton;

		internal Button finishButton;

		private bool contentLoaded;

		private readonly cv state = new cv();

		private readonly List<IWizardPage> history = new List<IWizardPage>();

		public WizardWindow()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The mode depends on whether state.aeg() can be loaded: a missing file or directory means
		/// nothing is installed, and any other exception still counts as installed, which selects
		/// uninstall.
		/// </summary>
		public void Initialize(string inputDir)
		{
			bool installed;
			this.state.adx = inputDir;
			try
			{
				this.state.aep(this.state.aeg());
				installed = true;
			}
			catch (FileNotFoundException)
			{
				installed = false;
			}
			catch (DirectoryNotFoundException)
			{
				installed = false;
			}
			catch (Exception)
			{
				installed = true;
			}
			this.command = (installed ? WizardWindow.WizardCommand.Uninstall : WizardWindow.WizardCommand.Install);
			// The hb step is added only in install mode, so uninstall lists one step fewer;
			// UpdateButtons shifts page step indexes down by one to match.
			if (this.command == WizardWindow.WizardCommand.Install)
			{
				this.stepsControl.avu(o.hb);
			}
			this.stepsControl.avu(o.hc);
			this.stepsControl.avu(o.hd);
			this.stepsControl.avu(o.he);
			this.stepsControl.avu(o.hf);
			this.stepsControl.avu(o.hg);
			this.stepsControl.avu(o.hh);
			au.qy(this);
			if (this.command == WizardWindow.WizardCommand.Install)
			{
				this.Title = (string)this.titleLabel.Content;
			}
			else
			{
				this.titleLabel.Content = this.Title;
			}
			if (this.command == WizardWindow.WizardCommand.Uninstall)
			{
				this.Navigate(new DataDirPage());
				return;
			}
			this.Navigate(new FirstPage());
		}

		private void NextButton_Click(object sender, RoutedEventArgs e)
		{
			this.Navigate(this.currentPage.GetNextPage(this.state));
		}

		private void Navigate(IWizardPage page)
		{
			// Save runs before the validity check so state keeps the page's latest input even when
			// navigation is refused; in that case the requested page object is discarded and the
			// current page stays shown.
			if (this.currentPage != null)
			{
				this.currentPage.Save(this.state);
				if (!this.currentPage.IsValid)
				{
					this.UpdateButtons();
					return;
				}
				// Pages kept in history are unsubscribed so a hidden page cannot trigger
				// UpdateButtons.
				this.currentPage.StateChanged -= new EventHandler(this.Page_StateChanged);
				this.history.Add(this.currentPage);
				this.pagePanel.Children.Remove((UIElement)this.currentPage);
			}
			this.currentPage = page;
			au.qz((UserControl)this.currentPage);
			this.currentPage.OnEnter(this.state);
			this.pagePanel.Children.Add((UIElement)this.currentPage);
			// Subscribing only after OnEnter means changes raised while the page fills itself are
			// not forwarded; the UpdateButtons call below covers that state instead.
			this.currentPage.StateChanged += new EventHandler(this.Page_StateChanged);
			this.UpdateButtons();
		}

		private void Page_StateChanged(object sender, EventArgs e)
		{
			this.UpdateButtons();
		}

		private void UpdateButtons()
		{
			this.backButton.Visibility = ((this.history.Count > 0) ? Visibility.Visible : Visibility.Collapsed);
			this.nextButton.Visibility = (this.currentPage.IsLastPage() ? Visibility.Collapsed : Visibility.Visible);
			this.finishButton.Visibility = (this.currentPage.IsLastPage() ? Visibility.Visible : Visibility.Collapsed);
			this.nextButton.IsEnabled = this.currentPage.IsValid;
			this.finishButton.IsEnabled = this.currentPage.IsValid;
			// This re-enters Navigate, which calls UpdateButtons again, so consecutive
			// auto-advancing pages are skipped in one chain; the step marker below is then
			// computed from whatever page ended up current.
			if (this.currentPage.IsValid && this.currentPage.AutoAdvance())
			{
				this.Navigate(this.currentPage.GetNextPage(this.state));
			}
			float stepIndex = this.currentPage.GetStepIndex();
			// For example, LicensePage reports 5 and is shown as step 4 in uninstall mode;
			// FirstPage is never shifted.
			if (this.command == WizardWindow.WizardCommand.Uninstall)
			{
				if (!(this.currentPage is FirstPage))
				{
					stepIndex -= 1f;
				}
			}
			this.stepsControl.avw(stepIndex);
		}

		/// <summary>
		/// Requires a non-empty history, which holds because backButton is visible only then; the
		/// restored page gets no OnEnter, so its controls keep their earlier values, and the
		/// abandoned page is not saved.
		/// </summary>
		private void BackButton_Click(object sender, RoutedEventArgs e)
		{
			this.currentPage.StateChanged -= new EventHandler(this.Page_StateChanged);
			this.pagePanel.Children.Remove((UIElement)this.currentPage);
			this.currentPage.Leave();
			this.currentPage = this.history[this.history.Count - 1];
			this.history.RemoveAt(this.history.Count - 1);
			this.pagePanel.Children.Add((UIElement)this.currentPage);
			this.currentPage.StateChanged += new EventHandler(this.Page_StateChanged);
			this.UpdateButtons();
		}

		private void FinishButton_Click(object sender, RoutedEventArgs e)
		{
			// IsValid is not rechecked here; UpdateButtons enables finishButton only while the
			// current page is valid.
			this.currentPage.Save(this.state);
			this.Close();
		}

		[DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this.contentLoaded)
			{
				return;
			}
			this.contentLoaded = true;
			Uri resourceLocator = new Uri(bl.yp(2114983876), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				this.pagePanel = (DockPanel)target;
				return;
			case 2:
				this.titleLabel = (Label)target;
				return;
			case 3:
				this.stepsControl = (StepsControl)target;
				return;
			// The help button is not stored in a field; it always shows the help text of whichever
			// page is current when clicked.
			case 4:
				((Button)target).Click += new RoutedEventHandler(delegate(object sender, RoutedEventArgs e)
				{
					cu.adw(this, this.currentPage.GetHelpText());
				});
				return;
			case 5:
				this.statusTextBlock = (TextBlock)target;
				return;
			case 6:
				this.backButton = (Button)target;
				this.backButton.Click += new RoutedEventHandler(this.BackButton_Click);
				return;
			case 7:
				this.nextButton = (Button)target;
				this.nextButton.Click += new RoutedEventHandler(this.NextButton_Click);
				return;
			case 8:
				this.finishButton = (Button)target;
				this.finishButton.Click += new RoutedEventHandler(this.FinishButton_Click);
				return;
			default:
				this.contentLoaded = true;
				return;
			}
		}

		private enum WizardCommand
		{
			Install,
			Uninstall
		}
	}
}
