namespace Valnevia.Hawk;

using System.Threading.Tasks;


/// <summary>
/// Коммуникации с контроллером. Базовый отдельный низкоуровневый канал обмена данными.
/// </summary>
public interface IConnection : IDisposable, IAsyncDisposable {
    /// <summary>
    /// Name of the channel; it is passed along with requests to identify the link.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Route settings this connection was opened with.
    /// </summary>
    RouteSettings RouteSettings { get; }


    /// <summary>
    /// Передача данных контроллеру
    /// </summary>
    /// <param name="requestName">Имя отправляемых данных</param>
    /// <param name="request">Данные</param>
    /// <param name="cancellation">Отмена</param>
    Task<SendResult> SendAsync(string requestName, ReadOnlyMemory<byte> request, CancellationToken cancellation);


    /// <summary>
    /// Прием данных от контроллера
    /// </summary>
    /// <param name="requestName">Имя ожидаемых данных</param>
    /// <param name="replyBuffer">Буфер для получения ответа</param>
    /// <param name="isFullReply">Корректность полного ответа</param>
    /// <param name="cancellation">Отмена</param>
    Task<ReceiveResult> ReceiveAsync(string requestName, Memory<byte> replyBuffer, IsFullReplyDelegate isFullReply, CancellationToken cancellation);


    /// <summary>
    /// Передача и прием данных с контроллером
    /// </summary>
    /// <param name="requestName">Имя отправляемых и ожидаемых данных</param>
    /// <param name="request">Данные</param>
    /// <param name="replyBuffer">Буфер для получения ответа</param>
    /// <param name="isFullReply">Корректность полного ответа</param>
    /// <param name="cancellation">Отмена</param>
    Task<SendAndReceiveResult> SendAndReceiveAsync(string requestName, ReadOnlyMemory<byte> request, Memory<byte> replyBuffer, IsFullReplyDelegate isFullReply, CancellationToken cancellation);
}
