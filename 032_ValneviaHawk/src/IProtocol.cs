namespace Valnevia.Hawk;

using System;


/// <summary>
/// Протокол обмена
/// </summary>
public interface IProtocol {
    /// <summary>
    /// Protocol this instance frames.
    /// </summary>
    ProtocolType Type { get; }


    /// <summary>
    /// Longest request in bytes; sizes request buffers.
    /// </summary>
    int MaxRequestLength { get; }


    /// <summary>
    /// Longest reply in bytes; replyBuffer for IConnection should hold at least this much.
    /// </summary>
    int MaxReplyLength { get; }


    /// <summary>
    /// Проверка полученных данных на полноту и целостность
    /// </summary>
    /// <param name="receivedBytes">Данные для проверки</param>
    /// <param name="reply">Ключевой ответ</param>
    bool IsFullReply(ReadOnlyMemory<byte> receivedBytes, out ReadOnlyMemory<byte> reply);
}
