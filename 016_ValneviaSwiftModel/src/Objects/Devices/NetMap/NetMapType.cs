using System;

namespace Valnevia.Swift.Model.Objects.Devices.NetMap
{
	/// <summary>
	/// Типы сетевых карт коммуникатора.
	/// </summary>
	[Flags]
	public enum NetMapType
	{
		/// <summary>
		/// Не определено.
		/// </summary>
		None = 0,

		/// <summary>
		/// ПЛК.
		/// </summary>
		Plc = 1,

		/// <summary>
		/// ZigBee.
		/// </summary>
		ZigBee = 2
	}
}
