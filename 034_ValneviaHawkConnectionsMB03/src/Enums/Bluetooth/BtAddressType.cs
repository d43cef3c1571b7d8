/*
 * One-byte tag telling whether a Bluetooth device address is public or random.
 */
namespace Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
public enum BtAddressType : byte
{
    PublicAddress = 0x00,
    RandomAddress = 0x01,
}
