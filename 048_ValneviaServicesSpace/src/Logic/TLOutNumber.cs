namespace Valnevia.Services.Space.Logic;

/// <summary>
/// Определения консто результатов.
/// </summary>
public enum TLOutNumber
{
    /// <summary>
    /// Номер назначается автоматически
    /// </summary>
    AutoNumberOpc = -1,

    /// <summary>
    /// Занятые номера для автоопределения
    /// </summary>
    BusyNumbers = -2,

    /// <summary>
    /// Лимит
    /// </summary>
    LimitZero = -3,

    /// <summary>
    /// Ошибка при создании ОПС
    /// </summary>
    ErrorRelation = -4,

    /// <summary>
    /// Невозможно создать при существующих настройках.
    /// </summary>
    CanNotCreate = -5,

    /// <summary>
    /// Нет номера
    /// </summary>
    NoNumber = -100
}
