namespace Valnevia.Swift.Model.Objects.Channels
{
	/// <summary>
	/// Коды событий, генерируемых каналом связи.
	/// </summary>
	public enum ChannelEvent
	{
		/// <summary>
		/// Событий нет.
		/// </summary>
		None = 0,
		/// <summary>
		/// Нет сигнала DSR от ТОКЕН (обрыв USB-шнура)
		/// </summary>
		DSRTimeout = 1,
		/// <summary>
		/// Передача данных.
		/// </summary>
		Send = 2,
		/// <summary>
		/// Прием данных.
		/// </summary>
		Recv = 3,
		/// <summary>
		/// Нарушение прав доступа.
		/// </summary>
		AccessViolation = 4,
		/// <summary>
		/// Ошибка записи данных.
		/// </summary>
		WriteError = 5,
	}
}
