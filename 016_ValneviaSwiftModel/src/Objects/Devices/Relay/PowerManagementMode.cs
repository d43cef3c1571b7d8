namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
	/// <summary>
	/// Режимы управления нагрузкой.
	/// </summary>
	public enum PowerManagementMode
	{
		/// <summary>
		/// Реле не управляется счетчиком.
		/// </summary>
		Disabled = 0,
		/// <summary>
		/// Режим идентичный РРЭ.
		/// Локальное управление отключено.
		/// </summary>
		ForRRE = 1 << 0,
		/// <summary>
		/// Режим идентичный ПП.
		/// </summary>
		ForPP = 1 << 1,
		/// <summary>
		/// Пользовательский режим
		/// </summary>
		Custom = 1 << 2,
		/// <summary>
		/// Для PPM РРЕ, но локальное управление включенно.
		/// </summary>
		ForRREWithoutLocalControl = ForPP | ForRRE,
	}
}
