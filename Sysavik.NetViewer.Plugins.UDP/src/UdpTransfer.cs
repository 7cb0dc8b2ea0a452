/*
 * Abstract entry point for a UDP send that returns a cancellable packet.
 */
using System.Net;

namespace Sysavik.NetViewer.Plugins.UDP
{
    public abstract class UdpTransfer
    {
        public abstract UdpPacket Send(byte[] sendBuffer, IPAddress ip, int remotePort, bool checkRemotePort, UdpCallbackDelegate callback);
    }
}
