using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;
using Sysavik.NetViewer.Plugins.Files;
using Sysavik.NetViewer.Plugins.Web;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    public class ApiRuleTests
    {
        [Fact]
        public void ScanResultKeepsValueAndCodeApart()
        {
            // An error with null details still gives "" as Details, a zero LongValue and a null
            // StringValue.
            var error = ScanResult.Error(50001, null);
            Assert.Equal(0, error.LongValue);
            Assert.Null(error.StringValue);
            Assert.Equal(50001, error.ErrorCode);
            Assert.Equal("", error.Details);

            Assert.Equal(0, ScanResult.Succeeded(7, "").ErrorCode);
            // A string of 300 characters is cut to 255 that end in "...", so 252 of the x's are
            // kept.
            Assert.Equal(255, ScanResult.Succeeded(new string('x', 300), "").StringValue.Length);
            Assert.EndsWith("...", ScanResult.Succeeded(new string('x', 300), "").StringValue);
        }

        [Fact]
        public void ValueDecoderReadsTextAndNumbers()
        {
            // Keys are compared as numbers, so "05" answers 5, and spaces around '=' are dropped.
            // Both \r\n and \n end a line. A line without '=' ("bad") is skipped, and "7=" with
            // empty text decodes nothing.
            var decoder = ValueDecoder.Parse("05=Up\r\n2 = Down\nbad\n7=");
            Assert.True(decoder.TryDecode(5, out var up));
            Assert.Equal("Up", up);
            Assert.True(decoder.TryDecode("2", out var down));
            Assert.Equal("Down", down);
            Assert.False(decoder.TryDecode(7, out _));
            Assert.False(ValueDecoder.Parse(null).TryDecode("x", out _));
        }

        [Fact]
        public void SecureStringUtilsRoundTrip()
        {
            Assert.Equal("pa ss", SecureStringUtils.ToString(SecureStringUtils.FromString("pa ss")));
            // An empty string gives a null SecureString, and a null one gives "" back.
            Assert.Null(SecureStringUtils.FromString(""));
            Assert.Equal("", SecureStringUtils.ToString(null));
        }

        [Fact]
        public void OptionsLoadWhatTheySaveAndWriteOnlyChanges()
        {
            // Options left at their defaults write nothing when saved.
            var untouched = new SettingsStore();
            new UriOptions(new SettingsStore()).Save(untouched);
            Assert.Empty(untouched.Values);

            var settings = new SettingsStore();
            var files = new FilesOptions(settings) { Measure = FilesMeasureType.ReadSpeed, Mask = "*.log", NotOlderDays = 3, TimeoutSec = 9 };
            files.Save(settings);
            var loaded = new FilesOptions(settings);
            Assert.Equal(FilesMeasureType.ReadSpeed, loaded.Measure);
            // Unit was never set; it follows from Measure, so ReadSpeed gives BytesPerSec.
            Assert.Equal(MeasurementUnit.BytesPerSec, loaded.Unit);
            Assert.Equal("*.log", loaded.Mask);
            Assert.Equal(3, loaded.NotOlderDays);
            Assert.Equal(9, loaded.TimeoutSec);

            var uri = new UriOptions(new SettingsStore()) { Authorization = AuthorizationType.ByPassword, ValidateCertificate = false, Multiplier = 2.5M, Operation = ScannerOperation.Maximum };
            var written = new SettingsStore();
            uri.Save(written);
            var uriLoaded = new UriOptions(written);
            Assert.Equal(AuthorizationType.ByPassword, uriLoaded.Authorization);
            Assert.False(uriLoaded.ValidateCertificate);
            Assert.Equal(2.5M, uriLoaded.Multiplier);
            Assert.Equal(ScannerOperation.Maximum, uriLoaded.Operation);
        }

        [Fact]
        public void ValueOptionsFoldLegacyUnitsIntoTheMultiplier()
        {
            var settings = new SettingsStore();
            // The legacy unit "HundredMkSec" is read as MkSec with a multiplier of 100, and it
            // reloads the same way from the saved form.
            settings.SetString("Unit", "HundredMkSec");
            var options = new ValueOptions(settings);
            Assert.Equal(MeasurementUnit.MkSec, options.Unit);
            Assert.Equal(100, options.Multiplier);

            var written = new SettingsStore();
            options.Save(written);
            Assert.Equal(MeasurementUnit.MkSec, new ValueOptions(written).Unit);
            Assert.Equal(100, new ValueOptions(written).Multiplier);
        }

        [Fact]
        public void MacrosReplaceHostLoginAndAttributesAndKeepOthers()
        {
            var login = new Login(1, "n", "admin", SecureStringUtils.FromString("pw"));
            var attributes = new Dictionary<string, string> { { "Room", "12" } };
            // Names are matched without regard to case (%room% finds "Room"). %HOST% drops the
            // port. An unknown %PATH% and a lone % stay as they are.
            Assert.Equal("127.0.0.1 admin pw 12 %PATH% 50%",
                ScannerUtils.ReplaceMacros("%HOST% %USER% %PASSWORD% %room% %PATH% 50%", "127.0.0.1:8080", login, attributes));
            Assert.Equal("127.0.0.1", ScannerUtils.ReplaceMacros("%IP%", "127.0.0.1", null, null));
            // %HOST% in a login takes the host name from a URL, without the scheme, port and path.
            Assert.Equal("web\\admin", new Login(1, "n", "%HOST%\\admin").GetFinalUser("http://web:81/x"));
            Assert.True(ScannerUtils.ContainsIPMacro("-a %ip%"));
        }

        [Fact]
        public void PortsComeFromTheAddressElseTheDefault()
        {
            Assert.Equal(8080, ScannerUtils.GetPortFromAddressDef("host:8080", 139));
            Assert.Equal(25, ScannerUtils.GetPortFromAddressDef("[::1]:25", 139));
            // A bare IPv6 address is not split at its last colon, so "::1" gives the default and
            // not port 1.
            Assert.Equal(139, ScannerUtils.GetPortFromAddressDef("::1", 139));
            Assert.Equal(139, ScannerUtils.GetPortFromAddressDef("host", 139));
            Assert.Equal(81, ScannerUtils.GetPortFromAddressDef("http://web:81/x", 80));
        }
    }
}
