// Stands in for WinRT's Windows.Devices.Enumeration: a Bluetooth LE scan. The only device in
// range is the device stand-in at the endpoint in environment variable BLE_DEVICE
// ("host:port"); unset or not answering means no device is in range.

using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Devices.Enumeration
{
    public enum DeviceInformationKind
    {
        Unknown = 0,
        AssociationEndpoint = 5
    }

    public class DeviceInformation
    {
        internal DeviceInformation(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public static DeviceWatcher CreateWatcher(string aqsFilter, IEnumerable<string> additionalProperties, DeviceInformationKind kind)
        {
            return new DeviceWatcher();
        }
    }

    public class DeviceInformationUpdate
    {
        internal DeviceInformationUpdate(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    public class DeviceWatcher
    {
        // WinRT's shape: "BluetoothLE#BluetoothLE" + adapter MAC + "-" + device MAC, so the device
        // MAC starts at character 41.
        private const string DEVICE_ID = "BluetoothLE#BluetoothLE02:00:00:00:00:01-02:00:00:00:00:02";
        private const string DEVICE_NAME = "Exciter";
        private const int PROBE_TIMEOUT = 1000; // ms

        private volatile bool stopping;
        private Task enumeration = Task.FromResult(0);

        public event TypedEventHandler<DeviceWatcher, DeviceInformation> Added;
#pragma warning disable 67 // no device leaves range during a scan
        public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate> Removed;
#pragma warning restore 67
        public event TypedEventHandler<DeviceWatcher, object> EnumerationCompleted;
        public event TypedEventHandler<DeviceWatcher, object> Stopped;

        /// <summary>
        /// Scans on a background thread: Added when the device stand-in answers, then
        /// EnumerationCompleted.
        /// </summary>
        public void Start()
        {
            stopping = false;
            enumeration = Task.Run(() =>
            {
                TcpClient probe = Bluetooth.DeviceLink.Connect(PROBE_TIMEOUT);
                if (probe != null)
                {
                    probe.Close();
                    if (!stopping && Added != null)
                        Added(this, new DeviceInformation(DEVICE_ID, DEVICE_NAME));
                }
                if (!stopping && EnumerationCompleted != null)
                    EnumerationCompleted(this, null);
            });
        }

        /// <summary>
        /// Raises Stopped on a background thread once a running scan has ended.
        /// </summary>
        public void Stop()
        {
            stopping = true;
            Task running = enumeration;
            running.ContinueWith(t =>
            {
                if (Stopped != null)
                    Stopped(this, null);
            });
        }
    }
}
