namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
	/// <summary>
	/// Конфигурация RS-485.
	/// </summary>
	public struct RS485Config
	{
		/// <summary>
		/// Количество бит данных.
		/// </summary>
		public DataBits DataBits;
		/// <summary>
		/// Четность.
		/// </summary>
		public Parity Parity;
		/// <summary>
		/// Количество стоп-битов.
		/// </summary>
		public StopBits StopBits;
	}
}
