using System;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    /// <summary>
    /// Identifies a removed link history record by its id, its endpoints with their types, and the
    /// relation.
    /// </summary>
    public class RemovedSpaceLinkInfo
    {
        /// <summary>
        /// Идентификатор истории 
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Идентификатор объекта источника
        /// </summary>
        public Guid FromId { get; }

        /// <summary>
        /// Тип объекта источника
        /// </summary>
        public ObjectConsts FromObjectType { get; }

        /// <summary>
        /// Идентификатор объекта назначения
        /// </summary>
        public Guid ToId { get; }

        /// <summary>
        /// Тип объекта назначения
        /// </summary>
        public ObjectConsts ToObjectType { get; }

        /// <summary>
        /// Метапоинтер связи
        /// </summary>
        public Relation Relation { get; }
    }
}
