/*
 * Adapts a list of network-map rows to the Sheet base class. Each instance carries its own sheet
 * name, so one class serves all four channel sheets. Row property names are mapped to localized
 * column headers.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.NetMap.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.NetMap.Sheets;

internal class NetMapSheet : Sheet<NetMapReportRecord>
{
    private string _name { get; }

    /// <summary>
    /// Records are handed to the base unchanged, and the name is kept for the Name override.
    /// </summary>
    public NetMapSheet(IReadOnlyList<NetMapReportRecord> records, string name) : base(records)
    {
        _name = name;
    }

    public override string Name => _name;

    /// <summary>
    /// A property name with no case here throws NotImplementedException, so a property added to
    /// NetMapReportRecord needs a header entry too.
    /// </summary>
    protected override string GetHeadByPropertyName(string propertyName)
    {
        return propertyName switch
        {
            nameof(NetMapReportRecord.Communicator) => Resources.Communicator,
            nameof(NetMapReportRecord.TypeName) => Resources.DeviceType,
            nameof(NetMapReportRecord.SerialNumber) => Resources.SerialNumber,
            nameof(NetMapReportRecord.DeviceAddress) => Resources.DeviceAddress,
            nameof(NetMapReportRecord.ConnectQuality) => Resources.ConnectQuality,
            nameof(NetMapReportRecord.ParentAddress) => Resources.ParentAddress,
            nameof(NetMapReportRecord.RetranslationLevel) => Resources.RetranslationLevel,
            _ => throw new NotImplementedException($"Нет описания для {propertyName}")
        };
    }
}
