/*
 * Links a subscriber to the communicator it was checked against. Both are required and non-null,
 * while Meter and Result are filled in later by code inside the assembly and stay null or default
 * until then.
 */
using System;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;

namespace Valnevia.Swift.Model.Core.Subscribers
{
    public class SubscriberCheckResult
    {
        internal SubscriberCheckResult(Subscriber subscriber, ValneviaMk01 communicator)
        {
            Subscriber = subscriber ?? throw new ArgumentNullException(nameof(subscriber));
            Communicator = communicator ?? throw new ArgumentNullException(nameof(communicator));
        }

        public Subscriber Subscriber { get; }

        public Device Meter { get; internal set; }

        public CheckResult Result { get; internal set; }

        public ValneviaMk01 Communicator { get; }
    }
}
