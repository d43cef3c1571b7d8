using Valnevia.Data.Strings;
using System;
using System.ComponentModel;

namespace Valnevia.Data.Measures.CIM;

/// <summary>
/// Flag values are distinct powers of two from 1 to 65536, so any combination can be stored in one
/// int and tested with HasFlag or a bitwise AND. Ok is 0, so it means no flags are set: HasFlag(Ok)
/// is true for every value and cannot serve as a test. Names such as Partial, NoData and
/// Substituted repeat names in Valnevia.Data.Measures.Validity, but the numbers differ there (for
/// example NoData is 2 there and 8192 here), so members must be mapped by name, not cast.
/// </summary>
[Flags]
public enum QualityInternal
{
    /// <summary>
    /// Плохой эталон
    /// </summary>
    [Description("Плохой эталон")]
    BadReference = 1,

    /// <summary>
    /// Заменено оценкой состояния = ложь
    /// </summary>
    [Description("Заменено оценкой состояния = ложь")]
    EstimatorReplaced = 2,

    /// <summary>
    /// Неисправность
    /// </summary>
    [Description("Неисправность")]
    Failure = 4,

    /// <summary>
    /// Устаревшие данные
    /// </summary>
    [Description("Устаревшие данные")]
    OldData = 8,

    /// <summary>
    /// Заблокировано оператором = ложь 
    /// </summary>
    [Description("Заблокировано оператором = ложь ")]
    OperatorBlocked = 16,

    /// <summary>
    /// Колебания значения
    /// </summary>
    [Description("Колебания значения")]
    Oscillatory = 32,

    /// <summary>
    /// Выход за диапазон
    /// </summary>
    [Description("Выход за диапазон")]
    OutOfRange = 64,

    /// <summary>
    /// Переполнение
    /// </summary>
    [Description("Переполнение")]
    Overflow = 128,

    /// <summary>
    /// Подозрительное значение
    /// </summary>
    [Description("Подозрительное значение")]
    Suspect = 256,

    /// <summary>
    /// (Test=false)
    /// </summary>
    [Description("(Test=false)")]
    Test = 512,

    /// <summary>
    /// Достоверные данные
    /// </summary>
    [Description("Достоверные данные")]
    Ok = 0,

    /// <summary>
    /// Неполные данные
    /// </summary>
    [Description("Неполные данные")]
    Partial = 1024,

    /// <summary>
    /// Не все данные
    /// </summary>
    [Description("Не все данные")]
    NotAllData = 2048,

    /// <summary>
    /// Поврежденные данные
    /// </summary>
    [Description("Поврежденные данные")]
    Damaged = 4096,

    /// <summary>
    /// Данные отсутствуют
    /// </summary>
    [Description("Данные отсутствуют")]
    NoData = 8192,

    /// <summary>
    /// Замещенные данные
    /// </summary>
    [Description("Замещенные данные")]
    Substituted = 16384,

    /// <summary>
    /// Значение по умолчанию
    /// </summary>
    [Description("Значение по умолчанию")]
    Default = 32768,

    /// <summary>
    /// Агрегированное значение
    /// </summary>
    [Description("Агрегированное значение")]
    Aggregated = 65536,
}
