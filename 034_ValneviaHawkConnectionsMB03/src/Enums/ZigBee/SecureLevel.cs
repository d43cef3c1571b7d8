/*
 * Byte-coded ZigBee security level; only 0 (no security) and 5 (encryption) are named.
 */
namespace Valnevia.Hawk.Connections.MB03.Enums.ZigBee;
public enum SecureLevel : byte
{
    NoSecure = 0x00,
    Encryption = 0x05,
}
