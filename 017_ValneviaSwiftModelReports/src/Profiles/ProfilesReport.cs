/*
 * Builds the metering-profile workbook for a set of meters. Interval, day and month profile
 * records are collected per device into flat lists, difference rows are derived between
 * neighbouring records of each device, and everything is bound to named template variables before
 * the file is saved. The isOnePhase flag picks the template; when it is false, a second pass
 * collects per-phase A, B and C lists for three-phase meters. Progress runs to 0.5 during
 * collection, reaches 0.75 after markers are applied, and reaches 1 after saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Profile;
using Syncfusion.XlsIO;


namespace Valnevia.Swift.Model.Reports.Profiles
{
    public static class ProfilesReport
    {
        private const string TemplateName = @"Профиль.xlsx";
        private const string ThreePhaseTemplateName = @"Профиль 3 фазы.xlsx";
        /// <summary>
        /// These names, and the per-phase literals in Generate, must match the variable markers in
        /// the templates. With UnknownVariableAction.Leave, a marker whose variable is never added
        /// is left in the sheet as it is.
        /// </summary>
        private const string IntervalProfileVariableName = "Profile";
        private const string IntervalDiffProfileVariableName = "DiffProfile";
        private const string DayDiffProfileVariableName = "DayDiffProfile";
        private const string MonthDiffProfileVariableName = "MonthDiffProfile";
        private const string MonthProfileVariableName = "MonthProfile";
        private const string DayProfileVariableName = "DayProfile";

        public static void Generate(IEnumerable<MeterDevice> devices, string fileName, CancellationToken cancellation,
            IProgress<double> progress, bool isOnePhase)
        {
            cancellation.ThrowIfCancellationRequested();

            // Materializing the sequence once lets both collection passes index the same devices.
            // Holding the count as a double means i / count divides without integer truncation.
            MeterDevice[] devicesArray = devices.ToArray();
            double count = devicesArray.Length;

            List<ProfileInfo> intervalProfiles = new List<ProfileInfo>();
            List<ProfileDiffInfo> intervalDiffProfiles = new List<ProfileDiffInfo>();
            List<ProfileDiffInfo> monthlDiffProfiles = new List<ProfileDiffInfo>();
            List<ProfileDiffInfo> dayDiffProfiles = new List<ProfileDiffInfo>();
            List<BillingProfileInfo> monthProfiles = new List<BillingProfileInfo>();
            List<BillingProfileInfo> dayProfiles = new List<BillingProfileInfo>();

            // In the one-phase case the per-phase lists stay null and are neither filled nor bound
            // to the template.
            List<ProfileInfo> intervalProfilesA = null;
            List<ProfileDiffInfo> intervalDiffProfilesA = null;
            List<BillingProfileInfo> monthProfilesA = null;
            List<BillingProfileInfo> dayProfilesA = null;
            List<ProfileInfo> intervalProfilesB = null;
            List<ProfileDiffInfo> intervalDiffProfilesB = null;
            List<BillingProfileInfo> monthProfilesB = null;
            List<BillingProfileInfo> dayProfilesB = null;
            List<ProfileInfo> intervalProfilesC = null;
            List<ProfileDiffInfo> intervalDiffProfilesC = null;
            List<BillingProfileInfo> monthProfilesC = null;
            List<BillingProfileInfo> dayProfilesC = null;

            // The combined lists are filled for every meter in both modes; the three-phase pass
            // only adds the per-phase lists on top of them.
            GetData(cancellation, progress, devicesArray, count, intervalProfiles, intervalDiffProfiles, monthProfiles,
                monthlDiffProfiles, dayProfiles, dayDiffProfiles);

            if (!isOnePhase)
            {
                intervalProfilesA = new List<ProfileInfo>();
                intervalDiffProfilesA = new List<ProfileDiffInfo>();
                monthProfilesA = new List<BillingProfileInfo>();
                dayProfilesA = new List<BillingProfileInfo>();
                intervalProfilesB = new List<ProfileInfo>();
                intervalDiffProfilesB = new List<ProfileDiffInfo>();
                monthProfilesB = new List<BillingProfileInfo>();
                dayProfilesB = new List<BillingProfileInfo>();
                intervalProfilesC = new List<ProfileInfo>();
                intervalDiffProfilesC = new List<ProfileDiffInfo>();
                monthProfilesC = new List<BillingProfileInfo>();
                dayProfilesC = new List<BillingProfileInfo>();

                // Every device must be a ThreePhaseMeterDevice: the cast inside throws
                // InvalidCastException on the first one that is not.
                GetDataThreePhase(cancellation, progress, devicesArray, count, intervalProfilesA, intervalDiffProfilesA,
                    monthProfilesA, dayProfilesA, intervalProfilesB, intervalDiffProfilesB, monthProfilesB,
                    dayProfilesB, intervalProfilesC, intervalDiffProfilesC, monthProfilesC, dayProfilesC);
            }

            cancellation.ThrowIfCancellationRequested();

            IWorkbook workbook;
            // The using block disposes whatever LoadTemplate returns after the workbook has been
            // saved and closed. Cancellation is not checked past this point.
            using (BaseReport.LoadTemplate(isOnePhase ? TemplateName : ThreePhaseTemplateName, out workbook))
            {
                ITemplateMarkersProcessor processor = workbook.CreateTemplateMarkersProcessor();
                processor.AddVariable(IntervalProfileVariableName, intervalProfiles);
                processor.AddVariable(MonthDiffProfileVariableName, monthlDiffProfiles);
                processor.AddVariable(DayDiffProfileVariableName, dayDiffProfiles);
                processor.AddVariable(MonthProfileVariableName, monthProfiles);
                processor.AddVariable(DayProfileVariableName, dayProfiles);
                processor.AddVariable(IntervalDiffProfileVariableName, intervalDiffProfiles);

                // Only three-phase calls bind these names, matching the three-phase template
                // chosen above.
                if (!isOnePhase)
                {
                    processor.AddVariable("ProfileA", intervalProfilesA);
                    processor.AddVariable("DiffProfileA", intervalDiffProfilesA);
                    processor.AddVariable("MonthProfileA", monthProfilesA);
                    processor.AddVariable("DayProfileA", dayProfilesA);
                    processor.AddVariable("ProfileB", intervalProfilesB);
                    processor.AddVariable("DiffProfileB", intervalDiffProfilesB);
                    processor.AddVariable("MonthProfileB", monthProfilesB);
                    processor.AddVariable("DayProfileB", dayProfilesB);
                    processor.AddVariable("ProfileC", intervalProfilesC);
                    processor.AddVariable("DiffProfileC", intervalDiffProfilesC);
                    processor.AddVariable("MonthProfileC", monthProfilesC);
                    processor.AddVariable("DayProfileC", dayProfilesC);
                }

                processor.ApplyMarkers(UnknownVariableAction.Leave);

                progress.Report(0.75);
                workbook.SaveAs(fileName);
                workbook.Close();
            }

            progress.Report(1);
        }

        private static void GetDataThreePhase(CancellationToken cancellation, IProgress<double> progress,
            MeterDevice[] devicesArray, double count, List<ProfileInfo> intervalProfilesA,
            List<ProfileDiffInfo> intervalDiffProfilesA, List<BillingProfileInfo> monthProfilesA,
            List<BillingProfileInfo> dayProfilesA, List<ProfileInfo> intervalProfilesB,
            List<ProfileDiffInfo> intervalDiffProfilesB, List<BillingProfileInfo> monthProfilesB,
            List<BillingProfileInfo> dayProfilesB, List<ProfileInfo> intervalProfilesC,
            List<ProfileDiffInfo> intervalDiffProfilesC, List<BillingProfileInfo> monthProfilesC,
            List<BillingProfileInfo> dayProfilesC)
        {
            // Each iteration handles one meter and runs the same three steps for phases A, B and
            // C: interval records, their differences, then day and month records. Only the
            // interval series get per-phase difference rows; the day and month lists receive plain
            // records.
            for (int i = 0; i < count; i++)
            {
                cancellation.ThrowIfCancellationRequested();
                progress.Report(i / count / 2);

                var device = (ThreePhaseMeterDevice)devicesArray[i];

                // интервальный
                int startA = intervalProfilesA.Count;
                // startA, taken just before this loop, marks where this meter's phase A rows begin
                // in the shared list.
                foreach (ProfileRecord record in device.Profiles.IntervalProfileA.Records().Reverse())
                {
                    intervalProfilesA.Add(new ProfileInfo(device, record));
                }

                // Skip(startA) isolates this meter's rows, so CalcDiff never pairs the last record
                // of one meter with the first record of the next. With 10 rows already in the list
                // and 3 new ones, only rows 10 to 12 are compared, giving 2 difference rows.
                intervalDiffProfilesA.AddRange(CalcDiff(device, intervalProfilesA.Skip(startA).ToArray()));
                // cуточный
                foreach (BillingProfileRecord record in device.Profiles.DayProfileA.Records().Reverse())
                {
                    dayProfilesA.Add(new BillingProfileInfo(device, record));
                }

                // месячный
                foreach (BillingProfileRecord record in device.Profiles.MonthProfileA.Records().Reverse())
                {
                    monthProfilesA.Add(new BillingProfileInfo(device, record));
                }

                // интервальный
                int startB = intervalProfilesB.Count;
                foreach (ProfileRecord record in device.Profiles.IntervalProfileB.Records().Reverse())
                {
                    intervalProfilesB.Add(new ProfileInfo(device, record));
                }

                // Phase B is isolated the same way through startB, and phase C below uses startC.
                intervalDiffProfilesB.AddRange(CalcDiff(device, intervalProfilesB.Skip(startB).ToArray()));
                // cуточный
                foreach (BillingProfileRecord record in device.Profiles.DayProfileB.Records().Reverse())
                {
                    dayProfilesB.Add(new BillingProfileInfo(device, record));
                }

                // месячный
                foreach (BillingProfileRecord record in device.Profiles.MonthProfileB.Records().Reverse())
                {
                    monthProfilesB.Add(new BillingProfileInfo(device, record));
                }

                // интервальный
                int startC = intervalProfilesC.Count;
                foreach (ProfileRecord record in device.Profiles.IntervalProfileC.Records().Reverse())
                {
                    intervalProfilesC.Add(new ProfileInfo(device, record));
                }

                intervalDiffProfilesC.AddRange(CalcDiff(device, intervalProfilesC.Skip(startC).ToArray()));
                // cуточный
                foreach (BillingProfileRecord record in device.Profiles.DayProfileC.Records().Reverse())
                {
                    dayProfilesC.Add(new BillingProfileInfo(device, record));
                }

                // месячный
                foreach (BillingProfileRecord record in device.Profiles.MonthProfileC.Records().Reverse())
                {
                    monthProfilesC.Add(new BillingProfileInfo(device, record));
                }
            }

            progress.Report(0.5);
        }

        private static void GetData(CancellationToken cancellation, IProgress<double> progress,
            MeterDevice[] devicesArray, double count, List<ProfileInfo> intervalProfiles,
            List<ProfileDiffInfo> intervalDiffProfiles, List<BillingProfileInfo> monthProfiles,
            List<ProfileDiffInfo> monthlDiffProfiles, List<BillingProfileInfo> dayProfiles,
            List<ProfileDiffInfo> dayDiffProfiles)
        {
            // Per meter, each profile is reversed, wrapped and materialized once. The same array
            // then feeds both the row list and CalcDiff, so differences stay within one meter and
            // follow the reversed order.
            for (int i = 0; i < count; i++)
            {
                cancellation.ThrowIfCancellationRequested();
                // Progress is reported before each meter: with 4 meters the values are 0, 0.125,
                // 0.25 and 0.375, and 0.5 follows after the loop. An empty set skips the loop.
                progress.Report(i / count / 2);

                MeterDevice device = devicesArray[i];

                // интервальный
                var deviceIntervalProfile = device.Profiles.IntervalProfile.Records().Reverse()
                    .Select(r => new ProfileInfo(device, r)).ToArray();
                intervalProfiles.AddRange(deviceIntervalProfile);
                // Interval rows use the ProfileInfo overload of CalcDiff; the day and month blocks
                // below use the BillingProfileInfo overload.
                intervalDiffProfiles.AddRange(CalcDiff(device, deviceIntervalProfile));

                // cуточный
                var deviceDayProfile =
                    device.Profiles.DayProfile.Records().Reverse().Select(r => new BillingProfileInfo(device, r))
                        .ToArray();
                dayProfiles.AddRange(deviceDayProfile);
                dayDiffProfiles.AddRange(CalcDiff(device, deviceDayProfile));

                // месячный
                var deviceMonthProfile =
                    device.Profiles.MonthProfile.Records().Reverse().Select(r => new BillingProfileInfo(device, r))
                        .ToArray();
                // Month differences go to monthlDiffProfiles, which Generate binds under
                // MonthDiffProfile.
                monthProfiles.AddRange(deviceMonthProfile);
                monthlDiffProfiles.AddRange(CalcDiff(device, deviceMonthProfile));
            }

            progress.Report(0.5);
        }

        /// <summary>
        /// Lazily yields one difference row per pair of neighbouring records, attached to the later
        /// record. n records give n - 1 rows, and zero or one record gives none. With APlus
        /// readings of 100, 105 and 112, the rows carry 5 and 7 and belong to the second and third
        /// records. APlus, AMinus, RPlus and RMinus are each differenced the same way, and a
        /// falling reading gives a negative difference.
        /// </summary>
        private static IEnumerable<ProfileDiffInfo> CalcDiff(MeterDevice device, BillingProfileInfo[] deviceProfile)
        {
            BillingProfileInfo lastRecord = null;
            foreach (BillingProfileInfo record in deviceProfile)
            {
                if (lastRecord != null)
                {
                    yield return new ProfileDiffInfo(device, record, record.APlus - lastRecord.APlus,
                        record.AMinus - lastRecord.AMinus, record.RPlus - lastRecord.RPlus,
                        record.RMinus - lastRecord.RMinus);
                }

                // lastRecord is set after the null check, so the first record only seeds the
                // comparison and produces no row.
                lastRecord = record;
            }
        }

        /// <summary>
        /// Uses the same pairing rule as the BillingProfileInfo overload, applied to interval
        /// records.
        /// </summary>
        private static IEnumerable<ProfileDiffInfo> CalcDiff(MeterDevice device, ProfileInfo[] deviceProfile)
        {
            ProfileInfo lastRecord = null;
            foreach (ProfileInfo record in deviceProfile)
            {
                if (lastRecord != null)
                {
                    yield return new ProfileDiffInfo(device, record, record.APlus - lastRecord.APlus,
                        record.AMinus - lastRecord.AMinus, record.RPlus - lastRecord.RPlus,
                        record.RMinus - lastRecord.RMinus);
                }

                lastRecord = record;
            }
        }
    }
}
