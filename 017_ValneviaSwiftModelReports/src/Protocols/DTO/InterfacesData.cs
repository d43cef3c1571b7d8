/*
 * Communication interface settings for the report, grouped by prefix: Plc, Zigbee, Rf and Rs485.
 * Strings start null; no dash fill runs here.
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class InterfacesData
{
	public string? PlcEnabled
	{
		get; set;
	}

	public string? PlcVer
	{
		get; set;
	}

	public string? PlcKeyNet
	{
		get; set;
	}

	public string? PlcKeySubnet
	{
		get; set;
	}

	public string? ZigbeeEnabled
	{
		get; set;
	}

	public string? ZigbeeMasks
	{
		get; set;
	}

	public string? ZigbeeVer
	{
		get; set;
	}

	public string? ZigbeeKey
	{
		get; set;
	}


	public string? RfVer
	{
		get; set;
	}

	public string? Rs485Speed
	{
		get; set;
	}
}
