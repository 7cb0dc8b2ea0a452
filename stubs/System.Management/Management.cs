// Stand-in for Windows' WMI, as System.Management's types: only the members that the WMI
// plug-ins' AbstractWmiScanner calls. It answers their queries from this machine's own figures
// (/proc, the mounted file systems, the running processes, /sys/class/thermal); see Machine.cs.
using System.Collections;
using System.Collections.Generic;
using System.Security;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ConnectionOptions
    {
        public string Username { get; set; }
        public SecureString SecurePassword { get; set; }
    }

    /// <summary>
    /// A path such as \\host\root\cimv2. Only this machine answers.
    /// </summary>
    public class ManagementScope
    {
        internal readonly string Host;
        internal readonly string Namespace;

        /// <summary>
        /// This stub never reads the options; in System.Management they carry the credentials for a
        /// remote host.
        /// </summary>
        public ManagementScope(string path, ConnectionOptions options)
        {
            var parts = path.TrimStart('\\').Split('\\', 2);
            Host = parts[0];
            Namespace = parts.Length > 1 ? parts[1] : "root\\cimv2";
        }

        public void Connect()
        {
            // Any host other than this machine fails here, unlike System.Management, which reaches
            // remote hosts over DCOM.
            if (Host != "." && !string.Equals(Host, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                && Host != "localhost" && Host != "127.0.0.1" && Host != "::1")
                throw new ManagementException("The RPC server is unavailable.");
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(Wql.Run(scope.Namespace, query.QueryString));
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            this.objects = objects;
        }

        public int Count => objects.Count;

        public IEnumerator GetEnumerator() => objects.GetEnumerator();

        public void Dispose() { }
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(SortedDictionary<string, object> properties)
        {
            Properties = new PropertyDataCollection(properties);
        }

        public PropertyDataCollection Properties { get; }
    }

    /// <summary>
    /// Properties in alphabetical order, as WMI gives them.
    /// </summary>
    public class PropertyDataCollection : IEnumerable
    {
        private readonly List<PropertyData> properties = new List<PropertyData>();

        internal PropertyDataCollection(SortedDictionary<string, object> values)
        {
            foreach (var pair in values)
                properties.Add(new PropertyData(pair.Key, pair.Value));
        }

        public IEnumerator GetEnumerator() => properties.GetEnumerator();
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }
}
