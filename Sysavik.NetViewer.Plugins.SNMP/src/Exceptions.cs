using System;

namespace Sysavik.NetViewer.Plugins.SNMP.Exceptions
{
    public class SnmpException : Exception
    {
        public SnmpException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A packet that is not valid BER or not a valid SNMP message.
    /// </summary>
    public class SnmpDecodingException : SnmpException
    {
        public SnmpDecodingException(string message) : base(message)
        {
        }
    }

    public class SnmpInvalidVersionException : SnmpException
    {
        public SnmpInvalidVersionException(string message) : base(message)
        {
        }
    }
}
