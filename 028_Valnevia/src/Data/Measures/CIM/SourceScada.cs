using System.ComponentModel;

namespace Valnevia.Data.Measures.CIM;

/// <summary>
/// Источник значения аналоговых измерений значений объекта.
/// </summary>
public enum SourceScada
{
    /// <summary>
    /// Процесс.
    /// </summary>
    /// IEC61850 - Process
    /// IEC61970 - MeasurementValueSource="process value".
    [Description("Процесс")]
    Process,

    /// <summary>
    /// По умолчанию.
    /// </summary>
    /// IEC61850 - DefaultedValue
    /// IEC61970 - MeasurementValueSource="defaulted value"
    [Description("По умолчанию")]
    Defaulted,

    /// <summary>
    /// Замещение.
    /// </summary>
    /// IEC61850 - SubstitutedValue
    /// IEC61970 - MeasurementValueSource="substituted value"
    [Description("Замещение")]
    Substituted,

    /// <summary>
    /// Рассчитано по аналоговым измерениям.
    /// </summary>
    [Description("Рассчитано")]
    CalculatedWithAnalog,

    /// <summary>
    /// Источник не определён.
    /// </summary>
    [Description("Не определён")]
    NotDefined
}
