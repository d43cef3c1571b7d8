/*
 * Drives MB03Driver at protocol revision 3 against the modem in ModemRig. The tests cover a BLE
 * scan with a PIN-checked exchange, starting a ZigBee network and listing its neighbours, energy
 * and active scans, and frames sent through MB03ZigBeeConnection. Each test builds its own rig and
 * opens the driver through Open, which sets the revision before OpenAsync. It then sets what the
 * modem expects and checks what the modem recorded, such as ReceivedCommands. The class belongs to
 * the xUnit "serial" collection, so its tests never run in parallel with other tests in that
 * collection.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.MB03;
using Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
using Valnevia.Hawk.Connections.MB03.Enums.ZigBee;
using Valnevia.Hawk.Connections.MB03.Models.Bluetooth;
using Valnevia.Hawk.Connections.MB03.Models.ZigBee;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Proto;
using Xunit;

namespace RcdBle.Tests;

/// <summary>034's MB03Driver against the stand-in speaking protocol revision 3.</summary>
[Collection("serial")]
public class HawkMb03Tests
{
    /// <summary>
    /// One route setting, shared by every driver and every ZigBee connection these tests create.
    /// </summary>
    private static readonly RouteSettings Route = new(1, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(1));

    /// <summary>
    /// Progress sink that drops every notification; the scan and neighbour calls require one.
    /// </summary>
    private sealed class NoProgress : IProgress
    {
        public void Notify(double progress) { }
        public void Notify(string messageTemplate, params object[] args) { }
        public void Notify(double progress, string messageTemplate, params object[] args) { }
    }

    /// <summary>
    /// The modem's revision is set before OpenAsync so that the open already sees revision 3. The
    /// two asserts fail the calling test early if the open or the negotiated revision is wrong.
    /// </summary>
    private static async Task<MB03Driver> Open(ModemRig rig)
    {
        rig.Modem.ProtocolRevision = 3;
        var driver = new MB03Driver(rig.AppPort, Route, NullLogger.Instance);
        Assert.Equal(ConnectionResult.Complete, await driver.OpenAsync(default));
        Assert.Equal(3, driver.ProtocolRevision);
        return driver;
    }

    [Fact]
    public async Task Scans_BLE_and_connects_with_a_PIN()
    {
        using var rig = new ModemRig();
        using var driver = await Open(rig);
        // Set after the open, so only the BLE connections below are checked against this passkey.
        rig.Modem.RequiredPasskey = 4321;

        var found = new List<BleScanResult>();
        await foreach (var r in driver.BleScanAsync(false, TimeSpan.FromSeconds(1), new NoProgress(), default)) found.Add(r);
        var device = Assert.Single(found).Device!;
        Assert.Equal(("NPO-DP01", "11:22:33:44:55:66"), (device.DeviceName, device.Address.ToString()));
        // The scan ends after its one-second window and leaves the modem out of scan mode.
        Assert.False(rig.Modem.IsScanning);

        // One request frame and one reply buffer serve both the refused attempt and the accepted
        // one.
        var request = BravivioProtocol.Wrap(Dp01Commands.ReadConfig);
        var reply = new byte[512];
        driver.SetBleConnectionParams(new BleConnectParams("11:22:33:44:55:66", BtAddressType.PublicAddress, BtPHY.PHY1M, "1111", TimeSpan.FromSeconds(2)));
        // With PIN "1111" the modem refuses the pairing, and the driver reports this as
        // IncorrectPassword rather than throwing.
        Assert.Equal(ConnectionResult.IncorrectPassword, (await driver.SendAndReceiveBleAsync("dp", "read", request, reply, default, 1)).Result);

        // The zero-padded six-digit string "004321" is accepted for passkey 4321.
        driver.SetBleConnectionParams(new BleConnectParams("11:22:33:44:55:66", BtAddressType.PublicAddress, BtPHY.PHY1M, "004321", TimeSpan.FromSeconds(2)));
        var answer = await driver.SendAndReceiveBleAsync("dp", "read", request, reply, default, 2);

        Assert.Equal(ConnectionResult.Complete, answer.Result);
        // The reply keeps the node frame's head: connection handle and channel.
        var config = Dp01Commands.ParseReadConfigResponse(BravivioProtocol.UnWrap(answer.Reply[2..].ToArray()));
        // The expected config joins the fixed prefix with the rig's MeterSerial.
        Assert.Equal(new Dp01Config("C04-" + ModemRig.MeterSerial, 1234), config);
    }

    [Fact]
    public async Task Starts_a_ZigBee_network_and_lists_neighbours()
    {
        using var rig = new ModemRig();
        // Neighbours are registered before the driver opens. The final assert reads the first
        // tuple item back as the node address and the last item as the node's second value.
        rig.Modem.Neighbors.Add((0x1A2B, 2, 200, 101));
        rig.Modem.Neighbors.Add((0x3C4D, 3, 150, 102));
        using var driver = await Open(rig);

        // PAN id 0x1234 and channel 15 are the values GetZigBeeNetworkInfoAsync must report
        // afterwards.
        var settings = new NetworkSettings(0x1234, 15, 1u << 15, NodeType.Coordinator, 5);
        Assert.Equal(ConnectionResult.Ok, await driver.SetZigBeeNetworkParamsAsync(settings, default));
        var info = await driver.GetZigBeeNetworkInfoAsync(default);
        var neighbours = new List<NeighborResult>();
        await foreach (var n in driver.GetZigBeeNeighborsAsync(new NoProgress(), default)) neighbours.Add(n);

        Assert.True(rig.Modem.IsInNetwork);
        Assert.Equal((NodeStatus.Online, (ushort)0x1234, (byte)15), (info.NetworkInfo!.Value.NodeState, info.NetworkInfo.Value.Panid, info.NetworkInfo.Value.ChannelNumber));
        // Neighbours come back in the order they were added: 0x1A2B with 101, then 0x3C4D with
        // 102.
        Assert.Equal([(0x1A2B, (ushort?)101), (0x3C4D, (ushort?)102)], neighbours.Select(n => ((int)n.Node!.Value.Item1.Address, n.Node.Value.Item2)));
    }

    [Fact]
    public async Task A_ZigBee_energy_scan_reports_the_channel_the_modem_measured()
    {
        using var rig = new ModemRig();
        using var driver = await Open(rig);

        var found = new List<EnergyScanResult>();
        await foreach (var r in driver.ZigBeeEnergyScanAsync(TimeSpan.FromSeconds(1), new NoProgress(), default)) found.Add(r);

        var channel = Assert.Single(found);
        // Exactly one result is expected, for channel 15 with an RSSI of -60.
        Assert.Equal((ConnectionResult.Ok, (byte?)15, (sbyte?)-60), (channel.Result, channel.Energy?.ChannelNumber, channel.Energy?.Rssi));
    }

    [Fact]
    public async Task A_ZigBee_active_scan_ends_with_the_failure_when_the_modem_is_lost()
    {
        using var rig = new ModemRig();
        using var driver = await Open(rig);
        async Task<List<ConnectionResult>> Scan()
        {
            var results = new List<ConnectionResult>();
            await foreach (var r in driver.ZigBeeActiveScanAsync(TimeSpan.FromSeconds(1), new NoProgress(), default)) results.Add(r.Result);
            return results;
        }

        // Started without await, so the test can close the driver while the scan is blocked
        // waiting for a report.
        var scan = Scan();
        // The stand-in answers the scan start (0x1B) and sends no report: the scan waits for one.
        ModemRig.Wait(() => { lock (rig.Modem.ReceivedCommands) return rig.Modem.ReceivedCommands.Contains(0x1B); }, "scan start");
        // Gives the scan time to enter its wait for the report before the close happens.
        await Task.Delay(200);
        // Closing from the test thread is what ends the pending scan.
        driver.Close();

        // A close that races the wait may first read as a timeout; the scan still ends.
        Assert.Equal(ConnectionResult.Disconnected, (await scan.WaitAsync(TimeSpan.FromSeconds(30))).Last());
    }

    [Fact]
    public async Task Sends_ZigBee_frames_to_the_node_each_connection_resolves()
    {
        using var rig = new ModemRig();
        using var driver = await Open(rig);
        var settings = new NetworkSettings(0x1234, 15, 1u << 15, NodeType.Coordinator, 5);
        // An HDLC SNRM: flag, format, one-byte addresses, control, HCS, flag.
        byte[] snrm = [0x7E, 0xA0, 0x07, 0x03, 0x21, 0x93, 0x0F, 0x01, 0x7E];
        // One connection per meter number, and each one resolves its own ZigBee address.
        foreach (ushort meter in new ushort[] { 101, 102 })
        {
            // Each connection is new, but all of them share the one open driver.
            var connection = new MB03ZigBeeConnection("zb", driver, settings, meter, Route, NullLogger<MB03ZigBeeConnection>.Instance);
            // The reply and the fourth argument are not checked; only the commands the modem
            // receives matter here.
            await connection.SendAndReceiveAsync("snrm", snrm, new byte[512], null!, default);
        }

        // Each meter's ZigBee address is asked for (0x12), then the frame goes to it (0x14).
        lock (rig.Modem.ReceivedCommands)
            Assert.Equal([0x12, 0x14, 0x12, 0x14], rig.Modem.ReceivedCommands.Where(c => c is 0x12 or 0x14));
    }
}
