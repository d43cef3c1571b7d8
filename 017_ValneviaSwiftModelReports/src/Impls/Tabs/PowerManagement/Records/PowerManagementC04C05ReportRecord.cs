/*
 * Turns one relay module into a report row of display strings: the device's name or address, relay
 * name, mode, relay state, lock state and timestamp.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerManagements.Relay;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.PowerManagement.Records;

public record PowerManagementC04C05ReportRecord(
    string DeviceName,
    string RelayName,
    string Mode,
    string State,
    string RelayLockState,
    string Timestamp)
{
    public static PowerManagementC04C05ReportRecord FromRelay(RelayModule relayModule)
    {
        // Each column is read from the module when this is called, so the row is a snapshot that
        // later changes to the module do not alter.
        return new PowerManagementC04C05ReportRecord(
            relayModule.Device.GetNameOrAddress(),
            relayModule.Name,
            relayModule.GetModeDescription(),
            relayModule.GetRelayStateDescription(),
            relayModule.GetRelayLockStateDescription(),
            relayModule.GetTimestamp());
    }
};
