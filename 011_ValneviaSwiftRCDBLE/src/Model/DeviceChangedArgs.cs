using System.Collections.Specialized;

namespace Valnevia.Swift.RCD.BLE.Model;

/// <summary>
/// A device that came into range (Add) or left it (Remove).
/// </summary>
public class DeviceChangedArgs : EventArgs
{
    private DeviceChangedArgs(NotifyCollectionChangedAction action, DeviceIdenity arg)
    {
        Action = action;
        Arg = arg;
    }

    public NotifyCollectionChangedAction Action { get; }

    public DeviceIdenity Arg { get; }

    public static DeviceChangedArgs Added(DeviceIdenity device) => new(NotifyCollectionChangedAction.Add, device);

    public static DeviceChangedArgs Removed(DeviceIdenity device) => new(NotifyCollectionChangedAction.Remove, device);
}
