// Replacement for ZeroC Ice (not served): the exceptions the replacement raises and the generated
// code catches. Ice.Exception is left out on purpose so that `using Ice;` beside `using System;`
// keeps `Exception` unambiguous.
namespace Ice
{
    public class LocalException : System.Exception
    {
        public LocalException(string message = null, System.Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A user exception raised by a servant; it travels as its type id and message.</summary>
    public class UserException : System.Exception
    {
        public UserException(string message = null) : base(message) { }
    }

    /// <summary>
    /// Derives from UserException here, so a catch of UserException takes it and a catch of
    /// LocalException or UnknownException does not; in Ice it derives from UnknownException, which
    /// is a LocalException.
    /// </summary>
    public class UnknownUserException : UserException
    {
        public UnknownUserException(string message) : base(message) { }
    }

    public class UnknownException : LocalException
    {
        public UnknownException(string message) : base(message) { }
    }

    public class UnknownLocalException : UnknownException
    {
        public UnknownLocalException(string message) : base(message) { }
    }

    public class RequestFailedException : LocalException
    {
        public RequestFailedException(Identity id, string facet, string operation, string what)
            : base($"{what}: identity '{id}', facet '{facet}', operation '{operation}'")
        {
            this.id = id;
            this.facet = facet;
            this.operation = operation;
        }

        public Identity id;
        public string facet;
        public string operation;
    }

    public class ObjectNotExistException : RequestFailedException
    {
        public ObjectNotExistException(Identity id, string facet, string operation)
            : base(id, facet, operation, "object does not exist") { }
    }

    public class FacetNotExistException : RequestFailedException
    {
        public FacetNotExistException(Identity id, string facet, string operation)
            : base(id, facet, operation, "facet does not exist") { }
    }

    public class OperationNotExistException : RequestFailedException
    {
        public OperationNotExistException(Identity id, string facet, string operation)
            : base(id, facet, operation, "operation does not exist") { }
    }

    /// <summary>
    /// Derives straight from LocalException and carries no error code; in Ice it derives from
    /// SyscallException.
    /// </summary>
    public class SocketException : LocalException
    {
        public SocketException(string message = null, System.Exception inner = null) : base(message, inner) { }
    }

    public class ConnectFailedException : SocketException
    {
        public ConnectFailedException(string message = null, System.Exception inner = null) : base(message, inner) { }
    }

    public class ConnectionRefusedException : ConnectFailedException
    {
        public ConnectionRefusedException(string message = null, System.Exception inner = null) : base(message, inner) { }
    }

    public class ConnectionLostException : SocketException
    {
        public ConnectionLostException(string message = null, System.Exception inner = null) : base(message, inner) { }
    }

    public class CommunicatorDestroyedException : LocalException
    {
        public CommunicatorDestroyedException() : base("communicator destroyed") { }
    }

    public class EndpointParseException : LocalException
    {
        public EndpointParseException(string message) : base(message) { }
    }

    public class ProxyParseException : LocalException
    {
        public ProxyParseException(string message) : base(message) { }
    }

    public class FeatureNotSupportedException : LocalException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    /// <summary>
    /// Derives straight from LocalException, so a catch of ProtocolException takes no marshal error
    /// here; in Ice it derives from ProtocolException.
    /// </summary>
    public class MarshalException : LocalException
    {
        public MarshalException(string message = null) : base(message) { }
    }

    public class UnmarshalOutOfBoundsException : MarshalException
    {
        public UnmarshalOutOfBoundsException() : base("unmarshal out of bounds") { }
    }

    public class MemoryLimitException : MarshalException
    {
        public MemoryLimitException(string message) : base(message) { }
    }

    public class NoValueFactoryException : MarshalException
    {
        public NoValueFactoryException(string message) : base(message) { }
    }

    public class UnexpectedObjectException : MarshalException
    {
        public UnexpectedObjectException(string message) : base(message) { }
    }
}
