/*
 * Edits SqlOptions in a WPF page whose visible fields change with the chosen database type. Init
 * fills the controls with event handlers detached, then reattaches them. From then on, changing
 * the type or the port keeps isDefaultPort and the field visibility in step through UpdateState.
 * Apply copies the control values back. The DBType property maps the combo box index to the enum,
 * and ConnectionString reads or writes a different text box depending on that type. The ODBC
 * drop-down fills itself from DsnUtils each time it opens.
 */
namespace Sysavik.NetViewer.Plugins.SQL
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    using API;

    /// <summary>
    /// Interaction logic for SqlPluginEditor.xaml
    /// </summary>
    public partial class SqlPluginEditor : UserControl, IPluginEditor
    {
        /// <summary>
        /// True while the port box holds the current type's default port. It decides whether a type
        /// change moves the port along and whether Reset is enabled.
        /// </summary>
        private bool isDefaultPort;

        public SqlPluginEditor()
        {
            InitializeComponent();
        }

        public void Init(ScannerOptions options)
        {
            // Handlers are detached so that setting the controls below does not run the change
            // logic against a half-filled form.
            edDbType.SelectionChanged -= edDbType_SelectedNodeChanged;
            edPort.ValueChanged -= edPort_ValueChanged;

            SqlOptions sqlOptions = (SqlOptions)options;
            // The order of these items must match the index mapping in the DBType property. SQLite
            // has no entry and is shown as ODBC.
            edDbType.Items.Add("MS-SQL");
            edDbType.Items.Add("Oracle");
            edDbType.Items.Add("MySQL");
            edDbType.Items.Add("PostgreSQL");
            edDbType.Items.Add("ODBC");
            

            // DBType is set before ConnectionString because the ConnectionString setter chooses
            // its text box from the selected type.
            DBType = sqlOptions.DBType;
            Database = sqlOptions.Database;
            DataSource = sqlOptions.DataSource;
            ServiceName = sqlOptions.ServiceName;
            ConnectionString = sqlOptions.ConnectionString;
            Query = sqlOptions.Query;

            int port = sqlOptions.Port;
            SqlOptions.GetDefaultPort(DBType, out int defaultPort);
            // A stored port of 0 means "use the default". For example, MySQL with Port 0 shows
            // 3306 and marks it as default. MSSQL has default 0, so its port is always treated as
            // default.
            Port = port > 0 ? port : defaultPort;
            isDefaultPort = Port == defaultPort;

            edPort.MinValue = 0;
            edPort.MaxValue = 65535;

            UpdateState();
            edDbType.SelectionChanged += edDbType_SelectedNodeChanged;
            edPort.ValueChanged += edPort_ValueChanged;
        }

        /// <summary>
        /// Port is copied even for types without a default port. SqlOptions.Save does not store it
        /// in that case.
        /// </summary>
        public void Apply(ScannerOptions options)
        {
            SqlOptions sqlOptions = (SqlOptions)options;
            sqlOptions.DBType = DBType;
            sqlOptions.Database = Database;
            sqlOptions.Port = Port;
            sqlOptions.DataSource = DataSource;
            sqlOptions.ServiceName = ServiceName;
            sqlOptions.ConnectionString = ConnectionString;
            sqlOptions.Query = Query;
        }

        /// <summary>
        /// Any index outside 0–4, including -1 when nothing is selected, reads as ODBC.
        /// </summary>
        private DatabaseType DBType
        {
            get
            {
                switch (edDbType.SelectedIndex)
                {
                    case 0: return DatabaseType.MSSQL;
                    case 1: return DatabaseType.Oracle;
                    case 2: return DatabaseType.MySQL;
                    case 3: return DatabaseType.PostgreSQL;
                    case 4: return DatabaseType.ODBC;
                    default: return DatabaseType.ODBC;
                }
            }
            set
            {
                switch (value)
                {
                    case DatabaseType.MSSQL:
                        edDbType.SelectedIndex = 0;
                        break;

                    case DatabaseType.Oracle:
                        edDbType.SelectedIndex = 1;
                        break;

                    case DatabaseType.MySQL:
                        edDbType.SelectedIndex = 2;
                        break;

                    case DatabaseType.PostgreSQL:
                        edDbType.SelectedIndex = 3;
                        break;

                    default:
                        edDbType.SelectedIndex = 4;
                        break;
                }
            }
        }

        private string Database
        {
            get { return edDatabase.Text.Trim(); }
            set { edDatabase.Text = value; }
        }

        private int Port
        {
            get { return edPort.Value; }
            set { edPort.Value = value; }
        }

        public string DataSource
        {
            get { return edDataSource.Text.Trim(); }
            set { edDataSource.Text = value; }
        }

        public string ServiceName
        {
            get { return edServiceName.Text.Trim(); }
            set { edServiceName.Text = value; }
        }

        /// <summary>
        /// One option backs two text boxes: the full ODBC connection string, or extra settings
        /// appended for the other types. After a type change, text typed into the other box is not
        /// carried over.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                if (DBType == DatabaseType.ODBC)
                {
                    return edConnectionString.Text.Trim();
                }
                return edAdditionalConnectionString.Text.Trim();
            }
            set
            {
                if (DBType == DatabaseType.ODBC)
                {
                    edConnectionString.Text = value;
                }
                else
                {
                    edAdditionalConnectionString.Text = value;
                }
            }
        }

        public string Query
        {
            get { return edQuery.Text.Trim(); }
            set { edQuery.Text = value; }
        }

        /// <summary>
        /// A port left at its default follows the new type. For example, MySQL 3306 switched to
        /// PostgreSQL becomes 5432, while a custom 3307 is kept.
        /// </summary>
        private void edDbType_SelectedNodeChanged(object sender, RoutedEventArgs e)
        {
            if (isDefaultPort)
            {
                edPort.Value = DefaultPort;
            }
            UpdateState();
        }

        /// <summary>
        /// The port row appears only for types with a default port. The database row appears for
        /// MSSQL, MySQL and PostgreSQL. The data source row is MSSQL-only and the service name is
        /// Oracle-only. ODBC swaps the additional string for the full connection string and its
        /// configure button.
        /// </summary>
        private void UpdateState()
        {
            bool isPort = SqlOptions.GetDefaultPort(DBType, out int defaultPort);
            lbPort.Visibility = isPort ? Visibility.Visible : Visibility.Collapsed;
            edPort.Visibility = isPort ? Visibility.Visible : Visibility.Collapsed;
            btReset.Visibility = isPort ? Visibility.Visible : Visibility.Collapsed;
            btReset.IsEnabled = !isDefaultPort;

            bool isDatabase = DBType == DatabaseType.MSSQL || DBType == DatabaseType.PostgreSQL || DBType == DatabaseType.MySQL;
            lbDatabase.Visibility = isDatabase ? Visibility.Visible : Visibility.Collapsed;
            edDatabase.Visibility = isDatabase ? Visibility.Visible : Visibility.Collapsed;

            bool isDataSource = DBType == DatabaseType.MSSQL;
            lbDataSource.Visibility = isDataSource ? Visibility.Visible : Visibility.Collapsed;
            edDataSource.Visibility = isDataSource ? Visibility.Visible : Visibility.Collapsed;

            bool isServiceName = DBType == DatabaseType.Oracle;
            lbServiceName.Visibility = isServiceName ? Visibility.Visible : Visibility.Collapsed;
            edServiceName.Visibility = isServiceName ? Visibility.Visible : Visibility.Collapsed;


            bool isAdditionalConnectionString = DBType != DatabaseType.ODBC;
            lbAdditionalConnectionString.Visibility = isAdditionalConnectionString ? Visibility.Visible : Visibility.Collapsed;
            edAdditionalConnectionString.Visibility = isAdditionalConnectionString ? Visibility.Visible : Visibility.Collapsed;

            bool isConnectionString = DBType == DatabaseType.ODBC;
            lbConnectionString.Visibility = isConnectionString ? Visibility.Visible : Visibility.Collapsed;
            edConnectionString.Visibility = isConnectionString ? Visibility.Visible : Visibility.Collapsed;
            btCfgConnections.Visibility = isConnectionString ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The list is rebuilt on every opening so that DSNs added in the ODBC administrator
        /// appear. Each name is prefixed with "DSN=" so that choosing one gives a usable connection
        /// string.
        /// </summary>
        private void edConnectionString_DropDown(object sender, EventArgs e)
        {
            try
            {
                edConnectionString.Items.Clear();
                List<string> names = DsnUtils.GetAllDataSourceNames();
                for (int i=0; i< names.Count; i++)
                {
                    edConnectionString.Items.Add("DSN=" + names[i]);
                }
            }
            catch (Exception ex)
            {
                // The error is shown only when the control is hosted in a window.
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    MessageBox.Show(window, ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void btCfgConnections_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts the ODBC Data Source Administrator without waiting for it. The using
                // block only releases the process handle.
                using (Process p = Process.Start("odbcad32.exe"))
                {
                }
            }
            catch (Exception ex)
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    MessageBox.Show(window, ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void btReset_Click(object sender, RoutedEventArgs e)
        {
            Port = DefaultPort;
        }

        private void edPort_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Recomputes the flag against the current type's default, so typing the default value
            // back in also counts as default.
            isDefaultPort = edPort.Value == DefaultPort;
            UpdateState();
        }

        /// <summary>
        /// 0 for types without a default port, as GetDefaultPort sets it.
        /// </summary>
        private int DefaultPort
        {
            get
            {
                SqlOptions.GetDefaultPort(DBType, out int defaultPort);
                return defaultPort;
            }
        }
    }
}
