using System.Threading.Channels;

namespace Valnevia.Data.Queues;

/// <summary>
/// The options to process a batch.
/// </summary>
public record BatchProcessingOptions
{
    /// <summary>
    /// Size of a single batch.
    /// </summary>
    public int BatchSize { get; init; } = 1_000;

    /// <summary>
    /// Delay to be taken before starting to read channel.
    /// If null then it will wait until event set.
    /// </summary>
    public TimeSpan? EmptyDelay { get; init; }

    /// <summary>
    /// Manual reset event to be waited before reading
    /// the <see cref="Channel{T}"/> if it's empty.
    /// </summary>
    public ManualResetEventSlim? EmptyEvent { get; init; }

    /// <summary>
    /// Use this if you prefer accumulating amount of
    /// items depending on <see cref="BatchSize"/>.
    /// </summary>
    public bool WaitIfNotFullBatch { get; init; }

    /// <summary>
    /// Delay on retry in case <see cref="IBatchProcessor{T}.ProcessAsync(IEnumerable{T})"/>
    /// has thrown an exception. Defaults to 1 sec.
    /// </summary>
    public TimeSpan DelayOnRetry { get; init; } = TimeSpan.FromSeconds(1);
}
