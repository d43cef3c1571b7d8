/*
 * Declares an exception type with no state of its own, and each constructor passes its arguments
 * to the matching Exception constructor.
 */
using System;

namespace Valnevia.Swift.RCD.BLE.Model.Exceptions
{
    public class HopeException : Exception
    {

        public HopeException()
        {
        }

        public HopeException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception reachable through InnerException.
        /// </summary>
        public HopeException(string message, Exception innerException)
            : base(message, innerException)
        {
            
        }
    }
}
