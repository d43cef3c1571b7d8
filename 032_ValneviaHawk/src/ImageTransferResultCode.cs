namespace Valnevia.Hawk;

/// <summary>
/// Result codes for image transfer. Shared members reuse the CommonResultCode numbers, so casting
/// between enums keeps the meaning. There is no ReadWriteDenied, WrongArgs, WrongValue,
/// CanceledByDevice or NoData member here; casting those common values yields an unnamed number
/// that callers must handle.
/// </summary>
public enum ImageTransferResultCode : short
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
    Accepted = Success,
    Timeout = 25,
    Failed = 26,
    NotExecuted = 27,
}
