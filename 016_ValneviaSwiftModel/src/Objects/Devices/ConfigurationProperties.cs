namespace Valnevia.Swift.Model.Objects.Devices
{
	/// <summary>
	/// None is 0, so a default-initialised value means no phase; ABC stands for all three phases
	/// together.
	/// </summary>
	public enum Phase
	{
		None = 0,
		A,
		B,
		C,
		ABC,
	}

	/// <summary>
	/// ThreeWattM is 0 and is the default when nothing is set.
	/// </summary>
	public enum InclusionScheme
	{
		/// <summary>
		/// 3-х ваттметровая
		/// </summary>
		ThreeWattM,
		/// <summary>
		/// 2-х ваттметровая
		/// </summary>
		TwoWattM
	}

	/// <summary>
	/// Work is 0, so an unset mode reads as the working mode.
	/// </summary>
	public enum WorkMode
	{
		/// <summary>
		/// Рабочий режим
		/// </summary>
		Work = 0,

		/// <summary>
		/// Поверочный режим
		/// </summary>
		Verification,

	}
}
