/*
 * Marks a span from HoleBegin to HoleEnd for one channel. The channel fields are the same four as
 * in MeasureChannelInfo but are declared here rather than inherited.
 */
using System;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Measures
{
    internal class MeasureHole
    {
        public MeasureHole() { }

        public int ObjectId { get; set; }

        public int Type { get; set; }

        public short IntervalType { get; set; }

        public short ValueType { get; set; }

        public DateTime HoleBegin { get; set; }

        public DateTime HoleEnd { get; set; }
    }
}
