/*
 * Identifies a measure channel by object id, type, interval type and value type. MeasureIdentity
 * extends it with a timestamp.
 */
using System;
using NpgsqlTypes;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Measures
{
    internal class MeasureChannelInfo
    {
        public MeasureChannelInfo() { }

        /// <summary>
        /// The parameter typeId is stored in Type. Its PgName is "Type" to match the property
        /// rather than the parameter's own name.
        /// </summary>
        public MeasureChannelInfo(
            [PgName("ObjectId")] int objectId,
            [PgName("Type")] int typeId,
            [PgName("IntervalType")] short intervalType,
            [PgName("ValueType")] short valueType
        ) 
        {
            ObjectId = objectId;
            Type = typeId;
            IntervalType = intervalType;
            ValueType = valueType;
        }

        [PgName("ObjectId")]
        public int ObjectId { get; set; }

        [PgName("Type")]
        public int Type { get; set; }

        [PgName("IntervalType")]
        public short IntervalType { get; set; }

        [PgName("ValueType")]
        public short ValueType { get; set; }
    }
}
