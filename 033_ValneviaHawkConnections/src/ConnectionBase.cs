/*
 * Base for named connections: it holds the route settings, a logger and, optionally, a
 * notifications sink, and gives subclasses debug-level logging for a sent request, for the wait
 * for its reply and for the received data. Each helper checks Logger.IsEnabled first and only then
 * turns the bytes into text and calls a source-generated LoggerMessage method, so the payload is
 * not formatted when debug logging is off.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Logging;
using Valnevia.Hawk.Extensions;

namespace Valnevia.Hawk.Connections;

public abstract partial class ConnectionBase
{
    protected readonly ILogger Logger;
    protected readonly IConnectionNotifications Notifications;

    protected ConnectionBase(string name, IConnectionNotifications notifications, RouteSettings settings, ILogger logger)
    {
        Name = name;
        Notifications = notifications;
        RouteSettings = settings;
        Logger = logger;
    }
    /// <summary>
    /// Leaves Notifications null, so subclasses built through this constructor must not use it.
    /// </summary>
    protected ConnectionBase(string name, RouteSettings settings, ILogger logger)
    {
        Name = name;
        RouteSettings = settings;
        Logger = logger;
    }

    public string Name { get; }

    public RouteSettings RouteSettings { get; }

    /// <summary>
    /// tryNumber is written into the message as given, so the caller decides whether retries count
    /// from zero or from one.
    /// </summary>
    protected void LogRequest(string requestName, ReadOnlySpan<byte> request, int tryNumber)
    {
        if (Logger.IsEnabled(LogLevel.Debug))
        {
            // Environment.NewLine is passed as an argument because the template puts the payload
            // on its own line after the header.
            LogRequestFast(Logger, Name, tryNumber, Environment.NewLine, requestName, request.Length, request.ToHex(20, 2));
        }
    }

    protected void LogWaitData(string requestName)
    {
        if (Logger.IsEnabled(LogLevel.Debug))
        {
            LogWaitDataFast(Logger, Name, requestName);
        }
    }

    /// <summary>
    /// Uses the same requestName as LogRequest, so a sent request and its reply can be matched in
    /// the log.
    /// </summary>
    protected void LogReceivedData(string requestName, ReadOnlySpan<byte> data)
    {
        if (Logger.IsEnabled(LogLevel.Debug))
        {
            LogReceivedDataFast(Logger, Name, Environment.NewLine, requestName, data.Length, data.ToHex(20, 2));
        }
    }

    [LoggerMessage(
            EventId = 1,
            EventName = "ConnectionRequest",
            Level = LogLevel.Debug,
            Message = "{Name}{NL}<-- Отправляем запрос '{RequestName}' для '{Name}', попытка №{TryNumber} (размер: {BytesCount}){NL}{Data}"
            )]
    private static partial void LogRequestFast(ILogger logger, string name, int tryNumber, string nl, string requestName, int bytesCount, string data);

    [LoggerMessage(
        EventId = 2,
        EventName = "ConnectionWaitData",
        Level = LogLevel.Debug,
        Message = "{Name}: Ожидаем данные на запрос '{RequestName}'"
        )]
    private static partial void LogWaitDataFast(ILogger logger, string name, string requestName);

    [LoggerMessage(
        EventId = 3,
        EventName = "ConnectionData",
        Level = LogLevel.Debug,
        Message = "{Name}{NL}--> Получены данные на запрос '{RequestName}' для '{Name}' (размер: {BytesCount}){NL}{Data}"
        )]
    private static partial void LogReceivedDataFast(ILogger logger, string name, string nl, string requestName, int bytesCount, string data);
}
