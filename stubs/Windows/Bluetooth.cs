// Stands in for WinRT's Windows.Devices.Bluetooth: the Bluetooth LE device, reached here as the
// device stand-in over TCP at the endpoint in environment variable BLE_DEVICE ("host:port").

using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace Windows.Devices.Bluetooth
{
    public class BluetoothLEDevice : IDisposable
    {
        private const int CONNECT_TIMEOUT = 5000; // ms

        private DeviceLink link;

        private BluetoothLEDevice()
        {
        }

        /// <summary>
        /// As in WinRT, the link is made lazily: GetGattServicesAsync connects.
        /// </summary>
        public static Task<BluetoothLEDevice> FromIdAsync(string deviceId)
        {
            return Task.FromResult(new BluetoothLEDevice());
        }

        /// <summary>
        /// Connects to the device stand-in; the answer is its Nordic UART service, or Unreachable.
        /// As from a real device, it comes later than the call: through the caller's
        /// synchronization context, never before the caller's handler has returned.
        /// </summary>
        public Task<GattDeviceServicesResult> GetGattServicesAsync()
        {
            SynchronizationContext caller = SynchronizationContext.Current ?? new SynchronizationContext();
            TaskCompletionSource<GattDeviceServicesResult> answer = new TaskCompletionSource<GattDeviceServicesResult>();
            Task.Run(() =>
            {
                TcpClient client = DeviceLink.Connect(CONNECT_TIMEOUT);
                GattDeviceServicesResult result;
                if (client == null)
                    result = new GattDeviceServicesResult(GattCommunicationStatus.Unreachable, new List<GattDeviceService>());
                else
                {
                    link = new DeviceLink(client);
                    result = new GattDeviceServicesResult(GattCommunicationStatus.Success, new List<GattDeviceService> { link.Service });
                }
                caller.Post(state => answer.SetResult(result), null);
            });
            return answer.Task;
        }

        public void Dispose()
        {
            if (link != null)
                link.Close();
        }
    }

    /// <summary>
    /// The TCP link to the device stand-in behind the Nordic UART service: bytes written to
    /// …0002 go to the device; each answer frame comes back in 244-byte parts on …0003, …0004,
    /// …0005 in turn, every frame starting on …0003 (the slot that holds its header).
    /// </summary>
    internal class DeviceLink
    {
        private const string UUID_SUFFIX = "-b5a3-f393-e0a9-e50e24dcca9e";
        private const int PART_LENGTH = 244;
        private const byte ESC = 0x1B;

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly GattCharacteristic[] notify;

        internal readonly GattDeviceService Service;

        internal DeviceLink(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
            GattCharacteristic write = new GattCharacteristic(new Guid("6e400002" + UUID_SUFFIX), this);
            notify = new GattCharacteristic[]
            {
                new GattCharacteristic(new Guid("6e400003" + UUID_SUFFIX), this),
                new GattCharacteristic(new Guid("6e400004" + UUID_SUFFIX), this),
                new GattCharacteristic(new Guid("6e400005" + UUID_SUFFIX), this)
            };
            Service = new GattDeviceService(new Guid("6e400001" + UUID_SUFFIX), new List<GattCharacteristic> { write, notify[0], notify[1], notify[2] });
            Thread reader = new Thread(ReadAnswers);
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>
        /// Connects to the endpoint in BLE_DEVICE; null when it is unset, malformed or not answering.
        /// </summary>
        internal static TcpClient Connect(int timeout)
        {
            string endPoint = Environment.GetEnvironmentVariable("BLE_DEVICE");
            int colon = endPoint == null ? -1 : endPoint.LastIndexOf(':');
            int port;
            if (colon < 0 || !int.TryParse(endPoint.Substring(colon + 1), out port))
                return null;
            TcpClient client = new TcpClient();
            try
            {
                if (client.ConnectAsync(endPoint.Substring(0, colon), port).Wait(timeout))
                {
                    client.NoDelay = true;
                    return client;
                }
            }
            catch (Exception)
            {
            }
            client.Close();
            return null;
        }

        internal GattCommunicationStatus Write(byte[] data)
        {
            try
            {
                lock (stream)
                {
                    stream.Write(data, 0, data.Length);
                }
                return GattCommunicationStatus.Success;
            }
            catch (Exception)
            {
                return GattCommunicationStatus.Unreachable;
            }
        }

        internal void Close()
        {
            client.Close();
        }

        private void ReadAnswers()
        {
            List<byte> pending = new List<byte>();
            byte[] chunk = new byte[1024];
            try
            {
                int count;
                while ((count = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    for (int i = 0; i < count; i++)
                        pending.Add(chunk[i]);
                    byte[] frame;
                    while ((frame = TakeFrame(pending)) != null)
                        Deliver(frame);
                }
            }
            catch (Exception)
            {
                // The link was closed.
            }
        }

        /// <summary>
        /// Cuts one whole frame (ESC, SID, 4 hex chars LEN, LEN payload chars, 2 CS chars) off the
        /// front of pending; bytes before an ESC are dropped. Null until a whole frame is there.
        /// </summary>
        private static byte[] TakeFrame(List<byte> pending)
        {
            while (true)
            {
                int start = pending.IndexOf(ESC);
                if (start < 0)
                {
                    pending.Clear();
                    return null;
                }
                pending.RemoveRange(0, start);
                if (pending.Count < 7)
                    return null;
                int length;
                string lengthText = System.Text.Encoding.ASCII.GetString(pending.GetRange(3, 4).ToArray());
                if (!int.TryParse(lengthText, System.Globalization.NumberStyles.HexNumber, null, out length))
                {
                    pending.RemoveAt(0);
                    continue;
                }
                if (pending.Count < length + 9)
                    return null;
                byte[] frame = pending.GetRange(0, length + 9).ToArray();
                pending.RemoveRange(0, length + 9);
                return frame;
            }
        }

        /// <summary>
        /// Part i goes to notify characteristic i % 3. A frame whose length is a whole multiple of
        /// 244 is followed by one empty part, which the receiver waits for.
        /// </summary>
        private void Deliver(byte[] frame)
        {
            int parts = frame.Length / PART_LENGTH + 1;
            for (int i = 0; i < parts; i++)
            {
                int size = Math.Min(PART_LENGTH, frame.Length - i * PART_LENGTH);
                byte[] part = new byte[size];
                Array.Copy(frame, i * PART_LENGTH, part, 0, size);
                notify[i % 3].Notify(part);
            }
        }
    }
}
