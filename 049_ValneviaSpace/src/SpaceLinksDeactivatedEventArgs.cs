using System;

namespace Valnevia.Space
{
    /// <summary>
    /// Carries every link history record deactivated in one notice.
    /// </summary>
    public class SpaceLinksDeactivatedEventArgs : EventArgs
    {
        /// <summary>
        /// История ссылок, которые были деактивированы 
        /// </summary>
        public DeactivatedSpaceLinkInfo[] DeactivatedLinks { get; }
    }
}
