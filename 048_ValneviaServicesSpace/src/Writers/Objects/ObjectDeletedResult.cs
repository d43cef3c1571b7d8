/*
 * Holds the objects and links removed by a delete as arrays. A null sequence becomes a shared
 * empty array, so both properties are non-null after construction.
 */
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space.Writers.Objects;

public class ObjectDeletedResult<O, L>
    where O : IReadOnlyObject
    where L : ILink
{
    /// <summary>
    /// One instance is shared per type pair, so every result built from null input hands out the
    /// same empty array.
    /// </summary>
    private static readonly O[] EmptyObjectsArray = new O[0];
    private static readonly L[] EmptyLinksArray = new L[0];

    public ObjectDeletedResult(IEnumerable<O>? deletedObjects, IEnumerable<L>? deletedLinks)
    {
        if (deletedObjects == null)
        {
            DeletedObjects = EmptyObjectsArray;
        }
        else
        {
            DeletedObjects = deletedObjects.ToArray();
        }

        if (deletedLinks == null)
        {
            DeletedLinks = EmptyLinksArray;
        }
        else
        {
            DeletedLinks = deletedLinks.ToArray();
        }
    }
    public O[] DeletedObjects { get; set; }

    public L[] DeletedLinks { get; set; }
}
