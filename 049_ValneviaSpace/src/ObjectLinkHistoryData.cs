/*
 * One time entry of a link, holding start, end and coefficient as given, with no check that start
 * comes before end.
 */
using System;
using System.Text.Json.Serialization;

namespace Valnevia.Space
{
    public readonly struct ObjectLinkHistoryData
    {
        public readonly DateTimeOffset Start;
        public readonly DateTimeOffset End;
        public readonly double Coef;

        [JsonConstructor]
        public ObjectLinkHistoryData(DateTimeOffset start, DateTimeOffset end, double coef)
        {
            Start = start;
            End = end;
            Coef = coef;
        }
    }
}
