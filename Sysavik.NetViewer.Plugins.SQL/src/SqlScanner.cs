/*
 * Runs a SQL check for one target on a thread-pool thread. It builds a provider-specific
 * connection from the options, runs the query with macros expanded, and reports the first value of
 * the result. For each server type a connection-string builder fills in host, timeout, database or
 * service, and credentials. The user's extra connection string is then appended after those built
 * values. ODBC and any other type use the expanded connection string alone. All failures,
 * including failure to queue the work, go to OnError.
 */
namespace Sysavik.NetViewer.Plugins.SQL
{
    using API;
    using MySqlConnector;
    using Npgsql;
    using Oracle.ManagedDataAccess.Client;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.Odbc;
    using System.Data.SqlClient;
    using System.Threading;

    public class SqlScanner : Scanner
    {
        private readonly SqlOptions options;

        public SqlScanner(string address, Login login, Dictionary<string, string> attributes, SqlOptions options,
            ScanCompletedCallback callback, object userObject)
            : base(address, login, attributes, options, callback, userObject)
        {
            this.options = options;
        }

        /// <summary>
        /// Only queues the work and returns, so the caller is not blocked by connecting or
        /// querying.
        /// </summary>
        public override void BeginScan()
        {
            try
            {
                ThreadPool.QueueUserWorkItem(BeginScan);
            }
            catch (System.Exception ex)
            {
                OnError(0, ex);
            }
        }

        private void BeginScan(object threadObject)
        {
            try
            {
                using (DbConnection conn = CreateConnection())
                {
                    conn.Open();
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        // Macros in the query are expanded for this target before it runs.
                        // CommandTimeout takes the same seconds value as the connect timeout.
                        cmd.CommandText = ScannerUtils.ReplaceMacros(options.Query, Address, Login, Attributes);
                        cmd.CommandTimeout = options.TimeoutSec;
                        // ExecuteScalar gives the first column of the first row, or null when
                        // there are no rows.
                        object oValue = cmd.ExecuteScalar();

                        List<object> values = new List<object>(1);
                        // Both no rows and a SQL NULL give an empty value list rather than an
                        // error.
                        if (oValue != null && !(oValue is System.DBNull))
                        {
                            values.Add(oValue);
                        }
                        OnCompleted(values, "");
                    }
                }
            }
            catch (System.Exception ex)
            {
                OnError(0, ex);
            }
        }

        private DbConnection CreateConnection()
        {
            // Macros in the user's connection string are expanded once, whether it is used as the
            // whole ODBC string or as extra settings.
            string sConnectionString = ScannerUtils.ReplaceMacros(options.ConnectionString, Address, Login, Attributes);
            switch (options.DBType)
            {
                case DatabaseType.MSSQL:
                    {
                        SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                        builder.ConnectTimeout = options.TimeoutSec;

                        string sHost = Host;
                        string sDataSource = options.DataSource;
                        // For example, host "db1" with DataSource "SQLEXPRESS" gives
                        // "db1\SQLEXPRESS". "srv\inst" is used as it stands. An empty DataSource
                        // gives "db1", and an empty host leaves DataSource unchanged.
                        if (!string.IsNullOrEmpty(sHost) && !string.IsNullOrEmpty(sDataSource) && sDataSource.IndexOf('\\') < 0)
                        {
                            sDataSource = sHost + "\\" + sDataSource;
                        }
                        else if (string.IsNullOrEmpty(sDataSource))
                        {
                            sDataSource = sHost;
                        }
                        builder.DataSource = sDataSource; 
                        
                        builder.InitialCatalog = options.Database;

                        // An empty user name switches to Windows integrated security, so no
                        // password is sent.
                        if (string.IsNullOrEmpty(Login.User))
                        {
                            builder.IntegratedSecurity = true;
                        }
                        else
                        {
                            builder.UserID = Login.GetFinalUser(Address);
                            builder.Password = SecureStringUtils.ToString(Login.Password);
                        }

                        return new SqlConnection(JoinConnectionString(builder.ConnectionString, sConnectionString));
                    }

                case DatabaseType.MySQL:
                    {
                        MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
                        builder.ConnectionTimeout = (uint)options.TimeoutSec;
                        builder.Server = Host;
                        builder.Database = options.Database;
                        // The cast assumes a non-negative port; the editor keeps it between 0 and
                        // 65535.
                        builder.Port = (uint)(options.Port);

                        // With no user name, no credentials are put into the builder.
                        if (!string.IsNullOrEmpty(Login.User))
                        {
                            builder.UserID = Login.GetFinalUser(Address);
                            builder.Password = SecureStringUtils.ToString(Login.Password);
                        }

                        return new MySqlConnection(JoinConnectionString(builder.ConnectionString, sConnectionString));
                    }

                case DatabaseType.Oracle:
                    {
                        OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder();
                        builder.ConnectionTimeout = options.TimeoutSec; 

                        // Builds a TNS connect descriptor from host, port and service name, so no
                        // tnsnames entry is needed.
                        builder.DataSource =string.Format("(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1}))(CONNECT_DATA=(SERVICE_NAME={2})))", Host, options.Port, options.ServiceName);
                        if (string.IsNullOrEmpty(Login.User))
                        {
                            // "/" as the user selects Oracle operating-system authentication when
                            // no login user is given.
                            builder.UserID = "/";
                        }
                        else
                        {
                            builder.UserID = Login.GetFinalUser(Address);
                            builder.Password = SecureStringUtils.ToString(Login.Password);
                        }

                        return new OracleConnection(JoinConnectionString(builder.ConnectionString, sConnectionString));
                    }

                case DatabaseType.PostgreSQL:
                    {
                        NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder();
                        builder.Timeout = options.TimeoutSec;
                        builder.Host = Host;
                        builder.Database = options.Database;
                        builder.Port = options.Port;

                        if (!string.IsNullOrEmpty(Login.User))
                        {
                            builder.Username = Login.GetFinalUser(Address);
                            builder.Password = SecureStringUtils.ToString(Login.Password);
                        }

                        return new NpgsqlConnection(JoinConnectionString(builder.ConnectionString, sConnectionString));
                    }

                default:
                    // SQLite falls here as well. No timeout or host is added, so the connection
                    // string must be complete.
                    return new OdbcConnection(sConnectionString);
            }
        }

        /// <summary>
        /// Appends the user's extra settings after the built ones, adding a separator only when
        /// needed. For example, ("A=1","B=2") gives "A=1;B=2" and ("A=1;","B=2") gives "A=1;B=2". A
        /// blank s2 returns s1, and a blank s1 returns s2 unchanged.
        /// </summary>
        private string JoinConnectionString(string s1, string s2)
        {
            if (!string.IsNullOrWhiteSpace(s1))
            {
                if (!string.IsNullOrWhiteSpace(s2))
                {
                    if (s1.EndsWith(";"))
                        return s1 + s2;
                    else
                        return s1 + ";" + s2;
                }
                else
                {
                    return s1;
                }
            }
            else
            {
                return s2;
            }
        }
    }
}
