namespace Valnevia.Hawk;

/// <summary>
/// Положение реле протекания
/// </summary>
public enum SwitchPosition : int
{
    /// <summary>
    /// Выключено
    /// </summary>
    Off = 0x0,

    /// <summary>
    /// Включено
    /// </summary>
    On = 0x1
}
