namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol;

/// <summary>
/// The 3-bit version field of a frame's flags: requests go out as V0; a VersionGet answer comes as
/// V1 (with the firmware build) or V2.
/// </summary>
public enum ProtocolVersion : byte
{
    V0 = 0,
    V1 = 1,
    V2 = 2,
}

/// <summary>
/// Status of BluetoothStatusFrameToRemoteNodeSend; 0 means the frame reached the remote node.
/// </summary>
internal static class BluetoothRequestStatus
{
    public const ushort Ok = 0;
}
