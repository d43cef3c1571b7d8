using System;

namespace Valnevia.Swift.Model
{
    /// <summary>
    /// An error of the configurator model that is shown to the user as it is.
    /// </summary>
    public class SwiftException : Exception
    {
        public SwiftException(string message) : base(message)
        {
        }

        public SwiftException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
