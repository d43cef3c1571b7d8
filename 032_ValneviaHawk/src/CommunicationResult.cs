namespace Valnevia.Hawk;

/// <summary>
/// Результат выполнения коммуникационных функций канала связи
/// </summary>
/// <remarks>Числовые значения enum'а перечисляются в порядке приоретета на повышении при обобщении ошибок</remarks>
public enum CommunicationResult : byte
{
    /// <summary>
    /// Данные переданы и получены со стороны получателя подтверждены
    /// </summary>
    Success = 0,

    /// <summary>
    /// Работа была отменена внешним механизмом (cancestion)
    /// </summary>
    Canceled = 1,

    /// <summary>
    /// Данные были приняты устройством связи, но передающее устройство не подтвердило успешную передачу.<br/>
    /// Устройство связи либо осуществило несколько попыток передачи, но получатель не ответил в интервале ожидания.
    /// </summary>
    NoAnswer = 2,

    /// <summary>
    /// Не удалось выполнить открытие сессии
    /// </summary>
    CantOpenSession,

    /// <summary>
    /// Сессия закрыта
    /// </summary>
    SessionClosed,

    /// <summary>
    /// Вернувшийся от КП формат не соответствует запрошеному формату
    /// </summary>
    WrongAnswerFormat,

    /// <summary>
    /// Требуется переоткрытие сессии по завершению коммуникационной функции
    /// </summary>
    NeedReopenSession,
    /// <summary>
    /// Members without an explicit value continue from NoAnswer as 3, 4 and so on, and the order
    /// sets escalation priority when errors are merged, so reordering changes which error wins.
    /// </summary>
    ConnectionError,

    /// <summary>
    /// Команда не поддерживается
    /// </summary>
    UnsupportedCommand,
    SessionRequired = 20,
    Error,
    Failed,
    Timeout,
    Busy,
    AccessAuthorization,
}
