using System;

namespace Valnevia.Space
{
    public class SpacePropertiesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// propertiesChanges must not be null. An empty array is accepted.
        /// </summary>
        public SpacePropertiesChangedEventArgs(Guid subscriptionId, PropertyChangesInfo[] propertiesChanges)
        {
            SubscriptionId = subscriptionId;
            PropertiesChanges = propertiesChanges ?? throw new ArgumentNullException(nameof(propertiesChanges));
        }
        /// <summary>
        /// Идентификатор подписки на испульсью от которой приходят данные
        /// </summary>
        public Guid SubscriptionId { get; }

        /// <summary>
        /// Изменения свойств объектов
        /// </summary>
        public PropertyChangesInfo[] PropertiesChanges { get; }
    }
}
