namespace Valnevia.Swift.Model.Objects.Devices.Communication
{
	/// <summary>
	/// Интерфейс коммуникации.
	/// </summary>
	public enum Interface
	{
		/// <summary>
		/// Codes match the Plc and ZigBee values of TunnelDeviceChannel, so the two enums can be
		/// cast between for these members.
		/// </summary>
		Plc = 0x04,
		ZigBee = 0x05,
	}
}
