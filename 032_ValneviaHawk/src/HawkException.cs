/*
 * Exception type for this library, whose constructors forward their arguments to Exception
 * unchanged.
 */
namespace Valnevia.Hawk
{
    public class HawkException : Exception
    {
        public HawkException() : base()
        {
        }

        public HawkException(string? message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure reachable through InnerException.
        /// </summary>
        public HawkException(string? message, Exception? innerException) : base(message, innerException)
        {
        }
    }
}
