using System;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    /// <summary>
    /// Describes one property value change: the history id, the owning object, and the new value
    /// with its timestamp and quality.
    /// </summary>
    public class PropertyChangesInfo
    {
        public PropertyChangesInfo(
            int id,
            Guid ownerId,
            ObjectConsts ownerType,
            PropertyType propertyType,
            object? value,
            DateTimeOffset timestamp,
            Quality quality)
        {
            Id = id;
            OwnerId = ownerId;
            OwnerType = ownerType;
            PropertyType = propertyType;
            // Value may be null.
            Value = value;
            Timestamp = timestamp;
            Quality = quality;
        }

        /// <summary>
        /// Идентификатор истории измений свойства
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Идентификатор объекта владельца свойства
        /// </summary>
        public Guid OwnerId { get; }

        /// <summary>
        /// Тип объекта владельца свойства
        /// </summary>
        public ObjectConsts OwnerType { get; }

        /// <summary>
        /// Тип свойства
        /// </summary>
        public PropertyType PropertyType { get; }

        /// <summary>
        /// Новое значение свойства
        /// </summary>
        public object? Value { get; }

        /// <summary>
        /// Момент времени появления нового значения
        /// </summary>
        public DateTimeOffset Timestamp { get; }

        /// <summary>
        /// Качество нового значения
        /// </summary>
        public Quality Quality { get; }
    }
}
