/*
 * Turns GATT characteristic notifications into awaitable responses. StartAsync subscribes to value
 * changes and enables notifications, and each incoming value is queued. GetResponoseAsync then
 * takes queued values one at a time in arrival order, and Dispose unsubscribes and tries to stop
 * notifications.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using InTheHand.Bluetooth;

namespace Valnevia.Swift.RCD.BLE.Model;

class NotificationEventTaskWrapper : IDisposable
{
    private readonly GattCharacteristic _charact;
    private readonly BlockingCollection<byte[]> _responses = new();

    public NotificationEventTaskWrapper(GattCharacteristic charact)
    {
        _charact = charact;
    }

    public async void Dispose()
    {
        _charact.CharacteristicValueChanged -= _charact_CharacteristicValueChanged;
        try
        {
            // Any failure while stopping notifications is swallowed; because Dispose is async
            // void, the caller does not wait for it to finish.
            await _charact.StopNotificationsAsync();
        }
        catch { /*ignored*/ }
    }

    public async Task StartAsync()
    {
        // Subscribing before enabling notifications means a value arriving right after
        // StartNotificationsAsync is not lost.
        _charact.CharacteristicValueChanged += _charact_CharacteristicValueChanged;
        await _charact.StartNotificationsAsync();
    }

    public async Task<byte[]> GetResponoseAsync()
    {
        // Take blocks a pool thread until a value is queued; there is no timeout, so the task
        // stays pending until a notification arrives.
        return await Task.Run(() => _responses.Take());
    }

    private void _charact_CharacteristicValueChanged(object? sender, GattCharacteristicValueChangedEventArgs e)
    {
        // A null payload is queued as an empty array, so readers always get a non-null array.
        _responses.Add(e.Value ?? Array.Empty<byte>());
    }
}
