/*
 * Pairs a converted measure with the time it was inserted, as produced by ToVersion4Db from a
 * Metering2.
 */
using System;

namespace Valnevia.Measures
{
    public readonly struct DbMeasure
    {
        public DbMeasure(Data.Measures.Measure measure, DateTimeOffset insertTime)
        {
            Measure = measure;
            InsertTime = insertTime;
        }

        public readonly Data.Measures.Measure Measure;
        public readonly DateTimeOffset InsertTime;
    }
}
