using Valnevia.Swift.Model.Models.Tariffs.Calendar;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class TariffsData
{
    public string? CurrentTariff
    {
        get; set;
    }

    public string? TimeOfSheduleActivation
    {
        get; set;
    }

    public string? DateOfLastCalendarActivation
    {
        get; set;
    }

    public string? ActiveTariffName
    {
        get; set;
    }

    public string? PassiveTarifName
    {
        get; set;
    }

    public string? SpecialDaysName
    {
        get; set;
    }

    /// <summary>
    /// Lists start empty, so a report with no tariff data iterates nothing.
    /// </summary>
    public List<TariffDaysData> Days { get; set; } = [];
    public List<TariffWeeksReportData> Weeks { get; set; } = [];
    public List<TariffSeasonsData> Seasons { get; set; } = [];

    public List<TariffSpecialDayData> SpecialDays { get; set; } = [];
}


/// <summary>
/// All members are required and init-only, so every value must be supplied when it is created.
/// </summary>
public class TariffSeasonsData
{
    public required string Name
    {
        get; init;
    }

    public required string StartDate
    {
        get; init;
    }

    public required string WeekName
    {
        get; init;
    }

    public required int WeekIndex
    {
        get; init;
    }
}


public class TariffSpecialDayData
{
    public required string Date
    {
        get; init;
    }

    public required int DayNumber
    {
        get; init;
    }
}


public class TariffWeeksReportData
{
    /// <summary>
    /// Copies the week's day ids; each name reads "Day" followed by the number of the day
    /// assigned to that weekday.
    /// </summary>
    public TariffWeeksReportData( Week week )
    {
        DaysIndexes = week.DayIds.ToArray();
        // Fixed at seven names, so Monday..Sunday always resolve; DaysIndexes may have a different
        // length.
        _dayNames = new string[DaysInWeek];

        for( int i = 0; i < DaysInWeek; i++ )
        {
            // Day ids are zero-based, as the days are named from 1: e.g. an id of 0 gives the
            // resource text followed by " 1"; a missing id falls back to the position.
            _dayNames[i] = $"{Resources.Day} {( i < DaysIndexes.Count ? DaysIndexes[i] : i ) + 1}";
        }
    }

    public required string Name
    {
        get; init;
    }

    public string Monday => _dayNames[0];
    public string Tuesday => _dayNames[1];
    public string Wednesday => _dayNames[2];
    public string Thursday => _dayNames[3];
    public string Friday => _dayNames[4];
    public string Saturday => _dayNames[5];
    public string Sunday => _dayNames[6];

    internal IReadOnlyList<int> DaysIndexes
    {
        get;
    }

    public const int DaysInWeek = 7;

    private readonly string[] _dayNames;
}
