/*
 * Settings for walking the object graph: which objects and links to follow, the direction, how
 * many hops to take and the HopFromFinded flag. The static instances are ready-made presets for
 * the common walks.
 */
namespace Valnevia.Space
{
    public class HopArgs
    {
        /// <summary>
        /// Walks down at most 20 hops over all objects and links, with HopFromFinded on.
        /// </summary>
        public static readonly HopArgs Default = new HopArgs(ObjectsFilter.All, LinksFilter.AllLinks, SearchDirection.Down, 20);
        /// <summary>
        /// The child and parent presets take one hop with HopFromFinded off; the Alive variants
        /// follow only LinksFilter.AliveLinks.
        /// </summary>
        public static readonly HopArgs AllChildren = new HopArgs(ObjectsFilter.All, LinksFilter.AllLinks, SearchDirection.Down, 1, false);
        public static readonly HopArgs AliveChildren = new HopArgs(ObjectsFilter.All, LinksFilter.AliveLinks, SearchDirection.Down, 1, false);
        public static readonly HopArgs AllParents = new HopArgs(ObjectsFilter.All, LinksFilter.AllLinks, SearchDirection.Up, 1, false);
        public static readonly HopArgs AliveParents = new HopArgs(ObjectsFilter.All, LinksFilter.AliveLinks, SearchDirection.Up, 1, false);
        public HopArgs(
            ObjectsFilter? objectsFilter = null,
            LinksFilter? linksFilter = null,
            SearchDirection direction = SearchDirection.Down,
            uint hopCount = 20,
            bool hopFromFinded = true)
        {
            // Null filters fall back to ObjectsFilter.All and LinksFilter.AllLinks.
            ObjectsFilter = objectsFilter ?? ObjectsFilter.All;
            LinksFilter = linksFilter ?? LinksFilter.AllLinks;
            Direction = direction;
            HopCount = hopCount;
            HopFromFinded = hopFromFinded;
        }

        /// <summary>
        /// Same as Default except for the hop count and flag given by the caller.
        /// </summary>
        public static HopArgs DownWithLimit(uint hopCount, bool hopFromFinded = true)
        {
            return new(ObjectsFilter.All, LinksFilter.AllLinks, SearchDirection.Down, hopCount, hopFromFinded);
        }

        public ObjectsFilter ObjectsFilter { get; }
        public LinksFilter LinksFilter { get; }
        public SearchDirection Direction { get; }
        public uint HopCount { get; }
        public bool HopFromFinded { get; }
    }
}
