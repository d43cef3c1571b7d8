/*
 * Holds a property value for an object, with no Id field: type, owning object, the value as a
 * string with a ValueType code, timestamp, quality and an IsHistory flag. TypeId is a short here,
 * while the link and object type ids are int.
 */
using NpgsqlTypes;
using System;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Properties
{
    internal class NewPropertyData
    {
        public NewPropertyData() { }

        /// <summary>
        /// Each parameter's PgName matches the property it fills, so the names line up with the
        /// PostgreSQL fields.
        /// </summary>
        public NewPropertyData(
            [PgName("TypeId")] short typeId,
            [PgName("ObjectId")] int objectId,
            [PgName("Value")] string value,
            [PgName("ValueType")] short valueType,
            [PgName("Timestamp")] DateTime timestamp,
            [PgName("Quality")] int quality,
            [PgName("IsHistory")] bool isHistory
        )
        {
            TypeId = typeId;
            ObjectId = objectId;
            Value = value;
            ValueType = valueType;
            Timestamp = timestamp;
            Quality = quality;
            IsHistory = isHistory;
        }
        
        [PgName("TypeId")]
        public short TypeId { get; set; }

        [PgName("ObjectId")]
        public int ObjectId { get; set; }

        [PgName("Value")]
        public string Value { get; set; }

        [PgName("ValueType")]
        public short ValueType { get; set; }

        [PgName("Timestamp")]
        public DateTime Timestamp { get; set; }

        [PgName("Quality")]
        public int Quality { get; set; }

        [PgName("IsHistory")]
        public bool IsHistory { get; set; }
                
    }
}
