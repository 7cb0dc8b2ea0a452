/*
 * Runs UDP request and reply exchanges for a fixed local port, sharing one bound socket among all
 * pending requests that use the same port. A static dictionary maps each wildcard local endpoint
 * to its socket and packet set, and it also serves as the lock for every step. Send binds or
 * reuses the socket, then each packet posts a receive before sending. An arriving datagram
 * completes every registered packet whose address, and port if checked, match the sender;
 * otherwise receiving restarts. Cancel unregisters a packet, and the last one closes the socket
 * and nulls it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Sysavik.NetViewer.Plugins.UDP
{
    public class UdpServer : UdpTransfer
    {
        private static readonly Dictionary<EndPoint, SocketPackages> localSockets = new Dictionary<EndPoint, SocketPackages>();

        public override UdpPacket Send(byte[] sendBuffer, IPAddress ip, int port, bool checkRemotePort, UdpCallbackDelegate callback)
        {
            lock (localSockets)
            {
                var localPoint = new IPEndPoint(ip.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, port);
                UdpServerPacket package;
                SocketPackages socket;
                //если сокет уже есть, то просто создаем для него новую передачу 
                if (!localSockets.TryGetValue(localPoint, out socket))
                {
                    var newSocket = new Socket(ip.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                    // If binding or the first send throws, the new socket is disposed, the
                    // exception propagates and nothing is registered.
                    try
                    {
                        newSocket.Bind(localPoint);

                        socket = new SocketPackages(newSocket);
                        package = new UdpServerPacket(socket, ip, port, checkRemotePort, callback);
                        package.Send(sendBuffer);
                    }
                    catch
                    {
                        newSocket.Dispose();
                        throw;
                    }

                    // The socket is added only after a successful bind and send, so a failed
                    // attempt leaves no stale entry.
                    localSockets.Add(localPoint, socket);
                }
                else
                {
                    package = new UdpServerPacket(socket, ip, port, checkRemotePort, callback);
                    package.Send(sendBuffer);
                }

                // Callbacks take the same lock, so one running on another thread sees this packet
                // only after it has been added.
                socket.Packages.Add(package);

                return package;
            }
        }

        private class SocketPackages
        {
            public readonly HashSet<UdpServerPacket> Packages = new HashSet<UdpServerPacket>();
            /// <summary>
            /// Set to null once the last packet cancels; every callback checks this before touching
            /// the socket.
            /// </summary>
            public volatile Socket Socket;

            public SocketPackages(Socket socket)
            {
                Socket = socket;
            }
        }

        private class UdpServerPacket : UdpPacket
        {
            public readonly SocketPackages Owner;
            private readonly UdpCallbackDelegate callback;
            private readonly bool checkRemotePort;
            private readonly IPAddress ip;
            private readonly int port;
            /// <summary>
            /// 65536 bytes holds any UDP payload.
            /// </summary>
            private readonly byte[] recvBuffer = new byte[65536];

            public UdpServerPacket(SocketPackages owner, IPAddress ip, int port, bool checkRemotePort, UdpCallbackDelegate callback)
            {
                Owner = owner;
                this.ip = ip;
                this.port = port;
                this.checkRemotePort = checkRemotePort;
                this.callback = callback;
            }

            public void Send(byte[] sendBuffer)
            {
                // from only fixes the address family for the receive; the real sender is read back
                // in RecvCallback.
                EndPoint from = new IPEndPoint(ip, port);
                var addr = new IPEndPoint(ip, port);
                var socket = Owner.Socket;
                // The receive is posted before the send, so a reply that arrives at once is not
                // missed.
                socket.BeginReceiveFrom(recvBuffer, 0, recvBuffer.Length, SocketFlags.None, ref from, RecvCallback, null);
                socket.BeginSendTo(sendBuffer, 0, sendBuffer.Length, SocketFlags.None, addr, SendCallback, null);
            }

            private void SendCallback(IAsyncResult res)
            {
                lock (localSockets)
                {
                    if (Owner.Socket == null) return;
                    try
                    {
                        Owner.Socket.EndSendTo(res);
                    }
                    catch (Exception err)
                    {
                        // A send failure removes this packet and reports the error with a null
                        // buffer and zero length.
                        Cancel();
                        callback(null, 0, 0, err);
                    }
                }
            }

            private void RecvCallback(IAsyncResult res)
            {
                lock (localSockets)
                {
                    if (Owner.Socket == null) return;
                    try
                    {
                        EndPoint from = new IPEndPoint(ip, port);
                        var length = Owner.Socket.EndReceiveFrom(res, ref from);
                        var remote = (IPEndPoint)from;

                        // A copy is iterated because Cancel removes matched packets from the set
                        // during the loop.
                        var clients = new List<UdpServerPacket>(Owner.Packages);
                        bool found = false;

                        foreach (var package in clients)
                        {
                            if (Equals(remote.Address, package.ip))
                                if (!package.checkRemotePort || Equals(remote.Port, package.port))
                                {
                                    package.Cancel();
                                    package.callback(recvBuffer, length, remote.Port, null);
                                    found = true;
                                }
                        }

                        // An unmatched datagram is dropped and receiving resumes on the shared
                        // socket.
                        if (!found)
                        {
                            from = new IPEndPoint(ip, port);
                            Owner.Socket.BeginReceiveFrom(recvBuffer, 0, recvBuffer.Length, SocketFlags.None, ref from, RecvCallback, null);
                        }
                    }
                    catch (Exception err)
                    {
                        Cancel();
                        callback(null, 0, 0, err);
                    }
                }
            }

            public override void Cancel()
            {
                lock (localSockets)
                {
                    if (Owner.Socket == null) return;

                    // Only a packet that was still registered can release the socket, so a second
                    // Cancel does nothing.
                    if (Owner.Packages.Remove(this))
                        if (Owner.Packages.Count == 0)
                        {
                            // The socket's local endpoint equals the wildcard key it was stored
                            // under, so this removes the entry. Close and dispose errors are
                            // ignored.
                            localSockets.Remove(Owner.Socket.LocalEndPoint);
                            try
                            {
                                Owner.Socket.Close();
                            }
                            catch { }
                            try
                            {
                                Owner.Socket.Dispose();
                            }
                            catch { }

                            Owner.Socket = null;
                        }
                }
            }
        }
    }
}
