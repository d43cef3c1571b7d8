namespace Valnevia.Hawk;

/// <summary>
/// File format of the oscillogram data. The values start at 1, so 0 is not a named format.
/// </summary>
public enum OscillogramFormat
{
    /// <summary>
    /// Comtrade
    /// </summary>
    Comtrade = 0x1
}
