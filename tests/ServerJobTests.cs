using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.SQL;
using Sysavik.NetViewer.Plugins.SSH;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    /// <summary>
    /// Against the local servers that .ci/services starts, as netviewer / netviewer.
    /// </summary>
    public class ServerJobTests
    {
        private static readonly string[] Login = { "User=netviewer", "Password=netviewer" };

        private static ScanResult Sql(params string[] settings) =>
            Start.Run("SQL", "127.0.0.1", [.. Login, .. settings]);

        [Fact]
        public void MariaDbScalarWithMacroAndExtraConnectionString()
        {
            Assert.Equal(42, Sql("DbType=MySQL", "Database=netviewer", "Query=select 40 + 2").LongValue);
            // %HOST% is replaced by the target address before the query runs. The database here
            // comes from the extra connection string, not from a Database setting.
            Assert.Equal("127.0.0.1", Sql("DbType=MySQL", "ConnectionString=Database=netviewer", "Query=select '%HOST%'").StringValue);
        }

        [Fact]
        public void PostgreSqlScalarNullAndFailingQuery()
        {
            Assert.Equal(5, Sql("DbType=PostgreSQL", "Database=netviewer", "Query=select 5").LongValue);
            // A NULL scalar gives the same code 27 that the other tests here expect when no value
            // is found.
            Assert.Equal(27, Sql("DbType=PostgreSQL", "Database=netviewer", "Query=select null").ErrorCode);
            var failed = Sql("DbType=PostgreSQL", "Database=netviewer", "Query=select * from no_such_table");
            Assert.Equal(ResultState.Inactive, failed.State);
            Assert.Contains("no_such_table", failed.Details);
        }

        [Fact]
        public void OdbcWithConnectionString()
        {
            string db = System.IO.Path.GetTempFileName();
            // The connection string carries the driver and file, so the host "x" plays no part; 3
            // + 4 gives 7.
            Assert.Equal(7, Start.Run("SQL", "x", "ConnectionString=Driver=SQLite3;Database=" + db, "Query=select 3 + 4").LongValue);
        }

        [Fact]
        public void MsSqlAndOracleEndInAConnectionError()
        {
            // No server of these types answers here, so both must end Inactive. TimeoutSec=2 keeps
            // the wait short, and Port=1 points Oracle at a port with nothing listening.
            Assert.Equal(ResultState.Inactive, Sql("DbType=MSSQL", "TimeoutSec=2", "Query=select 1").State);
            Assert.Equal(ResultState.Inactive, Sql("DbType=Oracle", "TimeoutSec=2", "Port=1", "Query=select 1 from dual").State);
        }

        [Fact]
        public void DefaultPortsFollowTheType()
        {
            Assert.True(SqlOptions.GetDefaultPort(DatabaseType.PostgreSQL, out int port));
            Assert.Equal(5432, port);
            // MSSQL has no default port in this table, so the call returns false.
            Assert.False(SqlOptions.GetDefaultPort(DatabaseType.MSSQL, out port));
            var settings = new SettingsStore();
            settings.SetString("DbType", "MySQL");
            var options = new SqlOptions(settings);
            Assert.Equal(3306, options.Port);
            var written = new SettingsStore();
            options.Save(written);
            // A port taken from the type default (3306 for MySQL) is not written back, so a later
            // change of type picks up the new default.
            Assert.False(written.Values.ContainsKey("Port"));
        }

        [Fact]
        public void SshPasswordLoginRunsEachLineAndReadsAValue()
        {
            // Each command line runs in turn and the blank line between them is kept, so the
            // output is "a\n\nv=5\n" and the value after "v=" is 5.
            var result = Start.Run("SSH", "127.0.0.1", [.. Login, "Command=echo a\n\necho v=5", "ExtractValue=true", "ValuePrefix=v="]);
            Assert.Equal(5, result.LongValue);
            Assert.Equal("a\n\nv=5\n", result.Details);

            var time = Start.Run("SSH", "127.0.0.1", [.. Login, "Command=true"]);
            Assert.Equal(ResultState.Active, time.State);
            // With no value to extract, LongValue holds the measured response time, which must be
            // above zero.
            Assert.True(time.LongValue > 0);
        }

        [Fact]
        public void SshKeyLoginWithPassphraseAndItsLegacyName()
        {
            const string key = "PrivateKeyFile=/tmp/netviewer-ssh/id_rsa";
            Assert.Equal("hi\n", Start.Run("SSH", "127.0.0.1", "User=netviewer", key, "KeyFilePassword=keypass", "Command=echo hi").Details);
            // KeyPassPhrase is the older name for KeyFilePassword and must still be read into it.
            Assert.Equal("hi\n", Start.Run("SSH", "127.0.0.1", "User=netviewer", key, "KeyPassPhrase=keypass", "Command=echo hi").Details);

            var settings = new SettingsStore();
            settings.SetString("KeyPassPhrase", "old");
            Assert.Equal("old", SecureStringUtils.ToString(new SshOptions(settings).KeyFilePassword));
        }

        [Fact]
        public void SshWrongPasswordIsAnError()
        {
            var result = Start.Run("SSH", "127.0.0.1", "User=netviewer", "Password=wrong", "Command=true");
            Assert.Equal(ResultState.Inactive, result.State);
            Assert.NotEqual(0, result.ErrorCode);
        }

        [Fact]
        public void PowerShellOutputPropertyAndErrors()
        {
            var output = Start.Run("PowerShell", "localhost", "Script=20 + 22");
            Assert.Equal(42, output.LongValue);
            Assert.Equal("tmp", Start.Run("PowerShell", "localhost", "Script=Get-Item /tmp", "Property=Name").StringValue);
            // A property the returned object does not have gives code 50005.
            Assert.Equal(50005, Start.Run("PowerShell", "localhost", "Script=Get-Item /tmp", "Property=NoSuch").ErrorCode);
            var failed = Start.Run("PowerShell", "localhost", "Script=throw 'broken'");
            Assert.Equal(ResultState.Inactive, failed.State);
            // The message of a thrown error becomes the details without extra text.
            Assert.Equal("broken", failed.Details);
        }
    }
}
