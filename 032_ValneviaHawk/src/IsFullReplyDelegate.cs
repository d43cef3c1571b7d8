namespace Valnevia.Hawk;

using System;


/// <summary>
/// Гранула контроля полноты ответа
/// </summary>
/// <param name="receivedBytes">Полученные до сего момента данные</param>
/// <param name="fullReply">Возвращаемое значение - Блок данных, проглоченный ответом, оставшиеся данные <paramref name="receivedBytes"/>
/// являются не обработанным остатком.
/// </param>
public delegate bool IsFullReplyDelegate(ReadOnlyMemory<byte> receivedBytes, out ReadOnlyMemory<byte> fullReply);
