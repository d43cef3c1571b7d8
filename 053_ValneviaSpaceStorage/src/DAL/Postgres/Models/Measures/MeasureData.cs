/*
 * Holds one measured value: the four channel fields, the span from TimeBegin to TimeEnd, quality
 * and source codes, and InsertTime. It has only a parameterless constructor and no PgName
 * attributes, so it is filled through its setters.
 */
using System;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Measures
{
    internal class MeasureData
    {
        public MeasureData() { }
        public int ObjectId { get; set; }

        public int Type { get; set; }

        public short IntervalType { get; set; }

        public short ValueType { get; set; }

        public DateTime TimeBegin { get; set; }

        public DateTime TimeEnd { get; set; }

        public int Quality { get; set; }

        public short QualitySource { get; set; }

        public short Source { get; set; }

        public double Value { get; set; }

        public DateTime InsertTime { get; set; }
    }
}
