/*
 * Turns each device's stored profiles into flat lists of report rows, where every row pairs one
 * profile record with the device it came from, and writes each list to its own worksheet in a
 * single Excel workbook. The sheet list is assembled in a fixed order, with an extra
 * transformation-coefficient sheet only when developer mode is on. The finished list, the target
 * file name and the cancellation token are then passed to `ExcelClosedXmlGenerator`. Each query
 * enumerates `devices` again.
 */
using ClosedXML.Excel;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdProfiles.Records;
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdProfiles.Sheets;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdProfiles;

public static class UspdProfileExporter
{
    public static void Generate(IEnumerable<ValneviaMk01> devices, string fileName,
        CancellationToken cancelToken, IProgress<double> progress)
    {
        // `SelectMany` with a result selector keeps the owning device next to each record. For
        // example, two devices with three and five interval records give eight rows. `ToList`
        // fixes the rows before the sheets are built.
        var intervalProfiles = devices
            .SelectMany(d => d.UspdProfiles.IntervalProfile.Profile.Records,
                (d, r) => new IntervalProfileReportRecord(d, r))
            .ToList();
        var billingProfiles = devices
            .SelectMany(d => d.UspdProfiles.DayProfile.Profile.Records,
                (d, r) => new BillingProfileReportRecord(d, r))
            .ToList();
        // Month records reuse the day profile's row type, but they go to their own
        // `MonthBillingProfileSheet`.
        var monthBillingProfiles = devices
            .SelectMany(d => d.UspdProfiles.MonthProfile.Profile.Records,
                (d, r) => new BillingProfileReportRecord(d, r))
            .ToList();


        var currentMeasures = devices
            .SelectMany(d => d.UspdProfiles.CurrentMeasuresProfile.Profile.Records,
                (d, r) => new CurrentMeasuresReportRecord(d,r))
            .ToList();
        var events = devices
            .SelectMany(d => d.UspdProfiles.EventsProfile.Profile.Records, 
                (d, r) => new EventsReportRecord(d,r))
            .ToList();
        // Records from the unerased profile use the same row type as events, but they are shown on
        // `ImpactsSheet`.
        var impacts = devices
            .SelectMany(d => d.UspdProfiles.UnerasedProfile.Profile.Records, 
                (d,r) => new EventsReportRecord(d,r))
            .ToList();
        var timeDifrence = devices
            .SelectMany(d => d.UspdProfiles.DiffTimeProfile.Profile.Records, 
                (d,r) => new TimeDifferenceReportRecord(d,r))
            .ToList();


        // The list is handed to the generator in this order, with the time-difference sheet placed
        // before the two event sheets.
        List<ISheet> sheets = [
            new IntervalProfileSheet(intervalProfiles),
            new BillingProfileSheet(billingProfiles),
            new MonthBillingProfileSheet(monthBillingProfiles),
            new CurrentMeasuresSheet(currentMeasures),
            new TimeDifferenceSheet(timeDifrence),
            new EventsSheet(events),
            new ImpactsSheet(impacts),
            ];

        // The scale-and-units sheet is added only in developer mode, and it always comes last.
        if (DeveloperMode.Instance.Enabled)
        {
            var transformationWorksheet = devices.SelectMany(d => d.UspdProfiles.ScaleAndUnitsProfile.Profile.Records, (d, r) => new TransformationCoefficientReportRecord(d, r)).ToList();
            sheets.Add(new TransformationCoefficientsSheet(transformationWorksheet));
        }

        ExcelClosedXmlGenerator.Generate(sheets, fileName, cancelToken);
    }
}
