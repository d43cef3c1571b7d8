using System;
using System.ComponentModel;

namespace Valnevia.Data.Measures;

/// <summary>
/// Интерпретация данных
/// </summary>
[Serializable]
public enum ValueInterpretation : byte
{
    /// <summary>
    /// Расход
    /// </summary>
    [Description("Расход")] 
    ConsumptionWithK = 0,

    /// <summary>
    /// Показание
    /// </summary>
    [Description("Показание")] 
    Indication = 1,

    /// <summary>
    /// Импульсы
    /// </summary>
    [Description("Импульсы")] 
    Impulses = 2,

    /// <summary>
    /// Остаток (с учетом коэф.)
    /// </summary>
    [Description("Остаток (с учетом коэф.)")] 
    RemainderWithK = 3,

    /// <summary>
    /// Действующее (мгновенное) значение
    /// </summary>
    [Description("Действующее значение")]
    RMS = 4
}
