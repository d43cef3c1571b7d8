namespace Valnevia.Oscillograms;

/// <summary>
/// Enum for describing oscillogram's format. So far COMTRADE is only available.
/// </summary>
public enum OscillogramFormat : byte
{
	/// <summary>COMTRADE standard</summary>
	Comtrade = 1
}
