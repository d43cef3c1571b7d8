/*
 * Works out network-map statistics across communicators on a thread-pool task: per-device-type
 * counts of PLC, ZigBee, either-network and both-network devices, with a separate row of online
 * counts, plus serial numbers that appear under more than one communicator. Records are compared
 * by serial number through a private comparer, and a record counts as online when its quality is
 * Excellent or Good. Cancellation is checked between steps and items, and the
 * OperationCanceledException it raises faults the returned task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grid;
using VELRENIA.Model;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Objects.Devices.NetMap
{
    public static class StatsCalculator
    {
        /// <summary>
        /// The row stored under CpuC07Mk01 is labelled as all devices and gets every counted
        /// record. The other rows get only records whose serial number decodes to that device type.
        /// </summary>
        public static async Task<IEnumerable<SummaryStatItem>> CalculateSummary(IEnumerable<ValneviaMk01> communicators, CancellationToken cancellation)
        {
            return await Task.Run(() =>
            {
                cancellation.ThrowIfCancellationRequested();
                var summary = new Dictionary<ObjectConsts, SummaryStatItem>();
                // The all-devices row is inserted first. Its position relies on the dictionary
                // returning values in insertion order, since the in-work row is put right after
                // it.
                summary[ObjectConsts.CpuC07Mk01] = new SummaryStatItem(Resources.AllDevicesCount, 0, 0, 0, 0);

                summary[ObjectConsts.CpuC04Mk01] = new SummaryStatItem(Resources.ValneviaC04ShortName, 0, 0, 0, 0);
                summary[ObjectConsts.CpuC05Mk01] = new SummaryStatItem(Resources.ValneviaC05ShortName, 0, 0, 0, 0);
                summary[ObjectConsts.CpuC07Mk02] = new SummaryStatItem(Resources.ValneviaC07ShortName, 0, 0, 0, 0);
                summary[ObjectConsts.CpuMk01] = new SummaryStatItem(Resources.ValneviaMk01ShortName, 0, 0, 0, 0);

                // Online counts are kept outside the dictionary, so they are never split by device
                // type.
                var inWorkCount = new SummaryStatItem(Resources.InWorkCount, 0, 0, 0, 0);

                foreach (var communicator in communicators)
                {
                    cancellation.ThrowIfCancellationRequested();
                    // The first record of each map is left out of every count.
                    var plcDevices = communicator.NetMap.Plc.Devices.Skip(1).ToArray();
                    summary[ObjectConsts.CpuC07Mk01].Plc += plcDevices.Length;

                    cancellation.ThrowIfCancellationRequested();
                    foreach (var device in plcDevices)
                    {
                        cancellation.ThrowIfCancellationRequested();
                        if (device.ConnectQuality == ConnectQuality.Excellent || device.ConnectQuality == ConnectQuality.Good)
                            inWorkCount.Plc++;

                        // Serial numbers that decode to the default info are counted only in the
                        // all-devices row.
                        var codeInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.SerialNumber);
                        if (!codeInfo.IsDefault())
                            summary[(ObjectConsts)codeInfo.DeviceType].Plc++;
                    }

                    var zigbeeDevices = communicator.NetMap.ZigBee.Devices.Skip(1).ToArray();
                    summary[ObjectConsts.CpuC07Mk01].ZigBee += zigbeeDevices.Length;
                
                    cancellation.ThrowIfCancellationRequested();
                    foreach (var device in zigbeeDevices)
                    {
                        cancellation.ThrowIfCancellationRequested();
                        if (device.ConnectQuality == ConnectQuality.Excellent || device.ConnectQuality == ConnectQuality.Good)
                            inWorkCount.ZigBee++;

                        var codeInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.SerialNumber);

                        if (!codeInfo.IsDefault())
                            summary[(ObjectConsts)codeInfo.DeviceType].ZigBee++;
                    }

                    var comparer = new SerialNumberComparer();
                    // Union and Intersect are applied within one communicator only, so a serial
                    // number that appears under two communicators counts once in each. Example:
                    // PLC {A,B} and ZigBee {B,C} give union 3 and intersection 1.
                    var allDevices = plcDevices.Union(zigbeeDevices, comparer);
                    foreach (var device in allDevices)
                    {
                        cancellation.ThrowIfCancellationRequested();
                        summary[ObjectConsts.CpuC07Mk01].PlcZigBeeUnion++;
                        // In the union, a device is online if either network reports it as online.
                        if (IsOnline(device, plcDevices, zigbeeDevices, false))
                            inWorkCount.PlcZigBeeUnion++;

                        var codeInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.SerialNumber);
                        if (!codeInfo.IsDefault())
                            summary[(ObjectConsts)codeInfo.DeviceType].PlcZigBeeUnion++;

                    }

                    var bothNetSupportListrecords = plcDevices.Intersect(zigbeeDevices, comparer);
                    foreach (var device in bothNetSupportListrecords)
                    {
                        cancellation.ThrowIfCancellationRequested();
                        summary[ObjectConsts.CpuC07Mk01].PlcZigBeeIntersection++;
                        // In the intersection, a device is online only if both networks do.
                        // Example: PLC Good with ZigBee Bad counts as online in the union but not
                        // here.
                        if (IsOnline(device, plcDevices, zigbeeDevices, true))
                            inWorkCount.PlcZigBeeIntersection++;

                        var codeInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.SerialNumber);
                        if (!codeInfo.IsDefault())
                            summary[(ObjectConsts)codeInfo.DeviceType].PlcZigBeeIntersection++;
                    }
                }

                var result = new List<SummaryStatItem>(summary.Values);
                // Puts the in-work row at index 1, directly after the all-devices row.
                result.Insert(1, inWorkCount);
                
                return result;
            });
        }

        /// <summary>
        /// Within each communicator, the PLC and ZigBee records are first reduced to one per serial
        /// number. Across communicators, a serial number seen more than once is reported once,
        /// using its first record. Cancellation is checked only before and after the query.
        /// </summary>
        public static async Task<IEnumerable<DeviceRecord>> FindDuplicates(IEnumerable<ValneviaMk01> communicators, CancellationToken? cancellation = null)
        {
            return await Task.Run(() =>
            {
                cancellation?.ThrowIfCancellationRequested();
                var comparer = new SerialNumberComparer();
                var duplicates = communicators
                  .SelectMany(c => c.NetMap.Plc.Devices.Skip(1).Union(c.NetMap.ZigBee.Devices.Skip(1)).Distinct(comparer))
                  .GroupBy(d => d.SerialNumber)
                  .Where(g => g.Count() > 1)
                  .Select(g => g.First())
                  .ToArray();
                
                cancellation?.ThrowIfCancellationRequested();
                return duplicates;
            });
        }

        /// <summary>
        /// Looks up the serial number in both lists. inBoth requires both matches to be online,
        /// while otherwise one is enough.
        /// </summary>
        private static bool IsOnline(DeviceRecord device, DeviceRecord[] plcDevices, DeviceRecord[] zigbeeDevices, bool inBoth)
        {
            if (inBoth)
            {
                return IsOnline(plcDevices.FirstOrDefault(d => d.SerialNumber == device.SerialNumber)) &&
                       IsOnline(zigbeeDevices.FirstOrDefault(d => d.SerialNumber == device.SerialNumber));
            }

            return IsOnline(plcDevices.FirstOrDefault(d => d.SerialNumber == device.SerialNumber)) ||
                   IsOnline(zigbeeDevices.FirstOrDefault(d => d.SerialNumber == device.SerialNumber));
        }

        private static bool IsOnline(DeviceRecord device)
        {
            // A serial number missing from a list has no record, and it counts as offline.
            if (device == null)
                return false;

            return device.ConnectQuality == ConnectQuality.Excellent || device.ConnectQuality == ConnectQuality.Good;
        }

        /// <summary>
        /// Treats two records as equal when their serial strings match, whatever their id, address
        /// or quality.
        /// </summary>
        private class SerialNumberComparer : IEqualityComparer<DeviceRecord>
        {
            public bool Equals(DeviceRecord x, DeviceRecord y)
            {
                return x.SerialNumber == y.SerialNumber;
            }

            public int GetHashCode(DeviceRecord obj)
            {
                return obj.SerialNumber.GetHashCode();
            }
        }
    }
}
