/*
 * Gives device drivers a common base: a name put in front of every log message, and a default for
 * each driver operation. Each default does no I/O and answers UnsupportedCommand with placeholder
 * values. A derived driver therefore overrides only what its device supports, and callers still
 * get a well-formed result for the rest. OnSending and OnReceived are hooks for the exchange: a
 * trace dump of each request and a test for a complete reply.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Valnevia.Data.Measures;

namespace Valnevia.Hawk.Extensions;

/// <summary>
/// Основа драйвера прибора: имя, логгер, помощники журнала и операции драйвера.
/// Операции, которые драйвер не переопределил, отвечают <see cref="CommunicationResult.UnsupportedCommand"/>.
/// </summary>
public abstract class DriverBase : IDeviceDriver, IDeviceSessionManagment, IDeviceTimeManagement,
    IParameterReading, IParameterWriting, IMeasureReading
{
    protected readonly ILogger Logger;

    protected DriverBase(string name, ILogger logger)
    {
        Name = name;
        Logger = logger;
    }

    public string Name { get; }

    /// <summary>
    /// Lets a derived driver skip building costly debug arguments when debug logging is off.
    /// </summary>
    protected bool IsDebug => Logger.IsEnabled(LogLevel.Debug);

    /// <summary>
    /// The driver name goes into the message template itself, so the caller's placeholders and args
    /// still bind as structured values; e.g. Name "M1" and "Read {Id}" log the template "M1: Read
    /// {Id}".
    /// </summary>
    protected void LogDebug(string message, params object?[] args) => Logger.Log(LogLevel.Debug, $"{Name}: {message}", args);

    protected void LogInfo(string message, params object?[] args) => Logger.Log(LogLevel.Information, $"{Name}: {message}", args);

    protected void LogWarn(string message, params object?[] args) => Logger.Log(LogLevel.Warning, $"{Name}: {message}", args);

    protected void LogError(string message, params object?[] args) => Logger.Log(LogLevel.Error, $"{Name}: {message}", args);

    protected void LogError(Exception exception, string message, params object?[] args) => Logger.Log(LogLevel.Error, exception, $"{Name}: {message}", args);

    /// <summary>
    /// Переводит код соединения в код обмена; при неуспехе пишет в журнал и возвращает true.
    /// </summary>
    protected bool IsNoSuccessWithLogging(string requestName, ConnectionResult result, out CommunicationResult commResult)
    {
        // Every non-success connection code counts as a failure. The log gets the original
        // connection code, not the mapped one, so the exact cause stays visible.
        commResult = result.ToCommunicationResult();
        if (commResult == CommunicationResult.Success)
        {
            return false;
        }
        LogError("Запрос '{RequestName}' не выполнен: {Result}", requestName, result);
        return true;
    }

    /// <summary>Вызывается перед отправкой запроса.</summary>
    protected virtual void OnSending(ReadOnlyMemory<byte> request)
    {
        // The hex dump is built only when trace is enabled, since ToHex allocates a string for
        // each request; the arrow marks outgoing data.
        if (Logger.IsEnabled(LogLevel.Trace))
        {
            Logger.LogTrace("{Name}: <-- {Data}", Name, request.ToHex());
        }
    }

    /// <summary>Проверяет, получен ли полный ответ; по умолчанию полным считается любой непустой приём.</summary>
    protected virtual bool OnReceived(ReadOnlyMemory<byte> receivedBytes, out ReadOnlyMemory<byte> fullReply)
    {
        // The default accepts the first non-empty chunk as the whole reply, and an empty receive
        // reports not complete. A driver whose replies arrive in pieces overrides this.
        fullReply = receivedBytes;
        return !receivedBytes.IsEmpty;
    }

    /// <summary>
    /// Nothing to release in the base; a driver holding resources overrides it.
    /// </summary>
    public virtual ValueTask DisposeAsync() => ValueTask.CompletedTask;

    /// <summary>
    /// False by default, matching the base OpenSessionAsync, which opens nothing.
    /// </summary>
    public virtual bool NeedOpenSession => false;

    public virtual Task<OpenSessionResult> OpenSessionAsync(CancellationToken cancellation)
        => Task.FromResult(new OpenSessionResult(CommunicationResult.UnsupportedCommand, TimeSpan.Zero, DateTimeOffset.Now));

    public virtual Task<CommunicationResult> CloseSessionAsync(CancellationToken cancellation)
        => Task.FromResult(CommunicationResult.UnsupportedCommand);

    public virtual Task<DeviceInfoResult> ReadDeviceInfoAsync(CancellationToken cancellation)
        => Task.FromResult(new DeviceInfoResult(CommunicationResult.UnsupportedCommand, default, [], string.Empty, string.Empty));

    public virtual Task<SerialReadResult> ReadSerialNumberAsync(CancellationToken cancellation)
        => Task.FromResult(new SerialReadResult(CommunicationResult.UnsupportedCommand, string.Empty));

    /// <summary>
    /// TimeSpan.MinValue offsets and null transitions keep the placeholder from passing for a real
    /// UTC zone, which zero offsets would look like.
    /// </summary>
    public virtual Task<ClockInfoReadResult> ReadClockInfoAsync(DeviceId deviceId, CancellationToken cancellation)
        => Task.FromResult(new ClockInfoReadResult(CommunicationResult.UnsupportedCommand, new TimeZoneShort(TimeSpan.MinValue, TimeSpan.MinValue, null, null)));

    public virtual Task<TimeReadResult> ReadTimeAsync(DeviceId deviceId, CancellationToken cancellation)
        => Task.FromResult(new TimeReadResult(CommunicationResult.UnsupportedCommand, DateTimeOffset.MinValue, false, TimeSpan.Zero, DateTimeOffset.Now));

    /// <summary>
    /// Uses DateTime.Now, local time, unlike the DateTimeOffset timestamps of the other defaults.
    /// </summary>
    public virtual Task<SetTimeResult> SetTimeAsync(DeviceId deviceId, DateTimeOffset time, IProgress? progress, CancellationToken cancellation)
        => Task.FromResult(new SetTimeResult(CommunicationResult.UnsupportedCommand, DateTime.Now, SetTimeResultCode.NotExecuted));

    public virtual Task<TimeSyncResult> TimeSyncAsync(DeviceId deviceId, TimeSpan shift, IProgress? progress, CancellationToken cancellation)
        => Task.FromResult(new TimeSyncResult(CommunicationResult.UnsupportedCommand, DateTime.Now, TimeSyncResultCode.NotExecuted));

    /// <summary>
    /// Yields one NotExecuted result per requested id, in request order, so a caller pairing
    /// results with its list still lines up; an empty list yields nothing.
    /// </summary>
    public virtual async IAsyncEnumerable<ParamReadResult> ReadParamsAsync(DeviceId deviceId, IReadOnlyList<ParamId> paramIds, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        foreach (var paramId in paramIds)
        {
            yield return new ParamReadResult(CommunicationResult.UnsupportedCommand, paramId, null, DateTimeOffset.Now, ReadParamResultCode.NotExecuted);
        }
        await Task.CompletedTask;
    }

    public virtual async IAsyncEnumerable<ParamWriteResult> WriteParamsAsync(DeviceId deviceId, IReadOnlyList<WriteParamArg> @params, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        foreach (var item in @params)
        {
            yield return new ParamWriteResult(CommunicationResult.UnsupportedCommand, item.ParamId, DateTimeOffset.Now, WriteParamResultCode.NotExecuted);
        }
        await Task.CompletedTask;
    }

    public virtual async IAsyncEnumerable<MeasureReadResult> ReadMeasuresAsync(DeviceId deviceId, IReadOnlyList<MeasureType> measures, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        foreach (var measure in measures)
        {
            // Each measure gets NaN as its value, so a missing reading can't pass for a real zero.
            yield return new MeasureReadResult(CommunicationResult.UnsupportedCommand, measure, double.NaN, DateTimeOffset.Now, ReadParamResultCode.NotExecuted);
        }
        await Task.CompletedTask;
    }

    public virtual async IAsyncEnumerable<AggregatedMeasureReadResult> ReadMeasuresOnInterval(DeviceId deviceId, MeasuresOnIntervalArg request, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        // Unlike the per-item defaults, this yields an empty sequence, so a caller sees no rows at
        // all rather than an unsupported code.
        await Task.CompletedTask;
        yield break;
    }

    public virtual async IAsyncEnumerable<TableRowReadResult> ReadTableAsync(ParamId tableId, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        await Task.CompletedTask;
        // A single row with no values carries the unsupported code for any table id. The filtered
        // overloads below answer the same way and ignore their filter arguments.
        yield return new TableRowReadResult(CommunicationResult.UnsupportedCommand, tableId, DateTimeOffset.Now, [], ReadParamResultCode.NotExecuted);
    }

    public virtual async IAsyncEnumerable<TableRowReadResult> ReadTableAsync(ParamId tableId, ParamId filterColumnId, object from, object to, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        await Task.CompletedTask;
        yield return new TableRowReadResult(CommunicationResult.UnsupportedCommand, tableId, DateTimeOffset.Now, [], ReadParamResultCode.NotExecuted);
    }

    public virtual async IAsyncEnumerable<TableRowReadResult> ReadTableAsync(ParamId tableId, ParamId filterColumnId, object from, object to,
        ParamId filterColumnIdEx, object filterValue, IProgress? progress, [EnumeratorCancellation] CancellationToken cancellation)
    {
        await Task.CompletedTask;
        yield return new TableRowReadResult(CommunicationResult.UnsupportedCommand, tableId, DateTimeOffset.Now, [], ReadParamResultCode.NotExecuted);
    }

    /// <summary>
    /// The requested action id is echoed back so the caller can match the answer to its request.
    /// </summary>
    public virtual Task<ActionResult> ExecuteActionAsync(ParamId actionId, object? actionArgs, IProgress? progress, CancellationToken cancellation)
        => Task.FromResult(new ActionResult(CommunicationResult.UnsupportedCommand, actionId, DateTimeOffset.Now, ActionResultCode.NotExecuted));

    /// <summary>
    /// The image stream is neither read nor disposed here; it stays the caller's.
    /// </summary>
    public virtual Task<ImageTransferResult> TransferImageAsync(Stream imageContent, int imageType, IProgress? progress, CancellationToken cancellation)
        => Task.FromResult(new ImageTransferResult(CommunicationResult.UnsupportedCommand, DateTimeOffset.Now, ImageTransferResultCode.NotExecuted));
}
