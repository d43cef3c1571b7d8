namespace Valnevia.Oscillograms;

/// <summary>
/// Enum for describing oscillogram's type. So far Oscillogram and RMS are only available.
/// </summary>
public enum OscillogramType : byte
{
	/// <summary>Oscillogram record</summary>
	Oscillogram = 1,
	/// <summary>RMS (Root-Mean-Square) record</summary>
	RMS = 2
}
