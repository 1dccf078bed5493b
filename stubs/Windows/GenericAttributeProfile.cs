// Stands in for WinRT's Windows.Devices.Bluetooth.GenericAttributeProfile: the GATT service and
// characteristics of the device stand-in's Nordic UART service.

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public enum GattCommunicationStatus
    {
        Success = 0,
        Unreachable = 1
    }

    public enum GattClientCharacteristicConfigurationDescriptorValue
    {
        None = 0,
        Notify = 1
    }

    public class GattDeviceServicesResult
    {
        internal GattDeviceServicesResult(GattCommunicationStatus status, IReadOnlyList<GattDeviceService> services)
        {
            Status = status;
            Services = services;
        }

        public GattCommunicationStatus Status { get; private set; }

        public IReadOnlyList<GattDeviceService> Services { get; private set; }
    }

    public class GattCharacteristicsResult
    {
        internal GattCharacteristicsResult(GattCommunicationStatus status, IReadOnlyList<GattCharacteristic> characteristics)
        {
            Status = status;
            Characteristics = characteristics;
        }

        public GattCommunicationStatus Status { get; private set; }

        public IReadOnlyList<GattCharacteristic> Characteristics { get; private set; }
    }

    public class GattDeviceService : IDisposable
    {
        private readonly IReadOnlyList<GattCharacteristic> characteristics;

        internal GattDeviceService(Guid uuid, IReadOnlyList<GattCharacteristic> characteristics)
        {
            Uuid = uuid;
            this.characteristics = characteristics;
        }

        public Guid Uuid { get; private set; }

        public Task<GattCharacteristicsResult> GetCharacteristicsAsync()
        {
            // Always reports Success with the fixed list here, and returns a Task where WinRT
            // returns an IAsyncOperation.
            return Task.FromResult(new GattCharacteristicsResult(GattCommunicationStatus.Success, characteristics));
        }

        /// <summary>
        /// The link belongs to the device; disposing the device closes it.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class GattValueChangedEventArgs
    {
        internal GattValueChangedEventArgs(IBuffer characteristicValue)
        {
            CharacteristicValue = characteristicValue;
        }

        public IBuffer CharacteristicValue { get; private set; }
    }

    public class GattCharacteristic
    {
        private readonly DeviceLink link;
        private volatile bool notifying;

        internal GattCharacteristic(Guid uuid, DeviceLink link)
        {
            Uuid = uuid;
            this.link = link;
        }

        public Guid Uuid { get; private set; }

        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// Sends the bytes to the device stand-in.
        /// </summary>
        public Task<GattCommunicationStatus> WriteValueAsync(IBuffer value)
        {
            return Task.FromResult(link.Write(((ByteBuffer)value).Bytes));
        }

        /// <summary>
        /// Notify turns ValueChanged on, None turns it off.
        /// </summary>
        public Task<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue clientCharacteristicConfigurationDescriptorValue)
        {
            // Nothing is written to the device: only the local flag changes, and Success is always
            // returned. WinRT also defines an Indicate value, which this enum lacks.
            notifying = clientCharacteristicConfigurationDescriptorValue == GattClientCharacteristicConfigurationDescriptorValue.Notify;
            return Task.FromResult(GattCommunicationStatus.Success);
        }

        internal void Notify(byte[] value)
        {
            TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> handler = ValueChanged;
            if (notifying && handler != null)
                handler(this, new GattValueChangedEventArgs(new ByteBuffer(value)));
        }
    }
}
