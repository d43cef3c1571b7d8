using Valnevia.Services.CommandManager;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core
{
	/// <summary>
	/// Обертка над командой для отображения текущего состояния команды пользователю.
	/// </summary>
	public interface ISwiftCommand
	{
		/// <summary>
		/// Идентификатор команды.
		/// </summary>
		int Id { get; }

		/// <summary>
		/// Тип команды.
		/// </summary>
		VELRENIA.Model.DLMS.CommandSerializer.CommandType Type { get; }

		/// <summary>
		/// Устройство.
		/// </summary>
		Device Device { get; }

		/// <summary>
		/// Текущий прогресс.
		/// </summary>
		double Progress { get; }

		/// <summary>
		/// Текстовое описание текущего действия, выполняемого командой.
		/// </summary>
		string Status { get; }

		/// <summary>
		/// Состояние команды.
		/// </summary>
		CommandResult State { get; }
	}
}
