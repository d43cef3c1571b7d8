namespace Valnevia.Hawk;

/// <summary>
/// Результат приёма данных из соединения: код, срез принятого ответа и время приёма.
/// </summary>
public record ReceiveResult(ConnectionResult Result, ReadOnlyMemory<byte> Reply, DateTimeOffset Timestamp);
