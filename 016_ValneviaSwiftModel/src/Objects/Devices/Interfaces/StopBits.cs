namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
	/// <summary>
	/// Количество стоп-битов.
	/// </summary>
	public enum StopBits
	{
		/// <summary>
		/// One is 0 and Two is 1, unlike System.IO.Ports.StopBits where One is 1, so convert by
		/// name.
		/// </summary>
		One,
		Two,
	}
}
