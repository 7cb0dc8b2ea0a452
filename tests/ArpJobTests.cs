using System.Diagnostics;
using Sysavik.NetViewer.Plugins.API;
using Xunit;

namespace Sysavik.NetViewer.Tests
{
    /// <summary>
    /// Against the test host 10.213.0.2 in the network namespace that .ci/services makes.
    /// </summary>
    public class ArpJobTests
    {
        [Fact]
        public void ArpGivesTheMacOfTheTestHost()
        {
            // The expected MAC is read from nv1 inside namespace nvtest and then put in the
            // plugin's form: upper case with dashes.
            var info = new ProcessStartInfo("ip", "netns exec nvtest cat /sys/class/net/nv1/address") { RedirectStandardOutput = true };
            using var ip = Process.Start(info);
            string mac = ip.StandardOutput.ReadToEnd().Trim().ToUpperInvariant().Replace(':', '-');
            var result = Start.Run("ARP", "10.213.0.2");
            Assert.Equal(ResultState.Active, result.State);
            Assert.Equal("MAC: " + mac, result.Details);
        }

        [Fact]
        public void ArpErrorsForNoHostAndForIPv6()
        {
            // No host answers at 10.213.0.3. An IPv6 address gets a different error code.
            Assert.Equal(20, Start.Run("ARP", "10.213.0.3").ErrorCode);
            Assert.Equal(50001, Start.Run("ARP", "::1").ErrorCode);
        }
    }
}
