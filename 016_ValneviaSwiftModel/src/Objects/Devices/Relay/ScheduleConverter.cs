/*
 * Converts relay switching schedules between three forms: the sunrise schedule (a night mode plus
 * dated periods with switch-on and switch-off times), a flat list of RelayScheduleRecord entries,
 * and a DLMS byte array of ScheduleTableEntry items. ToSwiftRecords emits four every-day
 * night-mode records numbered 1 to 4, then two records per period numbered from 5, each with a
 * validity window in minutes taken from neighbouring switch times. ToSunriseModel sorts records by
 * begin date, sends every-day records to the night mode and dated records to periods, and merges
 * on/off pairs that share a begin date. CalculateDeleteRange finds which record numbers up to 210
 * lie past the last one in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Schedule.Relay;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    public static class ScheduleConverter
    {
        /// <summary>
        /// This is the default DateTime, whose time of day is midnight. Adding a TimeSpan to it
        /// gives a DateTime that carries only that time of day, which is how switch times are
        /// stored in records.
        /// </summary>
        private static readonly DateTime NullDate;
        /// <summary>
        /// Period records are numbered from PeriodRecordsStartIndex + 1. The first period's on and
        /// off records get numbers 5 and 6, and the next period's get 7 and 8.
        /// </summary>
        private const int PeriodRecordsStartIndex = 4;
        private const int NightModeEndRecordIndex = 3;

        static ScheduleConverter()
        {
            NullDate = new DateTime();
        }

        /// <summary>
        /// Transform swift schedule to sunrise
        /// </summary>
        /// <param name="schedule">Schedule for convert</param>
        public static Valnevia.Data.Schedule.Relay.Schedule ToSunriseModel(RelaySchedule schedule)
        {
            if (schedule == null)
            {
                throw new ArgumentNullException(nameof(schedule));
            }

            return ToSunriseModel(schedule.Records());
        }

        /// <summary>
        /// Transform list of swift schedule records to sunrise schedule
        /// </summary>
        /// <param name="records">List of swift schedule records for convert</param>
        public static Valnevia.Data.Schedule.Relay.Schedule ToSunriseModel(
            IEnumerable<RelayScheduleRecord> records)
        {
            var sunriseSchedule = new Valnevia.Data.Schedule.Relay.Schedule();
            // OrderBy is a stable sort, so records sharing a begin date keep their input order.
            // AddPeriodRecord relies on such records arriving next to each other to merge an
            // on/off pair into one period.
            var recordsOrderedByBeginDate = records.OrderBy(r => r.BeginDate);
            foreach (var record in recordsOrderedByBeginDate)
            {
                // Night mode is tested first because ScriptTable2 is valid in both kinds of
                // record, and only IsEveryDay separates them. A record of neither kind aborts the
                // whole conversion with InvalidCastException.
                if (IsNightMode(record))
                {
                    FillNightMode(record, sunriseSchedule);
                }
                else if (IsPeriodRecord(record))
                {
                    AddPeriodRecord(record, sunriseSchedule);
                }
                else
                {
                    throw new InvalidCastException(Resources.WrongYearScheduleFormat);
                }
            }

            return sunriseSchedule;
        }

        /// <summary>
        /// Transform DLMS compatible bytes data to sunrise schedule
        /// </summary>
        /// <param name="data">The array schedule</param>
        public static Valnevia.Data.Schedule.Relay.Schedule ToSunriseModel(byte[] data)
        {
            // A null or empty array gives an empty sunrise schedule, because ToRecords yields
            // nothing for it.
            return ToSunriseModel(ToRecords(data));
        }

        /// <summary>
        /// Transform sunrise schedule to enumeration of swift records
        /// </summary>
        /// <param name="schedule">Schedule for convert</param>
        public static IEnumerable<RelayScheduleRecord> ToSwiftRecords(Valnevia.Data.Schedule.Relay.Schedule schedule)
        {
            // This is a lazy iterator, so nothing is computed until enumeration. Night-mode
            // records always come before period records, matching their numbers 1 to 4 and then 5
            // upward.
            foreach (var record in NightModeRecords(schedule))
            {
                yield return record;
            }

            foreach (var record in PeriodRecords(schedule))
            {
                yield return record;
            }
        }

        /// <summary>
        /// Transform DLMS compatible bytes data to collection of swift records
        /// </summary>
        /// <param name="data">The array schedule</param>
        public static IEnumerable<RelayScheduleRecord> ToRecords(byte[] data)
        {
            // Because this is an iterator, Deserialize runs only on first enumeration, so any
            // exception it throws surfaces there and not at the call. Null or empty input yields
            // no records.
            if (data != null && data.Length != 0)
            {
                var records = new DLMSArray<ScheduleTableEntry>();
                records.Deserialize(data);

                foreach (var record in records.Items)
                {
                    yield return new RelayScheduleRecord(record);
                }
            }
        }

        /// <summary>
        /// Transform collection of swift records to DLMS compatible array data
        /// </summary>
        /// <param name="records">Collection of records</param>
        public static byte[] ToDlmsData(IEnumerable<RelayScheduleRecord> records)
        {
            var array = new DLMSArray<ScheduleTableEntry>();
            
            foreach (var record in ToDlmsRecords(records))
            {
                array.Items.Add(record);
            }

            // The entries are encoded in input order with the numbers the records already carry.
            // This method does not renumber them.
            return array.SerializeWithType();
        }

        /// <summary>
        /// Transform collection of swift records to collection of dlms records
        /// </summary>
        public static IEnumerable<ScheduleTableEntry> ToDlmsRecords(IEnumerable<RelayScheduleRecord> records)
        {
            return records.Select(r => r.DlmsRecord);
        }

        /// <summary>
        /// Calculate from and to params for remove method
        /// </summary>
        /// <param name="records">Collection schedule records</param>
        /// <param name="from">Calculated from param</param>
        /// <param name="to">Calculated to param</param>
        public static void CalculateDeleteRange(IEnumerable<ScheduleTableEntry> records, out int from, out int to)
        {
            // Record numbers run from 1 to 210. lastIndex ends as the Number of the last record,
            // in enumeration order, whose Number exceeds 1. For example, records numbered 1 to 6
            // in order give lastIndex 6, so from = 7 and to = 210. With no records lastIndex stays
            // 0, which gives from = 1. When that final number is 210, both outputs become -1.
            from = 1; to = 210;

            var lastIndex = 0;
            foreach (var record in records)
            {
                if (record.Number > from)
                {
                    lastIndex = record.Number;
                }
            }

            if (lastIndex == 210)
            {
                from = -1; to = -1;
            }
            else
            {
                from = lastIndex + 1;
                to = 210;
            }
        }

        /// <summary>
        /// Extract night mode records from sunrise schedule
        /// </summary>
        /// <param name="schedule">Schedule for extract</param>
        private static IEnumerable<RelayScheduleRecord> NightModeRecords(Valnevia.Data.Schedule.Relay.Schedule schedule)
        {
            // The off and on times become DateTimes on NullDate. Each switch-off record's window
            // is the off-to-on span minus one minute; if GetDuration returns 360 minutes,
            // offWindow is 359.
            var switchOffTime = NullDate.Add(schedule.NightMode1.SwitchOffTime);
            var switchOnTime = NullDate.Add(schedule.NightMode1.SwitchOnTime);
            var window = GetDuration(schedule.NightMode1.SwitchOffTime, schedule.NightMode1.SwitchOnTime);
            var offWindow = (int)window.TotalMinutes - 1;

            int index = 1;

            // The three phase switch-off records share one time and one window. They differ only
            // in script table (3, 5 and 7 for phases A, B and C) and in which phase flag supplies
            // IsEnabled; FillNightMode maps the same tables back.
            yield return new RelayScheduleRecord
            {
                Number = index++,
                IsEveryDay = true,
                ScriptSelector = ScriptSelectorTypes.ScriptTable3,
                IsEnabled = schedule.NightMode1.SwitchOffPhaseA,
                SwitchTime = switchOffTime,
                ValidityWindow = offWindow,
            };

            yield return new RelayScheduleRecord
            {
                Number = index++,
                IsEveryDay = true,
                ScriptSelector = ScriptSelectorTypes.ScriptTable5,
                IsEnabled = schedule.NightMode1.SwitchOffPhaseB,
                SwitchTime = switchOffTime,
                ValidityWindow = offWindow,
            };

            yield return new RelayScheduleRecord
            {
                Number = index++,
                IsEveryDay = true,
                ScriptSelector = ScriptSelectorTypes.ScriptTable7,
                IsEnabled = schedule.NightMode1.SwitchOffPhaseC,
                SwitchTime = switchOffTime,
                ValidityWindow = offWindow,
            };

            // The fourth record switches on through ScriptTable2 and carries the night mode's
            // IsEnabled. Its window is capped so that it closes before the earliest period
            // switch-off.
            yield return new RelayScheduleRecord
            {
                Number = index++,
                IsEveryDay = true,
                ScriptSelector = ScriptSelectorTypes.ScriptTable2,
                IsEnabled = schedule.NightMode1.IsEnabled,
                SwitchTime = switchOnTime,
                ValidityWindow = GetNightModeEndRecordWindow(schedule),
            };
        }

        /// <summary>
        /// Extract period records from sunrise schedule
        /// </summary>
        /// <param name="schedule">Schedule for extract</param>
        private static IEnumerable<RelayScheduleRecord> PeriodRecords(Valnevia.Data.Schedule.Relay.Schedule schedule)
        {
            // outIndex counts output records from the start index, and inIndex counts source
            // periods. Each period yields an on record (ScriptTable2) and then an off record
            // (ScriptTable1), so period k gets numbers 5 + 2k and 6 + 2k.
            var outIndex = PeriodRecordsStartIndex;
            var inIndex = 0;

            foreach (var srcRecord in schedule.Records)
            {
                yield return new RelayScheduleRecord
                {
                    BeginDate = srcRecord.Begin,
                    EndDate = srcRecord.End,
                    Number = outIndex + 1,
                    IsEnabled = true,
                    ScriptSelector = ScriptSelectorTypes.ScriptTable2,
                    SwitchTime = NullDate.Add(srcRecord.SwitchOnTime),
                    ValidityWindow = GetPeriodRecordWindow(schedule, inIndex, true)
                };

                outIndex++;

                yield return new RelayScheduleRecord
                {
                    BeginDate = srcRecord.Begin,
                    EndDate = srcRecord.End,
                    Number = outIndex + 1,
                    IsEnabled = true,
                    ScriptSelector = ScriptSelectorTypes.ScriptTable1,
                    SwitchTime = NullDate.Add(srcRecord.SwitchOffTime),
                    ValidityWindow = GetPeriodRecordWindow(schedule, inIndex, false)
                };

                inIndex++;
                outIndex++;
            }
        }

        /// <summary>
        /// Calculate switch window for period record
        /// </summary>
        /// <param name="schedule">Schedule for calculate</param>
        /// <param name="index">Index of record in schedule from wich should be calculated switch window</param>
        /// <param name="isOn">Calculated window for switch on record. If false - switch off record</param>
        private static int GetPeriodRecordWindow(Valnevia.Data.Schedule.Relay.Schedule schedule, int index, bool isOn)
        {
            // For an on record, the window ends at the night mode's switch-off time when night
            // mode is enabled. Otherwise it ends at the earlier of this period's switch-off and
            // the next period's switch-off. For an off record, it ends at the earlier of this
            // period's switch-on and the next period's switch-on. The next period wraps to index 0
            // after the last one, and with a single period it is that period itself.
            ScheduleRecord srcRecord = schedule[index];

            DateTime windowStart, windowEnd;

            if (isOn)
            {
                windowStart = ScheduleChecker.ToDateTime(srcRecord.SwitchOnTime, srcRecord.SwitchOnTime);
                if (schedule.NightMode1.IsEnabled)
                {
                    windowEnd = ScheduleChecker.ToDateTime(schedule.NightMode1.SwitchOffTime, srcRecord.SwitchOnTime);
                }
                else
                {
                    windowEnd = ScheduleChecker.ToDateTime(srcRecord.SwitchOffTime, srcRecord.SwitchOnTime);
                    var nextSwitchOff = ScheduleChecker.ToDateTime(
                        schedule[(index + 1) % schedule.RecordsCount].SwitchOffTime, srcRecord.SwitchOnTime);
                    if (nextSwitchOff < windowEnd)
                    {
                        windowEnd = nextSwitchOff;
                    }
                }
            }
            else
            {
                windowStart = ScheduleChecker.ToDateTime(srcRecord.SwitchOffTime, srcRecord.SwitchOffTime);
                windowEnd = ScheduleChecker.ToDateTime(srcRecord.SwitchOnTime, srcRecord.SwitchOffTime);
                var nextSwitchOn = ScheduleChecker.ToDateTime(
                    schedule[(index + 1) % schedule.RecordsCount].SwitchOnTime, srcRecord.SwitchOffTime);
                if (nextSwitchOn < windowEnd)
                {
                    windowEnd = nextSwitchOn;
                }
            }

            // Start and end were converted by ScheduleChecker.ToDateTime with the same second
            // argument, so they are subtracted on a common basis. A 60-minute span returns 59.
            var window = windowEnd - windowStart;
            return (int)(window.TotalMinutes - 1);
        }

        /// <summary>
        /// Calculate end record window for night mode 
        /// </summary>
        /// <param name="schedule">Schedule for calculate</param>
        private static int GetNightModeEndRecordWindow(Valnevia.Data.Schedule.Relay.Schedule schedule)
        {
            // 1440 minutes is one full day, and it is returned unchanged when the schedule has no
            // periods. Otherwise the result is the smallest value of (period switch-off minus
            // night switch-on, in minutes, minus one) over all periods.
            var defaultWindow = 1440;

            var switchOnTime =
                ScheduleChecker.ToDateTime(
                    schedule.NightMode1.SwitchOnTime, schedule.NightMode1.SwitchOnTime);

            foreach (var srcRecord in schedule.Records)
            {
                var recordSwitchOffTime = ScheduleChecker.ToDateTime(srcRecord.SwitchOffTime, switchOnTime.TimeOfDay);
                var window = recordSwitchOffTime - switchOnTime;
                defaultWindow = Math.Min(defaultWindow, (int)(window.TotalMinutes - 1));
            }

            return defaultWindow;
        }

        /// <summary>
        /// Calculate duration between two times
        /// </summary>
        /// <param name="begin">Begin time</param>
        /// <param name="end">End time</param>
        private static TimeSpan GetDuration(TimeSpan begin, TimeSpan end)
        {
            var start = ScheduleChecker.ToDateTime(begin, begin);
            var finish = ScheduleChecker.ToDateTime(end, begin);
            return finish - start;
        }

        /// <summary>
        /// Extract and add period record from swift schedule to sunrise
        /// </summary>
        /// <param name="record">Swift schedule record for extract</param>
        /// <param name="sunriseSchedule">Sunrise schedule to set</param>
        private static void AddPeriodRecord(RelayScheduleRecord record, Valnevia.Data.Schedule.Relay.Schedule sunriseSchedule)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            if (sunriseSchedule == null)
            {
                throw new ArgumentNullException(nameof(sunriseSchedule));
            }

            if (!IsPeriodRecord(record))
            {
                throw new InvalidCastException(Resources.ScheduleRecordIsNotPeriodRecord);
            }

            ScheduleRecord periodRecord;

            // A new period starts when none exists yet or when the last period has a different
            // begin date. Otherwise this record completes the last period, so the on and off
            // records of one period, adjacent after sorting, merge back into one ScheduleRecord.
            if (sunriseSchedule.RecordsCount == 0 || sunriseSchedule.Records.Last().Begin != record.BeginDate)
            {
                periodRecord = new ScheduleRecord
                {
                    Begin = record.BeginDate,
                    End = record.EndDate
                };

                // An End whose time of day is exactly midnight is stretched to 23:59:59 on that
                // date, so the period covers its whole last day. An End with any other time is
                // kept as it is.
                if (periodRecord.End.TimeOfDay.Ticks == 0)
                {
                    periodRecord.End = periodRecord.End.Add(new TimeSpan(23, 59, 59));
                }

                sunriseSchedule.Add(periodRecord);
            }
            else
            {
                periodRecord = sunriseSchedule.Records.Last();
            }

            // ScriptTable1 sets the switch-off time and any other period record sets the switch-on
            // time, mirroring PeriodRecords. Only the time of day of SwitchTime is kept.
            if (record.ScriptSelector == ScriptSelectorTypes.ScriptTable1)
            {
                periodRecord.SwitchOffTime = record.SwitchTime.TimeOfDay;
            }
            else
            {
                periodRecord.SwitchOnTime = record.SwitchTime.TimeOfDay;
            }
        }

        /// <summary>
        /// Check period records for swift record
        /// </summary>
        /// <param name="record">Swift record for check</param>
        private static bool IsPeriodRecord(this RelayScheduleRecord record)
        {
            // Dated records with ScriptTable1 or ScriptTable2 are periods, and every-day records
            // never are.
            return record.IsEveryDay == false &&
                (record.ScriptSelector == ScriptSelectorTypes.ScriptTable1 || record.ScriptSelector == ScriptSelectorTypes.ScriptTable2);
        }

        /// <summary>
        /// Extract and set night mode record from swift schedule to sunrise
        /// </summary>
        /// <param name="record">Swift schedule record for extract</param>
        /// <param name="sunriseSchedule">Sunrise schedule to set</param>
        private static void FillNightMode(RelayScheduleRecord record, Valnevia.Data.Schedule.Relay.Schedule sunriseSchedule)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            if (sunriseSchedule == null)
            {
                throw new ArgumentNullException(nameof(sunriseSchedule));
            }

            if (!IsNightMode(record))
            {
                throw new InvalidCastException(Resources.ScheduleRecordIsNotNightModeRecord);
            }

            // Each phase record sets its own phase flag and also overwrites SwitchOffTime, so the
            // last phase record processed decides the time. Records from NightModeRecords all
            // share one off time, so their order does not matter. A ScriptTable2 record sets only
            // the switch-on time.
            switch (record.ScriptSelector)
            {
                case ScriptSelectorTypes.ScriptTable2:
                    sunriseSchedule.NightMode1.SwitchOnTime = record.SwitchTime.TimeOfDay;
                    break;
                case ScriptSelectorTypes.ScriptTable3:
                    sunriseSchedule.NightMode1.SwitchOffPhaseA = record.IsEnabled;
                    sunriseSchedule.NightMode1.SwitchOffTime = record.SwitchTime.TimeOfDay;
                    break;
                case ScriptSelectorTypes.ScriptTable5:
                    sunriseSchedule.NightMode1.SwitchOffPhaseB = record.IsEnabled;
                    sunriseSchedule.NightMode1.SwitchOffTime = record.SwitchTime.TimeOfDay;
                    break;
                case ScriptSelectorTypes.ScriptTable7:
                    sunriseSchedule.NightMode1.SwitchOffPhaseC = record.IsEnabled;
                    sunriseSchedule.NightMode1.SwitchOffTime = record.SwitchTime.TimeOfDay;
                    break;
            }
        }

        /// <summary>
        /// Check night mode records for swift record
        /// </summary>
        /// <param name="record">Swift record for check</param>
        private static bool IsNightMode(this RelayScheduleRecord record)
        {
            // Every-day records with ScriptTable2, 3, 5 or 7 belong to the night mode, matching
            // the four records that NightModeRecords emits.
            return record.IsEveryDay &&
                (record.ScriptSelector == ScriptSelectorTypes.ScriptTable2  ||
                record.ScriptSelector == ScriptSelectorTypes.ScriptTable3 ||
                record.ScriptSelector == ScriptSelectorTypes.ScriptTable5 ||
                record.ScriptSelector == ScriptSelectorTypes.ScriptTable7);
        }
    }
}
