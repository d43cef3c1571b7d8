/*
 * Describes moving an object from one object to another, built only through two factories.
 * CreateWithHistory sets SaveHistoryFlag and accepts an optional move timestamp. Create clears the
 * flag and always leaves the timestamp null.
 */
using System;

namespace Valnevia.Space
{
    public sealed class MoveObjectArg
    {
        public static MoveObjectArg CreateWithHistory(ISpaceObject movingObject, ISpaceObject fromObject,
            ISpaceObject toObject, DateTimeOffset? movingTimestamp = null)
        {
            // The timestamp may still be null here, so a consumer cannot count on it being set
            // when SaveHistoryFlag is true.
            return new MoveObjectArg(movingObject, fromObject, toObject, movingTimestamp, true);
        }

        public static MoveObjectArg Create(ISpaceObject movingObject, ISpaceObject fromObject,
            ISpaceObject toObject)
            => new MoveObjectArg(movingObject, fromObject, toObject, null, false);

        private MoveObjectArg(ISpaceObject movingObject, ISpaceObject fromObject, ISpaceObject toObject,
            DateTimeOffset? movingTimestamp, bool saveHistoryFlag)
        {
            MovingObject = movingObject;
            FromObject = fromObject;
            ToObject = toObject;
            MovingTimestamp = movingTimestamp;
            SaveHistoryFlag = saveHistoryFlag;
        }

        public ISpaceObject MovingObject { get; }

        public ISpaceObject FromObject { get; }

        public ISpaceObject ToObject { get; }

        public DateTimeOffset? MovingTimestamp { get; }

        public bool SaveHistoryFlag { get; }
    }
}
