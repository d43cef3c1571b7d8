using System;

namespace Valnevia.Measures.Limits;

/// <summary>
/// Sign gives direction and magnitude gives severity: positive is upper, negative is lower, 1 is
/// warning, 11 is emergency.
/// </summary>
public enum LimitNumberEnum : SByte
{
    /// <summary>
    /// Не должно бть
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Предупредительная верхняя
    /// </summary>
    WarnUp = 1,

    /// <summary>
    /// Предупредительная нижняя
    /// </summary>
    WarnDown = -1,

    /// <summary>
    /// Аварийная верхняя
    /// </summary>
    EmergencyUp = 11,

    /// <summary>
    /// Аварийная нижняя
    /// </summary>
    EmergencyDown = -11
}
