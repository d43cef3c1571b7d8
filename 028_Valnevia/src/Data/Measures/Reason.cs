using System;

namespace Valnevia.Data.Measures;

/// <summary>
/// Перечисление причин передачи данных
/// </summary>
[Serializable, Flags]
public enum Reason: byte
{
    /// <summary>
    /// Периодическая выдача
    /// </summary>
    Period = 0,

    /// <summary>
    /// Выход за порог
    /// </summary>
    Threshold = 1,

    /// <summary>
    /// Изменение значения
    /// </summary>
    ValueChange = 2
}
