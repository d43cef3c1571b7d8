using System;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Представляет настройки маршрута для обмена данными с Mercury TCP/IP терминалами
    /// </summary>
    public sealed record RouteSettings
    {
        /// <summary>
        /// Создаёт новый объект <see cref="RouteSettings"/> по умолчанию
        /// </summary>
        public RouteSettings(int RetryCount,
            TimeSpan AnswerTimeout,
            TimeSpan AnswerEndTimeout)
        {
            // Stored without range checks, so zero or negative retry counts and timeouts pass
            // through unchanged.
            this.RetryCount = RetryCount;
            this.AnswerTimeout = AnswerTimeout;
            this.AnswerEndTimeout = AnswerEndTimeout;
        }

        public int RetryCount { get; init; }

        /// <summary>
        /// TimeSpan keeps the unit explicit, e.g. TimeSpan.FromMilliseconds(500) rather than a bare
        /// 500.
        /// </summary>
        public TimeSpan AnswerTimeout { get; init; }

        public TimeSpan AnswerEndTimeout { get; init; }

        public void Deconstruct(out int RetryCount,
            out TimeSpan AnswerTimeout,
            out TimeSpan AnswerEndTimeout)
        {
            RetryCount = this.RetryCount;
            AnswerTimeout = this.AnswerTimeout;
            AnswerEndTimeout = this.AnswerEndTimeout;
        }
    }
}
