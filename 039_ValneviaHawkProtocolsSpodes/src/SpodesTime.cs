namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Представляет время в приборе учета.
/// </summary>
/// <param name="Time">Текущее время прибора учета.</param>
/// <param name="Daylight">Признак летнего времени.</param>
public sealed record SpodesTime(DateTimeOffset Time, bool Daylight);
