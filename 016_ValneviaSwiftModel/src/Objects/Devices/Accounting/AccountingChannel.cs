namespace Valnevia.Swift.Model.Objects.Devices.Accounting
{
	/// <summary>
	/// Каналы учета.
	/// </summary>
	public enum AccountingChannel
	{
		/// <summary>
		/// Фазный канал
		/// </summary>
		Phase,
		/// <summary>
		/// Нейтральный канал
		/// </summary>
		Neutral,
	}

	/// <summary>
	/// Конфигурация канала учета.
	/// </summary>
	public struct AccountingChannelConfig
	{
		/// <summary>
		/// Канал учета
		/// </summary>
		public AccountingChannel Channel;
		/// <summary>
		/// Автоопределение
		/// </summary>
		public bool AutoDetect;
	}

	/// <summary>
	/// Энергия для светодиода.
	/// </summary>
	public enum EnergyForLED
	{
		/// <summary>
		/// P is 0, so the default LED energy is active energy.
		/// </summary>
		P, // Активная
		Q, // Реактивная
	}
}
