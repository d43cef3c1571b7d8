namespace Valnevia.Hawk;

/// <summary>
/// Результат чтения настроек часов прибора (часовой пояс и сезонные переходы).
/// </summary>
public sealed record ClockInfoReadResult(CommunicationResult CommResult, TimeZoneShort TimeZone) : ResultBase(CommResult);
