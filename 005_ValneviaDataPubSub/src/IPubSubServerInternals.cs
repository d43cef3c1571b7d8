using System;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Data.PubSub;

public interface IPubSubServerInternals<TSubscription, TPublication>
{
	/// <summary>
	/// Managers are per client, so a client id resolves to one manager id.
	/// </summary>
	Guid GetManagerId(Guid clientId);

	long GetSubscriptionsHash(Guid clientId);

	/// <summary>
	/// The parameters mirror ISubscriber.SubscribeAsync plus the client's identity and buffer size.
	/// </summary>
	Task<IPubSubManager<TSubscription, TPublication>> Subscribe(
		Guid clientId,
		string clientName,
		int bufferSize,
		Guid subscriptionId,
		TimeSpan updateRate,
		TSubscription subscription,
		bool sendLastPublications);

	Task<IPubSubManager<TSubscription, TPublication>> Unsubscribe(
		Guid clientId,
		Guid subscriptionId);

	/// <summary>
	/// Method invoked by the client subscriber
	/// </summary>
	/// <param name="clientId">client id</param>
	/// <param name="publishAction">callback implemented in client</param>
	/// <param name="cancellationToken">token to cancel all publications</param>
	Task StartPublishUpdates(
		Guid clientId,
		Action<PublicationsPackageBase<TPublication>>
		publishAction,
		CancellationToken cancellationToken);
}
