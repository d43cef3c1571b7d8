/*
 * Checks the DlmsCosem XML that the core builds for parameter writes, clock setting, relay
 * switching, profile cleaning and firmware updates. A C04 meter is saved through one core and
 * reloaded into a second core whose commands go to PushedCommands. Pushed completes the config
 * session that comes first, then unpacks the gzip payload of a later SwiftCommand into an
 * XmlDocument, which the tests query by XPath.
 */
using System.Xml;
using Grid;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Swift.Model.Objects;
using Xunit;

namespace Swift.Tests;

public class RequestTests
{
    /// <summary> A C04 on a core whose commands go to <paramref name="manager"/>. </summary>
    private static async Task<(Valnevia.Swift.Model.Core.ISwiftCore, Device)> Meter(PushedCommands manager)
    {
        var space = SwiftSpace.Create(out var storage);
        var local = await CoreTests.Open(space, storage);
        local.AddDevice(local.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);
        // The reload passes the manager, so every command from this core lands in PushedCommands.
        var core = await CoreTests.Reload(space, manager);
        return (core, core.Channels.Single().Devices.Single());
    }

    /// <summary> Completes the configuration session and gives the <paramref name="index"/>th request pushed after it, with its DlmsCosem document. </summary>
    private static (IObjectCommand, XmlDocument) Pushed(PushedCommands manager, int index = 0)
    {
        Assert.True(SpinWait.SpinUntil(() => manager.Snapshot().Any(), TimeSpan.FromSeconds(10)));
        // Sessions are completed only on the call for index 0. Later calls for index 1 or 2 leave
        // the already finished session alone and only wait for further requests.
        foreach (var session in manager.Snapshot().Where(c => c.Type == CommandType.StartConfigSession && index == 0))
        {
            session.SetState(1, "", CommandResult.Ready);
            session.Complete();
        }
        // Waiting for more than index SwiftCommands makes sure the wanted one exists. ElementAt
        // then relies on the snapshot keeping push order.
        Assert.True(SpinWait.SpinUntil(() => manager.Snapshot().Count(c => c.Type == CommandType.SwiftCommand) > index, TimeSpan.FromSeconds(10)));
        var command = manager.Snapshot().Where(c => c.Type == CommandType.SwiftCommand).ElementAt(index);
        var document = new XmlDocument();
        // The payload is gzip-compressed XML held as the byte array in the command's Value
        // property.
        document.Load(new MemoryStream(global::Thread.Utils.CompressionUtils.Gzip.Inflate(command.CommandData.Get<byte[]>(PropertyType.Value))));
        return (command, document);
    }

    [Fact]
    public async Task WriteRequest_CarriesTheEnteredValue()
    {
        var manager = new PushedCommands();
        var (core, device) = await Meter(manager);
        device.Common.DeviceAddress.Value = 30;

        core.WriteParameters(device, new[] { device.Common.DeviceAddress.Address }, _ => { });

        // The write must come as a single SET item whose LN and Att attributes address the device
        // address parameter and whose text is the value 30.
        var item = (XmlElement)Pushed(manager).Item2.SelectSingleNode("/DlmsCosemCommand/SET/Item")!;
        Assert.Equal(("0.0.22.0.0.255", "9", "30"), (item.GetAttribute("LN"), item.GetAttribute("Att"), item.InnerText));
    }

    [Fact]
    public async Task TimeRequest_SetsTheClock()
    {
        var manager = new PushedCommands();
        var (core, device) = await Meter(manager);

        core.SetTime(device, new DateTime(2026, 12, 13, 10, 0, 0), _ => { });

        // The clock is read first; the device answers with its time.
        var (read, request) = Pushed(manager);
        var clockItem = (XmlElement)request.SelectSingleNode("/DlmsCosemCommand/GET/Item")!;
        // The read is answered by editing the request in place: it gets a timestamp and an encoded
        // clock value one hour behind the time asked for.
        clockItem.SetAttribute("TimeStamp", "12/13/2026 09:00:00");
        clockItem.InnerText = Convert.ToHexString(new VELRENIA.Model.DLMS.OctetDateTime { AsDateTime = new DateTime(2026, 12, 13, 9, 0, 0) }.SerializeWithType());
        var answer = new MemoryStream();
        request.Save(answer);
        // The reply is the command ID as bytes followed by the deflated XML. Ready state and
        // Complete then finish the read.
        read.ResultData.Set(PropertyType.Value, BitConverter.GetBytes(read.Id).Concat(global::Thread.Utils.CompressionUtils.Gzip.Deflate(answer.ToArray())).ToArray());
        read.SetState(1, "", CommandResult.Ready);
        read.Complete();

        // A second SwiftCommand, a SET on the clock, appears only after the read is answered. Its
        // decoded value must equal the requested time, not the device's time.
        var item = (XmlElement)Pushed(manager, 1).Item2.SelectSingleNode("/DlmsCosemCommand/SET/Item")!;
        Assert.Equal(("8", "0.0.1.0.0.255", "2"), (item.GetAttribute("CID"), item.GetAttribute("LN"), item.GetAttribute("Att")));
        var set = new VELRENIA.Model.DLMS.OctetDateTime();
        set.Deserialize(VELRENIA.Model.DLMS.Utils.HexStringToByteArray(item.InnerText), 0);
        Assert.Equal(new DateTime(2026, 12, 13, 10, 0, 0), set.AsDateTime);
    }
    [Fact]
    public async Task RelayCleanAndFirmwareRequests_BecomeActionAndImageCommands()
    {
        var manager = new PushedCommands();
        var (core, device) = await Meter(manager);
        var meter = (Valnevia.Swift.Model.Objects.Devices.MeterDevice)device;
        var relay = meter.PowerManagement.Relays.MasterRelay;

        core.DisconnectRelay(relay, _ => { });
        // Disconnecting the relay becomes an ACTION item on the logical name of the relay state's
        // address, with Att 1.
        var disconnect = (XmlElement)Pushed(manager).Item2.SelectSingleNode("/DlmsCosemCommand/ACTION/Item")!;
        Assert.Equal((relay.ObjectState.Address.LogicalName.AsString, "1"), (disconnect.GetAttribute("LN"), disconnect.GetAttribute("Att")));

        core.CleanProfiles(device, new[] { meter.Profiles.MonthProfile.Address }, _ => { });
        // Each request is the next SwiftCommand after the earlier ones, so cleaning is index 1 and
        // firmware index 2.
        var clean = (XmlElement)Pushed(manager, 1).Item2.SelectSingleNode("/DlmsCosemCommand/ACTION/Item")!;
        Assert.Equal(("7", "1.0.98.1.0.255", "1"), (clean.GetAttribute("CID"), clean.GetAttribute("LN"), clean.GetAttribute("Att")));

        core.UpdateFirmware(device, new byte[] { 0x0A, 0xFF }, default, _ => { });
        // The firmware image appears in the IMAGE node as space-separated hex bytes.
        Assert.Equal("0A FF", Pushed(manager, 2).Item2.SelectSingleNode("/DlmsCosemCommand/IMAGE")!.InnerText);
    }
}
