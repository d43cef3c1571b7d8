/*
 * Debounces events. Each Raise disposes the pending one-shot timer and starts a new one carrying
 * the latest argument. AggregatedEvent is then raised from the timer's thread-pool callback once
 * the delay passes without another Raise. Handlers receive the aggregator as sender.
 */
using System;
using System.Threading;

namespace Valnevia.Utils.Helpers
{
    public class EventsAggregatorWithDelay<T>
    {
        private readonly TimeSpan _delay;
        private Timer _timer;

        public EventsAggregatorWithDelay(TimeSpan delay)
        {
            if (delay.TotalSeconds < 0 || delay.TotalMilliseconds > Int32.MaxValue)
            {
                throw new ArgumentException();
            }

            this._delay = delay;
        }
        public void Raise(object sender, T e)
        {
            _timer?.Dispose();
            _timer = new Timer(RaiseFinalEvent, e, (int)_delay.TotalMilliseconds, Timeout.Infinite);
        }
        public event EventHandler<T> AggregatedEvent;

        private void RaiseFinalEvent(object e)
        {
            AggregatedEvent?.Invoke(this, (T)e);
        }
    }
}
