namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
	/// <summary>
	/// Биты данных
	/// </summary>
	public enum DataBits
	{
		/// <summary>
		/// Ordinal values 0 to 3 stand for 5 to 8 data bits; the number of bits is the ordinal plus
		/// 5.
		/// </summary>
		Five,
		Six,
		Seven,
		Eight,
	}
}
