namespace Valnevia.Hawk;

/// <summary>
/// Result codes for reading parameters. Members reuse the CommonResultCode numbers, including
/// ReadDenied as 3 and NoData as 17, so values cast directly. ScalerNotReaded takes the custom code
/// 100 from HawkConsts, so the result Info field may carry a driver-specific message. Any further
/// custom code must avoid 100 and the common values. There is no WrongArgs member, so casting
/// common value 9 yields an unnamed number.
/// </summary>
public enum ReadParamResultCode : short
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
    /// Запрошенные данные не предназначены для чтения из указанного канала связи
    /// </summary>
    ReadDenied = (short)CommonResultCode.ReadWriteDenied,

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

    /// <summary>
    /// НЕ возвращается и НЕ должна возвращаться драйверами
    /// </summary>
    NoData = (short)CommonResultCode.NoData,

    /// <summary>
    /// Не удалось получить скалер(множитель) для типа параметра Hawk
    /// <see cref="ParamId"/>, и значения запрошенного параметра.<br/>
    /// <br/>
    /// Возвращается драйверами в случае, когда результат запроса не может быть масштабирован из-за неизвестного множителя драйверу.
    /// </summary>
    ScalerNotReaded = HawkConsts.CustomCommandErrorCode,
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
    IncorrectCid = UnknownByDriver,
    ScalerUnitIsNotReceived = ScalerNotReaded,
    IncorrectType = WrongValue,
    IncompleteAnswer = 28,
    NotSupported = 29,
    TemporarilyUnavailable = NoData,
    DeviceReportingError = CanceledByDevice,
}
