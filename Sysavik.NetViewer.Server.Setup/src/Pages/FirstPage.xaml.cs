/*
 * Shows the opening wizard page, where the user picks express or advanced setup, along with
 * machine, user, version and database details. The page becomes proceedable as soon as either
 * radio button is checked, and its Checked handler reports that change. Express fills the settings
 * with default folders, SQLite and an application administrator taken from the page's text boxes,
 * then jumps straight to FinishPage. Advanced goes on to DataDirPage and only makes sure a data
 * folder is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sysavik.NetViewer.Data;

namespace Sysavik.NetViewer.Server.Setup.Pages {
    /// <summary>
    /// Interaction logic for FirstPage.xaml
    /// </summary>
    public sealed partial class FirstPage : INextUserControl {

        /// <summary>
        /// The default folders; the setup expands their environment variables.
        /// </summary>
        private const string DefaultDataDir = @"%ProgramData%\Sysavik\NetViewer";
        /// <summary>
        /// Both paths keep their variables: FinishPage expands DataDir through IOEx, and StartStart
        /// replaces a leading "%ProgramFiles%\" in ProgramDir.
        /// </summary>
        private const string DefaultProgramDir = @"%ProgramFiles%\Sysavik\NetViewer";

        public event EventHandler ProceedableChanged;

        /// <summary>
        /// Gives 0 when neither mode is chosen yet.
        /// </summary>
        float INextUserControl.InitialAnimationTime {
            get {
                if (this.radioExpress.IsChecked == true) return 5.5f;
                if (this.radioAvanced.IsChecked == true) return 0.5f;
                return 0f;
            }
        }

        /// <summary>
        /// False until one of the two radio buttons is checked.
        /// </summary>
        bool INextUserControl.Proceedable {
            get { return this.radioExpress.IsChecked == true || this.radioAvanced.IsChecked == true; }
        }

        bool INextUserControl.NextButtonVisible {
            get { return false; }
        }

        bool INextUserControl.CancelButtonVisible {
            get { return false; }
        }

        string INextUserControl.Title {
            get {
                if (!WindowsUser.IsAdministrator()) {
                    return "";
                }
                return "";
            }
        }

        /// <summary>
        /// Express skips the folder and database pages and goes straight to installation; any other
        /// choice goes on to DataDirPage.
        /// </summary>
        INextUserControl INextUserControl.OnPrepareToProceed(SetupSettings settings) {
            if (this.radioExpress.IsChecked == true) {
                return new FinishPage();
            }
            return new DataDirPage();
        }

        void INextUserControl.OnShowed(SetupSettings settings) {
            // Only Checked is handled, which is enough to report the change from no choice to a
            // choice.
            this.radioAvanced.Checked += this.RadioCheckedChanged;
            this.radioExpress.Checked += this.RadioCheckedChanged;

            this.textBlockComputerName.Text = SetupSettings.GetCurrentComputerName();
            this.textBlockFileVersion1.Text = Strings.LabelFileVersionPrefix + SetupSettings.EditionVersion;
            this.textBlockMachineName.Text = Environment.MachineName;
            string UserName = WindowsUser.GetCurrentUserName();
            this.textBlockUserName.Text = WindowsUser.GetDisplayName(UserName);

            // The same default text fills both boxes; in express mode the first becomes the
            // administrator's user name and the second its password.
            this.instanceName1.Text = Settings.AppSettings.DefaultInstanceNameText;
            this.instanceName2.Text = Settings.AppSettings.DefaultInstanceNameText;
            try {
                // Only the SQLite client is initialized here, to fill in the database description;
                // any exception is swallowed.
                Data.Storage.InitializeClient(Data.DatabaseType.SQLite);
                this.databaseInfo1.Text = Data.Storage.BasicDataSet.BasicInfoText;
            } catch { /* Without the client the database description stays empty. */ }
        }

        void INextUserControl.OnLeaving(SetupSettings settings) {
            if (this.radioExpress.IsChecked == true) {
                // Express takes the default folders and the administrator account shown on this
                // page, with SQLite and application authentication.
                settings.DataDir = DefaultDataDir;
                settings.CurrentDatabase.DatabaseType = DatabaseType.SQLite;
                settings.CurrentDatabase.SQLiteFilePath = settings.GetSQLiteFilePath();
                settings.ProgramDir = DefaultProgramDir;
                settings.ServiceUser = WindowsUser.GetCurrentUserName();
                settings.AuthenticationMode = AuthenticationMode.Application;
                // A new AdministratorInfo is created on each express leave, so any earlier
                // administrator values are replaced; an empty second box gives an empty password,
                // which FinishPage stores as an empty hash.
                settings.Administrator = new AdministratorInfo();
                settings.Administrator.UserName = this.instanceName1.Text;
                settings.Administrator.Password = this.instanceName2.Text;
                return;
            }
            // Advanced mode keeps a data folder set earlier and falls back to the default only
            // when none is set.
            if (string.IsNullOrEmpty(settings.DataDir)) {
                settings.DataDir = DefaultDataDir;
            }
        }

        void INextUserControl.OnCancelExecuted() { }

        /// <summary>
        /// Shared by both radio buttons; the wizard reads Proceedable again when the event is
        /// raised.
        /// </summary>
        private void RadioCheckedChanged(object sender, RoutedEventArgs e) {
            if (this.ProceedableChanged != null) {
                this.ProceedableChanged(this, EventArgs.Empty);
            }
        }
    }
}
