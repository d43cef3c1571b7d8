/*
 * Contract for switching a device output on or off and for reading the positions of several
 * outputs. The switch calls return a RemoteControlResultCode directly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Удаленное управление
/// </summary>
public interface IRemoteControl
{
    Task<RemoteControlResultCode> SwitchOnAsync(DeviceId deviceId, OutputId outputId, IProgress progress, CancellationToken cancellation);

    Task<RemoteControlResultCode> SwitchOffAsync(DeviceId deviceId, OutputId outputId, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Takes a list of outputs and streams the results.
    /// </summary>
    IAsyncEnumerable<OutputPositionReadResult> ReadSwitchPosition(DeviceId deviceId, IReadOnlyList<OutputId> outputIds, IProgress progress, CancellationToken cancellation);
}
