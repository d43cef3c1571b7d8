/*
 * Holds one past value of a property. It is tied to the property by PropertyId, has no Id of its
 * own and has no PgName attributes.
 */
using System;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Properties
{
    internal class PropertyHistoryData
    {
        public PropertyHistoryData() { }

        public PropertyHistoryData(
            int propertyId,
            string value,
            short valueType,
            DateTime timestamp,
            int quality
        )
        { 
            PropertyId = propertyId;
            Value = value;
            ValueType = valueType;
            Timestamp = timestamp;
            Quality = quality;
        }

        public int PropertyId { get; set; }

        /// <summary>
        /// Value is nullable even though the constructor takes a non-nullable string, so a null can
        /// only arrive through the setter.
        /// </summary>
        public string? Value { get; set; }

        public short ValueType { get; set; }

        public DateTime Timestamp { get; set; }

        public int Quality { get; set; }
    }
}
