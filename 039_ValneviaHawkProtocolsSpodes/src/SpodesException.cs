/*
 * Subclass of HawkException whose two constructors pass a message, and optionally an inner
 * exception, to the matching base constructors.
 */
using System;

namespace Valnevia.Hawk.Protocols.Spodes;

public class SpodesException : HawkException
{
    public SpodesException(string message) : base(message)
    {
    }

    public SpodesException(string message, Exception innerException) : base(message, innerException){}
}
