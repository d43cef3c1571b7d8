namespace Valnevia.Swift.Wpf.ViewModel
{
	/// <summary>
	/// Состояние подключения к ПК ЗАРЯ.
	/// </summary>
	internal enum ConnectionState
	{
		/// <summary>
		/// Неизвестно.
		/// </summary>
		Unknown = 0,
		
		/// <summary>
		/// Выполняется проверка подключения к ПК ЗАРЯ.
		/// </summary>
		Detecting,

		/// <summary>
		/// Соединение установлено.
		/// </summary>
		Good,

		/// <summary>
		/// Соединение не установлено.
		/// </summary>
		Bad
	}
}
