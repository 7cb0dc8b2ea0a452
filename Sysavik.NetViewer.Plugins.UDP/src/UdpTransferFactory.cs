/*
 * Chooses the transfer: local port zero yields a UdpClient, any other value a UdpServer.
 */
namespace Sysavik.NetViewer.Plugins.UDP
{
    public static class UdpTransferFactory
    {
        public static UdpTransfer GetTransfer(int localPort)
        {
            if (localPort == 0)
                return new UdpClient();

            return new UdpServer();
        }
    }
}
