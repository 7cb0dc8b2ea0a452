/*
 * Collects database connection settings in a setup wizard page, lets the user test a connection,
 * and on moving forward probes the chosen database before the wizard may advance. Load fills the
 * combo boxes from the stored DbConfig, wires the UI handlers and two BackgroundWorkers, and
 * UpdateView shows or hides fields by database type and authentication mode. The first Save copies
 * the controls into info.Db, disables Next and starts the update worker. That worker reads the
 * database state, first database row and first security group, then sets m_loaded and raises
 * NextChanged. A later Save with m_loaded set hands those results to WizardInfo and clears the
 * flag.
 */
using System;
using System.Data.Common;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Sysavik.NetViewer.Server.Data;
using Sysavik.NetViewer.Server.Data.DbSources;
using Sysavik.NetViewer.Server.Setup.Extensions;
using Sysavik.NetViewer.Server.Setup.Prerequisites;
using System.ComponentModel;
using System.IO;

namespace Sysavik.NetViewer.Server.Setup.Pages
{
	/// <summary>
	/// Interaction logic for DbPage.xaml
	/// </summary>
	public sealed partial class DbPage : UserControl, IPageWithPrev
	{
		/// <summary>
		/// True while the port equals the selected type's default; it is stored as port 0 and
		/// enables or disables the default-port button.
		/// </summary>
		private bool m_useDefaultPort;
		/// <summary>
		/// Set only when the update worker finishes without error, so the next Save passes on the
		/// probe results instead of probing again.
		/// </summary>
		private bool m_loaded;
		private string m_appPath;
		/// <summary>
		/// Written by updateDbWorker_DoWork and read by Save once m_loaded is set.
		/// </summary>
		private DbState m_dbState;
		private Database m_database;
		private SecuritySettings m_securitySettings;
		private readonly BackgroundWorker m_testWorker = new BackgroundWorker();
		private readonly BackgroundWorker m_updateWorker = new BackgroundWorker();
		/// <summary>
		/// False while the update worker runs; it hides the test button and is exposed as
		/// CanMoveNext.
		/// </summary>
		private bool m_moveNext = true;

		public DbPage()
		{
			InitializeComponent();
		}

		public event EventHandler NextChanged;

		public float ProgressWeight
		{
			get { return 2f; }
		}

		public bool CanMoveNext
		{
			get { return m_moveNext; }
		}

		public bool IsDbLoaded
		{
			get { return m_loaded; }
		}

		public bool IsLastPage
		{
			get { return false; }
		}

		/// <summary>
		/// Only the test worker is cancelled; the update worker is created without cancellation
		/// support.
		/// </summary>
		public void CancelAsync()
		{
			m_testWorker.CancelAsync();
		}

		private DbType SelectedDbType
		{
			// The cast relies on Load adding the combo items in the same order as the DbType
			// values.
			get { return (DbType)combDbType.SelectedIndex; }
		}

		private void SetDbType(DbType value)
		{
			combDbType.SelectedIndex = (int)value;
		}

		private int GetDefaultPort()
		{
			int res;
			// The success flag is ignored, so whatever the out value holds is used as the port.
			DbRef.TryGetDefaultPort(SelectedDbType, out res);
			return res;
		}

		public void Load(WizardInfo info)
		{
			m_appPath = info.AppPath;
			DbConfig db = info.Db;

			// The order of these items must match the numeric DbType values, because SetDbType and
			// SelectedDbType cast between index and enum.
			combDbType.Items.Add(Properties.Resources.str28);
			combDbType.Items.Add(Properties.Resources.str92);
			combDbType.Items.Add(Properties.Resources.str93);
			combDbType.Items.Add(Properties.Resources.str22);
			combDbType.Items.Add(Properties.Resources.str65);

			SetDbType(db.DbType);
			txtFilePath.Text = PathUtils.ToFullPath(m_appPath, db.FilePath);
			txtInstance.Text = db.Instance;
			// A stored port of 0 means "use the default", so the box shows the type's default port
			// and the flag stays set.
			m_useDefaultPort = db.Port == 0;
			numPort.Value = m_useDefaultPort ? GetDefaultPort() : db.Port;

			combAuthentication.Items.Add(Properties.Resources.str106);
			combAuthentication.Items.Add(Properties.Resources.str107);
			// An empty user selects mode 0, in which UpdateInfo blanks both user and password.
			combAuthentication.SelectedIndex = String.IsNullOrEmpty(db.User) ? 0 : 1;
			txtUser.Text = db.User;
			pwdPassword.Password = db.Password;
			txtOwner.Text = db.Owner;
			txtName.Text = db.Name;

			// Runs before the handlers are attached, so setting the initial values above triggers
			// none of them.
			UpdateView();
			combDbType.SelectionChanged += (s, e) =>
			{
				if (m_useDefaultPort)
				{
					// Detached so this programmatic change does not run numPort_ValueChanged;
					// UpdateView then runs once below.
					numPort.ValueChanged -= numPort_ValueChanged;
					numPort.Value = GetDefaultPort();
					numPort.ValueChanged += numPort_ValueChanged;
				}
				UpdateView();
				if (SelectedDbType == DbType.SQLite)
					txtFilePath.Focus2();
				else
					txtInstance.Focus2();
			};
			combAuthentication.SelectionChanged += (s, e) =>
			{
				UpdateView();
				txtUser.Focus2();
			};
			numPort.ValueChanged += numPort_ValueChanged;

			m_testWorker.WorkerSupportsCancellation = true;
			m_testWorker.DoWork += testWorker_DoWork;
			// Progress is hidden before the cancellation check, so it clears in every case; only
			// an uncancelled run re-enables the button and shows the outcome.
			m_testWorker.RunWorkerCompleted += (s, e) =>
			{
				progressTest.EndAnimation();
				progressTest.Visibility = Visibility.Hidden;
				if (e.Cancelled)
					return;

				butTest.IsEnabled = true;
				if (e.Error == null)
					Utils.ShowInformation(Window.GetWindow(this), Properties.Resources.str109Msg1);
				else
					Utils.ShowError(Window.GetWindow(this), e.Error);
			};

			m_updateWorker.WorkerReportsProgress = true;
			m_updateWorker.DoWork += updateDbWorker_DoWork;
			m_updateWorker.ProgressChanged += updateDbWorker_ProgressChanged;
			// An error still re-enables Next but leaves m_loaded false, so the next Save starts
			// another probe; NextChanged makes the wizard re-read CanMoveNext.
			m_updateWorker.RunWorkerCompleted += (s, e) =>
			{
				if (e.Cancelled)
					return;

				progressUpdate.EndAnimation();
				progressUpdate.Visibility = Visibility.Hidden;
				if (e.Error != null)
					Utils.ShowError(Window.GetWindow(this), e.Error);
				else
					m_loaded = true;
				m_moveNext = true;
				UpdateView();
				if (NextChanged != null)
					NextChanged(this, EventArgs.Empty);
			};
			// Both progress indicators start hidden until a worker shows them.
			progressUpdate.EndAnimation();
			progressUpdate.Visibility = Visibility.Hidden;
			progressTest.EndAnimation();
			progressTest.Visibility = Visibility.Hidden;

			Loaded += (s, e) => combDbType.Focus();
		}

		public void Save(WizardInfo info)
		{
			// Second pass, after a successful probe: hand over the results and reset so a later
			// visit probes afresh.
			if (m_loaded)
			{
				info.DbState = m_dbState;
				info.Database = m_database;
				info.SecuritySettings = m_securitySettings;
				m_loaded = false;
				return;
			}

			// First pass: info.Db itself is updated and passed to the worker; Next stays disabled
			// until RunWorkerCompleted.
			UpdateInfo(info.Db);
			m_moveNext = false;
			UpdateView();
			m_updateWorker.RunWorkerAsync(info.Db);
		}

		private void UpdateInfo(DbConfig dbConfig)
		{
			dbConfig.DbType = SelectedDbType;
			// Stored relative to the application path, the reverse of ToFullPath in Load.
			dbConfig.FilePath = PathUtils.ToRelativePath(m_appPath, txtFilePath.Text);
			dbConfig.Instance = txtInstance.Text.Trim();
			// The default port is saved as 0, matching how Load reads it.
			dbConfig.Port = !m_useDefaultPort ? (int)numPort.Value : 0;
			if (combAuthentication.SelectedIndex == 1)
			{
				dbConfig.User = txtUser.Text.Trim();
				dbConfig.Password = pwdPassword.Password;
			}
			else
			{
				dbConfig.User = string.Empty;
				dbConfig.Password = string.Empty;
			}
			dbConfig.Owner = txtOwner.Text.Trim();
			dbConfig.Name = txtName.Text.Trim();
		}

		private void numPort_ValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
		{
			// For example, typing the default port back in sets the flag again and disables the
			// default-port button.
			m_useDefaultPort = (int)numPort.Value == GetDefaultPort();
			UpdateView();
		}

		private void UpdateView()
		{
			DbType dbType = SelectedDbType;
			// Every type except SQLite connects to a server; SQLite only needs a file path.
			bool advancedDb = dbType != DbType.SQLite;
			lblFilePath.Visibility = !advancedDb ? Visibility.Visible : Visibility.Collapsed;
			txtFilePath.Visibility = lblFilePath.Visibility;

			// Hidden while the update worker runs, because m_moveNext is false then.
			butTest.Visibility = (advancedDb && m_moveNext ? Visibility.Visible : Visibility.Collapsed);

			Visibility securityVisibility = (dbType == DbType.MSSQL || dbType == DbType.Oracle ||
											 dbType == DbType.Postgre || dbType == DbType.MySQL
												? Visibility.Visible
												: Visibility.Collapsed);
			lblInstance.Visibility = securityVisibility;
			txtInstance.Visibility = securityVisibility;

			Visibility portVisibility = (dbType == DbType.Oracle || dbType == DbType.MySQL || dbType == DbType.Postgre
				? Visibility.Visible
				: Visibility.Collapsed);
			lblPort.Visibility = portVisibility;
			stbPort.Visibility = portVisibility;
			butUseDefaultConnectionString.IsEnabled = !m_useDefaultPort;

			Visibility authVisibility = securityVisibility;
			lblAuthentication.Visibility = authVisibility;
			combAuthentication.Visibility = authVisibility;

			// Mode 0 hides the user and password fields even for server types.
			if (combAuthentication.SelectedIndex == 0)
				authVisibility = Visibility.Collapsed;
			lblUser.Visibility = authVisibility;
			txtUser.Visibility = authVisibility;
			lblPassword.Visibility = authVisibility;
			pwdPassword.Visibility = authVisibility;

			Visibility ownerVisibility = (dbType == DbType.MSSQL || dbType == DbType.Oracle || dbType == DbType.Postgre
				? Visibility.Visible
				: Visibility.Collapsed);
			lblOwner.Visibility = ownerVisibility;
			txtOwner.Visibility = ownerVisibility;

			Visibility nameVisibility = dbType == DbType.MySQL ? Visibility.Visible : Visibility.Collapsed;
			lblName.Visibility = nameVisibility;
			txtName.Visibility = nameVisibility;
		}

		private void butUseDefaultConnectionString_Click(object sender, RoutedEventArgs e)
		{
			numPort.Value = GetDefaultPort();
		}

		private void butTest_Click(object sender, RoutedEventArgs e)
		{
			butTest.IsEnabled = false;
			// A fresh DbConfig is used, so testing does not change info.Db.
			DbConfig dbConfig = new DbConfig();
			UpdateInfo(dbConfig);
			progressTest.StartAnimation(String.Empty);
			progressTest.Visibility = Visibility.Visible;
			m_testWorker.RunWorkerAsync(dbConfig);
		}

		/// <summary>
		/// Тест подключения по выбранному провайдеру.
		/// </summary>
		private void testWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			DbConfig dbConfig = ((DbConfig)e.Argument).GetDbConfig(m_appPath);
			using (DbRef dbRef = DbController.GetDbRef(dbConfig))
			{
				dbRef.TestConnection();
			}
		}

		private void updateDbWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Reset first so results from an earlier run do not carry over; a missing SQLite file
			// returns early with New and null results and still counts as success.
			m_dbState = DbState.New;
			m_database = null;
			m_securitySettings = null; 
			
			m_updateWorker.ReportProgress(0, Properties.Resources.str110);
			// The pause keeps each progress message on screen for at least half a second.
			Thread.Sleep(500);

			DbConfig dbConfig = ((DbConfig)e.Argument).GetDbConfig(m_appPath);
			if (dbConfig.DbType == DbType.SQLite)
			{
				if (!File.Exists(dbConfig.FilePath))
					return;
			}
			using (DbRef dbRef = DbController.GetDbRef(dbConfig))
			{
				// An exception here ends the worker and reaches RunWorkerCompleted as e.Error.
				dbRef.TestConnection();
				
				m_updateWorker.ReportProgress(0, Properties.Resources.str111);
				Thread.Sleep(500);

				m_dbState = GetDbState(dbRef);
				m_database = GetDatabase(dbRef);
				m_securitySettings = GetSecuritySettings(dbRef);
			}
		}

		/// <summary>
		/// Returns Existing only when the marker row's value equals the resource string, ignoring
		/// case; any query failure, such as a missing table, yields New.
		/// </summary>
		private DbState GetDbState(DbRef dbref)
		{
			try
			{
				using (DbCommandRef command = dbref.CreateCommand())
				{
					command.CommandText = "select VALUE from rvsystem where NAME = 'ScriptSqlMarker'";
					using (DbDataReader reader = command.ExecuteReader())
					{
						if (reader.Read())
						{
							string value = reader.GetString(0);
							if (Properties.Resources.str112.Equals(value, StringComparison.OrdinalIgnoreCase))
								return DbState.Existing;
						}
					}
				}
			}
			catch { }
			return DbState.New;
		}

		/// <summary>
		/// Returns the first row read, or null when there are no rows or the query fails.
		/// </summary>
		private Database GetDatabase(DbRef dbref)
		{
			try
			{
				using (DbCommandRef command = dbref.CreateCommand())
				{
					command.CommandText = "select o.OBJECT_ID, o.NAME, p.VALUE from SYS.OBJECTS o left join SYS.EXTENDED_PROPERTIES p on o.OBJECT_ID = p.MAJOR_ID where p.NAME = 'VisibleName'";
					using (DbDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							// The query selects no fields column, so Fields stays empty.
							Database database = new Database
												{
													Id = reader.GetInt32(0),
													Name = reader.GetString(1),
													Description = !reader.IsDBNull(2) ? reader.GetString(2) : String.Empty,
													Fields = String.Empty
												};
							return database;
						}
					}
				}
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Returns the first security group row, or null when there are none or the query fails.
		/// </summary>
		private SecuritySettings GetSecuritySettings(DbRef dbref)
		{
			try
			{
				using (DbCommandRef command = dbref.CreateCommand())
				{
					command.CommandText = "select GROUPID, NAME from RVSECURITYGROUP";
					using (DbDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							SecuritySettings securitySettings = new SecuritySettings
																{
																	Id = reader.GetInt32(0), 
																	Name = reader.GetString(1)
																};
							return securitySettings;
						}
					}
				}
			}
			catch { }
			return null;
		}

		/// <summary>
		/// UserState carries the message string passed to ReportProgress.
		/// </summary>
		private void updateDbWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			UpdateProgress(e.UserState.ToString());
		}

		private void UpdateProgress(string text)
		{
			progressUpdate.StartAnimation(text);
			progressUpdate.Visibility = Visibility.Visible;
		}

		public IPageWithPrev GetNextPage(WizardInfo info)
		{
			// The next page is always a new WebPage, whatever the wizard info holds.
			return new WebPage();
		}

		string IPageWithPrev.GetPrevName()
		{
			// The previous page's name depends on whether server authorization is in use.
			if (!ServerSettings.UseAuthorization())
				return Properties.Resources.str108;
			return Properties.Resources.str12;
		}
	}
}
