
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

/// <summary>
/// Identity of a remote host: its address, address type and primary PHY
/// </summary>
public record struct RemoteHostIdentity(BleAddress Address, AddressType AddressType, PrimaryPhy Phy)
{

};
