/*
 * Read-only property with its owner, current value, value array, timestamp and quality;
 * Deconstruct allows writing var (v, q, t) = property.
 */
using System;

namespace Valnevia.Data.Space;

public interface IReadOnlyProperty
{
    int Id { get; }
    IReadOnlyObject Owner { get; }
    object? Value { get; }
    PropertyValue[] Values { get; }
    DateTimeOffset Timestamp { get; }
    Quality Quality { get; }
    IPropertyDefinition Definition { get; }
    void Deconstruct(out object v, out Quality q, out DateTimeOffset t);
    event EventHandler<PropertyChangedEventArgs> Changed;
}
