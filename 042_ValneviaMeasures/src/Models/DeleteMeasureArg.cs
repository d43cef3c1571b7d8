/*
 * Names one measure channel and a UTC end time for a delete request.
 */
using System;

namespace Valnevia.Measures.Models;

public class DeleteMeasureArg
{
    public DeleteMeasureArg(MeasureChannelIdentity identity, DateTime end)
    {
        // Any End whose Kind is not Utc, Unspecified included, throws ArgumentException before
        // either property is set.
        if (end.Kind != DateTimeKind.Utc) throw new ArgumentException("begin kind must be utc");

        End = end;
        Identity = identity;
    }

    public MeasureChannelIdentity Identity { get; }
    public DateTime End { get; }
}
