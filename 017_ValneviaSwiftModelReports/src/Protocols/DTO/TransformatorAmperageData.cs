/*
 * One transformer's record as text; the adjustment report takes a list of these from its caller
 * unchanged.
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

[System.Serializable]
public class TransformatorAmperageData
{
	public string? Symbol
	{
		get; set;
	}

	public string? Type
	{
		get; set;
	}

	public string? FactoryNumber
	{
		get; set;
	}

	public string? AccuracyClass
	{
		get; set;
	}

	public string? TransformKoef
	{
		get; set;
	}

	public string? LoadResistance
	{
		get; set;
	}

	public string? VerificationDate
	{
		get; set;
	}
}
