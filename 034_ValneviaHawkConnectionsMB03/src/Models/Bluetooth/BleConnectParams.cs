using Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;

namespace Valnevia.Hawk.Connections.MB03.Models.Bluetooth;

/// <summary>
/// Which meter a BLE connection opens through the MB03: its address ("11:22:33:44:55:66"), type
/// and PHY, the PIN it asks for, how long to wait for the link and how many times to try.
/// </summary>
public sealed record BleConnectParams(string BtAddress, BtAddressType AddressType, BtPHY Phy, string Pin, TimeSpan Timeout, int TryCount = 1);
