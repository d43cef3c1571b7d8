/*
 * Builds a spreadsheet of the devices in each communicator's network map, with one sheet per
 * channel in the order PLC1, ZigBee, RF, PLC2. Generate walks the communicators and turns each
 * channel's records into report rows through ExtractInfo. ExtractInfo looks up each device's
 * parent address and asks GetLevelOfRetranslation for its hop count up the parent chain. Rows from
 * all communicators are appended per channel in input order. Cancellation is checked before each
 * communicator and again before the file is written.
 */
using Valnevia.Swift.HopeToDevice;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Valnevia.Swift.Model.Reports.Impls.Tabs.NetMap.Records;
using Valnevia.Swift.Model.Reports.Impls.Tabs.NetMap.Sheets;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


#nullable enable
namespace Valnevia.Swift.Model.Reports.Impls.Tabs.NetMap;

/// <summary>
/// Таблица ячеек, где содержаться уровни вышестоящих сетей
/// </summary>
public static class NetMapExporter
{
    public static void Generate(IReadOnlyList<ValneviaMk01> communicators, string fileName, CancellationToken cancelToken,
        IProgress<double>? progress)
    {
        var plc1Records = new List<NetMapReportRecord>();
        var plc2Records = new List<NetMapReportRecord>();
        var zigbeeRecord = new List<NetMapReportRecord>();
        var rfRecord = new List<NetMapReportRecord>();
        foreach (var communicator in communicators)
        {
            cancelToken.ThrowIfCancellationRequested();
            plc1Records.AddRange(ExtractInfo(communicator.NetMap.Plc1.Records,
                communicator.Common.SerialNumber.Value));
            zigbeeRecord.AddRange(ExtractInfo(communicator.NetMap.ZigBee.Records,
                communicator.Common.SerialNumber.Value));
            rfRecord.AddRange(ExtractInfo(communicator.NetMap.Rf.Records,
                communicator.Common.SerialNumber.Value));
            // Only ValneviaMk01A has a second power-line channel, so the PLC2 sheet holds rows
            // only from those communicators and may be empty.
            if (communicator is ValneviaMk01A mk01A)
                plc2Records.AddRange(ExtractInfo(mk01A.NetMap.Plc2.Records,
                    communicator.Common.SerialNumber.Value));
        }

        // Checked again because the loop may be empty, or cancellation may come after the last
        // communicator.
        cancelToken.ThrowIfCancellationRequested();
        ExcelClosedXmlGenerator.Generate(
            [
                new NetMapSheet(plc1Records.AsReadOnly(), Resources.NetworkDevicesPLC1),
                new NetMapSheet(zigbeeRecord, Resources.NetworkDevicesZigBee),
                new NetMapSheet(rfRecord, Resources.NetworkDevicesRF),
                new NetMapSheet(plc2Records, Resources.NetworkDevicesPLC2),
            ],
            fileName, cancelToken, Resources.NoAnswer);
    }

    private static List<NetMapReportRecord> ExtractInfo(
        IEnumerable<DeviceRecord> source,
        string ownerSerialNumber)
    {
        // Materialized once, because the lookups below scan the whole set again for every device.
        var connectedDevices = source.ToArray();
        // The first record gets no row of its own, but it stays in connectedDevices, so it can
        // still be found as a parent.
        return connectedDevices.Skip(1)
            .Select(device =>
            {
                var typeName = Hope.Instance.GetDeviceName(device.SerialNumber);
                // Gives -1 when no record's Id matches the device's ParentId; if several records
                // match, the first one wins.
                var parentAddress = connectedDevices.FirstOrDefault(c => c.Id == device.ParentId)?.Address ?? -1;
                var level = GetLevelOfRetranslation(device, connectedDevices);
                return new NetMapReportRecord(ownerSerialNumber, typeName, device, parentAddress, level);
            })
            .ToList();
    }
    
    /// <summary>
    /// Counts the steps from leaf up the ParentId links until it reaches a record whose Id equals
    /// its own ParentId. For example, leaf to router R, where R.ParentId == R.Id, gives 1, and leaf
    /// to relay X to R gives 2. It returns -1 when a parent is missing.
    /// </summary>
    private static int GetLevelOfRetranslation(DeviceRecord leaf, IReadOnlyList<DeviceRecord> tree, int level = 0)
    {
        // A cycle such as A to B to A never reaches a self-parented record, so this guard ends the
        // recursion with -1. Chains longer than 51 steps also give -1.
        if (level > 50)
            return -1;
        level++;
        // Предполагаю, что "корневой элемент" и "маршрутизатор" указывает сам на себя по Id, а остальные конечные указывает на маршрутизатор, значит ищем id  = parentId
        var parent = tree.FirstOrDefault(d=>d.Id == leaf.ParentId);
        if (parent == null)
            return -1;
        // A self-referencing record is the top of the chain, so the count stops here.
        if (parent.Id == parent.ParentId)
            return level;

        return GetLevelOfRetranslation(parent, tree, level);
    }
}
