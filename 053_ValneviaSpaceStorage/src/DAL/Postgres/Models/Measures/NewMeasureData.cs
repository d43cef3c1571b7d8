/*
 * Carries the fields of a measure value: channel keys, time span, quality, quality source, source
 * and value. It matches MeasureData except that it has no InsertTime and carries PgName attributes
 * that name each PostgreSQL field.
 */
using System;
using NpgsqlTypes;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Measures
{
    internal class NewMeasureData
    {
        public NewMeasureData() { }

        /// <summary>
        /// Copies all ten values in the order given, with TimeBegin and TimeEnd stored as passed.
        /// Unlike most other model constructors here, these parameters carry no PgName attributes.
        /// </summary>
        internal NewMeasureData(
            int objectId, 
            int type, 
            short intervalType, 
            short valueType, 
            DateTime timeBegin, 
            DateTime timeEnd, 
            int quality, 
            short qualitySource, 
            short source, 
            double value
        ) 
        {
            ObjectId = objectId;
            Type = type;
            IntervalType = intervalType;
            ValueType = valueType;
            TimeBegin = timeBegin;
            TimeEnd = timeEnd;
            Quality = quality;
            QualitySource = qualitySource;
            Source = source;
            Value = value;
        }

        [PgName("ObjectId")]
        public int ObjectId { get; set; }

        [PgName("Type")]
        public int Type { get; set; }

        [PgName("IntervalType")]
        public short IntervalType { get; set; }

        [PgName("ValueType")]
        public short ValueType { get; set; }

        [PgName("TimeBegin")]
        public DateTime TimeBegin { get; set; }

        [PgName("TimeEnd")]
        public DateTime TimeEnd { get; set; }

        [PgName("Quality")]
        public int Quality { get; set; }

        [PgName("QualitySource")]
        public short QualitySource { get; set; }

        [PgName("Source")]
        public short Source { get; set; }

        [PgName("Value")]
        public double Value { get; set; }

    }
}
