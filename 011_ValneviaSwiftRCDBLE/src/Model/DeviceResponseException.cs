/*
 * Declares a plain Exception subclass with the three standard constructors: none, a message, or a
 * message with an inner exception.
 */
namespace Valnevia.Swift.RCD.BLE.Model;

public class DeviceResponseException : Exception
{
    public DeviceResponseException()
    {
    }

    public DeviceResponseException(string message) : base(message)
    {
    }

    public DeviceResponseException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
