using System;
using System.Collections.Generic;
using System.Threading;

using Valnevia.Swift.Model.Objects.Devices;

namespace Valnevia.Swift.Model.Core.Subscribers
{
    /// <summary>
    /// Список подписчиков.
    /// </summary>
    public interface ISubscribers
    {
        /// <summary>
        /// Получить список подписчиков для указанного коммуникатора.
        /// </summary>
        /// <param name="communicator">Коммуникатор.</param>
        IEnumerable<Subscriber> SubscribersForCommunicator(ValneviaMk01 communicator);

        /// <summary>
        /// Проверить список подписчиков на корректность.
        /// </summary>
        /// <param name="cancellation">Cancellation token.</param>
        /// <param name="communicators">Коммуникаторы.</param>
        IEnumerable<SubscriberCheckResult> CheckSubscribers(CancellationToken cancellation, params ValneviaMk01[] communicators);

        /// <summary>
        /// Event "Changed".
        /// </summary>
        event EventHandler Changed;
    }
}
