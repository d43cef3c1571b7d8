/*
 * Property record with the NewPropertyData fields plus its own Id. The value is held as a string
 * next to a ValueType code.
 */
using NpgsqlTypes;
using System;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Properties
{
    internal class PropertyData
    {
        public PropertyData() { }

        /// <summary>
        /// Unlike in NewPropertyData, these constructor parameters have no PgName attributes. Value
        /// is declared as a non-nullable string here, while PropertyHistoryData allows null.
        /// </summary>
        public PropertyData(
            int id,
            short typeId,
            int objectId,
            string value,
            short valueType,
            DateTime timestamp,
            int quality,
            bool isHistory
        ) 
        {
            Id = id;
            TypeId = typeId;
            ObjectId = objectId;
            Value = value;
            ValueType = valueType;
            Timestamp = timestamp;
            Quality = quality;
            IsHistory = isHistory;
        }

        [PgName("Id")]
        public int Id { get; set; }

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
