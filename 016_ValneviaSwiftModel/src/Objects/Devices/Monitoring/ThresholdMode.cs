namespace Valnevia.Swift.Model.Objects.Devices.Monitoring
{
	/// <summary>
	/// Режимы пороговых значений.
	/// </summary>
	public enum ThresholdMode
	{
		/// <summary>
		/// Режим событий.
		/// </summary>
		Events,
		/// <summary>
		/// Режим упрвления нагрузкой.
		/// </summary>
		PowerManagement,
	}
}
