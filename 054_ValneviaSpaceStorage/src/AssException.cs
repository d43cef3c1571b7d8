/*
 * Declares an exception type whose two constructors pass a message, and optionally an inner
 * exception, straight to Exception.
 */
using System;

namespace Valnevia.Space.Storage
{
    public class AssException : Exception
    {
        public AssException(string message) : base(message)
        {
        }

        public AssException(string message, Exception e) : base(message, e)
        {
        }
    }
}
