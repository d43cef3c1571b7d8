using System.Buffers;

namespace Valnevia.Hawk.Extensions;

/// <summary>
/// Пара буферов обмена (запрос и ответ), взятых из <see cref="ArrayPool{T}.Shared"/> и возвращаемых при Dispose.
/// </summary>
public sealed class Buffers : IDisposable
{
    public const int DefaultSize = 512;

    private byte[]? _request;
    private byte[]? _reply;

    /// <param name="requestSize">Размер буфера запроса.</param>
    /// <param name="replySize">Размер буфера ответа.</param>
    public Buffers(int requestSize = DefaultSize, int replySize = DefaultSize)
    {
        _request = ArrayPool<byte>.Shared.Rent(requestSize);
        _reply = ArrayPool<byte>.Shared.Rent(replySize);
        Request = new Memory<byte>(_request, 0, requestSize);
        Reply = new Memory<byte>(_reply, 0, replySize);
    }

    public Memory<byte> Request { get; }

    public Memory<byte> Reply { get; }

    public void Dispose()
    {
        if (_request != null) ArrayPool<byte>.Shared.Return(_request);
        if (_reply != null) ArrayPool<byte>.Shared.Return(_reply);
        _request = null;
        _reply = null;
    }
}
