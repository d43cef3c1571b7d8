/*
 * Event data listing objects whose name or type changed.
 */
using System;

namespace Valnevia.Space
{
    public class SpaceObjectsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Изменения объектов
        /// </summary>
        public SpaceObjectChangesInfo[] ChangedObjects { get; }
    }
}
