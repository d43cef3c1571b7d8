using System;

namespace Valnevia.Data.Measures;

/// <summary>
/// Перечисление причин передачи данных
/// </summary>
[Serializable]
[Obsolete]
public enum UnusedSource : byte
{
    /// <summary>
    /// Автоопрос
    /// </summary>
    AutoQuery = 0,

    /// <summary>
    /// Пользовательский опрос (от устройства)
    /// </summary>
    UserQueryFromDevice = 1,

    /// <summary>
    /// Пользовательский опрос (от котроллера)
    /// </summary>
    UserQueryFromController = 2,

    /// <summary>
    /// Выход за пределы
    /// </summary>
    Threshold = 3,

    /// <summary>
    /// Изменение значения
    /// </summary>
    ValueChange = 4
}
