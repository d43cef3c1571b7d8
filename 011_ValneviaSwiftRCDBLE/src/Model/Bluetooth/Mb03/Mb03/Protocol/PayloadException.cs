namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol;

/// <summary>
///     Ошибка со стороны пользователя.
///     Как правило, значение параметра выходит за допустимые рамки
/// </summary>
internal class PayloadException : Exception
{
    /// <summary>
    ///     Инициализирует новый экземпляр <see cref="PayloadException" />
    /// </summary>
    /// <param name="message">Сообщение</param>
    public PayloadException(string? message) : base(message)
    {
    }

    /// <summary>
    ///     Инициализирует новый экземпляр <see cref="PayloadException" />
    /// </summary>
    public PayloadException()
    {
    }

    /// <summary>
    ///     Инициализирует новый экземпляр <see cref="PayloadException" />
    /// </summary>
    /// <param name="message">Сообщение</param>
    /// <param name="innerException">Ошибка, вызвавшая эту ошибку</param>
    public PayloadException(string? message, Exception? innerException) : base(message, innerException)
    {
    }
}
