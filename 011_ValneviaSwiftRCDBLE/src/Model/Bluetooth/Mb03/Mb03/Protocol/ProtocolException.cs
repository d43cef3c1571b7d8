namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol;

/// <summary>
///     Ошибка при взаимодействии с BLE.
/// </summary>
internal class ProtocolException : Exception
{
    /// <summary>
    ///     Инициализирует новый экземпляр <see cref="ProtocolException" />
    /// </summary>
    /// <param name="message">Сообщение</param>
    public ProtocolException(string? message) : base(message)
    {
    }

    /// <summary>
    ///     Инициализирует новый экземпляр <see cref="ProtocolException" />
    /// </summary>
    public ProtocolException()
    {
    }

    /// <summary>
    ///     Инициализирует новый экземпляр <see cref="ProtocolException" />
    /// </summary>
    /// <param name="message">Сообщение</param>
    /// <param name="innerException">Ошибка, вызвавшая эту ошибку</param>
    public ProtocolException(string? message, Exception? innerException) : base(message, innerException)
    {
    }
}
