// Replaces the InTheHand.BluetoothLE package, which no registry serves here. It holds only the
// members 011 calls (device by id, GATT connect/services/characteristic, notifications, write with
// response, adapter availability) and does the work through the Windows Runtime Bluetooth API that
// the net8.0-windows10.0.19041.0 target provides. It runs on Windows only.
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Radios;

namespace InTheHand.Bluetooth;

public static class Bluetooth
{
    /// <summary>True when a Bluetooth LE adapter is present and its radio is on.</summary>
    public static async Task<bool> GetAvailabilityAsync()
    {
        var adapter = await BluetoothAdapter.GetDefaultAsync();
        if (adapter == null || !adapter.IsLowEnergySupported) return false;
        var radio = await adapter.GetRadioAsync();
        return radio?.State == RadioState.On;
    }
}

public readonly record struct BluetoothUuid(Guid Value)
{
    /// <summary>
    /// Only a full UUID string parses here, and anything else throws FormatException.
    /// InTheHand.BluetoothLE also accepts standard names such as heart_rate.
    /// </summary>
    public static BluetoothUuid GetService(string uuid) => new(Guid.Parse(uuid));
    public static BluetoothUuid GetCharacteristic(string uuid) => new(Guid.Parse(uuid));
    public override string ToString() => Value.ToString();
}

public sealed class BluetoothDevice
{
    private BluetoothDevice(BluetoothLEDevice device)
    {
        Gatt = new RemoteGattServer(device);
    }

    public RemoteGattServer Gatt { get; }

    public static async Task<BluetoothDevice> FromIdAsync(string id)
    {
        var device = await BluetoothLEDevice.FromIdAsync(id) ?? throw new InvalidOperationException($"Bluetooth LE device '{id}' not found");
        return new BluetoothDevice(device);
    }
}

public sealed class RemoteGattServer
{
    private readonly BluetoothLEDevice _device;
    private readonly List<GattDeviceService> _opened = new();

    internal RemoteGattServer(BluetoothLEDevice device) => _device = device;

    public bool IsConnected => _device.ConnectionStatus == BluetoothConnectionStatus.Connected;

    /// <summary>WinRT connects on the first GATT request, so the services are asked for once.</summary>
    public async Task ConnectAsync()
    {
        var result = await _device.GetGattServicesAsync(BluetoothCacheMode.Uncached);
        if (result.Status != GattCommunicationStatus.Success)
            throw new InvalidOperationException($"GATT connect failed: {result.Status}");
        Keep(result.Services);
    }

    public async Task<List<GattService>> GetPrimaryServicesAsync()
    {
        var result = await _device.GetGattServicesAsync(BluetoothCacheMode.Uncached);
        if (result.Status != GattCommunicationStatus.Success) return new List<GattService>();
        Keep(result.Services);
        return result.Services.Select(s => new GattService(s)).ToList();
    }

    public void Disconnect()
    {
        lock (_opened)
        {
            foreach (var service in _opened) service.Dispose();
            _opened.Clear();
        }
        _device.Dispose();
    }

    private void Keep(IEnumerable<GattDeviceService> services)
    {
        lock (_opened) _opened.AddRange(services);
    }
}

public sealed class GattService
{
    private readonly GattDeviceService _service;

    internal GattService(GattDeviceService service) => _service = service;

    public BluetoothUuid Uuid => new(_service.Uuid);

    /// <summary>Null when the service has no characteristic with that UUID.</summary>
    public async Task<GattCharacteristic> GetCharacteristicAsync(BluetoothUuid uuid)
    {
        var result = await _service.GetCharacteristicsForUuidAsync(uuid.Value, BluetoothCacheMode.Uncached);
        if (result.Status != GattCommunicationStatus.Success || result.Characteristics.Count == 0) return null;
        return new GattCharacteristic(result.Characteristics[0]);
    }
}

public sealed class GattCharacteristicValueChangedEventArgs : EventArgs
{
    internal GattCharacteristicValueChangedEventArgs(byte[] value) => Value = value;
    public byte[] Value { get; }
}

public sealed class GattCharacteristic
{
    private readonly Windows.Devices.Bluetooth.GenericAttributeProfile.GattCharacteristic _characteristic;

    internal GattCharacteristic(Windows.Devices.Bluetooth.GenericAttributeProfile.GattCharacteristic characteristic)
    {
        _characteristic = characteristic;
        _characteristic.ValueChanged += (_, args) =>
            CharacteristicValueChanged?.Invoke(this, new GattCharacteristicValueChangedEventArgs(args.CharacteristicValue.ToArray()));
    }

    public BluetoothUuid Uuid => new(_characteristic.Uuid);

    public event EventHandler<GattCharacteristicValueChangedEventArgs> CharacteristicValueChanged;

    public Task StartNotificationsAsync() => WriteCccd(GattClientCharacteristicConfigurationDescriptorValue.Notify);

    public Task StopNotificationsAsync() => WriteCccd(GattClientCharacteristicConfigurationDescriptorValue.None);

    public async Task WriteValueWithResponseAsync(byte[] value)
    {
        var result = await _characteristic.WriteValueWithResultAsync(value.AsBuffer(), GattWriteOption.WriteWithResponse);
        if (result.Status != GattCommunicationStatus.Success)
            throw new InvalidOperationException($"GATT write failed: {result.Status}");
    }

    private async Task WriteCccd(GattClientCharacteristicConfigurationDescriptorValue value)
    {
        var status = await _characteristic.WriteClientCharacteristicConfigurationDescriptorAsync(value);
        if (status != GattCommunicationStatus.Success)
            throw new InvalidOperationException($"GATT notification setup failed: {status}");
    }
}
