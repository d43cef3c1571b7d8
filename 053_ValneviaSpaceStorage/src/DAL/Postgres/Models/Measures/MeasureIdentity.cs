/*
 * Adds a Time to the channel fields inherited from MeasureChannelInfo, so the pair names one point
 * in time on a channel.
 */
using System;
using NpgsqlTypes;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Measures
{
    internal class MeasureIdentity: MeasureChannelInfo
    {
        public MeasureIdentity() { }

        /// <summary>
        /// Passes the four channel values to the base constructor and then sets Time.
        /// </summary>
        public MeasureIdentity(
            [PgName("ObjectId")] int objectId,
            [PgName("Type")] int type,
            [PgName("IntervalType")] short intervalType,
            [PgName("ValueType")] short valueType,
            [PgName("Time")] DateTime time
        ) : base(objectId, type, intervalType, valueType)
        {
            Time = time;
        }

        [PgName("Time")]
        public DateTime Time { get; set; }
    }
}
