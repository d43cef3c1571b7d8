/*
 * Aggregates log records from a set of communicators into device statistics. GetRecords gathers
 * day and month readings, time differences and events in three parallel tasks; GetCountStats walks
 * those arrays to count distinct serial numbers per device type and builds a serial-to-DeviceInfo
 * map. GetDataDelayStats then takes that map, removes entries as it classifies devices by the age
 * of their newest day-log record, and files whatever remains as two or more days late. The map is
 * therefore changed by GetDataDelayStats and must hold every serial found in the day logs.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Strings.Properties;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public static class UspdStatsCalculator
    {
        /// <summary>
        /// Each task writes a different field of the captured records variable, so the three do not
        /// overlap; Indications joins each communicator's day and month log events.
        /// </summary>
        public static async Task<UspdStatsCalculator.Records> GetRecords(IEnumerable<ValneviaMk01> communicators)
        {
            UspdStatsCalculator.Records records = new UspdStatsCalculator.Records();
            await Task.WhenAll(
                Task.Run(() => records.Indications = communicators.SelectMany(c => c.Uspd.DayLogs.Events().Concat(c.Uspd.MonthLogs.Events())).ToArray()),
                Task.Run(() => records.TimeDiffs = communicators.SelectMany(c => c.Uspd.DifferenceTimeLogs.Events()).ToArray()),
                Task.Run(() => records.Events = communicators.SelectMany(c => c.Uspd.EventsLogs.Events()).ToArray()));
            return records;
        }

        /// <summary>
        /// The first record seen for a serial, in the order indications, time differences, events,
        /// fixes that serial's DeviceInfo and counts it once for its device type.
        /// </summary>
        public static async Task<CountStats> GetCountStats(Records records)
        {
            return await Task.Run(() =>
            {
                var counts = new Dictionary<string, int>();
                var devices = new Dictionary<string, DeviceInfo>();
                var serials = new HashSet<string>();

                foreach (var indication in records.Indications)
                {
                    if (!serials.Contains(indication.SerialNumber))
                    {
                        serials.Add(indication.SerialNumber);
                        var deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(indication.SerialNumber);
                        devices[indication.SerialNumber] = new DeviceInfo(indication, deviceInfo);
                        int count = 0;
                        // TryGetValue leaves count at 0 for a new type, so the first serial of a
                        // type stores 1.
                        counts.TryGetValue(deviceInfo.DeviceName, out count);
                        counts[deviceInfo.DeviceName] = count + 1;
                    }
                }
                foreach (var difference in records.TimeDiffs)
                {
                    if (!serials.Contains(difference.SerialNumber))
                    {
                        serials.Add(difference.SerialNumber);
                        var deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(difference.SerialNumber);
                        devices[difference.SerialNumber] = new DeviceInfo(difference, deviceInfo);
                        int count = 0;
                        counts.TryGetValue(deviceInfo.DeviceName, out count);
                        counts[deviceInfo.DeviceName] = count + 1;
                    }
                }
                foreach (var events in records.Events)
                {
                    if (!serials.Contains(events.SerialNumber))
                    {
                        serials.Add(events.SerialNumber);
                        var deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(events.SerialNumber);
                        devices[events.SerialNumber] = new DeviceInfo(events, deviceInfo);
                        int count = 0;
                        counts.TryGetValue(deviceInfo.DeviceName, out count);
                        counts[deviceInfo.DeviceName] = count + 1;
                    }
                }
                // Types are sorted by name, then a total row labelled with
                // Resources.AllDevicesCount is put first; for X: 2 and Y: 1 the result is total 3,
                // X 2, Y 1.
                var result = counts.OrderBy(s => s.Key).Select(s => new KeyValuePair<string, int>(s.Key, s.Value)).ToList();
                result.Insert(0, new KeyValuePair<string, int>(Resources.AllDevicesCount, counts.Values.Sum()));
                return new CountStats { Counts = result.ToArray(), Devices = devices };
            });
        }

        public static Task<DataDelayStats> GetDataDelayStats(IEnumerable<ValneviaMk01> communicators, Dictionary<string, DeviceInfo> devices)
        {
            return Task.Run(() =>
            {
                var stats = new DataDelayStats()
                {
                    MinTimestamp = communicators.Select(c => c.Uspd.DayLogs.Timestamp).Min(),
                    MaxTimestamp = communicators.Select(c => c.Uspd.DayLogs.Timestamp).Max()
                };
                // Group day-log events by serial so each device's newest record can be found.
                var dayLogEvents = communicators.SelectMany(c => c.Uspd.DayLogs.Events()).GroupBy(e => e.SerialNumber);
                foreach (var logs in dayLogEvents)
                {
                    // The indexer throws KeyNotFoundException for a serial absent from the map;
                    // removing found entries leaves only devices with no day-log records.
                    var deviceInfo = devices[logs.Key];
                    devices.Remove(logs.Key);
                    var lastTimestamp = logs.Aggregate((r1, r2) => r1.Date > r2.Date ? r1 : r2).Date.ToUniversalTime();
                    // Delay is the absolute gap in days between the latest day-log timestamp and
                    // this device's newest record: 0.4 goes to Actual, 1.5 to OneDayDelay, 2.0 or
                    // more to TwoAndMoreDaysDelay.
                    var delay = Math.Abs((stats.MaxTimestamp - lastTimestamp).TotalDays);
                    if (delay < 1.0)
                        stats.Actual.Add(deviceInfo);
                    else if (delay < 2.0)
                        stats.OneDayDelay.Add(deviceInfo);
                    else
                        stats.TwoAndMoreDaysDelay.Add(deviceInfo);
                }
                // Devices with no day-log records at all count as two or more days late.
                stats.TwoAndMoreDaysDelay.AddRange(devices.Values);
                // Timestamps are reduced to local calendar dates only after classification, which
                // used the unrounded values.
                stats.MinTimestamp = stats.MinTimestamp.ToLocalTime().Date;
                stats.MaxTimestamp = stats.MaxTimestamp.ToLocalTime().Date;
                return stats;
            });
        }

        public struct Records
        {
            public DateLogsRecord[] Indications;
            public DifferenceTimeLogsRecord[] TimeDiffs;
            public EventsLogsRecord[] Events;
        }

        public struct CountStats
        {
            public KeyValuePair<string, int>[] Counts;
            public Dictionary<string, DeviceInfo> Devices;
        }

        /// <summary>
        /// Takes a device's serial and address from the first log record seen for it and its type
        /// name from the device code lookup.
        /// </summary>
        public class DeviceInfo
        {
            public DeviceInfo(BaseUspdLogsRecord record, DeviceCodeInfo deviceInfo)
            {
                SerialNumber = record.SerialNumber;
                TypeName = deviceInfo.DeviceName;
                Address = record.DeviceAddress;
            }

            public string SerialNumber { get; }
            public string TypeName { get; }
            public int Address { get; }
        }

        public class DataDelayStats
        {
            public DateTime MinTimestamp;
            public DateTime MaxTimestamp;
            public List<DeviceInfo> Actual;
            public List<DeviceInfo> OneDayDelay;
            public List<DeviceInfo> TwoAndMoreDaysDelay;

            /// <summary>
            /// The lists start empty, so callers can add to them without null checks.
            /// </summary>
            public DataDelayStats()
            {
                Actual = new List<DeviceInfo>();
                OneDayDelay = new List<DeviceInfo>();
                TwoAndMoreDaysDelay = new List<DeviceInfo>();
            }
        }
    }
}
