/*
 * Report row for a profile table that shows either the raw energy values of one interval record or
 * the change between two records. Descriptive fields are always read from the wrapped (next)
 * record, and only the four energy values are stored.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Profiles.Records
{
    internal class ProfileDiffReportRecord
    {
        /// <summary>
        /// Used when there is no earlier record, for example the first row: the energies are copied
        /// unchanged instead of being differenced.
        /// </summary>
        public ProfileDiffReportRecord(IntervalProfileReportRecord record)
        {
            Profile = record;
            APlus = record.APlus;
            AMinus = record.AMinus;
            RPlus = record.RPlus;
            RMinus = record.RMinus;
        }

        /// <summary>
        /// Each energy is next minus previous, rounded to three decimals to remove floating-point
        /// noise. For example, 15.2 minus 12.345 gives 2.855. A drop in the counter gives a
        /// negative value.
        /// </summary>
        public ProfileDiffReportRecord(IntervalProfileReportRecord nextRecord, IntervalProfileReportRecord prevRecord)
        {
            Profile = nextRecord;
            APlus = Math.Round(nextRecord.APlus - prevRecord.APlus, 3);
            AMinus = Math.Round(nextRecord.AMinus - prevRecord.AMinus, 3);
            RPlus = Math.Round(nextRecord.RPlus - prevRecord.RPlus, 3);
            RMinus = Math.Round(nextRecord.RMinus - prevRecord.RMinus, 3);
        }

        public string DeviceName => Profile.DeviceName;
        public DateTime Date => Profile.Date;
        public TimeSpan Time => Profile.Time;
        public double APlus { get; }
        public double AMinus { get; }
        public double RPlus { get; }
        public double RMinus { get; }
        public TimeSpan WorkingTime => Profile.WorkingTime;
        public string Status => Profile.Status;
        public string Season => Profile.Season;
        public string UtcOffset => Profile.UtcOffset;
        public int Index => Profile.Index;
        private IntervalProfileReportRecord Profile { get; }
    }
}
