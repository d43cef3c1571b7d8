namespace Valnevia.Hawk;

/// <summary>
/// Result codes for writing a schedule. Shared members reuse the CommonResultCode numbers so they
/// cast directly. WriteDenied maps the common ReadWriteDenied value 3. There are no WrongArgs,
/// WrongValue, CanceledByDevice or NoData members, so casting those common values produces an
/// unnamed number.
/// </summary>
public enum RateScheduleWriteResultCode : short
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
    /// Запрошенные данные не предназначены для записи в указанном канале связи
    /// </summary>
    WriteDenied = (short)CommonResultCode.ReadWriteDenied,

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
}
