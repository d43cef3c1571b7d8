/*
 * Byte-coded ZigBee node state; zero, which is the default value, is Offline.
 */
namespace Valnevia.Hawk.Connections.MB03.Enums.ZigBee;
public enum NodeStatus : byte
{
    Offline = 0x00,
    InProcessing = 0x01,
    Online = 0x02,
    ParentNoAnswer = 0x03,
    OutProcessing = 0x04,
}
