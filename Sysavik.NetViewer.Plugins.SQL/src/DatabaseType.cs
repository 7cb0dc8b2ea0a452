/*
 * Names the database back ends a SQL check can connect to.
 */
namespace Sysavik.NetViewer.Plugins.SQL
{
    public enum DatabaseType
    {
        SQLite,
        MSSQL,
        Oracle,
        MySQL,
        PostgreSQL,
        ODBC
    }
}
