/*
 * Extends removed-link data with the moment the link history ended.
 */
using System;

namespace Valnevia.Space
{
    public class DeactivatedSpaceLinkInfo : RemovedSpaceLinkInfo
    {
        /// <summary>
        /// История деактивирована
        /// </summary>
        public DateTimeOffset End { get; }
    }
}
