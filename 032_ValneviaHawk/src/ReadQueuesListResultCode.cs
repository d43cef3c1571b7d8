namespace Valnevia.Hawk;

/// <summary>
/// Result codes for reading the queue list. Members reuse the CommonResultCode numbers, including
/// WrongValue 7 and CanceledByDevice 16, so values cast directly. There is no ReadWriteDenied,
/// WrongArgs or NoData member, so casting those common values gives an unnamed number callers must
/// handle.
/// </summary>
public enum ReadQueuesListResultCode : short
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
    Canceled = (short)CommonResultCode.Canceled,

    /// <summary>
    /// Ошибка неизвестная обработчику статусов
    /// </summary>
    UnknownByDriver = (short)CommonResultCode.UnknownByDriver,

    /// <summary>
    /// Неожиданный результат выполнения операции получен от КП
    /// </summary>
    UnknownByDevice = (short)CommonResultCode.UnknownByDevice,

    /// <summary>
    /// КП сообщил об ошибке выполнения команды
    /// </summary>
    DeviceFailure = (short)CommonResultCode.DeviceFailure,

    /// <summary>
    /// Ошибка связи
    /// </summary>
    CommunicationError = (short)CommonResultCode.CommunicationError,

    /// <summary>
    /// Некорректное значение
    /// </summary>
    WrongValue = (short)CommonResultCode.WrongValue,

    /// <summary>
    /// Сессия закрыта
    /// </summary>
    SessionClosed = (short)CommonResultCode.SessionClosed,

    /// <summary>
    /// Доступ к операции запрещен
    /// </summary>
    AccessDenied = (short)CommonResultCode.AccessDenied,

    /// <summary>
    /// В канале порядок ответов нарушен, невозможно сопоставить ответ с командой
    /// </summary>
    AnswerOrderFailed = (short)CommonResultCode.AnswerOrderFailed,

    /// <summary>
    /// Операция была отменена КП
    /// </summary>
    CanceledByDevice = (short)CommonResultCode.CanceledByDevice,
}
