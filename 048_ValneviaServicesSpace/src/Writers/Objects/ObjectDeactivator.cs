/*
 * Deactivates objects by first asking storage to deactivate the whole batch, with each timestamp
 * converted to UTC, and then closing the matching in-memory links. For each object, its loaded
 * incoming and outgoing links get the end of their first time interval set to the object's
 * timestamp. Links that are not loaded are left as they are.
 */
using Valnevia.Data;
using System;
using System.Linq;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space.Writers.Objects;

internal static class ObjectDeactivator<O, P, L>
    where O : SpaceObject
    where P : Property
    where L : Link
{
    public static void Deactivate(WriterContext<O, P, L> writerContext, params (O object_, DateTimeOffset timestamp)[] what)
    {
        writerContext.Context.Storage.DeactivateObjects(what.Select(o => new RemoveObjectArgs(o.object_.Id, o.timestamp.ToUniversalTime().DateTime)));
        foreach (var (object_, timestamp) in what)
        {
            DeactivateObject(object_, timestamp);
        }
    }

    private static void DeactivateObject(O object_, DateTimeOffset timestamp, bool first = true)
    {
        // Incoming links are closed only when they are loaded and first is true; Deactivate relies
        // on the default of true.
        if (object_.IsIncomingLinksLoaded & first)
        {
            foreach (var link in object_.AllIncomingLinks.Cast<L>())
            {
                DeactivateLink(link, timestamp);
            }
        }

        if (object_.IsLinksLoaded)
        {
            foreach (var link in object_.AllLinks.Cast<L>())
            {
                DeactivateLink(link, timestamp);
            }
        }
    }

    /// <summary>
    /// Takes the timestamp as the new end of the link's first interval and keeps its From and Coef.
    /// </summary>
    private static void DeactivateLink(L link, DateTimeOffset timestamp)
    {
        // Expects Times to hold at least one entry, since an empty collection makes this index
        // throw.
        var val = link.Times[0];
        link.Times[0] = new TimeIntervalWithK(val.From, timestamp, link.Times[0].Coef);
    }
}
