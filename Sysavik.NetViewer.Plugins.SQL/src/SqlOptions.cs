/*
 * Holds the settings of one SQL check and moves them to and from the options store. The
 * constructor reads each setting with a default, and Save writes back only values that are set or
 * that differ from a default. Both sides use GetDefaultPort, so whether a port is stored at all
 * depends on the database type. A port equal to the type's default is never written. It comes back
 * on load through the loader default.
 */
namespace Sysavik.NetViewer.Plugins.SQL
{
    using API;
    using System;

    public class SqlOptions : ResponseTimeOptions
    {
        /// <summary>
        /// Database type
        /// </summary>
        public DatabaseType DBType { get; set; }

        /// <summary>
        /// Database name
        /// </summary>
        public string Database { get; set; }

        /// <summary>
        /// Data source
        /// </summary>
        public string DataSource { get; set; }

        /// <summary>
        /// Oracle service name
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// ODBC or additional connection string
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// SQL query string
        /// </summary>
        public string Query { get; set; }
        
        /// <summary>
        /// Port number
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Creates SqlOptions object from IOptionsLoader instance
        /// </summary>
        /// <param name="loader">The IOptionsLoader instance</param>
        public SqlOptions(IOptionsLoader loader)
            : base(loader)
        {
            // A missing or empty DbType falls back to ODBC. So does text that Enum.TryParse
            // rejects, such as a name with different casing, since this overload is
            // case-sensitive.
            string sDbType = loader.GetStringDef("DbType", "");
            if (!String.IsNullOrEmpty(sDbType) && Enum.TryParse<DatabaseType>(sDbType, out DatabaseType dbType))
            {
                DBType = dbType;
            }
            else
            {
                DBType = DatabaseType.ODBC;
            }

            Database = loader.GetStringDef("Database", "");
            DataSource = loader.GetStringDef("DataSource", "");
            ServiceName = loader.GetStringDef("ServiceName", "");
            ConnectionString = loader.GetStringDef("ConnectionString", "");
            Query = loader.GetStringDef("Query", "");
            // The port is read only for types that have a default port. For MSSQL, SQLite and
            // ODBC, Port stays 0.
            if (GetDefaultPort(DBType, out int defaultPort))
            {
                Port = loader.GetIntDef("Port", defaultPort);
            }
        }

        /// <summary>
        /// Writes DbType by enum name, which is the form the constructor parses back. Empty strings
        /// are skipped because loading an absent key already yields "".
        /// </summary>
        public override void Save(IOptionsWriter writer)
        {
            base.Save(writer);
            string sDbType = Enum.GetName(typeof(DatabaseType), DBType);
            writer.SetString("DbType", sDbType);
            if (!String.IsNullOrEmpty(Database))
                writer.SetString("Database", Database);

            if (!String.IsNullOrEmpty(DataSource))
                writer.SetString("DataSource", DataSource);

            if (!String.IsNullOrEmpty(ServiceName))
                writer.SetString("ServiceName", ServiceName);

            if (!String.IsNullOrEmpty(ConnectionString))
                writer.SetString("ConnectionString", ConnectionString);

            if (!String.IsNullOrEmpty(Query))
                writer.SetString("Query", Query);

            // Example: MySQL on 3306 writes no Port key, while MySQL on 3307 writes 3307. For
            // types without a default the port is never written.
            if (GetDefaultPort(DBType, out int defaultPort) && Port != defaultPort)
            {
                writer.SetInt("Port", Port);
            }
        }

        /// <summary>
        /// Returns true with the well-known port for MySQL, PostgreSQL and Oracle. The editor and
        /// the scanner rely on this to decide whether a port applies at all.
        /// </summary>
        public static bool GetDefaultPort(DatabaseType dbType, out int port)
        {
            switch (dbType)
            {
                case DatabaseType.MySQL:
                    port = 3306;
                    return true;

                case DatabaseType.PostgreSQL:
                    port = 5432;
                    return true;

                case DatabaseType.Oracle:
                    port = 1521;
                    return true;
            }

            // MSSQL, SQLite and ODBC get no port here. MSSQL locates the server through its data
            // source instead.
            port = 0;
            return false;
        }
    }
}
