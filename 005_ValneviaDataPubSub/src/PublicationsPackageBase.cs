/*
 * Pairs a subscription id with its array of updates; the constructor throws on a null array, so
 * Updates is never null.
 */
using System;

namespace Valnevia.Data.PubSub;

public class PublicationsPackageBase<TPublications>
{
    public PublicationsPackageBase(Guid subscriptionId, TPublications[] updates)
    {
        SubscriptionId = subscriptionId;
        Updates = updates ?? throw new ArgumentNullException(nameof(updates));
    }

    public Guid SubscriptionId { get; }

    public TPublications[] Updates { get; }
}
