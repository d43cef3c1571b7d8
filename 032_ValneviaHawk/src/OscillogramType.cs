namespace Valnevia.Hawk;

/// <summary>
/// Kind of record to start. The values start at 1, so 0 is not a named type.
/// </summary>
public enum OscillogramType
{
    /// <summary>
    /// Обычная осциллограмма
    /// </summary>
    Oscillogram = 0x1,

    /// <summary>
    /// Осциллограмма со значениями RMS значений
    /// </summary>
    RMS = 0x2,
}
