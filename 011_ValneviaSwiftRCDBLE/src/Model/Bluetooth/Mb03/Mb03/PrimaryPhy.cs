/*
 * Primary PHY codes, 1 and 3, read from byte 7 of a scanner report.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

public enum PrimaryPhy
{
    OneMPHY = 1,
    CodedPHY = 3
}
