/*
 * Internal stateless signal type; the shared static Instance holds no data and can serve every
 * use.
 */
namespace Valnevia.Swift.RCD.BLE.CrutchMessages;

internal class SetCursorToMacAddressTextBoxMessage
{
    public SetCursorToMacAddressTextBoxMessage() { }
    public static SetCursorToMacAddressTextBoxMessage Instance { get; } = new SetCursorToMacAddressTextBoxMessage();
}
