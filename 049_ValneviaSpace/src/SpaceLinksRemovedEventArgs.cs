using System;

namespace Valnevia.Space
{
    /// <summary>
    /// Carries every link history record removed in one notice.
    /// </summary>
    public class SpaceLinksRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// История ссылок, которые были удалены
        /// </summary>
        public RemovedSpaceLinkInfo[] RemovedLinks { get; }
    }
}
