namespace Valnevia.Hawk;

/// <summary>
/// Результаты операций, выполняемых над КП через драйвер
/// </summary>
public enum ActionResultCode : short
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
    /// Неправильные аргументы функции
    /// </summary>
    WrongArgs = (short)CommonResultCode.WrongArgs,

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
    Ok = Success,
    IndicatorNetworkConnectionNotActivated = 20,
    InternalDeviceError = DeviceFailure,
    ProtocolObjectNotFoundOnDevice = UnknownByDevice,
    AccessViolated = AccessDenied,
    DataExchangeError = 21,
    ErrorConfidentialDataExchange = 22,
    UndefinedError = UnknownError,
    Timeout = 25,
    Failed = 26,
    NotExecuted = 27,
    NotSetBecauseWeekendOrHoliday = 23,
    NotSetMeterTimeNotCorrectionTime = 24,
}
