/*
 * A tariff day: a name plus a tariff number per hour, read from the caller's list.
 */
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class TariffDaysData
{
	public TariffDaysData( IReadOnlyList<int> hoursTariffs )
	{
		// Kept by reference, so later changes to the list show through the hour properties.
		_hoursTariffs = hoursTariffs;
		// Only Name gets a dash; the hour properties are int and get-only, so the filler skips
		// them.
		FillerHelper.FillStringPropertyWithDash( this );
	}

	public string? Name
	{
		get; set;
	}


	/// <summary>
	/// Hxx reads index xx, e.g. H07 returns _hoursTariffs[7]; all 24 hours need a list of at least
	/// 24 entries.
	/// </summary>
	public int H00 => _hoursTariffs[0];
	public int H01 => _hoursTariffs[1];
	public int H02 => _hoursTariffs[2];
	public int H03 => _hoursTariffs[3];
	public int H04 => _hoursTariffs[4];
	public int H05 => _hoursTariffs[5];
	public int H06 => _hoursTariffs[6];
	public int H07 => _hoursTariffs[7];
	public int H08 => _hoursTariffs[8];
	public int H09 => _hoursTariffs[9];
	public int H10 => _hoursTariffs[10];
	public int H11 => _hoursTariffs[11];
	public int H12 => _hoursTariffs[12];
	public int H13 => _hoursTariffs[13];
	public int H14 => _hoursTariffs[14];
	public int H15 => _hoursTariffs[15];
	public int H16 => _hoursTariffs[16];
	public int H17 => _hoursTariffs[17];
	public int H18 => _hoursTariffs[18];
	public int H19 => _hoursTariffs[19];
	public int H20 => _hoursTariffs[20];
	public int H21 => _hoursTariffs[21];
	public int H22 => _hoursTariffs[22];
	public int H23 => _hoursTariffs[23];

	private readonly IReadOnlyList<int> _hoursTariffs;
}
