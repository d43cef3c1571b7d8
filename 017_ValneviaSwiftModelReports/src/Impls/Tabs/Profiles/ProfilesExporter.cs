/*
 * Collects profile records from each device that exposes a PhaseProfilesBase service and writes
 * them into one Excel workbook through ExcelClosedXmlGenerator. Generate walks the devices once.
 * It turns each profile's records, in reverse order, into report records tagged with the device's
 * name or address, and appends them to lists shared across all devices. Interval profiles whose
 * first record is cumulative also get difference records, which Diff builds from neighbouring
 * pairs. Three-phase devices add per-phase A, B and C lists, and after the loop all lists go to
 * the generator in a fixed sheet order.
 */
using System.Linq;
using Valnevia.Swift.Model.Objects.Devices;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Profiles;

using Valnevia.Swift.Model.Objects.Devices.Profile.Valnevia;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Profiles.Records;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Profiles.Sheets;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

public static class ProfilesExporter
{
    /// <summary>
    /// A device that is neither OnePhaseProfiles nor ThreePhaseProfiles still contributes interval,
    /// interval-diff and yearly billing rows.
    /// </summary>
    public static void Generate(IEnumerable<Device> devices, string fileName, CancellationToken cancelToken, IProgress<double>? progress = null)
    {
        // Each list feeds exactly one sheet and collects rows from every device in device order.
        // Unsuffixed lists hold the whole-device profiles, and the A/B/C lists hold the per-phase
        // ones.
        var intRecords = new List<IntervalProfileReportRecord>();
        var intARecords = new List<IntervalProfileReportRecord>();
        var intBRecords = new List<IntervalProfileReportRecord>();
        var intCRecords = new List<IntervalProfileReportRecord>();
        var intDiffRecords = new List<ProfileDiffReportRecord>();
        var intDiffARecords = new List<ProfileDiffReportRecord>();
        var intDiffBRecords = new List<ProfileDiffReportRecord>();
        var intDiffCRecords = new List<ProfileDiffReportRecord>();
        var billRecords = new List<BillingProfileReportRecord>();
        var billMonthARecords = new List<BillingProfileReportRecord>();
        var billMonthBRecords = new List<BillingProfileReportRecord>();
        var billMonthCRecords = new List<BillingProfileReportRecord>();
        var billDayARecords = new List<BillingProfileReportRecord>();
        var billDayBRecords = new List<BillingProfileReportRecord>();
        var billDayCRecords = new List<BillingProfileReportRecord>();
        // These two lists take the one-phase Month/Day profiles and the three-phase
        // MonthABC/DayABC profiles alike, so both kinds of device share the main monthly and daily
        // sheets.
        var billMonthRecords = new List<BillingProfileMonthlyMainReportRecord>();
        var billDayRecords = new List<BillingProfileDailyMainReportRecord>();
        foreach (var device in devices)
        {
            // The pattern binds the service only when GetService returns non-null; otherwise the
            // device adds no rows anywhere.
            if (device.Container.GetService<PhaseProfilesBase>() is not { } service)
                continue;

            // Used as the comment on every report record of this device, so rows from different
            // devices can be told apart in the shared sheets.
            var comment = device.GetNameOrAddress();

            // This query is deferred, so Diff and the AddRange below each enumerate it separately,
            // and each pass builds its own report record objects from the same source records.
            var intRecord = service.IntervalProfile.Profile.Records.Reverse()
                .Select(i => new IntervalProfileReportRecord(comment, i));

            // Only the first stored record decides whether the whole profile counts as cumulative.
            // An empty profile yields null, fails the pattern and gets no diff rows.
            if (service.IntervalProfile.Profile.Records.FirstOrDefault() is { IsCumulative: true })
            {
                intDiffRecords.AddRange(Diff(intRecord));
            }

            intRecords.AddRange(intRecord);

            billRecords.AddRange(
                service.YearProfile.Profile.Records.Reverse().Select(i => new BillingProfileReportRecord(comment, i))
            );

            // One-phase devices contribute only to the main monthly and daily lists, not to the
            // per-phase ones.
            if (service is OnePhaseProfiles profiles)
            {
                billMonthRecords.AddRange(profiles.MonthProfile.Profile.Records.Reverse()
                    .Select(i => new BillingProfileMonthlyMainReportRecord(comment, i)));
                billDayRecords.AddRange(profiles.DayProfile.Profile.Records.Reverse()
                    .Select(i => new BillingProfileDailyMainReportRecord(comment, i)));
            }
            
            if (service is ThreePhaseProfiles three)
            {
                var intAProfileRecord = three.IntervalProfileA.Profile.Records.Reverse()
                    .Select(i => new IntervalProfileReportRecord(comment, i));
                var intBProfileRecord = three.IntervalProfileB.Profile.Records.Reverse()
                    .Select(i => new IntervalProfileReportRecord(comment, i));
                var intCProfileRecord = three.IntervalProfileC.Profile.Records.Reverse()
                    .Select(i => new IntervalProfileReportRecord(comment, i));

                // Each phase is checked on its own, so one phase can produce diff rows while
                // another does not.
                if (three.IntervalProfileA.Profile.Records.FirstOrDefault() is { IsCumulative: true })
                {
                    intDiffARecords.AddRange(Diff(intAProfileRecord));
                }
                if (three.IntervalProfileB.Profile.Records.FirstOrDefault() is { IsCumulative: true })
                {
                    intDiffBRecords.AddRange(Diff(intBProfileRecord));
                }
                if (three.IntervalProfileC.Profile.Records.FirstOrDefault() is { IsCumulative: true })
                {
                    intDiffCRecords.AddRange(Diff(intCProfileRecord));
                }

                intARecords.AddRange(intAProfileRecord);
                
                intBRecords.AddRange(intBProfileRecord);
                
                intCRecords.AddRange(intCProfileRecord);
        
                // The combined ABC profiles go to the same main lists that one-phase devices fill.
                billMonthRecords.AddRange(three.MonthProfileABC.Profile.Records.Reverse()
                    .Select(i => new BillingProfileMonthlyMainReportRecord(comment, i)));
                billMonthARecords.AddRange(
                    three.MonthProfileA.Profile.Records.Reverse().Select(i => new BillingProfileReportRecord(comment, i))
                );
                
                billMonthBRecords.AddRange(
                    three.MonthProfileB.Profile.Records.Reverse().Select(i => new BillingProfileReportRecord(comment, i))
                );
                
                billMonthCRecords.AddRange(
                    three.MonthProfileC.Profile.Records.Reverse().Select(i => new BillingProfileReportRecord(comment, i))
                );
                billDayRecords.AddRange(three.DayProfileABC.Profile.Records.Reverse()
                    .Select(i => new BillingProfileDailyMainReportRecord(comment, i)));

                
                billDayARecords.AddRange(three.DayProfileA.Profile.Records.Reverse().Select(i => new BillingProfileReportRecord(comment, i)));
                billDayBRecords.AddRange(three.DayProfileB.Profile.Records.Reverse().Select(i => new BillingProfileReportRecord(comment, i)));
                billDayCRecords.AddRange(three.DayProfileC.Profile.Records.Reverse().Select(i => new BillingProfileReportRecord(comment, i)));
            }
        }

        // The order of this collection sets the sheet order: four interval sheets, four diff
        // sheets, the yearly billing sheet, then monthly and daily, each as main plus A/B/C. An
        // empty suffix marks the whole-device sheet. Lists can be empty and are still passed.
        ExcelClosedXmlGenerator.Generate([
            new IntervalProfileSheet(intRecords, ""),
            new IntervalProfileSheet(intARecords, "A"),
            new IntervalProfileSheet(intBRecords, "B"),
            new IntervalProfileSheet(intCRecords, "C"),

            new ProfileDiffSheet(intDiffRecords, ""),
            new ProfileDiffSheet(intDiffARecords, "A"),
            new ProfileDiffSheet(intDiffBRecords, "B"),
            new ProfileDiffSheet(intDiffCRecords, "C"),
            
            new BillingProfileSheet(billRecords),
            new BillingProfileMonthlyMainSheet(billMonthRecords),
            new BillingProfileMonthlySheet(billMonthARecords, "A"),
            new BillingProfileMonthlySheet(billMonthBRecords, "B"),
            new BillingProfileMonthlySheet(billMonthCRecords, "C"),
            new BillingProfileDailyMainSheet(billDayRecords),
            new BillingProfileDailySheet(billDayARecords, "A"),
            new BillingProfileDailySheet(billDayBRecords, "B"),
            new BillingProfileDailySheet(billDayCRecords, "C")
        ], fileName, cancelToken, null);
    }

    /// <summary>
    /// Zip pairs each record with the one after it and stops at the shorter Skip(1) side. So n
    /// records give n − 1 diffs, and zero or one record gives an empty list. For reversed records
    /// r3, r2, r1 the pairs are (r3, r2) and (r2, r1), passed as next and prev.
    /// </summary>
    private static IReadOnlyList<ProfileDiffReportRecord> Diff(IEnumerable<IntervalProfileReportRecord> records)
    {
        return records.Zip(records.Skip(1), (next, prev) => new ProfileDiffReportRecord(next, prev)).ToList();
    }
}
