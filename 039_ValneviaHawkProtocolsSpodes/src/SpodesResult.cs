namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Результат обмена по протоколу Spodes. Неотрицательные значения - коды data-access-result
/// DLMS (IEC 62056-5-3), которые прибор возвращает в ответе; отрицательные - ошибки канального уровня HDLC.
/// </summary>
public enum SpodesResult : short
{
    Ok = 0,
    Success = Ok,
    HardwareFault = 1,
    TemporaryFailure = 2,
    ReadWriteDenied = 3,
    UndefinedObject = 4,
    InconsistentClass = 9,
    UnavailableObject = 11,
    UnmatchedType = 12,
    AccessViolated = 13,
    DataBlockUnavailable = 14,
    LongGetOrReadAborted = 15,
    NoLongGetOrReadInProgress = 16,
    LongSetOrWriteAborted = 17,
    NoLongSetOrWriteInProgress = 18,
    DataBlockNumberInvalid = 19,
    OtherReason = 250,
    AccessDenied = 251,
    InvalidPassword = 252,
    /// <summary>Ответ получен не полностью (обмен прерван до последней части).</summary>
    Cancelled = 253,
    Rejected = -1,
    UnacceptableFrame = -2,
    ReceiveNotReady = -3,
    DisconnectMode = -4,
}
