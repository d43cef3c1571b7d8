namespace Valnevia.Hawk.Extensions;

/// <summary>
/// Итог приёма ответа для драйвера: код обмена, число байт ответа (ответ лежит в начале буфера),
/// время приёма и исходный код соединения.
/// </summary>
public sealed record DriverReceiveResult(CommunicationResult Result, int BytesReceived, DateTimeOffset Timestamp, ConnectionResult ConnectionResult);

public static class ConnectionExtensions
{
    /// <summary>
    /// Отправляет запрос и ждёт полный ответ; возвращает время отправки (для расчёта задержки обмена) и итог приёма.
    /// Ответ копируется в начало <paramref name="replyBuffer"/>.
    /// </summary>
    public static async Task<(DateTimeOffset SendTimestamp, DriverReceiveResult Result)> SendAndReceiveWithDelayAsync(this IConnection channel,
        ReadOnlyMemory<byte> request, Memory<byte> replyBuffer, CancellationToken cancellation,
        Action<ReadOnlyMemory<byte>>? onSending, IsFullReplyDelegate isFullReply)
    {
        onSending?.Invoke(request);
        var result = await channel.SendAndReceiveAsync(channel.Name, request, replyBuffer, isFullReply, cancellation).ConfigureAwait(false);
        int length = 0;
        if (result.Result == ConnectionResult.Success)
        {
            result.Reply.Span.CopyTo(replyBuffer.Span);
            length = result.Reply.Length;
        }
        return (result.SendTimestamp, new DriverReceiveResult(result.Result.ToCommunicationResult(), length, result.Timestamp, result.Result));
    }
}
