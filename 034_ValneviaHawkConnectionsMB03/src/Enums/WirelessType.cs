/*
 * Which radio a link uses, if any; int-backed, and zero, which is the default value, is
 * WIRELESS_NONE.
 */
namespace Valnevia.Hawk.Connections.MB03.Enums;
public enum WirelessType
{
    WIRELESS_NONE = 0x00,
    WIRELESS_ZIGBEE = 0x01,
    WIRELESS_BLUETOOTH = 0x02,
}
