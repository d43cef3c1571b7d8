/*
 * Lazily yields each exception nested along the InnerException chain, outermost first; the
 * starting exception itself is never yielded.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Utils
{
    public static class ExceptionExtensions
    {
        public static IEnumerable<Exception> GetInnerExceptions(this Exception exception)
        {
            var innerException = exception;
            while (innerException.InnerException != null)
            {
				yield return innerException = innerException.InnerException;
            }
        }
    }
}
