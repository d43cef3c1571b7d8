using System;
using System.Collections.Generic;

namespace MireRio.Manager.Events;

/// <summary>
/// Аргументы события о новых устройствах
/// </summary>
public class NewDevicesEventArgs : EventArgs
{
    /// <summary>
    /// Устройства
    /// </summary>
    public IReadOnlyList<NewDeviceInfo> Devices;

    /// <summary>
    /// Stores the list reference as given; Devices is a public field and can be reassigned.
    /// </summary>
    public NewDevicesEventArgs(IReadOnlyList<NewDeviceInfo> devices)
    {
        Devices = devices;
    }
}
