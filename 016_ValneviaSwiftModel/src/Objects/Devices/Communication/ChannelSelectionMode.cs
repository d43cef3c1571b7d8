namespace Valnevia.Swift.Model.Objects.Devices.Communication
{
	/// <summary>
	/// Режим выбора канала коммуникации.
	/// </summary>
	public enum ChannelSelectionMode
	{
		/// <summary>
		/// Используется приоритетный канал.
		/// </summary>
		Auto = 0,
		/// <summary>
		/// Используется канал связи Zig-Bee.
		/// </summary>
		ZigBeeOnly,
		/// <summary>
		/// Используется канал связи PLC.
		/// </summary>
		PlcOnly,
	}
}
