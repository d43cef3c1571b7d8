using Valnevia.Data.Strings;
using System.ComponentModel;

namespace Valnevia.Data.Measures.CIM;

/// <summary>
/// Backed by byte and implicitly numbered from SCADA = 0 to Allocated = 7. Reordering members
/// changes the stored values, and adding members beyond 255 is impossible.
/// </summary>
public enum Source : byte
{
    /// <summary>
    /// ОИК / SCADA
    /// </summary>
    [Description("ОИК / SCADA")]
    SCADA,

    /// <summary>
    /// Канал диспетчерского пункта (центра управления)
    /// </summary>
    [Description("Канал диспетчерского пункта (центра управления)")]
    CCLink,

    /// <summary>
    /// Оператор
    /// </summary>
    [Description("Оператор")]
    Operator,

    /// <summary>
    /// Оценочное
    /// </summary>
    [Description("Оценено")]
    Estimated,

    /// <summary>
    /// Потокораспределение
    /// </summary>
    [Description("Потокораспределение")]
    PowerFlow,

    /// <summary>
    /// Спрогназированное
    /// </summary>
    [Description("Спрогнозировано")]
    Forecasted,

    /// <summary>
    /// Рассчитанное
    /// </summary>
    [Description("Рассчитано")]
    Calculated,

    /// <summary>
    /// Распределенное
    /// </summary>
    [Description("Распределено")]
    Allocated,

    /// <summary>
    /// Рассчитано по балансу
    /// </summary>
    [Description("По балансу")]
    FromBalanceOf
}
