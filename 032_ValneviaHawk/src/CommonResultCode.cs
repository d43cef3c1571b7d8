namespace Valnevia.Hawk;

/// <summary>
/// Базовые для всех драйверов результаты операций
/// </summary>
public enum CommonResultCode : short
{
    /// <summary>
    /// Неопознанная ошибка
    /// </summary>
    UnknownError = -1,

    /// <summary>
    /// Операция выполнена успешно
    /// </summary>
    Success = 0,

    /// <summary>
    /// Операция была отменена (пользователем или в следствии закрытия сессии)
    /// </summary>
    Canceled = 1,

    /// <summary>
    /// Ошибка неизвестная обработчику статусов
    /// </summary>
    UnknownByDriver = 2,

    /// <summary>
    /// Запрошенные данные не предназначены для доступа из указанного канала связи
    /// </summary>
    ReadWriteDenied = 3,

    /// <summary>
    /// Неожиданный результат выполнения операции получен от КП
    /// </summary>
    UnknownByDevice = 4,

    /// <summary>
    /// КП сообщил об ошибке выполнения команды
    /// </summary>
    DeviceFailure = 5,

    /// <summary>
    /// Ошибка связи
    /// </summary>
    CommunicationError = 6,

    /// <summary>
    /// Некорректное значение
    /// </summary>
    WrongValue = 7,

    /// <summary>
    /// Сессия закрыта
    /// </summary>
    SessionClosed = 8,

    /// <summary>
    /// Неправильные аргументы функции
    /// </summary>
    WrongArgs = 9,

    /// <summary>
    /// Доступ к операции запрещен
    /// </summary>
    AccessDenied = 14,

    /// <summary>
    /// В канале порядок ответов нарушен, невозможно сопоставить ответ с командой
    /// </summary>
    AnswerOrderFailed = 15,

    /// <summary>
    /// Операция была отменена КП
    /// </summary>
    CanceledByDevice = 16,

    /// <summary>
    /// НЕ возвращается и НЕ должна возвращаться драйверами
    /// </summary>
    NoData = 17,
}
