/*
 * Contract for listing a device's networks, reading one network's map, switching it on or off, and
 * rebuilding it. Each method returns a plain Task with no result value.
 */
using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Управление сетями устройства
/// </summary>
public interface INetworkManagement
{
    Task ReadNetworkListAsync(DeviceId deviceId, IProgress progress, CancellationToken cancellation);

    Task ReadNetworkMapAsync(DeviceId deviceId, NetworkId networkId, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// When on is true the network is switched on; when false it is switched off.
    /// </summary>
    Task SwitchNetworkAsync(DeviceId deviceId, NetworkId networkId, bool on, IProgress progress, CancellationToken cancellation);

    Task RebuildNetworkAsync(DeviceId deviceId, NetworkId networkId, IProgress progress, CancellationToken cancellation);
}
