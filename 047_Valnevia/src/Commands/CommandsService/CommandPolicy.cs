namespace Valnevia.Commands.CommandsService
{
    /// <summary>
    /// Политика выполнения команды
    /// </summary>
    public readonly struct CommandPolicy
    {
        /// <summary>
        /// Fallback used when a policy id is not found in storage: 60 s duration, 3 tries, 10 s
        /// retry delay, priority value 0.
        /// </summary>
        public static readonly CommandPolicy Default = new(60, 3, 10, 0);


        /// <summary>
        /// Values are taken as given with no range checks; on restore, maxDuration and maxTryCount
        /// are the remaining budget, not the stored totals.
        /// </summary>
        public CommandPolicy(int maxDuration, int maxTryCount, int retryDelay, ExecutionPriority priority)
        {
            MaxDuration = maxDuration;
            MaxTryCount = maxTryCount;
            RetryDelay = retryDelay;
            Priority = priority;
        }


        /// <summary>
        /// Максимальная продолжительность выполнения команды в секундах.
        /// </summary>
        public int MaxDuration { get; }

        /// <summary>
        /// Максимальное количество перезапусков команды
        /// </summary>
        /// <remarks>
        /// В случае, если команда выполняется дольше, чем <see cref="MaxDuration"/> или число попыток выполнениия команды
        /// больше, чем <see cref="MaxTryCount"/> команда переводится в состояние с кодом <see cref="CommandResult.Timeout"/>
        /// </remarks>
        public int MaxTryCount { get; }

        /// <summary>
        /// Задержка между попытками выполнения команд
        /// </summary>
        public int RetryDelay { get; }

        /// <summary>
        /// Приоритет выполнения команды
        /// </summary>
        public ExecutionPriority Priority { get; }
    }
}
