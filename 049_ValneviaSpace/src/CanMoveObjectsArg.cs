/*
 * Immutable set of three object ids, WhatId, FromId and WhereId, passed together as one argument.
 */
using System;

namespace Valnevia.Space
{
    public sealed class CanMoveObjectsArg
    {
        public CanMoveObjectsArg(Guid whatId, Guid whereId, Guid fromId)
        {
            WhatId = whatId;
            WhereId = whereId;
            FromId = fromId;
        }

        public Guid WhatId { get; }
        public Guid FromId { get; }
        public Guid WhereId { get; }
    }
}
