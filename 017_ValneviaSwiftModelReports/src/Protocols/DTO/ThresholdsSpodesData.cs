/*
 * Spodes thresholds; stays empty, IsPresent false and strings null, when VoltageOver is uncertain.
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class ThresholdsSpodesData
{
	public bool IsPresent { get; set; }

	public string ?Umin
	{
		get; set;
	}

	public string ?Umax
	{
		get; set;
	}

	public string ?Ubreak
	{
		get; set;
	}

	public string ?TgFiOverload
	{
		get; set;
	}
}
