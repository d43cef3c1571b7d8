/*
 * Writes device profile archives as tab-separated text files: one header line of localized column
 * names, then one line per record. Records are pulled lazily while the lines are appended, and
 * progress is reported per record as a fraction of the given count. Day and month records share
 * one layout of 18 fields, and interval records use another of 15. Each header method must list
 * its columns in the same order as the matching ToString.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valnevia.Swift.Model.Objects.Devices.Profile.Valnevia;
using Valnevia.Swift.Model.Objects.Devices.Uspd.MkProfiles.LogsRecord;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Reports.Mechanisms.UspdBigArchives;

public static class UspdBigArchivesWriter
{
    /// <summary>
    /// Selects the localized profile name used in GetFileName.
    /// </summary>
    public enum ProfileType
    {
        Interval,
        Day,
        Month,
    }
    
    public static string GetFileName(string serialNumber, ProfileType type)
    {
        string profileName = type switch
        {
            ProfileType.Interval => Resources.IntervalProfile,
            ProfileType.Day => Resources.DayProfile,
            ProfileType.Month => Resources.MonthProfile,
            _ => null
        };
        // Built from local time, serial number and profile name; a ProfileType outside the three
        // listed makes profileName null, which interpolates as empty and gives a name ending in '
        // .txt'.
        return $"{DateTime.Now:yyyy-MM-dd_HH-mm} {serialNumber} {profileName}.txt";
    }

    public static void WriteToFile(
        string fileName, 
        IEnumerable<DayMonthProfileRecord> records, 
        int count, 
        IProgress<double> progress)
    {
        // WriteAllText replaces any existing file, so each call starts a fresh archive before
        // lines are appended.
        File.WriteAllText(fileName, GetDayMonthHeader() + Environment.NewLine);
        double p = 0;
        // With count = 4, step is 0.25 and the reports run 0.25, 0.5, 0.75, 1.0; progress reaches
        // 1.0 only if count equals the number of records enumerated, and count = 0 makes step
        // positive infinity.
        double step = 1d / count;
        var lines = records.Select(x =>
        {
            p += step;
            progress.Report(p);
            return ToString(x);
        });
        // The Select runs inside AppendAllLines, so records are read, converted and reported one
        // at a time while the file is written.
        File.AppendAllLines(fileName, lines);
    }
    
    public static void WriteToFile(
        string fileName, 
        IEnumerable<IntervalProfileUspdRecord> records, 
        int count, 
        IProgress<double> progress)
    {
        // Same flow as the day and month overload, with the interval header and line layout.
        File.WriteAllText(fileName, GetIntervalsHeader() + Environment.NewLine);
        double p = 0;
        double step = 1d / count;
        var lines = records.Select(x =>
        {
            p += step;
            progress.Report(p);
            return ToString(x);
        });
        File.AppendAllLines(fileName, lines);
    }

    private static string GetDayMonthHeader()
    {
        return
            $"{Resources.Index}\t" +
            $"{Resources.SerialNumber}\t" +
            $"{Resources.DateAndTime}\t" +
            $"{Resources.Season}\t" +
            $"{Resources.UtcOffset}\t" +
            $"{Resources.APlusTable}\t" +
            $"{Resources.APlus1Table}\t" +
            $"{Resources.APlus2Table}\t" +
            $"{Resources.APlus3Table}\t" +
            $"{Resources.APlus4Table}\t" +
            $"{Resources.AMinusTable}\t" +
            $"{Resources.AMinus1Table}\t" +
            $"{Resources.AMinus2Table}\t" +
            $"{Resources.AMinus3Table}\t" +
            $"{Resources.AMinus4Table}\t" +
            $"{Resources.RPlusTable}\t" +
            $"{Resources.RMinusTable}\t" +
            $"?";
    }

    private static string ToString(DayMonthProfileRecord r)
    {
        // IsDST picks the summer label, otherwise the winter label.
        string season = r.IsDST ? Resources.Summer : Resources.Winter;
        // Numbers use default interpolation, so their format follows the current culture; only the
        // timestamp has a fixed pattern.
        return
            $"{r.RealIndex}\t" +
            $"{r.SerialNumber}\t" +
            $"{r.Timestamp:yyyy-MM-dd HH:mm:ss}\t" +
            $"{season}\t" +
            $"{r.UtcOffset}\t" +

            $"{r.ActiveDirectPlusTariffSumm}\t" +
            $"{r.ActiveDirectPlusTariff1}\t" +
            $"{r.ActiveDirectPlusTariff2}\t" +
            $"{r.ActiveDirectPlusTariff3}\t" +
            $"{r.ActiveDirectPlusTariff4}\t" +

            $"{r.ActiveDirectMinusTariffSumm}\t" +
            $"{r.ActiveDirectMinusTariff1}\t" +
            $"{r.ActiveDirectMinusTariff2}\t" +
            $"{r.ActiveDirectMinusTariff3}\t" +
            $"{r.ActiveDirectMinusTariff4}\t" +

            $"{r.ReactiveDirectPlus}\t" +
            $"{r.ReactiveDirectMinus}\t" +
            $"{r.Other}";
    }

    private static string GetIntervalsHeader()
    {
        return
            $"{Resources.Index}\t" +
            $"{Resources.SerialNumber}\t" +
            $"{Resources.DateAndTime}\t" +
            $"{Resources.Season}\t" +
            $"{Resources.UtcOffset}\t" +
            $"{Resources.APlusTable}\t" +
            $"{Resources.AMinusTable}\t" +
            $"{Resources.RPlusTable}\t" +
            $"{Resources.RMinusTable}\t" +
            $"{Resources.UaWithUnit}\t" +
            $"{Resources.UbWithUnit}\t" +
            $"{Resources.UcWithUnit}\t" +
            $"{Resources.WorkingTime}\t" +
            $"{Resources.Status}\t" +
            $"?";
    }
    
    private static string ToString(IntervalProfileUspdRecord r)
    {
        string season = r.IsDST ? Resources.Summer : Resources.Winter;
        return
            $"{r.RealIndex}\t" +
            $"{r.SerialNumber}\t" +
            $"{r.Timestamp:yyyy-MM-dd HH:mm:ss}\t" +
            $"{season}\t" +
            $"{r.UtcOffset}\t" +
            $"{r.APlus}\t" +
            $"{r.AMinus}\t" +
            $"{r.RPlus}\t" +
            $"{r.RMinus}\t" +
            $"{r.Ua}\t" +
            $"{r.Ub}\t" +
            $"{r.Uc}\t" +
            $"{r.TimeOfWorking}\t" +
            $"{ProfileUtils.GetProfileStatusText(r.StatusProfile)}\t" +
            $"{r.Other}";
    }
}
