using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

namespace Valnevia.Swift.RCD.BLE.Model;

/// <summary>
/// A display seen on the air: its advertised name and the id the link uses to reach it (a WinRT
/// device id, or for the MB03 modem the address with its type and PHY). Two identities are equal
/// when their ids are. It also keeps the time it was last seen.
/// </summary>
public class DeviceIdenity
{
    private const int MacLength = 17;
    private DateTime _lastSeen = DateTime.Now;

    public DeviceIdenity(string name, string id)
    {
        Name = name ?? string.Empty;
        Id = id;
    }

    public DeviceIdenity(string name, RemoteHostIdentity remoteHost) : this(name, remoteHost.Address.ToString())
    {
        RemoteHost = remoteHost;
    }

    public string Name { get; }

    public string Id { get; }

    /// <summary>
    /// "aa:bb:cc:dd:ee:ff": the end of a WinRT id ("BluetoothLE#BluetoothLE{adapter}-{device}") or
    /// the MB03 address.
    /// </summary>
    public string Mac => (Id.Length > MacLength ? Id.Substring(Id.Length - MacLength) : Id).ToLowerInvariant();

    /// <summary>Set only for devices found through the MB03 modem.</summary>
    public RemoteHostIdentity? RemoteHost { get; }

    public void Update() => _lastSeen = DateTime.Now;

    public TimeSpan GetTimeDiff() => DateTime.Now - _lastSeen;

    public override bool Equals(object obj) => obj is DeviceIdenity other && other.Id == Id;

    public override int GetHashCode() => Id.GetHashCode();

    public override string ToString() => $"{Name} [{Mac}]";
}
