/*
 * Immutable record of one Bluetooth LE device: name, serial number, address, RSSI, primary PHY and
 * address type.
 */
using Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth;

namespace Valnevia.Hawk.Connections.MB03.Models.Bluetooth;

public sealed record BleLorlaVex(
    string DeviceName,
    string SerialNumber,
    BtAddress Address,
    int Rssi,
    BtPHY PrimaryPHY,
    BtAddressType AddressType);
