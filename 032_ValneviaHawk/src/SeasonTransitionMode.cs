namespace Valnevia.Hawk;


/// <summary>
/// Способ перехода на календарь тарифов
/// </summary>
public enum SeasonTransitionMode
{
    /// <summary>
    /// Обычный, значения с последнего дня переносятся на первый
    /// </summary>
    Normal = 0x0,

    /// <summary>
    /// Схлапывание - при этом происходит суммирование по тарифам показаний
    /// </summary>
    Integrate = 0x1,

    /// <summary>
    /// Перезапись - При этом значения по тарифам перезаписываются
    /// </summary>
    Overwrite = 0x2
}
