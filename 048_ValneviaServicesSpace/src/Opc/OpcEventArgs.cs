using System;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Services.Space.Opc
{
    /// <summary> A property value to set on an object being added </summary>
    public class ObjectPropertyArg
    {
        public IOpcPropertyDefinition PropertyDefinition { get; set; }
        public object Value { get; set; }
        public Quality Quality { get; set; } = Quality.Good;
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;
    }

    /// <summary> An object of the OPC space (deleted, for example) </summary>
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(IOpcObject @object) => Object = @object;

        public IOpcObject Object { get; }
    }

    /// <summary> An object added to its parent </summary>
    public class ObjectCreatedArgs : EventArgs
    {
        public ObjectCreatedArgs(IOpcObject parent, IOpcObject @object)
        {
            Parent = parent;
            Object = @object;
        }

        public IOpcObject Parent { get; }

        public IOpcObject Object { get; }
    }

    /// <summary> A property added to its object </summary>
    public class PropertyCreatedArgs : EventArgs
    {
        public PropertyCreatedArgs(IOpcProperty property) => Property = property;

        public IOpcProperty Property { get; }
    }

    /// <summary> The store's database could not be reached </summary>
    public class ConnectionFailArg : EventArgs
    {
        public ConnectionFailArg(string connectionString, string message)
        {
            ConnectionString = connectionString;
            Message = message;
        }

        public string ConnectionString { get; }

        public string Message { get; }
    }
}
