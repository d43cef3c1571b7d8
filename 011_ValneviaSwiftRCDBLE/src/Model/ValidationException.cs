/*
 * Declares an Exception subclass with a parameterless constructor and a message constructor.
 */
namespace Valnevia.Swift.RCD.BLE.Model;

public class ValidationException : Exception
{
   public ValidationException()
   {
   }

   public ValidationException(string message) : base(message)
   {
   }
}
