using System;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    /// <summary>
    /// Describes one created object together with the parent it was added under.
    /// </summary>
    public class NewSpaceObjectInfo
    {
        /// <summary>
        /// Идентификатор "родителя"
        /// </summary>
        public Guid ParentId { get; }

        /// <summary>
        /// Идентификатор объекта
        /// </summary>
        public Guid ObjectId { get; }

        /// <summary>
        /// Имя объекта
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Тип объекта
        /// </summary>
        public ObjectConsts Type { get; }
    }
}
