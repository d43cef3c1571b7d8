/*
 * Byte-sized codes for the Bluetooth physical layer; only values 1 and 4 are named.
 */
namespace Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
public enum BtPHY : byte
{
	PHY1M = 1,
    CodedPHY = 4
}
