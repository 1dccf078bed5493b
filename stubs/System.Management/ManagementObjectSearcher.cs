// Stands in for WMI (System.Management): the one query the program asks,
// "SELECT UUID FROM Win32_ComputerSystemProduct", answered from this machine's own identity.

using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            get
            {
                object value;
                // A name that is not in the dictionary gives null in this stub, unlike
                // System.Management, where the indexer throws a ManagementException for an unknown
                // property.
                return properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(Dictionary<string, object> properties) : base(properties)
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        // Every query is answered as the UUID query.
        public ManagementObjectSearcher(string query)
        {
        }

        // One object whose "UUID" is the machine id (32 hex digits) shaped 8-4-4-4-12, upper case.
        public ManagementObjectCollection Get()
        {
            string id = "";
            foreach (string path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
            {
                if (File.Exists(path))
                {
                    id = File.ReadAllText(path).Trim();
                    break;
                }
            }
            Guid guid;
            string uuid = Guid.TryParseExact(id, "N", out guid) ? guid.ToString("D").ToUpperInvariant() : id.ToUpperInvariant();

            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties["UUID"] = uuid;
            return new ManagementObjectCollection(new List<ManagementObject> { new ManagementObject(properties) });
        }

        public void Dispose()
        {
        }
    }
}
