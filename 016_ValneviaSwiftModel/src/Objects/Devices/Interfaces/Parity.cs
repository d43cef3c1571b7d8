namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
	/// <summary>
	/// Паритет.
	/// </summary>
	public enum Parity
	{
		/// <summary>
		/// Ordinal order None, Odd, Even; this is not the same numbering as System.IO.Ports.Parity,
		/// so convert by name.
		/// </summary>
		None,
		Odd,
		Even,
	}
}
