namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Расширяющие методы для <see cref="SpodesResult" />
/// </summary>
public static class SpodesResultExtensions
{
    /// <summary>
    /// Приведение SpodesResult к кодам результата чтения ответа
    /// </summary>
    /// <param name="spodesResult"></param>
    /// <returns></returns>
    public static ReadParamResultCode ToReadParamResultCode(this SpodesResult spodesResult) =>
        spodesResult switch
        {
            SpodesResult.Ok => ReadParamResultCode.Ok,
            SpodesResult.DisconnectMode => ReadParamResultCode.IndicatorNetworkConnectionNotActivated,
            SpodesResult.HardwareFault => ReadParamResultCode.InternalDeviceError,
            SpodesResult.TemporaryFailure => ReadParamResultCode.InternalDeviceError,
            SpodesResult.UndefinedObject => ReadParamResultCode.ProtocolObjectNotFoundOnDevice,
            SpodesResult.InconsistentClass => ReadParamResultCode.ProtocolObjectNotFoundOnDevice,
            SpodesResult.UnavailableObject => ReadParamResultCode.ProtocolObjectNotFoundOnDevice,
            SpodesResult.AccessViolated => ReadParamResultCode.AccessViolated,
            SpodesResult.ReadWriteDenied => ReadParamResultCode.AccessViolated,
            SpodesResult.DataBlockNumberInvalid => ReadParamResultCode.DataExchangeError,
            SpodesResult.ReceiveNotReady => ReadParamResultCode.DataExchangeError,
            SpodesResult.Rejected => ReadParamResultCode.DataExchangeError,
            SpodesResult.UnacceptableFrame => ReadParamResultCode.DataExchangeError,
            SpodesResult.DataBlockUnavailable => ReadParamResultCode.DataExchangeError,
            SpodesResult.NoLongGetOrReadInProgress => ReadParamResultCode.DataExchangeError,
            SpodesResult.NoLongSetOrWriteInProgress => ReadParamResultCode.DataExchangeError,
            SpodesResult.LongGetOrReadAborted => ReadParamResultCode.ErrorConfidentialDataExchange,
            SpodesResult.LongSetOrWriteAborted => ReadParamResultCode.ErrorConfidentialDataExchange,
            _ => (ReadParamResultCode)(-1),
        };

    /// <summary>
    /// Приведение SpodesResult к кодам результата записи параметра
    /// </summary>
    /// <param name="spodesResult"></param>
    /// <returns></returns>
    public static WriteParamResultCode ToWriteParamResultCode(this SpodesResult spodesResult) =>
        spodesResult switch
        {
            SpodesResult.Ok => WriteParamResultCode.Ok,
            SpodesResult.DisconnectMode => WriteParamResultCode.IndicatorNetworkConnectionNotActivated,
            SpodesResult.HardwareFault => WriteParamResultCode.InternalDeviceError,
            SpodesResult.TemporaryFailure => WriteParamResultCode.InternalDeviceError,
            SpodesResult.UndefinedObject => WriteParamResultCode.ProtocolObjectNotFoundOnDevice,
            SpodesResult.InconsistentClass => WriteParamResultCode.ProtocolObjectNotFoundOnDevice,
            SpodesResult.UnavailableObject => WriteParamResultCode.ProtocolObjectNotFoundOnDevice,
            SpodesResult.AccessViolated => WriteParamResultCode.AccessViolated,
            SpodesResult.ReadWriteDenied => WriteParamResultCode.AccessViolated,
            SpodesResult.DataBlockNumberInvalid => WriteParamResultCode.DataExchangeError,
            SpodesResult.ReceiveNotReady => WriteParamResultCode.DataExchangeError,
            SpodesResult.Rejected => WriteParamResultCode.DataExchangeError,
            SpodesResult.UnacceptableFrame => WriteParamResultCode.DataExchangeError,
            SpodesResult.DataBlockUnavailable => WriteParamResultCode.DataExchangeError,
            SpodesResult.NoLongGetOrReadInProgress => WriteParamResultCode.DataExchangeError,
            SpodesResult.NoLongSetOrWriteInProgress => WriteParamResultCode.DataExchangeError,
            SpodesResult.LongGetOrReadAborted => WriteParamResultCode.ErrorConfidentialDataExchange,
            SpodesResult.LongSetOrWriteAborted => WriteParamResultCode.ErrorConfidentialDataExchange,
            _ => (WriteParamResultCode)(-1),
        };

    /// <summary>
    /// Приведение SpodesResult к кодам результата вызова метода
    /// </summary>
    /// <param name="spodesResult"></param>
    /// <returns></returns>
    public static ActionResultCode ToActionResultCode(this SpodesResult spodesResult) =>
        spodesResult switch
        {
            SpodesResult.Ok => ActionResultCode.Ok,
            SpodesResult.DisconnectMode => ActionResultCode.IndicatorNetworkConnectionNotActivated,
            SpodesResult.HardwareFault => ActionResultCode.InternalDeviceError,
            SpodesResult.TemporaryFailure => ActionResultCode.InternalDeviceError,
            SpodesResult.UndefinedObject => ActionResultCode.ProtocolObjectNotFoundOnDevice,
            SpodesResult.InconsistentClass => ActionResultCode.ProtocolObjectNotFoundOnDevice,
            SpodesResult.UnavailableObject => ActionResultCode.ProtocolObjectNotFoundOnDevice,
            SpodesResult.AccessViolated => ActionResultCode.AccessViolated,
            SpodesResult.ReadWriteDenied => ActionResultCode.AccessViolated,
            SpodesResult.DataBlockNumberInvalid => ActionResultCode.DataExchangeError,
            SpodesResult.ReceiveNotReady => ActionResultCode.DataExchangeError,
            SpodesResult.Rejected => ActionResultCode.DataExchangeError,
            SpodesResult.UnacceptableFrame => ActionResultCode.DataExchangeError,
            SpodesResult.DataBlockUnavailable => ActionResultCode.DataExchangeError,
            SpodesResult.NoLongGetOrReadInProgress => ActionResultCode.DataExchangeError,
            SpodesResult.NoLongSetOrWriteInProgress => ActionResultCode.DataExchangeError,
            SpodesResult.LongGetOrReadAborted => ActionResultCode.ErrorConfidentialDataExchange,
            SpodesResult.LongSetOrWriteAborted => ActionResultCode.ErrorConfidentialDataExchange,
            _ => (ActionResultCode)(-1),
        };

    #region Расширения для результатов запросов синхронизации

    /// <summary>
    /// Приведение ActionResultCode к кодам результата синхронизации времени
    /// </summary>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    public static TimeSyncResultCode ToTimeSyncResultCode(this ActionResultCode actionResult) =>
        actionResult switch
        {
            ActionResultCode.Ok => TimeSyncResultCode.Ok,
            ActionResultCode.IndicatorNetworkConnectionNotActivated =>
                TimeSyncResultCode.IndicatorNetworkConnectionNotActivated,
            ActionResultCode.InternalDeviceError => TimeSyncResultCode.InternalDeviceError,
            ActionResultCode.ProtocolObjectNotFoundOnDevice => TimeSyncResultCode.ProtocolObjectNotFoundOnDevice,
            ActionResultCode.AccessViolated => TimeSyncResultCode.AccessViolated,
            ActionResultCode.DataExchangeError => TimeSyncResultCode.DataExchangeError,
            ActionResultCode.UndefinedError => TimeSyncResultCode.UndefinedError,
            ActionResultCode.ErrorConfidentialDataExchange => TimeSyncResultCode.UndefinedError,
            ActionResultCode.NotSetBecauseWeekendOrHoliday => TimeSyncResultCode.NotSetBecauseWeekendOrHoliday,
            ActionResultCode.NotSetMeterTimeNotCorrectionTime => TimeSyncResultCode.NotSetMeterTimeNotCorrectionTime,
            _ => (TimeSyncResultCode)(-1)
        };

    /// <summary>
    /// Приведение WriteParamResultCode к кодам результата установки времени
    /// </summary>
    /// <param name="writeResult"></param>
    /// <returns></returns>
    public static SetTimeResultCode ToSetTimeResultCode(this WriteParamResultCode writeResult) =>
        writeResult switch
        {
            WriteParamResultCode.Ok => SetTimeResultCode.Ok,
            WriteParamResultCode.IndicatorNetworkConnectionNotActivated =>
                SetTimeResultCode.IndicatorNetworkConnectionNotActivated,
            WriteParamResultCode.InternalDeviceError => SetTimeResultCode.InternalDeviceError,
            WriteParamResultCode.ProtocolObjectNotFoundOnDevice => SetTimeResultCode.ProtocolObjectNotFoundOnDevice,
            WriteParamResultCode.AccessViolated => SetTimeResultCode.AccessViolated,
            WriteParamResultCode.DataExchangeError => SetTimeResultCode.DataExchangeError,
            WriteParamResultCode.UndefinedError => SetTimeResultCode.UndefinedError,
            WriteParamResultCode.ErrorConfidentialDataExchange => SetTimeResultCode.UndefinedError,
            WriteParamResultCode.NotSetBecauseWeekendOrHoliday => SetTimeResultCode.NotSetBecauseWeekendOrHoliday,
            _ => (SetTimeResultCode)(-1)
        };

    #endregion
}
