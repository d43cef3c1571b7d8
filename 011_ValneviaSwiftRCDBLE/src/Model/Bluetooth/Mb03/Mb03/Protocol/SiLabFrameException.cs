namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol;

/// <summary>
///     Ошибка формата фрейма.
/// </summary>
internal class SiLabFrameException : Exception
{
    /// <summary>
    ///     Инициализирует новый экземпляр <see cref="SiLabFrameException" />
    /// </summary>
    /// <param name="message">Сообщение</param>
    public SiLabFrameException(string? message) : base(message)
    {
    }

    /// <summary>
    ///     Инициализирует новый экземпляр <see cref="SiLabFrameException" />
    /// </summary>
    /// <param name="message">Сообщение</param>
    /// <param name="innerException">Ошибка, вызвавшая эту ошибку</param>
    public SiLabFrameException(string? message, Exception? innerException) : base(message, innerException)
    {
    }
}
