namespace Valnevia.Swift.Model.Objects.Devices.Common
{
	/// <summary>
	/// Тип сигнала неправильного чередования фаз.
	/// </summary>
	public enum SignalWrongPhasingType
	{
		/// <summary>
		/// Сигнал неправильного чередования фаз разрешен.
		/// </summary>
		On = 1,
		/// <summary>
		/// Сигнал неправильного чередования фаз запрещен.
		/// </summary>
		Off = 0
	}
}
