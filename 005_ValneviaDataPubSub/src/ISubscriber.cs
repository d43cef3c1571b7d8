/*
 * Declares the client side of publish-subscribe: subscribe or unsubscribe by id with an update
 * rate and filter, and receive publications through Updates.
 */
using System.Threading.Tasks;
using System;

namespace Valnevia.Data.PubSub;

public interface ISubscriber<TSubscription, TPublication>
{
	Task SubscribeAsync(
		Guid subscriptionId,
		TimeSpan updateRate,
		TSubscription subscriptionFilter,
		bool sendLastPublications);

	Task UnsubscribeAsync(Guid subscriptionId);

	/// <summary>
	/// Unsubscribe all
	/// </summary>
	Task UnsubscribeAsync();

	event EventHandler<TPublication> Updates;
}
