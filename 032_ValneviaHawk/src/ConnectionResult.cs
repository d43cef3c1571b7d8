namespace Valnevia.Hawk;

/// <summary>
/// Результат выполнения базового низкоуровнего механизма передачи данных
/// </summary>
public enum ConnectionResult : byte
{
    /// <summary>
    /// Данные переданы и получены со стороны получателя подтверждены
    /// </summary>
    Success,

    /// <summary>
    /// Работа была отменена внешним механизмом (cancestion)
    /// </summary>
    Canceled,

    /// <summary>
    /// Соединение было разорвано получателем без успешного подтверждения доставки
    /// </summary>
    Disconnected,

    /// <summary>
    /// В интервале ожидания подтверждения доставки пришла только часть данных.<br/>
    /// Получатель не подтвердил успешную обработку пакета в длину интервала ожидания.
    /// </summary>
    NoAnswer,

    /// <summary>
    /// В интервале ожидания принято слишком много не обработанных данных
    /// </summary>
    Garbage,

    /// <summary>
    /// Ошибка передачи, чтения данных или пре/пост обработки
    /// </summary>
    Error,

    /// <summary>
    /// Неустранимая ошибка канала связи. Например, канал связи не существует.
    /// Невозможно открыть соединение или базовый канал связи невозможно настроить.
    /// Следовательно, соединение не может существовать или базовый канал невозможно использовать.
    /// </summary>
    ConnectionError,

    /// <summary>
    /// Ошибка авторизации в адресе назначения маршрута
    /// </summary>
    AuthorizationError,
    Ok = Success,
    Cancel = Canceled,
    Complete = 20,
    Io,
    Timeout,
    NotOpen,
    Closed,
    ConnectionFailed,
    UnknownError,
    BufferOverflow,
    ProtocolViolated,
    Exception,
    IncorrectPassword,
    NoConnectionSettings,
    MemoryOverflow,
    NotAnSwered,
    Unknown,
    StreamError,
    ChannelError,
    ChannelNotOpened,
    ChannelAlreadyOpened,
}
