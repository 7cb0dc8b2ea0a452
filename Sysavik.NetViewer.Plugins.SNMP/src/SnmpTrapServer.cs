/*
 * Listens on a UDP socket for SNMP traps and queues a result for each trap variable whose OID was
 * registered for the sender's address. The constructor binds the socket and starts the first
 * asynchronous receive. Each callback decodes the shared buffer and then starts the next receive,
 * so only one receive is pending at a time. Add registers address and OID pairs, PopResults drains
 * the queued results under a lock, and Close nulls the socket so that callbacks stop re-arming.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Sysavik.Utils.Snmp;
using Sysavik.Utils.Snmp.Messages;

namespace Sysavik.NetViewer.Plugins.SNMP
{
	public class SnmpTrapResult
	{
		public readonly IPAddress RemoteIP;
		
		public readonly int LocalPort;
		
		public readonly string Oid;
		
		public readonly object Value;
		
		public readonly string Details;
		
	
		public SnmpTrapResult(IPAddress remoteIp, int localPort, string oid, object value, string details)
		{
			RemoteIP = remoteIp;
			LocalPort = localPort;
			Oid = oid;
			Value = value;
			Details = details;
		}
	}
	
	
	public class SnmpTrapServer
	{
		readonly int _port;
		
		volatile Socket _socket;
		
		/// <summary>
		/// Maps each sender address to its registered OIDs. HashSet is not thread-safe, so both Add
		/// and the receive callback lock the set.
		/// </summary>
		readonly ConcurrentDictionary<IPAddress, HashSet<string>> _entries = new ConcurrentDictionary<IPAddress, HashSet<string>>();
		
		/// <summary>
		/// The buffer is big enough for any UDP payload. It is reused because the next receive
		/// starts only after the current datagram is decoded.
		/// </summary>
		readonly byte[] _buffer = new byte[65536];
		
		readonly List<SnmpTrapResult> _results = new List<SnmpTrapResult>();
		

		public SnmpTrapServer(IPEndPoint localPoint)
		{
			_port = localPoint.Port;
			_socket = new Socket(localPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
			// If Bind or the first receive throws, the socket is disposed before the exception
			// propagates.
			try
			{
				_socket.Bind(localPoint);
				BeginReceive();
			}
			catch
			{
				_socket.Dispose();
				throw;
			}
		}
		
		
		public void Add(IPAddress ip, string oid)
		{
			// The first OID for an address creates a new set, and later ones join that set. A
			// duplicate OID leaves the set unchanged.
			_entries.AddOrUpdate(ip, 
			                     delegate(IPAddress key)
			                     {
			                     	var hashset = new HashSet<string>();
			                     	hashset.Add(oid);
			                     	return hashset;
			                     },
			                     delegate(IPAddress key, HashSet<string> hashset)
			                     {
			                     	// The receive thread reads the set under the same lock.
			                     	lock (hashset)
			                     		hashset.Add(oid);
			                     	return hashset;
			                     });
		}
		
		
		void BeginReceive()
		{
			var current = _socket;
			if (current == null)
				return;
			
			// This endpoint only supplies the address family, and EndReceiveFrom replaces it with
			// the sender.
			EndPoint point = current.LocalEndPoint;
			current.BeginReceiveFrom(_buffer, 
			                         0, 
			                         _buffer.Length, 
			                         SocketFlags.None,
			                         ref point,
			                         ReceiveCallback,
			                         null);
		}
		
		
		void ReceiveCallback(IAsyncResult ar)
		{
			EndPoint remote;
			int size;
			
			// After Close the field is null, so a late callback returns without starting another
			// receive.
			var current = _socket;
			if (current == null)
				return;
			
			try
			{
				remote = current.LocalEndPoint;
				size = current.EndReceiveFrom(ar, ref remote);
				var ipAddress = ((IPEndPoint)remote).Address;
				HashSet<string> hashset;
				// Datagrams from unregistered addresses are dropped without being decoded.
				if (_entries.TryGetValue(ipAddress, out hashset))
				{
					// A null message, meaning neither a v1 trap nor a v2 trap, ends processing
					// through the empty catch below.
					var message = CreateMessage(size);
					foreach (var variable in message.Pdu.Variables)
					{
						var id = variable.Id.ToString();
						bool registered;
						lock (hashset)
							registered = hashset.Contains(id);
						if (registered)
						{
							AddResult(ipAddress, _port, id, variable.Value, message.Pdu.Variables);
						}
					}
				}
			}
			catch
			{
			}
			// Re-arming sits outside the first try, so a datagram that fails to decode does not
			// stop listening.
			try
			{
				BeginReceive();
			}
			catch
			{
			}
		}
		
		
		SnmpMessage CreateMessage(int size)
		{
	        // Only SNMPv1 messages, and SNMPv2 messages whose PDU is a V2 trap, are returned. Any
	        // other message yields null.
	        int version = SnmpMessage.TypeCode(_buffer, size);
	        SnmpMessage data;
	        if (version == (int)SnmpVersion.SNMPv1)
	        {
	            data = new SnmpV1TrapMessage();
	            data.Decode(_buffer, size);
	            return data;
	        }
	        if (version == (int)SnmpVersion.SNMPv2)
	        {
	            data = new SnmpV2Message();
	            data.Decode(_buffer, size);
	            if (data.Pdu.PduType == PduType.V2Trap)
	            {
	                return data;
	            }
	        }
	        return null;
		}
		
		
		public void Close()
		{
			Socket current = _socket;
			if (current == null)
				return;
			
			// Clearing the field before closing makes pending callbacks and later Close calls
			// return early.
			_socket = null;
			
			try
			{
				current.Close();
			}
			catch
			{
			}
			
			try
			{
				current.Dispose();
			}
			catch
			{
			}
			
			_entries.Clear();
		}
		
		
		/// <summary>
		/// Integer, long and object-ID values are unwrapped to plain values, and other types are
		/// kept as the variable itself. The details text lists every variable of the trap, each
		/// prefixed by a newline, for example "\nOID: x Value: y".
		/// </summary>
		void AddResult(IPAddress remoteIp, int localPort, string oid, ISnmpVariable value, VariableList list)
		{
			object decodedValue;
			if (value is ArbitraryInt)
			{
				decodedValue = ((ArbitraryInt)value).Value;
			}
			else if (value is ArbitraryLong)
			{
				decodedValue = ((ArbitraryLong)value).GetValue();
			}
			else if (value is AsnObjectId)
			{
				decodedValue = ((AsnObjectId)value).Value;
			}
			else
			{
				decodedValue = value;
			}

			var stringBuilder = new StringBuilder();
			foreach (Variable variable in list)
			{
				stringBuilder.AppendLine();
				stringBuilder.Append("OID: ");
				stringBuilder.Append(variable.Id);
				stringBuilder.Append(" Value: ");
				stringBuilder.Append(variable.Value);
			}
			var details = stringBuilder.ToString();
			var item = new SnmpTrapResult(remoteIp, localPort, oid, decodedValue, details);
			lock (_results)
			{
				_results.Add(item);
			}
		}
		
		
		public void PopResults(List<SnmpTrapResult> list)
		{
			lock (_results)
			{
				// Copying and clearing inside one lock means a result added concurrently is
				// neither lost nor returned twice.
				list.AddRange(_results);
				_results.Clear();
			}
		}
	}
	
	
	public class SnmpTrapSouce
	{
		
		public readonly IPAddress IPAddress;
		
		public readonly int Port;
		
		public readonly string Oid;
		
		public SnmpTrapSouce(IPAddress ipAddress, int port, string oid)
		{
			this.IPAddress = ipAddress;
			this.Port = port;
			this.Oid = oid;
		}
	}
}
