/*
 * Bundles everything an object search needs: start object ids, the query text and where to match
 * it, object constraints, how to walk the graph and which page to return. Instances are immutable;
 * each extension method builds a new instance with one part replaced and the rest carried over.
 * The two constructors apply different defaults, most visibly for paging.
 */
using System;

namespace Valnevia.Space
{
    public static class SearchObjectsArgExtentions
    {
        public static SearchObjectsArg WithStartIds(this SearchObjectsArg args, Guid[] startIds)
        {
            return new(startIds, args.SearchQuery, args.ObjectsConstraints, args.HopArgs, args.Pagination);
        }

        public static SearchObjectsArg WithHopArgs(this SearchObjectsArg args, HopArgs hopArgs)
        {
            return new(args.StartIds, args.SearchQuery, args.ObjectsConstraints, hopArgs, args.Pagination);
        }

        public static SearchObjectsArg WithPagination(this SearchObjectsArg args, Pagination pagination)
        {
            return new(args.StartIds, args.SearchQuery, args.ObjectsConstraints, args.HopArgs, pagination);
        }

        public static SearchObjectsArg WithPagination(this SearchObjectsArg args, uint take, uint skip)
        {
            return new(args.StartIds, args.SearchQuery, args.ObjectsConstraints, args.HopArgs, new Pagination(take, skip));
        }
    }

    public class SearchObjectsArg
    {
        public SearchObjectsArg(string expr, SearchObjectWhereArg[] whereSearch, ObjectsFilter objectsFilter, Guid[] startIds)
        {
            // A null start list becomes empty here, unlike the other constructor, which keeps
            // startIds as given.
            StartIds = startIds ?? Array.Empty<Guid>();
            SearchQuery = new SearchQuery(expr, whereSearch);
            ObjectsConstraints = ObjectsConstraints.ByFilter(objectsFilter);
            // HopArgs.Default walks downward for at most 20 hops.
            HopArgs = HopArgs.Default;
            // Pagination() means take uint.MaxValue and skip 0, unlike the take-10, skip-0 default
            // of the other constructor.
            Pagination = new Pagination();
        }

        public SearchObjectsArg(Guid[] startIds, 
            SearchQuery? searchQuery = null, 
            ObjectsConstraints? objectsConstraints = null, 
            HopArgs? hopArgs = null,
            Pagination? pagination = null)
        {
            StartIds = startIds;
            SearchQuery = searchQuery ?? SearchQuery.Empty;
            ObjectsConstraints = objectsConstraints ?? ObjectsConstraints.Any;
            HopArgs = hopArgs ?? HopArgs.Default;
            Pagination = pagination ?? new Pagination(10, 0);
        }

        public static SearchObjectsArg ByName(string expr, ObjectsFilter objectsFilter, Guid[] startIds)
        {
            // Matches expr against object names only.
            return new SearchObjectsArg(expr, new[] { SearchObjectWhereArg.ByName() }, objectsFilter, startIds);
        }

        public Guid[] StartIds { get; }
        public SearchQuery SearchQuery { get; }
        public ObjectsConstraints ObjectsConstraints { get; }
        public HopArgs HopArgs { get; }
        public Pagination Pagination { get; }
    }
}
