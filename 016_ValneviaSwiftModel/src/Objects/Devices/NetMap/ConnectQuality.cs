namespace Valnevia.Swift.Model.Objects.Devices.NetMap
{
	/// <summary>
	/// Качество приема.
	/// </summary>
	public enum ConnectQuality
	{
		/// <summary>
		/// Отсутсвует связь.
		/// </summary>
		Gone = -1,
		/// <summary>
		/// Плохое качество приема.
		/// </summary>
		Bad = 0,
		/// <summary>
		/// Хорошее качество приема.
		/// </summary>
		Good = 1,
		/// <summary>
		/// Отличное качество приема.
		/// </summary>
		Excellent = 2,
	}
}
