/*
 * One property value with the time it was recorded and its quality, the value itself held as an
 * untyped object.
 */
using System;
using System.Text.Json.Serialization;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public readonly struct ObjectPropertyValue
    {
        [JsonConstructor]
        public ObjectPropertyValue(object value, DateTimeOffset timestamp, Quality quality)
        {
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        public object Value { get; }
        public DateTimeOffset Timestamp { get; }
        public Quality Quality { get; }
    }
}
