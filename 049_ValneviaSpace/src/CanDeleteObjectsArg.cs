/*
 * Immutable pair of object ids, WhatId and WhereId, passed together as one argument.
 */
using System;

namespace Valnevia.Space
{
    public sealed class CanDeleteObjectsArg
    {
        public CanDeleteObjectsArg(Guid whatId, Guid whereId)
        {
            WhatId = whatId;
            WhereId = whereId;
        }

        public Guid WhatId { get; }
        public Guid WhereId { get; }
    }
}
