namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
	/// <summary>
	/// Состояние реле.
	/// </summary>
	public enum RelayObjectState
	{
		/// <summary>
		/// Нагрузка отключена
		/// </summary>
		Disconnected = 0,
		/// <summary>
		/// Нагрузка подключена
		/// </summary>
		Connected,
		/// <summary>
		/// Готовность к реле.
		/// </summary>
		ReadyForReconnect,
	}
}
