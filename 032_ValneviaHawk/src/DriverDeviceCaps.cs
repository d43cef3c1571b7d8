/*
 * Describes what one driver supports for one device type over one protocol, as a capability value
 * per feature area.
 */
namespace Valnevia.Hawk
{
    /// <summary>
    /// Each feature area defaults to None, so a caller names only the areas it supports; record
    /// equality compares all fourteen members.
    /// </summary>
    public sealed record DriverDeviceCaps(DriverType Driver, DeviceType Device, ProtocolType Protocol,
        SessionManagementCaps Sessions = SessionManagementCaps.None,
        ParamsManagementCaps Params = ParamsManagementCaps.None,
        MeasuresReadingCaps Measures = MeasuresReadingCaps.None,
        TimeManagementCaps Time = TimeManagementCaps.None,
        TelecontrolCaps Telecontrol = TelecontrolCaps.None,
        TarifManagementCaps Tarifs = TarifManagementCaps.None,
        EventLogManagementCaps EventLogs = EventLogManagementCaps.None,
        OscManagementCaps Oscillograms = OscManagementCaps.None,
        NetworkManagementCaps Networks = NetworkManagementCaps.None,
        DeviceManagementCaps DeviceManagement = DeviceManagementCaps.None,
        FileManagementCaps Files = FileManagementCaps.None);
}
