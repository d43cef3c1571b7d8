namespace Valnevia.Hawk;

/// <summary>
/// Управление тарифными расписаниями и списками индикаций устройства
/// </summary>
[Flags]
public enum TarifManagementCaps
{
    /// <summary>
    /// No capability bits are defined yet; None is the only value.
    /// </summary>
    None = 0,
}
