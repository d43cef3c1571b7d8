/*
 * Builds a report row of display strings from a relay module: the device's name or address, relay
 * name, mode, relay state and timestamp.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerManagements.Relay;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.PowerManagement.Records;

public record PowerManagementReportRecord(
    string DeviceName,
    string RelayName,
    string Mode,
    string State,
    string Timestamp)
{
    public static PowerManagementReportRecord FromRelay(RelayModule relayModule)
    {
        // Same mapping as the C04C05 row, minus the relay lock state column.
        return new PowerManagementReportRecord(
            relayModule.Device.GetNameOrAddress(),
            relayModule.Name,
            relayModule.GetModeDescription(),
            relayModule.GetRelayStateDescription(),
            relayModule.GetTimestamp());
    }
};
