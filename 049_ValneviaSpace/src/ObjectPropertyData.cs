/*
 * One property of an object: its type, its current value and its earlier values.
 */
using System;
using System.Text.Json.Serialization;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public readonly struct ObjectPropertyData
    {
        public readonly PropertyType Type;
        public readonly ObjectPropertyValue CurrentValue;
        public readonly ObjectPropertyValue[] PreviousValues;

        [JsonConstructor]
        public ObjectPropertyData(PropertyType type,
            ObjectPropertyValue currentValue,
            ObjectPropertyValue[]? previousValues = null)
        {
            Type = type;
            CurrentValue = currentValue;
            // A null history becomes an empty array, so PreviousValues can always be enumerated
            // without a null check.
            PreviousValues = previousValues ?? Array.Empty<ObjectPropertyValue>();
        }
    }
}
