/*
 * Manages disposable subscriptions to channels given as identity channel descriptions, and raises
 * an event that carries newly added meterings.
 */
using System;

namespace Valnevia.Measures;

public interface ICimMeteringsSubscriberHelper : IDisposable
{
    void Subscribe(params IdentityChannelDescription[] identityChannelDescriptions);
                   
    void Unsubscribe(params IdentityChannelDescription[] identityChannelDescriptions);

    void UnsubscribeAll();

    event EventHandler<MeteringsAddedArgs> OnNewMeterings;
}
