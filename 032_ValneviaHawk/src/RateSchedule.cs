namespace Valnevia.Hawk;

/// <summary>Идентификатор тарифного расписания.</summary>
public readonly record struct RateScheduleId(ulong Id);

/// <summary>Сведения о тарифном расписании прибора.</summary>
public sealed record RateScheduleInfo(RateScheduleId Id);

/// <summary>Тарифное расписание прибора.</summary>
public sealed record RateSchedule(RateScheduleId Id);
