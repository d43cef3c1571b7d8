/*
 * Holds the text a user enters for a power-quality report, plus a next-checking date; every value
 * is an auto-property kept exactly as set, with no parsing or checks.
 */
using System.ComponentModel;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.PowerQuality.Report;

public class UserInputReportModel: INotifyPropertyChanged
{
	/// <summary>
	/// Evaluated per instance at construction: January 1 of the local clock's current year.
	/// </summary>
	public DateTime NextCheckingDate { get; set; } = new DateTime(DateTime.Now.Year, 1, 1);
	
	/// <summary>
	/// Protected, so only derived classes can create instances.
	/// </summary>
	protected UserInputReportModel ()
	{

	}

	public string Position { get; set; }

	public string Surname { get; set; }

	public string ProtocolNumber { get; set; }

	public string Customer { get; set; }

	public string CustomerAddress { get; set; }

	public string SchemaPlace { get; set; }

	public string SchemaAddress { get; set; }

	public string PowerCenter { get; set; }
	
	public string Tmin { get; set; }
	
	public string Tmax { get; set; }
	
	public string Pmin { get; set; }
	
	public string Pmax { get; set; }
	
	public string Hmin { get; set; }
	
	public string Hmax { get; set; }
	
	public string CheckingProtocolNumber { get; set; }
	
	public string TestEngineer { get; set; }
	
	public string TestTecnhician { get; set; }

	/// <inheritdoc />
	public event PropertyChangedEventHandler PropertyChanged;
}
