/*
 * Whether a command reads or writes a device configuration.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Commands;

public enum CommandType
{
    Read,
    Write
}
