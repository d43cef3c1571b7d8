namespace Valnevia.Hawk;

/// <summary>
/// Источник времени
/// </summary>
public enum TimeSource : byte
{
    /// <summary>
    /// От устройства
    /// </summary>
    Device,

    /// <summary>
    /// Со стороны сервера
    /// </summary>
    Driver
}
