/*
 * Stateless signal type; the shared static Instance holds no data, so one object can serve every
 * send.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valnevia.Swift.RCD.BLE.CrutchMessages;

public class SetCursorToMeterSerialAdrresTextBoxMessage
{
    public SetCursorToMeterSerialAdrresTextBoxMessage() { }
    public static SetCursorToMeterSerialAdrresTextBoxMessage Instance { get; } = new SetCursorToMeterSerialAdrresTextBoxMessage();
}
