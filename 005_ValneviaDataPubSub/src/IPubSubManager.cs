using Valnevia.Data.Buffers;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace Valnevia.Data.PubSub;

/// <summary>
/// Publish-Subscribe data manager per client
/// - owns the task for sending publications to clients
/// - transports messages into external/final buffer
/// </summary>
public interface IPubSubManager<TSubscription, TPublication>
{
	void ProcessPublications(TPublication[] publications);

	int Publish(Action<PublicationsPackageBase<TPublication>> publishAction);

	/// <summary>
	/// This is the task the manager owns for sending publications; the cancellation token stops it.
	/// </summary>
	Task RunPublishAsync(
		Action<PublicationsPackageBase<TPublication>> publishAction,
		CancellationToken cancellation);

	void Subscribe(Guid subscriptionId, TimeSpan updateRate, TSubscription subscription);

	void Unsubscribe(Guid subscriptionId);

	/// <summary>
	/// Removes every subscription this manager holds, unlike Unsubscribe, which removes one by id.
	/// </summary>
	void UnsubscribeAll();

	string ClientFullName { get; }

	Guid ClientId { get; }

	string ClientName { get; }

	FixedSizeBufferBase<TPublication> ExternalBuffer { get; }

	int SamplingRateMs { get; }

	DateTime LastPublishTimestamp { get; }

	Guid ManagerId { get; }

	long SubscriptionsHash { get; }
}
