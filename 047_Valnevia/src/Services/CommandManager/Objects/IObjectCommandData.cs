/*
 * A typed property bag for a command or its result, keyed by integer property type and described
 * by a Definition. Get takes a caller default.
 */
using Valnevia.Services.CommandManager.Commands;

namespace Valnevia.Services.CommandManager.Objects
{
    public interface IObjectCommandData
    {
        T Get<T>(int propertyType, T defaultValue = default(T));
        void Set(int propertyType, object value);
        bool TrySet(int propertyType, object value);

        Definition Definition { get; }
        IEnumerable<ObjectCommandProperty> Properties { get; }
    }
}
