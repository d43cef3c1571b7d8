using System;

namespace Valnevia.Space
{
    /// <summary>
    /// Carries every link history record created in one notice.
    /// </summary>
    public class SpaceLinksCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Новая истории ссылок
        /// </summary>
        public NewSpaceLinkInfo[] NewLinks { get; }
    }
}
