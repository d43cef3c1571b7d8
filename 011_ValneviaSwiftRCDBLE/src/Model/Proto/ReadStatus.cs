/*
 * Whether a read found a configured device or no configuration.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Proto;


internal enum ReadStatus
{
    Configured,
    NoConfiguration
}
