/*
 * Event data listing the ids of objects that were removed.
 */
using System;

namespace Valnevia.Space
{
    public class SpaceObjectsRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Удалённые объекты
        /// </summary>
        public Guid[] RemovedObjectsIds { get; }
    }
}
