namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
	/// <summary>
	/// Режим PLC.
	/// </summary>
	public enum PlcMode
	{
		/// <summary>
		/// Values are explicit, so the order of the members can change without changing stored
		/// values.
		/// </summary>
		Abonent = 0,
		BaseStation = 1,
	}
}
