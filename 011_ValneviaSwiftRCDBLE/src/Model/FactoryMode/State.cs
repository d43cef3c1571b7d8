/*
 * Factory-mode record progress: Error is -1, then Added through Success run from 0 to 3.
 */
namespace Valnevia.Swift.RCD.BLE.Model.FactoryMode;

public enum State
{
    Error = -1,
    Added, // 0
    PinCodeObtained, // 1
    PinCodeWritten, // 2
    Success // 3
}
