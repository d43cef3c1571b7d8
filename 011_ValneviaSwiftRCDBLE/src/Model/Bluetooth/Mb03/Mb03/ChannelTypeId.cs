/*
 * Channel identifiers: 0x01 for Dp01, 0x02 for the transparent channel.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

public enum ChannelTypeId 
{
    Dp01 = 0x01,
    TransparentChannel = 0x02,
}
