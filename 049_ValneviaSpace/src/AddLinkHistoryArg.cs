/*
 * Describes a history entry to add to an existing link.
 */
using System;

namespace Valnevia.Space
{
    public class AddLinkHistoryArg : LinkArgBase
    {
        public AddLinkHistoryArg(ISpaceLink link, DateTimeOffset begin, DateTimeOffset? end = null, double coef = 1)
            : base()
        {
            Link = link;
            Begin = begin;
            // An omitted end becomes DateTimeOffset.MaxValue, the latest representable time.
            End = end ?? DateTimeOffset.MaxValue;
            Coef = coef;
        }

        public ISpaceLink Link { get; }
    }
}
