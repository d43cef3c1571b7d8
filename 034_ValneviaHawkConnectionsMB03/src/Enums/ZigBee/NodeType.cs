/*
 * Byte-coded ZigBee node role; zero, which is the default value, is Unknown.
 */
namespace Valnevia.Hawk.Connections.MB03.Enums.ZigBee;
public enum NodeType : byte
{
    Unknown = 0x00,
    Coordinator = 0x01,
    Router = 0x02,
    EndPoint = 0x03,
    SleepingEndPoint = 0x04,
}
