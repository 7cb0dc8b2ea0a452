using System;
using System.Net;
using System.Net.Sockets;

namespace Sysavik.NetViewer.Plugins.UDP
{
    /// <summary>
    /// Called once with the reply (buffer, its length and the sender's port) or with the error.
    /// </summary>
    public delegate void UdpCallbackDelegate(byte[] buffer, int length, int remotePort, Exception error);

    /// <summary>
    /// One datagram sent and the wait for its reply.
    /// </summary>
    public abstract class UdpPacket
    {
        public abstract void Cancel();
    }

    /// <summary>
    /// Sends each datagram from a socket of its own on a port that the system chooses, and takes
    /// the first reply from the remote address (and port, with checkRemotePort).
    /// </summary>
    public class UdpClient : UdpTransfer
    {
        public override UdpPacket Send(byte[] sendBuffer, IPAddress ip, int remotePort, bool checkRemotePort, UdpCallbackDelegate callback)
        {
            var packet = new UdpClientPacket(ip, remotePort, checkRemotePort, callback);
            packet.Send(sendBuffer);
            return packet;
        }

        private class UdpClientPacket : UdpPacket
        {
            private readonly IPAddress ip;
            private readonly int port;
            private readonly bool checkRemotePort;
            private readonly UdpCallbackDelegate callback;
            /// <summary>
            /// Big enough for any UDP payload, so no reply is cut short.
            /// </summary>
            private readonly byte[] recvBuffer = new byte[65536];
            private volatile Socket socket;

            public UdpClientPacket(IPAddress ip, int port, bool checkRemotePort, UdpCallbackDelegate callback)
            {
                this.ip = ip;
                this.port = port;
                this.checkRemotePort = checkRemotePort;
                this.callback = callback;
                socket = new Socket(ip.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            }

            public void Send(byte[] sendBuffer)
            {
                try
                {
                    // The socket is bound (port 0 lets the system choose) before BeginReceiveFrom,
                    // which needs a bound socket. The any-address matches the socket's address
                    // family.
                    socket.Bind(new IPEndPoint(ip.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0));
                    Receive();
                    socket.SendTo(sendBuffer, new IPEndPoint(ip, port));
                }
                catch
                {
                    // The failure goes to the caller as the exception, not to the callback; the
                    // socket is released first.
                    Cancel();
                    throw;
                }
            }

            private void Receive()
            {
                EndPoint from = new IPEndPoint(ip, port);
                socket.BeginReceiveFrom(recvBuffer, 0, recvBuffer.Length, SocketFlags.None, ref from, RecvCallback, null);
            }

            private void RecvCallback(IAsyncResult res)
            {
                // Cancel sets socket to null before disposing it, so a receive that finishes after
                // Cancel returns here without calling back.
                var current = socket;
                if (current == null)
                    return;
                try
                {
                    EndPoint from = new IPEndPoint(ip, port);
                    int length = current.EndReceiveFrom(res, ref from);
                    var remote = (IPEndPoint)from;
                    // Datagrams from other addresses, or other ports with checkRemotePort, are
                    // dropped and the receive starts again, so the callback runs for one reply
                    // only.
                    if (!Equals(remote.Address, ip) || (checkRemotePort && remote.Port != port))
                    {
                        Receive();
                        return;
                    }
                    // The socket is released before the callback, so a later Cancel from the
                    // caller does nothing. recvBuffer stays as it is because no further receive is
                    // started.
                    Cancel();
                    callback(recvBuffer, length, remote.Port, null);
                }
                catch (Exception err)
                {
                    // A Cancel during the wait makes EndReceiveFrom throw; with socket already
                    // null this is not reported.
                    if (socket == null)
                        return;
                    Cancel();
                    callback(null, 0, 0, err);
                }
            }

            /// <summary>
            /// Once socket is null, a repeated call disposes nothing more.
            /// </summary>
            public override void Cancel()
            {
                var current = socket;
                socket = null;
                current?.Dispose();
            }
        }
    }
}
