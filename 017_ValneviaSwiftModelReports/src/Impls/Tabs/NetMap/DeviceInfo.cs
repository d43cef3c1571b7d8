/*
 * Holds one device's network-map data as settable properties: owning communicator, type name,
 * serial number, address, link quality, retranslation level and parent address.
 */
using Valnevia.Swift.HopeToDevice;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Valnevia.Swift.Utils;
using Valnevia.Swift.Model.Reports.Impls.Tabs.NetMap.Records;
using Valnevia.Swift.Utils.Extensions;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.NetMap;

#nullable enable
internal class DeviceInfo
{
    public string? Communicator { get; set; }

    public string TypeName { get; set; } = null!;

    public string? SerialNumber { get; set; }

    public int Address { get; set; }

    public ConnectQuality ConnectQuality { get; set; }
    /// <summary>
    /// Computed on every read from ConnectQuality through GetDescription, so it follows later
    /// changes to ConnectQuality.
    /// </summary>
    public string ConnectQualityString => ConnectQuality.GetDescription();

    public int RetranslationLevel { get; set; }

    public int ParentAddress { get; set; }
}
