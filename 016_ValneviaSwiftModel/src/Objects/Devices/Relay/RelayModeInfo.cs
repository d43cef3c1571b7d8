using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
	/// <summary>
	/// Режим реле.
	/// </summary>
	public struct RelayModeInfo
	{
		/// <summary>
		/// Режим автоотключения.
		/// </summary>
		public bool AutoReconnect;
		/// <summary>
		/// Режим ручного отключения.
		/// </summary>
		public bool ManualDisconnect;
		/// <summary>
		/// Команда для подключения.
		/// </summary>
		public ReconnectMode ReconnectCommand;
	}
}
