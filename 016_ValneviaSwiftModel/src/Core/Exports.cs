/*
 * Exports meter data to text: it checks whether a device has prolonged power quality event
 * records, and writes a semicolon-separated table of the devices in communicators' PLC and ZigBee
 * net maps. The export first counts the rows it will write, then writes a header, then one row per
 * net map device after the first. A running row count is carried from communicator to communicator
 * to report progress as a fraction of that total. Cancellation is checked during counting and
 * before each row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Valnevia.Swift.Strings.Properties;
using VELRENIA.Model;

namespace Valnevia.Swift.Model.Core
{
    internal class Exports : ISwiftExport
    {
        /// <summary>
        ///     Проверка на то, есть ли вообще данные о длительных
        ///     сбоях
        /// </summary>
        /// <param name="device">Устройство, о котором спрашивают</param>
        /// <returns>
        ///     <c>true</c> если возможно построить отчет, иначе
        ///     <c>false</c>
        /// </returns>
        public bool CanGeneratePowerQualityReport(Device device)
        {
            // Single-phase C05 devices are tried first and three-phase meters second; any other
            // type, or a null device, yields false.
            var onePhase = device as ValneviaC05;
            if (onePhase != null)
                return
                    onePhase.PowerQualityIndices.ProlongedEventStatistics.Records()
                        .Any();

            var threePhase = device as ThreePhaseMeterDevice;
            if (threePhase != null)
                return
                    threePhase.PowerQualityIndices.ProlongedEventStatistics.Records()
                        .Any();

            return
                false;
        }
        /// <summary>
        /// At least one net map flag is required; Plc and ZigBee can both be set, in which case
        /// each communicator's PLC rows come before its ZigBee rows.
        /// </summary>
        public void ExportNetTreeToCsv(StreamWriter writer, IEnumerable<ValneviaMk01> communicators, NetMapType netmaps, IProgress<double> progress = null, CancellationToken? token = null)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));
            if (communicators == null)
                throw new ArgumentNullException(nameof(communicators));
            if (netmaps == NetMapType.None)
                throw new ArgumentOutOfRangeException(nameof(netmaps));

            // The communicators sequence is enumerated here and again below, so it must give the
            // same items both times or progress fractions will be off.
            var deviceCount = CalculateDeviceCount(communicators, netmaps, token);
            token?.ThrowIfCancellationRequested();

            WriteNetTreeHeaders(writer);

            // The counter is threaded through each call so progress keeps rising across
            // communicators instead of restarting at zero.
            var processedDevices = 0;
            foreach (var communicator in communicators)
            {
                processedDevices = WriteNetDeviceInfo(writer, communicator, netmaps,
                    processedDevices, deviceCount, progress, token);
            }
        }

        /// <summary>
        /// Writes the rows for one communicator and returns the counter increased by the rows
        /// written, which the caller feeds into the next call.
        /// </summary>
        private int WriteNetDeviceInfo(StreamWriter writer, ValneviaMk01 communicator, NetMapType netmaps,
            int processedDevices, int deviceCount, IProgress<double> progress, CancellationToken? token)
        {
            // MIRM-789 Для ПЛК и ZigBee выводим Device->NetMap->Devices[1..]
            if (netmaps.HasFlag(NetMapType.Plc))
            foreach (var plcDevice in communicator.NetMap.Plc.Devices.Skip(1))
            {
                token?.ThrowIfCancellationRequested();
                // The device name column comes from a lookup by the net map entry's serial number,
                // not from the net map itself.
                var deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(plcDevice.SerialNumber);
                // PLC rows join net and subnet into one field with a dot, e.g. net 3 and subnet 7
                // become 3.7, and wrap both serial numbers in quotes and apostrophes.
                writer.WriteLine("\"{0} - {1}\";\"'{2}'\";{3};{4}.{5};{6};\"'{7}'\";{8};{9}",
                    communicator.Channel.Name,
                    communicator.Name,
                    communicator.SerialNumber.Value,
                    "PLC",
                    communicator.Interfaces.Plc.Net,
                    communicator.Interfaces.Plc.SubNet,
                    deviceInfo.DeviceName,
                    plcDevice.SerialNumber,
                    plcDevice.Address,
                    plcDevice.ConnectQuality.ToLocString());
                    processedDevices++;
                    // Progress is the fraction done, e.g. the 3rd row of 12 reports 0.25.
                    progress?.Report((double) processedDevices/deviceCount);
                }
            if (netmaps.HasFlag(NetMapType.ZigBee))
                foreach (var zigBeeDevice in communicator.NetMap.ZigBee.Devices.Skip(1))
                {
                    token?.ThrowIfCancellationRequested();
                    var deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(zigBeeDevice.SerialNumber);
                    // ZigBee rows put the network key value where PLC rows put net and subnet.
                    writer.WriteLine("\"{0} - {1}\";\"'{2}'\";{3};{4};{5};\"'{6}'\";{7};{8}",
                        communicator.Channel.Name,
                        communicator.Name,
                        communicator.SerialNumber.Value,
                        "ZigBee",
                        communicator.Interfaces.ZigBee.NetKey.Value,
                        deviceInfo.DeviceName,
                        zigBeeDevice.SerialNumber,
                        zigBeeDevice.Address,
                        zigBeeDevice.ConnectQuality.ToLocString());
                    processedDevices++;
                    progress?.Report((double) processedDevices/deviceCount);
                }
            return processedDevices;
        }

        private int CalculateDeviceCount(IEnumerable<ValneviaMk01> communicators, NetMapType netmaps, CancellationToken? token)
        {
            return communicators.Aggregate(0, (a, c) => a + CalculateDeviceCount(c, netmaps, token));
        }

        /// <summary>
        /// Subtracting one per selected map matches the Skip(1) in the writer, so the total equals
        /// the number of rows written.
        /// </summary>
        private int CalculateDeviceCount(ValneviaMk01 communicator, NetMapType netmaps, CancellationToken? token)
        {
            token?.ThrowIfCancellationRequested();
            var count = 0;
            if (netmaps.HasFlag(NetMapType.Plc))
                count += communicator.NetMap.Plc.Devices.Count() - 1;
            if (netmaps.HasFlag(NetMapType.ZigBee))
                count += communicator.NetMap.ZigBee.Devices.Count() - 1;
            return count;
        }

        /// <summary>
        /// Header captions come from localized resources and are written once before any row.
        /// </summary>
        private void WriteNetTreeHeaders(StreamWriter writer)
        {
            writer.WriteLine(
                "{0};{1};{2};{3};{4};{5};{6};{7}",
                Resources.CommunicatorNameHeader,
                Resources.CommunicatorSerialNumberHeader,
                Resources.Net,
                Resources.NetKey,
                Common.Strings.Properties.Resources.DeviceType,
                Resources.DeviceSerialNumberHeader,
                Common.Strings.Properties.Resources.DeviceAddress,
                Resources.ConnectQuality);
        }
    }
}
