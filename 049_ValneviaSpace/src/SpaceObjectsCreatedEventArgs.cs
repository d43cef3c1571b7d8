/*
 * Event data listing newly created objects with parent, id, name and type.
 */
using System;

namespace Valnevia.Space
{
    public class SpaceObjectsCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Созданные объекты
        /// </summary>
        public NewSpaceObjectInfo[] CreatedObjects { get; }
    }
}
