using System;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    /// <summary>
    /// Describes one created link history record: both endpoints with their types, the relation,
    /// the coefficient, and the Begin–End validity interval.
    /// </summary>
    public class NewSpaceLinkInfo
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

        /// <summary>
        /// Коэффициент связи
        /// </summary>
        public double Coef { get; }

        /// <summary>
        /// Начало истории "С..."
        /// </summary>
        public DateTimeOffset Begin { get; }

        /// <summary>
        /// Окончание истории "...по..."
        /// </summary>
        public DateTimeOffset End { get; }
    }
}
