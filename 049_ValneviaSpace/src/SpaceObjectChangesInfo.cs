using System;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    /// <summary>
    /// NewName and NewType are nullable, so one notice can carry a name change, a type change, or
    /// both.
    /// </summary>
    public class SpaceObjectChangesInfo
    {
        /// <summary>
        /// Идентификатор изменённого объекта
        /// </summary>
        public Guid ObjectId { get; }

        /// <summary>
        /// Новое имя объекта
        /// </summary>
        public string? NewName { get; }

        /// <summary>
        /// Новый тип объекта
        /// </summary>
        public ObjectConsts? NewType { get; }
    }
}
