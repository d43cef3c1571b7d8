/*
 * Identifies one stored value in a property's history by owner object, property type and
 * timestamp.
 */
using Valnevia.Data.Space;
using System;

namespace Valnevia.Space
{
    public sealed class DeletePropertyHistoryValueArg
    {
        public DeletePropertyHistoryValueArg(ISpaceObject owner, PropertyType property, DateTimeOffset timestamp)
        {
            // A null owner is rejected at once; the property and timestamp are value types.
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            Property = property;
            Timestamp = timestamp;
        }

        public ISpaceObject Owner { get; }
        public PropertyType Property { get; }
        public DateTimeOffset Timestamp { get; }
    }
}
