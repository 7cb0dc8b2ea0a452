/*
 * Runs the installation on a background worker as soon as the page is shown, and reports each step
 * as a colored paragraph in the information document. OnShowed wires up the check box and the
 * worker, then starts the worker with the setup settings. worker_DoWork creates the folders, opens
 * the database, records the authentication mode and account, then stops, installs and starts the
 * service and checks its event file. Progress goes through DirReport to worker_ProgressChanged,
 * and worker_RunWorkerCompleted shows any error, adds a link to the event file and marks the page
 * proceedable on success. When the page is left, the application is launched if the check box is
 * ticked, a choice kept in a static field.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Sysavik.NetViewer.Server.Setup.Pages {
    /// <summary>
    /// Interaction logic for FinishPage.xaml
    /// </summary>
    public sealed partial class FinishPage : INextUserControl {

        /// <summary>
        /// Its handlers are attached in OnShowed. OnCancelExecuted only requests cancellation, and
        /// DoWork checks for it between steps, so a step that has already begun runs to its end.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker();

        /// <summary>
        ///     En réussite.
        /// </summary>
        private bool succeed;

        /// <summary>
        ///     Indique si le lien vers le fichier des événements doit être affiché.
        /// </summary>
        private bool log;

        /// <summary>
        ///     Le nom du fichier des événements.
        /// </summary>
        private string logFileName;

        public FinishPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Static, so the check box choice carries over to any later FinishPage in the same
        /// process. It starts true, so the box is ticked by default.
        /// </summary>
        private static bool s_launchApplication = true;

        /// <summary>
        /// Raised only from worker_RunWorkerCompleted, after a run with no error has set succeed.
        /// </summary>
        public event EventHandler ProceedableChanged;

        float INextUserControl.InitialAnimationTime {
            get { return (succeed ? 6.5f : 6.0f); }
        }

        private void OnProceedableChanged() { }

        #region Règles de l’assistant

        /// <summary>
        /// Stays false until the worker finishes without error or cancellation.
        /// </summary>
        bool INextUserControl.Proceedable {
            get { return this.succeed; }
        }

        bool INextUserControl.NextButtonVisible {
            get { return false; }
        }

        bool INextUserControl.CancelButtonVisible {
            get { return true; }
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
        /// This page has no next page, so the wizard must not ask it for one; doing so throws.
        /// </summary>
        INextUserControl INextUserControl.OnPrepareToProceed(SetupSettings settings) {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Expects one call per instance: a second call would attach the handlers again, and
        /// RunWorkerAsync throws InvalidOperationException while the worker is still busy.
        /// </summary>
        void INextUserControl.OnShowed(SetupSettings settings) {
            // Stored unexpanded; the hyperlink's click handler expands its environment variables
            // when the user clicks it.
            this.logFileName = settings.GetLogFilePath();

            // The saved choice is applied before the handlers are attached, so setting the initial
            // value does not run chk_startService_Checked.
            this.chk_startService.IsChecked = s_launchApplication;
            this.chk_startService.Checked += this.chk_startService_Checked;
            this.chk_startService.Unchecked += this.chk_startService_Checked;

            // Applique les polices définies à la page d’informations.
            this.InformationFlowDocument.FontFamily = this.FontFamily;
            this.InformationFlowDocument.FontStyle = this.FontStyle;
            this.InformationFlowDocument.FontSize = this.FontSize;

            // Prépare le ‘BackgroundWorker’.
            this.worker.WorkerReportsProgress = true;
            // Both flags are required: ReportProgress and CancelAsync throw
            // InvalidOperationException when their flag is off.
            this.worker.WorkerSupportsCancellation = true;
            this.worker.DoWork += this.worker_DoWork;
            // ProgressChanged and RunWorkerCompleted are raised through the UI thread's
            // synchronization context, so their handlers may change the FlowDocument directly.
            this.worker.ProgressChanged += this.worker_ProgressChanged;
            this.worker.RunWorkerCompleted += this.worker_RunWorkerCompleted;

            // Lance le traitement.
            this.worker.RunWorkerAsync(settings);
        }

        /// <summary>
        /// Handles both Checked and Unchecked; comparing with true turns an indeterminate (null)
        /// state into false.
        /// </summary>
        private void chk_startService_Checked(object sender, RoutedEventArgs e) {
            s_launchApplication = this.chk_startService.IsChecked == true;
        }

        /// <summary>
        /// Failures to start are shown in an error box and not rethrown, so leaving the page is
        /// never interrupted by them.
        /// </summary>
        void INextUserControl.OnLeaving(SetupSettings settings) {
            if (s_launchApplication) {
                string programDir = settings.ProgramDir.Replace("", "").Replace("", "");
                string arguments = "" + programDir + "";
                // The user name is added only in application mode with a non-null Administrator;
                // otherwise the arguments carry only the program folder.
                if (settings.AuthenticationMode == AuthenticationMode.Application) {
                    if (settings.Administrator != null) {
                        arguments = arguments + "" + settings.Administrator.UserName + "";
                    }
                }
                try {
                    ExplorerController.Start(IOEx.ReplaceEnvironmentVariable(""), arguments);
                } catch (Exception ex) {
                    string message = string.Format(Strings.ExceptionStartApplication, "");
                    WindowsMessageBox.ShowError(this, message, ex);
                }
            }
        }

        /// <summary>
        /// Once cancelled, RunWorkerCompleted returns at once, so no error or link is shown and
        /// succeed stays false.
        /// </summary>
        void INextUserControl.OnCancelExecuted() {
            this.worker.CancelAsync();
        }
        #endregion // Règles de l’assistant

        #region Installation

        /// <summary>
        ///     Gère le traitement de l’installation.
        /// </summary>
        /// <param name="sender">...</param>
        /// <param name="e">...</param>
        private void worker_DoWork(object sender, DoWorkEventArgs e) {
            // Each step is followed by a check like this one, so a cancel takes effect between
            // steps, never inside one.
            if (this.worker.CancellationPending) { e.Cancel = true; return; }

            // Préparation.
            SetupSettings settings = (SetupSettings)e.Argument;
            // An empty color key gives a plain line with no bottom margin, and the green result
            // that follows adds a 4-unit gap, so each status and result pair reads as one group.
            this.DirReport(Strings.InitializationStatus, string.Empty);
            System.Threading.Thread.Sleep(500);
            // An exception from any step ends DoWork; BackgroundWorker passes it to
            // RunWorkerCompleted as e.Error, where it is logged and shown in red.
            this.InitializeSetup(settings);
            this.DirReport(Strings.InitializationSucceeded, Setup.HTML_GREEN);

            if (this.worker.CancellationPending) { e.Cancel = true; return; }

            // Installation des fichiers.
            this.DirReport(Strings.InstallFilesStatus, string.Empty);
            System.Threading.Thread.Sleep(500);
            // For SQLite, the file's parent folder is created before any connection opens;
            // CreateDirectory does nothing if the folder already exists.
            Data.BasicDataSet dataset = settings.CurrentDatabase.GetBasicDataSet(settings.DataDir);
            if(dataset.DatabaseType == DatabaseType.SQLite)
                Directory.CreateDirectory(Path.GetDirectoryName(dataset.SQLiteFilePath));

            Data.Storage storage = new Data.Storage();
            storage.SetBasicDataSet(dataset);
            // The connection is disposed at the end of this block, even on an early cancel return,
            // before the service steps begin.
            using (Data.Connection con = storage.CreateConnection()) {
                this.DirReport(Strings.InstallFilesSucceeded, Setup.HTML_GREEN);

                if (this.worker.CancellationPending) { e.Cancel = true; return; }

                // Ajout du compte administrateur, si nécessaire.
                if (settings.Administrator != null) {
                    this.DirReport(Strings.InstallSerialNumberStatus, string.Empty);
                    System.Threading.Thread.Sleep(500);
                    this.InstallAdministrator(con, settings);
                    this.DirReport(Strings.InstallSerialNumberSucceeded, Setup.HTML_GREEN);
                    if (this.worker.CancellationPending) { e.Cancel = true; return; }
                }
            }

            // Arrête le service, s’il est démarré.
            if (!ServiceController.IsStopped) {
                this.DirReport(Strings.StopServiceStatus, string.Empty);
                System.Threading.Thread.Sleep(500);
                // Reached only when the service is not stopped; otherwise this step and both of
                // its messages are skipped.
                ServiceController.StopService(settings.DataDir);
                this.DirReport(Strings.StopServiceSucceeded, Setup.HTML_GREEN);
                if (this.worker.CancellationPending) { e.Cancel = true; return; }
            }

            // Installe puis démarre le service.
            string MsgString = ServiceController.IsInstalled ? Strings.SetIPStatusUpdate : Strings.SetIPStatusInstall;
            // The message is picked from IsInstalled before InstallService runs, so it tells an
            // update apart from a first install.
            this.DirReport(MsgString, string.Empty);
            System.Threading.Thread.Sleep(500);
            ServiceController.InstallService();
            ServiceController.SetDataDir(settings.DataDir);
            this.StartStart(settings.ProgramDir);
            // The old event file is deleted before the service starts, so LogContainsError reads
            // only entries written by this start.
            this.DeleteLogFile(settings.GetLogFilePath());
            bool startSucceeded = ServiceController.StartService();
            // Set once the start has been tried, so the event-file link appears even if the checks
            // below throw. If an earlier step threw, it stays false and no link is shown.
            this.log = true;

            // The event file is checked before the start result, so an error entry gives the
            // data-folder message even when StartService returned true. If the file is missing,
            // ReadAllText throws and that exception becomes e.Error.
            if (this.LogContainsError(settings.GetLogFilePath())) throw new ApplicationException(Strings.ExceptionDataDirNotPermitted);
            if (!startSucceeded) throw new ApplicationException(Strings.ExceptionProcessNotStartedWithMessage);
            this.DirReport(Strings.SetIpSucceeded, Setup.HTML_GREEN);
        }

        /// <summary>
        ///     Reporte un message.
        /// </summary>
        /// <param name="message">Le message.</param>
        /// <param name="colorResourceKey">La clé de la couleur du message.</param>
        private void DirReport(string message, string colorResourceKey) {
            // The percentage is always 0; only the ProgressInfo in UserState is used by
            // worker_ProgressChanged.
            this.worker.ReportProgress(0, new ProgressInfo(message, colorResourceKey));
        }

        /// <summary>
        ///     Création de toute la structure de fichiers.
        /// </summary>
        /// <param name="setup">Paramètres.</param>
        private void InitializeSetup(SetupSettings setup) {
            // La racine d’installation.
            IOEx.EnsureDirectory(IOEx.ReplaceEnvironmentVariable(setup.DataDir));

            // Les dossiers d’installation.
            Directory.CreateDirectory(Path.GetDirectoryName(setup.GetInstallDir()));
            // The install folder's parent is created first, then the install path is handed to
            // EnsureNotExist.
            setup.EnsureNotExist(setup.GetInstallDir());
            // CreateDirectory succeeds when the folder already exists, so these calls also work
            // when setup is run again over a previous install.
            Directory.CreateDirectory(setup.GetBackupDir());
            Directory.CreateDirectory(setup.GetConfigDir());
            Directory.CreateDirectory(setup.GetLicenseDir());
            Directory.CreateDirectory(setup.GetQuotationDir());
       }

        /// <summary>
        ///     Enregistre le mode d’authentification et le compte administrateur.
        /// </summary>
        /// <param name="c">La connexion.</param>
        /// <param name="settings">Paramètres.</param>
        private void InstallAdministrator(Data.Connection c, SetupSettings settings) {
            // The mode row is written with an update first; if it affects no row, the second
            // command text runs on the same command, reusing the mode parameter already added.
            string mode = settings.AuthenticationMode == AuthenticationMode.Windows ? "" : "";
            using (Data.Command command = c.CreateCommand()) {
                command.CommandText = "";
                command.AddString(255, mode);
                if (command.ExecuteNonQuery() == 0) {
                    command.CommandText = "";
                    command.ExecuteNonQuery();
                }
            }

            // Application mode first updates the row with admin.ID; only when no row matches does
            // it insert one under a new id.
            if (settings.AuthenticationMode == AuthenticationMode.Application) {
                AdministratorInfo admin = settings.Administrator;
                // The hash parameter is added to the update only when a password is given, so the
                // parameter count depends on hasPassword and must match the command text built
                // with passwordColumn; the insert always sends passwordHash, which is empty when
                // there is no password.
                bool hasPassword = !string.IsNullOrEmpty(admin.Password);
                string passwordHash = hasPassword ? StringEx.Hash(admin.Password) : string.Empty;
                string passwordColumn = hasPassword ? "" : string.Empty;
                using (Data.Command update = c.CreateCommand()) {
                    update.CommandText = "" + passwordColumn + "";
                    update.AddString(255, admin.UserName);
                    update.AddString(255, admin.FullName);
                    update.AddString(255, admin.Email);
                    if (hasPassword) {
                        update.AddString(255, passwordHash);
                    }
                    // The parameters follow the order of the placeholders: user name, full name,
                    // email, optional hash, id, and a final string.
                    update.AddInt32(admin.ID);
                    update.AddString(255, "");
                    // A count above zero means an existing row was updated, so the insert below is
                    // skipped.
                    if (update.ExecuteNonQuery() > 0) {
                        return;
                    }
                }

                // A new id is generated only for the insert; admin.ID is used only to find a row
                // to update.
                int id = Data.IdGenerator.NewID(c, null, "");
                using (Data.Command insert = c.CreateCommand()) {
                    insert.CommandText = "";
                    insert.AddInt32(id);
                    insert.AddString(255, admin.UserName);
                    insert.AddString(255, admin.FullName);
                    insert.AddString(255, admin.Email);
                    insert.AddString(255, passwordHash);
                    insert.AddString(255, "");
                    insert.ExecuteNonQuery();
                }
            } else if (settings.AuthenticationMode == AuthenticationMode.Windows) {
                // Same update-then-insert pattern for the Windows account: account name and ID,
                // then a new id if nothing matched. Any other mode writes only the mode row above.
                WindowsAccountInfo account = settings.WindowsAccount;
                using (Data.Command update = c.CreateCommand()) {
                    update.CommandText = "";
                    update.AddString(255, account.AccountName);
                    update.AddInt32(account.ID);
                    update.AddString(255, "");
                    if (update.ExecuteNonQuery() > 0) {
                        return;
                    }
                }

                int id = Data.IdGenerator.NewID(c, null, "");
                using (Data.Command insert = c.CreateCommand()) {
                    insert.CommandText = "";
                    insert.AddInt32(id);
                    insert.AddString(255, account.AccountName);
                    insert.AddString(255, "");
                    insert.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        ///     Supprime le fichier des événements, s’il existe.
        /// </summary>
        /// <param name="path">Le chemin d’accès au fichier.</param>
        private void DeleteLogFile(string path) {
            if (File.Exists(path)) {
                File.Delete(path);
            }
        }

        /// <summary>
        ///     Indique si le fichier des événements signale une erreur.
        /// </summary>
        /// <param name="path">Le chemin d’accès au fichier.</param>
        private bool LogContainsError(string path) {
            // The whole file is read as text, and a missing file throws FileNotFoundException.
            return File.ReadAllText(path).Contains("");
        }

        /// <summary>
        ///     Gère la mise à jour de l’état de la progression de l’opération en cours.
        /// </summary>
        /// <param name="sender">...</param>
        /// <param name="e">...</param>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            // Runs on the UI thread and appends one paragraph per report, in the order the reports
            // were made.
            ProgressInfo pi = (ProgressInfo)e.UserState;
            this.AddParagraph(pi);
        }

        /// <summary>
        ///     Gère la fin du traitement.
        /// </summary>
        /// <param name="sender">...</param>
        /// <param name="e">...</param>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // A cancelled run shows nothing more, and the page stays not proceedable.
            if (e.Cancelled) return;

            // En cas d’erreur.
            if (e.Error != null) {
                // The error is written to the application log and also shown in the document as a
                // red paragraph; succeed stays false.
                AppLogger.Exception(e.Error);
                string MessageText = AppLogger.ExceptionText(e.Error);
                this.AddParagraph(new ProgressInfo(MessageText, Setup.HTML_RED));
            }

            // Si les fichiers ont été crées.
            if (this.log == true) {
                // FindResource throws if the style key is missing from the resources.
                Hyperlink Hyperlink = new Hyperlink { Inlines = { Strings.MessageAfterInstalledAdmin }, Style = (Style)this.FindResource("Hyperlink.Log.Style") };
                // On click, the expanded path is opened; if that fails, the error is logged and
                // the containing folder is opened instead. If that also fails, a warning box is
                // shown, so no exception leaves the handler.
                Hyperlink.Click += delegate(object sender2, RoutedEventArgs e2) {
                    Exception SecondaryException = null;
                    string path = IOEx.ReplaceEnvironmentVariable(this.logFileName);
                    try {
                        ExplorerController.Open(path);
                    } catch (Exception ex) {
                        AppLogger.Exception(ex);
                        try {
                            ExplorerController.OpenFolder(path);
                        } catch (Exception ex2) {
                            SecondaryException = ex2;
                            WindowsMessageBox.ShowWarning(this, SecondaryException);
                        }
                    }
                };
                Paragraph paragraph = new Paragraph(Hyperlink);
                paragraph.Margin = new Thickness(0);
                this.InformationFlowDocument.Blocks.Add(paragraph);
            }

            // Indique que l’installation a réussi.
            if (e.Error == null) {
                // The link paragraph is added first, so on success it sits above any later content
                // and the page becomes proceedable after it.
                this.succeed = true;
                if (this.ProceedableChanged != null) {
                    this.ProceedableChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        ///     Ajoute un paragraphe au ‘FlowDocument’ servant d’informations.
        /// </summary>
        /// <param name="pi">Les informations à reporter.</param>
        private void AddParagraph(ProgressInfo pi) {
            // A non-empty key is looked up with FindResource, which throws if the key is missing.
            // An empty key keeps the default foreground and gives a bottom margin of 0; a colored
            // line gets 4.
            Run Run = new Run(pi.Message);
            if (!string.IsNullOrEmpty(pi.ColorResourceKey))
                Run.Foreground = (Brush)this.FindResource(pi.ColorResourceKey);
            Paragraph Paragraph = new Paragraph(Run) {
                Margin = new Thickness(0, 0, 0, string.IsNullOrEmpty(pi.ColorResourceKey) ? 0 : 4)
            };
            this.InformationFlowDocument.Blocks.Add(Paragraph);
        }

        /// <summary>
        ///     Class privée pour les informations de progression.
        /// </summary>
        private sealed class ProgressInfo {
            /// <summary>
            ///     Le message de progression.
            /// </summary>
            public readonly string Message;

            /// <summary>
            ///     La clé de la couleur du message.
            /// </summary>
            public readonly string ColorResourceKey;

            /// <summary>
            ///     Constructeur de la classe.
            /// </summary>
            /// <param name="Msg">Le message de progression.</param>
            /// <param name="key">La clé de la couleur du message.</param>
            public ProgressInfo(string Msg, string key) {
                // Immutable carrier passed as UserState from DirReport on the worker thread to
                // worker_ProgressChanged on the UI thread.
                this.Message = Msg;
                this.ColorResourceKey = key;
            }
        }

        #endregion // Installation

        #region Exécution de la commande sur le dossier du programme

        /// <summary>
        ///     Démarre l’application ligne de commande ‘start.exe’.
        /// </summary>
        /// <param name="strFilePath">Le chemin d’accès au dossier.</param>
        private void StartStart(string strFilePath) {
            // Any failure here is logged and swallowed, so the installation goes on to delete the
            // event file and start the service.
            try {
                // The trailing backslash is added before the token search, so a path like
                // "%ProgramFiles%\Sysavik\NetViewer" becomes "%ProgramFiles%\Sysavik\NetViewer\"
                // and the token is then replaced by the real Program Files folder.
                if (!strFilePath.EndsWith("\\")) {
                    strFilePath += "\\";
                }

                // Remplace « "%ProgramFiles%\" » par l’emplacement de « [Program Files] ».
                const string sStrFilePath = "%ProgramFiles%\\";
                // The search ignores case and only checks that the token is present; the
                // replacement itself is done by StringEx.Replace.
                int i = strFilePath.IndexOf(sStrFilePath, StringComparison.OrdinalIgnoreCase);
                // A path without the token is run as it is.
                if (i >= 0) {
                    string folderProgramData = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    strFilePath = StringEx.Replace(strFilePath, sStrFilePath, folderProgramData + "\\");
                }

                // Exécute la commande.
                using (Process.Start(new ProcessStartInfo {
                    FileName = "cmd.exe",
                    Arguments = "/c start \"\" \"" + strFilePath + "\"",
                    CreateNoWindow = true,
                    UseShellExecute = false
                })) { }

            } catch (Exception ex) {
                // cmd's start command treats the first quoted argument as the window title, so the
                // empty pair keeps the quoted path from being taken as a title. The using block
                // only releases the Process handle and does not wait for it to finish.
                AppLogger.Exception(ex);
            }
        }
        #endregion
    }
}
