using Valnevia.Data.Measures;
using System;

namespace Valnevia.Measures
{
    public class NewMeasuresEventArgs : EventArgs
    {
        /// <summary>
        /// Rejects a null array, but keeps the given array itself, so later changes to it show
        /// through Measures.
        /// </summary>
        public NewMeasuresEventArgs(Guid subscriptionId, Measure[] measures)
        {
            SubscriptionId = subscriptionId;
            Measures = measures ?? throw new ArgumentNullException(nameof(measures));
        }

        /// <summary>
        /// Gets an <see cref="Guid"/> containing identifier for subscription to measures.
        /// </summary>
        public Guid SubscriptionId { get; }

        public Measure[] Measures { get; }
    }
}
